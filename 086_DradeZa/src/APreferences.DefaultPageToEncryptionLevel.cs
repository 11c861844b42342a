using System;
using System.ComponentModel;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa.Security;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa
{
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings, ILastUsedScaleSettings
    {
        #region Document settings

        /// <summary>
        /// Each setting pairs a _Default property with a getter that passes that default to Get.
        /// Setters write the value through Set with no range check here.
        /// </summary>
#if REPEATED_DECLARATION // repeats P DefaultPageCount_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public int DefaultPageCount_Default => 1;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P DefaultPageCount kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public int DefaultPageCount
        {
            get { return Get(KEY_DEFAULT_PAGE_COUNT, DefaultPageCount_Default); }
            set { Set(KEY_DEFAULT_PAGE_COUNT, value); }
        }
#endif // REPEATED_DECLARATION

        #endregion Document settings

        #region Misc settings

#if REPEATED_DECLARATION // repeats P TabletPenInputCAPS_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public bool TabletPenInputCAPS_Default => false;
#endif // REPEATED_DECLARATION
        public bool TabletPenInputCAPS
        {
            get { return Get(KEY_TABLET_PEN_INPUT_CAPS, TabletPenInputCAPS_Default); }
            set { Set(KEY_TABLET_PEN_INPUT_CAPS, value); }
        }

#if REPEATED_DECLARATION // repeats P ShowRulers_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public bool ShowRulers_Default => false;
#endif // REPEATED_DECLARATION
        public bool ShowRulers
        {
            get { return Get(KEY_SHOW_RULERS, ShowRulers_Default); }
            set { Set(KEY_SHOW_RULERS, value); }
        }

#if REPEATED_DECLARATION // repeats P InitialOpenDirectory_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public string InitialOpenDirectory_Default => null;
#endif // REPEATED_DECLARATION
        public string InitialOpenDirectory
        {
            // The cast does not change the value. InitialOpenDirectory_Default already returns a
            // string, and its fallback is null.
            get { return Get(KEY_INITIAL_OPEN_DIRECTORY, (string) InitialOpenDirectory_Default); }
            set { Set(KEY_INITIAL_OPEN_DIRECTORY, value); }
        }

#if REPEATED_DECLARATION // repeats P InitialOpenDirectoryBEX_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public string InitialOpenDirectoryBEX_Default => null;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P InitialOpenDirectoryBEX kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public string InitialOpenDirectoryBEX
        {
            get { return Get(KEY_INITIAL_OPEN_DIRECTORY_BEX, (string) InitialOpenDirectoryBEX_Default); }
            set { Set(KEY_INITIAL_OPEN_DIRECTORY_BEX, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P InitialCreateDirectory_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public string InitialCreateDirectory_Default => null;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P InitialCreateDirectory kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public string InitialCreateDirectory
        {
            get { return Get(KEY_INITIAL_CREATE_DIRRECTORY, (string) InitialCreateDirectory_Default); }
            set { Set(KEY_INITIAL_CREATE_DIRRECTORY, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LastPageRotation_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public int LastPageRotation_Default => DEFAULT_LAST_PAGE_ROTATION;
#endif // REPEATED_DECLARATION
        public int LastPageRotation
        {
            // The getter passes the constant, not LastPageRotation_Default. The two agree only
            // while LastPageRotation_Default returns that same constant.
            get { return Get(KEY_LAST_PAGE_ROTATION, DEFAULT_LAST_PAGE_ROTATION); }
            set { Set(KEY_LAST_PAGE_ROTATION, value); }
        }

#if REPEATED_DECLARATION // repeats P AutoMarkOCRFavorNumbers_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public bool AutoMarkOCRFavorNumbers_Default => false;
#endif // REPEATED_DECLARATION
        public bool AutoMarkOCRFavorNumbers
        {
            get { return Get(KEY_AUTOMARK_OCR_FAVOR_NUMBERS, AutoMarkOCRFavorNumbers_Default); }
            set { Set(KEY_AUTOMARK_OCR_FAVOR_NUMBERS, value); }
        }

#if REPEATED_DECLARATION // repeats P AutoMarkOCRFixDollarSigns_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public bool AutoMarkOCRFixDollarSigns_Default => false;
#endif // REPEATED_DECLARATION
        public bool AutoMarkOCRFixDollarSigns
        {
            get { return Get(KEY_AUTOMARK_OCR_FIX_DOLLAR_SIGNS, AutoMarkOCRFixDollarSigns_Default); }
            set { Set(KEY_AUTOMARK_OCR_FIX_DOLLAR_SIGNS, value); }
        }

#if REPEATED_DECLARATION // repeats P AutoMarkOCRKeepTempFiles_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
        public bool AutoMarkOCRKeepTempFiles_Default => false;
#endif // REPEATED_DECLARATION
        public bool AutoMarkOCRKeepTempFiles
        {
            get { return Get(KEY_AUTOMARK_OCR_KEEP_TEMP_FILES, AutoMarkOCRKeepTempFiles_Default); }
            set { Set(KEY_AUTOMARK_OCR_KEEP_TEMP_FILES, value); }
        }

        /// <summary>
        /// Stored as a count key plus one int key per index (prefix + i). Unlike the JavaScript
        /// lists, nothing is encoded and no keys are removed on write.
        /// </summary>
        public int[] CustomColors
        {
            get
            {
                int count = Get(KEY_CUSTOM_COLOR_COUNT, 0);

                // A count of 0, including the fallback passed to Get, gives null rather than an
                // empty array.
                if (count == 0)
                {
                    return null;
                }

                int[] colors = new int[count];

                for (int i = 0; i < count; i++)
                {
                    // Each entry falls back to color 0.
                    colors[i] = Get(KEY_CUSTOM_COLOR_COLOR_PREFIX + i, 0);
                }

                return colors;
            }

            set
            {
                // value must be non-null, because Length is read with no check. An empty array
                // writes a count of 0, which the getter reads back as null.
                int count = value.Length;

                Set(KEY_CUSTOM_COLOR_COUNT, count);

                // Index keys at or past the new count stay in the store. The getter ignores them
                // because it stops at the stored count. Example: writing 3 colors over 5 leaves
                // keys 3 and 4 unread.
                for (int i = 0; i < count; i++)
                {
                    Set(KEY_CUSTOM_COLOR_COLOR_PREFIX + i, value[i]);
                }
            }
        }

        public string ApplyStampFileName_Default => null;
        public string ApplyStampFileName
        {
            get { return Get(KEY_APPLY_STAMP_FILENAME, ApplyStampFileName_Default); }
            set { Set(KEY_APPLY_STAMP_FILENAME, value); }
        }

        /// <summary>
        /// The default is also a name string, parsed on each access. DEFAULT_APPLY_STAMP_ANCHOR
        /// must spell an AnchorPosition member exactly, because this Enum.Parse overload is
        /// case-sensitive.
        /// </summary>
        public AnchorPosition ApplyStampAnchor_Default  => (AnchorPosition) Enum.Parse(typeof(AnchorPosition), DEFAULT_APPLY_STAMP_ANCHOR);
        public AnchorPosition ApplyStampAnchor
        {
            // Stored by member name. Enum.Parse throws ArgumentException if the stored text is
            // neither a name nor a number of AnchorPosition, so renaming a member makes old
            // settings throw on read.
            get { return (AnchorPosition) Enum.Parse(typeof(AnchorPosition), Get(KEY_APPLY_STAMP_ANCHOR, DEFAULT_APPLY_STAMP_ANCHOR)); }
            set { Set(KEY_APPLY_STAMP_ANCHOR, value.ToString()); }
        }

        public float ApplyStampX_Default => 0;
        public float ApplyStampX
        {
            get { return Get(KEY_APPLY_STAMP_X, ApplyStampX_Default); }
            set { Set(KEY_APPLY_STAMP_X, value); }
        }

        public float ApplyStampY_Default => 0;
        public float ApplyStampY
        {
            get { return Get(KEY_APPLY_STAMP_Y, ApplyStampY_Default); }
            set { Set(KEY_APPLY_STAMP_Y, value); }
        }

        public float ApplyStampRotation_Default => 0;
        public float ApplyStampRotation
        {
            get { return Get(KEY_APPLY_STAMP_ROTATION, ApplyStampRotation_Default); }
            set { Set(KEY_APPLY_STAMP_ROTATION, value); }
        }

        public float ApplyStampScale_Default => 1;
        public float ApplyStampScale
        {
            get { return Get(KEY_APPLY_STAMP_SCALE, ApplyStampScale_Default); }
            set { Set(KEY_APPLY_STAMP_SCALE, value); }
        }

        /// <summary>
        /// The default of 1 means full opacity.
        /// </summary>
        public float ApplyStampOpacity_Default => 1;
        public float ApplyStampOpacity
        {
            get { return Get(KEY_APPLY_STAMP_OPACITY, ApplyStampOpacity_Default); }
            set { Set(KEY_APPLY_STAMP_OPACITY, value); }
        }

        public BlendModeEnum ApplyStampBlendMode_Default => (BlendModeEnum) Enum.Parse(typeof(BlendModeEnum), DEFAULT_APPLY_STAMP_BLENDMODE);
        public BlendModeEnum ApplyStampBlendMode
        {
            // Same name-based storage as ApplyStampAnchor. Renaming a BlendModeEnum member breaks
            // reading saved values, and DEFAULT_APPLY_STAMP_BLENDMODE must name a member exactly.
            get { return (BlendModeEnum) Enum.Parse(typeof(BlendModeEnum), Get(KEY_APPLY_STAMP_BLENDMODE, DEFAULT_APPLY_STAMP_BLENDMODE)); }
            set { Set(KEY_APPLY_STAMP_BLENDMODE, value.ToString()); }
        }

        public bool ApplyStampLock_Default => false;
        public bool ApplyStampLock
        {
            get { return Get(KEY_APPLY_STAMP_LOCK, ApplyStampLock_Default); }
            set { Set(KEY_APPLY_STAMP_LOCK, value); }
        }

        public bool ExtractPagesDeletePageAfter_Default => false;
        public bool ExtractPagesDeletePageAfter
        {
            get { return Get(KEY_EXTRACT_PAGES_DELETE_PAGES_AFTER, ExtractPagesDeletePageAfter_Default); }
            set { Set(KEY_EXTRACT_PAGES_DELETE_PAGES_AFTER, value); }
        }

        public bool ExtractPagesAsSeparateFiles_Default => false;
        public bool ExtractPagesAsSeparateFiles
        {
            get { return Get(KEY_EXTRACT_PAGES_AS_SEPARATE_FILES, ExtractPagesAsSeparateFiles_Default); }
            set { Set(KEY_EXTRACT_PAGES_AS_SEPARATE_FILES, value); }
        }

        public bool ExtractPagesUsePageLabel_Default => false;
        public bool ExtractPagesUsePageLabel
        {
            get
            {
                return Get(KEY_EXTRACT_USE_PAGE_LABEL, ExtractPagesUsePageLabel_Default);
            }
            set
            {
                Set(KEY_EXTRACT_USE_PAGE_LABEL, value);
            }
        }

        /// <summary>
        /// This default is true, so extraction overwrites existing files unless the user turns it
        /// off.
        /// </summary>
        public bool ExtractPagesOverwriteExistingFile_Default => true;
        public bool ExtractPagesOverwriteExistingFile
        {
            
            get
            {
                return Get(KEY_EXTRACT_OVERWRITE_EXISTING_FILES, ExtractPagesOverwriteExistingFile_Default);
            }
            set
            {
                Set(KEY_EXTRACT_OVERWRITE_EXISTING_FILES, value);
            }
        }

        public bool ExtractPagesOpenFiles_Default => true;
        public bool ExtractPagesOpenFiles
        {
            get { return Get(KEY_EXTRACT_PAGES_OPEN_FILES, ExtractPagesOpenFiles_Default); }
            set { Set(KEY_EXTRACT_PAGES_OPEN_FILES, value); }
        }
        #endregion Misc settings

        #region Forms settings

        public bool FormsHighlight_Default => true;
        public bool FormsHighlight
        {
            get { return Get(KEY_FORMS_HIGHLIGHT, FormsHighlight_Default); }
            set { Set(KEY_FORMS_HIGHLIGHT, value); }
        }

        public bool FormsShowAllPages_Default => false;
        public bool FormsShowAllPages
        {
            get { return Get(KEY_FORMS_SHOWALLPAGES, FormsShowAllPages_Default); }
            set { Set(KEY_FORMS_SHOWALLPAGES, value); }
        }

        public bool EnableSingleKeyShortcutsWithFormFields_Default => false;
        public bool EnableSingleKeyShortcutsWithFormFields
        {
            get { return Get(KEY_ENABLE_SINGLE_KEY_SHORTCUTS_WITH_FORM_FIELDS, EnableSingleKeyShortcutsWithFormFields_Default); }
            set { Set(KEY_ENABLE_SINGLE_KEY_SHORTCUTS_WITH_FORM_FIELDS, value); }
        }

        public int FormsHighlightColor_Default => DEFAULT_FORMS_HILIGHT_COLOR;
        public int FormsHighlightColor
        {
            get { return Get(KEY_FORMS_HIGHLIGHT_COLOR, FormsHighlightColor_Default); }
            set { Set(KEY_FORMS_HIGHLIGHT_COLOR, value); }
        }

        public bool EnableDynamicXFA_Default => true;
        public bool EnableDynamicXFA
        {
            get { return Get(KEY_FORMS_ENABLE_DYNAMICXFA, EnableDynamicXFA_Default); }
            set { Set(KEY_FORMS_ENABLE_DYNAMICXFA, value); }
        }

        #endregion Forms settings

        #region JavaScript settings

        public bool EnableJavaScript_Default => true;
        public bool EnableJavaScript
        {
            get { return Get(KEY_ENABLE_JAVASCRIPT, EnableJavaScript_Default); }
            set { Set(KEY_ENABLE_JAVASCRIPT, value); }
        }

        public bool JavaScriptTrustCertified_Default => false;
        public bool JavaScriptTrustCertified
        {
            get { return Get(KEY_JAVASCRIPT_TRUST_CERTIFIED, JavaScriptTrustCertified_Default); }
            set { Set(KEY_JAVASCRIPT_TRUST_CERTIFIED, value); }
        }

        /// <summary>
        /// This setting has no _Default property, and its fallback false is inline.
        /// JavaScriptAutoSaveAsResponse and JavaScriptDisableDefaultFormFieldStyles follow the same
        /// pattern.
        /// </summary>
        public bool JavaScriptAutoOpenResponse
        {
            get { return Get(KEY_JAVASCRIPT_IMPORT_RESPONSES, false); }
            set { Set(KEY_JAVASCRIPT_IMPORT_RESPONSES, value); }
        }

        public bool JavaScriptAutoSaveAsResponse
        {
            get { return Get(KEY_JAVASCRIPT_SAVEAS_RESPONSES, false); }
            set { Set(KEY_JAVASCRIPT_SAVEAS_RESPONSES, value); }
        }

        public string[] JavaScriptTrustedLocations
        {
            get
            {
                int count = Get(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_COUNT, 0);

                // An empty list comes back as null, never as an empty array, so callers must check
                // for null.
                if (count == 0)
                {
                    return null;
                }

                string[] locations = new string[count];

                for (int i = 0; i < count; i++)
                {
                    // Entries are kept in the store in EncodePassword form and pass through
                    // DecodePassword when read. Anything else that writes these keys has to use
                    // the same encoding.
                    locations[i] = DecodePassword(Get(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_PREFIX + i, ""));
                }

                return locations;
            }

            set
            {
                // The old count is read before anything is written, because it is the only record
                // of how many indexed keys exist. Example: a stored count of 5 and a new array of
                // 3 removes keys 3 and 4, then writes a count of 3 and keys 0 to 2.
                int counted = Get(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_COUNT, 0);
                // Null counts as length zero here, so every existing entry is removed.
                int count = (value != null) ? value.Length : 0;
                if (count < counted)
                {
                    // If there are existing entries that are now removed, delete key values
                    for (int i = count; i < counted; i++)
                    {
                        Remove(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_PREFIX + i);
                    }
                }
                if (value != null)
                {
                    Set(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_COUNT, count);

                    for (int i = 0; i < count; i++)
                    {
                        Set(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_PREFIX + i, EncodePassword(value[i]));
                    }
                }
                else
                {
                    // Null removes the count key itself, while an empty array stores a count of 0.
                    // The getter returns null in both cases.
                    Remove(KEY_JAVASCRIPT_TRUSTED_LOCATIONS_COUNT);
                }
            }
        }

        public string[] JavaScriptTrustedHosts
        {
            get
            {
                int count = Get(KEY_JAVASCRIPT_TRUSTED_HOSTS_COUNT, 0);

                // No stored hosts means null, not an empty array.
                if (count == 0)
                {
                    return null;
                }

                string[] hosts = new string[count];

                for (int i = 0; i < count; i++)
                {
                    hosts[i] = DecodePassword(Get(KEY_JAVASCRIPT_TRUSTED_HOSTS_PREFIX + i, ""));
                }

                return hosts;
            }

            set
            {
                // Same scheme as JavaScriptTrustedLocations: read the old count, remove indexes
                // past the new length, then rewrite the count and the encoded entries. Null
                // removes the count key.
                int counted = Get(KEY_JAVASCRIPT_TRUSTED_HOSTS_COUNT, 0);
                int count = (value != null) ? value.Length : 0;
                if (count < counted)
                {
                    // If there are existing entries that are now removed, delete key values
                    for (int i = count; i < counted; i++)
                    {
                        Remove(KEY_JAVASCRIPT_TRUSTED_HOSTS_PREFIX + i);
                    }
                }
                if (value != null)
                {
                    Set(KEY_JAVASCRIPT_TRUSTED_HOSTS_COUNT, count);

                    for (int i = 0; i < count; i++)
                    {
                        Set(KEY_JAVASCRIPT_TRUSTED_HOSTS_PREFIX + i, EncodePassword(value[i]));
                    }
                }
                else
                {
                    Remove(KEY_JAVASCRIPT_TRUSTED_HOSTS_COUNT);
                }
            }
        }

        public string[] JavaScriptBlockedHosts
        {
            get
            {
                int count = Get(KEY_JAVASCRIPT_BLOCKED_HOSTS_COUNT, 0);

                if (count == 0)
                {
                    return null;
                }

                string[] hosts = new string[count];

                for (int i = 0; i < count; i++)
                {
                    hosts[i] = DecodePassword(Get(KEY_JAVASCRIPT_BLOCKED_HOSTS_PREFIX + i, ""));
                }

                return hosts;
            }

            set
            {
                // Same scheme as JavaScriptTrustedLocations, with its own count and prefix keys.
                int counted = Get(KEY_JAVASCRIPT_BLOCKED_HOSTS_COUNT, 0);
                int count = (value != null) ? value.Length : 0;
                if (count < counted)
                {
                    // If there are existing entries that are now removed, delete key values
                    for (int i = count; i < counted; i++)
                    {
                        Remove(KEY_JAVASCRIPT_BLOCKED_HOSTS_PREFIX + i);
                    }
                }
                if (value != null)
                {
                    Set(KEY_JAVASCRIPT_BLOCKED_HOSTS_COUNT, count);

                    for (int i = 0; i < count; i++)
                    {
                        Set(KEY_JAVASCRIPT_BLOCKED_HOSTS_PREFIX + i, EncodePassword(value[i]));
                    }
                }
                else
                {
                    Remove(KEY_JAVASCRIPT_BLOCKED_HOSTS_COUNT);
                }
            }
        }

        public bool JavaScriptDisableDefaultFormFieldStyles
        {
            get { return Get(KEY_JAVASCRIPT_NO_STYLE, false); }
            set { Set(KEY_JAVASCRIPT_NO_STYLE, value); }
        }
        #endregion JavaScript settings

        #region Flags

        public int FlagsColor_Default => DEFAULT_FLAGS_COLOR;
        public int FlagsColor
        {
            get { return Get(KEY_FLAGS_COLOR, FlagsColor_Default); }
            set { Set(KEY_FLAGS_COLOR, value); }
        }

        public OutlineItemFlagEnu FlagsFontStyle_Default => DEFAULT_FLAGS_FONTSTYLE;
        public OutlineItemFlagEnu FlagsFontStyle
        {
            // Stored as int, like WheelMode. Members must keep their numeric values for saved
            // settings to read back the same.
            get { return (OutlineItemFlagEnu) Get(KEY_FLAGS_FONTSTYLE, (int)DEFAULT_FLAGS_FONTSTYLE); }
            set { Set(KEY_FLAGS_FONTSTYLE, (int) value); }
        }

        #endregion Flags

        #region Add Image

        public string AddImageDirectory_Default => DEFAULT_ADD_IMAGE_DIRECTORY;
        public string AddImageDirectory
        {
            get { return Get(KEY_ADD_IMAGE_DIRECTORY, DEFAULT_ADD_IMAGE_DIRECTORY); }
            set { Set(KEY_ADD_IMAGE_DIRECTORY, value); }
        }

        #endregion Add Image

        #region Add Stamp

        public string StampFolder_Default => null;
        public string StampFolder
        {
            get { return Get(KEY_ADD_STAMP_DIRECTORY, StampFolder_Default); }
            set { Set(KEY_ADD_STAMP_DIRECTORY, value); }
        }

        #endregion Add Stamp


        #region Tool Set Recents

        public bool ToolSetRecentsProperiesMode_Default => true;
        public bool ToolSetRecentsProperiesMode
        {
            get { return Get(KEY_TOOL_SET_RECENTS_PROPERIES_MODE, ToolSetRecentsProperiesMode_Default); }
            set { Set(KEY_TOOL_SET_RECENTS_PROPERIES_MODE, value); }
        }

        public int ToolSetRecentsMaxRecents_Default => DEFAULT_TOOL_SET_RECENTS_MAX_RECENTS;
        public int ToolSetRecentsMaxRecents
        {
            // The getter uses the constant directly, as AddImageDirectory and SplitDocAppendLabel
            // do. Changing the _Default property alone leaves the read fallback unchanged.
            get { return Get(KEY_TOOL_SET_RECENTS_MAX_RECENTS, DEFAULT_TOOL_SET_RECENTS_MAX_RECENTS); }
            set { Set(KEY_TOOL_SET_RECENTS_MAX_RECENTS, value); }
        }

        #endregion

        #region Space Highlight

        public bool SpaceHighlight_Default => true;
        public bool SpaceHighlight
        {
            get { return Get(KEY_SPACE_HIGHLIGHT, SpaceHighlight_Default); }
            set { Set(KEY_SPACE_HIGHLIGHT, value); }
        }

        #endregion

        #region Layers

        public bool LayerDeleteAnnotations_Default => false;
        public bool LayerDeleteAnnotations
        {
            get { return Get(KEY_LAYER_DELETE_ANNOTATIONS, LayerDeleteAnnotations_Default); }
            set { Set(KEY_LAYER_DELETE_ANNOTATIONS, value); }
        }

        public bool LayerDeletePageContent_Default => false;
        public bool LayerDeletePageContent
        {
            get { return Get(KEY_LAYER_DELETE_PAGE_CONTENT, LayerDeletePageContent_Default); }
            set { Set(KEY_LAYER_DELETE_PAGE_CONTENT, value); }
        }

        public bool HideChildLayers_Default => true;
        public bool HideChildLayers
        {
            get { return Get(KEY_HIDE_CHILD_LAYERS, HideChildLayers_Default); }
            set { Set(KEY_HIDE_CHILD_LAYERS, value); }
        }

        public bool LayersOnPageOnly_Default => false;
        public bool LayersOnPageOnly
        {
            get { return Get(KEY_LAYERS_ON_PAGE_ONLY, LayersOnPageOnly_Default); }
            set { Set(KEY_LAYERS_ON_PAGE_ONLY, value); }
        }

        public enum WheelModeEnum
        {
            /// <summary>
            /// Isolate must stay at 0, because the getter falls back to the literal 0 and not to
            /// WheelMode_Default.
            /// </summary>
            Isolate = 0,
            Toggle,
            Transparency,
        }
        public WheelModeEnum WheelMode_Default => WheelModeEnum.Isolate;
        public WheelModeEnum WheelMode
        {
            // Stored as the int value, so reordering or renumbering members changes what saved
            // settings mean. An int with no matching member is cast through unchanged.
            get { return (WheelModeEnum) Get(KEY_WHEEL_MODE, 0); }
            set { Set(KEY_WHEEL_MODE, (int)value); }
        }

        public bool LayersSortAlphabetically_Default => false;
        public bool LayersSortAlphabetically
        {
            get { return Get(KEY_LAYERS_SORT_APLHABETICALLY, LayersSortAlphabetically_Default); }
            set { Set(KEY_LAYERS_SORT_APLHABETICALLY, value); }
        }
        #endregion Layers

        #region Split Document

        public int SplitDocPageCount_Default => 2;
        public int SplitDocPageCount
        {
            get { return Get(KEY_SPLIT_DOC_PAGE_COUNT, SplitDocPageCount_Default); }
            set { Set(KEY_SPLIT_DOC_PAGE_COUNT, value); }
        }

        public int SplitDocFileSizeMB_Default => 2;
        public int SplitDocFileSizeMB
        {
            get { return Get(KEY_SPLIT_DOC_FILE_SIZE_MB, SplitDocFileSizeMB_Default); }
            set { Set(KEY_SPLIT_DOC_FILE_SIZE_MB, value); }
        }

        /// <summary>
        /// Only the int is stored. Its meaning, like SplitDocFileNameType, belongs to whatever
        /// reads it.
        /// </summary>
        public int SplitDocSplitBy_Default => 0;
        public int SplitDocSplitBy
        {
            get { return Get(KEY_SPLIT_DOC_SPLIT_BY, SplitDocSplitBy_Default); }
            set { Set(KEY_SPLIT_DOC_SPLIT_BY, value); }
        }

        public int SplitDocFileNameType_Default => 2;
        public int SplitDocFileNameType
        {
            get { return Get(KEY_SPLIT_DOC_FILE_NAME_TYPE, SplitDocFileNameType_Default); }
            set { Set(KEY_SPLIT_DOC_FILE_NAME_TYPE, value); }
        }

        public string SplitDocAppendLabel_Default => DEFAULT_SPLIT_DOC_APPEND_LABEL;
        public string SplitDocAppendLabel
        {
            get { return Get(KEY_SPLIT_DOC_APPEND_LABEL, DEFAULT_SPLIT_DOC_APPEND_LABEL); }
            set { Set(KEY_SPLIT_DOC_APPEND_LABEL, value); }
        }

        /// <summary>
        /// This uses the append label's constant, which keeps it equal to
        /// SplitDocAppendLabel_Default.
        /// </summary>
        public string SplitDocPrefixLabel_Default => DEFAULT_SPLIT_DOC_APPEND_LABEL;
        public string SplitDocPrefixLabel
        {
            // Prefix and append labels share DEFAULT_SPLIT_DOC_APPEND_LABEL, so changing that
            // constant changes both defaults.
            get { return Get(KEY_SPLIT_DOC_PREFIX_LABEL, DEFAULT_SPLIT_DOC_APPEND_LABEL); }
            set { Set(KEY_SPLIT_DOC_PREFIX_LABEL, value); }
        }

        public bool SplitDocCreateSubfolder_Default => false;
        public bool SplitDocCreateSubfolder
        {
            get { return Get(KEY_SPLIT_DOC_CREATE_SUBFOLDER, SplitDocCreateSubfolder_Default); }
            set { Set(KEY_SPLIT_DOC_CREATE_SUBFOLDER, value); }
        }
        #endregion Split Document

        #region Encryption

        public EncryptionLevelEnum EncryptionLevel_Default => EncryptionLevelEnum.AES128;
        public EncryptionLevelEnum EncryptionLevel
        {
            get
            {
                // The fallback is the name of AES128, matching EncryptionLevel_Default. The getter
                // does not read the _Default property, so if one changes the other must change
                // too.
                var value = Get(KEY_ENCRYPTION_LEVEL, EncryptionLevelEnum.AES128.ToString());
                return (EncryptionLevelEnum) Enum.Parse(typeof(EncryptionLevelEnum), value);
            }

            // Stored as the member name, so member names, not numeric values, must stay stable.
            set { Set(KEY_ENCRYPTION_LEVEL, value.ToString()); }
        }
        #endregion Encryption
    }
}
