using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;


namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// Interface for instances representing a custom column.
  /// </summary>
  public interface ICustomColumnViewModel
  {    
    /// <summary>
    /// Creates an <see cref="ICustomColumn"/> instance based on the current state of the view model.
    /// </summary>
    /// <param name="pName">Name of new column.</param>
    /// <param name="pDisplayOrder">Display order of new column.</param>
    /// <param name="pLoadStatus">Load status of the column after loading.</param>
    /// <param name="pOriginalIndex">Original index of the column when next loaded. </param>
    /// <returns>Instance of <see cref="ICustomColumn"/>.</returns>
    ICustomColumn CreateCustomColumn(string pName, int pDisplayOrder, ColumnLoadStatus pLoadStatus = ColumnLoadStatus.None, int pOriginalIndex = -1);

    /// <summary>
    /// Tells whether the current data is validated by the view.
    /// </summary>
    /// <returns>Whether the current data is validated by the view.</returns>
    bool IsValidData();
  }
}
