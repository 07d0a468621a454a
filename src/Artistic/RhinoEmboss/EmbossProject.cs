/*
 * Applies a list of emboss operations to a Rhino mesh by moving its vertices, mostly along Z. The
 * per-operation worker picks the affected vertices from the operation's curves and then changes
 * heights in one of two ways. Add, Union and geometry-based operations split the work across
 * parallel jobs that share one curveProcessor, then merge the heights they collect. Height-field
 * operations sample a bitmap against a rotated copy of the mesh. Two driver methods run every
 * operation in list order on the same mesh and log timings, so each operation sees the output of
 * the ones before it.
 */
#region directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.Windows.Forms;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using EvroTra.Artistic.RhinoEmboss.Operations;
using EvroTra.Artistic.RhinoEmboss.Tools;

#endregion

namespace EvroTra.Artistic.RhinoEmboss
{
    #region EmbossProject

    public partial class EmbossProject
    {
        /// <summary>
        /// Changes inputMesh in place and returns true once the operation has been applied, or
        /// false if it is disabled, has no curves, or is a height field with no bitmap. On success
        /// it clears NeedToBeCalculate, even when the final validity check fails.
        /// </summary>
        private bool CalculateEmbossOperation(int index, Mesh inputMesh)
        {
            if (_operations[index].Enable == false)
                return false;

            if (index > Operations.Count - 1)
                return false;

            // The copy is taken before any stretching, so the parallel jobs and the height-field
            // sampling read the unmodified geometry while vertex indices still match inputMesh.
            var inputExternalMesh = inputMesh.DuplicateMesh();

            EmbossOperation embossOperation = Operations[index];

            var inputCurves = embossOperation.GetCurves();
            if (inputCurves.Count < 1)
                return false;

            var invalidIndex = new List<int>();

            if (embossOperation is EmbossOperationExtrude)
                StretchTowardProjectSides(ref inputMesh, index);

            foreach (var curve in inputCurves)
            {
                // Closed curves select vertices inside the polyline. Open curves select vertices
                // near the line, using the Offset of Add or Union operations and zero for other
                // types.
                if (curve.IsClosed)
                {
                    int[] indexToRemove;
                    FindVerticesInclosedPolyline(inputMesh, curve, out indexToRemove);

                    if (indexToRemove != null)
                        invalidIndex.AddRange(indexToRemove);
                }
                else
                {
                    double offset = 0;
                    if (embossOperation is EmbossOperationAdd)
                        offset = (embossOperation as EmbossOperationAdd).Offset;
                    if (embossOperation is EmbossOperationUnion)
                        offset = (embossOperation as EmbossOperationUnion).Offset;

                    int[] indexToRemove;
                    FindVerticesInOpenPolyline(inputMesh, curve, offset, out indexToRemove);

                    if (indexToRemove != null)
                        invalidIndex.AddRange(indexToRemove);
                }
            }

            if (embossOperation is EmbossOperationAdd ||
                embossOperation is EmbossOperationUnion ||
                embossOperation is EmbossOperationBasedOnGeometry)
            {
                // One processor object is shared by every job. Its fields start at neutral values,
                // and the switch below reads whatever the jobs leave in opt, cut, cutted and
                // invalid. Heights are keyed by vertex index in a ConcurrentDictionary, so jobs
                // can write at the same time.
                var cp = new curveProcessor();
                cp.sCurves = new SortCurves(inputCurves, Plane.WorldXY);
                cp.opt = CurveProcessorOptions.cNone;
                cp.cut = new Mesh();
                cp.invalid = false;
                cp.cutted = false;
                cp.invalidIndex = new ConcurrentDictionary<int, double>();

                var tasks = new List<Task>();

                // The index range is split evenly and the last job takes the leftover. For 101
                // vertices on 8 processors, verticesSize is 100, step is 12 and remainder is 4, so
                // the jobs get 0–12, 12–24 … up to 84–96, and the last becomes 84–100.
                int verticesSize = inputExternalMesh.Vertices.Count - 1;
                int numberOfCPu = Environment.ProcessorCount;
                int step = verticesSize / numberOfCPu;
                int remainder = verticesSize % numberOfCPu;

                for (int i = 0; i < numberOfCPu; i++)
                {
                    var t = new threadJob();
                    t.cp = cp;
                    t.embossOperation = embossOperation;
                    t.inputExternalMesh = inputExternalMesh;
                    t.from = step*i;
                    t.to = step*(i + 1);
                    if (i == numberOfCPu - 1)
                        t.to += remainder;
                    var task = Task.Factory.StartNew(t.DoWork);
                    tasks.Add(task);
                }
                // Execution waits here until every job has finished, so the merge below never
                // reads a partly filled dictionary.
                Task.WaitAll(tasks.ToArray());

                switch (cp.opt)
                {
                    case CurveProcessorOptions.cMax:
                    {
                        // When cutted is set, a vertex only moves up to the collected height (a
                        // maximum). Otherwise it only moves down (a minimum). A vertex at Z 2 with
                        // height 3 rises only in the cutted case.
                        if (cp.cutted)
                        {
                            foreach (var id in cp.invalidIndex)
                            {
                                var vert = (Point3d) (inputMesh.Vertices[id.Key]);
                                double height = id.Value;
                                if (height > vert.Z)
                                    inputMesh.Vertices[id.Key] = new Point3f((float) vert.X, (float) vert.Y,
                                                                             (float) height);
                            }
                        }
                        else
                        {
                            foreach (var id in cp.invalidIndex)
                            {
                                var vert = (Point3d) (inputMesh.Vertices[id.Key]);
                                double height = id.Value;
                                if (height < vert.Z)
                                    inputMesh.Vertices[id.Key] = new Point3f((float) vert.X, (float) vert.Y,
                                                                             (float) height);
                            }
                        }
                        break;
                    }
                    case CurveProcessorOptions.cNone:
                    {
                        // Collected heights are added to the current Z rather than replacing it.
                        // For example, Z 2 with height 0.5 becomes 2.5.
                        foreach (var id in cp.invalidIndex)
                        {
                            var vert = (Point3d) (inputMesh.Vertices[id.Key]);
                            double height = id.Value;
                            vert.Z += height;
                            inputMesh.Vertices[id.Key] = new Point3f((float) vert.X, (float) vert.Y, (float) vert.Z);
                        }
                        break;
                    }
                    case CurveProcessorOptions.cOnCut:
                    {
                        foreach (var id in cp.invalidIndex)
                        {
                            var vert = (Point3d) (inputMesh.Vertices[id.Key]);
                            // A vertical segment through the vertex's XY is built to span the cut
                            // mesh's full Z range, so any point of the cut mesh above that vertex
                            // is hit.
                            var top = new Point3d(vert.X, vert.Y,
                                                  (cp.cut.GetBoundingBox(true).Max.Z));
                            var down = new Point3d(vert.X, vert.Y,
                                                   (cp.cut.GetBoundingBox(true).Min.Z));
                            var l = new Line(down, top);

                            var lineToFind = new List<Point3d>();
                            lineToFind.Add(
                                down);
                            lineToFind.Add(top);
                            int[] faceIds;
                            var pts = Intersection.MeshPolyline(cp.cut,
                                                                new PolylineCurve(lineToFind),
                                                                out faceIds);
                            // If the segment misses the cut mesh, the vertex stays where it is.
                            // Otherwise the invalid flag selects the last intersection point
                            // instead of the first one.
                            if ((pts != null) && (pts.Length >= 1))
                            {
                                if (cp.invalid)
                                    inputMesh.Vertices[id.Key] = new Point3f((float) (pts[(pts.Length - 1)].X),
                                                                             (float) (pts[(pts.Length - 1)].Y),
                                                                             (float) (pts[(pts.Length - 1)].Z));
                                else
                                    inputMesh.Vertices[id.Key] = new Point3f((float) (pts[0].X), (float) (pts[0].Y),
                                                                             (float) (pts[0].Z));
                            }
                        }
                        break;
                    }
                }
            }

            if (embossOperation is EmbossOperationHeightField)
            {
                var heighField = embossOperation as EmbossOperationHeightField;
                // Index 0 is present here because operations without curves already returned false
                // above.
                var curve = heighField.GetCurves()[0];

                if (heighField.Bitmap == null)
                {
                    MessageBox.Show("You need to load a height text");
                    return false;
                }

                // The copy is turned by 360 minus Angle about the Z axis through the curve's box
                // center. The rotation by Angle after sampling brings the total to a full turn, so
                // Angle 30 gives 330° and then 30°.
                inputExternalMesh.Rotate(RhinoMath.ToRadians(360 - heighField.Angle),
                                                        Plane.WorldXY.ZAxis,
                                                        curve.GetBoundingBox(true).Center);

                for (int i = 0; i < inputMesh.Vertices.Count; i++)
                {
                    // The sample is read from the rotated copy at index i and added to the same
                    // index of inputMesh. This depends on the two meshes keeping the same vertex
                    // order.
                    double offset = heighField.GetPosition(inputExternalMesh, i);
                    var toBrig = inputMesh.Vertices[i];
                    toBrig.Z += (float) offset;

                    inputMesh.Vertices[i] = toBrig;
                }

                inputExternalMesh.Rotate(RhinoMath.ToRadians(heighField.Angle), Plane.WorldXY.ZAxis,
                                                   curve.GetBoundingBox(true).Center);
                inputExternalMesh.Flip(true, true, true);
            }

            // After the heights change, duplicate vertices are merged, unused ones are removed,
            // and normals are recomputed so shading and the validity check reflect the new
            // geometry.
            inputMesh.Compact();
            inputMesh.Vertices.CombineIdentical(true, true);
            inputMesh.Vertices.CullUnused();
            inputMesh.UnifyNormals();
            inputMesh.Normals.ComputeNormals();
            inputMesh.FaceNormals.ComputeFaceNormals();

            string log;
            bool isvalid = inputMesh.IsValidWithLog(out log);
            // An invalid result is only reported to the user. The mesh is kept and the method
            // still reports success.
            if (!isvalid)
            {
                MessageBox.Show(string.Format("Output mesh is not valid because of {0}", log));
            }

            _operations[index].NeedToBeCalculate = false;
            return true;
        }

        /// <summary>
        /// Runs every operation in list order against the same mesh, whether enabled or not.
        /// Disabled ones return early inside the worker, but they are still timed and logged.
        /// </summary>
        private void PerformEmbossOperationsToMesh(ref Mesh inputMesh)
        {
            _log.Add("Starting Emboss project");
            _log.Add("--------------------------------------------------------");
            byte counter = 0;

            var overallStopper = new Stopwatch();
            overallStopper.Start();
            foreach (var operation in _operations)
            {
                var singleStopper = new Stopwatch();
                singleStopper.Start();
                // The redraw after setting the status text lets the user see which operation is
                // running before the long calculation starts.
                SetStatusText(string.Format("Performing operation {0}", operation.Position));
                ForceRedraw(null, null, true);
                // The success flag is discarded, so a skipped or failed operation is logged
                // exactly like one that ran.
                CalculateEmbossOperation(counter, inputMesh);

                singleStopper.Stop();
                _log.Add(string.Format("operation at index {0} - took: {1}", counter,
                                       singleStopper.Elapsed.TotalSeconds));

                counter++;
            }
            overallStopper.Stop();
            _log.Add("--------------------------------------------------------");
            _log.Add("All operation - took: " + overallStopper.Elapsed.TotalSeconds);
            _log.Add("--------------------------------------------------------");
            // The active Rhino document is redrawn once all operations are done, so the viewports
            // show the final mesh.
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Unlike the method above, disabled operations are skipped entirely, without status text
        /// or log entries. Enabled ones are run through RecalculateOperation by their Position
        /// rather than by list index.
        /// </summary>
        private void PerformEmbossOperationsToMeshInSequence(ref Mesh inputMesh)
        {
            _log.Add("Starting Emboss project(serialized)");
            _log.Add("--------------------------------------------------------");
            var overallStopper = new Stopwatch();
            overallStopper.Start();

            for (int counter = 0; counter < _operations.Count; counter++)
            {
                var singleStopper = new Stopwatch();
                singleStopper.Start();
                EmbossOperation operation = _operations[counter];

                if (operation.Enable)
                {
                    SetStatusText(string.Format("Performing operation {0}", operation.Position));
                    ForceRedraw(null, null, true);
                    // inputMesh is passed by ref, so any replacement mesh that
                    // RecalculateOperation assigns becomes the input for the next operation.
                    RecalculateOperation(operation.Position, ref inputMesh);

                    singleStopper.Stop();
                    _log.Add(string.Format("operation {0} took: {1}", operation.Position,
                                           singleStopper.Elapsed.TotalSeconds));
                }
            }
            overallStopper.Stop();
            _log.Add("--------------------------------------------------------");
            _log.Add("All operation - took: " + overallStopper.Elapsed.TotalSeconds);
            _log.Add("--------------------------------------------------------");
            // An empty entry is added after the summary, which separates this run from later
            // entries in the log.
            _log.Add("");
            RhinoDoc.ActiveDoc.Views.Redraw();
        }
    }

    #endregion
}
