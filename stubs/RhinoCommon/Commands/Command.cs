// RhinoCommon stand-in: Rhino.Commands.Command, Result, RunMode and MostRecentCommandDescription.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Rhino.Commands
{
  public enum Result
  {
    Success = 0,
    Cancel = 1,
    Nothing = 2,
    Failure = 3,
    UnknownCommand = 4,
    CancelModelessDialog = 5,
    ExitRhino = 0x0FFFFFFF
  }

  public enum RunMode
  {
    Interactive = 0,
    Scripted = 1
  }

  public partial class MostRecentCommandDescription
  {
    internal MostRecentCommandDescription(string displayString, string macro)
    {
      DisplayString = displayString;
      Macro = macro;
    }

    public string DisplayString { get; }
    public string Macro { get; }
  }

  public abstract partial class Command
  {
    // the commands that the host runs by their English names
    static readonly Dictionary<string, Command> s_commands = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);
    static readonly List<MostRecentCommandDescription> s_recent = new List<MostRecentCommandDescription>();

    protected Command()
    {
      var guid = GetType().GetCustomAttributes(typeof(GuidAttribute), false).OfType<GuidAttribute>().FirstOrDefault();
      // Without a Guid attribute the id here is new and random for each instance, whereas
      // RhinoCommon takes the command type's GUID, which stays the same.
      Id = guid != null ? new Guid(guid.Value) : Guid.NewGuid();
    }

    public abstract string EnglishName { get; }
    public virtual string LocalName => EnglishName;
    public Guid Id { get; }
    public PlugIns.PlugIn PlugIn { get; internal set; }
    public RunMode CurrentRunMode { get; private set; }

    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

    public static MostRecentCommandDescription[] GetMostRecentCommands() => s_recent.ToArray();

    public static bool IsCommand(string name) => s_commands.ContainsKey(name ?? string.Empty);

    internal static void Register(Command command) => s_commands[command.EnglishName] = command;

    internal static void Unregister(Command command)
    {
      if (s_commands.TryGetValue(command.EnglishName, out var c) && c == command)
        s_commands.Remove(command.EnglishName);
    }

    internal static Command Find(string englishName)
    {
      if (englishName != null && s_commands.TryGetValue(englishName, out var command))
        return command;
      return BuiltInCommand.Find(englishName);
    }

    internal Result Run(RhinoDoc doc, RunMode mode)
    {
      CurrentRunMode = mode;
      s_recent.Insert(0, new MostRecentCommandDescription(EnglishName, "_" + EnglishName));
      if (s_recent.Count > 20)
        s_recent.RemoveAt(s_recent.Count - 1);
      return RunCommand(doc, mode);
    }
  }
}
