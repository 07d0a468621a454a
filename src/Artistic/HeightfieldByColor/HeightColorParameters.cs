/*
 * Holds the settings for raising a surface from an image's colours: an output size, a density,
 * switches for walls and a cap, and a height for each colour. The constructor turns walls and cap
 * on, sets density to 1 and starts an empty colour table. Duplicate builds a fresh instance with
 * the size, the density and its own copy of the colour table.
 */
using System.Collections.Generic;
using System.Drawing; 


namespace EvroTra.Artistic.HeightfieldByColor
{
    /// <summary>
    /// Parameters for creating a heightfield from the colours of an image.
    /// </summary>
    public class HeightColorParameters {
        #region _Fields_

        private Size _size;
        private bool _enableWalls;
        private bool _cap;
        private Dictionary<Color, double> _heigthsDictionary;

        #endregion

        #region _Constructors_


        public HeightColorParameters()
        {
            _cap = true;
            _enableWalls = true;
            // Starts empty, so a new instance holds no colour heights until a caller adds them.
            _heigthsDictionary = new Dictionary<Color, double>();
            Density = 1;
        }

        #endregion


        #region _Properties_

        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// A public field, not a property, so callers read and write it directly; it is 1 after
        /// construction.
        /// </summary>
        public double Density;

        public bool EnableWalls
        {
            get { return _enableWalls; }
            set { _enableWalls = value; }
        }
        public bool Cap
        {
            get { return _cap; }
            set { _cap = value; }
        }

        public Dictionary<Color, double> HeigthsDictionary
        {
            get { return _heigthsDictionary; }
            set { _heigthsDictionary = value; }
        }


        #endregion

        #region _Methods_

        /// <summary>
        /// Makes a duplicate copy of these parameters.
        /// </summary>
        public HeightColorParameters Duplicate() {
            HeightColorParameters parameters = new HeightColorParameters();

            parameters.Size = Size;
            parameters.Density = Density;

            // Copies the entries into a new dictionary, so changing a colour's height on the copy
            // leaves the original untouched; a null table here throws ArgumentNullException.
            parameters.HeigthsDictionary = new Dictionary<Color, double>(HeigthsDictionary);

            return parameters;
        }

        #endregion
    }
}
