/*
 * Converts lengths to twips, the unit of RTF (1440 twips to the inch).
 */
using System;

namespace EvroTra.QuantityMagement
{
    public enum MetricUnit
    {
        Centimeter
    }

    public static class TwipConverter
    {
        public static int ToTwip(float value, MetricUnit unit)
        {
            switch (unit)
            {
                case MetricUnit.Centimeter:
                    return (int)Math.Round(value * 1440 / 2.54);
                default:
                    throw new ArgumentOutOfRangeException("unit");
            }
        }
    }
}
