// RhinoCommon stand-in: Rhino.RhinoMath, constants and small numeric helpers.
using System;

namespace Rhino
{
  public static partial class RhinoMath
  {
    public const double UnsetValue = -1.23432101234321e+308;
    public const float UnsetSingle = -1.234321e+38f;
    public const double ZeroTolerance = 2.3283064365386963e-10;
    public const double SqrtEpsilon = 1.490116119385e-8;
    public const double Epsilon = 2.2204460492503131e-16;
    public const double DefaultAngleTolerance = Math.PI / 180.0;

    public static double ToRadians(double degrees) => degrees * (Math.PI / 180.0);

    public static double ToDegrees(double radians) => radians * (180.0 / Math.PI);

    public static bool IsValidDouble(double x) => x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x) && Math.Abs(x) < 1.0e308;

    public static bool IsValidSingle(float x) => x != UnsetSingle && !float.IsNaN(x) && !float.IsInfinity(x) && Math.Abs(x) < 3.0e38f;

    public static int Clamp(int value, int bound1, int bound2)
    {
      int min = Math.Min(bound1, bound2), max = Math.Max(bound1, bound2);
      return value < min ? min : (value > max ? max : value);
    }

    public static double Clamp(double value, double bound1, double bound2)
    {
      double min = Math.Min(bound1, bound2), max = Math.Max(bound1, bound2);
      return value < min ? min : (value > max ? max : value);
    }

    public static bool EpsilonEquals(double x, double y, double epsilon) => Math.Abs(x - y) <= epsilon;

    public static bool EpsilonEquals(float x, float y, float epsilon) => Math.Abs(x - y) <= epsilon;
  }
}
