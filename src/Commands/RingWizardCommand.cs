/*
 * Builds a ring from a finger diameter, a library profile and a typed profile width and height. A
 * RingWizard is created on the world ZX plane. The user then enters station numbers one at a time,
 * and each one goes to SelectProfile with the same parameters and template. The view is redrawn
 * before each prompt. Enter ends the loop, and any other non-number result disposes the wizard and
 * cancels. Otherwise the wizard is disposed and its brep, if any, is added.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Geometry;
using EvroTra.Objects.DynamicProfile;

namespace EvroTra.Commands
{
    /// <summary>
    /// Builds a ring swept round a finger circle from the profiles of the stations the user selects; the handles of the
    /// selected stations set their width and height. Enter adds the ring.
    /// </summary>
    public class RingWizardCommand : Command
    {
        public override string EnglishName
        {
            get { return "RingWizard"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            double diameter = 17;
            Result rc = RhinoGet.GetNumber("Finger diameter", true, ref diameter, 1, 100);
            if (rc != Result.Success)
                return rc;

            // An empty library leaves the default name empty.
            string name = Kernel.LibraryProfiles.Profiles.Count > 0 ? Kernel.LibraryProfiles.Profiles[0].Name : string.Empty;
            rc = RhinoGet.GetString("Profile", true, ref name);
            if (rc != Result.Success)
                return rc;
            ProfileTemplateCurve template = Kernel.LibraryProfiles.FindByName(name);
            if (template == null)
                return Result.Failure;

            var parameters = new ProfileParameters();
            // The width and height fields are passed by ref, so the typed values go straight into
            // the parameters, each in the range 0.1 to 100.
            rc = RhinoGet.GetNumber("Profile width", true, ref parameters.Witdh, 0.1, 100);
            if (rc != Result.Success)
                return rc;
            rc = RhinoGet.GetNumber("Profile height", true, ref parameters.Height, 0.1, 100);
            if (rc != Result.Success)
                return rc;

            var wizard = new RingWizard(diameter, Plane.WorldZX);
            var getStation = new GetInteger();
            getStation.SetCommandPrompt("Station to select (0 to 35), Enter when done");
            getStation.AcceptNothing(true);
            getStation.SetLowerLimit(0, false);
            // The limits keep typed numbers within the station indices 0 to Profilecount - 1.
            getStation.SetUpperLimit(RingWizard.Profilecount - 1, false);
            while (true)
            {
                // The redraw at the top of each pass shows both the starting state and every
                // selection made.
                doc.Views.Redraw();
                GetResult result = getStation.Get();
                if (result == GetResult.Nothing)
                    break;
                if (result != GetResult.Number)
                {
                    wizard.Dispose();
                    return Result.Cancel;
                }
                // Each number entered selects that station with the same parameters and template;
                // the same station can be given again.
                wizard.SelectProfile(getStation.Number(), parameters, template, false, true);
            }

            wizard.Dispose();
            // With no brep, nothing is added and the command fails.
            if (wizard.Brep == null)
                return Result.Failure;
            doc.Objects.AddBrep(wizard.Brep);
            doc.Views.Redraw();
            return Result.Success;
        }
    }
}
