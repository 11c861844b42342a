/*
 * Exposes static, typed preference settings for the markup summary, document compare, redaction,
 * signature and print features, mostly as pairs: a read-only _Default property that returns a
 * constant, and a read/write property that reads a string key through GetFloat, GetBool, GetInt or
 * GetString and writes it back through SetU, or SetS for strings. Most getters write out their
 * fallback value again instead of reading it from the _Default property, so the two have to be
 * edited together. Several print settings also have Get/Set methods that take a printer name:
 * GetKey combines the base key with that name, and the value passed as the fallback is the global
 * property, whose own fallback is its default. Enum-typed settings are stored as integers and cast
 * on read, the raster level is capped at 5000 on both of its read paths, and PCLVectorCorrection
 * is served from an in-memory member that its setter keeps in step with the stored key.
 */
using System;
using System.Windows.Forms;
using Mirilix.Utilities;
using DradeZa.Misc;

using DradeZa.PDFPrinting;

namespace DradeZa
{
    public static partial class PreferenceKeg
    {
        #region Markup Summary Preferences
        /// <summary>
        /// Returns the same 0.25f that the getter below passes to GetFloat. The two literals are
        /// kept separately, so changing the default means editing both, or a reset to the default
        /// and a read of an unset key will give different values.
        /// </summary>
        public static float MarkupSummaryContentPadding_Default
        {
            get
            {
                return 0.25f;
            }
        }

        /// <summary>
        /// Persisted under "MarkupSummary.ContentPadding". This property applies no range check in
        /// either direction, so a zero or negative padding is stored and returned exactly as given.
        /// </summary>
        public static float MarkupSummaryContentPadding
        {
            get
            {
                return GetFloat("MarkupSummary.ContentPadding", 0.25f);
            }

            set
            {
                SetU("MarkupSummary.ContentPadding", value);
            }
        }

        /// <summary>
        /// Totals are included by default, and this matches the true passed to GetBool in the
        /// getter below.
        /// </summary>
        public static bool MarkupSummaryIncludeTotals_Default
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Stored as a bool under "MarkupSummary.IncludeTotals". It is independent of
        /// MarkupSummaryIncludeTotalsStyle, and nothing here ties the two settings together.
        /// </summary>
        public static bool MarkupSummaryIncludeTotals
        {
            get
            {
                return GetBool("MarkupSummary.IncludeTotals", true);
            }

            set
            {
                SetU("MarkupSummary.IncludeTotals", value);
            }
        }

        /// <summary>
        /// The default style is integer 0, the same value the getter passes to GetInt.
        /// </summary>
        public static int MarkupSummaryStyle_Default
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Kept as a plain integer rather than an enum, so this property accepts and returns any
        /// int without validation.
        /// </summary>
        public static int MarkupSummaryStyle
        {
            get
            {
                return GetInt("MarkupSummary.Style", 0);
            }

            set
            {
                SetU("MarkupSummary.Style", value);
            }
        }

        /// <summary>
        /// Default 0, repeated as the fallback in the getter below.
        /// </summary>
        public static int MarkupSummaryIncludeTotalsStyle_Default
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The stored key is "MarkupSummaryIncludeTotals.Style". It sits outside the
        /// "MarkupSummary." prefix used by its neighbours, so a search by that prefix will not find
        /// it. The key text must stay exactly as written, or values saved earlier will no longer be
        /// read.
        /// </summary>
        public static int MarkupSummaryIncludeTotalsStyle
        {
            get
            {
                return GetInt("MarkupSummaryIncludeTotals.Style", 0);
            }
            set
            {
                SetU("MarkupSummaryIncludeTotals.Style", value);
            }
        }

        /// <summary>
        /// Unlike its neighbours, this setting has no _Default companion, and its only default is
        /// the 0 passed to GetInt. Despite its name it holds an integer, read and written under
        /// "XMLSummaryIncludeTotals.Style".
        /// </summary>
        public static int XMLSummaryIncludeTotals
        {
            get
            {
                return GetInt("XMLSummaryIncludeTotals.Style", 0);
            }
            set
            {
                SetU("XMLSummaryIncludeTotals.Style", value);
            }
        }

        /// <summary>
        /// Default 0, matching the fallback in the getter below.
        /// </summary>
        public static int MarkupSummaryPreviewSize_Default
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Stored as a plain integer under "MarkupSummary.PreviewSize", with no mapping to an enum
        /// in this property.
        /// </summary>
        public static int MarkupSummaryPreviewSize
        {
            get
            {
                return GetInt("MarkupSummary.PreviewSize", 0);
            }

            set
            {
                SetU("MarkupSummary.PreviewSize", value);
            }
        }

        /// <summary>
        /// The default is the member hkw rather than a literal. The getter below passes the same
        /// member, so the two agree only while both keep referring to it.
        /// </summary>
        public static int MarkupSummaryPageSize_Default
        {
            get
            {
                return hkw;
            }
        }

        /// <summary>
        /// Reads "MarkupSummary.PageSize" with hkw as the fallback, and writes any int back
        /// unchanged.
        /// </summary>
        public static int MarkupSummaryPageSize
        {
            get
            {
                return GetInt("MarkupSummary.PageSize", hkw);
            }

            set
            {
                SetU("MarkupSummary.PageSize", value);
            }
        }

        /// <summary>
        /// Default orientation is integer 0, the same value the getter passes to GetInt.
        /// </summary>
        public static int MarkupSummaryOrientation_Default
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Kept as an int, whereas CompareReportOrientation further down is a bool. The two
        /// orientation settings are therefore not interchangeable.
        /// </summary>
        public static int MarkupSummaryOrientation
        {
            get
            {
                return GetInt("MarkupSummary.Orientation", 0);
            }

            set
            {
                SetU("MarkupSummary.Orientation", value);
            }
        }

        /// <summary>
        /// Opening the file afterwards is on by default, matching the true passed to GetBool.
        /// </summary>
        public static bool MarkupSummaryOpenFile_Default
        {
            get
            {
                return true;
            }
        }

        public static bool MarkupSummaryOpenFile
        {
            get
            {
                return GetBool("MarkupSummary.OpenFile", true);
            }

            set
            {
                SetU("MarkupSummary.OpenFile", value);
            }
        }

        /// <summary>
        /// Column headers are on by default, and the getter below repeats the same true.
        /// </summary>
        public static bool MarkupSummaryIncludeColHeaders_Default
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The property name says ColHeaders but the stored key is
        /// "MarkupSummary.IncludeColumnHeaders". Renaming the property is harmless, but editing the
        /// key string would orphan saved values.
        /// </summary>
        public static bool MarkupSummaryIncludeColHeaders
        {
            get
            {
                return GetBool("MarkupSummary.IncludeColumnHeaders", true);
            }

            set
            {
                SetU("MarkupSummary.IncludeColumnHeaders", value);
            }
        }

        /// <summary>
        /// ID columns are off by default, and the getter below repeats false.
        /// </summary>
        public static bool MarkupSummaryIncludeIDColumns_Default
        {
            get
            {
                return false;
            }
        }

        public static bool MarkupSummaryIncludeIDColumns
        {
            get
            {
                return GetBool("MarkupSummary.IncludeIDColumns", false);
            }

            set
            {
                SetU("MarkupSummary.IncludeIDColumns", value);
            }
        }
        #endregion

        #region Compare Preferences
        /// <summary>
        /// The default configuration name is the empty string, and the getter passes the same
        /// literal as its fallback.
        /// </summary>
        public static string CompareConfigName_Default
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// String settings in this file are always written with SetS and every other type with
        /// SetU. Keep to that split when adding a property.
        /// </summary>
        public static string CompareConfigName
        {
            get
            {
                return GetString("CompareDocuments.ConfigName", "");
            }

            set
            {
                SetS("CompareDocuments.ConfigName", value);
            }
        }

        /// <summary>
        /// Off by default, matching the fallback in the getter below.
        /// </summary>
        public static bool CompareSettingsModified_Default
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A stored flag only. None of the Compare setters in this file update it when another
        /// Compare value changes, so whatever code changes those values must set it itself.
        /// </summary>
        public static bool CompareSettingsModified
        {
            get
            {
                return GetBool("CompareDocuments.SettingsModified", false);
            }

            set
            {
                SetU("CompareDocuments.SettingsModified", value);
            }
        }

        /// <summary>
        /// Default 0.25f, repeated in the getter below.
        /// </summary>
        public static float CompareGrid_Default
        {
            get
            {
                return 0.25f;
            }
        }

        /// <summary>
        /// Persisted under "CompareDocuments.CompareGrid" with no range check here, so zero or
        /// negative values pass through unchanged.
        /// </summary>
        public static float CompareGrid
        {
            get
            {
                return GetFloat("CompareDocuments.CompareGrid", 0.25f);
            }

            set
            {
                SetU("CompareDocuments.CompareGrid", value);
            }
        }

        /// <summary>
        /// Default sensitivity 64, the same literal the getter passes to GetInt.
        /// </summary>
        public static int CompareSensitivity_Default
        {
            get
            {
                return 64;
            }
        }

        /// <summary>
        /// Stored as an unbounded int. This property neither clamps nor validates it on read or
        /// write.
        /// </summary>
        public static int CompareSensitivity
        {
            get
            {
                return GetInt("CompareDocuments.CompareSensitivity", 64);
            }

            set
            {
                SetU("CompareDocuments.CompareSensitivity", value);
            }
        }

        /// <summary>
        /// Default 10, matching the getter's fallback.
        /// </summary>
        public static int CompareBoundSensitivity_Default
        {
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// Separate from CompareSensitivity, with its own key
        /// "CompareDocuments.CompareBoundSensitivity" and its own default.
        /// </summary>
        public static int CompareBoundSensitivity
        {
            get
            {
                return GetInt("CompareDocuments.CompareBoundSensitivity", 10);
            }

            set
            {
                SetU("CompareDocuments.CompareBoundSensitivity", value);
            }
        }

        /// <summary>
        /// Default density 2, repeated in the getter below.
        /// </summary>
        public static int CompareDensity_Default
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Plain int under "CompareDocuments.CompareDensity", with no range enforced here.
        /// </summary>
        public static int CompareDensity
        {
            get
            {
                return GetInt("CompareDocuments.CompareDensity", 2);
            }

            set
            {
                SetU("CompareDocuments.CompareDensity", value);
            }
        }

        /// <summary>
        /// Auto-align is off by default, matching the getter.
        /// </summary>
        public static bool CompareAutoAlign_Default
        {
            get
            {
                return false;
            }
        }

        public static bool CompareAutoAlign
        {
            get
            {
                return GetBool("CompareDocuments.CompareAutoAlign", false);
            }

            set
            {
                SetU("CompareDocuments.CompareAutoAlign", value);
            }
        }

        /// <summary>
        /// The X and Y offsets both default to 0f and are stored under separate keys, so each can
        /// be changed without the other.
        /// </summary>
        public static float CompareOffsetX_Default
        {
            get
            {
                return 0f;
            }
        }

        /// <summary>
        /// Persisted under "CompareDocuments.CompareOffsetX", and negative values are kept as
        /// given.
        /// </summary>
        public static float CompareOffsetX
        {
            get
            {
                return GetFloat("CompareDocuments.CompareOffsetX", 0f);
            }

            set
            {
                SetU("CompareDocuments.CompareOffsetX", value);
            }
        }

        public static float CompareOffsetY_Default
        {
            get
            {
                return 0f;
            }
        }

        /// <summary>
        /// The Y companion of CompareOffsetX, stored under "CompareDocuments.CompareOffsetY" with
        /// the same 0f fallback.
        /// </summary>
        public static float CompareOffsetY
        {
            get
            {
                return GetFloat("CompareDocuments.CompareOffsetY", 0f);
            }

            set
            {
                SetU("CompareDocuments.CompareOffsetY", value);
            }
        }

        /// <summary>
        /// Default type 0, matching the getter's fallback.
        /// </summary>
        public static int CompareType_Default
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Kept as a raw int, so any value written is read back without being mapped to a named
        /// type.
        /// </summary>
        public static int CompareType
        {
            get
            {
                return GetInt("CompareDocuments.CompareType", 0);
            }

            set
            {
                SetU("CompareDocuments.CompareType", value);
            }
        }

        /// <summary>
        /// Default 1, repeated in the getter below.
        /// </summary>
        public static int CompareProximityRange_Default
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// The stored key uses the shortened form "CompareDocuments.CompareProxRange", which
        /// differs from the property name. Keep the key text exactly as written.
        /// </summary>
        public static int CompareProximityRange
        {
            get
            {
                return GetInt("CompareDocuments.CompareProxRange", 1);
            }

            set
            {
                SetU("CompareDocuments.CompareProxRange", value);
            }
        }

        /// <summary>
        /// Default 72, the same literal the getter passes to GetInt.
        /// </summary>
        public static int CompareRenderDPI_Default
        {
            get
            {
                return 72;
            }
        }

        /// <summary>
        /// No lower or upper bound is applied here, so a zero or negative DPI written through the
        /// setter comes back unchanged.
        /// </summary>
        public static int CompareRenderDPI
        {
            get
            {
                return GetInt("CompareDocuments.RenderDPI", 72);
            }

            set
            {
                SetU("CompareDocuments.RenderDPI", value);
            }
        }

        /// <summary>
        /// Markups are not rendered by default, matching the getter.
        /// </summary>
        public static bool CompareRenderMarkups_Default
        {
            get
            {
                return false;
            }
        }

        public static bool CompareRenderMarkups
        {
            get
            {
                return GetBool("CompareDocuments.RenderMarkups", false);
            }

            set
            {
                SetU("CompareDocuments.RenderMarkups", value);
            }
        }

        /// <summary>
        /// Default 0.0625f, repeated in the getter below.
        /// </summary>
        public static float CompareMarginIgnore_Default
        {
            get
            {
                return 0.0625f;
            }
        }

        /// <summary>
        /// The property is named CompareMarginIgnore, but the key is just
        /// "CompareDocuments.Margin".
        /// </summary>
        public static float CompareMarginIgnore
        {
            get
            {
                return GetFloat("CompareDocuments.Margin", 0.0625f);
            }

            set
            {
                SetU("CompareDocuments.Margin", value);
            }
        }

        /// <summary>
        /// The default is the member hkx, which the getter below also passes as its fallback.
        /// </summary>
        public static int CompareMarkupColor_Default
        {
            get
            {
                return hkx;
            }
        }

        /// <summary>
        /// The colour is stored as an int under "CompareDocuments.MarkupColor" and is not converted
        /// to a colour type here.
        /// </summary>
        public static int CompareMarkupColor
        {
            get
            {
                return GetInt("CompareDocuments.MarkupColor", hkx);
            }

            set
            {
                SetU("CompareDocuments.MarkupColor", value);
            }
        }

        /// <summary>
        /// The default is the member ᐌ, which the getter below also uses as its fallback.
        /// </summary>
        public static int CompareMarkupFillColor_Default
        {
            get
            {
                return ᐌ;
            }
        }

        /// <summary>
        /// An int stored under "CompareDocuments.MarkupFillColor", separate from the outline colour
        /// key above.
        /// </summary>
        public static int CompareMarkupFillColor
        {
            get
            {
                return GetInt("CompareDocuments.MarkupFillColor", ᐌ);
            }

            set
            {
                SetU("CompareDocuments.MarkupFillColor", value);
            }
        }

        /// <summary>
        /// Default 40, repeated in the getter below.
        /// </summary>
        public static int CompareMarkupOpacity_Default
        {
            get
            {
                return 40;
            }
        }

        /// <summary>
        /// Stored as an int with no clamp here, so values outside whatever range the caller expects
        /// are kept as written.
        /// </summary>
        public static int CompareMarkupOpacity
        {
            get
            {
                return GetInt("CompareDocuments.MarkupOpacity", 40);
            }

            set
            {
                SetU("CompareDocuments.MarkupOpacity", value);
            }
        }

        /// <summary>
        /// Default width 1f, matching the getter's fallback.
        /// </summary>
        public static float CompareMarkupWidth_Default
        {
            get
            {
                return 1f;
            }
        }

        public static float CompareMarkupWidth
        {
            get
            {
                return GetFloat("CompareDocuments.MarkupWidth", 1f);
            }

            set
            {
                SetU("CompareDocuments.MarkupWidth", value);
            }
        }

        /// <summary>
        /// Cloud style is on by default, and the getter below repeats true.
        /// </summary>
        public static bool CompareMarkupCloud_Default
        {
            get
            {
                return true;
            }
        }

        public static bool CompareMarkupCloud
        {
            get
            {
                return GetBool("CompareDocuments.MarkupCloud", true);
            }

            set
            {
                SetU("CompareDocuments.MarkupCloud", value);
            }
        }

        /// <summary>
        /// Locking is on by default, and the getter below repeats true.
        /// </summary>
        public static bool CompareMarkupLock_Default
        {
            get
            {
                return true;
            }
        }

        public static bool CompareMarkupLock
        {
            get
            {
                return GetBool("CompareDocuments.MarkupLock", true);
            }

            set
            {
                SetU("CompareDocuments.MarkupLock", value);
            }
        }

        /// <summary>
        /// The default subject is the member hky, which the getter below also passes to GetString.
        /// </summary>
        public static string CompareMarkupSubject_Default
        {
            get
            {
                return hky;
            }
        }

        /// <summary>
        /// Written with SetS because the value is a string, and read under
        /// "CompareDocuments.MarkupSubject".
        /// </summary>
        public static string CompareMarkupSubject
        {
            get
            {
                return GetString("CompareDocuments.MarkupSubject", hky);
            }

            set
            {
                SetS("CompareDocuments.MarkupSubject", value);
            }
        }

        /// <summary>
        /// Default 1, repeated in the getter below.
        /// </summary>
        public static int CompareMarkupApply_Default
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// A plain int under "CompareDocuments.MarkupApply", with no enum mapping in this property.
        /// </summary>
        public static int CompareMarkupApply
        {
            get
            {
                return GetInt("CompareDocuments.MarkupApply", 1);
            }

            set
            {
                SetU("CompareDocuments.MarkupApply", value);
            }
        }

        /// <summary>
        /// Off by default, matching the getter.
        /// </summary>
        public static bool CompareUseCustomSavePath_Default
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Stored independently of CompareCustomSavePath. Nothing in this property checks that a
        /// path is set when the flag is true.
        /// </summary>
        public static bool CompareUseCustomSavePath
        {
            get
            {
                return GetBool("CompareDocuments.UseCustomSavePath", false);
            }

            set
            {
                SetU("CompareDocuments.UseCustomSavePath", value);
            }
        }

        /// <summary>
        /// Empty string by default, the same literal the getter uses.
        /// </summary>
        public static string CompareCustomSavePath_Default
        {
            get
            {
                return "";
            }
        }

        public static string CompareCustomSavePath
        {
            get
            {
                return GetString("CompareDocuments.CustomSavePath", "");
            }

            set
            {
                SetS("CompareDocuments.CustomSavePath", value);
            }
        }

        /// <summary>
        /// Default suffix "_Diff", repeated as the GetString fallback in the getter below.
        /// </summary>
        public static string CompareFileSuffix_Default
        {
            get
            {
                return "_Diff";
            }
        }

        /// <summary>
        /// Written with SetS. An empty suffix is stored as given, since this property does not
        /// check for it.
        /// </summary>
        public static string CompareFileSuffix
        {
            get
            {
                return GetString("CompareDocuments.FileSuffix", "_Diff");
            }

            set
            {
                SetS("CompareDocuments.FileSuffix", value);
            }
        }

        /// <summary>
        /// Off by default, and the key is spelled "CompareDocuments.StorePng".
        /// </summary>
        public static bool CompareStorePNG_Default
        {
            get
            {
                return false;
            }
        }

        public static bool CompareStorePNG
        {
            get
            {
                return GetBool("CompareDocuments.StorePng", false);
            }

            set
            {
                SetU("CompareDocuments.StorePng", value);
            }
        }

        /// <summary>
        /// Default 0.6f, matching the getter's fallback.
        /// </summary>
        public static float CompareHollowThreshold_Default
        {
            get
            {
                return 0.6f;
            }
        }

        /// <summary>
        /// A float with no range check here, so values above 1 or below 0 are stored unchanged.
        /// </summary>
        public static float CompareHollowThreshold
        {
            get
            {
                return GetFloat("CompareDocuments.HollowThreshold", 0.6f);
            }

            set
            {
                SetU("CompareDocuments.HollowThreshold", value);
            }
        }

        /// <summary>
        /// Split screen is on by default, matching the getter.
        /// </summary>
        public static bool CompareSplitScreen_Default
        {
            get
            {
                return true;
            }
        }

        public static bool CompareSplitScreen
        {
            get
            {
                return GetBool("CompareDocuments.SplitScreen", true);
            }

            set
            {
                SetU("CompareDocuments.SplitScreen", value);
            }
        }

        /// <summary>
        /// Off by default, repeated in the getter below.
        /// </summary>
        public static bool CompareForceDimmer_Default
        {
            get
            {
                return false;
            }
        }

        public static bool CompareForceDimmer
        {
            get
            {
                return GetBool("CompareDocuments.ForceDimmer", false);
            }

            set
            {
                SetU("CompareDocuments.ForceDimmer", value);
            }
        }

        /// <summary>
        /// Reports are off by default, matching the getter.
        /// </summary>
        public static bool CompareReportEnabled_Default
        {
            get
            {
                return false;
            }
        }

        public static bool CompareReportEnabled
        {
            get
            {
                return GetBool("CompareDocuments.ReportEnabled", false);
            }

            set
            {
                SetU("CompareDocuments.ReportEnabled", value);
            }
        }

        /// <summary>
        /// Unlike most of the settings named Type here, this one is a bool, defaulting to true in
        /// both places.
        /// </summary>
        public static bool CompareReportType_Default
        {
            get
            {
                return true;
            }
        }

        public static bool CompareReportType
        {
            get
            {
                return GetBool("CompareDocuments.ReportType", true);
            }

            set
            {
                SetU("CompareDocuments.ReportType", value);
            }
        }

        /// <summary>
        /// Opening the report file is on by default, and the getter repeats true.
        /// </summary>
        public static bool CompareReportOpenFile_Default
        {
            get
            {
                return true;
            }
        }

        public static bool CompareReportOpenFile
        {
            get
            {
                return GetBool("CompareDocuments.ReportOpenFile", true);
            }

            set
            {
                SetU("CompareDocuments.ReportOpenFile", value);
            }
        }

        /// <summary>
        /// On by default. The property is named UseHeaders but stores under
        /// "CompareDocuments.ReportUseColumnHeaders".
        /// </summary>
        public static bool CompareReportUseHeaders_Default
        {
            get
            {
                return true;
            }
        }

        public static bool CompareReportUseHeaders
        {
            get
            {
                return GetBool("CompareDocuments.ReportUseColumnHeaders", true);
            }

            set
            {
                SetU("CompareDocuments.ReportUseColumnHeaders", value);
            }
        }

        /// <summary>
        /// The empty string is the default, matching the getter's fallback.
        /// </summary>
        public static string CompareReportFilename_Default
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// The property is named ReportFilename but the stored key is
        /// "CompareDocuments.ReportSaveFilename".
        /// </summary>
        public static string CompareReportFilename
        {
            get
            {
                return GetString("CompareDocuments.ReportSaveFilename", "");
            }

            set
            {
                SetS("CompareDocuments.ReportSaveFilename", value);
            }
        }

        /// <summary>
        /// Hyperlinks are on by default, matching the getter.
        /// </summary>
        public static bool CompareReportCreateHyperlinks_Default
        {
            get
            {
                return true;
            }
        }

        public static bool CompareReportCreateHyperlinks
        {
            get
            {
                return GetBool("CompareDocuments.ReportCreateHyperlinks", true);
            }

            set
            {
                SetU("CompareDocuments.ReportCreateHyperlinks", value);
            }
        }

        /// <summary>
        /// Timestamps default to false, while datestamps below default to true. The two flags are
        /// stored under separate keys and are not linked.
        /// </summary>
        public static bool CompareReportCreateTimestamps_Default
        {
            get
            {
                return false;
            }
        }

        public static bool CompareReportCreateTimestamps
        {
            get
            {
                return GetBool("CompareDocuments.ReportCreateTimestamps", false);
            }

            set
            {
                SetU("CompareDocuments.ReportCreateTimestamps", value);
            }
        }

        /// <summary>
        /// On by default, repeated in the getter below.
        /// </summary>
        public static bool CompareReportCreateDatestamps_Default
        {
            get
            {
                return true;
            }
        }

        public static bool CompareReportCreateDatestamps
        {
            get
            {
                return GetBool("CompareDocuments.ReportCreateDatestamps", true);
            }

            set
            {
                SetU("CompareDocuments.ReportCreateDatestamps", value);
            }
        }

        /// <summary>
        /// Auto-save is on by default, matching the getter.
        /// </summary>
        public static bool CompareReportAutoSave_Default
        {
            get
            {
                return true;
            }
        }

        public static bool CompareReportAutoSave
        {
            get
            {
                return GetBool("CompareDocuments.ReportAutoSave", true);
            }

            set
            {
                SetU("CompareDocuments.ReportAutoSave", value);
            }
        }

        /// <summary>
        /// Overwriting is off by default, matching the getter.
        /// </summary>
        public static bool CompareReportOverwrite_Default
        {
            get
            {
                return false;
            }
        }

        public static bool CompareReportOverwrite
        {
            get
            {
                return GetBool("CompareDocuments.ReportOverwrite", false);
            }

            set
            {
                SetU("CompareDocuments.ReportOverwrite", value);
            }
        }

        /// <summary>
        /// The default title is the member hkz, which the getter also passes to GetString.
        /// </summary>
        public static string CompareReportTitle_Default
        {
            get
            {
                return hkz;
            }
        }

        public static string CompareReportTitle
        {
            get
            {
                return GetString("CompareDocuments.ReportTitle", hkz);
            }

            set
            {
                SetS("CompareDocuments.ReportTitle", value);
            }
        }

        /// <summary>
        /// Default 0, whereas MarkupSummaryPageSize defaults to hkw, so the two page-size settings
        /// do not share a default.
        /// </summary>
        public static int CompareReportPageSize_Default
        {
            get
            {
                return 0;
            }
        }

        public static int CompareReportPageSize
        {
            get
            {
                return GetInt("CompareDocuments.ReportPageSize", 0);
            }

            set
            {
                SetU("CompareDocuments.ReportPageSize", value);
            }
        }

        /// <summary>
        /// This orientation is a bool defaulting to false, unlike the int MarkupSummaryOrientation.
        /// </summary>
        public static bool CompareReportOrientation_Default
        {
            get
            {
                return false;
            }
        }

        public static bool CompareReportOrientation
        {
            get
            {
                return GetBool("CompareDocuments.ReportOrientation", false);
            }

            set
            {
                SetU("CompareDocuments.ReportOrientation", value);
            }
        }

        /// <summary>
        /// The batch window defaults to 938 by 478, and each dimension is repeated as the fallback
        /// in its getter.
        /// </summary>
        public static int CompareBatchWindowWidth_Default
        {
            get
            {
                return 938;
            }
        }

        /// <summary>
        /// Persisted as an int under "CompareDocuments.BatchWindowWidth" with no minimum applied
        /// here.
        /// </summary>
        public static int CompareBatchWindowWidth
        {
            get
            {
                return GetInt("CompareDocuments.BatchWindowWidth", 938);
            }

            set
            {
                SetU("CompareDocuments.BatchWindowWidth", value);
            }
        }

        public static int CompareBatchWindowHeight_Default
        {
            get
            {
                return 478;
            }
        }

        /// <summary>
        /// The height companion of CompareBatchWindowWidth, with default 478 in both places.
        /// </summary>
        public static int CompareBatchWindowHeight
        {
            get
            {
                return GetInt("CompareDocuments.BatchWindowHeight", 478);
            }

            set
            {
                SetU("CompareDocuments.BatchWindowHeight", value);
            }
        }

        /// <summary>
        /// The A and B column defaults mirror each other: file 220, path 70 and pages 110 for each
        /// side.
        /// </summary>
        public static int CompareBatchColumnFileA_Default
        {
            get
            {
                return 220;
            }
        }

        /// <summary>
        /// One of six independent column settings, three for side A and three for side B, each
        /// under its own key.
        /// </summary>
        public static int CompareBatchColumnFileA
        {
            get
            {
                return GetInt("CompareDocuments.BatchColumnFileA", 220);
            }

            set
            {
                SetU("CompareDocuments.BatchColumnFileA", value);
            }
        }

        public static int CompareBatchColumnPathA_Default
        {
            get
            {
                return 70;
            }
        }

        public static int CompareBatchColumnPathA
        {
            get
            {
                return GetInt("CompareDocuments.BatchColumnPathA", 70);
            }

            set
            {
                SetU("CompareDocuments.BatchColumnPathA", value);
            }
        }

        public static int CompareBatchColumnPagesA_Default
        {
            get
            {
                return 110;
            }
        }

        public static int CompareBatchColumnPagesA
        {
            get
            {
                return GetInt("CompareDocuments.BatchColumnPagesA", 110);
            }

            set
            {
                SetU("CompareDocuments.BatchColumnPagesA", value);
            }
        }

        public static int CompareBatchColumnFileB_Default
        {
            get
            {
                return 220;
            }
        }

        /// <summary>
        /// The side B counterpart of CompareBatchColumnFileA, with the same 220 default.
        /// </summary>
        public static int CompareBatchColumnFileB
        {
            get
            {
                return GetInt("CompareDocuments.BatchColumnFileB", 220);
            }

            set
            {
                SetU("CompareDocuments.BatchColumnFileB", value);
            }
        }

        public static int CompareBatchColumnPathB_Default
        {
            get
            {
                return 70;
            }
        }

        public static int CompareBatchColumnPathB
        {
            get
            {
                return GetInt("CompareDocuments.BatchColumnPathB", 70);
            }

            set
            {
                SetU("CompareDocuments.BatchColumnPathB", value);
            }
        }

        public static int CompareBatchColumnPagesB_Default
        {
            get
            {
                return 110;
            }
        }

        public static int CompareBatchColumnPagesB
        {
            get
            {
                return GetInt("CompareDocuments.BatchColumnPagesB", 110);
            }

            set
            {
                SetU("CompareDocuments.BatchColumnPagesB", value);
            }
        }

        #endregion

        #region Redaction Preferences
        /// <summary>
        /// Default mode 0, matching the getter's fallback.
        /// </summary>
        public static int RedactionDeleteMarkupMode_Default
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Stored as a plain int. The meaning of each mode value is not defined in this property.
        /// </summary>
        public static int RedactionDeleteMarkupMode
        {
            get
            {
                return GetInt("Redaction.DeleteMarkupMode", 0);
            }

            set
            {
                SetU("Redaction.DeleteMarkupMode", value);
            }
        }

        /// <summary>
        /// Defaults to 1, unlike the markup mode above, which defaults to 0.
        /// </summary>
        public static int RedactionDeleteFormFieldMode_Default
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// A plain int under "Redaction.DeleteFormFieldMode".
        /// </summary>
        public static int RedactionDeleteFormFieldMode
        {
            get
            {
                return GetInt("Redaction.DeleteFormFieldMode", 1);
            }

            set
            {
                SetU("Redaction.DeleteFormFieldMode", value);
            }
        }

        /// <summary>
        /// All four redaction delete flags in this region (bookmarks, metadata, hyperlinks,
        /// document info) default to false in both the _Default property and the getter.
        /// </summary>
        public static bool RedactionDeleteBookmarks_Default
        {
            get
            {
                return false;
            }
        }

        public static bool RedactionDeleteBookmarks
        {
            get
            {
                return GetBool("Redaction.DeleteBookmarks", false);
            }

            set
            {
                SetU("Redaction.DeleteBookmarks", value);
            }
        }

        public static bool RedactionDeleteMetadata_Default
        {
            get
            {
                return false;
            }
        }

        public static bool RedactionDeleteMetadata
        {
            get
            {
                return GetBool("Redaction.DeleteMetadata", false);
            }

            set
            {
                SetU("Redaction.DeleteMetadata", value);
            }
        }

        public static bool RedactionDeleteHyperlinks_Default
        {
            get
            {
                return false;
            }
        }

        public static bool RedactionDeleteHyperlinks
        {
            get
            {
                return GetBool("Redaction.DeleteHyperlinks", false);
            }

            set
            {
                SetU("Redaction.DeleteHyperlinks", value);
            }
        }

        public static bool RedactionDeleteDocumentInfo_Default
        {
            get
            {
                return false;
            }
        }

        public static bool RedactionDeleteDocumentInfo
        {
            get
            {
                return GetBool("Redaction.DeleteDocumentInfo", false);
            }

            set
            {
                SetU("Redaction.DeleteDocumentInfo", value);
            }
        }
        #endregion

        #region Signature Preferences
        /// <summary>
        /// Returns null. Each Sign string getter below calls GetString with only a key and no
        /// fallback argument, so this default is not passed along on reads.
        /// </summary>
        public static string SignDigitalID_Default
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Reads through the one-argument GetString overload and writes with SetS under
        /// "Sign.DigitalID".
        /// </summary>
        public static string SignDigitalID
        {
            get
            {
                return GetString("Sign.DigitalID");
            }

            set
            {
                SetS("Sign.DigitalID", value);
            }
        }

        public static string SignAppearance_Default
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Same pattern as SignDigitalID: a key-only read, and SetS for writes.
        /// </summary>
        public static string SignAppearance
        {
            get
            {
                return GetString("Sign.Appearance");
            }

            set
            {
                SetS("Sign.Appearance", value);
            }
        }

        public static bool SignCertificate_Default
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Off by default, and the getter repeats false.
        /// </summary>
        public static bool SignCertificate
        {
            get
            {
                return GetBool("Sign.Certificate", false);
            }

            set
            {
                SetU("Sign.Certificate", value);
            }
        }

        public static int SignCertificateOptions_Default
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Default 1 in both places, kept as a plain int.
        /// </summary>
        public static int SignCertificateOptions
        {
            get
            {
                return GetInt("Sign.CertificateOptions", 1);
            }

            set
            {
                SetU("Sign.CertificateOptions", value);
            }
        }

        public static string SignReason_Default
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Like the other Sign strings, this has a null _Default and a getter that passes no
        /// fallback.
        /// </summary>
        public static string SignReason
        {
            get
            {
                return GetString("Sign.Reason");
            }

            set
            {
                SetS("Sign.Reason", value);
            }
        }

        public static string SignLocation_Default
        {
            get
            {
                return null;
            }
        }

        public static string SignLocation
        {
            get
            {
                return GetString("Sign.Location");
            }

            set
            {
                SetS("Sign.Location", value);
            }
        }

        public static string SignContactInfo_Default
        {
            get
            {
                return null;
            }
        }

        public static string SignContactInfo
        {
            get
            {
                return GetString("Sign.ContactInfo");
            }

            set
            {
                SetS("Sign.ContactInfo", value);
            }
        }
        #endregion

        #region Print Preferences
        public static string PrintToFileDir_Default
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Key-only GetString read, with a null _Default.
        /// </summary>
        public static string PrintToFileDir
        {
            get
            {
                return GetString("Print.PrintToFileDir");
            }

            set
            {
                SetS("Print.PrintToFileDir", value);
            }
        }

        /// <summary>
        /// Default scale 1f, matching the getter's fallback.
        /// </summary>
        public static float PrintCustomScale_Default
        {
            get
            {
                return 1f;
            }
        }

        /// <summary>
        /// The property is named PrintCustomScale but the key is "Print.PrintScaleCustom". This
        /// property does not guard against zero or negative scales.
        /// </summary>
        public static float PrintCustomScale
        {
            get
            {
                return GetFloat("Print.PrintScaleCustom", 1f);
            }

            set
            {
                SetU("Print.PrintScaleCustom", value);
            }
        }

        public static int PrintAutoRotate_Default
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Default 1, kept as an int rather than a bool.
        /// </summary>
        public static int PrintAutoRotate
        {
            get
            {
                return GetInt("Print.PrintAutoRotate", 1);
            }

            set
            {
                SetU("Print.PrintAutoRotate", value);
            }
        }

        public static bool PrintCenter_Default
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Centring is on by default, matching the getter.
        /// </summary>
        public static bool PrintCenter
        {
            get
            {
                return GetBool("Print.PrintCenter", true);
            }

            set
            {
                SetU("Print.PrintCenter", value);
            }
        }

        public static bool PrintAutoPaperSize_Default
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Off by default, repeated in the getter.
        /// </summary>
        public static bool PrintAutoPaperSize
        {
            get
            {
                return GetBool("Print.PrintAutoPaperSize", false);
            }

            set
            {
                SetU("Print.PrintAutoPaperSize", value);
            }
        }

        public static bool PrintAllowAnnotDim_Default
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// On by default, repeated in the getter.
        /// </summary>
        public static bool PrintAllowAnnotDim
        {
            get
            {
                return GetBool("Print.PrintAllowAnnotDim", true);
            }

            set
            {
                SetU("Print.PrintAllowAnnotDim", value);
            }
        }

        public static bool PrintSpaces_Default
        {
            get
            {
                return false;
            }
        }

        public static bool PrintSpaces
        {
            get
            {
                return GetBool("Print.PrintSpaces", false);
            }

            set
            {
                SetU("Print.PrintSpaces", value);
            }
        }

        public static int PrintScalingType_Default
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// The key is "Print.PrintScaleType", and the default is 1 in both places.
        /// </summary>
        public static int PrintScalingType
        {
            get
            {
                return GetInt("Print.PrintScaleType", 1);
            }

            set
            {
                SetU("Print.PrintScaleType", value);
            }
        }

        public static int PrintRotation_Default
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// A plain int defaulting to 0. No normalisation to a fixed set of angles happens here.
        /// </summary>
        public static int PrintRotation
        {
            get
            {
                return GetInt("Print.PrintRotation", 0);
            }

            set
            {
                SetU("Print.PrintRotation", value);
            }
        }

        public static float PrintOffsetX_Default
        {
            get
            {
                return 0f;
            }
        }

        /// <summary>
        /// The X and Y print offsets both default to 0f and are stored under separate keys.
        /// </summary>
        public static float PrintOffsetX
        {
            get
            {
                return GetFloat("Print.PrintOffsetX", 0f);
            }

            set
            {
                SetU("Print.PrintOffsetX", value);
            }
        }

        public static float PrintOffsetY_Default
        {
            get
            {
                return 0f;
            }
        }

        public static float PrintOffsetY
        {
            get
            {
                return GetFloat("Print.PrintOffsetY", 0f);
            }

            set
            {
                SetU("Print.PrintOffsetY", value);
            }
        }

        /// <summary>
        /// The default is the member ᐍ, which the getter below also uses.
        /// </summary>
        public static string PrintEngineType_Default
        {
            get
            {
                return ᐍ;
            }
        }

        /// <summary>
        /// The global engine type. It is also the fallback for PrintEngineTypeGet, so changing it
        /// affects every printer that has no value of its own.
        /// </summary>
        public static string PrintEngineType
        {
            get
            {
                return GetString("Print.PrintEngineType", ᐍ);
            }

            set
            {
                SetS("Print.PrintEngineType", value);
            }
        }

        /// <summary>
        /// Resolves in three tiers. It looks up the per-printer key from GetKey first, passes the
        /// global PrintEngineType as the fallback, and that property in turn falls back to ᐍ.
        /// </summary>
        public static string PrintEngineTypeGet(string pPrinterNameKey)
        {
            string tKey = GetKey("Print.PrintEngineType", pPrinterNameKey);
            return GetString(tKey, PrintEngineType);
        }

        /// <summary>
        /// Writes only the per-printer key. The global PrintEngineType, and other printers that
        /// fall back to it, are left unchanged.
        /// </summary>
        public static void PrintEngineTypeSet(string pPrinterNameKey, string pValue)
        {
            string tKey = GetKey("Print.PrintEngineType", pPrinterNameKey);
            SetS(tKey, pValue);
        }

        public static PDFPrinting.PrintDataType PrintDataType_Default
        {
            get
            {
                return PrintDataType.raw;
            }
        }

        /// <summary>
        /// Stored as an int and cast on read. The C# cast does not check that the stored number
        /// names a defined PrintDataType member, so any integer comes back as an enum value.
        /// </summary>
        public static PDFPrinting.PrintDataType PrintDataType // Global printer preference
        {
            get
            {
                int tIntType = GetInt("Print.PrintDataType", 1);
                return (PrintDataType)tIntType;
            }

            set
            {
                SetU("Print.PrintDataType", (int)value);
            }
        }

        /// <summary>
        /// Reads the global PrintDataType first and converts it to int as the fallback, then casts
        /// the per-printer result back to the enum.
        /// </summary>
        public static PDFPrinting.PrintDataType PrintDataTypeGet(string pPrinterNameKey)
        {
            string tKey = GetKey("Print.PrintDataType", pPrinterNameKey);
            int tIntType = GetInt(tKey, (int)PrintDataType);
            return (PrintDataType)tIntType;
        }

        /// <summary>
        /// Casts the enum to int before storing, so the value round-trips through PrintDataTypeGet.
        /// </summary>
        public static void PrintDataTypeSet(string pPrinterNameKey, PDFPrinting.PrintDataType pValue)
        {
            string tKey = GetKey("Print.PrintDataType", pPrinterNameKey);
            SetU(tKey, (int)pValue);
        }

        public static int PrintImageBandLimit_Default
        {
            get
            {
                return 12;
            }
        }

        /// <summary>
        /// The global band limit, defaulting to 12. PrintImageBandLimitGet uses it as the fallback
        /// for printers with no value of their own.
        /// </summary>
        public static int PrintImageBandLimit // Global printer preference
        {
            get
            {
                return GetInt("Print.ImageBandLimit", 12);
            }

            set
            {
                SetU("Print.ImageBandLimit", value);
            }
        }

        /// <summary>
        /// For example, if the global setting and this printer's key are both unset, the read
        /// returns 12. If only the global is set to 8, the read returns 8.
        /// </summary>
        public static int PrintImageBandLimitGet(string pPrinterNameKey)
        {
            string tKey = GetKey("Print.ImageBandLimit", pPrinterNameKey);
            return GetInt(tKey, PrintImageBandLimit);
        }

        /// <summary>
        /// Affects only this printer's key, never the global PrintImageBandLimit.
        /// </summary>
        public static void PrintImageBandLimitSet(string pPrinterNameKey, int pValue)
        {
            string tKey = GetKey("Print.ImageBandLimit", pPrinterNameKey);
            SetU(tKey, pValue);
        }

        public static bool PrintResetDC_Default
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Unlike its neighbours, this setting has only a global form. There is no per-printer
        /// Get/Set pair.
        /// </summary>
        public static bool PrintResetDC
        {
            get
            {
                return GetBool("Print.ResetDC", true);
            }

            set
            {
                SetU("Print.ResetDC", value);
            }
        }

        public static int PrintImageBandSize_Default
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// The global band size, defaulting to 4. It is the fallback for PrintImageBandSizeGet.
        /// </summary>
        public static int PrintImageBandSize
        {
            get
            {
                return GetInt("Print.ImageBandSize", 4);
            }

            set
            {
                SetU("Print.ImageBandSize", value);
            }
        }

        /// <summary>
        /// A per-printer value overrides the global; otherwise the global value, or 4 if that is
        /// unset, is returned.
        /// </summary>
        public static int PrintImageBandSizeGet(string pPrinterNameKey)
        {
            string tKey = GetKey("Print.ImageBandSize", pPrinterNameKey);
            return GetInt(tKey, PrintImageBandSize);
        }

        /// <summary>
        /// Writes only the per-printer key built by GetKey.
        /// </summary>
        public static void PrintImageBandSizeSet(string pPrinterNameKey, int pValue)
        {
            string tKey = GetKey("Print.ImageBandSize", pPrinterNameKey);
            SetU(tKey, pValue);
        }

        public static float PrintGridSize_Default
        {
            get
            {
                return 1f;
            }
        }

        /// <summary>
        /// The global grid size, defaulting to 1f, and the fallback for PrintGridSizeGet.
        /// </summary>
        public static float PrintGridSize
        {
            get
            {
                return GetFloat("Print.PrintGridSize", 1f);
            }

            set
            {
                SetU("Print.PrintGridSize", value);
            }
        }

        /// <summary>
        /// Same three-tier lookup as the other per-printer getters, but through GetFloat.
        /// </summary>
        public static float PrintGridSizeGet(string pPrinterNameKey)
        {
            string tKey = GetKey("Print.PrintGridSize", pPrinterNameKey);
            return GetFloat(tKey, PrintGridSize);
        }

        public static void PrintGridSizeSet(string pPrinterNameKey, float pValue)
        {
            string tKey = GetKey("Print.PrintGridSize", pPrinterNameKey);
            SetU(tKey, pValue);
        }

        /// <summary>
        /// Equals the cap applied by both raster level getters. Those getters use the literal 5000
        /// rather than this property, so changing the cap means editing all three places.
        /// </summary>
        public static int PrintRasterLevel_Max
        {
            get
            {
                return 5000;
            }
        }

        public static int PrintRasterLevel_Default
        {
            get
            {
                return 5000;
            }
        }

        /// <summary>
        /// The setter stores any int, but reads cap it with Math.Min. For example, writing 6000
        /// leaves 6000 in the store and reads back 5000, while writing 3000 reads back 3000. There
        /// is no lower bound, so negative values pass through.
        /// </summary>
        public static int PrintRasterLevel
        {
            get
            {
                return Math.Min(GetInt("Print.PrintRasterLevel", 5000), 5000);
            }

            set
            {
                SetU("Print.PrintRasterLevel", value);
            }
        }

        /// <summary>
        /// The global fallback is already capped, and Math.Min caps the per-printer result again. A
        /// stored 7000 for this printer therefore reads as 5000.
        /// </summary>
        public static int PrintRasterLevelGet(string pPrinterNameKey)
        {
            string tKey = GetKey("Print.PrintRasterLevel", pPrinterNameKey);
            return Math.Min(GetInt(tKey, PrintRasterLevel), 5000);
        }

        /// <summary>
        /// Stores the value unclamped; the 5000 cap is applied only when it is read back.
        /// </summary>
        public static void PrintRasterLevelSet(string pPrinterNameKey, int pValue)
        {
            string tKey = GetKey("Print.PrintRasterLevel", pPrinterNameKey);
            SetU(tKey, pValue);
        }

        public static PDFPrintSetup.PagesPerSheetEnum PrintPagesPerSheet_Default
        {
            get
            {
                return PDFPrintSetup.PagesPerSheetEnum.num2;
            }
        }

        /// <summary>
        /// Stored as an int and cast to PagesPerSheetEnum on read, with integer 0 as the fallback.
        /// The cast accepts any stored integer.
        /// </summary>
        public static PDFPrintSetup.PagesPerSheetEnum PrintPagesPerSheet
        {
            get
            {
                return (PDFPrintSetup.PagesPerSheetEnum)GetInt("Print.PagesPerSheet", 0);
            }

            set
            {
                SetU("Print.PagesPerSheet", (int)value);
            }
        }

        public static int PrintPagesPerSheetWidth_Default
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Default 2 columns in both places, stored separately from the height.
        /// </summary>
        public static int PrintPagesPerSheetWidth
        {
            get
            {
                return GetInt("Print.PagesPerSheetWidth", 2);
            }

            set
            {
                SetU("Print.PagesPerSheetWidth", value);
            }
        }

        public static int PrintPagesPerSheetHeight_Default
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Default 1 row in both places.
        /// </summary>
        public static int PrintPagesPerSheetHeight
        {
            get
            {
                return GetInt("Print.PagesPerSheetHeight", 1);
            }

            set
            {
                SetU("Print.PagesPerSheetHeight", value);
            }
        }

        public static PDFPrintSetup.PagesPerSheetLayoutEnum PrintPagesPerSheetLayout_Default
        {
            get
            {
                return PDFPrintSetup.PagesPerSheetLayoutEnum.Horizontal;
            }
        }

        /// <summary>
        /// Stored as an int and cast to PagesPerSheetLayoutEnum on read, with 0 as the fallback.
        /// Like the other casts, it does not validate the number.
        /// </summary>
        public static PDFPrintSetup.PagesPerSheetLayoutEnum PrintPagesPerSheetLayout
        {
            get
            {
                return (PDFPrintSetup.PagesPerSheetLayoutEnum)GetInt("Print.PagesPerSheetLayout", 0);
            }

            set
            {
                SetU("Print.PagesPerSheetLayout", (int)value);
            }
        }

        public static bool PrintPagesPerSheetPrintBorder_Default
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Borders are off by default, matching the getter.
        /// </summary>
        public static bool PrintPagesPerSheetPrintBorder
        {
            get
            {
                return GetBool("Print.PagesPerSheetPrintBorder", false);
            }

            set
            {
                SetU("Print.PagesPerSheetPrintBorder", value);
            }
        }

        /// <summary>
        /// Global property for enabling/disabling pcl unprintable vector line correction.
        /// </summary>
        public static bool PCLVectorCorrection_Default
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Global property for enabling/disabling pcl unprintable vector line correction.
        /// </summary>
        public static bool PCLVectorCorrection
        {
            get
            { 
                // Returns the member hmo and never calls GetBool. A value written to
                // "Print.PCLVectorCorrection" by any path other than this setter is not seen here.
                return hmo;
            }

            set
            {
                // The member is assigned before SetU runs, so the getter reflects the new value
                // even if persisting it throws.
                hmo = value;
                SetU("Print.PCLVectorCorrection", value);
            }
        }
        
        public static bool PrintCurrentPage_Default
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The stored key is spelled "Print.CurentPage". It must stay exactly as written, or values
        /// saved earlier will no longer be found.
        /// </summary>
        public static bool PrintCurrentPage
        {
            get
            {
                return GetBool("Print.CurentPage", false);
            }

            set
            {
                SetU("Print.CurentPage", value);
            }
        }
        #endregion

        #region Package Preferences
        /// <summary>
        /// The only member in this region. There is no matching getter or setter here, and no key
        /// is read or written for it.
        /// </summary>
        public static int PackageRowSize_Default
        {
            get
            {
                return 1;
            }
        }
        #endregion
    }
}
