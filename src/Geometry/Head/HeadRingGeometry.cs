/*
 * Builds a ring-shaped solid around a gem by sweeping a scaled profile along a rail derived from
 * the gem outline. The constructor stores the parameters and computes immediately. Compute can be
 * called again: it always replaces Rail, but replaces Brep only when the sweep yields exactly one
 * result.
 */
using System;
using System.Linq;
using Rhino;
using Rhino.Geometry;

namespace EvroTra.Geometry.Head
{
  public class HeadRingGeometry
  {
    private HeadRingParameters _parameters;
    private Brep _brep;
    public Curve Rail;

    public HeadRingGeometry(HeadRingParameters pa)
    {
      this._parameters = pa;
      this.Compute();
    }

    public HeadRingParameters Parameters
    {
      get
      {
        return this._parameters;
      }
    }

    public Brep Brep
    {
      get
      {
        return this._brep;
      }
    }

    public void Compute()
    {
      NurbsCurve nurbsCurve1 = this.Parameters.GemCurve.DuplicateCurve().ToNurbsCurve();
      BoundingBox boundingBox1 = nurbsCurve1.GetBoundingBox(this.Parameters.GemPlane);
      // Width is the gem's X extent in GemPlane coordinates. The rail is scaled uniformly in that
      // plane so this extent equals RailDiameter (width 6 and RailDiameter 9 give a scale of 1.5),
      // then shifted Position units against the plane's Z axis.
      double halfWidth = (boundingBox1.Max.X - boundingBox1.Min.X) / 2.0;
      double width = halfWidth * 2.0;
      double scale = this.Parameters.RailDiameter / width;
      nurbsCurve1.Transform(Transform.Scale(this.Parameters.GemPlane, scale, scale, 1.0));
      Vector3d translation = -this.Parameters.GemPlane.ZAxis * this.Parameters.Position;
      nurbsCurve1.Transform(Transform.Translation(translation));
      this.Rail = nurbsCurve1.DuplicateCurve().ToNurbsCurve();
      NurbsCurve nurbsCurve2 = this.Parameters.Shape.Curve.DuplicateCurve().ToNurbsCurve();
      BoundingBox boundingBox2 = nurbsCurve2.GetBoundingBox(true);
      // Dividing by the extents makes the factors absolute sizes, so the profile's box ends up
      // XProfileSizeFactor wide and YProfileSizeFactor tall.
      double x = this.Parameters.XProfileSizeFactor / (boundingBox2.Max.X - boundingBox2.Min.X);
      double y = this.Parameters.YProfileSizeFactor / (boundingBox2.Max.Y - boundingBox2.Min.Y);
      nurbsCurve2.Transform(Transform.Scale(Plane.WorldXY, x, y, 1.0));
      BoundingBox boundingBox3 = nurbsCurve2.GetBoundingBox(true);
      double profileSize = Math.Max(boundingBox3.Max.X - boundingBox3.Min.X, boundingBox3.Max.Y - boundingBox3.Min.Y);
      // The fillet radius is a tenth of the unscaled gem width, so 0.6 for a width of 6.
      double radius = halfWidth * 2.0 * 0.1;
      this.Rail = Tools.Geometry.FilletCurve(this.Rail, radius).ToNurbsCurve();
      // The circle's seam is placed at angle zero, so the point at normalized length
      // ProfileOrientation lies that fraction of a full turn away; a value of 0.25 turns the
      // profile 90 degrees about the world origin.
      Circle circle = new Circle(Plane.WorldXY, profileSize / 2.0);
      NurbsCurve nurbsCurve3 = circle.ToNurbsCurve();
      double t;
      nurbsCurve3.ClosestPoint(new Point3d(profileSize, 0.0, 0.0), out t);
      nurbsCurve3.ChangeClosedCurveSeam(t);
      Point3d fromPoint = nurbsCurve3.PointAtNormalizedLength(0.0);
      Point3d toPoint = nurbsCurve3.PointAtNormalizedLength(this.Parameters.ProfileOrientation);
      nurbsCurve2.Transform(Transform.Rotation(fromPoint - Point3d.Origin, toPoint - Point3d.Origin, Point3d.Origin));
      // A vertical plane through the gem origin, spanned by the gem X and Z axes; the profile is
      // moved into it so that it stands across the rail.
      Plane plane = new Plane(this.Parameters.GemPlane.Origin, this.Parameters.GemPlane.XAxis, this.Parameters.GemPlane.ZAxis);
      nurbsCurve2.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
      Point3d origin1 = this.Parameters.GemPlane.Origin;
      Line line = new Line(plane.Origin, plane.XAxis, width);
      Curve curve = line.ToNurbsCurve();
      Point3d thisPoint = new Point3d(plane.Origin);
      Point3d otherPoint;
      // The rail seam is moved to the rail point nearest the segment running along the gem X axis,
      // so the sweep starts there.
      this.Rail.ClosestPoints(curve, out thisPoint, out otherPoint);
      double t1;
      this.Rail.ClosestPoint(thisPoint, out t1);
      this.Rail.ChangeClosedCurveSeam(t1);
      Plane frame;
      this.Rail.PerpendicularFrameAt(this.Rail.Domain.Min, out frame);
      // Aligns the profile with the rail's perpendicular frame by turning it about the plane's Y
      // axis; the sign of the turn comes from the direction of the cross product.
      double angle = Vector3d.VectorAngle(frame.XAxis, plane.XAxis);
      if (angle > 0.0)
      {
        if (angle > Math.PI)
          angle -= Math.PI;
        nurbsCurve2.Transform(Transform.Rotation(Vector3d.CrossProduct(plane.XAxis, frame.XAxis) * plane.YAxis < 0.0 ? -angle : angle, plane.YAxis, plane.Origin));
      }
      Vector3d origin2 = thisPoint - origin1;
      nurbsCurve2.Transform(Transform.Translation(origin2));
      // The sweep uses the active document's absolute tolerance; any result count other than one
      // leaves the previous Brep unchanged.
      Brep[] brepArray = Brep.CreateFromSweep(this.Rail, nurbsCurve2, true, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
      if (brepArray == null || brepArray.Count<Brep>() != 1)
        return;
      this._brep = brepArray[0];
    }
  }
}
