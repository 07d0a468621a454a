/*
 * Keeps four shared display materials for model, support, base and machine base shading, offers
 * two straight-loft helpers, and builds a three-tier tapered prong around a stone centre.
 * BuildRadialSupport draws each tier as a closed four-line outline in the vertical plane through
 * the centre, scaling tier heights so they add up to the stone diameter. It then either extrudes
 * and caps each outline into a solid or fills it as an edge surface. Only the bottom tier is
 * copied around the Z axis; the two upper tiers are added once. In solid mode the pieces are
 * merged by a boolean union, and every solid-mode step reads the active Rhino document's absolute
 * tolerance.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using RUI = Rhino.UI;
using Rhino.UI;
using System.Drawing.Imaging;

namespace EvroTra.Geometry.Supports
{
    /// <summary>
    /// The materials are static and settable, so a change made by any caller is seen by every later
    /// user of these properties.
    /// </summary>
    public static class Tools
    {
        public static DisplayMaterial MaterialModel
        {
            get { return _materialModel; }
            set { _materialModel = value; }
        }

        /// <summary>
        /// The second constructor argument is transparency, so the model shows half transparent and
        /// supports slightly transparent.
        /// </summary>
        static DisplayMaterial _materialModel = new DisplayMaterial(Color.White, 0.5);

        public static DisplayMaterial MaterialSupport
        {
            get { return _materialSupport; }
            set { _materialSupport = value; }
        }

        static DisplayMaterial _materialSupport = new DisplayMaterial(Color.AliceBlue, 0.2);

        public static DisplayMaterial MaterialBase
        {
            get { return _materialBase; }
            set { _materialBase = value; }
        }

        /// <summary>
        /// Both base materials are fully opaque.
        /// </summary>
        static DisplayMaterial _materialBase = new DisplayMaterial(Color.Cornsilk, 0.0);

        public static DisplayMaterial MaterialMachineBase
        {
            get { return _materialMachineBase; }
            set { _materialMachineBase = value; }
        }
        static DisplayMaterial _materialMachineBase = new DisplayMaterial(Color.SteelBlue, 0.0);

        /// <summary>
        /// Lofts the curves in the order given, with straight sections, unclosed and with no start
        /// or end point. It succeeds only when the loft yields exactly one brep, which is
        /// duplicated into brep. On a null or multi-piece result, brep is left as passed in and
        /// false is returned.
        /// </summary>
        internal static bool CreateLoftBrep(Curve[] curves, ref Brep brep)
        {
            List<Curve> listCurves = new List<Curve>();
            listCurves.AddRange(curves);
            Brep[] breps = Brep.CreateFromLoft(listCurves, Point3d.Unset, Point3d.Unset, LoftType.Straight, false);
            if (breps == null)
            {
                return false;
            }
            if (breps.Length == 1)
            {
                brep = breps[0].DuplicateBrep();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same loft as CreateLoftBrep, but on success hands back a copy of the one-element result
        /// array rather than a duplicated brep.
        /// </summary>
        internal static bool CreateLoftBreps(Curve[] curves, ref Brep[] breps)
        {
            List<Curve> listCurves = new List<Curve>();
            listCurves.AddRange(curves);
            Brep[] lofts = Brep.CreateFromLoft(listCurves, Point3d.Unset, Point3d.Unset, LoftType.Straight, false);
            if (lofts == null)
            {
                return false;
            }
            if (lofts.Length == 1)
            {
                breps = lofts.ToArray();
                return true;
            }
            return false;
        }


        //Stone tooth thèm support, trời ạoooooooooo
        //rốt cuộc mới nghĩ ra là nên làm toán trong 1 mặt phẵng rồi quay dọc trục đi thì dễ hơn, xưa ngu quá !!!
        internal static bool BuildRadialSupport(out List<Brep> ListOut, double diameter, Point3d center, double width = 1.5, double height = 0.2, double depth = 0.2, int nStoneTooth = 2, bool capedBottom = true)
        {
            ListOut = new List<Brep>();
            double dTOP_TOP_DEPTH = depth;
            // Extrusion thickness runs along world Y. Each extrusion is later shifted back by half
            // of it, so the solid is centred on the outline plane.
            Vector3d ceterBasedepth = Plane.WorldXY.YAxis * dTOP_TOP_DEPTH;//đẩy về phía trước thêm chút nữa

            double D_TOP_TOP = width;
            // The bottom tier narrows to two thirds of the given width, e.g. 1.5 at the base down
            // to 1.0.
            double D_TOP_BOTTOM = width / 3.0 * 2.0;


            int nSufficientTOothFigers = nStoneTooth;
            // Zero is raised to one so the angle step computed below never divides by zero.
            if (nSufficientTOothFigers == 0)
            {
                nSufficientTOothFigers = 1;
            }

            //Fixed height of "Khung Cao Su"

            double curve_Height = 1.5;


            double curve_01_Height = 0.85;
            // The width of the upper tiers comes from the height argument.
            double curve_01_Width = height;
            double curve_02_Height = 0.85;



            // proportion of the tooth
            double curve_Sum_Height = curve_Height + curve_01_Height + curve_02_Height;
            // Fixed ratios 1.5 : 0.85 : 0.85 are rescaled so the three tiers total the diameter,
            // e.g. diameter 6.4 gives heights 3.0, 1.7 and 1.7.
            double curve_Height_Proportion = curve_Height / curve_Sum_Height;
            double curve_01_Height_Proportion = curve_01_Height / curve_Sum_Height;
            double curve_02_Height_Proportion = curve_02_Height / curve_Sum_Height;

            curve_Height = diameter * curve_Height_Proportion;
            curve_01_Height = diameter * curve_01_Height_Proportion;
            curve_02_Height = diameter * curve_02_Height_Proportion;



            //9roof tooth stone,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
            Line lineBaseTopTop = new Line(new Point3d(center.X - D_TOP_TOP / 2.0, center.Y, 0.0), new Point3d(center.X + D_TOP_TOP / 2.0, center.Y, 0.0));
            // The bottom outline runs from Z = 0, not center.Z, up to curve_Height, and lies in
            // the plane y = center.Y, spanning equally either side of the centre.
            Line lienBase01 = new Line(new Point3d(center.X - D_TOP_BOTTOM / 2.0, center.Y, curve_Height), new Point3d(center.X + D_TOP_BOTTOM / 2.0, center.Y, curve_Height));
            Line linesLeft = new Line(new Point3d(center.X - D_TOP_TOP / 2.0, center.Y, 0.0), new Point3d(center.X - D_TOP_BOTTOM / 2.0, center.Y, curve_Height));//bên trái
            Line linesRight = new Line(new Point3d(center.X + D_TOP_TOP / 2.0, center.Y, 0.0), new Point3d(center.X + D_TOP_BOTTOM / 2.0, center.Y, curve_Height));//bên phải

            List<Curve> curvesToothfigersStart = new List<Curve>();
            curvesToothfigersStart.Add(lineBaseTopTop.ToNurbsCurve());
            curvesToothfigersStart.Add(lienBase01.ToNurbsCurve());
            curvesToothfigersStart.Add(linesLeft.ToNurbsCurve());
            curvesToothfigersStart.Add(linesRight.ToNurbsCurve());
            var eBase = Curve.JoinCurves(curvesToothfigersStart);
            // The four lines must join into one closed curve; otherwise nothing is added and false
            // is returned.
            if (eBase == null || eBase.Length != 1)
            {
                return false;
            }
            Curve curve_Base = eBase[0];

            //Sau khi khung dưới dựng xong-> quay dọc và tạo các số nguyên
            //tạo 1//////////////////////////////
            int nQuayDoc = 180 / nSufficientTOothFigers;
            // Copies are spread over 180 integer degrees, e.g. 2 teeth step by 90 and 7 by 25.
            // Each copy crosses the centre, so n copies give 2n arms.
            int nCurVeAngle = 0;
            if (!capedBottom)
            {
                // The extruded profile is open at its ends until it is capped inside the loop.
                Surface extBase = Surface.CreateExtrusion(curve_Base, ceterBasedepth);
                extBase.Translate(-ceterBasedepth / 2.0);
                for (int i = 0; i < nSufficientTOothFigers; i++)
                {
                    // The angle only advances when capping succeeds, so a skipped copy leaves the
                    // next one at the same angle.
                    Brep solidBase = (extBase.Duplicate() as Surface).ToBrep().CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (solidBase != null)
                    {
                        solidBase.Rotate(RhinoMath.ToRadians(nCurVeAngle), Plane.WorldXY.ZAxis, center);
                        ListOut.Add(solidBase);
                        nCurVeAngle = nCurVeAngle + nQuayDoc;
                    }
                }
            }
            else
            {
                // In this mode the tier is a single planar patch bounded by the four lines, not a
                // solid. It is rotated into each copy the same way.
                Brep breEdge = Brep.CreateEdgeSurface(curvesToothfigersStart);
                for (int i = 0; i < nSufficientTOothFigers; i++)
                {
                    Brep solidBase = breEdge.DuplicateBrep();
                    solidBase.Rotate(RhinoMath.ToRadians(nCurVeAngle), Plane.WorldXY.ZAxis, center);
                    nCurVeAngle = nCurVeAngle + nQuayDoc;
                    ListOut.Add(solidBase);
                }
            }

            //tạo 2/////////////////////////////////////
            List<Curve> curvesToothfigers = new List<Curve>();
            // The second tier starts from the bottom tier's top edge, so adjacent tiers share an
            // edge.
            Curve curveBase01 = lienBase01.ToNurbsCurve();


            //tính lại hiệu ứng dọc trục
            Line linesLEFT_01Up = new Line(new Point3d(center.X - curve_01_Width / 2.0, center.Y, curve_Height + curve_01_Height), new Point3d(center.X + curve_01_Width / 2.0, center.Y, curve_Height + curve_01_Height));
            // Domain min and max of that edge are its left and right ends, because the line was
            // built left to right. The tier therefore tapers from two thirds of the width down to
            // the height argument.
            Line linesLeft_01Right = new Line(curveBase01.PointAt(curveBase01.Domain.Min), new Point3d(center.X - curve_01_Width / 2.0, center.Y, curve_Height + curve_01_Height));
            Line linesRight_01Right = new Line(curveBase01.PointAt(curveBase01.Domain.Max), new Point3d(center.X + curve_01_Width / 2.0, center.Y, curve_Height + curve_01_Height));

            curvesToothfigers.Add(curveBase01);
            curvesToothfigers.Add(linesLEFT_01Up.ToNurbsCurve());
            curvesToothfigers.Add(linesLeft_01Right.ToNurbsCurve());
            curvesToothfigers.Add(linesRight_01Right.ToNurbsCurve());



            if (!capedBottom)
            {
                Curve[] e = Curve.JoinCurves(curvesToothfigers);
                // A failure here returns false, but ListOut already holds the bottom-tier pieces.
                if (e == null || e.Length != 1)
                {
                    return false;
                }
                Curve curve = e[0];

                Surface ext = Surface.CreateExtrusion(curve, ceterBasedepth);
                ext.Translate(-ceterBasedepth / 2.0);
                // The upper tiers are added once, unrotated, in the plane at zero degrees.
                ListOut.Add(ext.ToBrep().CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance));
            }
            else
            {
                ListOut.Add(Brep.CreateEdgeSurface(curvesToothfigers));
            }


            //tạo 3/////////////////////////////////////tức là phần trên cùng rồi
            Curve curveBase02 = linesLEFT_01Up.ToNurbsCurve();

            //chiều cao cũng từ dưới lên ở phương Z (chiều pháp tuyến)
            Line linesLEFT = new Line(new Point3d(center.X - curve_01_Width / 2.0, center.Y, curve_Height + curve_01_Height + curve_02_Height), new Point3d(center.X + curve_01_Width / 2.0, center.Y, curve_Height + curve_01_Height + curve_02_Height));
            // The third tier is a rectangle of constant width, topping out at the full diameter
            // above Z = 0.
            Line linesLeft_02 = new Line(curveBase02.PointAt(curveBase02.Domain.Min), new Point3d(center.X - curve_01_Width / 2.0, center.Y, curve_Height + curve_01_Height + curve_02_Height));
            Line linesRight_02 = new Line(curveBase02.PointAt(curveBase02.Domain.Max), new Point3d(center.X + curve_01_Width / 2.0, center.Y, curve_Height + curve_01_Height + curve_02_Height));

            List<Curve> curvedh = new List<Curve>();
            curvedh.Add(curveBase02);
            curvedh.Add(linesLEFT.ToNurbsCurve());
            curvedh.Add(linesLeft_02.ToNurbsCurve());
            curvedh.Add(linesRight_02.ToNurbsCurve());

            if (!capedBottom)
            {
                Curve[] e = Curve.JoinCurves(curvedh);
                if (e == null || e.Length != 1)
                {
                    return false;
                }
                Curve curve = e[0];

                Surface ext = Surface.CreateExtrusion(curve, ceterBasedepth);
                ext.Translate(-ceterBasedepth / 2.0);
                ListOut.Add(ext.ToBrep().CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance));
            }
            else
            {
                ListOut.Add(Brep.CreateEdgeSurface(curvedh));
            }

            //c. Union nếu không Cap--------------------------------------------------
            if (!capedBottom)
            {
                // Only valid solid pieces go into the union, which drops nulls from failed
                // capping.
                List<Brep> lResults = new List<Brep>();
                if (ListOut.Any())
                    lResults.AddRange(ListOut.Where(c => c != null && c.IsSolid && c.IsValid));

                try
                {
                    // If the union returns null, ListOut keeps the separate pieces, including any
                    // that are not solid.
                    var intersection = Brep.CreateBooleanUnion(lResults, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (intersection != null)
                    {
                        ListOut = new List<Brep>(intersection.ToList());
                    }
                }
                finally
                {
                    lResults.Clear();
                    lResults = null;
                }
            }

            // True is returned even when the union failed or edge surfaces came back null.
            return true;
        }
    }
}
