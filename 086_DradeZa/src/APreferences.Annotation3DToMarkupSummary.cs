/*
 * Exposes user preferences as typed properties over a keyed store reached through Get and Set. The
 * areas covered are 3D annotation display and animation, digital signatures, snapshots, scanning,
 * spelling, startup, the web view and markup summary export. Most properties read the store on
 * every access and pass a fallback value to Get; many have a matching _Default property that
 * returns that same fallback. Enums and colors are stored as ints and converted back when read. A
 * group of 3D annotation properties instead return a backing field, and their setters write both
 * that field and the store. The signature file paths are stored relative to USER_DATA_FOLDER when
 * possible and resolved to full paths on read.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Dependencies;
using Mirilix.Types.Core.Enums;
using System.ComponentModel;
using Mirilix.Types.Core.Interfaces;
using System.IO;

namespace DradeZa
{
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings,
        INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings, ILastUsedScaleSettings
    {
        /// <summary>
        /// Setting to enable/disable 3D annotation rendering.
        /// </summary>
        public bool Annotation3DRenderingEnabled
        {
            // Reads the store on every access, with true as the fallback passed to Get. It keeps
            // no cached copy, so a Set elsewhere is seen by the next read.
            get { return Get(KEY_ANNOTATION3D_RENDERING_ENABLED, true); }
            set { Set(KEY_ANNOTATION3D_RENDERING_ENABLED, value); }
        }

        /// <summary>
        /// Returns the same engine the getter below uses as its fallback. If one of the two
        /// changes, the other must change with it or a reset and a first run would disagree.
        /// </summary>
        public RenderingEngine3D Annotation3DRenderingEngine_Default
        {
            get { return RenderingEngine3D.DirectX11Hardware; }
        }

        /// <summary>
        /// The rendering engine to use for 3D annotation rendering. @see RenderingEngine3D
        /// </summary>
        public RenderingEngine3D Annotation3DRenderingEngine
        {
            // The enum is stored as its int value and cast back without a range check. An int that
            // matches no named RenderingEngine3D member comes back as an unnamed value of that
            // enum.
            get { return (RenderingEngine3D)Get(KEY_ANNOTATION3D_RENDERING_ENGINE, (int)RenderingEngine3D.DirectX11Hardware); }
            set { Set(KEY_ANNOTATION3D_RENDERING_ENGINE, (int)value); }
        }

        /// <summary>
        /// The misspelling "Harware" is part of both the property names and the store key, so
        /// renaming it would change the stored key.
        /// </summary>
        public bool Annotation3DHarwareRendering_Default { get { return true; } }
        public bool Annotation3DHarwareRendering
        {
            get { return Get(KEY_ANNOTATION3D_HARWARE_RENDERING, true); }
            set { Set(KEY_ANNOTATION3D_HARWARE_RENDERING, value); }
        }

        public bool Annotation3DDoubleSidedRendering_Default { get { return false; } }
        /// <summary>
        /// Field-backed, unlike the store-backed properties. The getter never calls Get, so reads
        /// reflect only what was last assigned to s_bAnnotation3DDoubleSidedRendering.
        /// </summary>
        public bool Annotation3DDoubleSidedRendering
        {
            get { return s_bAnnotation3DDoubleSidedRendering; }
            // Updates the field before writing the store, so a read on this object returns the new
            // value even while Set is still running or if Set fails.
            set { s_bAnnotation3DDoubleSidedRendering = value; Set(KEY_ANNOTATION3D_DOUBLESIDED_RENDERING, value); }
        }

        public bool Annotation3DBackfaceLighting_Default { get { return false; } }
        /// <summary>
        /// Same field-then-store pattern as double-sided rendering; reads come from
        /// s_bAnnotation3DBackfaceLighting only.
        /// </summary>
        public bool Annotation3DBackfaceLighting
        {
            get { return s_bAnnotation3DBackfaceLighting; }
            set { s_bAnnotation3DBackfaceLighting = value; Set(KEY_ANNOTATION3D_BACKFACE_LIGHTING, value); }
        }

        public IndicatorSizeEnum Annotation3DMarkupIndicatorSize_Default { get { return IndicatorSizeEnum.Medium; } }
        public IndicatorSizeEnum Annotation3DMarkupIndicatorSize
        {
            // Stored as the int of the enum. Medium is the fallback, matching the _Default
            // property above.
            get { return (IndicatorSizeEnum)Get(KEY_ANNOTATION3D_MARKUP_INDICATOR_SIZE, (int)IndicatorSizeEnum.Medium); }
            set { Set(KEY_ANNOTATION3D_MARKUP_INDICATOR_SIZE, (int)value); }
        }

        public ModelNavigationEnum Annotation3DDefaultInteraction_Default { get { return ModelNavigationEnum.Spin; } }
        public ModelNavigationEnum Annotation3DDefaultInteraction
        {
            // Spin is both the Get fallback and the _Default value; the int cast works as it does
            // for the rendering engine.
            get { return (ModelNavigationEnum)Get(KEY_ANNOTATION3D_DEFAULT_INTERACTION, (int)ModelNavigationEnum.Spin); }
            set { Set(KEY_ANNOTATION3D_DEFAULT_INTERACTION, (int)value); }
        }

        public bool Annotation3DShowRotationCenter_Default { get { return true; } }
        public bool Annotation3DShowRotationCenter
        {
            // Field-backed: the getter returns the field and the setter mirrors the value into the
            // store.
            get { return s_bAnnotation3DShowRotationCenter; }
            set { s_bAnnotation3DShowRotationCenter = value; Set(KEY_ANNOTATION3D_SHOW_ROTATION_CENTER, value); }
        }

        public bool Annotation3DShowOrientationAxis_Default { get { return true; } }
        public bool Annotation3DShowOrientationAxis
        {
            get { return s_bAnnotation3DShowOrientationAxis; }
            // Same field-backed pattern as the rotation-center setting.
            set { s_bAnnotation3DShowOrientationAxis = value; Set(KEY_ANNOTATION3D_SHOW_ORIENTATION_AXIS, value); }
        }
        public bool Annotation3DZoomOnSelection_Default { get { return true; } }
        public bool Annotation3DZoomOnSelection
        {
            get { return s_bAnnotation3DZoomOnSelection; }
            // Field-backed; the store is written on set but not read here.
            set { s_bAnnotation3DZoomOnSelection = value; Set(KEY_ANNOTATION3D_ZOOM_ON_SELECTION, value); }
        }

        public bool Annotation3DAutohideOcclusions_Default { get { return true; } }
        public bool Annotation3DAutohideOcclusions
        {
            get { return s_bAnnotation3DAutohideOcclusions; }
            // Field-backed; the store is written on set but not read here.
            set { s_bAnnotation3DAutohideOcclusions = value; Set(KEY_ANNOTATION3D_AUTOHIDE_OCCLUSIONS, value); }
        }

        /// <summary>
        /// Builds a new BBColor from the ARGB int constant on each call, rather than holding a
        /// shared color object.
        /// </summary>
        public BBColor Annotation3DSelectionColor_Default { get { return BBColor.FromArgb(DEFAULT_ANNOTATION3D_SELECTION_COLOR); } }
        public BBColor Annotation3DSelectionColor
        {
            get { return s_oAnnotation3DSelectionColor; }
            // The field keeps the color object while the store receives only its ARGB int from
            // ToArgb. A later load must go through BBColor.FromArgb to rebuild the color.
            set { s_oAnnotation3DSelectionColor = value; Set(KEY_ANNOTATION3D_SELECTION_COLOR, value.ToArgb()); }
        }

        public BBColor Annotation3DBBoxColor_Default { get { return BBColor.FromArgb(DEFAULT_ANNOTATION3D_BBOX_COLOR); } }
        public BBColor Annotation3DBBoxColor
        {
            get { return s_oAnnotation3DBBoxColor; }
            // Same split as the selection color: the getter returns the field and the store holds
            // ToArgb of the value.
            set { s_oAnnotation3DBBoxColor = value; Set(KEY_ANNOTATION3D_BBOX_COLOR, value.ToArgb()); }
        }

        /// <summary>
        /// Uses a named constant, not a literal, so the default lives in one place.
        /// </summary>
        public bool Annotation3DShowBBox_Default { get { return DEFAULT_ANNOTATION3D_SHOW_BBOX; } }
        public bool Annotation3DShowBBox
        {
            get { return s_bAnnotation3DShowBBox; }
            // Field-backed like the other show flags above.
            set { s_bAnnotation3DShowBBox = value; Set(KEY_ANNOTATION3D_SHOW_BBOX, value); }
        }

        public bool Annotation3DShowToolbar_Default { get { return DEFAULT_ANNOTATION3D_SHOW_TOOLBAR; } }
        public bool Annotation3DShowToolbar
        {
            // Store-backed. The fallback is the same constant the _Default property returns, so
            // both report the same value when nothing is stored.
            get { return Get(KEY_ANNOTATION3D_SHOW_TOOLBAR, DEFAULT_ANNOTATION3D_SHOW_TOOLBAR); }
            set { Set(KEY_ANNOTATION3D_SHOW_TOOLBAR, value); }
        }

        public bool Annotation3DShowMarkupIndicators_Default { get { return DEFAULT_ANNOTATION3D_SHOW_MARKUP_INDICATORS; } }
        public bool Annotation3DShowMarkupIndicators
        {
            get { return Get(KEY_ANNOTATION3D_SHOW_MARKUP_INDICATORS, DEFAULT_ANNOTATION3D_SHOW_MARKUP_INDICATORS); }
            set { Set(KEY_ANNOTATION3D_SHOW_MARKUP_INDICATORS, value); }
        }

        public float Annotation3DViewTransitionTime_Default { get { return DEFAULT_ANNOTATION3D_VIEW_TRANSITION_TIME; } }
        public float Annotation3DViewTransitionTime
        {
            // A float setting; Get and Set are used with the float overload here, unlike the
            // int-cast enums.
            get { return Get(KEY_ANNOTATION3D_VIEW_TRANSITION_TIME, DEFAULT_ANNOTATION3D_VIEW_TRANSITION_TIME); }
            set { Set(KEY_ANNOTATION3D_VIEW_TRANSITION_TIME, value); }
        }

        /// <summary>
        /// When off, views change at once instead of animating over the transition time.
        /// </summary>
        public bool Annotation3DViewtransitions
        {
            // Has no _Default companion property. Its fallback constant is used only in this
            // getter.
            get { return Get(KEY_ANNOTATION3D_VIEW_TRANSITIONS, DEFAULT_ANNOTATION3D_VIEW_TRANSITIONS); }
            set { Set(KEY_ANNOTATION3D_VIEW_TRANSITIONS, value); }
        }

        public FrameRateEnum Annotation3DAnimationFrameRate_Default { get { return DEFAULT_ANNOTATION3D_ANIMATION_FRAMERATE; } }
        public FrameRateEnum Annotation3DAnimationFrameRate
        {
            // The FrameRateEnum constant is cast to int for storage and the result cast back, the
            // same round trip as the other enum settings.
            get { return (FrameRateEnum)Get(KEY_ANNOTATION3D_ANIMATION_FRAMERATE, (int)DEFAULT_ANNOTATION3D_ANIMATION_FRAMERATE); }
            set { Set(KEY_ANNOTATION3D_ANIMATION_FRAMERATE, (int)value); }
        }

        public float Annotation3DAnimationRotateTime_Default { get { return DEFAULT_ANNOTATION3D_ANIMATION_ROTATE_TIME; } }
        public float Annotation3DAnimationRotateTime
        {
            // The rotate animation is described by three separate keys: time, loop and reverse.
            // Each is read on its own with its own constant fallback.
            get { return Get(KEY_ANNOTATION3D_ANIMATION_ROTATE_TIME, DEFAULT_ANNOTATION3D_ANIMATION_ROTATE_TIME); }
            set { Set(KEY_ANNOTATION3D_ANIMATION_ROTATE_TIME, value); }
        }

        public bool Annotation3DAnimationRotateLoop_Default { get { return DEFAULT_ANNOTATION3D_ANIMATIONROTATE_LOOP; } }
        public bool Annotation3DAnimationRotateLoop
        {
            // Loop flag for the rotate animation, independent of the reverse flag below.
            get { return Get(KEY_ANNOTATION3D_ANIMATIONROTATE_LOOP, DEFAULT_ANNOTATION3D_ANIMATIONROTATE_LOOP); }
            set { Set(KEY_ANNOTATION3D_ANIMATIONROTATE_LOOP, value); }
        }

        public bool Annotation3DAnimationRotateReverse_Default { get { return DEFAULT_ANNOTATION3D_ANIMATIONROTATE_REVERSE; } }
        public bool Annotation3DAnimationRotateReverse
        {
            // Reverse flag for the rotate animation; the Get fallback matches the _Default
            // property.
            get { return Get(KEY_ANNOTATION3D_ANIMATIONROTATE_REVERSE, DEFAULT_ANNOTATION3D_ANIMATIONROTATE_REVERSE); }
            set { Set(KEY_ANNOTATION3D_ANIMATIONROTATE_REVERSE, value); }
        }

        public float Annotation3DAnimationCycleViewsTime_Default { get { return DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME; } }
        public float Annotation3DAnimationCycleViewsTime
        {
            // The cycle-views animation keeps its own time, loop and reverse keys, separate from
            // the rotate animation's keys.
            get { return Get(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME, DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME); }
            set { Set(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME, value); }
        }

        public bool Annotation3DAnimationCycleViewsLoop_Default { get { return DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP; } }
        public bool Annotation3DAnimationCycleViewsLoop
        {
            // Loop flag for the cycle-views animation, stored under its own key.
            get { return Get(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP, DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP); }
            set { Set(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP, value); }
        }

        public bool Annotation3DAnimationCycleViewsReverse_Default { get { return DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE; } }
        public bool Annotation3DAnimationCycleViewsReverse
        {
            // Reverse flag for the cycle-views animation, stored under its own key.
            get { return Get(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE, DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE); }
            set { Set(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE, value); }
        }

        public BBColor Annotation3DAddBackgroundColor_Default { get { return BBColor.FromArgb(DEFAULT_ANNOTATION3D_ADD_BACKGROUND_COLOR); } }
        public BBColor Annotation3DAddBackgroundColor
        {
            // Unlike the selection and box colors, this color is not field-backed. The stored ARGB
            // int, or the default constant, is turned into a new BBColor on every read.
            get { return BBColor.FromArgb(Get(KEY_ANNOTATION3D_ADD_BACKGROUND_COLOR, DEFAULT_ANNOTATION3D_ADD_BACKGROUND_COLOR)); }
            set { Set(KEY_ANNOTATION3D_ADD_BACKGROUND_COLOR, value.ToArgb()); }
        }

        public int Annotation3DAddLightingMode_Default { get { return DEFAULT_ANNOTATION3D_ADD_LIGHTING_MODE; } }
        public int Annotation3DAddLightingMode
        {
            // Kept as a plain int with no enum cast, so any int round-trips unchanged.
            get { return Get(KEY_ANNOTATION3D_ADD_LIGHTING_MODE, DEFAULT_ANNOTATION3D_ADD_LIGHTING_MODE); }
            set { Set(KEY_ANNOTATION3D_ADD_LIGHTING_MODE, value); }
        }

        public int Annotation3DRenderMode_Default { get { return DEFAULT_ANNOTATION3D_ADD_RENDER_MODE; } }
        public int Annotation3DRenderMode
        {
            // The key and default constant are named ..._ADD_RENDER_MODE although the property is
            // Annotation3DRenderMode. Search by the key name when tracing where this value is
            // read.
            get { return Get(KEY_ANNOTATION3D_ADD_RENDER_MODE, DEFAULT_ANNOTATION3D_ADD_RENDER_MODE); }
            set { Set(KEY_ANNOTATION3D_ADD_RENDER_MODE, value); }
        }

        /// <summary>
        /// The literal 5 appears here and again as the getter's fallback; the two must be kept
        /// equal by hand.
        /// </summary>
        public int SignaturePasswordTimeout_Default { get { return 5; } }
        /// <summary>
        /// The number of minutes the private key password is cached for.
        /// </summary>
        public int SignaturePasswordTimeout
        {
            // A plain int with no range check; zero or a negative value is stored and returned as
            // given.
            get { return Get(KEY_SIGNATURE_PASSWORD_TIMEOUT, 5); }
            set { Set(KEY_SIGNATURE_PASSWORD_TIMEOUT, value); }
        }

        public string SignatureDigitalIDsPath_Default { get { return DEFAULT_SIGNATURE_DIGITAL_IDS_PATH; } }
        /// <summary>
        /// The path to the ODB file containing the digital IDs. If we are storing to the users data folder we just store the relative path, otherwise
        /// we store the full path of where we found the file.
        /// </summary>
        public string SignatureDigitalIDsPath
        {
            get
            {
                // Starts from the stored value, or the default constant when nothing is stored.
                // The default also goes through the rooted check below.
                var idpath = Get(KEY_SIGNATURE_DIGITAL_IDS_PATH, DEFAULT_SIGNATURE_DIGITAL_IDS_PATH);
                // A bare file name, which the setter stores for files in the user data folder, is
                // not rooted. It is rebuilt into a full path under USER_DATA_FOLDER by the
                // resolver. A rooted path is returned unchanged.
                if (!Path.IsPathRooted(idpath))
                    idpath = PDFFactory.Worker.GetPDFPathResolver().GetFullPath(USER_DATA_FOLDER, idpath);
                return idpath;
            }
            set
            {
                // Compares only the directory part of the new value with USER_DATA_FOLDER, using
                // the resolver's ComparePaths rather than plain string equality. On a match only
                // the file name is stored, so the getter can rebuild it under the same folder.
                if (PDFFactory.Worker.GetPDFPathResolver().ComparePaths(Path.GetDirectoryName(value), USER_DATA_FOLDER))
                    Set(KEY_SIGNATURE_DIGITAL_IDS_PATH, Path.GetFileName(value));
                else
                    Set(KEY_SIGNATURE_DIGITAL_IDS_PATH, value);
            }
        }

        public string SignatureTrustedIdentitiesPath_Default { get { return DEFAULT_SIGNATURE_TRUSTED_IDENTITIES_PATH; } }
        /// <summary>
        /// The path to the ODB file containing the trusted identities. If we are storing to the users data folder we just store the relative path, otherwise
        /// we store the full path of where we found the file.
        /// </summary>
        public string SignatureTrustedIdentitiesPath
        {
            get
            {
                // Same storage rule as the digital IDs path: a relative or bare stored name is
                // resolved under USER_DATA_FOLDER on read.
                var trustpath = Get(KEY_SIGNATURE_TRUSTED_IDENTITIES_PATH, DEFAULT_SIGNATURE_TRUSTED_IDENTITIES_PATH);
                if (!Path.IsPathRooted(trustpath))
                    trustpath = PDFFactory.Worker.GetPDFPathResolver().GetFullPath(USER_DATA_FOLDER, trustpath);
                return trustpath;
            }
            set
            {
                // Same split as the digital IDs setter: a file in the user data folder is stored
                // by name only, and any other path is stored in full.
                if (PDFFactory.Worker.GetPDFPathResolver().ComparePaths(Path.GetDirectoryName(value), USER_DATA_FOLDER))
                    Set(KEY_SIGNATURE_TRUSTED_IDENTITIES_PATH, Path.GetFileName(value));
                else
                    Set(KEY_SIGNATURE_TRUSTED_IDENTITIES_PATH, value);
            }
        }

        public AlgorithmEnum SignatureAlgorithm_Default { get { return AlgorithmEnum.SHA256; } }
        /// <summary>
        /// The hash algorithm used to create the signature
        /// </summary>
        public AlgorithmEnum SignatureAlgorithm
        {
            // SHA256 is the fallback both here and in the _Default property. The enum is stored as
            // its int value.
            get { return (AlgorithmEnum)Get(KEY_SIGNATURE_ALGORITHM, (int)AlgorithmEnum.SHA256); }
            set { Set(KEY_SIGNATURE_ALGORITHM, (int)value); }
        }

        public bool AllowEditsToSignedFiles_Default { get { return false; } }
        /// <summary>
        /// Allow changes to the application for signed files.
        /// </summary>
        public bool AllowEditsToSignedFiles
        {
            // False when nothing is stored, matching AllowEditsToSignedFiles_Default.
            get { return Get(KEY_ALLOW_EDITS_TO_SIGNED_FILES, false); }
            set { Set(KEY_ALLOW_EDITS_TO_SIGNED_FILES, value); }
        }

        public int SnapshotResolution_Default { get { return DEFAULT_SNAPSHOT_RESOLUTION; } }
        public int SnapshotResolution
        {
            // Fallback comes from a constant shared with the _Default property.
            get { return Get(KEY_SNAPSHOT_RESOLUTION, DEFAULT_SNAPSHOT_RESOLUTION); }
            set { Set(KEY_SNAPSHOT_RESOLUTION, value); }
        }

        public bool SnapshotTakeVector_Default { get { return true; } }
        public bool SnapshotTakeVector
        {
            // Stored under KEY_TAKE_VECTOR_SNAPSHOT; the key name does not follow the property
            // name.
            get { return Get(KEY_TAKE_VECTOR_SNAPSHOT, true); }
            set { Set(KEY_TAKE_VECTOR_SNAPSHOT, value); }
        }

        public bool SnapshotIncludeMarkups_Default { get { return true; } }
        public bool SnapshotIncludeMarkups
        {
            // True when nothing is stored, matching the _Default property.
            get { return Get(KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS, true); }
            set { Set(KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS, value); }
        }

        public bool SnapshotIncludeMarkupsFromSpaces_Default { get { return false; } }
        public bool SnapshotIncludeMarkupsFromSpaces
        {
            // Separate from SnapshotIncludeMarkups and false by default. Each flag is read on its
            // own here; neither getter looks at the other.
            get { return Get(KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS_FROM_SPACES, false); }
            set { Set(KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS_FROM_SPACES, value); }
        }


        public bool ScanningTwainEnabled_Default { get { return true; } }
        public bool ScanningTwainEnabled
        {
            // True when nothing is stored.
            get { return Get(KEY_TWAIN_ENABLED, true); }
            set { Set(KEY_TWAIN_ENABLED, value); }
        }

        public bool SpellingEnableSpellCheck_Default { get { return true; } }
        public bool SpellingEnableSpellCheck
        {
            get { return Get(KEY_SPELLING_ENABLE_SPELL_CHECK, true); }
            set { Set(KEY_SPELLING_ENABLE_SPELL_CHECK, value); }
        }

        public bool SpellingCheckUppercase_Default { get { return false; } }
        public bool SpellingCheckUppercase
        {
            // False when nothing is stored, matching the _Default property.
            get { return Get(KEY_SPELLING_CHECK_UPPERCASE, false); }
            set { Set(KEY_SPELLING_CHECK_UPPERCASE, value); }
        }

        public int SpellingSpellCheckColor_Default { get { return DEFAULT_SPELLING_SPELL_CHECK_COLOR; } }
        public int SpellingSpellCheckColor
        {
            // Kept as a raw int rather than a BBColor, unlike the 3D annotation colors, so no ARGB
            // conversion happens here.
            get { return Get(KEY_SPELLING_SPELL_CHECK_COLOR, DEFAULT_SPELLING_SPELL_CHECK_COLOR); }
            set { Set(KEY_SPELLING_SPELL_CHECK_COLOR, value); }
        }

        public string SpellingDictionary_Default { get { return DEFAULT_SPELLING_DICTIONARY; } }
        public string SpellingDictionary
        {
            // A string setting whose fallback is the DEFAULT_SPELLING_DICTIONARY constant.
            get { return Get(KEY_SPELLING_DICTIONARY, DEFAULT_SPELLING_DICTIONARY); }
            set { Set(KEY_SPELLING_DICTIONARY, value); }
        }

        /// <summary>
        /// Used to get the list of custom words of a dictionary. The words are stored with a count key for the number of words
        /// and a prefix key + the index for each custom word.
        /// </summary>
        /// <returns>An array of all custom words, or null if there are none.</returns>
        public string[] GetSpellingCustomWords(string pDictionary)
        {
            // The count key is the count prefix joined directly to the dictionary name, so each
            // dictionary keeps its own word count.
            var key = KEY_SPELLING_CUSTOM_WORD_COUNT + pDictionary;
            // Zero is the fallback, so a dictionary that never had words saved reads as having
            // none.
            var count = (int)Get(key, 0);
            if (count == 0)
                return null;
            string[] words = new string[count];
            for (int i = 0; i < count; i++)
            {
                // Each word sits under the word prefix, then the dictionary name, then the index.
                // For dictionary "en" with a count of 2, the keys read are prefix+"en0" and
                // prefix+"en1". A missing entry yields "".
                words[i] = (string)Get(KEY_SPELLING_CUSTOM_WORD_PREFIX + pDictionary + i.ToString(), "");
            }

            return words;
        }

        /// <summary>
        /// Sets the list of custom words.
        /// </summary>
        /// <param name="pWords">An array of all custom words.</param>
        public void SetSpellingCustomWords(string pDictionary, string[] pWords)
        {
            // pWords must not be null, since its Length is read before anything is written.
            var count = pWords.Length;
            // The count is written first and bounds what GetSpellingCustomWords reads. When a
            // shorter list replaces a longer one, the old higher-index entries stay in the store
            // but are never read.
            Set(KEY_SPELLING_CUSTOM_WORD_COUNT + pDictionary, count);
            for (int i = 0; i < count; i++)
            {
                // Uses the same prefix + dictionary + index key layout that GetSpellingCustomWords
                // reads.
                Set(KEY_SPELLING_CUSTOM_WORD_PREFIX + pDictionary + i.ToString(), pWords[i]);
            }
        }

        public void AddSpellingCustomWord(string pDictionary, string pWord)
        {
            var key = KEY_SPELLING_CUSTOM_WORD_COUNT + pDictionary;
            // Reads the current count with 0 as the fallback, so the first word added to a new
            // dictionary goes to index 0.
            var count = (int)Get(key, 0);
            // No duplicate check is made, so adding the same word twice fills two slots.
            count++;
            // Writes the new count before the word. With a stored count of 3, the count becomes 4
            // and the word is saved at index 3, which is the old count.
            Set(KEY_SPELLING_CUSTOM_WORD_COUNT + pDictionary, count);
            // The index count - 1 is the slot just past the previous last word, so earlier words
            // are never overwritten.
            Set(KEY_SPELLING_CUSTOM_WORD_PREFIX + pDictionary + (count - 1).ToString(), pWord);
        }

        public int SpellingMarkupColor_Default { get { return DEFAULT_SPELLING_MARKUP_COLOR; } }
        public int SpellingMarkupColor
        {
            // Raw int color, handled the same way as the spell check color.
            get { return Get(KEY_SPELLING_MARKUP_COLOR, DEFAULT_SPELLING_MARKUP_COLOR); }
            set { Set(KEY_SPELLING_MARKUP_COLOR, value); }
        }

        public bool SpellingMarkupPlaceSuggestions_Default { get { return false; } }
        public bool SpellingMarkupPlaceSuggestions
        {
            // False when nothing is stored.
            get { return Get(KEY_SPELLING_MARKUP_PLACE_SUGGESTIONS, false); }
            set { Set(KEY_SPELLING_MARKUP_PLACE_SUGGESTIONS, value); }
        }

        public bool StartupStartPage_Default { get { return true; } }
        public bool StartupStartPage
        {
            // True when nothing is stored, matching StartupStartPage_Default.
            get { return Get(KEY_STARTUP_STARTPAGE, true); }
            set { Set(KEY_STARTUP_STARTPAGE, value); }
        }

        public bool StartupShowRecentFilesOnOpen_Default { get { return false; } }
        /// <summary>
        /// Whether or not to show recent files on start up.
        /// </summary>
        public bool StartupShowRecentFilesOnOpen
        {
            // False when nothing is stored.
            get { return Get(KEY_STARTUP_SHOW_RECENTS_ON_OPEN, false); }
            set { Set(KEY_STARTUP_SHOW_RECENTS_ON_OPEN, value); }
        }

        public bool StartupReopenFilesFromLastSession_Default { get { return false; } }
        /// <summary>
        /// Whether or not to reopen files from the last session
        /// </summary>
        public bool StartupReopenFilesFromLastSession
        {
            // False when nothing is stored.
            get { return Get(KEY_STARTUP_REOPEN_FILES_LAST_SESSION, false); }
            set { Set(KEY_STARTUP_REOPEN_FILES_LAST_SESSION, value); }
        }

        public string StartupOpenOnStartupPath_Default { get { return ""; } }
        /// <summary>
        /// The path to the file to open upon start up
        /// </summary>
        public string StartupOpenOnStartupPath
        {
            // Falls back to an empty string rather than null when no path is stored.
            get { return Get(KEY_STARTUP_OPEN_ON_STARTUP_PATH, ""); }
            set { Set(KEY_STARTUP_OPEN_ON_STARTUP_PATH, value); }
        }
        /// <summary>
        /// Whether or not we use multiple startpages or not.
        /// </summary>
        public bool StartupHomePages_Default { get { return false; } }
        public bool StartupHomePages
        {
            // False when nothing is stored.
            get { return Get(KEY_STARTUP_HOMEPAGES, false); }
            set { Set(KEY_STARTUP_HOMEPAGES, value); }
        }

        /// <summary>
        /// Whether a blank page opens on start-up.
        /// </summary>
        public bool StartupBlankPage_Default { get { return false; } }
        public bool StartupBlankPage
        {
            // False when nothing is stored.
            get { return Get(KEY_STARTUP_BLANKPAGE, false); }
            set { Set(KEY_STARTUP_BLANKPAGE, value); }
        }

        /// <summary>
        /// The order of the start-up rows as the start-up preference panel lists them, one of the
        /// six orderings, 0 to 5; 0 is the default order.
        /// </summary>
        public int StartupPositions_Default { get { return 0; } }
        public int StartupPositions
        {
            // The getter and setter do not enforce the 0 to 5 range; any int is stored and
            // returned as given.
            get { return Get(KEY_STARTUP_POSITIONS, 0); }
            set { Set(KEY_STARTUP_POSITIONS, value); }
        }


        public int StartupNewsRefreshInterval_Default { get { return 1; } }
        public int StartupNewsRefreshInterval
        {
            // Fallback 1, matching the _Default property; the unit is set by whatever reads this
            // value.
            get { return Get(KEY_STARTUP_NEWSREFRESHINTERVAL, 1); }
            set { Set(KEY_STARTUP_NEWSREFRESHINTERVAL, value); }
        }

        public bool StartupGoogleSearchPDF_Default { get { return false; } }
        public bool StartupGoogleSearchPDF
        {
            // False when nothing is stored.
            get { return Get(KEY_STARTUP_GOOGLE_SEARCH_PDF, false); }
            set { Set(KEY_STARTUP_GOOGLE_SEARCH_PDF, value); }
        }

        public bool WebFocusOnNewTab_Default { get { return true; } }
        public bool WebFocusOnNewTab
        {
            // True when nothing is stored.
            get { return Get(KEY_WEB_FOCUS_ON_NEW_TAB, true); }
            set { Set(KEY_WEB_FOCUS_ON_NEW_TAB, value); }
        }

        public bool WebOpenPDFSplitView_Default { get { return true; } }
        public bool WebOpenPDFSplitView
        {
            // True when nothing is stored.
            get { return Get(KEY_WEB_OPEN_PDF_SPLIT_VIEW, true); }
            set { Set(KEY_WEB_OPEN_PDF_SPLIT_VIEW, value); }
        }

        public bool WebUseStandardFavorites_Default { get { return false; } }
        /// <summary>
        /// Whether or not to use the standard favorites instead of the user's custom browser favorites
        /// </summary>
        public bool WebUseStandardFavorites
        {
            // False when nothing is stored.
            get { return Get(KEY_WEB_USE_STANDARD_FAVORITES, false); }
            set { Set(KEY_WEB_USE_STANDARD_FAVORITES, value); }
        }
        public string WebStandardFavoritesPath_Default { get { return ""; } }
        /// <summary>
        /// The path to the standard favorites
        /// </summary>
        public string WebStandardFavoritesPath
        {
            // Empty string when nothing is stored. This getter does not check
            // WebUseStandardFavorites.
            get { return Get(KEY_WEB_STANDARD_FAVORITES_PATH, ""); }
            set { Set(KEY_WEB_STANDARD_FAVORITES_PATH, value); }
        }

        public bool WebShowScriptErrors_Default { get { return false; } }
        public bool WebShowScriptErrors
        {
            // False when nothing is stored.
            get { return Get(KEY_WEB_SHOW_SCRIPT_ERRORS, false); }
            set { Set(KEY_WEB_SHOW_SCRIPT_ERRORS, value); }
        }

        public bool WebShowActionURIInTab_Default { get { return true; } }
        public bool WebShowActionURIInTab
        {
            // True when nothing is stored.
            get { return Get(KEY_WEB_SHOW_ACTION_URI_IN_TAB, true); }
            set { Set(KEY_WEB_SHOW_ACTION_URI_IN_TAB, value); }
        }

        public bool WebUseGpu
        {
            // Has no _Default companion property; true is the only default, held in this getter.
            get { return Get(KEY_WEB_USE_GPU, true); }
            set { Set(KEY_WEB_USE_GPU, value); }
        }

        public bool WebEnableGpuOptimizations
        {
            // No _Default companion; true when nothing is stored.
            get { return Get(KEY_WEB_ENABLE_GPU_OPTIMIZATIONS, true); }
            set { Set(KEY_WEB_ENABLE_GPU_OPTIMIZATIONS, value); }
        }

        public bool WebEnableNativeGpuMemoryBuffers
        {
            // No _Default companion; false when nothing is stored, unlike the two GPU flags above.
            get { return Get(KEY_WEB_ENABLE_GPU_MEM_BUFFERS, false); }
            set { Set(KEY_WEB_ENABLE_GPU_MEM_BUFFERS, value); }
        }

        public bool MarkupSummaryExcludeFilteredMarkups_Default { get { return true; } }
        public bool MarkupSummaryExcludeFilteredMarkups
        {
            // True when nothing is stored.
            get { return Get(KEY_EXCLUDE_FILTERED_MARKUPS, true); }
            set { Set(KEY_EXCLUDE_FILTERED_MARKUPS, value); }
        }

        public bool MarkupSummaryExcludeHiddenColumns_Default { get { return true; } }
        public bool MarkupSummaryExcludeHiddenColumns
        {
            // The key is KEY_EXCLUDE_FILTERED_COLUMNS although the property speaks of hidden
            // columns.
            get { return Get(KEY_EXCLUDE_FILTERED_COLUMNS, true); }
            set { Set(KEY_EXCLUDE_FILTERED_COLUMNS, value); }
        }

        public bool MarkupSummaryFormatNumbers_Default { get { return true; } }
        public bool MarkupSummaryFormatNumbers
        {
            // True when nothing is stored.
            get { return Get(KEY_FORMAT_NUMBERS, true); }
            set { Set(KEY_FORMAT_NUMBERS, value); }
        }

        public bool MarkupSummaryIncludeReplies
        {
            // These three include flags have no _Default companions; each falls back to true.
            get { return Get(KEY_INCLUDE_REPLIES, true); }
            set { Set(KEY_INCLUDE_REPLIES, value); }
        }

        public bool MarkupSummaryIncludeFullStatusHistory
        {
            // True when nothing is stored.
            get { return Get(KEY_INCLUDE_FULL_STATUS_HISTORY, true); }
            set { Set(KEY_INCLUDE_FULL_STATUS_HISTORY, value); }
        }

        public bool MarkupSummaryIncludeStatusAuthorAndTime
        {
            // True when nothing is stored.
            get { return Get(KEY_INCLUDE_STATUS_AUTHOR_AND_TIME, true); }
            set { Set(KEY_INCLUDE_STATUS_AUTHOR_AND_TIME, value); }
        }

        public bool MarkupSummaryAppendToCurrentPDF_Default { get { return false; } }
        public bool MarkupSummaryAppendToCurrentPDF
        {
            // False when nothing is stored.
            get { return Get(KEY_MARKUP_SUMMARY_APPEND_TO_CURRENT_PDF, false); }
            set { Set(KEY_MARKUP_SUMMARY_APPEND_TO_CURRENT_PDF, value); }
        }

        public bool MarkupSummaryUseCurrentColumnWidths_Default { get { return true; } }
        public bool MarkupSummaryUseCurrentColumnWidths
        {
            // True when nothing is stored.
            get { return Get(KEY_MARKUP_SUMMARY_USE_CURRENT_COLUMN_WIDTHS, true); }
            set { Set(KEY_MARKUP_SUMMARY_USE_CURRENT_COLUMN_WIDTHS, value); }
        }

        public float MarkupSummaryLeftMargin_Default { get { return 0.5f; } }
        public float MarkupSummaryLeftMargin
        {
            // The literal 0.5f is repeated in the _Default property, so both must change together.
            get { return Get(KEY_MARKUP_SUMMARY_LEFT_MARGIN, 0.5f); }
            set { Set(KEY_MARKUP_SUMMARY_LEFT_MARGIN, value); }
        }

        public float MarkupSummaryTopMargin_Default { get { return DEFAULT_MARKUP_SUMMARY_TOP_MARGIN; } }
        public float MarkupSummaryTopMargin
        {
            // Only the top margin takes its default from a named constant; the left, right and
            // bottom margins use the literal 0.5f.
            get { return Get(KEY_MARKUP_SUMMARY_TOP_MARGIN, DEFAULT_MARKUP_SUMMARY_TOP_MARGIN); }
            set { Set(KEY_MARKUP_SUMMARY_TOP_MARGIN, value); }
        }

        public float MarkupSummaryRightMargin_Default { get { return 0.5f; } }
        public float MarkupSummaryRightMargin
        {
            // The literal 0.5f is repeated in the _Default property.
            get { return Get(KEY_MARKUP_SUMMARY_RIGHT_MARGIN, 0.5f); }
            set { Set(KEY_MARKUP_SUMMARY_RIGHT_MARGIN, value); }
        }

        public float MarkupSummaryBottomMargin_Default { get { return 0.5f; } }
        public float MarkupSummaryBottomMargin
        {
            // The literal 0.5f is repeated in the _Default property.
            get { return Get(KEY_MARKUP_SUMMARY_BOTTOM_MARGIN, 0.5f); }
            set { Set(KEY_MARKUP_SUMMARY_BOTTOM_MARGIN, value); }
        }

        /// <summary>
        /// Returns false and reads no store key.
        /// </summary>
        public bool MarkupSummaryCreateHyperlinks_Default { get { return false; } }
    }
}
