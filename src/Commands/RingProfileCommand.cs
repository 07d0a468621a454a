/*
 * Edits a library profile and saves it as a new library entry. The template is found by a typed
 * name, with the first library profile's name as the default. It is shown as a RingProfile on the
 * world XY plane, and one option prompt waits while its handles are dragged. The edited curve is
 * copied before the profile is disposed. On Enter, that copy is added to Kernel.LibraryProfiles
 * under a new name.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Geometry;

namespace EvroTra.Commands
{
    /// <summary>
    /// Shows a profile of the library at the origin; its handles set its width and height until Enter, and it is saved to
    /// the profile library under the typed name.
    /// </summary>
    public class RingProfileCommand : Command
    {
        public override string EnglishName
        {
            get { return "RingProfile"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // An empty library leaves the default empty, so the user must type a name.
            string name = Kernel.LibraryProfiles.Profiles.Count > 0 ? Kernel.LibraryProfiles.Profiles[0].Name : string.Empty;
            Result rc = RhinoGet.GetString("Profile", true, ref name);
            if (rc != Result.Success)
                return rc;
            ProfileTemplateCurve template = Kernel.LibraryProfiles.FindByName(name);
            // A name that matches no template fails the command.
            if (template == null)
                return Result.Failure;

            var profile = new RingProfile(Plane.WorldXY);
            profile.ProfileCurve = template;
            doc.Views.Redraw();

            var go = new GetOption();
            go.SetCommandPrompt("Drag the handles to set the width and the height, Enter when done");
            go.AcceptNothing(true);
            GetResult result = go.Get();
            // The curve is copied before Dispose, so the copy outlives the profile.
            Curve curve = profile.Curve.DuplicateCurve();
            profile.Dispose();
            doc.Views.Redraw();
            // Only Enter saves; Escape or any other result cancels.
            if (result != GetResult.Nothing)
                return Result.Cancel;

            // The suggested name adds " 1" to the source name, e.g. "Flat" gives "Flat 1".
            string newName = name + " 1";
            rc = RhinoGet.GetString("Name of the new profile", false, ref newName);
            if (rc != Result.Success)
                return rc;
            // The library's bool result decides between success and failure.
            return Kernel.LibraryProfiles.Add(new ProfileTemplateCurve(curve, newName)) ? Result.Success : Result.Failure;
        }
    }
}
