namespace EvroTra.Commands
{
    using EvroTra.Geometry;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;

    /// <summary>
    /// Twists a rope of a number of threads along a picked curve.
    /// </summary>
    public class RopeCommand : Command
    {
        public override string EnglishName
        {
            get { return "Rope"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            Result rc = RhinoGet.GetOneObject("Select curve for the rope", false, ObjectType.Curve, out objRef);
            if (rc != Result.Success)
                return rc;

            int threads = 3, turns = 5;
            double diameter = 1.0;
            if (RhinoGet.GetInteger("Number of threads", true, ref threads, 1, 20) != Result.Success
                || RhinoGet.GetNumber("Thread diameter", true, ref diameter, 0.01, 100.0) != Result.Success
                || RhinoGet.GetInteger("Number of turns", true, ref turns, 1, 1000) != Result.Success)
                return Result.Cancel;

            Brep rope = new Rope(objRef.ObjectId, threads, diameter, turns).Brep();
            if (rope == null)
                return Result.Failure;
            doc.Objects.AddBrep(rope);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
