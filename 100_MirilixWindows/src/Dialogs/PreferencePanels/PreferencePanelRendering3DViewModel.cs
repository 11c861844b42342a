/*
 * Backs the 3D rendering preferences panel. The constructor calls LoadSettings, which copies the
 * Annotation3D preferences from APreferences.Keg into bindable properties and selects the
 * drop-down item whose Value equals each stored enum. UpdateSettings writes every property back.
 * The selected rendering engine also drives the derived RenderingEnabled flag: the engine setter
 * raises a change notification for it, and UpdateSettings saves it as its own preference. Apart
 * from that notification, the properties are plain auto-properties that notify nothing.
 */
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelRendering3DViewModel : WindowViewModel
    {
        /// <summary>
        /// Backing field for SelectedRenderingEngine. It stays null until LoadSettings runs in the
        /// constructor.
        /// </summary>
        private DropDownItem<APreferences.RenderingEngine3D> _selectedRenderingEngine;
        /// <summary>
        /// Derived from the selection rather than stored: false for Disabled and true for either
        /// DirectX11 engine. Reading it while the selection is null throws.
        /// </summary>
        public bool RenderingEnabled { get { return (_selectedRenderingEngine.Value != APreferences.RenderingEngine3D.Disabled); } }

        public bool DoubleSidedRendering { get; set; }
        public bool BacksideLighting { get; set; }
        public bool AutohideSelectionOcclusions { get; set; }
        public bool FitPartOnSelection { get; set; }
        public bool Show3DHoverBar { get; set; }
        public bool Show3DOrientationAxis { get; set; }
        public bool Show3DRotationCenter { get; set; }
        /// <summary>
        /// Copied to and from Annotation3DViewTransitionTime unchanged, with no range applied in
        /// this class.
        /// </summary>
        public float ViewTransitionTime { get; set; }

        /// <summary>
        /// The Revolution settings map to the Annotation3DAnimationRotate preferences.
        /// </summary>
        public float RevolutionTime { get; set; }
        public bool RevolutionLoop { get; set; }
        public bool RevolutionReverse { get; set; }

        /// <summary>
        /// The Delay settings map to the Annotation3DAnimationCycleViews preferences; there is no
        /// key named for a delay.
        /// </summary>
        public float DelayTime { get; set; }
        public bool DelayLoop { get; set; }
        public bool DelayReverse { get; set; }

        #region Rendering Engine

        /// <summary>
        /// Static and built once, so all instances share these items and their translated labels.
        /// List order is the display order.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<APreferences.RenderingEngine3D>> _renderingEngine =
            new List<DropDownItem<APreferences.RenderingEngine3D>>
            //Left hardware (hardsoft) : Right software (softsoft)
            {
                new DropDownItem<APreferences.RenderingEngine3D>(APreferences.RenderingEngine3D.Disabled, CoreLoc.Translated.StrDisabled),
                new DropDownItem<APreferences.RenderingEngine3D>(APreferences.RenderingEngine3D.DirectX11Hardware, CoreLoc.Translated.StrDirectX11Hardware),
                new DropDownItem<APreferences.RenderingEngine3D>(APreferences.RenderingEngine3D.DirectX11Software, CoreLoc.Translated.StrDirectX11Software),
            };

        public IEnumerable<DropDownItem<APreferences.RenderingEngine3D>> RenderingEngine { get { return _renderingEngine; } }

        /// <summary>
        /// Setting a different item raises RenderingEnabled so that bindings to the derived flag
        /// refresh. No notification is raised for SelectedRenderingEngine itself.
        /// </summary>
        public DropDownItem<APreferences.RenderingEngine3D> SelectedRenderingEngine
        {
            get { return _selectedRenderingEngine; }
            set 
            { 
                // Assigning the same item again skips the notification.
                if(_selectedRenderingEngine != value)
                {
                    _selectedRenderingEngine = value;
                    RaisePropertyChanged("RenderingEnabled");
                }
            }
        }

        #endregion // Rendering Engine

        #region Model Navigation

        /// <summary>
        /// The Single lookups in LoadSettings need each stored enum value to appear exactly once in
        /// its list.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<APreferences.ModelNavigationEnum>> _modelNavigation =
            new List<DropDownItem<APreferences.ModelNavigationEnum>>
            {
                new DropDownItem<APreferences.ModelNavigationEnum>(APreferences.ModelNavigationEnum.Rotate, CoreLoc.Translated.StrRotate),
                new DropDownItem<APreferences.ModelNavigationEnum>(APreferences.ModelNavigationEnum.Spin, CoreLoc.Translated.StrSpin)
            };

        public IEnumerable<DropDownItem<APreferences.ModelNavigationEnum>> ModelNavigation { get { return _modelNavigation; } }

        public DropDownItem<APreferences.ModelNavigationEnum> SelectedModelNavigation { get; set; }

        #endregion // Model Navigation

        #region Indicator Size

        private static readonly IEnumerable<DropDownItem<APreferences.IndicatorSizeEnum>> _indicatorSize =
            new List<DropDownItem<APreferences.IndicatorSizeEnum>>
            {
                new DropDownItem<APreferences.IndicatorSizeEnum>(APreferences.IndicatorSizeEnum.Small, CoreLoc.Translated.StrSmall),
                new DropDownItem<APreferences.IndicatorSizeEnum>(APreferences.IndicatorSizeEnum.Medium, CoreLoc.Translated.StrMedium),
                new DropDownItem<APreferences.IndicatorSizeEnum>(APreferences.IndicatorSizeEnum.Large, CoreLoc.Translated.StrLarge),
            };

        public IEnumerable<DropDownItem<APreferences.IndicatorSizeEnum>> IndicatorSize { get { return _indicatorSize; } }

        public DropDownItem<APreferences.IndicatorSizeEnum> SelectedIndicatorSize { get; set; }

        #endregion // Indicator Size

        #region Frame Rate

        /// <summary>
        /// Offers five rates. A stored frame rate outside them makes LoadSettings throw.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<APreferences.FrameRateEnum>> _frameRate =
            new List<DropDownItem<APreferences.FrameRateEnum>>
            {
                new DropDownItem<APreferences.FrameRateEnum>(APreferences.FrameRateEnum.Twenty, CoreLoc.Translated.Str20Fps),
                new DropDownItem<APreferences.FrameRateEnum>(APreferences.FrameRateEnum.Thirty, CoreLoc.Translated.Str30Fps),
                new DropDownItem<APreferences.FrameRateEnum>(APreferences.FrameRateEnum.Forty, CoreLoc.Translated.Str40Fps),
                new DropDownItem<APreferences.FrameRateEnum>(APreferences.FrameRateEnum.Sixty, CoreLoc.Translated.Str60Fps),
                new DropDownItem<APreferences.FrameRateEnum>(APreferences.FrameRateEnum.Unlimited, CoreLoc.Translated.StrUnlimited)
            };

        public IEnumerable<DropDownItem<APreferences.FrameRateEnum>> FrameRate { get { return _frameRate; } }

        public DropDownItem<APreferences.FrameRateEnum> SelectedFrameRate { get; set; }

        #endregion // Frame Rate

        /// <summary>
        /// Loads at construction so every selection is set before a view reads it.
        /// </summary>
        public PreferencePanelRendering3DViewModel()
        {
            LoadSettings();
        }

        public void LoadSettings()
        {
            // Some preference names differ from the property names: BacksideLighting reads
            // Annotation3DBackfaceLighting, and FitPartOnSelection reads
            // Annotation3DZoomOnSelection.
            DoubleSidedRendering = APreferences.Keg.Annotation3DDoubleSidedRendering;
            BacksideLighting = APreferences.Keg.Annotation3DBackfaceLighting;
            AutohideSelectionOcclusions = APreferences.Keg.Annotation3DAutohideOcclusions;
            FitPartOnSelection = APreferences.Keg.Annotation3DZoomOnSelection;
            Show3DHoverBar = APreferences.Keg.Annotation3DShowToolbar;
            Show3DOrientationAxis = APreferences.Keg.Annotation3DShowOrientationAxis;
            Show3DRotationCenter = APreferences.Keg.Annotation3DShowRotationCenter;

            // Assigning through the property raises RenderingEnabled. Each Single throws if the
            // stored value has no matching item.
            SelectedRenderingEngine = RenderingEngine.Single(re => re.Value == APreferences.Keg.Annotation3DRenderingEngine);
            SelectedModelNavigation = ModelNavigation.Single(re => re.Value == APreferences.Keg.Annotation3DDefaultInteraction);
            SelectedIndicatorSize = IndicatorSize.Single(re => re.Value == APreferences.Keg.Annotation3DMarkupIndicatorSize);
            SelectedFrameRate = FrameRate.Single(re => re.Value == APreferences.Keg.Annotation3DAnimationFrameRate);

            ViewTransitionTime = APreferences.Keg.Annotation3DViewTransitionTime;

            RevolutionTime = APreferences.Keg.Annotation3DAnimationRotateTime;
            RevolutionLoop = APreferences.Keg.Annotation3DAnimationRotateLoop;
            RevolutionReverse = APreferences.Keg.Annotation3DAnimationRotateReverse;

            DelayTime = APreferences.Keg.Annotation3DAnimationCycleViewsTime;
            DelayLoop = APreferences.Keg.Annotation3DAnimationCycleViewsLoop;
            DelayReverse = APreferences.Keg.Annotation3DAnimationCycleViewsReverse;
        }

        /// <summary>
        /// Dereferences every selection, so it relies on the state LoadSettings set. All values are
        /// written unconditionally, with no change checks or analytics.
        /// </summary>
        public void UpdateSettings()
        {
            // Saved from the engine choice. LoadSettings never reads Annotation3DRenderingEnabled,
            // so after a save it always follows Annotation3DRenderingEngine.
            APreferences.Keg.Annotation3DRenderingEnabled = RenderingEnabled;
            APreferences.Keg.Annotation3DDoubleSidedRendering = DoubleSidedRendering;
            APreferences.Keg.Annotation3DBackfaceLighting = BacksideLighting;
            APreferences.Keg.Annotation3DAutohideOcclusions = AutohideSelectionOcclusions;
            APreferences.Keg.Annotation3DZoomOnSelection = FitPartOnSelection;
            APreferences.Keg.Annotation3DShowToolbar = Show3DHoverBar;
            APreferences.Keg.Annotation3DShowOrientationAxis = Show3DOrientationAxis;
            APreferences.Keg.Annotation3DShowRotationCenter = Show3DRotationCenter;

            // The lists hold APreferences enums directly, so no integer cast is needed here,
            // unlike the 2D panel.
            APreferences.Keg.Annotation3DRenderingEngine = SelectedRenderingEngine.Value;
            APreferences.Keg.Annotation3DDefaultInteraction = SelectedModelNavigation.Value;
            APreferences.Keg.Annotation3DMarkupIndicatorSize = SelectedIndicatorSize.Value;
            APreferences.Keg.Annotation3DAnimationFrameRate = SelectedFrameRate.Value;

            APreferences.Keg.Annotation3DViewTransitionTime = ViewTransitionTime;

            APreferences.Keg.Annotation3DAnimationRotateTime = RevolutionTime;
            APreferences.Keg.Annotation3DAnimationRotateLoop = RevolutionLoop;
            APreferences.Keg.Annotation3DAnimationRotateReverse = RevolutionReverse;

            APreferences.Keg.Annotation3DAnimationCycleViewsTime = DelayTime;
            APreferences.Keg.Annotation3DAnimationCycleViewsLoop = DelayLoop;
            APreferences.Keg.Annotation3DAnimationCycleViewsReverse = DelayReverse;
        }
    }
}
