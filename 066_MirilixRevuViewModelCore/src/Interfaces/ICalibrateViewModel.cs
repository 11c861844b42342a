namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// Interface to specify if os what pages in which a calibration needs to occur in.
  /// </summary>
  public interface ICalibrateViewModel
  {
    /// <summary>
    /// Current <see cref="IPageRangeViewModel"/>.
    /// </summary>
    IPageRangeViewModel PageRangeViewModel { get; }

    /// <summary>
    /// Whether to save the calibration in the pages.
    /// </summary>
    bool SaveScaleInPage { get; }
  }
}
