/*
 * Reads the voice command table from Kernel.Settings, optionally sets one alias to a command and
 * saves the table, then prints every alias with its command.
 */
namespace EvroTra.Commands
{
    using System.Collections.Generic;
    using EvroTra.Tools;
    using Rhino;
    using Rhino.Commands;
    using Rhino.Input;

    /// <summary>
    /// Adds a spoken alias for a command to the voice command table of Rhino's language (Enter: none), saves the
    /// table and lists it.
    /// </summary>
    public class VoiceCommandsCommand : Command
    {
        public override string EnglishName
        {
            get { return "VoiceCommands"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            VoiceCommands voiceCommands = Kernel.Settings.VoiceCommands;
            string alias = string.Empty;
            Result rc = RhinoGet.GetString("Spoken alias", true, ref alias);
            // An empty alias, whether typed or from Enter, skips the edit but still lists the
            // table. Any result other than Success or Nothing ends the command.
            if (rc == Result.Success && !string.IsNullOrEmpty(alias))
            {
                string command = string.Empty;
                rc = RhinoGet.GetString("Command", false, ref command);
                if (rc != Result.Success)
                    return rc;
                // Indexing overwrites the command of an alias that already exists, so one alias
                // never maps to two commands.
                voiceCommands.Commands[alias] = command;
                voiceCommands.Save();
            }
            else if (rc != Result.Success && rc != Result.Nothing)
                return rc;

            foreach (KeyValuePair<string, string> pair in voiceCommands.Commands)
                RhinoApp.WriteLine("{0}: {1}", pair.Key, pair.Value);
            return Result.Success;
        }
    }
}
