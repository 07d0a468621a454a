using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;

namespace EvroTra.Geometry
{
    /// <summary>
    /// A shell on a closed planar curve: a wall of ThicknessWall inside the curve, Height tall, closed on top by a roof
    /// of ThicknessRoof; open below.
    /// </summary>
    public static class ShellCurve
    {
        public static Brep ComputeBrep(ShellCurveParameters parameters, Curve curve)
        {
            Plane plane;
            if (curve == null || !curve.IsClosed || !curve.TryGetPlane(out plane))
                return null;
            double tolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            Curve inner = null;
            foreach (double distance in new[] { parameters.ThicknessWall, -parameters.ThicknessWall })
            {
                Curve[] offsets = curve.Offset(plane, distance, tolerance, CurveOffsetCornerStyle.Sharp);
                if (offsets != null && offsets.Length == 1 && (inner == null || offsets[0].GetLength() < inner.GetLength()))
                    inner = offsets[0];
            }
            if (inner == null)
                return null;

            Vector3d up = plane.ZAxis;
            up.Unitize();
            if (parameters.Flip)
                up.Reverse();
            Curve outerTop = curve.DuplicateCurve();
            outerTop.Translate(up * parameters.Height);
            Curve innerTop = inner.DuplicateCurve();
            innerTop.Translate(up * (parameters.Height - parameters.ThicknessRoof));

            // under the roof, down the inside of the wall, across its foot and up its outside
            Brep[] breps = Brep.CreateFromLoft(new List<Curve> { innerTop, inner, curve.DuplicateCurve(), outerTop },
                Point3d.Unset, Point3d.Unset, LoftType.Straight, false);
            if (breps == null || breps.Length == 0)
                return null;
            Brep shell = breps[0].CapPlanarHoles(tolerance) ?? breps[0];
            if (shell.SolidOrientation == BrepSolidOrientation.Inward)
                shell.Flip();
            return shell;
        }
    }
}
