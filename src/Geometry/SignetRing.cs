/*
 * Builds a parametric signet ring as a Rhino solid from a top outline, a side profile and a set of
 * thickness values, and draws it through a display conduit. Compute first shapes the top outline
 * and lifts it above the finger hole. It then builds the front arc and the two side profiles as
 * section curves, lofts them into a network surface, caps it, and cuts the finger hole with a
 * boolean difference. The curve fields keep these intermediate sections so CalculateBoundingBox
 * and DrawDebug can show them, so Compute must run before either has geometry to work with.
 * SignetRingParameters holds the inputs and copies or stores them through binary serialization.
 */
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Holds the section curves and the resulting solid; every field is rebuilt by Compute from the
    /// current Parameters.
    /// </summary>
    public class SignetRing
    {

        /// <summary>
        /// Finger-hole circle of radius RingSizeDiameter / 2 in the world ZX plane, so its axis
        /// runs along world Y.
        /// </summary>
        public Curve CurveRingSize;
        /// <summary>
        /// Top outline after it is centered, scaled and raised; it is the first curve of the
        /// surface network.
        /// </summary>
        public Curve CurveTop;
        private Curve CurveFrontLeft;
        private Curve CurveFrontLeftOff;
        private Curve CurveFrontRight;
        private Curve CurveFrontRightOff;
        private Curve CurveBack;

        /// <summary>
        /// Reference points collected during Compute: the top outline's crossings of y = 0 and the
        /// three arc points.
        /// </summary>
        private List<Point3d> ApexTopTemp;
        /// <summary>
        /// Top outline crossings of the x = 0 plane, refilled once for each side profile.
        /// </summary>
        private List<Point3d> ApexSideTemp;


        /// <summary>
        /// Last successfully built solid; Compute puts the previous value back when an exception
        /// occurs.
        /// </summary>
        private Brep _Brep;
        public SignetRingParameters Parameters;
        public SignetRing()
        {
        }

        public Brep Brep
        {
            get
            {
                return _Brep;
            }
        }

        /// <summary>
        /// Widens the conduit bounds to include the solid and the section curves so they are not
        /// clipped; the solid and ring circle use accurate boxes, the others fast ones.
        /// </summary>
        public void CalculateBoundingBox(CalculateBoundingBoxEventArgs e)
        {
            if (_Brep != null)
                e.IncludeBoundingBox(_Brep.GetBoundingBox(true));

            if (CurveRingSize != null)
                e.IncludeBoundingBox(CurveRingSize.GetBoundingBox(true));

            if (CurveTop != null)
                e.IncludeBoundingBox(CurveTop.GetBoundingBox(false));

            if (CurveFrontLeft != null)
                e.IncludeBoundingBox(CurveFrontLeft.GetBoundingBox(false));

            if (CurveFrontLeftOff != null)
                e.IncludeBoundingBox(CurveFrontLeftOff.GetBoundingBox(false));

            if (CurveFrontRight != null)
                e.IncludeBoundingBox(CurveFrontRight.GetBoundingBox(false));

            if (CurveFrontRightOff != null)
                e.IncludeBoundingBox(CurveFrontRightOff.GetBoundingBox(false));

        }

        /// <summary>
        /// Chooses the draw style by the viewport display mode's English name: wires only in
        /// Wireframe, shading only in Shaded, and both in every other mode, then overlays the
        /// section curves.
        /// </summary>
        public void ConduitDraw(DrawEventArgs e, DisplayMaterial mat)
        {
            if (_Brep != null)
            {
                switch (e.Viewport.DisplayMode.EnglishName)
                {
                    case "Wireframe":
                        e.Display.DrawBrepWires(_Brep, e.RhinoDoc.Layers.CurrentLayer.Color);
                        break;

                    case "Shaded":
                        e.Display.DrawBrepShaded(_Brep, mat);
                        break;

                    default:
                        e.Display.DrawBrepWires(_Brep, e.RhinoDoc.Layers.CurrentLayer.Color);
                        e.Display.DrawBrepShaded(_Brep, mat);
                        break;
                }
            }

            //DrawDebug
            DrawDebug(e);
        }

        /// <summary>
        /// Draws the section curves with a width of 2: the back curve in brown, the ring size in
        /// blue violet and the others in black.
        /// </summary>
        private void DrawDebug(DrawEventArgs e)
        {
            if (CurveTop != null)
                e.Display.DrawCurve(this.CurveTop, System.Drawing.Color.Black, 2);

            if (CurveBack != null)
                e.Display.DrawCurve(this.CurveBack, System.Drawing.Color.Brown, 2);

            if (CurveRingSize != null)
                e.Display.DrawCurve(this.CurveRingSize, System.Drawing.Color.BlueViolet, 2);

            if (CurveFrontRight != null)
                e.Display.DrawCurve(this.CurveFrontRight, System.Drawing.Color.Black, 2);

            if (CurveFrontRightOff != null)
                e.Display.DrawCurve(this.CurveFrontRightOff, System.Drawing.Color.Black, 2);

            if (CurveFrontLeft != null)
                e.Display.DrawCurve(this.CurveFrontLeft, System.Drawing.Color.Black, 2);

            if (CurveFrontLeftOff != null)
                e.Display.DrawCurve(this.CurveFrontLeftOff, System.Drawing.Color.Black, 2);
        }


        /// <summary>
        /// Returns false when the top shape, a positive top size or the side shape is missing, or
        /// when any step throws; otherwise it returns true, even if the join or the boolean step
        /// left the solid uncut.
        /// </summary>
        public bool Compute()
        {

            // Holds the previous solid so the catch can put it back; the curve fields are not
            // restored and keep whatever the failed run assigned.
            Brep recCopy = _Brep;

            try
            {

                // Set before validation, so the ring circle updates even when Compute returns
                // false.
                CurveRingSize = new Circle(Plane.WorldZX, Parameters.RingSizeDiameter / 2).ToNurbsCurve();
                if (Parameters.TopShape == null) return false;
                if (Parameters.TopHeight <= 0) return false;
                if (Parameters.TopWidth <= 0) return false;

                //TopSurface
                Curve c0 = Parameters.TopShape.DuplicateCurve();

                // Moves the copy so the original outline's bounding box center sits at the origin,
                // making the later scale about the center keep it centered.
                BoundingBox c0BBox = Parameters.TopShape.GetBoundingBox(true);
                Vector3d c0MoveVec = new Vector3d(c0BBox.Center);
                c0MoveVec.Reverse();
                bool moveRes = c0.Translate(c0MoveVec);


                BoundingBox bbox = c0.GetBoundingBox(true);

                // Extent along X; the extent along Y follows on the next line. Both use the box
                // corner that also takes the full Z span.
                double w = bbox.Min.DistanceTo(new Point3d(bbox.Max.X, bbox.Min.Y, bbox.Max.Z));
                double h = bbox.Min.DistanceTo(new Point3d(bbox.Min.X, bbox.Max.Y, bbox.Max.Z));

                // Scales X to TopHeight and Y to TopWidth; an outline 10 by 5 with TopHeight 20
                // and TopWidth 15 gives factors 2 and 3.
                double scaleX = Parameters.TopHeight / w;
                double scaleY = Parameters.TopWidth / h;

                Transform xform = Transform.Scale(new Plane(bbox.Center, Vector3d.ZAxis), scaleX, scaleY, 1);


                bool res = c0.Transform(xform);
                // Raises the outline to z = RingSizeDiameter / 2 + FrontTopThick; for a diameter
                // of 18 and a thickness of 2 that is z = 11.
                bool res2 = c0.Transform(Transform.Translation(Vector3d.ZAxis * (Parameters.RingSizeDiameter / 2 + Parameters.FrontTopThick)));


                //Curvette
                CurveTop = c0.DuplicateCurve();
                ApexTopTemp = new List<Point3d>();
                // Needs at least two crossings of the plane y = 0, one toward the front of the
                // ring and one toward the back, where the front arc will meet the top.
                CurveIntersections intr = Intersection.CurvePlane(CurveTop, Plane.WorldZX, .001);
                ApexTopTemp.Add(intr[0].PointA);
                ApexTopTemp.Add(intr[1].PointA);

                Point3d ppZX1 = new Point3d(intr[0].PointA);
                Point3d ppZX2 = new Point3d(intr[1].PointA);

                //FrontLeft
                Point3d ptFrontLeftMidPoint = new Point3d(Parameters.RingSizeDiameter / 2, 0, 0);
                ptFrontLeftMidPoint.Transform(Transform.Translation(Vector3d.XAxis * Parameters.FrontMidThick));
                Point3d ptFrontLeftBottomPoint = new Point3d(-Parameters.RingSizeDiameter / 2, 0, 0);
                ptFrontLeftBottomPoint.Transform(Transform.Translation(-Vector3d.XAxis * Parameters.FrontMidThick));
                Point3d ptFrontLeftTopPoint = new Point3d(0, 0, -(Parameters.RingSizeDiameter / 2));
                ptFrontLeftTopPoint.Transform(Transform.Translation(-Vector3d.ZAxis * Parameters.FrontBottomThick));


                // Arc built from a start, an interior point and an end, so it runs from +X through
                // the lowest point to -X.
                ArcCurve ac = new ArcCurve(new Arc(ptFrontLeftMidPoint, ptFrontLeftTopPoint, ptFrontLeftBottomPoint));
                Curve curveFront = ac.DuplicateCurve();
                ApexTopTemp.Add(ptFrontLeftMidPoint);
                ApexTopTemp.Add(ptFrontLeftBottomPoint);
                ApexTopTemp.Add(ptFrontLeftTopPoint);


                // Vertical 5-unit guides rising from the two top crossings; only their start
                // points and directions matter to the blends.
                LineCurve lc1 = new LineCurve(new Line(ppZX1, Vector3d.ZAxis, 5));
                LineCurve lc2 = new LineCurve(new Line(ppZX2, Vector3d.ZAxis, 5));
                //Align
                double d1 = curveFront.PointAtStart.DistanceTo(lc1.PointAtStart);
                double d2 = curveFront.PointAtEnd.DistanceTo(lc1.PointAtStart);
                if (d2 < d1)
                {
                    LineCurve lTemp = new LineCurve(lc1.PointAtStart, lc1.PointAtEnd);
                    lc1 = new LineCurve(lc2.PointAtStart, lc2.PointAtEnd);
                    lc2 = lTemp;
                }

                // Blends keep tangency with the arc and only touch the guide start, closing the
                // gap from each arc end up to the top outline.
                Curve c1 = Curve.CreateBlendCurve(curveFront, curveFront.Domain.T0, true, BlendContinuity.Tangency, lc1, lc1.Domain.T0, false, BlendContinuity.Position);
                Curve c2 = Curve.CreateBlendCurve(curveFront, curveFront.Domain.T1, false, BlendContinuity.Tangency, lc2, lc1.Domain.T0, false, BlendContinuity.Position);

                List<Curve> crvs1 = new List<Curve>();
                crvs1.Add(curveFront);
                crvs1.Add(c1);
                crvs1.Add(c2);
                Curve[] jcrvs1 = Curve.JoinCurves(crvs1);
                // When the three pieces do not join into one curve, both front fields keep their
                // previous values.
                if (jcrvs1.Length == 1)
                {
                    Curve curveFrontJoined = jcrvs1[0].DuplicateCurve();
                    double curveParam;
                    // Splits the joined front curve at its lowest point into the left half and its
                    // opposite half.
                    curveFrontJoined.ClosestPoint(ptFrontLeftTopPoint, out curveParam);
                    Curve[] curvet = curveFrontJoined.Split(curveParam);
                    this.CurveFrontLeft = curvet[0];
                    this.CurveFrontLeftOff = curvet[1];
                }

                ptFrontLeftTopPoint.Transform(Transform.Translation(0, -Parameters.SideBottomThick / 2, 0));
                ApexSideTemp = new List<Point3d>();
                CurveIntersections intrSide = Intersection.CurvePlane(CurveTop, Plane.WorldYZ, .001);
                ApexSideTemp.Add(intrSide[0].PointA);
                ApexSideTemp.Add(intrSide[1].PointA);

                if (this.Parameters.SideShape == null) return false;

                // Scales the side shape along its chord so the chord matches the distance from the
                // top's side point to the shifted bottom; a chord of 10 and a distance of 14 give
                // a factor of 1.4.
                this.CurveFrontRight = Parameters.SideShape.DuplicateCurve();
                double cc = this.CurveFrontRight.PointAtStart.DistanceTo(this.CurveFrontRight.PointAtEnd);
                double cc2 = intrSide[0].PointA.DistanceTo(ptFrontLeftTopPoint);
                double cf = cc2 / cc;
                Transform xformSide = Transform.Scale(new Plane(this.CurveFrontRight.PointAtStart, new Vector3d(this.CurveFrontRight.PointAtEnd - this.CurveFrontRight.PointAtStart)), 1, 1, cf);
                bool resSide = this.CurveFrontRight.Transform(xformSide);

                // Source frame: origin at the curve start, X toward the curve end, and the Y hint
                // one unit along world X.
                Point3d endFR = CurveFrontRight.PointAtStart;
                Point3d startFR = CurveFrontRight.PointAtEnd;

                Point3d midFR = CurveFrontRight.PointAtStart;
                midFR.Transform(Transform.Translation(1, 0, 0));

                Point3d ptSide = intrSide[0].PointA;

                // Forces this profile onto the negative Y side of the ring by mirroring across y =
                // 0.
                if (ptSide.Y > 0)
                    ptSide.Transform(Transform.Mirror(Plane.WorldZX));

                // Target frame: origin at the top side point, X toward the bottom point and the Y
                // hint along +Y, so the profile runs from the top down to the bottom.
                Point3d controlStart = ptSide;
                Point3d controlEnd = ptFrontLeftTopPoint;

                Point3d solvePointEnd = ptSide;
                solvePointEnd.Transform(Transform.Translation(0, 1, 0));

                Transform xformSolvePlane;
                bool xformPlane = GetPlaneToPlaneTransform(endFR, startFR, midFR, controlStart, controlEnd, solvePointEnd, out xformSolvePlane);

                this.CurveFrontRight.Transform(xformSolvePlane);

                ptFrontLeftTopPoint.Transform(Transform.Translation(0, Parameters.SideBottomThick / 2, 0));

                // Division parameters start at the curve start; trimming to the first two keeps
                // the first length minus SideBottomThick, for example 16 of a 20-unit curve when
                // the thickness is 4.
                double[] solve = this.CurveFrontRight.DivideByLength(this.CurveFrontRight.GetLength() - Parameters.SideBottomThick, true);
                this.CurveFrontRight = this.CurveFrontRight.Trim(solve[0], solve[1]);

                // Short segment from the bottom center along +Y by half the bottom thickness; the
                // blend closes the gap left by the trim onto it.
                LineCurve l2 = new LineCurve(new Line(ptFrontLeftTopPoint, Vector3d.YAxis * (Parameters.SideBottomThick / 2)));
                Curve cSideTemp = Curve.CreateBlendCurve(this.CurveFrontRight, this.CurveFrontRight.Domain.Max, false, BlendContinuity.Tangency, l2, l2.Domain.Min, true, BlendContinuity.Tangency);
                List<Curve> crvs2 = new List<Curve>();
                crvs2.Add(this.CurveFrontRight);
                crvs2.Add(cSideTemp);
                Curve[] jcrvTest = Curve.JoinCurves(crvs2);
                this.CurveFrontRight = jcrvTest[0];

                ptFrontLeftTopPoint.Transform(Transform.Translation(0, Parameters.SideBottomThick / 2, 0));
                ApexSideTemp = new List<Point3d>();
                CurveIntersections intrSideLeft = Intersection.CurvePlane(CurveTop, Plane.WorldYZ, .001);
                ApexSideTemp.Add(intrSideLeft[0].PointA);
                ApexSideTemp.Add(intrSideLeft[1].PointA);

                if (this.Parameters.SideShape == null) return false;

                this.CurveFrontRightOff = Parameters.SideShape.DuplicateCurve();
                double ccL = this.CurveFrontRightOff.PointAtStart.DistanceTo(this.CurveFrontRightOff.PointAtEnd);
                // Uses the second crossing with x = 0, while the first profile used the first.
                double ccL2 = intrSideLeft[1].PointA.DistanceTo(ptFrontLeftTopPoint);
                Transform xformSideLeft = Transform.Scale(new Plane(this.CurveFrontRightOff.PointAtStart, new Vector3d(this.CurveFrontRightOff.PointAtEnd - this.CurveFrontRightOff.PointAtStart)), 1, 1, ccL2 / ccL);
                this.CurveFrontRightOff.Transform(xformSideLeft);


                Point3d endFRL = CurveFrontRightOff.PointAtStart;
                Point3d startFRL = CurveFrontRightOff.PointAtEnd;

                Point3d midFRL = CurveFrontRightOff.PointAtStart;
                midFRL.Transform(Transform.Translation(1, 0, 0));

                Point3d ptSideLeft = intrSideLeft[1].PointA;

                // Forces this profile onto the positive Y side.
                if (ptSideLeft.Y < 0)
                    ptSideLeft.Transform(Transform.Mirror(Plane.WorldZX));

                Point3d controlStartL = ptSideLeft;
                Point3d controlEndL = ptFrontLeftTopPoint;
                Point3d solvePointEndL = ptSideLeft;
                solvePointEndL.Transform(Transform.Translation(0, -1, 0));


                Transform xformSolvePlaneL;
                bool xformPlaneL = GetPlaneToPlaneTransform(endFRL, startFRL, midFRL, controlStartL, controlEndL, solvePointEndL, out xformSolvePlaneL);
                bool resSideL = this.CurveFrontRightOff.Transform(xformSolvePlaneL);

                ptFrontLeftTopPoint.Transform(Transform.Translation(0, -Parameters.SideBottomThick / 2, 0));

                double[] solveL = this.CurveFrontRightOff.DivideByLength(this.CurveFrontRightOff.GetLength() - Parameters.SideBottomThick, true);
                this.CurveFrontRightOff = this.CurveFrontRightOff.Trim(solveL[0], solveL[1]);

                LineCurve leftL2 = new LineCurve(new Line(ptFrontLeftTopPoint, Vector3d.YAxis * (-Parameters.SideBottomThick / 2)));
                Curve cSideTempL = Curve.CreateBlendCurve(this.CurveFrontRightOff, this.CurveFrontRightOff.Domain.Max, false, BlendContinuity.Tangency, l2, l2.Domain.Min, false, BlendContinuity.Tangency);
                List<Curve> crvs3 = new List<Curve>();
                crvs3.Add(this.CurveFrontRightOff);
                crvs3.Add(cSideTempL);
                Curve[] jcrvTestL = Curve.JoinCurves(crvs3);
                this.CurveFrontRightOff = jcrvTestL[0];


                // Plane at z = -D/2, the height of the finger hole's lowest point, where the back
                // curve is sampled.
                Plane wp1 = Plane.WorldXY;
                bool movePlane = wp1.Translate(new Vector3d(0, 0, -(Parameters.RingSizeDiameter / 2)));

                CurveIntersections cCurve1 = Intersection.CurvePlane(this.CurveFrontLeft, wp1, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                CurveIntersections cBack = Intersection.CurvePlane(this.CurveFrontRight, wp1, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                CurveIntersections cCurve2 = Intersection.CurvePlane(this.CurveFrontLeftOff, wp1, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                CurveIntersections cLeft = Intersection.CurvePlane(this.CurveFrontRightOff, wp1, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

                // Takes the first crossing of each curve with that plane; each curve must cross it
                // at least once.
                Point3d pptemp1 = cCurve1[0].PointA;
                Point3d pptemp2 = cBack[0].PointA;
                Point3d pptemp3 = cCurve2[0].PointA;
                Point3d pptemp4 = cLeft[0].PointA;

                List<Point3d> ptsBack = new List<Point3d>();
                ptsBack.Add(pptemp1);
                ptsBack.Add(pptemp2);
                ptsBack.Add(pptemp3);
                // Degree-3 curve through the front-left, side and opposite-front crossings, with
                // end tangents +Y and -Y.
                this.CurveBack = Curve.CreateInterpolatedCurve(ptsBack, 3, CurveKnotStyle.Uniform, Vector3d.YAxis, -Vector3d.YAxis);

                List<Curve> crvs4 = new List<Curve>();
                crvs4.Add(this.CurveTop);
                crvs4.Add(this.CurveFrontLeft);
                crvs4.Add(this.CurveFrontRight);
                crvs4.Add(this.CurveFrontLeftOff);
                crvs4.Add(this.CurveFrontRightOff);
                List<Curve> recs = crvs4;

                int num;
                // Builds the network surface from the top outline and the four section curves with
                // position continuity and tolerances of 0.001.
                NurbsSurface sRec = NurbsSurface.CreateNetworkSurface(recs, 0, .001, .001, .001, out num);
                _Brep = sRec.ToBrep();


                //Raftage
                if (_Brep != null)
                {
                    // Caps the open ends and flips the solid if its normals point inward, so the
                    // boolean step sees an outward solid.
                    _Brep = _Brep.CapPlanarHoles(.001);
                    if (_Brep.SolidOrientation == BrepSolidOrientation.Inward)
                        _Brep.Flip();


                    BoundingBox bb = _Brep.GetBoundingBox(false);
                    double diag = bb.Diagonal.Length;

                    // Cylinder of the finger-hole radius along Y, as long as the solid's diagonal
                    // and moved back by half of it, so it passes through the whole ring.
                    Surface sizeSurf = Surface.CreateExtrusion(CurveRingSize, Vector3d.YAxis * diag);
                    NurbsSurface nbSizeSurf = sizeSurf.ToNurbsSurface();
                    bool resMove = nbSizeSurf.Translate(Vector3d.YAxis * -diag / 2);
                    Brep resExtrude = nbSizeSurf.ToBrep();

                    if (resExtrude == null) return false;

                    resExtrude = resExtrude.CapPlanarHoles(.001);
                    if (resExtrude.SolidOrientation == BrepSolidOrientation.Inward)
                        resExtrude.Flip();

                    // Cuts the finger hole; only a single result replaces the solid, otherwise the
                    // capped solid stays uncut.
                    Brep[] resBool = Brep.CreateBooleanDifference(_Brep, resExtrude, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

                    if (resBool != null && resBool.Length == 1)
                        _Brep = resBool[0];
                }

            }
            catch (Exception)
            {
                _Brep = recCopy;
                return false;
            }


            // Redraws the active document's views so the conduit shows the new geometry.
            RhinoDoc.ActiveDoc.Views.Redraw();
            return true;
        }


        /// <summary>
        /// Builds source and target planes from an origin, an X point and a Y point and returns the
        /// plane-to-plane transform; when either plane or the transform is invalid it returns false
        /// and leaves the identity transform.
        /// </summary>
        bool GetPlaneToPlaneTransform(Point3d source, Point3d sourceX, Point3d sourceY, Point3d target, Point3d targetX, Point3d targetY, out Transform result)
        {
            bool found = false;

            result = new Transform(1.0);

            Plane source_plane = new Plane(source, sourceX, sourceY);
            Plane target_plane = new Plane(target, targetX, targetY);

            if (source_plane.IsValid
                && target_plane.IsValid)
            {
                result = Transform.PlaneToPlane(source_plane, target_plane);
                if (result.IsValid)
                {
                    found = true;
                }
            }
            return found;
        }

    }

    /// <summary>
    /// Must stay serializable for the binary formatter used below, which also has to serialize
    /// every field, curves included.
    /// </summary>
    [Serializable]
    public class SignetRingParameters
    {
        /// <summary>
        /// Side profile that Compute scales and places on both sides of the ring.
        /// </summary>
        public Curve SideShape;
        public string SideCurveName;


        /// <summary>
        /// Target size of the top outline along X; TopWidth is its target size along Y.
        /// </summary>
        public double TopHeight;
        public double TopWidth;
        public Curve TopShape;
        public string TopCurveName;

        /// <summary>
        /// Thickness below the finger hole, at the lowest point of the front arc.
        /// </summary>
        public double FrontBottomThick;
        /// <summary>
        /// Thickness added outside the finger hole at the arc's ends on ±X.
        /// </summary>
        public double FrontMidThick;
        /// <summary>
        /// Distance from the top of the finger hole to the top outline.
        /// </summary>
        public double FrontTopThick;


        /// <summary>
        /// Finger-hole diameter; all placement is measured from its radius.
        /// </summary>
        public double RingSizeDiameter;

        /// <summary>
        /// Width of the side profiles at the ring bottom, split half to each side of y = 0 and also
        /// cut from each side profile's length.
        /// </summary>
        public Double SideBottomThick;


        public SignetRingParameters()
        {
        }


        /// <summary>
        /// Deep copy made by a serialize and deserialize round trip through memory, so the copy
        /// shares no references with the original.
        /// </summary>
        public SignetRingParameters Duplicate()
        {
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, this);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                return (SignetRingParameters)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Returns the binary-formatted bytes of these parameters for storage; Deserialize reads
        /// them back.
        /// </summary>
        public byte[] Serialize()
        {
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                formatter.Serialize(ms, this);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Rebuilds parameters from bytes written by Serialize, with type lookup going through
        /// StoredTypesBinder.
        /// </summary>
        public static SignetRingParameters Deserialize(byte[] data)
        {
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Binder = new StoredTypesBinder();
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(data))
            {
                return (SignetRingParameters)formatter.Deserialize(ms);
            }
        }
    }
}
