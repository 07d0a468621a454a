// RhinoCommon stand-in: Rhino.Display.DisplayModeDescription, a named display mode.
using System;

namespace Rhino.Display
{
  public partial class DisplayModeDescription
  {
    internal DisplayModeDescription(string englishName)
    {
      EnglishName = englishName;
      LocalName = englishName;
    }

    public string EnglishName { get; }
    public string LocalName { get; }
    /// <summary>
    /// New for each instance here, unlike RhinoCommon's fixed display mode ids.
    /// </summary>
    public Guid Id { get; } = Guid.NewGuid();

    public override string ToString() => EnglishName;
  }
}
