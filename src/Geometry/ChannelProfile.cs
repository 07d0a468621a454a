/*
 * Holds a named profile curve with an id and reshapes it so it runs from (0,1) at the top to (1,0)
 * at the bottom right. It can also render the curve as a small centred thumbnail and write the
 * whole object to a binary file. The constructor normalizes the curve at once, and GetBitmap works
 * on a copy, so the stored shape is not changed by drawing. Save refuses to overwrite an existing
 * file, and SaveIfIsRequired just forwards to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Rhino.Geometry;
using System.Reflection;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;

namespace EvroTra.Geometry
{
    [Serializable]
    public class ChannelProfile
    {
        public const string ext = ".ChannelProfile";
        private Curve _curve;
        private string _name;
        private Guid _id;


        public ChannelProfile(Curve c, Guid guid, string name)
        {
            // The reference is stored, not copied, so the normalization below also reshapes the
            // curve the caller passed in.
            this._curve = c;
            this._id = guid;
            this._name = name;
            this.checkDirection();

        }

        /// <summary>
        /// Puts the start above the end, then moves the start to x = 0 and the end to y = 0, then
        /// scales each axis so the end lands at x = 1 and the start at y = 1. For example, start
        /// (3,5) and end (1,2) are mirrored about x = 1 to (-1,5) and (1,2), shifted to (0,3) and
        /// (2,0), then scaled by 1/2 and 1/3 to (0,1) and (1,0).
        /// </summary>
        private void checkDirection()
        {
            Point3d pointAtStart = _curve.PointAtStart;
            Point3d pointAtEnd = _curve.PointAtEnd;

            //check that it starts at top and ends at bottom
            if (pointAtStart.Y < pointAtEnd.Y)
            {
                _curve.Reverse();
                pointAtStart = _curve.PointAtStart;
                pointAtEnd = _curve.PointAtEnd;
            }

            if (pointAtStart.X > pointAtEnd.X)
            {
                // Mirrors across the plane through the end point with normal X, so the end stays
                // put and the start swaps to the end's left.
                bool sol11 = _curve.Transform(Transform.Mirror(pointAtEnd, Vector3d.XAxis));
                pointAtStart = _curve.PointAtStart;
                pointAtEnd = _curve.PointAtEnd;
            }

            if (pointAtStart.X != 0)
            {
                _curve.Translate(Vector3d.XAxis * pointAtStart.X * -1);
            }
            pointAtStart = _curve.PointAtStart;
            pointAtEnd = _curve.PointAtEnd;

            if (pointAtEnd.Y != 0)
            {
                bool sol11 = _curve.Translate(Vector3d.YAxis * pointAtEnd.Y * -1);
            }
            pointAtStart = _curve.PointAtStart;
            pointAtEnd = _curve.PointAtEnd;


            // Each factor is taken from the point that the translations above left off its axis,
            // so each factor maps that point's coordinate to 1.
            double fx = 1 / pointAtEnd.X;
            double fy = 1 / pointAtStart.Y;
            bool sol1 = _curve.Transform(Transform.Scale(Plane.WorldXY,fx,fy,1));


        }

        /// <summary>
        /// Assigning here does not run the normalization again.
        /// </summary>
        public Curve Curve
        {
            get { return _curve; }
            set { _curve = value; }
        }

        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private bool isValid()
        {
            if (_name == null)
            {
                return false;
            }

            if (_curve == null)
            {
                return false;
            }

            return true;
        }

        


        public System.Drawing.Bitmap GetBitmap(System.Drawing.Size size)
        {
            List<KeyValuePair<PointF[], Color>> toDraw = new List<KeyValuePair<PointF[], Color>>();

            BoundingBox bbox = BoundingBox.Unset;
            bbox = _curve.GetBoundingBox(true);
            // Built from the uninflated box, so after the translation the curve's own lower-left
            // corner sits at the origin.
            Transform m1 = Transform.Translation(new Vector3d(-bbox.Min.X,-bbox.Min.Y,0));
            // 10 % border
            bbox.Inflate(Math.Abs(bbox.Max.X - bbox.Min.X) * 0.1,Math.Abs(bbox.Max.Y - bbox.Min.Y) * 0.1, 0);


            int width = size.Width;
            int height = size.Height;

            double w1 = Math.Abs(bbox.Max.X - bbox.Min.X);
            double h1 = Math.Abs(bbox.Max.Y - bbox.Min.Y);

            double fx = (double)width / w1;
            double fy = (double)height / h1;

            // Keeps the smaller factor so both axes use one scale and the aspect ratio is kept. A
            // unit profile inflated to 1.2 and drawn at 30 pixels gives 25.
            if (fy < fx)
            {
                fx = fy;
            }
            else
            {
                fy = fx;
            }

            BoundingBox b2 = BoundingBox.Unset;


            Curve c = _curve.DuplicateCurve();
            bool sol1 = c.Transform(m1);
            // Scales about the origin, where the translation put the curve's lower-left corner.
            bool sol2 = c.Scale(fx);

            // With the ends included, this yields 51 parameters for the polyline passed to
            // DrawCurve.
            double[] divparams = c.DivideByCount(50, true);
            List<PointF> points = new List<PointF>();

            foreach (double d in divparams)
            {
                double p = (double)d;
                Point3d pt = c.PointAt(p);
                PointF pf = new PointF((float)pt.X, (float)pt.Y);
                points.Add(pf);
                b2.Union(pt);
            }

            Bitmap bmp = new Bitmap(size.Width, size.Height);
            Graphics g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


            double imageCenterX = b2.Max.X;
            double imageCenterY = b2.Max.Y;


            // The scaled curve spans 0 to b2.Max, so half the leftover space centres it. For
            // example, (30 - 25) / 2 gives an offset of 2.
            int tranformCenterX = (int)((size.Width - imageCenterX) / 2);
            int tranformCenterY = (int)((size.Height - imageCenterY) /2 );
            


            g.TranslateTransform(tranformCenterX, tranformCenterY);
            // The integer division gives a 1-pixel pen at the default 30-pixel height.
            Pen pen = new Pen(Color.Brown, (float)(size.Height/25));
            g.DrawCurve(pen, points.ToArray());
            pen.Dispose();
            g.Dispose();
            // This is a vertical flip, which makes model Y point up in the image, since image rows
            // run downward.
            bmp.RotateFlip(RotateFlipType.Rotate180FlipX);

            return bmp;

        }

        public Bitmap GetBitmap()
        {
            return this.GetBitmap(new Size(30, 30));
        }






        public bool Save()
        {
            try
            {
                string name = _name + ChannelProfile.ext;
                if (!Directory.Exists(Kernel.Settings.FolderChannelProfiles))
                {
                    DirectoryInfo info = Directory.CreateDirectory(Kernel.Settings.FolderChannelProfiles);
                }
                string path = Path.Combine(Kernel.Settings.FolderChannelProfiles, name);

                // An existing file of the same name is left untouched and reported as false.
                if (File.Exists(path)) return false;
                BinaryFormatter format = new BinaryFormatter();
                using (FileStream f = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    format.Serialize(f, this);
                    f.Close();
                    f.Dispose();
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure, such as folder creation or serialization, is logged and turned into
                // false rather than thrown.
                Kernel.Log(MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().ToString(), e);
                return false;
            }

        }

        public bool SaveIfIsRequired()
        {

            bool res1 = this.Save();
            return res1;

        }

    }
}
