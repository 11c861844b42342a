using Mirilix.Revu.ViewModel.Core.EventArgs;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Input
{
  /// <summary>
  /// The view model used to display text fields.
  /// </summary>
  /// <remarks>
  /// Typical usage:
  /// 
  /// <code>
  /// var viewModel = new TextFieldViewModel&lt;int&gt;(
  ///   pDefaultValue: 1, 
  ///   pValidator: new IntValidator(min: 1, max: 10), 
  ///   pFormatter: new IntFormatter());
  ///   
  /// viewModel.ValueChanged += (pSender, pEventArgs) =>
  /// {
  ///   if (pEventArgs.Value != null)
  ///     Console.WriteLine(pEventArgs.Value.ToString());
  /// };
  /// </code>
  /// </remarks>
  /// <typeparam name="T"></typeparam>
  public interface ITextFieldViewModel<T> : INotifyPropertyChanged
  {
    /// <summary>
    /// The text containined in the field.
    /// </summary>
    string Text { get; set; }

    /// <summary>
    /// The value of the field. If the field text cannot be parsed, then the value is null.
    /// </summary>
    /// <remarks>Setting Value will update the field text.</remarks>
    T Value { get; set; }

    /// <summary>
    /// The default value of the field.
    /// </summary>
    T DefaultValue { get; }

    /// <summary>
    /// Whether the field text can be parsed and passes validation.
    /// </summary>
    bool IsValid { get; }

    /// <summary>
    /// If the field is invalid because it failed to validate, the error message for the most recent validation failure.
    /// </summary>
    string Error { get; }

    /// <summary>
    /// The validate used for this field.
    /// </summary>
    IValidator<T> Validator { get; }

    /// <summary>
    /// The formattor used for this field.
    /// </summary>
    IFormatter<T> Formatter { get; }

    /// <summary>
    /// Raised when the text field text changes.
    /// </summary>
    event System.EventHandler<ValueChangedEventArgs<string>> TextChanged;

    /// <summary>
    /// Raised when the field text changes and the value is changed. Value is null if the text cannot be parsed or fails validation.
    /// </summary>
    event System.EventHandler<ValueChangedEventArgs<T>> ValueChanged;

    /// <summary>
    /// Raised when the field's validity changes.
    /// </summary>
    event System.EventHandler IsValidChanged;

    /// <summary>
    /// This must be called when the user starts editing text. After this, <see cref="Text"/> will return the edited text.
    /// </summary>
    void OnEditBegan();
    
    /// <summary>
    /// This must be called when the user finishes editing text. If the user's edits failed to parse or validate, the 
    /// view could display an error message.
    /// </summary>
    /// <param name="e"></param>
    void OnEditEnding(System.ComponentModel.CancelEventArgs e);

    /// <summary>
    /// This must be called after a successful call to <see cref="OnEditEnding"/>. After this, <see cref="Text"/> will return the formatted value.
    /// </summary>
    void OnEditEnded();

    /// <summary>
    /// Formats the field text if <see cref="Value"/> can be parsed or uses the default value if not.
    /// </summary>
    void FormatText();
  }
}
