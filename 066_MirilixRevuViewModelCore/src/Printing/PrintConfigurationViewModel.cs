/*
 * Holds the print placement options a user edits: horizontal and vertical offsets entered in the
 * application's display units, a whole-number percentage scale, the scale mode, the alignment mode
 * and a rotation picked from a fixed list. The defaults are fit-to-paper, centered, Auto90
 * rotation, 100 percent and zero offsets. The offset validators are built once in the constructor
 * from point limits converted through the unit converter, so they keep the units in force at that
 * moment. PrintPageAdjuster reads these values through IPrintConfigurationViewModel to work out
 * the final rotation, scale and position.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Printing
{
    public class PrintConfigurationViewModel : ViewModel, IPrintConfigurationViewModel
    {
        /// <summary>
        /// Offset limits are kept in points and converted to application units only when the X and
        /// Y validators are created.
        /// </summary>
        public const float MIN_POS_PTS = -14400;
        public const float MAX_POS_PTS = 14400;

        /// <summary>
        /// Scale is a whole percentage where 100 means actual size; PrintPageAdjuster divides it by
        /// 100 when the mode is Custom.
        /// </summary>
        public const int MIN_SCALE = 1;
        public const int MAX_SCALE = 10000;

        private TextFieldViewModel<float> _x;
        private TextFieldViewModel<float> _y;
        private TextFieldViewModel<int> _scale;

        private PrintScaleTypes _scaleType;
        private PrintAlignmentTypes _alignmentType;
        private DropDownItem<PrintRotationTypes> _selectedRotationType;

        /// <summary>
        /// X and Y hold values in this converter's units, and PrintPageAdjuster turns them back
        /// into points with ConvertUnitsToPoints.
        /// </summary>
        private readonly IAppUnitConverter _unitConverter;

        public PrintConfigurationViewModel(IAppUnitConverter pConverter)
        {
            _unitConverter = pConverter;

            _x = new TextFieldViewModel<float>(FloatFormatter.Default,
                new FloatValidator((float)_unitConverter.ConvertPointsToUnits(MIN_POS_PTS),
                    (float)_unitConverter.ConvertPointsToUnits(MAX_POS_PTS)), 0);
            _x.Value = 0;

            _y = new TextFieldViewModel<float>(FloatFormatter.Default,
                new FloatValidator((float)_unitConverter.ConvertPointsToUnits(MIN_POS_PTS),
                    (float)_unitConverter.ConvertPointsToUnits(MAX_POS_PTS)), 0);
            _y.Value = 0;

            _scale = new TextFieldViewModel<int>(Int32Formatter.Default, new Int32Validator(MIN_SCALE, MAX_SCALE), 0);
            // Starts at 100, so Custom mode prints at actual size until the user types another
            // value.
            _scale.Value = 100;

            _scaleType = PrintScaleTypes.FitToPaper;
            _alignmentType = PrintAlignmentTypes.Centered;

            // First throws if no item matches, so Auto90 must stay in _rotationTypes; the static
            // list is initialized before any constructor runs.
            _selectedRotationType = _rotationTypes.First(x => x.Value == PrintRotationTypes.Auto90);
        }

        public TextFieldViewModel<float> X
        {
            get
            {
                return _x;
            }
        }

        public TextFieldViewModel<float> Y
        {
            get
            {
                return _y;
            }
        }

        public TextFieldViewModel<int> Scale
        {
            get
            {
                return _scale;
            }
        }

        public PrintScaleTypes PrintScaleType
        {
            get
            {
                return _scaleType;
            }
            set
            {
                if (_scaleType != value)
                {
                    _scaleType = value;
                    RaisePropertyChanged(nameof(PrintScaleType));
                }
            }
        }

        public PrintAlignmentTypes PrintAlignmentType
        {
            get
            {
                return _alignmentType;
            }
            set
            {
                if (_alignmentType != value)
                {
                    _alignmentType = value;
                    RaisePropertyChanged(nameof(PrintAlignmentType));
                }
            }
        }

        /// <summary>
        /// Change notification fires only when a different item is assigned; PrintPageAdjuster
        /// reads only its Value.
        /// </summary>
        public DropDownItem<PrintRotationTypes> SelectedPrintRotation
        {
            get
            {
                return _selectedRotationType;
            }
            set
            {
                if (_selectedRotationType != value)
                {
                    _selectedRotationType = value;
                    RaisePropertyChanged(nameof(SelectedPrintRotation));
                }
            }
        }

        public IEnumerable<DropDownItem<PrintRotationTypes>> PrintRotationOptions
        {
            get
            {
                return _rotationTypes;
            }
        }

        /// <summary>
        /// Label text for the unit that the X and Y fields use, read live from the converter on
        /// every get.
        /// </summary>
        public string UnitTypeName
        {
            get
            {
                return _unitConverter.ApplicationUnitsName;
            }
        }

        /// <summary>
        /// Shared by every instance, so each dialog offers the same items in the same order, and
        /// their text is read from CoreLoc once, when the static field is initialized. The _270
        /// item is labelled -90, which is the same turn as 270 degrees.
        /// </summary>
        static IEnumerable<DropDownItem<PrintRotationTypes>> _rotationTypes =new List<DropDownItem<PrintRotationTypes>>()
            {
                new DropDownItem<PrintRotationTypes>(PrintRotationTypes._270, "-90"),
                new DropDownItem<PrintRotationTypes>(PrintRotationTypes._0, "0"),
                new DropDownItem<PrintRotationTypes>(PrintRotationTypes._90, "90"),
                new DropDownItem<PrintRotationTypes>(PrintRotationTypes._180, "180"),
                new DropDownItem<PrintRotationTypes>(PrintRotationTypes.Auto90, CoreLoc.Translated.StrAutoRotate901),
                new DropDownItem<PrintRotationTypes>(PrintRotationTypes.Auto270, CoreLoc.Translated.StrAutoRotate90)
            };
    }
}
