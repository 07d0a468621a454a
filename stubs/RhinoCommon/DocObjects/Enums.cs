// RhinoCommon stand-in: the Rhino.DocObjects enums (object type filter, colour and material source, object mode).
using System;

namespace Rhino.DocObjects
{
  [Flags]
  public enum ObjectType : uint
  {
    None = 0,
    Point = 1,
    Curve = 4,
    Surface = 8,
    Brep = 16,
    Mesh = 32,
    TextDot = 8192,
    PolysrfFilter = 0x200000,
    Extrusion = 0x40000000,
    AnyObject = 0xFFFFFFFF,
  }

  public enum ObjectColorSource
  {
    ColorFromLayer = 0,
    ColorFromObject = 1,
  }

  public enum ObjectMaterialSource
  {
    MaterialFromLayer = 0,
    MaterialFromObject = 1,
  }

  public enum ObjectMode
  {
    Normal = 0,
    Hidden = 1,
  }
}
