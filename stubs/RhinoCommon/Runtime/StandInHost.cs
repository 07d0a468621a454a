// RhinoCommon stand-in: the host's part. Makes the document, loads a plug-in and its commands, runs script lines
// (commands, their answers, mouse lines) and captures the active view.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Rhino.Commands;
using Rhino.PlugIns;

namespace Rhino.Runtime
{
  public static partial class StandInHost
  {
    static readonly List<PlugIn> s_plugins = new List<PlugIn>();
    static readonly List<Command> s_commands = new List<Command>();

    /// <summary>A fresh RhinoDoc.ActiveDoc with one perspective view; the answer queue is emptied.</summary>
    public static RhinoDoc NewDocument()
    {
      ScriptQueue.Clear();
      UI.MouseCallback.LastWorldPoint = Geometry.Point3d.Unset;
      UI.MouseCallback.ButtonDown = false;
      BuiltInCommand.LastAdded = new List<Guid>();
      return RhinoDoc.CreateNew();
    }

    /// <summary>Creates the assembly's PlugIn subclass, calls its OnLoad and registers the assembly's commands.
    /// A load that fails writes its message and answers null.</summary>
    public static PlugIn LoadPlugIn(Assembly assembly)
    {
      var type = LoadableTypes(assembly).FirstOrDefault(t => typeof(PlugIn).IsAssignableFrom(t) && !t.IsAbstract);
      if (type == null)
      {
        Console.WriteLine("No plug-in class in " + assembly.GetName().Name);
        return null;
      }
      var plugin = (PlugIn)Activator.CreateInstance(type, true);
      plugin.m_assembly = assembly;
      string message = string.Empty;
      var rc = plugin.CallOnLoad(ref message);
      if (rc != LoadReturnCode.Success)
      {
        Console.WriteLine("Unable to load " + plugin.Name + ": " + message);
        return null;
      }
      s_plugins.Add(plugin);
      foreach (var t in LoadableTypes(assembly).Where(t => typeof(Command).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null))
      {
        var command = (Command)Activator.CreateInstance(t, true);
        command.PlugIn = plugin;
        Command.Register(command);
        s_commands.Add(command);
      }
      return plugin;
    }

    static IEnumerable<Type> LoadableTypes(Assembly assembly)
    {
      try
      {
        return assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException ex)
      {
        return ex.Types.Where(t => t != null);
      }
    }

    /// <summary>OnShutdown of the loaded plug-ins; their commands are no longer run.</summary>
    public static void Shutdown()
    {
      foreach (var plugin in Enumerable.Reverse(s_plugins).ToList())
        plugin.CallOnShutdown();
      s_plugins.Clear();
      foreach (var command in s_commands)
        Command.Unregister(command);
      s_commands.Clear();
    }

    /// <summary>Queues the lines, then until the queue is empty: a `mouse down|move|up|dblclick x,y,z` line goes to the
    /// enabled MouseCallbacks (and the views redraw); any other non-empty line runs as RhinoApp.RunScript(line, false).
    /// Answers false where a line could not be run as a command.</summary>
    public static bool RunScript(IEnumerable<string> lines)
    {
      ScriptQueue.Append(lines);
      bool ok = true;
      while (ScriptQueue.Count > 0)
      {
        var line = ScriptQueue.TakeFirst();
        if (ScriptQueue.IsMouseLine(line))
          ScriptQueue.HandleMouseLine(line, null);
        else if (!string.IsNullOrWhiteSpace(line))
          ok &= RhinoApp.RunScript(line, false);
      }
      return ok;
    }

    /// <summary>The English name of the last command run.</summary>
    public static string LastCommandName { get; private set; }

    /// <summary>The result of the last command run, as text ("Success", "Cancel", ...).</summary>
    public static string LastCommandResult => LastResult.ToString();

    /// <summary>The result of the last command run.</summary>
    public static Result LastResult { get; private set; } = Result.Nothing;

    internal static void SetLast(string commandName, Result result)
    {
      LastCommandName = commandName;
      LastResult = result;
    }

    /// <summary>DisplayPipeline.DrawToBitmap of the active view.</summary>
    public static Bitmap CaptureView(int width, int height)
    {
      var view = RhinoDoc.ActiveDoc?.Views?.ActiveView;
      return view == null ? null : Display.DisplayPipeline.DrawToBitmap(view.ActiveViewport, width, height);
    }
  }
}
