// RhinoCommon stand-in: Rhino.Input.Custom.GetOption, GetNumber, GetInteger, GetString; answers come from the host's queue.
using System.Globalization;

namespace Rhino.Input.Custom
{
  public partial class GetOption : GetBaseClass
  {
    public GetResult Get() => Ask();

    internal override GetResult? ParseAnswer(string answer) => null;
  }

  public partial class GetNumber : GetBaseClass
  {
    double m_lower = double.MinValue, m_upper = double.MaxValue;
    bool m_strict_lower, m_strict_upper, m_has_default;
    double m_default;

    public void SetLowerLimit(double lowerLimit, bool strictlyGreaterThan)
    {
      m_lower = lowerLimit;
      m_strict_lower = strictlyGreaterThan;
    }

    public void SetUpperLimit(double upperLimit, bool strictlyLessThan)
    {
      m_upper = upperLimit;
      m_strict_upper = strictlyLessThan;
    }

    public void SetDefaultNumber(double defaultNumber)
    {
      m_default = defaultNumber;
      m_has_default = true;
    }

    public GetResult Get() => Ask();

    internal override GetResult Enter()
    {
      if (!m_has_default)
        return base.Enter();
      m_number = m_default;
      return GetResult.Number;
    }

    internal override GetResult? ParseAnswer(string answer)
    {
      if (!Runtime.ScriptQueue.TryParseNumber(answer, out double value))
        return null;
      if (value < m_lower || (m_strict_lower && value == m_lower) || value > m_upper || (m_strict_upper && value == m_upper))
        return null;
      m_number = value;
      return GetResult.Number;
    }
  }

  public partial class GetInteger : GetBaseClass
  {
    int m_lower = int.MinValue, m_upper = int.MaxValue;
    bool m_has_default;
    int m_default, m_value;

    public void SetLowerLimit(int lowerLimit, bool strictlyGreaterThan) { m_lower = strictlyGreaterThan ? lowerLimit + 1 : lowerLimit; }
    public void SetUpperLimit(int upperLimit, bool strictlyLessThan) { m_upper = strictlyLessThan ? upperLimit - 1 : upperLimit; }

    public void SetDefaultInteger(int defaultValue)
    {
      m_default = defaultValue;
      m_has_default = true;
    }

    public GetResult Get() => Ask();

    public new int Number() => m_value;

    internal override GetResult Enter()
    {
      if (!m_has_default)
        return base.Enter();
      m_value = m_default;
      m_number = m_default;
      return GetResult.Number;
    }

    internal override GetResult? ParseAnswer(string answer)
    {
      if (!int.TryParse(answer, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) || value < m_lower || value > m_upper)
        return null;
      m_value = value;
      m_number = value;
      return GetResult.Number;
    }
  }

  public partial class GetString : GetBaseClass
  {
    bool m_has_default;
    string m_default;

    public void SetDefaultString(string defaultValue)
    {
      m_default = defaultValue;
      m_has_default = true;
    }

    public GetResult Get() => Ask();
    /// <summary>
    /// This behaves exactly as Get here; RhinoCommon's literal get treats spaces as part of the
    /// answer.
    /// </summary>
    public GetResult GetLiteralString() => Ask();

    internal override GetResult Enter()
    {
      if (!m_has_default)
        return base.Enter();
      m_string = m_default;
      return GetResult.String;
    }

    internal override GetResult? ParseAnswer(string answer)
    {
      m_string = answer;
      return GetResult.String;
    }
  }
}
