/*
 * Runs an interactive edit session for one prong shape shown at several placements. The
 * constructor copies the parameters of the first prong into one editable ProngUI and records the
 * placement plane of every listed prong. The display hooks draw that single mesh mapped onto each
 * plane. The mouse hooks test the cursor ray against a copy of the profile curves to track hover
 * and change selection. Setters and gumball radius events rebuild the geometry and refresh that
 * curve copy, and Dispose must be called to detach the static display and gumball handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Display;
using Rhino.UI;
using EvroTra.Gumballs.ProngGumballs;
using EvroTra.Materials;
using EvroTra.Objects;

namespace EvroTra.Geometry.Prongs
{
    public class ProngEditorManager : MouseCallback, IDisposable
    {
        /// <summary>
        /// Placement planes of every prong, with index 0 being the edited prong's own plane; each
        /// drawn copy is mapped from the edited prong's current plane onto one of these.
        /// </summary>
        List<Plane> m_planes;
        ProngUI m_prong;
        DisplayMaterial m_material;
        List<Curve> m_curves;
        /// <summary>
        /// Index into m_curves of the curve under the cursor at the last mouse move, or -1 when
        /// none; OnMouseDown reads 0 as top, 1 as middle and any other index as bottom.
        /// </summary>
        int m_selected;
        double m_sensibilityDistance;


        public event EventHandler ParametersModified;


        public ProngEditorManager(List<Guid> prongs, EvsaVanMaterial material, RhinoDoc doc)
        {
            m_planes = new List<Plane>();
            m_material = material.DisplayMaterial;
            m_curves = new List<Curve>();
            // Only the first id supplies the editable parameters; if it is not a ProngObject the
            // constructor returns before any handler is attached, leaving m_prong null.
            var ob = doc.Objects.Find(prongs[0]);
            if (!(ob is ProngObject)) return;
            var rgob = ob as ProngObject;
            var parameters = rgob.Parameters.Duplicate();
            this.m_prong = new ProngUI(parameters, false);
            this.m_prong.Geometry.ComputeMesh();
            this.m_planes.Add(this.m_prong.Geometry.Parameters.PlaneProng);

            for (int i = 1; i < prongs.Count; i++)
            {
                var id = prongs[i];
                var prong = doc.Objects.Find(id);
                // A non-prong id is skipped, so no plane is recorded for it.
                if (!(prong is ProngObject)) continue;
                var rgprong = prong as ProngObject;
                var pl = new Plane(rgprong.Parameters.PlaneProng);
                this.m_planes.Add(pl);
            }

            // These are static events, so they keep this instance reachable until Dispose removes
            // them.
            DisplayPipeline.DrawOverlay += this.OnDrawOverlay;
            DisplayPipeline.PreDrawObjects += this.PreDrawObjects;
            Annotations.ProngGumballEvents.RadiusModified += this.OnProngRadiusModified;
            this.CopyCurves();
            this.Enabled = true;
        }
        /// <summary>
        /// Passes the gumball's radius difference to the edited prong and rebuilds its mesh; the
        /// curve copy is refreshed only when the change was not limited to curves, and listeners
        /// are notified in both cases.
        /// </summary>
        void OnProngRadiusModified(object sender, ProngRadiusModified e)
        {
            if (this.m_prong == null) return;
            this.m_prong.NewRadius(e.Diff, e.Onlycurves);
            this.m_prong.Geometry.ComputeMesh();
            if (!e.Onlycurves) this.CopyCurves();
            this.OnParametersModified();
        }
        void CopyCurves()
        {
            this.m_curves = this.m_prong.GetCurves();
        }
        public void Dispose()
        {
            this.Enabled = false;
            if (this.m_prong != null) this.m_prong.Dispose();
            DisplayPipeline.DrawOverlay -= this.OnDrawOverlay;
            DisplayPipeline.PreDrawObjects -= this.PreDrawObjects;
            Annotations.ProngGumballEvents.RadiusModified -= this.OnProngRadiusModified;
        }
        ~ProngEditorManager()
        {
        }

        /// <summary>
        /// Duplicates the edited mesh once per frame, then makes a further copy for each stored
        /// plane and transforms only that copy, so the edited mesh itself is never moved.
        /// </summary>
        void PreDrawObjects(object sender, DrawEventArgs e)
        {
            var ev = e;
            var mesh = this.m_prong.Geometry.ProngMesh.DuplicateMesh();
            this.m_prong.ConduitDraw(ev, m_material);
            var pl = this.m_prong.Geometry.Parameters.PlaneProng;
            foreach (var plane in this.m_planes)
            {
                var dup = mesh.DuplicateMesh();
                dup.Transform(Transform.PlaneToPlane(pl, plane));
                ev.Display.DrawMeshShaded(dup, m_material);
            }
        }
        void OnDrawOverlay(object sender, DrawEventArgs e)
        {
            this.m_prong.DrawCurves(e);
        }


        /// <summary>
        /// Casts the view's frustum line through the cursor and updates the hover state of every
        /// copied curve; when several curves are hit the highest index wins, and when none is hit
        /// the selection index becomes -1.
        /// </summary>
        protected override void OnMouseMove(MouseCallbackEventArgs e)
        {
            var view = e.View.ActiveViewport;
            Line line;
            if (!view.GetFrustumLine(e.ViewportPoint.X, e.ViewportPoint.Y, out line)) return;
            var found = false;
            for (int i = 0; i < this.m_curves.Count; i++)
            {
                var isOver = this.OverCurve(line, this.m_curves[i]);
                this.m_prong.SetOver(i, isOver);
                if (isOver)
                {
                    found = true;
                    this.m_selected = i;
                }
            }
            if (!found) this.m_selected = -1;
            base.OnMouseMove(e);
        }

        protected override void OnMouseDoubleClick(MouseCallbackEventArgs e)
        {
            if (this.m_selected == -1) this.m_prong.UnselectAll();
            base.OnMouseDoubleClick(e);
        }
        protected override void OnMouseDown(MouseCallbackEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }
            // A left click away from every curve does nothing and also skips the base handler.
            if (this.m_selected == -1) return;
            // Shift must be the only modifier held. The hovered curve's state then decides the
            // action: if it was unselected everything is selected, otherwise everything is
            // unselected.
            if (Control.ModifierKeys == Keys.Shift)
            {
                var selected = this.m_selected == 0 ? !this.m_prong.SelectedTop :
                    this.m_selected == 1 ? !this.m_prong.SelectedMid : !this.m_prong.SelectedBottom;
                if (selected) this.m_prong.SelectAll();
                else this.m_prong.UnselectAll();
            }
            else
            {
                this.m_prong.SetSelectedOver();
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Intersects the cursor line with the curve's plane and reports a hit when the curve has a
        /// point within the sensibility distance of that intersection; non-planar curves and lines
        /// parallel to the plane give false.
        /// </summary>
        bool OverCurve(Line line, Curve curve)
        {
            if (curve == null) return false;
            if (this.m_prong == null) return false;
            this.m_sensibilityDistance = this.m_prong.GetSensibilityDistance();
            Plane plane;
            if (!curve.TryGetPlane(out plane)) return false;
            double intersectionParameter;
            if (!Intersection.LinePlane(line, plane, out intersectionParameter)) return false;
            var pointCrvPlane = line.PointAt(intersectionParameter);
            var intersect = false;
            double curveParameter;
            if (curve.ClosestPoint(pointCrvPlane, out curveParameter, this.m_sensibilityDistance)) intersect = true;
            return intersect;
        }
        /// <summary>
        /// The mesh is recomputed only when mesh is true, but the curve copy is always refreshed so
        /// hover tests follow the new shape.
        /// </summary>
        public void SetNewShape(BaseCurves baseCurve, bool mesh = false)
        {
            this.m_prong.Geometry.Parameters.Shape = baseCurve;
            this.m_prong.RecomputeGeometry();
            if (mesh) this.m_prong.Geometry.ComputeMesh();
            this.CopyCurves();
        }
        /// <summary>
        /// Only stores the flag unless mesh is true, in which case the geometry is rebuilt; neither
        /// the mesh nor the curve copy is recomputed here.
        /// </summary>
        public void SetSmoothCap(bool check, bool mesh = false)
        {
            this.m_prong.Geometry.Parameters.SmoothCap = check;
            if (mesh) this.m_prong.RecomputeGeometry();
        }
        /// <summary>
        /// Rebuilds the geometry without recomputing the mesh or refreshing m_curves.
        /// </summary>
        public void SetCapHeight(double value)
        {
            if (this.m_prong == null) return;
            this.m_prong.Geometry.Parameters.CapHeight = value;
            this.m_prong.RecomputeGeometry();
        }
        protected virtual void OnParametersModified()
        {
            var handler = this.ParametersModified;
            if (handler != null) handler(this, EventArgs.Empty);
        }
        /// <summary>
        /// Returns a duplicate, so callers can change it without affecting the edited prong;
        /// returns null when no prong was loaded.
        /// </summary>
        public ProngParameters GetParameters()
        {
            if(this.m_prong ==  null) return null;
            return this.m_prong.Geometry.Parameters.Duplicate();
        }
        /// <summary>
        /// Returns the internal list itself, so changes made by the caller alter the drawn
        /// placements.
        /// </summary>
        public List<Plane> GetPlanes()
        {
            return this.m_planes;
        }
        /// <summary>
        /// Refreshes the curve copy after the update so that hover testing matches the new
        /// parameters.
        /// </summary>
        public void SetParameters(ProngParameters prongParameters)
        {
            this.m_prong.UpdateParameters(prongParameters);
            this.CopyCurves();
        }
        public Brep GetProng()
        {
            return this.m_prong.Geometry.Brep();
        }
    }
}
