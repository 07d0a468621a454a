// RhinoCommon stand-in: Rhino.Geometry.Mesh, a real vertex/face list with computed normals, topology, volume and area.
// CreateBooleanUnion appends the operands into one mesh; CreateBooleanDifference returns copies of the first operands unchanged.
// Vertices that callers set (the vertex list, CreateFromPlane) are held in single precision, as Rhino's Point3f vertices are.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  [Serializable]
  public partial class Mesh : GeometryBase
  {
    internal List<Point3d> m_vertices = new List<Point3d>();
    internal List<MeshFace> m_faces = new List<MeshFace>();
    internal List<Vector3f> m_normals = new List<Vector3f>();
    internal List<Vector3f> m_face_normals = new List<Vector3f>();
    internal List<Color> m_colors = new List<Color>();
    internal List<Point2f> m_texture = new List<Point2f>();

    public Mesh()
    {
    }

    public MeshVertexList Vertices => new MeshVertexList(this);
    public MeshFaceList Faces => new MeshFaceList(this);
    public MeshVertexNormalList Normals => new MeshVertexNormalList(this);
    public MeshFaceNormalList FaceNormals => new MeshFaceNormalList(this);
    public MeshVertexColorList VertexColors => new MeshVertexColorList(this);
    public MeshTextureCoordinateList TextureCoordinates => new MeshTextureCoordinateList(this);
    public MeshTopologyVertexList TopologyVertices => new MeshTopologyVertexList(this);

    public override bool IsValid => m_faces.Count > 0 && m_faces.All(f => f.A >= 0 && f.A < m_vertices.Count && f.B < m_vertices.Count && f.C < m_vertices.Count && f.D < m_vertices.Count);

    // ---- copies, transforms, boxes

    public Mesh DuplicateMesh() => (Mesh)Duplicate();

    /// <summary>A deep copy of the lists (no serialization round trip).</summary>
    public override GeometryBase Duplicate()
    {
      var m = (Mesh)CopyMembers();
      m.m_vertices = new List<Point3d>(m_vertices);
      m.m_faces = new List<MeshFace>(m_faces);
      m.m_normals = new List<Vector3f>(m_normals);
      m.m_face_normals = new List<Vector3f>(m_face_normals);
      m.m_colors = new List<Color>(m_colors);
      m.m_texture = new List<Point2f>(m_texture);
      return m;
    }

    /// <summary>The point rounded to single precision, as a Point3f vertex holds it.</summary>
    internal static Point3d Single(Point3d p) => new Point3d((float)p.X, (float)p.Y, (float)p.Z);

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < m_vertices.Count; i++)
      {
        var p = m_vertices[i];
        p.Transform(xform);
        m_vertices[i] = p;
      }
      if (m_normals.Count > 0 || m_face_normals.Count > 0)
        ComputeNormals();
      return true;
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var bbox = BoundingBox.Empty;
      foreach (var p in m_vertices)
        bbox.Union(p);
      return bbox;
    }

    internal override IEnumerable<Point3d> SamplePoints() => m_vertices;

    // ---- editing

    public void Append(Mesh other)
    {
      if (other == null || ReferenceEquals(other, this))
        return;
      int offset = m_vertices.Count;
      bool normals = m_normals.Count == m_vertices.Count && other.m_normals.Count == other.m_vertices.Count;
      bool colors = m_colors.Count == m_vertices.Count && other.m_colors.Count == other.m_vertices.Count;
      bool fnormals = m_face_normals.Count == m_faces.Count && other.m_face_normals.Count == other.m_faces.Count;
      m_vertices.AddRange(other.m_vertices);
      foreach (var f in other.m_faces)
        m_faces.Add(new MeshFace(f.A + offset, f.B + offset, f.C + offset, f.D + offset));
      if (normals) m_normals.AddRange(other.m_normals); else m_normals.Clear();
      if (fnormals) m_face_normals.AddRange(other.m_face_normals); else m_face_normals.Clear();
      if (colors) m_colors.AddRange(other.m_colors); else m_colors.Clear();
      // Texture coordinates are always dropped here, whereas Rhino keeps them when both meshes
      // carry them.
      m_texture.Clear();
    }

    public void Append(IEnumerable<Mesh> meshes)
    {
      foreach (var m in meshes)
        Append(m);
    }

    public bool ComputeNormals()
    {
      if (m_faces.Count == 0)
        return false;
      m_face_normals.Clear();
      var acc = new Vector3d[m_vertices.Count];
      foreach (var f in m_faces)
      {
        var n = FaceNormal(f);
        foreach (int v in f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C })
          acc[v] += n;
        n.Unitize();
        m_face_normals.Add(new Vector3f((float)n.X, (float)n.Y, (float)n.Z));
      }
      m_normals.Clear();
      foreach (var a in acc)
      {
        var n = a;
        n.Unitize();
        m_normals.Add(new Vector3f((float)n.X, (float)n.Y, (float)n.Z));
      }
      return true;
    }

    /// <summary>Area-weighted normal of a face (not unitized).</summary>
    internal Vector3d FaceNormal(MeshFace f)
    {
      var a = m_vertices[f.A]; var b = m_vertices[f.B]; var c = m_vertices[f.C];
      var n = Vector3d.CrossProduct(b - a, c - a);
      if (f.IsQuad)
        n += Vector3d.CrossProduct(c - a, m_vertices[f.D] - a);
      return n * 0.5;
    }

    /// <summary>Merges vertices at the same place; normals are then recomputed.</summary>
    public void Weld(double angleToleranceRadians)
    {
      // angleToleranceRadians is ignored in this stub: every coincident vertex is merged, whereas
      // Rhino's Weld leaves vertices unmerged along edges whose face normals differ by at least
      // that angle.
      CombineVertices(SolidKit.TopologyTolerance);
      ComputeNormals();
    }

    internal bool CombineVertices(double tol)
    {
      var map = SolidKit.TopologyMap(m_vertices, tol, out var topo);
      if (topo.Count == m_vertices.Count)
        return false;
      m_vertices = topo;
      for (int i = 0; i < m_faces.Count; i++)
      {
        var f = m_faces[i];
        m_faces[i] = new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D]);
      }
      m_normals.Clear();
      m_colors.Clear();
      m_texture.Clear();
      return true;
    }

    public bool Compact()
    {
      Faces.CullDegenerateFaces();
      Vertices.CullUnused();
      return true;
    }

    public void Flip(bool vertexNormals, bool faceNormals, bool faceOrientation)
    {
      if (vertexNormals)
        for (int i = 0; i < m_normals.Count; i++) m_normals[i] = -m_normals[i];
      if (faceNormals)
        for (int i = 0; i < m_face_normals.Count; i++) m_face_normals[i] = -m_face_normals[i];
      if (faceOrientation)
        for (int i = 0; i < m_faces.Count; i++) m_faces[i] = m_faces[i].Flipped();
    }

    /// <summary>Turns faces so neighbours agree; returns how many were turned.</summary>
    public int UnifyNormals()
    {
      var topo = TopoFaces(out _);
      var edgeFaces = EdgeFaceMap(topo);
      var done = new bool[m_faces.Count];
      int flipped = 0;
      for (int s = 0; s < m_faces.Count; s++)
      {
        if (done[s]) continue;
        done[s] = true;
        var queue = new Queue<int>();
        queue.Enqueue(s);
        while (queue.Count > 0)
        {
          int f = queue.Dequeue();
          foreach (var (a, b) in FaceEdges(topo[f]))
          {
            foreach (int g in edgeFaces[EdgeKey(a, b)])
            {
              if (done[g]) continue;
              done[g] = true;
              bool same = FaceEdges(topo[g]).Any(e => e.Item1 == a && e.Item2 == b);
              if (same)
              {
                m_faces[g] = m_faces[g].Flipped();
                topo[g] = topo[g].Flipped();
                flipped++;
              }
              queue.Enqueue(g);
            }
          }
        }
      }
      if (flipped > 0 && m_normals.Count > 0)
        ComputeNormals();
      return flipped;
    }

    // ---- topology

    /// <summary>Faces in topological vertex indices.</summary>
    internal MeshFace[] TopoFaces(out List<Point3d> topoVertices)
    {
      var map = SolidKit.TopologyMap(m_vertices, SolidKit.TopologyTolerance, out topoVertices);
      var res = new MeshFace[m_faces.Count];
      for (int i = 0; i < m_faces.Count; i++)
      {
        var f = m_faces[i];
        res[i] = new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D]);
      }
      return res;
    }

    /// <summary>One key per undirected edge; the low half mixes both ends, so that the key's hash spreads over big meshes.</summary>
    internal static long EdgeKey(int a, int b)
      => ((long)Math.Max(a, b) << 32) | ((uint)Math.Min(a, b) ^ (uint)Math.Max(a, b) * 2654435761u);

    /// <summary>The directed edges of a face, without the ones that collapse to a point.</summary>
    internal static IEnumerable<(int, int)> FaceEdges(MeshFace f)
    {
      var vs = f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };
      for (int i = 0; i < vs.Length; i++)
      {
        int a = vs[i], b = vs[(i + 1) % vs.Length];
        if (a != b)
          yield return (a, b);
      }
    }

    internal static Dictionary<long, List<int>> EdgeFaceMap(MeshFace[] faces)
    {
      var map = new Dictionary<long, List<int>>();
      for (int i = 0; i < faces.Length; i++)
        foreach (var (a, b) in FaceEdges(faces[i]))
        {
          long k = EdgeKey(a, b);
          if (!map.TryGetValue(k, out var list))
            map[k] = list = new List<int>();
          list.Add(i);
        }
      return map;
    }

    public bool IsClosed
    {
      get
      {
        if (m_faces.Count == 0)
          return false;
        var map = EdgeFaceMap(TopoFaces(out _));
        return map.Values.All(l => l.Count == 2);
      }
    }

    public bool IsManifold(bool topologicalTest, out bool isOriented, out bool hasBoundary)
    {
      // topologicalTest is ignored here, so the test always runs on vertices merged by position,
      // while Rhino uses plain vertex indices when it is false.
      var topo = TopoFaces(out _);
      var map = EdgeFaceMap(topo);
      hasBoundary = map.Values.Any(l => l.Count == 1);
      bool manifold = map.Values.All(l => l.Count <= 2);
      var directed = new HashSet<(int, int)>();
      isOriented = true;
      foreach (var f in topo)
        foreach (var e in FaceEdges(f))
          if (!directed.Add(e))
            isOriented = false;
      return manifold;
    }

    public bool IsManifold() => IsManifold(true, out _, out _);

    /// <summary>+1 closed and pointing out, -1 closed and pointing in, 0 not closed.</summary>
    public int SolidOrientation()
    {
      if (!IsClosed)
        return 0;
      double v = SignedVolume(out _);
      return v > 0 ? 1 : v < 0 ? -1 : 0;
    }

    public int DisjointMeshCount => Components(true).Count;

    /// <summary>Groups of face indices joined by shared (topological or index) vertices.</summary>
    internal List<List<int>> Components(bool topological)
    {
      var faces = topological ? TopoFaces(out _) : m_faces.ToArray();
      int n = topological ? faces.SelectMany(f => new[] { f.A, f.B, f.C, f.D }).DefaultIfEmpty(-1).Max() + 1 : m_vertices.Count;
      var parent = Enumerable.Range(0, Math.Max(n, 0)).ToArray();
      int Find(int x) { while (parent[x] != x) x = parent[x] = parent[parent[x]]; return x; }
      foreach (var f in faces)
      {
        parent[Find(f.B)] = Find(f.A);
        parent[Find(f.C)] = Find(f.A);
        parent[Find(f.D)] = Find(f.A);
      }
      var groups = new Dictionary<int, List<int>>();
      for (int i = 0; i < faces.Length; i++)
      {
        int r = Find(faces[i].A);
        if (!groups.TryGetValue(r, out var list))
          groups[r] = list = new List<int>();
        list.Add(i);
      }
      return groups.Values.ToList();
    }

    internal Mesh SubMesh(IEnumerable<int> faceIndices)
    {
      var m = new Mesh();
      var map = new Dictionary<int, int>();
      int Map(int v)
      {
        if (!map.TryGetValue(v, out int r))
        {
          r = map[v] = m.m_vertices.Count;
          m.m_vertices.Add(m_vertices[v]);
        }
        return r;
      }
      foreach (int i in faceIndices)
      {
        var f = m_faces[i];
        m.m_faces.Add(new MeshFace(Map(f.A), Map(f.B), Map(f.C), Map(f.D)));
      }
      return m;
    }

    public Mesh[] ExplodeAtUnweldedEdges()
    {
      return Components(false).Select(SubMesh).ToArray();
    }

    public Mesh[] SplitDisjointPieces()
    {
      return Components(true).Select(SubMesh).ToArray();
    }

    /// <summary>Directed naked edges in topological indices, as their faces run.</summary>
    internal List<(int, int)> NakedEdges(out List<Point3d> topoVertices)
    {
      var topo = TopoFaces(out topoVertices);
      var map = EdgeFaceMap(topo);
      var res = new List<(int, int)>();
      foreach (var f in topo)
        foreach (var (a, b) in FaceEdges(f))
          if (map[EdgeKey(a, b)].Count == 1)
            res.Add((a, b));
      return res;
    }

    /// <summary>Closed (or open, where they stop) loops of naked edges, each following its faces' direction.</summary>
    internal List<List<Point3d>> NakedLoops()
    {
      var edges = NakedEdges(out var tv);
      var next = new Dictionary<int, List<int>>();
      foreach (var (a, b) in edges)
      {
        if (!next.TryGetValue(a, out var l))
          next[a] = l = new List<int>();
        l.Add(b);
      }
      var loops = new List<List<Point3d>>();
      foreach (var (a0, _) in edges)
      {
        while (next.TryGetValue(a0, out var outs) && outs.Count > 0)
        {
          var loop = new List<Point3d> { tv[a0] };
          int cur = a0;
          while (next.TryGetValue(cur, out var o) && o.Count > 0)
          {
            int b = o[0];
            o.RemoveAt(0);
            if (b == a0) break;
            loop.Add(tv[b]);
            cur = b;
          }
          loops.Add(loop);
        }
      }
      return loops;
    }

    public Polyline[] GetNakedEdges()
    {
      var loops = NakedLoops();
      if (loops.Count == 0)
        return null;
      return loops.Select(l =>
      {
        var pl = new Polyline();
        foreach (var p in l) pl.Add(p);
        pl.Add(l[0]);
        return pl;
      }).ToArray();
    }

    public bool[] GetNakedEdgePointStatus()
    {
      var map = SolidKit.TopologyMap(m_vertices, SolidKit.TopologyTolerance, out _);
      var naked = new HashSet<int>();
      foreach (var (a, b) in NakedEdges(out _))
      {
        naked.Add(a);
        naked.Add(b);
      }
      return map.Select(t => naked.Contains(t)).ToArray();
    }

    /// <summary>Silhouette seen along the plane's normal: naked edges and edges between front and back faces,
    /// chained and projected onto the plane.</summary>
    public Polyline[] GetOutlines(Plane plane)
    {
      var topo = TopoFaces(out var tv);
      var map = EdgeFaceMap(topo);
      var n = plane.Normal;
      var segs = new List<(Point3d, Point3d)>();
      foreach (var kv in map)
      {
        int b = (int)(kv.Key >> 32), a = (int)((uint)kv.Key ^ (uint)b * 2654435761u);
        bool outline = kv.Value.Count == 1;
        if (!outline)
        {
          bool front = false, back = false;
          foreach (int f in kv.Value)
          {
            double d = FaceNormal(m_faces[f]) * n;
            if (d > 0) front = true; else back = true;
          }
          outline = front && back;
        }
        if (outline)
          segs.Add((plane.ClosestPoint(tv[a]), plane.ClosestPoint(tv[b])));
      }
      if (segs.Count == 0)
        return new Polyline[0];
      return SolidKit.ChainSegments(segs, SolidKit.TopologyTolerance).ToArray();
    }

    // ---- closest points

    public MeshPoint ClosestMeshPoint(Point3d testPoint, double maximumDistance)
    {
      MeshPoint best = null;
      double bestD = double.MaxValue;
      for (int i = 0; i < m_faces.Count; i++)
      {
        var f = m_faces[i];
        var tris = f.IsQuad ? new[] { (f.A, f.B, f.C, 0), (f.A, f.C, f.D, 1) } : new[] { (f.A, f.B, f.C, 0) };
        foreach (var (a, b, c, k) in tris)
        {
          var q = SolidKit.ClosestOnTriangle(testPoint, m_vertices[a], m_vertices[b], m_vertices[c], out double wa, out double wb, out double wc);
          double d = q.DistanceTo(testPoint);
          if (d < bestD)
          {
            bestD = d;
            var t = new double[4];
            if (k == 0) { t[0] = wa; t[1] = wb; t[2] = wc; }
            else { t[0] = wa; t[2] = wb; t[3] = wc; }
            best = new MeshPoint(this, i, q, t);
          }
        }
      }
      if (best == null || (maximumDistance > 0 && bestD > maximumDistance))
        return null;
      return best;
    }

    public Point3d ClosestPoint(Point3d testPoint)
    {
      var mp = ClosestMeshPoint(testPoint, 0);
      return mp == null ? Point3d.Unset : mp.Point;
    }

    public int ClosestPoint(Point3d testPoint, out Point3d pointOnMesh, double maximumDistance)
    {
      var mp = ClosestMeshPoint(testPoint, maximumDistance);
      pointOnMesh = mp == null ? Point3d.Unset : mp.Point;
      return mp == null ? -1 : mp.FaceIndex;
    }

    public int ClosestPoint(Point3d testPoint, out Point3d pointOnMesh, out Vector3d normalAtPoint, double maximumDistance)
    {
      var mp = ClosestMeshPoint(testPoint, maximumDistance);
      pointOnMesh = mp == null ? Point3d.Unset : mp.Point;
      normalAtPoint = mp == null ? Vector3d.Unset : NormalAt(mp);
      return mp == null ? -1 : mp.FaceIndex;
    }

    public Point3d PointAt(MeshPoint meshPoint) => meshPoint.Point;

    public Vector3d NormalAt(MeshPoint meshPoint)
    {
      var t = meshPoint.T;
      return NormalAt(meshPoint.FaceIndex, t[0], t[1], t[2], t[3]);
    }

    public Vector3d NormalAt(int faceIndex, double t0, double t1, double t2, double t3)
    {
      if (faceIndex < 0 || faceIndex >= m_faces.Count)
        return Vector3d.Unset;
      var f = m_faces[faceIndex];
      Vector3d n;
      if (m_normals.Count == m_vertices.Count)
      {
        n = (Vector3d)m_normals[f.A] * t0 + (Vector3d)m_normals[f.B] * t1 + (Vector3d)m_normals[f.C] * t2;
        if (f.IsQuad) n += (Vector3d)m_normals[f.D] * t3;
      }
      else
        n = FaceNormal(f);
      n.Unitize();
      return n;
    }

    // ---- mass

    internal double SignedVolume(out Point3d centroid)
    {
      double vol = 0, cx = 0, cy = 0, cz = 0;
      foreach (var (a, b, c) in Triangles())
      {
        double v = (a.X * (b.Y * c.Z - b.Z * c.Y) - a.Y * (b.X * c.Z - b.Z * c.X) + a.Z * (b.X * c.Y - b.Y * c.X)) / 6.0;
        vol += v;
        cx += v * (a.X + b.X + c.X) / 4.0;
        cy += v * (a.Y + b.Y + c.Y) / 4.0;
        cz += v * (a.Z + b.Z + c.Z) / 4.0;
      }
      centroid = Math.Abs(vol) > 0 ? new Point3d(cx / vol, cy / vol, cz / vol) : Point3d.Origin;
      return vol;
    }

    internal double Area(out Point3d centroid)
    {
      double area = 0, cx = 0, cy = 0, cz = 0;
      foreach (var (a, b, c) in Triangles())
      {
        double s = Vector3d.CrossProduct(b - a, c - a).Length * 0.5;
        area += s;
        cx += s * (a.X + b.X + c.X) / 3.0;
        cy += s * (a.Y + b.Y + c.Y) / 3.0;
        cz += s * (a.Z + b.Z + c.Z) / 3.0;
      }
      centroid = area > 0 ? new Point3d(cx / area, cy / area, cz / area) : Point3d.Origin;
      return area;
    }

    internal IEnumerable<(Point3d, Point3d, Point3d)> Triangles()
    {
      foreach (var f in m_faces)
      {
        yield return (m_vertices[f.A], m_vertices[f.B], m_vertices[f.C]);
        if (f.IsQuad)
          yield return (m_vertices[f.A], m_vertices[f.C], m_vertices[f.D]);
      }
    }

    internal IEnumerable<(int, Point3d, Point3d, Point3d)> IndexedTriangles()
    {
      for (int i = 0; i < m_faces.Count; i++)
      {
        var f = m_faces[i];
        yield return (i, m_vertices[f.A], m_vertices[f.B], m_vertices[f.C]);
        if (f.IsQuad)
          yield return (i, m_vertices[f.A], m_vertices[f.C], m_vertices[f.D]);
      }
    }

    // ---- creation

    /// <summary>The brep's mesh (all faces in one mesh).</summary>
    public static Mesh[] CreateFromBrep(Brep brep)
    {
      if (brep == null)
        return null;
      var m = brep.GetMesh();
      m.ComputeNormals();
      return new[] { m };
    }

    /// <summary>
    /// meshingParameters is ignored in this stub, unlike Rhino, where they set how finely the brep
    /// is meshed.
    /// </summary>
    public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters) => CreateFromBrep(brep);

    public static Mesh CreateFromPlane(Plane plane, Interval xInterval, Interval yInterval, int xCount, int yCount)
    {
      if (xCount < 1 || yCount < 1)
        return null;
      var m = new Mesh();
      for (int j = 0; j <= yCount; j++)
        for (int i = 0; i <= xCount; i++)
          m.m_vertices.Add(Single(plane.PointAt(xInterval.T0 + xInterval.Length * i / xCount, yInterval.T0 + yInterval.Length * j / yCount)));
      for (int j = 0; j < yCount; j++)
        for (int i = 0; i < xCount; i++)
        {
          int a = j * (xCount + 1) + i;
          m.m_faces.Add(new MeshFace(a, a + 1, a + xCount + 2, a + xCount + 1));
        }
      m.ComputeNormals();
      return m;
    }

    public static Mesh CreateFromSphere(Sphere sphere, int xCount, int yCount)
    {
      if (xCount < 3 || yCount < 2)
        return null;
      var surface = NurbsSurface.CreateFromSphere(sphere, xCount, yCount);
      var m = surface.GridMesh();
      m.CombineVertices(SolidKit.TopologyTolerance);
      m.Faces.CullDegenerateFaces();
      m.ComputeNormals();
      return m;
    }

    public static Mesh CreateFromBox(Box box, int xCount, int yCount, int zCount)
    {
      // The three counts are ignored: each box side comes out as the brep's own mesh, whereas
      // Rhino divides the sides into that many faces along each axis.
      var brep = Brep.CreateFromBox(box);
      return brep == null ? null : brep.GetMesh();
    }

    public static Mesh CreateFromClosedPolyline(Polyline polyline)
    {
      var loop = SolidKit.CleanLoop(polyline);
      return PlanarLoopMesh(loop);
    }

    public static Mesh CreateFromPlanarBoundary(Curve boundary, MeshingParameters parameters)
    {
      // parameters, and the tolerance of the overload above, are ignored here, while Rhino uses
      // them to control the mesh it builds.
      if (boundary == null || !boundary.IsClosed)
        return null;
      return PlanarLoopMesh(SolidKit.CleanLoop(SolidKit.CurvePolyline(boundary)));
    }

    public static Mesh CreateFromPlanarBoundary(Curve boundary, MeshingParameters parameters, double tolerance)
      => CreateFromPlanarBoundary(boundary, parameters);

    internal static Mesh PlanarLoopMesh(List<Point3d> loop)
    {
      if (loop.Count < 3)
        return null;
      var m = new Mesh();
      m.m_vertices.AddRange(loop);
      foreach (var t in SolidKit.Triangulate(loop))
        m.m_faces.Add(new MeshFace(t[0], t[1], t[2]));
      if (m.m_faces.Count == 0)
        return null;
      m.ComputeNormals();
      return m;
    }

    /// <summary>Plain union: one mesh holding all the operands.</summary>
    public static Mesh[] CreateBooleanUnion(IEnumerable<Mesh> meshes)
    {
      // Overlapping operands are neither trimmed nor joined, whereas Rhino removes the parts
      // inside the other operands and can return several meshes.
      if (meshes == null)
        return null;
      var m = new Mesh();
      foreach (var x in meshes)
        m.Append(x);
      if (m.m_faces.Count == 0)
        return null;
      m.ComputeNormals();
      return new[] { m };
    }

    /// <summary>Plain difference: copies of the first meshes, unchanged.</summary>
    public static Mesh[] CreateBooleanDifference(IEnumerable<Mesh> firstSet, IEnumerable<Mesh> secondSet)
    {
      // secondSet is never read in this stub, while Rhino subtracts its meshes from the first set.
      return firstSet?.Where(m => m != null).Select(m => m.DuplicateMesh()).ToArray();
    }

    /// <summary>Plain intersection: copies of the first meshes whose boxes meet a box of the second set.</summary>
    public static Mesh[] CreateBooleanIntersection(IEnumerable<Mesh> firstSet, IEnumerable<Mesh> secondSet)
    {
      if (firstSet == null || secondSet == null)
        return null;
      // Only bounding boxes are tested and the kept meshes are not trimmed, whereas Rhino returns
      // just the volume the operands share.
      var boxes = secondSet.Where(m => m != null).Select(m => m.GetBoundingBox(true)).ToList();
      return firstSet.Where(m => m != null && boxes.Any(b => BoxesMeet(b, m.GetBoundingBox(true)))).Select(m => m.DuplicateMesh()).ToArray();
    }

    internal static bool BoxesMeet(BoundingBox a, BoundingBox b)
    {
      return a.Min.X <= b.Max.X && b.Min.X <= a.Max.X && a.Min.Y <= b.Max.Y && b.Min.Y <= a.Max.Y && a.Min.Z <= b.Max.Z && b.Min.Z <= a.Max.Z;
    }
  }
}
