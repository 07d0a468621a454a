// QlmLicenseLib stand-in: the client side of the licence server library (QlmLicense, ELicenseStatus).
// It always refuses: it holds no key data, so it can verify no key, and it reaches no server, so it activates
// nothing. A key that is not empty is reported as waiting for activation; an empty one as invalid.
using System;

namespace QlmLicenseLib
{
    /// <summary>Status bits of the last validation.</summary>
    [Flags]
    public enum ELicenseStatus
    {
        EKeyInvalid = 1,
        EKeyProductInvalid = 2,
        EKeyVersionInvalid = 4,
        EKeyMachineInvalid = 8,
        EKeyExpired = 16,
        EKeyDemo = 32,
        EKeyPermanent = 64,
        EKeyNeedsActivation = 128
    }

    /// <summary>Validates and activates licence keys.</summary>
    public class QlmLicense
    {
        private ELicenseStatus m_status = ELicenseStatus.EKeyInvalid;

        /// <summary>Validates a product key or a computer key for a computer; GetStatus then tells the result.</summary>
        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            if (string.IsNullOrEmpty(licenseKey))
            {
                m_status = ELicenseStatus.EKeyInvalid;
                return "The license key is empty.";
            }

            m_status = ELicenseStatus.EKeyNeedsActivation;
            return "The license key needs to be activated.";
        }

        /// <summary>The status of the last ValidateLicenseEx as ELicenseStatus bits.</summary>
        public int GetStatus()
        {
            return (int)m_status;
        }

        /// <summary>Asks the licence server to activate a key for a computer; the server's answer is in response.</summary>
        public string ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName,
            string qlmVersion, string userData1, out string response)
        {
            response = string.Empty;
            return "Unable to connect to the license server.";
        }

        /// <summary>Reads the server's answer to an activation; true and the computer key when it activated the key.</summary>
        public bool ParseResults(string response, ref string computerKey, ref string message)
        {
            message = "The license server did not activate the license.";
            return false;
        }
    }
}
