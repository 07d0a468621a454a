namespace EvroTra.Commands
{
    using System.Linq;
    using EvroTra.Geometry;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Input;

    /// <summary>
    /// Puts a round pipe along each picked curve, its diameter running from start through middle to end.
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
            double start = pipe.StartDiameter, mid = pipe.MidDiameter, end = pipe.EndDiameter;
            if (RhinoGet.GetNumber("Diameter at start", true, ref start, 0.01, 100.0) != Result.Success
                || RhinoGet.GetNumber("Diameter at middle", true, ref mid, 0.01, 100.0) != Result.Success
                || RhinoGet.GetNumber("Diameter at end", true, ref end, 0.01, 100.0) != Result.Success)
                return Result.Cancel;

            pipe.Curves = refs.Select(r => r.Curve()).ToList();
            pipe.StartDiameter = start;
            pipe.MidDiameter = mid;
            pipe.EndDiameter = end;
            pipe.Compute();
            return SupportsCommand.AddBreps(doc, pipe.Breps.ToArray());
        }
    }
}
