/*
 * Connects an AcroForm combo box to its XFA form field. Initialize finds the XFA field by full
 * name, commits its formatted value into the widget and subscribes to value, calculation,
 * item-list and node-resolution events. User commits pass through the SetValue override, which
 * stores the value in the combo box and then sends the first entry to the XFA field. A string
 * passed to SetValue goes straight to the XFA field when one exists. The XFA side can clear the
 * option list and append items through OnClearItems and OnAddItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix;
using DradeZa;
using DradeZa.Annotations;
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
	internal class PDFXFAFormChoiceComboBoxField : AcroFormFieldChoiceComboBox, IPDFXFAFormField
	{
		private IPDFXFAForm m_oXFAForm;

		/// <summary>
		/// Null when no XFA match exists; SetValue then commits directly to the combo box.
		/// </summary>
		private IXFAFormField m_oXFAField;

		internal PDFXFAFormChoiceComboBoxField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum pFlags) : base(pDoc, pAcroForm, pDict, pParent, pFlags)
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
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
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
				// Writes straight to the XFA intermediate value, without going through the widget.
				this.m_oXFAField.SetIntermediateValue(value, true, true);
			}
		}

		void IPDFXFAFormField.Calculate()
		{
			// Unlike the button fields, Calculate and Validate forward to the XFA field.
			if (this.m_oXFAField == null)
			{
				return;
			}
			this.m_oXFAField.Calculate();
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
			if (!(this.m_oAcroForm is PDFXFAForm))
			{
				throw new InvalidOperationException();
			}
			if (this.m_oXFAField == null)
			{
				this.m_oXFAField = (this.m_oAcroForm as PDFXFAForm).GetXFAForm().GetCorrespondingXFAFormField(this.NameFull);
				if (this.m_oXFAField == null)
				{
					PDFUtil.Report.Debug(string.Format("XFAFormChoiceComboBox '{0}' was marked as XFA Dynamic, but did not correspond to an XFA Field... will treat this as a plain ComboBox form field", this.NameFull));
				}
			}
			if (this.m_oXFAField != null)
			{
				if (!this.m_oXFAField.IsNull)
				{
					// Calling base.SetValue skips this class's override, so the initial value is
					// not sent back to XFA and no Change event is raised.
					base.SetValue(CommitKeyEnu.CommittedEnter, new List<string> { this.m_oXFAField.FormattedValue }, true, false);
				}
				this.m_oXFAField.ValueChanged += new EventHandler<ValueChangedEventArgs>(this.OnXFAValueChanged);
				this.m_oXFAField.JavaSriptCalculationTriggered += new EventHandler(this.OnJavaScriptCalculationTriggered);
				this.m_oXFAField.ClearItems += new EventHandler<IEnumerable<string>>(this.OnClearItems);
				this.m_oXFAField.AddItem += new EventHandler<IEnumerable<string>>(this.OnAddItem);
				this.m_oXFAField.ResolveNode += new EventHandler<IEnumerable<string>>(this.OnResolveNode);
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
			if (this.m_oXFAField == null)
			{
				return;
			}
			this.m_oXFAField.Validate();
		}

		public override void SetValue(string newValue)
		{
			// Without an XFA field, the string is committed as a one-item list, as if Enter had
			// been pressed.
			if (this.m_oXFAField == null)
			{
				base.SetValue(CommitKeyEnu.CommittedEnter, new List<string> { newValue }, true, false);
				return;
			}
			((IPDFXFAFormField)this).Value = newValue;
		}

		internal override bool IsHighlight(APDFGraphics pGraphics)
		{
			// Highlighting applies only on screen, with a widget present, the preference on and
			// the widget not activated.
			return !pGraphics.IsPrinting && this.m_oWidget != null && APreferences.Keg.FormsHighlight && this.m_oWidget.ActivationState == Annotation.ActivationStateEnu.None;
		}

		internal override void OnFocus()
		{
			// Enter is raised after the base focus handling.
			base.OnFocus();
			((IPDFXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Enter);
		}

		internal override bool SetValue(CommitKeyEnu pCommitKey, List<string> pValue, bool pProcessIndicies, bool pCascaded)
		{
			// Proceeds only when the base accepts a non-empty list; only the first entry goes to
			// XFA, so {"B","C"} sends "B".
			if (base.SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded) && pValue != null && pValue.Count > 0)
			{
				if (this.m_oXFAField == null)
				{
					return true;
				}
				// A null first entry returns false even though the base has already stored the
				// list.
				if (pValue[0] == null)
				{
					return false;
				}
				try
				{
					// Change is raised only when SetIntermediateValue does not throw.
					this.m_oXFAField.SetIntermediateValue(pValue[0], false, true);
					((IPDFXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Change);
				}
				catch (ValidationFailedException ex)
				{
					// A failed validation shows a warning or an error message and returns false;
					// the base value set above stays, and other exception types propagate.
					if (ex.ValidationFailedType == ValidationFailedType.Warning)
					{
						this.m_oDoc.Documents.DoWarning(ex.Message);
					}
					else
					{
						this.m_oDoc.Documents.DoError(ex.Message);
					}
					return false;
				}
				return true;
			}
			return false;
		}

		private void OnXFAValueChanged(object sender, ValueChangedEventArgs e)
		{
		}

		private void OnAddItem(object sender, IEnumerable<string> e)
		{
			// At least one string is required, and only the first is used; an empty sequence also
			// throws ArgumentNullException.
			if (e == null || !e.Any<string>())
			{
				throw new ArgumentNullException();
			}
			// The new option goes at the end: with 3 options it gets index 3, which is then
			// selected. Selection and rebuild happen only if AddOption succeeds and a widget
			// exists.
			int count = this.Options.Count;
			if (this.AddOption(e.First<string>(), null, count) && base.Widget != null)
			{
				base.Widget.Edit();
				this.SelectedIndex = count;
				base.Widget.Rebuild();
			}
		}

		private void OnClearItems(object sender, IEnumerable<string> e)
		{
			// Clears every option; the event arguments are ignored.
			this.ClearOptions();
		}

		private void OnJavaScriptCalculationTriggered(object sender, EventArgs e)
		{
			PDFXFAFormFieldsHelper.OnJavaScriptCalculationTriggered(sender, this, e, this.m_oDoc.JavaScriptContext, this.NameFull, this.m_oXFAForm as PDFXFAForm);
		}

		void IPDFXFAFormField.CalculateDependentFields()
		{
			if (this.m_oXFAField == null)
			{
				return;
			}
			this.m_oXFAField.CalculateDependentFields();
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
