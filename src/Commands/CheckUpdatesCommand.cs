/*
 * Queries the update server, reports a missing or invalid answer or a connection exception as
 * Failure, and otherwise prints the update details when any came back.
 */
namespace EvroTra.Commands
{
    using System;
    using EvroTra.Tools;
    using Rhino;
    using Rhino.Commands;

    /// <summary>
    /// Asks the update server for the latest version and tells whether an update is available.
    /// </summary>
    public class CheckUpdatesCommand : Command
    {
        public override string EnglishName
        {
            get { return "CheckUpdates"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            string[] info = null;
            try
            {
                // A false return means the server answered with nothing usable.
                if (!CheckUpdates.ConnectIXVANORServer(ref info))
                {
                    RhinoApp.WriteLine("The update server gave no valid answer.");
                    return Result.Failure;
                }
            }
            catch (Exception ex)
            {
                RhinoApp.WriteLine("The update server cannot be reached: {0}", ex.Message);
                return Result.Failure;
            }
            // If info is still null after a valid answer, nothing is printed and the command still
            // succeeds.
            if (info != null)
                RhinoApp.WriteLine("An update is available: {0} {1}", info[0], info[1]);
            return Result.Success;
        }
    }
}
