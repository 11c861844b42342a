namespace DradeZa.ArchiveFormats
{
  /// <summary>
  /// Kind of message reported by an archive formatter
  /// </summary>
  public enum FormatterMessageType
  {
    /// <summary>
    /// Error
    /// </summary>
    Error = 0,

    /// <summary>
    /// Warning
    /// </summary>
    Warning = 1,

    /// <summary>
    /// Message
    /// </summary>
    Message = 2,

    /// <summary>
    /// Verified
    /// </summary>
    Verified = 3,

    /// <summary>
    /// Saved
    /// </summary>
    Saved = 4
  }
}
