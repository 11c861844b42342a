using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// Static holder for our comparison settings
    /// </summary>
    public static class ComparisonSettingsConstants
    {
        /// <summary>
        /// Creates the settings for printed documents of the same source
        /// </summary>
        /// <param name="pCustomSaveDefault">Default custom save path</param>
        /// <returns>The printed settings model</returns>
        public static ComparisonSettingsModel CreatePrinted(string pCustomSaveDefault = "")
        {
            // Preset-specific values are set first. SetDefaultValues then fills only fields that
            // no preset sets, so the two steps never overwrite each other.
            ComparisonSettingsModel model = new ComparisonSettingsModel
            {
                Name = DefaultValue.Printed.NAME,
                Sensitivity = DefaultValue.Printed.SENSITIVITY,
                DensityThreshold = DefaultValue.Printed.DENSITY,
                CompareAutoAlign = DefaultValue.Printed.AUTO_ALIGN,
                ProxDetect = DefaultValue.Printed.PROXIMITY_RANGE,
                MarginIgnore = DefaultValue.Printed.MARGIN_IGNORE
            };
            // This is shared by all three presets. A new common setting belongs in
            // SetDefaultValues so every preset gets it.
            SetDefaultValues(model, pCustomSaveDefault);
            return model;
        }

        /// <summary>
        /// Creates the settings for printed documents of different sources
        /// </summary>
        /// <param name="pCustomSaveDefault">Default custom save path</param>
        /// <returns>The printed different settings model</returns>
        public static ComparisonSettingsModel CreatePrintedDifferent(string pCustomSaveDefault = "")
        {
            ComparisonSettingsModel model = new ComparisonSettingsModel
            {
                Name = DefaultValue.PrintedDifferent.NAME,
                Sensitivity = DefaultValue.PrintedDifferent.SENSITIVITY,
                DensityThreshold = DefaultValue.PrintedDifferent.DENSITY,
                CompareAutoAlign = DefaultValue.PrintedDifferent.AUTO_ALIGN,
                ProxDetect = DefaultValue.PrintedDifferent.PROXIMITY_RANGE,
                MarginIgnore = DefaultValue.PrintedDifferent.MARGIN_IGNORE
            };
            SetDefaultValues(model, pCustomSaveDefault);
            return model;
        }

        /// <summary>
        /// Creates the settings for scanned documents
        /// </summary>
        /// <param name="pCustomSaveDefault">Default custom save path</param>
        /// <returns>The scanned settings model</returns>
        public static ComparisonSettingsModel CreateScanned(string pCustomSaveDefault = "")
        {
            ComparisonSettingsModel model = new ComparisonSettingsModel
            {
                Name = DefaultValue.Scan.NAME,
                Sensitivity = DefaultValue.Scan.SENSITIVITY,
                DensityThreshold = DefaultValue.Scan.DENSITY,
                CompareAutoAlign = DefaultValue.Scan.AUTO_ALIGN,
                ProxDetect = DefaultValue.Scan.PROXIMITY_RANGE,
                MarginIgnore = DefaultValue.Scan.MARGIN_IGNORE
            };
            SetDefaultValues(model, pCustomSaveDefault);
            return model;
        }

        /// <summary>
        /// Applies the values shared by all default settings
        /// </summary>
        /// <param name="pModel">Model to set up</param>
        /// <param name="pCustomSaveDefault">Default custom save path</param>
        private static void SetDefaultValues(ComparisonSettingsModel pModel, string pCustomSaveDefault)
        {
            // The caller's path is stored as given, which is an empty string when no argument is
            // passed.
            pModel.CustomSavePath = pCustomSaveDefault;
            pModel.GridSize = DefaultValue.GRID;
            pModel.CompareOffsetX = DefaultValue.OFFSET_X;
            pModel.CompareOffsetY = DefaultValue.OFFSET_Y;
            pModel.Dpi = DefaultValue.RENDER_DPI;
            pModel.RenderMarkups = DefaultValue.RENDER_MARKUPS;
            pModel.MarkupColorInt = DefaultValue.MARKUP_COLOR;
            pModel.MarkupFillColorInt = DefaultValue.MARKUP_FILL_COLOR;
            pModel.MarkupFillOpacity = DefaultValue.MARKUP_FILL_OPACITY;
            pModel.MarkupLineOpacity = DefaultValue.MARKUP_LINE_OPACITY;
            pModel.MarkupWidth = DefaultValue.MARKUP_WIDTH;
            pModel.MarkupCloud = DefaultValue.MARKUP_CLOUD;
            pModel.MarkupLock = DefaultValue.MARKUP_LOCK;
            pModel.MarkupSubject = DefaultValue.MARKUP_SUBJECT;
            // Going through the MarkupApplyInt setter also recomputes UseCustomSavePath from this
            // value.
            pModel.MarkupApplyInt = DefaultValue.MARKUP_APPLY;
            pModel.FileSuffix = DefaultValue.FILE_SUFFIX;
        }

        /// <summary>
        /// Static Holder for default values
        /// </summary>
        public static class DefaultValue
        {
            /// <summary>
            /// Default Grid value of Compare
            /// </summary>
            public const float GRID = 0.25f;

            /// <summary>
            /// Bound sensitivity by which to trigger a 'change 
            /// </summary>
            public const int BOUND_SENSITIVITY = 10;

            /// <summary>
            /// Default offset for the X axis aka not offset
            /// </summary>
            public const float OFFSET_X = 0;

            /// <summary>
            /// Default offset for the Y axis aka not offset
            /// </summary>
            public const float OFFSET_Y = 0;

            /// <summary>
            /// Default render DPI
            /// </summary>
            public const int RENDER_DPI = 72;

            /// <summary>
            /// Default value for include flattened markups
            /// </summary>
            public const bool INCLUDE_FLATTENED_MARKUPS = false;

            /// <summary>
            /// Default value for render markups
            /// </summary>
            public const bool RENDER_MARKUPS = false;

            /// <summary>
            /// Default value for fill opacity
            /// </summary>
            public const int MARKUP_FILL_OPACITY = 40;

            /// <summary>
            /// Default value for line opacity
            /// </summary>
            public const int MARKUP_LINE_OPACITY = 100;

            /// <summary>
            /// Default value for the line width
            /// </summary>
            public const float MARKUP_WIDTH = 1f;

            /// <summary>
            /// Default value for the cloud setting
            /// </summary>
            public const bool MARKUP_CLOUD = true;

            /// <summary>
            /// Default value for the lock setting
            /// </summary>
            public const bool MARKUP_LOCK = true;

            /// <summary>
            /// Default value for single markup pdf apply setting
            /// </summary>
            public const int MARKUP_APPLY = 1;

            /// <summary>
            /// Default value for batch markup pdf apply setting
            /// </summary>
            public const int BATCH_MARKUP_APPLY = 0;

            /// <summary>
            /// Default value for batch markup custom save path apply setting
            /// </summary>
            public const bool USE_CUSTOM_SAVE_PATH = true;

            /// <summary>
            /// Default logic for what the defaults of comparison settings are
            /// </summary>
            public static class Printed
            {
                /// <summary>
                /// Default sensitvity value
                /// </summary>
                public const int SENSITIVITY = 64;

                /// <summary>
                /// Default density value applied when choosing Printed
                /// </summary>
                public const int DENSITY = 2;

                /// <summary>
                /// Default auto align value applied when choosing Printed
                /// </summary>
                public const bool AUTO_ALIGN = false;

                /// <summary>
                /// Default prox value applied when choosing Printed
                /// </summary>
                public const int PROXIMITY_RANGE = 1;

                /// <summary>
                /// Default margin ignore value
                /// </summary>
                public const float MARGIN_IGNORE = 4.5f;

                /// <summary>
                /// Default name value
                /// </summary>
                public static readonly string NAME = CoreLoc.Translated.StrCompareConfigPrintedSame;
            }

            /// <summary>
            /// Default logic for what the defaults of comparison settings are
            /// </summary>
            public static class PrintedDifferent
            {
                /// <summary>
                /// Default sensitvity value
                /// </summary>
                public const int SENSITIVITY = 200;

                /// <summary>
                /// Default density value applied when choosing PrintedDifferent
                /// </summary>
                public const int DENSITY = 8;

                /// <summary>
                /// Default auto align value applied when choosing PrintedDifferent
                /// </summary>
                public const bool AUTO_ALIGN = false;

                /// <summary>
                /// Default prox value applied when choosing PrintedDifferent
                /// </summary>
                public const int PROXIMITY_RANGE = 2;

                /// <summary>
                /// Default margin ignore value
                /// </summary>
                public const float MARGIN_IGNORE = 4.5f;

                /// <summary>
                /// Default name value
                /// </summary>
                public static readonly string NAME = CoreLoc.Translated.StrCompareConfigPrintedDifferent;
            }

            /// <summary>
            /// Default logic for what the defaults of comparison settings are
            /// </summary>
            public static class Scan
            {
                /// <summary>
                /// Default sensitvity value
                /// </summary>
                public const int SENSITIVITY = 200;

                /// <summary>
                /// Default density value applied when choosing Scan
                /// </summary>
                public const int DENSITY = 20;

                /// <summary>
                /// Default auto align value applied when choosing Scan
                /// </summary>
                public const bool AUTO_ALIGN = true;

                /// <summary>
                /// Default prox value applied when choosing Scan
                /// </summary>
                public const int PROXIMITY_RANGE = 2;

                /// <summary>
                /// Default margin ignore value
                /// </summary>
                public const float MARGIN_IGNORE = 13.5f;

                /// <summary>
                /// Default name value
                /// </summary>
                public static readonly string NAME = CoreLoc.Translated.StrCompareConfigScanned;
            }

            /// <summary>
            /// Default value for markup color
            /// </summary>
            public static readonly int MARKUP_COLOR = 0;

            /// <summary>
            /// Default value for markup fill color
            /// </summary>
            public static readonly int MARKUP_FILL_COLOR = 999999;

            /// <summary>
            /// Default value for markup subject
            /// </summary>
            public static readonly string MARKUP_SUBJECT = CoreLoc.Translated.StrBlendModeDifference;

            /// <summary>
            /// Default value for file suffix
            /// </summary>
            public static readonly string FILE_SUFFIX = "_Diff";
        }

        /// <summary>
        /// Static holder for our xml keys
        /// </summary>
        public static class XmlKey
        {
            /// <summary>
            /// ComparisonSettings collection xml key
            /// </summary>
            public const string KEY_COMPARISON_SETTINGS = "ComparisonSettings";

            /// <summary>
            /// Individual ComparisonSetting xml key
            /// </summary>
            public const string KEY_COMPARISON_SETTINGS_ITEM = "ComparisonSettingsItem";

            /// <summary>
            /// Active setting xml key
            /// </summary>
            public const string KEY_ACTIVE_NAME = "ComparisonSettingsActive";

            /// <summary>
            /// Comparison Grid xml key
            /// </summary>
            public const string GRID = "CompareGrid";

            /// <summary>
            /// Comparison Sensitvity xml key
            /// </summary>
            public const string SENSITIVITY = "CompareSensitivity";

            /// <summary>
            /// Comparison Density xml key
            /// </summary>
            public const string DENSITY = "CompareDensity";

            /// <summary>
            /// Comparison Align xml key
            /// </summary>
            public const string AUTO_ALIGN = "CompareAutoAlign";

            /// <summary>
            /// Comparison X Offset xml key
            /// </summary>
            public const string OFFSET_X = "CompareOffsetX";

            /// <summary>
            /// Comparison Y Offset xml key
            /// </summary>
            public const string OFFSET_Y = "CompareOffsetY";

            /// <summary>
            /// Comparison prox detect algorithm xml key
            /// </summary>
            public const string TYPE = "CompareType";

            /// <summary>
            /// Comparison prox range for algorithm xml key
            /// </summary>
            public const string PROXIMITY_RANGE = "CompareProxRange";

            /// <summary>
            /// Comparison Rendering DPI xml key
            /// </summary>
            public const string RENDER_DPI = "RenderDPI";

            /// <summary>
            /// Comparison Rendering Flattened Markups xml key
            /// </summary>
            public const string INCLUDE_FLATTENED_MARKUPS = "IncludeFlattenedMarkups";

            /// <summary>
            /// Comparison Rendering Markups xml key
            /// </summary>
            public const string RENDER_MARKUPS = "RenderMarkups";

            /// <summary>
            /// Comparison Margin Ignore xml key
            /// </summary>
            public const string MARGIN_IGNORE = "Margin";

            /// <summary>
            /// Comparison Markup Color xml key
            /// </summary>
            public const string MARKUP_COLOR = "MarkupColor";

            /// <summary>
            /// Comparison Markup Fill Color xml key
            /// </summary>
            public const string MARKUP_FILL_COLOR = "MarkupFillColor";

            /// <summary>
            /// Comparison Markup Opacity xml key
            /// </summary>
            public const string MARKUP_OPACITY = "MarkupOpacity";

            /// <summary>
            /// Comparison Markup Width xml key
            /// </summary>
            public const string MARKUP_WIDTH = "MarkupWidth";

            /// <summary>
            /// Comparison Markup Cloud xml key
            /// </summary>
            public const string MARKUP_CLOUD = "MarkupCloud";

            /// <summary>
            /// Comparison Markup Lock xml key
            /// </summary>
            public const string MARKUP_LOCK = "MarkupLock";

            /// <summary>
            /// Comparison Markup Subject xml key
            /// </summary>
            public const string MARKUP_SUBJECT = "MarkupSubject";

            /// <summary>
            /// Comparison Markup Apply xml key
            /// </summary>
            public const string MARKUP_APPLY = "MarkupApply";

            /// <summary>
            /// Comparison Markup Batch Apply xml key
            /// </summary>
            public const string BATCH_MARKUP_APPLY = "MarkupBatchApply";

            /// <summary>
            /// Comparison Batch Markup Apply Custom Save Path xml key
            /// </summary>
            public const string USE_CUSTOM_SAVE_PATH = "UseCustomSavePath";

            /// <summary>
            ///  Comparison Markup Batch Apply Save Path xml key
            /// </summary>
            public const string CUSTOM_SAVE_PATH = "CustomSavePath";

            /// <summary>
            ///  Comparison File Suffix xml key
            /// </summary>
            public const string FILE_SUFFIX = "FileSuffix";

            /// <summary>
            /// Comparison name key
            /// </summary>
            public const string NAME = "Name";
        }
    }
}
