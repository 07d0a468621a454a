/*
 * Makes a ring-by-curve object from a closed outline, a side curve and a finger diameter. Copies
 * of both curves, with their names or the fallback names, become a SecondRingProfile and a
 * SideCurve. Together with the parameters, they build a RingByCurve. A single option prompt waits
 * while its handles are dragged. Afterwards the second ring is disabled, and the ring is wrapped,
 * added and saved if it has a brep.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Geometry;
using EvroTra.Objects;

namespace EvroTra.Commands
{
    /// <summary>
    /// Builds a ring from a picked outline (the second ring) round a finger of a typed diameter, cut at its sides by a
    /// picked side curve; the handles set its top, side and bottom thickness until Enter adds it as a ring-by-curve object.
    /// </summary>
    public class RingByCurveCommand : Command
    {
        public override string EnglishName
        {
            get { return "RingByCurve"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef outlineRef, sideRef;
            var getOutline = new GetObject();
            getOutline.SetCommandPrompt("Select ring outline (closed curve)");
            getOutline.GeometryFilter = ObjectType.Curve;
            getOutline.GeometryAttributeFilter = GeometryAttributeFilter.ClosedCurve;
            // Any result other than a picked object returns the getter's own command result.
            if (getOutline.Get() != GetResult.Object)
                return getOutline.CommandResult();
            outlineRef = getOutline.Object(0);
            // The outline stays selected after its pick; clearing the selection keeps the next
            // prompt from taking it as the side curve.
            doc.Objects.UnselectAll();
            Result rc = RhinoGet.GetOneObject("Select side curve", false, ObjectType.Curve, out sideRef);
            if (rc != Result.Success)
                return rc;

            var parameters = new RingByCurveParameters();
            // The diameter field is passed by ref, so the typed value lands directly in the
            // parameters.
            rc = RhinoGet.GetNumber("Finger diameter", true, ref parameters.Diameter, 1, 100);
            if (rc != Result.Success)
                return rc;

            // The ring receives copies of the curves, not the document's curve objects.
            var outline = new SecondRingProfile(outlineRef.Curve().DuplicateCurve(), outlineRef.Object().Attributes.Name ?? "Outline");
            var side = new SideCurve(sideRef.Curve().DuplicateCurve(), sideRef.ObjectId, sideRef.Object().Attributes.Name ?? "Side");
            var ring = new RingByCurve(side, outline, parameters);
            doc.Views.Redraw();

            var go = new GetOption();
            go.SetCommandPrompt("Drag the handles to set the thickness, Enter when done");
            go.AcceptNothing(true);
            // The result of this prompt is not checked, so Enter and Escape both go on to add the
            // ring.
            go.Get();
            ring.SecondRing.Enable = false;
            doc.Views.Redraw();
            // Without a brep, nothing is added and the command fails.
            if (ring.BrepRing == null)
                return Result.Failure;

            var ringObject = new RingByCurveObject(ring, ring.BrepRing);
            doc.Objects.AddRhinoObject(ringObject);
            // Save is called only after the object is in the document.
            ringObject.Save();
            return Result.Success;
        }
    }
}
