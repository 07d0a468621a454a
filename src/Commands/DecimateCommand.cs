/*
 * Turns a picked mesh into triangles on a copy, removes a typed percentage of its faces, and
 * replaces the document mesh with the result. The document is untouched if decimation yields
 * nothing.
 */
namespace EvroTra.Commands
{
    using EvroTra.Geometry.MeshDecimation;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Input;

    /// <summary>
    /// Reduces a picked mesh by a typed percentage of its faces.
    /// </summary>
    public class DecimateCommand : Command
    {
        public override string EnglishName
        {
            get { return "Decimate"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            Result rc = RhinoGet.GetOneObject("Select mesh to decimate", false, ObjectType.Mesh, out objRef);
            if (rc != Result.Success)
                return rc;

            int percent = 50;
            // The range 1 to 99 rules out removing no faces or all of them.
            rc = RhinoGet.GetInteger("Percentage of faces to remove", true, ref percent, 1, 99);
            if (rc != Result.Success)
                return rc;

            // the decimation works on triangles
            Mesh mesh = objRef.Mesh().DuplicateMesh();
            // Quads must become triangles before Decimate, on the duplicate so the picked mesh is
            // not changed first.
            mesh.Faces.ConvertQuadsToTriangles();
            Mesh decimated = Decimation.Decimate(mesh, percent);
            // A null or empty result leaves the document mesh as it was.
            if (decimated == null || decimated.Faces.Count == 0)
                return Result.Failure;

            // Replace keeps the object's id while swapping its geometry.
            doc.Objects.Replace(objRef, decimated);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
