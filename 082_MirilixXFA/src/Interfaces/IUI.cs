namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMConfig;
  using Mirilix.XFA.DOMTemplate;

  ///  
  /// The UI element is the configuration element that specifies the
  /// UI widget/field types (e.g. how the form looks and behaves).
  /// Through it one specifies if the UI type is a button element,
  /// checkButton element, dateTimeEdit element, numericEdit element,
  /// passwordEdit element, imageEdit element, or textEdit element 
  /// (default is textEdit).
  ///  
  public interface IUI {
    /// <summary>
    /// Button and check-box widgets; normally only one widget member is set for a given field.
    /// </summary>
    IButton Button { get; }
    ICheckButton CheckButton { get; }

    /// <summary>
    /// 'choiceList' element defines user interface to display a list 
    /// of choices to the user.
    /// </summary>
    IChoiceList ChoiceList { get; }

    /// <summary>
    /// 'dateTimeEdit' element defines a user interface input field 
    /// who's widget type is a date field of type day, month, and year
    /// </summary>
    IDateTimeEdit DateTimeEdit { get; }

    ///  
    /// 'numericEdit' element defines a user interface input field 
    /// who's widget type is a number field
    ///  
    INumericEdit NumericEdit { get; }

    ///  
    /// 'signature' element defines a user interface input field 
    /// who's widget type is a signature
    ///  
    ISignature Signature { get; }

    ///  
    /// 'textEdit' element defines a user interface input field 
    /// who's widget type is plain text (default),or rich text.
    ///  
    ITextEdit TextEdit { get; }
  }
}
