namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
  /// <summary>
  /// Supported Compare Report PageSizes
  /// </summary>
  public enum CompareReportPageSize
  {
    /// <summary>
    /// Letter size (8.5in. x 11in.)
    /// </summary>
    Letter = 0,

    /// <summary>
    ///  Tabloid size (11in. x 17in.)
    /// </summary>
    Tabloid = 1,

    /// <summary>
    /// Legal size (8.5in. x 14in.)
    /// </summary>
    Legal = 2,

    /// <summary>
    /// Executive size (7.25in. x 10.55in.)
    /// </summary>
    Executive = 3,

    /// <summary>
    /// A4 size (8.3in. x 11.7in.)
    /// </summary>
    A4 = 4,

    /// <summary>
    /// A3 size (11.7in. x 16.5in.)
    /// </summary>
    A3 = 5
  }
}
