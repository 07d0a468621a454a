/*
 * Holds a 2D profile curve used as an emboss brush, and derives a lookup table and preview images
 * from it. Each constructor given a valid curve, and the Curve setter, duplicate the curve and run
 * CheckCurve. CheckCurve flattens the copy, normalizes it into the unit square and samples its
 * height at 101 evenly spaced x positions into mCurrentProfile. GetYFromX reads that table.
 * GetBitmap renders the normalized curve on demand and caches one image per size in m_Bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Rhino.Geometry;
using EvroTra.Geometry;
using EvroTra.Analyze;
using System.Drawing.Drawing2D;
using Rhino.Geometry.Intersect;

namespace EvroTra.Artistic.RhinoEmboss.Brushes
{
    [Serializable]
    public class Brush
    {
        /// <summary>
        /// Cleared whenever Curve is replaced; it stays null after the early returns in the curve
        /// constructors or a failed file load, and GetBitmap then creates it.
        /// </summary>
        private Dictionary<Size, Bitmap> m_Bitmap;
        private Curve m_Curve;
        private string m_Name;
        /// <summary>
        /// Maps x steps 0 to 100 to the curve height at x = step/100; CheckCurve fills it with Add,
        /// so it must be empty before each run or duplicate keys throw.
        /// </summary>
        private Dictionary<int, double> mCurrentProfile = new Dictionary<int, double>();

        public enum ProfileType
        {
            StraightLine,
            SlipingLine,
            ConcaveLine,
            ConvexLine,
            CurvedLine,
            CurvedLine2,
            MixedLine
        }

        #region Constructors
        public Brush(string FileName)
        {
            this.m_Name = string.Empty;
            try
            {
                // The name comes from the file name before the curve is checked; any exception is
                // swallowed, so a failed load keeps whatever fields were already set.
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new StoredTypesBinder();
                using (FileStream fileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Curve curve = binaryFormatter.Deserialize(fileStream) as Curve;
                    fileStream.Close();
                    this.m_Name = Path.GetFileNameWithoutExtension(FileName);
                    if (curve == null || !(curve as Rhino.Runtime.CommonObject).IsValid)
                        return;
                    this.m_Curve = curve.DuplicateCurve();
                    mCurrentProfile = new Dictionary<int, double>();
                    CheckCurve(ref this.m_Curve);
                    this.m_Bitmap = new Dictionary<Size, Bitmap>();
                }
            }
            catch
            {
            }
        }

        public Brush(Curve curve, string name)
        {
            // An invalid curve or an empty name leaves the brush without a curve, so IsValid
            // returns false.
            if (curve == null || !(curve as Rhino.Runtime.CommonObject).IsValid)
                return;
            if (String.IsNullOrEmpty(name))
                return;
            this.m_Name = name;
            this.m_Curve = curve.DuplicateCurve();
            mCurrentProfile = new Dictionary<int, double>();

            this.CheckCurve(ref this.m_Curve);
            this.m_Bitmap = new Dictionary<Size, Bitmap>();
        }

        public Brush(Curve curve)
        {
            if (curve == null || !(curve as Rhino.Runtime.CommonObject).IsValid)
                return;
            this.m_Name = "Name";
            this.m_Curve = curve.DuplicateCurve();
            mCurrentProfile = new Dictionary<int, double>();
            CheckCurve(ref this.m_Curve);
            this.m_Bitmap = new Dictionary<Size, Bitmap>();
        }

        public Brush()
        {
            mCurrentProfile = new Dictionary<int, double>();
            this.m_Bitmap = new Dictionary<Size, Bitmap>();
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public Curve Curve
        {
            get { return m_Curve; }
            set
            {
                m_Bitmap.Clear();
                m_Curve = value == null ? null : value.DuplicateCurve();
                if (m_Curve != null)
                {
                    mCurrentProfile.Clear();
                    CheckCurve(ref m_Curve);
                }
            }
        }

        #endregion

        #region Public Methods

        public bool IsValid()
        {
            if (m_Curve == null || !(m_Curve as Rhino.Runtime.CommonObject).IsValid)
                return false;
            if (String.IsNullOrEmpty(m_Name))
                return false;
            return true;
        }

        public Bitmap GetBitmap(System.Drawing.Size size)
        {
            if (m_Bitmap == null)
                m_Bitmap = new Dictionary<Size, Bitmap>();


            // On a cache miss the image is rendered and cached; the result is null only when there
            // is no curve.
            if(m_Bitmap.ContainsKey(size))
            {
                return m_Bitmap[size];
            }
            else
            {
                GenerateBitmap(size);
                if (m_Bitmap.ContainsKey(size))
                {
                    return m_Bitmap[size];
                }
            }

            return null;
        }

        public bool Save()
        {
            return false;
        }

        bool IsThereAnyLineValid()
        {
            return true;
        }

        /// <summary>
        /// Get the associated Y for the given x. X is a int from 0 to 100
        /// </summary>
        public bool GetYFromX(int factorX, ref double factorY)
        {
            if (mCurrentProfile.Count == 0)
                IsThereAnyLineValid();
            // Returns false, with factorY set to 0, for any factorX outside 0 to 100 or before a
            // curve is checked; factorX 50 yields the profile height at x = 0.5.
            return mCurrentProfile.TryGetValue ( factorX , out factorY ); 
        }
        #endregion

        #region Private Methods
        private bool GenerateBitmap(Size size)
        {
            if (m_Curve == null)
                return false;

            Curve cuuuurve = m_Curve.DuplicateCurve();

            BoundingBox aabb = cuuuurve.GetBoundingBox(true);
            Bitmap bitmap1 = new Bitmap(size.Width, size.Height);
            Graphics g = Graphics.FromImage(bitmap1);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            PointF lastPoint = new PointF(0, 0);
            Pen black = new Pen(Color.Brown, 0.01f);
            List<PointF> points = new List<PointF>();

            // The curve already fills the unit square, so one scale of 0.9 × height serves both
            // axes. The translation applies first, in unit space, so at height 100 the curve spans
            // about 2.25 to 92.25 pixels across; width is ignored.
            float big = size.Height;
            GraphicsPath path = new GraphicsPath();

            g.ScaleTransform(0.9f * big, 0.9f * big);
            g.TranslateTransform(0.025f, 0.075f);

            double[] lengths = this.m_Curve.DivideByCount(100, true);

            for (int i = 0; i < lengths.Length; i++)
            {
                Point3d p = m_Curve.PointAt(lengths[i]);
                path.AddLine(new PointF((float)p.X, (float)p.Y), lastPoint);
                lastPoint = new PointF((float)p.X, (float)p.Y);
                points.Add(new PointF((float)p.X, (float)p.Y));
            }
            // The extra point (1, 0) closes the fill down to the baseline; it is removed
            // afterwards so that the outline traces only the 101 profile samples.
            points.Add(new PointF(1, 0));
            using (SolidBrush fill = new SolidBrush(Color.PeachPuff))
                g.FillClosedCurve(fill, points.ToArray(),FillMode.Winding, 0f);
            points.RemoveAt(points.Count - 1);
            using (Pen outline = new Pen(Color.Brown, 0f))
                g.DrawCurve(outline, points.ToArray());
            g.Dispose();
            black.Dispose();
            path.Dispose();
            // The vertical flip turns the image's downward y axis into the curve's upward one; the
            // cache keeps a copy so that the working bitmap can be disposed.
            bitmap1.RotateFlip(RotateFlipType.Rotate180FlipX);
            m_Bitmap.Add(size, new Bitmap(bitmap1));
            bitmap1.Dispose();
            bitmap1 = null;
            return true;
        }

        bool CheckCurve(ref Curve curve)
        {

            Plane planarCurve;
            // CheckCurve edits m_Curve directly; a non-planar curve is projected onto WorldXY
            // before the plane is fetched again.
            if (!m_Curve.TryGetPlane(out planarCurve))
            {
                m_Curve.Transform(Transform.PlanarProjection(Plane.WorldXY));
                if (!m_Curve.TryGetPlane(out planarCurve))
                    planarCurve = Plane.WorldXY;
            }

            Vector3d vect = planarCurve.Normal;
            vect.Unitize();

            // A plane not parallel to WorldXY is mapped onto it; the reversal below still uses the
            // normal from before this mapping.
            if (vect.X != 0 || vect.Y != 0)
            {
                Transform plane_to_plane = Transform.PlaneToPlane(planarCurve, Plane.WorldXY);
                m_Curve.Transform(plane_to_plane);
                m_Curve.TryGetPlane(out planarCurve);
            }

            if (vect.Z > 0)
            {
                m_Curve.Reverse();
            }

            BoundingBox aeroAABB = m_Curve.GetBoundingBox(true);
            // After the box minimum moves to the origin, each axis is scaled to length 1
            // separately and Z collapses: a 20 by 5 curve gets factors 0.05 and 0.2.
            m_Curve.Transform(Transform.Translation(new Vector3d(-aeroAABB.Min.X, -aeroAABB.Min.Y, 0)));

            aeroAABB = m_Curve.GetBoundingBox(true);

            double scaleX = Math.Abs(1 / (aeroAABB.Max.X - aeroAABB.Min.X));
            double scaleY = Math.Abs(1 / (aeroAABB.Max.Y - aeroAABB.Min.Y));

            m_Curve.Transform(Transform.Scale(Plane.WorldXY, scaleX, scaleY, 0));

            for (int i = 0; i < 101; i++)
            {
                int pointX = i;
                double normalizedPointX = i / 100d;
                // Each vertical probe runs from y = -1 to 2, past both edges of the unit square,
                // and only the first reported intersection's height is stored.
                Line line = new Line(new Point3d(normalizedPointX, -1, 0),
                                                        new Point3d(normalizedPointX, 2, 0));
                Curve xAxisCurve = new LineCurve(line);

                CurveIntersections curveIntersect = Intersection.CurveCurve(xAxisCurve, m_Curve, 0.001, 0.001);

                double yPoint;

                double radParam = curveIntersect[0].ParameterA;
                Point3d pointInCircle = xAxisCurve.PointAt(radParam);
                yPoint = pointInCircle.Y;
                mCurrentProfile.Add(pointX, yPoint);
            }

            return true;
        }

        #endregion
    }
}
