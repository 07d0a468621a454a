using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using EvroTra.Geometry;

namespace EvroTra.Libraries
{
    /// <summary>
    /// Library of channel profiles (the files ChannelProfile.Save writes).
    /// </summary>
    public class LibraryChannelProfile
    {
        #region Members

        private List<ChannelProfile> _profiles;
        #endregion
        /// <summary>
        /// Constructor: reads the channel profiles folder
        /// </summary>
        public LibraryChannelProfile()
        {
            _profiles = new List<ChannelProfile>();
            if (!Directory.Exists(Kernel.Settings.FolderChannelProfiles))
                return;

            foreach (string file in Directory.GetFiles(Kernel.Settings.FolderChannelProfiles, "*" + ChannelProfile.ext).OrderBy(f => f, System.StringComparer.Ordinal))
            {
                try
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new StoredTypesBinder();
                    using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                        _profiles.Add((ChannelProfile)bf.Deserialize(fs));
                }
                catch (Exception)
                {
                }
            }
        }

        #region Methods
        /// <summary>
        /// The profile named Default, else the first one, else null
        /// </summary>
        public ChannelProfile GetDefaultProfile()
        {
            ChannelProfile profile = _profiles.Find(p => p.Name == Strings.Default);
            if (profile == null && _profiles.Count > 0)
                return _profiles[0];
            return profile;
        }

        /// <summary>
        /// The profile of that name, else null
        /// </summary>
        public ChannelProfile GetProfile(string name)
        {
            return _profiles.Find(p => p.Name == name);
        }
        #endregion
    }
}
