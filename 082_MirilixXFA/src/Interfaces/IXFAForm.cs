namespace Mirilix.XFA.Interfaces {
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Represents an instance of an XFA form
  /// </summary>
  public interface IXFAForm {

    /// <summary>
    /// Retrieves the list of pages in this form.
    /// </summary>
    IReadOnlyList<IXFAFormPage> Pages { get; }

    /// <summary>
    /// Named script variables defined in the form, each with an absolute SOM address.
    /// </summary>
    IEnumerable<IXFANamedScript> NamedScripts { get; }

    /// <summary>
    /// Returns the XFA Form Field matching with the given AcroForm field
    /// </summary>
    /// <param name="acroFieldName">The name of the AcroForm field to which
    /// the xfa name will be resolved</param>
    /// <returns>The corresponding XFA Form Field</returns>
    IXFAFormField GetCorrespondingXFAFormField(string acroFieldName);

    /// <summary>
    /// Writes out the form and data DOM in a streamable format
    /// </summary>
    /// <param name="formDOMStream">Contains the string representation of the 
    /// 'form' DOM and its children. This is represented as above specified.</param>
    /// <param name="dataDOMStream">Contains the string representation of the
    /// 'xfa:datasets' DOM and its children. This is represented as reported above</param>
    void Save(out string formDOMStream, out string dataDOMStream);

    /// <summary>
    /// Method that tells if our XFA form contains the script format for a given 
    /// eventActivity
    /// </summary>
    /// <param name="fieldEventActivity">The event to check</param>
    /// <returns>True if our XFA form contains at least one script format for 
    /// the given Field Event Activity</returns>
    bool SupportsEvent(FieldEventActivity fieldEventActivity);

    /// <summary>
    /// Event that gets triggered when an error is reported
    /// to the XFA form
    /// </summary>
    event EventHandler<UpwardErrorReportEventArgs> UpwardErrorReportTriggered;

    /// <summary>
    /// Event that gets triggered when the value of a field gets
    /// changed within the XFA Form
    /// </summary>
    event EventHandler<UpwardFormChangeEventArgs> UpwardFormChangeTriggered;
  }
}
