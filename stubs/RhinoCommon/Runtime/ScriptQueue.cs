// RhinoCommon stand-in: the host's answer queue (typed input and mouse lines) that commands and Get* read from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Rhino.Geometry;

namespace Rhino.Runtime
{
  internal static class ScriptQueue
  {
    static readonly LinkedList<string> s_items = new LinkedList<string>();

    internal static int Count => s_items.Count;

    internal static void Clear() => s_items.Clear();

    internal static void Append(IEnumerable<string> items)
    {
      foreach (var item in items)
        s_items.AddLast(item ?? string.Empty);
    }

    internal static void PushFront(IList<string> items)
    {
      for (int i = items.Count - 1; i >= 0; i--)
        s_items.AddFirst(items[i]);
    }

    internal static string TakeFirst()
    {
      if (s_items.Count == 0)
        return null;
      var first = s_items.First.Value;
      s_items.RemoveFirst();
      return first;
    }

    internal static bool IsMouseLine(string item) => item != null && item.TrimStart().StartsWith("mouse ", StringComparison.OrdinalIgnoreCase);

    /// <summary>Splits typed input into tokens at white space; a double-quoted token may hold spaces.</summary>
    internal static List<string> Tokenize(string text)
    {
      var tokens = new List<string>();
      var sb = new StringBuilder();
      bool quoted = false, any = false;
      foreach (char c in text ?? string.Empty)
      {
        if (c == '"')
        {
          quoted = !quoted;
          any = true;
        }
        else if (char.IsWhiteSpace(c) && !quoted)
        {
          if (any)
            tokens.Add(sb.ToString());
          sb.Clear();
          any = false;
        }
        else
        {
          sb.Append(c);
          any = true;
        }
      }
      if (any)
        tokens.Add(sb.ToString());
      return tokens;
    }

    /// <summary>The next typed answer for a waiting Get: handles the mouse lines in front of it first (a `mouse up` that
    /// completes the waiting GetPoint ends the wait: answers null with mouseUpPoint set). "" is Enter; null is Cancel (queue
    /// empty, or a `!` line, which stays queued). A line of several tokens gives its first and keeps the rest in front.</summary>
    internal static string NextAnswer(Input.Custom.GetPoint waitingGetPoint, out bool mouseCompleted)
    {
      mouseCompleted = false;
      while (s_items.Count > 0)
      {
        var item = s_items.First.Value;
        if (IsMouseLine(item))
        {
          s_items.RemoveFirst();
          if (HandleMouseLine(item, waitingGetPoint))
          {
            mouseCompleted = true;
            return null;
          }
          continue;
        }
        if (item.TrimStart().StartsWith("!"))
          return null;
        s_items.RemoveFirst();
        var tokens = Tokenize(item);
        if (tokens.Count == 0)
          return string.Empty;
        var first = tokens[0];
        tokens.RemoveAt(0);
        PushFront(tokens);
        return string.Equals(first, "_Enter", StringComparison.OrdinalIgnoreCase) ? string.Empty : first;
      }
      return null;
    }

    /// <summary>Puts a taken answer back in front (an answer that does not fit the prompt).</summary>
    internal static void PutBack(string answer)
    {
      if (answer != null)
        s_items.AddFirst(answer.Contains(" ") ? "\"" + answer + "\"" : answer);
    }

    /// <summary>`mouse down|move|up|dblclick x,y,z`: hands the event to the enabled MouseCallbacks and to the waiting
    /// GetPoint, then redraws the views. Answers true where a `mouse up` completed the waiting GetPoint.</summary>
    internal static bool HandleMouseLine(string line, Input.Custom.GetPoint waitingGetPoint)
    {
      var tokens = Tokenize(line);
      if (tokens.Count < 3 || !TryParsePoint(tokens[2], out var point))
      {
        Console.WriteLine("Bad mouse line: " + line);
        return false;
      }
      var kind = tokens[1].ToLowerInvariant();
      if (kind != "down" && kind != "move" && kind != "up" && kind != "dblclick")
      {
        Console.WriteLine("Bad mouse line: " + line);
        return false;
      }
      bool completed = false;
      var doc = RhinoDoc.ActiveDoc;
      if (waitingGetPoint != null && kind == "up")
      {
        completed = waitingGetPoint.CompleteByMouse(point);
        UI.MouseCallback.Dispatch(kind, point);
      }
      else
      {
        bool cancel = UI.MouseCallback.Dispatch(kind, point);
        if (waitingGetPoint != null && !cancel && (kind == "move" || kind == "down"))
          waitingGetPoint.RaiseMouse(kind, point);
      }
      doc?.Views?.Redraw();
      return completed;
    }

    internal static bool TryParsePoint(string text, out Point3d point)
    {
      point = Point3d.Unset;
      if (string.IsNullOrEmpty(text))
        return false;
      var parts = text.Split(',');
      if (parts.Length < 2 || parts.Length > 3)
        return false;
      var v = new double[3];
      for (int i = 0; i < parts.Length; i++)
        if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]))
          return false;
      point = new Point3d(v[0], v[1], v[2]);
      return true;
    }

    internal static bool TryParseNumber(string text, out double number) =>
      double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
  }
}
