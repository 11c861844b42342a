/*
 * View model for a 2D rendering preferences panel: it copies values from APreferences.Keg into
 * bindable properties, lets the UI edit them, and writes them back. The constructor sets the
 * resolution range and builds the dimmer list, then calls LoadSettings, which reads each setting
 * and maps stored numbers onto items of the drop-down lists. UpdateSettings writes all values back
 * to APreferences.Keg. It compares against values captured before writing and sends an analytics
 * event for each of four settings that changed. The invert-color setters raise change
 * notifications so IsInvertBackgroundResettable stays in step with them.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using System.Drawing;
using System.Linq;
using Mirilix.Core.Logger;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Script;
using Mirilix.Windows.UI;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
	using Redline = Mirilix.Framework.Redline;

	public class PreferencePanelRendering2DViewModel : WindowViewModel
	{
		protected IAnalytics _analytics;

		public enum RenderingEngineEnum
		{
			Gdi,
			Skia,
			SkiaGpu
		}

		/// <summary>
		/// List order sets the drop-down display order. The enum's numeric values are matched
		/// against APreferences.RenderingEngine2D by int cast in LoadSettings and by direct cast in
		/// UpdateSettings, so renumbering RenderingEngineEnum changes which stored engine is
		/// selected.
		/// </summary>
		private static readonly IEnumerable<DropDownItem<RenderingEngineEnum>> _renderingEngine = new List<DropDownItem<RenderingEngineEnum>>
		{
			new DropDownItem<RenderingEngineEnum>(RenderingEngineEnum.SkiaGpu, CoreLoc.Translated.StrHardware),
			new DropDownItem<RenderingEngineEnum>(RenderingEngineEnum.Skia, CoreLoc.Translated.StrSoftware),
			new DropDownItem<RenderingEngineEnum>(RenderingEngineEnum.Gdi, CoreLoc.Translated.StrLegacyRendering)
		};

		/// <summary>
		/// Members take the implicit values 0 and 1, which are what is stored in
		/// APreferences.Keg.RenderStyle, so reordering them changes the meaning of saved settings.
		/// </summary>
		public enum RenderingModeEnum
		{
			WaitForCompletion,
			IterativeDrawDefault,
		}

		private static readonly IEnumerable<DropDownItem<RenderingModeEnum>> _renderingMode = new List<DropDownItem<RenderingModeEnum>>
		{
			new DropDownItem<RenderingModeEnum>(RenderingModeEnum.WaitForCompletion, CoreLoc.Translated.StrWaitForCompletion),
			new DropDownItem<RenderingModeEnum>(RenderingModeEnum.IterativeDrawDefault, CoreLoc.Translated.StrIterativeDrawDefault)
		};
		/// <summary>
		/// LoadSettings needs PrintingMaxDPI_Default to be one of these values, because Single
		/// throws when nothing matches.
		/// </summary>
		private static readonly IEnumerable<DropDownItem<int>> _maximumPrintDPI = new List<DropDownItem<int>>
		{
			new DropDownItem<int>(72), new DropDownItem<int>(96), new DropDownItem<int>(120), new DropDownItem<int>(150), new DropDownItem<int>(200), new DropDownItem<int>(250), 
            new DropDownItem<int>(300), new DropDownItem<int>(350), new DropDownItem<int>(400), new DropDownItem<int>(450), new DropDownItem<int>(500), new DropDownItem<int>(600) 
		};

		private bool _invertColors;
		/// <summary>
		/// Starts from the same default that the reset command restores and
		/// IsInvertBackgroundResettable compares against.
		/// </summary>
		private Color _invertBackgroundColor = Color.FromArgb(APreferences.DEFAULT_RENDER_INVERT_BACKGROUND_COLOR);

		public int ResolutionMinValue { get; }
		public int ResolutionMaxValue { get; }

		public bool EnableRenderPreviewWhenPanning { get; set; }
		public bool EnhanceThinLines { get; set; }
		public bool DisableLineWeights { get; set; }
		public bool FillAntiAliasing { get; set; }
		public bool BlendModes { get; set; }
		public bool CMYKColorCalibration { get; set; }

		public bool InvertColors
		{
			get { return _invertColors; }
			set
			{
				// Both this setter and the color setter notify IsInvertBackgroundResettable,
				// because that property reads both values.
				if(_invertColors != value)
				{
					_invertColors = value;
					RaisePropertyChanged(nameof(InvertColors));
					RaisePropertyChanged(nameof(IsInvertBackgroundResettable));
				}
			}
		}

		public Color InvertBackgroundColor
		{
			get { return _invertBackgroundColor; }
			set
			{
				if (_invertBackgroundColor != value)
				{
					_invertBackgroundColor = value;
					RaisePropertyChanged(nameof(InvertBackgroundColor));
					RaisePropertyChanged(nameof(IsInvertBackgroundResettable));
				}
			}
		}

		public bool IsInvertBackgroundResettable
		{
			get
			{
				// For example, with inversion on and the color still at the default, this is
				// false; a changed color with inversion off is also false.
				return InvertColors && InvertBackgroundColor.ToArgb() != APreferences.DEFAULT_RENDER_INVERT_BACKGROUND_COLOR;
			}
		}

		public IBBCommand ResetInvertBackgroundColor { get; private set; }

		private bool CanResetInvertBackgroundColor(object arg)
		{
			// Availability depends only on InvertColors, not on whether the color already equals
			// the default.
			return InvertColors;
		}

		private void ResetInvertBackgroundColorCommand(object arg)
		{
			InvertBackgroundColor = Color.FromArgb(APreferences.DEFAULT_RENDER_INVERT_BACKGROUND_COLOR);
		}

		public bool InvertPhotographs { get; set; }

		public DropDownItem<RenderingEngineEnum> SelectedRenderingEngine { get; set; }
		public IEnumerable<DropDownItem<RenderingEngineEnum>> RenderingEngine
		{
			get { return _renderingEngine; }
		}
		public DropDownItem<RenderingModeEnum> SelectedRenderingMode { get; set; }
		public IEnumerable<DropDownItem<RenderingModeEnum>> RenderingMode
		{
			get { return _renderingMode; }
		}
		public DropDownItem<int> SelectedMaximumPrintDPI { get; set; }
		public IEnumerable<DropDownItem<int>> MaximumPrintDPI
		{
			get { return _maximumPrintDPI; }
		}
		
		public DropDownItem<int> SelectedDimmerAmount { get; set; }
		public IEnumerable<DropDownItem<int>> DimmerAmount { get; private set; }

		private IEnumerable<DropDownItem<int>> FillValues()
		{
			var list = new List<DropDownItem<int>>();
			// Range(0, 10) yields 0 to 9, so the list holds ten items from "0%" to "90%" in steps
			// of 10; the first item, 0%, is the fallback used in LoadSettings.
			foreach (var item in Enumerable.Range(0, 10).Select(x => x * 10))
			{
				list.Add(new DropDownItem<int>(item, String.Format("{0}%", item)));
			}
			return list;
		}

		public float SelectedResolution { get; set; }
		public string DefaultResolution { get; set; }
		public bool IsDefaultResolution { get; set; }

		public PreferencePanelRendering2DViewModel()
		{
			// Worker may be null, leaving _analytics null, in which case UpdateSettings skips
			// every tracking call.
			_analytics = UtilitiesFactory.Worker?.GetAnalytics();

			// Bounds for a custom resolution; nothing here clamps SelectedResolution to them.
			ResolutionMinValue = 50;
			ResolutionMaxValue = 300;
			DimmerAmount = FillValues();
			// Must run after DimmerAmount is filled, since LoadSettings searches that list and
			// falls back to its first item.
			LoadSettings();
		}

		public void LoadSettings()
		{
			// Multiplies the scale by 72 to get the shown default, e.g. a scale of 1.5 gives 108.
			var systemRes = Redline.SystemBaseScaleX * 72f;
			DefaultResolution = String.Format("{0} {1} ({2})", systemRes, CoreLoc.Regional.StrPpi, CoreLoc.Translated.StrSystem);

			// A stored resolution of 0 means the system default; UpdateSettings writes 0 back when
			// IsDefaultResolution is set.
			IsDefaultResolution = APreferences.Keg.Resolution.Equals(0f) ? true : false;
			EnableRenderPreviewWhenPanning = APreferences.Keg.EnableRenderPreviewWhenPanning;
			EnhanceThinLines = APreferences.Keg.EnhanceThinLines;
			DisableLineWeights = !APreferences.Keg.LineWeightsOn;
			FillAntiAliasing = APreferences.Keg.FillAntialiasing;
			BlendModes = APreferences.Keg.BlendModes;
			CMYKColorCalibration = APreferences.Keg.CMYKColorCalibration;

			// Single throws InvalidOperationException if the stored engine or style has no
			// matching item.
			SelectedRenderingEngine = RenderingEngine.Single(re => (int)re.Value == (int)APreferences.Keg.RenderEngine);
			SelectedRenderingMode = RenderingMode.Single(rm => (int)rm.Value == APreferences.Keg.RenderStyle);
			var maxPrintItem = MaximumPrintDPI.Single(mp => mp.Value == APreferences.Keg.PrintingMaxDPI_Default);
			// A stored 0 means no explicit limit, so the default item is used. A nonzero value not
			// in the list, e.g. 110, makes SingleOrDefault return null, which the next statement
			// replaces with the default item.
			SelectedMaximumPrintDPI = APreferences.Keg.PrintingMaxDPI == 0 
				? maxPrintItem 
				: MaximumPrintDPI.SingleOrDefault(mp => mp.Value == APreferences.Keg.PrintingMaxDPI);

			SelectedMaximumPrintDPI = SelectedMaximumPrintDPI ?? maxPrintItem;

			// A stored percent that is not 0 to 90 in steps of 10, e.g. 95, finds no item and
			// falls back to the first one, 0%.
			SelectedDimmerAmount = DimmerAmount.FirstOrDefault(da => da.Value == APreferences.Keg.PageDimPercent);
			SelectedDimmerAmount = SelectedDimmerAmount == null ? DimmerAmount.First() : SelectedDimmerAmount;
			SelectedResolution = APreferences.Keg.Resolution;
			InvertColors = APreferences.Keg.InvertColors;
			InvertBackgroundColor = Color.FromArgb(APreferences.Keg.InvertBackgroundColor);
			InvertPhotographs = APreferences.Keg.InvertPhotographs;

			// Built after the invert values are loaded; each LoadSettings call replaces the
			// previous command instance.
			ResetInvertBackgroundColor = new RelayCommand<object>(ResetInvertBackgroundColorCommand, CanResetInvertBackgroundColor);
		}

		public void UpdateSettings()
		{
			// Captured before anything is written so the comparisons at the end can detect
			// changes.
			var oldRenderMod = APreferences.Keg.RenderStyle;
			var oldEnableRenderPreviewWhenPanning = APreferences.Keg.EnableRenderPreviewWhenPanning;
			var oldInvertColor = APreferences.Keg.InvertColors;
			var oldRenderEngine = APreferences.Keg.RenderEngine;

			APreferences.Keg.EnableRenderPreviewWhenPanning = EnableRenderPreviewWhenPanning;
			APreferences.Keg.EnhanceThinLines = EnhanceThinLines;
			APreferences.Keg.LineWeightsOn = !DisableLineWeights;
			APreferences.Keg.FillAntialiasing = FillAntiAliasing;
			APreferences.Keg.BlendModes = BlendModes;
			APreferences.Keg.CMYKColorCalibration = CMYKColorCalibration;

			// The direct cast depends on RenderingEngineEnum and APreferences.RenderingEngine2D
			// having the same numeric values.
			APreferences.Keg.RenderEngine = (APreferences.RenderingEngine2D)SelectedRenderingEngine.Value;
			APreferences.Keg.RenderStyle = (int)SelectedRenderingMode.Value;
			APreferences.Keg.PrintingMaxDPI = SelectedMaximumPrintDPI.Value;
			APreferences.Keg.PageDimPercent = SelectedDimmerAmount.Value;

			// Choosing the default stores 0 and discards SelectedResolution.
			APreferences.Keg.Resolution = IsDefaultResolution ? 0 : SelectedResolution;
			APreferences.Keg.InvertColors = InvertColors;
			APreferences.Keg.InvertBackgroundColor = InvertBackgroundColor.ToArgb();
			APreferences.Keg.InvertPhotographs = InvertPhotographs;

			if (oldRenderEngine != APreferences.Keg.RenderEngine)
			{
				string renderingEngine;
				// Any engine value outside the two named cases is reported as "RenderSkiaGpu"
				// through the shared default label.
				switch (APreferences.Keg.RenderEngine)
				{
					case APreferences.RenderingEngine2D.GDI:
						renderingEngine = "RenderGDI";
						break;
					case APreferences.RenderingEngine2D.Skia:
						renderingEngine = "RenderSkia";
						break;
					case APreferences.RenderingEngine2D.SkiaGpu:
					default:
						renderingEngine = "RenderSkiaGpu";
						break;
				}
				_analytics?.EventTrack(AnalyticsCategory.Preferences, renderingEngine);
			}
			if(oldEnableRenderPreviewWhenPanning != APreferences.Keg.EnableRenderPreviewWhenPanning)
			{
				// The event name carries the new state, e.g. "RenderPreviewWhilePanning_ON".
				_analytics?.EventTrack(AnalyticsCategory.Preferences, $"RenderPreviewWhilePanning_{(EnableRenderPreviewWhenPanning ? "ON" : "OFF")}");
			}
			if(oldRenderMod != APreferences.Keg.RenderStyle)
			{
				// Any mode other than IterativeDrawDefault is reported as "WaitForCompletion".
				var renderingMode = SelectedRenderingMode.Value == RenderingModeEnum.IterativeDrawDefault ? "IterativeDraw" : "WaitForCompletion";
				_analytics?.EventTrack(AnalyticsCategory.Preferences, renderingMode);
			}
			if(oldInvertColor != APreferences.Keg.InvertColors)
			{
				_analytics?.EventTrack(AnalyticsCategory.Preferences, $"InvertColors_{(InvertColors ? "ON" : "OFF")}");
			}
		}
	}
}
