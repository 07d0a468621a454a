/*
 * Builds a two-rail sweep through the RMA wrappers and adds the resulting breps to the active
 * document. The rails and profiles are first converted to OnCurve, and each rail is copied into a
 * poly edge. For each profile, a parameter is found on each edge, trying the profile's start
 * point, then its end, then its arc-length midpoint. That parameter is appended to the edge's
 * parameter list and evaluated to a pick point. Tolerances are then filled from the active
 * document before RhUtil.RhinoSweep2 runs, and each result is converted back to a RhinoCommon
 * Brep.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Geometry;
using Rhino.Runtime;

using RMA.OpenNURBS;
using RMA.Rhino;

namespace EvroTra.Geometry
{
    public static class TestSweep2
    {
        #region "Sweeps"

        /// <summary>
        /// Rail parameters are appended in the order of the profiles array, so both parameter lists
        /// line up index by index with the shape curves set later.
        /// </summary>
        public static void Sweep(Curve rail1, Curve rail2, Curve[] profiles)
        {
            List<OnCurve> OnProfiles = new List<OnCurve>();

            object rail1OnCurve = Interop.ToOnCurve( rail1 );
            object rail2OnCurve = Interop.ToOnCurve( rail2 );

            foreach (var prof in profiles)
            {
                //convertir de curve de rhino a curve de open nurbs
                var objProf = Interop.ToOnCurve(prof);

                //agregar a la lista de perfiles
                OnProfiles.Add(objProf as OnCurve);
            }

            RMA.OpenNURBS.OnCurve rail1OnCurve2 = rail1OnCurve as RMA.OpenNURBS.OnCurve;
            RMA.OpenNURBS.OnCurve rail2OnCurve2 = rail2OnCurve as RMA.OpenNURBS.OnCurve;

            RMA.Rhino.MArgsRhinoSweep2 args = new MArgsRhinoSweep2();

            MRhinoPolyEdge rail_edge0 = new MRhinoPolyEdge();
            MRhinoPolyEdge rail_edge1 = new MRhinoPolyEdge();

            // Each poly edge gets a duplicate of its rail rather than the converted rail itself.
            bool bok0 = rail_edge0.Append(rail1OnCurve2.DuplicateCurve());
            bool bok1 = rail_edge1.Append(rail2OnCurve2.DuplicateCurve());

            args.set_m_rail_curves(0, rail_edge0);
            args.set_m_rail_curves(1, rail_edge1);
            // The sweep is marked closed on every call, whatever the rails are.
            args.m_bClosed = true;

            List<OnCurve> profiles_copy = new List<OnCurve>();


            foreach (OnCurve p in OnProfiles)
            {
                // Profiles are duplicated again, so the curves handed to the sweep are separate
                // objects from the converted inputs.
                OnCurve profilesCopy = p.DuplicateCurve() as OnCurve;
                profiles_copy.Add(profilesCopy);

                double t0 = 0.0;

                bool profile_on_rail0 = rail1OnCurve2.GetClosestPoint(profilesCopy.PointAtStart(), ref t0);

                // Fallback chain for the first rail's parameter: the profile's start point, then
                // its end point, then the point halfway along its length. The next try runs only
                // if the previous GetClosestPoint returned false.
                if (!rail_edge0.GetClosestPoint(profilesCopy.PointAtStart(), ref t0))
                {
                    if (!rail_edge0.GetClosestPoint(profilesCopy.PointAtEnd(), ref t0))
                    {
                        double t = 0.0;
                        // GetNormalizedArcLengthPoint(0.5) gives the parameter at half the
                        // profile's arc length, and PointAt turns it into the point used for the
                        // last try.
                        bool thisletsTrye = profilesCopy.GetNormalizedArcLengthPoint(0.5, ref t);
                        bool okClosest = rail_edge0.GetClosestPoint(profilesCopy.PointAt(t), ref t0);
                    }
                }
                //calcular el origen de perfil en rail1
                On3dPoint on_rail0_point = new On3dPoint();
                // The parameter found on the edge is evaluated back to a 3D point. That point
                // becomes the rail's pick point, while t0 itself is appended to the rail's
                // parameter list.
                bool boolTry = rail_edge0.EvPoint(t0, ref on_rail0_point);
                //colocar el parametro y el punto en los resultados del sweep
                args.set_m_rail_pick_points(0, on_rail0_point);
                args.get_m_rail_params(0).Append(t0);

                double t1 = 0.0;

                // Same start, end, then midpoint fallback as above, run against the second poly
                // edge.
                if (!rail_edge1.GetClosestPoint(profilesCopy.PointAtStart(), ref t1))
                {
                    if (!rail_edge1.GetClosestPoint(profilesCopy.PointAtEnd(), ref t1))
                    {
                        double t = 0.0;
                        bool thisletsTrye = profilesCopy.GetNormalizedArcLengthPoint(0.5, ref t);
                        bool okClosest = rail_edge1.GetClosestPoint(profilesCopy.PointAt(t), ref t1);
                    }
                }
                //calcular el origen de perfil en rail2
                On3dPoint on_rail1_point = new On3dPoint();
                rail_edge1.EvPoint(t1, ref on_rail1_point);
                //colocar el parametro y el punto en los resultados del sweep
                args.set_m_rail_pick_points(1, on_rail1_point);
                args.get_m_rail_params(1).Append(t1);
            }

            On3dPoint on_pick_point0 = new On3dPoint();
            for(int i=0; i<2; i++)
            {
                if (args.get_m_rail_pick_points(i) == null)
                {
                    continue;
                }
                On3dPoint on_pick_pointi = args.get_m_rail_pick_points(i) as On3dPoint;
            }
           
            //Todas se agregan a m_shape_curves
            args.m_shape_curves = profiles_copy.ToArray() as IOnCurve[];
            // No simplification, a non-simple sweep, profiles not forced to equal height and a
            // rebuild count of 20. Refit and sweep tolerance both take the document's absolute
            // tolerance, and the angle tolerance is in radians.
            args.m_simplify = 0;
            args.m_bSimpleSweep = false;
            args.m_bSameHeight = false;
            args.m_rebuild_count = 20;
            args.m_refit_tolerance = RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance();
            args.m_sweep_tolerance = RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance();
            args.m_angle_tolerance = RhUtil.RhinoApp().ActiveDoc().AngleToleranceRadians();

            RhUtil.RhinoApp().Print(RhUtil.RhinoApp().ActiveDoc().UnitSystem().ToString());

            List<Brep> on_results = new List<Brep>();
            OnBrep[] on_results2 = null;
            // Results are read only when RhinoSweep2 reports success. Each brep is added to the
            // active document as a new object, and its id is printed to the command line.
            if (RMA.Rhino.RhUtil.RhinoSweep2(ref args , out on_results2 ))
            {
                foreach (OnBrep onbre in on_results2)
                {
                    Brep outB = Rhino.Runtime.Interop.FromOnBrep(onbre) as Brep;

                    Guid outObject = Rhino.RhinoDoc.ActiveDoc.Objects.AddBrep(outB);
                    RMA.Rhino.RhUtil.RhinoApp().Print(outObject.ToString());
                }
                
            }
        }
        #endregion"Sweeps"
    }
}
