/*
 * Pairs a ring's computed geometry with a gumball that edits it, and tracks selection, hover and
 * display state. Each setter writes into m_geometry.Parameters, calls Compute to rebuild the Brep
 * and rail, then pushes the new values to the gumball. SetNewDistance, SetNewDiameter and
 * SetNewProfileParameters skip that push while the gumball reports a drag. DrawConduit and
 * DrawCurves take draw event arguments and draw the Brep and the rail curve.
 */
using Rhino.Geometry;
using System.Drawing;
using Rhino.Display;
using EvroTra.Gumballs;
using EvroTra.Materials;
using EvroTra.Artistic.RhinoEmboss.Brushes;

namespace EvroTra.Geometry.Head
{
    public class HeadRing{

            private readonly HeadRingGeometry m_geometry;
            public bool DrawRingCurves;
            public GumballHeadRing Gumball;
            public EvsaVanMaterial HeadMaterial;
            private bool m_over;
            private bool m_selected;         

        public HeadRingGeometry Geometry
        {
            get { return m_geometry; }
        }

        public bool Selected
        {
            get { return m_selected; }
        }

        public bool Over
        {
            get { return m_over; }
        }

        public HeadRing(HeadRingParameters p, EvsaVanMaterial mat = null)
        {
            m_geometry = new HeadRingGeometry(p);
            
            // Without a given material, the library's default metal is used; the gumball starts at
            // the parameter position with a radius of half the rail diameter.
            if (mat == null)
            {
                Kernel.LibraryMaterial.GetDefaultMetalMaterial(out HeadMaterial);
            }
            else
                HeadMaterial = mat;
               

            Gumball = new GumballHeadRing(p.GemPlane, p.Position, m_geometry.Parameters.RailDiameter/2, p.Shape.Curve, p.XProfileSizeFactor, p.YProfileSizeFactor, p.ProfileOrientation);
        }
        
        /// <summary>
        /// Get curve of the ring
        /// </summary>
        public Curve GetRingCurve()
        {
            if (m_geometry.Rail == null)
                return null;
            return m_geometry.Rail;
        }

        public void Compute()
        {
            Geometry.Compute();
        }

        public void DrawConduit(DrawEventArgs e)
        {
            if (Geometry.Brep == null)
                return;
            // Wireframe draws only edges in the current layer color, and Shaded only surfaces in
            // the ring's material. Any other mode draws both, with the surfaces in dark gray.
            switch (e.Viewport.DisplayMode.EnglishName)
            {
                case ("Wireframe"):
                    e.Display.DrawBrepWires(Geometry.Brep, e.RhinoDoc.Layers.CurrentLayer.Color);
                    return;
                case ("Shaded"):
                    e.Display.DrawBrepShaded(Geometry.Brep, HeadMaterial.DisplayMaterial);
                    return;
                default:
                    e.Display.DrawBrepWires(Geometry.Brep, e.RhinoDoc.Layers.CurrentLayer.Color);
                    e.Display.DrawBrepShaded(Geometry.Brep, new DisplayMaterial(Color.DarkGray));
                    break;
            }
        }

        /// <summary>
        /// Debug the curves
        /// </summary>
        public void DrawCurves(DrawEventArgs e)
        {
            if (!DrawRingCurves)
                return;
            if (Geometry.Rail == null)
                return;
            // Hover takes precedence over selection: yellow when over, else red when selected,
            // else blue.
            e.Display.DrawCurve(Geometry.Rail, (Over) ? Color.Yellow : (Selected ? Color.Red : Color.Blue), 3);
        }

        /// <summary>
        /// Selection and the gumball's Enabled flag are kept equal here, in SetSelectedOver and in
        /// Unselect.
        /// </summary>
        public void SetSelected(bool sel)
        {
            m_selected = sel;
            Gumball.Enabled = m_selected;
        }

        public void SetOver(bool ov)
        {
            m_over = ov;
        }

        public void SetSelectedOver()
        {
            // Toggles selection only while the ring is hovered.
            if(Over)
            {
                m_selected = !m_selected;
                Gumball.Enabled = m_selected;
            }
        }

        public void Unselect()
        {
            m_selected = false;
            Gumball.Enabled = false;
        }

        public void SetNewDistance(double variation)
        {
            m_geometry.Parameters.Position += variation;
            Geometry.Compute();

            if (!Gumball.Dragging)
                Gumball.UpdatePosition(Geometry.Parameters.Position);
        }

        internal void SetNewDiameter(double variation)
        {
            // The variation is a change of radius, so the diameter moves by twice it: diameter 10
            // with variation 0.5 becomes 11, and the gumball radius becomes 5.5.
            m_geometry.Parameters.RailDiameter += variation*2;
            Geometry.Compute();

            if (!Gumball.Dragging)
                Gumball.UpdateRadius(Geometry.Parameters.RailDiameter/2);
        }

        public void SetNewProfile(BaseCurves baseCurve)
        {
            m_geometry.Parameters.Shape = baseCurve;
            // Unlike the incremental setters, this one updates the gumball's profile even during a
            // drag.
            Geometry.Compute();
            Gumball.NewProfile(Geometry.Parameters.Shape.Curve);
        }

        public void SetNewProfileParameters(double d, double d1, double orient)
        {
            m_geometry.Parameters.XProfileSizeFactor = d;
            m_geometry.Parameters.YProfileSizeFactor = d1;
            m_geometry.Parameters.ProfileOrientation = orient;
            Geometry.Compute();
            if (!Gumball.Dragging)
                Gumball.UpdateProfileParams(Geometry.Parameters.XProfileSizeFactor, Geometry.Parameters.YProfileSizeFactor, Geometry.Parameters.ProfileOrientation);
        }

        public void Dispose()
        {
            // Afterwards Gumball is null, so the selection methods and setters that use it must
            // not be called.
            Gumball.Dispose();
            Gumball = null;
        }

        public void SetNewRingParams(double diameter, double distToGirdle, double thick, double width, double orient)
        {
            // Takes absolute values rather than variations and updates the gumball
            // unconditionally; Gumball.Update receives the full diameter, where other calls pass
            // the radius.
            Geometry.Parameters.RailDiameter = diameter;
            Geometry.Parameters.Position = distToGirdle;
            m_geometry.Parameters.XProfileSizeFactor = thick;
            m_geometry.Parameters.YProfileSizeFactor = width;
            m_geometry.Parameters.ProfileOrientation = orient;
            Geometry.Compute();

            Gumball.Update(Geometry.Parameters.RailDiameter, Geometry.Parameters.Position, Geometry.Parameters.XProfileSizeFactor, Geometry.Parameters.YProfileSizeFactor, Geometry.Parameters.ProfileOrientation);
        }


    }
}
