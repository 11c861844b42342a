namespace Mirilix.Windows.Util
{
  /// <summary>
  /// Reads and writes local configuration values as strings.
  /// </summary>
  public interface IConfigurationValuesProvider
  {
    /// <summary>
    ///   Returns a local configuration value as a string.
    /// </summary>
    /// <param name='key'>Local configuration key</param>
    /// <returns>Whether a value was found for key</returns>
    bool TryGet( string key, out string value );

    /// <summary>
    ///   Set a local configuration value as a string.
    /// </summary>
    /// <param name='key'>Local configuration key</param>
    void Set( string key, string value );
  }
}
