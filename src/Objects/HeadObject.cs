/*
 * A finished head (prongs and rings united in one brep) as a document object that carries the
 * HeadObjectParameters it was made from and the ID of its gem. When the gem changes, the same
 * parameters build the head again on it (NewHead.CreateNewHeadObject).
 */
using System;
using EvroTra.Geometry.Head;
using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;

namespace EvroTra.Objects
{
	/// <summary>
	/// A head made by NewHead: its brep, its parameters and the gem (mother) it sits on.
	/// </summary>
	public class HeadObject : CustomBrepObject, ISave, IGetMother
	{
		public HeadObjectParameters Parameters;
		private Guid _motherID;

		public HeadObject()
		{
		}

		public HeadObject(Brep brep, Guid mother, HeadObjectParameters parameters)
			: base(brep)
		{
			Parameters = parameters;
			_motherID = mother;
		}

		/// <summary>
		/// Builds the head again on the changed gem.
		/// </summary>
		public RhinoObject OnMotherModified(RhinoObject mother)
		{
			IGem gem = mother as IGem;
			if (gem == null)
				return null;
			return NewHead.CreateNewHeadObject(Parameters, gem, _motherID);
		}

		public Guid GetMotherID()
		{
			return _motherID;
		}

		public void NoMother()
		{
			_motherID = Guid.Empty;
		}

		public void NewMother(Guid id, bool update = true)
		{
			_motherID = id;
		}

		/// <summary>
		/// Saves the parameters and the mother ID in the user dictionary of the brep.
		/// </summary>
		public void Save()
		{
			BrepGeometry.UserDictionary.Set(ObjectKeys.classname, "Head");
			BrepGeometry.UserDictionary.Set(ObjectKeys.motherID, _motherID);
			BrepGeometry.UserDictionary.Set("headParameters", Parameters.GetByteArray());
		}

		protected override void OnDuplicate(RhinoObject source)
		{
			HeadObject head = source as HeadObject;
			if (head == null)
				return;
			Parameters = head.Parameters.Duplicate();
			_motherID = head._motherID;
			base.OnDuplicate(source);
		}

		public override string ShortDescription(bool plural)
		{
			return plural ? "heads" : "head";
		}
	}
}
