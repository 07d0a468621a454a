/*
 * Collects a curve, a thread count, a thread diameter, a turn count and a cap toggle from the
 * command line. It hands them to Rope to build one Brep and adds that Brep to the document. Each
 * prompt ends the command as soon as it does not succeed, so nothing is built from half-given
 * input.
 */
namespace EvroTra.Commands
{
    using EvroTra.Geometry;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;
    using Rhino.Input.Custom;

    /// <summary>
    /// Twists a rope of a number of threads along a picked curve; an open curve's rope gets flat end caps by option.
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
            // The prompts keep threads within 1 to 20 and the diameter within 0.01 to 100. A
            // cancel or any other non-success result from either prompt ends the command as
            // Cancel.
            if (RhinoGet.GetInteger("Number of threads", true, ref threads, 1, 20) != Result.Success
                || RhinoGet.GetNumber("Thread diameter", true, ref diameter, 0.01, 100.0) != Result.Success)
                return Result.Cancel;
            var cap = new OptionToggle(false, "No", "Yes");
            var gi = new GetInteger();
            gi.SetCommandPrompt("Number of turns");
            gi.SetDefaultInteger(turns);
            gi.SetLowerLimit(1, false);
            gi.SetUpperLimit(1000, false);
            gi.AddOptionToggle("Cap", ref cap);
            // Picking the Cap option returns GetResult.Option, which flips the toggle and asks
            // again. The loop ends on any other result, and CommandResult then tells a number
            // apart from a cancel.
            while (gi.Get() == GetResult.Option)
            {
            }
            if (gi.CommandResult() != Result.Success)
                return Result.Cancel;

            // A null Brep from Rope ends the command as Failure and adds nothing.
            Brep rope = new Rope(objRef.ObjectId, threads, diameter, gi.Number()) { Cap = cap.CurrentValue }.Brep();
            if (rope == null)
                return Result.Failure;
            doc.Objects.AddBrep(rope);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
