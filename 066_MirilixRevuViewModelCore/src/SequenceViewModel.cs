/*
 * Edits the settings of a tool chest sequence in an OK/Cancel dialog. The constructor copies the
 * style, prefix, suffix, start, increment, reset mode and renumber flag from the sequence into
 * bindable properties. Each enum value is matched to a labelled drop-down item. Edits stay in this
 * view model until OK. OK writes every value and the new flag back through one Update call, then
 * the base class sets the result and requests the close.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core;

namespace Mirilix.Revu.ViewModel.Core
{
	public class SequenceViewModel : WindowViewModel, ISequenceViewModel, INotifyPropertyChanged, IOkCancelViewModel, IViewModel
	{
		private IToolChestSequence _sequence;

		private int _increment;

		private DropDownItem<SequenceStyle> _selectedSequenceStyle;

		private string _prefix;

		private string _suffix;

		private int _start;

		private DropDownItem<SequenceResetModeEnum> _selectedSequenceResetMode;

		private bool _renumber;

		/// <summary>
		/// All values of each enum, built once per type and shared by every instance. The
		/// drop-downs bind to the hand-built choice lists instead, which need not contain the same
		/// set.
		/// </summary>
		private static readonly IEnumerable<SequenceStyle> _sequenceStyleOptions = from object e in System.Enum.GetValues(typeof(SequenceStyle))
			select (SequenceStyle)e;

		private static readonly IEnumerable<SequenceResetModeEnum> _resetModeOptions = from object e in System.Enum.GetValues(typeof(SequenceResetModeEnum))
			select (SequenceResetModeEnum)e;

		public DropDownItem<SequenceStyle> SelectedSequenceStyle
		{
			get
			{
				return _selectedSequenceStyle;
			}
			set
			{
				if (_selectedSequenceStyle != value)
				{
					_selectedSequenceStyle = value;
					RaisePropertyChanged("SelectedSequenceStyle");
				}
			}
		}

		public string Prefix
		{
			get
			{
				return _prefix;
			}
			set
			{
				if (_prefix != value)
				{
					_prefix = value;
					RaisePropertyChanged("Prefix");
				}
			}
		}

		public string Suffix
		{
			get
			{
				return _suffix;
			}
			set
			{
				if (_suffix != value)
				{
					_suffix = value;
					RaisePropertyChanged("Suffix");
				}
			}
		}

		public int Start
		{
			get
			{
				return _start;
			}
			set
			{
				if (_start != value)
				{
					_start = value;
					RaisePropertyChanged("Start");
				}
			}
		}

		/// <summary>
		/// Bounds offered to the start and increment inputs. The setters themselves do not check
		/// them.
		/// </summary>
		public int StartMinimum => 1;

		public int StartMaximum => int.MaxValue;

		public int Increment
		{
			get
			{
				return _increment;
			}
			set
			{
				if (_increment != value)
				{
					_increment = value;
					RaisePropertyChanged("Increment");
				}
			}
		}

		public int IncrementMinimum => 1;

		public int IncrementMaximum => int.MaxValue;

		public DropDownItem<SequenceResetModeEnum> SelectedSequenceResetMode
		{
			get
			{
				return _selectedSequenceResetMode;
			}
			set
			{
				if (_selectedSequenceResetMode != value)
				{
					_selectedSequenceResetMode = value;
					RaisePropertyChanged("SelectedSequenceResetMode");
				}
			}
		}

		public bool Renumber
		{
			get
			{
				return _renumber;
			}
			set
			{
				if (_renumber != value)
				{
					_renumber = value;
					RaisePropertyChanged("Renumber");
				}
			}
		}

		/// <summary>
		/// Set from the constructor and passed unchanged to Update on OK.
		/// </summary>
		public bool IsNew { get; set; }

		public IEnumerable<SequenceStyle> SequenceStyleOptions => _sequenceStyleOptions;

		public IEnumerable<SequenceResetModeEnum> ResetModeOptions => _resetModeOptions;

		public override string Title => CoreLoc.Translated.StrSequence;

		public List<DropDownItem<SequenceStyle>> SequenceStyleChoices { get; }

		public List<DropDownItem<SequenceResetModeEnum>> SequenceResetModeChoices { get; }

		public SequenceViewModel(IToolChestSequence pSequence, bool pNew)
		{
			_sequence = pSequence;
			// Each label shows a sample of its numbering style, and only None uses a localized
			// string.
			SequenceStyleChoices = new List<DropDownItem<SequenceStyle>>
			{
				new DropDownItem<SequenceStyle>(SequenceStyle.None, CoreLoc.Translated.StrBlendModeNone),
				new DropDownItem<SequenceStyle>(SequenceStyle.Number, "1, 2, 3, ..."),
				new DropDownItem<SequenceStyle>(SequenceStyle.LowerRoman, "i, ii, iii, ..."),
				new DropDownItem<SequenceStyle>(SequenceStyle.UpperRoman, "I, II, III, ..."),
				new DropDownItem<SequenceStyle>(SequenceStyle.LowerAlpha, "a, b, c, ..."),
				new DropDownItem<SequenceStyle>(SequenceStyle.UpperAlpha, "A, B, C, ...")
			};
			// Matches the stored style to its labelled entry. The selection stays null when no
			// entry has that value. Assigning through the property raises PropertyChanged during
			// construction.
			SelectedSequenceStyle = SequenceStyleChoices.FirstOrDefault((DropDownItem<SequenceStyle> e) => e.Value == pSequence.Style);
			Prefix = pSequence.Prefix;
			Suffix = pSequence.Suffix;
			Start = pSequence.Start;
			Increment = pSequence.Increment;
			// Only two reset modes are offered, each with a localized label.
			SequenceResetModeChoices = new List<DropDownItem<SequenceResetModeEnum>>
			{
				new DropDownItem<SequenceResetModeEnum>(SequenceResetModeEnum.Document, CoreLoc.Translated.StrDocument),
				new DropDownItem<SequenceResetModeEnum>(SequenceResetModeEnum.Page, CoreLoc.Translated.StrPage)
			};
			SelectedSequenceResetMode = SequenceResetModeChoices.FirstOrDefault((DropDownItem<SequenceResetModeEnum> e) => e.Value == pSequence.ResetMode);
			Renumber = pSequence.Renumber;
			IsNew = pNew;
		}

		/// <summary>
		/// Writes all edited values back in one call, then lets the base class set the OK result
		/// and request the close. Cancel goes straight to the base handler, so Update is not
		/// called.
		/// </summary>
		protected override void OnOkExecute(object arg)
		{
			_sequence.Update(SelectedSequenceStyle.Value, Prefix, Suffix, Start, Increment, SelectedSequenceResetMode.Value, Renumber, IsNew);
			base.OnOkExecute(arg);
		}
	}
}
