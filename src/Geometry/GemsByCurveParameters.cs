namespace EvroTra.Geometry
{
    using System.Collections.Generic;

    using Rhino.Geometry;

    using static EvroTra.Artistics;

    /// <summary>
    /// The gems by curve parameters. This class mimcs the GemSequenceTemplate class as UI only elements.
    /// </summary>
    public class GemsByCurveParameters
    {
        #region Private Members

        /// <summary>
        /// The curve.
        /// </summary>
        private System.Guid m_curve;

        /// <summary>
        /// The surface.
        /// </summary>
        private System.Guid m_sfc;

        /// <summary>
        /// The domain.
        /// </summary>
        private Interval m_domain;

        /// <summary>
        /// The flip.
        /// </summary>
        private bool m_flip;

        /// <summary>
        /// The reversed.
        /// </summary>
        private bool m_reversed;

        /// <summary>
        /// The distance.
        /// </summary>
        private double m_distance;

        /// <summary>
        /// The normal distance.
        /// </summary>
        private double m_normalDistance;

        /// <summary>
        /// The sizes.
        /// </summary>
        private List<double> m_sizes;

        /// <summary>
        /// The template.
        /// </summary>
        private GemTemplate m_template;

        /// <summary>
        /// The horizontal alignment.
        /// </summary>
        private HorizontalAlign m_hAlign;

        /// <summary>
        /// The vertical alignment.
        /// </summary>
        private VerticalAlign m_vAlign;

        /// <summary>
        /// The m_rotation.
        /// </summary>
        private double m_rotation;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initialize a new instance of the <see cref="GemsByCurveParameters"/> class.
        /// </summary>
        public GemsByCurveParameters()
        {
            this.m_reversed = false;
            this.m_distance = 0.2;
            this.m_normalDistance = 0;
            this.m_flip = false;
            this.m_vAlign = VerticalAlign.Center;
            if (Kernel.LibraryGemTemplates.GemTemplateList != null)
            {
                if (Kernel.LibraryGemTemplates.GemTemplateList.Count > 0)
                {
                    this.m_template = Kernel.LibraryGemTemplates.GemTemplateList[0];
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The Curve of the curveID.
        /// </summary>
        public System.Guid CurveID
        {
            get
            {
                return this.m_curve;
            }

            set
            {
                this.m_curve = value;
            }
        }

        /// <summary>
        /// The Srf of the surface ID.
        /// </summary>
        public System.Guid SurfaceID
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
        /// Gets or sets Domain.
        /// </summary>
        public Interval Interval
        {
            get
            {
                return this.m_domain;
            }

            set
            {
                this.m_domain = value;
            }
        }

        /// <summary>
        /// Gets or sets SurfaceFlip.
        /// </summary>
        public bool SurfaceFlip
        {
            get
            {
                return this.m_flip;
            }

            set
            {
                this.m_flip = value;
            }
        }

        /// <summary>
        /// Gets or sets MatchToStart.
        /// </summary>
        public bool MatchToStart
        {
            get
            {
                return this.m_reversed;
            }

            set
            {
                this.m_reversed = value;
            }
        }

        /// <summary>
        /// Gets or sets DistanceBetween.
        /// </summary>
        public double DistanceBetween
        {
            get
            {
                return this.m_distance;
            }

            set
            {
                this.m_distance = value;
            }
        }

        /// <summary>
        /// Gets or sets MoveInNormalDistance.
        /// </summary>
        public double MoveInNormalDistance
        {
            get
            {
                return this.m_normalDistance;
            }

            set
            {
                this.m_normalDistance = value;
            }
        }

        /// <summary>
        /// Gets or sets Sizes.
        /// </summary>
        public List<double> Sizes
        {
            get
            {
                return this.m_sizes;
            }

            set
            {
                this.m_sizes = value;
            }
        }

        /// <summary>
        /// Gets or sets HorizontalAlign.
        /// </summary>
        public HorizontalAlign HorizontalAlign
        {
            get
            {
                return this.m_hAlign;
            }

            set
            {
                this.m_hAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets VerticalAlign.
        /// </summary>
        public VerticalAlign VerticalAlign
        {
            get
            {
                return this.m_vAlign;
            }

            set
            {
                this.m_vAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets GemTemplate.
        /// </summary>
        public GemTemplate GemTemplate
        {
            get
            {
                return this.m_template;
            }

            set
            {
                this.m_template = value;
            }
        }

        /// <summary>
        /// Gets or sets Rotation.
        /// </summary>
        public double Rotation
        {
            get
            {
                return this.m_rotation;
            }

            set
            {
                this.m_rotation = value;
            }
        }

        #endregion
    }
}
