namespace EvroTra
{
    using System;
    using System.IO;

    /// <summary>
    /// Open the RGK help system
    /// </summary>
    public static class Help
    {
        /// <summary>
        /// Runs the help (needs CHM file compiled).
        /// </summary>
        /// <returns>T if the help was loaded correctly</returns>
        public static bool RunHelp()
        {
            // Get path of dll
            var path = System.Reflection.Assembly.GetExecutingAssembly().Location;

            // Make sure we get the folder
            path = Path.GetDirectoryName(path);

            if (path != null)
            {
                string helpFile = Path.Combine(path, "help.chm");
                string command = String.Format("-_NoTranslate_RunScript \"Help file:\n{0}\"", helpFile);

                if (!File.Exists(helpFile))
                {
                    return false;
                }

                Rhino.RhinoApp.RunScript(command, true);
            }

            return true;
        }
    }
}
