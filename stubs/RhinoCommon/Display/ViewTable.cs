// RhinoCommon stand-in: Rhino.DocObjects.Tables.ViewTable, the views of a document (one perspective view here).
using System.Collections;
using System.Collections.Generic;
using Rhino.Display;

namespace Rhino.DocObjects.Tables
{
  public partial class ViewTable : IEnumerable<RhinoView>
  {
    readonly List<RhinoView> m_views = new List<RhinoView>();
    RhinoView m_active;

    internal ViewTable(RhinoDoc doc)
    {
      Document = doc;
      m_active = new RhinoView(doc, "Perspective");
      m_views.Add(m_active);
    }

    public RhinoDoc Document { get; }
    public int Count => m_views.Count;
    public bool RedrawEnabled { get; set; } = true;

    public RhinoView ActiveView
    {
      get => m_active;
      set { if (value != null && m_views.Contains(value)) m_active = value; }
    }

    /// <summary>
    /// Both flags are read only as includeStandardViews; includePageViews is ignored, so this stub
    /// never lists a page view.
    /// </summary>
    public RhinoView[] GetViewList(bool includeStandardViews, bool includePageViews) => includeStandardViews ? m_views.ToArray() : new RhinoView[0];

    public RhinoView Find(string mainViewportName, bool compareViewportNames)
    {
      foreach (var view in m_views)
        if (string.Equals(view.MainViewport.Name, mainViewportName, System.StringComparison.OrdinalIgnoreCase))
          return view;
      return null;
    }

    public void Redraw()
    {
      if (!RedrawEnabled)
        return;
      foreach (var view in m_views.ToArray())
        view.Redraw();
    }

    public IEnumerator<RhinoView> GetEnumerator() => m_views.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
