// RhinoCommon stand-in: the curve enums of Rhino.Geometry.
namespace Rhino.Geometry
{
  public enum CurveEnd { None = 0, Start = 1, End = 2, Both = 3 }

  public enum CurveKnotStyle { Uniform = 0, Chord = 1, ChordSquareRoot = 2, UniformPeriodic = 3, ChordPeriodic = 4, ChordSquareRootPeriodic = 5 }

  public enum CurveOffsetCornerStyle { None = 0, Sharp = 1, Round = 2, Smooth = 3, Chamfer = 4 }

  public enum CurveOrientation { Undefined = 0, Clockwise = -1, CounterClockwise = 1 }

  public enum CurveExtensionStyle { Line = 0, Arc = 1, Smooth = 2 }

  [System.Flags]
  public enum CurveSimplifyOptions { None = 0, SplitAtFullyMultipleKnots = 1, RebuildLines = 2, RebuildArcs = 4, RebuildRationals = 8, AdjustG1 = 16, Merge = 32, All = 63 }

  public enum BlendContinuity { Position = 0, Tangency = 1, Curvature = 2 }

  public enum PointContainment { Unset = 0, Inside = 1, Outside = 2, Coincident = 3 }

  public enum RegionContainment { Disjoint = 0, MutualIntersection = 1, AInsideB = 2, BInsideA = 3 }
}
