/*
 * Sweeps a pipe along the picked curves with diameters and end options the user supplies. A fresh
 * Pipe is created first, so its current property values become the prompt defaults. The start and
 * middle diameters are read with simple number prompts. The end diameter is read with a custom
 * getter that also carries the Cap and Round toggles. All values are then copied onto the Pipe
 * before Compute, and its breps go to SupportsCommand.AddBreps, whose result becomes the command
 * result.
 */
namespace EvroTra.Commands
{
    using System.Linq;
    using EvroTra.Geometry;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Input;
    using Rhino.Input.Custom;

    /// <summary>
    /// Puts a round pipe along each picked curve, its diameter running from start through middle to end;
    /// open curves get flat or round end caps by option.
    /// </summary>
    public class PipeCommand : Command
    {
        public override string EnglishName
        {
            get { return "Pipe"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] refs;
            Result rc = RhinoGet.GetMultipleObjects("Select curves for the pipe", false, ObjectType.Curve, out refs);
            if (rc != Result.Success)
                return rc;

            var pipe = new Pipe();
            // Enter at either prompt keeps these defaults; typed values are held to the range 0.01
            // to 100.
            double start = pipe.StartDiameter, mid = pipe.MidDiameter, end = pipe.EndDiameter;
            if (RhinoGet.GetNumber("Diameter at start", true, ref start, 0.01, 100.0) != Result.Success
                || RhinoGet.GetNumber("Diameter at middle", true, ref mid, 0.01, 100.0) != Result.Success)
                return Result.Cancel;
            var cap = new OptionToggle(pipe.IsCap, "No", "Yes");
            var round = new OptionToggle(pipe.IsRound, "No", "Yes");
            var gn = new GetNumber();
            gn.SetCommandPrompt("Diameter at end");
            gn.SetDefaultNumber(end);
            gn.SetLowerLimit(0.01, false);
            gn.SetUpperLimit(100.0, false);
            gn.AddOptionToggle("Cap", ref cap);
            gn.AddOptionToggle("Round", ref round);
            // Each toggle click returns Option and updates cap or round in place, so the loop only
            // re-prompts; any other result ends it and is judged below.
            while (gn.Get() == GetResult.Option)
            {
            }
            // Escape or any other non-success at the end prompt cancels before the pipe is
            // touched.
            if (gn.CommandResult() != Result.Success)
                return Result.Cancel;

            pipe.Curves = refs.Select(r => r.Curve()).ToList();
            pipe.StartDiameter = start;
            pipe.MidDiameter = mid;
            pipe.EndDiameter = gn.Number();
            pipe.IsCap = cap.CurrentValue;
            pipe.IsRound = round.CurrentValue;
            // Compute runs only after every property is set, so the breps reflect all the answers.
            pipe.Compute();
            return SupportsCommand.AddBreps(doc, pipe.Breps.ToArray());
        }
    }
}
