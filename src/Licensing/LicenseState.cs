/*
 * Lazily creates a single License and exposes it statically; every read of IsValid rechecks it
 * and, when ShowDialog is set and the check fails, opens its activation dialog.
 */
namespace EvroTra.Licensing
{
    public static class LicenseState
    {
        private static bool m_val;
        public static bool ShowDialog = false;

        public static bool IsValid
        {
            get
            {
                m_val = isLicenseValid();
                if (!m_val)
                {
                    if(ShowDialog)
                    m_license.ShowActivationDialog();
                }
                return m_val;
            }
        }

        private static bool isLicenseValid()
        {
            if (m_license == null)
            {
                m_license = new License();
            }
            return m_license.IsValid();
        }

        /// <summary>
        /// Created on the first IsValid read; MyLicense and IsZooLicense need that read to have
        /// happened first.
        /// </summary>
        private static License m_license;

        public static License MyLicense
        {
            get { return LicenseState.m_license; }
        }
        
        public static bool IsZooLicense()
        {
            return m_license.IsZooLicense;
        }
    }
}
