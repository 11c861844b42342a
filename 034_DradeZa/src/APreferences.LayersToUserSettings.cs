using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.JSON;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa
{
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings
    {
        #region Batch Spine Label Settings

        public bool SpaceHighlight
        {
            get
            {
                return Get(KEY_SPACE_HIGHLIGHT, true);
            }
            set
            {
                Set(KEY_SPACE_HIGHLIGHT, value);
            }
        }

        #endregion

        #region Layers Preferences

        /// <summary>
        /// Layer settings pair each stored value with a _Default property that is used whenever the
        /// key is missing or unparsable.
        /// </summary>
        public bool LayerDeleteAnnotations_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Helper to handle deleting annotations that are not summaries from layers being deleted.
        /// </summary>
        public bool LayerDeleteAnnotations
        {
            get { return Get(KEY_LAYER_DELETE_ANNOTATIONS, LayerDeleteAnnotations_Default); }
            set { Set(KEY_LAYER_DELETE_ANNOTATIONS, value); }
        }

        public bool LayerDeletePageContent_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Helper to handle deleting content from pages contained in layers.
        /// </summary>
        public bool LayerDeletePageContent
        {
            get { return Get(KEY_LAYER_DELETE_PAGE_CONTENT, LayerDeletePageContent_Default); }
            set { Set(KEY_LAYER_DELETE_PAGE_CONTENT, value); }
        }

        public bool HideChildLayers_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Helper to hide all children of a given layer when a parent layer is turned off in the layers panel
        /// </summary>
        public bool HideChildLayers
        {
            get { return Get(KEY_HIDE_CHILD_LAYERS, HideChildLayers_Default); }
            set { Set(KEY_HIDE_CHILD_LAYERS, value); }
        }

        public bool LayersOnPageOnly_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Show layers panel contents of only the current page
        /// </summary>
        public bool LayersOnPageOnly
        {
            get { return Get(KEY_LAYERS_ON_PAGE_ONLY, LayersOnPageOnly_Default); }
            set { Set(KEY_LAYERS_ON_PAGE_ONLY, value); }
        }

        public WheelModeEnum WheelMode_Default
        {
            get { return WheelModeEnum.Isolate; }
        }

        /// <summary>
        /// What is the mousewheel behavior?
        /// </summary>
        public WheelModeEnum WheelMode
        {
            get { return (WheelModeEnum)Get(KEY_WHEEL_MODE, 0); }
            set { Set(KEY_WHEEL_MODE, (int)value); }
        }

        public bool LayersSortAlphabetically_Default
        {
            get { return false; }
        }

        public bool LayersSortAlphabetically
        {
            get { return Get(KEY_LAYERS_SORT_APLHABETICALLY, LayersSortAlphabetically_Default); }
            set { Set(KEY_LAYERS_SORT_APLHABETICALLY, value); }
        }
        #endregion

        #region Split File

        public int SplitDocPageCount_Default
        {
            get { return 2; }
        }

        /// <summary>
        /// Stores the setting for when splitting the pdf and by how many pages to split 
        /// </summary>
        public int SplitDocPageCount
        {
            get { return Get(KEY_SPLIT_DOC_PAGE_COUNT, SplitDocPageCount_Default); }
            set { Set(KEY_SPLIT_DOC_PAGE_COUNT, value); }
        }


        public int SplitDocFileSizeMB_Default
        {
            get { return 2; }
        }

        /// <summary>
        /// Stores the setting for when splitting the pdf and how large the files should be. 
        /// </summary>
        public int SplitDocFileSizeMB
        {
            get { return Get(KEY_SPLIT_DOC_FILE_SIZE_MB, SplitDocFileSizeMB_Default); }
            set { Set(KEY_SPLIT_DOC_FILE_SIZE_MB, value); }
        }

        public int SplitDocSplitBy_Default
        {
            get { return 0; }
        }

        /// <summary>
        /// Stores the setting for how to split the file.
        /// </summary>
        public int SplitDocSplitBy
        {
            get { return Get(KEY_SPLIT_DOC_SPLIT_BY, SplitDocSplitBy_Default); }
            set { Set(KEY_SPLIT_DOC_SPLIT_BY, value); }
        }

        public int SplitDocFileNameType_Default
        {
            get { return 2; }
        }

        /// <summary>
        /// Stores the setting for what to name the split files. 
        /// </summary>
        public int SplitDocFileNameType
        {
            get { return Get(KEY_SPLIT_DOC_FILE_NAME_TYPE, SplitDocFileNameType_Default); }
            set { Set(KEY_SPLIT_DOC_FILE_NAME_TYPE, value); }
        }

        public string SplitDocAppendLabel_Default
        {
            get { return DEFAULT_SPLIT_DOC_APPEND_LABEL; }
        }

        /// <summary>
        /// Stores the setting for what we will append to the end of the split file names. 
        /// </summary>
        public string SplitDocAppendLabel
        {
            get { return Get(KEY_SPLIT_DOC_APPEND_LABEL, SplitDocAppendLabel_Default); }
            set { Set(KEY_SPLIT_DOC_APPEND_LABEL, value); }
        }

        public string SplitDocPrefixLabel_Default
        {
            get { return DEFAULT_SPLIT_DOC_APPEND_LABEL; }
        }

        /// <summary>
        /// Stores the setting for what we will put at the start of the split file names. 
        /// </summary>
        public string SplitDocPrefixLabel
        {
            get { return Get(KEY_SPLIT_DOC_PREFIX_LABEL, SplitDocPrefixLabel_Default); }
            set { Set(KEY_SPLIT_DOC_PREFIX_LABEL, value); }
        }

        public bool SplitDocCreateSubfolder_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Stores the setting for whether or not we should create a sub Folder 
        /// </summary>
        public bool SplitDocCreateSubfolder
        {
            get { return Get(KEY_SPLIT_DOC_CREATE_SUBFOLDER, SplitDocCreateSubfolder_Default); }
            set { Set(KEY_SPLIT_DOC_CREATE_SUBFOLDER, value); }
        }

        #endregion

        #region EncryptionLevel
        /// <summary>
        /// The default value for queing the encryption level in RC4 or AES.
        /// </summary>
        public EncryptionLevelEnum EncryptionLevel_Default
        {
            get { return EncryptionLevelEnum.AES128; }
        }

        /// <summary>
        /// Returns the encryption level that is presets when the user clicks 'Read or Modify Password Permissions'.
        /// </summary>
        public EncryptionLevelEnum EncryptionLevel
        {
            get
            {
                string val = Get(KEY_ENCRYPTION_LEVEL, EncryptionLevelEnum.AES128.ToString());
                // The level is stored by enum name. A stored name that does not match throws from
                // Enum.Parse.
                return (EncryptionLevelEnum)Enum.Parse(typeof(EncryptionLevelEnum), val);
            }
            set
            {
                Set(KEY_ENCRYPTION_LEVEL, value.ToString());
            }
        }
        #endregion

        #region Cache values
        protected virtual void InitializeCache()
        {
            UnitsEnu eVal;
            // Units are stored as the enum name, but an unrecognised string is handed to
            // StringToUnitsEnum for conversion.
            if (Enum.TryParse<UnitsEnu>(Get(KEY_UNITS, DEFAULT_UNITS.ToString()), out eVal))
            {
                ApplicationUnits = eVal;
            }
            else
            {
                ApplicationUnits = StringToUnitsEnum(Get(KEY_UNITS, DEFAULT_UNITS.ToString()));
            }



            s_bShowGrid = Get(KEY_SHOWGRID, false);
            s_bSnapToGrid = Get(KEY_SNAPTOGRID, false);
            s_fGridSpacing = Get(KEY_GRIDSPACING, 0.25f);

            SnapToContent = Get(KEY_SNAP_TO_CONTENT, false);
            s_bSnapToMarkup = Get(KEY_SNAP_TO_MARKUP, false);
            s_bSnapToForm = Get(KEY_SNAP_TO_FORM, true);
            s_bSnapToLines = Get(KEY_SNAP_TO_LINES, true);
            s_bSnapToMidPoints = Get(KEY_SNAP_TO_MIDPOINTS, true);
            s_bSnapToEndPoints = Get(KEY_SNAP_TO_ENDPOINTS, true);
            s_bSnapToCurves = Get(KEY_SNAP_TO_CURVES, true);
            s_bSnapToPageBoundary = Get(KEY_SNAP_TO_PAGE_BOUNDARY, true);
            s_bSnapToIntersections = Get(KEY_SNAP_TO_INTERSECTIONS, true);
            s_bSnapIgnoreTinyLineSegments = Get(KEY_SNAP_IGNORE_TINY_LINE_SEGMENTS, true);

            s_iSnapSensitivity = Get(KEY_SNAP_SENSITIVITY, 10);
            s_oSnapColor = BBColor.FromArgb(Get(KEY_SNAP_COLOR, DEFAULT_SNAP_COLOR));
            s_bReuseMeasurementProperties = Get(KEY_REUSE_MEASUREMENT_PROPERTIES, false);
            s_bMarkupAlwaysShowReplyIndicator = Get(KEY_MARKUP_ALWAYS_SHOW_REPLY_INDICATOR, true);

            // Percent settings are cached as fractions. For example, 40 percent becomes 0.4, and
            // the page dim byte becomes (byte)(0.4*255) = 102.
            s_fMarkupDimFraction = MarkupDimPercent / 100f;
            s_iApplyBooleanOperation = Get(KEY_APPLY_BOOLEAN_OPERATION, 1);
            // A fresh or reset profile always gets SkiaGpu once. The flag is then stored as false
            // so later loads use the saved engine.
            if (Get(KEY_FORCE_DEFAULT_RENDER_ENGINE, true))
            {
                RenderEngine = RenderingEngine2D.SkiaGpu;
                Set(KEY_FORCE_DEFAULT_RENDER_ENGINE, false);
            }
            else
            {
                s_iRenderEngine = (RenderingEngine2D)Get(KEY_RENDER_ENGINE, 2);
            }
            // The timeout is read as a float and cast to long. The default 1800000 is 30 minutes
            // if counted in milliseconds.
            _pageMangerTimeout = (long)Get(KEY_PAGE_MANAGER_TIMEOUT, 1800000f);
            s_bMeasurementDisplayCollapsed = Get(KEY_CANVAS_MEASUREMENT_DISPLAY_COLLAPSED, false);
            s_iRenderStyle = Get(KEY_RENDER_STYLE, 1);

            // Stored render styles above 1 are clamped to 1. Values below that pass through
            // unchanged.
            if (s_iRenderStyle > 1)
                s_iRenderStyle = 1;

            s_bEnableRenderPreviewWhenPanning = Get(KEY_ENABLE_RENDER_PREVIEW_WHEN_PANNING, true);
            s_bBlendModes = Get(KEY_BLENDMODES, true);
            s_bFillAntialias = Get(KEY_FILLANTIALIAS, true);
            s_bEnhanceThinLines = Get(KEY_ENHANCE_THIN_LINES, true);
            s_bCMYKColorCalibration = Get(KEY_CMYK_COLOR_CALIBRATION, true);

            s_fPageDimFraction = PageDimPercent / 100f;
            s_iPageDimByte = (byte)(s_fPageDimFraction * 255);
            s_iPrintingDPI = Get(KEY_PRINTING_DPI, 300);
            s_fResolution = Get(KEY_RESOLUTION, 0f);

            s_bRenderLineWeightsOn = Get(KEY_RENDER_LINE_WEIGHTS_ON, true);
            s_bAnnotation3DShowOrientationAxis = Get(KEY_ANNOTATION3D_SHOW_ORIENTATION_AXIS, true);
            s_bAnnotation3DDoubleSidedRendering = Get(KEY_ANNOTATION3D_DOUBLESIDED_RENDERING, false);
            s_bAnnotation3DBackfaceLighting = Get(KEY_ANNOTATION3D_BACKFACE_LIGHTING, false);
            s_bAnnotation3DShowRotationCenter = Get(KEY_ANNOTATION3D_SHOW_ROTATION_CENTER, true);
            s_bAnnotation3DAutohideOcclusions = Get(KEY_ANNOTATION3D_AUTOHIDE_OCCLUSIONS, true);
            s_bAnnotation3DZoomOnSelection = Get(KEY_ANNOTATION3D_ZOOM_ON_SELECTION, true);
            s_oAnnotation3DSelectionColor = BBColor.FromArgb(Get(KEY_ANNOTATION3D_SELECTION_COLOR, DEFAULT_ANNOTATION3D_SELECTION_COLOR));
            s_oAnnotation3DBBoxColor = BBColor.FromArgb(Get(KEY_ANNOTATION3D_BBOX_COLOR, DEFAULT_ANNOTATION3D_BBOX_COLOR));

            s_fMaximumZoom = Get(KEY_MAXIMUM_ZOOM, DEFAULT_MAXIMUM_ZOOM);

            // Studio/local cache specific settings
            WebUtil.OnProxyOverrideCheck = delegate { return Get(KEY_STUDIO_FORCE_PROXY_USE, false); };

            // Enum.Parse throws on an unknown stored name, which aborts the rest of the load in
            // LoadUserSettings.
            m_eCameraResolution = (CameraToolResolutionEnu)(Enum.Parse(typeof(CameraToolResolutionEnu), 
                Get(KEY_TABLET_CAMERA_RESOLUTION, DEFAULT_TABLET_CAMERA_RESOLUTION.ToString())));
            m_eVideoResolution = (CameraToolResolutionEnu)(Enum.Parse(typeof(CameraToolResolutionEnu),
                Get(KEY_TABLET_VIDEO_RESOLUTION, DEFAULT_TABLET_VIDEO_RESOLUTION.ToString())));
            m_eImageResolution = (CameraToolResolutionEnu)(Enum.Parse(typeof(CameraToolResolutionEnu),
                Get(KEY_CAPTURE_IMAGE_RESOLUTION, DEFAULT_CAPTURE_IMAGE_RESOLUTION.ToString())));
        }
        #endregion

        /// <summary>
        /// The handler is copied implicitly only by the null test; subscribers run synchronously on
        /// the caller's thread.
        /// </summary>
        public void DoPreferencesUpdated()
        {
            if (OnPreferencesUpdated != null)
            {
                OnPreferencesUpdated();
            }
        }

        #region User settings I/O
        /// <summary>
        /// Property to return whether the preferences have been loaded.
        /// </summary>
        public bool Loaded { get { return s_bLoaded; } }

        /// <summary>
        /// Load up the user settings.  This method has to work with some peculiariities of the
        /// APreferences class:  because of the loose coupling through the Get/Set KEY pairing
        /// we can just load up everything into the map, then let the existing code pick off the bits
        /// we need and ignore everything else.
        /// </summary>
        /// <param name="pXElement">Xml element containing preferences.</param>
        /// <param name="pForImport">True if settings are coming from a user import or created by BatchPublish</param>
        public void LoadUserSettings(XElement pXElement, bool pForImport)
        {
            LoadUserSettings(pXElement, pForImport, false);
        }

        /// <summary>
        /// Load up the user settings.  This method has to work with some peculiarities of the
        /// APreferences class:  because of the loose coupling through the Get/Set KEY pairing
        /// we can just load up everything into the map, then let the existing code pick off the bits
        /// we need and ignore everything else.
        /// </summary>
        /// <param name="pXElement">Xml element containing preferences.</param>
        /// <param name="pForImport">True if settings are coming from a user import or created by BatchPublish</param>
        /// <param name="pMerge">True to merge settings with current in memory settings.</param>
        /// <remarks>
        /// When importing with merging, the current in memory settings are kept and the imported settings are written over them.
        /// </remarks>
        public void LoadUserSettings(XElement pXElement, bool pForImport, bool pMerge)
        {
            // The outer finally sets the loaded flag even when parsing, the password move or a
            // subscriber throws, so callers checking Loaded never wait on a load that failed
            // partway; the exception itself still reaches the caller.
            try
            {
                string sRecentFileDataBaseVersion = null;
                // The recent-file database version is captured before the map may be cleared and
                // restored in the finally, so an import never replaces this machine's value with
                // one from the file. Export also leaves this key out.
                if (pForImport)
                {
                    sRecentFileDataBaseVersion = RecentFileDataBaseVersion;
                }
                try
                {
                    // A plain load or a non-merging import starts from an empty map, so keys
                    // absent from the XML fall back to their property defaults. A merging import
                    // keeps every in-memory key and overwrites only those present in the file.
                    if (!pForImport || !pMerge) // Don't clear out the cache when it's for a merge.
                    {
                        s_oDictionary.Clear();
                    }

                    // Build the preferences Dictionary hash.
                    StringBuilder oKeyBuilder = new StringBuilder();
                    int nPrefixLength;

                    // Each child of the root is a section and each grandchild a setting, flattened
                    // to the key "Section.Setting". For example,
                    // <Layers><HideChild>false</HideChild></Layers> becomes the key
                    // "Layers.HideChild" with the value "false". Deeper nesting is kept only as
                    // the grandchild's concatenated text value.
                    foreach (XElement oSubgroup in pXElement.Elements().ToList())
                    {
                        //Grab a list of all the name/value pairs in each subgroup
                        oKeyBuilder.Clear();
                        oKeyBuilder.Append(oSubgroup.Name);
                        oKeyBuilder.Append('.');
                        nPrefixLength = oKeyBuilder.Length;

                        foreach (XElement oKeyValue in oSubgroup.Elements().ToList())
                        {
                            //Store in hash.
                            oKeyBuilder.Append(oKeyValue.Name);
                            s_oDictionary[oKeyBuilder.ToString()] = oKeyValue.Value;
                            // This cuts the builder back to "Section." so the next setting name is
                            // appended to the same prefix without rebuilding the string.
                            oKeyBuilder.Length = nPrefixLength;
                        }
                    }
                }
                finally
                {
                    // This runs in the finally so the captured version is put back even if the XML
                    // walk throws.
                    if (!string.IsNullOrEmpty(sRecentFileDataBaseVersion))
                    {
                        RecentFileDataBaseVersion = sRecentFileDataBaseVersion;
                    }

                    // The flag is only set by Import for files of version 1.0 or lower, or with no
                    // version attribute. The direction is rewritten only when both the transition
                    // and direction keys exist and the converted value differs from the stored
                    // one.
                    if (TransitionDirectionConversionNeeded)
                    {
                        //Convert old direction to new since the settings differentiate between Entering/Exiting
                        string sLeaving = string.Empty;
                        string sDirection, sTransition;
                        string sEntering = sLeaving;
                        sTransition = sLeaving;
                        sDirection = sLeaving;

                        if (s_oDictionary.TryGetValue(KEY_PRESENTATION_PAGE_TRANSITION, out sTransition) &&
                            s_oDictionary.TryGetValue(KEY_PRESENTATION_DIRECTION, out sDirection))
                        {
                            sEntering = ConvertTransitionDirection(sTransition, sDirection);
                        }

                        // When either key is missing, sEntering stays empty while sDirection may
                        // still hold the stored value. That value differs from the empty string
                        // and is then written as empty.
                        if (sDirection != sEntering)
                        {
                            s_oDictionary[KEY_PRESENTATION_DIRECTION] = sEntering;
                        }
                    }
                }

                // This moves stored passwords once: only when protected storage is wanted and the
                // recorded mode is still plain text. Recording ProtectedData afterwards keeps a
                // later load from encrypting already-encrypted values a second time.
                if (DMSDesiredStorageModeGet() == DMSPasswordStorageMode.ProtectedData &&
                    DMSStorageModeVersionGet() == DMSPasswordStorageMode.PainText)
                {
                    // We are moving from Plaintext to protected data
                    // Loop through all DMS credential settings, decrypt and encrypt
                    var passwords = s_oDictionary
                        .Keys
                        .Where(x => x.StartsWith(KEY_DMS_ITEM_PASSWORD) || x == KEY_SESSION_USER_PASSWORD)
                        .ToList();

                    foreach (var pw in passwords)
                    {
                        var encoded = s_oDictionary[pw];
                        var decoded = DecodePassword(encoded);
                        var encrypted = EncryptPassword(decoded);
                        s_oDictionary[pw] = encrypted;
                    }

                    DMSStorageModeVersionSet(DMSPasswordStorageMode.ProtectedData);
                }

                // The cache is rebuilt only after the map is complete and passwords are converted,
                // so cached fields and listeners see the final values. The updated event fires
                // before the loaded event.
                InitializeCache();
                s_bLoaded = true;
                DoPreferencesUpdated();
                if (OnUserSettingsLoaded != null)
                    OnUserSettingsLoaded();
            }
            finally
            {
                s_bLoaded = true;
            }
        }

        private void UpdateDMSStorageModeVersion()
        {
            DMSStorageModeVersionSet(DMSDesiredStorageModeGet());
        }

        /// <summary>
        /// Save out the settings in user XML form.
        /// </summary>
        /// <param name="pXmlTextWriter"></param>
        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            SaveUserSettings(pXmlTextWriter, false);
        }

        /// <summary>
        /// Save out the settings in user XML form.
        /// </summary>
        /// <param name="pXmlTextWriter">The XML writer.</param>
        /// <param name="pForExport">Whether this is being saved to export.</param>
        private void SaveUserSettings(XmlWriter pXmlTextWriter, bool pForExport)
        {
            // The recorded storage mode is brought in line with the desired mode before the keys
            // are copied, so the saved file records the mode the passwords are now in.
            UpdateDMSStorageModeVersion();

            // The keys are copied to a list so excluded ones can be dropped from the output
            // without removing them from the live settings.
            List<string> oKeysList = new List<string>(s_oDictionary.Keys);

            if (pForExport)
            {
                //Do not export user name or initial directory preferences during export.
                HashSet<string> oExcludeSet = new HashSet<string>()
                {
                        APreferences.KEY_USERNAME,
                        APreferences.KEY_INITIAL_CREATE_DIRRECTORY,
                        APreferences.KEY_INITIAL_OPEN_DIRECTORY,
                        APreferences.KEY_TIFF_DIR,
                        APreferences.KEY_SIGN_APPEARANCE,
                        APreferences.KEY_SIGN_DIGITALID,
                        APreferences.KEY_SIGN_CONTACTINFO,
                        APreferences.KEY_SIGN_LOCATION,
                        APreferences.KEY_SESSION_USER_EMAIL,
                        APreferences.KEY_SESSION_USER_NAME,
                        APreferences.KEY_SESSION_USER_PASSWORD,
                        APreferences.KEY_RECENT_FILE_DATABASE_VERSION,
                };
                // Signature store paths are exported only when the user changed them from their
                // defaults.
                if (SignatureDigitalIDsPath == SignatureDigitalIDsPath_Default)
                {
                    oExcludeSet.Add(APreferences.KEY_SIGNATURE_DIGITAL_IDS_PATH);
                }
                if (SignatureTrustedIdentitiesPath == SignatureTrustedIdentitiesPath_Default)
                {
                    oExcludeSet.Add(APreferences.KEY_SIGNATURE_TRUSTED_IDENTITIES_PATH);
                }
                // The list is walked backwards so RemoveAt does not shift entries that have not
                // been visited yet.
                for (int nIdx = oKeysList.Count - 1; nIdx >= 0; nIdx--)
                {
                    string sKey = oKeysList[nIdx];

                    if (oExcludeSet.Contains(sKey))
                    {
                        //Do not export user specific preference keys
                        oKeysList.RemoveAt(nIdx);
                        continue;
                    }

                    // These are prefix matches, so every numbered DMS login and password entry,
                    // every startup-page key and the storage mode version are all dropped.
                    if (sKey.StartsWith(KEY_STARTUP_GETTING_STARTED) ||
                        sKey.StartsWith(KEY_DMS_ITEM_LOGINNAME) ||
                        sKey.StartsWith(KEY_DMS_ITEM_PASSWORD) ||
                        sKey.StartsWith(KEY_DMS_STORAGE_MODE_VERSION)
                        )
                    {
                        oKeysList.RemoveAt(nIdx);
                    }
                }
            }
            // Sorting keeps all keys of one section next to each other. The writer below opens one
            // element per run of equal prefixes and would otherwise write the same section more
            // than once.
            oKeysList.Sort();


            // Save out the user settings
            string sSectionName = null;

            foreach (string sKey in oKeysList)
            {
                // Only the first dot splits the key, so "A.B.C" is written as section A with
                // element "B.C". Keys without a dot are never written.
                int nPos = sKey.IndexOf('.');
                if (nPos >= 0)
                {
                    // Key = [Section].[Key]
                    string sSubGroup = sKey.Substring(0, nPos);
                    string sKeyName = sKey.Substring(nPos + 1);

                    // Test for new subgroup and write start element of subgroup
                    if (sSubGroup != sSectionName)
                    {
                        // First, Write End Element of previous subsection if one exists
                        if (sSectionName != null)
                        {
                            pXmlTextWriter.WriteEndElement();
                        }

                        pXmlTextWriter.WriteStartElement(sSubGroup);
                        sSectionName = sSubGroup;
                    }

                    pXmlTextWriter.WriteStartElement(sKeyName);
                    // If stripping fails, the element is still written but left empty, so no
                    // account data leaks into an export.
                    if (pForExport && sKey.Equals(KEY_STUDIO_CACHE))
                    {
                        // Strip cloud account information out of server cache json
                        try
                        {
                            string data = StripServerCacheData(s_oDictionary[sKey]);
                            pXmlTextWriter.WriteString(data);
                        }
                        catch { }  // leave the element empty if something went wrong.
                    }
                    else
                    {
                        pXmlTextWriter.WriteString(s_oDictionary[sKey]);
                    }
                    pXmlTextWriter.WriteEndElement();
                }
            }

            if (sSectionName != null)
            {
                pXmlTextWriter.WriteEndElement();
            }
        }

        public PreferenceImportResultEnu Import(string pFileName)
        {
            try
            {
                XDocument xDoc = XDocument.Load(pFileName);
                // The file must have the export header as its root element; anything else is
                // reported as an exception result rather than loaded.
                XElement xPrefFile = xDoc.Elements(EXPORT_KEY_HEADER).FirstOrDefault();
                if (xPrefFile == null)
                {
                    return PreferenceImportResultEnu.ErrorException;
                }

                // Read the Preference file version, and ensure this application can read it
                double fFileVersion = xPrefFile.Attribute(EXPORT_KEY_VERSION) != null ? double.Parse(xPrefFile.Attribute(EXPORT_KEY_VERSION).Value, CultureInfo.InvariantCulture) : -1;

                // Too new of a preferences export
                if (fFileVersion > 2.0) return PreferenceImportResultEnu.ErrorNewVersion;

                if (fFileVersion <= 1.0)
                {
                    // Handled in LoadUserSettings
                    TransitionDirectionConversionNeeded = true;
                }

                XAttribute xRecoveryAttribute = xPrefFile.Attribute(EXPORT_KEY_MERGE);
                // A missing merge attribute means replace. A value other than "true" or "false"
                // makes bool.Parse throw, and that is reported as an exception result.
                bool bMerge = xRecoveryAttribute != null ? bool.Parse(xRecoveryAttribute.Value) : false;

                // Strip cloud account information out of server cache json
                var cache = KEY_STUDIO_CACHE.Split('.');
                XElement studio = xPrefFile.Element(cache[0]);
                if (studio != null)
                {
                    XElement server = studio.Element(cache[1]);
                    if (server != null)
                    {
                        // Account data is stripped from the file before it is loaded. If the JSON
                        // cannot be processed, the whole cache node is dropped instead of being
                        // loaded unstripped.
                        try { server.Value = StripServerCacheData(server.Value); }
                        catch { server.Remove(); } // remove server cache node entirely if something went wrong.
                    }
                }

                // Strip the cloud account information from preferences.  Server will manage.
                var dms = xPrefFile.Element("DocManSys");
                var dms2 = dms?.Elements();
                if (dms2 != null)
                {
                    int count = dms2.Count();
                    // The loop runs backwards because removing a node changes the lazily evaluated
                    // sequence that ElementAt indexes.
                    for (int i = count - 1; i >= 0; i--)
                    {
                        var node = dms2.ElementAt(i);
                        var key = node.Name.ToString();
                        // Only the part of the key after the section name is compared, because XML
                        // element names here hold just the setting name.
                        if (key.StartsWith(KEY_DMS_ITEM_LOGINNAME.Split('.')[1]) ||
                            key.StartsWith(KEY_DMS_ITEM_PASSWORD.Split('.')[1]))
                        {
                            node.Remove();
                        }
                    }
                }

                LoadUserSettings(xPrefFile, true, bMerge);

                return PreferenceImportResultEnu.Success;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return PreferenceImportResultEnu.ErrorException;
            }
        }

        /// <summary>
        /// Strips email, name, user name, and password from servers in studio cache as well as any child documents associated with server.
        /// </summary>
        /// <param name="studioServerCacheData">A json string representing all un-merged servers in the server cache.</param>
        /// <returns>A copy of the cache data with account information stripped.</returns>
        private string StripServerCacheData(string studioServerCacheData)
        {
            // When there is no "Servers" array, the text is returned unchanged. Parse errors
            // propagate to the caller, which decides whether to blank or drop the data.
            if (!(JSONObject.ParseJSON(studioServerCacheData)["Servers"] is JSONArray jsonServers))
                return studioServerCacheData;

            JSONString attribute;
            for (int i = 0; i < jsonServers.Count; i++)
            {
                JSONObject server = jsonServers[i] as JSONObject;

                attribute = server["ServerEmail"] as JSONString;
                // Values are removed by plain text replace over the whole JSON string, so every
                // occurrence of the same text anywhere in the cache is removed as well.
                if (attribute != null && !String.IsNullOrEmpty(attribute.Value))
                    studioServerCacheData = studioServerCacheData.Replace((attribute).Value, "");

                attribute = server["ServerPassword"] as JSONString;
                if (attribute != null && !String.IsNullOrEmpty(attribute.Value))
                    studioServerCacheData = studioServerCacheData.Replace((attribute).Value, "");

                attribute = server["ServerUserName"] as JSONString;
                if (attribute != null && !String.IsNullOrEmpty(attribute.Value))
                    studioServerCacheData = studioServerCacheData.Replace((attribute).Value, "");
            }

            return studioServerCacheData;
        }

        /// <summary>
        /// Export the preferences as an xml file to the given file name.
        /// </summary>
        /// <returns>Returns true if successful.</returns>
        public bool Export(string pFileName)
        {
            try
            {
                IFileSource oNewFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false);
                IDirectorySource oNewDirSource = oNewFileSource.GetDirectorySource();
                if (!oNewDirSource.Exists())
                {
                    oNewDirSource.CreateDirectory();
                }
                // Create truncates any earlier file. Disposing the writer also closes the stream
                // because CloseOutput is set.
                using (var oStream = oNewFileSource.OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.Read))
                using (var oWriter = System.Xml.XmlWriter.Create(
                    oStream,
                    new System.Xml.XmlWriterSettings() { Encoding = Encoding.UTF8, Indent = true, CloseOutput = true }))
                {
                    oWriter.WriteStartDocument();

                    //Start element -- embedd version
                    oWriter.WriteStartElement(EXPORT_KEY_HEADER);
                    // The version is written as 2.0, the newest that Import accepts.
                    oWriter.WriteAttributeString(EXPORT_KEY_VERSION, 2.0.ToString(PDFUtil.NFI));


                    //Save out the settings
                    SaveUserSettings(oWriter, true);

                    oWriter.WriteEndElement();

                    oWriter.WriteEndDocument();
                }
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }
        #endregion



        #region Utility methods
        protected bool Contains(string pKey)
        {
            return s_oDictionary.ContainsKey(pKey);
        }

        protected bool Remove(string pKey)
        {
            return s_oDictionary.Remove(pKey);
        }

        protected void Set(string pKey, string pValue)
        {
            s_oDictionary[pKey] = pValue;
        }

        protected void Set(string pKey, int pValue)
        {
            // Numbers are written with PDFUtil.NFI so they read back the same whatever the machine
            // culture; the float Get parses with the same format.
            s_oDictionary[pKey] = pValue.ToString(PDFUtil.NFI);
        }

        protected void Set(string pKey, bool pValue)
        {
            s_oDictionary[pKey] = pValue.ToString();
        }

        protected void Set(string pKey, float pValue)
        {
            s_oDictionary[pKey] = pValue.ToString(PDFUtil.NFI);
        }

        protected string Get(string pKey, string pDefault)
        {
            string val;
            if (s_oDictionary.TryGetValue(pKey, out val))
            {
                return val;
            }
            else
            {
                return pDefault;
            }
        }

        protected int Get(string pKey, int pDefault)
        {
            string val;
            int val2;
            // A stored value that is present but does not parse as this type gives the default,
            // the same as a missing key.
            if (s_oDictionary.TryGetValue(pKey, out val) && Int32.TryParse(val, out val2))
            {
                return val2;
            }
            else
            {
                return pDefault;
            }
        }

        protected short Get(string pKey, short pDefault)
        {
            string val;
            short val2;
            if (s_oDictionary.TryGetValue(pKey, out val) && Int16.TryParse(val, out val2))
            {
                return val2;
            }
            else
            {
                return pDefault;
            }
        }

        protected bool Get(string pKey, bool pDefault)
        {
            string val;
            bool val2;
            if (s_oDictionary.TryGetValue(pKey, out val) && Boolean.TryParse(val, out val2))
            {
                return val2;
            }
            else
            {
                return pDefault;
            }
        }

        protected float Get(string pKey, float pDefault)
        {
            string val;
            float val2;
            if (s_oDictionary.TryGetValue(pKey, out val) &&
                float.TryParse(val, NumberStyles.Float, PDFUtil.NFI, out val2))
            {
                return val2;
            }
            else
            {
                return pDefault;
            }
        }

        /// <summary>
        /// Values above pMax are replaced by pDefault, not clamped to pMax. There is no lower
        /// bound.
        /// </summary>
        protected int Limit(int pVal, int pMax, int pDefault)
        {
            if (pVal <= pMax)
            {
                return pVal;
            }
            else
            {
                return pDefault;
            }
        }


        #endregion
    }
}
