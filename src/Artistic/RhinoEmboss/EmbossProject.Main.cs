#region directives

using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using EvroTra.Artistic.RhinoEmboss.Operations;
using EvroTra.Artistic.RhinoEmboss.Tools;

#endregion

namespace EvroTra.Artistic.RhinoEmboss
{
    /// <summary>
    /// A base mesh and the stack of emboss operations put on it.
    /// </summary>
    public partial class EmbossProject
    {
        #region Fields

        private readonly Mesh _mesh;
        private readonly List<EmbossOperation> _operations;
        private readonly List<string> _log;

        #endregion

        #region Constructor

        public EmbossProject(Mesh mesh)
        {
            _mesh = mesh;
            _operations = new List<EmbossOperation>();
            _log = new List<string>();
        }

        #endregion

        #region Properties

        public Mesh Mesh
        {
            get { return _mesh; }
        }

        public IList<EmbossOperation> Operations
        {
            get { return _operations; }
        }

        public List<string> Log
        {
            get { return _log; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Adds an operation at the top of the stack.
        /// </summary>
        public void AddOperation(EmbossOperation operation)
        {
            operation.Position = _operations.Count;
            _operations.Add(operation);
        }

        /// <summary>
        /// A copy of the base mesh, refined along the curves of the operations and embossed by each of them in turn.
        /// </summary>
        public Mesh Emboss()
        {
            _log.Clear();
            Mesh mesh = _mesh.DuplicateMesh();
            mesh.Faces.ConvertQuadsToTriangles();
            if (_operations.Count == 0)
                return mesh;

            GenEmboss(ref mesh);
            PerformEmbossOperationsToMeshInSequence(ref mesh);
            return mesh;
        }

        #endregion

        #region Private methods

        private void RecalculateOperation(int position, ref Mesh mesh)
        {
            int index = _operations.FindIndex(o => o.Position == position);
            if (index < 0)
                return;

            if (_operations[index].SharpBorder)
                CutAlongCurves(index, ref mesh);
            CalculateEmbossOperation(index, mesh);
        }

        /// <summary>
        /// Subdivides the faces along the curves whose sides are longer than minEdgeSize; returns the new faces.
        /// </summary>
        private List<int> DoEmboss(ref Mesh mesh, List<int> faces, double minEdgeSize)
        {
            if (faces.Count == 0)
                return faces;
            return DivideQuadFaceNotDefect(ref mesh, faces.Distinct().ToList(), minEdgeSize);
        }

        /// <summary>
        /// Raises the part of the mesh inside the closed curves of the operation by its height.
        /// </summary>
        private void StretchTowardProjectSides(ref Mesh mesh, int operationIndex)
        {
            EmbossOperation operation = _operations[operationIndex];
            var sortCurves = new SortCurves(operation.GetCurves());
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                Point3f vertex = mesh.Vertices[i];
                if (!sortCurves.MustBeTransformed(vertex))
                    continue;
                vertex.Z += (float)operation.Height;
                mesh.Vertices[i] = vertex;
            }
        }

        private bool FindVerticesInclosedPolyline(Mesh mesh, Curve curve, out int[] indices)
        {
            return GetVerticesInsideCurve(mesh, curve, out indices);
        }

        private bool FindVerticesInOpenPolyline(Mesh mesh, Curve curve, double offset, out int[] indices)
        {
            return GetVerticesNearCurve(mesh, curve, offset, out indices);
        }

        private void LogAdd(string text)
        {
            _log.Add(text);
        }

        private void SetStatusText(string text)
        {
            RhinoApp.WriteLine(text);
        }

        private void ProgressBar(object sender, EventArgs e, bool show)
        {
            if (show)
                SetStatusText("Embossing...");
        }

        private void ForceRedraw(object sender, EventArgs e, bool force)
        {
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        #endregion
    }
}
