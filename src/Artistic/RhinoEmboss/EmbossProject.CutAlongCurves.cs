/*
 * Cuts an emboss mesh along the curves of one operation so that mesh edges follow them. Closed
 * curves are handled one at a time: the mesh is triangulated, a duplicate is split in parallel by
 * CrossedTriangleSplitter tasks, and each crossed face is replaced by its lone-corner triangle and
 * the opposite quad. Open curves come next: faces whose outline they cross are found, and those
 * whose edges are hit on two different edges are split the same way. New pieces get vertices of
 * their own, which are merged before normals are rebuilt. The remaining methods select faces or
 * vertices relative to curves, some by spreading the work over one task per processor.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib;
using Polenter.Serialization;
using EvroTra.Artistic.RhinoEmboss.Operations;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

#endregion

namespace EvroTra.Artistic.RhinoEmboss
{
    public partial class EmbossProject
    {
        /// <summary>
        /// Works on the caller's mesh in place through ref. Each closed curve of the operation is
        /// cut against the mesh left by the one before it, and the open curves are cut against the
        /// result. The mesh ends triangulated, with merged vertices and rebuilt face normals.
        /// </summary>
        void CutAlongCurves(int indexOperation, ref Mesh mesh)
        {
            var curves = _operations[indexOperation].GetCurves();

            var curvesClosed = new List<Curve>();
            var curvesOpen = new List<Curve>();
            foreach (var curve in curves)
                if (curve.IsClosed)
                    curvesClosed.Add(curve);
                else
                    curvesOpen.Add(curve);


            // Preprocessing mesh
            #region parallel processor
            // Do the jobs
            foreach (var curve in curvesClosed)
            {
                Mesh meshInverted;
                // The splitter reads only corners A, B and C. Quads, including those added for the
                // previous closed curve, are therefore split into triangles before each pass.
                if (mesh.Faces.QuadCount > 0)
                    mesh.Faces.ConvertQuadsToTriangles();
                // The tasks read this duplicate while mesh stays untouched until they finish. Its
                // face indices match those of mesh, so the keys of doneTriangles can delete faces
                // from mesh directly.
                meshInverted = mesh.DuplicateMesh();

                var doneTriangles = new ConcurrentDictionary<int, List<Point3d>>(); // Key will be the index of the processed face of current (this) mesh
                var newMeshTriangles = new ConcurrentBag<List<Point3d>>();
                var separatedTasks = new List<Task>();

                // DEFINE OPTIMIAL ACTIVE THREADS
                var totalCount = meshInverted.Faces.Count - 1;
                // Faces 0..totalCount are shared out over one task per processor with inclusive
                // ends, and neighbouring ranges overlap by one face. Example: 10 faces and 4
                // processors give totalCount 9, 2 per task and remainder 1, so the ranges are
                // 0..2, 2..4, 4..6 and 6..9.
                var threadsToUse = (System.Environment.ProcessorCount);
                var countPerThread = totalCount / threadsToUse;
                var countForLastThread = totalCount % threadsToUse;

                for (var i = 0; i < threadsToUse; i++)
                {
                    var splitter = new CrossedTriangleSplitter();
                    splitter.meshInverted = meshInverted;
                    splitter.doneTriangles = doneTriangles;
                    splitter.newMeshTriangles = newMeshTriangles;
                    splitter.curve = curve;

                    // alam kung hanggang asan lang ang datos
                    splitter.start = countPerThread * i;
                    // The last range takes the remainder, so it ends on totalCount, the last face
                    // index.
                    splitter.end = (countPerThread * (i + 1));
                    if (i == threadsToUse - 1)
                        splitter.end += countForLastThread;

                    // The splitter's TryAdd on the shared dictionary makes a face that falls in
                    // two ranges yield its pieces only once.
                    var task = Task.Factory.StartNew(splitter.SplitTriangles);
                    separatedTasks.Add(task);

                }

                // Every task must finish before faces are deleted, because both shared collections
                // are filled concurrently.
                Task.WaitAll(separatedTasks.ToArray());

                // Delete the marked triangle faces
                mesh.Faces.DeleteFaces(doneTriangles.Keys);

                // Merge triangle data
                var addedVerticesIndices = new List<int>();

                // Each quad from the far side of the curve gets four new vertices of its own.
                // Adjacent pieces therefore share no vertices until CombineIdentical runs at the
                // end.
                foreach (var kvp in newMeshTriangles)
                {
                    var loopVerticesIndices = new List<int>();

                    // Sequentially Add Verbatim the Points to Original Mesh
                    foreach (var loopPoint in kvp)
                    {
                        loopVerticesIndices.Add(mesh.Vertices.Add(loopPoint));
                    }

                    if (loopVerticesIndices.Count == 3)
                        mesh.Faces.AddFace(loopVerticesIndices[0], loopVerticesIndices[1], loopVerticesIndices[2]);
                    else if (loopVerticesIndices.Count == 4)
                        mesh.Faces.AddFace(loopVerticesIndices[0], loopVerticesIndices[1], loopVerticesIndices[2],
                            loopVerticesIndices[3]);
                    else
                        MessageBox.Show("DADADADADADADADA");
                }

                // Each lone-corner triangle is then added back, again with fresh vertices.
                foreach (var loopTriangle in doneTriangles)
                {
                    var mappedVertexIndices = new List<int>();
                    foreach (var loopPoint3d in loopTriangle.Value)
                    {
                        var vertexPosition = mesh.Vertices.Add(loopPoint3d);
                        mappedVertexIndices.Add(vertexPosition);
                    }

                    if (mappedVertexIndices.Count == 3)
                    {
                        addedVerticesIndices.Add(mesh.Faces.AddFace(mappedVertexIndices[0], mappedVertexIndices[1],
                            mappedVertexIndices[2]));
                    }
                    else if (mappedVertexIndices.Count == 4)
                    {
                        addedVerticesIndices.Add(mesh.Faces.AddFace(mappedVertexIndices[0], mappedVertexIndices[1],
                            mappedVertexIndices[2], mappedVertexIndices[3]));
                    }
                    else
                        MessageBox.Show("DADADADADADADADA");
                }

            }

            #endregion
            // Open curves are handled after all closed ones, on the mesh as it now stands.
            var baseDict = GetFacesCrossedByCurves(mesh, curvesOpen);

            var slicedTetVertices = new List<List<Point3d>>();
            var missedTri = new List<int>();

            foreach (var crvKey in baseDict)
            {
                var crv = crvKey.Key;

                foreach (var fc in crvKey.Value)
                {
                    // Each face is treated as the triangle A, B, C. Each of its edges is
                    // intersected with the curve separately at the document's absolute tolerance.
                    var tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
                    var ptA = (Point3d)mesh.Vertices[mesh.Faces[fc].A];
                    var ptB = (Point3d)mesh.Vertices[mesh.Faces[fc].B];
                    var ptC = (Point3d)mesh.Vertices[mesh.Faces[fc].C];

                    var lnA = new LineCurve(ptA, ptB);
                    var lnB = new LineCurve(ptB, ptC);
                    var lnC = new LineCurve(ptC, ptA);

                    var intersA = Rhino.Geometry.Intersect.Intersection.CurveCurve(lnA, crv, tol, tol);
                    var intersB = Rhino.Geometry.Intersect.Intersection.CurveCurve(lnB, crv, tol, tol);
                    var intersC = Rhino.Geometry.Intersect.Intersection.CurveCurve(lnC, crv, tol, tol);

                    var intersCount = intersA.Count + intersB.Count + intersC.Count;

                    // A total of two hits marks the face for deletion. Replacement pieces are
                    // added only when the two hits lie on two different edges.
                    if (intersCount == 2)
                    {
                        missedTri.Add(fc);

                        // Hits on AB and CA meet at A, so A gets the lone triangle and B, C and
                        // the two cut points form a quad. ParameterB belongs to crv, so the cut
                        // points are taken on the curve itself.
                        if (intersA.Count == 1)
                        {
                            if (intersC.Count == 1)
                            {
                                var onCurveA = crv.PointAt(intersA[0].ParameterB);
                                var onCurveC = crv.PointAt(intersC[0].ParameterB);

                                slicedTetVertices.Add(new List<Point3d> { ptA, onCurveA, onCurveC });
                                slicedTetVertices.Add(new List<Point3d> { ptB, ptC, onCurveC, onCurveA });
                            }
                        }

                        // Hits on AB and BC isolate B in the same way.
                        if (intersA.Count == 1 && intersB.Count == 1)
                        {
                            var onCurveA = crv.PointAt(intersA[0].ParameterB);
                            var onCurveB = crv.PointAt(intersB[0].ParameterB);

                            slicedTetVertices.Add(new List<Point3d> { ptB, onCurveA, onCurveB });
                            slicedTetVertices.Add(new List<Point3d> { ptA, ptC, onCurveB, onCurveA });
                        }

                        // Hits on CA and BC isolate C.
                        if (intersC.Count == 1 && intersB.Count == 1)
                        {
                            var onCurveC = crv.PointAt(intersC[0].ParameterB);
                            var onCurveB = crv.PointAt(intersB[0].ParameterB);

                            slicedTetVertices.Add(new List<Point3d> { ptC, onCurveC, onCurveB });
                            slicedTetVertices.Add(new List<Point3d> { ptA, ptB, onCurveB, onCurveC });
                        }
                    }
                }
            }

            // Deleting only after the loop keeps the face indices listed in baseDict valid while
            // they are read.
            mesh.Faces.DeleteFaces(missedTri);

            // As with closed curves, every piece gets new vertices, and shared positions are
            // merged below.
            foreach (var ppts in slicedTetVertices)
            {
                if (ppts.Count == 3)
                {
                    var id1 = mesh.Vertices.Add(ppts[0]);
                    var id2 = mesh.Vertices.Add(ppts[1]);
                    var id3 = mesh.Vertices.Add(ppts[2]);

                    mesh.Faces.AddFace(id1, id2, id3);
                }
                else if (ppts.Count == 4)
                {
                    var id1 = mesh.Vertices.Add(ppts[0]);
                    var id2 = mesh.Vertices.Add(ppts[1]);
                    var id3 = mesh.Vertices.Add(ppts[2]);
                    var id4 = mesh.Vertices.Add(ppts[3]);

                    mesh.Faces.AddFace(id1, id2, id3, id4);
                }
            }



            // Unused vertices are dropped first. Vertices at the same position are then merged so
            // the pieces join the surrounding mesh, and Compact tidies the lists before normals
            // are unified.
            mesh.Vertices.CullUnused();
            mesh.Vertices.CombineIdentical(true, true);
            mesh.Compact();


            mesh.UnifyNormals();

            mesh.FaceNormals.ComputeFaceNormals();
            // The quads made by both kinds of cut are split here, so the mesh leaves triangulated.
            if (mesh.Faces.QuadCount > 0)
                mesh.Faces.ConvertQuadsToTriangles();
        }


        /// <summary>
        /// Returns a compacted copy of mesh that keeps only the faces whose indices are in
        /// faceIndices, so the copy's faces are renumbered. The input mesh is left as it is.
        /// </summary>
        Mesh getFaceBase_simple(Mesh mesh, List<int> faceIndices)
        {
            var selectedFaces = new List<int>();
            var meshCpy = mesh.DuplicateMesh();
            var currentFaceIndex = 0;
            // Each face is checked with List.Contains, so the cost grows as the face count times
            // faceIndices.Count.
            while (currentFaceIndex < mesh.Faces.Count)
            {
                if (!faceIndices.Contains(currentFaceIndex))
                    selectedFaces.Add(currentFaceIndex);

                currentFaceIndex++;
            }

            // Delete all trinagles not in baseFace
            meshCpy.Faces.DeleteFaces(selectedFaces);
            meshCpy.Compact();

            return meshCpy;
        }

        /// <summary>
        /// Returns the faces that more curvesToBeCut than crvBase curves contain. Per curve, a face
        /// counts once if A, B or C is strictly inside. Example: corners inside two cut curves and
        /// one base curve give 2 &gt; 1, so the face is taken. With crvBase null, any face with a
        /// corner inside a cut curve is taken.
        /// </summary>
        List<int> getFaceBase(Mesh mesh, List<Curve> curvesToBeCut, List<Curve> crvBase = null)
        {
            var baseCounter = 0;
            var curveCounter = 0;
            var selectedFaces = new List<int>();

            var currentFaceIndex = 0;
            while (currentFaceIndex < mesh.Faces.Count)
            {
                foreach (var crv in curvesToBeCut)
                {
                    if (crv.Contains(mesh.Vertices[mesh.Faces[currentFaceIndex].A]) ==
                        Rhino.Geometry.PointContainment.Inside)
                    {
                        curveCounter++;
                    }
                    else if (crv.Contains(mesh.Vertices[mesh.Faces[currentFaceIndex].B]) ==
                             Rhino.Geometry.PointContainment.Inside)
                    {
                        curveCounter++;
                    }
                    else if (crv.Contains(mesh.Vertices[mesh.Faces[currentFaceIndex].C]) ==
                             Rhino.Geometry.PointContainment.Inside)
                    {
                        curveCounter++;
                    }
                }

                if (crvBase != null)
                {
                    foreach (var crv in crvBase)
                    {
                        if (crv.Contains(mesh.Vertices[mesh.Faces[currentFaceIndex].A]) ==
                            Rhino.Geometry.PointContainment.Inside)
                        {
                            baseCounter++;
                        }
                        else if (crv.Contains(mesh.Vertices[mesh.Faces[currentFaceIndex].B]) ==
                                 Rhino.Geometry.PointContainment.Inside)
                        {
                            baseCounter++;
                        }
                        else if (crv.Contains(mesh.Vertices[mesh.Faces[currentFaceIndex].C]) ==
                                 Rhino.Geometry.PointContainment.Inside)
                        {
                            baseCounter++;
                        }
                    }
                }

                if (curveCounter > baseCounter)
                {
                    selectedFaces.Add(currentFaceIndex);
                }

                // The counters are reset for the next face.
                curveCounter = 0;
                baseCounter = 0;
                currentFaceIndex++;
            }

            return selectedFaces;
        }

        /// <summary>
        /// Maps each curve to the faces whose closed outline A, B, C, A it intersects at document
        /// tolerance. A curve that crosses no face gets no key.
        /// </summary>
        Dictionary<Curve, List<int>> GetFacesCrossedByCurves(Mesh mesh, List<Curve> curves)
        {
            var dict = new Dictionary<Curve, List<int>>();
            var currentFaceIndex = 0;
            while (currentFaceIndex < mesh.Faces.Count)
            {
                var pts = new List<Point3d>();
                pts.Add(mesh.Vertices[mesh.Faces[currentFaceIndex].A]);
                pts.Add(mesh.Vertices[mesh.Faces[currentFaceIndex].B]);
                pts.Add(mesh.Vertices[mesh.Faces[currentFaceIndex].C]);
                // Repeating A closes the outline, so the edge CA is tested as well.
                pts.Add(mesh.Vertices[mesh.Faces[currentFaceIndex].A]);
                var plyline = new PolylineCurve(pts);

                foreach (var curve in curves)
                {
                    var inters = Rhino.Geometry.Intersect.Intersection.CurveCurve(plyline, curve,
                        RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

                    if (inters != null)
                    {
                        if (inters.Count > 0)
                        {
                            if (dict.ContainsKey(curve))
                            {
                                dict[curve].Add(currentFaceIndex);
                            }
                            else
                            {
                                dict.Add(curve, new List<int> { currentFaceIndex });
                            }

                            // A face is recorded under the first curve in the list that crosses it
                            // and under no other.
                            break;
                        }
                    }
                }

                currentFaceIndex++;
            }

            return dict;
        }

        /// <summary>
        /// Returns false with null indices for a null, non-planar or open curve. Otherwise it
        /// returns true with the indices that the VerticesInsideCurveFinder tasks select, in no set
        /// order.
        /// </summary>
        bool GetVerticesInsideCurve(Mesh mesh, Curve curve, out int[] indices)
        {
            indices = null;

            if (curve == null)
                return false;

            if (!curve.IsPlanar())
                return false;

            var selectedVertIDS = new ConcurrentBag<int>();

            if (!curve.IsClosed)
                return false;

            // The vertex range is divided over one task per processor, and the last range takes
            // the remainder. Every finder adds to the same thread-safe bag.
            var totalCount = mesh.Vertices.Count;
            var threadsToUse = (System.Environment.ProcessorCount);
            var countPerThread = totalCount / threadsToUse;
            var countForLastThread = totalCount % threadsToUse;
            var separatedTasks = new List<Task>();

            for (var i = 0; i < threadsToUse; i++)
            {
                var finder = new VerticesInsideCurveFinder();
                finder.mesh = mesh;
                finder.curve = curve;
                finder.selectedVertIDS = selectedVertIDS;

                finder.start = countPerThread * i;
                finder.end = (countPerThread * (i + 1));
                if (i == threadsToUse - 1)
                    finder.end += countForLastThread;

                var task = Task.Factory.StartNew(finder.FindVertices);
                separatedTasks.Add(task);
            }

            Task.WaitAll(separatedTasks.ToArray());

            // The bag is read only after WaitAll, once all finders are done.
            indices = selectedVertIDS.ToArray();

            return true;
        }

        /// <summary>
        /// Works like GetVerticesInsideCurve but accepts any non-null curve, open or closed, and
        /// hands tolerance to each VerticesNearCurveFinder.
        /// </summary>
        bool GetVerticesNearCurve(Mesh mesh, Curve curve, double tolerance, out int[] indices)
        {
            indices = null;

            if (curve == null)
                return false;

            var selectedVertIDS = new ConcurrentBag<int>();

            var totalCount = mesh.Vertices.Count;
            var threadsToUse = (System.Environment.ProcessorCount);
            var countPerThread = totalCount / threadsToUse;
            var countForLastThread = totalCount % threadsToUse;
            var separatedTasks = new List<Task>();

            for (var i = 0; i < threadsToUse; i++)
            {
                var finder = new VerticesNearCurveFinder();
                finder.mesh = mesh;
                finder.curve = curve;
                finder.tolerance = tolerance;
                finder.selectedVertIDS = selectedVertIDS;

                finder.start = countPerThread * i;
                finder.end = (countPerThread * (i + 1));
                if (i == threadsToUse - 1)
                    finder.end += countForLastThread;

                var task = Task.Factory.StartNew(finder.FindVertices);
                separatedTasks.Add(task);
            }

            Task.WaitAll(separatedTasks.ToArray());

            indices = selectedVertIDS.ToArray();

            return true;
        }

        /// <summary>
        /// True when no corner of the face is Outside the closed curve after being dropped to Z =
        /// 0, so corners lying on the curve still pass. An open curve gives false.
        /// </summary>
        bool isFaceInsideCurve(Rhino.Geometry.Mesh mesh, int faceIndex, Curve curve)
        {
            if (curve.IsClosed == false)
                return false;

            Point3f pointA, pointB, pointC, pointD;
            mesh.Faces.GetFaceVertices(faceIndex, out pointA, out pointB, out pointC, out pointD);

            // Flattening tests the face's footprint in the XY plane. For a triangle
            // GetFaceVertices returns C again as D, so C is simply tested twice.
            pointA.Z = 0;
            pointB.Z = 0;
            pointC.Z = 0;
            pointD.Z = 0;

            if (curve.Contains(pointA) == Rhino.Geometry.PointContainment.Outside)
                return false;
            if (curve.Contains(pointB) == Rhino.Geometry.PointContainment.Outside)
                return false;
            if (curve.Contains(pointC) == Rhino.Geometry.PointContainment.Outside)
                return false;
            if (curve.Contains(pointD) == Rhino.Geometry.PointContainment.Outside)
                return false;

            return true;
        }
    }
}
