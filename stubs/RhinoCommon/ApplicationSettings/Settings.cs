// RhinoCommon stand-in: Rhino.ApplicationSettings (appearance, files, modelling aids) with the host's defaults.
using System.Drawing;
using System.IO;

namespace Rhino.ApplicationSettings
{
  public static partial class AppearanceSettings
  {
    /// <summary>English (United States).</summary>
    public static int LanguageIdentifier { get; set; } = 1033;
    public static Color DefaultObjectColor { get; set; } = Color.Black;
    public static Color SelectedObjectColor { get; set; } = Color.Yellow;
  }

  public static partial class FileSettings
  {
    /// <summary>The folder the host runs from (here: the folder of this assembly).</summary>
    public static string ExecutableFolder => Path.GetDirectoryName(typeof(FileSettings).Assembly.Location);
  }

  public static partial class ModelAidSettings
  {
    public static bool Ortho { get; set; }
    public static bool GridSnap { get; set; }
    public static bool Planar { get; set; }
  }
}
