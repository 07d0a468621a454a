/*
 * Holds one user's settings in a single object: display toggles, weight percentages and unit,
 * default move and rotate steps, a root user folder with many subfolder paths under it, and five
 * groups of meshing parameters. Construction runs in a fixed order. SetDefaults gives every
 * setting it covers a starting value, stored strings read through Register.LoadOnCU replace those
 * values where they are present and parseable, and then each subfolder path is combined from the
 * final root folder. SaveSettingToRegistry writes the settings back as strings under the same
 * keys, with booleans as "Yes"/"No" and enums by name, so the next load can read them again.
 * GetMeshingParams and SetMeshingParameters map a MeshingResolution to one of the five meshing
 * groups, and the Custom fields serve any value not named in their switches.
 */
namespace EvroTra
{
    using System;
    using System.Globalization;
    using System.IO;
    using Rhino;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Runtime;
    using EvroTra.Tools;

    /// <summary>
    /// Class EvsaVan Settings
    /// </summary>
    public class EvsaVanSettings
    {
        #region Enumeration

        /// <summary>
        /// Values are stored by name through ToString and read back with Enum.TryParse, so renaming
        /// or removing a member makes an already stored value fall back to Silver on the next load.
        /// </summary>
        public enum SkinSchemes
        {
            Silver,
            Black
        };
        /// <summary>
        /// Stored by name like SkinSchemes; a missing, misspelled or differently cased stored unit
        /// loads as Grams.
        /// </summary>
        public enum WeightUnits
        {
            Grams,
            Dwt
        };

        #endregion

        #region Members

        /// <summary>
        /// Built lazily by the VoiceCommands property on its first read; null here means no
        /// instance has been created and loaded yet.
        /// </summary>
        private VoiceCommands _voiceCommands;
        /// <summary>
        /// Not set by SetDefaults and not loaded or saved in this class, so it stays null until a
        /// caller assigns it.
        /// </summary>
        private string _ApplicationName;
        private SkinSchemes _skinScheme;
        /// <summary>
        /// Each toggle has its own load rule in TryGetSettingsFromRegistry: some turn off only on
        /// "No", some turn on only on "Yes", and ShowSmartGrid starts from the skin scheme.
        /// </summary>
        private bool _showTextOnIcons;
        private bool _showTextOnGroups;
        private bool _showToolbars4Views;
        private bool _changeCursorOverTab;
        private bool _showSmartGrid;
        private bool _playSound;
        private bool _showTripod;
        private bool _showRealTimeWeight;

        /// <summary>
        /// The three weight percentages default to 5.0 each and are written and parsed with the
        /// invariant culture, so "7.5" round-trips the same on any machine locale.
        /// </summary>
        private double _weightProcessedPercentage;
        private double _weightMoldPercentage;
        private double _weightFinnishedPercentage;
        /// <summary>
        /// Not set by SetDefaults; TryGetSettingsFromRegistry always assigns it, using Grams when
        /// the stored name does not parse.
        /// </summary>
        private WeightUnits _weightUnit;

        /// <summary>
        /// Defaults are 0.10 for translation and 15.0 for rotation; both round-trip through the
        /// invariant culture like the weight percentages.
        /// </summary>
        private double _defaultTranslationDistance;
        private double _defaultRotationAngle;

        /// <summary>
        /// SetDefaults does not touch this flag; TryGetSettingsFromRegistry forces it to true and
        /// then reads the stored value.
        /// </summary>
        private bool _showUpdates;

        /// <summary>
        /// Defaults to 0.5; any double the stored string parses to is accepted as it is, with no
        /// range check.
        /// </summary>
        private double _transparency;
        /// <summary>
        /// Starts empty from SetDefaults, but the load replaces it with whatever LoadOnCU returned
        /// for its key, with no empty check.
        /// </summary>
        private string _tripodName;
        /// <summary>
        /// Root of every other folder path; it must hold its final value, from defaults or storage,
        /// before the constructor derives the subfolders from it.
        /// </summary>
        private string _folderUserFolder;
        /// <summary>
        /// These paths are computed once in the constructor from FolderUserFolder. Changing
        /// FolderUserFolder later does not update them, and none of them is saved or loaded.
        /// </summary>
        private string _folderLibrary;
        private string _folderGemTemplates;

        private string _folderRingSizes;
        private string _folderBaseCurves;
        private string _folderProfiles;
        private string _folderCelticKnots;
        private string _folderTripods;
        private string _folderJewelryVault;
        private string _folderScenario;
        private string _folderTemporal;

        private string _folderMillingSupportStructures;
        private string _folderMaterials;

        private string _folderCameraTravelling;
        private string _folderTextures;
        private string _folderPresets;
        private string _folderPresetsBezel;
        private string _folderPresetsHead;
        private string _folderLogs;
        private string _folderUserGems;
        private string _folderSideCurves;
        private string _folderSecondRing;
        private string _folderBrushes;
        private string _folderGemPresets;
        private string _folderVoiceCommand;
        private string _folder3DPrinters;
        private string _folderCuttersPresets;
        private string _folderTemplates;
        private string _folderSignetTopCurves;
        private string _folderChannelProfiles;

        //Meshing Parameters
        private double _MPLowDensity;
        /// <summary>
        /// Five groups (Low, Medium, High, VeryHigh, Custom) of seven values each. Only Angle,
        /// MaxEdgeLength and MinEdgeLength of each group are loaded, saved and handed out through
        /// MeshingParams; in this class the Density, AspectRatio, Distance and Grids values are
        /// only set to 0 by SetDefaults.
        /// </summary>
        private double _MPLowAngle;
        private double _MPLowAspectRatio;
        private double _MPLowMaxEdgeLength;
        private double _MPLowMinEdgeLength;
        private double _MPLowDistance;
        private double _MPLowGrids;

        private double _MPMediumDensity;
        private double _MPMediumAngle;
        private double _MPMediumAspectRatio;
        private double _MPMediumMaxEdgeLength;
        private double _MPMediumMinEdgeLength;
        private double _MPMediumDistance;
        private double _MPMediumGrids;

        private double _MPHighDensity;
        private double _MPHighAngle;
        private double _MPHighAspectRatio;
        private double _MPHighMaxEdgeLength;
        private double _MPHighMinEdgeLength;
        private double _MPHighDistance;
        private double _MPHighGrids;

        private double _MPVeryHighDensity;
        private double _MPVeryHighAngle;
        private double _MPVeryHighAspectRatio;
        private double _MPVeryHighMaxEdgeLength;
        private double _MPVeryHighMinEdgeLength;
        private double _MPVeryHighDistance;
        private double _MPVeryHighGrids;

        private double _MPCustomDensity;
        private double _MPCustomAngle;
        private double _MPCustomAspectRatio;
        private double _MPCustomMaxEdgeLength;
        private double _MPCustomMinEdgeLength;
        private double _MPCustomDistance;
        private double _MPCustomGrids;

        #endregion

        #region Properties

        public string ApplicationName
        {
            get { return _ApplicationName; }
            set { _ApplicationName = value; }
        }

        public SkinSchemes SkinScheme
        {
            get { return _skinScheme; }
            set { _skinScheme = value; }
        }

        /// <summary>
        /// Setting to Show Text On Icons, if true the icons will show text name
        /// </summary>
        public bool ShowTextOnIcons
        {
            get { return _showTextOnIcons; }
            set { _showTextOnIcons = value; }
        }

        /// <summary>
        /// Setting to Show Text On Groups, if true the group will show text name
        /// </summary>
        public bool ShowTextOnGroups
        {
            get { return _showTextOnGroups; }
            set { _showTextOnGroups = value; }
        }

        public bool ShowToolbars4Views
        {
            get { return _showToolbars4Views; }
            set { _showToolbars4Views = value; }
        }
        /// <summary>
        /// Setting to Change Cursor Over Tab
        /// </summary>
        public bool ChangeCursorOverTab
        {
            get { return _changeCursorOverTab; }
            set { _changeCursorOverTab = value; }
        }

        public bool ShowSmartGrid
        {
            get { return _showSmartGrid; }
            set { _showSmartGrid = value; }
        }

        /// <summary>
        /// Setting to activate the sound in all the application
        /// </summary>
        public bool PlaySound
        {
            get { return _playSound; }
            set { _playSound = value; }
        }

        /// <summary>
        /// Setting to show the viewport Tripod
        /// </summary>
        public bool ShowTripod
        {
            get { return _showTripod; }
            set { _showTripod = value; }
        }

        /// <summary>
        /// Setting to show the real time weight
        /// </summary>
        public bool ShowRealTimeWeight
        {
            get { return _showRealTimeWeight; }
            set { _showRealTimeWeight = value; }
        }

        public double WeightProcessedPercentage
        {
            get { return _weightProcessedPercentage; }
            set { _weightProcessedPercentage = value; }
        }

        public double WeightMoldPercentage
        {
            get { return _weightMoldPercentage; }
            set { _weightMoldPercentage = value; }
        }

        public double WeightFinnishedPercentage
        {
            get { return _weightFinnishedPercentage; }
            set { _weightFinnishedPercentage = value; }
        }

        public WeightUnits WeightUnit
        {
            get { return _weightUnit; }
            set { _weightUnit = value; }
        }

        /// <summary>
        /// Set or get the Default distance for Translation
        /// </summary>
        public double DefaultTranslationDistance
        {
            get { return _defaultTranslationDistance; }
            set { _defaultTranslationDistance = value; }
        }

        /// <summary>
        /// Set or get the Default Angle for Rotation
        /// </summary>
        public double DefaultRotationAngle
        {
            get { return _defaultRotationAngle; }
            set { _defaultRotationAngle = value; }
        }

        /// <summary>
        /// Setting to Show Updates
        /// </summary>
        public bool ShowUpdates
        {
            get { return _showUpdates; }
            set { _showUpdates = value; }
        }

        /// <summary>
        /// Setting to Show Transparency
        /// </summary>
        public double Transparency
        {
            get { return _transparency; }
            set { _transparency = value; }
        }

        /// <summary>
        /// Name of the viewport Tripod
        /// </summary>
        public string TripodName
        {
            get { return _tripodName; }
            set { _tripodName = value; }
        }

        /// <summary>
        /// Setting this after construction leaves all the derived Folder paths pointing under the
        /// old root.
        /// </summary>
        public string FolderUserFolder
        {
            get { return _folderUserFolder; }
            set { _folderUserFolder = value; }
        }
        public string FolderLibrary
        {
            get { return _folderLibrary; }
            set { _folderLibrary = value; }
        }
        public string FolderGemTemplates
        {
            get { return _folderGemTemplates; }
            set { _folderGemTemplates = value; }
        }
        public string FolderRingSizes
        {
            get { return _folderRingSizes; }
            set { _folderRingSizes = value; }
        }
        public string FolderBaseCurves
        {
            get { return _folderBaseCurves; }
            set { _folderBaseCurves = value; }
        }
        public string FolderProfiles
        {
            get { return _folderProfiles; }
            set { _folderProfiles = value; }
        }
        public string FolderCelticKnots
        {
            get { return _folderCelticKnots; }
            set { _folderCelticKnots = value; }
        }
        public string FolderTripods
        {
            get { return _folderTripods; }
            set { _folderTripods = value; }
        }
        public string FolderJewelryVault
        {
            get { return _folderJewelryVault; }
            set { _folderJewelryVault = value; }
        }
        public string FolderScenario
        {
            get { return _folderScenario; }
            set { _folderScenario = value; }
        }
        public string FolderTemporal
        {
            get { return _folderTemporal; }
            set { _folderTemporal = value; }
        }
        public string FolderMillingSupportStructures
        {
            get { return _folderMillingSupportStructures; }
            set { _folderMillingSupportStructures = value; }
        }
        public string FolderMaterials
        {
            get { return _folderMaterials; }
            set { _folderMaterials = value; }
        }
        public string FolderCameraTravelling
        {
            get { return _folderCameraTravelling; }
            set { _folderCameraTravelling = value; }
        }
        public string FolderTextures
        {
            get { return _folderTextures; }
            set { _folderTextures = value; }
        }
        public string FolderPresets
        {
            get { return _folderPresets; }
            set { _folderPresets = value; }
        }
        public string FolderPresetsBezel
        {
            get { return _folderPresetsBezel; }
            set { _folderPresetsBezel = value; }
        }
        public string FolderPresetsHead
        {
            get { return _folderPresetsHead; }
            set { _folderPresetsHead = value; }
        }
        public string FolderLogs
        {
            get { return _folderLogs; }
            set { _folderLogs = value; }
        }
        public string FolderUserGems
        {
            get { return _folderUserGems; }
            set { _folderUserGems = value; }
        }
        public string FolderSideCurves
        {
            get { return _folderSideCurves; }
            set { _folderSideCurves = value; }
        }
        public string FolderSecondRing
        {
            get { return _folderSecondRing; }
            set { _folderSecondRing = value; }
        }
        public string FolderBrushes
        {
            get { return _folderBrushes; }
            set { _folderBrushes = value; }
        }
        public string FolderGemPresets
        {
            get { return _folderGemPresets; }
            set { _folderGemPresets = value; }
        }

        public string FolderVoiceCommand
        {
            get { return _folderVoiceCommand; }
            set { _folderVoiceCommand = value; }
        }

        /// <summary>
        /// The first read creates a VoiceCommands and calls Load on it, and later reads return that
        /// same instance. Assigning null makes the next read build and load a fresh one, and
        /// assigning an instance skips Load for it.
        /// </summary>
        public VoiceCommands VoiceCommands
        {
            get
            {
                if (_voiceCommands == null)
                {
                    _voiceCommands = new VoiceCommands();
                    // Load runs inside the getter, so whatever Load costs or throws surfaces at
                    // the first property read, not at construction.
                    _voiceCommands.Load();
                }
                return _voiceCommands;
            }
            set { _voiceCommands = value; }
        }

        public string Folder3DPrinters
        {
            get { return _folder3DPrinters; }
            set { _folder3DPrinters = value; }
        }
        public string FolderCuttersPresets
        {
            get { return _folderCuttersPresets; }
            set { _folderCuttersPresets = value; }
        }
        public string FolderTemplates
        {
            get { return _folderTemplates; }
            set { _folderTemplates = value; }
        }
        public string FolderSignetTopCurves
        {
            get { return _folderSignetTopCurves; }
            set { _folderSignetTopCurves = value; }
        }
        public string FolderChannelProfiles
        {
            get { return _folderChannelProfiles; }
            set { _folderChannelProfiles = value; }
        }

        #region Meshing Params
        public double MPLowDensity
        {
            get { return _MPLowDensity; }
            set { _MPLowDensity = value; }
        }
        public double MPLowAngle
        {
            get { return _MPLowAngle; }
            set { _MPLowAngle = value; }
        }
        public double MPLowAspectRatio
        {
            get { return _MPLowAspectRatio; }
            set { _MPLowAspectRatio = value; }
        }
        public double MPLowMaxEdgeLength
        {
            get { return _MPLowMaxEdgeLength; }
            set { _MPLowMaxEdgeLength = value; }
        }
        public double MPLowMinEdgeLength
        {
            get { return _MPLowMinEdgeLength; }
            set { _MPLowMinEdgeLength = value; }
        }
        public double MPLowDistance
        {
            get { return _MPLowDistance; }
            set { _MPLowDistance = value; }
        }
        public double MPLowGrids
        {
            get { return _MPLowGrids; }
            set { _MPLowGrids = value; }
        }

        public double MPMediumDensity
        {
            get { return _MPMediumDensity; }
            set { _MPMediumDensity = value; }
        }
        public double MPMediumAngle
        {
            get { return _MPMediumAngle; }
            set { _MPMediumAngle = value; }
        }
        public double MPMediumAspectRatio
        {
            get { return _MPMediumAspectRatio; }
            set { _MPMediumAspectRatio = value; }
        }
        public double MPMediumMaxEdgeLength
        {
            get { return _MPMediumMaxEdgeLength; }
            set { _MPMediumMaxEdgeLength = value; }
        }
        public double MPMediumMinEdgeLength
        {
            get { return _MPMediumMinEdgeLength; }
            set { _MPMediumMinEdgeLength = value; }
        }
        public double MPMediumDistance
        {
            get { return _MPMediumDistance; }
            set { _MPMediumDistance = value; }
        }
        public double MPMediumGrids
        {
            get { return _MPMediumGrids; }
            set { _MPMediumGrids = value; }
        }

        public double MPHighDensity
        {
            get { return _MPHighDensity; }
            set { _MPHighDensity = value; }
        }
        public double MPHighAngle
        {
            get { return _MPHighAngle; }
            set { _MPHighAngle = value; }
        }
        public double MPHighAspectRatio
        {
            get { return _MPHighAspectRatio; }
            set { _MPHighAspectRatio = value; }
        }
        public double MPHighMaxEdgeLength
        {
            get { return _MPHighMaxEdgeLength; }
            set { _MPHighMaxEdgeLength = value; }
        }
        public double MPHighMinEdgeLength
        {
            get { return _MPHighMinEdgeLength; }
            set { _MPHighMinEdgeLength = value; }
        }
        public double MPHighDistance
        {
            get { return _MPHighDistance; }
            set { _MPHighDistance = value; }
        }
        public double MPHighGrids
        {
            get { return _MPHighGrids; }
            set { _MPHighGrids = value; }
        }

        public double MPVeryHighDensity
        {
            get { return _MPVeryHighDensity; }
            set { _MPVeryHighDensity = value; }
        }
        public double MPVeryHighAngle
        {
            get { return _MPVeryHighAngle; }
            set { _MPVeryHighAngle = value; }
        }
        public double MPVeryHighAspectRatio
        {
            get { return _MPVeryHighAspectRatio; }
            set { _MPVeryHighAspectRatio = value; }
        }
        public double MPVeryHighMaxEdgeLength
        {
            get { return _MPVeryHighMaxEdgeLength; }
            set { _MPVeryHighMaxEdgeLength = value; }
        }
        public double MPVeryHighMinEdgeLength
        {
            get { return _MPVeryHighMinEdgeLength; }
            set { _MPVeryHighMinEdgeLength = value; }
        }
        public double MPVeryHighDistance
        {
            get { return _MPVeryHighDistance; }
            set { _MPVeryHighDistance = value; }
        }
        public double MPVeryHighGrids
        {
            get { return _MPVeryHighGrids; }
            set { _MPVeryHighGrids = value; }
        }

        public double MPCustomDensity
        {
            get { return _MPCustomDensity; }
            set { _MPCustomDensity = value; }
        }
        public double MPCustomAngle
        {
            get { return _MPCustomAngle; }
            set { _MPCustomAngle = value; }
        }
        public double MPCustomAspectRatio
        {
            get { return _MPCustomAspectRatio; }
            set { _MPCustomAspectRatio = value; }
        }
        public double MPCustomMaxEdgeLength
        {
            get { return _MPCustomMaxEdgeLength; }
            set { _MPCustomMaxEdgeLength = value; }
        }
        public double MPCustomMinEdgeLength
        {
            get { return _MPCustomMinEdgeLength; }
            set { _MPCustomMinEdgeLength = value; }
        }
        public double MPCustomDistance
        {
            get { return _MPCustomDistance; }
            set { _MPCustomDistance = value; }
        }
        public double MPCustomGrids
        {
            get { return _MPCustomGrids; }
            set { _MPCustomGrids = value; }
        }
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Setting Constructor
        /// </summary>
        public EvsaVanSettings()
        {
            // This must run first. It sets the defaults and applies stored values, including
            // FolderUserFolder, which every path below depends on. Before this call the root field
            // is null, and Path.Combine throws on a null argument.
            TryGetSettingsFromRegistry();

            // With a root R this gives R\Library. Names that contain spaces, such as "Gem
            // Templates", become literal folder names with the space kept.
            FolderLibrary = Path.Combine(FolderUserFolder, "Library");
            FolderGemTemplates = Path.Combine(FolderUserFolder, "Gem Templates");
            FolderRingSizes = Path.Combine(FolderUserFolder, "Ring Sizes");

            FolderBaseCurves = Path.Combine(FolderUserFolder, "BaseCurves");
            FolderProfiles = Path.Combine(FolderUserFolder, "Profiles");
            FolderCelticKnots = Path.Combine(FolderUserFolder, "CelticKnots");
            FolderTripods = Path.Combine(FolderUserFolder, "Tripods");
            FolderJewelryVault = Path.Combine(FolderUserFolder, "Jewelry Vault");
            FolderScenario = Path.Combine(FolderUserFolder, "Scenario");
            FolderTemporal = Path.Combine(FolderUserFolder, "Temporal");

            FolderMillingSupportStructures = Path.Combine(FolderUserFolder, "MillingSupportStructures");
            FolderMaterials = Path.Combine(FolderUserFolder, "Materials");

            FolderCameraTravelling = Path.Combine(FolderUserFolder, "CameraTravelling");
            FolderTextures = Path.Combine(FolderUserFolder, "Textures");
            FolderPresets = Path.Combine(FolderUserFolder, "Presets");
            // Bezel and head presets nest inside FolderPresets, so FolderPresets must be assigned
            // before these two lines or they would combine with null.
            FolderPresetsBezel = Path.Combine(FolderPresets, "Bezels");
            FolderPresetsHead = Path.Combine(FolderPresets, "Heads");
            FolderLogs = Path.Combine(FolderUserFolder, "Logs");

            FolderUserGems = Path.Combine(FolderUserFolder, "User Gems");
            FolderSideCurves = Path.Combine(FolderUserFolder, "Side Curves");
            FolderSecondRing = Path.Combine(FolderUserFolder, "Second Ring");
            FolderBrushes = Path.Combine(FolderUserFolder, "Brushes");
            FolderGemPresets = Path.Combine(FolderUserFolder, "Gem Presets");
            FolderVoiceCommand = Path.Combine(FolderUserFolder, "VoiceCommand");
            Folder3DPrinters = Path.Combine(FolderUserFolder, "3DPrinters");
            // The folder name differs from the property name: FolderCuttersPresets points at a
            // folder named FingerStampCuttersPresets.
            FolderCuttersPresets = Path.Combine(FolderUserFolder, "FingerStampCuttersPresets");
            FolderTemplates = Path.Combine(FolderUserFolder, "Templates");
            FolderSignetTopCurves = Path.Combine(FolderUserFolder, "SignetTopCurve");
            FolderChannelProfiles = Path.Combine(FolderUserFolder, "ChannelProfiles");
        }

        #endregion


        #region Methods

        /// <summary>
        /// Set the default values
        /// </summary>
        public void SetDefaults()
        {
            // SetDefaults does not set ShowUpdates, WeightUnit, UpdateServerAddress,
            // ApplicationName or any derived folder path. Calling it on a live object resets
            // FolderUserFolder but leaves the subfolder paths under the old root.
            SkinScheme = SkinSchemes.Silver;

            //Setting defaults values
            ShowTextOnIcons = true;
            ShowTextOnGroups = true;
            ShowToolbars4Views = false;
            ChangeCursorOverTab = false;
            ShowSmartGrid = true;
            PlaySound = true;
            ShowTripod = true;
            ShowRealTimeWeight = true;

            // Each percentage starts at 5.0, and any parseable stored value replaces it on load.
            WeightProcessedPercentage = 5.0;
            WeightMoldPercentage = 5.0;
            WeightFinnishedPercentage = 5.0;
            // A stored transparency replaces this only when it parses as an invariant-culture
            // double.
            Transparency = 0.5;
            TripodName = string.Empty;
            // The root defaults to the roaming application data folder plus the executable name
            // with every ".exe" removed; for example "App.exe" becomes "App". Replace is
            // case-sensitive, so "APP.EXE" would stay whole.
            FolderUserFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), RhinoApp.ExeName.Replace(".exe", ""));

            DefaultTranslationDistance = 0.10;
            DefaultRotationAngle = 15.0;

            #region MP Defaults

            // From Low to VeryHigh, MaxEdgeLength goes 2.0, 1.0, 0.5, 0.1 and MinEdgeLength goes
            // 0.5, 0.2, 0.05, 0.01, while Angle goes 1.0, 0.6, 0.1, 0.5.
            MPLowDensity = 0;
            MPLowAngle = 1.0;
            MPLowAspectRatio = 0;
            MPLowMaxEdgeLength = 2.0;
            MPLowMinEdgeLength = 0.5;
            MPLowDistance = 0;
            MPLowGrids = 0;

            MPMediumDensity = 0;
            MPMediumAngle = 0.6;
            MPMediumAspectRatio = 0;
            MPMediumMaxEdgeLength = 1.0;
            MPMediumMinEdgeLength = 0.2;
            MPMediumDistance = 0;
            MPMediumGrids = 0;

            MPHighDensity = 0;
            MPHighAngle = 0.1;
            MPHighAspectRatio = 0;
            MPHighMaxEdgeLength = 0.5;
            MPHighMinEdgeLength = 0.05;
            MPHighDistance = 0;
            MPHighGrids = 0;

            MPVeryHighDensity = 0;
            MPVeryHighAngle = 0.5;
            MPVeryHighAspectRatio = 0;
            MPVeryHighMaxEdgeLength = 0.1;
            MPVeryHighMinEdgeLength = 0.01;
            MPVeryHighDistance = 0;
            MPVeryHighGrids = 0;

            // Custom starts with the same Angle, MaxEdgeLength and MinEdgeLength as Medium: 0.6,
            // 1.0 and 0.2.
            MPCustomDensity = 0;
            MPCustomAngle = 0.6;
            MPCustomAspectRatio = 0;
            MPCustomMaxEdgeLength = 1.0;
            MPCustomMinEdgeLength = 0.2;
            MPCustomDistance = 0;
            MPCustomGrids = 0;

            #endregion
        }

        /// <summary>
        /// Trying to load settings from Registry.
        /// </summary>
        private void TryGetSettingsFromRegistry()
        {
            // Defaults come first so that every setting has a value when its key is missing, empty
            // or unparseable; each step below overwrites a value only on a usable stored string.
            SetDefaults();

            // These key names must match those in SaveSettingToRegistry character for character,
            // or saved values will never be found on load.
            string _SkinSchemeConst = "_SkinScheme";
            string _ShowTextOnGroupsConst = "_ShowTextOnGroups";
            string _showTextOnIconsConst = "_ShowTextOnIcons";
            string _showToolbars4ViewsConst = "_ShowToolbars4Views";
            string _ChangeCursorOverTabConst = "_ChangeCursorOverTab";
            string _ShowSmartGridConst = "_ShowSmartGrid";
            string _PlaySoundConst = "_PlaySound";
            string _ShowTripodConst = "_ShowTripod";
            string _ShowRealTimeWeightConst = "_ShowRealTimeWeight";
            string _WeightProcessedPercentageConst = "_WeightProcessedPercentage";
            string _WeightMoldPercentageConst = "_WeightMoldPercentage";
            string _WeightFinnishedPercentageConst = "_WeightFinnishedPercentage";
            string _WeightUnitConst = "_WeightUnit";

            string _DefaultTranslationDistanceConst = "_DefaultTranslationDistance";
            string _DefaultRotationAngleConst = "_DefaultRotationAngle";

            string _ShowUpdatesConst = "_ShowUpdates";
            string _TransparencyConst = "_Transparency";
            string _TripodNameConst = "_TripodName";
            // This key is read here, but SaveSettingToRegistry has no matching write for it.
            string _FolderUserFolderConst = "_FolderUserFolder";
            string _UpdateServerAddressConst = "_UpdateServerAddress";

            // All keys are read up front, and parsing into the properties follows below.
            string skinScheme = Register.LoadOnCU(_SkinSchemeConst);
            string textOnIcons = Register.LoadOnCU(_showTextOnIconsConst);
            string textOnGroups = Register.LoadOnCU(_ShowTextOnGroupsConst);
            string toolbars4Views = Register.LoadOnCU(_showToolbars4ViewsConst);
            string changeCurserOverTab = Register.LoadOnCU(_ChangeCursorOverTabConst);
            string smartGrid = Register.LoadOnCU(_ShowSmartGridConst);
            string sounds = Register.LoadOnCU(_PlaySoundConst);
            string tripod = Register.LoadOnCU(_ShowTripodConst);
            string realTimeWeight = Register.LoadOnCU(_ShowRealTimeWeightConst);
            string weightPercentageProcessed = Register.LoadOnCU(_WeightProcessedPercentageConst);
            string weightPercentageMold = Register.LoadOnCU(_WeightMoldPercentageConst);
            string weightPercentageFinished = Register.LoadOnCU(_WeightFinnishedPercentageConst);
            string weightUnit = Register.LoadOnCU(_WeightUnitConst);

            string translationDistance = Register.LoadOnCU(_DefaultTranslationDistanceConst);
            string rotationAngle = Register.LoadOnCU(_DefaultRotationAngleConst);

            string showUpdates = Register.LoadOnCU(_ShowUpdatesConst);
            string transparency = Register.LoadOnCU(_TransparencyConst);
            string tripodName = Register.LoadOnCU(_TripodNameConst);
            string folderUserFolder =Register.LoadOnCU(_FolderUserFolderConst);
            string updateServerAddress = Register.LoadOnCU(_UpdateServerAddressConst);

            SkinSchemes scheme;
            // This Enum.TryParse overload is case-sensitive and also accepts numeric strings, so
            // "Black" and "1" both give Black, while "black", null or an empty string give Silver.
            SkinScheme = Enum.TryParse(skinScheme, out scheme) ? scheme : SkinSchemes.Silver;

            // For a flag that defaults to true, only the exact string "No" turns it off; "Yes",
            // any other text or no value leaves it true.
            if (!string.IsNullOrEmpty(textOnIcons))
            {
                if (textOnIcons == "No")
                    ShowTextOnIcons = false;
            }

            if (!string.IsNullOrEmpty(textOnGroups))
            {
                if (textOnGroups == "No")
                    ShowTextOnGroups = false;
            }

            // Any non-empty value other than "No" sets this true, so even "maybe" gives true. Only
            // a missing or empty value keeps the default false.
            if (!string.IsNullOrEmpty(toolbars4Views))
                ShowToolbars4Views = toolbars4Views != "No";

            // The default is false, and only the exact string "Yes" turns it on.
            if (!string.IsNullOrEmpty(changeCurserOverTab))
            {
                if (changeCurserOverTab == "Yes")
                    ChangeCursorOverTab = true;
            }

            // This replaces the SetDefaults value with one taken from the scheme loaded above:
            // Black gives true and Silver gives false. Only a stored "Yes" or "No" overrides it,
            // so Silver with nothing stored ends up false.
            ShowSmartGrid = SkinScheme == SkinSchemes.Black;
            if (!string.IsNullOrEmpty(smartGrid))
            {
                if (smartGrid == "Yes")
                    ShowSmartGrid = true;
                else if (smartGrid == "No")
                    ShowSmartGrid = false;
            }

            // Uses the same rule as ShowTextOnIcons: only "No" turns sound off.
            if (!string.IsNullOrEmpty(sounds))
            {
                if (sounds == "No")
                    PlaySound = false;
            }

            // Only "No" hides the tripod; the tripod name is loaded separately below.
            if (!string.IsNullOrEmpty(tripod))
            {
                if (tripod == "No")
                    ShowTripod = false;
            }

            // Only "No" turns off the real time weight display.
            if (!string.IsNullOrEmpty(realTimeWeight))
            {
                if (realTimeWeight == "No")
                    ShowRealTimeWeight = false;
            }

            // NumberStyles.Float with the invariant culture accepts "7.5" or "1e1" but not "7,5",
            // because Float does not allow thousands separators; on failure the default 5.0 stays.
            double weightProcessed;
            if (!string.IsNullOrEmpty(weightPercentageProcessed))
            {
                if (double.TryParse(weightPercentageProcessed, NumberStyles.Float, CultureInfo.InvariantCulture, out weightProcessed))
                    WeightProcessedPercentage = weightProcessed;
            }

            double weightMold;
            // Uses the same parse rule as the processed percentage; a failed parse keeps 5.0.
            if (!string.IsNullOrEmpty(weightPercentageMold))
            {
                if (double.TryParse(weightPercentageMold, NumberStyles.Float, CultureInfo.InvariantCulture, out weightMold))
                    WeightMoldPercentage = weightMold;
            }

            double weightFinished;
            // Uses the same parse rule again; the finished percentage keeps 5.0 when the stored
            // text does not parse.
            if (!string.IsNullOrEmpty(weightPercentageFinished))
            {
                if (double.TryParse(weightPercentageFinished, NumberStyles.Float, CultureInfo.InvariantCulture, out weightFinished))
                    WeightFinnishedPercentage = weightFinished;
            }

            WeightUnits units;
            // A missing or unknown unit name, including one that differs only in case such as
            // "grams", loads as Grams.
            WeightUnit = Enum.TryParse(weightUnit, out units) ? units : WeightUnits.Grams;


            double tr;
            // A stored "0.25" replaces the default 0.10; unparseable text keeps 0.10.
            if (!string.IsNullOrEmpty(translationDistance))
            {
                if (double.TryParse(translationDistance, NumberStyles.Float, CultureInfo.InvariantCulture, out tr))
                    DefaultTranslationDistance = tr;
            }

            double ang;
            // A stored "30" replaces the default 15.0; unparseable text keeps 15.0.
            if (!string.IsNullOrEmpty(rotationAngle))
            {
                if (double.TryParse(rotationAngle, NumberStyles.Float, CultureInfo.InvariantCulture, out ang))
                    DefaultRotationAngle = ang;
            }

            // Set to true here because SetDefaults leaves it untouched; only a stored "No" turns
            // it off.
            ShowUpdates = true;
            if (!string.IsNullOrEmpty(showUpdates) && showUpdates == "No")
                ShowUpdates = false;

            // There is no range check, so a stored "2" or "-1" is taken as it is.
            double tra;
            if (!string.IsNullOrEmpty(transparency))
                if (double.TryParse(transparency, NumberStyles.Float, CultureInfo.InvariantCulture, out tra))
                    Transparency = tra;

            // Assigned without any check, so the empty default from SetDefaults is replaced by
            // whatever LoadOnCU returned for this key.
            TripodName = tripodName;

            // A missing or empty value keeps the application data default, and the constructor
            // derives every subfolder from whichever root wins here.
            if (!string.IsNullOrEmpty(folderUserFolder))
                FolderUserFolder = folderUserFolder;

            // The property initializer runs before the constructor body, so a stored address
            // assigned here is not overwritten afterwards.
            if (!string.IsNullOrEmpty(updateServerAddress))
                UpdateServerAddress = updateServerAddress;

            // Meshing values load last, after SetDefaults has given all five groups their starting
            // values.
            GetMeshingParametersFromRegistry();
        }

        /// <summary>
        /// Saving Setting in Registry
        /// </summary>
        public void SaveSettingToRegistry()
        {
            // These keys duplicate those in TryGetSettingsFromRegistry and must stay identical to
            // them.
            string _SkinSchemeConst = "_SkinScheme";
            string _ShowTextOnGroupsConst = "_ShowTextOnGroups";
            string _showTextOnIconsConst = "_ShowTextOnIcons";
            string _showToolbars4ViewsConst = "_ShowToolbars4Views";
            string _ChangeCursorOverTabConst = "_ChangeCursorOverTab";
            string _ShowSmartGridConst = "_ShowSmartGrid";
            string _PlaySoundConst = "_PlaySound";
            string _ShowTripodConst = "_ShowTripod";
            string _ShowRealTimeWeightConst = "_ShowRealTimeWeight";
            string _WeightProcessedPercentageConst = "_WeightProcessedPercentage";
            string _WeightMoldPercentageConst = "_WeightMoldPercentage";
            string _WeightFinnishedPercentageConst = "_WeightFinnishedPercentage";
            string _WeightUnitConst = "_WeightUnit";

            string _DefaultTranslationDistanceConst = "_DefaultTranslationDistance";
            string _DefaultRotationAngleConst = "_DefaultRotationAngle";

            string _ShowUpdatesConst = "_ShowUpdates";
            string _TransparencyConst = "_Transparency";
            string _TripodNameConst = "_TripodName";
            string _UpdateServerAddressConst = "_UpdateServerAddress";

            //Saving Registry data
            Register.SaveOnCU(_SkinSchemeConst, SkinScheme.ToString());
            // Booleans are written as "Yes" or "No", the two strings the load rules test for.
            Register.SaveOnCU(_showTextOnIconsConst, ShowTextOnIcons == true ? "Yes" : "No");
            Register.SaveOnCU(_ShowTextOnGroupsConst, ShowTextOnGroups == true ? "Yes" : "No");
            Register.SaveOnCU(_showToolbars4ViewsConst, ShowToolbars4Views == true ? "Yes" : "No");
            Register.SaveOnCU(_ChangeCursorOverTabConst, ChangeCursorOverTab == true ? "Yes" : "No");
            Register.SaveOnCU(_ShowSmartGridConst, ShowSmartGrid == true ? "Yes" : "No");
            Register.SaveOnCU(_PlaySoundConst, PlaySound == true ? "Yes" : "No");
            Register.SaveOnCU(_ShowTripodConst, ShowTripod == true ? "Yes" : "No");
            Register.SaveOnCU(_ShowRealTimeWeightConst, ShowRealTimeWeight == true ? "Yes" : "No");
            // The invariant culture here matches the invariant parse at load, so 5.5 is written as
            // "5.5" whatever the machine locale.
            Register.SaveOnCU(_WeightProcessedPercentageConst, WeightProcessedPercentage.ToString(CultureInfo.InvariantCulture));
            Register.SaveOnCU(_WeightMoldPercentageConst, WeightMoldPercentage.ToString(CultureInfo.InvariantCulture));
            Register.SaveOnCU(_WeightFinnishedPercentageConst, WeightFinnishedPercentage.ToString(CultureInfo.InvariantCulture));
            // Written by name, such as "Dwt", which Enum.TryParse reads back at the next load.
            Register.SaveOnCU(_WeightUnitConst, WeightUnit.ToString());

            Register.SaveOnCU(_ShowUpdatesConst, ShowUpdates == true ? "Yes" : "No");
            Register.SaveOnCU(_TransparencyConst, Transparency.ToString(CultureInfo.InvariantCulture));
            // TripodName is written as it stands, empty or not.
            Register.SaveOnCU(_TripodNameConst, TripodName);
            Register.SaveOnCU(_UpdateServerAddressConst, UpdateServerAddress);

            Register.SaveOnCU(_DefaultTranslationDistanceConst, DefaultTranslationDistance.ToString(CultureInfo.InvariantCulture));
            Register.SaveOnCU(_DefaultRotationAngleConst, DefaultRotationAngle.ToString(CultureInfo.InvariantCulture));

            // Meshing values are written after the general settings; in this class this is the
            // only call to SaveMeshingParametersToRegistry.
            SaveMeshingParametersToRegistry();
        }


        /// <summary>
        /// Save MeshingParameters in registry
        /// </summary>
        private void SaveMeshingParametersToRegistry()
        {
            // Only Angle, MaxEdgeLength and MinEdgeLength of each group are written. string.Format
            // with "{0}" uses the current culture, unlike the invariant format used for the other
            // numbers, so 0.6 may be stored as "0,6" under a comma-decimal locale. The load side
            // parses with the current culture too, which keeps the two matched on the same locale.
            Register.SaveOnCU("_MPLowAngle", string.Format("{0}", MPLowAngle));
            Register.SaveOnCU("_MPLowMaxEdgeLength", string.Format("{0}", MPLowMaxEdgeLength));
            Register.SaveOnCU("_MPLowMinEdgeLength", string.Format("{0}", MPLowMinEdgeLength));

            Register.SaveOnCU("_MPMediumAngle", string.Format("{0}", MPMediumAngle));
            Register.SaveOnCU("_MPMediumMaxEdgeLength", string.Format("{0}", MPMediumMaxEdgeLength));
            Register.SaveOnCU("_MPMediumMinEdgeLength", string.Format("{0}", MPMediumMinEdgeLength));

            Register.SaveOnCU("_MPHighAngle", string.Format("{0}", MPHighAngle));
            Register.SaveOnCU("_MPHighMaxEdgeLength", string.Format("{0}", MPHighMaxEdgeLength));
            Register.SaveOnCU("_MPHighMinEdgeLength", string.Format("{0}", MPHighMinEdgeLength));

            Register.SaveOnCU("_MPVeryHighAngle", string.Format("{0}", MPVeryHighAngle));
            Register.SaveOnCU("_MPVeryHighMaxEdgeLength", string.Format("{0}", MPVeryHighMaxEdgeLength));
            Register.SaveOnCU("_MPVeryHighMinEdgeLength", string.Format("{0}", MPVeryHighMinEdgeLength));

            Register.SaveOnCU("_MPCustomAngle", string.Format("{0}", MPCustomAngle));
            Register.SaveOnCU("_MPCustomMaxEdgeLength", string.Format("{0}", MPCustomMaxEdgeLength));
            Register.SaveOnCU("_MPCustomMinEdgeLength", string.Format("{0}", MPCustomMinEdgeLength));
        }

        /// <summary>
        /// Get MeshingParameters from registey
        /// </summary>
        private void GetMeshingParametersFromRegistry()
        {
            // The empty initial strings are replaced by the loads below before any of them is
            // used.
            var _angleLow = "";
            var _MaxEdgelengthLow = "";
            var _MinEdgelengthLow = "";

            var _angleMedium = "";
            var _MaxEdgelengthMedium = "";
            var _MinEdgelengthMedium = "";

            var _angleHigh = "";
            var _MaxEdgelengthHigh = "";
            var _MinEdgelengthHigh = "";

            var _angleVeryHigh = "";
            var _MaxEdgelengthVeryHigh = "";
            var _MinEdgelengthVeryHigh = "";

            var angleCustom = "";
            var maxEdgelengthCustom = "";
            var minEdgelengthCustom = "";

            // Each key follows the same pattern: a missing, empty or unparseable string keeps the
            // SetDefaults value, and otherwise the parsed number replaces it. This parse uses the
            // current culture, matching how SaveMeshingParametersToRegistry formatted the value.
            _angleLow = Register.LoadOnCU("_MPLowAngle");
            if (!string.IsNullOrEmpty(_angleLow))
            {
                // The out variable is applied only when TryParse returns true, so its initial 0
                // never reaches the setting.
                double aLow = 0;
                if (double.TryParse(_angleLow, out aLow))
                    MPLowAngle = aLow;
            }
            _MaxEdgelengthLow = Register.LoadOnCU("_MPLowMaxEdgeLength");
            if (!string.IsNullOrEmpty(_MaxEdgelengthLow))
            {
                double maxELow = 0;
                if (double.TryParse(_MaxEdgelengthLow, out maxELow))
                    MPLowMaxEdgeLength = maxELow;
            }
            _MinEdgelengthLow = Register.LoadOnCU("_MPLowMinEdgeLength");
            if (!string.IsNullOrEmpty(_MinEdgelengthLow))
            {
                double minELow = 0;
                if (double.TryParse(_MinEdgelengthLow, out minELow))
                    MPLowMinEdgeLength = minELow;
            }

            // The Medium group is read with the same pattern; on a failed parse it keeps 0.6, 1.0
            // and 0.2.
            _angleMedium = Register.LoadOnCU("_MPMediumAngle");
            if (!string.IsNullOrEmpty(_angleMedium))
            {
                double aMed = 0;
                if (double.TryParse(_angleMedium, out aMed))
                    MPMediumAngle = aMed;
            }
            _MaxEdgelengthMedium = Register.LoadOnCU("_MPMediumMaxEdgeLength");
            if (!string.IsNullOrEmpty(_MaxEdgelengthMedium))
            {
                double maxEMed = 0;
                if (double.TryParse(_MaxEdgelengthMedium, out maxEMed))
                    MPMediumMaxEdgeLength = maxEMed;
            }
            _MinEdgelengthMedium = Register.LoadOnCU("_MPMediumMinEdgeLength");
            if (!string.IsNullOrEmpty(_MinEdgelengthMedium))
            {
                double minEMed = 0;
                if (double.TryParse(_MinEdgelengthMedium, out minEMed))
                    MPMediumMinEdgeLength = minEMed;
            }

            // High keeps 0.1, 0.5 and 0.05 for any key that is missing or does not parse.
            _angleHigh = Register.LoadOnCU("_MPHighAngle");
            if (!string.IsNullOrEmpty(_angleHigh))
            {
                double aHigh = 0;
                if (double.TryParse(_angleHigh, out aHigh))
                    MPHighAngle = aHigh;
            }
            _MaxEdgelengthHigh = Register.LoadOnCU("_MPHighMaxEdgeLength");
            if (!string.IsNullOrEmpty(_MaxEdgelengthHigh))
            {
                double maxEHigh = 0;
                if (double.TryParse(_MaxEdgelengthHigh, out maxEHigh))
                    MPHighMaxEdgeLength = maxEHigh;
            }
            _MinEdgelengthHigh = Register.LoadOnCU("_MPHighMinEdgeLength");
            if (!string.IsNullOrEmpty(_MinEdgelengthHigh))
            {
                double minEHigh = 0;
                if (double.TryParse(_MinEdgelengthHigh, out minEHigh))
                    MPHighMinEdgeLength = minEHigh;
            }


            // VeryHigh keeps 0.5, 0.1 and 0.01 for any key that is missing or does not parse.
            _angleVeryHigh = Register.LoadOnCU("_MPVeryHighAngle");
            if (!string.IsNullOrEmpty(_angleVeryHigh))
            {
                double aVHigh = 0;
                if (double.TryParse(_angleVeryHigh, out aVHigh))
                    MPVeryHighAngle = aVHigh;
            }
            _MaxEdgelengthVeryHigh = Register.LoadOnCU("_MPVeryHighMaxEdgeLength");
            if (!string.IsNullOrEmpty(_MaxEdgelengthVeryHigh))
            {
                double maxEVHigh = 0;
                if (double.TryParse(_MaxEdgelengthVeryHigh, out maxEVHigh))
                    MPVeryHighMaxEdgeLength = maxEVHigh;
            }
            _MinEdgelengthVeryHigh = Register.LoadOnCU("_MPVeryHighMinEdgeLength");
            if (!string.IsNullOrEmpty(_MinEdgelengthVeryHigh))
            {
                double minEVHigh = 0;
                if (double.TryParse(_MinEdgelengthVeryHigh, out minEVHigh))
                    MPVeryHighMinEdgeLength = minEVHigh;
            }

            // The Custom group is read last, with the same rules.
            angleCustom = Register.LoadOnCU("_MPCustomAngle");
            if (!string.IsNullOrEmpty(angleCustom))
            {
                double aC = 0;
                if (double.TryParse(angleCustom, out aC))
                    MPCustomAngle = aC;
            }
            maxEdgelengthCustom = Register.LoadOnCU("_MPCustomMaxEdgeLength");
            if (!string.IsNullOrEmpty(maxEdgelengthCustom))
            {
                double maxEC = 0;
                if (double.TryParse(maxEdgelengthCustom, out maxEC))
                    MPCustomMaxEdgeLength = maxEC;
            }
            minEdgelengthCustom = Register.LoadOnCU("_MPCustomMinEdgeLength");
            if (!string.IsNullOrEmpty(minEdgelengthCustom))
            {
                double minEC = 0;
                if (double.TryParse(minEdgelengthCustom, out minEC))
                    MPCustomMinEdgeLength = minEC;
            }
        }

        /// <summary>
        /// Get Mesh Params by default or custom mesh parameters
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public MeshingParams GetMeshingParams(MeshingResolution type)
        {
            // Each call returns a new MeshingParams that copies the three values, so changing the
            // returned object does not alter these settings; SetMeshingParameters is the way to
            // write them back.
            switch (type)
            {
                case MeshingResolution.Low:
                    return new MeshingParams
                    {
                        Angle = MPLowAngle,
                        MaxEdgeLength = MPLowMaxEdgeLength,
                        MinEdgeLength = MPLowMinEdgeLength
                    };
                case MeshingResolution.Medium:
                    return new MeshingParams
                    {
                        Angle = MPMediumAngle,
                        MaxEdgeLength = MPMediumMaxEdgeLength,
                        MinEdgeLength = MPMediumMinEdgeLength
                    };
                case MeshingResolution.High:
                    return new MeshingParams
                    {
                        Angle = MPHighAngle,
                        MaxEdgeLength = MPHighMaxEdgeLength,
                        MinEdgeLength = MPHighMinEdgeLength
                    };
                case MeshingResolution.VeryHigh:
                    return new MeshingParams
                    {
                        Angle = MPVeryHighAngle,
                        MaxEdgeLength = MPVeryHighMaxEdgeLength,
                        MinEdgeLength = MPVeryHighMinEdgeLength
                    };
                // Any resolution value not matched above falls through to here and gets the Custom
                // group.
                default:
                    return new MeshingParams
                    {
                        Angle = MPCustomAngle,
                        MaxEdgeLength = MPCustomMaxEdgeLength,
                        MinEdgeLength = MPCustomMinEdgeLength
                    };
            }
        }

        /// <summary>
        /// Set Mesh Params by default or custom mesh parameters
        /// </summary>
        /// <param name="type"></param>
        /// <param name="meshingParams"></param>
        public void SetMeshingParameters(MeshingResolution type, MeshingParams meshingParams)
        {
            // This writes only to the in-memory properties; nothing reaches storage until
            // SaveSettingToRegistry runs. The values are not checked, so a MinEdgeLength above
            // MaxEdgeLength is stored as given.
            switch (type)
            {
                case MeshingResolution.Low:
                    MPLowAngle = meshingParams.Angle;
                    MPLowMaxEdgeLength = meshingParams.MaxEdgeLength;
                    MPLowMinEdgeLength = meshingParams.MinEdgeLength;
                    break;
                case MeshingResolution.Medium:
                    MPMediumAngle = meshingParams.Angle;
                    MPMediumMaxEdgeLength = meshingParams.MaxEdgeLength;
                    MPMediumMinEdgeLength = meshingParams.MinEdgeLength;
                    break;
                case MeshingResolution.High:
                    MPHighAngle = meshingParams.Angle;
                    MPHighMaxEdgeLength = meshingParams.MaxEdgeLength;
                    MPHighMinEdgeLength = meshingParams.MinEdgeLength;
                    break;
                case MeshingResolution.VeryHigh:
                    MPVeryHighAngle = meshingParams.Angle;
                    MPVeryHighMaxEdgeLength = meshingParams.MaxEdgeLength;
                    MPVeryHighMinEdgeLength = meshingParams.MinEdgeLength;
                    break;
                // Any other resolution value writes the Custom group, mirroring the default branch
                // of GetMeshingParams.
                default:
                    MPCustomAngle = meshingParams.Angle;
                    MPCustomMaxEdgeLength = meshingParams.MaxEdgeLength;
                    MPCustomMinEdgeLength = meshingParams.MinEdgeLength;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Address of the update server that CheckUpdates asks for the latest version.
        /// </summary>
        public string UpdateServerAddress { get; set; } = "https://updates.example/checkUpdate.php";
    }
}
