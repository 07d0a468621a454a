/*
 * Holds the settings for one prong of a gem head. These are a prong plane and two points in that
 * plane's coordinates, plus radius, orientation and base-curve shape for the table, girdle and
 * pavillion zones, and the gem plane and girdle curve used to place the prong. The geometric
 * constructor derives the prong plane from a normalized position T along the gem curve, via
 * RecalculateProngPlane and then CalculateProngPlane, and that path needs GemPlane, GemCurve,
 * GemInside and RadiusGirdle set first. Duplicate makes a copy through binary serialization and
 * falls back to a member-by-member copy if that throws.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Rhino;
using Rhino.Geometry;
using System.IO;

namespace EvroTra.Geometry.Head.HeadProngs
{
    [Serializable]
    public class HeadProngParameters : IEquatable<HeadProngParameters>
    {
        #region fields
        /// <summary>
        /// Normalized length position, from 0 at the curve start to 1 at its end, of the prong
        /// along the girdle curve; CalculateProngPlane reads it and RecalculateProngPlane writes
        /// it.
        /// </summary>
        public double T;
        #endregion

        #region constructors
        public HeadProngParameters()
        {
            RadiusTable = 0.2;
            RadiusGirdle = 0.2;
            RadiusPavillion = 0.2;

            // When the curve library is not loaded the three shapes stay null, so HasShapes
            // reports false.
            if (Kernel.LibraryBaseCurves != null)
            {
                var c = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();
                ShapeTable = c;
                ShapeGirdle = c;
                ShapePavillion = c;
            }
        }

        public HeadProngParameters(Gem gem)
        {
            // Prong radius is 20% of the gem's girdle X size, e.g. XGirdle 5 gives 1.0; with no
            // gem it falls back to 0.2.
            double radius = gem != null ? gem.GemSizes.XGirdle * 0.2 : 0.2;
            RadiusTable = radius;
            RadiusGirdle = radius;
            RadiusPavillion = radius;

            if (Kernel.LibraryBaseCurves != null)
            {
                var c = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();
                ShapeTable = c;
                ShapeGirdle = c;
                ShapePavillion = c;
            }
        }

        public HeadProngParameters(
            double t,
            Plane gemPlane,
            Curve gemCurve,
            double radius,
            double tableH = 0, 
            double pavillionH = 0,
            int gemInside = 45)
        {
            // GemPlane and GemCurve must be assigned before RecalculateProngPlane below, because
            // CalculateProngPlane reads both and would fail on a null GemCurve.
            GemPlane = gemPlane;
            GemCurve = gemCurve;
            RadiusGirdle = RadiusTable = RadiusPavillion = radius;

            // GemInside and RadiusGirdle feed the offset distance in CalculateProngPlane, so they
            // are also set before the plane is computed.
            GemInside = gemInside;

            
            RecalculateProngPlane(t);

            OrientationTable = 0;
            OrientationGirdle = 0;
            OrientationGirdle = 0;

            var tablePoint = new Point3d(this.PlaneProng.Origin);
            var girdlePoint = new Point3d(this.PlaneProng.Origin);
            // A height of zero is treated as unset and replaced by 0.3, so the table and pavillion
            // points never collapse onto the prong origin.
            if (tableH == 0)
            {
                tableH = 0.3;
            }
            if (pavillionH == 0)
            {
                pavillionH = 0.3;
            }
            // The table point moves along the prong plane's +Y, which CalculateProngPlane aligns
            // with the gem normal, and the pavillion point moves along -Y.
            tablePoint.Transform(Transform.Translation(this.PlaneProng.YAxis * tableH));
            girdlePoint.Transform(Transform.Translation(-(this.PlaneProng.YAxis * pavillionH)));

            double a, b;
            // The points were built from the plane origin along its Y axis, so their plane
            // coordinates come out as (0, tableH) and (0, -pavillionH), e.g. (0, 0.3) and (0,
            // -0.3) with the defaults.
            PlaneProng.ClosestParameter(tablePoint, out a, out b);
            TablePoint = new Point2d(a, b);
            var inter = PlaneProng.ClosestParameter(girdlePoint, out a, out b);
            PavillionPoint = new Point2d(a, b);

            if (Kernel.LibraryBaseCurves != null)
            {
                var c = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();
                ShapeTable = c;
                ShapeGirdle = c;
                ShapePavillion = c;
            }
        }

        /// <summary>
        /// Takes an already known prong plane, so GemPlane, GemCurve and T keep their defaults and
        /// CalculateProngPlane cannot run on this instance until they are assigned. The diameter
        /// arguments are stored as given into the Radius properties.
        /// </summary>
        public HeadProngParameters(
            Plane plane,
            Point2d tablePoint,
            Point2d girdlePoint,
            Point2d pavillionPoint,
            double diameterTable,
            double diameterGirdle,
            double diameterPavillion,
            BaseCurves shapeTable,
            BaseCurves shapeGirdle,
            BaseCurves shapePavillion)
        {
            PlaneProng = plane;
            TablePoint = tablePoint;
            PavillionPoint = pavillionPoint;
            RadiusTable = diameterTable;
            RadiusGirdle = diameterGirdle;
            RadiusPavillion = diameterPavillion;
            ShapeTable = shapeTable;
            ShapeGirdle = shapeGirdle;
            ShapePavillion = shapePavillion;
        }
        #endregion

        #region properties
        public Plane PlaneProng { get; set; }

        public Point2d TablePoint { get; set; }

        public Point2d PavillionPoint { get; set; }

        public int GemInside { get; set; }

        public double RadiusTable { get; set; }

        public double RadiusGirdle { get; set; }

        public double RadiusPavillion { get; set; }

        public double OrientationTable { get; set; }

        public double OrientationGirdle { get; set; }

        public double OrientationPavillion { get; set; }

        public BaseCurves ShapeTable { get; set; }

        public BaseCurves ShapeGirdle { get; set; }

        public BaseCurves ShapePavillion { get; set; }

        public Plane GemPlane { get; set; }

        public Curve GemCurve { get; set; }
        
        public Boolean SmoothCap { get; set; }

        public double CapHeight { get; set; }

        /// <summary>
        /// True only when all three zone shapes are non-null.
        /// </summary>
        public Boolean HasShapes
        {
            get
            {
                if (this.ShapeTable == null)
                {
                    return false;
                }
                if (this.ShapeGirdle == null)
                {
                    return false;
                }
                if (this.ShapePavillion == null)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion

        #region compare
        /// <summary>
        /// Explicit interface implementation, so it is reached only through an IEquatable
        /// reference; object.Equals is not overridden here. The other instance must be non-null,
        /// and GemPlane and GemCurve are not part of the comparison.
        /// </summary>
        Boolean IEquatable<HeadProngParameters>.Equals(HeadProngParameters other)
        {
            if (other.PlaneProng != this.PlaneProng)
            {
                return false;
            }
            if (other.TablePoint != this.TablePoint)
            {
                return false;
            }
            if (other.PavillionPoint != this.PavillionPoint)
            {
                return false;
            }
            if (other.RadiusTable != this.RadiusTable)
            {
                return false;
            }
            if (other.RadiusGirdle != this.RadiusGirdle)
            {
                return false;
            }
            if (other.RadiusPavillion != this.RadiusPavillion)
            {
                return false;
            }
            if (other.ShapeTable != this.ShapeTable)
            {
                return false;
            }
            if (other.ShapeGirdle != this.ShapeGirdle)
            {
                return false;
            }
            if (other.ShapePavillion != this.ShapePavillion)
            {
                return false;
            }
            if (other.T != this.T || other.GemInside != this.GemInside)
            {
                return false;
            }
            if (other.OrientationTable != this.OrientationTable || other.OrientationGirdle != this.OrientationGirdle || other.OrientationPavillion != this.OrientationPavillion)
            {
                return false;
            }
            if (other.SmoothCap != this.SmoothCap || other.CapHeight != this.CapHeight)
            {
                return false;
            }


            return true;
        }
        #endregion

        #region duplicate
        /// <summary>
        /// Fallback copy used by Duplicate. It starts from the parameterless constructor, which may
        /// assign default shapes, and then overwrites every property. GemCurve is duplicated, while
        /// the shapes are shared references.
        /// </summary>
        private HeadProngParameters DuplicateFieldByField()
        {
            var params_ = new HeadProngParameters();
            params_.GemPlane = new Plane(GemPlane);
            params_.GemCurve = GemCurve != null ? GemCurve.DuplicateCurve() : null;
            params_.T = T;
            params_.GemInside = GemInside;
            params_.OrientationTable = OrientationTable;
            params_.OrientationGirdle = OrientationGirdle;
            params_.OrientationPavillion = OrientationPavillion;
            params_.PlaneProng = PlaneProng;
            params_.TablePoint = TablePoint;
            params_.PavillionPoint = PavillionPoint;
            params_.RadiusTable = RadiusTable;
            params_.RadiusGirdle = RadiusGirdle;
            params_.RadiusPavillion = RadiusPavillion;
            params_.ShapeTable = ShapeTable;
            params_.ShapeGirdle = ShapeGirdle;
            params_.ShapePavillion = ShapePavillion;
            params_.SmoothCap = SmoothCap;
            params_.CapHeight = CapHeight;
            return params_;
        }

        /// <summary>
        /// Round-trips the object through a BinaryFormatter in memory for a deep copy; any
        /// exception during that, such as a non-serializable member, falls back to
        /// DuplicateFieldByField.
        /// </summary>
        public HeadProngParameters Duplicate()
        {
            var ms = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (MemoryStream mem = new MemoryStream())
            {
                try
                {
                    ms.Serialize(mem, this);
                    // The stream must be rewound after writing, or Deserialize would start reading
                    // at the end.
                    mem.Seek(0, SeekOrigin.Begin);
                    return (HeadProngParameters)ms.Deserialize(mem);
                }
                catch (Exception)
                {
                    return DuplicateFieldByField();
                }
                
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Computes the prong plane on the girdle curve at normalized position T, offset inward or
        /// outward according to GemInside. It works on a filleted copy so corners do not give a
        /// degenerate direction.
        /// </summary>
        public Plane CalculateProngPlane()
        {
            var girdle_curve = GemCurve.DuplicateCurve();
            var bbox = girdle_curve.GetBoundingBox(GemPlane);
            // The fillet radius is 10% of the curve's width along the gem plane X axis, e.g. a
            // width of 6 gives 0.6; size is half the width and max doubles it back.
            var size = (bbox.Max.X - bbox.Min.X) / 2;
            var max = size * 2;
            var value = max * 0.1;
            //Primero filleteamos la curva del girdle para poder calcular un plano coherente.
            girdle_curve = EvroTra.Tools.Geometry.FilletCurve(girdle_curve, value).ToNurbsCurve();

            double t;
            // The seam of the filleted copy is moved to the point nearest GemCurve's start, so T
            // is measured from the same starting point on both curves.
            var pt = GemCurve.PointAtNormalizedLength(0);
            girdle_curve.ClosestPoint(pt, out t);
            var changeSeam = girdle_curve.ChangeClosedCurveSeam(t);

            //Ahora calculamos el punto en el que debe ir el chaton.

            double pct = RadiusGirdle * 2 * ((100d - (GemInside + 50)) / 100d);
            // The offset distance is 2 × RadiusGirdle × (50 − GemInside) / 100, e.g. radius 0.5
            // and GemInside 45 give 0.05. GemInside 50 gives zero and skips the offset.
            Point3d pts;
            if (pct != 0)
            {
                // The offset may return null or several pieces. Null falls back to the unoffset
                // filleted curve, and several pieces are joined first.
                var girdles = girdle_curve.Offset(GemPlane, pct, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Round);
                if (girdles == null)
                {
                    pts = girdle_curve.PointAtNormalizedLength(this.T);
                }
                else if (girdles.Count() != 1)
                {
                    // If joining does not yield exactly one curve, the raw GemCurve is used, which
                    // has no fillet and no seam change.
                    var joined = Curve.JoinCurves(girdles);
                    if (joined != null && joined.Count() == 1)
                    {
                        var girdletomove = joined[0];
                        pts = girdletomove.PointAtNormalizedLength(this.T);
                    }
                    else
                    {
                        pts = GemCurve.PointAtNormalizedLength(this.T);
                    }
                }
                else
                {
                    var girdletomove = girdles[0];
                    pts = girdletomove.PointAtNormalizedLength(this.T);
                }
            }
            else
            {
                pts = girdle_curve.PointAtNormalizedLength(this.T);
            }

            // The plane's X axis points from the prong point toward the gem plane origin and its
            // second axis follows the gem normal, which is why table and pavillion heights are
            // measured along Y.
            return new Plane(pts, this.GemPlane.Origin - pts, this.GemPlane.Normal);
        }

        /// <summary>
        /// T is stored before the plane is recomputed because CalculateProngPlane reads it.
        /// </summary>
        public void RecalculateProngPlane(double normalizedParameterAt)
        {
            this.T = normalizedParameterAt;
            this.PlaneProng = this.CalculateProngPlane();
        }
        #endregion 
    }
}
