/*
 * Backs the 2D rendering preferences panel. The constructor fills the dimmer list and calls
 * LoadSettings, which copies values from APreferences.Keg into bindable properties and picks the
 * matching drop-down item for each list. UpdateSettings writes the edited values back. Selections
 * are matched to stored values by each item's Value, so a stored value must match an item unless
 * the code supplies a fallback. UpdateSettings records three stored values before writing and
 * sends an analytics event for each one that changed.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Redline = Mirilix.Core.Graphics.Redline;
using System.Linq;
using System.Collections.Generic;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelRendering2DViewModel : WindowViewModel
    {
        /// <summary>
        /// Null when UtilitiesFactory.Worker is null. Every use goes through ?., so the events are
        /// then skipped.
        /// </summary>
        protected IAnalytics _analytics;
        #region Enums

        /// <summary>
        /// LoadSettings and UpdateSettings convert between this enum and
        /// APreferences.RenderingEngine2D by integer value, so the implicit values here (Gdi 0,
        /// Skia 1, SkiaGpu 2) decide which stored engine each item stands for.
        /// </summary>
        public enum RenderingEngineEnum: int
        {
            Gdi,
            Skia,
            SkiaGpu,
        }

        /// <summary>
        /// Persisted as the integer RenderStyle preference, so the values 0 and 1 are what gets
        /// saved.
        /// </summary>
        public enum RenderingModeEnum: int
        {
            WaitForCompletion = 0,
            IterativeDrawDefault = 1
        }

        #endregion

        #region Resolution

        public int ResolutionMinValue { get; }

        public int ResolutionMaxValue { get; }

        #endregion // Resolution

        #region Render PreView

        public bool EnableRenderPreviewWhenPanning { get; set; }

        #endregion // Render PreView

        #region Enhance Thin Lines

        public bool EnhanceThinLines { get; set; }

        #endregion // Enhance Thin Lines

        #region Line Weight

        public bool DisableLineWeights { get; set; }

        #endregion // Line Weight

        #region Fill Anti Aliasing

        public bool FillAntiAliasing { get; set; }

        #endregion //Fill Anti Aliasing

        /// <summary>
        /// Static, so the list and its translated labels are built once for the type and shared by
        /// all instances. List order is the display order, with hardware first.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<RenderingEngineEnum>> _renderingEngine =
            new List<DropDownItem<RenderingEngineEnum>>
            //Left hardware : Right software
            {
                new DropDownItem<RenderingEngineEnum>(RenderingEngineEnum.SkiaGpu, CoreLoc.Translated.StrHardware),
                new DropDownItem<RenderingEngineEnum>(RenderingEngineEnum.Skia, CoreLoc.Translated.StrSoftware),
                new DropDownItem<RenderingEngineEnum>(RenderingEngineEnum.Gdi, CoreLoc.Translated.StrLegacyRendering),
            };

        public IEnumerable<DropDownItem<RenderingEngineEnum>> RenderingEngine { get { return _renderingEngine; } }

        /// <summary>
        /// LoadSettings sets this with Single, which throws if the stored engine matches no item.
        /// </summary>
        public DropDownItem<RenderingEngineEnum> SelectedRenderingEngine { get; set; }

        #region Rendering Mode

        private static readonly IEnumerable<DropDownItem<RenderingModeEnum>> _renderingMode =
            new List<DropDownItem<RenderingModeEnum>>
            {
                new DropDownItem<RenderingModeEnum>(RenderingModeEnum.WaitForCompletion, CoreLoc.Translated.StrWaitForCompletion),
                new DropDownItem<RenderingModeEnum>(RenderingModeEnum.IterativeDrawDefault, CoreLoc.Translated.StrIterativeDrawDefault)
            };

        public IEnumerable<DropDownItem<RenderingModeEnum>> RenderingMode { get { return _renderingMode; } }

        public DropDownItem<RenderingModeEnum> SelectedRenderingMode { get; set; }

        #endregion // Rendering Mode

        #region Maximum Print DPI

        /// <summary>
        /// Fixed print DPI choices. A stored value outside this set cannot be selected, and
        /// LoadSettings falls back to the default DPI.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<int>> _maximumPrintDPI =
            new List<DropDownItem<int>>
            {
                new DropDownItem<int>(72),
                new DropDownItem<int>(96),
                new DropDownItem<int>(120),
                new DropDownItem<int>(150),
                new DropDownItem<int>(200),
                new DropDownItem<int>(250),
                new DropDownItem<int>(300),
                new DropDownItem<int>(350),
                new DropDownItem<int>(400),
                new DropDownItem<int>(450),
                new DropDownItem<int>(500),
                new DropDownItem<int>(600),
            };

        public IEnumerable<DropDownItem<int>> MaximumPrintDPI { get { return _maximumPrintDPI; } }

        public DropDownItem<int> SelectedMaximumPrintDPI { get; set; }

        #endregion // Maximum Print DPI

        #region Dim Amount

        public DropDownItem<int> SelectedDimmerAmount { get; set; }

        /// <summary>
        /// Built per instance by FillValues in the constructor, unlike the static lists.
        /// </summary>
        public IEnumerable<DropDownItem<int>> DimmerAmount { get; private set; }

        /// <summary>
        /// Yields ten items, 0, 10, …, 90, labelled "0%" to "90%". Enumerable.Range(0, 10) gives 0
        /// through 9, and each is multiplied by 10, so 100 is not among them.
        /// </summary>
        private IEnumerable<DropDownItem<int>> FillValues()
        {
            var result = new List<DropDownItem<int>>();
            foreach (var item in Enumerable.Range(0, 10).Select(x => x * 10))
            {
                result.Add(new DropDownItem<int>(item, string.Format("{0}%", item)));
            }
            return result;
        }

        #endregion // Dim Amount

        #region Color Calibration

        public bool BlendModes { get; set; }
        public bool CMYKColorCalibration { get; set; }

        #endregion // Color Calibration

        #region Resolution

        public float SelectedResolution { get; set; }

        public string DefaultResolution { get; set; }

        /// <summary>
        /// True stands for a stored Resolution of 0, which selects the system resolution.
        /// </summary>
        public bool IsDefaultResolution { get; set; }

        #endregion // Resolution

        /// <summary>
        /// The analytics instance may be null when no worker exists; UpdateSettings then skips
        /// the analytics events.
        /// </summary>
        public PreferencePanelRendering2DViewModel()
        {
            _analytics = UtilitiesFactory.Worker?.GetAnalytics();

            ResolutionMinValue = 50;
            ResolutionMaxValue = 300;

            // Must run before LoadSettings, which searches DimmerAmount and calls First() on it.
            DimmerAmount = FillValues();

            LoadSettings();
        }

        public void LoadSettings()
        {
            // Multiplies the 72 base by the system X scale. With a scale of 1.5 the label starts
            // with 108, followed by the ppi and system strings.
            var systemResolution = Redline.SystemBaseScaleX * 72;
            DefaultResolution = $"{systemResolution} {CoreLoc.Regional.StrPpi} ({CoreLoc.Translated.StrSystem})";
            // Only a stored Resolution of exactly 0 counts as the system default.
            IsDefaultResolution = APreferences.Keg.Resolution.Equals(0) ? true : false;

            EnableRenderPreviewWhenPanning = APreferences.Keg.EnableRenderPreviewWhenPanning;
            EnhanceThinLines = APreferences.Keg.EnhanceThinLines;

            DisableLineWeights = !APreferences.Keg.LineWeightsOn;

            FillAntiAliasing = APreferences.Keg.FillAntialiasing;

            BlendModes = APreferences.Keg.BlendModes;
            CMYKColorCalibration = APreferences.Keg.CMYKColorCalibration;

            // Compares integer values because the view-model enum and RenderingEngine2D are
            // distinct types.
            SelectedRenderingEngine = RenderingEngine.Single(re => (int)re.Value == (int)APreferences.Keg.RenderEngine);

            // RenderStyle is stored as an int, and Single throws unless it is 0 or 1.
            SelectedRenderingMode = RenderingMode.Single(rm => (int)rm.Value == APreferences.Keg.RenderStyle);

            // Resolved first because both fallbacks below use it. The stored default must be in
            // the list, or Single throws.
            var defaultMaxDpi = MaximumPrintDPI.Single(mp => mp.Value == APreferences.Keg.PrintingMaxDPI_Default);
            // A stored 0 means the default. A value not in the list, such as 225, makes
            // SingleOrDefault return null, and the next line replaces that with the default.
            SelectedMaximumPrintDPI = APreferences.Keg.PrintingMaxDPI == 0
                    ? defaultMaxDpi
                    : MaximumPrintDPI.SingleOrDefault(mp => mp.Value == APreferences.Keg.PrintingMaxDPI);
            SelectedMaximumPrintDPI = SelectedMaximumPrintDPI ?? defaultMaxDpi;

            // An unlisted percentage such as 95 gives null, and the next line falls back to the
            // first item, 0%.
            SelectedDimmerAmount = DimmerAmount.FirstOrDefault(da => da.Value == APreferences.Keg.PageDimPercent);
            SelectedDimmerAmount = SelectedDimmerAmount == null ? DimmerAmount.First() : SelectedDimmerAmount;

            // Loaded even when it is 0. On save, IsDefaultResolution decides whether this value is
            // used.
            SelectedResolution = APreferences.Keg.Resolution;

        }

        public void UpdateSettings()
        {
            // Read before any write so the comparisons below can detect changes. If they were read
            // after the assignments, every comparison would find the values equal.
            var oldRenderingMode = APreferences.Keg.RenderStyle;
            var oldEnablePanning = APreferences.Keg.EnableRenderPreviewWhenPanning;
            var oldRenderingEngine = APreferences.Keg.RenderEngine;

            APreferences.Keg.EnableRenderPreviewWhenPanning = EnableRenderPreviewWhenPanning;
            APreferences.Keg.EnhanceThinLines = EnhanceThinLines;

            APreferences.Keg.LineWeightsOn = !DisableLineWeights;

            APreferences.Keg.FillAntialiasing = FillAntiAliasing;

            APreferences.Keg.BlendModes = BlendModes;
            APreferences.Keg.CMYKColorCalibration = CMYKColorCalibration;

            APreferences.Keg.RenderEngine = (APreferences.RenderingEngine2D)SelectedRenderingEngine.Value;
            APreferences.Keg.RenderStyle = (int)SelectedRenderingMode.Value;
            // Writes the chosen DPI even when it is the default item, so a stored 0 becomes an
            // explicit number after a save.
            APreferences.Keg.PrintingMaxDPI = SelectedMaximumPrintDPI.Value;
            APreferences.Keg.PageDimPercent = SelectedDimmerAmount.Value;
            // Saving with the default option on stores 0 and discards SelectedResolution.
            APreferences.Keg.Resolution = IsDefaultResolution ? 0 : SelectedResolution;

            if(oldRenderingEngine != APreferences.Keg.RenderEngine)
            {
                // Any engine value not listed here is reported under the RenderSkiaGpu event name.
                var action = APreferences.Keg.RenderEngine switch
                {
                    APreferences.RenderingEngine2D.RenderGDI => "RenderGDI",
                    APreferences.RenderingEngine2D.RenderSkia => "RenderSkia",
                    APreferences.RenderingEngine2D.RenderSkiaGpu => "RenderSkiaGpu",
                    _ => "RenderSkiaGpu",
                };

                _analytics?.EventTrack(AnalyticsCategory.Preferences, action);
            }
            if(oldEnablePanning != APreferences.Keg.EnableRenderPreviewWhenPanning)
            {
                // The event name carries the new state, for example RenderPreviewWhilePanning_ON.
                _analytics?.EventTrack(AnalyticsCategory.Preferences,
                    $"RenderPreviewWhilePanning_{(EnableRenderPreviewWhenPanning ? "ON" : "OFF")}");
            }
            if(oldRenderingMode != APreferences.Keg.RenderStyle)
            {
                // Reads the selection, which equals the RenderStyle just written. Any value other
                // than IterativeDrawDefault is reported as WaitForCompletion.
                var action = SelectedRenderingMode.Value switch
                {
                    RenderingModeEnum.IterativeDrawDefault => "IterativeDraw",
                    _ => "WaitForCompletion",
                };

                _analytics?.EventTrack(AnalyticsCategory.Preferences, action);
            }
        }
    }
}
