// RhinoCommon stand-in: Rhino.Geometry.MeshFace, MeshPoint, MeshingParameters and PointCloud.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  /// <summary>A triangle (C == D) or a quad of vertex indices.</summary>
  [Serializable]
  public partial struct MeshFace : IEquatable<MeshFace>
  {
    int m_a, m_b, m_c, m_d;

    public MeshFace(int a, int b, int c) { m_a = a; m_b = b; m_c = c; m_d = c; }
    public MeshFace(int a, int b, int c, int d) { m_a = a; m_b = b; m_c = c; m_d = d; }

    public int A { get => m_a; set => m_a = value; }
    public int B { get => m_b; set => m_b = value; }
    public int C { get => m_c; set => m_c = value; }
    public int D { get => m_d; set => m_d = value; }

    public bool IsQuad => m_c != m_d;
    public bool IsTriangle => m_c == m_d;
    public bool IsValid() => m_a >= 0 && m_b >= 0 && m_c >= 0 && m_d >= 0 && m_a != m_b && m_b != m_c && m_a != m_c;

    public MeshFace Flip() => Flipped();

    internal MeshFace Flipped() => IsQuad ? new MeshFace(m_a, m_d, m_c, m_b) : new MeshFace(m_a, m_c, m_b);

    public static MeshFace Unset => new MeshFace(-1, -1, -1);

    public bool Equals(MeshFace other) => m_a == other.m_a && m_b == other.m_b && m_c == other.m_c && m_d == other.m_d;
    public override bool Equals(object obj) => obj is MeshFace f && Equals(f);
    public override int GetHashCode() => m_a ^ (m_b * 397) ^ (m_c * 7919) ^ (m_d * 104729);
    public override string ToString() => IsQuad ? $"Q({m_a}, {m_b}, {m_c}, {m_d})" : $"T({m_a}, {m_b}, {m_c})";
  }

  /// <summary>A place on a mesh: face index and the weights of the face's corners.</summary>
  [Serializable]
  public partial class MeshPoint
  {
    internal MeshPoint(Mesh mesh, int faceIndex, Point3d point, double[] t)
    {
      Mesh = mesh;
      FaceIndex = faceIndex;
      Point = point;
      T = t;
    }

    public Mesh Mesh { get; }
    public int FaceIndex { get; }
    public Point3d Point { get; }
    public double[] T { get; }
  }

  /// <summary>Settings kept for callers; the stand-in's meshes come from the geometry's own samples.</summary>
  [Serializable]
  public partial class MeshingParameters
  {
    public MeshingParameters() { }
    public MeshingParameters(double density) { RelativeTolerance = density; }

    public static MeshingParameters Default => new MeshingParameters();
    /// <summary>
    /// In this stub the presets differ only in GridAmplification. RhinoCommon's presets also change
    /// other settings, such as tolerances, angles and seam options.
    /// </summary>
    public static MeshingParameters Coarse => new MeshingParameters { GridAmplification = 0.5 };
    public static MeshingParameters Smooth => new MeshingParameters { GridAmplification = 2 };
    public static MeshingParameters FastRenderMesh => new MeshingParameters();
    public static MeshingParameters QualityRenderMesh => new MeshingParameters { GridAmplification = 2 };
    public static MeshingParameters Minimal => new MeshingParameters { GridAmplification = 0.25 };
    public static MeshingParameters DefaultAnalysisMesh => new MeshingParameters();

    public double GridAngle { get; set; } = 20.0 * Math.PI / 180.0;
    public double GridAmplification { get; set; } = 1.0;
    public int GridMinCount { get; set; }
    public int GridMaxCount { get; set; }
    public double MaximumEdgeLength { get; set; }
    public double MinimumEdgeLength { get; set; } = 0.0001;
    public double RefineAngle { get; set; }
    public bool RefineGrid { get; set; } = true;
    public double RelativeTolerance { get; set; }
    public double Tolerance { get; set; }
    public double MinimumTolerance { get; set; }
    public bool JaggedSeams { get; set; }
    public bool SimplePlanes { get; set; }
    public bool ComputeCurvature { get; set; }
    public bool ClosedObjectPostProcess { get; set; }
    public bool DoublePrecision { get; set; }
  }

  [Serializable]
  public partial class PointCloudItem
  {
    readonly PointCloud m_cloud;
    readonly int m_index;
    internal PointCloudItem(PointCloud cloud, int index) { m_cloud = cloud; m_index = index; }
    public Point3d Location { get => m_cloud.m_points[m_index]; set => m_cloud.m_points[m_index] = value; }
    public double X => Location.X;
    public double Y => Location.Y;
    public double Z => Location.Z;
    public int Index => m_index;
  }

  [Serializable]
  public partial class PointCloud : GeometryBase, IEnumerable<PointCloudItem>
  {
    internal List<Point3d> m_points = new List<Point3d>();

    public PointCloud() { }
    public PointCloud(IEnumerable<Point3d> points) { AddRange(points); }

    public int Count => m_points.Count;
    public PointCloudItem this[int index] => new PointCloudItem(this, index);

    public void Add(Point3d point) { m_points.Add(point); }
    public void AddRange(IEnumerable<Point3d> points) { if (points != null) m_points.AddRange(points); }
    public void Clear() { m_points.Clear(); }
    public Point3d[] GetPoints() => m_points.ToArray();
    public Point3d PointAt(int index) => m_points[index];

    public int ClosestPoint(Point3d testPoint)
    {
      int best = -1;
      double bd = double.MaxValue;
      for (int i = 0; i < m_points.Count; i++)
      {
        double d = m_points[i].DistanceTo(testPoint);
        if (d < bd) { bd = d; best = i; }
      }
      return best;
    }

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < m_points.Count; i++)
      {
        var p = m_points[i];
        p.Transform(xform);
        m_points[i] = p;
      }
      return true;
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var bbox = BoundingBox.Empty;
      foreach (var p in m_points)
        bbox.Union(p);
      return bbox;
    }

    internal override IEnumerable<Point3d> SamplePoints() => m_points;

    public override GeometryBase Duplicate() => new PointCloud(m_points);

    public IEnumerator<PointCloudItem> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
