/*
 * A prong being edited: its geometry (Prong), the hover and selection state of its top, middle and
 * bottom profile curves, and an arrow that sets the radius of the selected curves. Dragging the
 * arrow raises Annotations.ProngGumballEvents.RadiusModified with the change of radius (curves
 * only while dragging, the whole prong when the arrow is released).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Display;
using Rhino.Geometry;
using EvroTra.Gumballs;
using EvroTra.Gumballs.ProngGumballs;

namespace EvroTra.Geometry.Prongs
{
    public class ProngUI : IDisposable
    {
        private Prong _geometry;
        private readonly bool[] _over = new bool[3];
        private readonly bool[] _selected = new bool[3];
        /// <summary>
        /// World distance within which the mouse counts as over a curve; it is 0 until the first
        /// ConduitDraw with a usable scale.
        /// </summary>
        private double _pickSensibility;
        private Gumball1D _radiusGumball;
        /// <summary>
        /// Arrow length seen at the previous drag step, so each drag event reports only the
        /// increment since then.
        /// </summary>
        private double _gumballRadius;

        /// <summary>
        /// The profile curves are always placed here, but the mesh only on request; without it
        /// ProngMesh stays null and ConduitDraw draws no solid.
        /// </summary>
        public ProngUI(ProngParameters parameters, bool computeMesh)
        {
            _geometry = new Prong(parameters);
            _geometry.ComputeCurves();
            if (computeMesh)
                _geometry.ComputeMesh();
        }

        public Prong Geometry
        {
            get { return _geometry; }
        }

        public bool SelectedTop
        {
            get { return _selected[0]; }
        }

        public bool SelectedMid
        {
            get { return _selected[1]; }
        }

        public bool SelectedBottom
        {
            get { return _selected[2]; }
        }

        public void ConduitDraw(DrawEventArgs e, DisplayMaterial material)
        {
            if (_geometry.ProngMesh != null)
                e.Display.DrawMeshShaded(_geometry.ProngMesh, material);
            double screenScale;
            // screenScale is pixels per world unit, so 100 / scale / 8 is the world length of 12.5
            // pixels: at 50 pixels per unit this gives 0.25. A near-zero scale keeps the previous
            // value instead of producing a huge distance.
            if (e.Viewport.GetWorldToScreenScale(_geometry.Parameters.PlaneProng.Origin, out screenScale) && screenScale > Rhino.RhinoMath.SqrtEpsilon)
                _pickSensibility = 100.0 / screenScale / 8;
        }

        public void DrawCurves(DrawEventArgs e)
        {
            List<Curve> curves = GetCurves();
            // Hover takes precedence over selection: yellow when hovered, else red when selected,
            // else blue.
            for (int i = 0; i < curves.Count; i++)
                e.Display.DrawCurve(curves[i], _over[i] ? Color.Yellow : _selected[i] ? Color.Red : Color.Blue, 3);
        }

        /// <summary>
        /// 0 top, 1 middle, 2 bottom.
        /// </summary>
        public void SetOver(int i, bool over)
        {
            _over[i] = over;
        }

        public void SelectAll()
        {
            for (int i = 0; i < 3; i++)
                _selected[i] = true;
            // With all three selected, index 0 is the first, so the arrow goes on the top curve.
            UpdateGumball();
        }

        public void UnselectAll()
        {
            for (int i = 0; i < 3; i++)
                _selected[i] = false;
            UpdateGumball();
        }

        /// <summary>
        /// Toggles the selection of the curves under the mouse.
        /// </summary>
        public void SetSelectedOver()
        {
            // A curve that is hovered and already selected becomes unselected, so one click can
            // select one curve and drop another.
            for (int i = 0; i < 3; i++)
                if (_over[i])
                    _selected[i] = !_selected[i];
            UpdateGumball();
        }

        public double GetSensibilityDistance()
        {
            return _pickSensibility;
        }

        public List<Curve> GetCurves()
        {
            // Copies are returned so callers can change them without moving the prong's own
            // curves.
            return new List<Curve>
            {
                _geometry.TopCurve.DuplicateCurve(), _geometry.MidCurve.DuplicateCurve(), _geometry.BottomCurve.DuplicateCurve()
            };
        }

        /// <summary>
        /// Adds diff to the radius of the selected curves; onlyCurves leaves the solid as it was.
        /// </summary>
        public void NewRadius(double diff, bool onlyCurves)
        {
            ProngParameters parameters = _geometry.Parameters;
            // Radii of unselected curves are left as they are; with top and middle selected, diff
            // 0.5 raises both by 0.5.
            if (_selected[0]) parameters.RadiusTop += diff;
            if (_selected[1]) parameters.RadiusMid += diff;
            if (_selected[2]) parameters.RadiusBottom += diff;
            // Both paths replace the curves; only the second also repositions the arrow, which
            // UpdateGumball skips while it is being dragged.
            if (onlyCurves)
                _geometry.ComputeCurves();
            else
                RecomputeGeometry();
        }

        /// <summary>
        /// The mesh is not rebuilt here, only the curves and the arrow.
        /// </summary>
        public void RecomputeGeometry()
        {
            _geometry.ComputeCurves();
            UpdateGumball();
        }

        /// <summary>
        /// The selection flags survive the new Prong; ComputeMesh goes through Brep, which places
        /// the curves too.
        /// </summary>
        public void UpdateParameters(ProngParameters parameters)
        {
            _geometry = new Prong(parameters);
            _geometry.ComputeMesh();
            UpdateGumball();
        }

        public void Dispose()
        {
            if (_radiusGumball != null)
                _radiusGumball.EnableGumball = false;
            _radiusGumball = null;
        }

        /// <summary>
        /// Puts the radius arrow on the first selected curve, or hides it when none is selected.
        /// </summary>
        private void UpdateGumball()
        {
            // The arrow under the mouse must survive while it is dragged, or the drag would stop.
            if (_radiusGumball != null && _radiusGumball.IsDragging)
                return;
            Dispose();
            // The first selected index wins: with middle and bottom selected, index 1 puts the
            // arrow at height 0.
            int index = Array.IndexOf(_selected, true);
            if (index < 0)
                return;
            ProngParameters parameters = _geometry.Parameters;
            double[] radii = { parameters.RadiusTop, parameters.RadiusMid, parameters.RadiusBottom };
            // Same offsets along the plane normal that Prong.ComputeCurves uses for the three
            // curves.
            double[] heights = { parameters.TableHeight, 0, -parameters.PavillionHeight };
            Plane plane = parameters.PlaneProng;
            Vector3d x = plane.XAxis;
            Vector3d z = plane.ZAxis;
            // Unit axes make the arrow's length equal the radius in world units even when the
            // plane's axes are scaled.
            x.Unitize();
            z.Unitize();
            Point3d center = plane.Origin + z * heights[index];
            _gumballRadius = radii[index];
            // The arrow runs from the curve's center along the plane's X axis, so its Distance
            // reads as the curve's radius.
            _radiusGumball = new Gumball1D(center, center + x * _gumballRadius);
            _radiusGumball.OnDragging += RadiusGumball_OnDragging;
            _radiusGumball.OnChange += RadiusGumball_OnChange;
            _radiusGumball.EnableGumball = true;
        }

        private void RadiusGumball_OnDragging(object sender, EventArgs e)
        {
            // Example: radius 1.0 dragged to 1.3 sends 0.3 and stores 1.3; dragging back to 1.25
            // then sends -0.05.
            double diff = _radiusGumball.Distance - _gumballRadius;
            _gumballRadius = _radiusGumball.Distance;
            Annotations.ProngGumballEvents.OnRadiusModified(this, new ProngRadiusModified(diff, true));
        }

        private void RadiusGumball_OnChange(object sender, EventArgs e)
        {
            // The field is cleared before raising the event, so a handler that calls UpdateGumball
            // sees no arrow being dragged and may build a new one.
            Gumball1D released = _radiusGumball;
            _radiusGumball = null;
            released.EnableGumball = false;
            Annotations.ProngGumballEvents.OnRadiusModified(this, new ProngRadiusModified(0, false));
            // Builds a new arrow at the new radius only when no handler has already built one.
            if (_radiusGumball == null)
                UpdateGumball();
        }
    }
}
