// RhinoCommon stand-in: Rhino.Geometry.Polyline (a point list read as segments) and Rectangle3d.
using System;
using System.Collections.Generic;
using Rhino.Collections;

namespace Rhino.Geometry
{
  [Serializable]
  public partial class Polyline : Point3dList
  {
    public Polyline() { }
    public Polyline(int initialCapacity) : base(initialCapacity) { }
    public Polyline(IEnumerable<Point3d> collection) : base(collection) { }

    /// <summary>
    /// This stub rejects only fewer than two points and consecutive duplicate points. RhinoCommon's
    /// Polyline.IsValid also returns false when any point is invalid, for example Point3d.Unset,
    /// but this stub never checks the points themselves.
    /// </summary>
    public bool IsValid
    {
      get
      {
        if (Count < 2)
          return false;
        for (int i = 1; i < Count; i++)
          if (this[i] == this[i - 1])
            return false;
        return true;
      }
    }

    public int SegmentCount => Math.Max(0, Count - 1);

    public bool IsClosed => Count >= 4 && First == Last;

    public bool IsClosedWithinTolerance(double tolerance) => Count >= 4 && First.DistanceTo(Last) <= tolerance;

    public double Length
    {
      get
      {
        double len = 0.0;
        for (int i = 1; i < Count; i++)
          len += this[i - 1].DistanceTo(this[i]);
        return len;
      }
    }

    /// <summary>
    /// This stub returns the plain average of the vertices, skipping the repeated end point when
    /// the polyline is closed. For example, the points (0,0,0), (1,0,0), (10,0,0) give (11/3,0,0).
    /// RhinoCommon instead averages the segment midpoints weighted by segment length, which gives
    /// (5,0,0) for the same points. Results differ whenever the segments differ in length.
    /// </summary>
    public Point3d CenterPoint()
    {
      if (Count == 0)
        return Point3d.Unset;
      var c = Point3d.Origin;
      int n = IsClosed ? Count - 1 : Count;
      for (int i = 0; i < n; i++)
        c += new Vector3d(this[i]);
      return c / n;
    }

    public Line SegmentAt(int index)
      => index >= 0 && index < SegmentCount ? new Line(this[index], this[index + 1]) : Line.Unset;

    public Line[] GetSegments()
    {
      if (SegmentCount == 0)
        return null;
      var lines = new Line[SegmentCount];
      for (int i = 0; i < lines.Length; i++)
        lines[i] = SegmentAt(i);
      return lines;
    }

    /// <summary>A parameter whose integer part is the segment index and whose fraction is the position on it.</summary>
    public Point3d PointAt(double t)
    {
      if (Count == 0)
        return Point3d.Unset;
      if (Count == 1)
        return this[0];
      int i = (int)Math.Floor(t);
      if (i < 0) i = 0;
      if (i > SegmentCount - 1) i = SegmentCount - 1;
      return SegmentAt(i).PointAt(t - i);
    }

    public Vector3d TangentAt(double t)
    {
      if (SegmentCount == 0)
        return Vector3d.Unset;
      int i = (int)Math.Floor(t);
      if (i < 0) i = 0;
      if (i > SegmentCount - 1) i = SegmentCount - 1;
      return SegmentAt(i).UnitTangent;
    }

    public double ClosestParameter(Point3d testPoint)
    {
      if (Count < 2)
        return 0.0;
      double best = 0.0, min = double.MaxValue;
      for (int i = 0; i < SegmentCount; i++)
      {
        var seg = SegmentAt(i);
        double t = RhinoMath.Clamp(seg.ClosestParameter(testPoint), 0.0, 1.0);
        double d = seg.PointAt(t).DistanceToSquared(testPoint);
        if (d < min)
        {
          min = d;
          best = i + t;
        }
      }
      return best;
    }

    public Point3d ClosestPoint(Point3d testPoint) => Count == 1 ? this[0] : PointAt(ClosestParameter(testPoint));

    /// <summary>Removes the vertices that lie within tolerance of the simplified shape (ends kept); returns how many.</summary>
    public int ReduceSegments(double tolerance)
    {
      if (Count < 3)
        return 0;
      var keep = new bool[Count];
      keep[0] = keep[Count - 1] = true;
      var stack = new Stack<(int, int)>();
      stack.Push((0, Count - 1));
      while (stack.Count > 0)
      {
        var (a, b) = stack.Pop();
        var seg = new Line(this[a], this[b]);
        int far = -1;
        double max = tolerance;
        for (int i = a + 1; i < b; i++)
        {
          double d = seg.DistanceTo(this[i], true);
          if (d > max)
          {
            max = d;
            far = i;
          }
        }
        if (far < 0)
          continue;
        keep[far] = true;
        stack.Push((a, far));
        stack.Push((far, b));
      }
      var pts = new List<Point3d>();
      for (int i = 0; i < Count; i++)
        if (keep[i])
          pts.Add(this[i]);
      int removed = Count - pts.Count;
      m_items = pts;
      return removed;
    }

    public Polyline Duplicate() => new Polyline(this);

    public PolylineCurve ToPolylineCurve() => new PolylineCurve(this);

    public NurbsCurve ToNurbsCurve() => Count >= 2 ? new PolylineCurve(this).ToNurbsCurve() : null;

  }

  [Serializable]
  public partial struct Rectangle3d
  {
    Plane m_plane;
    Interval m_x, m_y;

    public Rectangle3d(Plane plane, double width, double height) : this(plane, new Interval(0, width), new Interval(0, height)) { }

    public Rectangle3d(Plane plane, Interval width, Interval height) { m_plane = plane; m_x = width; m_y = height; }

    public Rectangle3d(Plane plane, Point3d cornerA, Point3d cornerB)
    {
      plane.ClosestParameter(cornerA, out var a0, out var a1);
      plane.ClosestParameter(cornerB, out var b0, out var b1);
      m_plane = plane;
      m_x = new Interval(a0, b0);
      m_y = new Interval(a1, b1);
    }

    public Plane Plane { get => m_plane; set => m_plane = value; }
    public Interval X { get => m_x; set => m_x = value; }
    public Interval Y { get => m_y; set => m_y = value; }
    public double Width => Math.Abs(m_x.Length);
    public double Height => Math.Abs(m_y.Length);
    public double Area => Width * Height;
    public double Circumference => 2.0 * (Width + Height);
    public Point3d Center => m_plane.PointAt(m_x.Mid, m_y.Mid);
    public bool IsValid => m_plane.IsValid && m_x.IsValid && m_y.IsValid;

    /// <summary>Corners counter-clockwise from (X.T0, Y.T0).</summary>
    public Point3d Corner(int index)
    {
      switch (index)
      {
        case 0: return m_plane.PointAt(m_x.T0, m_y.T0);
        case 1: return m_plane.PointAt(m_x.T1, m_y.T0);
        case 2: return m_plane.PointAt(m_x.T1, m_y.T1);
        case 3: return m_plane.PointAt(m_x.T0, m_y.T1);
      }
      return Point3d.Unset;
    }

    public Polyline ToPolyline() => new Polyline(new[] { Corner(0), Corner(1), Corner(2), Corner(3), Corner(0) });

    public NurbsCurve ToNurbsCurve() => ToPolyline().ToNurbsCurve();
  }
}
