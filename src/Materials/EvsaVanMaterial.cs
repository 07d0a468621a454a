/*
 * Holds one jewellery material (name, family, density, transparency, mapping, favourite flag and a
 * sample image) and moves it to and from a text file of Key=Value lines. The reading constructor
 * starts from the default constructor's new Guid and empty strings, then overwrites each field
 * whose key appears. Save writes the same keys, except the family, which the reader takes from its
 * caller. DisplayMaterial and IsValid are worked out from the fields on each call.
 */
namespace EvroTra.Materials
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using Rhino.Display;

    /// <summary>
    /// A jewellery material (metal, gem or pearl). Its .irg file is plain text, one "Key=Value" line a member,
    /// the image as base64 PNG.
    /// </summary>
    public class EvsaVanMaterial
    {
        #region Members

        /// <summary>
        /// Replaced by the file's ID line when there is one, otherwise it keeps the Guid made by
        /// the default constructor.
        /// </summary>
        private Guid m_id;
        private string m_name;
        private string m_family;
        private double m_density;
        private bool m_isFavorite;
        /// <summary>
        /// Stays null when the file has no Image line; DisplayMaterial and Save both handle null.
        /// </summary>
        private Bitmap m_image;
        private MappingType m_mapping;
        private double m_transparency;
        private EvsaVanMaterialType m_type;

        #endregion

        #region Constructors

        public EvsaVanMaterial()
        {
            // Each material starts with its own ID and non-null name and family, so a file without
            // those lines still leaves usable strings.
            m_id = Guid.NewGuid();
            m_name = string.Empty;
            m_family = string.Empty;
        }

        /// <summary>
        /// Reads a material from its .irg file.
        /// </summary>
        /// <param name="file">Path to the .irg file.</param>
        /// <param name="family">Family (folder) of the material.</param>
        public EvsaVanMaterial(string file, string family) : this()
        {
            m_family = family;
            foreach (string line in File.ReadAllLines(file))
            {
                // Splits at the first '=', so a value may contain '=' itself, as base64 padding
                // does; a line without '=' is skipped.
                int equal = line.IndexOf('=');
                if (equal < 0)
                    continue;
                string value = line.Substring(equal + 1);
                // Keys match case-sensitively, an unknown key is ignored, and a repeated key keeps
                // its last value.
                switch (line.Substring(0, equal))
                {
                    case "ID":
                        // A malformed ID, Type, number, Mapping or flag throws out of the
                        // constructor; nothing here catches it.
                        m_id = new Guid(value);
                        break;
                    case "Name":
                        m_name = value;
                        break;
                    case "Type":
                        // Enum.Parse reads the member name that Save writes through ToString, and
                        // a numeric string as well.
                        m_type = (EvsaVanMaterialType)Enum.Parse(typeof(EvsaVanMaterialType), value);
                        break;
                    case "Density":
                        // Invariant culture matches Save, so "7.8" reads as 7.8 even where the
                        // decimal separator is a comma.
                        m_density = double.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "Transparency":
                        m_transparency = double.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "Mapping":
                        m_mapping = (MappingType)Enum.Parse(typeof(MappingType), value);
                        break;
                    case "IsFavorite":
                        m_isFavorite = bool.Parse(value);
                        break;
                    case "Image":
                        // The MemoryStream stays open because a Bitmap made from a stream uses
                        // that stream for its lifetime.
                        m_image = new Bitmap(new MemoryStream(Convert.FromBase64String(value)));
                        break;
                }
            }
        }

        #endregion

        #region Properties

        public Guid ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Family
        {
            get { return m_family; }
            set { m_family = value; }
        }

        /// <summary>
        /// Density in g/cm3.
        /// </summary>
        public double Density
        {
            get { return m_density; }
            set { m_density = value; }
        }

        public bool IsFavorite
        {
            get { return m_isFavorite; }
            set { m_isFavorite = value; }
        }

        public Bitmap Image
        {
            get { return m_image; }
            set { m_image = value; }
        }

        public MappingType Mapping
        {
            get { return m_mapping; }
            set { m_mapping = value; }
        }

        public double Transparency
        {
            get { return m_transparency; }
            set { m_transparency = value; }
        }

        public EvsaVanMaterialType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Display material in the colour of the middle of the image.
        /// </summary>
        public DisplayMaterial DisplayMaterial
        {
            get
            {
                // Samples the centre pixel: a 100x60 image gives pixel (50,30). With no image the
                // material shows gray.
                Color color = m_image != null ? m_image.GetPixel(m_image.Width / 2, m_image.Height / 2) : Color.Gray;
                return new DisplayMaterial(color, m_transparency);
            }
        }

        public bool IsValid
        {
            // Needs a name, a family and a positive density; a file without a Density line leaves
            // 0, so it fails.
            get { return !string.IsNullOrEmpty(m_name) && !string.IsNullOrEmpty(m_family) && m_density > 0; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the material to its .irg file.
        /// </summary>
        /// <param name="path">Path to the .irg file.</param>
        public void Save(string path)
        {
            // Creates the family folder first, so saving into a new folder does not fail.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var writer = new StreamWriter(path))
            {
                // A Guid's ToString gives the hyphenated form, which the Guid constructor reads
                // back.
                writer.WriteLine("ID=" + m_id);
                writer.WriteLine("Name=" + m_name);
                writer.WriteLine("Type=" + m_type);
                writer.WriteLine("Density=" + m_density.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine("Transparency=" + m_transparency.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine("Mapping=" + m_mapping);
                // Writes "True" or "False", both of which bool.Parse accepts.
                writer.WriteLine("IsFavorite=" + m_isFavorite);
                if (m_image != null)
                {
                    using (var stream = new MemoryStream())
                    {
                        m_image.Save(stream, ImageFormat.Png);
                        // The PNG goes on a single base64 line because the reader takes the file
                        // one line at a time.
                        writer.WriteLine("Image=" + Convert.ToBase64String(stream.ToArray()));
                    }
                }
            }
        }

        #endregion
    }
}
