/*
 * Links an AcroForm combo box to its XFA field. Initialize finds the XFA field by full name and
 * loads any non-null XFA value into the base combo. It then subscribes to value, calculation,
 * clear-item, add-item and node events. Selections on the widget pass through the list SetValue,
 * which commits to the base combo first and then forwards the first entry to XFA and raises
 * Change. XFA validation failures become user messages. XFA can also rebuild the item list through
 * the ClearItems and AddItem events.
 */
using Mirilix.Framework.Redline;
using Mirilix.JavaScript;
using DradeZa.Forms;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.XFA;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.SOM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.XFA.StaticXFA
{
	internal class StaticXFAFormChoiceComboBoxField : AcroFormFieldChoiceComboBox, IStaticXFAFormField
	{
		private IStaticXFAForm m_oStaticXFAForm;
		private XFAFormField m_oXFAFormField;
		public event EventHandler<FieldEventActivity> FormFieldEventTriggered;

		public event EventHandler FormFieldValueChanged;
		string IStaticXFAFormField.FieldName
		{
			get
			{
				if (m_oXFAFormField == null)
				{
					return null;
				}
				return m_oXFAFormField.Name;
			}
		}

		IStaticXFAForm IStaticXFAFormField.ParentForm
		{
			get
			{
				if (m_oStaticXFAForm == null)
				{
					throw new InvalidOperationException();
				}
				return m_oStaticXFAForm;
			}
		}

		string IStaticXFAFormField.RawValue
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

		SOMExpression IStaticXFAFormField.SOMAddress
		{
			get
			{
				if (m_oXFAFormField == null)
				{
					return null;
				}
				return m_oXFAFormField.SOMAddress;
			}
		}

		/// <summary>
		/// Writes go straight to the XFA field and do not touch the widget. With no linked field
		/// they are ignored.
		/// </summary>
		string IStaticXFAFormField.Value
		{
			get
			{
				if (m_oXFAFormField == null)
				{
					return null;
				}
				return m_oXFAFormField.FormattedValue;
			}
			set
			{
				if (m_oXFAFormField != null)
				{
					m_oXFAFormField.SetIntermediateValue(value, true, true);
				}
			}
		}

		internal StaticXFAFormChoiceComboBoxField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
			: base(pDoc, pAcroForm, pDict, pParent, pFlags)
		{
			m_oStaticXFAForm = pAcroForm as IStaticXFAForm;
			if (m_oStaticXFAForm == null)
			{
				throw new ArgumentException("pAcroForm");
			}
		}

		/// <summary>
		/// Unlike the button fields, calculation and validation here are delegated to the XFA field
		/// when one is linked.
		/// </summary>
		void IStaticXFAFormField.Calculate()
		{
			if (m_oXFAFormField != null)
			{
				m_oXFAFormField.Calculate();
			}
		}

		void IStaticXFAFormField.ExecuteEvent(Mirilix.XFA.FieldEventActivity fieldEventActivity)
		{
			if (m_oXFAFormField != null)
			{
				m_oXFAFormField.Event(fieldEventActivity);
			}
		}

		IEnumerable<IStaticXFAFormField> IStaticXFAFormField.GetFields(SOMExpression somAddress)
		{
			if (m_oXFAFormField == null)
			{
				return null;
			}
			return StaticXFAFormFieldsHelper.ᐁ(m_oStaticXFAForm, m_oXFAFormField, somAddress);
		}

		void IStaticXFAFormField.Initialize()
		{
			if (!(m_oAcroForm is StaticXFAForm))
			{
				throw new InvalidOperationException();
			}
			m_oXFAFormField = XFAFormField.GetCorrespondingXFAFormField((m_oAcroForm as StaticXFAForm).ᐁ(), NameFull);
			if (m_oXFAFormField == null)
			{
				PDFUtil.Report.Debug($"XFA Correspondence failed for combobox {NameFull}");
			}
			if (m_oXFAFormField != null)
			{
				if (!m_oXFAFormField.IsNull)
				{
					// Calling base.SetValue bypasses this class's override. The initial value
					// therefore fills the combo without being sent back to XFA or raising Change.
					base.SetValue(CommitKeyEnu.CommittedMouse, new List<string> { m_oXFAFormField.FormattedValue }, true, false);
				}
				m_oXFAFormField.ValueChanged += OnXFAValueChanged;
				m_oXFAFormField.JavaSriptCalculationTriggered += OnJavaScriptCalculationTriggered;
				m_oXFAFormField.ClearItems += OnXFAClearItems;
				m_oXFAFormField.AddItem += OnXFAAddItem;
				m_oXFAFormField.ResolveNode += OnXFAResolveNode;
				((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.JavaScriptActivity);
				m_oXFAFormField.UpdateCalculationOrderRelatedFormFields();
			}
		}

		private void OnXFAResolveNode(object sender, IEnumerable<string> nodes)
		{
			StaticXFAFormFieldsHelper.ᐁ(this, nodes);
		}

		void IStaticXFAFormField.OnFormFieldEventTriggered(FieldEventActivity fieldEventActivity)
		{
			if (m_oXFAFormField != null)
			{
				StaticXFAFormFieldsHelper.ᐁ(this, m_oXFAFormField, fieldEventActivity, FormFieldEventTriggered);
			}
		}

		void IStaticXFAFormField.OnFormFieldValueChanged(object sender, EventArgs e)
		{
			if (FormFieldValueChanged != null)
			{
				FormFieldValueChanged(sender, e);
			}
		}

		void IStaticXFAFormField.Reset()
		{
			if (m_oXFAFormField != null)
			{
				m_oXFAFormField.Reset();
			}
		}

		void IStaticXFAFormField.Validate()
		{
			if (m_oXFAFormField != null)
			{
				m_oXFAFormField.Validate();
			}
		}

		/// <summary>
		/// A string write updates only the XFA side, through the interface Value setter.
		/// </summary>
		public override void SetValue(string newValue)
		{
			((IStaticXFAFormField)this).Value = newValue;
		}

		internal override bool IsHighlight(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics)
		{
			if (pGraphics.IsPrinting)
			{
				return false;
			}
			if (m_oWidget == null)
			{
				return false;
			}
			if (PreferenceKeg.FormsHighlight)
			{
				return m_oWidget.ActivationState == DradeZa.Annotations.Annotation.ActivationStateEnu.None;
			}
			return false;
		}

		/// <summary>
		/// The XFA Enter event fires after the base focus handling.
		/// </summary>
		internal override void OnFocus()
		{
			base.OnFocus();
			((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Enter);
		}

		/// <summary>
		/// Returns true only when the base accepted the list, the list has an entry, an XFA field
		/// is linked, the first entry is non-null and XFA raised no validation failure. Only the
		/// first entry is forwarded, so ["B","C"] sends "B". On failure, hard validation shows a
		/// warning, other types show an error, and false is returned. The base combo keeps the
		/// value it already accepted.
		/// </summary>
		internal override bool SetValue(CommitKeyEnu pCommitKey, List<string> pValue, bool pProcessIndicies, bool pCascaded)
		{
			if (base.SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded) && pValue != null && pValue.Count > 0)
			{
				if (m_oXFAFormField == null || pValue[0] == null)
				{
					return false;
				}
				try
				{
					m_oXFAFormField.SetIntermediateValue(pValue[0], false, true);
					((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Change);
				}
				catch (ValidationFailedException ex)
				{
					if (ex.ValidationFailedType == ValidationFailedType.HardValidation)
					{
						Core.DoWarningMessage(ex.Message);
					}
					else
					{
						Core.DoErrorMessage(ex.Message);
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

		/// <summary>
		/// A null or empty list throws ArgumentNullException, and only the first item is added.
		/// With three options, count is 3. The item is added at that position and SelectedIndex
		/// becomes 3, but only if AddOption succeeds and a widget exists.
		/// </summary>
		private void OnXFAAddItem(object sender, IEnumerable<string> items)
		{
			if (items == null || !items.Any())
			{
				throw new ArgumentNullException();
			}
			int count = Options.Count;
			if (AddOption(items.First(), null, count) && Widget != null)
			{
				Widget.Edit();
				SelectedIndex = count;
				Widget.Rebuild();
			}
		}

		/// <summary>
		/// The item list from XFA is ignored, and every option is cleared.
		/// </summary>
		private void OnXFAClearItems(object sender, IEnumerable<string> items)
		{
			ClearOptions();
		}

		private void OnJavaScriptCalculationTriggered(object sender, EventArgs e)
		{
			StaticXFAFormFieldsHelper.ᐁ(sender, this, e, m_oDoc.JavaScriptContext, NameFull, m_oStaticXFAForm as StaticXFAForm);
		}

		void IStaticXFAFormField.CalculateDependentFields()
		{
			m_oXFAFormField.CalculateDependentFields();
		}
	}
}
