using System;
using Rhino.Display;
using Rhino.Geometry;
using EvroTra.Geometry.Head.HeadProngs;
using EvroTra.Gumballs.ProngGumballs;
using EvroTra.Materials;

namespace EvroTra.Geometry.Head.HeadProngs
{
    /// <summary>
    /// Class containing a prong's information such as geometry,
    /// materials, gumballs...
    /// </summary>
    public class HeadProng : IDisposable
    {
        #region Attributes

        /// <summary>
        /// All the geometry that is used to build a single prong
        /// </summary>
        readonly HeadProngGeometry _geometry;

        public bool DrawProngCurves;

        /// <summary>
        /// Girdle of the prong is over
        /// </summary>
        private bool _girdleOver;

        /// <summary>
        /// Gumball of the prong's girdle is selected 
        /// </summary>
        private bool _girdleSelected;

        /// <summary>
        /// Prong is over
        /// </summary>
        private bool _over;

        /// <summary>
        /// Gumball of the prong's pavillion is selected 
        /// </summary>
        private bool _pavillionSelected;

        /// <summary>
        /// Pavillion of the prong is over
        /// </summary>
        private bool _pavillionover;

        /// <summary>
        /// Sensibility distance of picking
        /// </summary>
        private double _pickSensibility;

        /// <summary>
        /// Gumball of the main position curve
        /// </summary>
        public GumballProngCurve GumballPosition;

        /// <summary>
        /// Gumball that represents the prong on the girdle prong's profile
        /// </summary>
        public GumballProng2 GumballProngGirdle;

        /// <summary>
        /// Gumball that represents the prong on the pavillion prong's profile
        /// </summary>
        public GumballProng2 GumballProngPavillion;


        /// <summary>
        /// Gumball that represents the prong on the table prong's profile
        /// </summary>
        public GumballProng2 GumballProngTable;

        /// <summary>
        /// Material used on prongs
        /// </summary>
        public EvsaVanMaterial ProngMaterial;

        /// <summary>
        /// Enables the point where the prongs are picked on the curve
        /// </summary>
        private bool _enableCurvePositionGumball;

        /// <summary>
        /// Gumball of the prong's table is selected
        /// </summary>
        private bool _tableSelected;

        #endregion Attributes



        /// <summary>
        /// Initializes a new instance of the <see cref="HeadProng"/> class.
        /// </summary>
        /// <param name="gem">
        /// Gem in which the prong surrounds
        /// </param>
        public HeadProng(Gem gem)
        {
            var param = new HeadProngParameters(gem);

            //-----------------------------------
            // Makes the geometry of the prongs
            //-----------------------------------
            _geometry = new HeadProngGeometry(param);

            //----------------------------
            // Prong gets a default material
            //----------------------------
            Kernel.LibraryMaterial.GetDefaultMetalMaterial(out ProngMaterial);

            //----------------------------
            // Creates gumballs profiles
            //----------------------------
            GumballProngTable = new GumballProng2(param.PlaneProng, param.TablePoint, param.RadiusTable, true, 0);
            GumballProngPavillion = new GumballProng2(param.PlaneProng, param.PavillionPoint, param.RadiusPavillion, true, 0);
            GumballProngGirdle = new GumballProng2(param.PlaneProng, new Point2d(0,0), param.RadiusGirdle,false, 0);

            //------------------------------------------
            // Creates gumball on prong's position curve
            //------------------------------------------
            GumballPosition = new GumballProngCurve(_geometry.Parameters.GemCurve, _geometry.Parameters.T);
        }


        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="p">Parameters of the prong</param>
        /// <param name="mat">Material of the prong</param>
        public HeadProng(HeadProngParameters p, EvsaVanMaterial mat = null)
        {
            _geometry = new HeadProngGeometry(p);

            //----------------------------
            // Check if a material is provided,
            // if it doesn't, prong gets a default one
            //----------------------------
            if (mat == null)
                Kernel.LibraryMaterial.GetDefaultMetalMaterial(out ProngMaterial);
            else
                ProngMaterial = mat;

            //----------------------------
            // Creates gumballs profiles
            //----------------------------
            GumballProngTable = new GumballProng2(p.PlaneProng, p.TablePoint, p.RadiusTable, true, 0);
            GumballProngPavillion = new GumballProng2(p.PlaneProng, p.PavillionPoint, p.RadiusPavillion, true, 0);
            GumballProngGirdle = new GumballProng2(p.PlaneProng, new Point2d(0,0), p.RadiusGirdle,false, 0);

            //------------------------------------------
            // Creates gumball on prong's position curve
            //------------------------------------------
            GumballPosition = new GumballProngCurve(_geometry.Parameters.GemCurve, _geometry.Parameters.T);
        }

        #region Properties

        /// <summary>
        /// Set if Over is true
        /// </summary>
        public bool Over
        {
            get
            {
                return _pavillionover || _girdleOver || _over;
            }
        }

        /// <summary>
        /// Set if selected is true
        /// </summary>
        public bool Selected
        {
            get
            {
                return GirdleSelected || PavillionSelected || TableSelected;

            }
        }

        public bool OnGumball
        {
            get
            {
                return (GumballProngTable.IsOn || GumballProngGirdle.IsOn || GumballProngPavillion.IsOn);
            }
        }


        /// <summary>
        /// Enables PositionCurveGumball
        /// </summary>
        public bool EnablePositionGumball
        {
            get { return _enableCurvePositionGumball; }
            set
            {
                GumballPosition.Enabled = value;
                _enableCurvePositionGumball = value;
            }
        }



        /// <summary>
        /// Geometry of the prong
        /// </summary>
        public HeadProngGeometry Geometry
        {
            get { return _geometry; }
        }

        /// <summary>
        /// Set if TableSelected is true
        /// </summary>
        public bool TableSelected
        {
            get { return _tableSelected; }
        }

        /// <summary>
        /// Set if GirdleSelected is true
        /// </summary>
        public bool GirdleSelected
        {
            get { return _girdleSelected; }
        }

        /// <summary>
        /// Set if PavillionSelected is true
        /// </summary>
        public bool PavillionSelected
        {
            get { return _pavillionSelected; }
        }

        #endregion Properties

        #region IDisposable

        /// <summary>
        /// Dispose all the elements of the gumballs
        /// </summary>
        public void Dispose()
        {
            GumballPosition.Dispose();
            GumballProngGirdle.Dispose();
            GumballProngTable.Dispose();
            GumballProngPavillion.Dispose();

            GumballPosition = null;
            GumballProngGirdle = null;
            GumballProngTable = null;
            GumballProngTable = null;
        }

        #endregion

        #region Methods

        #region Conduits

        public void DrawConduit(DrawEventArgs e)
        {
            var displayMaterial = new Rhino.Display.DisplayMaterial(ProngMaterial.DisplayMaterial) {IsTwoSided = true};

            switch (e.Viewport.DisplayMode.EnglishName)
            {
                case "Wireframe":
                    e.Display.DrawBrepWires(Geometry.Brep, e.RhinoDoc.Layers.CurrentLayer.Color);
                    break;
                case "Shaded":
                    e.Display.DrawBrepShaded(Geometry.Brep, displayMaterial);
                    break;
                default:
                    e.Display.DrawBrepWires(Geometry.Brep, e.RhinoDoc.Layers.CurrentLayer.Color);
                    e.Display.DrawBrepShaded(Geometry.Brep,new Rhino.Display.DisplayMaterial(System.Drawing.Color.DarkGray));
                    break;
            }

            double clickSensibility = 1;
            double screenScale;

            if (e.Viewport.GetWorldToScreenScale(Geometry.Parameters.PlaneProng.Origin, out screenScale) && (screenScale > Rhino.RhinoMath.SqrtEpsilon))
            {
                clickSensibility = 100.0 / screenScale;
                _pickSensibility = clickSensibility;
            }

            _pickSensibility = clickSensibility / 8;
        }

        /// <summary>
        /// Draw the prongs curve when dragging
        /// </summary>
        /// <param name="e">Event information</param>
        public void DrawCurves(DrawEventArgs e)
        {
            if (!DrawProngCurves)
                return;

            var display = e.Display;

            display.DrawCurve(Geometry.ProngTCurve, _over ? System.Drawing.Color.Yellow : _tableSelected ? System.Drawing.Color.Red : System.Drawing.Color.Blue, 3);
            e.Display.DrawCurve(Geometry.ProngGCurve, _girdleOver ? System.Drawing.Color.Yellow : _girdleSelected ? System.Drawing.Color.Red : System.Drawing.Color.Blue, 3);
            e.Display.DrawCurve(Geometry.ProngPCurve, _pavillionover ? System.Drawing.Color.Yellow : _pavillionSelected ? System.Drawing.Color.Red : System.Drawing.Color.Blue, 3);
        }

        #endregion  Conduits

        /// <summary>
        /// Calls compute from geometry
        /// </summary>
        public void Compute()
        {
            Geometry.Compute();
        }

        /// <summary>
        /// Sets new position base on t variation instead of introducing the real value
        /// </summary>
        /// <param name="tvariation">Variation of t from last position</param>
        public void SetNewPositionOnCurveDelta(double tvariation)
        {
            //Makes a delta from the last t
            _geometry.Parameters.T += tvariation;

            //Controls if new t is negative or out of the curve
            if (_geometry.Parameters.T > 1)
                _geometry.Parameters.T--;
            if (_geometry.Parameters.T < 0)
                _geometry.Parameters.T++;

            //Computes geometry taking the new t
            _geometry.Compute();

            //Refreshes gumballs orientation and position
            GumballPosition.SetPosition(_geometry.Parameters.T);
            if (GumballProngTable != null)
                GumballProngTable.SetNewProngPlane(_geometry.Parameters.PlaneProng);
            if (GumballProngGirdle != null)
                GumballProngGirdle.SetNewProngPlane(_geometry.Parameters.PlaneProng);
            if (GumballProngPavillion != null)
                GumballProngPavillion.SetNewProngPlane(_geometry.Parameters.PlaneProng);
        }

        /// <summary>
        /// Sets new position based on the real value of t
        /// </summary>
        /// <param name="t">New value of t to put the prong</param>
        public void SetNewPositionOnCurve(double t)
        {
            //Sets the new value of t
            _geometry.Parameters.T = t;

            //Computes geometry taking the new t
            _geometry.Compute();

            //Refreshes gumballs orientation and position
            GumballPosition.SetPosition(_geometry.Parameters.T);
            if (GumballProngTable != null)
                GumballProngTable.SetNewProngPlane(_geometry.Parameters.PlaneProng);
            if (GumballProngGirdle != null)
                GumballProngGirdle.SetNewProngPlane(_geometry.Parameters.PlaneProng);
            if (GumballProngPavillion != null)
                GumballProngPavillion.SetNewProngPlane(_geometry.Parameters.PlaneProng);
        }

        /// <summary>
        /// Calculates bounding box of the prong geometry for frameskipping
        /// </summary>
        /// <param name="e"></param>
        public void ComputeBoundingBox(CalculateBoundingBoxEventArgs e)
        {
            if (Geometry != null && Geometry.Brep != null)
                e.IncludeBoundingBox(Geometry.Brep.GetBoundingBox(false));
        }

        /// <summary>
        /// Takes the sensibility of picking the gumball
        /// </summary>
        /// <returns></returns>
        public double GetSensibilityDistance()
        {
            return _pickSensibility;
        }

        /// <summary>
        /// Sets if one part of the prong is over
        /// </summary>
        /// <param name="i">
        /// Part of the prong <br/>
        /// 0 -> Table <br/>
        /// 1 -> Girdle <br/>
        /// 2 -> Pavillion
        /// </param>
        /// <param name="ov">Set over to true or false</param>
        public void SetOver(int i, bool ov)
        {
            switch (i)
            {
                case 0:
                    _over = ov;
                    break;
                case 1:
                    _girdleOver = ov;
                    break;
                case 2:
                    _pavillionover = ov;
                    break;
            }

        }

        /// <summary>
        /// Sets if one part of the prong is selected
        /// </summary>
        /// <param name="i">Part of the prong <br/>
        /// 0 -> Table <br/>
        /// 1 -> Girdle <br/>
        /// 2 -> Pavillion
        /// </param>
        /// <param name="sel">Set selected to true or false</param>
        public void SetSelected(int i, bool sel)
        {
            switch (i)
            {
                case 0:
                    _tableSelected = sel;
                    if (sel)
                        GumballProngTable.Enabled = true;
                    else
                        GumballProngTable.Enabled = false;
                    break;
                case 1:
                    _girdleSelected = sel;
                    if (sel)
                        GumballProngGirdle.Enabled = true;

                    else
                        GumballProngGirdle.Enabled = false;
                    break;
                case 2:
                    _pavillionSelected = sel;
                    if (sel)
                        GumballProngPavillion.Enabled = true;
                    else
                        GumballProngPavillion.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Sets new value of selected for all the parts that are over and enables or disables 
        /// the gumball of the part selected 
        /// </summary>
        public void SetSelectedOver()
        {
            //---------
            // Table
            //---------
            if (_over)
            {
                _tableSelected = !TableSelected;
                if (_tableSelected)
                    GumballProngTable.Enabled = true;
                else
                    GumballProngTable.Enabled = false;
            }
            //---------
            // Girdle
            //---------
            if (_girdleOver)
            {
                _girdleSelected = !GirdleSelected;
                if (_girdleSelected)
                    GumballProngGirdle.Enabled = true;
                else
                    GumballProngGirdle.Enabled = false;
            }

            //-----------
            // Pavillion
            //-----------
            if (_pavillionover)
            {
                _pavillionSelected = !PavillionSelected;
                if (_pavillionSelected)
                    GumballProngPavillion.Enabled = true;
                else
                    GumballProngPavillion.Enabled = false;
            }
        }

        /// <summary>
        /// Unselects the prongs and disables the Gumballs
        /// </summary>
        public void UnselectAll()
        {
            _tableSelected = _girdleSelected = _pavillionSelected = false;
            GumballProngTable.Enabled = false;
            GumballProngGirdle.Enabled = false;
            GumballProngPavillion.Enabled = false;
        }

        /// <summary>
        /// Sets new variation of the radius of the selected parts
        /// </summary>
        /// <param name="radiusVariation">Relative value of radius variation</param>
        /// <param name="incremental">
        /// True -> Radius will grow based on radius value (delta) <br/>
        /// False -> Radius will take the value of radiusVariation (fixed)
        /// </param>
        public void SetNewRadius(double radiusVariation, bool incremental)
        {
            // Change radius on prongs's parameters for the ones that its name is selected to true
            if (TableSelected)
            {
                if (incremental)
                    _geometry.Parameters.RadiusTable += radiusVariation;
                else
                    _geometry.Parameters.RadiusTable = radiusVariation;
                GumballProngTable.UpdateRadius(_geometry.Parameters.RadiusTable);
            }

            if (GirdleSelected)
            {
                if (incremental)
                    _geometry.Parameters.RadiusGirdle += radiusVariation;
                else
                    _geometry.Parameters.RadiusGirdle = radiusVariation;
                GumballProngGirdle.UpdateRadius(_geometry.Parameters.RadiusGirdle);
            }

            if (PavillionSelected)
            {
                if (incremental)
                    _geometry.Parameters.RadiusPavillion += radiusVariation;
                else
                    _geometry.Parameters.RadiusPavillion = radiusVariation;
                GumballProngPavillion.UpdateRadius(_geometry.Parameters.RadiusPavillion);
            }
            _geometry.Compute();
        }

        /// <summary>
        /// Sets new orientation for the prong parts
        /// </summary>
        /// <param name="orientationVar">Relative or fixed value of orientation</param>
        /// <param name="incremental">
        /// True -> Orientation value will grow based on its actual value (delta) <br/>
        /// False -> Orientation value will have the value placed in orientationVar (fixed)
        /// </param>
        public void SetNewOrientation(double orientationVar, bool incremental)
        {
            // Change orientation on prongs's parameters for the ones that its name is selected to true
            if (TableSelected)
            {
                if (incremental)
                    _geometry.Parameters.OrientationTable += orientationVar;
                else
                    _geometry.Parameters.OrientationTable = orientationVar;

                if (_geometry.Parameters.OrientationTable > 1)
                    _geometry.Parameters.OrientationTable -= 1;
                if (_geometry.Parameters.OrientationTable < 0)
                    _geometry.Parameters.OrientationTable += 1;

                GumballProngTable.UpdateOrientation(_geometry.Parameters.OrientationTable);
            }
            if (GirdleSelected)
            {
                if (incremental)
                    _geometry.Parameters.OrientationGirdle += orientationVar;
                else
                    _geometry.Parameters.OrientationGirdle = orientationVar;

                if (_geometry.Parameters.OrientationGirdle > 1)
                    _geometry.Parameters.OrientationGirdle -= 1;
                if (_geometry.Parameters.OrientationGirdle < 0)
                    _geometry.Parameters.OrientationGirdle += 1;

                GumballProngGirdle.UpdateOrientation(_geometry.Parameters.OrientationGirdle);
            }
            if (PavillionSelected)
            {
                if (incremental)
                    _geometry.Parameters.OrientationPavillion += orientationVar;
                else
                    _geometry.Parameters.OrientationPavillion = orientationVar;

                if (_geometry.Parameters.OrientationPavillion > 1)
                    _geometry.Parameters.OrientationPavillion -= 1;
                if (_geometry.Parameters.OrientationPavillion < 0)
                    _geometry.Parameters.OrientationPavillion += 1;

                GumballProngPavillion.UpdateOrientation(_geometry.Parameters.OrientationPavillion);
            }

            _geometry.Compute();
        }

        /// <summary>
        /// Sets new position (with relative values)
        /// </summary>
        /// <param name="deviation">Relative (delta) value of position</param>
        public void SetNewPosition(Vector2d deviation)
        {
            // Change position on prongs's parameters for the ones that its name is selected to true
            if (TableSelected)
            {
                Point2d actual = _geometry.Parameters.TablePoint;
                actual.X = actual.X + deviation.X;
                actual.Y = actual.Y + deviation.Y;
                _geometry.Parameters.TablePoint = actual;
                GumballProngTable.UpdatePosition(_geometry.Parameters.TablePoint);
            }

            if (PavillionSelected)
            {
                Point2d actual = _geometry.Parameters.PavillionPoint;
                actual.X = actual.X + deviation.X;
                actual.Y = actual.Y + deviation.Y;
                _geometry.Parameters.PavillionPoint = actual;
                GumballProngPavillion.UpdatePosition(_geometry.Parameters.PavillionPoint);
            }

            _geometry.Compute();
        }

        /// <summary>
        /// Sets new position (with absolute values)
        /// </summary>
        /// <param name="deviation">Absolute value of position</param>
        public void SetNewPosition(Point2d deviation)
        {
            // Change position on prongs's parameters for the ones that its name is selected to true
            if (TableSelected)
            {
                Point2d actual = _geometry.Parameters.TablePoint;
                actual.X = deviation.X;
                actual.Y = deviation.Y;
                _geometry.Parameters.TablePoint = actual;
                GumballProngTable.UpdatePosition(_geometry.Parameters.TablePoint);
            }

            if (PavillionSelected)
            {
                Point2d actual = _geometry.Parameters.PavillionPoint;
                actual.X = deviation.X;
                actual.Y = deviation.Y;
                _geometry.Parameters.PavillionPoint = actual;
                GumballProngPavillion.UpdatePosition(_geometry.Parameters.PavillionPoint);
            }

            _geometry.Compute();
        }

        /// <summary>
        /// Sets new shape basing on a selected base curve
        /// </summary>
        /// <param name="baseCurve">Base curve to take the new shape</param>
        public void SetNewShape(BaseCurves baseCurve)
        {
            // Change shape on prongs's parameters for the ones that its name is selected to true
            if (_tableSelected)
            {
                _geometry.Parameters.ShapeTable = baseCurve;
            }

            if (GirdleSelected)
            {
                _geometry.Parameters.ShapeGirdle = baseCurve;
            }

            if (PavillionSelected)
            {
                _geometry.Parameters.ShapePavillion = baseCurve;
            }

            _geometry.Compute();
        }

        /// <summary>
        /// Sets value of gem inside to the prong
        /// </summary>
        /// <param name="value">New gem inside to apply to the prong</param>
        public void NewGemInside(int value)
        {
            //Sets the value of gem inside
            Geometry.Parameters.GemInside = value;
            //Creates prong plane
            var profilePlane = Geometry.Parameters.CalculateProngPlane();
            //Computes prong geometry
            Compute();
            //Refreshes positions of gumballs
            GumballProngGirdle.SetNewProngPlane(Geometry.Parameters.PlaneProng);
            GumballProngTable.SetNewProngPlane(Geometry.Parameters.PlaneProng);
            GumballProngPavillion.SetNewProngPlane(Geometry.Parameters.PlaneProng);
        }

        /// <summary>
        /// Set of parameter and gumball updates
        /// </summary>
        /// <param name="tableHeigth">New Y value for the table point</param>
        /// <param name="pavillionH">New Y value for the pavillion point</param>
        /// <param name="radTable">New radius of the table curve</param>
        /// <param name="radGirdle">New radius of the girdle curve</param>
        /// <param name="radPavillion">New radius of the pavillion curve</param>
        public void SetNewProngParams(double tableHeigth, double pavillionH,
                                       double radTable, double radGirdle, double radPavillion)
        {
            //--------------------
            //Updates table curve
            //--------------------
            if (tableHeigth != Geometry.Parameters.TablePoint.Y || radTable != Geometry.Parameters.RadiusTable)
            {
                Point2d p = Geometry.Parameters.TablePoint;
                p.Y = tableHeigth;
                Geometry.Parameters.TablePoint = p;
                Geometry.Parameters.RadiusTable = radTable;

                GumballProngTable.Update(Geometry.Parameters.RadiusTable, Geometry.Parameters.TablePoint);
            }
            //-----------------------
            //Updates pavillion curve
            //-----------------------
            if (-pavillionH != Geometry.Parameters.PavillionPoint.Y || radPavillion != Geometry.Parameters.RadiusPavillion)
            {
                Point2d p = Geometry.Parameters.PavillionPoint;
                p.Y = -pavillionH;
                Geometry.Parameters.PavillionPoint = p;
                Geometry.Parameters.RadiusPavillion = radPavillion;

                GumballProngPavillion.Update(Geometry.Parameters.RadiusPavillion, Geometry.Parameters.PavillionPoint);
            }
            //---------------------
            //Updates girdle curve
            //---------------------
            if (radGirdle != Geometry.Parameters.RadiusGirdle)
            {
                Point2d p = Point2d.Unset;
                Geometry.Parameters.RadiusGirdle = radGirdle;

                GumballProngGirdle.Update(Geometry.Parameters.RadiusGirdle, p);
            }
            Geometry.Compute();
        }

        #endregion Methods
    }
}
