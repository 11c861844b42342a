using System.ComponentModel;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// An item that displays the total of one measurement type.
  /// </summary>
  public interface IMeasurementItem : INotifyPropertyChanged
  {
    /// <summary>
    /// The measurement type.
    /// </summary>
    MeasurementTypesEnu Key { get; }

    /// <summary>
    /// The title.
    /// </summary>
    string Title { get; set; }

    /// <summary>
    /// The formatted total.
    /// </summary>
    string Total { get; }

    /// <summary>
    /// The unit of the total.
    /// </summary>
    MeasureUnit Units { get; set; }

    /// <summary>
    /// Sets the total.
    /// </summary>
    /// <param name="pValue">The new total.</param>
    void SetTotal(float pValue);
  }
}
