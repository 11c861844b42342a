using System;
using System.Collections.Generic;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace DradeZa.Forms.XFA
{
    /// <summary>
    /// High level interface to the XFAForm that complies with forms (V).
    /// </summary>
    public interface IPDFXFAForm
    {
        /// <summary>
        /// Gets the xFA fields.
        /// </summary>
        /// \since 15.1
        IEnumerable<IPDFXFAFormField> PDFXFAFormFields { get; }

        /// <summary>
        /// Gets the xFA scripts.
        /// </summary>
        /// \since 15.1
        IEnumerable<IXFANamedScript> XFANamedScripts { get; }

        /// <summary>
        /// Gets the data XML.
        /// </summary>
        /// \since 15.1
        string DataXML { get; }

        /// <summary>
        /// Gets the XFA form field.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>
        /// The IXFAFormField wrapping the XFAField
        /// </returns>
        /// \since 15.1
        IPDFXFAFormField GetField(string fieldName);

        /// <summary>
        /// Gets the xFA form field.
        /// </summary>
        /// <param name="somAddress">The som address.</param>
        /// <returns>
        /// The IXFAFormField wrapping the XFAField
        /// </returns>
        /// \since 15.1
        IPDFXFAFormField GetField(SOMExpression somAddress);

        /// <summary>
        /// Gets the variable.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns></returns>
        /// \since 15.1
        SOMExpression GetVariable(string variableName);

        /// <summary>
        /// Resets the specified field address.
        /// </summary>
        /// <param name="fieldAddress">The field address.</param>
        /// \since 15.1
        void Reset(SOMExpression fieldAddress);

        /// <summary>
        /// Resets this instance.
        /// </summary>
        /// \since 15.1
        void Reset();

        /// <summary>
        /// Calculates values of the fields.
        /// </summary>
        /// \since 15.1
        void Recalculate();

        /// <summary>
        /// Occurs when [form event triggered].
        /// </summary>
        /// <see cref="EventActivity"/>
        /// \since 15.1
        event EventHandler<EventActivity> FormEventTriggered;

        /// <summary>
        /// Called when [form event triggered].
        /// </summary>
        /// <param name="fieldEventActivity">The field event activity.</param>
        /// \since 15.1
        void OnFormEventTriggered(EventActivity fieldEventActivity);
    }
}
