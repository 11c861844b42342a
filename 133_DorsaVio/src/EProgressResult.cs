namespace DorsaVio
{
  /// <summary>
  /// The results the progress window (FormProgress.Result) reports: it is set to Cancel when the
  /// user closes the window before the work ends.
  /// </summary>
  internal enum EProgressResult
  {
    Cancel = 2
  }
}
