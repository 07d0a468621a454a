/*
 * Provides a small sphere handle that the user drags across one or more surfaces in the viewports.
 * The surfaces are meshed into one mesh at construction. Hovering near the handle highlights it, a
 * left press over it locks it, and while it is locked each mouse move casts the cursor ray onto
 * that mesh, moves the point and recomputes U and V on the stored surface. An overlay handler
 * draws the sphere and also sets its world size, which the hover test reuses. Releasing the mouse
 * raises OnChange and arms a single OnDoubleClick.
 */
using System;
using System.Drawing;
using System.Linq;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Runtime;
using Rhino_Dotnet_Plugin;
using Rhino.Display;
using EvroTra.Geometry;
using EvroTra.Materials;
using Rhino.UI;

namespace EvroTra.Gumballs
{
    public class GumballOnSurface:MouseCallback
    {
        /// <summary>
        /// Combined mesh of every input surface, used only for ray hits while dragging.
        /// </summary>
        private readonly Mesh surfaceMesh_;
        private Color color_;
        private Color pickColor_;
        private bool isEnable_;
        private bool mousePicked_;
        private bool locked_;
        private Point3d pt_;
        /// <summary>
        /// Set only while drawing. It stays 0 until the first overlay draw, so the hover test
        /// cannot pick the handle before then.
        /// </summary>
        private double size_;
        /// <summary>
        /// Used to turn a dragged point back into U and V. In the array constructor it ends up as
        /// the last surface.
        /// </summary>
        private Surface surface_;
        private bool doubleClick_;
        private double U_;
        private double V_;
        public event EventHandler OnChange;
        public event EventHandler OnDrag;
        public event EventHandler OnDoubleClick;

        public GumballOnSurface(Surface surface, double u, double v)
        {
            var meshes = Mesh.CreateFromBrep(surface.ToBrep());
            surfaceMesh_ = new Mesh();

            foreach (var mesh in meshes)
            {
                surfaceMesh_.Append(mesh);
            }
            U_ = u;
            V_ = v;
            pt_ = surface.PointAt(U_, V_);
            surface_ = surface;
            DrawCurve = false;
            ColorCurve = Color.Black;
            color_ = Color.Red;
            pickColor_ = Color.Yellow;
        }
        /// <summary>
        /// All surfaces feed the pick mesh, but U, V and the point come from the midpoint of the
        /// last surface's domain. An empty array leaves surface_ null and the point at its default.
        /// </summary>
        public GumballOnSurface(Surface[] surfaces)
        {
            surfaceMesh_ = new Mesh();
            foreach (Surface s in surfaces)
            {
                var meshes = Mesh.CreateFromBrep(s.ToBrep());
                foreach (var mesh in meshes)
                {
                    surfaceMesh_.Append(mesh);
                }
                U_ = s.Domain(0).Mid;
                V_ = s.Domain(1).Mid;
                pt_ = s.PointAt(U_, V_);
                surface_ = s;
            }
            DrawCurve = false;
            ColorCurve = Color.Black;
            color_ = Color.Red;
            pickColor_ = Color.Yellow;
        }
        /// <summary>
        /// Setting U or V does not move the handle; only a drag recomputes the point.
        /// </summary>
        public double U
        {
            get { return U_; }
            set { U_ = value; }
        }
        public double V
        {
            get { return V_; }
            set { V_ = value; }
        }
        public Point3d Point()
        {
            return pt_;
        }
        public bool DrawCurve { get; set; }
        public Color ColorCurve { get; set; }
        public Color ColorGumball
        {
            get { return color_; }
            set { color_ = value; }
        }
        public Color ColorOver
        {
            get { return pickColor_; }
            set { pickColor_ = value; }
        }
        public bool EnableGumball
        {
            get { return isEnable_; }
            set
            {
                isEnable_ = value;
                Enabled = value;
                // Removing the handler first keeps repeated enabling from subscribing it twice.
                DisplayPipeline.DrawOverlay -=DisplayPipelineOnDrawOverlay;
                if (isEnable_)
                    DisplayPipeline.DrawOverlay +=DisplayPipelineOnDrawOverlay;
            }
        }

        void DisplayPipelineOnDrawOverlay(object sender, DrawEventArgs e)
        {
            double worldToScreen;
            if (e.Viewport.GetWorldToScreenScale(pt_,out worldToScreen))
            {
                // A tiny or failed scale keeps the previous size. Otherwise the handle is about 10
                // pixels across; for example, 2 pixels per unit gives size 5 and radius 2.5.
                if (worldToScreen>Rhino.RhinoMath.SqrtEpsilon)
                {
                    size_ = 10 / worldToScreen;
                }
            }
            var gbase = Mesh.CreateFromSphere(new Sphere(pt_, size_ / 2), 5, 5);
            e.Display.DrawMeshShaded(gbase, new DisplayMaterial(mousePicked_ ? pickColor_ : color_));
            
        }

        protected override void OnMouseMove(MouseCallbackEventArgs e)
        {
            base.OnMouseMove(e);
            System.Drawing.Point location = e.ViewportPoint;
            Line l;
            e.View.ActiveViewport.GetFrustumLine(location.X, location.Y, out l);
            // The ray starts at the line's To end and runs back along the line for the mesh hit
            // test.
            var ray = new Ray3d(l.To, -l.UnitTangent);
            bool isRedraw = false;
            // Hover counts when the unbounded pick line passes within size_ of the point, which is
            // twice the drawn radius.
            var distance = l.ClosestPoint(pt_, false).DistanceTo(pt_);
            if (!locked_)
            {
                if (distance < size_)
                {
                    if (!mousePicked_)
                    {
                        mousePicked_ = true;
                    }
                    e.View.Redraw();
                }
                else if (mousePicked_)
                {
                    mousePicked_ = false;
                    e.View.Redraw();
                }

            }
            else
            {
                double hit;
                hit = Intersection.MeshRay(surfaceMesh_, ray);
                // A miss returns -1. The highlight then clears but the point stays where it last
                // was.
                if (Math.Abs(hit - (-1.0)) < double.Epsilon)
                {
                    if (mousePicked_)
                    {
                        mousePicked_=false;
                    }
                    isRedraw = true;
                }
                else
                {
                    if (!mousePicked_)
                    {
                        mousePicked_ = true;
                    }
                    isRedraw = true;
                    // hit is the ray parameter of the mesh hit. U_ and V_ are then overwritten
                    // from the closest point on surface_.
                    pt_ = ray.PointAt(hit);
     
                    surface_.ClosestPoint(pt_, out U_,out V_);
                }
                // OnDrag fires on every locked move, misses included.
                if (OnDrag!=null)
                    OnDrag.Invoke(this, null);
            }


            if (isRedraw)
            {
                e.View.Redraw();
            }
        }

        protected override void OnMouseDown(MouseCallbackEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;
            Line l;
            System.Drawing.Point location = e.ViewportPoint;
            e.View.ActiveViewport.GetFrustumLine(location.X, location.Y, out l);
            if (mousePicked_)
            {
                // Cancelling here keeps Rhino from acting on the press that grabs the handle.
                e.Cancel = true;
                locked_ = true;
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseCallbackEventArgs e)
        {
            // Only a press that locked the handle leads to OnChange. It also arms doubleClick_ for
            // the next double-click.
            if (locked_)
            {
                if (OnChange!=null)
                    OnChange(this, null);
                locked_ = false;
                mousePicked_ = false;
                doubleClick_ = true;
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseCallbackEventArgs e)
        {
            if (doubleClick_)
            {
                // Exact equality means Shift alone; Shift combined with another modifier reads as
                // false.
                bool shiftPressed = (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift);
                if (OnDoubleClick != null)
                    OnDoubleClick(shiftPressed, null);
                doubleClick_ = false;
                e.Cancel = true;
            }
            base.OnMouseDoubleClick(e);
        }


    }
}
