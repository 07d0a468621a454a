/*
 * Builds a group of bevel variables from the curves whose ids are found in the active Rhino
 * document, and keeps a shared start and end thickness for the group. Each variable is subscribed
 * to four handlers. A single-variable change only records that variable's value and re-raises it
 * through the set's own event. An "all" change pushes the value to every variable through
 * SetStartThickness or SetEndThickness. Every handler redraws the active document's views after
 * notifying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Clase que define un conjunto de variables de biselado que permiten generar
    /// un biselado en grupo
    /// </summary>
    public class BevelSet
    {
        readonly List<BevelVariable> _bevels;

        readonly List<Guid> _ids;
        readonly List<Curve> _curves;

        /// <summary>
        /// Raised with this set as sender and null arguments, both when one variable's end
        /// thickness changes and when an end value is applied to all variables.
        /// </summary>
        public event EventHandler OnChangeEndValue;
        //Evento lanzado cuando alguna de las variables cambia su valor Start
        public event EventHandler OnChangeStartValue;

        /// <summary>
        /// Hold the last thickness taken from the constructor or from a single-variable change; the
        /// "all" handlers do not write them.
        /// </summary>
        double _thicknessEnd;
        double _thicknessStart;
        public double ThicknessEnd { get { return _thicknessEnd; } private set { _thicknessEnd = value; } }
        public double ThicknessStart { get { return _thicknessStart; } private set { _thicknessStart = value; } }

        /// <summary>
        /// Uses 1.0 as both the start and end thickness.
        /// </summary>
        public BevelSet(IEnumerable<Guid> curves)
            : this(curves, 1.0, 1.0)
        {
        }

        /// <summary>
        /// Constructor que inicializa el conjunto de bevels
        /// </summary>
        public BevelSet(IEnumerable<Guid> curveIds, double thicknessStart, double thicknessEnd)
        {
            this.ThicknessStart = thicknessStart;
            this.ThicknessEnd = thicknessEnd;

            //Crear las listas que mantendrán cada uno de los elementos
            _bevels = new List<BevelVariable>();
            _curves = new List<Curve>();
            _ids = new List<Guid>();

            // Ids that the active document cannot find, or whose object type is not Curve, are
            // skipped without error, so the set may end up with fewer variables than ids.
            foreach (Guid c in curveIds)
            {
                Guid a = c;
                var ro = RhinoDoc.ActiveDoc.Objects.Find(a);

                if (ro == null) continue;

                switch (ro.ObjectType)
                {
                    case ObjectType.Curve:
                        {
                            Curve cr = ro.Geometry as Curve;
                            // The object type can say Curve while the geometry still fails the
                            // cast; such an entry is skipped before anything is added, so _ids,
                            // _curves and _bevels stay the same length.
                            if (cr == null) continue;

                            _ids.Add(a);
                            _curves.Add(cr);

                            // Every variable starts with the set's current thickness pair, so all
                            // members begin equal.
                            BevelVariable b = new BevelVariable(cr, this.ThicknessStart, this.ThicknessEnd);
                            b.OnChangeAllStart += new EventHandler(ChangeAllAltA);
                            b.OnChangeAllEnd += new EventHandler(OnVariableChangeAllEnd);
                            b.OnChangeStart += new EventHandler(OnVariableChangeAltA);
                            b.OnChangeEnd += new EventHandler(OnVariableChangeAltB);
                            _bevels.Add(b);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Copies only the sender's end thickness into the set; the other variables keep their own
        /// values.
        /// </summary>
        void OnVariableChangeAltB(object sender, EventArgs e)
        {
            BevelVariable bv = sender as BevelVariable;
            if (bv == null) return;

            this.ThicknessEnd = bv.ThicknessEnd;

            if (OnChangeEndValue != null)
            {
                OnChangeEndValue(this, null);
            }

            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        void OnVariableChangeAltA(object sender, EventArgs e)
        {
            BevelVariable bv = sender as BevelVariable;
            if (bv == null) return;

            this.ThicknessStart = bv.ThicknessStart;

            if (OnChangeStartValue != null)
            {
                OnChangeStartValue(this, null);
            }
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Reads the sender's end thickness and assigns it to every variable, the sender included,
        /// before notifying listeners.
        /// </summary>
        void OnVariableChangeAllEnd(object sender, EventArgs e)
        {
            var v = sender as BevelVariable;
            if (v != null)
            {              
                //Poner todos los biseles End al mismo valor
                double d = v.ThicknessEnd;
                SetEndThickness(d);

                //Lanzar la notificación de cambio total
                if (OnChangeEndValue != null)
                {
                    OnChangeEndValue(this, null);
                }

                RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }

        /// <summary>
        /// Start counterpart of OnVariableChangeAllEnd: the sender's start thickness is written to
        /// every variable.
        /// </summary>
        void ChangeAllAltA(object sender, EventArgs e)
        {
            var v = sender as BevelVariable;

            if (v != null)
            {

                //Poner todos los biseles Start al mismo valor
                double d = v.ThicknessStart;
                SetStartThickness(d);

                //Lanzar la notificación de cambio total
                if (OnChangeStartValue != null)
                {
                    OnChangeStartValue(this, null);
                }

                RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }


        /// <summary>
        /// Borrar todos los componentes del BevelSet
        /// </summary>
        public void Clear()
        {
            // Returns early on an empty list. Otherwise each variable gets Enable set to false
            // before the list is emptied, so the variables are switched off before the set drops
            // them.
            if (_bevels == null) return;
            if (_bevels.Count <= 0) return;

            //Desactivar los eventos de todos los objetos
            for (int i = 0; i < _bevels.Count; i++)
            {
                BevelVariable a = _bevels[i];
                a.Enable = false;
            }

            _bevels.Clear();
        }

        public void SetStartThickness(double valor)
        {
            // With no variables the call does nothing. Otherwise each variable's ThicknessStart is
            // overwritten in list order.
            if (_bevels == null) return;
            if (_bevels.Count <= 0) return;

            for (int i = 0; i < _bevels.Count; i++)
            {
                _bevels[i].ThicknessStart = valor;
            }
        }

        public void SetEndThickness(double valor)
        {
            if (_bevels == null) return;
            if (_bevels.Count <= 0) return;

            for (int i = 0; i < _bevels.Count; i++)
            {
                _bevels[i].ThicknessEnd = valor;
            }
        }

        /// <summary>
        /// Returns the internal list itself, so adding or removing through it changes this set.
        /// </summary>
        public List<BevelVariable> GetBevels()
        {
            return _bevels;
        }

        public Curve[] GetCurves()
        {
            // Returns null when there are no variables. Otherwise it returns one CurveResult per
            // variable, in the same order as GetBevels.
            if (_bevels == null || _bevels.Count == 0) return null;

            List<Curve> listCurves = new List<Curve>();
            foreach (BevelVariable b in _bevels)
            {
                listCurves.Add(b.CurveResult);
            }

            if (listCurves.Count > 0)
                return listCurves.ToArray();

            return null;
        }
    }
}
