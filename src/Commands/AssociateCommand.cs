/*
 * Runs the .3dm file association, then prints whether it worked and whether each of three
 * companion plug-ins is present. Only the association decides the result; the plug-in checks just
 * feed the message.
 */
namespace EvroTra.Commands
{
    using Rhino;
    using Rhino.Commands;

    /// <summary>
    /// Associates .3dm files with the program and reports which companion plug-ins are installed.
    /// </summary>
    public class AssociateCommand : Command
    {
        public override string EnglishName
        {
            get { return "Associate"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            bool registered = Files.Register3DMFilesToEvsaVan();
            RhinoApp.WriteLine(".3dm files associated: {0}", registered);
            RhinoApp.WriteLine("Companion plug-ins installed: {0} {1} {2}",
                Plugins.IsSwarovskiElementsInstalled(), Plugins.IsRhinoEmbossInstalled(), Plugins.IsClayooInstalled());
            // A missing plug-in never turns this into a failure.
            return registered ? Result.Success : Result.Failure;
        }
    }
}
