/*
 * Builds a solid rope Brep that follows a guide curve. ComputeThread makes one cross-section of
 * touching circles. That section is copied to evenly spaced points along the guide, turned 45
 * degrees further at each copy, and set into the guide's perpendicular frame there. The start
 * points of the copies are interpolated into a second rail, and a two-rail sweep of the first copy
 * along guide and rail gives the twisted surface, capped when the guide is open. The static
 * ComputeRope takes the curve directly, while Brep() looks the curve up by id in the active
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvroTra.Properties;
using Rhino;
using Rhino.Geometry;

namespace EvroTra.Geometry
{
    public class Rope
    {
        private readonly Guid _curveId;
        private readonly int _threads;
        private readonly int _turns;
        private readonly double _threadDiameter;
        public Rope(Guid curveID, int threads, double threadDiameter, int turns)
        {
            _curveId = curveID;
            _threads = threads;
            _threadDiameter = threadDiameter;
            _turns = turns;
            Cap = false;
        }

        private Brep _brep;
        /// <summary>
        /// Counts both end sections of a turn. At 45 degrees per step, 8 steps make a full turn, so
        /// neighbouring turns share one section.
        /// </summary>
        private const int _segmentsPerTurn = 9;

        public bool Cap { get; set; }

        public static Brep ComputeRope(Curve curve, int threads, double diameter, int turns, bool cap)
        {
            if (curve == null)
                return null;


            var alpha = RhinoMath.ToRadians(45);

            // Turns share their end sections, so this equals 8 per turn plus one. For example
            // turns = 2 gives 2*9 - 1 = 17 sections and a total twist of 16 * 45 = 720 degrees.
            var maxCircles = turns * _segmentsPerTurn - (turns - 1);

            var curves = new List<Curve>();

            // Compute one complete circle
            var threadComplete = ComputeThread(diameter, threads);
            if (threadComplete == null)
                return null;

            var t = curve.DivideByCount(maxCircles - 1, true);
            var dot = new List<double>();
            if (t == null || !t.Any())
                return null;
            dot.AddRange(t);

            for (int i = 0; i < t.Length; i++)
            {
                Plane pl;
                curve.PerpendicularFrameAt(t[i], out pl);

                // The spin about the world origin comes before the plane mapping, so each section
                // turns within its own plane before it is placed on the curve.
                Transform rotation = Transform.Rotation(alpha * i, Vector3d.ZAxis, Plane.WorldXY.Origin);
                Transform beta = Transform.PlaneToPlane(Plane.WorldXY, pl);

                var crvs = new List<Curve>();
                var cir = threadComplete.DuplicateCurve();

                cir.Transform(rotation);
                cir.Transform(beta);

                crvs.Add(cir);
                curves.Add(cir);

            }

            Brep brep;
            
            // Only the first section is swept as the profile; the other sections only supply the
            // rail points.
            RevolveRope(curve, cap, curves, out brep);

            return brep;
        }

        private void ComputeRope()
        {
            // Returns before _brep is cleared, so zero turns leaves any earlier result in place.
            if (_turns == 0)
                return;

            var alpha = RhinoMath.ToRadians(45);
            var omani = _turns * _segmentsPerTurn - (_turns - 1);
            // Cleared before the later early returns, so a failed curve lookup, thread build or
            // sweep makes Brep() return null rather than an older shape.
            _brep = null;
            var curve = GetCurve();
            if (curve == null)
                return;
            var curves = new List<Curve>();

            // Compute one complete circle
            var threadComplete = ComputeThread(_threadDiameter, _threads);
            if (threadComplete == null)
                return;

            var t = curve.DivideByCount(omani - 1, true);
            var dot = new List<double>();
            if (t == null || !t.Any())
                return;
            dot.AddRange(t);

            t = dot.ToArray();
            for (int i = 0; i < t.Length; i++)
            {
                Plane pl;
                curve.PerpendicularFrameAt(t[i], out pl);

                Transform rotation = Transform.Rotation(alpha * i, Vector3d.ZAxis, Plane.WorldXY.Origin);
                Transform beta = Transform.PlaneToPlane(Plane.WorldXY, pl);

                var crvs = new List<Curve>();
                var cir = threadComplete.DuplicateCurve();

                cir.Transform(rotation);
                cir.Transform(beta);

                crvs.Add(cir);
                curves.Add(cir);

            }

            Revolve(curves);
        }

        public Brep Brep()
        {
            // Rebuilt on every call, and the curve is fetched again from the active document, so
            // edits to that curve are picked up.
            ComputeRope();
            return _brep;
        }
        private static Curve ComputeThread(double communicationDiameter, int threads)
        {
            if (threads < 1)
                return null;
            // The argument is a diameter, so d is the radius. Centring at (-d,0,0) makes every
            // circle pass through the origin; for example, threads = 3 gives three circles 120
            // degrees apart that meet there.
            double d = communicationDiameter / 2;
            double rad = RhinoMath.ToRadians(360.0 / threads);
            Circle c = new Circle(new Point3d(-d, 0, 0), d);


            var crvs = new List<Curve>();
            for (int i = 0; i < threads; i++)
            {
                // Circle is a struct, so f is a copy, and rotating it leaves c unchanged for the
                // next step.
                Circle f = c;
                f.Rotate(i * rad, Vector3d.ZAxis, Plane.WorldXY.Origin);
                var nurbscrv = f.ToNurbsCurve();
                if (nurbscrv != null)
                    crvs.Add(nurbscrv);
            }
            if (crvs.Count != threads)
                return null;

            var crv = Curve.CreateBooleanUnion(crvs);
            // The circles must merge into a single outline; any other number of result curves
            // means there is no usable section.
            if (crv.Length != 1)
                return null;

            return crv[0];
        }



        private Curve GetCurve()
        {

            // Only the active document is searched; a missing object or non-curve geometry yields
            // null.
            var sph = Rhino.RhinoDoc.ActiveDoc.Objects.Find(_curveId);
            if (sph == null)
                return null;

            // Get geometry
            var g = sph.Geometry;
            if (g != null)
            {
                if (g is Curve)
                {
                    return (g as Curve);

                }
            }

            return null;
        }

        private void Revolve(List<Curve> curves)
        {
            var crv = GetCurve();
            if (crv == null)
                return;
            SweepTwoRail poo = new SweepTwoRail();
            var S = curves.Select(a => a.PointAtStart).ToList();

            var closed = crv.IsClosed;
            // For a closed guide the first point is repeated so the interpolated rail closes, and
            // both end tangents come from the first chord so the rail meets itself smoothly.
            if (closed)
                S.Add(S[0]);
            Curve railcurve;

            if (closed)
            {
                Vector3d Tstart = new Vector3d(S[1] - S[0]);
                Tstart.Unitize();
                railcurve = Curve.CreateInterpolatedCurve(S, 3, CurveKnotStyle.Uniform, Tstart, Tstart);
            }
            else
            {
                railcurve = Curve.CreateInterpolatedCurve(S, 3, CurveKnotStyle.Uniform, crv.TangentAtStart, crv.TangentAtEnd);
            }

            poo.ClosedSweep = closed;
            var rc = poo.PerformSweep(crv, railcurve, curves[0]);
            Brep p;
            if (rc.Length == 1)
            {
                p = rc[0];
            }
            else
            {
                return;
            }
            // Only an open sweep has end holes, and these are closed as planar caps with a
            // tolerance of 0.01.
            if (Cap & !crv.IsClosed)
                _brep = p.CapPlanarHoles(0.01);
            else
                _brep = p.DuplicateBrep();

        }

        /// <summary>
        /// Runs the same rail and sweep steps as Revolve, but uses the given guide curve and cap
        /// flag. The result comes back through ropeBrep, which stays null whenever a step fails.
        /// </summary>
        private static void RevolveRope(Curve guideCurve, bool cap, List<Curve> curves, out Brep ropeBrep)
        {

            ropeBrep = null;
            if (guideCurve == null)
                return;
            SweepTwoRail poo = new SweepTwoRail();
            var S = curves.Select(a => a.PointAtStart).ToList();

            var closed = guideCurve.IsClosed;
            if (closed)
                S.Add(S[0]);
            Curve railcurve;

            if (closed)
            {
                Vector3d Tstart = new Vector3d(S[1] - S[0]);
                Tstart.Unitize();
                railcurve = Curve.CreateInterpolatedCurve(S, 3, CurveKnotStyle.Uniform, Tstart, Tstart);
            }
            else
            {
                railcurve = Curve.CreateInterpolatedCurve(S, 3, CurveKnotStyle.Uniform, guideCurve.TangentAtStart, guideCurve.TangentAtEnd);
            }

            poo.ClosedSweep = closed;
            var rc = poo.PerformSweep(guideCurve, railcurve, curves[0]);
            Brep p;
            if (rc.Length == 1)
            {
                p = rc[0];
            }
            else
            {
                return;
            }
            if (cap & !guideCurve.IsClosed)
                ropeBrep = p.CapPlanarHoles(0.01);
            else
                ropeBrep = p.DuplicateBrep();

        }
    }
}
