using System.Collections.Generic;
using Rhino.Geometry;
using Rhino;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Clase estática que permite generar un bisel simple
    /// </summary>
    static public class BevelSimple
    {
        /// <summary>
        /// Generar un bisel simple de forma automática.
        /// </summary>
        static public Curve BevelSimpleA(Curve curve, double thinkness)
        {
            if (curve == null) return null;

            //! 2014/10/25. No admite curvas cerradas
            if (curve.IsClosed) return null;

            Plane p;
            if (!curve.TryGetPlane(out p))
                return null;

            //Calcular la curva base elevada
            Curve[] curve1 = curve.Offset(p, thinkness / 2.0,
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Smooth);

            //Calcular la curva base descendida
            Curve[] curve2 = curve.Offset(p, -thinkness / 2.0,
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, CurveOffsetCornerStyle.Smooth);

            if (curve1 == null || curve1.Length != 1) return null;
            if (curve2 == null || curve2.Length != 1) return null;

            Curve c1 = curve1[0].DuplicateCurve();
            Curve c2 = curve2[0].DuplicateCurve();

            //Calcular los círculos en los extremos
            Circle ca = new Circle(c1.PointAtStart, -c1.TangentAtStart, c2.PointAtStart);
            Circle cb = new Circle(c1.PointAtEnd, c1.TangentAtEnd, c2.PointAtEnd);

            // Calcular la curva entre los puntos del bisel
            LineCurve l1 = new LineCurve(c1.PointAtStart, c2.PointAtStart);
            LineCurve l2 = new LineCurve(c1.PointAtEnd, c2.PointAtEnd);

            List<Curve> listJoin = new List<Curve>() { c1, c2, l1, l2 };

            Curve[] curves = Curve.JoinCurves(listJoin, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            if (curves == null || curves.Length < 1) return null;

            // Colocar todas las curvas en la misma lista
            listJoin.Clear();
            listJoin.Add(ca.ToNurbsCurve());
            listJoin.Add(cb.ToNurbsCurve());
            listJoin.Add(curves[0]);

            Curve[] result = Curve.CreateBooleanUnion(listJoin);
            if (result == null) return null;

            if (result.Length == 1) return result[0];

            return null;
        }
    }
}
