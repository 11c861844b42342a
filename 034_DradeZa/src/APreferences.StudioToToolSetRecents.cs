/*
 * Maps a block of preference settings onto typed properties over string-keyed storage: most
 * getters call Get with a key and a fallback value, and setters hand the new value to Set under
 * the same key. Many settings pair with a *_Default property that returns the same fallback the
 * getter passes to Get, so changing one literal means changing its twin. Values that are not plain
 * strings, numbers or flags are spread over several keys: the colour and trusted-location arrays
 * become a count key plus one indexed key per entry, the typewritten-text options become four flag
 * keys, and the enums are stored as names or as ints. The session password takes its own route
 * through the DMS helper methods and is read or written only while Keg.SessionRememberPassword is
 * true.
 */
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.IO;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System;
using System.DirectoryServices;
using System.IO.IsolatedStorage;

namespace DradeZa
{
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, System.ComponentModel.INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings
    {
        /// <summary>
        /// Unlike the Y offset below, this setting has no _Default companion, so its fallback of 1
        /// exists only in the Get call.
        /// </summary>
        public int LayerAddPagesOffsetXFrom
        {
            get { return Get(KEY_LAYER_ADD_PAGES_OFFSET_X_FROM, 1); }
            set { Set(KEY_LAYER_ADD_PAGES_OFFSET_X_FROM, value); }
        }

        /// <summary>
        /// Returns the same 1 that the Y getter passes to Get; the two literals are independent and
        /// have to be kept equal by hand.
        /// </summary>
        public int LayerAddPagesOffsetYFrom_Default => 1;

        public int LayerAddPagesOffsetYFrom
        {
            get { return Get(KEY_LAYER_ADD_PAGES_OFFSET_Y_FROM, 1); }
            set { Set(KEY_LAYER_ADD_PAGES_OFFSET_Y_FROM, value); }
        }

        #region Studio

        public bool ShowStudioAgreement_Default => true;

        public bool ShowStudioAgreement
        {
            get { return Get(KEY_SHOW_STUDIO_AGREEMENT, true); }
            set { Set(KEY_SHOW_STUDIO_AGREEMENT, value); }
        }

        /// <summary>
        /// Both server-cache strings fall back to an empty string and have no _Default members;
        /// this class does not parse or check their contents.
        /// </summary>
        public string StudioServerCache
        {
            get { return Get(KEY_STUDIO_CACHE, ""); }
            set { Set(KEY_STUDIO_CACHE, value); }
        }

        public string StudioSDKServerCache
        {
            get { return Get(KEY_STUDIOSDK_CACHE, ""); }
            set { Set(KEY_STUDIOSDK_CACHE, value); }
        }

        public string StudioIgnoredServersList_Default => string.Empty;

        /// <summary>
        /// Held as a single string, so any splitting into separate servers is left to the code that
        /// reads it; this property does none.
        /// </summary>
        public string StudioIgnoredServersList
        {
            get { return Get(KEY_STUDIO_IGNORED_SERVER_LIST, string.Empty); }
            set { Set(KEY_STUDIO_IGNORED_SERVER_LIST, value); }
        }

        public bool StudioUseDevGDS
        {
            get { return Get(KEY_STUDIO_DEV_GDS, false); }
            set { Set(KEY_STUDIO_DEV_GDS, value); }
        }

        public bool StudioUseQaGDS
        {
            get { return Get(KEY_STUDIO_QA_GDS, false); }
            set { Set(KEY_STUDIO_QA_GDS, value); }
        }

        /// <summary>
        /// Reads the URL key with an empty fallback rather than the "studio.example" used by
        /// StudioURL. Nothing stored, or an empty string stored, both give true here, even though
        /// StudioURL would report "studio.example" in the unset case.
        /// </summary>
        public bool StudioHasNoUrl { get { return string.IsNullOrEmpty(Get(KEY_STUDIO_URL, string.Empty)); } }

        public string StudioURL_Default => "studio.example";

        public string StudioURL
        {
            // The fallback is a literal, not StudioURL_Default; both hold the same text, so
            // editing only one makes the getter and the default disagree.
            get { return Get(KEY_STUDIO_URL, "studio.example"); }
            set { Set(KEY_STUDIO_URL, value); }
        }

        public string StudioUkUrl_Default => "studio-uk.example";

        public string StudioUkUrl
        {
            get { return Get("studio-uk.example", "studio-uk.example"); }
            set { Set("studio-uk.example", value); }
        }

        public string StudioProductionUrl_Default => "studio.example";

        public bool StudioToolbarIntegrationOnly_Default => true;

        public bool StudioToolbarIntegrationOnly
        {
            get { return Get(KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY, true); }
            set { Set(KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY, value); }
        }

        public bool StudioForceProxyUse_Default => false;

        public bool StudioForceProxyUse
        {
            get { return Get(KEY_STUDIO_FORCE_PROXY_USE, false); }
            set { Set(KEY_STUDIO_FORCE_PROXY_USE, value); }
        }

        /// <summary>
        /// This and the sort, filter and view-mode settings after it through
        /// StudioSessionsSortOrder are raw strings with an empty fallback; nothing here validates
        /// or parses them.
        /// </summary>
        public string SessionListSortOrder
        {
            get { return Get(KEY_SESSIONLIST_SORTORDER, ""); }
            set { Set(KEY_SESSIONLIST_SORTORDER, value); }
        }

        public string ProjectListSortOrder
        {
            get { return Get(KEY_PROJECTLIST_SORTORDER, ""); }
            set { Set(KEY_PROJECTLIST_SORTORDER, value); }
        }

        public string StudioCurrentTabViewMode
        {
            get { return Get(KEY_STUDIO_CURRENT_TAB_VIEW, ""); }
            set { Set(KEY_STUDIO_CURRENT_TAB_VIEW, value); }
        }

        public string StudioProjectsFilterMode
        {
            get { return Get(KEY_STUDIO_PROJECTS_FILTERMODE, ""); }
            set { Set(KEY_STUDIO_PROJECTS_FILTERMODE, value); }
        }

        public string StudioProjectsSortMode
        {
            get { return Get(KEY_STUDIO_PROJECTS_SORTMODE, ""); }
            set { Set(KEY_STUDIO_PROJECTS_SORTMODE, value); }
        }

        public string StudioProjectsSortOrder
        {
            get { return Get(KEY_STUDIO_PROJECTS_SORTORDER, ""); }
            set { Set(KEY_STUDIO_PROJECTS_SORTORDER, value); }
        }

        public string StudioSessionsFilterMode
        {
            get { return Get(KEY_STUDIO_SESSIONS_FILTERMODE, ""); }
            set { Set(KEY_STUDIO_SESSIONS_FILTERMODE, value); }
        }

        public string StudioSessionsSortMode
        {
            get { return Get(KEY_STUDIO_SESSIONS_SORTMODE, ""); }
            set { Set(KEY_STUDIO_SESSIONS_SORTMODE, value); }
        }

        public string StudioSessionsSortOrder
        {
            get { return Get(KEY_STUDIO_SESSIONS_SORTORDER, ""); }
            set { Set(KEY_STUDIO_SESSIONS_SORTORDER, value); }
        }

        public bool StudioCloseRelatedDocsWithProjectDashboard
        {
            get { return Get(KEY_STUDIO_CLOSE_DOCS_WITH_DASHBOARD, false); }
            set { Set(KEY_STUDIO_CLOSE_DOCS_WITH_DASHBOARD, value); }
        }

        public bool StudioOpenProjectDocsSplitView
        {
            get { return Get(KEY_STUDIO_OPEN_DOCS_SPLIT_VIEW, true); }
            set { Set(KEY_STUDIO_OPEN_DOCS_SPLIT_VIEW, value); }
        }

        public bool StudioRequireOfflinePIN
        {
            get { return Get(KEY_STUDIO_REQUIRE_OFFLINE_PIN, false); }
            set { Set(KEY_STUDIO_REQUIRE_OFFLINE_PIN, value); }
        }

        public bool StudioPromptChooseServer
        {
            get { return Get(KEY_STUDIO_PROMPT_CHOOSE_SERVER, true); }
            set { Set(KEY_STUDIO_PROMPT_CHOOSE_SERVER, value); }
        }

        public float StudioDashboardSplitRatio
        {
            // The fallback comes from a named constant rather than a literal, and this accessor
            // applies no clamping, so whatever float is assigned is what is passed to Set.
            get { return Get(KEY_STUDIO_DASHBOARD_SPLIT_RATIO, KEY_STUDIO_DASHBOARD_SPLIT_RATIO_DEFAULT); }
            set { Set(KEY_STUDIO_DASHBOARD_SPLIT_RATIO, value); }
        }

        public bool StudioDocumentsExplorerShowDetails
        {
            get { return Get(KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS, false); }
            set { Set(KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS, value); }
        }

        public string SessionUserEmail_Default => "";

        public string SessionUserEmail
        {
            get { return Get(KEY_SESSION_USER_EMAIL, ""); }
            set { Set(KEY_SESSION_USER_EMAIL, value); }
        }

        /// <summary>
        /// Computed from UserName on each access rather than fixed, so the default follows whatever
        /// UserName returns at that moment.
        /// </summary>
        public string SessionUserName_Default => UserName;

        public string SessionUserName
        {
            // Because the fallback is the _Default property, a user who never stored a session
            // name keeps seeing the current UserName value on every read.
            get { return Get(KEY_SESSION_USER_NAME, SessionUserName_Default); }
            set { Set(KEY_SESSION_USER_NAME, value); }
        }

        public string SessionUserPassword_Default => "";

        /// <summary>
        /// Does not use Get and Set: the value goes through the DMS helper methods instead, and
        /// only while Keg.SessionRememberPassword is true.
        /// </summary>
        public string SessionUserPassword
        {
            get
            {
                try
                {
                    // This checks Keg.SessionRememberPassword, not the SessionRememberPassword
                    // property declared further down in this class.
                    if (Keg.SessionRememberPassword)
                    {
                        string password = DMSSessionUserPasswordGet();
                        // When the two storage-mode values differ, the password just read is
                        // passed straight back to the setter helper before returning; the caller
                        // still receives the value read before that write.
                        if (DMSStorageModeVersionGet() != DMSDesiredStorageModeGet())
                        {
                            DMSSessionUserPasswordSet(password); // this will overwrite
                        }
                        return password;
                    }
                }
                catch { }
                // Reached when remembering is off and also after any exception from the helpers,
                // the write-back included, since the empty catch swallows it; callers cannot tell
                // these cases apart.
                return string.Empty;
            }
            set
            {
                // With remembering off, an assigned password is dropped and this setter leaves any
                // previously stored one untouched.
                if (Keg.SessionRememberPassword)
                {
                    DMSSessionUserPasswordSet(value);
                }
            }
        }

        public bool SessionAttendeeSave_Default => true;

        public bool SessionAttendeeSave
        {
            get { return Get(KEY_SESSION_ATTENDEE_SAVE, true); }
            set { Set(KEY_SESSION_ATTENDEE_SAVE, value); }
        }

        public bool SessionAttendeePrint_Default => true;

        public bool SessionAttendeePrint
        {
            get { return Get(KEY_SESSION_ATTENDEE_PRINT, true); }
            set { Set(KEY_SESSION_ATTENDEE_PRINT, value); }
        }

        public bool SessionAttendeeMarkup_Default => true;

        public bool SessionAttendeeMarkup
        {
            get { return Get(KEY_SESSION_ATTENDEE_MARKUP, true); }
            set { Set(KEY_SESSION_ATTENDEE_MARKUP, value); }
        }

        public bool SessionAttendeeMarkupAlert_Default => true;

        public bool SessionAttendeeMarkupAlert
        {
            get { return Get(KEY_SESSION_ATTENDEE_MARKUP_ALERT, true); }
            set { Set(KEY_SESSION_ATTENDEE_MARKUP_ALERT, value); }
        }

        public bool SessionAttendeeAddDocuments_Default => false;

        public bool SessionAttendeeAddDocuments
        {
            get { return Get(KEY_SESSION_ATTENDEE_ADD_DOCUMENTS, false); }
            set { Set(KEY_SESSION_ATTENDEE_ADD_DOCUMENTS, value); }
        }

        public bool SessionAttendeeLoginPasswordRequired_Default => true;

        public bool SessionAttendeeLoginPasswordRequired
        {
            get { return Get(KEY_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED, true); }
            set { Set(KEY_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED, value); }
        }

        public bool SessionEmailNotification_Default => false;

        public bool SessionEmailNotification
        {
            get { return Get(KEY_SESSION_EMAIL_NOTIFICATION, false); }
            set { Set(KEY_SESSION_EMAIL_NOTIFICATION, value); }
        }

        public bool SessionRememberPassword_Default => true;

        public bool SessionRememberPassword
        {
            // Stored under its own key like the other session flags, while the password accessors
            // above consult Keg.SessionRememberPassword instead of this property.
            get { return Get(KEY_SESSION_REMEMBER_PASSWORD, true); }
            set { Set(KEY_SESSION_REMEMBER_PASSWORD, value); }
        }

        public bool SessionEnableSounds_Default => true;

        public bool SessionEnableSounds
        {
            get { return Get(KEY_SESSION_ENABLE_SOUNDS, true); }
            set { Set(KEY_SESSION_ENABLE_SOUNDS, value); }
        }

        public bool SessionEnableFlash_Default => true;

        public bool SessionEnableFlash
        {
            get { return Get(KEY_SESSION_ENABLE_FLASH, true); }
            set { Set(KEY_SESSION_ENABLE_FLASH, value); }
        }

        public string SessionStatuses_Default => "";

        public string SessionStatuses
        {
            get { return Get(KEY_SESSION_STATUSES, ""); }
            set { Set(KEY_SESSION_STATUSES, value); }
        }

        public int SessionFileSortOrder_Default => 4;

        public int SessionFileSortOrder
        {
            get { return Get(KEY_SESSION_FILE_SORTORDER, 4); }
            set { Set(KEY_SESSION_FILE_SORTORDER, value); }
        }

        #endregion Studio

        public MigrateTypewrittenTextOptions MigrateTypewrittenTextOptions_Default => new MigrateTypewrittenTextOptions();

        public MigrateTypewrittenTextOptions MigrateTypewrittenTextOptions
        {
            // Builds a new object on every read and uses each field of a freshly constructed
            // instance as that field's fallback, so flags never stored keep the constructor's
            // values. Changing the returned object persists nothing; it has to be assigned back
            // through the setter.
            get
            {
                MigrateTypewrittenTextOptions ret = new MigrateTypewrittenTextOptions();
                ret.MigrateTextField = Get(KEY_MIGRATE_TYPEWRITTEN_TEXT_TEXT_FIELD, ret.MigrateTextField);
                ret.MigrateComboBox = Get(KEY_MIGRATE_TYPEWRITTEN_TEXT_COMBO_BOX, ret.MigrateComboBox);
                ret.MigrateCheckBox = Get(KEY_MIGRATE_TYPEWRITTEN_TEXT_CHECK_BOX, ret.MigrateCheckBox);
                ret.MigrateRadioButton = Get(KEY_MIGRATE_TYPEWRITTEN_TEXT_RADIO_BUTTON, ret.MigrateRadioButton);
                return ret;
            }
            set
            {
                // Writes the four flags under four separate keys; value must not be null, because
                // its fields are read without a check.
                Set(KEY_MIGRATE_TYPEWRITTEN_TEXT_TEXT_FIELD, value.MigrateTextField);
                Set(KEY_MIGRATE_TYPEWRITTEN_TEXT_COMBO_BOX, value.MigrateComboBox);
                Set(KEY_MIGRATE_TYPEWRITTEN_TEXT_CHECK_BOX, value.MigrateCheckBox);
                Set(KEY_MIGRATE_TYPEWRITTEN_TEXT_RADIO_BUTTON, value.MigrateRadioButton);
            }
        }

        public string DefaultTemplateName_Default => DEFAULT_DEFAULT_TEMPLATE_NAME;

        public string DefaultTemplateName
        {
            get { return Get(KEY_DEFAULT_TEMPLATE_NAME, DEFAULT_DEFAULT_TEMPLATE_NAME); }
            set { Set(KEY_DEFAULT_TEMPLATE_NAME, value); }
        }

        public float DefaultPageWidth_Default => DEFAULT_DEFAULT_PAGE_WIDTH;

        public float DefaultPageWidth
        {
            get { return Get(KEY_DEFAULT_PAGE_WIDTH, DEFAULT_DEFAULT_PAGE_WIDTH); }
            set { Set(KEY_DEFAULT_PAGE_WIDTH, value); }
        }

        public float DefaultPageHeight_Default => DEFAULT_DEFAULT_PAGE_HEIGHT;

        public float DefaultPageHeight
        {
            get { return Get(KEY_DEFAULT_PAGE_HEIGHT, DEFAULT_DEFAULT_PAGE_HEIGHT); }
            set { Set(KEY_DEFAULT_PAGE_HEIGHT, value); }
        }

        public int DefaultPageStyle_Default => 0;

        public int DefaultPageStyle
        {
            get { return Get(KEY_DEFAULT_PAGE_STYLE, 0); }
            set { Set(KEY_DEFAULT_PAGE_STYLE, value); }
        }

        public int DefaultPageCount_Default => 1;

        public int DefaultPageCount
        {
            get { return Get(KEY_DEFAULT_PAGE_COUNT, 1); }
            set { Set(KEY_DEFAULT_PAGE_COUNT, value); }
        }

        public bool TabletPenInputCAPS_Default => false;

        public bool TabletPenInputCAPS
        {
            get { return Get(KEY_TABLET_PEN_INPUT_CAPS, false); }
            set { Set(KEY_TABLET_PEN_INPUT_CAPS, value); }
        }

        public bool ShowRulers_Default => false;

        public bool ShowRulers
        {
            get { return Get(KEY_SHOW_RULERS, false); }
            set { Set(KEY_SHOW_RULERS, value); }
        }

        public string InitialOpenDirectory_Default => null;

        public string InitialOpenDirectory
        {
            // The fallback is null, as it is for the two directory settings after it, so callers
            // can receive a null path when nothing has been stored.
            get { return Get(KEY_INITIAL_OPEN_DIRECTORY, (string)null); }
            set { Set(KEY_INITIAL_OPEN_DIRECTORY, value); }
        }

        public string InitialOpenDirectoryBEX_Default => null;

        public string InitialOpenDirectoryBEX
        {
            get { return Get(KEY_INITIAL_OPEN_DIRECTORY_BEX, (string)null); }
            set { Set(KEY_INITIAL_OPEN_DIRECTORY_BEX, value); }
        }

        public string InitialCreateDirectory_Default => null;

        public string InitialCreateDirectory
        {
            get { return Get(KEY_INITIAL_CREATE_DIRRECTORY, (string)null); }
            set { Set(KEY_INITIAL_CREATE_DIRRECTORY, value); }
        }

        public int LastPageRotation_Default => DEFAULT_LAST_PAGE_ROTATION;

        public int LastPageRotation
        {
            get { return Get(KEY_LAST_PAGE_ROTATION, DEFAULT_LAST_PAGE_ROTATION); }
            set { Set(KEY_LAST_PAGE_ROTATION, value); }
        }

        public bool AutoMarkOCRFavorNumbers_Default => false;

        public bool AutoMarkOCRFavorNumbers
        {
            get { return Get(KEY_AUTOMARK_OCR_FAVOR_NUMBERS, false); }
            set { Set(KEY_AUTOMARK_OCR_FAVOR_NUMBERS, value); }
        }

        public bool AutoMarkOCRFixDollarSigns_Default => false;

        public bool AutoMarkOCRFixDollarSigns
        {
            get { return Get(KEY_AUTOMARK_OCR_FIX_DOLLAR_SIGNS, false); }
            set { Set(KEY_AUTOMARK_OCR_FIX_DOLLAR_SIGNS, value); }
        }

        public bool AutoMarkOCRKeepTempFiles_Default => false;

        public bool AutoMarkOCRKeepTempFiles
        {
            get { return Get(KEY_AUTOMARK_OCR_KEEP_TEMP_FILES, false); }
            set { Set(KEY_AUTOMARK_OCR_KEEP_TEMP_FILES, value); }
        }

        /// <summary>
        /// Stored as a count key plus one key per entry named by appending the decimal index to
        /// KEY_CUSTOM_COLOR_COLOR_PREFIX; three colours become a count of 3 and the keys
        /// prefix+"0", prefix+"1" and prefix+"2".
        /// </summary>
        public int[] CustomColors
        {
            get
            {
                int count = Get(KEY_CUSTOM_COLOR_COUNT, 0);
                // A stored count of 0, or no count at all since the fallback is 0, gives null
                // rather than an empty array.
                if (count == 0)
                {
                    return null;
                }
                int[] colors = new int[count];
                for (int index = 0; index < count; index++)
                {
                    // An entry key missing below the stored count reads as 0 instead of failing.
                    colors[index] = Get(KEY_CUSTOM_COLOR_COLOR_PREFIX + index.ToString(), 0);
                }

                return colors;
            }
            set
            {
                // value must not be null, since its Length is read directly. Shrinking from 5 to 2
                // colours leaves the keys for indices 2 to 4 in storage, but the getter stops at
                // the stored count and never reads them.
                int count = value.Length;
                Set(KEY_CUSTOM_COLOR_COUNT, count);
                for (int index = 0; index < count; index++)
                {
                    Set(KEY_CUSTOM_COLOR_COLOR_PREFIX + index.ToString(), value[index]);
                }
            }
        }

        public string ApplyStampFileName_Default => null;

        public string ApplyStampFileName
        {
            get { return Get(KEY_APPLY_STAMP_FILENAME, (string)null); }
            set { Set(KEY_APPLY_STAMP_FILENAME, value); }
        }

        /// <summary>
        /// Parsed from a string constant on each access, so the constant has to be a valid
        /// AnchorPosition name or Enum.Parse throws here.
        /// </summary>
        public AnchorPosition ApplyStampAnchor_Default => (AnchorPosition)Enum.Parse(typeof(AnchorPosition), DEFAULT_APPLY_STAMP_ANCHOR);

        public AnchorPosition ApplyStampAnchor
        {
            // Persisted as the enum's ToString text and parsed back with Enum.Parse, which throws
            // ArgumentException if the stored string is neither a member name nor a number.
            get { return (AnchorPosition)Enum.Parse(typeof(AnchorPosition), Get(KEY_APPLY_STAMP_ANCHOR, DEFAULT_APPLY_STAMP_ANCHOR)); }
            set { Set(KEY_APPLY_STAMP_ANCHOR, value.ToString()); }
        }

        public float ApplyStampX_Default => 0;

        public float ApplyStampX
        {
            get { return Get(KEY_APPLY_STAMP_X, 0f); }
            set { Set(KEY_APPLY_STAMP_X, value); }
        }

        public float ApplyStampY_Default => 0;

        public float ApplyStampY
        {
            get { return Get(KEY_APPLY_STAMP_Y, 0f); }
            set { Set(KEY_APPLY_STAMP_Y, value); }
        }

        public float ApplyStampRotation_Default => 0;

        public float ApplyStampRotation
        {
            get { return Get(KEY_APPLY_STAMP_ROTATION, 0f); }
            set { Set(KEY_APPLY_STAMP_ROTATION, value); }
        }

        public float ApplyStampScale_Default => 1;

        public float ApplyStampScale
        {
            get { return Get(KEY_APPLY_STAMP_SCALE, 1f); }
            set { Set(KEY_APPLY_STAMP_SCALE, value); }
        }

        public float ApplyStampOpacity_Default => 1;

        public float ApplyStampOpacity
        {
            get { return Get(KEY_APPLY_STAMP_OPACITY, 1f); }
            set { Set(KEY_APPLY_STAMP_OPACITY, value); }
        }

        public BlendModeEnum ApplyStampBlendMode_Default => (BlendModeEnum)Enum.Parse(typeof(BlendModeEnum), DEFAULT_APPLY_STAMP_BLENDMODE);

        public BlendModeEnum ApplyStampBlendMode
        {
            // Same name-based round trip as the stamp anchor: a stored string that does not parse
            // as a BlendModeEnum makes this getter throw.
            get { return (BlendModeEnum)Enum.Parse(typeof(BlendModeEnum), Get(KEY_APPLY_STAMP_BLENDMODE, DEFAULT_APPLY_STAMP_BLENDMODE)); }
            set { Set(KEY_APPLY_STAMP_BLENDMODE, value.ToString()); }
        }

        public bool ApplyStampLock_Default => false;

        public bool ApplyStampLock
        {
            get { return Get(KEY_APPLY_STAMP_LOCK, false); }
            set { Set(KEY_APPLY_STAMP_LOCK, value); }
        }

        public bool ExtractPagesDeletePageAfter_Default => false;

        public bool ExtractPagesDeletePageAfter
        {
            get { return Get(KEY_EXTRACT_PAGES_DELETE_PAGES_AFTER, false); }
            set { Set(KEY_EXTRACT_PAGES_DELETE_PAGES_AFTER, value); }
        }

        public bool ExtractPagesAsSeparateFiles_Default => false;

        public bool ExtractPagesAsSeparateFiles
        {
            get { return Get(KEY_EXTRACT_PAGES_AS_SEPARATE_FILES, false); }
            set { Set(KEY_EXTRACT_PAGES_AS_SEPARATE_FILES, value); }
        }

        public bool ExtractPagesUsePageLabel_Default => false;

        public bool ExtractPagesUsePageLabel
        {
            get { return Get(KEY_EXTRACT_USE_PAGE_LABEL, false); }
            set { Set(KEY_EXTRACT_USE_PAGE_LABEL, value); }
        }

        public bool ExtractPagesOverwriteExistingFile_Default => true;

        public bool ExtractPagesOverwriteExistingFile
        {
            get { return Get(KEY_EXTRACT_OVERWRITE_EXISTING_FILES, true); }
            set { Set(KEY_EXTRACT_OVERWRITE_EXISTING_FILES, value); }
        }

        public bool ExtractPagesOpenFiles_Default => true;

        public bool ExtractPagesOpenFiles
        {
            get { return Get(KEY_EXTRACT_PAGES_OPEN_FILES, true); }
            set { Set(KEY_EXTRACT_PAGES_OPEN_FILES, value); }
        }

        public bool FormsHighlight_Default => true;

        public bool FormsHighlight
        {
            get { return Get(KEY_FORMS_HIGHLIGHT, true); }
            set { Set(KEY_FORMS_HIGHLIGHT, value); }
        }

        public bool FormsShowAllPages_Default => false;

        public bool FormsShowAllPages
        {
            get { return Get(KEY_FORMS_SHOWALLPAGES, false); }
            set { Set(KEY_FORMS_SHOWALLPAGES, value); }
        }

        public bool EnableSingleKeyShortcutsWithFormFields_Default => false;

        public bool EnableSingleKeyShortcutsWithFormFields
        {
            get { return Get(KEY_ENABLE_SINGLE_KEY_SHORTCUTS_WITH_FORM_FIELDS, false); }
            set { Set(KEY_ENABLE_SINGLE_KEY_SHORTCUTS_WITH_FORM_FIELDS, value); }
        }

        public int FormsHighlightColor_Default => DEFAULT_FORMS_HILIGHT_COLOR;

        public int FormsHighlightColor
        {
            get { return Get(KEY_FORMS_HIGHLIGHT_COLOR, DEFAULT_FORMS_HILIGHT_COLOR); }
            set { Set(KEY_FORMS_HIGHLIGHT_COLOR, value); }
        }

        public bool EnableDynamicXFA_Default => true;

        public bool EnableDynamicXFA
        {
            get { return Get(KEY_FORMS_ENABLE_DYNAMICXFA, true); }
            set { Set(KEY_FORMS_ENABLE_DYNAMICXFA, value); }
        }

        public bool EnableJavaScript_Default => true;

        public bool EnableJavaScript
        {
            get { return Get(KEY_ENABLE_JAVASCRIPT, true); }
            set { Set(KEY_ENABLE_JAVASCRIPT, value); }
        }

        public bool JavaScriptTrustCertified_Default => false;

        public bool JavaScriptTrustCertified
        {
            get { return Get(KEY_JAVASCRIPT_TRUST_CERTIFIED, false); }
            set { Set(KEY_JAVASCRIPT_TRUST_CERTIFIED, value); }
        }

        public string[] JavaScriptTrustedLocations
        {
            get
            {
                // Count 0 or no count gives null, so an empty array written through the setter
                // reads back as null, not as an empty array.
                int count = Get(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_COUNT, 0);
                if (count == 0)
                {
                    return null;
                }
                string[] locations = new string[count];
                for (int index = 0; index < count; index++)
                {
                    // Each entry passes through DecodePassword, paired with the EncodePassword
                    // call in the setter; an entry key missing below the count feeds an empty
                    // string to it.
                    locations[index] = DecodePassword(Get(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_PREFIX + index.ToString(), ""));
                }

                return locations;
            }
            set
            {
                // Entries beyond the new length are removed first: with 5 stored and 2 assigned,
                // the keys for indices 2, 3 and 4 go, then the count becomes 2 and indices 0 and 1
                // are rewritten.
                int current = Get(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_COUNT, 0);
                int count = value != null ? value.Length : 0;
                if (count < current)
                {
                    for (int index = count; index < current; index++)
                    {
                        Remove(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_PREFIX + index.ToString());
                    }
                }

                // A null value clears everything: count is 0, so the loop above already removed
                // every old entry, and removing the count key makes the getter fall back to 0 and
                // return null.
                if (value == null)
                {
                    Remove(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_COUNT);
                    return;
                }

                // An empty array stores a count of 0 instead of removing the key, which the getter
                // also turns into null.
                Set(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_COUNT, count);
                for (int index = 0; index < count; index++)
                {
                    // Elements are written by position without a null check, so a null element
                    // reaches EncodePassword unchanged.
                    Set(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_PREFIX + index.ToString(), EncodePassword(value[index]));
                }
            }
        }

        public int FlagsColor_Default => DEFAULT_FLAGS_COLOR;

        public int FlagsColor
        {
            get { return Get(KEY_FLAGS_COLOR, DEFAULT_FLAGS_COLOR); }
            set { Set(KEY_FLAGS_COLOR, value); }
        }

        public OutlineItemFlagEnu FlagsFontStyle_Default => DEFAULT_FLAGS_FONTSTYLE;

        public OutlineItemFlagEnu FlagsFontStyle
        {
            // Stored as the enum's int value; the cast back does not check that the number matches
            // a defined OutlineItemFlagEnu member.
            get { return (OutlineItemFlagEnu)Get(KEY_FLAGS_FONTSTYLE, (int)DEFAULT_FLAGS_FONTSTYLE); }
            set { Set(KEY_FLAGS_FONTSTYLE, (int)value); }
        }

        public bool FullScreenViewMode_Default => DEFAULT_FULLSCREEN_VIEWMODE;

        public bool FullScreenViewMode
        {
            get { return Get(KEY_FULLSCREEN_VIEWMODE, DEFAULT_FULLSCREEN_VIEWMODE); }
            set { Set(KEY_FULLSCREEN_VIEWMODE, value); }
        }

        public string AddImageDirectory_Default => DEFAULT_ADD_IMAGE_DIRECTORY;

        public string AddImageDirectory
        {
            get { return Get(KEY_ADD_IMAGE_DIRECTORY, DEFAULT_ADD_IMAGE_DIRECTORY); }
            set { Set(KEY_ADD_IMAGE_DIRECTORY, value); }
        }

        public bool ToolSetRecentsProperiesMode_Default => true;

        public bool ToolSetRecentsProperiesMode
        {
            get { return Get(KEY_TOOL_SET_RECENTS_PROPERIES_MODE, true); }
            set { Set(KEY_TOOL_SET_RECENTS_PROPERIES_MODE, value); }
        }

        public int ToolSetRecentsMaxRecents_Default => DEFAULT_TOOL_SET_RECENTS_MAX_RECENTS;

        public int ToolSetRecentsMaxRecents
        {
            // The fallback is a named constant, and this accessor applies no bounds, so any int
            // assigned is handed to Set as the maximum.
            get { return Get(KEY_TOOL_SET_RECENTS_MAX_RECENTS, DEFAULT_TOOL_SET_RECENTS_MAX_RECENTS); }
            set { Set(KEY_TOOL_SET_RECENTS_MAX_RECENTS, value); }
        }

        public bool SpaceHighlight_Default => true;
    }
}
