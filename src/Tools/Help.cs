/*
 * Opens the plug-in's help pages from inside Rhino. Both RunHelp overloads read Rhino's UI
 * language identifier and choose a localized help folder for it. They then run a Rhino
 * command-line script that opens the page. Any language not listed gets the default folder.
 */
namespace EvroTra.Tools
{
    using Rhino;
    using Rhino.ApplicationSettings;

    public class Help
    {
        /// <summary>
        /// These are Windows locale identifiers compared against
        /// AppearanceSettings.LanguageIdentifier. For example, 1029 is Czech and 2052 is Simplified
        /// Chinese.
        /// </summary>
        private const int Czech = 1029;
        private const int German = 1031;
        private const int Spanish = 1034;
        private const int French = 1036;
        private const int Italian = 1040;
        private const int Japanese = 1041;
        private const int Korean = 1042;
        private const int ChineseTraditional = 1028;
        private const int ChineseSimplified = 2052;

        public Help()
        {
        }

        /// <summary>
        /// Opens a named page. The argument is the page name without the ".html" extension, which
        /// is appended to it.
        /// </summary>
        public static void RunHelp(string html)
        {
            string s = null;
            // Null becomes empty. Double quotes, carriage returns and line feeds are removed
            // because the name is placed inside a quoted string in a one-line script. A quote or
            // line break would end that string or split the command.
            html = (html ?? string.Empty).Replace("\"", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
            int areaLanguageId = AppearanceSettings.LanguageIdentifier;
            switch (areaLanguageId)
            {
                case Spanish:
                    s = "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_es/" +
                        html + ".html\")";
                    break;

                case Japanese:
                    s = "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_ja/" + html +
                        ".html\")";
                    break;

                case German:
                    s = "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_de/" + html +
                        ".html\")";
                    break;

                case Italian:
                    s = "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_it/" + html +
                        ".html\")";
                    break;

                // French pages come from a different host from every other language.
                case French:
                    s = "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site-fr.example/help_fr/" + html +
                        ".html\")";
                    break;

                case Korean:
                    s = "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_ko/" + html +
                        ".html\")";
                    break;

                case Czech:
                    s = "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_cs/" + html +
                        ".html\")";
                    break;

                case ChineseSimplified:
                    s = "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_cn/" + html +
                        ".html\")";
                    break;

                case ChineseTraditional:
                    s = "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_tw/" + html +
                        ".html\")";
                    break;

                // English and any language not matched above use the unsuffixed help folder.
                default:
                    s = "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help/" + html + ".html\")";
                    break;
            }
            // The false argument runs the script without echoing it on Rhino's command line.
            RhinoApp.RunScript(s, false);
        }

        /// <summary>
        /// Opens the index page of the localized help. The language choice matches the overload
        /// that takes a page name, so a new language has to be added to both switches.
        /// </summary>
        public static void RunHelp()
        {
            string s = null;
            int areaLanguageId = AppearanceSettings.LanguageIdentifier;
            switch (areaLanguageId)
            {
                case Spanish:
                    s =
                        "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_es/index.html\")";
                    break;

                case Japanese:
                    s =
                        "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_ja/index.html\")";
                    break;

                case German:
                    s =
                        "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_de/index.html\")";
                    break;

                case Italian:
                    s =
                        "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_it/index.html\")";
                    break;

                case French:
                    s =
                        "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_fr/index.html\")";
                    break;

                case Korean:
                    s =
                        "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_ko/index.html\")";
                    break;

                case Czech:
                    s =
                        "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_cs/index.html\")";
                    break;

                case ChineseSimplified:
                    s =
                        "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_cn/index.html\")";
                    break;

                case ChineseTraditional:
                    s =
                        "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help_tw/index.html\")";
                    break;

                // Languages with no case fall back to the unsuffixed default folder, as in the
                // other overload.
                default:
                    s =
                        "_-RunPythonScript (Import System.Diagnostics on_Error_Resume_Next WshShell.Run\"http://help-site.example/help/index.html\")";
                    break;
            }
            // Also runs without echo, like the overload above.
            RhinoApp.RunScript(s, false);
        }
    }
}
