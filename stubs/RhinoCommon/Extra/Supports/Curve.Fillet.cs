// RhinoCommon stand-in: Rhino.Geometry.Curve.CreateFilletCornersCurve (added for the supports and shape tools).
// Plain: the corners of a polyline curve are rounded with tangent arcs; a corner whose arc does not fit in half of
// its two legs is left sharp. A curve that is not a polyline answers null, as Rhino does when it finds no corner.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
  public abstract partial class Curve
  {
    public static Curve CreateFilletCornersCurve(Curve curve, double radius, double tolerance, double angleTolerance)
    {
      if (curve == null || radius <= 0 || !curve.TryGetPolyline(out Polyline polyline))
        return null;
      var pts = new List<Point3d>(polyline);
      bool closed = pts.Count > 3 && pts[0].DistanceTo(pts[pts.Count - 1]) <= RhinoMath.ZeroTolerance;
      if (closed)
        pts.RemoveAt(pts.Count - 1);
      int n = pts.Count;
      if (n < 3)
        return null;

      var result = new PolyCurve();
      Point3d? first = null;
      Point3d current = closed ? Point3d.Unset : pts[0];
      int start = closed ? 0 : 1, end = closed ? n : n - 1;
      bool rounded = false;
      for (int i = start; i < end; i++)
      {
        Point3d prev = pts[(i - 1 + n) % n], corner = pts[i], next = pts[(i + 1) % n];
        Vector3d a = corner - prev, b = next - corner;
        double la = a.Length, lb = b.Length;
        a.Unitize();
        b.Unitize();
        double turn = Vector3d.VectorAngle(a, b);
        double t = turn > angleTolerance && turn < Math.PI - 1e-9 ? radius * Math.Tan(turn / 2) : double.MaxValue;
        Point3d t1 = corner, t2 = corner;
        bool fits = t <= la / 2 && t <= lb / 2;
        if (fits)
        {
          t1 = corner - a * t;
          t2 = corner + b * t;
        }
        if (first == null)
          first = t1;
        if (current.IsValid && current.DistanceTo(t1) > RhinoMath.ZeroTolerance)
          result.Append(new LineCurve(current, t1));
        if (fits)
        {
          result.Append(new ArcCurve(new Arc(t1, a, t2)));
          rounded = true;
        }
        current = t2;
      }
      Point3d last = closed ? first.Value : pts[n - 1];
      if (current.DistanceTo(last) > RhinoMath.ZeroTolerance)
        result.Append(new LineCurve(current, last));
      return rounded ? result : null;
    }
  }
}
