using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Ring sizes of a region: a plain text file of "size;diameter" lines (diameter in mm), one a region.
    /// </summary>
    public class RingRegion
    {
        private Dictionary<string, double> m_Diameters;

        public RingRegion(string file)
        {
            this.m_Diameters = new Dictionary<string, double>();

            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split(';');
                if (parts.Length == 2)
                    m_Diameters[parts[0]] = double.Parse(parts[1], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Diameter of the given size, or 0 if the region has no such size.
        /// </summary>
        public double TryToGetDiameter(string size)
        {
            double diameter;
            if (size != null && m_Diameters.TryGetValue(size, out diameter))
                return diameter;
            return 0.0;
        }
    }
}
