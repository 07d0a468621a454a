// RhinoCommon stand-in: Rhino.Display.DisplayMaterial, the colour and texture of shaded drawing.
using System;
using System.Drawing;
using Rhino.DocObjects;

namespace Rhino.Display
{
  public partial class DisplayMaterial : IDisposable
  {
    public DisplayMaterial() { }

    public DisplayMaterial(Color diffuse)
    {
      Diffuse = diffuse;
    }

    public DisplayMaterial(Color diffuse, double transparency)
    {
      Diffuse = diffuse;
      Transparency = transparency;
    }

    public DisplayMaterial(DisplayMaterial other)
    {
      Diffuse = other.Diffuse;
      Transparency = other.Transparency;
      IsTwoSided = other.IsTwoSided;
      m_texture = other.m_texture;
    }

    /// <summary>
    /// Only the material's transparency is taken here; RhinoCommon's constructor takes the
    /// material's colours as well.
    /// </summary>
    public DisplayMaterial(Material material)
    {
      if (material != null)
        Transparency = material.Transparency;
    }

    string m_texture;

    public Color Diffuse { get; set; } = Color.FromArgb(128, 128, 128);
    public Color Specular { get; set; } = Color.White;
    public Color Emission { get; set; } = Color.Black;
    public double Shine { get; set; }
    public double Transparency { get; set; }
    public bool IsTwoSided { get; set; }

    public bool SetBitmapTexture(string filename, bool front)
    {
      if (string.IsNullOrEmpty(filename) || !System.IO.File.Exists(filename))
        return false;
      m_texture = filename;
      return true;
    }

    public void Dispose() { }
  }
}
