/*
 * Builds the cutter solids for a gem from a profile curve. The profile is scaled to the parameter
 * width and height and centred on a plane that stands at a handle point beside the gem. It is then
 * swept along a straight line to the gem centre, capped, and copied evenly around the gem normal.
 * Three on-screen handles drive this: a plane handle sets the profile's position, and two
 * one-dimensional handles set its width and height. While a handle is dragged, only the profile
 * and handle planes follow it; the solids are rebuilt, and listeners told, when a handle raises
 * OnChange. When drawing is switched on, the profile and solids are drawn after the scene's
 * objects.
 */
#region references
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using EvroTra.Gumballs;
using EvroTra.Objects;
#endregion

namespace EvroTra.Geometry
{
    [Serializable]
    public class BezelCutter
    {
        #region fields
        /// <summary>
        /// Holds Width, Heigth, MoveUp, MoveArround, Rotation, Num and Enable, which are read again
        /// on every rebuild of the profile plane, the profile or the solids.
        /// </summary>
        private BezelCutterParameters _parameters;
        private BaseCurves _baseCurve;

        /// <summary>
        /// The first entry is the swept solid and the rest are its rotated copies; a new list
        /// replaces it on every rebuild.
        /// </summary>
        private List<Brep> _breps;
        private bool _drawCutterBrep;
        /// <summary>
        /// Unscaled copy of the base curve; null until a base curve is given, and then no profile
        /// or solids can be built.
        /// </summary>
        private Curve _crv;

        /// <summary>
        /// The profile that is actually swept and drawn: _crv scaled, centred and placed on
        /// _planeCurve.
        /// </summary>
        private Curve _crvOnGumball;
        private IGem _gem;
        private Plane _plane;
        /// <summary>
        /// Profile plane after the MoveUp, MoveArround and Rotation angles are applied; it is
        /// derived from _planeCurveOriginal.
        /// </summary>
        private Plane _planeCurve;
        /// <summary>
        /// Unrotated reference plane; every update starts from it, so the angles are absolute and
        /// do not build up.
        /// </summary>
        private Plane _planeCurveOriginal;
        private Gumball1D _gumballX;
        private Gumball1D _gumballY;
        private GumballOnPlane _gumballOnPlane;

        #endregion

        #region constructor
        /// <summary>
        /// Used only by Duplicate; the handles stay null on such a copy.
        /// </summary>
        private BezelCutter()
        {
        }

        /// <summary>
        /// With no base curve, no profile can be built until BaseCurve is set.
        /// </summary>
        public BezelCutter(IGem gem) : this(gem, null)
        {   
        }

        public BezelCutter(IGem gem, BaseCurves baseCurve)
        {
            #region
            _gem = gem;
            _parameters = new BezelCutterParameters();

            // Takes the gem's X axis and Z axis as its own X and Y, so this plane stands upright
            // and contains the gem normal.
            _plane = new Plane(_gem.GetPlane().Origin, _gem.GetPlane().XAxis, _gem.GetPlane().ZAxis);

            Point3d pt = _plane.Origin;
            // Places the handle outward along the gem X axis at 1.25 times GetX; for example, GetX
            // of 2 puts it 2.5 units from the centre.
            pt.Transform(Transform.Translation(_plane.XAxis * _gem.GetX()*1.25));
            _plane.Origin = pt;

            _gumballOnPlane = new GumballOnPlane(_plane);
            _gumballOnPlane.OnDragging += GumballOnPlaneOnOnDragging;
            _gumballOnPlane.OnChange += GumballOnPlaneOnOnChange;
            _gumballOnPlane.Style = GumballOnPlaneStyle.Ball;

            // The normal runs from the gem centre out to the handle, so the profile plane is
            // square to the sweep line.
            _planeCurve = new Plane(_gumballOnPlane.CurrentPlane.Origin,_gumballOnPlane.CurrentPlane.Origin-_gem.GetPlane().Origin);

            Vector3d axisX = new Vector3d(_planeCurve.XAxis);
            Vector3d axisY = new Vector3d(_planeCurve.YAxis);
            // After the manual swap, Flip swaps X and Y back and reverses the normal, so the net
            // change points the normal toward the gem centre.
            _planeCurve.YAxis = axisX;
            _planeCurve.XAxis = axisY;
            _planeCurve.Flip();

            _planeCurveOriginal = new Plane(_planeCurve);

            Point3d p0 = new Point3d(_planeCurve.Origin);
            Point3d p1 = new Point3d(_planeCurve.Origin);
            Point3d p2 = new Point3d(_planeCurve.Origin);

            // The handle end points lie one unit along the profile plane's X axis and its Y axis.
            p1.Transform(Transform.Translation(_planeCurve.XAxis));
            p2.Transform(Transform.Translation(_planeCurve.YAxis));

            _gumballX = new Gumball1D(p0, p1);
            _gumballX.GumballMode = Gumball1D.Gumball1DMode.LengthFromMiddle;

            _gumballY = new Gumball1D(p0, p2);
            _gumballY.GumballMode = Gumball1D.Gumball1DMode.LengthFromMiddle;

            _gumballX.OnDragging += _gumballX_OnDragging;
            _gumballY.OnDragging += _gumballY_OnDragging;
            _gumballY.OnChange += _gumballY_OnChange;
            _gumballX.OnChange += _gumballX_OnChange;

            // Handle lengths start from the parameter width and height.
            _gumballX.Distance = _parameters.Width;
            _gumballY.Distance = _parameters.Heigth;

            // Returns null here unless a base curve is given below; the profile is built again
            // once _crv exists.
            _crvOnGumball = CurveOnGumball();

            if (baseCurve != null)
            {
                _baseCurve = baseCurve;
                _crv = _baseCurve.Curve.DuplicateCurve();
                _crvOnGumball = CurveOnGumball();

            }
            #endregion
        }

        /// <summary>
        /// OnChange is raised after a successful rebuild or an enable change; OnParametersChange is
        /// raised when a handle finishes a change.
        /// </summary>
        public event EventHandler OnChange;
        public event EventHandler OnParametersChange;

        #endregion

        #region public properties

        public List<Brep> CutterBreps 
        { 
            get
            {
                return _breps; 
            }
        }

        
        public BezelCutterParameters Parameters
        {
            get { return _parameters ; }
            // The order matters: the profile plane is rebuilt from the angles first, so the width
            // and height handles and the profile are placed on the new plane before the sweep.
            set
            {
                #region

                _parameters = value;
                if (_gumballOnPlane == null || _gumballX == null || _gumballY == null) return;
                GumballOnPlaneUpdate();
                UpdateGumball();
                _crvOnGumball = CurveOnGumball();
                UpdateBezelCutter();

                #endregion
            }
        }

        public List<Brep> Breps
        {
            get
            {
                #region
                return _breps;
                #endregion
            }
            set { _breps = value; }
        }

        /// <summary>
        /// Get or set the base curve that should be used.
        /// </summary>
        public BaseCurves BaseCurve
        {
            get
            {
                #region
                return _baseCurve;
                #endregion
            }
            
            // value must not be null, because its Curve is read at once; the profile is rescaled
            // and the solids are rebuilt right away.
            set
            {
                #region
                _baseCurve = value;
                _crv = _baseCurve.Curve.DuplicateCurve();

                _crvOnGumball = CurveOnGumball();

                UpdateBezelCutter();
                #endregion
            }
        }

        public bool DrawCutterBrep
        {
            get
            {
                return _drawCutterBrep;
            }

            set
            {
                _drawCutterBrep = value;
            }
        }

        /// <summary>
        ///     Sets the value indicating if all gumball should be drawn or not.
        /// </summary>
        public Boolean DrawAll
        {
            set
            {
                // Nothing changes, and no draw handler is attached, until a base curve exists.
                if (_baseCurve == null) return;

                if (_gumballOnPlane != null)
                {
                    _gumballOnPlane.EnableGumball = value;
                }

                if (_gumballX != null)
                {
                    _gumballX.EnableGumball = value;
                }

                if (_gumballY != null)
                {
                    _gumballY.EnableGumball = value;
                }

                if (value)
                {
                    #region
                    DisplayPipeline.PostDrawObjects -= DisplayPipelineOnPostDrawObjects;
                    DisplayPipeline.PostDrawObjects += DisplayPipelineOnPostDrawObjects;
                    #endregion
                }
                else
                {
                    #region
                    DisplayPipeline.PostDrawObjects -= DisplayPipelineOnPostDrawObjects;
                    #endregion
                }
            }
        }

        public Boolean Enable
        {
            get
            {
                #region
                return _parameters.Enable;
                #endregion
            }
            set {SetEnable(value); }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Curves, solids and planes are copied and moved by t; the parameters, base curve and gem
        /// are assigned as they are; no handles or event subscribers are set.
        /// </summary>
        public BezelCutter Duplicate(Transform t)
        {
            #region
            BezelCutter b = new BezelCutter();
            b._parameters = _parameters;
            if (_baseCurve != null) b._baseCurve = _baseCurve;

            if (_breps != null)
            {
                if (_breps.Count > 0)
                {
                    b._breps = new List<Brep>();
                    foreach (Brep brep in _breps)
                    {
                        Brep newBrep = brep.DuplicateBrep();
                        newBrep.Transform(t);
                        b._breps.Add(newBrep);
                    }
                }
            }

            if (_crv != null) 
            {
                b._crv = _crv.DuplicateCurve();
                b._crv.Transform(t);
            }

            if (_crvOnGumball != null)
            {
                b._crvOnGumball = _crvOnGumball.DuplicateCurve();
                b._crvOnGumball.Transform(t);
            }

            b._drawCutterBrep = _drawCutterBrep;

            b._gem = _gem;

            b._plane = new Plane(_plane);
            b._plane.Transform(t);        

            b._planeCurve = new Plane(_planeCurve);
            b._planeCurve.Transform(t);
            b._planeCurveOriginal = new Plane(_planeCurveOriginal);
            b._planeCurveOriginal.Transform(t);
            
            return b;
            #endregion
        }

        #endregion
        
        #region private methods

        #region EventHandler
        
        /// <summary>
        /// The dragging handlers only move the profile; the solids are rebuilt here, when the
        /// handle raises OnChange.
        /// </summary>
        private void _gumballX_OnChange(object sender, EventArgs e)
        {
            UpdateBezelCutter();
            if (OnParametersChange != null)
            {
                OnParametersChange(this, null);
            }
        }

        private void _gumballY_OnChange(object sender, EventArgs e)
        {
            #region
            UpdateBezelCutter();
            if (OnParametersChange != null)
            {
                OnParametersChange(this, null);
            }
            #endregion
        }

        private void _gumballY_OnDragging(object sender, EventArgs e)
        {
            #region
            // The new height rescales the profile; the width and height handles are then put back
            // on the profile plane.
            _parameters.Heigth = _gumballY.Distance;
            _crvOnGumball = CurveOnGumball();
            UpdateGumball();
            #endregion
        }

        private void _gumballX_OnDragging(object sender, EventArgs e)
        { 
            #region
            _parameters.Width = _gumballX.Distance;
            _crvOnGumball = CurveOnGumball();                                
            UpdateGumball();
            #endregion
        }

        private void GumballOnPlaneOnOnChange(object sender, EventArgs e)
        {
            #region
            UpdateBezelCutter();
            if (OnParametersChange != null)
            {
                OnParametersChange(this, null);
            }
            #endregion
        }
        
        private void GumballOnPlaneOnOnDragging(object sender, EventArgs e)
        {
            #region
            if (_gem != null)
            {
                // Works out MoveUp from where the handle was dragged. The original plane is turned
                // by MoveArround about the gem normal, and the angle between that direction and
                // the direction to the dragged handle is measured in the handle's plane. For
                // example, a handle lifted 30 degrees off that path gives MoveUp 30.
                var GMCP = _gumballOnPlane.CurrentPlane;
                var v1 = GMCP.Origin - _gem.GetPlane().Origin;
                var plcClone = new Plane(_planeCurveOriginal);
                plcClone.Rotate(RhinoMath.ToRadians(_parameters.MoveArround), _gem.GetPlane().Normal,
                    _gem.GetPlane().Origin);
                Vector3d v2 = plcClone.Origin - _gem.GetPlane().Origin;
                _parameters.MoveUp = RhinoMath.ToDegrees(Vector3d.VectorAngle(v2, v1, _gumballOnPlane.CurrentPlane));
            }

            // Rebuilds the plane from the angles, which puts the handle back on its path at its
            // current distance from the centre.
            GumballOnPlaneUpdate();
            _crvOnGumball = CurveOnGumball();
            UpdateGumball();
            #endregion
        }

        #endregion

        #region Utils

        /// <summary>
        ///     Update the gumball planes (X and Y gumballs).
        /// </summary>
        private void UpdateGumball()
        {
            #region
            // Each one-dimensional handle gets a plane at the profile origin whose normal is one
            // of the profile axes.
            Plane plX = new Plane(_planeCurve.Origin, _planeCurve.XAxis);
            Plane plY = new Plane(_planeCurve.Origin, _planeCurve.YAxis);

            _gumballX.SetPlane(plX);
            _gumballY.SetPlane(plY);

            #endregion
        }
        
        private void GumballOnPlaneUpdate()
        {
            #region
            Plane pl = new Plane(_planeCurveOriginal);
            Plane plGem = _gem.GetPlane();

            // The steps run in a fixed order: MoveUp tilts about the gem's negative Y axis,
            // MoveArround turns about the gem normal, and Rotation then spins the profile about
            // its own normal.
            pl.Rotate(RhinoMath.ToRadians(_parameters.MoveUp), plGem.YAxis * -1, plGem.Origin);
            pl.Rotate(RhinoMath.ToRadians(_parameters.MoveArround), plGem.Normal, plGem.Origin);
            pl.Rotate(RhinoMath.ToRadians(_parameters.Rotation), pl.Normal, pl.Origin);

            // Read before CurrentPlane is replaced, so the handle keeps its distance; for example,
            // at 3 units the new origin is the gem origin plus 3 times the unit direction.
            var d = _gumballOnPlane.CurrentPlane.Origin.DistanceTo(plGem.Origin);

            Point3d pt = new Point3d(plGem.Origin);
            Vector3d v = pl.Origin - plGem.Origin;
            v.Unitize();
            Transform t = Transform.Translation(v * d);
            pt.Transform(t);

            pl.Origin = pt;
            // The handle's plane takes the profile normal as its X axis and the profile Y axis as
            // its Y axis.
            _gumballOnPlane.CurrentPlane = new Plane(pt, pl.ZAxis, pl.YAxis);

            _planeCurve = pl;
            #endregion
        }


        private Curve CurveOnGumball()
        {
            #region
            if (_crv != null)
            {
                Curve crv = _crv.DuplicateCurve();
                BoundingBox bb = crv.GetBoundingBox(true);                

                // Spans come from the world-aligned box, so the curve is taken as lying in world
                // XY. For example, a 2 by 4 curve with width 1 and height 1 scales by 0.5 and
                // 0.25. A zero span makes the factor infinite or NaN.
                double scalX = _parameters.Width / (bb.Max.X - bb.Min.X);
                double scalY = _parameters.Heigth / (bb.Max.Y - bb.Min.Y);

                bool b = crv.Transform(Transform.Scale(Plane.WorldXY, scalX, scalY, 1));
                bb = crv.GetBoundingBox(true);

                // Centring at the world origin makes PlaneToPlane put the profile's centre on the
                // profile plane origin.
                b = crv.Transform(Transform.Translation(-bb.Center.X, -bb.Center.Y, -bb.Center.Z));

                b = crv.Transform(Transform.PlaneToPlane(Plane.WorldXY, _planeCurve));
                
                return crv;
            }

            return null;
            #endregion
        }

        #endregion

        private void UpdateBezelCutter()
        {
            #region
            // Cleared first, so that every early return below leaves an empty list without raising
            // OnChange.
            Breps = new List<Brep>();
            if (!Enable) return; //if the bolean operation is not enabled exit.
            if (_gumballOnPlane == null) return;
            if (_gem == null) return;
            if (_crvOnGumball == null) return;

            Plane pl = _gem.GetPlane();
            
            SweepOneRail sweepOneRail = new SweepOneRail();
            // The rail runs from the handle to the gem centre, so the cutter's length equals the
            // handle distance.
            LineCurve line = new LineCurve(_gumballOnPlane.CurrentPlane.Origin, pl.Origin);

            sweepOneRail.ClosedSweep = false;
            Brep[] bs = sweepOneRail.PerformSweep(line, _crvOnGumball);
            if (bs == null || bs.Length == 0) return;
            Brep b1 = bs[0];

            // CapPlanarHoles returns null when it cannot close the ends; the list then stays
            // empty.
            b1 = b1.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            if (b1 == null) return;
            // Flipping makes the solid face outward.
            if (b1.SolidOrientation == BrepSolidOrientation.Inward) b1.Flip();
            Breps.Add(b1);

            // Num 4 gives steps of 90 degrees, with copies at 90, 180 and 270; a Num of 1 or less
            // leaves only the first solid.
            var rot = ((Math.PI * 2) / _parameters.Num);
            for (int i = 1; i < _parameters.Num; i++)
            {
                Transform t = Transform.Rotation(rot * i, pl.Normal, pl.Origin);
                Brep newB = b1.DuplicateBrep();
                newB.Transform(t);

                Breps.Add(newB);
            }

            if (OnChange != null)
            {
                OnChange(this, null);
            }            
            #endregion
        }

        private void SetEnable(Boolean value)
        {
            #region
            _parameters.Enable = value;
            // The draw handler is attached or detached before the handle checks, so this runs even
            // on a copy without handles, which then stops here.
            DisplayPipeline.PostDrawObjects -= DisplayPipelineOnPostDrawObjects;
            if (value) DisplayPipeline.PostDrawObjects += DisplayPipelineOnPostDrawObjects;
            if (_gumballOnPlane == null) return;
            _gumballOnPlane.EnableGumball = value;
            if (_gumballX == null) return;
            _gumballX.EnableGumball = value;
            if (_gumballY == null) return;
            _gumballY.EnableGumball = value;
            // When disabled, UpdateBezelCutter returns early without raising OnChange, so the
            // event below is what tells listeners the solids are gone.
            if (value == false) _breps = new List<Brep>();
            GumballOnPlaneUpdate();
            _crvOnGumball = CurveOnGumball();
            UpdateBezelCutter();

            if (OnChange != null)
            {
                OnChange(this, null);
            }
            #endregion
        }
        
        private void DisplayPipelineOnPostDrawObjects(object sender, DrawEventArgs e)
        {
            #region
            // The profile is drawn in red at width 2; the solids are drawn only when
            // DrawCutterBrep is set, shaded purple at 0.5 transparency.
            if (_crvOnGumball != null) e.Display.DrawCurve(_crvOnGumball, Color.Red, 2);

            if (_drawCutterBrep)
            {
                if (Breps != null)
                {
                    foreach (Brep b in Breps)
                        e.Display.DrawBrepShaded(b, new DisplayMaterial(Color.Purple, 0.5));
                }
            }
            #endregion
        }
        #endregion

    }
}
