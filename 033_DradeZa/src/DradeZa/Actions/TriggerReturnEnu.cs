namespace DradeZa.Actions
{
  /// <summary>
  /// Result of a trigger test
  /// </summary>
  public enum TriggerReturnEnu
  {
    /// <summary>
    /// No trigger
    /// </summary>
    None = 1,

    /// <summary>
    /// Exit trigger
    /// </summary>
    Exit = 2,

    /// <summary>
    /// Enter trigger
    /// </summary>
    Enter = 3,

    /// <summary>
    /// Inside trigger
    /// </summary>
    Inside = 4
  }
}
