/*
 * Packs objects onto a fixed-size sheet by their 2D bounding rectangles, padded by Distance, and
 * returns a translation that moves each object onto its packed spot.
 */
using System.Drawing;
using Rhino.Geometry;

namespace EvroTra.Manufacturing.NestPrecise
{
  public class NestingPrecise
  {
    private NestingRectanglePackerPrecise _packer;
    private float _sheetHeight;
    private float _sheetWidth;
    private double _distance;

    public NestingPrecise(double x, double y)
    {
      _sheetWidth = (float)x;
      _sheetHeight = (float)y;
      _packer = new NestingRectanglePackerPrecise(_sheetWidth, _sheetHeight);

      Distance = 0;
    }

    public double Distance
    {
      get { return _distance; }
      set { _distance = value; }
    }

    public void Reset()
    {
      // A fresh packer forgets all earlier placements on the sheet.
      _packer = new NestingRectanglePackerPrecise(_sheetWidth, _sheetHeight);
    }

    public bool TryToPlace(BoundingBox bboxObject, ref Transform transform)
    {
      // Padding is added on every side, so a 10-wide box with Distance 1 asks for 12. The inflated
      // Min then lands on the packed point, which leaves the gap around the object.
      bboxObject.Inflate(_distance, _distance, 0);
      float width = (float)(bboxObject.Max.X - bboxObject.Min.X);
      float height = (float)(bboxObject.Max.Y - bboxObject.Min.Y);
      PointF point;
      if (!_packer.TryPack(width, height, out point))
      {
        transform = Transform.Unset;
        return false;
      }

      Transform toZero = Transform.Translation(-bboxObject.Min.X, -bboxObject.Min.Y, 0);
      Transform result = Transform.Translation(point.X, point.Y, 0);

      // Both are translations, so together they shift by point minus Min.
      transform = toZero * result;
      return true;
    }
  }
}
