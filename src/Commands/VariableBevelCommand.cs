namespace EvroTra.Commands
{
    using System.Linq;
    using EvroTra.Geometry;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;

    /// <summary>
    /// Draws outlines whose width runs from a start to an end value round the picked open planar curves; the widths
    /// follow the handles until Enter, then the outlines are added to the document.
    /// </summary>
    public class VariableBevelCommand : Command
    {
        public override string EnglishName
        {
            get { return "VariableBevel"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] refs;
            Result rc = RhinoGet.GetMultipleObjects("Select open planar curves", false, ObjectType.Curve, out refs);
            if (rc != Result.Success)
                return rc;

            double start = 1.0, end = 2.0;
            if (RhinoGet.GetNumber("Width at start", true, ref start, 0.01, 100.0) != Result.Success
                || RhinoGet.GetNumber("Width at end", true, ref end, 0.01, 100.0) != Result.Success)
                return Result.Cancel;

            var bevels = new BevelSet(refs.Select(r => r.ObjectId), start, end);
            doc.Views.Redraw();
            SupportsCommand.AcceptHandles("Drag the handles (Shift for all curves), Enter to accept");

            Curve[] curves = bevels.GetCurves();
            bevels.Clear();
            int added = 0;
            if (curves != null)
            {
                foreach (Curve curve in curves.Where(c => c != null))
                {
                    doc.Objects.AddCurve(curve);
                    added++;
                }
            }
            doc.Views.Redraw();
            return added > 0 ? Result.Success : Result.Failure;
        }
    }
}
