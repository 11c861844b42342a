/*
 * Holds the user's print layout choices: an X/Y offset and a percent scale as validated text
 * fields, plus scale mode, alignment mode and a rotation picked from a fixed list. The offsets are
 * edited in application units, and their allowed range is the fixed point bounds run through the
 * unit converter once, at construction. Each mode setter raises a change notification only when
 * the value actually differs. A fresh instance starts at zero offset, 100 percent scale,
 * fit-to-page scaling, automatic alignment and automatic clockwise rotation.
 */
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Core.Localization;

using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.Printing
{
	public class PrintConfigurationViewModel : ViewModel, IPrintConfigurationViewModel
	{
		/// <summary>
		/// Offset limits are kept in points and converted to application units before they reach
		/// the validators.
		/// </summary>
		public const float MIN_POS_PTS = -14400f;
		public const float MAX_POS_PTS = 14400f;
		/// <summary>
		/// Scale is a whole percentage; PrintPageAdjuster divides it by 100, so 100 prints at
		/// actual size.
		/// </summary>
		public const int MIN_SCALE = 1;
		public const int MAX_SCALE = 10000; //arbitrarily selected

		public PrintConfigurationViewModel(IAppUnitConverter pConverter)
		{
			_unitConverter = pConverter;

			_x = new TextFieldViewModel<float>(
				FloatFormatter.Default,
				new FloatValidator(_unitConverter.ConvertPointsToUnits(MIN_POS_PTS), _unitConverter.ConvertPointsToUnits(MAX_POS_PTS)));
			_x.Value = 0;//arbitrarily selected

			_y = new TextFieldViewModel<float>(
				FloatFormatter.Default,
				new FloatValidator(_unitConverter.ConvertPointsToUnits(MIN_POS_PTS), _unitConverter.ConvertPointsToUnits(MAX_POS_PTS)));
			_y.Value = 0;//arbitrarily selected

			_scale = new TextFieldViewModel<int>(
				Int32Formatter.Default,
				new Int32Validator(MIN_SCALE, MAX_SCALE));
			_scale.Value = 100; //arbitrarily selected

			_scaleType = PrintScaleTypes.FitThisPage;
			_alignmentType = PrintAlignmentTypes.Automatic;
			// The selection must be an item from the shared list so the drop-down can match it;
			// First throws if no entry has that value.
			_selectedRotationType = _rotationTypes.First(x => x.Value == PrintRotationTypes.AutomaticCW);
		}

		public TextFieldViewModel<float> X => _x;
		public TextFieldViewModel<float> Y => _y;
		public TextFieldViewModel<int> Scale => _scale;
		public PrintScaleTypes PrintScaleType
		{
			get => _scaleType;
			set
			{
				if(_scaleType != value)
				{
					_scaleType = value;
					RaisePropertyChanged(nameof(PrintScaleType));
				}
			}
		}
		public PrintAlignmentTypes PrintAlignmentType
		{
			get => _alignmentType;
			set
			{
				if (_alignmentType != value)
				{
					_alignmentType = value;
					RaisePropertyChanged(nameof(PrintAlignmentType));
				}
			}
		}
		public DropDownItem<PrintRotationTypes> SelectedPrintRotation
		{
			get => _selectedRotationType;
			set
			{
				if (_selectedRotationType != value)
				{
					_selectedRotationType = value;
					RaisePropertyChanged(nameof(SelectedPrintRotation));
				}
			}
		}
		public IEnumerable<DropDownItem<PrintRotationTypes>> PrintRotationOptions => _rotationTypes;
		public string UnitTypeName => _unitConverter.ApplicationUnitsName;

		/// <summary>
		/// Shared by every instance and built once, so the two localized labels are read once when
		/// the type initializes; the labels give degrees, with the 270 clockwise option shown as
		/// -90.
		/// </summary>
		static private IEnumerable<DropDownItem<PrintRotationTypes>> _rotationTypes = new List<DropDownItem<PrintRotationTypes>>
		{
			new DropDownItem<PrintRotationTypes>(PrintRotationTypes.Cw270, @"-90"),
			new DropDownItem<PrintRotationTypes>(PrintRotationTypes.None, @"0"),
			new DropDownItem<PrintRotationTypes>(PrintRotationTypes.Cw90, @"90"),
			new DropDownItem<PrintRotationTypes>(PrintRotationTypes.Cw180, @"180"),
			new DropDownItem<PrintRotationTypes>(PrintRotationTypes.AutomaticCW, CoreLoc.Translated.StrAutoRotate901),
			new DropDownItem<PrintRotationTypes>(PrintRotationTypes.AutomaticCcw, CoreLoc.Translated.StrAutoRotate90)
		};

		private TextFieldViewModel<float> _x;
		private TextFieldViewModel<float> _y;
		private TextFieldViewModel<int> _scale;
		private PrintScaleTypes _scaleType;
		private PrintAlignmentTypes _alignmentType;
		private DropDownItem<PrintRotationTypes> _selectedRotationType;
		private readonly IAppUnitConverter _unitConverter;
	}
}
