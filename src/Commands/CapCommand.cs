/*
 * Caps a picked closed planar curve with a dome of a typed height and adds the result as a brep.
 * If the builder returns nothing, no object is added.
 */
namespace EvroTra.Commands
{
    using EvroTra.Geometry;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;

    /// <summary>
    /// Puts a domed cap of a typed height on a picked closed planar curve.
    /// </summary>
    public class CapCommand : Command
    {
        public override string EnglishName
        {
            get { return "Cap"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            Result rc = RhinoGet.GetOneObject("Select closed planar curve", false, ObjectType.Curve, out objRef);
            if (rc != Result.Success)
                return rc;

            double height = 2.0;
            // Starts at 2.0, and the prompt only accepts heights from 0.01 to 100.
            rc = RhinoGet.GetNumber("Cap height", true, ref height, 0.01, 100.0);
            if (rc != Result.Success)
                return rc;

            Point3d midpoint;
            // The midpoint output is required by the call's signature. Only the brep is used here,
            // and a null brep ends the command with Failure.
            Brep cap = CapPlannarCurve.DynamicCapCurve(objRef.Curve(), height, out midpoint);
            if (cap == null)
                return Result.Failure;
            doc.Objects.AddBrep(cap);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
