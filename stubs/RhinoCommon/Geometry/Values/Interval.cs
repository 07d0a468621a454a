// RhinoCommon stand-in: Rhino.Geometry.Interval, a numeric range [T0, T1].
using System;
using System.Globalization;

namespace Rhino.Geometry
{
  [Serializable]
  public partial struct Interval : IEquatable<Interval>, IComparable<Interval>
  {
    double m_t0, m_t1;

    public Interval(double t0, double t1) { m_t0 = t0; m_t1 = t1; }
    public Interval(Interval other) : this(other.m_t0, other.m_t1) { }

    public double T0 { get => m_t0; set => m_t0 = value; }
    public double T1 { get => m_t1; set => m_t1 = value; }

    public double this[int index]
    {
      get => index == 0 ? m_t0 : (index == 1 ? m_t1 : throw new IndexOutOfRangeException());
      set { if (index == 0) m_t0 = value; else if (index == 1) m_t1 = value; else throw new IndexOutOfRangeException(); }
    }

    public static Interval Unset => new Interval(RhinoMath.UnsetValue, RhinoMath.UnsetValue);

    public double Min => Math.Min(m_t0, m_t1);
    public double Max => Math.Max(m_t0, m_t1);
    public double Mid => m_t0 == m_t1 ? m_t0 : 0.5 * (m_t0 + m_t1);
    public double Length => m_t1 - m_t0;
    public bool IsValid => RhinoMath.IsValidDouble(m_t0) && RhinoMath.IsValidDouble(m_t1);
    public bool IsSingleton => IsValid && m_t0 == m_t1;
    public bool IsIncreasing => IsValid && m_t0 < m_t1;
    public bool IsDecreasing => IsValid && m_t0 > m_t1;

    public double ParameterAt(double normalizedParameter)
      => RhinoMath.IsValidDouble(normalizedParameter) ? (1.0 - normalizedParameter) * m_t0 + normalizedParameter * m_t1 : RhinoMath.UnsetValue;

    public Interval ParameterIntervalAt(Interval normalizedInterval)
      => new Interval(ParameterAt(normalizedInterval.m_t0), ParameterAt(normalizedInterval.m_t1));

    public double NormalizedParameterAt(double intervalParameter)
    {
      if (!RhinoMath.IsValidDouble(intervalParameter))
        return RhinoMath.UnsetValue;
      if (m_t0 == m_t1)
        return intervalParameter == m_t0 ? 0.0 : RhinoMath.UnsetValue;
      return (intervalParameter - m_t0) / (m_t1 - m_t0);
    }

    public Interval NormalizedIntervalAt(Interval intervalParameter)
      => new Interval(NormalizedParameterAt(intervalParameter.m_t0), NormalizedParameterAt(intervalParameter.m_t1));

    public bool IncludesParameter(double t) => IncludesParameter(t, false);

    public bool IncludesParameter(double t, bool strict)
      => strict ? (Min < t && t < Max) : (Min <= t && t <= Max);

    public bool IncludesInterval(Interval interval) => IncludesParameter(interval.m_t0) && IncludesParameter(interval.m_t1);

    /// <summary>Changes the interval to [-T1, -T0].</summary>
    public void Reverse()
    {
      double t = m_t0;
      m_t0 = -m_t1;
      m_t1 = -t;
    }

    public void Swap()
    {
      double t = m_t0;
      m_t0 = m_t1;
      m_t1 = t;
    }

    public void MakeIncreasing()
    {
      if (m_t0 > m_t1)
        Swap();
    }

    public void Grow(double value)
    {
      if (!RhinoMath.IsValidDouble(value))
        return;
      if (m_t0 > m_t1)
        Swap();
      if (value < m_t0) m_t0 = value;
      if (value > m_t1) m_t1 = value;
    }

    public static Interval FromUnion(Interval a, Interval b)
      => new Interval(Math.Min(a.Min, b.Min), Math.Max(a.Max, b.Max));

    public static Interval FromIntersection(Interval a, Interval b)
    {
      double t0 = Math.Max(a.Min, b.Min), t1 = Math.Min(a.Max, b.Max);
      return t0 <= t1 ? new Interval(t0, t1) : Unset;
    }

    public bool EpsilonEquals(Interval other, double epsilon)
      => Math.Abs(m_t0 - other.m_t0) <= epsilon && Math.Abs(m_t1 - other.m_t1) <= epsilon;

    public static Interval operator +(Interval interval, double number) => new Interval(interval.m_t0 + number, interval.m_t1 + number);
    public static Interval operator +(double number, Interval interval) => interval + number;
    public static Interval operator -(Interval interval, double number) => new Interval(interval.m_t0 - number, interval.m_t1 - number);
    public static bool operator ==(Interval a, Interval b) => a.m_t0 == b.m_t0 && a.m_t1 == b.m_t1;
    public static bool operator !=(Interval a, Interval b) => !(a == b);

    public int CompareTo(Interval other)
    {
      int c = m_t0.CompareTo(other.m_t0);
      return c != 0 ? c : m_t1.CompareTo(other.m_t1);
    }

    public bool Equals(Interval other) => this == other;
    public override bool Equals(object obj) => obj is Interval i && this == i;
    public override int GetHashCode() => m_t0.GetHashCode() ^ (m_t1.GetHashCode() * 397);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", m_t0, m_t1);
  }
}
