namespace Mirilix.Revu.ViewModel.Core.Interfaces
{  
  /// <summary>
  /// Used to determine if a measurement markup is within a viewport on the active page of the document or not.
  /// </summary>
  public interface ICheckMeasurementInViewport
  {
    /// <inheritdoc cref="ICheckMeasurementInViewport"/>
    bool IsMeasurementInViewportOnActivePage();
  }
}
