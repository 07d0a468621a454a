namespace EvroTra
{
    using System;
    using EvroTra.Licensing;
    using EvroTra.UI.CrashReport;
    using Rhino.PlugIns;
    using Rhino.Runtime;

    /// <summary>
    /// The plug-in: Rhino loads it, and it starts and stops the Kernel; an exception that a command throws goes to the
    /// crash report.
    /// </summary>
    public class EvroTraPlugIn : PlugIn
    {
        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            Kernel.Init();
            HostUtils.OnExceptionReport += OnExceptionReport;
            return LoadReturnCode.Success;
        }

        protected override void OnShutdown()
        {
            HostUtils.OnExceptionReport -= OnExceptionReport;
            Kernel.Dispose();
        }

        private static void OnExceptionReport(string source, Exception ex)
        {
            // The crash report reads the licence's user data, which the first IsValid read creates.
            bool valid = LicenseState.IsValid;
            Crashes.SendCrashInfo(ex.ToString());
        }
    }
}
