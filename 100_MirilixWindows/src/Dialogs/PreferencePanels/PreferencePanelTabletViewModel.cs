using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    /// <summary>
    /// The tablet and pen preferences. Options the machine cannot use (ink copies without the
    /// tablet SDK, text recognition without a recognizer, touch modes without the pointer API) are
    /// off and hidden.
    /// </summary>
    public class PreferencePanelTabletViewModel : WindowViewModel
    {
        private static readonly IEnumerable<DropDownItem<WinPreferencesBase.InkCursorEnum>> _inkCursors =
            new List<DropDownItem<WinPreferencesBase.InkCursorEnum>>
            {
                new DropDownItem<WinPreferencesBase.InkCursorEnum>(WinPreferencesBase.InkCursorEnum.Default, Resources.StrDefault),
                new DropDownItem<WinPreferencesBase.InkCursorEnum>(WinPreferencesBase.InkCursorEnum.TabletPC, Resources.StrTabletPC),
                new DropDownItem<WinPreferencesBase.InkCursorEnum>(WinPreferencesBase.InkCursorEnum.None, Resources.StrNone)
            };

        private static readonly IEnumerable<DropDownItem<WinPreferencesBase.TabletTouchMode>> _touchModes =
            new List<DropDownItem<WinPreferencesBase.TabletTouchMode>>
            {
                new DropDownItem<WinPreferencesBase.TabletTouchMode>(WinPreferencesBase.TabletTouchMode.Auto, Resources.StrAuto),
                new DropDownItem<WinPreferencesBase.TabletTouchMode>(WinPreferencesBase.TabletTouchMode.AllFunctionality, Resources.StrPreferenceTabletTouchPanZoomOff),
                new DropDownItem<WinPreferencesBase.TabletTouchMode>(WinPreferencesBase.TabletTouchMode.PanZoom, Resources.StrPreferenceTabletTouchPanZoomOn)
            };

        private bool _penAutoRecognizeText;

        public PreferencePanelTabletViewModel()
        {
            LoadSettings();
        }

        public IEnumerable<DropDownItem<WinPreferencesBase.InkCursorEnum>> InkCursors => _inkCursors;

        public IEnumerable<DropDownItem<WinPreferencesBase.TabletTouchMode>> TouchModes => _touchModes;

        public bool EnableTabletZoom { get; set; }

        public DropDownItem<WinPreferencesBase.InkCursorEnum> SelectedInkCursor { get; set; }

        public bool EnableTextHighlighting { get; set; }

        /// <summary>
        /// Milliseconds after the last stroke before ink is committed.
        /// </summary>
        public int PenCommitInterval { get; set; }

        public bool IsCopyInkForCompatibilityEnabled => TabletUtil.SupportsTabletSDK;

        public bool CopyInkForCompatibility { get; set; }

        public bool EnableRightClickLasso { get; set; }

        public bool IsRecognizerAvailable => TabletUtil.RECOGNIZER_EXISTS;

        public bool PenAutoRecognizeText
        {
            get { return _penAutoRecognizeText; }
            set
            {
                if (_penAutoRecognizeText != value)
                {
                    _penAutoRecognizeText = value;
                    RaisePropertyChanged(nameof(PenAutoRecognizeText));
                }
            }
        }

        /// <summary>
        /// Applies only while text is recognized.
        /// </summary>
        public WinPreferencesBase.SensitivityEnu PenAutoRecognizeSensitivity { get; set; }

        public bool HasTablet => TabletUtil.HAS_TABLET;

        public bool UseIntegratedTabletInputPanel { get; set; }

        public bool SupportsPressure => TabletUtil.SUPPORTS_PRESSURE;

        public bool PressureSensitive { get; set; }

        public bool SupportsTouchModes => TabletUtil.SupportsPointerApi;

        public DropDownItem<WinPreferencesBase.TabletTouchMode> SelectedTouchMode { get; set; }

        public bool EraserScaleWithZoom { get; set; }

        private void LoadSettings()
        {
            WinPreferencesBase keg = WinPreferencesBase.Keg;

            EnableTabletZoom = keg.TabletEnableZoomFeature;
            SelectedInkCursor = InkCursors.FirstOrDefault(c => c.Value == keg.TabletInkCursor) ?? InkCursors.First();
            EnableTextHighlighting = keg.EnableTextHighlighting;
            PenCommitInterval = keg.PenCommitInterval;
            CopyInkForCompatibility = TabletUtil.SupportsTabletSDK && keg.CopyInkForCompatibility;
            EnableRightClickLasso = keg.EnableRightClickLasso;
            PenAutoRecognizeText = TabletUtil.RECOGNIZER_EXISTS && keg.PenAutoRecongnizeText;
            PenAutoRecognizeSensitivity = keg.PenAutoRecognizeSensitivity;
            UseIntegratedTabletInputPanel = keg.UseIntegratedTIP;
            PressureSensitive = keg.PressureSensitive;
            SelectedTouchMode = TabletUtil.SupportsPointerApi
                ? TouchModes.FirstOrDefault(m => m.Value == keg.TabletTouchPanZoom) ?? TouchModes.First()
                : TouchModes.First();
            EraserScaleWithZoom = keg.EraserScaleWithZoom;
        }

        public void UpdateSettings()
        {
            WinPreferencesBase keg = WinPreferencesBase.Keg;

            keg.TabletEnableZoomFeature = EnableTabletZoom;
            keg.TabletInkCursor = SelectedInkCursor.Value;
            keg.EnableTextHighlighting = EnableTextHighlighting;
            keg.PenCommitInterval = PenCommitInterval;
            keg.CopyInkForCompatibility = CopyInkForCompatibility;
            keg.EnableRightClickLasso = EnableRightClickLasso;
            keg.PenAutoRecongnizeText = PenAutoRecognizeText;
            keg.PenAutoRecognizeSensitivity = PenAutoRecognizeSensitivity;
            keg.UseIntegratedTIP = UseIntegratedTabletInputPanel;
            keg.PressureSensitive = PressureSensitive;
            keg.TabletTouchPanZoom = SelectedTouchMode.Value;
            keg.EraserScaleWithZoom = EraserScaleWithZoom;
        }
    }
}
