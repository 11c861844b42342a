/*
 * Describes an OK/Cancel view model for editing a numbering sequence: style, prefix, suffix, start
 * and increment values with read-only minimum and maximum bounds, a reset mode, renumber and new
 * flags, and the option lists for style and reset mode.
 */
using Mirilix.Types.Core;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    public interface ISequenceViewModel : System.ComponentModel.INotifyPropertyChanged, IOkCancelViewModel
    {
        SequenceStyle Style { get; set; }

        string Prefix { get; set; }

        string Suffix { get; set; }

        int Start { get; set; }

        int StartMinimum { get; }

        int StartMaximum { get; }

        int Increment { get; set; }

        int IncrementMinimum { get; }

        int IncrementMaximum { get; }

        SequenceResetModeEnum ResetMode { get; set; }

        bool Renumber { get; set; }

        bool IsNew { get; set; }

        IEnumerable<SequenceStyle> SequenceStyleOptions { get; }

        IEnumerable<SequenceResetModeEnum> ResetModeOptions { get; }
    }
}
