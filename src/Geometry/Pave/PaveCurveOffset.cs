/*
 * Builds an offset curve that follows a mesh beside a NURBS curve. The curve is cut by planes
 * perpendicular to it, and each plane is intersected with the mesh. On the section nearest the
 * curve, a point is taken at a fixed distance along it. The points are joined into a closed
 * polyline. If that polyline crosses itself, it is split and rebuilt from whichever alternate set
 * of pieces crosses itself less.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace EvroTra.Geometry.Pave
{
    internal class PaveCurveOffset
    {
        /// <summary>
        /// Deals the pieces alternately into two polylines: pieces 0, 2, 4 go to one and 1, 3, 5 to
        /// the other. It merges near-collinear segments at 0.1 and returns the one with fewer
        /// self-intersections. With pieces A, B, C the candidates are A+C and B, and on a tie the
        /// odd-indexed candidate wins.
        /// </summary>
        private static PolylineCurve SelectLeastSelfIntersecting(Polyline[] polylines)
        {
            Polyline currentPoints = new Polyline();
            Polyline opPoints = new Polyline();
            for (int i = 0; i < polylines.Length; i++)
            {
                if (i % 2 == 0)
                {
                    currentPoints.AddRange(polylines[i]);
                }
                else
                {
                    opPoints.AddRange(polylines[i]);
                }
            }

            int delRemove1 = currentPoints.ReduceSegments(0.1);
            int delRemove2 = opPoints.ReduceSegments(0.1);
            var crv1 = new PolylineCurve(currentPoints);
            var crv2 = new PolylineCurve(opPoints);

            CurveIntersections crv1SelfIntersection = Intersection.CurveSelf(crv1, 0.01);
            CurveIntersections crv2SelfIntersection = Intersection.CurveSelf(crv2, 0.01);

            if (crv1SelfIntersection.Count >= crv2SelfIntersection.Count)
            {
                return crv2;
            }

            return crv1;
        }

        /// <summary>
        /// Returns the polyline with an endpoint nearest the plane origin, reversed in place so
        /// that it starts at that nearer end. Returns null for a null or empty array.
        /// </summary>
        private static Polyline FindClosestPolyline(Polyline[] polylines,
            Plane plane)
        {
            if (polylines == null)
            {
                return null;
            }

            if (!polylines.Any())
            {
                return null;
            }

            if (polylines.Count() == 1)
            {
                var uniquePolyline = polylines[0];
                double startDist = uniquePolyline[0].DistanceTo(plane.Origin);
                double endDist = uniquePolyline[uniquePolyline.Count - 1].DistanceTo(plane.Origin);

                if (endDist < startDist)
                {
                    uniquePolyline.Reverse();
                }

                return uniquePolyline;
            }
            
            if(polylines.Count() > 1)
            {
                Polyline minPolyline = null;
                double minDistance = double.MaxValue;
                foreach (Polyline p in polylines)
                {
                    double startDist = p[0].DistanceTo(plane.Origin);
                    double endDist = p[p.Count - 1].DistanceTo(plane.Origin);

                    // Only the nearer endpoint counts: a polyline wins when either end beats
                    // minDistance, and minDistance then takes the smaller of its two distances.
                    if (startDist < minDistance || endDist < minDistance)
                    {
                        minDistance = (startDist < endDist) ? startDist : endDist;
                        minPolyline = p;
                    }
                }

                if (minPolyline == null)
                {
                    return null;
                }

                {
                    double endDist = minPolyline[minPolyline.Count - 1].DistanceTo(plane.Origin);
                    double startDist = minPolyline[0].DistanceTo(plane.Origin);

                    // Starting at the end near the curve makes the caller's length measurement run
                    // outward from the curve.
                    if (endDist < startDist)
                    {
                        minPolyline.Reverse();
                    }
                }

                return minPolyline;
            }

            return null;
        }
        
        /// <summary>
        /// Returns null when no section yields a point; otherwise returns a closed polyline whose
        /// first point is repeated at its end.
        /// </summary>
        public static PolylineCurve OffsetCurveOnMesh(NurbsCurve curve,
            double diameter, double offset, Mesh mesh)
        {
            // This is the arc length walked along each section from its start, 0.01 beyond
            // diameter plus offset.
            double offsetLength = diameter + offset + 0.01;
            // The division count is length / diameter * 2, truncated, so a curve of length 100
            // with diameter 5 gives 40. Each frame's normal follows the curve tangent.
            var curvePlanes = new List<Plane>(curve.GetPerpendicularFrames(curve.DivideByCount(
                    (int) (curve.GetLength()/diameter*2), true)));
            var intersections = new List<Point3d>();

			// For closed curves, each normal is averaged with its two neighbours, wrapping from
			// the last frame to the first, which smooths the turn between sections.
			if(curve.IsClosed)
            {
                var tmpPlaneList = new List<Plane>();
                for (int i = 0; i < curvePlanes.Count; i++)
                {
                    int prev = (i == 0) ? curvePlanes.Count - 1 : i - 1;
                    int next = (i == curvePlanes.Count - 1) ? 0 : i + 1;
                    Vector3d vec = (curvePlanes[prev].Normal + curvePlanes[i].Normal + curvePlanes[next].Normal)/3;

                    var currentPlane = new Plane(curvePlanes[i].Origin, vec);
                    tmpPlaneList.Add(currentPlane);
                }

                curvePlanes = tmpPlaneList;
            }

            foreach (Plane newPlane in curvePlanes)
            {
                Polyline[] allPoly = Intersection.MeshPlane(mesh, newPlane);

                var thisOne = FindClosestPolyline(allPoly, newPlane);

                if (thisOne != null)
                {
                    // A section needs at least two points to become a curve that can be measured
                    // along.
                    if (thisOne.Count >= 2)
                    {
                        var ptOnPlane = thisOne.ToNurbsCurve().PointAtLength(offsetLength);
                        intersections.Add(ptOnPlane);
                    }
                }
            }

            if (intersections.Count == 0)
            {
                return null;
            }

            intersections.Add(intersections[0]);
            var outputCrv = new PolylineCurve(intersections);
            PolylineCurve resultCrv;

            {
                CurveIntersections ci = Intersection.CurveSelf(outputCrv, 0.01);
                // The loop is cut at both parameters of every self-intersection. Only pieces that
                // are polylines are kept for SelectLeastSelfIntersecting.
                if (ci.Count > 0)
                {
                    var parameters = new List<double>();
                    foreach (IntersectionEvent ce in ci)
                    {
                        parameters.Add(ce.ParameterA);
                        parameters.Add(ce.ParameterB);
                    }

                    var splittedCrvs = outputCrv.Split(parameters);
                    var allPolylines = new List<Polyline>();
                    foreach (var c in splittedCrvs)
                    {
                        if (c.IsPolyline())
                        {
                            var p = new Polyline();
                            if (c.TryGetPolyline(out p))
                            {
                                allPolylines.Add(p);
                            }
                        }
                    }

                    outputCrv = SelectLeastSelfIntersecting(allPolylines.ToArray());
                }

                resultCrv = outputCrv;
            }
            
            return resultCrv;
        }
    }
}
