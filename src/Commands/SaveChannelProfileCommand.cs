using System;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using EvroTra.Geometry;
using EvroTra.Libraries;

namespace EvroTra.Commands
{
	/// <summary>
	/// Saves a picked curve, drawn on the top plane from the wall's top to its foot, as a channel wall profile of the library.
	/// </summary>
	public class SaveChannelProfileCommand : Command
	{
		public override string EnglishName
		{
			get { return "SaveChannelProfile"; }
		}

		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			ObjRef curveRef;
			Result rc = RhinoGet.GetOneObject("Select profile curve", false, ObjectType.Curve, out curveRef);
			if (rc != Result.Success)
				return rc;
			string name = "Profile";
			rc = RhinoGet.GetString("Profile name", false, ref name);
			if (rc != Result.Success)
				return rc;

			ChannelProfile profile = new ChannelProfile(curveRef.Curve().DuplicateCurve(), Guid.NewGuid(), name);
			if (!profile.Save())
			{
				RhinoApp.WriteLine("A channel profile named {0} exists already", name);
				return Result.Failure;
			}
			Kernel.LibraryChannelProfiles = new LibraryChannelProfile();
			return Result.Success;
		}
	}
}
