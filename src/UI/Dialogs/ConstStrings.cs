/*
 * Fixed message texts that LicenseSetupDlg shows during activation: the progress text, the failure
 * question and its title, the web failure notice and the success line.
 */
namespace EvroTra.UI.Dialogs
{
    /// <summary>
    /// Strings of the licence activation.
    /// </summary>
    public static class ConstStrings
    {
        public const string Connecting_to_IXVANOR_Solutions_Server___ = "Connecting to IXVANOR Solutions Server...";
        /// <summary>
        /// Shown as a Yes/No question; Yes opens the web activation path.
        /// </summary>
        public const string Is_not_possible_to_connect_to_IXVANOR_Solutions_Server__Do_you_want_to_activate_by_web_ = "Is not possible to connect to IXVANOR Solutions Server. Do you want to activate by web?";
        public const string Activation_fail = "Activation fail";
        public const string Is_not_possible_to_activate_the_license_by_web__Please_contact_to_support_tdmsolutions_com = "Is not possible to activate the license by web. Please contact support.";
        public const string License_Activated__Enjoy_EvsaVan_ = "License Activated. Enjoy EvsaVan!";
    }
}
