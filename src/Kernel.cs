/*
 * Holds the shared settings object and one instance of each library as static members, which Init
 * creates together and public static properties read or replace. Init builds the settings, creates
 * the user folder when UserFolder reports that it must, then constructs every library. Dispose
 * saves only the base-curves library. Log appends exception reports to a file under
 * Settings.FolderLogs, so Init must have run first. Until Init runs, every property returns null.
 */
namespace EvroTra
{
    using EvroTra.Libraries;
    using System;
    using System.Globalization;
    using System.IO;

    public static class Kernel
    {
        /// <summary>
        /// These backing fields are assigned only by Init and by the property setters below.
        /// </summary>
        private static EvsaVanSettings _settings;
        private static LibraryEvsaVanMaterials _libraryMaterial;
        private static LibraryRingRegions _libraryRingRegions;
        private static LibraryGemTemplates _libraryGemTemplates;
        private static LibraryProfiles _libraryProfiles;
        private static LibraryBaseCurves _libraryBaseCurves;
        private static LibraryTripods _libraryTripods;
        private static LibraryScenarios _libraryScenarios;
        private static LibraryTextures _libraryTextures;
        private static LibraryUserGems _libraryUserGems;
        private static LibrarySideCurves _librarySideCurves;
        private static LibrarySecondRing _librarySecondRings;
        private static LibraryBrushes _libraryBrushes;
        private static LibraryGemPresets _libraryGemPresets;
        private static LibrarySignetTopCurves _librarySignetTopCurves;
        private static LibraryChannelProfile _libraryChannelProfiles;
        private static LibraryMillingStructures _libraryMillingStructures;

        /// <summary>
        /// The setter replaces the shared instance for every caller, including callers that run
        /// after Init.
        /// </summary>
        public static LibraryMillingStructures LibraryMillingStructures
        {
            get
            {
                return _libraryMillingStructures;
            }
            set
            {
                _libraryMillingStructures = value;
            }
        }


        /// <summary>
        /// Represents Libraries of Textures.
        /// </summary>
        public static LibraryTextures LibraryTextures
        {
            get
            {
                return _libraryTextures;
            }
            set
            {
                _libraryTextures = value;
            }
        }

        /// <summary>
        /// Represents Libraries of Scenarios.
        /// </summary>
        public static LibraryScenarios LibraryScenarios
        {
            get
            {
                return _libraryScenarios;
            }
            set
            {
                _libraryScenarios = value;
            }
        }

        /// <summary>
        /// Represents a Libraries BaseCurves.
        /// </summary>
        public static LibraryBaseCurves LibraryBaseCurves
        {
            get
            {
                return _libraryBaseCurves;
            }
            set
            {
                _libraryBaseCurves = value;
            }
        }

        /// <summary>
        /// Libraries of Tripods.
        /// </summary>
        public static LibraryTripods LibraryTripods
        {
            get
            {
                return _libraryTripods;
            }
            set
            {
                _libraryTripods = value;
            }
        }

        /// <summary>
        /// Represents Librarie of Profile
        /// </summary>
        public static LibraryProfiles LibraryProfiles
        {
            get
            {
                return _libraryProfiles;
            }
            set
            {
                _libraryProfiles = value;
            }
        }

        /// <summary>
        /// Represents a Librarie of RingRegions.
        /// </summary>
        public static LibraryRingRegions LibraryRingRegions
        {
            get
            {
                return _libraryRingRegions;
            }
            set
            {
                _libraryRingRegions = value;
            }
        }

        /// <summary>
        /// Represents a Librarie of Material.
        /// </summary>
        public static LibraryEvsaVanMaterials LibraryMaterial
        {
            get
            {
                return _libraryMaterial;
            }
            set
            {
                _libraryMaterial = value;
            }
        }

        /// <summary>
        /// Represents a Librarie of GemTemplates.
        /// </summary>
        public static LibraryGemTemplates LibraryGemTemplates
        {
            get
            {
                return _libraryGemTemplates;
            }
            set
            {
                _libraryGemTemplates = value;
            }
        }

        /// <summary>
        /// Represents a Librarie of UserdGems.
        /// </summary>
        public static LibraryUserGems LibraryUserGems
        {
            get
            {
                return _libraryUserGems;
            }
            set
            {
                _libraryUserGems = value;
            }
        }

        /// <summary>
        /// Represents a EvroTra Libraries of SideCurves.
        /// </summary>
        public static LibrarySideCurves LibrarySideCurves
        {
            get
            {
                return _librarySideCurves;
            }
            set
            {
                _librarySideCurves = value;
            }
        }

        /// <summary>
        /// Represents a EvroTra Libraries of SecondRings.
        /// </summary>
        public static LibrarySecondRing LibrarySecondRings
        {
            get
            {
                return _librarySecondRings;
            }
            set
            {
                _librarySecondRings = value;
            }
        }

        /// <summary>
        /// Represents EvsaVanSetting.
        /// </summary>
        public static EvsaVanSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }

        /// <summary>
        /// Represents a EvroTra Libraries of Brush.
        /// </summary>
        public static LibraryBrushes LibraryBrushes
        {
            get
            {
                return _libraryBrushes;
            }
            set
            {
                _libraryBrushes = value;
            }
        }

        /// <summary>
        /// Represents a EvroTra Libraries of Gem Presets.
        /// </summary>
        public static LibraryGemPresets LibraryGemPresets
        {
            get
            {
                return _libraryGemPresets;
            }
            set
            {
                _libraryGemPresets = value;
            }
        }

        /// <summary>
        /// Represents a EvroTra Libraries of SignetTopCurves.
        /// </summary>
        public static LibrarySignetTopCurves LibrarySignetTopCurves
        {
            get
            {
                return _librarySignetTopCurves;
            }
            set
            {
                _librarySignetTopCurves = value;
            }
        }

        /// <summary>
        /// Represents a EvroTra Libraries of ChannelProfiles.
        /// </summary>
        public static LibraryChannelProfile LibraryChannelProfiles
        {
            get
            {
                return _libraryChannelProfiles;
            }
            set
            {
                _libraryChannelProfiles = value;
            }
        }

        /// <summary>
        /// Calling Init again replaces the settings and every library with new instances and does
        /// not save the previous ones.
        /// </summary>
        public static void Init()
        {
            // Settings is assigned before the folder check and before any library constructor
            // runs.
            Kernel._settings = new EvsaVanSettings();

            // The user folder is created only when UserFolder reports that it must be.
            if (UserFolder.MustBeCreate())
            {
                UserFolder.CreateUserFolderWithoutZip(true);
            }

            _libraryMaterial = new LibraryEvsaVanMaterials();

            _libraryBaseCurves = new LibraryBaseCurves();
            _libraryGemTemplates = new LibraryGemTemplates();
            _libraryRingRegions = new LibraryRingRegions();
            _libraryProfiles = new LibraryProfiles();
            _libraryTripods = new LibraryTripods();
            _libraryScenarios = new LibraryScenarios();
            _libraryTextures = new LibraryTextures();
            _libraryUserGems = new LibraryUserGems();
            _librarySideCurves = new LibrarySideCurves();
            _librarySecondRings = new LibrarySecondRing();
            _libraryBrushes = new LibraryBrushes();
            _libraryGemPresets = new LibraryGemPresets();
            _librarySignetTopCurves = new LibrarySignetTopCurves();
            _libraryChannelProfiles = new LibraryChannelProfile();
            _libraryMillingStructures = new LibraryMillingStructures();
        }

        /// <summary>
        /// Only the base-curves library is saved, and only if Init has created it; the other
        /// libraries are not touched.
        /// </summary>
        public static void Dispose()
        {
            if (_libraryBaseCurves != null)
                _libraryBaseCurves.SaveIfIsRequired();
        }

        /// <summary>
        /// A string of the number-keyed pool: its key as text.
        /// </summary>
        public static string Str(int key)
        {
            // This does no lookup: Str(42) returns "#42", and a negative key keeps its sign, as in
            // "#-3".
            return "#" + key;
        }

        /// <summary>
        /// Each call appends one report: an invariant-culture timestamp and the class and method
        /// names, then the message and the inner exception, each on its own line.
        /// </summary>
        public static void Log(string nameClass, string nameMethod, Exception ex)
        {
            // A null InnerException formats as an empty string, which leaves the last line blank.
            string s = string.Format("{0} Exception: {1}-{2}: " + Environment.NewLine + "{3}" + Environment.NewLine + "{4}", DateTime.Now.ToString(CultureInfo.InvariantCulture), nameClass, nameMethod, ex.Message, ex.InnerException);
            string directoryName = Settings.FolderLogs;
            // The folder is created on demand, so the first report after Init can be written.
            if (!Directory.Exists(directoryName)) Directory.CreateDirectory(directoryName);
            // The path is built by string concatenation rather than Path.Combine, and the file
            // name already starts with the directory separator, so a FolderLogs of Logs yields
            // Logs, the separator, then EvsaVanLogExceptions.txt.
            string path = Settings.FolderLogs + Tools.NameEvsaVanLogExceptionsTxt;
            // Passing true opens the file for appending and creates it when absent, and the using
            // block closes it after each report.
            using (var sw = new StreamWriter(path, true))
            {
                sw.WriteLine(s);
            }
        }

        /// <summary>
        /// Names of the files of the tools.
        /// </summary>
        private static class Tools
        {
            /// <summary>
            /// Inside Kernel, the name Tools resolves to this nested class rather than to any outer
            /// Tools type.
            /// </summary>
            public static readonly string NameEvsaVanLogExceptionsTxt = Path.DirectorySeparatorChar + "EvsaVanLogExceptions.txt";
        }

    }
}
