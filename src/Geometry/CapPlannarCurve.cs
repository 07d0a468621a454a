/*
 * Builds a solid-looking cap over a closed planar curve by lofting a stack of shrunken and raised
 * copies of the outline up to an apex above a midpoint. DynamicCapCurve checks the curve, picks
 * the midpoint, and sends segmented curves through a fillet step before choosing one of the two
 * ExtrudedCap overloads. It then returns a single brep or adds any leftover breps to the active
 * document. DynamicCapControlPoints builds a surface directly from translated control points
 * instead. All document writes and tolerances go through RhinoDoc.ActiveDoc.
 */
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Collections.Generic;

namespace EvroTra.Geometry
{
    public class CapPlannarCurve
    {
        /// <summary>
        /// Cap a planar curve to create a brep.
        /// </summary>
        public static Brep DynamicCapCurve(Curve curve, double height,out Point3d newMidpoint, Point3d midpoint = new Point3d(), double scaleFactor = 0.5)
        {
            // newMidpoint keeps Point3d.Unset unless the midpoint is computed here, so a
            // caller-supplied midpoint is not echoed back.
            newMidpoint = Point3d.Unset;
            // Open or non-planar curves give null, because the loft needs a closed outline lying
            // in one plane.
            if (!curve.IsPlanar() || !curve.IsClosed)
                return null;
            Plane plane;
            if (!curve.TryGetPlane(out plane))
                return null;
            // A default Point3d (the world origin) is treated as "not given". A real midpoint at
            // exactly 0,0,0 is therefore replaced by the bounding-box center.
            if (midpoint == new Point3d()) //midpoint has not be set. Use the bounding box center.
            {
                AreaMassProperties amp = AreaMassProperties.Compute(curve);
                midpoint = curve.GetBoundingBox(true).Center;
                newMidpoint = midpoint;
            }         
            Curve[] segments = curve.DuplicateSegments();
            List<Brep> subCaps = new List<Brep>();
            

            // The branch depends only on whether DuplicateSegments returned any segments.
            if (segments.Length > 0) //curve has segments. Fillet it.
            {
                BoundingBox bb = curve.GetBoundingBox(plane);
                // Example: a bounding box in the curve plane with a 10 unit diagonal gives a
                // fillet radius of 0.5.
                double filletRadius = bb.Diagonal.Length * 0.05; //5 percent of the diagonal of the bounding box.
                Curve fc = EvroTra.Tools.Geometry.FilletCurve(curve, filletRadius);
                Brep fb;
                // The filleted overload gets both the original and the filleted curve, so the loft
                // can end on the original outline.
                if (ExtrudedCap(curve, fc, midpoint, height, plane, out fb, scaleFactor))
                {   
                    subCaps.Add(fb);
                }
            }
            else  //Cap it.
            {
                Brep c;
                if (ExtrudedCap(curve, midpoint, height, plane, out c, scaleFactor))
                {
                    subCaps.Add(c);
                }
            }
            //Join
            if(subCaps.Count>1)
            {
                // Joining and union both use the document absolute tolerance. A null result
                // empties the list, which leads to the null return below.
                Brep[] joined = Brep.JoinBreps(subCaps, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                subCaps = (joined == null) ? new List<Brep>() : new List<Brep>(joined);
            }
            //Boolean UNION
            if (subCaps.Count > 1)
            {
                Brep[] union = Brep.CreateBooleanUnion(subCaps, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                subCaps = (union == null) ? new List<Brep>() : new List<Brep>(union);
            }
            // Only one resulting brep is returned. With zero or several, the several are added to
            // the document and the method returns null.
            if (subCaps.Count == 1)      
                return subCaps[0];

            foreach (Brep b in subCaps)
            {
                Guid id = Rhino.RhinoDoc.ActiveDoc.Objects.AddBrep(b);
            }
            return null;
        }

        /// <summary>
        /// Creates an extruded cap that scales to the midpoint.
        /// </summary>
        private static bool ExtrudedCap(Curve outCurve, Point3d midpoint, double height, Plane plane, out Brep cap, double scaleFactor = 0.5)
        {
            cap = null;
            // Moving the plane origin to the midpoint makes both scale transforms shrink toward
            // the midpoint rather than toward the curve's own plane origin.
            plane.Origin = midpoint;
            Vector3d normal = plane.Normal;
            bool uni = normal.Unitize();
            // The normal is made unit length first, so the apex and the raised curves sit exactly
            // height units above the plane.
            normal *= height;
            Transform tlate = Transform.Translation(normal);
            // The translated midpoint becomes the loft start point, forming the tip of the cap.
            midpoint.Transform(tlate);
            //Make the inner curve.
            NurbsCurvePointList points = outCurve.ToNurbsCurve().Points;

            // The Z factor of 1 leaves the offset along the normal untouched, so scaling after
            // translation keeps the raised height. With scaleFactor 0.5, curve2 is half size and
            // curve1 is a quarter size.
            Transform tScale = Transform.Scale(plane, scaleFactor, scaleFactor, 1.0);
            Transform tdScale = Transform.Scale(plane, scaleFactor / 2.0, scaleFactor / 2.0, 1.0);
            
            Curve curve1, curve2, curve3, curve4;

            //Copy the points.
            if (outCurve.Degree != 2)
            {
                Point3dList cpPoints = new Point3dList();
                Polyline cpooli = points.ControlPolygon();
                // For degrees other than 2, the loft curves are rebuilt from the control polygon
                // vertices rather than copied, so they follow the control points and not the exact
                // original shape.
                for (int i = 0; i < cpooli.Count; i++)
                {
                    cpPoints.Add(cpooli[i]);
                }
                //Transform
                Point3dList tlp = new Point3dList(cpPoints);
                tlp.Transform(tlate);
                Point3dList dtlp = new Point3dList(tlp);
                dtlp.Transform(tdScale);
                Point3dList stlp = new Point3dList(tlp);
                stlp.Transform(tScale);
                //Make the curves
                curve1 = Curve.CreateControlPointCurve(dtlp); //scaled by half the main factor 
                // Each list is transformed from the translated copy, so every raised curve shares
                // the same height and differs only in scale.
                curve2 = Curve.CreateControlPointCurve(stlp); //scaled by main factor
                curve3 = Curve.CreateControlPointCurve(tlp); // transformed only. 
                curve4 = Curve.CreateControlPointCurve(cpPoints); // The original curve
            }
            else
            {
                // Degree-2 curves are copied whole. Because the scale does not change the normal
                // component, scaling before or after translation gives the same result.
                curve1 = outCurve.DuplicateCurve();
                curve1.Transform(tdScale);
                curve1.Transform(tlate);

                curve2 = outCurve.DuplicateCurve();
                curve2.Transform(tScale);
                curve2.Transform(tlate);

                curve3 = outCurve.DuplicateCurve();
                curve3.Transform(tlate);
                //Original curve4
                curve4 = outCurve.DuplicateCurve();
            }

            // Loft order runs from the apex at midpoint through the quarter-size, half-size and
            // full-size raised curves, then down to the base outline. A tight loft keeps the
            // surface close to these sections.
            Brep[] breps = Brep.CreateFromLoft(new Curve[] { curve1, curve2, curve3, curve4 }, midpoint, Point3d.Unset, LoftType.Tight, false);
            if (breps != null)
                cap = breps[0];

            if (cap == null)
                return false;

            // Success requires exactly one loft brep. Several pieces count as failure, and cap
            // still holds the first piece.
            if (breps.Length > 1) //the loft gave more than one brep.
            {
                breps = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates an extruded cap from the filleted curve that scales to the midpoint.
        /// </summary>
        private static bool ExtrudedCap(Curve outCurve, Curve filletCurve, Point3d midpoint, double height, Plane plane, out Brep cap, double scaleFactor = 0.5)
        {
            cap = null;
            // The shared setup matches the other overload: origin at the midpoint, a translation
            // of height along the unit normal, and in-plane scales of scaleFactor and half of it.
            plane.Origin = midpoint;
            Vector3d normal = plane.Normal;
            normal.Unitize();
            normal *= height;
            Transform tlate = Transform.Translation(normal);
            NurbsCurve rebuilt = filletCurve.Rebuild(60, 3, true);
            midpoint.Transform(tlate);
            //Make the inner curve.
            NurbsCurvePointList points = filletCurve.ToNurbsCurve().Points;

            Transform tScale = Transform.Scale(plane, scaleFactor, scaleFactor, 1.0);
            Transform tdScale = Transform.Scale(plane, scaleFactor / 2.0, scaleFactor / 2.0, 1.0);

            Curve curve1, curve2, curve3, curve4;

            //Copy the points.
            if (outCurve.Degree != 2)
            {
                Point3dList cpPoints = new Point3dList();
                Polyline cpooli = points.ControlPolygon();
                for (int i = 0; i < cpooli.Count; i++)
                {
                    cpPoints.Add(cpooli[i]);
                }
                //Transform
                Point3dList tlp = new Point3dList(cpPoints);
                tlp.Transform(tlate);
                Point3dList dtlp = new Point3dList(tlp);
                dtlp.Transform(tdScale);
                Point3dList stlp = new Point3dList(tlp);
                stlp.Transform(tScale);
                //Make the curves
                curve1 = Curve.CreateControlPointCurve(dtlp); //scaled by half the main factor 
                curve2 = Curve.CreateControlPointCurve(stlp); //scaled by main factor
                curve3 = Curve.CreateControlPointCurve(tlp); // transformed only. 
                // In this branch the base section is the filleted curve, not the original outline.
                curve4 = Curve.CreateControlPointCurve(cpPoints); // The filleted curve
            }
            else
            {
                curve1 = filletCurve.DuplicateCurve();
                curve1.Transform(tdScale);
                curve1.Transform(tlate);

                curve2 = filletCurve.DuplicateCurve();
                curve2.Transform(tScale);
                curve2.Transform(tlate);

                curve3 = filletCurve.DuplicateCurve();
                curve3.Transform(tlate);
                //Original curve4
                curve4 = outCurve.DuplicateCurve();

                //Align the seams and orientations with the original curve.
                Point3d seam = curve4.PointAtLength(curve4.Domain.Min);
                // The base curve's seam is reset at its domain start, and its orientation becomes
                // the reference for the other sections.
                curve4.ChangeClosedCurveSeam(curve4.Domain.Min);
                CurveOrientation orientation = curve4.ClosedCurveOrientation(plane);
                double t;

                // Each raised section is reversed if it runs the other way relative to the plane,
                // then its seam is moved to the point nearest the base seam. Lofting sections with
                // mismatched direction or seams twists the surface.
                if (curve1.ClosedCurveOrientation(plane) != orientation)
                {
                    curve1.Reverse();
                }
                curve1.ClosestPoint(seam, out t);
                curve1.ChangeClosedCurveSeam(t);

                if (curve2.ClosedCurveOrientation(plane) != orientation)
                {
                    curve2.Reverse();
                }
                curve2.ClosestPoint(seam, out t);
                curve2.ChangeClosedCurveSeam(t);

                if (curve3.ClosedCurveOrientation(plane) != orientation)
                {
                    curve3.Reverse();
                }
                curve3.ClosestPoint(seam, out t);
                curve3.ChangeClosedCurveSeam(t);
            }

            // A loose loft is used here, so the surface is not forced to pass through every
            // section curve.
            Brep[] breps = Brep.CreateFromLoft(new Curve[] { curve1, curve2, curve3, curve4 }, midpoint, Point3d.Unset, LoftType.Loose, false);
            if (breps != null)
                cap = breps[0];

            if (cap == null)
                return false;

            if (breps.Length > 1) //the loft gave more than one brep.
            {
                breps = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// This is a highly experimental verison that uses the control points.  Its success is dependant on the 
        /// 0 homotopy of the curve.
        /// </summary>
        public static Brep DynamicCapControlPoints(Curve curve, double height)
        {
            NurbsCurve crv = curve.ToNurbsCurve();
            // The grid has four rows of the curve's control points: the base row, then three
            // raised copies.
            int numberOfPoints = crv.Points.Count * 4;
            Point3d[] controlPoints = new Point3d[numberOfPoints]; // contains teh points for the lofted curve
            int point = 0;
            Plane plane = Plane.Unset;
            // A non-planar curve throws an ArgumentException instead of returning null as
            // DynamicCapCurve does.
            if(!crv.TryGetPlane(out plane))
            {
                throw new ArgumentException(Resources.StringResources.TestGeometry_NonPlanar);
            }
                for (int i = 0; i < 4; i++)
                {
                    // Row i is offset by height/3 times i. For example, height 9 gives offsets of
                    // 0, 3, 6 and 9.
                    Transform tDir = Transform.Translation(plane.Normal * (height / 3.0) * i);
                    for (int j = 0; j < crv.Points.Count; j++)
                    {
                        if (i == 0)
                        {
                            // Points are stored row by row, so index point equals i times the
                            // control point count plus j.
                            controlPoints[point] = crv.Points[j].Location;
                        }
                        else
                        {
                            Point3d pt = new Point3d(crv.Points[j].Location);
                            pt.Transform(tDir);
                            controlPoints[point] = pt;
                        }
                        point++;
                    }
                }

                // The surface passes through a 4 by count point grid, with degree 2 across the
                // rows and degree 3 along the curve, closed in neither direction.
                NurbsSurface ns = NurbsSurface.CreateThroughPoints(controlPoints, 4, crv.Points.Count, 2, 3,
                false,
                false);
                if (ns == null)
                    return null;
                RhinoDoc.ActiveDoc.Objects.AddLine(new Line(Point3d.Origin, plane.Normal * 2.0));
                Rhino.DocObjects.ObjectAttributes attr = new Rhino.DocObjects.ObjectAttributes();
                attr.ColorSource = Rhino.DocObjects.ObjectColorSource.ColorFromObject;
                attr.ObjectColor = System.Drawing.Color.Red;
                // This first surface is only added to the document in red. The returned surface is
                // built separately below.
                RhinoDoc.ActiveDoc.Objects.Add(ns, attr);

            

                NurbsSurface ns2 = NurbsSurface.CreateThroughPoints(controlPoints, 4, crv.Points.Count, 2, 3,
                     false,
                     false);
                if (ns2 == null)
                    return null;
                // Each control point keeps its location and takes the weight of the matching curve
                // control point in column j, so all four rows share the curve's weights.
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < crv.Points.Count; j++)
                    {
                        ControlPoint controlPoint = ns2.Points.GetControlPoint(i, j);
                        Point3d p = new Point3d(controlPoint.Location);
                        ControlPoint cp = new ControlPoint(new Point4d(p.X, p.Y, p.Z, crv.Points[j].Weight));
                        bool success = ns2.Points.SetControlPoint(i, j, cp);
                    }
                }
                // The weighted surface is added to the document and then also returned as a brep.
                RhinoDoc.ActiveDoc.Objects.Add(ns2);

                Brep b = ns2.ToBrep();
     
                return b;       
        }
    }
}
