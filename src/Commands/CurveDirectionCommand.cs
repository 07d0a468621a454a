/*
 * Shows a curve's direction on a working copy, with a flip handle. Each flip replaces the document
 * curve with the copy, and the command ends on the next input of any kind.
 */
namespace EvroTra.Commands
{
    using EvroTra.Display.ShowCurveDirection;
    using EvroTra.Gumballs;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;
    using Rhino.Input.Custom;

    /// <summary>
    /// Shows which way a picked curve runs and reverses it when its start arrow is clicked, until Enter.
    /// </summary>
    public class CurveDirectionCommand : Command
    {
        public override string EnglishName
        {
            get { return "CurveDirection"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            Result rc = RhinoGet.GetOneObject("Select curve", false, ObjectType.Curve, out objRef);
            if (rc != Result.Success)
                return rc;

            // The gumball and display work on a duplicate, so the document curve changes only
            // through the Replace in the flip handler.
            Curve curve = objRef.Curve().DuplicateCurve();
            var direction = new ShowCurveDirection(curve) { Enabled = true };
            var flip = new GumballFlipCurve(ref curve);
            // The handler writes whatever the local curve holds at the time of each flip,
            // including repeated flips.
            flip.CurveFliped += (sender, e) => doc.Objects.Replace(objRef, curve);
            flip.EnabledGumball = true;
            doc.Views.Redraw();

            var go = new GetOption();
            go.SetCommandPrompt("Click the arrow to flip the curve, Enter when done");
            go.AcceptNothing(true);
            // There is a single Get with no loop, so Enter, Escape or any other input ends the
            // session.
            go.Get();

            // The handle and display are turned off before the final redraw so neither remains on
            // screen.
            flip.Dispose();
            direction.Enabled = false;
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
