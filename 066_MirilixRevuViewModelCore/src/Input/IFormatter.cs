namespace Mirilix.Revu.ViewModel.Core.Input
{
  /// <summary>
  /// A tool used to format text field input.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public interface IFormatter<T>
  {
    /// <summary>
    /// Whether pText can be converted to type [T]. If true, pValue is populated.
    /// </summary>
    /// <param name="pText">The text to parse.</param>
    /// <param name="pValue">The parsed text.</param>
    bool TryParse(string pText, out T pValue);

    /// <summary>
    /// Whether pText can be converted to type [T]. If true, pValue is populated. If false, pError is populated.
    /// </summary>
    /// <param name="pText">The text to parse.</param>
    /// <param name="pValue">The parsed text.</param>
    /// <param name="pError">The error message.</param>
    bool TryParse(string pText, out T pValue, out string pError);

    /// <summary>
    /// Formats a value into a string.
    /// </summary>
    string Format(T pValue);
  }
}
