/*
 * Builds a channel along a picked rail. It collects a library wall profile, width, gem count and
 * end cap length into a copy of the channel's parameters, and sizes the channel's gem template to
 * the width. It then adds the channel brep and one gem object per gem.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using EvroTra.Geometry;
using EvroTra.Objects;

namespace EvroTra.Commands
{
	/// <summary>
	/// Lays a channel of a wall profile of the library (Default by Enter) along a picked rail, with its gems spaced along it and end caps.
	/// </summary>
	public class ChannelCommand : Command
	{
		public override string EnglishName
		{
			get { return "Channel"; }
		}

		protected override Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			ObjRef railRef;
			Result rc = RhinoGet.GetOneObject("Select rail curve", false, ObjectType.Curve, out railRef);
			if (rc != Result.Success)
				return rc;
			Channel channel = new Channel(railRef.ObjectId);
			// A channel that came up without parameters or a gem template cannot be edited, so the
			// command fails before any prompt.
			if (channel.Parameters == null || channel.GemTemplate == null)
				return Result.Failure;

			// The prompts edit a duplicate, which only replaces the channel's parameters once all
			// values are in.
			Channel.ChannelParameters parameters = channel.Parameters.Duplicate();
			string profileName = Strings.Default;
			rc = RhinoGet.GetString("Channel profile of the library (Enter for Default)", true, ref profileName);
			// Nothing (Enter) is accepted and keeps the Default name as the value.
			if (rc != Result.Success && rc != Result.Nothing)
				return rc;
			// The name is looked up in the library. An unknown name is reported and ends the
			// command with nothing added.
			ChannelProfile profile = Kernel.LibraryChannelProfiles.GetProfile(profileName);
			if (profile == null)
			{
				RhinoApp.WriteLine("No channel profile named {0} in the library", profileName);
				return Result.Failure;
			}
			double width = parameters.Width;
			rc = RhinoGet.GetNumber("Channel width", true, ref width, 0.1, 100.0);
			if (rc != Result.Success)
				return rc;
			int gems = parameters.GemElements;
			rc = RhinoGet.GetInteger("Number of gems", true, ref gems, 1, 1000);
			if (rc != Result.Success)
				return rc;
			double capLength = parameters.ChannelCapDistance;
			rc = RhinoGet.GetNumber("End cap length", true, ref capLength, 0.0, 100.0);
			if (rc != Result.Success)
				return rc;

			parameters.Width = width;
			parameters.GemElements = gems;
			parameters.ChannelCapDistance = capLength;
			parameters.Profile = profile;
			channel.Parameters = parameters;
			GemSize size;
			channel.GemTemplate.GetDefaultSizes(out size);
			// Scales the template so its Y girdle matches the channel width, keeping the girdle's
			// ratio. For example, a width of 2 with X girdle 1.5 and Y girdle 1 passes 2 / 1 × 1.5
			// = 3 to SetSize.
			size.SetSize(width / size.YGirdle * size.XGirdle);
			channel.GemsSize = size;

			// The brep is built from the parameters and gem size set above; if it is null, nothing
			// is added.
			Brep brep = channel.GetChannelBrep();
			if (brep == null)
				return Result.Failure;
			doc.Objects.AddBrep(brep);
			// Each gem of the channel becomes its own GemObject, added after the channel brep.
			foreach (Gem gem in channel.Gems)
				doc.Objects.AddRhinoObject(new GemObject(gem));
			doc.Views.Redraw();
			return Result.Success;
		}
	}
}
