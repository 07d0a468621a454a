namespace EvroTra.Commands
{
    using EvroTra.Licensing;
    using Rhino;
    using Rhino.Commands;

    /// <summary>
    /// Opens the licence setup wizard and tells whether the licence is valid afterwards.
    /// </summary>
    public class LicenseCommand : Command
    {
        public override string EnglishName
        {
            get { return "License"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // The first read creates the licence the wizard fills.
            bool valid = LicenseState.IsValid;
            LicenseState.MyLicense.ShowActivationDialog();
            valid = LicenseState.IsValid;
            RhinoApp.WriteLine("License valid: {0}", valid);
            return valid ? Result.Success : Result.Failure;
        }
    }
}
