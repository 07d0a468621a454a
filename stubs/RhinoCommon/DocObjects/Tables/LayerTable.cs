// RhinoCommon stand-in: Rhino.DocObjects.Tables.LayerTable, the layers of a document (a new document has one, "Default").
using System.Collections.Generic;

namespace Rhino.DocObjects.Tables
{
  public partial class LayerTable
  {
    readonly List<Layer> m_layers = new List<Layer>();

    internal LayerTable(RhinoDoc doc)
    {
      m_layers.Add(new Layer("Default"));
    }

    internal int CurrentLayerIndex { get; set; }

    public Layer CurrentLayer => m_layers[CurrentLayerIndex];

    /// <summary>The number of layers that are not deleted.</summary>
    public int ActiveCount => m_layers.Count;

    /// <summary>The layer at index; the current layer when index is out of range.</summary>
    public Layer this[int index] => index >= 0 && index < m_layers.Count ? m_layers[index] : CurrentLayer;
  }
}
