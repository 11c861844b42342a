/*
 * Connects an AcroForm check box or radio button to its XFA form field and keeps the two values in
 * step. Initialize finds the XFA field by the widget's full name, copies its formatted value into
 * the widget and subscribes to its value-change, node-resolution and JavaScript-calculation
 * events. A click flows out through OnMouseUp and SetValue into the XFA field's intermediate
 * value, then raises Change and Click. XFA-side changes flow back through OnXFAValueChanged and
 * ApplyFormattedValue, which map check-box values between "0"/"1" and the widget's "0/Off"/"1".
 */
using System;
using System.Collections.Generic;
using Mirilix;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.XFA;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.SOM;

namespace DradeZa.Forms.XFA
{
	internal class PDFXFAFormButtonCheckBoxField : AcroFormFieldButtonCheckBox, IPDFXFAFormField
	{
		/// <summary>
		/// Cast from the AcroForm given to the constructor; the constructor throws when the cast
		/// fails, so a constructed field always has it.
		/// </summary>
		private IPDFXFAForm m_oXFAForm;

		/// <summary>
		/// XFA counterpart, set by Initialize or the XFAFormField setter; when no match is found it
		/// stays null, and the XFA-facing members then return null or do nothing.
		/// </summary>
		internal IXFAFormField m_oXFAField;

		internal PDFXFAFormButtonCheckBoxField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum pFlags) : base(pDoc, pAcroForm, pDict, pParent, pFlags)
		{
			this.m_oXFAForm = (pAcroForm as IPDFXFAForm);
			if (this.m_oXFAForm == null)
			{
				throw new ArgumentException("Bad casting of AcroForm to IXFAForm");
			}
		}

		public event EventHandler<FieldEventActivity> FormFieldEventTriggered;

		public event EventHandler FormFieldValueChanged;

		string IPDFXFAFormField.FieldName
		{
			get
			{
				if (this.m_oXFAField == null)
				{
					return null;
				}
				return this.m_oXFAField.Name;
			}
		}

		IPDFXFAForm IPDFXFAFormField.ParentForm
		{
			get
			{
				if (this.m_oXFAForm == null)
				{
					throw new InvalidOperationException();
				}
				return this.m_oXFAForm;
			}
		}

		string IPDFXFAFormField.RawValue
		{
			get
			{
				if (this.m_oXFAField != null)
				{
					return this.m_oXFAField.RawValue;
				}
				return null;
			}
			set
			{
				// Goes through SetValue, so the raw value must obey the same "0"/"1" rule for
				// check boxes.
				this.SetValue(value);
			}
		}

		SOMExpression IPDFXFAFormField.SOMAddress
		{
			get
			{
				if (this.m_oXFAField == null)
				{
					return null;
				}
				return this.m_oXFAField.SOMAddress;
			}
		}

		string IPDFXFAFormField.Value
		{
			get
			{
				if (this.m_oXFAField == null)
				{
					return null;
				}
				return this.m_oXFAField.FormattedValue;
			}
			set
			{
				if (this.m_oXFAField == null)
				{
					return;
				}
				this.SetValue(value);
			}
		}

		public override string Value
		{
			get
			{
				// Reads the AcroForm-side value (for example "0/Off" or "1"), not the XFA
				// formatted value returned by the interface's Value.
				return base.Value;
			}
			set
			{
				this.SetValue(value);
			}
		}

		void IPDFXFAFormField.Calculate()
		{
		}

		void IPDFXFAFormField.ExecuteEvent(FieldEventActivity fieldEventActivity)
		{
			if (this.m_oXFAField == null)
			{
				return;
			}
			this.m_oXFAField.Event(fieldEventActivity);
		}

		IEnumerable<IPDFXFAFormField> IPDFXFAFormField.GetFields(SOMExpression somAddress)
		{
			if (this.m_oXFAField == null)
			{
				return null;
			}
			return PDFXFAFormFieldsHelper.GetFields(this.m_oXFAForm, this.m_oXFAField, somAddress);
		}

		void IPDFXFAFormField.Initialize()
		{
			// Needs the concrete PDFXFAForm because the lookup below goes through GetXFAForm.
			if (!(this.m_oAcroForm is PDFXFAForm))
			{
				throw new InvalidOperationException();
			}
			// The name lookup runs only when XFAFormField has not already supplied the field.
			if (this.m_oXFAField == null)
			{
				this.m_oXFAField = (this.m_oAcroForm as PDFXFAForm).GetXFAForm().GetCorrespondingXFAFormField(this.NameFull);
				if (this.m_oXFAField == null)
				{
					PDFUtil.Report.Debug(string.Format("XFAFormButtonCheckbox '{0}' was marked as XFA Dynamic, but did not correspond to an XFA Field... will treat this as a plain checkbox form field", this.NameFull));
				}
			}
			if (this.m_oXFAField != null)
			{
				// A null XFA value is not applied, because ApplyFormattedValue throws for check
				// boxes on anything other than "0", "0/Off" or "1".
				if (!this.m_oXFAField.IsNull)
				{
					this.ApplyFormattedValue(this.m_oXFAField.FormattedValue);
				}
				// The handlers are attached before the internal calculate event fires, so a value
				// change it causes can come back through OnXFAValueChanged.
				this.m_oXFAField.ValueChanged += new EventHandler<ValueChangedEventArgs>(this.OnXFAValueChanged);
				this.m_oXFAField.ResolveNode += new EventHandler<IEnumerable<string>>(this.OnResolveNode);
				this.m_oXFAField.JavaSriptCalculationTriggered += new EventHandler(this.OnJavaScriptCalculationTriggered);
				((IPDFXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.IntenalCalculate);
				this.m_oXFAField.UpdateCalculationOrderRelatedFormFields();
			}
		}

		private void OnResolveNode(object sender, IEnumerable<string> e)
		{
			PDFXFAFormFieldsHelper.ResolveNode(this, e);
		}

		void IPDFXFAFormField.OnFormFieldEventTriggered(FieldEventActivity fieldEventActivity)
		{
			if (this.m_oXFAField == null)
			{
				return;
			}
			// Hands this field, its XFA field and this class's event to the shared helper, which
			// decides how the activity is dispatched.
			PDFXFAFormFieldsHelper.TriggerEvent(this, this.m_oXFAField, fieldEventActivity, this.FormFieldEventTriggered);
		}

		void IPDFXFAFormField.OnFormFieldValueChanged(object sender, EventArgs e)
		{
			if (this.FormFieldValueChanged != null)
			{
				this.FormFieldValueChanged(sender, e);
			}
		}

		void IPDFXFAFormField.Reset()
		{
			if (this.m_oXFAField == null)
			{
				return;
			}
			this.m_oXFAField.Reset();
		}

		void IPDFXFAFormField.Validate()
		{
		}

		void IPDFXFAFormField.CalculateDependentFields()
		{
			if (this.m_oXFAField == null)
			{
				return;
			}
			this.m_oXFAField.CalculateDependentFields();
		}

		public override void SetValue(string newValue)
		{
			// Radio values go to XFA unchanged; check boxes accept only "0" or "1", so "0/Off" is
			// rejected here even though ApplyFormattedValue accepts it.
			if (base.Radio)
			{
				this.m_oXFAField.SetIntermediateValue(newValue, true, true);
				return;
			}
			if (newValue == "0" || newValue == "1")
			{
				this.m_oXFAField.SetIntermediateValue(newValue, true, true);
				return;
			}
			throw new ArgumentException(string.Format("Unexpected pValue input from XFA for checkbox field. pNewValue: {0}.", newValue));
		}

		internal override bool IsHighlight(APDFGraphics pGraphics)
		{
			// Highlighting applies only on screen (not when printing), with a widget present, the
			// preference on and the widget not activated.
			return !pGraphics.IsPrinting && this.m_oWidget != null && APreferences.Keg.FormsHighlight && this.m_oWidget.ActivationState == Annotation.ActivationStateEnu.None;
		}

		internal override void OnMouseUp()
		{
			// The state read below is the one left after the base click handling has run.
			base.OnMouseUp();
			if (this.m_oXFAField == null)
			{
				return;
			}
			if (base.Radio)
			{
				this.SetValue(base.Value);
			}
			else
			{
				// "0/Off" maps to "0" and any other state to "1"; after the value is set, Change
				// is raised, then Click.
				this.SetValue((this.m_sValue == "0/Off") ? "0" : "1");
			}
			((IPDFXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Change);
			((IPDFXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Click);
		}

		private void OnXFAValueChanged(object sender, ValueChangedEventArgs e)
		{
			if (this.m_oXFAField == null)
			{
				return;
			}
			// Re-reads FormattedValue from the field rather than the event arguments; listeners
			// are told only when BroadcastChange is set, and they get null arguments.
			this.ApplyFormattedValue(this.m_oXFAField.FormattedValue);
			if (e.BroadcastChange)
			{
				((IPDFXFAFormField)this).OnFormFieldValueChanged(this, null);
			}
		}

		private void ApplyFormattedValue(string pFormattedValue)
		{
			// For check boxes, "0" and "0/Off" both become "0/Off" and "1" stays "1"; any other
			// value throws.
			if (base.Radio)
			{
				base.Value = pFormattedValue;
				return;
			}
			if (pFormattedValue == "0" || pFormattedValue == "0/Off")
			{
				base.Value = "0/Off";
				return;
			}
			if (pFormattedValue == "1")
			{
				base.Value = "1";
				return;
			}
			throw new ArgumentException("We are expecting formattedValue value for checkbox to be 0 or 1");
		}

		private void OnJavaScriptCalculationTriggered(object sender, EventArgs e)
		{
			// Delegates to the shared helper with the document's JavaScript context, this field's
			// full name and the form.
			PDFXFAFormFieldsHelper.OnJavaScriptCalculationTriggered(sender, this, e, this.m_oDoc.JavaScriptContext, this.NameFull, this.m_oXFAForm as PDFXFAForm);
		}

		/// <summary>
		/// Write-only. Setting it before Initialize skips the name lookup there.
		/// </summary>
		public IXFAFormField XFAFormField
		{
			set
			{
				this.m_oXFAField = value;
			}
		}
	}
}
