using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.XFA;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.SOM;

namespace DradeZa.Forms.XFA
{
    /// <summary>
    /// This class provides the XFA integration with the Forms Framework for Choice ListBox Fields.
    /// </summary>
    internal class PDFXFAFormChoiceListBoxField : AcroFormFieldChoiceListBox, IPDFXFAFormField
    {
        #region Variables

        /// <summary>
        /// The corresponding XFA form
        /// </summary>
        private IPDFXFAForm m_oXFAForm;

        /// <summary>
        /// The corresponding form field in the XFA document object model
        /// </summary>
        private Mirilix.XFA.Interfaces.IXFAFormField m_oXFAFormField;

        /// <summary>
        /// Event raised when form field's event get triggered in PDF
        /// </summary>
        public event EventHandler<FieldEventActivity> FormFieldEventTriggered;

        /// <summary>
        /// Event raised when form field's value get changed (from PDF)
        /// </summary>
        public event EventHandler FormFieldValueChanged;

        #endregion Variables

        /// <summary>
        /// It would create a new instance of <see cref="PDFXFAFormChoiceListBoxField"/>.
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pAcroForm"></param>
        /// <param name="pDict"></param>
        /// <param name="pParent"></param>
        /// <param name="pFlags"></param>
        internal PDFXFAFormChoiceListBoxField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            // The form must implement IPDFXFAForm; any other AcroForm is rejected at construction,
            // so m_oXFAForm is never null after this.
            m_oXFAForm = pAcroForm as IPDFXFAForm;
            if (m_oXFAForm == null)
            {
                throw new ArgumentException();
            }
        }

        #region Interface IPDFXFAFormField

        /// <summary>
        /// Gets the corresponding XFA form field name.
        /// </summary>
        string IPDFXFAFormField.FieldName
        {
            get
            {
                // Until Initialize finds a matching XFA field or the setter assigns one, the field
                // is unbound and reports no name.
                if (m_oXFAFormField == null) return null;
                return m_oXFAFormField.Name;
            }
        }

        /// <summary>
        /// Gets the parent form.
        /// </summary>
        IPDFXFAForm IPDFXFAFormField.ParentForm { get { if (m_oXFAForm == null) { throw new InvalidOperationException(); } return m_oXFAForm; } }

        /// <summary>
        /// The raw value is not supported for list box fields.
        /// </summary>
        string IPDFXFAFormField.RawValue
        {
            get
            {
                // List boxes expose their value only through Value, which goes through the
                // formatted XFA value; asking for a raw value always throws.
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the SOM address of the corresponding XFA form field in the document object model.
        /// </summary>
        SOMExpression IPDFXFAFormField.SOMAddress
        {
            get
            {
                if (m_oXFAFormField == null) return null;
                return m_oXFAFormField.SOMAddress;
            }
        }

        /// <summary>
        /// Gets or sets the value of the form field.
        /// </summary>
        string IPDFXFAFormField.Value
        {
            get
            {
                if (m_oXFAFormField == null) return null;
                return m_oXFAFormField.FormattedValue;
            }
            set
            {
                if (m_oXFAFormField == null) return;
                // Writes go to the XFA model rather than the AcroForm entry; while the field is
                // unbound the value is silently dropped.
                m_oXFAFormField.SetIntermediateValue(value, true, true);
            }
        }

        /// <summary>
        /// Calculates this instance.
        /// </summary>
        void IPDFXFAFormField.Calculate()
        {
            if (m_oXFAFormField == null) return;
            m_oXFAFormField.Calculate();
        }

        /// <summary>
        /// Executes the event.
        /// </summary>
        /// <param name="fieldEventActivity">The field event activity.</param>
        void IPDFXFAFormField.ExecuteEvent(FieldEventActivity fieldEventActivity)
        {
            if (m_oXFAFormField == null) return;
            m_oXFAFormField.Event(fieldEventActivity);
        }

        /// <summary>
        /// Gets the form fields with the specified fully qualified SOM address.
        /// </summary>
        /// <param name="somAddress">The SOM address.</param>
        /// <returns></returns>
        IEnumerable<IPDFXFAFormField> IPDFXFAFormField.GetFields(SOMExpression somAddress)
        {
            if (m_oXFAFormField == null) return null;
            return PDFXFAFormFieldsHelper.GetFields(m_oXFAForm, m_oXFAFormField, somAddress);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void IPDFXFAFormField.Initialize()
        {
            // Initialize needs the concrete PDFXFAForm to reach its XFADocument; the interface
            // type alone is not enough.
            if (!(this.m_oAcroForm is PDFXFAForm)) { throw new InvalidOperationException(); }

            if (m_oXFAFormField == null)
            {
                // The XFA field is matched by the full AcroForm field name, and only when no field
                // was assigned earlier through XFAFormField.
                m_oXFAFormField = (this.m_oAcroForm as PDFXFAForm).XFADocument.GetCorrespondingXFAFormField(this.NameFull);
                if (m_oXFAFormField == null)
                {
                    // A missing match is only logged; the field stays unbound and every guarded
                    // member below becomes a no-op.
                    PDFUtil.Report.Debug(string.Format("Trying to initialize XFA form field: {0} error: does not find xfa form field!", NameFull));
                }
            }
            
            if (m_oXFAFormField != null)
            {
                // A null XFA value leaves the PDF value as it was instead of overwriting it with
                // an empty one.
                if (m_oXFAFormField.IsNull == false)
                {
                    // The value is pushed into the PDF before the handlers are attached, so this
                    // first copy raises no ValueChanged callback here. A multi-line value gives one
                    // selection a line.
                    base.SetValue(CommitKeyEnu.CommittedEnter, new List<string>(m_oXFAFormField.FormattedValue.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries)), true, false);
                }
                m_oXFAFormField.ValueChanged += new EventHandler<ValueChangedEventArgs>(HandleValueChanged);
                m_oXFAFormField.JavaSriptCalculationTriggered += new EventHandler(mSole_JavaSriptCalculationTriggered);
                m_oXFAFormField.ResolveNode += new EventHandler<IEnumerable<string>>(this.ResolveNode);
                (this as IPDFXFAFormField).OnFormFieldEventTriggered(FieldEventActivity.Initialize);
                // Calculation order is refreshed last, once the field is bound and initialized.
                m_oXFAFormField.UpdateCalculationOrderRelatedFormFields();
            }
        }

        /// <summary>
        /// Handles the ResolveNode event of the XFA form field.
        /// </summary>
        /// <param name="p_sender">The p_sender.</param>
        /// <param name="p_eventArgs">The node names to resolve.</param>
        private void ResolveNode(object p_sender, IEnumerable<string> p_eventArgs)
        {
            PDFXFAFormFieldsHelper.ResolveNodes(this, p_eventArgs);
        }

        /// <summary>
        /// Handles the form field's event, such as CLICK, FOCUS, etc.
        /// </summary>
        /// <param name="fieldEventActivity">The field event activity.</param>
        void IPDFXFAFormField.OnFormFieldEventTriggered(FieldEventActivity fieldEventActivity)
        {
            if (m_oXFAFormField == null) return;
            PDFXFAFormFieldsHelper.TriggerFormFieldEvent(this as IPDFXFAFormField, m_oXFAFormField, fieldEventActivity, FormFieldEventTriggered);
        }

        /// <summary>
        /// Handles the form field's value changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void IPDFXFAFormField.OnFormFieldValueChanged(object sender, EventArgs e)
        {
            if (FormFieldValueChanged != null)
            {
                FormFieldValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        void IPDFXFAFormField.Reset()
        {
            if (m_oXFAFormField == null) return;
            m_oXFAFormField.Reset();
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        void IPDFXFAFormField.Validate()
        {
            if (m_oXFAFormField == null) return;
            m_oXFAFormField.Validate();
        }

        #endregion Interface IPDFXFAFormField


        #region Override AcroFormField

        /// <summary>
        /// Sets the value of the form field.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public override void SetValue(string newValue)
        {
            (this as IPDFXFAFormField).Value = newValue;
        }

        /// <summary>
        /// Determines whether [is highlight].
        /// </summary>
        /// <param name="pGraphics">The p graphics.</param>
        /// <returns></returns>
        internal override bool IsHighlight(APDFGraphics pGraphics)
        {
            if (pGraphics.IsPrinting)
            {
                return false;
            }

            // Without a widget there is nothing to draw a highlight on.
            if (m_oWidget == null)
            {
                return false;
            }

            // Highlight only when the user preference is on and the widget is not currently
            // active.
            return APreferences.Keg.FormsHighlight && m_oWidget.ActivationState == Annotations.Annotation.ActivationStateEnu.None;
        }

        /// <summary>
        /// Sets the value - for example when a field is clicked.
        /// </summary>
        /// <param name="pCommitKey"></param>
        /// <param name="pValue"></param>
        /// <param name="pProcessIndicies"></param>
        /// <param name="pCascaded"></param>
        /// <returns></returns>
        internal override bool SetValue(CommitKeyEnu pCommitKey, List<string> pValue, bool pProcessIndicies, bool pCascaded)
        {
            // XFA is told only after the base class has accepted and stored the value; a refused
            // value never reaches the model.
            if (base.SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded))
            {
                // Value stored - let XFA know so that the field will update 
                // See Adobe XFA Implementation Guide (Implementing_XFA_in_Adobe_Reader_Acrobat_8_V1.9.pdf) pg 33.
                if (pValue != null && pValue.Count > 0)
                {
                    // Only the first selected entry is passed to XFA, so for a multi-selection the
                    // other items are not sent.
                    if (m_oXFAFormField != null && pValue[0] != null)
                    {
                        try
                        {
                            // The Change event fires only if setting the value did not throw a
                            // validation failure.
                            m_oXFAFormField.SetIntermediateValue(pValue[0], false, true);
                            (this as IPDFXFAFormField).OnFormFieldEventTriggered(FieldEventActivity.Change);
                        }
                        catch (ValidationFailedException ex)
                        {
                            // Warnings and errors are both shown, but either way the call returns
                            // false so the caller treats the value as not committed.
                            if (ex.ValidationFailedType == ValidationFailedType.Warning)
                            {
                                m_oDoc.Documents.DoWarning(ex.Message);
                            }
                            else
                            {
                                m_oDoc.Documents.DoError(ex.Message);
                            }
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        #endregion Override AcroFormField

        #region Eventer

        /// <summary>
        /// Handles the value changed event (from XFA Form FIeld).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleValueChanged(object sender, ValueChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Handles the java sript calculation triggered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void mSole_JavaSriptCalculationTriggered(object sender, EventArgs e)
        {
            PDFXFAFormFieldsHelper.ExecuteJavaScript(sender, this as IPDFXFAFormField, e, m_oDoc.JavaScriptContext, this.NameFull, m_oXFAForm as PDFXFAForm);
        }

        #endregion Eventer

        #region Method and Properties
        #region IPDFXFAFormField

        
        /// <summary>
        /// Calculates the dependent fields.
        /// </summary>
        void IPDFXFAFormField.CalculateDependentFields()
        {
            // Like the other members, this is a no-op while the field is unbound.
            if (m_oXFAFormField == null) return;
            m_oXFAFormField.CalculateDependentFields();
        }

        /// <summary>
        /// Sets the corresponding XFA form field.
        /// </summary>
        public Mirilix.XFA.Interfaces.IXFAFormField XFAFormField
        {
            set { this.m_oXFAFormField = value; }
        }
        #endregion IPDFXFAFormField
        #endregion Method and Properties
    }
}
