/*
 * Measures the thickness of a mesh's wall interactively in a Rhino viewport. OnMouseMove casts the
 * view ray onto a private copy of the mesh and takes the hit nearest the camera as the start
 * point. It then shoots a line along that face's normal and keeps the closest other hit as the end
 * point. A left click in OnMouseDown stores that segment, with a random color, in the parallel
 * Lines and Colors lists. DrawOverlay is hooked to the display pipeline while Enabled is true and
 * draws every stored segment plus the live one, each labelled with its length.
 */
using System;
using System.Collections.Generic;
using Rhino;
using Rhino.UI;
using System.Drawing;
using Rhino.Geometry.Intersect;
using Rhino.Geometry;
using System.Windows.Forms;
using Rhino.Display;

namespace EvroTra.Analyze
{
    public class DynamicThickness : MouseCallback
    {

        private readonly List<Color> m_colors;
        private readonly List<Line> m_lines;
        private readonly Mesh m_mesh;
        private readonly DisplayBitmap m_tootltipGumball;
        private BoundingBox m_boundingBox;
        private bool m_enabled;
        private Point3d m_startPoint;
        private Point3d m_endPoint;

        public DynamicThickness(Mesh mesh)
        {
            // The copy gets its face normals computed and its bounding box cached without changing
            // the caller's mesh; the box diagonal later sets the length of the normal probe.
            m_mesh = mesh.DuplicateMesh();
            m_mesh.FaceNormals.ComputeFaceNormals();
            m_boundingBox = m_mesh.GetBoundingBox(true);
            m_lines = new List<Line>();
            m_colors = new List<Color>();
            m_tootltipGumball = new DisplayBitmap(Annotations.UiResources.TOOLTIP_GUMBALL1D);            
        }

        /// <summary>
        /// This hides the base Enabled with new, so the overlay is hooked or unhooked only when the
        /// property is set through a DynamicThickness reference.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                m_enabled = value;
                if (m_enabled)
                    DisplayPipeline.DrawOverlay += DrawOverlay;
                else
                    DisplayPipeline.DrawOverlay -= DrawOverlay;
            }
        }

        public List<Line> Lines
        {
            get { return m_lines; }
        }

        public List<Color> Colors
        {
            get { return m_colors; }
        }


        private void DrawOverlay(object _sender, DrawEventArgs _e)
        {

            // Entry i of Colors paints entry i of Lines; each label sits 35 pixels right of and
            // above the line's start on screen, formatted like 12.35 mm.
            for (int i = 0; i < Lines.Count; i++)
            {
                var line = Lines[i];
                _e.Display.DrawLine(line, Colors[i], 3);
                string s = String.Format("{0:0.00} mm", line.Length);
                var x = _e.Viewport.WorldToClient(line.From);
                var xx = new Point2d(x.X + 35, x.Y - 35);
                _e.Display.DrawSprite(m_tootltipGumball, xx, 75);
                _e.Display.Draw2dText(s, Colors[i], xx, true, 10);
                _e.Display.DrawPoint(line.From, PointStyle.ControlPoint, 4, Colors[i]);
                _e.Display.DrawPoint(line.To, PointStyle.ControlPoint, 4, Colors[i]);
            }

            // Point3d fields start at the origin, not Unset, so before the first mouse move both
            // points are equal and the zero-length check below skips drawing; the Unset check
            // covers moves where the ray hit no face.
            if (m_startPoint == Point3d.Unset || m_endPoint == Point3d.Unset)
                return;

            Line line2 = new Line(m_startPoint,m_endPoint);

            if (line2.Length < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
                return;

            _e.Display.DrawPoint(m_startPoint, PointStyle.ControlPoint, 4, Color.Purple);
            _e.Display.DrawPoint(m_endPoint, PointStyle.ControlPoint, 4, Color.Purple);

            _e.Display.DrawLine(line2, Color.Purple, 3);
            string ss = String.Format("{0:0.00} mm", line2.Length);
            var xxx = _e.Viewport.WorldToClient(m_startPoint);
            var xxxx = new Point2d(xxx.X + 35, xxx.Y - 35);
            _e.Display.DrawSprite(m_tootltipGumball, xxxx, 75);
            _e.Display.Draw2dText(ss, Color.Purple, xxxx, true, 10);
        }

        protected override void OnMouseDown(MouseCallbackEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // A click with no live measurement stores nothing; Random.Next(255) gives each channel
            // a value from 0 to 254.
            if (m_startPoint == Point3d.Unset || m_endPoint == Point3d.Unset)
                return;
            Random rand = new Random();
            Color color = Color.FromArgb(rand.Next(255), rand.Next(255), rand.Next(255));
            Lines.Add(new Line(m_startPoint,m_endPoint));
            Colors.Add(color);

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseCallbackEventArgs e)
        {
            if (m_mesh == null)
                return;

            Point mousePt = e.ViewportPoint;
            Line mouseLine;
            e.View.ActiveViewport.GetFrustumLine(mousePt.X, mousePt.Y, out mouseLine);

            mouseLine.Flip();
            int[] faceIds;
            var pts = Intersection.MeshLine(m_mesh, mouseLine, out faceIds);
            if (pts == null)
                return;
            var cameraLocation = e.View.ActiveViewport.CameraLocation;

            // Of all the ray hits, only the one closest to the camera is kept, along with its face
            // index; with no hits faceId stays -1.
            double distance = double.MaxValue;
            Point3d pt = Point3d.Unset;
            int faceId = -1;
            for (int j = 0; j < pts.Length; j++)
            {
                var point3D = pts[j];
                if (cameraLocation.DistanceTo(point3D) < distance)
                {
                    distance = cameraLocation.DistanceTo(point3D);
                    faceId = faceIds[j];
                    pt = point3D;
                }
            }

            // Both points are cleared before the checks, so moving off the mesh removes the live
            // measurement.
            m_startPoint = Point3d.Unset;
            m_endPoint = Point3d.Unset;

            if (faceId == -1)
                return;

            if (pt == Point3d.Unset)
                return;

            m_startPoint = pt;

            Vector3f normal = m_mesh.FaceNormals[faceId];
            normal.Unitize();
            // The probe reaches one bounding-box diagonal on each side of the hit along the face
            // normal, which crosses the whole mesh. With a diagonal of 50 and normal (0,0,1) at
            // the origin, it runs from (0,0,50) to (0,0,-50).
            Vector3d v = new Vector3d(normal.X, normal.Y, normal.Z) * m_boundingBox.Diagonal.Length;
            Line line2 = new Line(pt, -v * 2);
            line2.Transform(Transform.Translation(v));

            Point3d[] pts2 = Intersection.MeshLine(m_mesh, line2, out faceIds);

            double length = double.MaxValue;

            // The end point is the nearest hit on either side of the start that lies beyond the
            // model tolerance, which excludes the start's own hit; if no hit qualifies, the end
            // point stays Unset.
            foreach (var point3d in pts2)
            {
                double distance2 = m_startPoint.DistanceTo(point3d);
                if (distance2 < length)
                    if(distance2 > RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
                    {
                        m_endPoint = point3d;
                        length = distance2;
                    }
            }

            base.OnMouseMove(e);
        }

    }
}
