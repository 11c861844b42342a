using System;
using System.Collections.Generic;

using Mirilix.XFA;
using Mirilix.XFA.SOM;

namespace DradeZa.XFA.StaticXFA
{
  /// <summary>
  /// A static XFA form
  /// </summary>
  public interface IStaticXFAForm
  {
    /// <summary>
    /// The form fields
    /// </summary>
    IEnumerable<IStaticXFAFormField> StaticXFAFormFields { get; }

    /// <summary>
    /// The named scripts
    /// </summary>
    IEnumerable<IXFANamedScript> XFANamedScripts { get; }

    /// <summary>
    /// The form data as XML
    /// </summary>
    string DataXML { get; }

    /// <summary>
    /// Gets a field by name
    /// </summary>
    IStaticXFAFormField GetField(string fieldName);

    /// <summary>
    /// Gets a variable by name
    /// </summary>
    SOMExpression GetVariable(string variableName);

    /// <summary>
    /// Resets the field at the given address
    /// </summary>
    void Reset(SOMExpression fieldAddress);

    /// <summary>
    /// Resets the form
    /// </summary>
    void Reset();

    /// <summary>
    /// Recalculates the form
    /// </summary>
    void Recalculate();

    /// <summary>
    /// Raised when a form event is triggered
    /// </summary>
    event EventHandler<FieldEventActivity> FormEventTriggered;

    /// <summary>
    /// Raises the form event
    /// </summary>
    void OnFormEventTriggered(FieldEventActivity fieldEventActivity);
  }
}
