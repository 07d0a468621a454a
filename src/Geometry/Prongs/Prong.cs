/*
 * One simple prong: its shape (a base curve) scaled to three radii and placed in the prong plane at
 * the table height (top), at the plane (middle, girdle) and at the pavilion depth below it (bottom),
 * lofted, capped (smooth cap on top when asked) and meshed.
 */
using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;

namespace EvroTra.Geometry.Prongs
{
    public class Prong
    {
        public const double ScaleFactor = 0.07;
        private readonly ProngParameters _parameters;
        private Mesh _prongMesh;
        private Curve _topCurve;
        private Curve _midCurve;
        private Curve _bottomCurve;

        public Prong(ProngParameters parameters)
        {
            _parameters = parameters;
        }

        public ProngParameters Parameters
        {
            get { return _parameters; }
        }

        public Mesh ProngMesh
        {
            get { return _prongMesh; }
        }

        public Curve TopCurve
        {
            get { return _topCurve; }
        }

        public Curve MidCurve
        {
            get { return _midCurve; }
        }

        public Curve BottomCurve
        {
            get { return _bottomCurve; }
        }

        /// <summary>
        /// Places the three profile curves.
        /// </summary>
        public void ComputeCurves()
        {
            if (_parameters.Shape == null)
                _parameters.Shape = Kernel.LibraryBaseCurves.GetDefaultBaseCurve();
            _topCurve = ProfileCurve(_parameters.RadiusTop, _parameters.TableHeight);
            _midCurve = ProfileCurve(_parameters.RadiusMid, 0);
            _bottomCurve = ProfileCurve(_parameters.RadiusBottom, -_parameters.PavillionHeight);
        }

        /// <summary>
        /// The solid of the prong, or null when the loft fails.
        /// </summary>
        public Rhino.Geometry.Brep Brep()
        {
            ComputeCurves();
            double tolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            Rhino.Geometry.Brep[] breps = Rhino.Geometry.Brep.CreateFromLoft(new List<Curve> { _bottomCurve, _midCurve, _topCurve },
                Point3d.Unset, Point3d.Unset, LoftType.Normal, false);
            if (breps == null || breps.Length == 0)
                return null;
            Rhino.Geometry.Brep brep = breps[0];
            if (_parameters.SmoothCap)
            {
                Point3d capPoint;
                Rhino.Geometry.Brep cap = CapPlannarCurve.DynamicCapCurve(_topCurve, _parameters.CapHeight, out capPoint,
                    _topCurve.GetBoundingBox(true).Center, ScaleFactor);
                if (cap != null)
                    brep.Join(cap, tolerance, true);
            }
            Rhino.Geometry.Brep capped = brep.CapPlanarHoles(tolerance);
            if (capped != null)
                brep = capped;
            if (brep.SolidOrientation == BrepSolidOrientation.Inward)
                brep.Flip();
            return brep;
        }

        /// <summary>
        /// Meshes the prong; an empty mesh and false when it has no solid.
        /// </summary>
        public bool ComputeMesh()
        {
            _prongMesh = new Mesh();
            Rhino.Geometry.Brep brep = Brep();
            if (brep == null)
                return false;
            Mesh[] meshes = Mesh.CreateFromBrep(brep);
            if (meshes == null)
                return false;
            foreach (Mesh mesh in meshes)
                _prongMesh.Append(mesh);
            return true;
        }

        private Curve ProfileCurve(double radius, double height)
        {
            Curve curve = _parameters.Shape.Curve.DuplicateCurve();
            BoundingBox box = curve.GetBoundingBox(true);
            curve.Translate(-box.Center.X, -box.Center.Y, -box.Center.Z);
            double scale = radius / ((box.Max.X - box.Min.X) / 2.0);
            curve.Transform(Transform.Scale(Plane.WorldXY, scale, scale, 1));
            curve.Rotate(_parameters.Orientation * 2 * System.Math.PI, Vector3d.ZAxis, Point3d.Origin);
            Plane plane = _parameters.PlaneProng;
            plane.Origin = plane.Origin + plane.ZAxis * height;
            curve.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            return curve;
        }
    }
}
