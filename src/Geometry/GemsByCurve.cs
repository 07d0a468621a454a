namespace EvroTra.Geometry
{
    using System.Collections.Generic;

    using Rhino;
    using Rhino.Geometry;

    using static EvroTra.Artistics;

    /// <summary>
    /// The gems by curve. Given a curve and size information this class is used to create a series of gems on a curve.
    /// </summary>
    public class GemsByCurve
    {
        #region private members
        /// <summary>
        /// The parameters used to create the gems.
        /// </summary>
        private GemsByCurveParameters m_gemCurveParameters;

        /// <summary>
        /// The curve to create gems on.
        /// </summary>
        private Rhino.Geometry.Curve m_curve;

        /// <summary>
        /// The surface to use for ring placement
        /// </summary>
        private Surface m_sfc;

        /// <summary>
        /// The distance to move each gem in it's normal direction based on the placement plane.
        /// </summary>
        private double m_normalDistance;

        /// <summary>
        /// The distance to move the gems from their creation point (usually the center) to the end of this movement along the planes xaxis..
        /// </summary>
        private double m_distance;

        /// <summary>
        /// The m_match to start.
        /// </summary>
        private bool m_matchToStart;

        /// <summary>
        /// The m_surface flip.
        /// </summary>
        private bool m_surfaceFlip;

        /// <summary>
        /// The name of the gem template to use from the library
        /// </summary>
        private string m_templateName;

        /// <summary>
        /// The list of the gem sizes used to generate the gems.
        /// The values represent the diameter of each gem based on the list index.
        /// </summary>
        private List<double> m_sizes;

        /// <summary>
        /// The list of the accumulative distances of the gem sizes.
        /// This is used to place each gem based on their size together.
        /// </summary>
        private List<double> m_dists;

        /// <summary>
        /// The curve domain.
        /// </summary>
        private Interval m_domain;

        /// <summary>
        /// The horizontal alignment value.
        /// </summary>
        private HorizontalAlign m_hAlign;

        /// <summary>
        /// The vertical alignment value.
        /// </summary>
        private VerticalAlign m_vAlign;

        /// <summary>
        /// The gem template that we copy from the library.
        /// This is what is used to create all of the gems in our sequence
        /// </summary>
        private GemTemplate m_template;

        /// <summary>
        /// The list of each vector needed to perfectly size each gem in the sequence. 
        /// </summary>
        private List<Vector3d> m_gemVectors = new List<Vector3d>();

        /// <summary>
        /// The list of the transformations needed to perfectly the gems in the sequence.
        /// </summary>
        private List<Transform> m_xForms = new List<Transform>();

        /// <summary>
        /// The list of scale vectors related to the m_xForms vector.
        /// </summary>
        private List<Vector3d> m_gemScaleVectors = new List<Vector3d>();

        /// <summary>
        /// The list of the scale transformations related to the m_xForms list.
        /// </summary>
        private List<Transform> m_scaleXForms = new List<Transform>();

        /// <summary>
        /// The list of all of the planes used for placement of each gem.
        /// </summary>
        private List<Plane> m_planes = new List<Plane>();

        /// <summary>
        /// The default rotation for setting flush depending on the type of gem being used.
        /// </summary>
        private double m_rotation;

        /// <summary>
        /// Holds the list of Gem's calculated for the parameters.
        /// </summary>
        private List<Gem> m_meshGems;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initialize a new instance of the <see cref="GemsByCurve"/> class.
        /// </summary>
        /// <param name="parameters">
        /// The gems by curve parameters.
        /// </param>
        public GemsByCurve(GemsByCurveParameters parameters)
        {
            // the sizes list, the distances list, and the meshGems lists are all initialized
            // here in the constructor.  They must be initialized or we will get null reference
            // exceptions if someone tries to utilize this object before the parameters are set.
            m_dists = new List<double>();
            m_sizes = new List<double>();
            m_meshGems = new List<Gem>();
            m_gemCurveParameters = parameters;
            // now simply hand off the parameters object to try and initialize our object here.
            setGemsByCurveParameters(parameters);
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// Read only property that gets the list of gems for this sequence along a curve.
        /// </summary>
        public List<Gem> MeshGems
        {
            get
            {
                // before returning, make sure everything is up to date.
                bool test1 = calc();
                return this.m_meshGems;
            }
        }

        /// <summary>
        /// The Curve that will be duplicated and utilized to create the sequence of gems.
        /// </summary>
        public Rhino.Geometry.Curve Curve
        {
            get
            {
                return m_curve;
            }

            set
            {
                this.m_curve = value;
                bool test = calc();
            }
        }

        /// <summary>
        /// The Surface that will be utilized when creating a mod to place a sequence of gems on.
        /// If a surface is not set then a plane will be used and the gems will be projected onto
        /// that plane.
        /// </summary>
        public Surface Srf
        {
            get
            {
                return this.m_sfc;
            }

            set
            {
                this.m_sfc = value;
            }
        }

        /// <summary>
        /// Gets or sets Parameters.
        /// </summary>
        public GemsByCurveParameters Parameters
        {
            get
            {
                return m_gemCurveParameters;
            }

            set
            {
                m_gemCurveParameters = value;
                setGemsByCurveParameters(value);
            }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Sets the GemsByCurveParameters members of this GemsByCurve object.
        /// </summary>
        /// <param name="gemParameters">
        /// The gem Parameters.
        /// </param>
        /// <returns>
        /// Returns true if all GemsByCurveParameters are correct.
        /// Otherwise, returns false.
        /// </returns>
        private bool setGemsByCurveParameters(GemsByCurveParameters gemParameters)
        {
            // Clear all lists to ensure we do not accidentally set items twice. Also set all members to empty.
            reset();

            if (gemParameters == null)
            {
                return false; // nothing to do here
            }

            // Set the curve first
            if (gemParameters.CurveID == System.Guid.Empty)
            {
                return false;
            }

            Rhino.DocObjects.RhinoObject ro = Rhino.RhinoDoc.ActiveDoc.Objects.Find(gemParameters.CurveID);
            if (ro == null)
            {
                return false;
            }

            if (!(ro.Geometry is Rhino.Geometry.Curve))
            {
                return false;
            }

            this.m_curve = ro.Geometry as Rhino.Geometry.Curve;

            Rhino.DocObjects.RhinoObject mesh = Rhino.RhinoDoc.ActiveDoc.Objects.Find(gemParameters.SurfaceID);
            Rhino.DocObjects.RhinoObject[] allSurfaces = Rhino.RhinoDoc.ActiveDoc.Objects.FindByObjectType(Rhino.DocObjects.ObjectType.Surface);
            if (mesh != null)
            {
                if (mesh.Geometry is Brep)
                {
                    this.m_sfc = (mesh.Geometry as Brep).Faces[0];
                }
            }
          
            this.m_distance = gemParameters.DistanceBetween;
            this.m_hAlign = gemParameters.HorizontalAlign;
            this.m_vAlign = gemParameters.VerticalAlign;
            this.m_domain = gemParameters.Interval;
            this.m_matchToStart = gemParameters.MatchToStart;
            this.m_normalDistance = gemParameters.MoveInNormalDistance; // no need to check, everything is fine if 0
            this.m_surfaceFlip = gemParameters.SurfaceFlip;
            if (gemParameters.Sizes == null || gemParameters.Sizes.Count < 1)
            {
                return false;
            }

            this.m_sizes = gemParameters.Sizes;
            this.m_template = gemParameters.GemTemplate;
            this.m_rotation = gemParameters.Rotation;
            return true;
        }

        /// <summary>
        /// Creates the gems from the specified GemCurveParameters values.
        /// </summary>
        /// <returns>
        /// Returns true if successful, otherwise returns false.
        /// </returns>
        private bool calc()
        {
            // Check to ensure the m_curve object has been set to a valid curve.
            // If it is empty, return without doing any calculations.
            if (this.m_curve == null)
            {
                return false;
            }

            // Duplicate the m_curves Nurbs equivelent to ensure we do not accidentally modify
            // the inputed curve.  This duplicate curve is used to create the gems
            Rhino.Geometry.Curve geomC = this.m_curve.DuplicateCurve();

            // Make a copy of the current domain
            Interval tempDomain = new Interval(this.m_domain);

            // If the HorizontalAlignment is equal to "Right" then we reverse the copied curve and the copied domain.
            if (this.m_hAlign == HorizontalAlign.Right)
            {
                // Flip the Domain
                tempDomain.Reverse();

                // Flip the duplicated geometry curve
                geomC.Reverse();
            }

            // Shorten the duplicated curve based on the curves domain. 
            geomC = geomC.ToNurbsCurve(tempDomain);
            
            // Need accumulate all of them, when is GemType GemSequence
            double totalDist = 0;
            int count = 0;
            this.m_gemVectors.Clear();
            this.m_xForms.Clear();
            this.m_gemScaleVectors.Clear();
            this.m_planes.Clear();

          // In a regular loop, per size we add to the m_sizes list, we create a planes of current size.
          // It's used to set gem distance
          while (count <= this.m_sizes.Count - 1)
          {
              double x = 0;
              double y = 0;
              double z = 0;

              x = this.m_sizes[count];
              y = this.m_sizes[count];
              z = this.m_sizes[count];
              Vector3d gPln = new Vector3d(x, y, z);
              totalDist += x;
              m_gemVectors.Add(gPln);
              count++;
          }

          // at this point, m_sizes will be equal to count, we don't know  planes count yet
          int totc = this.m_sizes.Count;

          if (geomC == null)
          {
              return false;
          }

          // Get the length of our modified duplicate curve.  If the curve is currently reversed then this modified
          // curve is the reversed curve and the length and domain of the actual input curve is not affected.
          double crvLen = geomC.GetLength();

          if (this.m_hAlign == HorizontalAlign.Justify)
          {
              // for some reason, we need to do it for each case  
              if (this.m_matchToStart & geomC.IsClosed)
              {
                  m_distance = (crvLen - totalDist) / totc;
              }

              if (this.m_matchToStart & !geomC.IsClosed)
              {
                  m_distance = (crvLen - totalDist + (this.m_sizes[0] + this.m_sizes[totc - 1]) / 2.0) / (totc - 1);
              }

              if (!this.m_matchToStart & geomC.IsClosed)
              {
                  m_distance = (crvLen - totalDist) / totc;
              }

              if (!this.m_matchToStart & !geomC.IsClosed)
              {
                  m_distance = (crvLen - totalDist) / (totc - 1);
              }
          }

          double pull = 0;

          // if horizontal alignment is Center, use below logic
          if (this.m_hAlign == HorizontalAlign.Center)
          {
              // Get the overall distance of the gem (for example center + distance * number of gems)
              // and divide that by 2 to get the difference (pull) of the two remaining distances.
              double allDist = totalDist + m_distance * (totc - 1);
              pull = (crvLen - allDist) / 2.0;
          }

          // Empty out the m_dists list.
          this.m_dists.Clear();
          double fin = pull;
          int m2;

          // Loop thru the m_sizes list.
          // Create a distance where from previous gem plus current gem's size and transaltion, until we process all gems
          for (m2 = 0; m2 <= totc - 1; m2++)
          {
              double sizeDistPrev = 0;
              double sizeDist = 0;

              // if more than first, from 2nd gem and onward
              if (m2 > 0)
              {
                  // Get a distance value eqaul to half the previous gem.
                  sizeDistPrev = (this.m_gemVectors[m2 - 1].X / 2.0);
              }

              // Get the current gems half distance 
              sizeDist = (this.m_gemVectors[m2].X / 2.0);

              if (m2 < 1)
              {
                  // first position, so use a close zero or the half distance
                  if (this.m_matchToStart)
                  {
                      fin += 0.001;
                  }
                  else
                  {
                      fin += sizeDist;
                  }
              }
              else
              {
                  // for 2nd position and forward
                  // add previous end gem + current start position -> get a postion on m_dists list
                  fin += sizeDistPrev + m_distance + sizeDist;
              }
              
              // for this value, put it onto the m_dists (calculated dist) list.
              m_dists.Add(fin);
          }

          // empty out some lists, param and xForm in first
          this.m_scaleXForms.Clear();
          double tLen = geomC.GetLength();
          List<Rhino.Geometry.Point3d> _pts = new List<Rhino.Geometry.Point3d>();
          _pts.Clear();

          List<Circle> circ = new List<Circle>();
          circ.Clear();
          List<double> prms = new List<double>();

          int n = 0;

          // while gem count < list from previous loop
          while (n < m_dists.Count)
          {
              Plane plane = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionPlane();

              Point3d pt = new Point3d();
              VerticalAlign verticalAlign = this.m_vAlign;
              switch (verticalAlign)
              {
                 case VerticalAlign.Top:
                     pt = new Point3d(0, 0, this.m_sizes[n] * 0.16);
                     break;

                 case VerticalAlign.Center:
                     pt = new Point3d(0, 0, 0);
                     break;

                 default:
                     pt = new Point3d(0, 0, this.m_sizes[n] * -0.44);
                     break;
              }

              plane.Origin = pt;
              Transform xForm = new Transform();
              double x, y, z;
              x = 0;
              y = 0;
              z = 0;

              x = this.m_gemVectors[n].X / this.m_gemVectors[0].X;
              y = this.m_gemVectors[n].Y / this.m_gemVectors[0].Y;

              if (this.m_gemVectors[0].Z <= 0 | this.m_gemVectors[n].Z <= 0)
              {
                  z = 1;
              }
              else
              {
                  z = this.m_gemVectors[n].Z / this.m_gemVectors[0].Z;
              }
                
              xForm = Rhino.Geometry.Transform.Scale(plane, x, y, z);
              m_xForms.Add(xForm);
              m_gemScaleVectors.Add(new Vector3d(x, y, z));

              // rotating the plane on the YAxis is done to ensure that we are sitting at the proper direction along the 
              // curve.  YAxis is used because the default rotation for the plane causes the xAxis to lie in the world 
              // y direction.  
              plane.Rotate(RhinoMath.ToRadians(-90), plane.XAxis, plane.Origin);

              int div;

              if (this.m_dists.Count == 1)
              {
                  if (this.m_dists[0] != 0.0)
                  {
                      div = System.Convert.ToInt32(System.Math.Floor(tLen / this.m_dists[n]));
                  }
              }
              else
              {
                  div = System.Convert.ToInt32(System.Math.Floor(tLen / this.m_dists[n]));
              }

              double t = (double)this.m_dists[n] / (double)tLen;
              if (t > 1.0)
              {
                  t = 1.0;
              }

              double tMax = geomC.Domain.T0;
              double tMin = geomC.Domain.T1;

              bool lenPt = geomC.NormalizedLengthParameter(t, out tMin);
              double[] tOut = new double[2];
              int j2 = 0;

              for (; j2 <= 1; j2++)
              {
                  tOut[j2] = j2 / 1.0;
              }

              Interval d = new Interval(tMax, tMin);
              tOut = geomC.NormalizedLengthParameters(tOut, 0, 0.00000001, d);

              if (tOut != null)
              {
                  if (!prms.Contains(tOut[1]))
                  {
                      // this list will be sorted by curve, 
                      // add it to the point list
                      prms.Add(tOut[1]);
                  }
              }

              n++;
          }

          // Make our frames from the parameters above 
          if (prms.Count < 1)
          {
              return false;
          }

          Plane[] planes;
          if (prms.Count == 1)
          {
              List<Plane> pln = new List<Plane>();
              Vector3d tant = geomC.TangentAt(prms[0]);
              Point3d org = geomC.PointAt(prms[0]);
              pln.Add(new Plane(org, tant));
              planes = pln.ToArray();
          }
          else
          {
              planes = geomC.GetPerpendicularFrames(prms);
          }

          if (planes == null)
          {
              return false;
          }

          foreach (Plane pl in planes)
          {
              Plane p = new Plane(pl);
              bool r = p.Rotate(RhinoMath.ToRadians(90), p.YAxis, p.Origin);
              bool r90 = p.Rotate(RhinoMath.ToRadians(180), p.XAxis, p.Origin);
              if (this.m_sfc != null)
              {
                  double u, w;
                  bool testClose = this.m_sfc.ClosestPoint(p.Origin, out u, out w);

                  Vector3d pt = this.m_sfc.NormalAt(u, w);
                  if (this.m_surfaceFlip)
                  {
                      pt.Reverse();
                  }
                  bool result = p.Transform(Rhino.Geometry.Transform.Rotation(p.Normal, pt, p.Origin));
              }

              bool r2 = p.Rotate(RhinoMath.ToRadians(this.m_rotation), p.XAxis, p.Origin);
              p.Origin = p.Origin + (p.ZAxis * this.m_normalDistance);

              this.m_planes.Add(p);
          }

          // For our gems count, use the planes count.  Each gem is placed on its plane along the curve
          GemTemplate gt = this.m_template;
  
          // frist,null out the list containing gems
          m_meshGems.Clear();
          int k = 0;

          while (k < m_planes.Count)
          {
              // after m_planes and sizes count are matched, we can use k 
              // to treat sizes list like a cycle
              Circle cir = new Circle(
                                  m_planes[k], 
                                  m_planes[k].Origin, 
                                  this.m_sizes[k] / 2);

              GemSize s;
              gt.GetDefaultSizes(out s);
              bool setSize = s.SetSize(this.m_sizes[k]);

              Gem foo = new Gem(
                                  Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ConstructionPlane(), 
                                  gt, 
                                  s);

              Point3d pts = new Point3d();

              // Box the gem, then move the box onto the placement plane.
              BoundingBox bbInit = foo.GetBoundingBox();
              bool dooTransInit = bbInit.Transform(
                  Rhino.Geometry.Transform.Translation(
                  m_planes[k].Origin - bbInit.Center));

              VerticalAlign verticalAlign = this.m_vAlign;
              switch (verticalAlign)
              {
                    case VerticalAlign.Top:
                    pts = new Point3d(bbInit.Center.X, bbInit.Center.Y, bbInit.Max.Z);
                    break;

                    case VerticalAlign.Center:
                    pts = new Point3d(bbInit.Center.X, bbInit.Center.Y, bbInit.Center.Z);
                    break;

                    case VerticalAlign.Bottom:
                    pts = new Point3d(bbInit.Center.X, bbInit.Center.Y, bbInit.Min.Z);
                    break;
              }

              Plane pln = cir.Plane;
              pln.Origin = pts;

              Gem g = new Gem(pln, gt, s);
              m_meshGems.Add(g);
              k++;
          }
             
            return true;
        }

        /// <summary>
        /// Resets all lists.
        /// </summary>
        private void reset()
        {
            // THIS FUNCTION IS USED TO RESET ALL MEMBERS AND LISTS WHICH ARE SOLELY USED DUE TO GEM CALCULATIONS
            // ALL GEM DATA LISTS ARE SET TO EMPTY IN THE CONSTRUCTORS.
            // BUT NEED TO BE RESET HERE TO ENSURE THAT WE TOTALLY NULL OUT THESE OBJECTS SO THAT 
            // WE DO NOT RUN INTO EXCEPTIONS.
            m_curve = null;
            m_sfc = null;

            m_normalDistance = 0;
            m_distance = 0;

            m_matchToStart = false;
            m_surfaceFlip = false;
            m_templateName = string.Empty;

            m_sizes = new List<double>();
            m_dists = new List<double>();

            m_domain = new Interval(0, 0);
            m_template = null;

            m_meshGems = new List<Gem>();
            m_gemVectors = new List<Vector3d>();
            m_xForms = new List<Transform>();
            m_gemScaleVectors = new List<Vector3d>();
            m_scaleXForms = new List<Transform>();
            m_planes = new List<Plane>();
        }
        #endregion
    }
}
