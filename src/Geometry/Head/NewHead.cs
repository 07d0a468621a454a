/*
 * Holds the prongs and rings that make up a gem head and lets the user edit them in Rhino with the
 * mouse and with gumball widgets. A head is built either from default HeadParameters, which spread
 * prongs evenly along the gem curve and stack rings, or from stored HeadObjectParameters plus a
 * gem, whose stored values are rescaled by the gem's X size. Mouse moves hit-test a ray against
 * cached prong and ring curves, and mouse downs turn that hover into selection. The static gumball
 * events then edit whatever is selected; afterwards the curve caches are rebuilt, ProngsModified
 * or RingsModified may report the first selected element, and the views are redrawn. Dispose must
 * be called to detach the static gumball handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvroTra.Objects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.UI;
using System.Windows.Forms;
using Rhino.Display;
using Rhino.Input.Custom;
using System.Windows.Forms.Design;
using Rhino;
using EvroTra.Geometry.Head.HeadProngs;
using EvroTra.Gumballs;
using EvroTra.Gumballs.ProngGumballs;
using EvroTra.Materials;

namespace EvroTra.Geometry.Head
{
    /// <summary>
    /// As a MouseCallback the instance only receives viewport mouse events while Enabled is true;
    /// the two editing flags decide whether prongs, rings or both react to them.
    /// </summary>
    public class NewHead : MouseCallback
    {
        /// <summary>
        /// Kept for the defaults it carries (gem, default prong parameters, default ring
        /// parameters), which are read again when prongs or rings are added later.
        /// </summary>
        private readonly HeadParameters _parameters;
        private readonly List<HeadProng> _prongs;
        private readonly List<HeadRing> _rings;
        /// <summary>
        /// When true, gumball handlers apply the event's variation to the selected prongs; when
        /// false, they apply the event's absolute value.
        /// </summary>
        public bool Incremental;
        #region Variables

        /// <summary>
        /// Index into a prong's cached curve triple of the curve under the cursor: 0 table, 1
        /// girdle, 2 pavilion, or -1 when the last mouse move hit nothing.
        /// </summary>
        private int _selProngPoint;
        /// <summary>
        /// Index of the prong whose curve is under the cursor, or -1; set together with
        /// _selProngPoint by OnMouseMoveProngs.
        /// </summary>
        private int _selProng;
        /// <summary>
        /// Index of the hovered ring, or -1 when no ring curve is under the cursor.
        /// </summary>
        private int _selRing;
        private bool _prongEditing;
        /// <summary>
        /// One list per prong, in the same order as _prongs, each holding the table, girdle and
        /// pavilion curves in that order; hover tests index it in parallel with _prongs.
        /// </summary>
        private List<List<Curve>> _prongsCurves;
        /// <summary>
        /// One curve per ring, in the order of Rings; null entries are skipped by the hover test.
        /// </summary>
        private List<Curve> _ringsCurves;
        private bool _ringsEditing;
        /// <summary>
        /// Pick tolerance last read from a prong by RayOrOptionCurveIsSelected.
        /// </summary>
        private double _sensibleDistance;
        /// <summary>
        /// Index of the first selected prong found by the last gumball edit or click, used to
        /// choose which prong the info event describes; -1 means none.
        /// </summary>
        private int _selPropgOnGumballs;
        /// <summary>
        /// Same as the prong index above, for rings.
        /// </summary>
        private int _selRingOnGumballs;
        private EvsaVanMaterial _material;
        #endregion
        #region Events

        /// <summary>
        /// Static so that panels can listen without holding a reference to a head; both events are
        /// raised with a null sender.
        /// </summary>
        public static event EventHandler<HeadProngInfoArgs> ProngsModified;
        public static event EventHandler<HeadRingInfoArgs> RingsModified;
        /// <summary>
        /// The delegate is copied to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        private static void OnRingsModified(HeadRingInfoArgs info)
        {
            EventHandler<HeadRingInfoArgs> handler = RingsModified;
            if (handler != null) handler(null, info);
        }
        private static void OnProngsModified(HeadProngInfoArgs info)
        {
            EventHandler<HeadProngInfoArgs> handler = ProngsModified;
            if (handler != null) handler(null, info);
        }
        /// <summary>
        /// Summarises one prong for listeners, or returns null when there are no prongs. An index
        /// of -1 (nothing selected) falls back to prong 0, so listeners still receive values.
        /// </summary>
        public HeadProngInfoArgs CreateHeadProngInfo(int prongSelected)
        {
            if (_prongs == null || _prongs.Count==0)
                return null;
            if (prongSelected == -1) prongSelected = 0;
            HeadProng headProng = _prongs[prongSelected];
            HeadProngParameters parameters = headProng.Geometry.Parameters;
            // Height is the sum of the absolute Y values of the pavilion and table points, and
            // bello is that sum minus the table part, i.e. the absolute pavilion Y. Example:
            // PavillionPoint.Y = -1.5 and TablePoint.Y = 0.5 give height 2.0 and bello 1.5.
            double heigth = Math.Abs(parameters.PavillionPoint.Y) + Math.Abs(parameters.TablePoint.Y);
            double bello = heigth - Math.Abs(parameters.TablePoint.Y);
            // The reported shape follows the selected part: girdle takes precedence over table,
            // and pavilion is used when neither is selected.
            BaseCurves curveSelected = headProng.GirdleSelected ? parameters.ShapeGirdle :
                headProng.TableSelected ? parameters.ShapeTable : parameters.ShapePavillion;            

            HeadProngInfoArgs info = new HeadProngInfoArgs()
                                                 {
                                                     ProngsNum = _prongs.Count,
                                                     BelloGem = bello,
                                                     TotalHeigth = heigth,
                                                     CapHeight = parameters.CapHeight,
                                                     DiameterProngGirdle = parameters.RadiusGirdle*2,
                                                     DiameterProngPavillion = parameters.RadiusPavillion * 2,
                                                     DiameterProngTable = parameters.RadiusTable*2,
                                                     GemInside = parameters.GemInside,
                                                     Shape = curveSelected,
                                                     SmoothCap = parameters.SmoothCap
                                                 };
            return info;
        }
        /// <summary>
        /// Ring counterpart of CreateHeadProngInfo: null when there are no rings, -1 falls back to
        /// ring 0, and profile, position and diameter come straight from that ring's parameters.
        /// </summary>
        public HeadRingInfoArgs CreateHeadRingInfo(int ringSelected)
        {
            if (Rings == null || Rings.Count == 0)
                return null;
            if (ringSelected == -1) ringSelected = 0;
            HeadRing ring = Rings[ringSelected];
            HeadRingParameters parameters = ring.Geometry.Parameters;
            HeadRingInfoArgs info = new HeadRingInfoArgs()
                                            {
                                                Orient = parameters.ProfileOrientation,
                                                Position = parameters.Position,
                                                RingsNum = Rings.Count,                                                
                                                Shape = parameters.Shape,
                                                XFactor = parameters.XProfileSizeFactor,
                                                YFactor = parameters.YProfileSizeFactor,
                                                Diameter = parameters.RailDiameter
                                            };
            return info;

        } 
        #endregion
        public NewHead()
        {
            
        }
        /// <summary>
        /// Builds a fresh head from defaults. Prongs and rings are created and computed before the
        /// gumball handlers are attached, and both are built without a material.
        /// </summary>
        public NewHead(HeadParameters parameters)
        {
            _parameters = parameters;
            _prongs = new List<HeadProng>();
            _rings = new List<HeadRing>();
            _prongsCurves = new List<List<Curve>>();
            Incremental = false;
            CreateProngs(parameters);
            CreateRings(parameters);
            _selPropgOnGumballs = -1;
            _selRingOnGumballs = -1;
            
            // The gumball events are static, so each subscription keeps this instance reachable
            // until Dispose removes it.
            GumballProng2.ProngOrientationModified += _gumball_ProngOrientationModified;
            GumballProng2.ProngPositionOnPlaneModified += _gumball_ProngPositionOnPlaneModified;
            GumballProng2.ProngRadiusModified += _gumball_ProngRadiusModified;
            GumballProngCurve.ProngPositionModified += _gumball_ProngPositionModified;
            GumballHeadRing.HeadRingPositionModified += _gumballRing_HeadRingPositionModified;
            GumballHeadRing.HeadRingRadiusModified += _gumballRing_HeadRingRadiusModified;
            GumballHeadRing.HeadRingProfileModified += _gumballRing_HeadRingProfileModified;
        }
        /// <summary>
        /// Rebuilds a head from stored parameters. Stored lengths are relative to the gem and are
        /// multiplied by gem.GetX(), and stored shape ids are resolved through the base curve
        /// library. At least one stored prong is required, because the prong defaults are taken
        /// from Prongs[0].
        /// </summary>
        public NewHead(HeadObjectParameters parameters, IGem gem, EvsaVanMaterial material)
        {
            _material = material;
            _prongs = new List<HeadProng>();
            _rings = new List<HeadRing>();
            // Scale factor for every stored length. Example: a factor of 6 turns a stored girdle
            // diameter of 0.1 into a radius of 0.05 × 6 = 0.3.
            double factor = gem.GetX();
            var gemCurve = gem.GetCurve();
            var gemPlane = gem.GetPlane();
            foreach (var prongObjParams in parameters.Prongs)
            {
                Point2d tablePoint = prongObjParams.TablePoint;
                // Point2d is a struct, so these assignments change local copies and leave the
                // stored parameters untouched.
                tablePoint.X = tablePoint.X * factor;
                tablePoint.Y = tablePoint.Y * factor;
                Point2d pavillionPoint = prongObjParams.PavillionPoint;
                pavillionPoint.X = pavillionPoint.X * factor;
                pavillionPoint.Y = pavillionPoint.Y * factor;
                // Each part of a prong can have its own profile shape, each looked up by its own
                // id.
                var baseGirdle = Kernel.LibraryBaseCurves.FindById(prongObjParams.ShapeGirdle);
                var baseTable = Kernel.LibraryBaseCurves.FindById(prongObjParams.ShapeTable);
                var basePavillion = Kernel.LibraryBaseCurves.FindById(prongObjParams.ShapePavillion);

                HeadProngParameters pHeadParameters = new HeadProngParameters
                                                          {
                                                              T = prongObjParams.PositionOnGemCurve,
                                                              GemInside = parameters.GemInside,
                                                              GemCurve = gemCurve,
                                                              GemPlane = gemPlane,
                                                              OrientationGirdle = prongObjParams.GirdleOrient,
                                                              OrientationTable = prongObjParams.TableOrient,
                                                              OrientationPavillion = prongObjParams.PavillionOrient,
                                                              RadiusGirdle = (prongObjParams.DiameterProngGirdle / 2) * factor,
                                                              RadiusTable = (prongObjParams.DiameterProngTable / 2) * factor,
                                                              RadiusPavillion = (prongObjParams.DiameterProngPavillion / 2) * factor,
                                                              ShapeGirdle = baseGirdle,
                                                              ShapeTable = baseTable,
                                                              ShapePavillion = basePavillion,
                                                              SmoothCap = prongObjParams.SmoothCap,
                                                              CapHeight = prongObjParams.CapHeight * factor,
                                                              TablePoint = tablePoint,
                                                              PavillionPoint = pavillionPoint
                                                          };
                // The prong plane depends on T, the gem curve and the gem plane set in the
                // initializer, so it is computed only afterwards.
                pHeadParameters.PlaneProng = pHeadParameters.CalculateProngPlane();
                HeadProng prong = new HeadProng(pHeadParameters, material);

                prong.Compute();
                _prongs.Add(prong);
            }

            // The first prong's parameters, duplicated, become the defaults used when prongs are
            // added later.
            var prongParam = Prongs[0].Geometry.Parameters.Duplicate();

            foreach (var ringObjParams in parameters.Rings)
            {
                var baseRing = Kernel.LibraryBaseCurves.FindById(ringObjParams.Shape);
                HeadRingParameters ringParam = new HeadRingParameters()
                                                   {
                                                       Position = ringObjParams.Position * factor,
                                                       XProfileSizeFactor = ringObjParams.XFactor*factor,
                                                       YProfileSizeFactor = ringObjParams.YFactor*factor,
                                                       Shape = baseRing,
                                                       GemCurve = gemCurve,
                                                       GemPlane = gemPlane,
                                                       ProfileOrientation = ringObjParams.Orient,
                                                       RailDiameter = ringObjParams.Diameter*factor
                                                   };
                var ring = new HeadRing(ringParam, _material);
                ring.Compute();
                _rings.Add(ring);
            }

            // Ring defaults come from the first rebuilt ring, or are null when no rings were
            // stored.
            var ringParam1 = Rings.Count > 0 ? Rings[0].Geometry.Parameters.Duplicate() : null;


            // The head parameters are rebuilt from the stored counts, the gem and the two default
            // sets.
            HeadParameters param = new HeadParameters(parameters.NumProngs, parameters.NumRings, gem, prongParam,
                                                        ringParam1);

            _parameters = param;
            _selPropgOnGumballs = -1;
            _selRingOnGumballs = -1;
            GumballProng2.ProngOrientationModified += _gumball_ProngOrientationModified;
            GumballProng2.ProngPositionOnPlaneModified += _gumball_ProngPositionOnPlaneModified;
            GumballProng2.ProngRadiusModified += _gumball_ProngRadiusModified;
            GumballProngCurve.ProngPositionModified += _gumball_ProngPositionModified;

            GumballHeadRing.HeadRingPositionModified += _gumballRing_HeadRingPositionModified;
            GumballHeadRing.HeadRingRadiusModified += _gumballRing_HeadRingRadiusModified;
            GumballHeadRing.HeadRingProfileModified += _gumballRing_HeadRingProfileModified;

            // Rings here are not created through CreateRings, so both curve caches are filled
            // explicitly at the end.
            UpdateAllProngsCurves();
            UpdateAllRingsCurves();
        }

        public List<HeadProng> Prongs
        {
            get { return _prongs; }
        }
        /// <summary>
        /// Turning prong editing off clears every prong's selection, hides its curves and disables
        /// its position gumball; turning it on shows curves and enables gumballs without changing
        /// selection.
        /// </summary>
        public bool ProngEditing
        {
            get { return _prongEditing; }
            set
            {
                _prongEditing = value;
                if (!_prongEditing)
                {
                    foreach (var prong in _prongs)
                    {
                        prong.UnselectAll();
                        prong.DrawProngCurves = false;
                        prong.GumballPosition.Enabled = false;
                    }
                }
                else
                {
                    foreach (var prong in _prongs)
                    {
                        prong.GumballPosition.Enabled = true;
                        prong.DrawProngCurves = true;
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern for rings, except that there is no gumball to toggle.
        /// </summary>
        public bool RingsEditing
        {
            get { return _ringsEditing; }
            set
            {
                _ringsEditing = value;
                if (!_ringsEditing)
                {
                    foreach (var ring in _rings)
                    {
                        ring.Unselect();
                        ring.DrawRingCurves = false;
                    }
                }
                else
                {
                    foreach (var ring in _rings)
                    {
                        ring.DrawRingCurves = true;
                    }
                }
            }
        }
        public List<HeadRing> Rings
        {
            get { return _rings; }
        }

        /// <summary>
        /// Applies the new profile size and orientation from the gumball to every selected ring,
        /// then reports the first selected one.
        /// </summary>
        void _gumballRing_HeadRingProfileModified(object sender, RingProfileModified e)
        {
            // Reset, so the first selected ring found in this pass is the one reported; if none is
            // selected it stays -1 and CreateHeadRingInfo falls back to ring 0.
            _selRingOnGumballs = -1;
            for (int i = 0; i < Rings.Count; i++)
            {
                var ring = Rings[i];
                if (ring.Selected)
                {
                    if (_selRingOnGumballs == -1)
                    {
                        _selRingOnGumballs = i;
                    }
                    ring.SetNewProfileParameters(e.X, e.Y, e.Orient);
                }
            }
            var info = CreateHeadRingInfo(_selRingOnGumballs);
            if(info!=null)
                OnRingsModified(info);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }
        /// <summary>
        /// Adds the gumball's diameter variation to every selected ring, then refreshes the cached
        /// ring curves so hover tests follow the new size.
        /// </summary>
        void _gumballRing_HeadRingRadiusModified(object sender, RingRadiusModified e)
        {
            _selRingOnGumballs = -1;
            for (int i = 0; i < Rings.Count; i++)
            {
                var ring = Rings[i];
                if (ring.Selected)
                {
                    if (_selRingOnGumballs == -1)
                    {
                        _selRingOnGumballs = i;
                    }
                    ring.SetNewDiameter(e.Variation);
                }
            }
            UpdateAllRingsCurves();
            var info = CreateHeadRingInfo(_selRingOnGumballs);
            if (info != null)
                OnRingsModified(info);
            RhinoDoc.ActiveDoc.Views.Redraw();

        }
        /// <summary>
        /// Moves every selected ring by the gumball's variation, with the same cache refresh and
        /// reporting as the radius handler.
        /// </summary>
        void _gumballRing_HeadRingPositionModified(object sender, RingPositionModified e)
        {
            _selRingOnGumballs = -1;
            for (int i = 0; i < Rings.Count; i++)
            {
                var ring = Rings[i];
                if (ring.Selected)
                {
                    if (_selRingOnGumballs == -1)
                    {
                        _selRingOnGumballs = i;
                    }
                    ring.SetNewDistance(e.Variation);
                }
            }
            UpdateAllRingsCurves();
            var info = CreateHeadRingInfo(_selRingOnGumballs);
            if (info != null)
                OnRingsModified(info);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }
        /// <summary>
        /// Slides prongs along the gem curve by the change in curve parameter between drag start
        /// and drag end. Example: Tini 0.10 and Tend 0.15 move each affected prong by 0.05. No info
        /// event is raised here.
        /// </summary>
        void _gumball_ProngPositionModified(object sender, PositionModified e)
        {
            // Only Shift on its own counts; Shift combined with Ctrl or Alt compares unequal and
            // falls back to the dragging rule.
            var shiftKeyDown = (Control.ModifierKeys == Keys.Shift);
            var variationT = e.Tend - e.Tini;
            foreach (var prong in _prongs)
            {
                // With Shift held every prong moves by the same delta, which keeps their spacing;
                // without it only the prong whose position gumball is being dragged moves.
                if (shiftKeyDown)
                {
                    prong.SetNewPositionOnCurveDelta(variationT);
                    continue;
                }
                if (prong.GumballPosition.Dragging)
                {
                    prong.SetNewPositionOnCurveDelta(variationT);
                }
            }
            UpdateAllProngsCurves();
            RhinoDoc.ActiveDoc.Views.Redraw();
        }
        /// <summary>
        /// Resizes every selected prong, passing the delta with true in incremental mode or the
        /// absolute radius with false otherwise, then reports the first selected prong.
        /// </summary>
        void _gumball_ProngRadiusModified(object sender, RadiusModified e)
        {
            _selPropgOnGumballs = -1;
            for (int i = 0; i < _prongs.Count; i++)
            {
                var prong = _prongs[i];
                if (prong.Selected)
                {
                    if (_selPropgOnGumballs == -1)
                    {
                        _selPropgOnGumballs = i;
                    }
                    if (Incremental)
                        prong.SetNewRadius(e.RadiusVariation, true);
                    else
                        prong.SetNewRadius(e.Radius, false);
                }
            }
            UpdateAllProngsCurves();
            var info = CreateHeadProngInfo(_selPropgOnGumballs);
            if (info != null)
                OnProngsModified(info);
            RhinoDoc.ActiveDoc.Views.Redraw();

        }
        /// <summary>
        /// Moves every selected prong within its plane, using the gumball's deviation in
        /// incremental mode or its new position otherwise; reporting works as in the radius
        /// handler.
        /// </summary>
        void _gumball_ProngPositionOnPlaneModified(object sender, PositionOnplaneModified e)
        {
            _selPropgOnGumballs = -1;
            for (int i = 0; i < _prongs.Count; i++)
            {
                var prong = _prongs[i];
                if (prong.Selected)
                {
                    if (_selPropgOnGumballs == -1)
                    {
                        _selPropgOnGumballs = i;
                    }
                    if (Incremental)
                        prong.SetNewPosition(e.Deviation);
                    else
                        prong.SetNewPosition(e.NewPos);
                }
            }
            UpdateAllProngsCurves();
            var info = CreateHeadProngInfo(_selPropgOnGumballs);
            if (info != null)
                OnProngsModified(info);
            RhinoDoc.ActiveDoc.Views.Redraw();
        }
        /// <summary>
        /// Reorients the selected prongs in the same two modes, but leaves _selPropgOnGumballs
        /// unchanged and raises no info event.
        /// </summary>
        void _gumball_ProngOrientationModified(object sender, OrientationModified e)
        {
            foreach (var prong in _prongs)
            {
                if (prong.Selected)
                {
                    if (Incremental)
                        prong.SetNewOrientation(e.OrientationVar, true);
                    else
                        prong.SetNewOrientation(e.NewOrient, false);
                }
            }
            UpdateAllProngsCurves();
            RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Lays out the default rings along the gem; nothing is created when the head has no gem.
        /// </summary>
        private void CreateRings(HeadParameters parameters)
        {
            if (parameters.Gem == null) return;
            var gemHeigth = Math.Abs(parameters.Gem.GetGirdleZ() - parameters.Gem.GetPavillionZ());
            // 2.0 × 5/100 is 0.1, so the first ring sits at a tenth of gem X. The second ring then
            // jumps to 0.4 × gem X, and each later ring adds the gem height divided by the ring
            // count. Example: gem X 5, girdle-to-pavilion height 3, three rings give positions
            // 0.5, 2.0 and 3.0.
            var initPos = parameters.Gem.GetX() * (2.0*(5.0/100)); 
            var incr = gemHeigth / parameters.RingsNum;
            
            for (int i = 0; i < parameters.RingsNum; i++)
            {
                var defParam = parameters.DefaultRingParameters;
                // Each ring is built from the default ring profile and gem data, with initPos as
                // the third argument and 0.0 as the last, and gets no material.
                HeadRingParameters newParameters = new HeadRingParameters(defParam.XProfileSizeFactor, defParam.YProfileSizeFactor, initPos, defParam.GemCurve, defParam.GemPlane, 0.0);
                HeadRing ring = new HeadRing(newParameters);
                if (i == 0)
                    initPos = parameters.Gem.GetX() * 0.4; 
                else
                    initPos = initPos + incr;
                Rings.Add(ring);
            }
            UpdateAllRingsCurves();
        }
        /// <summary>
        /// Places ProngNum default prongs at evenly spaced curve parameters starting from 0,
        /// computing each one before adding it. Example: four prongs give t = 0, 0.25, 0.5 and
        /// 0.75.
        /// </summary>
        private void CreateProngs(HeadParameters parameters)
        {
            double t = 0.0;
            double tIncrement = 1.0 / parameters.ProngNum;
            for (int i = 0; i < parameters.ProngNum; i++)
            {
                // A parameter exactly equal to 0.25 is replaced by 0.2499999, so with four prongs
                // the second sits just before 0.25. Exact equality occurs only when the running
                // sum lands on 0.25 exactly, as with four or eight prongs.
                var t1 = (t == 0.25) ? 0.2499999 : t;
                var pParam = GetProngParam(parameters, t1);
                t = t + tIncrement;
                
                HeadProng prong = new HeadProng(pParam);
                prong.Compute();
                Prongs.Add(prong);
            }
            UpdateAllProngsCurves();
        }
        /// <summary>
        /// Copies every default prong value into a new parameter set, then sets the curve position
        /// and recomputes the prong plane for that position.
        /// </summary>
        private static HeadProngParameters GetProngParam(HeadParameters parameters, double curvePosition)
        {
            var defPParam = parameters.DefaultHeadProngParameters;
            HeadProngParameters pParam = new HeadProngParameters()
            {
                T = curvePosition,
                GemPlane = defPParam.GemPlane,
                GemCurve = defPParam.GemCurve,
                GemInside = defPParam.GemInside,
                RadiusGirdle = defPParam.RadiusGirdle,
                RadiusTable = defPParam.RadiusTable,
                RadiusPavillion = defPParam.RadiusPavillion,
                OrientationGirdle = defPParam.OrientationGirdle,
                OrientationTable = defPParam.OrientationTable,
                OrientationPavillion = defPParam.OrientationPavillion,
                PavillionPoint = defPParam.PavillionPoint,
                TablePoint = defPParam.TablePoint,
                ShapeTable = defPParam.ShapeTable,
                ShapeGirdle = defPParam.ShapeGirdle,
                ShapePavillion = defPParam.ShapePavillion,
                CapHeight = defPParam.CapHeight,
                SmoothCap = defPParam.SmoothCap
            };
            pParam.RecalculateProngPlane(curvePosition);
            return pParam;
        }
        /// <summary>
        /// Rebuilds the per-prong curve triples from the current geometry. The table, girdle,
        /// pavilion order is what maps hover index 0, 1, 2 to the same parts in OnMouseDownProngs
        /// and SetOver. It must run after any change to prong count or geometry, or the hit tests
        /// keep using the old list.
        /// </summary>
        private void UpdateAllProngsCurves()
            {
                _prongsCurves = new List<List<Curve>>();
                foreach (var curves in Prongs.Select(prong => new List<Curve>
                                                                  {
                                                                      prong.Geometry.ProngTCurve,
                                                                      prong.Geometry.ProngGCurve,
                                                                      prong.Geometry.ProngPCurve
                                                                  }))
                {
                    _prongsCurves.Add(curves);
                }
            }
        /// <summary>
        /// Rebuilds the ring curve cache, one curve per ring, in ring order.
        /// </summary>
        private void UpdateAllRingsCurves()
        {
            _ringsCurves = new List<Curve>();
            foreach (var ring in Rings)
            {
                _ringsCurves.Add(ring.GetRingCurve());
            }
        }
        /// <summary>
        /// A left double-click in an active editing mode clears the selection when the cursor is
        /// over nothing; the base handler is called in every case.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseCallbackEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (ProngEditing)
                {
                    OnMouseDoubleClickProngs();
                }
                if (RingsEditing)
                {
                    OnMouseDoubleClickRings();
                }
            }
            base.OnMouseDoubleClick(e);
        }
        /// <summary>
        /// If any ring is hovered the double-click is ignored; otherwise every ring is unselected.
        /// Both loops run to the cache count, which matches Rings after each cache rebuild.
        /// </summary>
        private void OnMouseDoubleClickRings()
        {
            for (int i = 0; i < _ringsCurves.Count; i++)
            {
                if (Rings[i].Over)
                    return;
            }
            for (int i = 0; i < _ringsCurves.Count; i++)
            {
                Rings[i].Unselect();
            }
        }
        /// <summary>
        /// Only the left button selects; other buttons go straight to the base handler.
        /// </summary>
        protected override void OnMouseDown(MouseCallbackEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }
            if (ProngEditing)
            {
                OnMouseDownProngs();
            }
            if (RingsEditing)
            {
                OnMouseDownRings();
            }
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Builds a pick ray through the cursor from the viewport frustum. If that fails, the
        /// method returns early and skips both hover updates and the base handler.
        /// </summary>
        protected override void OnMouseMove(MouseCallbackEventArgs e)
        {
            RhinoViewport vp = e.View.ActiveViewport;
            Line rayLine;
            if (!vp.GetFrustumLine(e.ViewportPoint.X, e.ViewportPoint.Y, out rayLine))
                return;
            if (ProngEditing)
            {
                OnMouseMoveProngs(rayLine);
            }
            if (RingsEditing)
            {
                OnMouseMovingRings(rayLine);
            }
            base.OnMouseMove(e);
            // Redraws on every move so hover highlighting follows the cursor.
            RhinoDoc.ActiveDoc.Views.ActiveView.Redraw();
        }

        /// <summary>
        /// Updates the hover flag of every ring that has a cached curve. When several rings are
        /// hit, the last one in list order becomes _selRing.
        /// </summary>
        private void OnMouseMovingRings(Line ray)
        {
            bool sel = false;
            for (int i = 0; i < _ringsCurves.Count; i++)
            {
                if (_ringsCurves[i] != null)
                {
                    bool over = RayOrOptionCurveIsSelected(ray, _ringsCurves[i]);
                    Rings[i].SetOver(over);
                    if (over)
                    {
                        _selRing = i;
                        sel = true;
                    }
                }
            }
            if (!sel) _selRing = -1;

        }
        /// <summary>
        /// Tests all three curves of every prong and updates each part's hover flag. When several
        /// curves are hit, the last prong and then the last part win. Both indices go to -1
        /// together when nothing is hit, which OnMouseDownProngs checks.
        /// </summary>
        private void OnMouseMoveProngs(Line ray)
        {
            bool sel = false;
            for (int i = 0; i < _prongsCurves.Count; i++)
            {
                var prong = _prongsCurves[i];
                for (int j = 0; j < prong.Count; j++)
                {
                    bool over = RayOrOptionCurveIsSelected(ray, prong[j]);
                    _prongs[i].SetOver(j, over);
                    if (over)
                    {
                        sel = true;
                        _selProngPoint = j;
                        _selProng = i;
                    }
                }
            }
            if (!sel)
            {
                _selProngPoint = -1;
                _selProng = -1;
            }
        }
        /// <summary>
        /// Does nothing unless a ring was hovered at the last mouse move.
        /// </summary>
        private void OnMouseDownRings()
        {
            if (_selRing == -1) return;
            if (Control.ModifierKeys == Keys.Shift)
            {
                    // Shift-click toggles all rings together based on the clicked ring: if it was
                    // unselected every ring is selected, otherwise every ring is unselected. Only
                    // selecting raises an event, and that event always describes ring 0.
                    var selectAll = !Rings[_selRing].Selected;
                    for (int i = 0; i < _ringsCurves.Count; i++)
                    {
                        Rings[i].SetSelected(selectAll);
                    }
                    if (selectAll)
                    {
                        var info = CreateHeadRingInfo(0);
                        if (info != null)
                            OnRingsModified(info);
                    }    
                
            }
            else
            {
                // A plain click calls SetSelectedOver on each ring and keeps the last ring that
                // ends up selected. An event is raised only when that index differs from the one
                // last reported, so repeated clicks on the same ring raise nothing.
                int selRing = -1;
                for (int i = 0; i < _ringsCurves.Count; i++)
                {
                    Rings[i].SetSelectedOver();
                    if (Rings[i].Selected)
                        selRing = i;
                }
                if (selRing != _selRingOnGumballs)
                {
                    _selRingOnGumballs = selRing;
                    var info = CreateHeadRingInfo(_selRingOnGumballs);
                    if (info != null)
                        OnRingsModified(info);
                }
            }
        }
        /// <summary>
        /// Prong counterpart of the ring double-click: any hovered prong keeps the selection;
        /// otherwise every part of every prong is unselected.
        /// </summary>
        private void OnMouseDoubleClickProngs()
        {
            for (int i = 0; i < _prongsCurves.Count; i++)
            {
                if (_prongs[i].Over)
                    return;
            }
            for (int i = 0; i < _prongsCurves.Count; i++)
            {
                _prongs[i].UnselectAll();
            }
        }
        /// <summary>
        /// Needs both a hovered prong and a hovered part. Shift-click applies the same part across
        /// all prongs, while a plain click updates selection prong by prong.
        /// </summary>
        private void OnMouseDownProngs()
        {
            if (_selProngPoint == -1 || _selProng == -1) return;
            if (Control.ModifierKeys == Keys.Shift)
            {
                    var selectAll = false;
                    // The toggle direction comes from the clicked part of the clicked prong.
                    // Example: Shift-clicking an unselected girdle curve selects the girdle part
                    // on every prong.
                    switch (_selProngPoint)
                    {
                        case 0:
                            selectAll = !_prongs[_selProng].TableSelected;
                            break;
                        case 1:
                            selectAll = !_prongs[_selProng].GirdleSelected;
                            break;
                        case 2:
                            selectAll = !_prongs[_selProng].PavillionSelected;
                            break;
                    }
                    // No Shift selection change happens while the clicked prong has its gumball
                    // active.
                    if (_prongs[_selProng].OnGumball) return;
                    for (int i = 0; i < _prongsCurves.Count; i++)
                    {
                        _prongs[i].SetSelected(_selProngPoint, selectAll);
                    }
                    if (selectAll)
                    {
                        var info = CreateHeadProngInfo(0);
                        if (info != null)
                            OnProngsModified(info);
                    }
                
            }
            else
            {
                int selProng = -1;
                for (int i = 0; i < _prongsCurves.Count; i++)
                {
                    // The check reads the hovered prong, not prong i; when that prong is already
                    // on its gumball at the click, the method returns before any prong is touched.
                    if (_prongs[_selProng].OnGumball)
                        return;
                    _prongs[i].SetSelectedOver();
                    if (_prongs[i].Selected)
                        selProng = i;
                }
                // As with rings, an info event is raised only when the last selected prong index
                // changes.
                if (selProng != _selPropgOnGumballs)
                {
                    _selPropgOnGumballs = selProng;
                    var info = CreateHeadProngInfo(_selPropgOnGumballs);
                    if (info != null)
                        OnProngsModified(info);
                }

            }
        }
        /// <summary>
        /// Hit-tests one planar curve: the ray is intersected with the curve's own plane, and the
        /// hit point counts if it lies within the pick distance of the curve. A non-planar curve, a
        /// ray parallel to the plane or an empty prong list all give false.
        /// </summary>
        private bool RayOrOptionCurveIsSelected(Line ray, Curve cur, int prongSelected = 0)
        {
            if (cur == null) return false;
            if (_prongs == null) return false;
            if (_prongs.Count == 0) return false;
            // The pick distance always comes from a prong (index 0 by default), even when ring
            // curves are tested, so rings cannot be picked while the head has no prongs.
            _sensibleDistance = _prongs[prongSelected].GetSensibilityDistance();
            Plane gemPlane;
            if (!cur.TryGetPlane(out gemPlane))
                return false;
            double par;

            // LinePlane yields the parameter along the ray; it is used to get the 3D hit point
            // before par is overwritten by the closest-point parameter.
            if (!Intersection.LinePlane(ray, gemPlane, out par))
                return false;

            Point3d p = ray.PointAt(par);
            // The ClosestPoint overload with a maximum distance returns false when the curve lies
            // farther away than that distance.
            return cur.ClosestPoint(p, out par, _sensibleDistance);
        }
        /// <summary>
        /// Detaches every static gumball handler, stops mouse callbacks and disposes the prongs and
        /// rings. Without the detach, the static events would keep this head alive and it would go
        /// on reacting to gumball edits.
        /// </summary>
        public void Dispose()
        {
            GumballProng2.ProngOrientationModified -= _gumball_ProngOrientationModified;
            GumballProng2.ProngPositionOnPlaneModified -= _gumball_ProngPositionOnPlaneModified;
            GumballProng2.ProngRadiusModified -= _gumball_ProngRadiusModified;
            GumballProngCurve.ProngPositionModified -= _gumball_ProngPositionModified;
            GumballHeadRing.HeadRingPositionModified -= _gumballRing_HeadRingPositionModified;
            GumballHeadRing.HeadRingRadiusModified -= _gumballRing_HeadRingRadiusModified;
            GumballHeadRing.HeadRingProfileModified -= _gumballRing_HeadRingProfileModified;
            // Enabled belongs to MouseCallback; setting it to false stops further mouse events
            // from reaching this object.
            Enabled = false;
            if (Rings != null)
                if (Rings.Count > 0)
                    foreach (HeadRing ring in Rings)
                    {
                        ring.Dispose();
                    }
            if (Prongs != null)
                if (Prongs.Count > 0)
                    foreach (HeadProng prong in Prongs)
                    {
                        prong.Dispose();
                    }
        }
        #region Public Methods
        /// <summary>
        /// Applies a library shape to the selected prongs while prong editing is on and to the
        /// selected rings while ring editing is on; both can happen in one call.
        /// </summary>
        public void NewProfile(BaseCurves baseCurve)
        {
            if (ProngEditing)
                for (int i = 0; i < Prongs.Count; i++)
                {
                    if (Prongs[i].Selected)
                        Prongs[i].SetNewShape(baseCurve);
                }
            if (RingsEditing)
                for (int i = 0; i < Rings.Count; i++)
                {
                    if (Rings[i].Selected)
                        Rings[i].SetNewProfile(baseCurve);
                }
        }
        /// <summary>
        /// Changes the ring count to value, either removing and disposing rings from the end or
        /// appending new ones.
        /// </summary>
        public void NewRingsNumber(int value)
        {
            if (value < Rings.Count)
            {
                while (Rings.Count > value)
                {
                    var ring1 = Rings.Last();
                    ring1.Dispose();
                    Rings.Remove(ring1);
                }
            }

            while (value > Rings.Count)
            {
                HeadRing ring;
                // The first ring of an empty head comes from the default ring parameters at 0.0.
                // Later rings copy ring 0's parameters, are placed at gem Z plus 0.2 and take the
                // current material.
                if (Rings.Count == 0)
                {
                    
                    var rPar = _parameters.DefaultRingParameters;
                    HeadRingParameters newParameters = new HeadRingParameters(rPar.XProfileSizeFactor, rPar.YProfileSizeFactor, 0.0, rPar.GemCurve, rPar.GemPlane, 0.0);
                    ring = new HeadRing(newParameters);

                }
                else
                {
                     HeadRingParameters pOld = Rings[0].Geometry.Parameters.Duplicate();
                    pOld.Position = (_parameters.Gem.GetZ() + 0.2);
                    ring = new HeadRing(pOld, _material);
                }
                // New rings show their curves at once, matching ring editing mode.
                ring.DrawRingCurves = true;
                
                Rings.Add(ring);
            }
            // The cache must be rebuilt before the next hover test indexes it against Rings.
            UpdateAllRingsCurves();

        }
        /// <summary>
        /// Sets the same cap height on every prong and recomputes each one; does nothing when there
        /// are no prongs.
        /// </summary>
        public void CapHeight(double value)
        {
            if (_prongs == null) return;
            if (_prongs.Count == 0) return;
            foreach (var prong in _prongs)
            {
                prong.Geometry.Parameters.CapHeight = value;
                prong.Compute();
            }
            UpdateAllProngsCurves();
        }
        /// <summary>
        /// Same pattern for the smooth-cap flag.
        /// </summary>
        public void ProngsCapSmooth(bool check)
        {
            if (_prongs == null) return;
            if (_prongs.Count == 0) return;
            foreach (var prong in _prongs)
            {
                prong.Geometry.Parameters.SmoothCap = check;
                prong.Compute();
            }
            UpdateAllProngsCurves();
        }
        /// <summary>
        /// Changes the prong count to value, either removing and disposing prongs from the end or
        /// appending copies of prong 0 (default parameters when none are left). All prongs are then
        /// redistributed evenly.
        /// </summary>
        public void NewProngsNumber(int value)
        {
            if (value < Prongs.Count)
            {
                while (Prongs.Count > value)
                {
                    var prong1 = Prongs.Last();
                    prong1.Dispose();
                    Prongs.Remove(prong1);
                }
            }
            if (value > Prongs.Count)
            {
                while (value > Prongs.Count)
                {
                    // This HeadProngParameters instance is replaced in both branches below.
                    HeadProngParameters param = new HeadProngParameters();
                    if (Prongs.Count == 0)
                    {
                        param = GetProngParam(_parameters, 0.0);
                    }
                    else
                    {
                        param = Prongs[0].Geometry.Parameters.Duplicate();
                    }
                    HeadProng prong = new HeadProng(param, _material);
                    prong.DrawProngCurves = true;
                    Prongs.Add(prong);
                }
            }

            // Redistribution runs on every call, so even an unchanged count moves the existing
            // prongs back to even spacing.
            CommonGumballPosition();
            UpdateAllProngsCurves();
        }
        /// <summary>
        /// Sets prong i to curve parameter i / count, with the same 0.25 adjustment as
        /// CreateProngs. Example: three prongs go to 0, 0.333… and 0.666….
        /// </summary>
        private void CommonGumballPosition()
        {
            double tIncrement = 1.0 / Prongs.Count;
            double t = 0.0;
            for (int i = 0; i < Prongs.Count; i++)
            {
                Prongs[i].SetNewPositionOnCurve((t == 0.25) ? 0.2499999 : t);
                t = t + tIncrement;
            }
        }
        /// <summary>
        /// Passes the gem-inside value to every prong, selected or not.
        /// </summary>
        public void NewGemInside(int value)
        {
            foreach (HeadProng prong in _prongs)
            {
                prong.NewGemInside(value);
            }
            UpdateAllProngsCurves();
        }
        /// <summary>
        /// True when any prong or any ring is selected.
        /// </summary>
        public bool IsSelected()
        {
            if (Prongs != null)
                if (Prongs.Exists(p => p.Selected))
                    return true;
            if (Rings != null)
                if (Rings.Exists(p => p.Selected))
                    return true;
            return false;
        }
        /// <summary>
        /// Applies the heights and radii to the selected prongs, or to all prongs when none is
        /// selected.
        /// </summary>
        public void SetNewProngParams(double tableHeigth, double pavillionH, double radTable, double radGirdle, double radPavillion)
        {
            bool oneSelected = false;
            foreach (var prong in _prongs)
            {
                if (prong.Selected)
                {
                        oneSelected = true;
                }
            }
            foreach (var prong in _prongs)
            {
                if(prong.Selected || !oneSelected)
                prong.SetNewProngParams(tableHeigth, pavillionH, radTable, radGirdle, radPavillion);
            }
            UpdateAllProngsCurves();
        }
        /// <summary>
        /// Unlike the prong version, only selected rings change; with none selected, only the cache
        /// rebuild happens.
        /// </summary>
        public void SetNewRingParams(double diameter, double distToGirdle, double thick, double width, double orient)
        {
            foreach (var ring in Rings)
            {
                if (!ring.Selected) continue;
                ring.SetNewRingParams(diameter, distToGirdle, thick, width, orient);   
            }
            UpdateAllRingsCurves();
        }

        /// <summary>
        /// Reads prong 0's value, or the default when there are no prongs.
        /// </summary>
        public int GetGemInside()
        {
            if (Prongs == null || Prongs.Count==0) return _parameters.DefaultHeadProngParameters.GemInside;
            return Prongs[0].Geometry.Parameters.GemInside;
        }
        /// <summary>
        /// Returns -1 when the head has no gem.
        /// </summary>
        public double GetGemX()
        {
            if (_parameters.Gem != null)
                return _parameters.Gem.GetX();
            return -1;
        }
        /// <summary>
        /// Builds the final solid by collecting every prong and ring Brep and boolean-unioning them
        /// with the document's absolute tolerance. Returns null if any part has no Brep, or if the
        /// union fails or yields more than one piece.
        /// </summary>
        public HeadObject GetHeadObject(Guid guid)
        {
            List<Brep> breps = new List<Brep>();
            if (Prongs == null || Rings == null) return null;
            foreach (var prong in Prongs)
            {
                if (prong.Geometry.Brep != null)
                {
                    var brep = prong.Geometry.Brep;
                    // Inward-facing prong solids are flipped before the union, so every prong goes
                    // in with outward normals.
                    if (brep.SolidOrientation == BrepSolidOrientation.Inward)
                    {
                        brep.Flip();
                    }
                    breps.Add(brep);
                }
                else
                    return null;
            }
            foreach (var ring in Rings)
            {
                if (ring.Geometry.Brep != null)
                    breps.Add(ring.Geometry.Brep);
                else
                    return null;
            }
            var unionBrep = Brep.CreateBooleanUnion(breps, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            // More than one result means the parts do not join into a single solid.
            if (unionBrep == null || unionBrep.Count()>1)
            {
                return null;
            }
            HeadObject headObject = new HeadObject(unionBrep[0], guid, new HeadObjectParameters(this));
            return headObject;
        }
        /// <summary>
        /// Stores the material for parts added later and assigns it to every existing prong and
        /// ring.
        /// </summary>
        public void SetNewMaterial(EvsaVanMaterial material)
        {
            _material = material;
            if (_prongs != null)
            {
                foreach (var prong in _prongs)
                {
                    prong.ProngMaterial = material;
                }
            }
            if (Rings != null)
            {
                foreach (var ring in _rings)
                {
                    ring.HeadMaterial = material;
                }
            }
        }

        /// <summary>
        /// Builds a temporary head from stored parameters, takes its union solid and then disposes
        /// the head. When no material is given, the library's default metal material is used.
        /// Returns null whenever GetHeadObject does.
        /// </summary>
        public static HeadObject CreateNewHeadObject(HeadObjectParameters parameters, IGem gem, Guid mother, EvsaVanMaterial material = null)
        {
            if(material == null)
                Kernel.LibraryMaterial.GetDefaultMetalMaterial(out material);
            NewHead newHead = new NewHead(parameters, gem, material);
            var headObject = newHead.GetHeadObject(mother);
            // Dispose detaches the temporary head from the static gumball events.
            newHead.Dispose();
            return headObject;
        }
        #endregion
    }
}
