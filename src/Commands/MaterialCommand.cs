namespace EvroTra.Commands
{
    using EvroTra.Materials;
    using Rhino;
    using Rhino.Commands;
    using Rhino.Input;

    /// <summary>
    /// Puts the chosen jewellery material on the selected objects.
    /// </summary>
    public class MaterialCommand : Command
    {
        public override string EnglishName
        {
            get { return "Material"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            EvsaVanMaterial material;
            if (!GetMaterial(out material))
                return Result.Cancel;

            if (!Kernel.LibraryMaterial.SetEvsaVanMaterial(material))
                return Result.Failure;

            doc.Views.Redraw();
            return Result.Success;
        }

        /// <summary>
        /// Asks for a material of the library by name; Enter takes the default metal.
        /// </summary>
        internal static bool GetMaterial(out EvsaVanMaterial material)
        {
            Kernel.LibraryMaterial.GetDefaultMetalMaterial(out material);
            string name = material != null ? material.Name : string.Empty;
            if (RhinoGet.GetString("Material", true, ref name) != Result.Success)
                return false;

            if (Kernel.LibraryMaterial.Find(name, out material))
                return true;

            RhinoApp.WriteLine("Unknown material: {0}", name);
            return false;
        }
    }
}
