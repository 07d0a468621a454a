using System.Globalization;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using EvroTra.Objects;
using Xunit;

namespace EvroTra.Tests
{
    public class RingTests
    {
        static string Mouse(string kind, double x, double y, double z)
        {
            return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1},{2},{3}", kind, x, y, z);
        }

        [Fact]
        public void GemsOnCurveSpacesTheGemsAlongTheCurve()
        {
            RhinoDoc doc = TestHost.NewDocument();
            TestHost.Run("_Line", "0,0,0", "20,0,0");
            RhinoObject line = doc.Objects.Single(o => o.ObjectType == ObjectType.Curve);
            TestHost.Run("GemsOnCurve", line.Id.ToString(), "Brilliant", "2", "3", "0.5", "");

            double[] xs = doc.Objects.OfType<GemObject>().Select(g => g.GetPlane().Origin.X).OrderBy(x => x).ToArray();
            Assert.Equal(new[] { 1.0, 3.5, 6.0 }, xs.Select(x => System.Math.Round(x, 3)).ToArray());
            Assert.All(doc.Objects.OfType<GemObject>(), g => Assert.Equal(2, g.GetX(), 3));
        }

        [Fact]
        public void RingWizardSweepsTheSelectedProfilesRoundTheFinger()
        {
            RhinoDoc doc = TestHost.NewDocument();
            doc.Views.ActiveView.ActiveViewport.ZoomBoundingBox(new BoundingBox(-3, -3, 8, 3, 3, 12));
            // stations 0 and 18 sit at the top and the bottom of the finger circle; the height handle of station 0
            // (at its top, 8.5 + 2 above the centre) is dragged one unit up, which both selected stations take
            TestHost.Run("RingWizard", "17", "\"Half Round\"", "3", "2", "0", "18",
                Mouse("move", 0, 0, 10.5), Mouse("down", 0, 0, 10.5), Mouse("move", 0, 0, 11.5), Mouse("up", 0, 0, 11.5), "");

            Brep ring = (Brep)doc.Objects.Single().Geometry;
            BoundingBox box = ring.GetBoundingBox(true);
            Assert.Equal(11.5, box.Max.Z, 1);
            Assert.Equal(-11.5, box.Min.Z, 1);
            Assert.Equal(3, box.Diagonal.Y, 1);
            Assert.True(ring.GetVolume() > 0);
        }

        [Fact]
        public void RingByCurveCutsTheOutlineRoundTheFinger()
        {
            RhinoDoc doc = TestHost.NewDocument();
            TestHost.Run("_Circle", "0,0,0", "10");
            RhinoObject outline = doc.Objects.Single();
            TestHost.Run("_Line", "0,0,0", "0,10,0");
            RhinoObject side = doc.Objects.Single(o => o.Id != outline.Id);
            TestHost.Run("RingByCurve", outline.Id.ToString(), side.Id.ToString(), "18", "");

            RingByCurveObject ring = doc.Objects.OfType<RingByCurveObject>().Single();
            BoundingBox box = ring.BrepGeometry.GetBoundingBox(true);
            Assert.Equal(18, ring.RingByCurve.Parameters.Diameter);
            Assert.True(box.Diagonal.X > 18);
            Assert.Equal(18.0, ring.BrepGeometry.UserDictionary.GetDouble("Diameter"));
        }

        [Fact]
        public void ScaleToSizeAndToWeight()
        {
            RhinoDoc doc = TestHost.NewDocument();
            TestHost.Run("_Box", "0,0,0", "10,10,0", "10");
            RhinoObject box = doc.Objects.Single();
            TestHost.Run("ScaleToSize", box.Id.ToString(), "10", "5", "20");
            BoundingBox scaled = doc.Objects.Single().Geometry.GetBoundingBox(true);
            Assert.Equal(new Vector3d(10, 5, 20), scaled.Diagonal);
            Assert.Equal(new Point3d(5, 5, 5), scaled.Center);

            // 1000 mm3 of 15.5 g/cm3 gold weighs 15.5 g; halving the weight halves the volume
            string output = TestHost.Run("ScaleToWeight", box.Id.ToString(), "\"Yellow Gold\"", "7.75");
            Brep brep = (Brep)doc.Objects.Single().Geometry;
            Assert.Equal(500, brep.GetVolume(), 1);
            Assert.Contains("New weight: 7.75 g", output);
        }
    }
}
