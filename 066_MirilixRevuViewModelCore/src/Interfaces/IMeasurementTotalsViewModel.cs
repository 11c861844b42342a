using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// The interface for the view model that displays measurement totals.
  /// </summary>
  public interface IMeasurementTotalsViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Command that toggles the detached state.
    /// </summary>
    ICommand DetachReattachCommand { get; }

    /// <summary>
    /// Indicates whether detached.
    /// </summary>
    bool IsDetached { get; }

    /// <summary>
    /// The title.
    /// </summary>
    string HeaderText { get; set; }

    /// <summary>
    /// The list of all measurements.
    /// </summary>
    List<IMeasurementItem> MeasurementItemList { get; }
  }
}
