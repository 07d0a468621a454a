/*
 * Maps spoken aliases to command names and stores the map with SharpSerializer as one XML file per
 * application language identifier. Load reads the file for the current language. When none exists,
 * CreateDefaults fills the map and writes the file through Save, so later loads find it. The
 * constructor creates the storage folder that Save writes into.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Windows.Forms;
using EvroTra;
using Polenter.Serialization;

namespace EvroTra.Tools
{
    /// <summary>
    /// stores voice commands association
    /// </summary>
    [Serializable]
    public class VoiceCommands
    {
        #region Constructor
        public VoiceCommands()
        {
            Commands = new Dictionary<string, string>();
            if (!Directory.Exists(EvroTra.Kernel.Settings.FolderVoiceCommand))
                Directory.CreateDirectory(EvroTra.Kernel.Settings.FolderVoiceCommand);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Alias/Command
        /// i.e. "mirco peme"/"PowerMirror"
        /// </summary>
        public Dictionary<string, string> Commands { get; set; }
        #endregion

        #region Methods
        public void Load()
        {
            // The language identifier picks the file, so switching language switches to a separate
            // command set.
            int languageCode = Rhino.ApplicationSettings.AppearanceSettings.LanguageIdentifier;

            string fileName = Path.Combine(EvroTra.Kernel.Settings.FolderVoiceCommand
                ,"VoiceCommands_" + languageCode.ToString() + ".xml");

            // if file exist load and cast
            if (File.Exists(fileName))
            {
                SharpSerializer serialize = new SharpSerializer();
                Object obj = serialize.Deserialize(fileName);
                VoiceCommands ms = (VoiceCommands)obj;
                // A null result keeps the current map instead of replacing it.
                if (ms != null)
                    Commands = ms.Commands;
            }
            // otherwise create defaults
            else CreateDefaults(languageCode);

        }
        public void Save()
        {
            SharpSerializer serialize = new SharpSerializer();
            int languageCode = Rhino.ApplicationSettings.AppearanceSettings.LanguageIdentifier;

            string fileName =Path.Combine(Kernel.Settings.FolderVoiceCommand, "VoiceCommands_" + languageCode.ToString() + ".xml");
            serialize.Serialize(this, fileName);
        }
        public void CreateDefaults(int langId)
        {
            // Clearing first matters because Dictionary.Add throws on a key that is already
            // present.
            Commands.Clear();
            switch (langId)
            {
                // Identifier 1034 gets its own alias set; every other value falls back to the
                // default set.
                case 1034:
                    Commands.Add("mirror gold", "PowerMirror");
                    Commands.Add("draw sauer", "PowerLines");
                    Commands.Add("mede symbool", "PowerDimension");
                    Commands.Add("meet abstand", "PowerDistance");
                    Commands.Add("copied symbool", "PowerSymbol");
                    Commands.Add("kromm bogen", "RoundCorner");
                    // Saving right away creates the file, so the next Load reads it instead of
                    // rebuilding defaults.
                    Save();
                    break;
                default:
                    Commands.Add("mirror gold", "PowerMirror");
                    Commands.Add("draw lines", "PowerLines");
                    Commands.Add("dimension text", "PowerDimension");
                    Commands.Add("distance measure", "PowerDistance");
                    Commands.Add("copied symbol", "PowerSymbol");
                    Commands.Add("automatic fillet", "RoundCorner");
                    Save();
                    break;
            }
        }
        #endregion
    }
}
