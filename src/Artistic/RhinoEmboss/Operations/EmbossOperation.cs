/*
 * Defines a serializable base class for emboss operations and one union subclass. An operation
 * refers to curves in RhinoDoc.ActiveDoc by Guid and keeps settings such as colour, height and
 * edge size. Setting CurvesID reorders the ids through SortCurves: grouped closed curves come
 * first and open curves come last. GetCurves turns the ids back into curve geometry, and
 * BitmapSelectionCurves draws those curves into a centred preview image. Duplicate gives a copy
 * with its own id list, but the copy shares the same mesh object.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using EvroTra.Artistic.RhinoEmboss.Tools;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Curve = Rhino.Geometry.Curve;
using ObjectType = Rhino.DocObjects.ObjectType;


#endregion

namespace EvroTra.Artistic.RhinoEmboss.Operations
{
    /// <summary>
    /// The derived class sets the defaults and supplies Duplicate. All curve lookups go through the
    /// active document, so ids only make sense while that document is open.
    /// </summary>
    [Serializable]
    public abstract class EmbossOperation
    {
        #region Fields

        private Color _color;
        private CurveDirection _curveDirection;
        /// <summary>
        /// Ids of document objects, in the order set by SortCurves. This order is reset every time
        /// the list is assigned through CurvesID.
        /// </summary>
        private List<Guid> _curvesID;
        private bool _deleteInsideNestedCurves;
        private bool _enable;
        private double _height;
        private Mesh _meshOperation;
        private double _minEdgeSize;
        private bool _needToBeCalculate;
        private int _position;
        private bool _sharpBorder;

        #endregion

        #region Properties

        public double MinEdgeSize
        {
            get { return _minEdgeSize; }
            set { _minEdgeSize = value; }
        }

        public bool SharpBorder
        {
            get { return _sharpBorder; }
            set { _sharpBorder = value; }
        }

        public List<Guid> CurvesID
        {
            get { return _curvesID; }
            // The list is stored by reference and then sorted in place, so the caller's own list
            // is reordered too. It also loses any id that does not resolve to a curve.
            set
            {
                _curvesID = value;
                SortCurves();
            }
        }

        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public bool NeedToBeCalculate
        {
            get { return _needToBeCalculate; }
            set { _needToBeCalculate = value; }
        }

        public Mesh MeshOperation
        {
            get { return _meshOperation; }
            set { _meshOperation = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public bool DeleteInsideNestedCurves
        {
            get { return _deleteInsideNestedCurves; }
            set { _deleteInsideNestedCurves = value; }
        }

        public CurveDirection CurveDirection
        {
            get { return _curveDirection; }
            set { _curveDirection = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns an empty list rather than null when no ids are set. Ids whose object is gone,
        /// has no geometry or is not a curve are skipped without error. Unlike the preview method,
        /// this makes no duplicate of the curves.
        /// </summary>
        public List<Curve> GetCurves()
        {
            var returnList = new List<Curve>();
            if (_curvesID == null || _curvesID.Count < 1)
                return returnList;
            foreach (Guid curveName in _curvesID)
            {
                RhinoObject obj = RhinoDoc.ActiveDoc.Objects.Find(curveName);
                if (obj == null) continue;
                if (obj.Geometry == null) continue;
                GeometryBase geo = obj.Geometry;
                if (geo is Curve)
                    returnList.Add(geo as Curve);
            }
            return returnList;
        }

        /// <summary>
        /// Returns null when there are no ids, or when any id no longer resolves to an object.
        /// Otherwise it draws every curve at one common scale, centred in a bitmap of the given
        /// size.
        /// </summary>
        public Bitmap BitmapSelectionCurves(Size size)
        {

            var closedCurves = new List<KeyValuePair<PointF[], Color>>();
            var openCurves = new List<KeyValuePair<PointF[], Color>>();
            var box = BoundingBox.Unset;
            if (CurvesID == null || CurvesID.Count < 1)
                return null;

            foreach (var curveID in CurvesID)
            {
                var obj = RhinoDoc.ActiveDoc.Objects.Find(curveID);
                if (obj != null)
                    box.Union(obj.Geometry.GetBoundingBox(false));
            }
            var min = box.Min;
            // Built from the box before inflation, so it moves the original lower-left corner to
            // the world origin.
            var transform = Transform.Translation(new Vector3d(-min.X, -box.Min.Y, 0));
            var max = box.Max;
            // Inflate widens each side by half the extent, which doubles both extents. This leaves
            // a margin once the curves are scaled to fit.
            box.Inflate(Math.Abs(max.X - box.Min.X) * .5, Math.Abs(box.Max.Y - box.Min.Y) * .5, 0);
            var width = (int)size.Width;
            var heigth = (int)size.Height;
            var max1 = box.Max;
            var x = Math.Abs(max1.X - box.Min.X);
            var max2 = box.Max;
            var y = Math.Abs(max2.Y - box.Min.Y);
            // The smaller of the two ratios is kept so the inflated box fits both ways. Example: a
            // 10×4 box becomes 20×8; with a 100×50 bitmap the ratios are 5 and 6.25, so the scale
            // is 5.
            var scale = ((int)width / x);
            var scale2 = ((int)heigth / y);
            if (scale2 < scale) scale = scale2;
            var boxControl = BoundingBox.Unset;
            foreach (var curveID in CurvesID)
            {
                var obj = RhinoDoc.ActiveDoc.Objects.Find(curveID);
                if (obj == null)
                    return null;
                if (obj.ObjectType == ObjectType.Curve)
                {
                    var geo = obj.Geometry;
                    var crv = (Curve)geo;
                    // Works on a duplicate so the translation and scaling never change the
                    // document's curve.
                    var copy = crv.DuplicateCurve();
                    copy.Transform(transform);
                    // Scale acts about the world origin, which after the translation is the box
                    // corner. In the example above the curves then span 0 to 50 in X and 0 to 20
                    // in Y.
                    var flag = copy.Scale(scale);



                    // Samples parameters from a division into 50 equal-length segments, ends
                    // included. These points become the drawn polyline or spline.
                    var parameters = copy.DivideByCount(50, true);
                    var ptList = new List<PointF>();
                    if (parameters != null)
                        foreach (var parameter in parameters)
                        {
                            var t = (double)parameter;
                            var pt3d = copy.PointAt(t);
                            var pointF = new PointF((float)pt3d.X, (float)pt3d.Y);
                            ptList.Add(pointF);
                            // Tracks the extent of the scaled samples, so centring uses what is
                            // actually drawn.
                            boxControl.Union(pt3d);
                        }
                    var color = obj.Attributes.ObjectColor;
                    var keypair = new KeyValuePair<PointF[], Color>(ptList.ToArray(), color);
                    // Closed curves are drawn as polygons and open curves as cardinal splines
                    // through the samples.
                    if (copy.IsClosed)
                        closedCurves.Add(keypair);
                    else
                        openCurves.Add(keypair);
                }
            }

            var bitmap = new Bitmap(size.Width, size.Height);
            var graphics = Graphics.FromImage(bitmap);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            var max3 = boxControl.Max;
            var num10 = max3.X;
            var num11 = boxControl.Max.Y;
            // Centres the drawing. In the example, (100 − 50) / 2 = 25 and (50 − 20) / 2 = 15
            // pixels of shift.
            var horAliCoef = (int)((size.Width - num10) / 2);
            var alignmentCoef = (int)((size.Height - num11) / 2);
            graphics.TranslateTransform(horAliCoef, alignmentCoef);
            foreach (var listPointsColor in closedCurves)
            {
                // The pen width follows the bitmap height: a 50 pixel high image gives a 2 pixel
                // pen.
                using (var pen = new Pen(listPointsColor.Value, size.Height / 25f))
                    graphics.DrawPolygon(pen, listPointsColor.Key);
            }
            foreach (var listPointsColor in openCurves)
            {
                using (var pen = new Pen(listPointsColor.Value, size.Height / 25f))
                    graphics.DrawCurve(pen, listPointsColor.Key);
            }

            graphics.Dispose();
            // Rotating 180° and flipping in X amounts to a vertical flip. This turns the Y-down
            // image so that Rhino's Y axis points up.
            bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            return bitmap;
        }

        /// <summary>
        /// Rebuilds the id list in place from what the SortCurves helper returns. Ids that do not
        /// resolve to curve geometry are not added back.
        /// </summary>
        public void SortCurves()
        {
            if (_curvesID == null || CurvesID.Count == 0)
                return;

            // Maps each geometry back to its id, because the helper works on curves rather than
            // ids.
            var dictionary = new Dictionary<Curve, Guid>();
            var sortedCurves = new List<Curve>();
            foreach (var curvesID in _curvesID)
            {
                var rhinoObject = RhinoDoc.ActiveDoc.Objects.Find(curvesID);
                if (rhinoObject == null) continue;
                if (rhinoObject.Geometry == null) continue;
                var curve = rhinoObject.Geometry as Curve;
                if (curve != null)
                    dictionary.Add(curve, curvesID);
                if (curve != null) sortedCurves.Add(curve);
            }

            var Sort = new SortCurves(sortedCurves, Plane.WorldXY);
            _curvesID.Clear();
            // Closed curves are appended group by group in the helper's order, and open curves
            // follow them.
            foreach (List<Curve> curveList in Sort.SortedClosedCurves)
            {
                foreach (Curve curve in curveList)
                {
                    _curvesID.Add(dictionary[curve]);
                }
            }

            foreach (Curve curve in Sort.OpenCurves)
            {
                _curvesID.Add(dictionary[curve]);
            }

        }

        #endregion

        /// <summary>
        /// Each subclass returns an independent copy of itself.
        /// </summary>
        public abstract EmbossOperation Duplicate();
    }

    [Serializable]
    public class EmbossOperationUnion : EmbossOperation
    {
        #region Fields

        private Brushes.Brush _brush;
        private double _offset;
        private bool _up;

        #endregion

        #region Constructors

        /// <summary>
        /// Sets the defaults. Assigning the empty list through CurvesID runs SortCurves, which
        /// returns at once.
        /// </summary>
        public EmbossOperationUnion()
        {
            Enable = true;
            Color = Color.FromArgb(214, 224, 236);
            CurvesID = new List<Guid>();
            _offset = 5;
            MinEdgeSize = .5;
            Height = 1;
            NeedToBeCalculate = true;
            SharpBorder = true;
            Up = true;
            DeleteInsideNestedCurves = true;
            // The brush defaults to the first library brush when the library has one; otherwise it
            // stays unset.
            if (Kernel.LibraryBrushes.Brushes.Count == 0)
                return;
            if (Kernel.LibraryBrushes.Brushes[0] != null)
                _brush = Kernel.LibraryBrushes.Brushes[0];
        }
        #endregion

        #region Properties

        public double Offset
        {
            get { return _offset; }

            set { _offset = value; }
        }

        public Brushes.Brush Brush
        {
            get { return _brush; }
            set { _brush = value; }
        }

        public bool Up
        {
            get { return _up; }
            set { _up = value; }
        }

        #endregion
        /// <summary>
        /// The id list is copied into a new list, and the setter sorts it again against the current
        /// document. MeshOperation is shared rather than copied, so changing that mesh affects both
        /// operations.
        /// </summary>
        public override EmbossOperation Duplicate()
        {
            var dupOperation = new EmbossOperationUnion
                {
                    Color = Color,
                    Enable = Enable,
                    Height = Height,
                    Brush = _brush,
                    CurvesID = new List<Guid>(CurvesID),
                    MinEdgeSize = MinEdgeSize,
                    Offset = _offset,
                    MeshOperation = MeshOperation,
                    NeedToBeCalculate = NeedToBeCalculate,
                    Position = Position,
                    Up = _up,
                    SharpBorder = SharpBorder
                };
            return dupOperation;
        }
    }
}
