using System;
using System.Net;
using Rhino;

namespace EvroTra.Tools
{
    public class CheckUpdates
    {
        public CheckUpdates()
        {
        }

        /// <summary>
        /// Try to get the last update version of EvsaVan from IXVANOR online update server. If the server gives no valid answer the return value is false.
        /// If return string["0"] is null or empty mean we are updated, else refer to version in that string.
        /// </summary>
        public static bool ConnectIXVANORServer(ref string [] info)
        {
            WebClient webClient = new WebClient();
            string response = webClient.DownloadString(Kernel.Settings.UpdateServerAddress);

            if (string.IsNullOrEmpty(response))
                return false;

            string[] substr = response.Split(new char[] { ';' });

            // Successful result must be 2 strings.
            if (substr.Length != 2)
                return false;

            String version = substr[0];
            String adds = substr[1];

            // if version is null or empty we are updated to latest version
            // no updates. Just return true without any Forms and informations
            if (string.IsNullOrEmpty(version) || string.IsNullOrEmpty(adds))
                if (Kernel.Settings.ShowUpdates)
                {
                    RhinoApp.Write(@"EvsaVan Advenced is up to date.");
                    return true;
                }

            // is not a valid string for self updates
            if (!_is_guid(version))
            {
                if (Kernel.Settings.ShowUpdates)
                    RhinoApp.Write(@"EvsaVan Advenced is up to date.");
                return true;
            }

            info = new string[2] {version, adds};

            return true;
        }


        private static bool _is_guid(string str)
        {
            Guid guid;
            return Guid.TryParse(str, out guid);
        }
    }
}
