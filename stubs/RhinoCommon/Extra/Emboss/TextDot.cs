// RhinoCommon stand-in: Rhino.Geometry.TextDot, a text shown at a point, and ObjectTable.AddTextDot that puts one in a document.
using System;
using Rhino.Geometry;

namespace Rhino.Geometry
{
  [Serializable]
  public partial class TextDot : GeometryBase
  {
    public TextDot(string text, Point3d location)
    {
      Text = text;
      Point = location;
    }

    public string Text { get; set; }

    public Point3d Point { get; set; }

    public override bool Transform(Transform xform)
    {
      var p = Point;
      p.Transform(xform);
      Point = p;
      return true;
    }

    public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Point, Point);
  }
}

namespace Rhino.DocObjects.Tables
{
  public partial class ObjectTable
  {
    public Guid AddTextDot(string text, Point3d location) => Add(new TextDot(text, location), null);
  }
}
