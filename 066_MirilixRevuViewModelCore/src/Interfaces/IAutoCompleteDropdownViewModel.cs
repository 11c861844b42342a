using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// The view model for an auto-complete dropdown.
  /// </summary>
  public interface IAutoCompleteDropdownViewModel
  {
    /// <summary>
    /// The items shown in the dropdown.
    /// </summary>
    RangeObservableCollection<IAutoCompleteDropdownItem> DropdownCollection { get; }
  }
}
