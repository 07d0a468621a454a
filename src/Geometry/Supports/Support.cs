/*
 * Keeps the Breps that describe a support and turns them into meshes and a bounding box.
 * Subclasses fill _breps through setBreps. The Breps getter, GetMesh and JoinedMesh call it on
 * demand, so the geometry is built on first use. GetMesh caches its merged mesh in joinedMesh, and
 * assigning Breps clears that cache. JoinedMesh rebuilds on each call and asks for closed Breps,
 * while SelectObject is a separate static helper that prompts the user for a polysurface or mesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.Input;

namespace EvroTra.Geometry.Supports
{
    public abstract class Support
    {
        
        #region Constructors
        protected Support()
        {            
        }
        #endregion
        #region Properties

        /// <summary>
        /// Il Brep di base
        /// </summary>
        public Brep[] Breps { 
            // The first read asks the subclass to build the Breps; if setBreps leaves _breps null,
            // the next read tries again.
            get { if (_breps == null){ setBreps(); }  return _breps; }
            // Clearing joinedMesh makes the next GetMesh call mesh the new Breps instead of
            // returning the old cache.
            set { _breps = value; joinedMesh = null; }
        }
        #endregion
        #region Methods
        
        /// <summary>
        /// Restituisce la mesh sommando le mesh di tutti i Breps
        /// </summary>
        public Mesh GetMesh() 
        {
            if (_breps == null) { setBreps(); }
            if (joinedMesh == null)
            {
                Mesh m = new Mesh();
                if (_breps != null)
                {
                    if (_breps.Any())
                    {
                        foreach (Brep brep in _breps)
                        {
                            Mesh[] mArray = Mesh.CreateFromBrep(brep);
                            if (mArray == null)
                                continue;
                            foreach (Mesh mm in mArray)
                            {
                                m.Append(mm);
                            }
                        }
                    }
                }
                // An empty mesh, as when there are no Breps or none could be meshed, is not valid,
                // so nothing is cached, null is returned and the next call tries again.
                if (m.IsValid)
                    joinedMesh = m.DuplicateMesh();
                return joinedMesh;
            }
            else
                return joinedMesh;
            
        }
        /// <summary>
        /// Mesh joined dei Breps (joins the meshes of each brep, keeps the closed ones with outward orientation and unites them)
        /// </summary>
        public Mesh[] JoinedMesh()
        {
            // Asks the subclass for closed Breps on each call, since this method does not use the
            // joinedMesh cache.
            bool b = this.setBreps(true);

            List<Mesh> newMeshes = new List<Mesh>();
            if (this._breps == null || !this._breps.Any())
                return newMeshes.ToArray();
            foreach (Brep brep in this._breps)
            {
                Mesh[] meshTessellated = Mesh.CreateFromBrep(brep);
                if (meshTessellated == null)
                    continue;
                Mesh meshJoined = new Mesh();
                foreach (Rhino.Geometry.Mesh m in meshTessellated)
                {
                    meshJoined.Append(m);
                }

                // Open meshes are dropped, so only closed meshes with an inside reach the Boolean
                // union.
                if (meshJoined.IsClosed)
                {
                    int orientation = meshJoined.SolidOrientation();

                    // SolidOrientation gives -1 when the normals point inward; flipping faces and
                    // normals turns the solid outward before the union.
                    if (orientation == -1)
                    {
                        meshJoined.Flip(true, true, true);
                    }


                    newMeshes.Add(meshJoined);
                }
               
            }
            // A single closed mesh is returned as it is; two or more are united.
            if (newMeshes.Count > 1)
            {
                return Mesh.CreateBooleanUnion(newMeshes);
            }
            return newMeshes.ToArray(); ;
        }
        public BoundingBox GetBoundingBox()
        {
            // Starting from Unset lets the first Union take the first Brep's box; with no Breps
            // the result stays Unset.
            BoundingBox bb = BoundingBox.Unset;
            if (this.Breps != null)
            {
                if (this.Breps.Any())
                {
                    foreach (Brep sup in this.Breps)
                    {
                        bb.Union(sup.GetBoundingBox(true));
                    }
                }
            }
            return bb;
            
        }
        #endregion
        #region Functions

        /// <summary>
        /// Lets the user select a polysurface or mesh and returns it as a mesh
        /// </summary>        
        /// <param name="originalMesh">Object Mesh</param>
        /// <param name="selectedObjRef">Object Reference</param>
        /// <returns>Boolean</returns>
        public static Boolean SelectObject(out Rhino.Geometry.Mesh originalMesh, out Rhino.DocObjects.ObjRef selectedObjRef)
        {
            originalMesh = null;
            selectedObjRef = null;
            ObjRef geo_ref;
            Result rc = Rhino.Input.RhinoGet.GetOneObject("Select model", false, ObjectType.PolysrfFilter | ObjectType.Mesh, out geo_ref);
            // geo_ref is null when the user cancels or selects nothing.
            if (geo_ref == null)
                return false;
            selectedObjRef = geo_ref;
            // A mesh object is used directly; only a non-mesh selection is read as a Brep and
            // tessellated.
            Mesh M = geo_ref.Mesh();
            if (M == null)
            {
                Rhino.Geometry.Brep B = geo_ref.Brep();
                if (B == null)
                    return false;
                MeshingParameters meshingParameters = new MeshingParameters();
                // Edges between 0.2 and 1 model units with a refined grid give a fine tessellation
                // set here rather than by the document's mesh settings.
                meshingParameters.MinimumEdgeLength = 0.2;
                meshingParameters.MaximumEdgeLength = 1;
                meshingParameters.GridAngle = 0.6;
                meshingParameters.RefineGrid = true;

                Mesh [] V1 = Mesh.CreateFromBrep(B, meshingParameters);
                if (V1 == null)
                    return false;
                Mesh multiM = new Mesh();
                foreach (Mesh Mi in V1)
                {
                    multiM.Append(Mi);
                }
                // Duplicating gives the caller a mesh separate from the document object.
                originalMesh = multiM.DuplicateMesh();
            }
            else
            {
                originalMesh = M.DuplicateMesh();
            }
            return true;
        }
        #endregion

        #region Abstract methods

        /// <summary>
        /// Ritorna true se è stato definito il Brep, altrimenti torna falso
        /// </summary>
        /// <returns></returns>
        internal abstract bool setBreps(bool forceClosed = false);

        /// <summary>
        /// AAttiva o disattiva l'oggetto gumball
        /// </summary>
        /// <param name="enable"></param>
        public abstract void EnableGumballs(bool enable);
        #endregion

        #region internal and protected fileds
        internal Brep[] _breps = null;
        internal Mesh Mesh = null;
        /// <summary>
        /// Cache for GetMesh; null means not built yet or cleared by the Breps setter.
        /// </summary>
        internal Mesh joinedMesh = null;
        #endregion
    }
}
