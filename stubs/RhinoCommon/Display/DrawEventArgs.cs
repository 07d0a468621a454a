// RhinoCommon stand-in: Rhino.Display.DrawEventArgs and CalculateBoundingBoxEventArgs, handed to display events and conduits.
using System;
using Rhino.Geometry;

namespace Rhino.Display
{
  public partial class DrawEventArgs : EventArgs
  {
    internal DrawEventArgs(DisplayPipeline pipeline, RhinoDoc doc)
    {
      Display = pipeline;
      RhinoDoc = doc;
    }

    public DisplayPipeline Display { get; }
    public RhinoViewport Viewport => Display.Viewport;
    public RhinoDoc RhinoDoc { get; }
  }

  public partial class CalculateBoundingBoxEventArgs : DrawEventArgs
  {
    BoundingBox m_bbox;

    internal CalculateBoundingBoxEventArgs(DisplayPipeline pipeline, RhinoDoc doc, BoundingBox bbox)
      : base(pipeline, doc)
    {
      m_bbox = bbox;
    }

    public BoundingBox BoundingBox => m_bbox;

    public void IncludeBoundingBox(BoundingBox box)
    {
      if (box.IsValid)
        m_bbox.Union(box);
    }
  }
}
