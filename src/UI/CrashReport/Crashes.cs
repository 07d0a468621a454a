/*
 * Opens a crash report dialog owned by the Rhino main window and suppresses repeat reports. The
 * dialog is filled with the assembly version, the license holder details, the most recent Rhino
 * commands and the exception text.
 */
using System;
using EvroTra.Licensing;
using System.Linq;
using System.Reflection;
using EvroTra.UI.CrashReport;
using System.Windows.Forms;
using Rhino.Commands;
using Rhino;
using Rhino.Runtime;

namespace EvroTra.UI.CrashReport
{
    public static class Crashes
    {
        #region Members

        private static CrashDlg _CrashDlg;
        private static string _LastException;

        #endregion
        public static bool SendCrashInfo(string ex)
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            string user = LicenseState.MyLicense.UserName;
            string email=LicenseState.MyLicense.Email;
            string company = LicenseState.MyLicense.Company;
            string country = LicenseState.MyLicense.Country;
            var recentCommands=Command.GetMostRecentCommands();

            var lastCommands=recentCommands.Select(i=>string.Format(
                "{0} Macro:{1}",i.DisplayString,i.Macro))
                .Aggregate(string.Empty,(concat,add)=>concat+add);
            // Returns false without a new dialog while the previous one is still visible, or when
            // the same exception text is reported again.
            if (_CrashDlg != null)
            {
                if (_CrashDlg.Visible)
                    return false;
                if (_LastException == ex)
                    return false;
            }
            // Recording the text before showing makes an immediate duplicate report return false.
            _LastException = ex;
            _CrashDlg = new CrashDlg(version.ToString(), user, email, company,
                country, lastCommands, ex);
            
            // show the dialog owned by the Rhino main window
            _CrashDlg.Show(RhinoApp.MainWindow());

            return true;
        }
    }
}
