/*
 * The licence the setup dialogs fill and check: the user data, the product key and the computer key the
 * licence server gives on activation, kept in the registry. Every check asks the licence server library;
 * nothing here makes a licence valid by itself.
 */
using System;
using System.Globalization;
using QlmLicenseLib;
using EvroTra.UI.Dialogs;

namespace EvroTra.Licensing
{
    public class License
    {
        private const string ServerUrl = "LICENSE_SERVER_URL_PLACEHOLDER";
        private const string EvalProductKey = "EVAL_PRODUCT_KEY_PLACEHOLDER";

        private readonly QlmLicense m_qlm = new QlmLicense();
        private ELicenseStatus m_status = ELicenseStatus.EKeyInvalid;

        public License()
        {
            UserName = Load("licenseUserName");
            Company = Load("licenseCompany");
            Email = Load("licenseEmail");
            Phone = Load("licensePhone");
            Country = Load("licenseCountry");
            ProductKey = Load("licenseProductKey");
            ComputerKey = Load("licenseComputerKey");
        }

        public string UserName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Country { get; set; }
        public string ProductKey { get; set; }
        public string ComputerKey { get; set; }

        /// <summary>
        /// The licence is the plug-in's own, not one of Rhino's licence manager.
        /// </summary>
        public bool IsZooLicense
        {
            get { return false; }
        }

        public string MachineId
        {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// Validates the computer key, or the product key while there is none; returns the server library's message.
        /// </summary>
        public string CheckLicense()
        {
            string key = string.IsNullOrEmpty(ComputerKey) ? ProductKey : ComputerKey;
            string message = m_qlm.ValidateLicenseEx(key, MachineId);
            m_status = (ELicenseStatus)m_qlm.GetStatus();
            return message;
        }

        public bool IsValid()
        {
            CheckLicense();
            const ELicenseStatus refused = ELicenseStatus.EKeyInvalid | ELicenseStatus.EKeyProductInvalid |
                ELicenseStatus.EKeyVersionInvalid | ELicenseStatus.EKeyMachineInvalid | ELicenseStatus.EKeyExpired |
                ELicenseStatus.EKeyNeedsActivation;
            bool valid = (m_status & (ELicenseStatus.EKeyPermanent | ELicenseStatus.EKeyDemo)) != 0 && (m_status & refused) == 0;
            if (valid)
                Save();
            return valid;
        }

        /// <summary>
        /// True when the key is known to the server library but not activated on this computer yet.
        /// </summary>
        public bool IsNeededToBeActivate()
        {
            CheckLicense();
            return (m_status & ELicenseStatus.EKeyNeedsActivation) != 0;
        }

        public void SetEvalProductKey()
        {
            ProductKey = EvalProductKey;
            ComputerKey = string.Empty;
        }

        /// <summary>
        /// Asks the licence server to activate the product key on this computer; keeps the computer key it gives.
        /// </summary>
        public void ActivateLicense()
        {
            string response;
            m_qlm.ActivateLicense(ServerUrl, ProductKey, MachineId, Environment.MachineName,
                Info.GetVersion(), UserName, out response);
            string computerKey = string.Empty;
            string message = string.Empty;
            if (m_qlm.ParseResults(response, ref computerKey, ref message))
                ComputerKey = computerKey;
            Save();
        }

        public void ShowActivationDialog()
        {
            using (var dlg = new LicenseSetupDlg())
            {
                dlg.ShowDialog(Rhino.RhinoApp.MainWindow());
            }
        }

        /// <summary>
        /// The two-letter code of a country given by its name; empty when no country has that name.
        /// </summary>
        public static string GetCountryCode(string countryName)
        {
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo region;
                try
                {
                    region = new RegionInfo(culture.Name);
                }
                catch (ArgumentException)
                {
                    continue;
                }
                if (string.Equals(region.EnglishName, countryName, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(region.DisplayName, countryName, StringComparison.OrdinalIgnoreCase))
                    return region.TwoLetterISORegionName;
            }
            return string.Empty;
        }

        private static string Load(string name)
        {
            return Encryption.Decrypt(Register.LoadOnCU(name));
        }

        private void Save()
        {
            Register.SaveOnCU("licenseUserName", Encryption.Encrypt(UserName));
            Register.SaveOnCU("licenseCompany", Encryption.Encrypt(Company));
            Register.SaveOnCU("licenseEmail", Encryption.Encrypt(Email));
            Register.SaveOnCU("licensePhone", Encryption.Encrypt(Phone));
            Register.SaveOnCU("licenseCountry", Encryption.Encrypt(Country));
            Register.SaveOnCU("licenseProductKey", Encryption.Encrypt(ProductKey));
            Register.SaveOnCU("licenseComputerKey", Encryption.Encrypt(ComputerKey));
        }
    }
}
