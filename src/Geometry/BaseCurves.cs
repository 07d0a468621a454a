/*
 * Holds a curve with a name and a Guid, and writes the whole object with BinaryFormatter to a file
 * in the base curves folder from the settings. The file is named after Name. Save creates the
 * folder when it is missing and never overwrites an existing file. SaveIfIsRequired simply returns
 * what Save returns.
 */
using System;
using Rhino.Geometry;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace EvroTra.Geometry
{
    /// <summary>
    /// A named base curve (outline shape) of the base curves library.
    /// </summary>
    [Serializable]
    public class BaseCurves
    {
        private Curve m_Curve;
        private string m_Name;
        private Guid m_Id;

        public BaseCurves(Curve curve, Guid id, string name)
        {
            this.m_Name = name;
            this.m_Curve = curve;
            this.m_Id = id;
        }

        public Curve Curve
        {
            get { return m_Curve; }
            set { m_Curve = value; }
        }

        public Guid Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Returns true only when a new file was written. The file name is the name plus the
        /// extension string, so two curves with the same name map to one file: the second Save
        /// returns false and leaves the first file as it is. Any exception is logged with this
        /// method's type and signature and gives false.
        /// </summary>
        public bool Save()
        {
            try
            {
                string path = this.m_Name + Strings.Wbz;

                if (!System.IO.Directory.Exists(Kernel.Settings.FolderBaseCurves))
                    System.IO.Directory.CreateDirectory(Kernel.Settings.FolderBaseCurves);

                string location = System.IO.Path.Combine(Kernel.Settings.FolderBaseCurves, path);

                if (System.IO.File.Exists(location))
                    return false;

                IFormatter formatter = new BinaryFormatter();
                using (System.IO.Stream stream = new System.IO.FileStream(location, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                {
                    formatter.Serialize(stream, this);
                }

                return true;
            }
            catch (Exception e)
            {
                Kernel.Log(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), e);
                return false;
            }
        }

        public bool SaveIfIsRequired()
        {
            bool saved = this.Save();

            return saved;
        }
    }
}
