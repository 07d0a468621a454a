using Rhino;
using Rhino.Geometry;

namespace EvroTra.Tools
{
    /// <summary>
    /// Curve and geometry helpers shared by the geometry classes.
    /// </summary>
    public static class Geometry
    {
        /// <summary>
        /// Rounds the corners of a curve with arcs of the given radius; a curve without corners comes back as a copy.
        /// </summary>
        public static Curve FilletCurve(Curve curve, double radius)
        {
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            Curve filleted = Curve.CreateFilletCornersCurve(curve, radius, doc.ModelAbsoluteTolerance, doc.ModelAngleToleranceRadians);
            return filleted ?? curve.DuplicateCurve();
        }

        /// <summary>
        /// The union of the tight bounding boxes of the objects; false (and an unset box) when there are none.
        /// </summary>
        public static bool TightBoundingBox(Rhino.DocObjects.RhinoObject[] objects, out BoundingBox box)
        {
            box = BoundingBox.Unset;
            foreach (Rhino.DocObjects.RhinoObject obj in objects)
                box.Union(obj.Geometry.GetBoundingBox(true));
            return box.IsValid;
        }

        /// <summary>
        /// The union of the boxes of the curves; false when there are none (see RhinoEmboss.Tools.Geometry).
        /// </summary>
        public static bool GetBoundingBox(Curve[] curves, bool accurate, ref BoundingBox boundingBox)
        {
            return EvroTra.Artistic.RhinoEmboss.Tools.Geometry.GetBoundingBox(curves, accurate, ref boundingBox);
        }

        /// <summary>
        /// The union of the boxes of the breps; false when there are none.
        /// </summary>
        public static bool GetBoundingBox(Brep[] breps, bool accurate, ref BoundingBox boundingBox)
        {
            if (breps == null || breps.Length < 1)
                return false;
            boundingBox = BoundingBox.Unset;
            foreach (Brep brep in breps)
                boundingBox.Union(brep.GetBoundingBox(accurate));
            return true;
        }

        /// <summary>
        /// Copies of the curves turned by rotationAngle (degrees) about the origin curve at basePoint and flowed from the
        /// origin curve to the target curve (see RhinoEmboss.Tools.Geometry); planes are the target's frames at them.
        /// </summary>
        public static System.Collections.Generic.List<Curve> FlowByCurve(System.Collections.Generic.List<Curve> curves, NurbsCurve originCrv, NurbsCurve targetCrv,
            double tolerance, RhinoDoc doc, bool previewFast, double rotationAngle, Point3d basePoint, out System.Collections.Generic.List<Plane> planes)
        {
            return EvroTra.Artistic.RhinoEmboss.Tools.Geometry.FlowByCurve(curves, originCrv, targetCrv, tolerance, doc, previewFast,
                rotationAngle, basePoint, out planes);
        }

        /// <summary>
        /// Copies of the breps turned by rotationAngle (degrees) about the origin curve at basePoint and flowed from the
        /// origin curve to the target curve; planes are the target's frames at them.
        /// </summary>
        public static System.Collections.Generic.List<Brep> FlowByCurve(System.Collections.Generic.List<Brep> breps, NurbsCurve originCrv, NurbsCurve targetCrv,
            double tolerance, RhinoDoc doc, bool previewFast, double rotationAngle, Point3d basePoint, out System.Collections.Generic.List<Plane> planes)
        {
            planes = new System.Collections.Generic.List<Plane>();
            if (breps == null || originCrv == null || targetCrv == null)
                return null;

            Transform rotation = Transform.Rotation(RhinoMath.ToRadians(rotationAngle), originCrv.TangentAtStart, basePoint);
            originCrv = originCrv.Rebuild(20, 3, true);
            targetCrv = targetCrv.Rebuild(20, 3, true);
            MorphControl morpher = new MorphControl(originCrv, targetCrv) { PreserveStructure = true };
            morpher.SpaceMorphTolerance = System.Math.Max(tolerance, doc.ModelAbsoluteTolerance);
            morpher.QuickPreview = previewFast;

            var result = new System.Collections.Generic.List<Brep>();
            foreach (Brep brep in breps)
            {
                Brep copy = brep.DuplicateBrep();
                copy.Transform(rotation);
                if (!morpher.Morph(copy))
                    continue;
                result.Add(copy);
                double t;
                Plane frame;
                if (targetCrv.ClosestPoint(copy.GetBoundingBox(true).Center, out t) && targetCrv.PerpendicularFrameAt(t, out frame))
                    planes.Add(frame);
            }
            return result;
        }

        /// <summary>
        /// Thickens an open planar curve: inner is its offset by thickness to the side its length shrinks, result the closed
        /// outline of the band between them (outer, the curve itself). False, and result a copy of the curve, when it fails.
        /// </summary>
        public static bool CurveThickness(Curve curve, double thickness, out Curve result, out Curve inner, out Curve outer)
        {
            result = curve.DuplicateCurve();
            inner = null;
            outer = curve.DuplicateCurve();
            Plane plane;
            if (!curve.TryGetPlane(out plane))
                plane = Plane.WorldXY;
            double tolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            foreach (double distance in new[] { thickness, -thickness })
            {
                Curve[] offsets = curve.Offset(plane, distance, tolerance, CurveOffsetCornerStyle.Sharp);
                if (offsets == null || offsets.Length != 1)
                    continue;
                if (inner == null || offsets[0].GetLength() < inner.GetLength())
                    inner = offsets[0];
            }
            if (inner == null)
                return false;
            Curve[] joined = Curve.JoinCurves(new[]
            {
                outer.DuplicateCurve(), new LineCurve(outer.PointAtEnd, inner.PointAtEnd), inner.DuplicateCurve(),
                new LineCurve(inner.PointAtStart, outer.PointAtStart)
            }, tolerance);
            if (joined == null || joined.Length != 1 || !joined[0].IsClosed)
                return false;
            result = joined[0];
            return true;
        }

        /// <summary>
        /// Copies of the breps flowed from the origin curve to the target curve, unturned (see the 9-argument FlowByCurve).
        /// </summary>
        public static System.Collections.Generic.List<Brep> FlowByCurve(System.Collections.Generic.List<Brep> breps, NurbsCurve originCrv, NurbsCurve targetCrv,
            double tolerance, RhinoDoc doc, bool previewFast, out System.Collections.Generic.List<Plane> planes)
        {
            return FlowByCurve(breps, originCrv, targetCrv, tolerance, doc, previewFast, 0, originCrv.PointAtStart, out planes);
        }

        /// <summary>
        /// Points along the curve, from its start, each the given distance from the one before; false when there are fewer than two.
        /// </summary>
        public static bool DivideCurveBySegmentDistance(Curve curve, double distance, ref System.Collections.Generic.List<Point3d> points)
        {
            points = new System.Collections.Generic.List<Point3d>();
            if (curve == null || distance <= 0)
                return false;
            Point3d[] divided = curve.DivideEquidistant(distance);
            if (divided == null)
                return false;
            points.AddRange(divided);
            return points.Count > 1;
        }

        /// <summary>
        /// The circle in the plane whose diameter runs from p1 to p2.
        /// </summary>
        public static bool CircleBy2Points(Plane plane, Point3d p1, Point3d p2, out Circle circle)
        {
            plane.Origin = (p1 + p2) / 2.0;
            circle = new Circle(plane, p1.DistanceTo(p2) / 2.0);
            return circle.IsValid;
        }

        /// <summary>
        /// The least distance from the curve to the points; only points near the curve's box (within tolerance and the
        /// curve's size) are measured. False when none is.
        /// </summary>
        public static bool MinDistance(NurbsCurve curve, System.Collections.Generic.List<Point3d> points, double tolerance, out double distance)
        {
            distance = double.MaxValue;
            BoundingBox box = curve.GetBoundingBox(true);
            box.Inflate(tolerance + box.Diagonal.Length);
            bool found = false;
            foreach (Point3d point in points)
            {
                if (!box.Contains(point))
                    continue;
                double t;
                if (!curve.ClosestPoint(point, out t))
                    continue;
                distance = System.Math.Min(distance, curve.PointAt(t).DistanceTo(point));
                found = true;
            }
            return found;
        }

        /// <summary>
        /// The intersection of the curve with the plane nearest the plane's origin; false when they do not meet.
        /// </summary>
        public static bool CurvePlaneIntersection(Curve curve, Plane plane, double tolerance, ref Point3d point)
        {
            var events = Rhino.Geometry.Intersect.Intersection.CurvePlane(curve, plane, tolerance);
            if (events == null || events.Count == 0)
                return false;
            double best = double.MaxValue;
            foreach (Rhino.Geometry.Intersect.IntersectionEvent e in events)
            {
                if (e.PointA.DistanceTo(plane.Origin) < best)
                {
                    best = e.PointA.DistanceTo(plane.Origin);
                    point = e.PointA;
                }
            }
            return true;
        }
    }
}
