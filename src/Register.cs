namespace EvroTra
{
    using System;
    using Microsoft.Win32;
    using System.Security;

    /// <summary>
    /// Manages read and write in CU and LM registry.
    /// </summary>
    public static class Register
    {
        /// <summary>
        /// Saves the specified value on the Current User in Rhino 4 registry.
        /// </summary>
        /// <param name="key">Name of the key.</param>
        /// <param name="value">Value to save.</param>
        /// <returns>True if success, false otherwise.</returns>
        public static bool SaveOnCU(string key, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // Make sure the subdirectory exists. If it doesn't, create it.
            // If we don't have the permission, return false.
            if (!CheckCu())
            {
                return false;
            }
    
            // Get the subkey
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(

                // The location of the subkey
                @"Software\McNeel\Rhinoceros\4.0\Install", 
                
                // Opening the subkey with read/write access.
                true);

            // Make sure the subkey exists
            if (rk == null)
            {
                // Return false because we don't have the permission (WINVISTA problems)
                return false;
            }

            // Set the data in the current registry subkey
            rk.SetValue(key, value);

            // Close the key, finish the function.
            rk.Close();

            // Return true, function done.
            return true;
        } // store a string on the current user (cu) location

        /// <summary>
        /// Saves the specified value on the Local Machine in Rhino 4 registry.
        /// </summary>
        /// <param name="key">Name of the key.</param>
        /// <param name="value">Value to save.</param>
        /// <returns>True if success, false otherwise.</returns>
        public static bool SaveOnLM(string key, string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }
 
                if (!CheckLm())
                {
                    return false;
                }

                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\McNeel\Rhinoceros\4.0\Install", true);
                if (rk != null)
                {
                    rk.SetValue(key, value);
                    rk.Close();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        } // store a string on the local machine (lm) location


        /// <summary>
        /// Loads a string from the Current User Rhino 4 registry.
        /// </summary>
        /// <param name="key">Name of the key.</param>
        /// <returns>the string value or string.empty if no value found.</returns>
        public static string LoadOnCU(string key)
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\McNeel\Rhinoceros\4.0\Install", false);
            string res = string.Empty;

            // Make sure the subdirectory exists
            if (rk != null)
            {
                res = rk.GetValue(key, string.Empty).ToString();
                rk.Close();
            }

            return res;
        } // load a string

        /// <summary>
        /// Load a string from the LocalMachine Rhino 4 registry subkey on this PC.
        /// </summary>
        /// <param name="key">key name</param>
        /// <returns>the string value or string.empty if no value found.</returns>
        public static string LoadOnLM(string key)
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\McNeel\Rhinoceros\4.0\Install", false);
                string res = string.Empty;

                // Make sure the subdirectory exists
                if (rk != null)
                {
                    // Get the object
                    object o = rk.GetValue(key);

                    // Check the object
                    if (o == null)
                    {
                        rk.Close();
                        return string.Empty;
                    }

                    res = (string)o; // Get the value
                    rk.Close();
                }

                return res;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        } // load a string

        /// <summary>
        /// Make sure the Rhino 4 Installation subkey in Current User hive exists or create it.
        /// If we don't have the permission, return false.
        /// </summary>
        /// <returns>true if key exists</returns>
        static bool CheckCu()
        {
            // Make sure the subkey exists. If it doesn't, create it.
            // If we don't have the permission, return false.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\McNeel\Rhinoceros\4.0\Install", true);
            if (rk == null)
            {
                rk = Registry.CurrentUser.CreateSubKey(@"Software\McNeel\Rhinoceros\4.0\Install");
 
                if (rk == null)
                {
                    return false;
                }
            }

            rk.Close();
            return true;
        } // was the open successful?

        /// <summary>
        /// Make sure the Rhino 4 Installation subkey in Local Machine hive exists or create it.
        /// If we don't have the permission, return false. 
        /// </summary>
        /// <returns>true if key exists</returns>
        static bool CheckLm()
        {
            // Make sure the subkey exists. If it doesn't, create it.
            // If we don't have the permission, return false.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\McNeel\Rhinoceros\4.0\Install", true);
            if (rk == null)
            {
                rk = Registry.LocalMachine.CreateSubKey(@"Software\McNeel\Rhinoceros\4.0\Install");

                if (rk == null)
                {
                    return false;
                }
            }

            rk.Close();
            return true;
        } // was the open successful?
    } // class
}
