/*
 * Holds helpers for curve geometry used by embossing: a bounding box over several curves, flowing
 * curves from one guide curve onto another, and turning Rhino curves into point profiles and back.
 * The second FlowByCurve overload rotates copies of the input and then calls the first overload
 * for the morph. ProfileCurve stores points with Y flipped as 1 - Y and marks break points where a
 * smooth run ends. ToRhinoCurve rebuilds smooth runs between those breaks, mirrors Y and moves the
 * result so its box minimum is at the origin. PointSort orders PointF values by one coordinate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;

namespace EvroTra.Artistic.RhinoEmboss.Tools {
    public class Geometry {
        public Geometry() { }

        /// <summary>
        /// On null or empty input the method returns false before touching boundingBox, so the
        /// caller's value stays as it was. Any exception thrown while measuring a curve also yields
        /// false.
        /// </summary>
        public static bool GetBoundingBox(Curve[] curves, bool accurate, ref BoundingBox boundingBox) {
            try {
                if (curves == null) {
                    return false;
                }
                if (curves.Length < 1) {
                    return false;
                }

                // Starting from Unset lets the first Union take the first curve's box as it is.
                boundingBox = BoundingBox.Unset;
                foreach (Curve curve in curves)
                    boundingBox.Union(curve.GetBoundingBox(accurate));

                return true;
            } catch {

                return false;
            }
        }
        [Serializable]
        public struct ProfilePoint {
            /// <summary>
            /// Marks the end of a smooth run; ToRhinoCurve starts a new interpolated piece after
            /// each point that has this flag set.
            /// </summary>
            public bool IsBreak;
            public PointF Pt;

            public ProfilePoint(PointF p, bool isBreakPoint) {
                Pt = p;
                IsBreak = isBreakPoint;
            }

            public void SetPoint(PointF point) { Pt = point; }
        }

        public static List<Curve> FlowByCurve(IEnumerable<Curve> myCurves,
                                            NurbsCurve originCrv,
                                            NurbsCurve targetCrv,
                                            double tolerance,
                                            RhinoDoc doc,
                                            bool previewFast) {

            // Morph changes each curve in place, so the returned list holds the caller's own
            // curves and not copies.
            if (myCurves == null || originCrv == null || targetCrv == null)
                return null;

            // Both guides are rebuilt alike, with 20 control points, degree 3 and end tangents
            // kept, before the morph is built on them.
            originCrv = originCrv.Rebuild(20, 3, true);
            targetCrv = targetCrv.Rebuild(20, 3, true);

            MorphControl morpher = new MorphControl(originCrv, targetCrv) { PreserveStructure = true };
            // The tolerance is raised to at least the document's absolute tolerance. For example,
            // 0.001 against a model tolerance of 0.01 becomes 0.01.
            if (tolerance < doc.ModelAbsoluteTolerance)
                tolerance = doc.ModelAbsoluteTolerance;
            morpher.SpaceMorphTolerance = tolerance;
            morpher.QuickPreview = previewFast;
            List<Curve> result = new List<Curve>();
            foreach (Curve curve in myCurves) {
                // Curves that fail to morph are left out, so the result can be shorter than the
                // input.
                if (morpher.Morph(curve))
                    result.Add(curve);
            }

            return result;
        }

        /// <summary>
        /// Turns copies of the curves by rotationAngle (degrees) about the origin curve's direction at rotateCenter,
        /// then flows them from the origin curve to the target curve; planes are the target's frames at the curves.
        /// </summary>
        public static List<Curve> FlowByCurve(List<Curve> myCurves,
                                            NurbsCurve originCrv,
                                            NurbsCurve targetCrv,
                                            double tolerance,
                                            RhinoDoc doc,
                                            bool previewFast,
                                            double rotationAngle,
                                            Point3d rotateCenter,
                                            out List<Plane> planes) {
            planes = new List<Plane>();
            if (myCurves == null || originCrv == null || targetCrv == null)
                return null;

            // The rotation axis is the origin curve's start tangent passing through rotateCenter.
            Transform rotation = Transform.Rotation(RhinoMath.ToRadians(rotationAngle), originCrv.TangentAtStart, rotateCenter);
            List<Curve> turned = new List<Curve>();
            foreach (Curve curve in myCurves) {
                // ToNurbsCurve gives a separate curve to rotate, so the caller's curves keep their
                // shape.
                Curve copy = curve.ToNurbsCurve();
                copy.Transform(rotation);
                turned.Add(copy);
            }

            List<Curve> result = FlowByCurve(turned, originCrv, targetCrv, tolerance, doc, previewFast);
            foreach (Curve curve in result) {
                double t;
                Plane frame;
                // A curve gets a plane only when both the closest-point search and the frame
                // succeed. Because of this, planes can have fewer entries than the result, and its
                // indices need not match.
                if (targetCrv.ClosestPoint(curve.GetBoundingBox(true).Center, out t) && targetCrv.PerpendicularFrameAt(t, out frame))
                    planes.Add(frame);
            }
            return result;
        }
    }

    [Serializable]
    public struct ProfileCurve {
        public List<Geometry.ProfilePoint> ProfilePointsList;

        public bool FromRhinoCurve(Curve curve) {
            ProfilePointsList = new List<Geometry.ProfilePoint>();

            // Only polycurves fill the list. Any other curve leaves ProfilePointsList empty, yet
            // the method still returns true.
            if (curve is PolyCurve) {
                PolyCurve poly = (PolyCurve)curve;
                for (int j = 0; j < poly.SegmentCount; j++) {
                    Curve segmentCurve = poly.SegmentCurve(j);

                    NurbsCurve crv = segmentCurve.ToNurbsCurve();
                    Point3dList pointList = crv.GrevillePoints();
                    // Arc segments use six evenly spaced points, from DivideByCount(5) with both
                    // ends included, in place of their Greville points.
                    if (segmentCurve.IsArc()) {
                        pointList.Clear();
                        double[] parameterSrcPts = crv.DivideByCount(5, true);
                        foreach (double parameter in parameterSrcPts)
                            pointList.Add(crv.PointAt(parameter));
                    }

                    for (int i = 0; i < pointList.Count; i++) {
                        bool isBreakPoint = false;
                        // From the second segment on, the first point is skipped because it
                        // repeats the end point of the previous segment.
                        if (j > 0 && i == 0)
                            continue;
                        if (i == pointList.Count - 1) {
                            isBreakPoint = true;

                            if (j <= poly.SegmentCount - 2) {
                                Curve nextSegmentCurve = poly.SegmentCurve(j + 1);
                                if (nextSegmentCurve != null) {
                                    Vector3d tangent = segmentCurve.TangentAtEnd;
                                    // A joint stays smooth only when the tangents point the same
                                    // way, where IsParallelTo returns 1. Opposite or bent tangents
                                    // keep the break, and the last segment's end is always a
                                    // break.
                                    if (tangent.IsParallelTo(nextSegmentCurve.TangentAtStart) == 1)
                                        isBreakPoint = false;
                                }
                            }
                        }
                        ProfilePointsList.Add(
                            new Geometry.ProfilePoint(new PointF((float)pointList[i].X, (float)(1.0 - pointList[i].Y)), isBreakPoint));
                    }
                }
            } else {
                NurbsCurve crv = curve.ToNurbsCurve();

                Point3dList pointList = crv.GrevillePoints();
            }


            return true;
        }

        public bool ToRhinoCurve(out Curve resultCurve) {
            List<Curve> curves = new List<Curve>();
            List<Point3d> curvePoints = new List<Point3d>();

            for (int i = 0; i < ProfilePointsList.Count; i++) {
                Geometry.ProfilePoint pt = ProfilePointsList[i];
                Point3d point = new Point3d(pt.Pt.X, pt.Pt.Y, 0);

                // A non-break point is only collected, unless it is the last one, which always
                // closes the current piece.
                if (!pt.IsBreak) {
                    if (i < ProfilePointsList.Count - 1) {
                        curvePoints.Add(point);
                        continue;
                    }
                }

                curvePoints.Add(point);
                Curve c1 = Curve.CreateInterpolatedCurve(curvePoints, 3);
                if (c1.IsValid)
                    curves.Add(c1);

                curvePoints.Clear();
                // The break point also starts the next piece, so neighbouring pieces share an end
                // point and can be joined.
                curvePoints.Add(point);

            }

            resultCurve = null;

            if (curves.Count == 0) return false;

            if (curves.Count == 1) {
                resultCurve = curves[0].DuplicateCurve();
                // Mirroring in the plane through the origin with normal Y negates Y. Applied after
                // the 1 - Y of FromRhinoCurve, stored values from 1 to 0 become -1 to 0.
                resultCurve.Transform(Transform.Mirror(Plane.WorldXY.Origin, Plane.WorldXY.YAxis));
                var b = resultCurve.GetBoundingBox(true);
                var tminus = new Vector3d(b.Min);
                tminus.Reverse();
                // Shifting by the negated box minimum puts that minimum at the origin, so the -1
                // to 0 range becomes 0 to 1.
                resultCurve.Transform(Transform.Translation(tminus));
                return true;
            }

            if (curves.Count > 1) {
                Curve[] joined = Curve.JoinCurves(curves);
                // Pieces that do not join into one curve make the method fail.
                if (joined.Length != 1)
                    return false;

                resultCurve = joined[0].DuplicateCurve();

                resultCurve.Transform(Transform.Mirror(Plane.WorldXY.Origin, Plane.WorldXY.YAxis));
                var b = resultCurve.GetBoundingBox(true);
                var tminus = new Vector3d(b.Min);
                tminus.Reverse();
                resultCurve.Transform(Transform.Translation(tminus));
                return true;
            }

            return false;
        }
    }

    public class PointSort : IComparer {
        public enum Mode { X, Y };

        readonly Mode m_mode;
        public PointSort(Mode mode) {
            m_mode = mode;
        }

        /// <summary>
        /// Both arguments are cast to PointF, so the cast throws for any other type. Equal
        /// coordinates compare as 0, and Mode.Y is used for every mode other than X.
        /// </summary>
        int IComparer.Compare(Object x, Object y) {
            PointF param1 = (PointF)x;
            PointF param2 = (PointF)y;
            if (m_mode == Mode.X) {
                if (param1.X > param2.X) {
                    return 1;
                }
                if (param1.X < param2.X) {
                    return -1;
                }
                return 0;
            }
            if (param1.Y > param2.Y) {
                return 1;
            }
            if (param1.Y < param2.Y) {
                return -1;
            }
            return 0;
        }

    }
}
