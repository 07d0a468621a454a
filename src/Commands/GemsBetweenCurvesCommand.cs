using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using EvroTra.Geometry;
using EvroTra.Objects;

namespace EvroTra.Commands
{
    /// <summary>
    /// Fills the band between two picked curves with gems as wide as the band.
    /// </summary>
    public class GemsBetweenCurvesCommand : Command
    {
        public override string EnglishName
        {
            get { return "GemsBetweenCurves"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef first, second;
            Result rc = RhinoGet.GetOneObject("Select first curve", false, ObjectType.Curve, out first);
            if (rc != Result.Success)
                return rc;
            doc.Objects.UnselectAll();
            rc = RhinoGet.GetOneObject("Select second curve", false, ObjectType.Curve, out second);
            if (rc != Result.Success)
                return rc;

            var parameters = new GemsBy2CurvesParameters { CurveID1 = first.ObjectId, CurveID2 = second.ObjectId, Distance = 0.1 };
            double distance = parameters.Distance;
            rc = RhinoGet.GetNumber("Distance between gems", true, ref distance, 0, 100);
            if (rc != Result.Success)
                return rc;
            parameters.Distance = distance;

            var gems = new GemsBy2Curves();
            gems.Parameters = parameters;
            gems.Compute();
            foreach (Gem gem in gems.Gems)
                doc.Objects.AddRhinoObject(new GemObject(gem));
            gems.Dispose();
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
