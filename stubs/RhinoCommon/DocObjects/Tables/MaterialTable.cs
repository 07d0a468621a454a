// RhinoCommon stand-in: Rhino.DocObjects.Tables.MaterialTable, the render materials of a document.
using System.Collections.Generic;

namespace Rhino.DocObjects.Tables
{
  public partial class MaterialTable
  {
    readonly List<Material> m_materials = new List<Material>();
    readonly Material m_default = new Material();

    internal MaterialTable(RhinoDoc doc)
    {
    }

    public int Count => m_materials.Count;

    /// <summary>-1: the default material.</summary>
    public int CurrentMaterialIndex { get; internal set; } = -1;

    /// <summary>The material at index; the current material (or the default one) when index is out of range.</summary>
    public Material this[int index]
    {
      get
      {
        if (index >= 0 && index < m_materials.Count)
          return m_materials[index];
        if (CurrentMaterialIndex >= 0 && CurrentMaterialIndex < m_materials.Count)
          return m_materials[CurrentMaterialIndex];
        return m_default;
      }
    }

    /// <summary>Adds a copy of material; returns its index.</summary>
    public int Add(Material material)
    {
      m_materials.Add(material != null ? material.Duplicate() : new Material());
      return m_materials.Count - 1;
    }

    /// <summary>Puts a copy of newSettings at materialIndex.</summary>
    public bool Modify(Material newSettings, int materialIndex, bool quiet)
    {
      if (newSettings == null || materialIndex < 0 || materialIndex >= m_materials.Count)
        return false;
      m_materials[materialIndex] = newSettings.Duplicate();
      return true;
    }
  }
}
