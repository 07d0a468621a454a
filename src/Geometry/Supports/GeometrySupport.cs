/*
 * Builds Rhino Brep solids for printing supports and prepares meshes for them. Each support is
 * made of straight lofts between two circles, with spheres placed at the contact points. The lofts
 * go through the private CreateFromLoftAutomatic helper. The other methods pick a mesh from the
 * document, extrude its flattened outline into a slab, color its vertices by how far their normals
 * point downward, and lift the mesh so its lowest point sits at a given height. Several methods
 * read the active document's absolute tolerance, so an active RhinoDoc must exist when they are
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using EvroTra.Utils;
using EvroTra.Geometry;

namespace EvroTra.Geometry.Supports
{
    /// <summary>
    /// Stateless helpers. Every builder returns false when a circle cannot be converted to NURBS or
    /// a required loft fails, and passes its result out through a ref parameter.
    /// </summary>
    public static class GeometrySupport
    {
        /// <summary>
        /// Builds a vertical column from p1 down to its projection at Z = 0. The loft runs from a
        /// circle of diameter diam1 at p1 to a circle of diameter diam2 on the ground, and a sphere
        /// of diameter diam1 is placed at p1. With join set, the loft is capped and boolean-unioned
        /// with the sphere. Without join, both Breps are returned separately.
        /// </summary>
        public static bool SupportLineal(Rhino.Geometry.Point3d p1,double diam1,double diam2, bool join, ref Rhino.Geometry.Brep[] refBrep)
        {
            // Same X and Y as p1 but on the ground plane, so the column is always vertical. Both
            // circles lie parallel to world XY.
            Point3d p = new Point3d(p1.X, p1.Y, 0);
            Circle c = new Circle(p1, (diam1 / 2));
            Circle c1 = new Circle(p,(diam2/2));
            NurbsCurve circle1 = c.ToNurbsCurve();
            NurbsCurve circle2 = c1.ToNurbsCurve();
            if (circle1 == null) { return false; }
            if (circle2 == null) { return false; }
            List<Curve> curves = new List<Curve>();
            curves.Add(circle1.DuplicateCurve());
            curves.Add(circle2.DuplicateCurve());

            //Crear Esfera
            Sphere s = new Sphere(p1,(diam1/2));
            // The sphere has the same radius as the top circle, so it rounds off the contact end
            // of the column.
            NurbsSurface ss = s.ToNurbsSurface();
            
            //Crear Soporte
            List<Rhino.Geometry.Brep> breps = new List<Brep>();
            Rhino.Geometry.Brep soporte = null;
            if (!CreateFromLoftAutomatic(curves.ToArray(), ref soporte))
            {
                // refBrep is left untouched when the loft does not yield exactly one Brep.
                return false;
            }
             
            // Capping closes the open loft into a solid, which the boolean union needs. Without
            // join the open loft is returned as it is.
            breps.Add(join ? soporte.CapPlanarHoles(Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) : soporte);
            breps.Add(ss.ToBrep());

            // CreateBooleanUnion returns null on failure, which makes this method return false. In
            // the unjoined case the array always holds two items, so the method returns true.
            refBrep = join ? Rhino.Geometry.Brep.CreateBooleanUnion(breps, Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) : breps.ToArray();
            return refBrep != null;
        }

        /// <summary>
        /// Makes a single open loft between a circle of diameter diam1 at p1 and one of diameter
        /// diam2 at p2. Both circles lie parallel to world XY, whatever direction the segment from
        /// p1 to p2 takes. No sphere and no capping are added.
        /// </summary>
        public static bool SupportLineal(Rhino.Geometry.Point3d p1, Rhino.Geometry.Point3d p2, double diam1, double diam2, ref Rhino.Geometry.Brep refBrep)
        {
            Circle c = new Circle(p1, (diam1 / 2));
            Circle c1 = new Circle(p2, (diam2 / 2));
            NurbsCurve circle1 = c.ToNurbsCurve();
            NurbsCurve circle2 = c1.ToNurbsCurve();
            if (circle1 == null) { return false; }
            if (circle2 == null) { return false; }
            List<Curve> curves = new List<Curve>();
            curves.Add(circle1.DuplicateCurve());
            curves.Add(circle2.DuplicateCurve());

            //Crear Soporte
            return CreateFromLoftAutomatic(curves.ToArray(), ref refBrep);
        }

        /// <summary>
        /// Builds a tree support with a branch from each point to a common junction, plus a trunk
        /// from the junction to the ground. The junction pBase1 sits at half the lowest point's Z.
        /// For example, points whose lowest Z is 40 give a junction at Z 20, and the trunk runs
        /// from Z 20 to Z 0. Passing Point3d.Unset as pBase centres the trunk under the bounding
        /// box; otherwise the trunk uses pBase's X and Y.
        /// </summary>
        public static bool SupportTree(Point3d[] points, Point3d pBase, double d1, double d2, double d3, bool join, ref Rhino.Geometry.Brep[] breps)
        {
             List<Rhino.Geometry.Brep> localBreps = new List<Brep>();
            //Obtenir el bounding
             PointCloud pc = new PointCloud();
             pc.AddRange(points);
             // The accurate bounding box is used only for its centre and minimum Z.
             BoundingBox bb = pc.GetBoundingBox(true);
             Point3d pBase1;
             Point3d pBase2;
             if (pBase == Point3d.Unset)
             {
                 pBase1 = new Point3d(bb.Center.X, bb.Center.Y, bb.Min.Z / 2);
                 pBase2 = new Point3d(bb.Center.X, bb.Center.Y, 0);
             }
             else
             {
                 pBase1 = new Point3d(pBase.X, pBase.Y, bb.Min.Z / 2);
                 pBase2 = new Point3d(pBase.X, pBase.Y, 0);
             }

             // A branch whose loft fails is skipped without any notice. Only a failed NURBS
             // conversion aborts the whole method.
             foreach (Point3d p in points)
             {
                 //crear una circunferencia de soporte con base en pBase
                 Rhino.Geometry.Vector3d v = new Vector3d(p - pBase1);
                 // The plane's normal is the branch direction, so both circles are perpendicular
                 // to the branch and the loft is a straight, tapered strut from diameter d1 down
                 // to d2.
                 Rhino.Geometry.Plane plano = new Plane(p, v);
                 Circle c1 = new Circle(plano, p, (d1 / 2));
                 Circle c2 = new Circle(plano, pBase1, (d2 / 2));
                 NurbsCurve circle1 = c1.ToNurbsCurve();
                 NurbsCurve circle2 = c2.ToNurbsCurve();
                 if (circle1 == null) { return false; }
                 if (circle2 == null) { return false; }
                 List<Curve> curves = new List<Curve>();
                 curves.Add(circle1.DuplicateCurve());
                 curves.Add(circle2.DuplicateCurve());

                 //Crear cilindro de soporte
                 Rhino.Geometry.Brep soporte = null;
                 if (CreateFromLoftAutomatic(curves.ToArray(), ref soporte) && soporte != null)
                 {
                    
                     // The tip sphere is 1% smaller than the branch end radius, so the union does
                     // not have to merge two coincident surfaces.
                     Sphere s = new Sphere(p, (d1 / 2)*0.99);
                     NurbsSurface sp = s.ToNurbsSurface();
                     Brep spBrep = sp.ToBrep();

                     // With join, each branch is capped and unioned with its sphere on its own
                     // here. Everything is then unioned again at the end. A failed per-branch
                     // union drops that branch from the result.
                     if (join)
                     {
                         List<Brep> localBreps2 = new List<Brep>();
                         Brep soporte2 = soporte.DuplicateBrep();
                         soporte2 = soporte2.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                         localBreps2.Add(spBrep);
                         localBreps2.Add(soporte2);

                         Brep[] localBreps3 = Brep.CreateBooleanUnion(localBreps2, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                         if (localBreps3 != null)
                         {
                             localBreps.AddRange(localBreps3);
                         }
                     }
                     else
                     {
                         localBreps.Add(soporte.DuplicateBrep());
                         localBreps.Add(spBrep);
                     }
                 }
             }


             //Crear cilindro de soporte principal
             Circle c1p = new Circle(pBase1, (d2 / 2));
             Circle c2p = new Circle(pBase2, (d3/ 2));

             NurbsCurve circlep = c1p.ToNurbsCurve();
             NurbsCurve circle2p = c2p.ToNurbsCurve();
             if (circlep == null) { return false; }
             if (circle2p == null) { return false; }
             List<Curve> curvesp = new List<Curve>();
             curvesp.Add(circlep.DuplicateCurve());
             curvesp.Add(circle2p.DuplicateCurve());

             //Crear cilindro de soporte
             Rhino.Geometry.Brep soportep = null;
             // A failed trunk loft is skipped just like a failed branch, and the method still
             // returns true.
             if (CreateFromLoftAutomatic(curvesp.ToArray(), ref soportep) && soportep != null)
             {

                 // The 0.98 factor keeps the junction sphere slightly inside the trunk's top
                 // radius, for the same reason as the 0.99 on the tips.
                 Sphere s = new Sphere(pBase1, (d2 / 2) * 0.98);
                 NurbsSurface sp = s.ToNurbsSurface();
                 Brep spBrep = sp.ToBrep();

                 if (join)
                 {
                     List<Brep> localBreps2 = new List<Brep>();
                     Brep soporte2 = soportep.DuplicateBrep();
                     soporte2 = soporte2.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                     localBreps2.Add(spBrep);
                     localBreps2.Add(soporte2);

                     Brep[] localBreps3 = Brep.CreateBooleanUnion(localBreps2, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                     if (localBreps3 != null)
                     {
                         localBreps.AddRange(localBreps3);
                     }
                 }
                 else
                 {
                     localBreps.Add(soportep.DuplicateBrep());
                     localBreps.Add(spBrep);
                 }
             }



             if (join)
             {
                 // If the final union of all pieces fails, the separate pieces are returned
                 // instead, so join never causes a false result here.
                 Brep[] localBreps4 = Brep.CreateBooleanUnion(localBreps, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

                 breps = localBreps4 == null ? localBreps.ToArray() : localBreps4;
             }
             else
             {
                 breps = localBreps.ToArray();
             }

            return true;
        }

        /// <summary>
        /// Builds a vertical column at pBase's X and Y, with horizontal-ish branches from each
        /// point to the column. The column top is alçada when positive, otherwise the highest
        /// point's Z. Nothing is joined. The Breps come out as the column, then a branch and a
        /// sphere per point in ascending Z order, then a sphere at the column top.
        /// </summary>
        public static bool SupportVector(Point3d[] points, double alçada,Point3d pBase, double d1, double d2, double d3, ref Rhino.Geometry.Brep[] breps)
        {

            //Crear Soporte
            List<Rhino.Geometry.Brep> localBreps = new List<Brep>();

             //Obtenir el bounding
             PointCloud pc = new PointCloud();
             pc.AddRange(points);
             BoundingBox bb = pc.GetBoundingBox(true);

             Point3d pbase2 = new Point3d(pBase);
             // pbase2 copies pBase and only its Z is replaced, so the X and Y assignments below
             // keep the values it already has.
             pbase2.Z = (alçada > 0) ? alçada : bb.Max.Z;
             pbase2.X = pBase.X;
             pbase2.Y = pBase.Y;
             Circle c1 = new Circle(pbase2, (d2 / 2));
             Circle c2 = new Circle(pBase, (d3 / 2));
             NurbsCurve circle1 = c1.ToNurbsCurve();
             NurbsCurve circle2 = c2.ToNurbsCurve();
             if (circle1 == null) { return false; }
             if (circle2 == null) { return false; }
             List<Curve> curves = new List<Curve>();
             curves.Add(circle1.DuplicateCurve());
             curves.Add(circle2.DuplicateCurve());

             Rhino.Geometry.Brep soporte = null;
             // The column loft tapers from d2 at the top to d3 at pBase. A failed column loft is
             // the only loft failure that returns false.
             if (CreateFromLoftAutomatic(curves.ToArray(), ref soporte))
             {
                 if (soporte != null) { localBreps.Add(soporte.DuplicateBrep()); }
             }
             else { return false; }

             //Offset
             double offset = (pbase2.Z) / points.Length;

             double posZ = offset;

             List<Point3d> listpoints = new List<Point3d>(points);
             // Sorts by ascending Z with adjacent swaps. After every swap, setting i to -1 makes
             // the loop continue from index 0. For example, Z values 5, 3, 4 become 3, 5, 4 and
             // then 3, 4, 5.
             for (int i=0;i <= listpoints.Count-2;i++)
             {
                 Point3d next = listpoints[i + 1];
                 if (next.Z < listpoints[i].Z)
                 {
                     Point3d temp = new Point3d(listpoints[i]);
                     Point3d temp2 = new Point3d(listpoints[i + 1]);
                     listpoints[i] = temp2;
                     listpoints[i + 1] = temp;
                     i = -1;
                 }
             }

             
             foreach (Point3d p in listpoints)
             {
                //Punto debajo de p moviendo la seccion z
                Point3d pbelow = new Point3d(pBase.X,pBase.Y,posZ);
                // Tracing both tests, pbelow ends exactly 2 units below p whenever p.Z differs
                // from posZ. Only when they are equal does pbelow stay at posZ, level with p. So
                // posZ affects the branch only in that equal case.
                while (p.Z < pbelow.Z)
                {
                    pbelow.Z = p.Z-2;
                }

                if (p.Z > pbelow.Z)
                {
                    pbelow.Z = p.Z - 2;
                }

                

                 //crear una circunferencia de soporte con base en pBase
                 Rhino.Geometry.Vector3d v = new Vector3d(p - pbelow);
                 Rhino.Geometry.Plane plano = new Plane(p, v);
                 Circle c1p = new Circle(plano, p, (d1 / 2));
                 Circle c2p = new Circle(plano, pbelow, (d2 / 2));
                 NurbsCurve circlep = c1p.ToNurbsCurve();
                 NurbsCurve circle2p = c2p.ToNurbsCurve();
                 if (circlep == null) { return false; }
                 if (circle2p == null) { return false; }
                 List<Curve> curvesp = new List<Curve>();
                 curvesp.Add(circlep.DuplicateCurve());
                 curvesp.Add(circle2p.DuplicateCurve());

                 //Crear cilindro de soporte
                 Rhino.Geometry.Brep soportep = null;
                 if (CreateFromLoftAutomatic(curvesp.ToArray(), ref soportep) && soportep != null)
                 {
                     localBreps.Add(soportep.DuplicateBrep());
                 }
                 //Crear Esfera
                 Sphere s = new Sphere(p, (d1 / 2));
                 NurbsSurface ss = s.ToNurbsSurface();
                 // A sphere is added for every point, even when that point's branch loft failed.
                 localBreps.Add(ss.ToBrep().DuplicateBrep());

                 posZ+=offset;
             }

            //punto base
             Sphere se = new Sphere(pbase2, (d2 / 2));
             NurbsSurface sse = se.ToNurbsSurface();
             localBreps.Add(sse.ToBrep().DuplicateBrep());
            //lsit to array
             breps = localBreps.ToArray();

            return true;
        }

        /// <summary>
        /// Works like SupportVector, but with fixed values. The column stands on the world origin,
        /// the diameters are 5, 10 and 20, and the column top is at the highest point's Z. The
        /// PointCloud is used only for that maximum Z.
        /// </summary>
        public static bool SupportCurve(Point3d[] points, ref Rhino.Geometry.Brep[] breps)
        {

            //Crear Soporte
            List<Rhino.Geometry.Brep> localBreps = new List<Brep>();
            PointCloud pc = new PointCloud();
            pc.AddRange(points);            
            List<Point3d> listpoints = new List<Point3d>(points);

            Point3d pbase1 = new Point3d(0,0,0);
            Point3d pbase2 = new Point3d(0, 0, 0);
            Point3d pbase3 = new Point3d(0, 0, 0);
            double d1 = 5;
            double d2 = 10;
            double d3 = 20;            
    
            // pbase3 takes the origin's X and Y, so the column is vertical from the origin up to
            // the top of the points.
            pbase3.X = pbase1.X;
            pbase3.Y = pbase1.Y;
            pbase3.Z = pc.GetBoundingBox(true).Max.Z;

            Circle c1 = new Circle(pbase3, (d2 / 2));
            Circle c2 = new Circle(pbase1, (d3 / 2));
            NurbsCurve circle1 = c1.ToNurbsCurve();
            NurbsCurve circle2 = c2.ToNurbsCurve();
            if (circle1 == null) { return false; }
            if (circle2 == null) { return false; }
            List<Curve> curves = new List<Curve>();
            curves.Add(circle1.DuplicateCurve());
            curves.Add(circle2.DuplicateCurve());

            Rhino.Geometry.Brep soporte = null;
            if (CreateFromLoftAutomatic(curves.ToArray(), ref soporte))
            {
                if (soporte != null) { localBreps.Add(soporte.DuplicateBrep()); }
            }
            else { return false; }

            //Offset
            double offset = (pbase3.Z) / listpoints.Count;

            double posZ = offset;

            

            // The same restart-on-swap sort as in SupportVector leaves the points in ascending Z
            // order.
            for (int i = 0; i <= listpoints.Count - 2; i++)
            {
                Point3d next = listpoints[i + 1];
                if (next.Z < listpoints[i].Z)
                {
                    Point3d temp = new Point3d(listpoints[i]);
                    Point3d temp2 = new Point3d(listpoints[i + 1]);
                    listpoints[i] = temp2;
                    listpoints[i + 1] = temp;
                    i = -1;
                }
            }


            foreach (Point3d p in listpoints)
            {
                //Punto debajo de p moviendo la seccion z
                Point3d pbelow = new Point3d(pbase2.X, pbase2.Y, posZ);
                // As in SupportVector, pbelow ends 2 units below p unless p.Z equals posZ. Its X
                // and Y are the origin's, so every branch meets the central column.
                while (p.Z < pbelow.Z)
                {
                    pbelow.Z = p.Z - 2;
                }

                if (p.Z > pbelow.Z)
                {
                    pbelow.Z = p.Z - 2;
                }



                //crear una circunferencia de soporte con base en pBase
                Rhino.Geometry.Vector3d v = new Vector3d(p - pbelow);
                Rhino.Geometry.Plane plano = new Plane(p, v);
                Circle c1p = new Circle(plano, p, (d1 / 2));
                Circle c2p = new Circle(plano, pbelow, (d2 / 2));
                NurbsCurve circlep = c1p.ToNurbsCurve();
                NurbsCurve circle2p = c2p.ToNurbsCurve();
                if (circlep == null) { return false; }
                if (circle2p == null) { return false; }
                List<Curve> curvesp = new List<Curve>();
                curvesp.Add(circlep.DuplicateCurve());
                curvesp.Add(circle2p.DuplicateCurve());

                //Crear cilindro de soporte
                Rhino.Geometry.Brep soportep = null;
                if (CreateFromLoftAutomatic(curvesp.ToArray(), ref soportep) && soportep != null)
                {
                    localBreps.Add(soportep.DuplicateBrep());
                }
                //Crear Esfera
                Sphere s = new Sphere(p, (d1 / 2));
                NurbsSurface ss = s.ToNurbsSurface();
                localBreps.Add(ss.ToBrep().DuplicateBrep());

                posZ += offset;
            }

            //punto base
            Sphere se = new Sphere(pbase3, (d2 / 2));
            NurbsSurface sse = se.ToNurbsSurface();
            localBreps.Add(sse.ToBrep().DuplicateBrep());
            //lsit to array
            breps = localBreps.ToArray();

            return true;
        }

        /// <summary>
        /// Lofts the curves with straight sections and no closure. It succeeds only when the loft
        /// yields exactly one Brep, and then passes a duplicate out. On any other count the ref
        /// value is left unchanged.
        /// </summary>
        private static bool CreateFromLoftAutomatic(Curve[] curves, ref Rhino.Geometry.Brep breps)
        {  
            var curvesToLoft = new List<Curve>();         
            curvesToLoft.AddRange(curves);
            // The Point3d.Unset arguments mean the loft has no start or end point, only the given
            // curves.
            Rhino.Geometry.Brep[] brepsToUnion = Brep.CreateFromLoft(curvesToLoft, Point3d.Unset, Point3d.Unset, Rhino.Geometry.LoftType.Straight, false);
            if (brepsToUnion.Length == 1)
            {
                breps = brepsToUnion[0].DuplicateBrep();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prompts the user to select one mesh object, using a localized prompt string. On success
        /// it returns the mesh and its object id. id is Guid.Empty whenever the method returns
        /// false.
        /// </summary>
        public static bool GetMeshFromDocument(ref Mesh mesh,out Guid id)
        {
            Rhino.DocObjects.ObjRef obj_ref1;
            Rhino.Input.RhinoGet.GetOneObject(LanguageUI.GetWord(15823), false, Rhino.DocObjects.ObjectType.Mesh, out obj_ref1);
            id = Guid.Empty;
            if (obj_ref1 == null) { return false; }
             // mesh is overwritten before the null check. A selected object with no mesh therefore
             // leaves the caller's mesh null.
             mesh = obj_ref1.Mesh();
            if (mesh == null) { return false; }
            id = obj_ref1.ObjectId;
            return true;
        }

        /// <summary>
        /// Makes a flat slab of the mesh's footprint. The mesh outlines seen from world XY are
        /// flattened to Z = 0, merged, and extruded upward by thickness. bbox receives the combined
        /// bounds of the merged outlines. If merging fails, both shadowBreps and bbox keep their
        /// previous values.
        /// </summary>
        public static void CreateShadow(Mesh mesh,double thickness, ref Rhino.Geometry.Brep[]  shadowBreps ,ref BoundingBox bbox)
        {   
          
            //aplanar curvas de intersección eliminando booleanas de curvas  con gramil , unir todas las curvas en una curva y extruir  
            List<Curve> lstCurves = new List<Curve>();
            
            Polyline[] pl = mesh.GetOutlines(Plane.WorldXY);
            foreach (Polyline p in pl)
            {
                // Projection onto world XY sets every vertex's Z to 0, so all outlines lie in one
                // plane before the union.
                p.Transform(Transform.PlanarProjection(Plane.WorldXY));
                lstCurves.Add(p.ToNurbsCurve());
            }

            Curve[] joinedCurves;
            if (lstCurves.Count > 1)
            {
                // The curve boolean union merges overlapping outlines into their joint boundary. A
                // single outline is used as it is.
                joinedCurves = Curve.CreateBooleanUnion(lstCurves);         
            }
            else
            {
                joinedCurves = lstCurves.ToArray();    
            }


            if (joinedCurves == null) { return;}
                

            //mover curvas , creat brep y caparlo
            double height = thickness;
            Vector3d vector = new Vector3d(Plane.WorldXY.ZAxis);
            vector = vector * height;
            List<Rhino.Geometry.Brep> bb = new List<Rhino.Geometry.Brep>();
            foreach (Curve c in joinedCurves)
            {
                // Each outline is extruded along +Z by thickness and capped with a fixed 0.01
                // tolerance, giving one closed slab per outline.
                Surface surface = Surface.CreateExtrusion(c, vector);
                Brep brep = surface.ToBrep();
                brep = brep.CapPlanarHoles(0.01);
                bb.Add(brep);
            }

            //calcular bounding
            bbox= Rhino.Geometry.BoundingBox.Empty;
            foreach (Curve c in joinedCurves)
            {
                 bbox.Union(c.GetBoundingBox(false));
            }

        
            shadowBreps = bb.ToArray();
        }

        /// <summary>
        /// Recomputes the vertex normals and then rebuilds the vertex colors from scratch. Each
        /// vertex gets one color based on the angle between its normal and straight down (-Z).
        /// </summary>
        public static void ComputeMeshFaceAngleAnalyse(ref Mesh mesh)
        {
           
            if (mesh == null) { return; }

            //compute normals
            bool normals = mesh.Normals.ComputeNormals();  

            //set colors por default
            mesh.VertexColors.Clear();
       
            // A vertex on a face pointing straight down measures 0 degrees and turns red. A
            // vertical wall measures 90 degrees and turns green. The threshold is strictly greater
            // than 30 degrees, so exactly 30 is red.
            Rhino.Geometry.Vector3d VectorU = new Vector3d(0, 0, -1);

            // Colors are appended in vertex order after Clear, so color i always belongs to vertex
            // i.
            for(int i=0; i<mesh.Vertices.Count;i++)
            {
                    Rhino.Geometry.Vector3d v_normal = new Vector3d(mesh.Normals[i]);    
                    double angle =Rhino.Geometry.Vector3d.VectorAngle(v_normal, VectorU);                                 
                    if(Rhino.RhinoMath.ToDegrees(angle)>30)
                    {
                        int set_col = mesh.VertexColors.Add(System.Drawing.Color.Green);
                    }
                    else
                    {
                        int set_col = mesh.VertexColors.Add(System.Drawing.Color.Red);
                    }
            }
        
          
        }

        /// <summary>
        /// Translates the mesh vertically so that its lowest bounding-box Z equals height. For
        /// example, a minimum Z of -5 with height 2 gives a move of +7 along Z and a distance of 7.
        /// distance is the unsigned length of the move, and the applied transform is returned for
        /// reuse. For a null mesh the transform is Transform.Unset and distance is not changed.
        /// </summary>
        public static void SetMinZ(double height , ref Mesh mesh ,ref double distance,out Transform moveTransform)
        {
            moveTransform = Transform.Unset;
            if (mesh == null) { return; }

            //Set mesh to minZ
            BoundingBox bb = mesh.GetBoundingBox(true);
            // Both points share the bounding-box centre's X and Y, so the translation has no
            // horizontal part.
            Point3d p1 = new Point3d(bb.Center.X, bb.Center.Y, (double)height);
            Point3d p2 = new Point3d(bb.Center.X, bb.Center.Y, bb.Min.Z);
            moveTransform = Transform.Translation(p1 - p2);
            bool meshTransf =  mesh.Transform(moveTransform);
            distance = p2.DistanceTo(p1);


        }
    }

   
}
