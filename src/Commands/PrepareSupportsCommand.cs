/*
 * Readies one mesh from the document for supports and then builds supports at points the user
 * picks. A duplicate of the mesh is lifted so that its lowest point sits at the typed height and
 * is coloured by face angle. It then replaces the original object under the same id. A footprint
 * slab of the typed thickness is added if one can be made. Points are then gathered until Enter,
 * and a typed support kind picks one of three GeometrySupport builders, each with fixed sizes. The
 * resulting breps go to SupportsCommand.AddBreps.
 */
namespace EvroTra.Commands
{
    using System;
    using System.Collections.Generic;
    using EvroTra.Geometry.Supports;
    using Rhino;
    using Rhino.Commands;
    using Rhino.Geometry;
    using Rhino.Input;
    using Rhino.Input.Custom;

    /// <summary>
    /// Prepares a mesh model for supporting: lifts it to a height, colours its overhangs, lays its footprint slab, and
    /// builds lineal, tree or vector supports on the points the user gives.
    /// </summary>
    public class PrepareSupportsCommand : Command
    {
        public override string EnglishName
        {
            get { return "PrepareSupports"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            Mesh mesh = null;
            Guid id;
            if (!GeometrySupport.GetMeshFromDocument(ref mesh, out id))
                return Result.Cancel;

            double height = 5, thickness = 0.5;
            if (RhinoGet.GetNumber("Lift the model to height", true, ref height, 0, 1000) != Result.Success
                || RhinoGet.GetNumber("Footprint slab thickness", true, ref thickness, 0.01, 100) != Result.Success)
                return Result.Cancel;

            // The lift and the colouring work on a copy, and Replace below swaps that copy in for
            // the document object with id.
            mesh = mesh.DuplicateMesh();
            double distance = 0;
            Transform move;
            GeometrySupport.SetMinZ(height, ref mesh, ref distance, out move);
            GeometrySupport.ComputeMeshFaceAngleAnalyse(ref mesh);
            // Replace comes after both the lift and the face-angle analysis, so the document shows
            // the moved, coloured mesh.
            doc.Objects.Replace(id, mesh);

            Brep[] slab = null;
            BoundingBox footprint = BoundingBox.Empty;
            GeometrySupport.CreateShadow(mesh, thickness, ref slab, ref footprint);
            // The slab stays null when CreateShadow makes none, and then nothing is added.
            if (slab != null)
                SupportsCommand.AddBreps(doc, slab);

            var points = new List<Point3d>();
            var getPoint = new GetPoint();
            getPoint.SetCommandPrompt("Support point, Enter when done");
            getPoint.AcceptNothing(true);
            // Each click adds a point; Enter, which AcceptNothing allows, or any other result ends
            // the loop.
            while (getPoint.Get() == GetResult.Point)
                points.Add(getPoint.Point());
            // With no points, the command still succeeds, and the lift, colouring and slab already
            // made stay in the document.
            if (points.Count == 0)
                return Result.Success;

            string kind = "Lineal";
            if (RhinoGet.GetString("Support type (Lineal, Tree, Vector)", true, ref kind) != Result.Success)
                return Result.Cancel;

            Brep[] supports = null;
            bool built = false;
            // Lower-casing lets "Tree", "TREE" and "tree" all match; any other text fails with a
            // message.
            switch (kind.ToLowerInvariant())
            {
                case "lineal":
                    var lineal = new List<Brep>();
                    foreach (Point3d point in points)
                    {
                        Brep[] one = null;
                        // Each point is built on its own and points that fail are skipped, so 3
                        // points with 1 failure still give the breps of 2 supports.
                        if (GeometrySupport.SupportLineal(point, 1, 2, false, ref one))
                            lineal.AddRange(one);
                    }
                    supports = lineal.ToArray();
                    // Lineal counts as built when at least one point produced a brep.
                    built = supports.Length > 0;
                    break;
                case "tree":
                    built = GeometrySupport.SupportTree(points.ToArray(), Point3d.Unset, 1, 2, 3, false, ref supports);
                    break;
                case "vector":
                    built = GeometrySupport.SupportVector(points.ToArray(), 0, Point3d.Origin, 1, 2, 3, ref supports);
                    break;
                default:
                    RhinoApp.WriteLine("Unknown support type: {0}", kind);
                    return Result.Failure;
            }
            if (!built)
                return Result.Failure;
            return SupportsCommand.AddBreps(doc, supports);
        }
    }
}
