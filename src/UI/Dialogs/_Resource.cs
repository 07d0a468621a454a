/*
 * Fixed English texts of the licence setup dialog: the captions of its three steps, the
 * contact-form labels and the button texts, all compile-time constants with no lookup by key or
 * language.
 */
namespace EvroTra.UI.Dialogs
{
    /// <summary>
    /// Strings of the licence setup dialog.
    /// </summary>
    public static class _Resource
    {
        public const string sStep_1___Select_license_type = "Step 1 - Select license type";
        public const string sStep_2___User_Information = "Step 2 - User Information";
        public const string sStep_3_Activation = "Step 3 Activation";
        public const string sBeta_License = "Beta License";
        public const string sI_have_my_Product_Key = "I have my Product Key";
        public const string sPlease_fill_in_the_contact_form = "Please fill in the contact form";
        public const string sName = "Name";
        public const string sCompany = "Company";
        public const string sEmail = "Email";
        public const string sPhone = "Phone";
        public const string sCountry = "Country";
        public const string sActivate = "Activate";
        /// <summary>
        /// Same text as UiStrings.Offline_Activation, but a separate constant, so changing one of
        /// the two leaves the other as it was.
        /// </summary>
        public const string Offline_Activation = "Offline Activation";
    }
}
