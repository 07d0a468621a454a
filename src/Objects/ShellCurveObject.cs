/*
 * Wraps a shell Brep, built by ShellCurve.ComputeBrep from a curve and a set of parameters, as a
 * custom Rhino object. It stores an untransformed copy of the curve plus the product of all
 * transforms applied since, so a parameter change rebuilds the shell where the object now lies.
 * The source curve's id links the object to its mother, and when that curve changes
 * OnMotherModified builds a fresh object from it. Save writes the id, plane and parameter values
 * into the geometry's user dictionary. OnConduitDraw draws the Brep according to the viewport's
 * display mode.
 */
using System;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.Geometry;
using EvroTra.Geometry;
using Rhino;
using Rhino.Display;

namespace EvroTra.Objects
{
  [Serializable]
  public class ShellCurveObject : CustomBrepObject, IGetMother, IEvsaVanObject, ISave
  {
    #region public ctor
    public ShellCurveObject()
    {

    }

    public ShellCurveObject(Guid curveId, NurbsCurve curve, ShellCurveParameters parameters)
    {
      _curveId = curveId; 
      _parameters = parameters;
      // The shell is computed here from the parameters. The identity transform marks the stored
      // curve as matching the object's current place.
      _brep = ShellCurve.ComputeBrep(parameters, curve);
      _originalCurve = curve.DuplicateCurve().ToNurbsCurve();
      _transform = new Transform(1);
    }

    public ShellCurveObject(Guid curveId, NurbsCurve curve, ShellCurveParameters parameters, Brep brep)
      : base(brep)
    {
      _curveId = curveId;
      _parameters = parameters;
      _brep = brep.DuplicateBrep();
      _originalCurve = curve.DuplicateCurve().ToNurbsCurve();
      _transform = new Transform(1);
    }    
    #endregion

    #region Properties

    public Guid CurveId
    {
      get { return _curveId; }
      set { _curveId = value; }
    }

    public Brep Brep
    {
      get { return _brep; }
    }

    public ShellCurveParameters Parameters
    {
      get { return _parameters; }

      set
      {
        _parameters = value;
        // The stored curve is first moved by the accumulated transform, so the rebuilt shell lies
        // where the old one had been moved to.
        var curve = _originalCurve.DuplicateCurve();
        curve.Transform(_transform);
        _brep = ShellCurve.ComputeBrep(_parameters, curve);
      }
    }

    public Curve OriginalCurve
    {
      get { return _originalCurve; }
    }

    public Plane Plane
    {
      get
      {
        Plane curvePl;
        _originalCurve.TryGetPlane(out curvePl);
        // The stored curve's plane is moved by the same transform to give the object's current
        // plane.
        curvePl.Transform(_transform);
        return curvePl;
      }
    }

    #endregion
    #region IGetMother implement
    public Guid GetMotherID()
    {
      return this.CurveId;
    }

    public void NoMother()
    {
      _curveId = Guid.Empty;
    }

    public void NewMother(Guid id, bool update = true)
    {
      _curveId = id;
    }
    #endregion

    #region IEvsaVanObject implement
    public EvsaVanObjectTypes GetRGType()
    {
      return EvsaVanObjectTypes.ShellCurve;
    }

    // Mother changed: rebuild the shell
    public RhinoObject OnMotherModified(RhinoObject mother)
    {
      // If this is not a curve return
      if (mother.ObjectType != ObjectType.Curve)
        return null;
      var curve = mother.Geometry as Curve;
      // Not already, sure but safe
      if (curve == null)
        return null;

      // The new object gets the current parameters and an identity transform, because the changed
      // curve already sits in its place.
      var newshellCurveObj = new ShellCurveObject(mother.Id, curve.ToNurbsCurve(), _parameters, ShellCurve.ComputeBrep(_parameters, curve));

      return newshellCurveObj;
    }

    #endregion

    #region ISave Implement

    public void Save()
    {
      // A fixed type tag is written first, then the mother id, the current plane and the four
      // parameter values, each under its own key.
      Geometry.UserDictionary.Set(Kernel.Str(396), Kernel.Str(16501));
      Geometry.UserDictionary.Set(Kernel.Str(1133), _curveId);
      Geometry.UserDictionary.Set(Kernel.Str(16534), Plane);
      Geometry.UserDictionary.Set(Kernel.Str(16545), Parameters.Height);
      Geometry.UserDictionary.Set(Kernel.Str(16570), Parameters.ThicknessRoof);
      Geometry.UserDictionary.Set(Kernel.Str(16591), Parameters.ThicknessWall);
      Geometry.UserDictionary.Set(Kernel.Str(16612), Parameters.Flip);
    }
    #endregion

    #region Override Functions
    public override string ShortDescription(bool plural)
    {
      return plural ? Kernel.Str(16654) : Kernel.Str(16633);
    }


    protected override void OnTransform(Transform transform)
    {
      // The new transform multiplies on the left, so it acts after all earlier ones: a move M
      // followed by a rotation R stores R*M. The Brep is moved in place, while the stored curve
      // stays as it was.
      _transform = transform * _transform;
      _brep.Transform(transform);
      base.OnTransform(transform);
    }

    protected override void OnDuplicate(RhinoObject source)
    {
      ShellCurveObject o = source as ShellCurveObject;

      if (o == null)
        return;

      _brep = o._brep.DuplicateBrep();
      _curveId = o._curveId;
      _originalCurve = o.OriginalCurve.ToNurbsCurve();
      _parameters = o._parameters.Duplicate();
      // Transform is a struct, so the copy gets its own accumulated transform.
      _transform = o._transform;

      base.OnDuplicate(source);
    }

    public void OnConduitDraw(DrawEventArgs e, DisplayMaterial mat, bool selected = false)
    {
      if (Brep == null)
        return;

      System.Drawing.Color color = selected ? Rhino.ApplicationSettings.AppearanceSettings.SelectedObjectColor : e.RhinoDoc.Layers.CurrentLayer.Color;

      // Wireframe draws edges only, and X-Ray shades with the given material and adds edges only
      // when selected. Every other mode shades with the document's current material and draws
      // edges. The edge colour is the selection colour or the current layer's colour.
      switch (e.Viewport.DisplayMode.EnglishName)
      {
        case "Wireframe":
          e.Display.DrawBrepWires(Brep, color);
          break;
        case "X-Ray":
          e.Display.DrawBrepShaded(Brep, mat);
          if (selected)
          {
            e.Display.DrawBrepWires(Brep, color);
          }
          break;

        default:
          e.Display.DrawBrepShaded(Brep, new DisplayMaterial(e.RhinoDoc.Materials[e.RhinoDoc.Materials.CurrentMaterialIndex]));
          e.Display.DrawBrepWires(Brep, color);
          break;
      }
    }
    #endregion

    public ShellCurveObject Duplicate()
    {
      // The clone has no mother but keeps the accumulated transform, so a later parameter change
      // places its shell the same way as the source's.
      var clone = new ShellCurveObject(Guid.Empty, this._originalCurve.DuplicateCurve().ToNurbsCurve(), _parameters.Duplicate(), _brep.DuplicateBrep());
      clone._transform = _transform;
      return clone;
    }

    #region IEvsaVanObject Member
    public void RGTransform(Transform transform)
    {

    }

    public IEvsaVanObject RGDuplicate()
    {
      return Duplicate() as IEvsaVanObject;
    }

    public IEvsaVanObject RGDuplicate(Transform trans)
    {
      var curve = this._originalCurve.DuplicateCurve().ToNurbsCurve();
      curve.Transform(trans);
      var brep = _brep.DuplicateBrep();
      brep.Transform(trans);
      // The transform is baked into both copies, and the copy starts again from the identity
      // transform.
      var obj = new ShellCurveObject(Guid.Empty, curve,_parameters.Duplicate(), brep);
      obj._transform = new Transform(1);
      return obj;
    }
    #endregion


    #region Private members
    private Brep _brep;

    // Key: _curveId 
    // Curve's RhinoDoc.ActiveDoc.Objects's ID
    private Guid _curveId;

    // Important for undoing Transformation
    private NurbsCurve _originalCurve;

    private ShellCurveParameters _parameters;

    // NOT IN USER DICTIONARY!!! this is being computed everytime
    // Should always be reset to unit transformation after transforming object 
    private Transform _transform;
    #endregion


  }
}
