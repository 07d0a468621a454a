// RhinoCommon stand-in: Rhino.RhinoDoc, the model document with its object, layer, material, bitmap and view tables.
using System;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;

namespace Rhino
{
  public partial class RhinoDoc
  {
    static RhinoDoc s_active;

    RhinoDoc()
    {
      s_active = this;
      Objects = new ObjectTable(this);
      Layers = new LayerTable(this);
      Materials = new MaterialTable(this);
      Bitmaps = new BitmapTable(this);
      Views = new ViewTable(this);
    }

    /// <summary>The document plug-in code works on; a fresh one is made the first time it is asked for.</summary>
    public static RhinoDoc ActiveDoc => s_active ?? CreateNew();

    /// <summary>Makes a fresh document and makes it the active one (the host calls this).</summary>
    internal static RhinoDoc CreateNew()
    {
      return new RhinoDoc();
    }

    public ObjectTable Objects { get; }
    public LayerTable Layers { get; }
    public MaterialTable Materials { get; }
    public BitmapTable Bitmaps { get; }
    public ViewTable Views { get; }

    /// <summary>Raised when an object is about to be replaced (ObjectTable.Replace, and Transform of the original).</summary>
    public static event EventHandler<RhinoReplaceObjectEventArgs> ReplaceRhinoObject;

    // as in Rhino, an exception in a handler is reported, not passed on to the caller
    internal void RaiseReplaceRhinoObject(RhinoObject oldObject, RhinoObject newObject)
    {
      var handler = ReplaceRhinoObject;
      if (handler == null)
        return;
      var e = new RhinoReplaceObjectEventArgs(this, oldObject, newObject);
      foreach (EventHandler<RhinoReplaceObjectEventArgs> h in handler.GetInvocationList())
      {
        try
        {
          h(this, e);
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Exception in a ReplaceRhinoObject handler: " + ex);
        }
      }
    }

    public double ModelAbsoluteTolerance { get; set; } = 0.001;
    public double ModelAngleToleranceDegrees { get; set; } = 1.0;

    public double ModelAngleToleranceRadians
    {
      get => ModelAngleToleranceDegrees * System.Math.PI / 180.0;
      set => ModelAngleToleranceDegrees = value * 180.0 / System.Math.PI;
    }
  }
}
