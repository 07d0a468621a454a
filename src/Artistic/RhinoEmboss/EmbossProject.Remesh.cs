/*
 * Takes a mesh and the curves of an emboss and prepares it for remeshing and relief. DivideMesh
 * adds a midpoint vertex for each long edge and records which edge produced it. CutMesh and
 * GetLocalRemeshedEdgePoints sort faces by how their corners lie against the curves, and the
 * second also splits faces that straddle a curve into polygons. Output turns each vertex's
 * distance to the nearest curve into a height through a brush transformer. The three parallel
 * methods split the index range into 32 chunks, one task per chunk, fill concurrent collections
 * owned by the caller, and block until every task ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Zip;
using EvroTra.Artistic.RhinoEmboss.Brushes;
using EvroTra.Artistic.RhinoEmboss.Operations;
using EvroTra.Artistic.RhinoEmboss.Tools;

using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Geometry.Intersect;
using Rhino.DocObjects;
using IndexPair = EvroTra.Geometry.Pave.SortedIndexPair;

namespace EvroTra.Artistic.RhinoEmboss
{
    public partial class EmbossProject
    {
        /// <summary>
        /// Subdivides a mesh to some limits by creating new vertices at the midle of its longer lines.
        /// </summary>
        /// <param name="mesh">mesh to apply</param>
        /// <param name="edges">edges of input mesh in a dictionary format</param>
        /// <param name="minimum">minimum length of lines to divide</param>
        /// <param name="newIndexes">a list for new indexes that must be computed in mesh computing</param>
        private void DivideMesh(ref Mesh mesh, Dictionary<IndexPair, Edge> edges, double minimum, ref Dictionary<IndexPair, int> newIndexes)
        {
            // Only edges strictly longer than minimum are split, so an edge exactly at the limit
            // keeps no new vertex. newIndexes must not already hold the key of an edge that gets
            // split, because Dictionary.Add throws on a duplicate key.
            foreach (var pair in edges)
            {
                if (pair.Value.Length > minimum)
                {
                    // Vertices.Add returns the index of the appended vertex, so the edge key maps
                    // to it; with 100 vertices and one edge of length 3 against minimum 2, the
                    // midpoint becomes vertex 100.
                    newIndexes.Add(pair.Key, mesh.Vertices.Add(pair.Value.MidPoint));
                }
            }
        }



        /// <summary>
        /// Cut a mesh by using an specified curve.
        /// </summary>
        /// <param name="m">mesh to cut</param>
        /// <param name="curves">curves to cut the mesh</param>
        /// <param name="cInds">indexes of the faces to transform</param>
        private void CutMesh(Mesh m, List<Curve> curves, ConcurrentBag<int> cInds)
        {
            List<System.Threading.Tasks.Task> vTasks = new List<System.Threading.Tasks.Task>();

            // Integer chunk size: with 100 faces inc is 3, chunks 0..30 cover faces 0 to 92 and
            // the last chunk takes 93 to 99; with fewer than 32 faces inc is 0 and the last chunk
            // does all the work.
            int inc = m.Faces.Count / 32;


            int l = m.Faces.Count;
            for (int j = 0; j < 32; j++)
            {
                // i1 and i2 are declared inside the loop body, so each lambda captures its own
                // bounds rather than the shared loop counter.
                int i1 = j * inc;

                int i2 = (j + 1) * inc;
                if (j == 31)
                {
                    i2 = l;
                }
                // Tasks write only into cInds, a ConcurrentBag, which accepts adds from several
                // tasks at once; its order has no relation to face order.
                vTasks.Add(System.Threading.Tasks.Task.Factory.StartNew(() =>
                {



                    for (int i = i1; i < i2; i++)
                    {

                        // Only corners A, B and C are read, so a quad's fourth corner takes no
                        // part in the test.
                        Point3f pv1 = m.Vertices[m.Faces[i].A];

                        Point3f pv2 = m.Vertices[m.Faces[i].B];

                        Point3f pv3 = m.Vertices[m.Faces[i].C];

                        // Point3f is a struct, so zeroing Z changes these local copies only; the
                        // containment test then runs on the projection onto the XY plane.
                        pv1.Z = 0; pv2.Z = 0; pv3.Z = 0;

                        bool toTransform = true;

                        foreach (Curve c in curves)
                        {

                            byte outsideCount = 0;
                            byte insideCount = 0;

                            PointContainment pc = c.Contains(pv1);
                            PointContainment pc2 = c.Contains(pv2);
                            PointContainment pc3 = c.Contains(pv3);

                            // Coincident or unset results count toward neither total, which is
                            // what lets a face survive the checks below.
                            if (pc == PointContainment.Inside) { insideCount++; }
                            if (pc == PointContainment.Outside) { outsideCount++; }

                            if (pc2 == PointContainment.Inside) { insideCount++; }
                            if (pc2 == PointContainment.Outside) { outsideCount++; }

                            if (pc3 == PointContainment.Inside) { insideCount++; }
                            if (pc3 == PointContainment.Outside) { outsideCount++; }


                            //  si todos son dentro de la curva quiere decir que eheos de comprobar si son dentro,
                            //si son dentro no deben de formar parte de la reconstruccion de la malla pero si
                            //presentan vertices fueran de la curva que son los que forman el limite para reconstruir la malla
                            if (insideCount > 0) { toTransform = false; break; }

                            //si detecta tres en el area en la que se encuenran las curvas no hace falta seguir buscando en la malla
                            //por eso se termina el bucle donde se estan comprobando si los vertices de las mallas se encuentran en 
                            //dentro de las curvas
                            if (outsideCount == 3) { toTransform = false; break; }

                        }
                        // A face is kept only when, for every curve, no corner is inside and not
                        // all three are outside, i.e. at least one corner lies on the curve; e.g.
                        // Outside, Outside, Coincident gives inside 0, outside 2 and the face is
                        // added. With an empty curve list every face is added.
                        if (toTransform) { cInds.Add(i); }
                    }//end faces



                }));
            }//end tasks for
            // Blocks until all 32 chunks finish; an exception thrown inside a task comes out here
            // wrapped in an AggregateException.
            System.Threading.Tasks.Task.WaitAll(vTasks.ToArray());
        }


        /// <summary>
        /// Computes the height of the mesh points after being transformed by the embossing configurations.
        /// </summary>
        /// <param name="mesh">mesh to transform</param>
        /// <param name="operation">embossing operation to apply</param>
        /// <param name="curves">curves of the embossing</param>
        /// <returns></returns>
        private ConcurrentDictionary<int, double> Output(Mesh mesh, EmbossOperation operation, List<Curve> curves)
        {
            // Maps vertex index to the height computed for it; vertices filtered out below have no
            // entry.
            ConcurrentDictionary<int, double> deltas = new ConcurrentDictionary<int, double>();
            List<System.Threading.Tasks.Task> vTasks = new List<System.Threading.Tasks.Task>();

            // Built once and shared by every task; it decides which vertices near a closed curve
            // get a height.
            SortCurves sc = new SortCurves(curves);
            EmbossKind kind;
            bool main_up = true;
            bool main_upSide;
            Mesh references = null;

            // Same 32-way chunking as CutMesh: the last chunk picks up the remainder of the
            // integer division.
            int inc = mesh.Vertices.Count / 32;


            int l = mesh.Vertices.Count;
            for (int j = 0; j < 32; j++)
            {
                int i1 = j * inc;

                int i2 = (j + 1) * inc;
                if (j == 31)
                {
                    i2 = l;
                }
                vTasks.Add(System.Threading.Tasks.Task.Factory.StartNew(() =>
                {

                    // Each task builds its own transformer, so setting IsClosed per vertex below
                    // never affects another task.
                    BrushTransformerRelief bTrans = null;

                    // The operation type picks the brush, offset and height fed to the
                    // transformer; curves must hold at least one curve, because curves[0] is read
                    // for the starting closed flag.
                    if (operation is EmbossOperationAdd)
                    {
                        kind = EmbossKind.Add;
                        EmbossOperationAdd pj = operation as EmbossOperationAdd;
                        //only one curve if is add
                        bTrans = new BrushTransformerRelief(curves[0].IsClosed, pj.Brush, pj.Offset, operation.Height);

                    }
                    else if (operation is EmbossOperationUnion)
                    {
                        kind = EmbossKind.Union;
                        EmbossOperationUnion pj = operation as EmbossOperationUnion;
                        bTrans = new BrushTransformerRelief(curves[0].IsClosed, pj.Brush, pj.Offset, operation.Height);
                        main_up = pj.Up;
                    }
                    else if (operation is EmbossOperationBasedOnGeometry)
                    {
                        kind = EmbossKind.BasedOnGeometry;
                        EmbossOperationBasedOnGeometry ebog = operation as EmbossOperationBasedOnGeometry;
                        bTrans = new BrushTransformerRelief(curves[0].IsClosed, ebog.Brush, ebog.Offset, operation.Height);
                        references = ebog.GetGeometryMesh();
                        main_upSide = ebog.UpSide;


                    }
                    else
                    {
                        // An unsupported operation makes every task return at once, so the method
                        // returns an empty dictionary.
                        return;
                    }

                    for (int vi = i1; vi < i2; vi++)
                    {

                        // Starting at MaxValue lets the first curve's distance always win the
                        // first comparison.
                        double delta_Main = double.MaxValue;
                        Point3f p3 = mesh.Vertices[vi];
                        double height = 0;

                        bool isClosed = false;
                        //pasar todos los vertices de la malla

                        foreach (Curve c in curves)
                        {

                            double t;
                            // t is the parameter of the closest point on c; PointAt turns it back
                            // into a point so its distance to the vertex can be measured.
                            c.ClosestPoint(p3, out t);
                            Point3d Pt = c.PointAt(t);


                            double dx = Pt.DistanceTo(p3);
                            // The nearest curve wins and ties keep the earlier one; e.g. distances
                            // 4.0 to an open curve and 2.5 to a closed one give delta_Main 2.5 and
                            // isClosed true.
                            if (dx < delta_Main)
                            {
                                delta_Main = dx;
                                isClosed = c.IsClosed;
                            }

                        }
                        bTrans.IsClosed = isClosed;
                        // height starts at 0 and is written through ref from the distance to the
                        // nearest curve.
                        bTrans.ComputeDelta(delta_Main, ref height);

                        // Near a closed curve the vertex is stored only when SortCurves accepts
                        // its position; near an open curve every vertex is stored.
                        if (isClosed)
                        {
                            if (!sc.MustBeTransformed(p3))
                            {
                                continue;
                            }
                        }

                        // Each vertex index belongs to exactly one chunk, so within one call the
                        // key is normally new; the else branch overwrites with the latest height.
                        if (!deltas.ContainsKey(vi))
                        {
                            deltas.TryAdd(vi, height);
                        }
                        else
                        {
                            deltas[vi] = height;
                        }
                    }//end for
                }));//end start new
            }//end tasks for
            Task.WaitAll(vTasks.ToArray());

            return deltas;

        }


        /// <summary>
        /// Gets the local remeshed edge points (final curves) for a triangle curve intersection.
        /// </summary>
        /// <param name="c">curve that represents the embossing source</param>
        /// <param name="m">mesh to cut</param>
        /// <param name="keyPoints">candidate key points</param>
        /// <param name="curves">local and final generated curves that describes the outline of the embossing curve</param>
        private void GetLocalRemeshedEdgePoints(Curve c, Mesh m, ConcurrentDictionary<int, List<Point3d>> keyPoints, ConcurrentBag<List<Point3d>> curves)
        {
            // notIntersected is shared by all tasks and only ever set to true, so one failing face
            // in any chunk is enough to trigger the report at the end.
            List<Task> tasks = new List<Task>();
            ConcurrentBag<int> notIntersectedFaces = new ConcurrentBag<int>();
            bool notIntersected = false;

            int inc = m.Faces.Count / 32;


            int l = m.Faces.Count;
            for (int j = 0; j < 32; j++)
            {
                int i1 = j * inc;
                int i2 = (j + 1) * inc;
                if (j == 31)
                {
                    i2 = l;
                }


                tasks.Add(System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                for (int i = i1; i < i2; i++)
                {
                    int A = m.Faces[i].A, B = m.Faces[i].B, C = m.Faces[i].C;
                    Point3d vertA = m.Vertices[A];
                    Point3d vertB = m.Vertices[B];
                    Point3d vertC = m.Vertices[C];

                    // Kept only so IndexOf can tell which corner comes first in A, B, C order;
                    // IndexOf compares by value and returns the first match.
                    List<Point3d> triangle = new List<Point3d> { vertA, vertB, vertC };

                    // The three lists hold vertex indices of corners inside, outside and on the
                    // curve.
                    List<int> A_Cont = new List<int>();
                    List<int> A_Out = new List<int>();
                    List<int> A_On = new List<int>();

                    PointContainment result = c.Contains(vertA);
                    if (result == PointContainment.Inside)
                    {
                        A_Cont.Add(A);
                    }
                    else if (result == PointContainment.Outside)
                    {
                        A_Out.Add(A);
                    }
                    else if (result == PointContainment.Coincident)
                    {
                        A_On.Add(A);
                    }
                    else
                    {
                        // A first corner whose containment is none of the three results skips the
                        // face; for B and C any such result is counted as on the curve.
                        continue;
                    }

                    result = c.Contains(vertB);
                    if (result == PointContainment.Inside)
                    {
                        A_Cont.Add(B);
                    }
                    else if (result == PointContainment.Outside)
                    {
                        A_Out.Add(B);
                    }
                    else
                    {
                        A_On.Add(B);
                    }

                    result = c.Contains(vertC);
                    if (result == PointContainment.Inside)
                    {
                        A_Cont.Add(C);
                    }
                    else if (result == PointContainment.Outside)
                    {
                        A_Out.Add(C);
                    }
                    else
                    {
                        A_On.Add(C);
                    }

                    // Faces left after this test have at least one inside corner, at most one
                    // outside and fewer than three inside; the three regions below handle them.
                    if (A_Out.Count > 1 || A_Cont.Count == 3 || A_On.Count == 3 || A_Cont.Count == 0)
                    {
                        continue;
                    }

                    #region Two In - One On
                    if (A_Cont.Count == 2)
                    {
                        // Two inside and one outside ends here; only two inside with one on the
                        // curve goes on, and pOut holds the on-curve corner.
                        if (A_On.Count != 1) continue;

                        Point3d pIn1 = m.Vertices[A_Cont[0]];
                        Point3d pIn2 = m.Vertices[A_Cont[1]];
                        Point3d pOut = m.Vertices[A_On[0]];

                        Rhino.Geometry.LineCurve lineSegFull1 = new LineCurve(pIn1, pOut);
                        Rhino.Geometry.LineCurve lineSegFull2 = new LineCurve(pIn2, pOut);

                        // Each inside corner is joined to the on-curve corner and the segment is
                        // intersected with c at 0.01 tolerance for both intersection and overlap.
                        Rhino.Geometry.Intersect.CurveIntersections ip = Rhino.Geometry.Intersect.Intersection.CurveCurve(lineSegFull1, c, .01, .01);
                        Rhino.Geometry.Intersect.CurveIntersections ip2 = Rhino.Geometry.Intersect.Intersection.CurveCurve(lineSegFull2, c, .01, .01);


                        if (ip == null || ip2 == null || ip.Count < 1 || ip2.Count < 1)
                        {

                            // Failures are recorded by face index so a text dot can be placed at
                            // that face after all tasks finish.
                            notIntersectedFaces.Add(i);
                            continue;
                        }
                        // ParameterB is the parameter on c, the second curve passed to CurveCurve,
                        // so p3 and p4 lie on the emboss curve.
                        Point3d p3 = c.PointAt(ip[0].ParameterB);
                        Point3d p4 = c.PointAt(ip2[0].ParameterB);

                        // Faces that already have key points, for example from a dictionary passed
                        // in pre-filled, are left as they are.
                        if (keyPoints.ContainsKey(i)) continue;

                        int iIn1 = triangle.IndexOf(pIn1);
                        int iIn2 = triangle.IndexOf(pIn2);

                        List<Point3d> part1 = new List<Point3d>();
                        List<Point3d> part2 = new List<Point3d>();
                        // Both orders give the same loop walked in opposite directions, so the
                        // polygon follows the face's corner order.
                        if (iIn1 < iIn2)
                        {
                            part1 = new List<Point3d> { p3, p4, pIn2, pIn1 };
                            part2 = new List<Point3d> { p3, p4, pOut };
                        }
                        else
                        {
                            part1 = new List<Point3d> { pIn1, pIn2, p4, p3 };
                            part2 = new List<Point3d> { p3, p4, pOut }; ;
                        }


                        // The inside quad goes into keyPoints under the face index; the triangle
                        // toward the on-curve corner goes into the curves bag.
                        keyPoints.TryAdd(i, part1);
                        curves.Add(part2);
                        continue;




                    }
                    #endregion

                    #region One Out - One In - One On
                    if (A_Out.Count == 1 && A_Cont.Count == 1 && A_On.Count == 1)
                    {
                        // Here pIn2 holds the on-curve corner and pOut the outside one; only the
                        // segment from the inside corner to the on-curve corner is intersected.
                        Point3d pIn1 = m.Vertices[A_Cont[0]];
                        Point3d pIn2 = m.Vertices[A_On[0]];
                        Point3d pOut = m.Vertices[A_Out[0]];

                        Rhino.Geometry.LineCurve lineSegFull1 = new LineCurve(pIn1, pIn2);

                        Rhino.Geometry.Intersect.CurveIntersections ip = Rhino.Geometry.Intersect.Intersection.CurveCurve(lineSegFull1, c, .01, .01);


                        if (ip == null || ip.Count < 1)
                        {
                            // This case sets only the flag and records no face index, so it raises
                            // the message but places no text dot.
                            notIntersected = true;
                            continue;
                        }
                        else
                        {

                            if (keyPoints.ContainsKey(i)) continue;

                            int iIn1 = triangle.IndexOf(pIn1);
                            int iIn2 = triangle.IndexOf(pIn2);

                            List<Point3d> part1 = new List<Point3d>();
                            List<Point3d> part2 = new List<Point3d>();
                            // part1 holds the inside corner, the outside corner and the hit point,
                            // part2 the on-curve corner, the outside corner and the hit point; the
                            // order reverses when the inside corner comes after the on-curve one.
                            if (iIn1 < iIn2)
                            {
                                part1 = new List<Point3d> { pIn1, pOut, c.PointAt(ip[0].ParameterB) };
                                part2 = new List<Point3d> { pIn2, pOut, c.PointAt(ip[0].ParameterB) };
                            }
                            else
                            {
                                part1 = new List<Point3d> { c.PointAt(ip[0].ParameterB), pOut, pIn1 };
                                part2 = new List<Point3d> { c.PointAt(ip[0].ParameterB), pOut, pIn2 };
                            }


                            keyPoints.TryAdd(i, part1);
                            curves.Add(part2);
                            continue;


                        }



                    }
                    #endregion

                    #region Two On - One In
                    if (A_Cont.Count == 1 && A_On.Count == 2 && A_Out.Count == 0)
                    {
                        // pIn1 and pIn2 are the two on-curve corners and pOut holds the single
                        // inside corner; segments run from the inside corner to each on-curve
                        // corner.
                        Point3d pIn1 = m.Vertices[A_On[0]];
                        Point3d pIn2 = m.Vertices[A_On[1]];
                        Point3d pOut = m.Vertices[A_Cont[0]];

                        Rhino.Geometry.LineCurve lineSegFull1 = new LineCurve(pOut, pIn1);
                        Rhino.Geometry.LineCurve lineSegFull2 = new LineCurve(pOut, pIn2);

                        Rhino.Geometry.Intersect.CurveIntersections ip = Rhino.Geometry.Intersect.Intersection.CurveCurve(lineSegFull1, c, .01, .01);
                        Rhino.Geometry.Intersect.CurveIntersections ip2 = Rhino.Geometry.Intersect.Intersection.CurveCurve(lineSegFull2, c, .01, .01);


                        if (ip == null || ip2 == null || ip.Count < 1 || ip2.Count < 1)
                        {
                            notIntersected = true;
                            continue;
                        }

                        Point3d p3 = c.PointAt(ip[0].ParameterB);
                        Point3d p4 = c.PointAt(ip2[0].ParameterB);

                        if (keyPoints.ContainsKey(i)) continue;
                        // The quad between the on-curve corners and the two hit points goes to the
                        // curves bag; the triangle from the inside corner to the hit points
                        // becomes the face's key points.
                        curves.Add(new List<Point3d> { pIn1, pIn2, p4, p3 });
                        keyPoints.TryAdd(i, new List<Point3d> { pOut, p4, p3 });

                        continue;
                    }
                    #endregion

                    System.Windows.Forms.MessageBox.Show("Hola????");
                }
                }));
            }

            // All chunks must finish before the report below reads notIntersected and
            // notIntersectedFaces.
            Task.WaitAll(tasks.ToArray());

            // One message box is shown on any failure, then a text dot is added to the active
            // document at the center of each face recorded in the two-inside case.
            if (notIntersected || notIntersectedFaces.Count > 0)
            {
                System.Windows.Forms.MessageBox.Show("Points not Intersected Man!");
                foreach (int fi in notIntersectedFaces)
                {
                    Rhino.RhinoDoc.ActiveDoc.Objects.AddTextDot("Points not Intersected Man!", m.Faces.GetFaceCenter(fi));
                }
            }


        }
    }
}
