namespace Mirilix.Revu.ViewModel.Core.Input
{
  /// <summary>
  /// Interface for validating text field values.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public interface IValidator<T>
  {
    /// <summary>
    /// Whether pValue is valid based on the validator's rules.
    /// </summary>
    /// <param name="pValue">The value being validated.</param>
    /// <param name="pError">The error message if validation fails.</param>
    bool TryValidate(T pValue, out string pError);
  }
}
