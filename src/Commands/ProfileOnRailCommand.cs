/*
 * Places a profile at the start of a picked rail and sweeps it into a dynamic profile.
 * ProfilePlaceOneRail shows the profile, and the width, height and thickness options feed it new
 * parameter sets. After the loop the placement is disabled. Only Enter goes on: it builds a
 * flat-capped DynamicProfile from the placement's rail and profile, wraps it in a
 * DynamicProfileObject, adds that object and then calls MotherObjects.Watch.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Geometry;
using EvroTra.Objects;

namespace EvroTra.Commands
{
    /// <summary>
    /// Places the first library profile at the start of a picked rail, sized with its handles or typed; Enter sweeps it
    /// along the rail into a dynamic profile that follows the rail.
    /// </summary>
    public class ProfileOnRailCommand : Command
    {
        public override string EnglishName
        {
            get { return "ProfileOnRail"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            Result rc = RhinoGet.GetOneObject("Select rail curve", false, ObjectType.Curve, out objRef);
            if (rc != Result.Success)
                return rc;
            // Domain.Min is the curve parameter at the rail's start.
            var place = new ProfilePlaceOneRail(objRef.ObjectId, objRef.Curve().Domain.Min);
            // A null profile means the placement could not be made, so the command fails before
            // any prompt.
            if (place.CurveProfile == null)
                return Result.Failure;
            doc.Views.Redraw();

            // The options start from the placement's current values; width and height must stay at
            // or above 0.01, and thickness at or above 0.
            var width = new OptionDouble(place.Parameters.Witdh, true, 0.01);
            var height = new OptionDouble(place.Parameters.Height, true, 0.01);
            var thickness = new OptionDouble(place.Parameters.Thickness, true, 0.0);
            var go = new GetOption();
            go.SetCommandPrompt("Drag the handles of the profile, Enter to accept");
            go.AcceptNothing(true);
            go.AddOptionDouble("Width", ref width);
            go.AddOptionDouble("Height", ref height);
            go.AddOptionDouble("Thickness", ref thickness);
            GetResult result;
            while ((result = go.Get()) == GetResult.Option)
            {
                // A duplicate receives all three option values, even if only one changed, and
                // SetParameters hands it over as a whole.
                ProfilePlaceOneRailParameters parameters = place.Parameters.Duplicate();
                parameters.Witdh = width.CurrentValue;
                parameters.Height = height.CurrentValue;
                parameters.Thickness = thickness.CurrentValue;
                place.SetParameters(parameters);
                doc.Views.Redraw();
            }
            // The placement is disabled before either exit, so its display goes away on accept and
            // on cancel alike.
            place.Enable(false);
            // Only Enter, which arrives as Nothing, accepts; Escape or any other result cancels.
            if (result != GetResult.Nothing)
                return Result.Cancel;

            var profile = new DynamicProfile(objRef.ObjectId, place.CurveRail, new[] { place }, DynamicProfile.CapTypes.Flat);
            if (profile.Brep == null)
                return Result.Failure;
            doc.Objects.AddRhinoObject(new DynamicProfileObject(profile, profile.Brep));
            // Watch is called only after the new object is in the document.
            MotherObjects.Watch();
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
