using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Fonts.RichText;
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
    public class PDFXFAFormTextField : AcroFormFieldText, IPDFXFAFormField
    {
        #region Variables

        /// <summary>
        /// Event raised when form field's event get triggered in PDF
        /// </summary>
        public event EventHandler<FieldEventActivity> FormFieldEventTriggered;

        /// <summary>
        /// Event raised when form field's value get changed (from PDF)
        /// </summary>
        public event EventHandler FormFieldValueChanged;

        /// <summary>
        /// The corresponding form field in the XFA document object model
        /// </summary>
        internal Mirilix.XFA.Interfaces.IXFAFormField m_oXFAFormField;

        /// <summary>
        /// Event raised when form field ought to show context menu .
        /// </summary>
        public event EventHandler ShowContextMenu;

        /// <summary>
        /// The corresponding XFA form
        /// </summary>
        private IPDFXFAForm m_oXFAForm;

        #endregion Variables

        #region Interface IPDFXFAFormField

        /// <summary>
        /// It would create a new instance of <see cref="PDFXFAFormTextField"/>.
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pAcroForm"></param>
        /// <param name="pDict"></param>
        /// <param name="pParent"></param>
        /// <param name="pFlags"></param>
        internal PDFXFAFormTextField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            m_oXFAForm = pAcroForm as IPDFXFAForm;
            if (m_oXFAForm == null)
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// I <see cref="AcroFormFieldText"/> to provide XFA implementations.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <param name="pRichValue">The p rich value.</param>
        /// <param name="pCommitKey">The p commit key.</param>
        /// <param name="pShift">if set to <c>true</c> [p shift].</param>
        /// <param name="pCtrl">if set to <c>true</c> [p control].</param>
        /// <param name="pChange">The p change.</param>
        /// <param name="pChangeEx">The p change ex.</param>
        /// <param name="pRichChange">The p rich change.</param>
        /// <param name="pSelStart">The p sel state.</param>
        /// <param name="pSelEnd">The p sel end.</param>
        /// <returns></returns>
        public override bool ProcessKeystroke(string pValue, RichTextCopyItem pRichValue, CommitKeyEnu pCommitKey, bool pShift, bool pCtrl, ref string pChange, ref string pChangeEx, ref RichTextCopyItem pRichChange, ref int pSelStart, ref int pSelEnd)
        {
            // An unbound text field accepts no keystrokes at all.
            if (m_oXFAFormField == null) return false;

            // The inserted text is checked against the XFA field before the base class edits the
            // value, so a refused change leaves the text as it was.
            if (!m_oXFAFormField.IsValueAllowed(pChange)) return false;

            if (base.ProcessKeystroke(pValue, pRichValue, pCommitKey, pShift, pCtrl, ref pChange, ref pChangeEx, ref pRichChange, ref pSelStart, ref pSelEnd))
            {
                // Change is raised only for keystrokes that add visible text; deletions and
                // whitespace-only input raise none.
                if (!String.IsNullOrWhiteSpace(pChange))
                {
                    (this as IPDFXFAFormField).OnFormFieldEventTriggered(FieldEventActivity.Change);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Implement base class implementation for <see cref="AcroFormFieldText"/>.
        /// </summary>
        internal override void OnMouseUp()
        {
            base.OnMouseUp();

            // Clicking and focusing both go through the same handler, so a click that also gives
            // focus can raise Click and the picker request twice.
            HandleShowContextMenu();
        }

        /// <summary>
        /// Handles the show context menu.
        /// </summary>
        private void HandleShowContextMenu()
        {
            (this as IPDFXFAFormField).OnFormFieldEventTriggered(FieldEventActivity.Click);
            // The picker request is raised only for date fields; the Click event above fires for
            // every field, bound or not.
            if(m_oXFAFormField != null && m_oXFAFormField.IsDateField)  //Show date picker.
            {
                if (ShowContextMenu != null)
                {
                    ShowContextMenu(this, null);
                }
            }
        }

        /// <summary>
        /// Implementation of <see cref="AcroFormFieldText"/> the base class.
        /// </summary> 
        internal override void OnFocus()
        {
            base.OnFocus();
            HandleShowContextMenu();
        }

        /// <summary>
        /// Implementation for <see cref="AcroFormFieldText"/>.
        /// </summary>
        internal override void OnFocusLost()
        {
            base.OnFocusLost();

            try
            {
                // The base focus-lost handling has already run; an unbound field skips straight to
                // the Exit event.
                if (m_oXFAFormField == null) return;
                // Rich text fields compare and commit the rich text, plain fields the plain value;
                // this keeps the same form SetValue writes.
                if (SupportRichText)
                {
                    // No write when the XFA raw value already matches, which avoids another round
                    // of validation and change events.
                    if (m_oXFAFormField.RawValue != m_sRichText) SetValue(m_sRichText);
                }
                else
                {
                    if (m_oXFAFormField.RawValue != m_sValue) SetValue(m_sValue);
                }
            }
            catch (ValidationFailedException p_oEx)
            {
                // A failed validation is shown to the user but does not stop the Exit event below.
                if (p_oEx.ValidationFailedType == ValidationFailedType.Warning)
                {
                    m_oDoc.Documents.DoWarning(p_oEx.Message);
                }
                else
                {
                    m_oDoc.Documents.DoError(p_oEx.Message);
                }
            }

            (this as IPDFXFAFormField).OnFormFieldEventTriggered(FieldEventActivity.Exit);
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

        #endregion Interface IPDFXFAFormField

        #region Properties/Methods

        #region Interface IPDFXFAFormField

        /// <summary>
        /// Gets the parent form.
        /// </summary>
        IPDFXFAForm IPDFXFAFormField.ParentForm { get { if (m_oXFAForm == null) { throw new InvalidOperationException(); } return m_oXFAForm; } }

        void IPDFXFAFormField.Initialize()
        {
            if (!(this.m_oAcroForm is PDFXFAForm)) { throw new InvalidOperationException(); }

            if (m_oXFAFormField == null)
            {
                m_oXFAFormField = (this.m_oAcroForm as PDFXFAForm).XFADocument.GetCorrespondingXFAFormField(this.NameFull);
                if (m_oXFAFormField == null)
                {
                    PDFUtil.Report.Debug(string.Format("Trying to initialize XFA form field: {0} error: does not find xfa form field!", NameFull));
                }
            }

            if (m_oXFAFormField != null)
            {
                if (m_oXFAFormField.IsNull == false) 
                {
                    // The XFA value is fed in as if the user committed it with Tab, so the base
                    // text handling formats and stores it like a real entry.
                    this.ManageUserInput(CommitKeyEnu.CommittedTab, m_oXFAFormField.FormattedValue, m_oXFAFormField.RichTextValue, String.Empty);
                }
                m_oXFAFormField.ValueChanged += new EventHandler<ValueChangedEventArgs>(HandleValueChanged);
                // Upward error reports are only written to the debug log and are not shown to the
                // user.
                m_oXFAFormField.UpwardErrorReportTriggered += new EventHandler<UpwardErrorReportEventArgs>(mSole_UpwardErrorReportTriggered);
                m_oXFAFormField.JavaSriptCalculationTriggered += new EventHandler(HandleJavaSriptCalculationTriggered);
                m_oXFAFormField.JavaSriptValidationTriggered += new EventHandler(this.HandleJavaSriptValidationTriggered);
                m_oXFAFormField.ResolveNode += new EventHandler<IEnumerable<string>>(this.ResolveNode);
                (this as IPDFXFAFormField).OnFormFieldEventTriggered(FieldEventActivity.Initialize);
                // Calculation order is refreshed last, after the Initialize event.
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
        /// XFA field event "UpwardErrorReport" got triggered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Mirilix.XFA.UpwardErrorReportEventArgs"/> instance containing the event data.</param>
        private void mSole_UpwardErrorReportTriggered(object sender, UpwardErrorReportEventArgs e)
        {
            PDFUtil.Report.Debug(e.Message);
        }

        /// <summary>
        /// XFA field event "validate" got triggered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleJavaSriptValidationTriggered(object sender, EventArgs e)
        {
            JavaSriptActionTriggeredEventArgs p_oEventArgs = e as JavaSriptActionTriggeredEventArgs;
            String returnValue = PDFXFAFormFieldsHelper.ExecuteJavaScript(sender, this as IPDFXFAFormField, e, m_oDoc.JavaScriptContext, this.NameFull, m_oXFAForm as PDFXFAForm);
            // Only the exact string "false" counts as a failed script validation; any other
            // result, including null, passes.
            if (returnValue == "false")
            {
                // The exception reaches whatever called Validate or set the value, for example
                // OnFocusLost, which reports it as an error.
                throw new ValidationFailedException(p_oEventArgs.Message, ValidationFailedType.Error);
            }
        }

        /// <summary>
        /// XFA field event "js_calculate" got triggered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleJavaSriptCalculationTriggered(object sender, EventArgs e)
        {
            PDFXFAFormFieldsHelper.ExecuteJavaScript(sender, this as IPDFXFAFormField, e, m_oDoc.JavaScriptContext, this.NameFull, m_oXFAForm as PDFXFAForm);
        }

        /// <summary>
        /// XFA field event "ValueChanged" got triggered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Mirilix.XFA.DOMForm.ValueChangedEventArgs"/> instance containing the event data.</param>
        private void HandleValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (m_oXFAFormField == null) return;
            // The model value is copied back into the PDF text as a Tab commit, keeping the
            // displayed text in step with XFA changes.
            this.ManageUserInput(CommitKeyEnu.CommittedTab, m_oXFAFormField.FormattedValue, m_oXFAFormField.RichTextValue, String.Empty);
            // Listeners outside are told only when the XFA change asks for it to be broadcast.
            if (e.BroadcastChange)
            {
                (this as IPDFXFAFormField).OnFormFieldValueChanged(this, null);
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
        /// Validates this instance.
        /// </summary>
        void IPDFXFAFormField.Validate()
        {
            if (m_oXFAFormField == null) return;
            m_oXFAFormField.Validate();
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
        /// Gets or sets the raw value of the form field.
        /// RawValue is the internal value that does not reflect the UI Value
        /// </summary>
        string IPDFXFAFormField.RawValue
        {
            get
            {
                if (m_oXFAFormField == null) return null;
                return m_oXFAFormField.RawValue;
            }
            set
            {
                if (m_oXFAFormField == null) return;
                // The raw value is written with both flags false, unlike SetValue which passes
                // true for both.
                m_oXFAFormField.SetIntermediateValue(value, false, false);
            }
        }

        /// <summary>
        /// Sets the new raw value synchronously.
        /// </summary>
        /// <param name="value"></param>
        public void SetRawValue(string value)
        {
            // Call the Synchronous call for Raw Value
            if (m_oXFAFormField != null)
                m_oXFAFormField.SetRawValue(value, true);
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
        /// Gets the corresponding XFA form field name.
        /// </summary>
        string IPDFXFAFormField.FieldName
        {
            get
            {
                if (m_oXFAFormField == null) return null;
                return m_oXFAFormField.Name;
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
                // Goes through the Value override, so rich text fields return rich text rather
                // than the formatted value.
                return this.Value;
            }
            set
            {
                this.SetValue(value);
            }
        }

        /// <summary>
        /// Sets the value of the form field.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public override void SetValue(string newValue)
        {
            // An unbound field ignores the new value; the AcroForm value is not changed here
            // either.
            if (m_oXFAFormField == null) return;
            if (this.SupportRichText)
            {
                // Rich text fields take the value as rich text; storing it as plain text would
                // lose the formatting.
                m_oXFAFormField.SetRichTextValue(newValue, true, true);
            }
            else
            {
                m_oXFAFormField.SetIntermediateValue(newValue, true, true);
            }
        }

        /// <summary>
        /// Gets the value of the form field.
        /// </summary>
        public override string Value
        {
            get
            {
                if (m_oXFAFormField == null) return null;
                if (SupportRichText == true)
                {
                    return m_oXFAFormField.RichTextValue;
                }
                else
                {
                    return m_oXFAFormField.FormattedValue;
                }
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

        #endregion Interface IPDFXFAFormField

        #region Override AcroFormField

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

            if (m_oWidget == null)
            {
                return false;
            }

            return APreferences.Keg.FormsHighlight && m_oWidget.ActivationState == Annotations.Annotation.ActivationStateEnu.None;
        }

        #endregion

        #region Method and Properties

        #region IPDFXFAFormField
        
        /// <summary>
        /// Calculates the dependent fields.
        /// </summary>
        void IPDFXFAFormField.CalculateDependentFields()
        {
            if (m_oXFAFormField == null) return;
            m_oXFAFormField.CalculateDependentFields();
        }

        /// <summary>
        /// Sets the XFA field.
        /// </summary>
        public Mirilix.XFA.Interfaces.IXFAFormField XFAFormField
        {
            set { m_oXFAFormField = value;  }
        }
        #endregion IPDFXFAFormField
        #endregion Method and Properties

        #endregion Properties/Methods
    }
}
