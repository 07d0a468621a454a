/*
 * Handle that slides a prong along the girdle curve of its gem. Positions are normalised lengths
 * (0..1) of the curve; every drag step raises the static ProngPositionModified with the old and
 * the new position.
 */
using System;
using Rhino.Geometry;

namespace EvroTra.Gumballs.ProngGumballs
{
    public class GumballProngCurve : IDisposable
    {
        private readonly Curve _curve;
        private GumballOnCurve _gumball;
        private double _t;

        public static event EventHandler<PositionModified> ProngPositionModified;

        public GumballProngCurve(Curve curve, double t)
        {
            _curve = curve.DuplicateCurve();
            _t = t;
            _gumball = new GumballOnCurve(_curve, ParameterAt(t));
            _gumball.OnDragging += Gumball_OnDragging;
        }

        public bool Enabled
        {
            get { return _gumball.EnableGumball; }
            set { _gumball.EnableGumball = value; }
        }

        public bool Dragging
        {
            get { return _gumball.IsDragging; }
        }

        /// <summary>
        /// Moves the handle to a normalised length of the curve (not while it is dragged).
        /// </summary>
        public void SetPosition(double t)
        {
            _t = t;
            if (!Dragging)
                _gumball.T = ParameterAt(t);
        }

        public void Dispose()
        {
            _gumball.OnDragging -= Gumball_OnDragging;
            _gumball.EnableGumball = false;
        }

        private double ParameterAt(double t)
        {
            double parameter;
            if (!_curve.NormalizedLengthParameter(t, out parameter))
                parameter = _curve.Domain.ParameterAt(t);
            return parameter;
        }

        private void Gumball_OnDragging(object sender, EventArgs e)
        {
            double tIni = _t;
            _t = _curve.GetLength(new Interval(_curve.Domain.Min, _gumball.T)) / _curve.GetLength();
            if (ProngPositionModified != null)
                ProngPositionModified(this, new PositionModified(tIni, _t));
        }
    }
}
