// RhinoCommon stand-in: Rhino.Geometry.Collections mesh lists (vertices, faces, normals, colours, texture coordinates, topology vertices).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Rhino.Geometry.Collections
{
  public partial class MeshVertexList : IEnumerable<Point3f>
  {
    readonly Mesh m_mesh;
    internal MeshVertexList(Mesh mesh) { m_mesh = mesh; }

    public int Count
    {
      get => m_mesh.m_vertices.Count;
      set
      {
        var v = m_mesh.m_vertices;
        if (value < v.Count) v.RemoveRange(value, v.Count - value);
        while (v.Count < value) v.Add(Point3d.Origin);
      }
    }

    public Point3f this[int index]
    {
      get { var p = m_mesh.m_vertices[index]; return new Point3f((float)p.X, (float)p.Y, (float)p.Z); }
      set { m_mesh.m_vertices[index] = new Point3d(value.X, value.Y, value.Z); }
    }

    public int Add(Point3d vertex) { m_mesh.m_vertices.Add(Mesh.Single(vertex)); return m_mesh.m_vertices.Count - 1; }
    public int Add(Point3f vertex) => Add(new Point3d(vertex.X, vertex.Y, vertex.Z));
    public int Add(double x, double y, double z) => Add(new Point3d(x, y, z));
    public int Add(float x, float y, float z) => Add(new Point3d(x, y, z));

    public void AddVertices(IEnumerable<Point3d> vertices) { m_mesh.m_vertices.AddRange(vertices.Select(Mesh.Single)); }
    public void AddVertices(IEnumerable<Point3f> vertices) { foreach (var p in vertices) Add(p); }

    public bool SetVertex(int index, Point3d vertex)
    {
      if (index == m_mesh.m_vertices.Count) { Add(vertex); return true; } // as in Rhino: one past the end appends
      if (index < 0 || index > m_mesh.m_vertices.Count) return false;
      m_mesh.m_vertices[index] = Mesh.Single(vertex);
      return true;
    }

    public bool SetVertex(int index, Point3f vertex) => SetVertex(index, new Point3d(vertex.X, vertex.Y, vertex.Z));
    public bool SetVertex(int index, double x, double y, double z) => SetVertex(index, new Point3d(x, y, z));

    public Point3d Point3dAt(int index) => m_mesh.m_vertices[index];

    public Point3d[] ToPoint3dArray() => m_mesh.m_vertices.ToArray();
    public Point3f[] ToPoint3fArray() => this.ToArray();

    public void Clear() { m_mesh.m_vertices.Clear(); m_mesh.m_normals.Clear(); m_mesh.m_colors.Clear(); m_mesh.m_texture.Clear(); }

    /// <summary>Merges vertices at exactly the same place.</summary>
    public bool CombineIdentical(bool ignoreNormals, bool ignoreAdditional) => m_mesh.CombineVertices(1e-12);

    /// <summary>Drops vertices no face uses; returns how many went.</summary>
    public int CullUnused()
    {
      var used = new bool[m_mesh.m_vertices.Count];
      foreach (var f in m_mesh.m_faces) { used[f.A] = used[f.B] = used[f.C] = used[f.D] = true; }
      var map = new int[used.Length];
      var keep = new List<Point3d>();
      var normals = new List<Vector3f>();
      var colors = new List<Color>();
      bool hasN = m_mesh.m_normals.Count == used.Length, hasC = m_mesh.m_colors.Count == used.Length;
      for (int i = 0; i < used.Length; i++)
      {
        if (!used[i]) { map[i] = -1; continue; }
        map[i] = keep.Count;
        keep.Add(m_mesh.m_vertices[i]);
        if (hasN) normals.Add(m_mesh.m_normals[i]);
        if (hasC) colors.Add(m_mesh.m_colors[i]);
      }
      int removed = used.Length - keep.Count;
      if (removed == 0) return 0;
      m_mesh.m_vertices = keep;
      m_mesh.m_normals = normals;
      m_mesh.m_colors = colors;
      // Texture coordinates are dropped here instead of being compacted along with the kept
      // vertices. RhinoCommon's CullUnused keeps them, shortened to match the remaining vertices.
      m_mesh.m_texture.Clear();
      for (int i = 0; i < m_mesh.m_faces.Count; i++)
      {
        var f = m_mesh.m_faces[i];
        m_mesh.m_faces[i] = new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D]);
      }
      return removed;
    }

    public IEnumerator<Point3f> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public partial class MeshFaceList : IEnumerable<MeshFace>
  {
    readonly Mesh m_mesh;
    internal MeshFaceList(Mesh mesh) { m_mesh = mesh; }

    public int Count => m_mesh.m_faces.Count;
    public int QuadCount => m_mesh.m_faces.Count(f => f.IsQuad);
    public int TriangleCount => m_mesh.m_faces.Count(f => f.IsTriangle);

    public MeshFace this[int index]
    {
      get => m_mesh.m_faces[index];
      set => m_mesh.m_faces[index] = value;
    }

    public MeshFace GetFace(int index) => m_mesh.m_faces[index];

    public int AddFace(MeshFace face) { m_mesh.m_faces.Add(face); m_mesh.m_face_normals.Clear(); return m_mesh.m_faces.Count - 1; }
    public int AddFace(int vertex1, int vertex2, int vertex3) => AddFace(new MeshFace(vertex1, vertex2, vertex3));
    public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4) => AddFace(new MeshFace(vertex1, vertex2, vertex3, vertex4));
    public void AddFaces(IEnumerable<MeshFace> faces) { foreach (var f in faces) AddFace(f); }

    public bool SetFace(int index, MeshFace face) { m_mesh.m_faces[index] = face; return true; }
    public bool SetFace(int index, int a, int b, int c) => SetFace(index, new MeshFace(a, b, c));
    public bool SetFace(int index, int a, int b, int c, int d) => SetFace(index, new MeshFace(a, b, c, d));

    public void Clear() { m_mesh.m_faces.Clear(); m_mesh.m_face_normals.Clear(); }

    public Point3d GetFaceCenter(int faceIndex)
    {
      var f = m_mesh.m_faces[faceIndex];
      var v = m_mesh.m_vertices;
      if (f.IsQuad)
        return (v[f.A] + v[f.B] + v[f.C] + v[f.D]) / 4.0;
      return (v[f.A] + v[f.B] + v[f.C]) / 3.0;
    }

    public bool GetFaceVertices(int faceIndex, out Point3f a, out Point3f b, out Point3f c, out Point3f d)
    {
      var vl = new MeshVertexList(m_mesh);
      var f = m_mesh.m_faces[faceIndex];
      a = vl[f.A]; b = vl[f.B]; c = vl[f.C]; d = vl[f.D];
      return true;
    }

    /// <summary>Faces that share an edge with the given face.</summary>
    public int[] AdjacentFaces(int faceIndex)
    {
      var topo = m_mesh.TopoFaces(out _);
      var map = Mesh.EdgeFaceMap(topo);
      var res = new List<int>();
      foreach (var (a, b) in Mesh.FaceEdges(topo[faceIndex]))
        foreach (int g in map[Mesh.EdgeKey(a, b)])
          if (g != faceIndex && !res.Contains(g))
            res.Add(g);
      return res.ToArray();
    }

    public bool ConvertQuadsToTriangles()
    {
      var res = new List<MeshFace>();
      bool any = false;
      foreach (var f in m_mesh.m_faces)
      {
        if (!f.IsQuad) { res.Add(f); continue; }
        any = true;
        var v = m_mesh.m_vertices;
        // split along the shorter diagonal
        if (v[f.A].DistanceTo(v[f.C]) <= v[f.B].DistanceTo(v[f.D]))
        {
          res.Add(new MeshFace(f.A, f.B, f.C));
          res.Add(new MeshFace(f.A, f.C, f.D));
        }
        else
        {
          res.Add(new MeshFace(f.A, f.B, f.D));
          res.Add(new MeshFace(f.B, f.C, f.D));
        }
      }
      m_mesh.m_faces = res;
      if (any) m_mesh.m_face_normals.Clear();
      return any;
    }

    /// <summary>Removes faces that use one place twice or have no area; returns how many went.</summary>
    public int CullDegenerateFaces()
    {
      var topo = m_mesh.TopoFaces(out _);
      var res = new List<MeshFace>();
      for (int i = 0; i < topo.Length; i++)
      {
        var t = topo[i];
        var f = m_mesh.m_faces[i];
        if (t.IsQuad)
        {
          var ids = new[] { t.A, t.B, t.C, t.D };
          if (ids.Distinct().Count() == 3)
          {
            // a quad with one collapsed edge becomes a triangle
            var fv = new[] { f.A, f.B, f.C, f.D };
            var list = new List<int>();
            for (int k = 0; k < 4; k++)
              if (ids[k] != ids[(k + 1) % 4]) list.Add(fv[k]);
            if (list.Count == 3) { res.Add(new MeshFace(list[0], list[1], list[2])); continue; }
          }
          if (ids.Distinct().Count() < 4) continue;
        }
        else if (t.A == t.B || t.B == t.C || t.A == t.C)
          continue;
        if (m_mesh.FaceNormal(f).Length <= 1e-20) continue;
        res.Add(f);
      }
      int removed = m_mesh.m_faces.Count - res.Count;
      m_mesh.m_faces = res;
      if (removed > 0) m_mesh.m_face_normals.Clear();
      return removed;
    }

    public int DeleteFaces(IEnumerable<int> faceIndexes) => DeleteFaces(faceIndexes, true);

    public int DeleteFaces(IEnumerable<int> faceIndexes, bool compact)
    {
      var del = new HashSet<int>(faceIndexes.Where(i => i >= 0 && i < m_mesh.m_faces.Count));
      if (del.Count == 0) return 0;
      m_mesh.m_faces = m_mesh.m_faces.Where((f, i) => !del.Contains(i)).ToList();
      m_mesh.m_face_normals.Clear();
      if (compact)
        new MeshVertexList(m_mesh).CullUnused();
      return del.Count;
    }

    public IEnumerator<MeshFace> GetEnumerator() => m_mesh.m_faces.ToList().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public partial class MeshVertexNormalList : IEnumerable<Vector3f>
  {
    readonly Mesh m_mesh;
    internal MeshVertexNormalList(Mesh mesh) { m_mesh = mesh; }

    public int Count => m_mesh.m_normals.Count;
    public Vector3f this[int index]
    {
      get => m_mesh.m_normals[index];
      set => m_mesh.m_normals[index] = value;
    }

    public bool ComputeNormals() => m_mesh.ComputeNormals();
    public int Add(Vector3f normal) { m_mesh.m_normals.Add(normal); return m_mesh.m_normals.Count - 1; }
    public int Add(Vector3d normal) => Add(new Vector3f((float)normal.X, (float)normal.Y, (float)normal.Z));
    public void Clear() { m_mesh.m_normals.Clear(); }
    public bool UnitizeNormals() { for (int i = 0; i < Count; i++) { var n = m_mesh.m_normals[i]; n.Unitize(); m_mesh.m_normals[i] = n; } return true; }

    public IEnumerator<Vector3f> GetEnumerator() => m_mesh.m_normals.ToList().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public partial class MeshFaceNormalList : IEnumerable<Vector3f>
  {
    readonly Mesh m_mesh;
    internal MeshFaceNormalList(Mesh mesh) { m_mesh = mesh; }

    public int Count => m_mesh.m_face_normals.Count;
    public Vector3f this[int index]
    {
      get => m_mesh.m_face_normals[index];
      set => m_mesh.m_face_normals[index] = value;
    }

    public bool ComputeFaceNormals()
    {
      m_mesh.m_face_normals.Clear();
      foreach (var f in m_mesh.m_faces)
      {
        var n = m_mesh.FaceNormal(f);
        n.Unitize();
        m_mesh.m_face_normals.Add(new Vector3f((float)n.X, (float)n.Y, (float)n.Z));
      }
      return m_mesh.m_faces.Count > 0;
    }

    public void Clear() { m_mesh.m_face_normals.Clear(); }

    public IEnumerator<Vector3f> GetEnumerator() => m_mesh.m_face_normals.ToList().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public partial class MeshVertexColorList : IEnumerable<Color>
  {
    readonly Mesh m_mesh;
    internal MeshVertexColorList(Mesh mesh) { m_mesh = mesh; }

    public int Count => m_mesh.m_colors.Count;
    public Color this[int index]
    {
      get => m_mesh.m_colors[index];
      set => m_mesh.m_colors[index] = value;
    }

    public int Add(Color color) { m_mesh.m_colors.Add(color); return m_mesh.m_colors.Count - 1; }
    public int Add(int red, int green, int blue) => Add(Color.FromArgb(red, green, blue));
    public bool SetColor(int index, Color color) { m_mesh.m_colors[index] = color; return true; }
    public void Clear() { m_mesh.m_colors.Clear(); }

    public IEnumerator<Color> GetEnumerator() => m_mesh.m_colors.ToList().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public partial class MeshTextureCoordinateList : IEnumerable<Point2f>
  {
    readonly Mesh m_mesh;
    internal MeshTextureCoordinateList(Mesh mesh) { m_mesh = mesh; }

    public int Count => m_mesh.m_texture.Count;
    public Point2f this[int index] => m_mesh.m_texture[index];

    /// <summary>Plain: each vertex gets its place in the mesh's world XY box (0..1), whatever the mapping.</summary>
    public bool SetTextureCoordinates(Rhino.Render.TextureMapping mapping)
    {
      // This only checks that a mapping was given. RhinoCommon applies the given TextureMapping's
      // own projection (planar, box, cylindrical, spherical and so on). Here every vertex gets its
      // XY place in the bounding box, and an axis with no extent gives 0.
      if (mapping == null || m_mesh.m_vertices.Count == 0) return false;
      var bbox = m_mesh.GetBoundingBox(true);
      double dx = bbox.Max.X - bbox.Min.X, dy = bbox.Max.Y - bbox.Min.Y;
      m_mesh.m_texture.Clear();
      foreach (var p in m_mesh.m_vertices)
        m_mesh.m_texture.Add(new Point2f((float)(dx > 0 ? (p.X - bbox.Min.X) / dx : 0), (float)(dy > 0 ? (p.Y - bbox.Min.Y) / dy : 0)));
      return true;
    }

    public IEnumerator<Point2f> GetEnumerator() => m_mesh.m_texture.ToList().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public partial class MeshTopologyVertexList : IEnumerable<Point3f>
  {
    readonly Mesh m_mesh;
    readonly List<Point3d> m_points;
    internal MeshTopologyVertexList(Mesh mesh)
    {
      m_mesh = mesh;
      SolidKit.TopologyMap(mesh.m_vertices, SolidKit.TopologyTolerance, out m_points);
    }

    public int Count => m_points.Count;
    public Point3f this[int index] { get { var p = m_points[index]; return new Point3f((float)p.X, (float)p.Y, (float)p.Z); } }

    public IEnumerator<Point3f> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
