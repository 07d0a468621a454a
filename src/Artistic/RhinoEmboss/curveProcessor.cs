using System.Collections.Concurrent;
using Rhino.Geometry;
using EvroTra.Artistic.RhinoEmboss.Tools;

namespace EvroTra.Artistic.RhinoEmboss
{
    /// <summary>
    /// How the heights found for the vertices are put on the mesh.
    /// </summary>
    public enum CurveProcessorOptions
    {
        /// <summary>the height is added to the vertex</summary>
        cNone,
        /// <summary>the vertex goes to the height when that is above it (cutted) or below it</summary>
        cMax,
        /// <summary>the vertex goes onto the cut mesh</summary>
        cOnCut
    }

    /// <summary>
    /// Shared state of the workers that compute the heights of one operation.
    /// </summary>
    public class curveProcessor
    {
        public SortCurves sCurves;
        public CurveProcessorOptions opt;
        public Mesh cut;
        public bool invalid;
        public bool cutted;
        public ConcurrentDictionary<int, double> invalidIndex;
    }
}
