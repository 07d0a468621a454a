/*
 * Collects points until Enter, keeping only each point's X and Y, and gives them to
 * DelaunayTriangulation2D.Triangulate. The returned mesh is added and its face count printed.
 */
namespace EvroTra.Commands
{
    using System.Collections.Generic;
    using EvroTra.Tools;
    using Rhino;
    using Rhino.Commands;
    using Rhino.Geometry;
    using Rhino.Input;

    /// <summary>
    /// Triangulates the picked points (Delaunay, in the XY plane) into a flat mesh.
    /// </summary>
    public class TriangulateCommand : Command
    {
        public override string EnglishName
        {
            get { return "Triangulate"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            List<Point2d> points = new List<Point2d>();
            while (true)
            {
                Point3d point;
                // Enter is accepted only from the third point on, since fewer than three points
                // form no triangle. Nothing then ends the loop, while a cancel ends the command.
                Result rc = RhinoGet.GetPoint(points.Count < 3 ? "Point to triangulate" : "Point to triangulate (Enter when done)", points.Count >= 3, out point);
                if (rc == Result.Nothing)
                    break;
                if (rc != Result.Success)
                    return rc;
                points.Add(new Point2d(point.X, point.Y));
            }

            Mesh mesh = DelaunayTriangulation2D.Triangulate(points);
            doc.Objects.AddMesh(mesh);
            RhinoApp.WriteLine("{0} triangles", mesh.Faces.Count);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
