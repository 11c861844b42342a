/*
 * Loads the measurement preferences when the object is built. Some come straight from
 * APreferences.Keg and others from a RexSettings object created from it. Float scales and speeds
 * are turned into integer values for the panel. UpdateSettings reverses these conversions and
 * records analytics events when two particular preferences change. It then saves the RexSettings
 * back into APreferences.Keg. If the room extraction manager is in room extraction mode, it
 * receives a fresh RexSettings read from the saved preferences. _rexSettings is created in
 * LoadSettings and reused by UpdateSettings, so loading must come first, which the constructor
 * guarantees.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.View.RoomExtraction;
using System.Drawing;
using Color = System.Drawing.Color;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using static DradeZa.APreferences;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
   public class PreferencePanelMeasureViewModel : WindowViewModel
   {
      private readonly IAnalytics _analytics;

      /// <summary>
      /// Created by LoadSettings and written back through SaveSettings in UpdateSettings.
      /// </summary>
      private RexSettings _rexSettings;
      private DropDownItem<int> _selectedDynamicFillInput;
      private DropDownItem<EdgeSensitivityEnum> _selectedEdgeSensitivity;

      /// <summary>
      /// Value is the DPI as an integer and the label appends the localized DPI text. A stored DPI
      /// not in this list leaves the selection null.
      /// </summary>
      private static readonly
         IEnumerable<DropDownItem<int>> _dynamicFillInput = new List<DropDownItem<int>>
         {
            new DropDownItem<int>(400, $"400 {CoreLoc.Translated.StrDpi}"),
            new DropDownItem<int>(300, $"300 {CoreLoc.Translated.StrDpi}"),
            new DropDownItem<int>(150, $"150 {CoreLoc.Translated.StrDpi}"),
            new DropDownItem<int>(96, $"96 {CoreLoc.Translated.StrDpi}"),
            new DropDownItem<int>(72, $"72 {CoreLoc.Translated.StrDpi}")
         };

      /// <summary>
      /// Low corresponds to Use8CellNeighborhood being true and High to false, as LoadSettings and
      /// UpdateSettings both map it.
      /// </summary>
      private static readonly
         IEnumerable<DropDownItem<EdgeSensitivityEnum>> _edgeSensitivity = new List<DropDownItem<EdgeSensitivityEnum>>
         {
            new DropDownItem<EdgeSensitivityEnum>(EdgeSensitivityEnum.Low, CoreLoc.Translated.StrCameraResLow),
            new DropDownItem<EdgeSensitivityEnum>(EdgeSensitivityEnum.High,   CoreLoc.Translated.StrCameraResHigh)
         };

      public bool AutomaticallySplitCountMeasurementsBySpace { get; set; }

      /// <summary>
      /// This is set once in the constructor from the entitlement service and never changes
      /// afterwards.
      /// </summary>
      public bool IsDynamicFillFeatureEnabled { get; }

      public Color BoundaryColor { get; set; }

      public int BoundarySize { get; set; }

      public IEnumerable<DropDownItem<int>> DynamicFillInput => _dynamicFillInput;

      public IEnumerable<DropDownItem<EdgeSensitivityEnum>> EdgeSensitivity => _edgeSensitivity;

      /// <summary>
      /// This limit and the other slider limits are fixed constants set in LoadSettings, not read
      /// from preferences.
      /// </summary>
      public int FillBoundarySizeMax { get; set; }

      public Color FillColor { get; set; }

      public int FillSize { get; set; }

      public int FillSizeInterval { get; set; }

      public int FillSizeMax { get; set; }

      public int FillSpeedInterval { get; set; }

      public int FillSpeed { get; set; }

      public int FillSpeedMax { get; set; }

      public int FillSpeedMin { get; set; }

      public bool MomentarilyHideMarkups { get; set; }

      /// <summary>
      /// The change check compares item references, so it relies on the selection being an item
      /// from the static list.
      /// </summary>
      public DropDownItem<int> SelectedDynamicFillInput
      {
         get => _selectedDynamicFillInput;
         set
         {
            if (_selectedDynamicFillInput != value)
            {
               _selectedDynamicFillInput = value;
               RaisePropertyChanged(nameof(SelectedDynamicFillInput));
            }
         }
      }

      public DropDownItem<EdgeSensitivityEnum> SelectedEdgeSensitivity
      {
         get => _selectedEdgeSensitivity;
         set
         {
            if (_selectedEdgeSensitivity != value)
            {
               _selectedEdgeSensitivity = value;
               RaisePropertyChanged(nameof(SelectedEdgeSensitivity));
            }
         }
      }

      public bool UseLegacyPersistBehaviorForSubjectLabel { get; set; }

      /// <summary>
      /// Turns a scale into a whole-number percentage, truncating the fraction. For example, 1.25
      /// becomes 125 and 0.999 becomes 99.
      /// </summary>
      private int GetToolSizeValueFromScale(float floorToolScale)
      {
         return (int)(floorToolScale * 100);
      }

      /// <summary>
      /// Despite its name, this returns the slider value. It scales a fraction by the slider range
      /// and rounds by adding 0.5 before truncating. With the range 0 to 100, 0.374 becomes 37 and
      /// 0.375 becomes 38.
      /// </summary>
      private int SetFillSpeed(float fillSpeed)
      {
         return (int)((FillSpeedMax - FillSpeedMin) * fillSpeed + 0.5f);
      }

      /// <summary>
      /// Divides the slider value by the range. With the range 0 to 100, a value of 50 becomes 0.5.
      /// </summary>
      private float GetFillSpeed(int fillSpeed)
      {
         float max = FillSpeedMax - FillSpeedMin;
         return fillSpeed / max;
      }

      /// <summary>
      /// Reverses GetToolSizeValueFromScale, so 125 becomes 1.25.
      /// </summary>
      private float GetToolScaleFromBBNumericUpDownValue(int upDownValue)
      {
         return upDownValue / 100f;
      }

      /// <summary>
      /// The limits are set first because SetFillSpeed, called further down, reads FillSpeedMax and
      /// FillSpeedMin.
      /// </summary>
      private void LoadSettings()
      {
         FillSizeMax = 200;
         FillBoundarySizeMax = 200;
         FillSpeedMax = 100;
         FillSpeedMin = 00;
         FillSpeedInterval = 10;
         FillSizeInterval = 1;

         _rexSettings = new RexSettings(APreferences.Keg);
         MomentarilyHideMarkups = _rexSettings.HideMarkups;
         SelectedDynamicFillInput = DynamicFillInput.SingleOrDefault(x => x.Value == _rexSettings.DPI);
         AutomaticallySplitCountMeasurementsBySpace = APreferences.Keg.SplitCountBySpace;
         UseLegacyPersistBehaviorForSubjectLabel = APreferences.Keg.ReuseMeasurementProperties;

         FillColor = _rexSettings.FloorColor.ToGDIColor();
         FillSize = GetToolSizeValueFromScale(_rexSettings.FloorToolScale);
         BoundaryColor = _rexSettings.WallColor.ToGDIColor();
         BoundarySize = GetToolSizeValueFromScale(_rexSettings.WallToolScale);
         FillSpeed = SetFillSpeed(_rexSettings.FillSpeed);

         // An 8-cell neighborhood is presented as Low sensitivity, and a 4-cell one as High.
         EdgeSensitivityEnum sensitivity = _rexSettings.Use8CellNeighborhood ?
             EdgeSensitivityEnum.Low :
             EdgeSensitivityEnum.High;

         SelectedEdgeSensitivity = EdgeSensitivity.SingleOrDefault(x => x.Value == sensitivity);
      }

      public PreferencePanelMeasureViewModel()
      {
         // Only Worker is null-guarded for analytics. The entitlement call on the next line
         // dereferences Worker directly.
         _analytics = UtilitiesFactory.Worker?.GetAnalytics();
         IsDynamicFillFeatureEnabled = UtilitiesFactory.Worker.GetEntitlementService()
            .IsFeatureEnabled("AdvancedMeasurement.DynamicFill");
         LoadSettings();
      }

      public void UpdateSettings()
      {
         // This must be computed before SplitCountBySpace is overwritten below. It is true only
         // when the setting was on and the user turned it off.
         bool isDisablingSplitCountBySpace = APreferences.Keg.SplitCountBySpace && !AutomaticallySplitCountMeasurementsBySpace;

         if (isDisablingSplitCountBySpace)
         {
            _analytics.EventTrack(AnalyticsCategory.PreferencesGeneral, "DisableAutoSplitCountBySpace");
         }

         _rexSettings.HideMarkups = MomentarilyHideMarkups;
         // If no DPI entry is selected, the previously loaded DPI is kept.
         _rexSettings.DPI = SelectedDynamicFillInput?.Value ?? _rexSettings.DPI;
         APreferences.Keg.SplitCountBySpace = AutomaticallySplitCountMeasurementsBySpace;

         // The comparison happens before the assignment below, so the event fires only on an
         // actual change. Its name reflects the new value.
         if (UseLegacyPersistBehaviorForSubjectLabel != APreferences.Keg.ReuseMeasurementProperties)
         {
            _analytics.EventTrack(AnalyticsCategory.MeasurementSubjectLabelPreference, 
               UseLegacyPersistBehaviorForSubjectLabel ? "EnabledLegacyReuse" : "DisabledLegacyReuse");
         }

         APreferences.Keg.ReuseMeasurementProperties = UseLegacyPersistBehaviorForSubjectLabel;

         _rexSettings.FloorColor = FillColor.ToBBColor();
         _rexSettings.WallColor = BoundaryColor.ToBBColor();
         _rexSettings.FloorToolScale = GetToolScaleFromBBNumericUpDownValue(FillSize);
         _rexSettings.WallToolScale = GetToolScaleFromBBNumericUpDownValue(BoundarySize);
         _rexSettings.Use8CellNeighborhood = (SelectedEdgeSensitivity.Value == EdgeSensitivityEnum.Low);
         _rexSettings.FillSpeed = GetFillSpeed(FillSpeed);

         // Called after every RexSettings field is assigned, so all of them are persisted
         // together.
         _rexSettings.SaveSettings(APreferences.Keg);

         // The `== true` test covers a null manager. An active session gets a new RexSettings read
         // back from the preferences just saved.
         RoomExtractionManager roomExtractionMgr = Revu.Application.RoomExtractionMgr;
         if (roomExtractionMgr?.IsInRoomExtractionMode == true)
         {
            roomExtractionMgr.Settings = new RexSettings(APreferences.Keg);
         }
      }
   }
}
