/*
 * Wraps a Rhino curve with a name and a Guid, renders it as a small bitmap thumbnail, and writes
 * the whole object to disk with BinaryFormatter. GetBitmap draws a scaled copy of the curve as a
 * brown spline, and the parameterless overload uses 30 by 30 pixels. Save writes the name plus
 * .dat into the side-curve folder from Kernel.Settings, creating the folder if needed, and does
 * not replace an existing file.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.Display;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace EvroTra.Geometry
{
    /// <summary>
    /// The attribute is needed because Save passes the whole instance, curve included, to
    /// BinaryFormatter.
    /// </summary>
    [Serializable]
    public class SideCurve
    {
        private Curve m_Curve;
        /// <summary>
        /// The name is also the file name in Save, so a second curve with the same name cannot be
        /// saved.
        /// </summary>
        private string m_Name;
        private Guid m_Id;

        public SideCurve(Curve curve, Guid id, string name)
        {
            this.m_Name = name;
            this.m_Curve = curve;
            this.m_Id = id;
        }

        public Curve Curve
        {
            get { return m_Curve; }
            set { m_Curve = value; }
        }

        public Guid Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private bool IsValid()
        {
            if (this.m_Name == null)
                return false;

            // curve isn't valid if Curve is null
            if (m_Curve == null)
                return false;
            return true;
        }

        public System.Drawing.Bitmap GetBitmap(System.Drawing.Size size)
        {
            List<KeyValuePair<System.Drawing.PointF[], System.Drawing.Color>> list = new List<KeyValuePair<System.Drawing.PointF[], System.Drawing.Color>>();
            BoundingBox originalBB = BoundingBox.Unset;

            // The box is in world coordinates. The translation moves its minimum corner to the
            // origin, and the inflation adds ten percent of each extent on every side, so a 10 by
            // 5 curve gives a 12 by 6 box.
            originalBB = this.m_Curve.GetBoundingBox(true);

            Transform xForm = Transform.Translation(new Vector3d(-originalBB.Min.X, -originalBB.Min.Y, 0));

            originalBB.Inflate(Math.Abs(originalBB.Max.X - originalBB.Min.X) * 0.1, Math.Abs(originalBB.Max.Y - originalBB.Min.Y) * 0.1, 0);


            int w = size.Width;
            int h = size.Height;


            double maxWidth = Math.Abs(originalBB.Max.X - originalBB.Min.X);
            double maxHeight = Math.Abs(originalBB.Max.Y - originalBB.Min.Y);

            double wScale = w / maxWidth;
            double hScale = h / maxHeight;

            // One scale for both axes keeps the proportions. With 30 by 30 pixels and that 12 by 6
            // box, 2.5 and 5 give 2.5, and a flat horizontal curve gives an infinite hScale, so
            // the width scale wins.
            if (hScale < wScale) wScale = hScale;
            else hScale = wScale;


            #region points

            BoundingBox bb = BoundingBox.Unset;
            Curve curve = this.m_Curve.DuplicateCurve();

            curve.Transform(xForm);
            // Scale works about the world origin, which is now the curve's lower left corner, so
            // the example copy spans 0 to 25 by 0 to 12.5 pixels.
            curve.Scale(wScale);
            // With the ends included this gives 51 parameters, and bb collects the sampled points
            // for centering.
            double[] parameters = curve.DivideByCount(50, true);

            List<System.Drawing.PointF> pointList = new List<System.Drawing.PointF>();

            foreach (double div in parameters)
            {
                double t = (double)div;
                Point3d p = curve.PointAt(t);
                System.Drawing.PointF pF = new System.Drawing.PointF((float)p.X, (float)p.Y);
                pointList.Add(pF);

                bb.Union(p);
            }

            #endregion


            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(size.Width, size.Height);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


            double maxX = bb.Max.X;
            double maxY = bb.Max.Y;

            // Only the maximum is used because the minimum sits near zero after the translation,
            // so (30 - 25) / 2 truncates to 2 pixels.
            int translateX = (int)((size.Width - maxX) / 2);
            int translateY = (int)((size.Height - maxY) / 2);

            g.TranslateTransform(translateX, translateY);

            // Integer division, so a 30-pixel-high image gives a pen 1 pixel wide.
            System.Drawing.Pen p1 = new System.Drawing.Pen(System.Drawing.Color.Brown, size.Height/25);
            g.DrawCurve(p1, pointList.ToArray());
            p1.Dispose();
            g.Dispose();


            // A 180 degree turn followed by an X flip is a vertical flip, which turns model Y-up
            // into image Y-down.
            bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);

            return bitmap;
        }

        public System.Drawing.Bitmap GetBitmap()
        {
            return this.GetBitmap(new System.Drawing.Size(30, 30));
        }


        public bool Save()
        {
            try
            {
                string path = this.m_Name + ".dat";

                if (!System.IO.Directory.Exists(Kernel.Settings.FolderSideCurves))
                    System.IO.Directory.CreateDirectory(Kernel.Settings.FolderSideCurves);


                string location = System.IO.Path.Combine(Kernel.Settings.FolderSideCurves, path);


                // An existing file makes Save return false, so FileMode.Create below does not
                // replace a file found here.
                if (System.IO.File.Exists(location))
                    return false;


                IFormatter formatter = new BinaryFormatter();
                using (System.IO.Stream stream = new System.IO.FileStream(location, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                {
                    formatter.Serialize(stream, this);
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception from creating the folder, building the path or serializing is
                // logged with the declaring type and method, then reported as false.
                Kernel.Log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), e);
                return false;
            }
        }

        public bool SaveIfIsRequired()
        {
            bool saved = this.Save();

            return saved;
        }
    }
}
