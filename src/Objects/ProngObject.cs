/*
 * Wraps a finished prong brep as a custom document object that carries its ProngParameters and the
 * ID of the object it belongs to. The mother ID is set at construction, cleared by NoMother, or
 * replaced through NewMother, which only accepts IDs that resolve in the active document. Save
 * writes the class tag, mother ID and serialized parameters into the brep's user dictionary, so
 * they travel with the geometry. Document duplication copies the parameters, while the RGDuplicate
 * copies start with no mother.
 */
using System;
using EvroTra.Geometry.Prongs;
using Rhino;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.DocObjects.Custom;

namespace EvroTra.Objects
{
	/// <summary>
	/// Class that works as a RhinoObject associated to prongs.
	/// Prongs are composed of a ProngParameters and the final brep.
	/// The Guid represents the mother the prong is associated to.
	/// </summary>
	public class ProngObject: CustomBrepObject, IEvsaVanObject, ISave, IGetMother
	{
		/// <summary>
		/// Holds the prong's plane among other settings; OnTransform and RGDuplicate(Transform)
		/// move that plane in step with the brep so the two stay aligned.
		/// </summary>
		public ProngParameters Parameters;
		/// <summary>
		/// Guid.Empty marks a prong with no mother; NoMother and a failed NewMother both leave it
		/// so.
		/// </summary>
		private Guid _motherID;

		/// <summary>
		/// Empty constructor
		/// </summary>
		public ProngObject()
		{

		}
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public ProngObject(Brep brep, ProngParameters p, Guid mother)
		:
			base(brep)
		{
			Parameters = p;
			_motherID = mother;
		}
		
		/// <summary>
		/// Called when the mother has been modified. Prongs are not rebuilt.
		/// </summary>
		public RhinoObject OnMotherModified(RhinoObject mother, bool update = true)
		{
			return null;
		}

		/// <summary>
		/// Called when the mother has been modified. Prongs are not rebuilt.
		/// </summary>
		public RhinoObject OnMotherModified(RhinoObject mother)
		{
			return null;
		}
		#region IEvsaVanObject
		
		/// <summary>
		/// Returns the ID of the mother the prong is associated
		/// </summary>
		public Guid GetMotherID()
		{
			return _motherID;
		}
		
		/// <summary>
		/// Sets the mother ID as empty
		/// </summary>
		public void NoMother()
		{
			_motherID = Guid.Empty;
		}

		/// <summary>
		/// Sets the mother ID if the object exists in the document, otherwise it stays empty.
		/// </summary>
		public void NewMother(Guid id, bool update = true)
		{
			// Cleared first so that an ID not found in the active document leaves the prong with
			// no mother rather than the old one.
			_motherID = Guid.Empty;
            RhinoObject obj = RhinoDoc.ActiveDoc.Objects.Find(id);
            if (obj == null)
            {
                return;    
            }
			_motherID = id;
            // Its result is discarded; for prongs it returns null and nothing is rebuilt.
            OnMotherModified(obj);
		}

		/// <summary>
		/// Saves the Parameters and mother ID in the user dictionary of the brep.
		/// </summary>
		public void Save()
		{
			byte[] parameters = Parameters.Serialize();
			
			BrepGeometry.UserDictionary.Set(ObjectKeys.classname, ObjectKeys.type_Prong);
			BrepGeometry.UserDictionary.Set(ObjectKeys.motherID, _motherID);
			BrepGeometry.UserDictionary.Set(ObjectKeys.prongParameters, parameters);
		}
		#endregion
		
		/// <summary>
		/// Duplicates all data from a source RhinoObject.
		/// </summary>
		
		protected override void OnDuplicate(RhinoObject source)
		{
			// Sources of any other type are ignored entirely, including the base duplication.
			if (!(source is ProngObject))
			{
				return;
			}

			ProngObject pObj = (ProngObject)source;
			// Parameters come from Duplicate instead of sharing the source's reference, and the
			// mother ID is not copied here.
			Parameters = pObj.Parameters.Duplicate();
			base.OnDuplicate(source);
		}
		
		/// <summary>
		/// Returns "prong" as description
		/// </summary>
		public override string ShortDescription(bool plural)
		{
			if (plural)
			{
				return "prongs";
			}
			return "prong";
		}

		/// <summary>
		/// Called when the Prong is transformed.
		/// The plane of the prong is transformed.
		/// </summary>
		
		protected override void OnTransform(Transform transform)
		{
			// Return if the transformation is not a similarity
			if (transform.SimilarityType== TransformSimilarityType.NotSimilarity)
			{
				return;
			}
			// Reached only for similarity transforms, which keep the plane's axes orthonormal;
			// other transforms return before both this update and the base call.
			Parameters.PlaneProng.Transform(transform);
			base.OnTransform(transform);
		}
		
		/// <summary>
		/// Transformation required to all IEvsaVanObject
		/// </summary>
		public void RGTransform(Transform transform)
		{
			// Do nothing
		}

		/// <summary>
		/// Returns a duplicate of the object for IEvsaVanObject use
		/// </summary>
		public IEvsaVanObject RGDuplicate()
		{
			ProngParameters parameters = Parameters.Duplicate() as ProngParameters;
			Brep brep = BrepGeometry.DuplicateBrep() as Brep;

			ProngObject pObj = new ProngObject(brep, parameters, Guid.Empty);
			return pObj;
		}

		/// <summary>
		/// Returns a duplicate of the prong for IEvsaVanObject use. 
		/// Includes a transformation
		/// </summary>
		public IEvsaVanObject RGDuplicate(Transform trans)
		{
			ProngParameters parameters = Parameters.Duplicate() as ProngParameters;
			// Plane and brep get the same transform so the copy's settings still match its
			// geometry.
			parameters.PlaneProng.Transform(trans);
			Brep brep = BrepGeometry.DuplicateBrep() as Brep;
			brep.Transform(trans);

			ProngObject pObj = new ProngObject(brep, parameters, Guid.Empty);
			return pObj;
		}

		/// <summary>
		/// Returns the IEvsaVanObject type.
		/// </summary>
		public EvsaVanObjectTypes GetRGType()
		{
			return EvsaVanObjectTypes.Prong;
		}
	}
}
