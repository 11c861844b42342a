using System;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// An item shown in an auto-complete dropdown.
  /// </summary>
  public interface IAutoCompleteDropdownItem : IComparable
  {
    /// <summary>
    /// The text to display.
    /// </summary>
    string DisplayValue { get; }

    /// <summary>
    /// Whether the item is a header.
    /// </summary>
    bool IsHeader { get; }

    /// <summary>
    /// The value of the item.
    /// </summary>
    object Val { get; }
  }
}
