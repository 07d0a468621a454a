// RhinoCommon stand-in: Rhino.Display.DisplayConduit, a drawing hook called on every redraw while enabled.
using System.Collections.Generic;

namespace Rhino.Display
{
  public abstract partial class DisplayConduit
  {
    /// <summary>
    /// Each enabled conduit sits in this one static list. This stub has no SpaceFilter or other
    /// per-view filter of the kind RhinoCommon's conduits provide.
    /// </summary>
    internal static readonly List<DisplayConduit> s_enabled = new List<DisplayConduit>();

    public bool Enabled
    {
      get => s_enabled.Contains(this);
      set
      {
        if (value == Enabled)
          return;
        if (value)
          s_enabled.Add(this);
        else
          s_enabled.Remove(this);
      }
    }

    protected virtual void CalculateBoundingBox(CalculateBoundingBoxEventArgs e) { }
    protected virtual void CalculateBoundingBoxZoomExtents(CalculateBoundingBoxEventArgs e) => CalculateBoundingBox(e);
    protected virtual void PreDrawObjects(DrawEventArgs e) { }
    protected virtual void PostDrawObjects(DrawEventArgs e) { }
    protected virtual void DrawForeground(DrawEventArgs e) { }
    protected virtual void DrawOverlay(DrawEventArgs e) { }

    internal void Call(string stage, DrawEventArgs e)
    {
      switch (stage)
      {
        case "CalculateBoundingBox": CalculateBoundingBox((CalculateBoundingBoxEventArgs)e); break;
        case "CalculateBoundingBoxZoomExtents": CalculateBoundingBoxZoomExtents((CalculateBoundingBoxEventArgs)e); break;
        case "PreDrawObjects": PreDrawObjects(e); break;
        case "PostDrawObjects": PostDrawObjects(e); break;
        case "DrawForeground": DrawForeground(e); break;
        case "DrawOverlay": DrawOverlay(e); break;
      }
    }
  }
}
