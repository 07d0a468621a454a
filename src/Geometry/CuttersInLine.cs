/*
 * Keeps one CutterInLine per gem and keeps them in step. Each cutter gets a copy of a shared
 * cutter curve, and any change one cutter marks as "modify all" (X, Y, Z, length, rotation) is
 * copied to every other cutter. After copying, one UI event reports the new value, so bulk edits
 * from the UI and edits made on a single cutter stay in sync. The public setters push a value to
 * all cutters directly, and the read methods gather defaults from the first cutter or the breps of
 * every cutter.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

#endregion

namespace EvroTra.Geometry
{
    public class CuttersInLine
    {
        #region Public Events

        /// <summary>
        /// Raised after an X change has been copied from one cutter to the rest; only the X field
        /// of the SizeArgs is set.
        /// </summary>
        public event EventHandler<SizeArgs> OnUpdateUiValuesX;

        public event EventHandler<SizeArgs> OnUpdateUiValuesY;

        public event EventHandler<SizeArgs> OnUpdateUiValuesZ;

        public event EventHandler<SizeArgs> OnUpdateUiValuesLong;

        public event EventHandler<SizeArgs> OnUpdateUiValuesRotation;

        #endregion
    
        #region Private Members

        /// <summary>
        /// Curve the cutters are built from. The constructor stores a NURBS copy of the caller's
        /// curve, and the property setter stores the value as given.
        /// </summary>
        private Curve _cutterCurve;
        /// <summary>
        /// One cutter per gem, in the order of the gem list passed to the constructor, so cutter i
        /// belongs to gem i.
        /// </summary>
        private readonly List<CutterInLine> m_oCutters = new List<CutterInLine>();
        private readonly List<Gem> _gems = new List<Gem>();

        #endregion

        #region Public Constructors

        public CuttersInLine(List<Gem> gems, Curve cutterCurve)
        {
            // Copies the caller's list so later changes to it do not add or drop cutters here.
            _gems = new List<Gem>();
            _gems.AddRange(gems);
            if (m_oCutters != null)
            {
                foreach (var coRemoved in m_oCutters)
                {
                    coRemoved.Dispose();
                }
            }

            m_oCutters = new List<CutterInLine>();
            // Duplicates before converting so the caller's curve is never changed. Every cutter
            // built below gets this same instance.
            _cutterCurve = cutterCurve.DuplicateCurve();
            _cutterCurve = _cutterCurve.ToNurbsCurve();

            foreach (var oGem in _gems)
            {
                var cutter = new CutterInLine(oGem, _cutterCurve);
                // The five subscriptions below are what let a change on one cutter spread to the
                // others through the cutter_OnModifyAll handlers.
                cutter.OnModifyAllX += cutter_OnModifyAllX;
                cutter.OnModifyAllY += cutter_OnModifyAllY;
                cutter.OnModifyAllLong += cutter_OnModifyAllLong;
                cutter.OnModifyAllZ += cutter_OnModifyAllZ;
                cutter.OnModifyAllRotation += cutter_OnModifyAllRotation;

                m_oCutters.Add(cutter);
            }
        }

        #endregion

        #region Public Properties

        public Curve CutterCurve
        {
            get { return _cutterCurve; }
            // Each cutter gets its own duplicate of the new curve through InitializeCutters, so
            // changing one cutter's curve does not touch the others.
            set
            {
                _cutterCurve = value;
                InitializeCutters(value);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handlers for the "modify all" events share one pattern. The sender's value is read and
        /// written to every other cutter, and the sender is skipped because it already holds the
        /// value. Then the matching UI event is raised once. A sender that is not a CutterInLine is
        /// ignored and raises nothing.
        /// </summary>
        void cutter_OnModifyAllZ(object sender, System.EventArgs e)
        {
            var activeCutter = sender as CutterInLine;
            if (m_oCutters != null && activeCutter != null)
            {
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    CutterInLine currentCutter = m_oCutters[i];
                    if (activeCutter != currentCutter)
                    {
                        // The sender's value is read again on every pass, so with three cutters
                        // GetZ runs twice here and once more for the UI event.
                        currentCutter.SetZ(activeCutter.GetZ());
                    }
                }
                if (OnUpdateUiValuesZ != null)
                {
                    OnUpdateUiValuesZ(this, new SizeArgs() { Z = activeCutter.GetZ() });
                }
            }
        }

        /// <summary>
        /// Same as the Z handler but for length, which is reported in SizeArgs.Length.
        /// </summary>
        void cutter_OnModifyAllLong(object sender, System.EventArgs e)
        {
            var activeCutter = sender as CutterInLine;
            if (m_oCutters != null && activeCutter != null)
            {
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    CutterInLine currentCutter = m_oCutters[i];
                    if (activeCutter != currentCutter)
                    {
                        currentCutter.SetLong(activeCutter.GetLong());
                    }
                }
                if (OnUpdateUiValuesLong != null)
                {
                    OnUpdateUiValuesLong(this, new SizeArgs() { Length = activeCutter.GetLong() });
                }
            }
        }

        void cutter_OnModifyAllY(object sender, System.EventArgs e)
        {
            var activeCutter = sender as CutterInLine;
            if (m_oCutters != null && activeCutter != null)
            {
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    CutterInLine currentCutter = m_oCutters[i];
                    if (activeCutter != currentCutter)
                    {
                        currentCutter.SetY(activeCutter.GetY());
                    }
                }
                if (OnUpdateUiValuesY != null)
                {
                    OnUpdateUiValuesY(this, new SizeArgs() { Y = activeCutter.GetY() });
                }
            }
        }

        void cutter_OnModifyAllX(object sender, System.EventArgs e)
        {
            var activeCutter = sender as CutterInLine;
            if (m_oCutters != null && activeCutter != null)
            {
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    CutterInLine currentCutter = m_oCutters[i];
                    if (activeCutter != currentCutter)
                    {
                        currentCutter.SetX(activeCutter.GetX());
                    }
                }
                if (OnUpdateUiValuesX != null)
                {
                    OnUpdateUiValuesX(this, new SizeArgs() { X = activeCutter.GetX() });
                }
            }
        }

        void cutter_OnModifyAllRotation(object sender, System.EventArgs e)
        {
            var activeCutter = sender as CutterInLine;
            if (m_oCutters != null && activeCutter != null)
            {
                // Read once before the loop, so every other cutter gets the same angle even if
                // reading it again would give another value.
                double degrees = activeCutter.GetRotation();
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    CutterInLine currentCutter = m_oCutters[i];
                    if (activeCutter != currentCutter)
                    {
                        currentCutter.SetRotation(degrees);
                    }
                }
                if (OnUpdateUiValuesRotation != null)
                {
                    OnUpdateUiValuesRotation(this, new SizeArgs() { Rotation = activeCutter.GetRotation() });
                }
            }
        }

        /// <summary>
        /// Replaces only each cutter's curve. The cutters themselves and their link to their gems
        /// are kept, and the number of cutters does not change.
        /// </summary>
        private void InitializeCutters(Curve curve)
        {
            if (m_oCutters != null)
            {
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    m_oCutters[i].Curve = curve.DuplicateCurve();
                }
            }
        }

        #endregion
        
        #region Public Methods

        /// <summary>
        /// Writes the value straight to every cutter, with no sender to skip, and raises no
        /// OnUpdateUiValues event. It is meant for values that come from the UI itself.
        /// </summary>
        public void SetZAllCutters(double z)
        {
            if (m_oCutters != null)
            {                
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    m_oCutters[i].SetZ(z);
                }
            }
        }

        public void SetXAllCutters(double x)
        {
            if (m_oCutters != null)
            {
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    m_oCutters[i].SetX(x);
                }
            }
        }

        public void SetYAllCutters(double y)
        {
            if (m_oCutters != null)
            {
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    m_oCutters[i].SetY(y);
                }
            }
        }

        /// <summary>
        /// Same as SetZAllCutters but for length, which goes through SetLong.
        /// </summary>
        public void SetLongAllCutters(double lenght)
        {
            if (m_oCutters != null)
            {
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    m_oCutters[i].SetLong(lenght);
                }
            }
        }

        public void SetRotationAllCutters(double degrees)
        {
            if (m_oCutters != null)
            {
                for (int i = 0; i < m_oCutters.Count; i++)
                {
                    m_oCutters[i].SetRotation(degrees);
                }
            }
        }

        /// <summary>
        /// Takes every value from the first cutter, which holds the shared values once the handlers
        /// above have synced the others. Returns null when there are no gems, so callers must check
        /// before reading fields.
        /// </summary>
        public SizeArgs GetDefaultValues()
        {
            if (m_oCutters == null || !m_oCutters.Any())
            {
                return null;
            }
            var sizeArgs = new SizeArgs()
                               {
                                   X = m_oCutters[0].GetX(),
                                   Y = m_oCutters[0].GetY(),
                                   Z = m_oCutters[0].GetZ(),
                                   Length = m_oCutters[0].GetLong(),
                                   Rotation = m_oCutters[0].GetRotation()
                               };
            return sizeArgs;
        }

        /// <summary>
        /// Passes the same angle to every cutter's gem plane. It is separate from
        /// SetRotationAllCutters, which sets the cutter rotation.
        /// </summary>
        public void RotateGemPlanes(double degrees)
        {
            if (m_oCutters == null || !m_oCutters.Any())
            {
                return;
            }
            foreach (CutterInLine cutterInLine in m_oCutters)
            {
                cutterInLine.RotateGemPlane(degrees);
            }
        }

        /// <summary>
        /// Disposes each cutter but leaves it in the list, so Breps and the setters still reach the
        /// disposed objects afterwards.
        /// </summary>
        public void ClearCutters()
        {
            if (m_oCutters != null)
            {
                foreach (var coRemoved in m_oCutters)
                {                    
                        coRemoved.Dispose();
                }                
            }
        }

        /// <summary>
        /// Returns one entry per cutter, in gem order. With no cutters the result is an empty
        /// array, not null.
        /// </summary>
        public Brep[] Breps()
        {
            var oBreps = new List<Brep>();
            if (m_oCutters != null)
            {
                oBreps.AddRange(m_oCutters.Select(cutter => cutter.CutterBrep));
            }
            return oBreps.ToArray();
        }

        #endregion
    }
}
