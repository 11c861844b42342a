/*
 * Holds one named preset of document-comparison settings: it reads the preset from an XML element,
 * writes it back through an XmlWriter, copies it for history, and compares it with another
 * settings model to flag edits. New items start from the current APreferences.Keg values. FromXML
 * then applies whatever elements the stored XML holds and uses built-in constants for any element
 * that is absent. Public setters mark the item dirty and raise change notifications through the
 * weak notifier base. Construction, loading and cloning mostly write the backing fields directly,
 * so they raise no notifications. The display text adds an asterisk when the item is active and
 * differs from the model it is checked against, and ResetToDefaults picks preset-specific
 * detection values from PresetIndex.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Windows.Dialogs.CompareDocuments {
    /// <summary>
    /// The debugger shows the preset name and IsHardcoded flag. The class is exposed as
    /// IComparisonSettingsModel, and RaisePropertyChanged comes from the
    /// WeakPropertyChangedNotifier base.
    /// </summary>
    [DebuggerDisplay("ComparisonSettingsItem {Name}, Hardcoded: {IsHardcoded}")]
    internal class ComparisonSettingsItem : WeakPropertyChangedNotifier, IComparisonSettingsModel {

        /// <summary>
        /// XML element names shared by LoadUserSettings and SaveUserSettings. Renaming one stops
        /// existing stored presets from loading that value, because the reader looks elements up by
        /// these exact names. Several constants are also passed to RaisePropertyChanged, so for
        /// those a rename changes the notified property name as well.
        /// </summary>
        private const string KEY_COMPARE_GRID = "CompareGrid";
        private const string KEY_COMPARE_SENSITIVITY = "CompareSensitivity";
        private const string KEY_COMPARE_DENSITY = "CompareDensity";
		private const string KEY_COMPARE_AUTO_ALIGN = "CompareAutoAlign";
		private const string KEY_COMPARE_OFFSET_X = "CompareOffsetX";
		private const string KEY_COMPARE_OFFSET_Y = "CompareOffsetY";
        private const string KEY_COMPARE_TYPE = "CompareType";
        private const string KEY_COMPARE_PROXIMITY_RANGE = "CompareProxRange";
        private const string KEY_COMPARE_RENDER_DPI = "RenderDPI";
        private const string KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS = "IncludeFlattenedMarkups";
        private const string KEY_COMPARE_RENDER_MARKUPS = "RenderMarkups";
        private const string KEY_COMPARE_MARGIN_IGNORE = "Margin";
        private const string KEY_COMPARE_MARKUP_COLOR = "MarkupColor";
        private const string KEY_COMPARE_MARKUP_FILL_COLOR = "MarkupFillColor";
        private const string KEY_COMPARE_MARKUP_FILL_OPACITY = "MarkupOpacity";
        private const string KEY_COMPARE_MARKUP_LINE_OPACITY = "MarkupLineOpacity";
        private const string KEY_COMPARE_MARKUP_WIDTH = "MarkupWidth";
        private const string KEY_COMPARE_MARKUP_CLOUD = "MarkupCloud";
        private const string KEY_COMPARE_MARKUP_LOCK = "MarkupLock";
        private const string KEY_COMPARE_MARKUP_SUBJECT = "MarkupSubject";
        private const string KEY_COMPARE_MARKUP_APPLY = "MarkupApply";
        private const string KEY_COMPARE_BATCH_MARKUP_APPLY = "MarkupBatchApply";
        private const string KEY_COMPARE_USE_CUSTOM_SAVE_PATH = "UseCustomSavePath";
        private const string KEY_COMPARE_CUSTOM_SAVE_PATH = "CustomSavePath";
        private const string KEY_COMPARE_FILE_SUFFIX = "FileSuffix";

		/// <summary>
		/// Built-in fallbacks used only when an element is absent from the stored XML. They are
		/// static readonly because Color.ToArgb and the translated strings are not compile-time
		/// constants. The strings are read once, when the type initialises.
		/// </summary>
		private static readonly int DEFAULT_COMPARE_MARKUP_COLOR = Color.Red.ToArgb();
		private static readonly int DEFAULT_COMPARE_MARKUP_FILL_COLOR = Color.OrangeRed.ToArgb();
		private static readonly string DEFAULT_COMPARE_MARKUP_SUBJECT = CoreLoc.Translated.StrBlendModeDifference;
        private static readonly string DEFAULT_COMPARE_FILE_SUFFIX = CoreLoc.Translated.Str_Diff;

        /// <summary>
        /// Backing fields for the public properties. The constructors, the copy constructor and
        /// LoadUserSettings assign most of them directly, which skips the dirty flag and change
        /// notifications that the setters apply.
        /// </summary>
        private string m_sName;
        /// <summary>
        /// True after any setter changes a value. It is cleared by SetupNew and both Save
        /// overloads, and it is set or cleared from outside through IsDirty.
        /// </summary>
        private bool m_bDirty;
        /// <summary>
        /// Only the MarkupColorInt and MarkupFillColorInt setters read this flag. While it is true
        /// they change the color without setting m_bDirty. The other setters ignore it.
        /// </summary>
        private bool m_bInitialLoading;
        private float m_fGridSize;
        private int m_iSensitivity;
        private int m_iDensityThreshold;
		private bool m_bCompareAutoAlign;
		private float m_fCompareOffsetX;
		private float m_fCompareOffsetY;
		private int m_iProxDetect;
        private int m_iDpi;
        private bool m_bIncludeFlattenedMarkups;
        private bool m_bRenderMarkups;
        private float m_fMarginIgnore;
        private Color m_oMarkupColor;
        private Color m_oMarkupFillColor;
        private int m_iMarkupFillOpacity;
        private float m_fMarkupWidth;
        private bool m_bMarkupCloud;
        private bool m_bMarkupLock;
        private string m_sMarkupSubject;
        private int m_iBatchMarkupApply;
        private bool m_bUseCustomSavePath;
        private string m_sCustomSavePath;
        private string m_sFileSuffix;
        /// <summary>
        /// Backing field for MarkupApply. An enum field starts at its zero value until SetupNew,
        /// the copy constructor or LoadUserSettings assigns it.
        /// </summary>
        private MarkupApplyEnu _markupApplyMode;

        /// <summary>
        /// Values LoadUserSettings falls back to when an element is missing. SetupNew does not use
        /// them; it takes the live preference values instead.
        /// </summary>
        private const float DEFAULT_COMPARE_GRID = 0.25f;
        private const int DEFAULT_COMPARE_SENSITIVITY = 64;
        private const int DEFAULT_COMPARE_BOUND_SENSITIVITY = 10;
        private const int DEFAULT_COMPARE_DENSITY = 2;
        private const bool DEFAULT_COMPARE_AUTO_ALIGN = false;
        private const float DEFAULT_COMPARE_OFFSET_X = 0.0f;
        private const float DEFAULT_COMPARE_OFFSET_Y = 0.0f;
        private const int DEFAULT_COMPARE_TYPE = 1;
        private const int DEFAULT_COMPARE_PROXIMITY_RANGE = 1;
        private const int DEFAULT_COMPARE_RENDER_DPI = 72;
        private const bool DEFAULT_COMPARE_INCLUDE_FLATTENED_MARKUPS = false;
        private const bool DEFAULT_COMPARE_RENDER_MARKUPS = false;
        private const float DEFAULT_COMPARE_MARGIN_IGNORE = 0.0625f;
        private const int DEFAULT_COMPARE_MARKUP_FILL_OPACITY = 40;
        private const int DEFAULT_COMPARE_MARKUP_LINE_OPACITY = 100;
        private const float DEFAULT_COMPARE_MARKUP_WIDTH = 1f;
        private const bool DEFAULT_COMPARE_MARKUP_CLOUD = true;
		private const bool DEFAULT_COMPARE_MARKUP_LOCK = true;
        /// <summary>
        /// Used whenever a stored or preference MarkupApply value is not a defined MarkupApplyEnu
        /// member.
        /// </summary>
        private const MarkupApplyEnu DEFAULT_COMPARE_MARKUP_APPLY_ENU = MarkupApplyEnu.DocAandB;
        private const int DEFAULT_COMPARE_BATCH_MARKUP_APPLY = 0;
        private const bool DEFAULT_COMPARE_USE_CUSTOM_SAVE_PATH = false;
        private const string DEFAULT_COMPARE_CUSTOM_SAVE_PATH = "";


		/// <summary>
		/// Fixed detection values that SetVariableDefaults applies for the hard-coded presets.
		/// Index 1 uses the print-difference set. Index 2 mixes the print-difference sensitivity
		/// and proximity with the scan density, alignment and margin.
		/// </summary>
		private const int DEFAULT_SCAN_SENSITIVITY = 200;
        private const int DEFAULT_SCAN_DENSITY = 20;
        private const bool DEFAULT_SCAN_ALIGN = true;
        private const int DEFAULT_SCAN_PROXIMITY = 2;
        private const float DEFAULT_SCAN_MARGIN = 0.18750f;
        private const int DEFAULT_PRINT_DIF_CREATOR_SENSITIVITY = 200;
        private const int DEFAULT_PRINT_DIF_CREATOR_DENSITY = 8;
        private const int DEFAULT_PRINT_DIF_CREATOR_PROXIMITY = 2;

        /// <summary>
        /// Static fields rather than constants, read only by the index 1 branch of
        /// SetVariableDefaults.
        /// </summary>
        private static bool DEFAULT_PRINT_DIF_AUTO_ALIGN = false;
        private static float DEFAULT_PRINT_DIF_MARGIN = 0.0625f;

        /// <summary>
        /// Builds an item seeded from the current preferences, with pTypeIndex as its PresetIndex,
        /// and then applies the stored values from pXel. Element lookups are by name, so element
        /// order in the XML does not matter.
        /// </summary>
        internal static ComparisonSettingsItem FromXML(XElement pXel, int pTypeIndex) {
            var comparisonSetting = new ComparisonSettingsItem(pTypeIndex);
            if (comparisonSetting.LoadUserSettings(pXel)) {
                return comparisonSetting;
            }
            return null;
        }

        /// <summary>
        /// Lists and combo boxes that call ToString show the bare preset name, without the asterisk
        /// that DisplayText can carry.
        /// </summary>
        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// Reads each setting from a child element of pXel. A missing element takes the built-in
        /// constant. Booleans are stored as integers, and only the value 1 reads as true. Numbers
        /// are parsed with PDFUtil.NFI, the same format SaveUserSettings writes with. Errors are
        /// passed to PDFUtil.Report.Err rather than thrown, and the method still clears the loading
        /// flag and returns true.
        /// </summary>
        private bool LoadUserSettings(XElement pXel) {
            try {
                m_bInitialLoading = true;    // prevents "SettingsModified" errors

                // Kept in its own try block so that a bad name element does not stop the rest of
                // the settings from loading. Without the element, the name given at construction
                // is kept.
                try {
                    var settingName = pXel.Element(KEY_NAME);
                    Name = (null == settingName) ? m_sName : settingName.Value;
                }
                catch (Exception ex) {
                    PDFUtil.Report.Err(ex, "Problem loading ComparisonSetting - Name");
                }

                // These parses sit directly in the outer try block. A malformed value, such as
                // "abc" for CompareGrid, throws to the outer catch. Every later setting then keeps
                // the value SetupNew gave it from the preferences.
                var compareGrid = pXel.Element(KEY_COMPARE_GRID);
                m_fGridSize = (null == compareGrid) ? DEFAULT_COMPARE_GRID : float.Parse(compareGrid.Value, PDFUtil.NFI);

                var compareSensitivity = pXel.Element(KEY_COMPARE_SENSITIVITY);
                m_iSensitivity = (null == compareSensitivity) ? DEFAULT_COMPARE_SENSITIVITY : int.Parse(compareSensitivity.Value, PDFUtil.NFI);

                var compareDensity = pXel.Element(KEY_COMPARE_DENSITY);
                m_iDensityThreshold = (null == compareDensity) ? DEFAULT_COMPARE_DENSITY : int.Parse(compareDensity.Value, PDFUtil.NFI);

                var compareAutoAlign = pXel.Element(KEY_COMPARE_AUTO_ALIGN);
                // Example: "1" gives true, while "0" or "2" gives false. Text that is not an
                // integer throws and ends loading at this point.
                m_bCompareAutoAlign = (null == compareAutoAlign) ? DEFAULT_COMPARE_AUTO_ALIGN : int.Parse(compareAutoAlign.Value) == 1;

                var compareOffsetX = pXel.Element(KEY_COMPARE_OFFSET_X);
                m_fCompareOffsetX = (null == compareOffsetX) ? DEFAULT_COMPARE_OFFSET_X : float.Parse(compareOffsetX.Value, PDFUtil.NFI);

                var compareOffsetY = pXel.Element(KEY_COMPARE_OFFSET_Y);
                m_fCompareOffsetY = (null == compareOffsetY) ? DEFAULT_COMPARE_OFFSET_Y : float.Parse(compareOffsetY.Value, PDFUtil.NFI);

                var compareProxRange = pXel.Element(KEY_COMPARE_PROXIMITY_RANGE);
                m_iProxDetect = (null == compareProxRange) ? DEFAULT_COMPARE_PROXIMITY_RANGE : int.Parse(compareProxRange.Value, PDFUtil.NFI);

                var compareRenderDPI = pXel.Element(KEY_COMPARE_RENDER_DPI);
                m_iDpi = (null == compareRenderDPI) ? DEFAULT_COMPARE_RENDER_DPI : int.Parse(compareRenderDPI.Value, PDFUtil.NFI);

                var compareIncludeFlattenedMarkups = pXel.Element(KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS);
                m_bIncludeFlattenedMarkups = (null == compareIncludeFlattenedMarkups) ? DEFAULT_COMPARE_INCLUDE_FLATTENED_MARKUPS :
                                                 int.Parse(compareIncludeFlattenedMarkups.Value) == 1;

                var compareRenderMarkups = pXel.Element(KEY_COMPARE_RENDER_MARKUPS);
                m_bRenderMarkups = (null == compareRenderMarkups) ? DEFAULT_COMPARE_RENDER_MARKUPS : int.Parse(compareRenderMarkups.Value) == 1;

                var compareMarginIgnore = pXel.Element(KEY_COMPARE_MARGIN_IGNORE);
                m_fMarginIgnore = (null == compareMarginIgnore) ? DEFAULT_COMPARE_MARGIN_IGNORE : float.Parse(compareMarginIgnore.Value, PDFUtil.NFI);

                var compareColor = pXel.Element(KEY_COMPARE_MARKUP_COLOR);
                // Assigned through the property because the XML stores a signed ARGB integer that
                // the setter converts to a Color. The m_bInitialLoading flag keeps this assignment
                // from setting the dirty flag.
                MarkupColorInt = (null == compareColor) ? DEFAULT_COMPARE_MARKUP_COLOR : int.Parse(compareColor.Value, PDFUtil.NFI);

                var compareFillColor = pXel.Element(KEY_COMPARE_MARKUP_FILL_COLOR);
                MarkupFillColorInt = (null == compareFillColor) ? DEFAULT_COMPARE_MARKUP_FILL_COLOR : int.Parse(compareFillColor.Value, PDFUtil.NFI);

                var compareFillOpacity = pXel.Element(KEY_COMPARE_MARKUP_FILL_OPACITY);
                m_iMarkupFillOpacity = (null == compareFillOpacity) ? DEFAULT_COMPARE_MARKUP_FILL_OPACITY : int.Parse(compareFillOpacity.Value, PDFUtil.NFI);

                var compareLineOpacity = pXel.Element(KEY_COMPARE_MARKUP_LINE_OPACITY);
                // MarkupLineOpacity has no separate backing field, so the value is written
                // straight to the auto-property.
                MarkupLineOpacity = (null == compareLineOpacity) ? DEFAULT_COMPARE_MARKUP_LINE_OPACITY : int.Parse(compareLineOpacity.Value, PDFUtil.NFI);

                var compareMarkupWidth = pXel.Element(KEY_COMPARE_MARKUP_WIDTH);
                m_fMarkupWidth = (null == compareMarkupWidth) ? DEFAULT_COMPARE_MARKUP_WIDTH : float.Parse(compareMarkupWidth.Value, PDFUtil.NFI);

                var compareMarkupCloud = pXel.Element(KEY_COMPARE_MARKUP_CLOUD);
                m_bMarkupCloud = (null == compareMarkupCloud) ? DEFAULT_COMPARE_MARKUP_CLOUD : int.Parse(compareMarkupCloud.Value) == 1;

                var compareMarkupLock = pXel.Element(KEY_COMPARE_MARKUP_LOCK);
                m_bMarkupLock = (null == compareMarkupLock) ? DEFAULT_COMPARE_MARKUP_LOCK : int.Parse(compareMarkupLock.Value) == 1;

                // The remaining text and enum values each load inside their own try block, so a
                // failure in one is reported and does not skip the others.
                try {
                    var compareMarkupSubject = pXel.Element(KEY_COMPARE_MARKUP_SUBJECT);
                    m_sMarkupSubject = (null == compareMarkupSubject) ? DEFAULT_COMPARE_MARKUP_SUBJECT : compareMarkupSubject.Value;
                }
                catch (Exception ex) {
                    PDFUtil.Report.Err(ex, "Problem loading ComparisonSetting - Markup Subject");
                }

                try {
                    // Example: a stored "1" becomes the enum only if 1 is a defined MarkupApplyEnu
                    // member. A missing element passes null to TryParse, which fails, and the
                    // default DocAandB is used. An undefined number such as 99 also falls back to
                    // DocAandB. Because the assignment goes through the MarkupApply setter, it
                    // sets the dirty flag whenever the value differs from the one SetupNew chose.
                    var compareMarkupApplyXml = pXel.Element(KEY_COMPARE_MARKUP_APPLY);
                    
                    // Attempt to parse and validate the value
                    if(int.TryParse(compareMarkupApplyXml?.Value, out int loadedMarkupApply) 
                       && Enum.IsDefined(typeof(MarkupApplyEnu), loadedMarkupApply)) {
                        // Set as enum
                        MarkupApply = (MarkupApplyEnu)loadedMarkupApply;
                    }
                    else {
                        // Default for missing or invalid values
                        MarkupApply = DEFAULT_COMPARE_MARKUP_APPLY_ENU;
                    }
                }
                catch (Exception ex) {
                    PDFUtil.Report.Err(ex, "Error loading MarkupApply in ComparisonSettingsItem");
                }

                try {
                    var compareBatchMarkupApplyXml = pXel.Element(KEY_COMPARE_BATCH_MARKUP_APPLY);
                    // The value is stored as a raw integer and is only cast to MarkupApplyEnu when
                    // BatchMarkupApply is read.
                    m_iBatchMarkupApply = (null == compareBatchMarkupApplyXml) ? DEFAULT_COMPARE_BATCH_MARKUP_APPLY : int.Parse(compareBatchMarkupApplyXml.Value, PDFUtil.NFI);
                }
                catch (Exception ex) {
                    PDFUtil.Report.Err(ex, "Problem loading ComparisonSetting - Batch Markup Apply");
                }

                // Not in its own try block, so a non-integer value here skips the custom path and
                // the file suffix, which keep their preference values.
                var compareUseCustomSavePathXml = pXel.Element(KEY_COMPARE_USE_CUSTOM_SAVE_PATH);
                m_bUseCustomSavePath = (null == compareUseCustomSavePathXml) ? DEFAULT_COMPARE_USE_CUSTOM_SAVE_PATH : int.Parse(compareUseCustomSavePathXml.Value) == 1;

                try {
                    var compareCustomSavePathXml = pXel.Element(KEY_COMPARE_CUSTOM_SAVE_PATH);
                    m_sCustomSavePath = (null == compareCustomSavePathXml) ? DEFAULT_COMPARE_CUSTOM_SAVE_PATH : compareCustomSavePathXml.Value;
                }
                catch (Exception ex) {
                    PDFUtil.Report.Err(ex, "Problem loading ComparisonSetting - Custom Save Path");
                }

                try {
                    var compareFileSuffixXml = pXel.Element(KEY_COMPARE_FILE_SUFFIX);
                    m_sFileSuffix = (null == compareFileSuffixXml) ? DEFAULT_COMPARE_FILE_SUFFIX : compareFileSuffixXml.Value;
                }
                catch (Exception ex) {
                    PDFUtil.Report.Err(ex, "Problem loading ComparisonSetting - File Suffix");
                }
            }
            catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }

            // Cleared on every path, including after a reported error, so later edits to
            // MarkupColorInt and MarkupFillColorInt mark the item dirty again.
            m_bInitialLoading = false;
            return true;
        }

        /// <summary>
        /// Writes one element per setting, using the same names LoadUserSettings reads. The caller
        /// owns the surrounding element. Numbers use PDFUtil.NFI and booleans are written as "1" or
        /// "0", so a saved preset reads back to the same values. IsHardcoded and PresetIndex are
        /// not written. If a write throws, it is reported, and the elements already written stay in
        /// the writer.
        /// </summary>
        internal void SaveUserSettings(XmlWriter pXmlTextWriter) {
            try {
                pXmlTextWriter.WriteElementString(KEY_NAME, m_sName);
                pXmlTextWriter.WriteElementString(KEY_COMPARE_GRID, m_fGridSize.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_SENSITIVITY, m_iSensitivity.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_DENSITY, m_iDensityThreshold.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_AUTO_ALIGN, m_bCompareAutoAlign ? "1" : "0");

                pXmlTextWriter.WriteElementString(KEY_COMPARE_OFFSET_X, m_fCompareOffsetX.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_OFFSET_Y, m_fCompareOffsetY.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_PROXIMITY_RANGE, m_iProxDetect.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_RENDER_DPI, m_iDpi.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS, m_bIncludeFlattenedMarkups ? "1" : "0");
                pXmlTextWriter.WriteElementString(KEY_COMPARE_RENDER_MARKUPS, m_bRenderMarkups ? "1" : "0");
                pXmlTextWriter.WriteElementString(KEY_COMPARE_MARGIN_IGNORE, m_fMarginIgnore.ToString(PDFUtil.NFI));
                // Colors are saved as signed ARGB integers. Example: opaque red 0xFFFF0000 is
                // written as -65536.
                pXmlTextWriter.WriteElementString(KEY_COMPARE_MARKUP_COLOR, MarkupColorInt.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_MARKUP_FILL_COLOR, MarkupFillColorInt.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_MARKUP_FILL_OPACITY, m_iMarkupFillOpacity.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_MARKUP_LINE_OPACITY, MarkupLineOpacity.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_MARKUP_WIDTH, m_fMarkupWidth.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_MARKUP_CLOUD, m_bMarkupCloud ? "1" : "0");
                pXmlTextWriter.WriteElementString(KEY_COMPARE_MARKUP_LOCK, m_bMarkupLock ? "1" : "0");
                pXmlTextWriter.WriteElementString(KEY_COMPARE_MARKUP_SUBJECT, m_sMarkupSubject);
                // The enum is written as its integer value, which LoadUserSettings checks with
                // Enum.IsDefined when reading it back.
                pXmlTextWriter.WriteElementString(KEY_COMPARE_MARKUP_APPLY, ((int)MarkupApply).ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_BATCH_MARKUP_APPLY, m_iBatchMarkupApply.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_COMPARE_USE_CUSTOM_SAVE_PATH, m_bUseCustomSavePath ? "1" : "0");
                pXmlTextWriter.WriteElementString(KEY_COMPARE_CUSTOM_SAVE_PATH, m_sCustomSavePath);
                pXmlTextWriter.WriteElementString(KEY_COMPARE_FILE_SUFFIX, m_sFileSuffix);
            }
            catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Creates an unnamed preset at index pIndex, with every value copied from the current
        /// preferences.
        /// </summary>
        public ComparisonSettingsItem(int pIndex) {
            SetupNew(pIndex, "");
        }
        public ComparisonSettingsItem(int pIndex, string pName) {
            SetupNew(pIndex, pName);
        }

        /// <summary>
        /// Seeds every setting from APreferences.Keg. Name, PresetIndex, the two color integers,
        /// MarkupApply and MarkupLineOpacity go through their properties, and all other values are
        /// written to their fields. The m_bInitialLoading flag keeps the color setters from setting
        /// the dirty flag.
        /// </summary>
        private void SetupNew(int pIndex, string pName) {
            m_bInitialLoading = true;   // prevents "SettingsModified" errors

            this.Name = pName;
            this.PresetIndex = pIndex;
            this.m_fGridSize = APreferences.Keg.CompareGrid;
            this.m_iSensitivity = APreferences.Keg.CompareSensitivity;
            this.m_iDensityThreshold = APreferences.Keg.CompareDensity;
            this.m_bCompareAutoAlign = APreferences.Keg.CompareAutoAlign;
            this.m_fCompareOffsetX = APreferences.Keg.CompareOffsetX;
            this.m_fCompareOffsetY = APreferences.Keg.CompareOffsetY;
            this.m_iProxDetect = APreferences.Keg.CompareProximityRange;
            this.m_iDpi = APreferences.Keg.CompareRenderDPI;
            this.m_bIncludeFlattenedMarkups = APreferences.Keg.CompareIncludeFlattenedMarkups;
            this.m_bRenderMarkups = APreferences.Keg.CompareRenderMarkups;
            this.m_fMarginIgnore = APreferences.Keg.CompareMarginIgnore;
            this.MarkupColorInt = APreferences.Keg.CompareMarkupColor;
            this.MarkupFillColorInt = APreferences.Keg.CompareMarkupFillColor;
            // A preference value that is not a defined enum member falls back to DocAandB, so
            // MarkupApply always holds a named value after construction.
            this.MarkupApply = Enum.IsDefined(typeof(MarkupApplyEnu), APreferences.Keg.CompareMarkupApply) ? (MarkupApplyEnu) APreferences.Keg.CompareMarkupApply : DEFAULT_COMPARE_MARKUP_APPLY_ENU;
            this.m_iBatchMarkupApply = APreferences.Keg.CompareBatchMarkupApply;
            this.m_iMarkupFillOpacity = APreferences.Keg.CompareMarkupFillOpacity;
            this.MarkupLineOpacity = APreferences.Keg.CompareMarkupLineOpacity;
            this.m_fMarkupWidth = APreferences.Keg.CompareMarkupWidth;
            this.m_bMarkupCloud = APreferences.Keg.CompareMarkupCloud;
            this.m_bMarkupLock = APreferences.Keg.CompareMarkupLock;
            this.m_sMarkupSubject = APreferences.Keg.CompareMarkupSubject;
            this.m_bUseCustomSavePath = APreferences.Keg.CompareUseCustomSavePath;
            this.m_sCustomSavePath = APreferences.Keg.CompareCustomSavePath;
            this.m_sFileSuffix = APreferences.Keg.CompareFileSuffix;

            // Cleared last because the MarkupApply setter above ignores m_bInitialLoading and may
            // already have set the dirty flag. A newly built item therefore starts clean.
            m_bDirty = false;
            m_bInitialLoading = false;
        }

        #region cloning (For managing history)
        /// <summary>
        /// Copy constructor behind Clone. It reads each value from pCSI's properties and assigns
        /// most of them to fields, so the copy raises few notifications. Name, MarkupApply and
        /// MarkupLineOpacity go through their setters. IsActive is not copied, so the copy's
        /// DisplayText is the plain name without an asterisk.
        /// </summary>
        private ComparisonSettingsItem(ComparisonSettingsItem pCSI) {
            this.IsHardcoded = pCSI.IsHardcoded;
            this.m_fGridSize = pCSI.GridSize;
            this.m_iSensitivity = pCSI.Sensitivity;
            this.m_iDensityThreshold = pCSI.DensityThreshold;
            this.m_bCompareAutoAlign = pCSI.CompareAutoAlign;
            this.m_fCompareOffsetX = pCSI.CompareOffsetX;
            this.m_fCompareOffsetY = pCSI.CompareOffsetY;
            this.m_iProxDetect = pCSI.ProxDetect;
            this.m_iDpi = pCSI.Dpi;
            this.m_bIncludeFlattenedMarkups = pCSI.IncludeFlattenedMarkups;
            this.m_bRenderMarkups = pCSI.RenderMarkups;
            this.m_fMarginIgnore = pCSI.MarginIgnore;
            this.PresetIndex = pCSI.PresetIndex;
            this.Name = pCSI.Name;
            this.m_bDirty = pCSI.IsDirty;
            this.m_oMarkupColor = pCSI.MarkupColor;
            this.m_oMarkupFillColor = pCSI.MarkupFillColor;
            this.MarkupApply = pCSI.MarkupApply;
            // The getter returns the enum, so it is cast back to the integer that the backing
            // field holds.
            this.m_iBatchMarkupApply = (int)pCSI.BatchMarkupApply;
            this.m_iMarkupFillOpacity = pCSI.MarkupFillOpacity;
            this.MarkupLineOpacity = pCSI.MarkupLineOpacity;
            this.m_fMarkupWidth = pCSI.MarkupWidth;
            this.m_bMarkupCloud = pCSI.MarkupCloud;
            this.m_bMarkupLock = pCSI.MarkupLock;
            this.m_sMarkupSubject = pCSI.MarkupSubject;
            this.m_bUseCustomSavePath = pCSI.UseCustomSavePath;
            this.m_sCustomSavePath = pCSI.CustomSavePath;
            this.m_sFileSuffix = pCSI.FileSuffix;
        }

        /// <summary>
        /// Returns an independent ComparisonSettingsItem with the same values, typed as the
        /// interface so callers can keep it as a history snapshot.
        /// </summary>
        public IComparisonSettingsModel Clone() {
            return new ComparisonSettingsItem(this);
        }
        #endregion

        #region displaystring
        /// <summary>
        /// Text for the dialog to show. It is recomputed by UpdateDisplayText whenever Name or
        /// IsActive changes or UpdateModifiedStatus runs.
        /// </summary>
        private string _displayString;
        public string DisplayText {
            get { return _displayString; }
            set {
                if (_displayString != value) {
                    _displayString = value;
                    RaisePropertyChanged("DisplayText");
                }
            }
        }
        /// <summary>
        /// Example: Name "Scan" with pIsModified true and IsActive true gives "Scan*". If either
        /// flag is false, the result is "Scan". Calls without an argument pass false, so renaming
        /// the item or changing IsActive removes the asterisk until UpdateModifiedStatus runs
        /// again.
        /// </summary>
        private void UpdateDisplayText(bool pIsModified = false) {
            this.DisplayText = (pIsModified && IsActive) ? (Name + "*") : Name;
        }

        private bool _isActive;
        /// <summary>
        /// Only the active preset can show the modified asterisk. Changing this flag resets
        /// DisplayText to the plain name.
        /// </summary>
        public bool IsActive {
            get { return _isActive; }
            set {
                if (_isActive != value) {
                    _isActive = value;
                    UpdateDisplayText();
                }
            }
        }

        /// <summary>
        /// Compares this preset with the model the dialog is currently editing and updates
        /// DisplayText to match. Returns true when any compared value differs.
        /// </summary>
        public bool UpdateModifiedStatus(IComparisonSettingsModel pCompareModel) {
            bool settingsModified = SettingsModified(pCompareModel);
            UpdateDisplayText(settingsModified);
            return settingsModified;
        }

        /// <summary>
        /// Returns true at the first value that differs. Enums, booleans, integers and colors are
        /// compared exactly, with colors compared as ARGB integers. Strings use ordinal
        /// string.Equals. Floats are compared through BBMath.Equals. Name, PresetIndex,
        /// IsHardcoded, UseCustomSavePath and CustomSavePath are not compared, so a preset that
        /// differs only in those returns false.
        /// </summary>
        private bool SettingsModified(IComparisonSettingsModel pOtherSettings) {
            if (this.MarkupApply != pOtherSettings.MarkupApply) {
                return true;
            }
            if (this.BatchMarkupApply != pOtherSettings.BatchMarkupApply) {
                return true;
            }
            if (this.CompareAutoAlign != pOtherSettings.CompareAutoAlign) {
                return true;
            }
            if (this.RenderMarkups != pOtherSettings.RenderMarkups) {
                return true;
            }
            if (this.IncludeFlattenedMarkups != pOtherSettings.IncludeFlattenedMarkups) {
                return true;
            }
            if (this.MarkupCloud != pOtherSettings.MarkupCloud) {
                return true;
            }
            if (this.MarkupLock != pOtherSettings.MarkupLock) {
                return true;
            }
            if (this.Sensitivity != pOtherSettings.Sensitivity) {
                return true;
            }
            if (this.DensityThreshold != pOtherSettings.DensityThreshold) {
                return true;
            }
            if (this.ProxDetect != pOtherSettings.ProxDetect) {
                return true;
            }
            if (this.Dpi != pOtherSettings.Dpi) {
                return true;
            }
            if (this.MarkupColorInt != pOtherSettings.MarkupColorInt) {
                return true;
            }
            if (this.MarkupFillColorInt != pOtherSettings.MarkupFillColorInt) {
                return true;
            }
            if (this.MarkupLineOpacity != pOtherSettings.MarkupLineOpacity) {
                return true;
            }
            if (this.MarkupFillOpacity != pOtherSettings.MarkupFillOpacity) {
                return true;
            }
            if (!string.Equals(this.FileSuffix, pOtherSettings.FileSuffix)) {
                return true;
            }
            if (!string.Equals(this.MarkupSubject, pOtherSettings.MarkupSubject)) {
                return true;
            }
            if (!BBMath.Equals(this.GridSize, pOtherSettings.GridSize)) {
                return true;
            }
            if (!BBMath.Equals(this.CompareOffsetX, pOtherSettings.CompareOffsetX)) {
                return true;
            }
            if (!BBMath.Equals(this.CompareOffsetY, pOtherSettings.CompareOffsetY)) {
                return true;
            }
            if (!BBMath.Equals(this.MarginIgnore, pOtherSettings.MarginIgnore)) {
                return true;
            }
            if (!BBMath.Equals(this.MarkupWidth, pOtherSettings.MarkupWidth)) {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Restores every setting except Name and CustomSavePath through the public setters. Each
        /// value that changes therefore sets the dirty flag and raises its notification. The
        /// detection values come from SetVariableDefaults, keyed on PresetIndex minus one. Example:
        /// PresetIndex 0 passes -1, which takes the current preferences, and PresetIndex 2 passes
        /// 1, which takes the print-difference constants.
        /// </summary>
        internal void ResetToDefaults() {
            SetVariableDefaults(PresetIndex-1);
            GridSize = APreferences.Keg.CompareGrid_Default;
            CompareOffsetX = APreferences.Keg.CompareOffsetX_Default;
            CompareOffsetY = APreferences.Keg.CompareOffsetY_Default;
            Dpi = APreferences.Keg.CompareRenderDPI_Default;
            // Takes the built-in default value here, while the other lines take the _Default
            // values.
            IncludeFlattenedMarkups = DEFAULT_COMPARE_INCLUDE_FLATTENED_MARKUPS;
            RenderMarkups = APreferences.Keg.CompareRenderMarkups_Default;
            MarkupColorInt = APreferences.Keg.CompareMarkupColor_Default;
            MarkupFillColorInt = APreferences.Keg.CompareMarkupFillColor_Default;
            MarkupFillOpacity = APreferences.Keg.CompareMarkupFillOpacity_Default;
            MarkupLineOpacity = APreferences.Keg.CompareMarkupLineOpacity_Default;
            MarkupWidth = APreferences.Keg.CompareMarkupWidth_Default;
            MarkupCloud = APreferences.Keg.CompareMarkupCloud_Default;
            MarkupLock = APreferences.Keg.CompareMarkupLock_Default;
            // The markup subject resets to the translated string, not to a preference value.
            MarkupSubject = CoreLoc.Translated.StrBlendModeDifference;
            // The preference integers are cast straight to the enum here, without the
            // Enum.IsDefined check that SetupNew applies.
            MarkupApply = (MarkupApplyEnu)APreferences.Keg.CompareMarkupApply_Default;
            BatchMarkupApply = (MarkupApplyEnu)APreferences.Keg.CompareBatchMarkupApply_Default;
            UseCustomSavePath = APreferences.Keg.CompareUseCustomSavePath_Default;
            FileSuffix = APreferences.Keg.CompareFileSuffix_Default;
        }

        /// <summary>
        /// Sets sensitivity, density, auto-align, proximity and margin for a preset slot. -1 takes
        /// the live preferences. 0 takes the preference _Default values. 1 gives 200, 8, false, 2
        /// and 0.0625. 2 gives 200, 20, true, 2 and 0.1875. Any other index takes the _Default
        /// values. Slots 0, 1 and 2 also set IsHardcoded to true. The other branches leave
        /// IsHardcoded as it was.
        /// </summary>
        internal void SetVariableDefaults(int pIndex) {
            if (pIndex == -1) {
                Sensitivity = APreferences.Keg.CompareSensitivity;
                DensityThreshold = APreferences.Keg.CompareDensity;
                CompareAutoAlign = APreferences.Keg.CompareAutoAlign;
                ProxDetect = APreferences.Keg.CompareProximityRange;
                MarginIgnore = APreferences.Keg.CompareMarginIgnore;
            }
            else if (pIndex == 0) {
                Sensitivity = APreferences.Keg.CompareSensitivity_Default;
                DensityThreshold = APreferences.Keg.CompareDensity_Default;
                CompareAutoAlign = APreferences.Keg.CompareAutoAlign_Default;
                ProxDetect = APreferences.Keg.CompareProximityRange_Default;
                MarginIgnore = APreferences.Keg.CompareMarginIgnore_Default;
                IsHardcoded = true;
            }
            else if (pIndex == 1) { // Print Dif Creator settings
                Sensitivity = DEFAULT_PRINT_DIF_CREATOR_SENSITIVITY;
                DensityThreshold = DEFAULT_PRINT_DIF_CREATOR_DENSITY;
                CompareAutoAlign = DEFAULT_PRINT_DIF_AUTO_ALIGN;
                ProxDetect = DEFAULT_PRINT_DIF_CREATOR_PROXIMITY;
                MarginIgnore = DEFAULT_PRINT_DIF_MARGIN;
                IsHardcoded = true;
            }
            else if (pIndex == 2) {
                Sensitivity = DEFAULT_PRINT_DIF_CREATOR_SENSITIVITY;
                DensityThreshold = DEFAULT_SCAN_DENSITY;
                CompareAutoAlign = DEFAULT_SCAN_ALIGN;
                ProxDetect = DEFAULT_PRINT_DIF_CREATOR_PROXIMITY;
                MarginIgnore = DEFAULT_SCAN_MARGIN;
                IsHardcoded = true;
            }
            else {
                Sensitivity = APreferences.Keg.CompareSensitivity_Default;
                DensityThreshold = APreferences.Keg.CompareDensity_Default;
                CompareAutoAlign = APreferences.Keg.CompareAutoAlign_Default;
                ProxDetect = APreferences.Keg.CompareProximityRange_Default;
                MarginIgnore = APreferences.Keg.CompareMarginIgnore_Default;
            }
        }

        /// <summary>
        /// Relabels the item without touching its settings or the dirty flag. Name goes through its
        /// setter, so DisplayText loses any asterisk.
        /// </summary>
        internal void Update(string pName, int pIndex, bool pIsHardcoded) {
            Name = pName;
            PresetIndex = pIndex;
            IsHardcoded = pIsHardcoded;
        }

        /// <summary>
        /// Called once the preset has been stored under pName. It moves the item to pTypeIndex and
        /// marks it clean.
        /// </summary>
        internal void Save(string pName, int pTypeIndex) {
            Name = pName;
            PresetIndex = pTypeIndex;
            m_bDirty = false;
        }
        
        /// <summary>
        /// Same as the overload above, but PresetIndex is left unchanged.
        /// </summary>
        internal void Save(string pName) {
            Name = pName;
            m_bDirty = false;
        }

        #region Values
        public bool IsDirty {
            get {
                return m_bDirty;
            }
            set {
                m_bDirty = value;
            }
        }

        /// <summary>
        /// Every assignment refreshes DisplayText and raises the "Name" notification, even when the
        /// value is unchanged. It never sets the dirty flag.
        /// </summary>
        public string Name {
            get {
                return m_sName;
            }
            set {
                m_sName = value;
                UpdateDisplayText();
                RaisePropertyChanged(KEY_NAME);
            }
        }

        /// <summary>
        /// ResetToDefaults reads this value minus one as the SetVariableDefaults slot.
        /// </summary>
        public int PresetIndex { get; set; }

        /// <summary>
        /// Each setter follows the same pattern. An equal value does nothing. A different value
        /// sets the dirty flag, stores the value and raises a notification named after the
        /// property. Floats are compared exactly here, unlike the BBMath comparison in
        /// SettingsModified.
        /// </summary>
        public float GridSize {
            get {
                return m_fGridSize;
            }
            set {
                if (m_fGridSize != value) {
                    m_bDirty = true;
                    m_fGridSize = value;
                    RaisePropertyChanged("GridSize");
                }
            }
        }

        public int Sensitivity {
            get {
                return m_iSensitivity;
            }
            set {
                if (m_iSensitivity != value) {
                    m_bDirty = true;
                    m_iSensitivity = value;
                    RaisePropertyChanged("Sensitivity");
                }
            }
        }

        public int DensityThreshold {
            get {
                return m_iDensityThreshold;
            }
            set {
                if (m_iDensityThreshold != value) {
                    m_bDirty = true;
                    m_iDensityThreshold = value;
                    RaisePropertyChanged("DensityThreshold");
                }
            }
        }

		public bool CompareAutoAlign {
			get {
				return m_bCompareAutoAlign;
			}
			set {
				if (m_bCompareAutoAlign != value) {
					m_bDirty = true;
					m_bCompareAutoAlign = value;
					RaisePropertyChanged(KEY_COMPARE_AUTO_ALIGN);
				}
			}
		}

  		public float CompareOffsetX {
			get {
				return m_fCompareOffsetX;
			}
			set {
				if (m_fCompareOffsetX != value) {
					m_bDirty = true;
					m_fCompareOffsetX = value;
					RaisePropertyChanged(KEY_COMPARE_OFFSET_X);
				}
			}
		}

  		public float CompareOffsetY {
			get {
				return m_fCompareOffsetY;
			}
			set {
				if (m_fCompareOffsetY != value) {
					m_bDirty = true;
					m_fCompareOffsetY = value;
					RaisePropertyChanged(KEY_COMPARE_OFFSET_Y);
				}
			}
		}

		public int ProxDetect {
            get {
                return m_iProxDetect;
            }
            set {
                if (m_iProxDetect != value) {
                    m_bDirty = true;
                    m_iProxDetect = value;
                    RaisePropertyChanged("ProxDetect");
                }
            }
        }

        public int Dpi {
            get {
                return m_iDpi;
            }
            set {
                if (m_iDpi != value) {
                    m_bDirty = true;
                    m_iDpi = value;
                    RaisePropertyChanged("Dpi");
                }
            }
        }

        public bool IncludeFlattenedMarkups {
            get {
                return m_bIncludeFlattenedMarkups;
            }
            set {
                if (m_bIncludeFlattenedMarkups != value) {
                    m_bDirty = true;
                    m_bIncludeFlattenedMarkups = value;
                    RaisePropertyChanged(KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS);
                }
            }
        }

        public bool RenderMarkups {
            get {
                return m_bRenderMarkups;
            }
            set {
                if (m_bRenderMarkups != value) {
                    m_bDirty = true;
                    m_bRenderMarkups = value;
                    RaisePropertyChanged(KEY_COMPARE_RENDER_MARKUPS);
                }
            }
        }

        public float MarginIgnore {
            get {
                return m_fMarginIgnore;
            }
            set {
                if (m_fMarginIgnore != value) {
                    m_bDirty = true;
                    m_fMarginIgnore = value;
                    RaisePropertyChanged("MarginIgnore");
                }
            }
        }

        /// <summary>
        /// Setting the Color raises only "MarkupColor". Code bound to MarkupColorInt is not
        /// notified by this setter.
        /// </summary>
        public Color MarkupColor {
            get {
                return m_oMarkupColor;
            }
            set {
                if (m_oMarkupColor != value) {
                    m_bDirty = true;
                    m_oMarkupColor = value;
                    RaisePropertyChanged(KEY_COMPARE_MARKUP_COLOR);
                }
            }
        }

        public Color MarkupFillColor {
            get {
                return m_oMarkupFillColor;
            }
            set {
                if (m_oMarkupFillColor != value) {
                    m_bDirty = true;
                    m_oMarkupFillColor = value;
                    RaisePropertyChanged(KEY_COMPARE_MARKUP_FILL_COLOR);
                }
            }
        }

        /// <summary>
        /// The getter returns the color's ARGB integer. The setter builds a Color from the integer,
        /// and during loading it skips the dirty flag. If building the color throws, the field
        /// takes the preference default color without a notification or a dirty flag.
        /// </summary>
        public int MarkupColorInt{
            get{
                return m_oMarkupColor.ToArgb();
            }
            set {
                try {
                    // Color.FromArgb gives an unnamed color. It can compare unequal to a named
                    // color with the same ARGB, such as one copied in by the copy constructor, and
                    // then this setter treats the value as changed.
                    var tColor = Color.FromArgb(value);
                    if (tColor != m_oMarkupColor) {
                        if (!m_bInitialLoading) {
                            m_bDirty = true;
                        }
                        m_oMarkupColor = tColor;
                        RaisePropertyChanged("MarkupColorInt");
                    }
                }
                catch {
                    m_oMarkupColor = Color.FromArgb(APreferences.Keg.CompareMarkupColor_Default);
                }
            }
        }

        /// <summary>
        /// Works the same way as MarkupColorInt, for the fill color and its preference default.
        /// </summary>
        public int MarkupFillColorInt {
            get {
                return m_oMarkupFillColor.ToArgb();
            }
            set {
                try {
                    var tColor = Color.FromArgb(value);
                    if (tColor != m_oMarkupFillColor) {
                        if (!m_bInitialLoading) {
                            m_bDirty = true;
                        }
                        m_oMarkupFillColor = tColor;
                        RaisePropertyChanged("MarkupFillColorInt");
                    }
                }
                catch {
                    m_oMarkupFillColor = Color.FromArgb(APreferences.Keg.CompareMarkupFillColor_Default);
                }
            }
        }

        /// <summary>
        /// A plain auto-property, so setting it neither marks the item dirty nor raises a
        /// notification. Differences still count in SettingsModified and are written by
        /// SaveUserSettings.
        /// </summary>
        public int MarkupLineOpacity { get; set; }

        public int MarkupFillOpacity {
            get {
                return m_iMarkupFillOpacity;
            }
            set {
                if (m_iMarkupFillOpacity != value) {
                    m_bDirty = true;
                    m_iMarkupFillOpacity = value;
                    RaisePropertyChanged("MarkupFillOpacity");
                }
            }
        }

        public float MarkupWidth {
            get {
                return m_fMarkupWidth;
            }
            set {
                if (m_fMarkupWidth != value) {
                    m_bDirty = true;
                    m_fMarkupWidth = value;
                    RaisePropertyChanged(KEY_COMPARE_MARKUP_WIDTH);
                }
            }
        }

        public bool MarkupCloud {
            get {
                return m_bMarkupCloud;
            }
            set {
                if (m_bMarkupCloud != value) {
                    m_bDirty = true;
                    m_bMarkupCloud = value;
                    RaisePropertyChanged(KEY_COMPARE_MARKUP_CLOUD);
                }
            }
        }

		public bool MarkupLock {
			get {
				return m_bMarkupLock;
			}
			set {
				if (m_bMarkupLock != value) {
					m_bDirty = true;
					m_bMarkupLock = value;
					RaisePropertyChanged(KEY_COMPARE_MARKUP_LOCK);
				}
			}
		}

        public string MarkupSubject {
            get {
                return m_sMarkupSubject;
            }
            set {
                if (m_sMarkupSubject != value) {
                    m_bDirty = true;
                    m_sMarkupSubject = value;
                    RaisePropertyChanged(KEY_COMPARE_MARKUP_SUBJECT);
                }
            }
        }

        /// <summary>
        /// Element name for the preset name. The Name setter also uses it as the notified property
        /// name.
        /// </summary>
        private const string KEY_NAME = "Name";

        /// <summary>
        /// Compared with the current value as an enum. Unlike the color setters it ignores
        /// m_bInitialLoading, which is why SetupNew clears the dirty flag at the end.
        /// </summary>
        public MarkupApplyEnu MarkupApply {
            get { return this._markupApplyMode; }
            set {
                if(value != this._markupApplyMode) {
                    this.m_bDirty = true;
                    this._markupApplyMode = value;
                    RaisePropertyChanged(KEY_COMPARE_MARKUP_APPLY);
                }
            }
        }

        /// <summary>
        /// Stored as an integer and cast on every read, so an undefined integer loaded from XML
        /// comes back as an unnamed enum value.
        /// </summary>
        public MarkupApplyEnu BatchMarkupApply {
            get {
                return (MarkupApplyEnu) m_iBatchMarkupApply;
            }
            set {
                if (m_iBatchMarkupApply != (int)value) {
                    m_bDirty = true;
                    m_iBatchMarkupApply = (int)value;
                    RaisePropertyChanged("BatchMarkupApply");
                }
            }
        }

        public bool UseCustomSavePath {
            get {
                return m_bUseCustomSavePath;
            }
            set {
                if (m_bUseCustomSavePath != value) {
                    m_bDirty = true;
                    m_bUseCustomSavePath = value;
                    RaisePropertyChanged(KEY_COMPARE_USE_CUSTOM_SAVE_PATH);
                }
            }
        }

        public string CustomSavePath {
            get {
                return m_sCustomSavePath;
            }
            set {
                if (m_sCustomSavePath != value) {
                    m_bDirty = true;
                    m_sCustomSavePath = value;
                    RaisePropertyChanged(KEY_COMPARE_CUSTOM_SAVE_PATH);
                }
            }
        }

        public string FileSuffix {
            get {
                return m_sFileSuffix;
            }
            set {
                if (m_sFileSuffix != value) {
                    m_bDirty = true;
                    m_sFileSuffix = value;
                    RaisePropertyChanged(KEY_COMPARE_FILE_SUFFIX);
                }
            }
        }
        /// <summary>
        /// Set by SetVariableDefaults for slots 0 to 2, by Update, and by the copy constructor. It
        /// is shown in the debugger display and is not saved to XML.
        /// </summary>
        public bool IsHardcoded { get; set; }
        
        #endregion
    }
}
