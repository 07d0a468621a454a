// RhinoCommon stand-in: Rhino.Display.PointStyle, how DisplayPipeline.DrawPoint draws a point.
namespace Rhino.Display
{
  public enum PointStyle
  {
    Simple = 0,
    ControlPoint = 1,
    ActivePoint = 2,
    X = 3,
    RoundSimple = 4,
    RoundControlPoint = 5,
    RoundActivePoint = 6
  }
}
