namespace DradeZa.PDFGraphics.DrawImage
{
  /// <summary>
  /// Image color kinds
  /// </summary>
  internal enum ColorType
  {
    /// <summary>
    /// Ordered from Simple 0 through Mid 1 to Full 2, so a numeric comparison follows that order.
    /// </summary>
    Simple = 0,
    Mid = 1,
    Full = 2
  }
}
