using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Rhino;
using Rhino.Geometry;

namespace EvroTra.Geometry
{
    /// <summary>
    ///   Profile template, this objects is used to keep logical information of a design
    /// </summary>
    [Serializable]
    public class ProfileTemplateCurve
    {
        #region Fields and Properties

        /// <summary>
        /// Extension of the profile files, without the dot
        /// </summary>
        public const string EXTENTION = "Profiles";

        /// <summary>
        /// Rhino curve containing the real profile geometry
        /// </summary>
        private Curve _curve;

        /// <summary>
        /// Profile name
        /// </summary>
        private readonly string _name = string.Empty;

        /// <summary>
        /// Curve of the profile
        /// </summary>
        public Curve Curve
        {
            get { return _curve; }
            set { _curve = value; }
        }

        /// <summary>
        /// Curva perfil centrada
        /// </summary>
        public Curve CentredCurve
        {
            get
            {
                var duplicate = _curve.DuplicateCurve();
                var bb = duplicate.GetBoundingBox(false);
                duplicate.Translate(Plane.WorldXY.Origin - bb.Center);
                return duplicate;
            }
        }

        /// <summary>
        /// Perfil centrado en horizontal
        /// </summary>
        public Curve CentredHorizontalCurve
        {
            get
            {
                var duplicate = _curve.DuplicateCurve();
                BoundingBox bb = duplicate.GetBoundingBox(false);
                duplicate.Translate(new Point3d((bb.Min.X - bb.Max.X) / 2, 0, 0) - Plane.WorldXY.Origin);
                return duplicate;
            }
        }

        /// <summary>
        /// Name of this profile
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileTemplateCurve"/> class.
        /// </summary>
        /// <param name="curve">
        /// Curve containing the real geometry.
        /// </param>
        /// <param name="name">
        /// Name of the profile
        /// </param>
        public ProfileTemplateCurve(Curve curve, String name)
        {
            _name = name;
            _curve = curve.DuplicateCurve().ToNurbsCurve();

            Point3d start = _curve.PointAtStart;

            if (start.X > _curve.PointAtEnd.X)
            {
                _curve.Reverse();
            }

            _curve.Translate(Plane.WorldXY.Origin - _curve.PointAtStart);

            BoundingBox bb = _curve.GetBoundingBox(true);
            double xs = (1 / Math.Abs(bb.Max.X - bb.Min.X));
            double ys = (1 / Math.Abs(bb.Max.Y - bb.Min.Y));
            double scale = Math.Min(xs, ys);

            _curve.Transform(Transform.Scale(Plane.WorldXY, scale, scale, 1));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileTemplateCurve"/> class.
        /// </summary>
        /// <param name="filepath">
        /// Path to profile file.
        /// </param>
        public ProfileTemplateCurve(string filepath)
        {
            if (File.Exists(filepath))
            {
                var bf = new BinaryFormatter();
                bf.Binder = new StoredTypesBinder();
                object obj;
                using (var file = new FileStream(filepath, FileMode.Open, FileAccess.Read,FileShare.Read))
                {
                    obj = bf.Deserialize(file);
                    file.Close();
                }

                var profile = (ProfileTemplateCurve)obj;

                _curve = profile._curve;
                _name = profile.Name;
            }
        }

        /// <summary>
        /// Checks whether the profile is valid or not.
        /// </summary>
        /// <returns>
        /// True.- If is valid, false otherwise.
        /// </returns>
        public bool IsValid()
        {
            if (_curve == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the profile file path.
        /// </summary>
        /// <returns>
        /// Profile file path.
        /// </returns>
        public String GetFullPathName()
        {
            String fileName = Name + ".Profiles";
            String filePath = Path.Combine(Kernel.Settings.FolderProfiles, fileName);
            return filePath;
        }

        /// <summary>
        /// Stores the profile data.
        /// </summary>
        /// <returns>
        /// True.- If the process is successfully completed, false otherwise.
        /// </returns>
        public bool Save()
        {
            try
            {
                if (string.IsNullOrEmpty(Name))
                    return false;
                if (!IsValid())
                    return false;

                String fileName = Name + ".Profiles";
                String filePath = Path.Combine(Kernel.Settings.FolderProfiles, fileName);
                var bf = new BinaryFormatter();
                using (var file = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    bf.Serialize(file, this);
                    file.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                Kernel.Log(MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
        }

        /// <summary>
        /// Gets the bitmap from this profile.
        /// </summary>
        /// <param name="size">Bitmap size.</param>
        /// <returns>Bitmap of the profile.</returns>
        public Bitmap GetBitmap(Size size)
        {
            if (_curve == null)
            {
                return null;
            }

            BoundingBox curveProfileBb = _curve.GetBoundingBox(true);
            Transform xFormCurveOrigin = Transform.Translation(new Vector3d(-curveProfileBb.Min.X, -curveProfileBb.Min.Y, 0));

            curveProfileBb.Inflate(Math.Abs(curveProfileBb.Max.X - curveProfileBb.Min.X) * 0.10, Math.Abs(curveProfileBb.Max.Y - curveProfileBb.Min.Y) * 0.10, 0);

            int width = size.Width;
            int height = size.Height;

            double bbWidthForScale = Math.Abs(curveProfileBb.Max.X - curveProfileBb.Min.X);
            double bbHeightForScale = Math.Abs(curveProfileBb.Max.Y - curveProfileBb.Min.Y);
            double rate = width / bbWidthForScale;
            double secRate = height / bbHeightForScale;
            if (secRate < rate)
                rate = secRate;
            else
                secRate = rate;

            BoundingBox bbProfile = BoundingBox.Unset;

            Curve curveProfile = _curve.DuplicateCurve();
            curveProfile.Transform(xFormCurveOrigin);
            curveProfile.Scale(rate);

            var prfCrvPoints = curveProfile.DivideByCount(50, true);

            List<PointF> ProfilePtsForPolygon = new List<PointF>();
            foreach (double d in prfCrvPoints)
            {
                Point3d p = curveProfile.PointAt(d);
                PointF pp = new PointF((float)p.X, (float)p.Y);
                ProfilePtsForPolygon.Add(pp);
                bbProfile.Union(p);
            }

            Bitmap result = new Bitmap(size.Width, size.Height);
            Graphics myGraphics = Graphics.FromImage(result);
            myGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


            double bbWidth = bbProfile.Max.X;
            double bbHeight = bbProfile.Max.Y;
            int positionToTranslateX = (int)((size.Width - bbWidth) / 2);
            int positionToTranslateY = (int)((size.Height - bbHeight) / 2);

            myGraphics.TranslateTransform(positionToTranslateX, positionToTranslateY);

            var pen = new Pen(Color.Brown, size.Height / 25);

            myGraphics.DrawPolygon(pen, ProfilePtsForPolygon.ToArray());
            pen.Dispose();
            myGraphics.Dispose();
            result.RotateFlip(RotateFlipType.Rotate180FlipX);
            
            return result;
        }

        /// <summary>
        /// Duplicates the profile.
        /// </summary>
        /// <returns>
        /// Returns the profile duplicated or nothing if the curve is null.
        /// </returns>
        public ProfileTemplateCurve Duplicate()
        {
            return _curve != null ? new ProfileTemplateCurve(_curve.DuplicateCurve(), _name) : null;
        }

        #endregion
    }
}
