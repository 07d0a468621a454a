/*
 * Asks for open planar curves and a width, then adds one bevel outline per curve that the bevel
 * builder accepts. It skips and reports each pick it rejects.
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
    /// Draws the outline of constant width round each picked open planar curve.
    /// </summary>
    public class BevelCommand : Command
    {
        public override string EnglishName
        {
            get { return "Bevel"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef[] refs;
            Result rc = RhinoGet.GetMultipleObjects("Select open planar curves", false, ObjectType.Curve, out refs);
            if (rc != Result.Success)
                return rc;

            double width = 1.0;
            // Starts at 1.0, and the prompt only accepts widths from 0.01 to 100.
            rc = RhinoGet.GetNumber("Bevel width", true, ref width, 0.01, 100.0);
            if (rc != Result.Success)
                return rc;

            int added = 0;
            foreach (ObjRef objRef in refs)
            {
                Curve bevel = BevelSimple.BevelSimpleA(objRef.Curve(), width);
                // A null bevel is treated as a curve that is not open and planar. Only that pick
                // is skipped, and the remaining curves are still processed.
                if (bevel == null)
                {
                    RhinoApp.WriteLine("No bevel round an object that is not an open planar curve.");
                    continue;
                }
                doc.Objects.AddCurve(bevel);
                added++;
            }
            doc.Views.Redraw();
            // The command succeeds if at least one bevel was added. For example, three picks that
            // are all rejected give Failure with nothing drawn, while one accepted pick out of
            // three gives Success.
            return added > 0 ? Result.Success : Result.Failure;
        }
    }
}
