namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;
  /// <summary>
  /// The value element is the container element for the value of data 
  /// specified in the template.  The value is specified in an element  
  /// of the value element, such as < integer>, < float>, or < text>.
  /// </summary>
  public interface IValue {
    /// <summary>
    /// Arc content of the value.
    /// </summary>
    IArc Arc { get; }

    /// <summary>
    /// This parameter can be used as a substitute for the 
    /// &lt;text&gt; element if the form contains inserted 
    /// images or FormCalc markup.
    /// </summary>
    IExData ExData { get; }

    /// <summary>
    /// The &lt;image&gt; element type is used in the image editing
    /// field using a value element.
    /// </summary>
    IXFAImage Image { get; }

    /// <summary>
    /// The &lt;integer&gt; element type is used in the numeric editing field 
    /// for numeric fields containing only integers using a  value element.
    /// </summary>
    IInteger Integer { get; }

    /// <summary>
    /// Whether the value holds a date.
    /// </summary>
    bool IsDate { get; }

    /// <summary>
    /// The &lt;decimal&gt; element type is used in the numeric editing field 
    /// for numeric fields containing only numbers using a  value element.
    /// </summary>
    bool IsDecimal { get; }

    /// <summary>
    /// The &lt;float&gt; element type is used in the numeric editing field 
    /// for numeric fields containing only floating point numbers using 
    /// a  value element.
    /// </summary>
    bool IsFloat { get; }
    /// <summary>
    /// Whether the value holds an integer; read Integer when it does.
    /// </summary>
    bool IsInteger { get; }

    /// <summary>
    /// &lt;numeric&gt; element type is used in the numeric editing field 
    /// for numeric fields containing only numbers with a designated 
    /// number of decimal places (as in this example: two decimal places 
    /// with an &lt;integer&gt; value element),
    /// using a value element.
    /// </summary>
    bool IsNumerical { get; }

    /// <summary>
    /// The &lt;text&gt; element type is used in the text editing field 
    /// or button field using a value element.
    /// </summary>
    bool IsText { get; }

    /// <summary>
    /// The &lt;time&gt; element type is used in the numeric editing field 
    /// for numeric fields containing time using a value element.
    /// </summary>
    bool IsTime { get; }

    /// <summary>
    /// The &lt;line&gt; element type is used in the text editing field 
    /// for multi-line fields and button field using a value element.
    /// </summary>
    ILine Line { get; }

    /// <summary>
    /// Indicate if this has the overridevalue attribute.
    /// </summary>
    OverrideValue OverrideValue { get; }

    /// <summary>
    /// &lt;rectangle&gt; container element type is used in the rich text 
    /// editing field using a value element.
    /// </summary>
    IRectangle Rectangle { get; }

    /// <summary>
    /// Output media setting, text content and field type of the value.
    /// </summary>
    string Relevant { get; }
    IText Text { get; }
    FieldType FieldType { get; }
  }
}
