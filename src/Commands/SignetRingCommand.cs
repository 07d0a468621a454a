/*
 * Takes two picked curves as the top and side shapes and fills SignetRingParameters with fixed
 * starting sizes, four of which the user may change. It then runs SignetRing.Compute, adds the
 * resulting Brep as a SignetRingObject, and calls Save on that object only after it is in the
 * document.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using EvroTra.Geometry;
using EvroTra.Objects;

namespace EvroTra.Commands
{
    /// <summary>
    /// Builds a signet ring of a ring size from a picked top shape, a picked side shape and typed sizes; it goes in as a
    /// signet ring object with its region and size.
    /// </summary>
    public class SignetRingCommand : Command
    {
        public override string EnglishName
        {
            get { return "SignetRing"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef topRef, sideRef;
            Result rc = RhinoGet.GetOneObject("Select top shape (closed curve)", false, ObjectType.Curve, out topRef);
            if (rc != Result.Success)
                return rc;
            // Clearing the selection after the first pick keeps the next GetOneObject from taking
            // the still-selected top curve as its answer.
            doc.Objects.UnselectAll();
            rc = RhinoGet.GetOneObject("Select side shape curve", false, ObjectType.Curve, out sideRef);
            if (rc != Result.Success)
                return rc;

            var parameters = new SignetRingParameters();
            // Both curves are duplicated, so the parameters hold their own copies rather than the
            // document's curve geometry.
            parameters.TopShape = topRef.Curve().DuplicateCurve();
            parameters.SideShape = sideRef.Curve().DuplicateCurve();
            parameters.RingSizeDiameter = 17;
            parameters.TopHeight = 12;
            parameters.TopWidth = 10;
            parameters.FrontTopThick = 2;
            parameters.FrontMidThick = 1.5;
            parameters.FrontBottomThick = 1.2;
            parameters.SideBottomThick = 2;
            // Only ring diameter, top length, top width and front top thickness are prompted. The
            // mid and bottom front thicknesses and the side bottom thickness stay at 1.5, 1.2 and
            // 2.
            rc = RhinoGet.GetNumber("Ring diameter", true, ref parameters.RingSizeDiameter, 1, 100);
            if (rc == Result.Success)
                rc = RhinoGet.GetNumber("Top length", true, ref parameters.TopHeight, 0.1, 100);
            if (rc == Result.Success)
                rc = RhinoGet.GetNumber("Top width", true, ref parameters.TopWidth, 0.1, 100);
            if (rc == Result.Success)
                rc = RhinoGet.GetNumber("Top thickness", true, ref parameters.FrontTopThick, 0.1, 100);
            if (rc != Result.Success)
                return rc;

            var ring = new SignetRing { Parameters = parameters };
            // A Compute that returns false, or one that leaves Brep null, fails the command before
            // anything is added.
            if (!ring.Compute() || ring.Brep == null)
                return Result.Failure;
            var ringObject = new SignetRingObject(ring.Brep, parameters, string.Empty, string.Empty);
            doc.Objects.AddRhinoObject(ringObject);
            ringObject.Save();
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
