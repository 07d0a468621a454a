// RhinoCommon stand-in: Rhino.PlugIns.PlugIn, the plug-in class that the host loads from an assembly.
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Rhino.PlugIns
{
  public enum LoadReturnCode
  {
    Success = 1,
    ErrorShowDialog = 0,
    ErrorNoDialog = -1
  }

  public enum PlugInLoadTime
  {
    Disabled = 0,
    AtStartup = 1,
    WhenNeeded = 2,
    WhenNeededIgnoreDockingBars = 6,
    WhenNeededOrOptionsDialog = 10,
    WhenNeededOrTabbedDockingDialog = 18
  }

  public abstract partial class PlugIn
  {
    protected PlugIn() { }

    internal Assembly m_assembly;

    public Assembly Assembly => m_assembly ?? GetType().Assembly;
    public string Name => Assembly.GetName().Name;
    public string Version => Assembly.GetName().Version?.ToString();
    public Guid Id
    {
      get
      {
        var attr = Assembly.GetCustomAttribute<GuidAttribute>();
        return attr != null ? new Guid(attr.Value) : Guid.Empty;
      }
    }
    public virtual PlugInLoadTime LoadTime => PlugInLoadTime.WhenNeeded;

    protected virtual LoadReturnCode OnLoad(ref string errorMessage) => LoadReturnCode.Success;
    protected virtual void OnShutdown() { }

    internal LoadReturnCode CallOnLoad(ref string errorMessage) => OnLoad(ref errorMessage);
    internal void CallOnShutdown() => OnShutdown();
  }
}
