/*
 * Exposes the application's user preferences as typed properties on top of a key-value store
 * reached through Get and Set, where Get takes a key plus the value to return when nothing is
 * stored. Most settings come as a pair: a read-only *_Default property that returns the same
 * fallback the getter passes to Get, and a read/write property that reads and writes the key. A
 * few settings convert on the way through: colors are packed to ARGB integers, the signature
 * algorithm enum is stored as an int, and the two signature file paths are stored relative to
 * USER_DATA_FOLDER when they sit directly in it. Custom spelling words are kept as one count key
 * per dictionary plus one key per word index. GetReportPageDimensions turns the stored report page
 * size code and orientation into a width and height.
 */
using System.ComponentModel;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Dependencies.PDFFactory;
using Mirilix.Types.Core.Interfaces;
using Microsoft.Win32;

namespace DradeZa
{
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings,
        INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings
    {
        #region 3D Annotations

        /// <summary>
        /// The getter falls back to DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP when the key has
        /// no stored value; the setter writes the key directly with no validation.
        /// </summary>
        public bool Annotation3DAnimationCycleViewsLoop
        {
            get { return Get(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP, DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP); }
            set { Set(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP, value); }
        }

        /// <summary>
        /// Returns the same constant the getter below passes to Get, so the two stay in step as
        /// long as both refer to DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE.
        /// </summary>
        public bool Annotation3DAnimationCycleViewsReverse_Default
        {
            get { return DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE; }
        }
        public bool Annotation3DAnimationCycleViewsReverse
        {
            get { return Get(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE, DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE); }
            set { Set(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE, value); }
        }

        /// <summary>
        /// Builds the color from the packed ARGB integer constant, the same value the getter below
        /// uses as its fallback.
        /// </summary>
        public BBColor Annotation3DAddBackgroundColor_Default
        {
            get { return BBColor.FromArgb(DEFAULT_ANNOTATION3D_ADD_BACKGROUND_COLOR); }
        }
        /// <summary>
        /// The store holds the color as a single ARGB integer, not as a color object, so reads and
        /// writes go through FromArgb and ToArgb.
        /// </summary>
        public BBColor Annotation3DAddBackgroundColor
        {
            // The int overload of Get is chosen because the fallback is an int, and the result is
            // then converted back to a color.
            get { return BBColor.FromArgb(Get(KEY_ANNOTATION3D_ADD_BACKGROUND_COLOR, DEFAULT_ANNOTATION3D_ADD_BACKGROUND_COLOR)); }
            // ToArgb packs alpha, red, green and blue into one int so the value round-trips
            // through FromArgb in the getter.
            set { Set(KEY_ANNOTATION3D_ADD_BACKGROUND_COLOR, value.ToArgb()); }
        }

        /// <summary>
        /// Lighting mode is a plain int code; nothing here checks its range, so any int written by
        /// the setter below is returned as-is.
        /// </summary>
        public int Annotation3DAddLightingMode_Default
        {
            get { return DEFAULT_ANNOTATION3D_ADD_LIGHTING_MODE; }
        }
        public int Annotation3DAddLightingMode
        {
            get { return Get(KEY_ANNOTATION3D_ADD_LIGHTING_MODE, DEFAULT_ANNOTATION3D_ADD_LIGHTING_MODE); }
            set { Set(KEY_ANNOTATION3D_ADD_LIGHTING_MODE, value); }
        }

        public int Annotation3DRenderMode_Default
        {
            get { return DEFAULT_ANNOTATION3D_ADD_RENDER_MODE; }
        }
        /// <summary>
        /// Reads and writes the KEY_ANNOTATION3D_ADD_RENDER_MODE key with
        /// DEFAULT_ANNOTATION3D_ADD_RENDER_MODE as fallback, the same pair
        /// Annotation3DRenderMode_Default returns.
        /// </summary>
        public int Annotation3DRenderMode
        {
            get { return Get(KEY_ANNOTATION3D_ADD_RENDER_MODE, DEFAULT_ANNOTATION3D_ADD_RENDER_MODE); }
            set { Set(KEY_ANNOTATION3D_ADD_RENDER_MODE, value); }
        }

        #endregion

        #region Signatures

        /// <summary>
        /// The literal 5 here is repeated as the fallback in the getter below; changing the default
        /// means editing both places.
        /// </summary>
        public int SignaturePasswordTimeout_Default
        {
            get { return 5; }
        }
        /// <summary>
        /// Stored as an int with no range check; zero or negative values written by the setter are
        /// returned unchanged.
        /// </summary>
        public int SignaturePasswordTimeout
        {
            get { return Get(KEY_SIGNATURE_PASSWORD_TIMEOUT, 5); }
            set { Set(KEY_SIGNATURE_PASSWORD_TIMEOUT, value); }
        }

        /// <summary>
        /// The default may be a bare file name; callers that need a usable path should read
        /// SignatureDigitalIDsPath, which resolves relative values.
        /// </summary>
        public string SignatureDigitalIDsPath_Default
        {
            get { return DEFAULT_SIGNATURE_DIGITAL_IDS_PATH; }
        }
        /// <summary>
        /// Paths inside USER_DATA_FOLDER are stored as a bare file name and rebuilt on read, while
        /// any other path is stored exactly as given.
        /// </summary>
        public string SignatureDigitalIDsPath
        {
            get
            {
                // The stored value, or the default when nothing is stored, may be either a rooted
                // path or a name relative to the user data folder.
                string path = Get(KEY_SIGNATURE_DIGITAL_IDS_PATH, DEFAULT_SIGNATURE_DIGITAL_IDS_PATH);
                // A rooted value is returned unchanged; only relative values are joined to
                // USER_DATA_FOLDER through the PDF path resolver.
                if (!Path.IsPathRooted(path))
                {
                    // For example, a stored value of just a file name comes back as that name
                    // resolved under USER_DATA_FOLDER.
                    path = PDFFactory.Worker.GetPDFPathResolver().GetFullPath(USER_DATA_FOLDER, path);
                }
                return path;
            }
            set
            {
                // The directory part of the new value is compared to USER_DATA_FOLDER with the
                // resolver's ComparePaths rather than plain string equality.
                if (PDFFactory.Worker.GetPDFPathResolver().ComparePaths(Path.GetDirectoryName(value), USER_DATA_FOLDER))
                {
                    // Only the file name is kept, so the getter's unrooted branch rebuilds the
                    // full path from USER_DATA_FOLDER on the next read.
                    Set(KEY_SIGNATURE_DIGITAL_IDS_PATH, Path.GetFileName(value));
                }
                else
                {
                    // A path in any other folder is stored whole and the getter returns it as-is,
                    // provided it is rooted.
                    Set(KEY_SIGNATURE_DIGITAL_IDS_PATH, value);
                }
            }
        }

        /// <summary>
        /// Like the digital IDs default, this value may be relative and is resolved only by the
        /// property below.
        /// </summary>
        public string SignatureTrustedIdentitiesPath_Default
        {
            get { return DEFAULT_SIGNATURE_TRUSTED_IDENTITIES_PATH; }
        }
        /// <summary>
        /// Same scheme as SignatureDigitalIDsPath: a file directly in USER_DATA_FOLDER is stored by
        /// name, resolved on read, and other paths are stored whole.
        /// </summary>
        public string SignatureTrustedIdentitiesPath
        {
            get
            {
                string path = Get(KEY_SIGNATURE_TRUSTED_IDENTITIES_PATH, DEFAULT_SIGNATURE_TRUSTED_IDENTITIES_PATH);
                if (!Path.IsPathRooted(path))
                {
                    path = PDFFactory.Worker.GetPDFPathResolver().GetFullPath(USER_DATA_FOLDER, path);
                }
                return path;
            }
            set
            {
                // Only a value whose directory matches USER_DATA_FOLDER is shortened; a file in a
                // subfolder of it is stored as a full path.
                if (PDFFactory.Worker.GetPDFPathResolver().ComparePaths(Path.GetDirectoryName(value), USER_DATA_FOLDER))
                {
                    Set(KEY_SIGNATURE_TRUSTED_IDENTITIES_PATH, Path.GetFileName(value));
                }
                else
                {
                    Set(KEY_SIGNATURE_TRUSTED_IDENTITIES_PATH, value);
                }
            }
        }

        /// <summary>
        /// Matches the fallback cast to int in the getter below; the two must change together.
        /// </summary>
        public AlgorithmEnum SignatureAlgorithm_Default
        {
            get { return AlgorithmEnum.SHA256; }
        }
        /// <summary>
        /// The enum is persisted as its underlying int so the store only handles primitive values.
        /// </summary>
        public AlgorithmEnum SignatureAlgorithm
        {
            // The stored int is cast straight back to AlgorithmEnum; a number with no matching
            // member still casts without error and comes back as that raw value.
            get { return (AlgorithmEnum)Get(KEY_SIGNATURE_ALGORITHM, (int)AlgorithmEnum.SHA256); }
            set { Set(KEY_SIGNATURE_ALGORITHM, (int)value); }
        }

        /// <summary>
        /// Editing signed files is off unless a true value has been stored.
        /// </summary>
        public bool AllowEditsToSignedFiles_Default
        {
            get { return false; }
        }
        public bool AllowEditsToSignedFiles
        {
            get { return Get(KEY_ALLOW_EDITS_TO_SIGNED_FILES, false); }
            set { Set(KEY_ALLOW_EDITS_TO_SIGNED_FILES, value); }
        }

        #endregion

        #region Snapshot

        /// <summary>
        /// The getter below falls back to this same constant when no resolution has been stored.
        /// </summary>
        public int SnapshotResolution_Default
        {
            get { return DEFAULT_SNAPSHOT_RESOLUTION; }
        }
        public int SnapshotResolution
        {
            get { return Get(KEY_SNAPSHOT_RESOLUTION, DEFAULT_SNAPSHOT_RESOLUTION); }
            set { Set(KEY_SNAPSHOT_RESOLUTION, value); }
        }

        /// <summary>
        /// Literal true here and in the getter below must be kept equal.
        /// </summary>
        public bool SnapshotTakeVector_Default
        {
            get { return true; }
        }
        public bool SnapshotTakeVector
        {
            get { return Get(KEY_TAKE_VECTOR_SNAPSHOT, true); }
            set { Set(KEY_TAKE_VECTOR_SNAPSHOT, value); }
        }

        public bool SnapshotIncludeMarkups_Default
        {
            get { return true; }
        }
        public bool SnapshotIncludeMarkups
        {
            get { return Get(KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS, true); }
            set { Set(KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS, value); }
        }

        public bool SnapshotIncludeMarkupsFromSpaces_Default
        {
            get { return false; }
        }
        public bool SnapshotIncludeMarkupsFromSpaces
        {
            get { return Get(KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS_FROM_SPACES, false); }
            set { Set(KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS_FROM_SPACES, value); }
        }

        #endregion

        #region Scanning

        /// <summary>
        /// Defaults to enabled; the literal true is repeated in the getter's fallback.
        /// </summary>
        public bool ScanningTwainEnabled_Default
        {
            get { return true; }
        }
        public bool ScanningTwainEnabled
        {
            get { return Get(KEY_TWAIN_ENABLED, true); }
            set { Set(KEY_TWAIN_ENABLED, value); }
        }

        #endregion

        #region Spelling

        /// <summary>
        /// Spell checking is on by default; the getter below uses the same literal fallback.
        /// </summary>
        public bool SpellingEnableSpellCheck_Default
        {
            get { return true; }
        }
        public bool SpellingEnableSpellCheck
        {
            get { return Get(KEY_SPELLING_ENABLE_SPELL_CHECK, true); }
            set { Set(KEY_SPELLING_ENABLE_SPELL_CHECK, value); }
        }

        public bool SpellingCheckUppercase_Default
        {
            get { return false; }
        }
        public bool SpellingCheckUppercase
        {
            get { return Get(KEY_SPELLING_CHECK_UPPERCASE, false); }
            set { Set(KEY_SPELLING_CHECK_UPPERCASE, value); }
        }

        /// <summary>
        /// Color settings in this region are plain ints, not converted through a color type as the
        /// 3D background color is.
        /// </summary>
        public int SpellingSpellCheckColor_Default
        {
            get { return DEFAULT_SPELLING_SPELL_CHECK_COLOR; }
        }
        /// <summary>
        /// Reads and writes the raw int, so whatever color encoding callers use is stored and
        /// returned unchanged.
        /// </summary>
        public int SpellingSpellCheckColor
        {
            get { return Get(KEY_SPELLING_SPELL_CHECK_COLOR, DEFAULT_SPELLING_SPELL_CHECK_COLOR); }
            set { Set(KEY_SPELLING_SPELL_CHECK_COLOR, value); }
        }

        /// <summary>
        /// The dictionary name chosen here is also the key suffix under which that dictionary's
        /// custom words are stored.
        /// </summary>
        public string SpellingDictionary_Default
        {
            get { return DEFAULT_SPELLING_DICTIONARY; }
        }
        public string SpellingDictionary
        {
            get { return Get(KEY_SPELLING_DICTIONARY, DEFAULT_SPELLING_DICTIONARY); }
            set { Set(KEY_SPELLING_DICTIONARY, value); }
        }
        /// <summary>
        /// Rebuilds a dictionary's custom word list from one count key and one key per word index,
        /// and returns null rather than an empty array when the count is zero or missing.
        /// </summary>
        public string[] GetSpellingCustomWords(string pDictionary)
        {
            // The count key is the count prefix followed by the dictionary name, so each
            // dictionary keeps its own count.
            string keyBase = KEY_SPELLING_CUSTOM_WORD_COUNT + pDictionary;
            // Missing count keys read as 0, which sends the method down the null return below.
            int count = Get(keyBase, 0);
            if (count == 0)
            {
                return null;
            }

            // The array is sized from the stored count alone, so it holds exactly count entries
            // even if some word keys are missing.
            string[] words = new string[count];
            for (int i = 0; i < count; i++)
            {
                // Word keys are the word prefix, then the dictionary name, then the index; for
                // dictionary "en" the third word is read from the prefix plus "en2", and a missing
                // key gives an empty string.
                words[i] = Get(KEY_SPELLING_CUSTOM_WORD_PREFIX + pDictionary + i, "");
            }

            return words;
        }
        /// <summary>
        /// Overwrites a dictionary's stored list with pWords, which must be non-null because its
        /// Length is read first.
        /// </summary>
        public void SetSpellingCustomWords(string pDictionary, string[] pWords)
        {
            // An empty array stores a count of 0, which makes GetSpellingCustomWords return null
            // for that dictionary.
            int count = pWords.Length;
            // The count is written before the words; readers use it as the upper bound for which
            // word keys to read.
            Set(KEY_SPELLING_CUSTOM_WORD_COUNT + pDictionary, count);

            // Word keys at indices at or above the new count are not removed, but they are never
            // read because GetSpellingCustomWords stops at the stored count.
            for (int i = 0; i < count; i++)
            {
                Set(KEY_SPELLING_CUSTOM_WORD_PREFIX + pDictionary + i, pWords[i]);
            }
        }
        /// <summary>
        /// Appends one word by bumping the stored count and writing the word at the last index; it
        /// does not check whether the word is already in the list.
        /// </summary>
        public void AddSpellingCustomWord(string pDictionary, string pWord)
        {
            string keyCount = KEY_SPELLING_CUSTOM_WORD_COUNT + pDictionary;
            // With no count stored yet, Get returns 0 and count becomes 1, so the first word lands
            // at index 0.
            int count = Get(keyCount, 0) + 1;

            // The incremented count is stored first; with an existing count of 3 it becomes 4.
            Set(KEY_SPELLING_CUSTOM_WORD_COUNT + pDictionary, count);
            // The word goes to index count - 1, so in the example above it is written at index 3,
            // right after the previous last word.
            Set(KEY_SPELLING_CUSTOM_WORD_PREFIX + pDictionary + (count - 1), pWord);
        }

        /// <summary>
        /// Returned as a raw int, like the spell-check color above.
        /// </summary>
        public int SpellingMarkupColor_Default
        {
            get { return DEFAULT_SPELLING_MARKUP_COLOR; }
        }
        public int SpellingMarkupColor
        {
            get { return Get(KEY_SPELLING_MARKUP_COLOR, DEFAULT_SPELLING_MARKUP_COLOR); }
            set { Set(KEY_SPELLING_MARKUP_COLOR, value); }
        }

        public bool SpellingMarkupPlaceSuggestions_Default
        {
            get { return false; }
        }
        public bool SpellingMarkupPlaceSuggestions
        {
            get { return Get(KEY_SPELLING_MARKUP_PLACE_SUGGESTIONS, false); }
            set { Set(KEY_SPELLING_MARKUP_PLACE_SUGGESTIONS, value); }
        }

        #endregion

        #region Startup

        /// <summary>
        /// The start page is shown by default; the literal true also appears as the getter's
        /// fallback.
        /// </summary>
        public bool StartupStartPage_Default
        {
            get { return true; }
        }
        public bool StartupStartPage
        {
            get { return Get(KEY_STARTUP_STARTPAGE, true); }
            set { Set(KEY_STARTUP_STARTPAGE, value); }
        }

        public bool StartupShowRecentFilesOnOpen_Default
        {
            get { return false; }
        }
        public bool StartupShowRecentFilesOnOpen
        {
            get { return Get(KEY_STARTUP_SHOW_RECENTS_ON_OPEN, false); }
            set { Set(KEY_STARTUP_SHOW_RECENTS_ON_OPEN, value); }
        }

        public bool StartupReopenFilesFromLastSession_Default
        {
            get { return false; }
        }
        public bool StartupReopenFilesFromLastSession
        {
            get { return Get(KEY_STARTUP_REOPEN_FILES_LAST_SESSION, false); }
            set { Set(KEY_STARTUP_REOPEN_FILES_LAST_SESSION, value); }
        }

        /// <summary>
        /// An empty string means no startup path has been set.
        /// </summary>
        public string StartupOpenOnStartupPath_Default
        {
            get { return ""; }
        }
        /// <summary>
        /// Returns an empty string when nothing is stored; no check is made that a stored path
        /// exists.
        /// </summary>
        public string StartupOpenOnStartupPath
        {
            get { return Get(KEY_STARTUP_OPEN_ON_STARTUP_PATH, ""); }
            set { Set(KEY_STARTUP_OPEN_ON_STARTUP_PATH, value); }
        }

        public bool StartupHomePages_Default
        {
            get { return false; }
        }
        public bool StartupHomePages
        {
            get { return Get(KEY_STARTUP_HOMEPAGES, false); }
            set { Set(KEY_STARTUP_HOMEPAGES, value); }
        }

        /// <summary>
        /// The literal 1 here and the getter's fallback must match.
        /// </summary>
        public int StartupNewsRefreshInterval_Default
        {
            get { return 1; }
        }
        public int StartupNewsRefreshInterval
        {
            get { return Get(KEY_STARTUP_NEWSREFRESHINTERVAL, 1); }
            set { Set(KEY_STARTUP_NEWSREFRESHINTERVAL, value); }
        }

        public bool StartupGoogleSearchPDF_Default
        {
            get { return false; }
        }
        public bool StartupGoogleSearchPDF
        {
            get { return Get(KEY_STARTUP_GOOGLE_SEARCH_PDF, false); }
            set { Set(KEY_STARTUP_GOOGLE_SEARCH_PDF, value); }
        }

        /// <summary>
        /// From here to the end of the region the settings cover web browsing behavior rather than
        /// startup, using the same Get/Set pattern.
        /// </summary>
        public bool WebFocusOnNewTab_Default
        {
            get { return true; }
        }
        public bool WebFocusOnNewTab
        {
            get { return Get(KEY_WEB_FOCUS_ON_NEW_TAB, true); }
            set { Set(KEY_WEB_FOCUS_ON_NEW_TAB, value); }
        }

        public bool WebOpenPDFSplitView_Default
        {
            get { return true; }
        }
        public bool WebOpenPDFSplitView
        {
            get { return Get(KEY_WEB_OPEN_PDF_SPLIT_VIEW, true); }
            set { Set(KEY_WEB_OPEN_PDF_SPLIT_VIEW, value); }
        }

        public bool WebUseStandardFavorites_Default
        {
            get { return false; }
        }
        public bool WebUseStandardFavorites
        {
            get { return Get(KEY_WEB_USE_STANDARD_FAVORITES, false); }
            set { Set(KEY_WEB_USE_STANDARD_FAVORITES, value); }
        }

        public string WebStandardFavoritesPath_Default
        {
            get { return ""; }
        }
        public string WebStandardFavoritesPath
        {
            get { return Get(KEY_WEB_STANDARD_FAVORITES_PATH, ""); }
            set { Set(KEY_WEB_STANDARD_FAVORITES_PATH, value); }
        }

        public bool WebShowScriptErrors_Default
        {
            get { return false; }
        }
        public bool WebShowScriptErrors
        {
            get { return Get(KEY_WEB_SHOW_SCRIPT_ERRORS, false); }
            set { Set(KEY_WEB_SHOW_SCRIPT_ERRORS, value); }
        }

        public bool WebShowActionURIInTab_Default
        {
            get { return true; }
        }
        public bool WebShowActionURIInTab
        {
            get { return Get(KEY_WEB_SHOW_ACTION_URI_IN_TAB, true); }
            set { Set(KEY_WEB_SHOW_ACTION_URI_IN_TAB, value); }
        }

        /// <summary>
        /// Has no _Default companion; the fallback true lives only in this getter.
        /// </summary>
        public bool WebUseGpu
        {
            get { return Get(KEY_WEB_USE_GPU, true); }
            set { Set(KEY_WEB_USE_GPU, value); }
        }

        public bool WebEnableGpuOptimizations
        {
            get { return Get(KEY_WEB_ENABLE_GPU_OPTIMIZATIONS, true); }
            set { Set(KEY_WEB_ENABLE_GPU_OPTIMIZATIONS, value); }
        }

        /// <summary>
        /// Unlike the two GPU settings above it, this one falls back to false.
        /// </summary>
        public bool WebEnableNativeGpuMemoryBuffers
        {
            get { return Get(KEY_WEB_ENABLE_GPU_MEM_BUFFERS, false); }
            set { Set(KEY_WEB_ENABLE_GPU_MEM_BUFFERS, value); }
        }

        #endregion

        #region Markup Summary/Report

        /// <summary>
        /// The Markup Summary settings follow the same pair pattern, with several fallbacks written
        /// as literals that are repeated in both members.
        /// </summary>
        public bool MarkupSummaryExcludeFilteredMarkups_Default
        {
            get { return true; }
        }
        public bool MarkupSummaryExcludeFilteredMarkups
        {
            get { return Get(KEY_EXCLUDE_FILTERED_MARKUPS, true); }
            set { Set(KEY_EXCLUDE_FILTERED_MARKUPS, value); }
        }

        public bool MarkupSummaryExcludeHiddenColumns_Default
        {
            get { return true; }
        }
        public bool MarkupSummaryExcludeHiddenColumns
        {
            // Stored under KEY_EXCLUDE_FILTERED_COLUMNS; the key name and property name differ, so
            // searching by key must use that constant.
            get { return Get(KEY_EXCLUDE_FILTERED_COLUMNS, true); }
            set { Set(KEY_EXCLUDE_FILTERED_COLUMNS, value); }
        }

        public bool MarkupSummaryFormatNumbers_Default
        {
            get { return true; }
        }
        public bool MarkupSummaryFormatNumbers
        {
            get { return Get(KEY_FORMAT_NUMBERS, true); }
            set { Set(KEY_FORMAT_NUMBERS, value); }
        }

        /// <summary>
        /// Has no _Default companion; replies are included unless false has been stored.
        /// </summary>
        public bool MarkupSummaryIncludeReplies
        {
            get { return Get(KEY_INCLUDE_REPLIES, true); }
            set { Set(KEY_INCLUDE_REPLIES, value); }
        }

        public bool MarkupSummaryAppendToCurrentPDF_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryAppendToCurrentPDF
        {
            get { return Get(KEY_MARKUP_SUMMARY_APPEND_TO_CURRENT_PDF, false); }
            set { Set(KEY_MARKUP_SUMMARY_APPEND_TO_CURRENT_PDF, value); }
        }

        public bool MarkupSummaryUseCurrentColumnWidths_Default
        {
            get { return true; }
        }
        public bool MarkupSummaryUseCurrentColumnWidths
        {
            get { return Get(KEY_MARKUP_SUMMARY_USE_CURRENT_COLUMN_WIDTHS, true); }
            set { Set(KEY_MARKUP_SUMMARY_USE_CURRENT_COLUMN_WIDTHS, value); }
        }

        /// <summary>
        /// The float literal 0.5f makes the getter below use the float overload of Get, and it must
        /// match that fallback.
        /// </summary>
        public float MarkupSummaryLeftMargin_Default
        {
            get { return 0.5f; }
        }
        /// <summary>
        /// Left, right and bottom margins share the literal default 0.5f, while the top margin uses
        /// DEFAULT_MARKUP_SUMMARY_TOP_MARGIN.
        /// </summary>
        public float MarkupSummaryLeftMargin
        {
            get { return Get(KEY_MARKUP_SUMMARY_LEFT_MARGIN, 0.5f); }
            set { Set(KEY_MARKUP_SUMMARY_LEFT_MARGIN, value); }
        }

        public float MarkupSummaryTopMargin_Default
        {
            get { return DEFAULT_MARKUP_SUMMARY_TOP_MARGIN; }
        }
        public float MarkupSummaryTopMargin
        {
            get { return Get(KEY_MARKUP_SUMMARY_TOP_MARGIN, DEFAULT_MARKUP_SUMMARY_TOP_MARGIN); }
            set { Set(KEY_MARKUP_SUMMARY_TOP_MARGIN, value); }
        }

        public float MarkupSummaryRightMargin_Default
        {
            get { return 0.5f; }
        }
        public float MarkupSummaryRightMargin
        {
            get { return Get(KEY_MARKUP_SUMMARY_RIGHT_MARGIN, 0.5f); }
            set { Set(KEY_MARKUP_SUMMARY_RIGHT_MARGIN, value); }
        }

        public float MarkupSummaryBottomMargin_Default
        {
            get { return 0.5f; }
        }
        public float MarkupSummaryBottomMargin
        {
            get { return Get(KEY_MARKUP_SUMMARY_BOTTOM_MARGIN, 0.5f); }
            set { Set(KEY_MARKUP_SUMMARY_BOTTOM_MARGIN, value); }
        }

        public bool MarkupSummaryCreateHyperlinks_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryCreateHyperlinks
        {
            get { return Get(KEY_MARKUP_SUMMARY_CREATE_HYPERLINKS, false); }
            set { Set(KEY_MARKUP_SUMMARY_CREATE_HYPERLINKS, value); }
        }

        public bool MarkupSummaryIncludePageContent_Default
        {
            get { return true; }
        }
        public bool MarkupSummaryIncludePageContent
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_PAGE_CONTENT, true); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_PAGE_CONTENT, value); }
        }

        /// <summary>
        /// Padding falls back to 0.25f in both this member and the getter below.
        /// </summary>
        public float MarkupSummaryContentPadding_Default
        {
            get { return 0.25f; }
        }
        public float MarkupSummaryContentPadding
        {
            get { return Get(KEY_MARKUP_SUMMARY_CONTENT_PADDING, 0.25f); }
            set { Set(KEY_MARKUP_SUMMARY_CONTENT_PADDING, value); }
        }

        public bool MarkupSummaryIncludeTotals_Default
        {
            get { return true; }
        }
        public bool MarkupSummaryIncludeTotals
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_TOTALS, true); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_TOTALS, value); }
        }

        /// <summary>
        /// Style is an int code with default 0; no range check is applied on read or write.
        /// </summary>
        public int MarkupSummaryStyle_Default
        {
            get { return 0; }
        }
        public int MarkupSummaryStyle
        {
            get { return Get(KEY_MARKUP_SUMMARY_STYLE, 0); }
            set { Set(KEY_MARKUP_SUMMARY_STYLE, value); }
        }

        public int MarkupSummaryIncludeTotalsStyle_Default
        {
            get { return 0; }
        }
        public int MarkupSummaryIncludeTotalsStyle
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_TOTALS_STYLE, 0); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_TOTALS_STYLE, value); }
        }

        /// <summary>
        /// Has no _Default companion and stores an int, unlike the bool MarkupSummaryIncludeTotals
        /// above.
        /// </summary>
        public int XMLSummaryIncludeTotals
        {
            get { return Get(KEY_XML_SUMMARY_INCLUDE_TOTALS, 0); }
            set { Set(KEY_XML_SUMMARY_INCLUDE_TOTALS, value); }
        }

        public int MarkupSummaryPreviewSize_Default
        {
            get { return 0; }
        }
        public int MarkupSummaryPreviewSize
        {
            get { return Get(KEY_MARKUP_SUMMARY_PREVIEW_SIZE, 0); }
            set { Set(KEY_MARKUP_SUMMARY_PREVIEW_SIZE, value); }
        }

        /// <summary>
        /// Page size codes are interpreted by GetReportPageDimensions; this constant is the code
        /// used when none is stored.
        /// </summary>
        public int MarkupSummaryPageSize_Default
        {
            get { return DEFAULT_MARKUP_SUMMARY_PAGE_SIZE; }
        }
        public int MarkupSummaryPageSize
        {
            get { return Get(KEY_MARKUP_SUMMARY_PAGE_SIZE, DEFAULT_MARKUP_SUMMARY_PAGE_SIZE); }
            set { Set(KEY_MARKUP_SUMMARY_PAGE_SIZE, value); }
        }

        /// <summary>
        /// Uses the stored page size and orientation, treating orientation 1 as landscape and any
        /// other value as portrait.
        /// </summary>
        public void GetReportPageDimensions(out float pWidth, out float pHeight)
        {
            // Both properties are read on every call, so the result reflects the latest stored
            // settings.
            GetReportPageDimensions(MarkupSummaryPageSize, MarkupSummaryOrientation == 1, out pWidth, out pHeight);
        }
        /// <summary>
        /// Maps a page size code to width and height in points (72 per inch) and swaps them for
        /// landscape; every code not listed, including 0 and negatives, falls through to Letter.
        /// </summary>
        public void GetReportPageDimensions(int pPageSize, bool pLandscape, out float pWidth, out float pHeight)
        {
            // Sizes are given portrait-first, width smaller than height, so the landscape swap
            // below always yields the wider side as width.
            switch (pPageSize)
            {
                case 1:     // Tabloid
                    pWidth = 792;
                    pHeight = 1224;
                    break;
                case 2:     // Legal
                    pWidth = 612;
                    pHeight = 1008;
                    break;
                case 3:     // Executive
                    pWidth = 522;
                    pHeight = 756;
                    break;
                case 4:     // A4
                    pWidth = 595;
                    pHeight = 842;
                    break;
                case 5:     // A3
                    pWidth = 842;
                    pHeight = 1191;
                    break;
                // The default branch doubles as the Letter case: 612 x 792 points is 8.5 x 11
                // inches.
                default:    // Letter
                    pWidth = 612;
                    pHeight = 792;
                    break;
            }

            // Swaps the two values through a temporary, so A4 with pLandscape true comes out as
            // 842 wide and 595 high.
            if (pLandscape)
            {
                float tempWidth = pWidth;
                pWidth = pHeight;
                pHeight = tempWidth;
            }
        }

        /// <summary>
        /// 0 is portrait; GetReportPageDimensions only treats the value 1 as landscape.
        /// </summary>
        public int MarkupSummaryOrientation_Default
        {
            get { return 0; }
        }
        /// <summary>
        /// Any int can be stored, but values other than 1 all act as portrait when page dimensions
        /// are computed.
        /// </summary>
        public int MarkupSummaryOrientation
        {
            get { return Get(KEY_MARKUP_SUMMARY_ORIENTATION, 0); }
            set { Set(KEY_MARKUP_SUMMARY_ORIENTATION, value); }
        }

        public bool MarkupSummaryOpenFile_Default
        {
            get { return true; }
        }
        public bool MarkupSummaryOpenFile
        {
            get { return Get(KEY_MARKUP_SUMMARY_OPENFILE, true); }
            set { Set(KEY_MARKUP_SUMMARY_OPENFILE, value); }
        }

        public bool MarkupSummaryIncludeColHeaders_Default
        {
            get { return true; }
        }
        public bool MarkupSummaryIncludeColHeaders
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_COLHEADERS, true); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_COLHEADERS, value); }
        }

        public bool MarkupSummaryIncludeIDColumns_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryIncludeIDColumns
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_ID_COLUMNS, false); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_ID_COLUMNS, value); }
        }

        public bool MarkupSummaryIncludeMeasurementUnits_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryIncludeMeasurementUnits
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_MEASUREMENT_UNITS, false); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_MEASUREMENT_UNITS, value); }
        }

        public bool MarkupSummaryIncludeCaptureMediaAddendum_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryIncludeCatpureMediaAddendum
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_CAPTURE_MEDIA_ADDENDUM, false); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_CAPTURE_MEDIA_ADDENDUM, value); }
        }

        public bool MarkupSummaryAttachMediaAsLinked_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryAttachMediaAsLinked
        {
            get { return Get(KEY_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED, false); }
            set { Set(KEY_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED, value); }
        }

        /// <summary>
        /// An empty string means no save location has been chosen.
        /// </summary>
        public string MarkupSummarySaveLocation_Default
        {
            get { return ""; }
        }
        public string MarkupSummarySaveLocation
        {
            get { return Get(KEY_MARKUP_SUMMARY_SAVE_LOCATION, ""); }
            set { Set(KEY_MARKUP_SUMMARY_SAVE_LOCATION, value); }
        }

        public bool MarkupSummaryReplaceExisting_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryReplaceExisting
        {
            get { return Get(KEY_MARKUP_SUMMARY_REPLACE_EXISTING, false); }
            set { Set(KEY_MARKUP_SUMMARY_REPLACE_EXISTING, value); }
        }

        public bool MarkupSummarySplitReport_Default
        {
            get { return false; }
        }
        public bool MarkupSummarySplitReport
        {
            get { return Get(KEY_MARKUP_SUMMARY_SPLIT_REPORT, false); }
            set { Set(KEY_MARKUP_SUMMARY_SPLIT_REPORT, value); }
        }

        public bool MarkupSummaryAppendDateToTitle_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryAppendDateToTitle
        {
            get { return Get(KEY_MARKUP_SUMMARY_APPEND_DATE, false); }
            set { Set(KEY_MARKUP_SUMMARY_APPEND_DATE, value); }
        }

        /// <summary>
        /// The literal 2 is the export format code used both here and as the getter's fallback.
        /// </summary>
        public int MarkupSummaryExportFormat_Default
        {
            get { return 2; }
        }
        public int MarkupSummaryExportFormat
        {
            get { return Get(KEY_MARKUP_SUMMARY_EXPORT_FORMAT, 2); }
            set { Set(KEY_MARKUP_SUMMARY_EXPORT_FORMAT, value); }
        }

        public string MarkupSummaryTemplate_Default
        {
            get { return ""; }
        }
        public string MarkupSummaryTemplate
        {
            get { return Get(KEY_MARKUP_SUMMARY_TEMPLATE, ""); }
            set { Set(KEY_MARKUP_SUMMARY_TEMPLATE, value); }
        }

        public bool MarkupSummaryInsertPageBreak_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryInsertPageBreak
        {
            get { return Get(KEY_MARKUP_SUMMARY_PAGE_BREAK, false); }
            set { Set(KEY_MARKUP_SUMMARY_PAGE_BREAK, value); }
        }

        /// <summary>
        /// An empty string is both the default and the getter's fallback when nothing is stored.
        /// </summary>
        public string MarkupSummaryInsertPageBreakPer_Default
        {
            get { return ""; }
        }
        public string MarkupSummaryInsertPageBreakPer
        {
            get { return Get(KEY_MARKUP_SUMMARY_PAGE_BREAK_PER, ""); }
            set { Set(KEY_MARKUP_SUMMARY_PAGE_BREAK_PER, value); }
        }

        public bool MarkupSummaryIncludeSpaces_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryIncludeSpaces
        {
            get { return Get(KEY_MARKUP_SUMMARY_SPACES, false); }
            set { Set(KEY_MARKUP_SUMMARY_SPACES, value); }
        }

        public bool MarkupSummaryShowEmptyColumns_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryShowEmptyColumns
        {
            get { return Get(KEY_MARKUP_SUMMARY_SHOW_EMPTY_COLUMNS, false); }
            set { Set(KEY_MARKUP_SUMMARY_SHOW_EMPTY_COLUMNS, value); }
        }

        public bool MarkupSummaryShowUnselectedColumns_Default
        {
            get { return false; }
        }
        public bool MarkupSummaryShowUnselectedColumns
        {
            get { return Get(KEY_MARKUP_SUMMARY_SHOW_UNSELECTED_COLUMNS, false); }
            set { Set(KEY_MARKUP_SUMMARY_SHOW_UNSELECTED_COLUMNS, value); }
        }

        public bool MarkupSummaryIncludeUnits_Default
        {
            get { return true; }
        }
        #endregion
    }
}
