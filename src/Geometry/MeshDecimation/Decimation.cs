/*
 * Simplifies a mesh by collapsing its cheapest edges first. A vertex costs its distance from a
 * plane through the average of its neighbours, facing their averaged normal, and an edge costs the
 * sum of its two vertex costs. Edges wait in a SortedList keyed by cost, each key holding a FIFO
 * queue. Decimate pops the cheapest edge, lets IsPairBoundaryVertex pick how MeshDecimation
 * collapses it, and queues the edges the collapse returns. It stops when enough faces count as
 * removed or no edge is left; the static Decimate runs this on each unwelded piece.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Rhino.Geometry;
using Rhino;
using Rhino.DocObjects;
using EvroTra.Geometry.MeshDecimation;

namespace EvroTra.Geometry.MeshDecimation
{
    /// <summary>
    /// Position and normal of one vertex; the constructor sets only the position.
    /// </summary>
    public class Vertexs
    {
        
        public Rhino.Geometry.Point3d Coord;
        public Rhino.Geometry.Vector3d Normal;
        public Vertexs(Point3d point)
        {
            Coord = point;
        }

    }

    public class Decimation
    {


        public MeshDecimation OriginalMesh;

        public Rhino.Geometry.Plane[] Planes;



        #region privates
        
        /// <summary>
        /// Edges share a queue only when their cost sums are exactly equal doubles. The first key
        /// is always the lowest cost.
        /// </summary>
        private SortedList<double, Queue<EdgeKey>> _queueCosts;

        /// <summary>
        /// Indexed by vertex number, filled in order by ComputePlanes, and extended by Decimate
        /// after each collapse.
        /// </summary>
        private List<double> _vertexsCosts;

        #endregion

        public Decimation(MeshDecimation mesh)
        {
            this.OriginalMesh = mesh;

        }

        private void ComputePlanes()
        {
            this.Planes = new Rhino.Geometry.Plane[OriginalMesh.Vertices.Count];
            
            OriginalMesh.ComputeVertexsNormals();
            _vertexsCosts = new List<double>();
            for (int i = 0; i < OriginalMesh.Vertices.Count; i++)
            {
                List<int> connV = OriginalMesh.GetConnectedVertexs(i).ToList();
                Rhino.Geometry.Vector3d vnormal = new Rhino.Geometry.Vector3d();
                Rhino.Geometry.Point3d averageCoord = new Rhino.Geometry.Point3d();
                foreach (int v in connV)
                {
                    vnormal += OriginalMesh.Vertices[v].Normal;
                    averageCoord += OriginalMesh.Vertices[v].Coord;
                }
                vnormal /= (double)connV.Count();
                averageCoord /= (double)connV.Count();
                vnormal.Unitize();
                Planes[i] = new Plane(averageCoord, vnormal);
                // For example, a vertex 0.2 away from the plane of its neighbours costs 0.2, and a
                // vertex on a flat patch costs 0, so flat areas are collapsed first.
                _vertexsCosts.Add(Math.Abs(Planes[i].DistanceTo(this.OriginalMesh.Vertices[i].Coord)));
            }
        }

        private void ComputeQueueCost()
        {
            _queueCosts = new SortedList<double, Queue<EdgeKey>>();
            foreach (KeyValuePair<EdgeKey, List<int>> edge in OriginalMesh.EdgeFaces)
            {
                // Edges with equal cost sums land in one queue and leave it in the order they were
                // added.
                double cost = _vertexsCosts[edge.Key.GetMin()] + _vertexsCosts[edge.Key.GetMax()];
                if (_queueCosts.ContainsKey(cost))
                {
                    _queueCosts[cost].Enqueue(edge.Key);
                }
                else
                {
                    _queueCosts.Add(cost, new Queue<EdgeKey>());
                    _queueCosts[cost].Enqueue(edge.Key);
                }
            }
        }

        public void Decimate(int decimationPercentage)
        {
            Stopwatch colapse = new Stopwatch();
            Stopwatch cReconstruction = new Stopwatch();

            // ComputePlanes fills _vertexsCosts, which ComputeQueueCost reads, so ComputePlanes
            // must run first.
            ComputePlanes();
            colapse.Start();
            ComputeQueueCost();


            colapse.Stop();

            int OriginalMeshNumFaces = OriginalMesh.Faces.Count;
            int counterFaces = 0;
            // Each successful collapse adds two faces to the count, which is compared with the
            // starting face count and truncated to a whole percent. For example, 1000 faces and a
            // target of 50 stop after 250 collapses.
            double percentage = (counterFaces / (double)OriginalMeshNumFaces) * 100;
            double lastPrint = 0f;
            while (percentage < decimationPercentage && _queueCosts.Count > 0)
            {
                // Copies every key just to read the smallest one. An emptied queue is removed and
                // the loop tries again.
                List<double> costs = _queueCosts.Keys.ToList();
                double cost = costs[0];
                if (_queueCosts[cost].Count == 0)
                {
                    _queueCosts.Remove(cost);
                    continue;
                }
                EdgeKey currentEdge = _queueCosts[cost].Dequeue();
                // Edges removed by earlier collapses are no longer in EdgeFaces, so they are
                // skipped without being counted.
                if (!OriginalMesh.EdgeFaces.ContainsKey(currentEdge))
                {
                    continue;
                }

                if (percentage != lastPrint)
                {
                    lastPrint = percentage;
                    RhinoApp.WriteLine("Decimation : {0}%", percentage, counterFaces);
                }


                int indA = currentEdge.GetMin();
                int indB = currentEdge.GetMax();
                bool isBounrady;
                // With 1 or 2, the collapse is called with the flag set and indA or indB as its
                // last argument. With -1, both ends are on the boundary and the edge is dropped.
                // Otherwise the edge is collapsed with the flag cleared.
                int neigBoundsV = IsPairBoundaryVertex(indA, indB, out isBounrady);
                List<EdgeKey> allNewCorrectEdgeFaces = new List<EdgeKey>();
                int correctVertex = -1;
                if (neigBoundsV == 1)
                {
                    cReconstruction.Start();
                    correctVertex = OriginalMesh.CollapseEdge(indA, indB, out allNewCorrectEdgeFaces, true, indA);
                    cReconstruction.Stop();
                    // When one end was a boundary vertex, the returned vertex joins
                    // BoundaryVertices and both old ends are removed from it.
                    if (isBounrady && correctVertex > 0)
                    {
                        this.OriginalMesh.BoundaryVertices.Add(correctVertex);
                        if (!this.OriginalMesh.BoundaryVertices.Remove(indA)) { }
                        if (!this.OriginalMesh.BoundaryVertices.Remove(indB)) { }
                    }
                }
                else if (neigBoundsV == 2)
                {
                    cReconstruction.Start();
                    correctVertex = OriginalMesh.CollapseEdge(indA, indB, out allNewCorrectEdgeFaces, true, indB);
                    cReconstruction.Stop();
                    if (isBounrady && correctVertex > 0)
                    {
                        this.OriginalMesh.BoundaryVertices.Add(correctVertex);
                        this.OriginalMesh.BoundaryVertices.Remove(indB);
                        this.OriginalMesh.BoundaryVertices.Remove(indA);
                    }
                }
                else if (neigBoundsV == -1)
                {
                    // A negative value means this edge counts no faces and queues no edges.
                    correctVertex = -3;

                }
                else
                {
                    cReconstruction.Start();
                    correctVertex = OriginalMesh.CollapseEdge(indA, indB, out allNewCorrectEdgeFaces, false, 0);
                    cReconstruction.Stop();
                }


                // Only a positive returned vertex counts as a collapse. The edge's cost is
                // appended to _vertexsCosts, and the returned edges are queued with costs read
                // from it.
                if (correctVertex > 0)
                {
                    _vertexsCosts.Add(cost);
                    colapse.Start();
                    AddEdgeToQueue(allNewCorrectEdgeFaces);
                    colapse.Stop();
                    counterFaces += 2;

                }
                percentage = (int)(((double)counterFaces / (double)OriginalMeshNumFaces) * 100);
            }
            RhinoApp.WriteLine("Time calculating : {0}", colapse.ElapsedMilliseconds); 
            RhinoApp.WriteLine("Time reconstructing : {0}", cReconstruction.ElapsedMilliseconds);
        }

        private void AddEdgeToQueue(List<EdgeKey> newEdges)
        {
            foreach (EdgeKey edge in newEdges)
            {

                double cost = _vertexsCosts[edge.GetMax()] + _vertexsCosts[edge.GetMin()]; ;
                if (_queueCosts.ContainsKey(cost))
                {
                    _queueCosts[cost].Enqueue(edge);
                }
                else
                {
                    _queueCosts.Add(cost, new Queue<EdgeKey>());
                    _queueCosts[cost].Enqueue(edge);
                }
            }
        }

        /// <summary>
        /// Returns -1 when both vertices are on the boundary, and 1 or 2 when only p1 or only p2
        /// is, setting isBoundary. Otherwise it compares each vertex's cost per connected face and
        /// returns the vertex with the larger share, or 0 on an exact tie. For example, costs 0.3
        /// over 6 faces and 0.1 over 4 faces give 0.05 and 0.025, so p1 has two thirds and 1 is
        /// returned.
        /// </summary>
        private int IsPairBoundaryVertex(int p1, int p2, out bool isBoundary)
        {
            isBoundary = false;
            bool isP1onBorder = false;
            bool isP2onBorder = false;

            if (this.OriginalMesh.BoundaryVertices.Contains(p1))
            {
                isP1onBorder = true;
            }
            if (this.OriginalMesh.BoundaryVertices.Contains(p2))
            {
                isP2onBorder = true;
            }

            if (isP1onBorder && isP2onBorder)
            {
                return -1;
            }
            else if (isP1onBorder)
            {
                isBoundary = true;
                return 1;
            }
            else if (isP2onBorder)
            {
                isBoundary = true;
                return 2;
            }
            else
            {
                double v1SignificantFaceProportion = _vertexsCosts[p1] / (double)this.OriginalMesh.GetNumConnectedFaces(p1);
                double v2SignificantFaceProportion = _vertexsCosts[p2] / (double)this.OriginalMesh.GetNumConnectedFaces(p2);
                double sumSignificativeFaceProportion = v1SignificantFaceProportion + v2SignificantFaceProportion;
                double perct1 = v1SignificantFaceProportion / sumSignificativeFaceProportion;
                if (perct1 > 0.5f)
                {
                    return 1;
                }
                else if (perct1 < 0.5f)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Decimates each piece split off at unwelded edges separately, with perct as the share of
        /// that piece's faces to remove. It then appends the pieces into one mesh and welds it with
        /// a 160-degree angle tolerance.
        /// </summary>
        public static Mesh Decimate(Mesh m, int perct)
        {
            Mesh[] explWelded = m.ExplodeAtUnweldedEdges();
            List<Mesh> decimatedExpMesh = new List<Mesh>();
            foreach (Mesh meshExp in explWelded)
            {
                MeshDecimation meshD = new MeshDecimation(meshExp);
                Decimation dc = new Decimation(meshD);
                dc.Decimate(perct);
                decimatedExpMesh.Add(dc.OriginalMesh.GetMesh());
            }
            {
                Mesh deciMesh = new Mesh();
                foreach (Mesh decMesh in decimatedExpMesh)
                {
                    deciMesh.Append(decMesh);
                }
                deciMesh.Weld(RhinoMath.ToRadians(160));
                return deciMesh;
            }
        }
    }

}
