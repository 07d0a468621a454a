namespace EvroTra.Commands
{
    using EvroTra.Geometry.Supports;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;

    /// <summary>
    /// Puts a base plate under a picked model, sized with options and handles until Enter, and adds it to the document.
    /// </summary>
    public class SupportBaseCommand : Command
    {
        public override string EnglishName
        {
            get { return "SupportBase"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            Mesh mesh;
            ObjRef model;
            if (!Support.SelectObject(out mesh, out model))
                return Result.Cancel;

            var supportBase = new SupportBase(mesh);
            if (!supportBase.GetSupport())
                return Result.Failure;
            supportBase.EnableGumballs(false);
            return SupportsCommand.AddBreps(doc, supportBase.Breps);
        }
    }
}
