/*
 * Maps two boolean sketch-to-scale preferences onto two-entry drop-downs. LoadSettings picks the
 * entry from each stored flag when the model is constructed. UpdateSettings turns the selected
 * entries back into flags. True stands for the first entry of each list, Relative or WidthxHeight.
 * Both lists are static and shared by every instance.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelSketchViewModel : WindowViewModel
    {
        /// <summary>
        /// The order of entries matters: LoadSettings picks them by index 0 and 1, so index 0 must
        /// stay the option that a true flag means.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<RotationInputEnum>> _rotationInput =
            new List<DropDownItem<RotationInputEnum>>
            {
                new DropDownItem<RotationInputEnum>(RotationInputEnum.Relative, CoreLoc.Translated.StrRelative),
                new DropDownItem<RotationInputEnum>(RotationInputEnum.Absolute, CoreLoc.Translated.StrAbsolute)
            };

        private static readonly IEnumerable<DropDownItem<DefaultEllipseModeEnum>> _defaultEllipseMode =
            new List<DropDownItem<DefaultEllipseModeEnum>>
            {
                new DropDownItem<DefaultEllipseModeEnum>(DefaultEllipseModeEnum.WidthxHeight,
                    CoreLoc.Translated.StrWidthXHeight),
                new DropDownItem<DefaultEllipseModeEnum>(DefaultEllipseModeEnum.Radius,
                    CoreLoc.Translated.StrFeatureMeasureRadius)
            };

        public PreferencePanelSketchViewModel()
        {
            LoadSettings();
        }

        public DropDownItem<RotationInputEnum> SelectedRotationInput { get; set; }
        public IEnumerable<DropDownItem<RotationInputEnum>> RotationInput => _rotationInput;

        public DropDownItem<DefaultEllipseModeEnum> SelectedDefaultEllipseMode { get; set; }
        public IEnumerable<DropDownItem<DefaultEllipseModeEnum>> DefaultEllipseMode => _defaultEllipseMode;

        private void LoadSettings()
        {
            // True selects Relative at index 0 and false selects Absolute at index 1; the ellipse
            // mode below follows the same rule, with WidthxHeight at index 0.
            SelectedRotationInput = APreferences.Keg.SketchToScaleRelativeRotationInput
                ? RotationInput.ElementAt(0)
                : RotationInput.ElementAt(1);
            SelectedDefaultEllipseMode = APreferences.Keg.SketchToScaleDefaultEllipseMode
                ? DefaultEllipseMode.ElementAt(0)
                : DefaultEllipseMode.ElementAt(1);
        }

        public void UpdateSettings()
        {
            // This reverses the load step: only Relative stores true, and only WidthxHeight stores
            // true for the ellipse mode, so a load followed by an update keeps both flags as they
            // were.
            APreferences.Keg.SketchToScaleRelativeRotationInput =
                SelectedRotationInput.Value == RotationInputEnum.Relative;
            APreferences.Keg.SketchToScaleDefaultEllipseMode =
                SelectedDefaultEllipseMode.Value == DefaultEllipseModeEnum.WidthxHeight;
        }

        public enum RotationInputEnum
        {
            Relative,
            Absolute
        }

        public enum DefaultEllipseModeEnum
        {
            WidthxHeight,
            Radius
        }
    }
}
