using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Input;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Base of the stamp dialogs: the stamp's opacity in percent, its rotation in degrees and its
    /// blend mode, which the dialog applies to every stamp it places.
    /// </summary>
    public class StampViewModel : WindowViewModel
    {
        private static readonly Dictionary<BlendModeEnum, string> s_blendModeNames = new Dictionary<BlendModeEnum, string>
        {
            { BlendModeEnum.Normal, CoreLoc.Translated.StrBlendModeNormal },
            { BlendModeEnum.Multiply, CoreLoc.Translated.StrBlendModeMultiply },
            { BlendModeEnum.Screen, CoreLoc.Translated.StrBlendModeScreen },
            { BlendModeEnum.Overlay, CoreLoc.Translated.StrBlendModeOverlay },
            { BlendModeEnum.Darken, CoreLoc.Translated.StrBlendModeDarken },
            { BlendModeEnum.Lighten, CoreLoc.Translated.StrBlendModeLighten },
            { BlendModeEnum.ColorDodge, CoreLoc.Translated.StrBlendModeColorDodge },
            { BlendModeEnum.ColorBurn, CoreLoc.Translated.StrBlendModeColorBurn },
            { BlendModeEnum.HardLight, CoreLoc.Translated.StrBlendModeHardLight },
            { BlendModeEnum.SoftLight, CoreLoc.Translated.StrBlendModeSoftLight },
            { BlendModeEnum.Difference, CoreLoc.Translated.StrBlendModeDifference },
            { BlendModeEnum.Exclusion, CoreLoc.Translated.StrBlendModeExclusion },
            { BlendModeEnum.Luminosity, CoreLoc.Translated.StrBlendModeLuminosity },
            { BlendModeEnum.Hue, CoreLoc.Translated.StrBlendModeHue },
            { BlendModeEnum.Saturation, CoreLoc.Translated.StrBlendModeSaturation },
            { BlendModeEnum.Color, CoreLoc.Translated.StrBlendModeColor },
        };

        private DropDownItem<BlendModeEnum> _selectedBlendMode;

        protected StampViewModel()
        {
            Opacity = new TextFieldViewModel<int>(Int32Formatter.Default, new Int32Validator(0, 100), 100);
            Rotation = new TextFieldViewModel<int>(Int32Formatter.Default, Int32Validator.Default, 0);
            BlendModeOptions = s_blendModeNames.Select(p => new DropDownItem<BlendModeEnum>(p.Key, p.Value)).ToList();
            _selectedBlendMode = BlendModeOptions.First();
        }

        /// <summary>
        /// Opacity in percent, 0 to 100.
        /// </summary>
        public TextFieldViewModel<int> Opacity { get; }

        /// <summary>
        /// Rotation in degrees.
        /// </summary>
        public TextFieldViewModel<int> Rotation { get; }

        public IEnumerable<DropDownItem<BlendModeEnum>> BlendModeOptions { get; }

        public DropDownItem<BlendModeEnum> SelectedBlendMode
        {
            get { return _selectedBlendMode; }
            set
            {
                if (_selectedBlendMode != value)
                {
                    _selectedBlendMode = value;
                    RaisePropertyChanged(nameof(SelectedBlendMode));
                }
            }
        }
    }
}
