namespace Mirilix.XFA.Interfaces {
  using System;
  using System.Collections.Generic;
  using Mirilix.XFA.SOM;
  using Mirilix.XFA.DOMForm;

  /// <summary>
  /// managed interface for a form field
  /// </summary>
  public interface IXFAFormField {

    /// <summary>
    /// Name of the node
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Always retrieves the name of this node's parent
    /// </summary>
    string ParentName { get; }

    /// <summary>
    /// Returns the parent node
    /// </summary>
    IXFAFormField Parent { get; }

    /// <summary>
    /// Specifies the FieldType of this field
    /// </summary>
    FieldType FieldType { get; }

    /// <summary>
    /// Returns true iff the editing mode is numeric or is time
    /// or is a date field.
    /// </summary>
    bool IsDateField { get; }
    /// <summary>
    /// Whether the field is a member of an exclusion group, such as a radio button set.
    /// </summary>
    bool IsExclusionGroupItem { get; }
    /// <summary>
    /// Whether the field is an image edit widget.
    /// </summary>
    bool IsImageEdit { get; }

    /// <summary>
    /// Returns the non-wildcarded portion of the SOM expression
    /// </summary>
    SOMExpression SOMAddress { get; }

    /// <summary>
    /// For form object, this always returns the node's name
    /// </summary>
    SOMExpression TemplateSOMAddress { get; }

    /// <summary>
    /// Returns all the IXFAFormField children for this field
    /// </summary>
    IReadOnlyList<IXFAFormField> XFAFormFields { get; }

    /// <summary>
    /// Returns the form fields matching the given SOM address
    /// </summary>
    IEnumerable<IXFAFormField> this[SOMExpression somAddress] { get; }

    /// <summary>
    /// Returns all SOMs matching this one if there are wildcards specified
    /// </summary>
    IEnumerable<SOMExpression> GetMatchingFullSOMs(SOMExpression som);

    /// <summary>
    /// Retrieves a list of IXFAFormField for dependent field objects.
    /// </summary>
    IEnumerable<IXFAFormField> DependentFormFields { get; }

    /// <summary>
    /// Returns raw value within the XFA form field
    /// </summary>
    string RawValue { get; }

    /// <summary>
    /// retrieves the value of the form field in human readable 
    /// format, taking into acount the 'editing pattern', 'display pattern', 
    /// 'localest' and 'raw value' of the XFAForm object. Expection to this rule
    /// is if intermediate value is to be returned, which is what is located
    /// in the picture string of the form field. This format requires no
    /// additional translation for display.
    /// Override this in list fields.
    /// </summary>
    string FormattedValue { get; }

    /// <summary>
    /// Returns the formmatted value for display purposes.
    /// </summary>
    string FormattedUIValue { get; }

    /// <summary>
    /// This more or less retrieves the raw value of the 
    /// form field, however it is overriden in the class IXFAFormField_ChoicesList.
    /// </summary>
    string BindValue { get; }
    /// <summary>
    /// Value sent through a connection, and the rich text form of the value.
    /// </summary>
    string ConnectValue { get; }
    string RichTextValue { get; }

    /// <summary>
    /// Checks to see if the content is null or not
    /// </summary>
    bool IsNull { get; }

    /// <summary>
    /// Processes a new intermediate value from the user interface and triggers
    /// the native side FormPropertyBag KVChange and Validate methods. May trigger
    /// change events within pdfxfa::Field indirectly by means of a PassValueToXFA call
    /// in the interface that is implemented by us on the native side. Upon the return
    /// of these functions the PDFX model within PDFXFormWrapper is to be updated.
    /// The execution order is KVChange-validate-calc-(gui-update).
    /// </summary>
    /// <param name="newIntermediateValue">String containing new field
    /// value to be processed.</param>
    /// <param name="triggerChange">See notes in comment on previous 
    /// function that does the same operation.</param>
    /// <param name="triggerValidate">See notes in comment on previous 
    /// function that does the same operation.</param>
    /// <returns>true if bind of data successful</returns>
    bool PassValueToXFA(string newIntermediateValue, bool triggerChange, bool triggerValidate);

    /// <summary>
    /// Processes a new rich text string value from the user interface, to be stored in 
    /// rich text format.
    /// </summary>
    /// <param name="newRichTextValue">String containing rich text formatted data</param>
    /// <param name="triggerChange">See notes in comment on previous function that does the same operation.</param>
    /// <param name="triggerValidate">See notes in comment on previous function that does the same operation.</param>
    /// <returns>true if bind of data successful</returns>
    bool SetRichTextValue(string newRichTextValue, bool triggerChange, bool triggerValidate);

    /// <summary>
    /// Resets the field to its default, defined in its value.
    /// </summary>
    void ResetValue();

    /// <summary>
    ///  Test to check that given candidate value is among the list 
    ///  of legal values. String may be raw or formatted form. Should be
    ///  raw form if comes from ResolveNode() otherwise formatted form will
    ///  work.
    /// </summary>
    bool IsValueAllowed(string value);

    /// <summary>
    /// Causes the validation script to recalculate
    /// </summary>
    void Validate();

    /// <summary>
    /// This function serves as a callback to point to the actual function that 
    /// does the calculation. What happens here depends on whether the node is a client
    /// resident node or a non-client node (i.e. not therefore the client is informed that
    /// something new is available). If the node in question is a client resident node that
    /// we execute the callback here (i.e. call it) otherwise we should trigger the ECMAscript
    /// that is independant of the native function (i.e. implement the calculate function here)
    /// </summary>
    void Calculate();

    /// <summary>
    /// Function that causes the dependent fields to be calculated
    /// </summary>
    void CalculateDependentFields();

    /// <summary>
    /// Updates the calculation order list for all the related form fields.
    /// </summary>
    void UpdateCalculationOrderRelatedFormFields();

    /// <summary>
    /// Callback method that allows us to delegate to the subclasses the implementation 
    /// of the child xfaField event. 
    /// </summary>
    void Event(FieldEventActivity fieldEventActivity);

    /// <summary>
    /// Implementation that checks to see if the xfa form field supports a particular event
    /// </summary>
    /// <param name="fieldEventActivity">Parameter that the subclasses can use to discriminate on
    /// events</param>
    /// <remarks>Implementation of the native side FormFFXFAFormField::SupportsEvent function.
    /// Returns true by default</remarks>
    bool SupportsEvent(FieldEventActivity fieldEventActivity);

    /// <summary>
    /// Event handler to process add item events
    /// </summary>
    event EventHandler<IEnumerable<string>> AddItem;

    /// <summary>
    /// Event handler to process clear item 
    /// </summary>
    event EventHandler<IEnumerable<string>> ClearItems;

    /// <summary>
    /// Event handler to resolve node events
    /// </summary>
    event EventHandler<IEnumerable<string>> ResolveNode;

    /// <summary>
    /// Event that gets triggered when an error is reported
    /// to the XFA form
    /// </summary>
    event EventHandler<UpwardErrorReportEventArgs> UpwardErrorReportTriggered;

    /// <summary>
    /// Event handler for submit email events
    /// </summary>
    event EventHandler<string> UpwardSubmitEmailForm;

    /// <summary>
    /// Event handler for "value changed" event
    /// </summary>
    event EventHandler<ValueChangedEventArgs> ValueChanged;

    /// <summary>
    /// Event handler for perform calculation event
    /// </summary>
    event EventHandler JavaSriptCalculationTriggered;

    /// <summary>
    /// Event handler for perform validation event
    /// </summary>
    event EventHandler JavaSriptValidationTriggered;


    /// <summary>
    /// Caption, border and field definition of this form field.
    /// </summary>
    ICaption Caption { get; }
    IBorder Border { get; }

    IField Field { get; }

    /// <summary>
    /// Returns the subform if this is a subform object, otherwise
    /// returns null.
    /// </summary>
    ISubForm Subform { get; }

    /// <summary>
    /// subform object, otherwise returns null.
    /// </summary>
    IDraw Draw { get; }
  }
}
