/*
 * Converts a Rhino triangle mesh into a welded, index-based structure and shrinks it by collapsing
 * edges one at a time. The constructor merges vertices with identical coordinates and fills three
 * shared indexes: faces per vertex, faces per edge and neighbour vertices per vertex. CollapseEdge
 * replaces an edge's two endpoints with one appended vertex and moves their edges and faces onto
 * it. It then deletes the edge's two faces and renumbers every stored face index. GetMesh turns
 * the current Vertices and Faces back into a Rhino mesh, so it can be called after any number of
 * collapses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace EvroTra.Geometry.MeshDecimation
{
    /// <summary>
    /// Represent a mesh
    /// </summary>
    public class MeshDecimation
    {
        #region Private fields
        /// <summary>
        /// Each neighbour appears once per list; CollapseEdge clears the lists of collapsed
        /// endpoints but keeps their keys.
        /// </summary>
        private readonly Dictionary<int, List<int>> connectedVertices;//vertex adjacent vertices

        /// <summary>
        /// Gets the boundary vertices.
        /// </summary>
        /// <value>The boundary vertices.</value>
        public List<int> BoundaryVertices;
        /// <summary>
        /// Gets the edge faces.
        /// </summary>
        /// <value>The edge faces.</value>
        public Dictionary<EdgeKey, List<int>> EdgeFaces;
        /// <summary>
        /// Gets the mesh faces.
        /// </summary>
        /// <value>The faces.</value>
        public List<Face> Faces;
        /// <summary>
        /// Gets the mesh vertexs.
        /// </summary>
        /// <value>The vertices.</value>
        public List<Vertexs> Vertices;

        /// <summary>
        /// Face indices here are kept in step with the Faces list, because RemoveFaces rebuilds
        /// this map after every face deletion and drops keys left with no faces.
        /// </summary>
        private Dictionary<int, List<int>> vertexFaces;//vertex adjacent faces
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MeshDecimation"/> class.
        /// </summary>
        /// <param name="m">The m.</param>
        public MeshDecimation(Mesh m)
        {
            // Both this call and the normal computation below change the caller's mesh in place.
            m.Vertices.CullUnused();

            // Normals are filled only when missing, because every Face below reads m.FaceNormals
            // at the index of its source mesh face, and fcount follows m.Faces in order.
            if (m.FaceNormals.Count == 0)
            {
                m.FaceNormals.ComputeFaceNormals();
            }

            Vertices = new List<Vertexs>();
            Faces = new List<Face>();
            EdgeFaces = new Dictionary<EdgeKey, List<int>>(new EdgeKey.EqualityComparer());

            // Keyed on exact coordinates, so a corner stored twice in the mesh at the same point
            // gets one index, while points that differ by any amount stay separate.
            SortedDictionary<Point3d, int> coData = new SortedDictionary<Point3d, int>();
            vertexFaces = new Dictionary<int, List<int>>();
            connectedVertices = new Dictionary<int, List<int>>();
            int vcount = 0;
            int fcount = 0;

            //for each face
            foreach (MeshFace mf in m.Faces)
            {
                //get the coords of each vertex in the face
                Point3d c0 = m.Vertices[mf.A];
                Point3d c1 = m.Vertices[mf.B];
                Point3d c2 = m.Vertices[mf.C];

                //add them to the vertex list
                if (!coData.ContainsKey(c0))
                {
                    // Indices are handed out in first-seen order, so Vertices[k] and vertexFaces
                    // key k describe the same point.
                    coData.Add(c0, vcount);
                    Vertices.Add(new Vertexs(c0));
                    vertexFaces.Add(vcount, new List<int>());
                    vcount++;
                }
                int vert0 = coData[c0];
                vertexFaces[vert0].Add(fcount);

                if (!coData.ContainsKey(c1))
                {
                    coData.Add(c1, vcount);
                    Vertices.Add(new Vertexs(c1));
                    vertexFaces.Add(vcount, new List<int>());
                    vcount++;
                }
                int vert1 = coData[c1];
                vertexFaces[vert1].Add(fcount);

                if (!coData.ContainsKey(c2))
                {
                    coData.Add(c2, vcount);
                    Vertices.Add(new Vertexs(c2));
                    vertexFaces.Add(vcount, new List<int>());
                    vcount++;
                }
                int vert2 = coData[c2];
                vertexFaces[vert2].Add(fcount);

                //add the new face to faces list
                Faces.Add(new Face(vert0, vert1, vert2, m.FaceNormals[fcount]));

                // Each triangle contributes its three edges, and an edge shared by two triangles
                // gathers both face indices under one key, which is what CollapseEdge counts; a
                // key whose GetMax returns -1 aborts construction with an exception.
                EdgeKey Edge0 = new EdgeKey(vert0, vert1);
                if (Edge0.GetMax() == -1) throw new Exception("Not handling Error situations");
                EdgeKey Edge1 = new EdgeKey(vert1, vert2);
                if (Edge1.GetMax() == -1) throw new Exception("Not handling Error situations");
                EdgeKey Edge2 = new EdgeKey(vert2, vert0);
                if (Edge2.GetMax() == -1) throw new Exception("Not handling Error situations");

                if (EdgeFaces.ContainsKey(Edge0)) EdgeFaces[Edge0].Add(fcount);
                else EdgeFaces.Add(Edge0, new List<int>() { fcount });

                if (EdgeFaces.ContainsKey(Edge1)) EdgeFaces[Edge1].Add(fcount);
                else EdgeFaces.Add(Edge1, new List<int>() { fcount });

                if (EdgeFaces.ContainsKey(Edge2)) EdgeFaces[Edge2].Add(fcount);
                else EdgeFaces.Add(Edge2, new List<int>() { fcount });


                // Neighbour lists get each adjacent vertex once, however many triangles share the
                // edge.
                if (!connectedVertices.ContainsKey(vert0))
                    connectedVertices.Add(vert0, new List<int>() { vert1, vert2 });
                else
                {
                    if (!connectedVertices[vert0].Contains(vert1))
                        connectedVertices[vert0].Add(vert1);
                    if (!connectedVertices[vert0].Contains(vert2))
                        connectedVertices[vert0].Add(vert2);
                }




                if (!connectedVertices.ContainsKey(vert1))
                    connectedVertices.Add(vert1, new List<int>() { vert2, vert0 });
                else
                {
                    if (!connectedVertices[vert1].Contains(vert0))
                        connectedVertices[vert1].Add(vert0);
                    if (!connectedVertices[vert1].Contains(vert2))
                        connectedVertices[vert1].Add(vert2);
                }


                if (!connectedVertices.ContainsKey(vert2))
                    connectedVertices.Add(vert2, new List<int>() { vert1, vert0 });
                else
                {
                    if (!connectedVertices[vert2].Contains(vert0))
                        connectedVertices[vert2].Add(vert0);
                    if (!connectedVertices[vert2].Contains(vert1))
                        connectedVertices[vert2].Add(vert1);
                }

                fcount++;
            }

            BoundaryVertices = new List<int>();
            // GetNakedEdgePointStatus gives one flag per mesh vertex, true for vertices on an edge
            // used by only one face.
            bool[] isBoundary = m.GetNakedEdgePointStatus();
            for (int i = 0; i < isBoundary.Length; i++)
            {
                if (!isBoundary[i]) continue;
                Point3d bp = m.Vertices[i];
                int welded = coData[bp];
                if (!BoundaryVertices.Contains(welded)) BoundaryVertices.Add(welded);
            }
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Gets the rhino mesh.
        /// </summary>
        /// <returns>a Rhino Mesh</returns>
        public Mesh GetMesh()
        {
            // Copies every vertex, including endpoints left behind by collapses, then adds the
            // stored triangles.
            Mesh m = new Rhino.Geometry.Mesh();

            foreach (Vertexs vertex in Vertices)
            {
                m.Vertices.Add(vertex.Coord);
            }
            foreach (Face f in Faces)
            {
                m.Faces.AddFace(f.Vertices[0], f.Vertices[1], f.Vertices[2]);
            }
            // CullUnused drops vertices no face references, such as collapsed endpoints, and
            // renumbers the faces to match, so the result is compact.
            m.Vertices.CullUnused();

            // Vertex normals are computed from the rebuilt faces.
            m.Normals.ComputeNormals();
            
            return m;
        }

        /// <summary>
        /// Gets the neighbourhood.
        /// </summary>
        /// <param name="i">The index.</param>
        /// <returns></returns>
        public IEnumerable<int> GetConnectedVertexs(int i)
        {
            // Returns null for an index outside 0 to connectedVertices.Count - 1; otherwise it
            // returns the stored list itself, not a copy.
            if (i < 0 || i >= connectedVertices.Count)
                return null;
            return connectedVertices[i];
        }

        /// <summary>
        /// Computes the vertexs normals, average of the adjacent faces
        /// </summary>
        public void ComputeVertexsNormals()
        {
            // Each vertex normal is the plain mean of its faces' normals: faces with normals
            // (0,0,1) and (1,0,0) give (0.5,0,0.5), which is not rescaled to unit length.
            for (int i = 0; i < Vertices.Count; i++)
            {
                List<int> faceIndexes;
                if (!vertexFaces.TryGetValue(i, out faceIndexes)) continue;

                Vector3d n = new Vector3d();

                foreach (int j in faceIndexes)
                {
                    n += Faces[j].Normal;
                }
                n /= faceIndexes.Count;

                Vertices[i].Normal = n;
            }
        }

        /// <summary>
        /// Collapses the edge, margin adds to added half.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="j">The j.</param>
        /// <param name="added">The added.</param>
        /// <returns></returns>
        public int CollapseEdge(int i, int j, out List<EdgeKey> added, bool half = false, int edgeHalf = 0)
        {
            // added stays null when the method returns early with a negative code: -1 for the same
            // vertex, -2 for no such edge, -3 for an edge used by fewer than two faces.
            added = null;

            if (i == j)
                return -1;

            EdgeKey a = new EdgeKey(i, j);

            //for this edge find the faces adjacent
            List<int> w;
            var Resbool = EdgeFaces.TryGetValue(a, out w);

            if (!Resbool)
                return -2;

            if (w.Count < 2) //only one face using this edge
                return -3;

            //compute the new vertex as the edge middle point
            Point3d newPoint;

            // With half set, the merged vertex copies the coordinate of Vertices[edgeHalf] instead
            // of using the midpoint.
            if (half)
            {
                newPoint = new Point3d(Vertices[edgeHalf].Coord);
            }
            else
            {
                // Midpoint example: p0 (0,0,0) and p1 (2,4,0) give (1,2,0).
                Point3d p0 = Vertices[i].Coord;
                Point3d p1 = Vertices[j].Coord;
                newPoint = new Point3d((p0 + p1) / 2);
            }
            //add the new vertex
            Vertices.Add(new Vertexs(newPoint));

            //new Vertex index
            int index = Vertices.Count - 1;

            //list of faces adjacent to i except faces containing a
            var group1 = new List<int>(vertexFaces[i]);
            var group2 = new List<int>(vertexFaces[j]);

            // group1 and group2 keep the endpoints' faces minus the faces on the collapsed edge,
            // which are deleted later; their union without repeats becomes the new vertex's face
            // list.
            group1.RemoveAll(x => w.Contains(x));
            group2.RemoveAll(x => w.Contains(x));


            //set the new vertex adjacent faces
            var newAdjFaces = new List<int>(group1);

            foreach (var item in group2)
            {
                if (!newAdjFaces.Contains(item))
                    newAdjFaces.Add(item);
            }


            //change the graph and get the removed edges
            connectedVertices[i].Remove(j);
            // Once i and j no longer list each other, collapseedgesaux cannot move the collapsed
            // edge itself onto the new vertex, which starts with an empty neighbour list for the
            // helper to fill.
            connectedVertices[j].Remove(i);
            connectedVertices.Add(index, new List<int>());

            List<EdgeKey> edgestodeli;
            List<EdgeKey> edgestoaddi;
            // Rewires i's neighbours, then j's. A neighbour n shared by both gets edge (index, n)
            // from the first call carrying i's faces, and the second call merges j's faces into
            // that key, drops j from n's neighbours and marks (j, n) for removal.
            collapseedgesaux(i, index, connectedVertices[i], out edgestodeli, out edgestoaddi);

            List<EdgeKey> edgestodelj;
            List<EdgeKey> edgestoaddj;
            collapseedgesaux(j, index, connectedVertices[j], out edgestodelj, out edgestoaddj);

            // The old endpoints keep their keys with empty lists, so they read as isolated
            // vertices.
            connectedVertices[i].Clear();
            connectedVertices[j].Clear();


            // Old keys are removed only after both helper calls, because those calls still look
            // them up; the collapsed edge a goes with them.
            List<EdgeKey> edgestodel = new List<EdgeKey>() { a };
            edgestodel.AddRange(edgestodeli);
            edgestodel.AddRange(edgestodelj);

            //get the new added edges
            added = new List<EdgeKey>();
            // added reports only brand-new keys, not existing keys that gained faces.
            added.AddRange(edgestoaddi);
            added.AddRange(edgestoaddj);

            //remove old edge and faces
            foreach (var item in edgestodel)
            {
                EdgeFaces.Remove(item);
            }

            // The face list moves from the two endpoints to the new vertex; its indices still use
            // the numbering from before the deletion below.
            vertexFaces.Add(index, newAdjFaces);
            vertexFaces.Remove(i);

            vertexFaces.Remove(j);

            // Only faces outside the collapsed edge are re-pointed to the new vertex.
            verticesChangeFaces(i, index, group1);
            verticesChangeFaces(j, index, group2);

            // Deleting the edge's faces must come last: the renumbering inside updates every
            // stored face index, including newAdjFaces and the lists just rewired.
            RemoveFaces(w);


            // On success the result is the new vertex's index, which is Vertices.Count - 1.
            return index;
        }

        /// <summary>
        /// removes the two faces and updates the face indices in the adjacency lists
        /// </summary>
        /// <param name="w2"></param>
        private void RemoveFaces(List<int> w2)
        {
            // Uses the first two entries, which CollapseEdge ensures exist by rejecting edges with
            // fewer than two faces; the larger index is removed first so the smaller one still
            // names the same face.
            int index1 = w2[0] > w2[1] ? w2[0] : w2[1];
            int index2 = w2[0] < w2[1] ? w2[0] : w2[1];

            Faces.RemoveAt(index1);
            Faces.RemoveAt(index2);

            //for each vertex in the list, change the indices in the lists to reference the new faces list
            Dictionary<int, List<int>> tmp1 = new Dictionary<int, List<int>>();
            foreach (var item in vertexFaces)
            {
                List<int> tmp2 = new List<int>();
                foreach (var item2 in item.Value)
                {
                    if (item2 == index1 || item2 == index2) continue;

                    // Renumbering example: deleting faces 3 and 7 maps 8 to 6 and 5 to 4, and
                    // leaves 2 unchanged; a list emptied this way loses its key.
                    if (item2 > index1)
                    {
                        tmp2.Add(item2 - 2);
                    }
                    else if (item2 > index2)
                    {
                        tmp2.Add(item2 - 1);
                    }
                    else
                    {
                        tmp2.Add(item2);
                    }
                }
                if (tmp2.Count > 0)
                    tmp1.Add(item.Key, tmp2);
            }
            vertexFaces = tmp1;





            // The same renumbering is applied to the edge map, so EdgeFaces lookups keep matching
            // Faces positions; the new dictionary keeps the EdgeKey comparer.
            Dictionary<EdgeKey, List<int>> tmp11 = new Dictionary<EdgeKey, List<int>>(new EdgeKey.EqualityComparer());
            foreach (KeyValuePair<EdgeKey, List<int>> item in EdgeFaces)
            {
                List<int> tmp2 = new List<int>();

                foreach (int item2 in item.Value)
                {
                    if (item2 == index1 || item2 == index2) continue;

                    if (item2 > index1)
                    {
                        tmp2.Add(item2 - 2);
                    }
                    else if (item2 > index2)
                    {
                        tmp2.Add(item2 - 1);
                    }
                    else
                    {
                        tmp2.Add(item2);
                    }
                }
                if (tmp2.Count > 0)
                    tmp11.Add(item.Key, tmp2);
            }
            EdgeFaces = tmp11;
        }

        #region CollapseEdge Aux Functions

        /// <summary>
        /// For each neighbour of oldvert, moves edge (oldvert, neighbour) to (newvert, neighbour).
        /// If that key already exists the face lists are merged; otherwise the old face list object
        /// is stored under the new key and the neighbour lists are relinked. Every moved old key
        /// goes into removed and every new key into added, while neighbours with no edge entry are
        /// skipped.
        /// </summary>
        void collapseedgesaux(int oldvert, int newvert, List<int> neighs, out List<EdgeKey> removed, out List<EdgeKey> added)
        {
            removed = new List<EdgeKey>();
            added = new List<EdgeKey>();


            foreach (int item in neighs)
            {
                EdgeKey k = new EdgeKey(oldvert, item);
                if (k.GetMax() == -1) continue;

                List<int> f;
                var Resbool = EdgeFaces.TryGetValue(k, out f);

                if (Resbool)
                {
                    EdgeKey k2 = new EdgeKey(newvert, item);

                    if (k2.GetMax() == -1) continue;

                    if (EdgeFaces.ContainsKey(k2))
                    {
                        foreach (int item2 in f)
                        {
                            if (!EdgeFaces[k2].Contains(item2))
                                EdgeFaces[k2].Add(item2);
                        }
                        connectedVertices[item].Remove(oldvert);
                        removed.Add(k);
                    }
                    else
                    {
                        EdgeFaces.Add(k2, f);
                        added.Add(k2);

                        connectedVertices[item].Remove(oldvert);
                        connectedVertices[newvert].Add(item);
                        connectedVertices[item].Add(newvert);
                        removed.Add(k);
                    }
                }
            }
        }


        /// <summary>
        /// Replaces only the first corner equal to old in each listed face; faces without old are
        /// left as they are.
        /// </summary>
        void verticesChangeFaces(int old, int newvert, List<int> faces)
        {
            foreach (int item in faces)
            {
                if (Faces[item].Vertices[0] == old) Faces[item].Vertices[0] = newvert;
                else if (Faces[item].Vertices[1] == old) Faces[item].Vertices[1] = newvert;
                else if (Faces[item].Vertices[2] == old) Faces[item].Vertices[2] = newvert;
            }
        }

        #endregion

        /// <summary>
        /// Number of neighbours of k: 0 once CollapseEdge has cleared an endpoint, and a key never
        /// added throws KeyNotFoundException.
        /// </summary>
        internal double GetVertexDegree(int k)
        {
            return connectedVertices[k].Count;
        }

        /// <summary>
        /// Number of faces at vertex k.
        /// </summary>
        internal int GetNumConnectedFaces(int k)
        {
            return vertexFaces[k].Count;
        }

        #endregion Methods
    }
}
