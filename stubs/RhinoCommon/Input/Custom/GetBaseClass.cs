// RhinoCommon stand-in: Rhino.Input.Custom.GetBaseClass and the command line options; answers come from the host's queue.
using System;
using System.Collections.Generic;
using System.Globalization;
using Rhino.Geometry;
using Rhino.Runtime;

namespace Rhino.Input.Custom
{
  public partial class CommandLineOption
  {
    internal CommandLineOption(int index, string englishName)
    {
      Index = index;
      EnglishName = englishName;
    }

    public int Index { get; }
    public string EnglishName { get; }
    /// <summary>
    /// The local name is always the English name here; RhinoCommon gives the name in the current
    /// language.
    /// </summary>
    public string LocalName => EnglishName;
    internal OptionDouble Double;
    internal OptionInteger Integer;
    internal OptionToggle Toggle;
  }

  public partial class OptionDouble
  {
    public OptionDouble(double initialValue) { CurrentValue = initialValue; }
    public OptionDouble(double initialValue, double lowerLimit, double upperLimit)
    {
      CurrentValue = initialValue;
      m_lower = lowerLimit;
      m_upper = upperLimit;
    }
    public OptionDouble(double initialValue, bool setLowerLimit, double limit)
    {
      CurrentValue = initialValue;
      if (setLowerLimit)
        m_lower = limit;
      else
        m_upper = limit;
    }
    readonly double m_lower = double.MinValue, m_upper = double.MaxValue;
    public double CurrentValue { get; set; }
    internal bool TrySet(double value)
    {
      if (value < m_lower || value > m_upper)
        return false;
      CurrentValue = value;
      return true;
    }
  }

  public partial class OptionInteger
  {
    public OptionInteger(int initialValue) { CurrentValue = initialValue; }
    public OptionInteger(int initialValue, int lowerLimit, int upperLimit)
    {
      CurrentValue = initialValue;
      m_lower = lowerLimit;
      m_upper = upperLimit;
    }
    public OptionInteger(int initialValue, bool setLowerLimit, int limit)
    {
      CurrentValue = initialValue;
      if (setLowerLimit)
        m_lower = limit;
      else
        m_upper = limit;
    }
    readonly int m_lower = int.MinValue, m_upper = int.MaxValue;
    public int CurrentValue { get; set; }
    internal bool TrySet(int value)
    {
      if (value < m_lower || value > m_upper)
        return false;
      CurrentValue = value;
      return true;
    }
  }

  public partial class OptionToggle
  {
    public OptionToggle(bool initialValue, string offValue, string onValue)
    {
      CurrentValue = initialValue;
      OffValue = offValue;
      OnValue = onValue;
    }
    public bool CurrentValue { get; set; }
    internal string OffValue { get; }
    internal string OnValue { get; }
  }

  public abstract partial class GetBaseClass : IDisposable
  {
    readonly List<CommandLineOption> m_options = new List<CommandLineOption>();
    CommandLineOption m_option;
    string m_prompt = string.Empty;
    internal Point3d m_point = Point3d.Unset;
    internal double m_number = RhinoMath.UnsetValue;
    internal string m_string;
    internal GetResult m_result = GetResult.NoResult;
    internal bool m_accept_nothing, m_accept_number, m_accept_string, m_accept_point;
    internal bool m_accept_zero_number = true;

    public void SetCommandPrompt(string prompt) { m_prompt = prompt ?? string.Empty; }
    /// <summary>
    /// The default is ignored and never shown in the prompt, unlike RhinoCommon, which displays it.
    /// </summary>
    public void SetCommandPromptDefault(string defaultValue) { }
    internal string Prompt => m_prompt;

    public void AcceptNothing(bool enable) { m_accept_nothing = enable; }
    public void AcceptNumber(bool enable, bool acceptZero)
    {
      m_accept_number = enable;
      m_accept_zero_number = acceptZero;
    }
    public void AcceptString(bool enable) { m_accept_string = enable; }
    public void AcceptPoint(bool enable) { m_accept_point = enable; }
    /// <summary>
    /// Undo is never offered as an answer in this stub, whereas RhinoCommon can return
    /// GetResult.Undo when it is enabled.
    /// </summary>
    public void AcceptUndo(bool enable) { }
    public void AcceptEnterWhenDone(bool enable) { m_accept_nothing = enable; }

    public int AddOption(string englishOption) => Add(new CommandLineOption(m_options.Count + 1, englishOption));
    /// <summary>
    /// The option value text is dropped, so the option has only its name, unlike RhinoCommon, which
    /// shows the value beside it.
    /// </summary>
    public int AddOption(string englishOption, string englishOptionValue) => AddOption(englishOption);
    public int AddOptionDouble(string englishName, ref OptionDouble numberValue) => Add(new CommandLineOption(m_options.Count + 1, englishName) { Double = numberValue });
    /// <summary>
    /// The prompt argument is ignored in this stub; RhinoCommon uses it when asking for the
    /// option's number.
    /// </summary>
    public int AddOptionDouble(string englishName, ref OptionDouble numberValue, string prompt) => AddOptionDouble(englishName, ref numberValue);
    public int AddOptionInteger(string englishName, ref OptionInteger intValue) => Add(new CommandLineOption(m_options.Count + 1, englishName) { Integer = intValue });
    /// <summary>
    /// As with the double overload, the prompt is dropped here.
    /// </summary>
    public int AddOptionInteger(string englishName, ref OptionInteger intValue, string prompt) => AddOptionInteger(englishName, ref intValue);
    public int AddOptionToggle(string englishName, ref OptionToggle toggleValue) => Add(new CommandLineOption(m_options.Count + 1, englishName) { Toggle = toggleValue });
    int Add(CommandLineOption option)
    {
      m_options.Add(option);
      return option.Index;
    }
    public void ClearCommandOptions() => m_options.Clear();

    public CommandLineOption Option() => m_option;
    public int OptionIndex() => m_option?.Index ?? -1;
    public Point3d Point() => m_point;
    public double Number() => m_number;
    public string StringResult() => m_string;
    public GetResult Result() => m_result;
    public Commands.Result CommandResult() => ToCommandResult(m_result);

    internal static Commands.Result ToCommandResult(GetResult result)
    {
      switch (result)
      {
        case GetResult.Cancel:
        case GetResult.NoResult: return Commands.Result.Cancel;
        case GetResult.Nothing: return Commands.Result.Nothing;
        default: return Commands.Result.Success;
      }
    }

    /// <summary>
    /// Nothing is released here; RhinoCommon's Dispose frees the underlying native get object.
    /// </summary>
    public void Dispose() { }

    /// <summary>Where a subclass reads an answer it takes: the result, or null when the answer does not fit.</summary>
    internal abstract GetResult? ParseAnswer(string answer);

    /// <summary>Enter where nothing else takes it.</summary>
    internal virtual GetResult Enter() => m_accept_nothing ? GetResult.Nothing : GetResult.Cancel;

    /// <summary>Takes answers from the host's queue until one fits; an empty queue cancels.</summary>
    internal GetResult Ask(GetPoint waiting = null)
    {
      m_option = null;
      while (true)
      {
        var answer = ScriptQueue.NextAnswer(waiting, out bool byMouse);
        if (byMouse)
          return m_result = GetResult.Point;
        if (answer == null)
          return m_result = GetResult.Cancel;
        if (answer.Length == 0)
          return m_result = Enter();
        var option = TryOption(answer, out bool needValue, out string value);
        if (option != null)
        {
          if (needValue)
            value = ScriptQueue.NextAnswer(null, out _);
          if (SetOptionValue(option, value))
          {
            m_option = option;
            return m_result = GetResult.Option;
          }
          Console.WriteLine("Bad value for option " + option.EnglishName + ": " + value);
          continue;
        }
        var result = ParseAnswer(answer);
        if (result.HasValue)
          return m_result = result.Value;
        if (m_accept_number && ScriptQueue.TryParseNumber(answer, out double number) && (m_accept_zero_number || number != 0))
        {
          m_number = number;
          return m_result = GetResult.Number;
        }
        if (m_accept_string)
        {
          m_string = answer;
          return m_result = GetResult.String;
        }
        Console.WriteLine("Unknown answer to \"" + m_prompt + "\": " + answer);
        ScriptQueue.PutBack(answer);
        return m_result = GetResult.Cancel;
      }
    }

    CommandLineOption TryOption(string answer, out bool needValue, out string value)
    {
      needValue = false;
      value = null;
      var name = answer.TrimStart('_', '-');
      int eq = name.IndexOf('=');
      if (eq >= 0)
      {
        value = name.Substring(eq + 1);
        name = name.Substring(0, eq);
      }
      foreach (var option in m_options)
      {
        if (!string.Equals(option.EnglishName, name, StringComparison.OrdinalIgnoreCase))
          continue;
        needValue = value == null && (option.Double != null || option.Integer != null);
        return option;
      }
      return null;
    }

    static bool SetOptionValue(CommandLineOption option, string value)
    {
      if (option.Double != null)
        return ScriptQueue.TryParseNumber(value, out double d) && option.Double.TrySet(d);
      if (option.Integer != null)
        return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) && option.Integer.TrySet(i);
      if (option.Toggle != null)
      {
        if (value == null)
          option.Toggle.CurrentValue = !option.Toggle.CurrentValue;
        else if (string.Equals(value, option.Toggle.OnValue, StringComparison.OrdinalIgnoreCase) || value.Equals("true", StringComparison.OrdinalIgnoreCase))
          option.Toggle.CurrentValue = true;
        else if (string.Equals(value, option.Toggle.OffValue, StringComparison.OrdinalIgnoreCase) || value.Equals("false", StringComparison.OrdinalIgnoreCase))
          option.Toggle.CurrentValue = false;
        else
          return false;
      }
      return true;
    }
  }
}
