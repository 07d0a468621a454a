/*
 * Builds a tapered, capped solid support that runs from a point picked on a mesh down to the mesh
 * surface below it, then lets the user reshape it with gumballs. GetSupport hooks two
 * display-pipeline handlers and runs a command-line pick loop that records the top center and the
 * diameters. Each pass calls GeneratesSupport, which projects straight down to find the base
 * center and lofts a circle at each end. After a successful pick, GetSupport creates three
 * one-dimensional gumballs and one planar gumball, and their events feed back into the shared
 * centers and diameters and rebuild the solid.
 */
namespace EvroTra.Geometry.Supports
{
    using Rhino;
    using Rhino.Display;
    using Rhino.Geometry;
    using Rhino.Geometry.Intersect;
    using Rhino.Input;
    using Rhino.Input.Custom;
    using EvroTra.Gumballs;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Keeps the top and the base as circle centers plus diameters in world XY; Point3d.Unset marks
    /// a center that is not known yet.
    /// </summary>
    public class SupportBridge : Support
    {
        #region attributs

        /// <summary>
        /// These are full diameters, while the width gumballs work with radii, so the handlers
        /// double a gumball distance and place handle ends half a diameter away along +X.
        /// </summary>
        Double _topDiameter, _baseDiameter;
        Point3d _topCenter, _baseCenter;
        /// <summary>
        /// These are assigned only in GetSupport after a successful pick and are null until then.
        /// </summary>
        Gumball1D _baseWidthGumball, _topWidthGumball, _heightGumball;
        GumballOnPlane _planeGumball;

        #endregion

        #region constructs

        /// <summary>
        /// Both centers start unset, so GeneratesSupport returns false until a point is picked;
        /// both diameters default to 0.5.
        /// </summary>
        public SupportBridge(Mesh mesh)
        {
            _topCenter = Point3d.Unset;
            _baseCenter = Point3d.Unset;

            Mesh = mesh;
            _topDiameter = 0.5;
            _baseDiameter = 0.5;
        }

        #endregion

        #region methodes

        /// <summary>
        /// Call this only after GetSupport has returned true, because the four gumballs are
        /// assigned only there.
        /// </summary>
        public override void EnableGumballs(bool enable)
        {
            _baseWidthGumball.EnableGumball = enable;
            _topWidthGumball.EnableGumball = enable;
            _heightGumball.EnableGumball = enable;
            _planeGumball.EnableGumball = enable;
        }

        public bool GetSupport()
        {
            // These handlers are hooked for the pick loop so each rebuilt preview is drawn and
            // kept inside the view's bounding box; both exits below unhook them.
            DisplayPipeline.CalculateBoundingBox += new EventHandler<CalculateBoundingBoxEventArgs>(this.DisplayPipeline_CalculateBoundingBox);
            DisplayPipeline.PostDrawObjects += new EventHandler<DrawEventArgs>(this.DisplayPipeline_PostDrawObjects);


            var bDz = Mesh.GetBoundingBox(true);

            GetPoint gp = new GetPoint();
            gp.SetCommandPrompt("Pick pick point");
            // Picks are restricted to the mesh, so the top center lies on its surface.
            gp.Constrain(Mesh, true);

            // howDeep feeds the top diameter and howWide feeds the base diameter.
            OptionDouble howDeep = new OptionDouble(_topDiameter);
            OptionDouble howWide = new OptionDouble(_baseDiameter);

            // The main get loop
            while (true)
            {
                // Clears the list of command-line options
                gp.ClearCommandOptions();

                int index1 = gp.AddOptionDouble("howDeep", ref howDeep);
                int index2 = gp.AddOptionDouble("howWide", ref howWide);

                //  Show the command-line option.
                int index = gp.AddOption("Select support points");

                // Get a result. This could be a point or an option.
                GetResult res = gp.Get();


                // Cancel or Enter ends the loop, and whatever was picked last decides the outcome
                // after it.
                if (res == GetResult.Cancel)
                {
                    break;
                }

                if (res == GetResult.Nothing)
                {
                    break;
                }
                // Test to see if the custom option index was picked.

                if (res == GetResult.Option)
                {
                    CommandLineOption option = gp.Option();
                    // Change the option.

                    int oi2 = option.Index;
                    // Any option other than the plain "Select support points" copies both option
                    // values into the diameters before the rebuild.
                    if (oi2 != index)
                    {
                        _topDiameter = howDeep.CurrentValue;
                        _baseDiameter = howWide.CurrentValue;
                    }
                    bool generateSupport = GeneratesSupport(false);

                    RhinoDoc.ActiveDoc.Views.Redraw();
                }

                if (res == GetResult.Point)
                {
                    _topCenter = gp.Point();
                    // Clearing the base makes GeneratesSupport search the mesh again below the new
                    // top.
                    _baseCenter = Point3d.Unset;
                    bool generateSupport = GeneratesSupport(false);

                    RhinoDoc.ActiveDoc.Views.Redraw();
                }
            }

            gp.Dispose();
            gp = null;

            // If no top was picked, or no mesh hit was found below it, the method removes the
            // handlers and returns false without creating gumballs.
            if (_topCenter == Point3d.Unset || _baseCenter == Point3d.Unset)
            {
                DisplayPipeline.CalculateBoundingBox -= new EventHandler<CalculateBoundingBoxEventArgs>(this.DisplayPipeline_CalculateBoundingBox);
                DisplayPipeline.PostDrawObjects -= new EventHandler<DrawEventArgs>(this.DisplayPipeline_PostDrawObjects);
                return false;
            }


            // Each width gumball runs from its center to a point half a diameter along +X, so its
            // distance is the radius; with the default 0.5, that handle sits 0.25 away.
            _baseWidthGumball = new Gumball1D(_baseCenter, new Point3d(_baseCenter.X + _baseDiameter / 2, _baseCenter.Y, _baseCenter.Z));
            _baseWidthGumball.OnDragging += new EventHandler(this.handlerCurrentPointChange);
            _baseWidthGumball.OnChange += new EventHandler(this.handlerCurrentPointChange);

            // The height gumball spans from base to top, and handlerHeightChange turns its
            // distance into the vertical rise.
            _heightGumball = new Gumball1D(_baseCenter, _topCenter);
            _heightGumball.OnDragging += new EventHandler(this.handlerHeightChange);
            _heightGumball.OnChange += new EventHandler(this.handlerHeightChange);

            _topWidthGumball = new Gumball1D(_topCenter, new Point3d(_topCenter.X + _topDiameter / 2, _topCenter.Y, _topCenter.Z));
            _topWidthGumball.OnDragging += new EventHandler(this.handlerTopWidthChange);
            _topWidthGumball.OnChange += new EventHandler(this.handlerTopWidthChange);

            // The planar gumball is a world-XY plane placed at the base center, so dragging it
            // moves the whole support.
            Plane pp = new Plane(Plane.WorldXY);
            pp.Origin = _baseCenter;
            _planeGumball = new GumballOnPlane(pp);
            _planeGumball.OnDragging += new EventHandler(this.handlerGumbalDisplacement);
            _planeGumball.OnChange += new EventHandler(this.handlerGumbalDisplacement);

            EnableGumballs(true);

            DisplayPipeline.CalculateBoundingBox -= new EventHandler<CalculateBoundingBoxEventArgs>(this.DisplayPipeline_CalculateBoundingBox);
            DisplayPipeline.PostDrawObjects -= new EventHandler<DrawEventArgs>(this.DisplayPipeline_PostDrawObjects);

            return true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Moves the base to the plane's origin and puts the top straight above it at its old
        /// height, which keeps the support vertical, then realigns all three 1D gumballs.
        /// </summary>
        void handlerGumbalDisplacement(object sender, EventArgs e)
        {
            _baseCenter = _planeGumball.CurrentPlane.Origin;

            _topCenter = new Point3d(_baseCenter.X, _baseCenter.Y, _topCenter.Z);

            bool generateSupport = GeneratesSupport(false);

            UpdateGumballs();
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        void handlerTopWidthChange(object sender, EventArgs e)
        {
            // Distance is the radius handle, so a distance of 0.3 becomes a diameter of 0.6.
            _topDiameter = _topWidthGumball.Distance * 2;
            bool generateSupport = GeneratesSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        void handlerHeightChange(object sender, EventArgs e)
        {
            // The top height is the base Z plus the gumball distance, with X and Y kept; for
            // example, a base at Z 2 and a distance of 5 put the top at Z 7.
            _topCenter = new Point3d(_topCenter.X, _topCenter.Y, _baseCenter.Z + _heightGumball.Distance);
            bool generateSupport = GeneratesSupport(false);

            // The top width handle moves with the top center so it stays half a diameter to +X.
            _topWidthGumball.SetValues(_topCenter, new Point3d(_topCenter.X + _topDiameter / 2, _topCenter.Y, _topCenter.Z));

            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        void handlerCurrentPointChange(object sender, EventArgs e)
        {

            _baseDiameter = _baseWidthGumball.Distance * 2;
            GeneratesSupport(false);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Re-seats the three 1D gumballs from the current centers and diameters; the planar
        /// gumball is left alone because it is the source of the move.
        /// </summary>
        private void UpdateGumballs()
        {
            _baseWidthGumball.SetValues(_baseCenter, new Point3d(_baseCenter.X + _baseDiameter / 2, _baseCenter.Y, _baseCenter.Z));
            _topWidthGumball.SetValues(_topCenter, new Point3d(_topCenter.X + _topDiameter / 2, _topCenter.Y, _topCenter.Z));
            _heightGumball.SetValues(_baseCenter, _topCenter);
        }

        /// <summary>
        /// forceClosed is passed through as the manual flag of GeneratesSupport, which that method
        /// does not read.
        /// </summary>
        internal override bool setBreps(bool forceClosed = false)
        {
            return GeneratesSupport(forceClosed);
        }

        internal bool GeneratesSupport(bool manual = false)
        {
            if (_topCenter == Point3d.Unset)
            {
                return false;
            }

            // With no base yet, a vertical segment from just below the top down to Z 0 is
            // intersected with the mesh, and the hit nearest the top becomes the base; starting
            // one model tolerance lower keeps the picked point itself from counting as a hit.
            if (_baseCenter == Point3d.Unset)
            {
                Point3d p01 = new Point3d(_topCenter);
                p01.Transform(Transform.Translation(new Vector3d(0, 0, -RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)));

                List<Point3d> points = new List<Point3d>();
                points.Add(p01);
                points.Add(new Point3d(p01.X, p01.Y, 0));
                PolylineCurve pl = new PolylineCurve(points);
                int[] li;
                Point3d[] intersecionPoints = Intersection.MeshPolyline(Mesh, pl, out li);
                if (intersecionPoints.Length > 0)
                {
                    // For example, a top at Z 10 with hits at Z 6 and Z 2 gives distances of 4 and
                    // 8, so the hit at Z 6 becomes the base.
                    var ll = intersecionPoints.ToDictionary(item => item.DistanceTo(_topCenter));
                    var min = ll.Min(kvp => kvp.Key);
                    _baseCenter = ll[min];
                }
                else
                {
                    // If the mesh has no hit between the top and Z 0, there is no base, so nothing
                    // is rebuilt.
                    return false;
                }
            }

            Plane plane = Plane.WorldXY;
            // Both circles lie in planes parallel to world XY through their own centers, and the
            // loft between them forms a tapered tube.
            Circle cl01 = new Circle(plane, _topCenter, _topDiameter / 2);
            Circle cl02 = new Circle(plane, _baseCenter, _baseDiameter / 2);
            NurbsCurve nurb01 = cl01.ToNurbsCurve();
            NurbsCurve nurb02 = cl02.ToNurbsCurve();

            if (nurb01 == null) return false;

            if (nurb02 == null) return false;

            List<Curve> cs = new List<Curve>();

            cs.Add(nurb01.DuplicateCurve());
            cs.Add(nurb02.DuplicateCurve());

            Brep br01 = null;
            bool ldld = Tools.CreateLoftBrep(cs.ToArray(), ref br01);

            // Either way, Breps ends up holding only the new loft; if the loft fails, the previous
            // breps are kept and processed again below.
            if (br01 != null)
            {
                if (_breps == null)
                {
                    Breps = new Brep[] { br01 };
                }
                else
                {
                    var bs = new List<Brep>();
                    bs.Add(br01);

                    Breps = bs.ToArray();
                }
            }


            // Capping closes the loft's planar circular ends, and any brep that cannot be capped
            // is dropped from Breps.
            List<Brep> breps03 = new List<Brep>();

            foreach (Brep brp in _breps)
            {
                Brep p = brp.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                if (p != null)
                {
                    breps03.Add(p);
                }
            }

            Breps = breps03.ToArray();

            // Flipping inward-facing solids leaves each stored solid with outward normals.
            foreach (Brep brep in _breps)
            {
                if (brep.SolidOrientation == BrepSolidOrientation.Inward)
                {
                    brep.Flip();
                }
            }

            return true;
        }

        /// <summary>
        /// While hooked, this shades every stored brep with the support material.
        /// </summary>
        internal void DisplayPipeline_PostDrawObjects(object sender, DrawEventArgs e)
        {
            if (_breps != null)
            {
                if (_breps.Any())
                {
                    foreach (Brep b in _breps)
                    {
                        e.Display.DrawBrepShaded(b, Tools.MaterialSupport);
                    }
                }
            }
        }

        internal void DisplayPipeline_CalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
            // Only the first brep is added, and after GeneratesSupport there is at most one.
            if (_breps != null && _breps.Count() > 0)
            {
                e.IncludeBoundingBox(_breps[0].GetBoundingBox(false));
            }
        }

        #endregion
    }
}
