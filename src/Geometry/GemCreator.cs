using System;
using System.Collections.Generic;
using System.Linq;
using EvroTra.Objects;
using Rhino.Geometry;
using EvroTra.Properties;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Clase estática que ofrece funciones y parámetros para la creación de
    /// objetos GemObject
    /// </summary>
    static public class GemCreator
    {
        static public GemObject CreateGem()
        {
            return new GemObject();
        }

        /// <summary>
        /// Define el plano inicial para la construccion de la gema
        /// </summary>
        static public Plane GetCurvePlane(Curve c)
        {
            List<Plane> planes = new List<Plane>();
            List<double> ancho = new List<double>();

            Plane basePlane;
            bool r = c.TryGetPlane(out basePlane);

            // Situar el plano base en el centro del bounding box de la curva
            basePlane.Origin = c.GetBoundingBox(true).Center;

            for (int i = 1; i <= 180; i++)
            {
                Plane t = new Plane(basePlane);
                bool v = t.Rotate((Math.PI * (double)i / 180.0), basePlane.Normal);
                planes.Add(t);
                BoundingBox bt = c.GetBoundingBox(t);
                ancho.Add(Math.Abs(bt.Max.X - bt.Min.X));
            }

            return planes[ancho.IndexOf(ancho.Max())];
        }

        static public Brep CreateGem(
            Curve curveIn,
            double table,
            double crown,
            double girdle,
            double pavillion,
            double size,
            Plane p)
        {
            Curve o = curveIn.DuplicateCurve();

            BoundingBox bb = o.GetBoundingBox(p);
            double aa = Math.Abs(bb.Max.X - bb.Min.X);
            if (aa == 0) return null;

            double sizeh = (size == -1.0) ? aa : size;

            double scaleFactor = sizeh / aa;
            o.Transform(Transform.Scale(p, scaleFactor, scaleFactor, 1.0));


            // Obtener la anchura y la altura
            BoundingBox b = o.GetBoundingBox(true);

            double w = Math.Abs(b.Max.X - b.Min.X);

            // Mover ambas curvas sobre el eje Z en la altura calculada para los planos de la
            // culeta
            NurbsCurve up = new NurbsCurve(o.ToNurbsCurve());
            double uHeight = w * girdle / 2.0;
            bool result = up.Transform(Transform.Translation(p.ZAxis * uHeight));

            NurbsCurve down = new NurbsCurve(o.ToNurbsCurve());
            down.Transform(Transform.Translation(p.ZAxis * -uHeight));

            // Crear curva para la tabla
            NurbsCurve top = new NurbsCurve(o.ToNurbsCurve());
            result = top.Transform(Transform.Scale(p, table, table, 1.0));

            // Calcular la altura de la corona y del pabellón
            double tHeight = uHeight + (w * crown);
            result = top.Transform(Transform.Translation(p.ZAxis * tHeight));

            Point3d bottom = b.Center;
            Point3d top2 = new Point3d(bottom);

            double bHeigth = uHeight + (w * pavillion);
            // Calcular la posición del pico inferior y superior para el lugeado
            bottom.Transform(Transform.Translation(-p.ZAxis * bHeigth));
            top2.Transform(Transform.Translation(p.ZAxis * tHeight));

            List<Curve> c = new List<Curve>();

            c.Add(top);
            c.Add(up);
            c.Add(down);

            Brep[] brep = Brep.CreateFromLoft(c, top2, bottom, LoftType.Straight, true);

            if (brep == null || brep.Length == 0) return null;

            return brep[0];
        }

        /// <summary>
        /// Parámetros por defecto de la construcción de una gema
        /// </summary>
        static public class DefaultParameters
        {
            public const double TablePc = 56;
            public const double CrownPc = 14;
            public const double GirdlePc = 3;
            public const double PavillionPc = 43;
        }
    }
}
