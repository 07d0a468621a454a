// RhinoCommon stand-in: Rhino.Runtime.Skin; the host runs without a skin, so ActiveSkin is null.
namespace Rhino.Runtime
{
  public abstract partial class Skin
  {
    public static Skin ActiveSkin { get; internal set; }

    protected virtual string ApplicationName => string.Empty;
  }
}
