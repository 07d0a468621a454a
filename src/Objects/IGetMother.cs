using System;
using Rhino.DocObjects;

namespace EvroTra.Objects
{
	/// <summary>
	/// A document object built from another one (its mother), rebuilt when the mother changes.
	/// </summary>
	public interface IGetMother
	{
		Guid GetMotherID();
		void NoMother();
		void NewMother(Guid id, bool update = true);
		RhinoObject OnMotherModified(RhinoObject mother);
	}
}
