using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;

namespace EvroTra.Tests
{
    public class EmbossTests
    {
        static string Mouse(string kind, double x, double y, double z)
        {
            return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1},{2},{3}", kind, x, y, z);
        }

        static RhinoObject Last(RhinoDoc doc)
        {
            return doc.Objects.Last();
        }

        [Fact]
        public void TextOnCurveWritesTheLettersAlongTheCurve()
        {
            RhinoDoc doc = TestHost.NewDocument();
            TestHost.Run("_Line", "0,0,0", "100,0,0");
            RhinoObject rail = Last(doc);
            TestHost.Run("TextOnCurve", rail.Id.ToString(), "HI", "", "5", "0", "");

            var outlines = doc.Objects.Where(o => o.Id != rail.Id).Select(o => (Curve)o.Geometry).ToList();
            Assert.True(outlines.Count >= 2);
            Assert.All(outlines, c => Assert.True(c.IsClosed));
            BoundingBox box = BoundingBox.Unset;
            foreach (Curve c in outlines)
                box.Union(c.GetBoundingBox(true));
            Assert.InRange(box.Min.X, -0.1, 1);
            Assert.InRange(box.Max.X, 2, 12);
            Assert.InRange(box.Diagonal.Y, 2.5, 6);
            Assert.Equal(0, box.Diagonal.Z, 6);

            // extruded 1 deep: the A's counter is a hole of the A, not a letter of its own that gets dropped
            doc = TestHost.NewDocument();
            TestHost.Run("_Circle", "0,0,0", "20");
            RhinoObject circle = Last(doc);
            TestHost.Run("TextOnCurve", circle.Id.ToString(), "HA", "", "5", "1");
            Brep[] letters = doc.Objects.Select(o => o.Geometry).OfType<Brep>().ToArray();
            Assert.Equal(2, letters.Length);
            Assert.All(letters, b => Assert.True(b.IsSolid));
            Assert.All(letters, b => Assert.InRange(Math.Abs(b.GetVolume()), 3, 5));
        }

        [Fact]
        public void EmbossRaisesTheMeshInsideTheCurveToTheDraggedHeight()
        {
            RhinoDoc doc = TestHost.NewDocument();
            Guid meshId = doc.Objects.AddMesh(Mesh.CreateFromPlane(Plane.WorldXY, new Interval(0, 20), new Interval(0, 20), 10, 10));
            TestHost.Run("_Polyline", "5,5,0", "15,5,0", "15,15,0", "5,15,0", "5,5,0", "");
            RhinoObject square = Last(doc);
            TestHost.Run("_Polyline", "0,0,0", "1,1.5,0", "3,2,0", "");
            RhinoObject profile = Last(doc);

            // the profile stands on the left side of the square, 5 wide and 1 high: drag its height up to 2.5
            string log = TestHost.Run("Emboss", meshId.ToString(), square.Id.ToString(), "", "", profile.Id.ToString(),
                Mouse("move", 5, 10.4, 1), Mouse("down", 5, 10.4, 1), Mouse("up", 5, 10.4, 2.5), "");

            Mesh embossed = (Mesh)doc.Objects.Find(meshId).Geometry;
            Assert.True(embossed.Faces.Count > 200, log + embossed.Faces.Count);
            Assert.Equal(2.5, embossed.GetBoundingBox(true).Max.Z, 3);
            foreach (Point3f v in embossed.Vertices)
            {
                if (v.X < 4.9 || v.X > 15.1 || v.Y < 4.9 || v.Y > 15.1)
                    Assert.Equal(0, v.Z, 6);
            }
        }

        [Fact]
        public void ReliefFromImageStepsEachColourToItsOwnHeight()
        {
            RhinoDoc doc = TestHost.NewDocument();
            string file = Path.Combine(Path.GetTempPath(), "evrotra-relief-" + Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new Bitmap(4, 2))
            {
                for (int x = 0; x < 4; x++)
                    for (int y = 0; y < 2; y++)
                        bitmap.SetPixel(x, y, x < 2 ? Color.Red : Color.Blue);
                bitmap.SetResolution(96, 96);
                bitmap.Save(file, ImageFormat.Png);
            }
            try
            {
                string log = TestHost.Run("ReliefFromImage", file, "20");
                Assert.True(doc.Objects.Count() > 0, log);
            }
            finally
            {
                File.Delete(file);
            }

            Mesh relief = (Mesh)Last(doc).Geometry;
            BoundingBox box = relief.GetBoundingBox(true);
            Func<Point3f, bool> inside = v => v.X > box.Min.X + 1e-4 && v.X < box.Max.X - 1e-4 && v.Y > box.Min.Y + 1e-4 && v.Y < box.Max.Y - 1e-4;
            var left = relief.Vertices.Where(v => v.X < -0.1 && inside(v)).Select(v => v.Z).Distinct().ToList();
            var right = relief.Vertices.Where(v => v.X > 0.1 && inside(v)).Select(v => v.Z).Distinct().ToList();
            Assert.Single(left);
            Assert.Single(right);
            Assert.Equal(1, Math.Abs(left[0] - right[0]), 6);
            // the raised colour stands on walls along the image's border
            int walls = relief.Faces.Count(f =>
            {
                Point3f[] p = { relief.Vertices[f.A], relief.Vertices[f.B], relief.Vertices[f.C], relief.Vertices[f.D] };
                return p.Max(v => v.Z) - p.Min(v => v.Z) > 0.5 && (p.All(v => Math.Abs(v.X - box.Min.X) < 1e-4)
                    || p.All(v => Math.Abs(v.X - box.Max.X) < 1e-4) || p.All(v => Math.Abs(v.Y - box.Min.Y) < 1e-4)
                    || p.All(v => Math.Abs(v.Y - box.Max.Y) < 1e-4));
            });
            Assert.NotEqual(0, walls);
        }

        [Fact]
        public void HeightMapPaintsTheHighestPointWhite()
        {
            RhinoDoc doc = TestHost.NewDocument();
            Mesh hill = Mesh.CreateFromPlane(Plane.WorldXY, new Interval(0, 10), new Interval(0, 10), 2, 2);
            hill.Vertices[4] = new Point3f(5, 5, 3);
            Guid meshId = doc.Objects.AddMesh(hill);
            string file = Path.Combine(Path.GetTempPath(), "evrotra-heightmap-" + Guid.NewGuid().ToString("N") + ".png");
            try
            {
                TestHost.Run("HeightMap", meshId.ToString(), "11", "11", file);
                using (var map = new Bitmap(file))
                {
                    Assert.Equal(11, map.Width);
                    Assert.Equal(255, map.GetPixel(5, 5).R);
                    Assert.Equal(0, map.GetPixel(0, 0).R);
                    Assert.InRange(map.GetPixel(3, 5).R, 80, 180);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
