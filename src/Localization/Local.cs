namespace EvroTra.Localization
{
    /// <summary>
    /// Strings of the licence setup dialog and the registry names it keeps the licence type under.
    /// </summary>
    public static class Local
    {
        public const string Your_license_has_been_activated__Enjoy_EvsaVan_ = "Your license has been activated. Enjoy EvsaVan!";
        public const string Please_click_on_Activate_button___ = "Please click on Activate button...";
        public const string Please_type_your_Product_Key_here___ = "Please type your Product Key here...";
        public const string License_Activated__Enjoy_EvsaVan_ = "License Activated. Enjoy EvsaVan!";
        public const string c_GoodDogPlain = "GoodDog Plain";
        public const string licenseType = "licenseType";
        public const string radioOption_Eval = "radioOption_Eval";
        public const string licenseUnlimited = "licenseUnlimited";
        public const string _at_ = "@";
        public const string _dot_ = ".";
    }
}
