/*
 * Edits a copy of a tool chest sequence's settings. The constructor copies every setting from the
 * sequence into bindable properties, and edits stay local to this view model. Only the OK command
 * writes them back through Update before the window closes. Cancel goes through the base window
 * logic and leaves the sequence unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core;

namespace Mirilix.Revu.ViewModel.Core
{
	public class SequenceViewModel : WindowViewModel, ISequenceViewModel
	{
		public SequenceViewModel(IToolChestSequence pSequence, bool pNew)
		{
			_sequence = pSequence;

			Style = pSequence.Style;
			Prefix = pSequence.Prefix;
			Suffix = pSequence.Suffix;
			Start = pSequence.Start;
			Increment = pSequence.Increment;
			ResetMode = pSequence.ResetMode;
			Renumber = pSequence.Renumber;
			IsNew = pNew;
		}

		protected override void OnOkExecute(object arg)
		{
			// Writes back before the base call so the sequence is already updated when the close
			// request is raised.
			_sequence.Update(Style, Prefix, Suffix, Start, Increment, ResetMode, Renumber, IsNew);
			base.OnOkExecute(arg);
		}

		#region Properties
		public SequenceStyle Style { get; set; }
		public string Prefix { get; set; }
		public string Suffix { get; set; }
		/// <summary>
		/// The setter stores any value; StartMinimum and StartMaximum only expose the range 1 to
		/// Int32.MaxValue, and nothing here clamps Start to it.
		/// </summary>
		public int Start
		{
			get { return _start; }
			set
			{
				_start = value;
				RaisePropertyChanged("Start");
			}
		}
		public int StartMinimum
		{
			get { return 1; }
		}
		public int StartMaximum
		{
			get { return Int32.MaxValue; }
		}
		public int Increment
		{
			get { return _increment; }
			set
			{
				_increment = value;
				RaisePropertyChanged("Increment");
			}
		}
		public int IncrementMinimum
		{
			get { return 1; }
		}
		public int IncrementMaximum
		{
			get { return Int32.MaxValue; }
		}
		public SequenceResetModeEnum ResetMode { get; set; }
		public bool Renumber { get; set; }
		public bool IsNew { get; set; }
		#endregion

		#region Collections
		public IEnumerable<SequenceStyle> SequenceStyleOptions
		{
			get { return _sequenceStyleOptions; }
		}

		public IEnumerable<SequenceResetModeEnum> ResetModeOptions
		{
			get { return _resetModeOptions; }
		}
		#endregion

		#region Fields
		private IToolChestSequence _sequence;
		private int _start;
		private int _increment;

		/// <summary>
		/// Read once per type from every SequenceStyle value, so all instances share the same
		/// option list.
		/// </summary>
		private static readonly IEnumerable<SequenceStyle> _sequenceStyleOptions =
			Enum.GetValues(typeof(SequenceStyle)).Cast<SequenceStyle>();

		private static readonly IEnumerable<SequenceResetModeEnum> _resetModeOptions =
			Enum.GetValues(typeof(SequenceResetModeEnum)).Cast<SequenceResetModeEnum>();
		#endregion
	}


}
