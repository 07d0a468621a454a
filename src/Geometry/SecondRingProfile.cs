/*
 * Pairs an outline curve with a name, both set once at construction; the class is marked
 * serializable.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Geometry
{
    /// <summary>
    /// A named outline of the second ring library.
    /// </summary>
    [Serializable]
    public class SecondRingProfile
    {
        private Curve m_Curve;
        private string m_Name;

        public SecondRingProfile(Curve curve, string name)
        {
            this.m_Name = name;
            this.m_Curve = curve;
        }

        public Curve Curve
        {
            // Returns the stored curve itself, so transforming it changes this profile.
            get { return m_Curve; }
        }

        public string Name
        {
            get { return m_Name; }
        }
    }
}
