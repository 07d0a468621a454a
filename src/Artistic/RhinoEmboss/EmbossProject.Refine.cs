/*
 * Picks the faces of the working emboss mesh that are still too coarse near an operation's curves
 * and drives their repeated subdivision. GenEmboss groups the operations by minimum edge size;
 * pass after pass, it asks GetAllowedFacesToChange for candidate faces and hands them to DoEmboss
 * until no faces come back. GetAllowedFacesToChange tests each face of a duplicate mesh in
 * parallel tasks, using the IsIntersect overloads for crossing and nearness and GetMaxside for
 * size. The tolerance and views of the active document and the shared log are used throughout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Polenter.Serialization;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using EvsaVan.Controls;
using EvroTra.Artistic.RhinoEmboss.Tools;
using Plane = Rhino.Geometry.Plane;

namespace EvroTra.Artistic.RhinoEmboss
{
    using System.Collections.Concurrent;

    using global::Rhino.Geometry.Intersect;

    public partial class EmbossProject
    {
        #region operations

        /// <summary>
        /// True when the face outline crosses the curve at document tolerance while none of its
        /// corners lies strictly inside the curve.
        /// </summary>
        private bool IsIntersect(Mesh mesh, int faceIndex, Curve curve)
        {
            Point3f pointA, pointB, pointC, pointD;
            mesh.Faces.GetFaceVertices(faceIndex, out pointA, out pointB, out pointC, out pointD);
            // Only these copies are flattened to Z = 0 for the containment tests; the outline
            // below uses the mesh's real vertex heights.
            pointA.Z = 0; pointB.Z = 0; pointC.Z = 0; pointD.Z = 0;

            // A corner inside ends the test as false before the costlier intersection runs;
            // corners on or outside the curve let it go on.
            if (curve.Contains(pointA) == PointContainment.Inside)
                return false;
            if (curve.Contains(pointB) == PointContainment.Inside)
                return false;
            if (curve.Contains(pointC) == PointContainment.Inside)
                return false;
            if (curve.Contains(pointD) == PointContainment.Inside)
                return false;

            Curve polyline;

            // A quad's outline closes over four corners and a triangle's over three.
            MeshFace meshFace = mesh.Faces[faceIndex];
            if (meshFace.IsQuad)
            {
                List<Point3d> list = new List<Point3d>();
                list.Add(mesh.Vertices[mesh.Faces[faceIndex].A]);
                list.Add(mesh.Vertices[mesh.Faces[faceIndex].B]);
                list.Add(mesh.Vertices[mesh.Faces[faceIndex].C]);
                list.Add(mesh.Vertices[mesh.Faces[faceIndex].D]);
                list.Add(mesh.Vertices[mesh.Faces[faceIndex].A]);
                polyline = new Polyline(list).ToNurbsCurve();
            }
            else
            {
                List<Point3d> list = new List<Point3d>();
                list.Add(mesh.Vertices[mesh.Faces[faceIndex].A]);
                list.Add(mesh.Vertices[mesh.Faces[faceIndex].B]);
                list.Add(mesh.Vertices[mesh.Faces[faceIndex].C]);
                list.Add(mesh.Vertices[mesh.Faces[faceIndex].A]);
                polyline = new Polyline(list).ToNurbsCurve();
            }
            // The active document's absolute tolerance serves for both the intersection and the
            // overlap tolerance.
            CurveIntersections curveIntersections = Intersection.CurveCurve(
                polyline,
                curve,
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            if (curveIntersections.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Tells whether the face lies within distance of the curve or crosses it. The containment
        /// counts here use the unflattened corners.
        /// </summary>
        private bool IsIntersect(Mesh mesh, int faceIndex, Curve curve, double distance, CurveDirection direction = CurveDirection.None)
        {
            bool canExistInside = false;
            {
                Point3f pointA, pointB, pointC, pointD;
                mesh.Faces.GetFaceVertices(faceIndex, out pointA, out pointB, out pointC, out pointD);
                if (curve.IsClosed)
                {

                    if (direction == CurveDirection.Inside)
                    {
                        // Counts corner values outside the curve. For a triangle D repeats C, so C
                        // counts twice; a triangle with only A and C outside gives c = 3, which is
                        // more than 2.
                        byte c = 0;
                        if (curve.Contains(pointA) == PointContainment.Outside)
                            c++;
                        if (curve.Contains(pointB) == PointContainment.Outside)
                            c++;
                        if (curve.Contains(pointC) == PointContainment.Outside)
                            c++;
                        if (curve.Contains(pointD) == PointContainment.Outside)
                            c++;

                        if (c > 2)
                            canExistInside = true;
                    }
                    else if (direction == CurveDirection.Outside)
                    {
                        // The Outside direction makes the same count for corners inside.
                        byte c = 0;
                        if (curve.Contains(pointA) == PointContainment.Inside)
                            c++;
                        if (curve.Contains(pointB) == PointContainment.Inside)
                            c++;
                        if (curve.Contains(pointC) == PointContainment.Inside)
                            c++;
                        if (curve.Contains(pointD) == PointContainment.Inside)
                            c++;

                        if (c > 2)
                            canExistInside = true;
                    }
                    // With the callers' cf of 0.1, this raises the allowed distance fivefold.
                    if (canExistInside)
                        distance = 0.5;
                }
            }
            Polyline polyline = null;
            {
                Point3f pointA, pointB, pointC, pointD;
                mesh.Faces.GetFaceVertices(faceIndex, out pointA, out pointB, out pointC, out pointD);
                if (mesh.Faces[faceIndex].IsQuad)
                {
                    List<Point3d> list = new List<Point3d>();
                    list.Add(new Point3d(pointA));
                    list.Add(new Point3d(pointB));
                    list.Add(new Point3d(pointC));
                    list.Add(new Point3d(pointD));
                    list.Add(new Point3d(pointA));
                    polyline = new Polyline(list);
                }
                else
                {
                    List<Point3d> list = new List<Point3d>();
                    list.Add(new Point3d(pointA));
                    list.Add(new Point3d(pointB));
                    list.Add(new Point3d(pointC));
                    list.Add(new Point3d(pointA));
                    polyline = new Polyline(list);
                }
            }
            double t;
            // Nearness is measured from the curve point closest to the face centre to the nearest
            // point on the face outline, not from the curve to the whole face.
            Point3d center = mesh.Faces.GetFaceCenter(faceIndex);
            curve.ClosestPoint(center, out t);
            Point3d point = curve.PointAt(t);
            Point3d point1 = polyline.ClosestPoint(point);
            double distance1 = (point - point1).Length;

            // Example: with distance 0.1, a curve point 0.08 from the outline returns true without
            // any intersection test.
            if (distance1 <= distance)
                return true;

            Curve polylineCurve = polyline.ToNurbsCurve();
            // A null outline curve counts as a hit.
            if (polylineCurve == null)
                return true;
            CurveIntersections curveIntersections = Intersection.CurveCurve(
                polylineCurve,
                curve,
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            if (curveIntersections.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns -1 for an index past the end, otherwise the longer of sides AB and AD. A
        /// triangle has D equal to C, so BC is not measured: A(0,0,0), B(3,0,0) and C(0,4,0) give
        /// AB 3 and AC 4, result 4, though BC is 5.
        /// </summary>
        private double GetMaxside(Mesh mesh, int faceIndex)
        {
            if (faceIndex >= mesh.Faces.Count)
            {
                return -1;
            }

            int indexA;
            int indexB;
            int indexD;
            Point3d pointA;
            Point3d pointB;
            Point3d pointD;
            double lengthAB;
            double lengthAD;
            {
                MeshFace face = mesh.Faces.GetFace(faceIndex);
                indexA = face.A;
            }

            {
                MeshFace face = mesh.Faces.GetFace(faceIndex);
                indexB = face.B;
            }

            indexD = mesh.Faces.GetFace(faceIndex).D;
            pointA = mesh.Vertices[indexA];
            pointB = mesh.Vertices[indexB];
            pointD = mesh.Vertices[indexD];

            {
                Vector3d vec = pointB - pointA;
                lengthAB = vec.Length;
            }

            {
                Vector3d vec = pointD - pointA;
                lengthAD = vec.Length;
            }

            if (lengthAB > lengthAD)
            {
                return lengthAB;
            }

            return lengthAD;
        }

        #endregion

        #region main method to generate emboss

        /// <summary>
        /// Refines the mesh in place along all operation curves until the operations pick no more
        /// faces to subdivide. It then merges identical vertices, unifies and recomputes normals,
        /// and redraws the views.
        /// </summary>
        private void GenEmboss(ref Mesh drilledMeshForRecoverDeletedFaces)
        {
            _log.Add(LanguageTexts.GetCommonText("GenerationLog"));

            Stopwatch stopwatchForMainGenEmboss = new Stopwatch();
            stopwatchForMainGenEmboss.Start();

            // Operation indices grouped by MinEdgeSize, with the sizes kept ascending by
            // SortedDictionary. Example: sizes 1, 0.5, 1 give {0.5: [1], 1: [0, 2]}.
            SortedDictionary<double, List<int>> dictionary = new SortedDictionary<double, List<int>>();

            int index = 0;
            foreach (Operations.EmbossOperation operation in _operations)
            {
                if (dictionary.ContainsKey(operation.MinEdgeSize))
                    dictionary[operation.MinEdgeSize].Add(index);
                else
                    dictionary.Add(operation.MinEdgeSize, new List<int> { index });
                index++;
            }

            // With a single shared size, each pass gathers faces from every enabled operation and
            // subdivides them together, repeating until DoEmboss returns no faces.
            if (dictionary.Count == 1)
            {
                int times = 1;
                int allowedFacesCount;
                do
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    List<int> allowedFaces = new List<int>();
                    int count = 0;
                    foreach (Operations.EmbossOperation operation in _operations)
                    {
                        // count also advances for disabled operations, so it always matches the
                        // operation's index in _operations.
                        if (operation.Enable == false)
                        {
                            count++;
                            continue;
                        }

                        LogAdd(string.Format(LanguageTexts.GetCommonText("OperationIndexLog"), count));
                        List<int> findedEdges = GetAllowedFacesToChange(drilledMeshForRecoverDeletedFaces, count, operation.MinEdgeSize);
                        allowedFaces.AddRange(findedEdges);
                        count++;
                    }
                    sw.Stop();
                    _log.Add("......");
                    _log.Add(string.Format(LanguageTexts.GetCommonText("Run"),times));
                    _log.Add("GetAllowedFacesToChange= " + sw.Elapsed.TotalSeconds);
                    sw.Restart();
                    // All operations share one size here, so the first operation's MinEdgeSize
                    // stands for all of them.
                    allowedFaces = DoEmboss(ref drilledMeshForRecoverDeletedFaces, allowedFaces, _operations[0].MinEdgeSize);
                    _log.Add("DoEmboss= " + sw.Elapsed.TotalSeconds);
                    _log.Add("FindedFaceAfter = " + allowedFaces.Count);
                    times++;
                    allowedFacesCount = allowedFaces.Count;
                } while (allowedFacesCount > 0);
            }
            else
            {
                // The groups are copied and reversed so refinement runs from the largest size down
                // to the smallest.
                List<KeyValuePair<double, List<int>>> pairs = new List<KeyValuePair<double, List<int>>>();
                foreach (KeyValuePair<double, List<int>> keyValuePair in dictionary)
                {
                    pairs.Add(new KeyValuePair<double, List<int>>(keyValuePair.Key, keyValuePair.Value));
                }
                pairs.Reverse();
                // Writes the status text to the Rhino command line.
                ProgressBar(null, null, true);
                Stopwatch stopwatchForDoEmboss = new Stopwatch();
                stopwatchForDoEmboss.Start();
                // Stage i uses the size of group i as threshold and collects faces for the enabled
                // operations of group i and of every smaller-size group. Example: sizes 2, 1 and
                // 0.5 give threshold 2 for all three groups, then 1 for the last two, then 0.5 for
                // the last only.
                for (int i = 0; i < pairs.Count; i++)
                {
                    LogAdd(string.Format(LanguageTexts.GetCommonText("FinedItemsLog"), i));
                    int counter;
                    do
                    {
                        List<int> allowedFaces = new List<int>();

                        for (int j = i; j < pairs.Count; j++)
                        {
                            KeyValuePair<double, List<int>> keyValuePair = pairs[j];
                            foreach (int key in keyValuePair.Value)
                            {
                                if (_operations[key].Enable == false)
                                    continue;
                                int indexForOperation = key;
                                allowedFaces.AddRange(GetAllowedFacesToChange(
                                    drilledMeshForRecoverDeletedFaces,
                                    indexForOperation,
                                    pairs[i].Key));
                            }
                        }
                        // Each stage repeats until a subdivision pass returns no faces.
                        allowedFaces = DoEmboss(ref drilledMeshForRecoverDeletedFaces, allowedFaces, pairs[i].Key);
                        counter = allowedFaces.Count;
                    } while (counter > 0);
                }
                stopwatchForDoEmboss.Stop();
                _log.Add("TimeForDoEmboss= " + stopwatchForDoEmboss.Elapsed.TotalSeconds);
            }

            // Vertices at identical positions are merged only once every pass is done, before the
            // normals are unified.
            drilledMeshForRecoverDeletedFaces.Vertices.CombineIdentical(false, false);
            drilledMeshForRecoverDeletedFaces.UnifyNormals();

            drilledMeshForRecoverDeletedFaces.FaceNormals.ComputeFaceNormals();

            RhinoDoc.ActiveDoc.Views.Redraw();

            stopwatchForMainGenEmboss.Stop();
            _log.Add("......");
            _log.Add("AllProcessingTimes= " + stopwatchForMainGenEmboss.Elapsed.TotalSeconds);
            _log.Add("......");
            _log.Add("");
        }

        /// <summary>
        /// Returns the faces, in no set order, that lie on or near the operation's curves and whose
        /// longer measured side is at least minEdgeSize. One task per processor tests a range of
        /// faces on a duplicate mesh, and every task writes to a shared bag.
        /// </summary>
        private List<int> GetAllowedFacesToChange(Mesh drilledMeshForRecoverDeletedFaces, int operationIndex, double minEdgeSize)
        {
            #region init

            Operations.EmbossOperation operation = _operations[operationIndex];
            List<Curve> curves = operation.GetCurves();

            #endregion

            #region SortCurves;Fill List<Curve> SortedCurves

            // cf is the nearness distance passed to the five-argument IsIntersect.
            const double cf = 0.1;
            List<Curve> sortedCurvesOfOneOperation = new List<Curve>();
            // Curves are flattened into one list, with the sorted closed curves first, group by
            // group, and the open curves after them.
            SortCurves sortCurves = new SortCurves(curves, Plane.WorldXY);
            {
                for (int b = 0; b < sortCurves.SortedClosedCurves.Count; b++)
                    sortedCurvesOfOneOperation.AddRange(sortCurves.SortedClosedCurves[b]);
            }
            sortedCurvesOfOneOperation.AddRange(sortCurves.OpenCurves);

            #endregion

            #region multi threading

            ConcurrentBag<int> cFinedIndex = new ConcurrentBag<int>();
            {
                #region get count for MultiThread

                // The tasks read this duplicate rather than the mesh that was passed in.
                Mesh drilledMeshForRecoverDeletedFacesForMultiThreading = drilledMeshForRecoverDeletedFaces.DuplicateMesh();
                int drilledMeshForRecoverDeletedFacesCount = drilledMeshForRecoverDeletedFaces.Faces.Count;
                int processorCount = Environment.ProcessorCount;
                // Example: 10 faces over 4 processors give steps 2 and remainder 2, so the
                // end-exclusive ranges are 0-2, 2-4, 4-6 and 6-10. With fewer faces than
                // processors, steps is 0 and only the last task gets faces.
                int steps = drilledMeshForRecoverDeletedFacesCount / processorCount;
                int remainder = drilledMeshForRecoverDeletedFacesCount % processorCount;

                #endregion

                List<System.Threading.Tasks.Task> listTasks;

                listTasks = new List<System.Threading.Tasks.Task>();
                for (int pc = 0; pc < processorCount; pc++)
                {
                    {
                        
                        // startIndex and endIndex are declared anew on each iteration, so every
                        // task's lambda captures its own range.
                        int startIndex = steps * pc;
                        int endIndex = steps * (pc + 1);
                        int pcPlus1 = pc + 1;
                        if (pcPlus1 == processorCount)
                        {
                            endIndex += remainder;
                        }

                        System.Threading.Tasks.Task t = System.Threading.Tasks.Task.Factory.StartNew(
                            () =>
                            {
                                #region for update

                                for (int i = startIndex; i < endIndex; i++)
                                {
                                    #region 1

                                    int indexFace = i;

                                    bool boolMulti = false;
                                    #region first do
                                    bool isMulti = false;
                                    {
                                        #region first complex

                                        // First block: the face crosses curve 0 and none of its
                                        // corners lies inside it.
                                        if (IsIntersect(drilledMeshForRecoverDeletedFacesForMultiThreading, indexFace, sortedCurvesOfOneOperation[0]))
                                        {
                                            double max = GetMaxside(drilledMeshForRecoverDeletedFacesForMultiThreading, indexFace);
                                            if (max < minEdgeSize)
                                            {
                                                // This continue skips the face altogether.
                                                continue;
                                            }

                                            // isMulti is set when the face is also within cf of
                                            // curve 0. The loop below clears it when a later curve
                                            // crosses the face, the face is large enough, and it
                                            // lies within cf of that curve. The loop bound is the
                                            // number of closed-curve groups, while j indexes the
                                            // flattened list.
                                            bool isIntersect1 = IsIntersect(
                                                drilledMeshForRecoverDeletedFacesForMultiThreading,
                                                indexFace,
                                                sortedCurvesOfOneOperation[0],
                                                cf);
                                            if (isIntersect1)
                                            {
                                                isMulti = true;
                                            }
                                            {
                                                for (int j = 1; j < sortCurves.SortedClosedCurves.Count; j++)
                                                {
                                                    if (IsIntersect(
                                                        drilledMeshForRecoverDeletedFacesForMultiThreading,
                                                        indexFace,
                                                        sortedCurvesOfOneOperation[j]))
                                                    {
                                                        #region second complex

                                                        double max2 = GetMaxside(drilledMeshForRecoverDeletedFacesForMultiThreading, indexFace);
                                                        if (max2 >= minEdgeSize)
                                                        {
                                                            #region second if
                                                            bool c = IsIntersect(
                                                                drilledMeshForRecoverDeletedFacesForMultiThreading,
                                                                indexFace,
                                                                sortedCurvesOfOneOperation[j],
                                                                cf);
                                                            if (c)
                                                            {
                                                                isMulti = false;
                                                            }
                                                            #endregion
                                                        }

                                                        #endregion
                                                    }
                                                }
                                            }
                                        }

                                        #endregion
                                    }

                                    #endregion

                                    #region second do
                                    // Only a face with isMulti false reaches this block, and
                                    // boolMulti, which decides the result, is set only here.
                                    if (!isMulti)
                                    {
                                        #region second complex

                                        // Second block: nearness to curve 0 with the operation's
                                        // CurveDirection, which can widen cf to 0.5 for a closed
                                        // curve.
                                        if (IsIntersect(
                                            drilledMeshForRecoverDeletedFacesForMultiThreading,
                                            indexFace,
                                            sortedCurvesOfOneOperation[0],
                                            cf,
                                            operation.CurveDirection))
                                        {
                                            double max2 = GetMaxside(drilledMeshForRecoverDeletedFacesForMultiThreading, indexFace);
                                            if (max2 < minEdgeSize)
                                            {
                                                continue;
                                            }

                                            // boolMulti is set when the face crosses curve 0 with
                                            // no corner inside it, or does so for a later curve
                                            // that it is near and large enough for.
                                            bool c = IsIntersect(drilledMeshForRecoverDeletedFacesForMultiThreading, indexFace, sortedCurvesOfOneOperation[0]);
                                            if (c)
                                            {
                                                boolMulti = true;
                                            }
                                            {
                                                for (int j = 1; j < sortedCurvesOfOneOperation.Count; j++)
                                                {
                                                    if (IsIntersect(
                                                        drilledMeshForRecoverDeletedFacesForMultiThreading,
                                                        indexFace,
                                                        sortedCurvesOfOneOperation[j],
                                                        cf,
                                                        operation.CurveDirection))
                                                    {
                                                        double max3 = GetMaxside(drilledMeshForRecoverDeletedFacesForMultiThreading, indexFace);
                                                        if (max3 < minEdgeSize)
                                                        {
                                                            // This continue moves on to the next curve only.
                                                            continue;
                                                        }
                                                        bool d = IsIntersect(
                                                            drilledMeshForRecoverDeletedFacesForMultiThreading, 
                                                            indexFace, 
                                                            sortedCurvesOfOneOperation[j]);
                                                        if (d)
                                                        {
                                                            boolMulti = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        #endregion
                                    }

                                    #endregion

                                    if (boolMulti)
                                    {
                                        cFinedIndex.Add(indexFace);
                                    }

                                    #endregion
                                }

                                #endregion
                            });
                        listTasks.Add(t);
                    }
                }
                // The bag is read only after every task has finished.
                System.Threading.Tasks.Task.WaitAll(listTasks.ToArray());
            }
            #endregion

            // Several operations can report the same face; DoEmboss removes the duplicates before
            // subdividing.
            return new List<int>(cFinedIndex);
        }

        #endregion
    }
}
