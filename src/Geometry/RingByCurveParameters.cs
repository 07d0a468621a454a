/*
 * Holds the ring sizes as public fields. Diameter sets the opening, Top, Lateral and Bottom feed
 * SecondRing, and SideTop and SideBottom set the extrusion width and side cut points.
 */
namespace EvroTra.Geometry
{
  public class RingByCurveParameters
  {
    #region Public Fields

    public double Diameter;

    public double Top;

    public double Bottom;

    public double Lateral;

    public double SideTop;

    public double SideBottom;

    #endregion

    public RingByCurveParameters()
    {
      Diameter = 20;
      Top = 50;
      Bottom = 50;
      Lateral = 30;
      SideTop = 50;
      SideBottom = 10;
    }

    /// <summary>
    /// Duplicate of "RingByCurveParameters".
    /// </summary>
    /// <returns>Duplicated class.</returns>
    public RingByCurveParameters Duplicate()
    {
      // All six fields are doubles, so the copy shares no state with the original.
      return new RingByCurveParameters
      {
        Diameter = Diameter,
        Top = Top,
        Bottom = Bottom,
        Lateral = Lateral,
        SideTop = SideTop,
        SideBottom = SideBottom
      };
    }
  }
}
