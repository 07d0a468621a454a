/*
 * Computes emboss heights for a slice of mesh vertices, and is meant to run alongside other
 * workers that share one curveProcessor. The type of the operation decides the brush, the offset
 * and the height mode, and these are written into the shared processor. Each vertex is measured
 * against its nearest curve and given a height through BrushTransformerRelief. Results go into
 * cp.invalidIndex, keyed by vertex index.
 */
using Rhino.Geometry;
using EvroTra.Artistic.RhinoEmboss.Brushes;
using EvroTra.Artistic.RhinoEmboss.Operations;

namespace EvroTra.Artistic.RhinoEmboss
{
    /// <summary>
    /// Computes, for the vertices from..to (inclusive; a vertex that two workers share gets the same height from both) of a mesh, the heights that the brush of an operation gives them.
    /// </summary>
    public class threadJob
    {
        public curveProcessor cp;
        public EmbossOperation embossOperation;
        public Mesh inputExternalMesh;
        public int from;
        public int to;

        /// <summary>
        /// Every worker writes the same opt, cutted and invalid values to the shared cp. An
        /// operation of any other type returns without writing heights.
        /// </summary>
        public void DoWork()
        {
            Brush brush;
            double offset;
            bool up = true;
            if (embossOperation is EmbossOperationAdd)
            {
                var add = (EmbossOperationAdd)embossOperation;
                brush = add.Brush;
                offset = add.Offset;
                cp.opt = CurveProcessorOptions.cNone;
            }
            else if (embossOperation is EmbossOperationUnion)
            {
                var union = (EmbossOperationUnion)embossOperation;
                brush = union.Brush;
                offset = union.Offset;
                up = union.Up;
                cp.opt = CurveProcessorOptions.cMax;
                cp.cutted = up;
            }
            else if (embossOperation is EmbossOperationBasedOnGeometry)
            {
                var based = (EmbossOperationBasedOnGeometry)embossOperation;
                brush = based.Brush;
                offset = based.Offset;
                cp.opt = CurveProcessorOptions.cOnCut;
                cp.invalid = based.UpSide;
                // The lock lets only one worker replace an empty cut mesh with the operation's
                // geometry mesh. cp.cut must already be non-null, because its vertex count is read
                // first.
                lock (cp)
                {
                    if (cp.cut.Vertices.Count == 0)
                        cp.cut = based.GetGeometryMesh();
                }
            }
            else
                return;

            var curves = cp.sCurves.Curves;
            if (brush == null || curves.Count == 0)
                return;

            // The relief starts with the closedness of the first curve and is switched for each
            // vertex below.
            var relief = new BrushTransformerRelief(curves[0].IsClosed, brush, offset, embossOperation.Height);
            for (int i = from; i <= to; i++)
            {
                Point3d vertex = inputExternalMesh.Vertices[i];
                double distance = double.MaxValue;
                Point3d onCurve = vertex;
                bool isClosed = false;
                // The comparison is strict, so when two curves are equally near, the earlier one
                // in the list is kept.
                foreach (Curve curve in curves)
                {
                    double t;
                    curve.ClosestPoint(vertex, out t);
                    Point3d point = curve.PointAt(t);
                    double d = point.DistanceTo(vertex);
                    if (d < distance)
                    {
                        distance = d;
                        onCurve = point;
                        isClosed = curve.IsClosed;
                    }
                }

                // Near a closed curve, the decision is left to sCurves.MustBeTransformed. Near an
                // open curve, only vertices closer than offset go on.
                if (isClosed)
                {
                    if (!cp.sCurves.MustBeTransformed(vertex))
                        continue;
                }
                else if (distance >= offset)
                    continue;

                if (relief.IsClosed != isClosed)
                    relief.IsClosed = isClosed;
                double height = 0;
                // A vertex for which ComputeDelta returns false gets no entry.
                if (!relief.ComputeDelta(distance, ref height))
                    continue;

                // In max mode the height becomes absolute. With a curve point at Z 3 and a delta
                // of 0.5, the height is 3.5 going up and 2.5 going down.
                if (cp.opt == CurveProcessorOptions.cMax)
                    height = up ? onCurve.Z + height : onCurve.Z - height;
                // Vertices that were skipped keep no entry, and a later write for the same index
                // replaces the earlier one.
                cp.invalidIndex[i] = height;
            }
        }
    }
}
