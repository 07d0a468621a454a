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
    }
}
