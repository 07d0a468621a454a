// RhinoCommon stand-in: Rhino.Geometry.Line (a finite segment From-To) and Ray3d.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
  [Serializable]
  public partial struct Line : IEquatable<Line>
  {
    Point3d m_from, m_to;

    public Line(Point3d from, Point3d to) { m_from = from; m_to = to; }
    public Line(Point3d start, Vector3d span) { m_from = start; m_to = start + span; }

    public Line(Point3d start, Vector3d direction, double length)
    {
      var d = direction;
      if (!d.Unitize())
        d = Vector3d.ZAxis;
      m_from = start;
      m_to = start + d * length;
    }

    public Line(double x0, double y0, double z0, double x1, double y1, double z1)
      : this(new Point3d(x0, y0, z0), new Point3d(x1, y1, z1)) { }

    public Point3d From { get => m_from; set => m_from = value; }
    public Point3d To { get => m_to; set => m_to = value; }
    public double FromX { get => m_from.X; set => m_from.X = value; }
    public double FromY { get => m_from.Y; set => m_from.Y = value; }
    public double FromZ { get => m_from.Z; set => m_from.Z = value; }
    public double ToX { get => m_to.X; set => m_to.X = value; }
    public double ToY { get => m_to.Y; set => m_to.Y = value; }
    public double ToZ { get => m_to.Z; set => m_to.Z = value; }

    public static Line Unset => new Line(Point3d.Unset, Point3d.Unset);

    public bool IsValid => m_from.IsValid && m_to.IsValid && m_from != m_to;

    /// <summary>Changing the length keeps From and moves To along the direction.</summary>
    public double Length
    {
      get => m_from.DistanceTo(m_to);
      set
      {
        var d = UnitTangent;
        if (d.IsZero)
          d = Vector3d.XAxis;
        m_to = m_from + d * value;
      }
    }

    public Vector3d Direction => m_to - m_from;

    public Vector3d UnitTangent
    {
      get
      {
        var d = Direction;
        d.Unitize();
        return d;
      }
    }

    public BoundingBox BoundingBox => new BoundingBox(new[] { m_from, m_to });

    public Point3d PointAt(double t)
    {
      double s = 1.0 - t;
      return new Point3d(s * m_from.X + t * m_to.X, s * m_from.Y + t * m_to.Y, s * m_from.Z + t * m_to.Z);
    }

    public double ClosestParameter(Point3d testPoint)
    {
      var d = Direction;
      double dd = d * d;
      return dd > 0.0 ? ((testPoint - m_from) * d) / dd : 0.0;
    }

    public Point3d ClosestPoint(Point3d testPoint, bool limitToFiniteSegment)
    {
      double t = ClosestParameter(testPoint);
      if (limitToFiniteSegment)
        t = RhinoMath.Clamp(t, 0.0, 1.0);
      return PointAt(t);
    }

    public double DistanceTo(Point3d testPoint, bool limitToFiniteSegment)
      => ClosestPoint(testPoint, limitToFiniteSegment).DistanceTo(testPoint);

    public double MinimumDistanceTo(Point3d testPoint) => DistanceTo(testPoint, true);

    public double MaximumDistanceTo(Point3d testPoint) => Math.Max(m_from.DistanceTo(testPoint), m_to.DistanceTo(testPoint));

    /// <summary>The smallest distance between the two finite segments.</summary>
    public double MinimumDistanceTo(Line testLine)
    {
      var d1 = Direction;
      var d2 = testLine.Direction;
      var r = m_from - testLine.m_from;
      double a = d1 * d1, e = d2 * d2, f = d2 * r;
      double s, t;
      if (a <= RhinoMath.ZeroTolerance && e <= RhinoMath.ZeroTolerance)
        return m_from.DistanceTo(testLine.m_from);
      if (a <= RhinoMath.ZeroTolerance)
      {
        s = 0.0;
        t = RhinoMath.Clamp(f / e, 0.0, 1.0);
      }
      else
      {
        double c = d1 * r;
        if (e <= RhinoMath.ZeroTolerance)
        {
          t = 0.0;
          s = RhinoMath.Clamp(-c / a, 0.0, 1.0);
        }
        else
        {
          double b = d1 * d2, denom = a * e - b * b;
          s = denom > 0.0 ? RhinoMath.Clamp((b * f - c * e) / denom, 0.0, 1.0) : 0.0;
          t = (b * s + f) / e;
          if (t < 0.0)
          {
            t = 0.0;
            s = RhinoMath.Clamp(-c / a, 0.0, 1.0);
          }
          else if (t > 1.0)
          {
            t = 1.0;
            s = RhinoMath.Clamp((b - c) / a, 0.0, 1.0);
          }
        }
      }
      return PointAt(s).DistanceTo(testLine.PointAt(t));
    }

    public void Flip()
    {
      var p = m_from;
      m_from = m_to;
      m_to = p;
    }

    public bool Extend(double startLength, double endLength)
    {
      var d = UnitTangent;
      if (d.IsZero)
        return false;
      var from = m_from - d * startLength;
      m_to = m_to + d * endLength;
      m_from = from;
      return true;
    }

    public bool Transform(Transform xform)
    {
      m_from = xform * m_from;
      m_to = xform * m_to;
      return true;
    }

    public NurbsCurve ToNurbsCurve() => IsValid ? new LineCurve(this).ToNurbsCurve() : null;

    public bool EpsilonEquals(Line other, double epsilon) => m_from.EpsilonEquals(other.m_from, epsilon) && m_to.EpsilonEquals(other.m_to, epsilon);

    public static bool operator ==(Line a, Line b) => a.m_from == b.m_from && a.m_to == b.m_to;
    public static bool operator !=(Line a, Line b) => !(a == b);

    public bool Equals(Line other) => this == other;
    public override bool Equals(object obj) => obj is Line l && this == l;
    public override int GetHashCode() => m_from.GetHashCode() ^ (m_to.GetHashCode() * 397);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", m_from, m_to);
  }

  [Serializable]
  public partial struct Ray3d : IEquatable<Ray3d>
  {
    Point3d m_position;
    Vector3d m_direction;

    public Ray3d(Point3d position, Vector3d direction) { m_position = position; m_direction = direction; }

    public Point3d Position => m_position;
    public Vector3d Direction => m_direction;

    public Point3d PointAt(double t) => m_position + t * m_direction;

    public static bool operator ==(Ray3d a, Ray3d b) => a.m_position == b.m_position && a.m_direction == b.m_direction;
    public static bool operator !=(Ray3d a, Ray3d b) => !(a == b);

    public bool Equals(Ray3d other) => this == other;
    public override bool Equals(object obj) => obj is Ray3d r && this == r;
    public override int GetHashCode() => m_position.GetHashCode() ^ (m_direction.GetHashCode() * 397);
  }
}
