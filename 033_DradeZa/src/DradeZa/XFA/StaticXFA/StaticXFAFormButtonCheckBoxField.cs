/*
 * Keeps an AcroForm check box or radio widget in step with its matching XFA form field. After
 * construction, Initialize must run: it finds the XFA field by the widget's full name, copies any
 * non-null XFA value onto the widget and subscribes to the XFA value, node and calculation events.
 * Writes from the interface, the Value property or a mouse click all go through SetValue into the
 * XFA field. XFA value changes come back through ApplyXFAValue, which maps them onto the widget's
 * base value. Until Initialize finds a match, most members return null or do nothing.
 */
using Mirilix.JavaScript;
using DradeZa.Forms;
using DradeZa.PDFTypes;
using Mirilix.XFA;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.SOM;
using System;
using System.Collections.Generic;

namespace DradeZa.XFA.StaticXFA
{
	internal class StaticXFAFormButtonCheckBoxField : AcroFormFieldButtonCheckBox, IStaticXFAFormField
	{
		private IStaticXFAForm m_oStaticXFAForm;
		/// <summary>
		/// Stays null until Initialize finds a matching XFA field, which is why nearly every member
		/// checks it first.
		/// </summary>
		internal XFAFormField m_oXFAFormField;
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
				if (m_oXFAFormField != null)
				{
					return m_oXFAFormField.RawValue;
				}
				return null;
			}
			set
			{
				SetValue(value);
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
					SetValue(value);
				}
			}
		}

		/// <summary>
		/// Reads come from the widget, but writes go through SetValue to the XFA field. The widget
		/// changes only when XFA reports the change back through OnXFAValueChanged.
		/// </summary>
		public override string Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				SetValue(value);
			}
		}

		/// <summary>
		/// The XFA link is not made here. The form only has to implement IStaticXFAForm, otherwise
		/// ArgumentException is thrown.
		/// </summary>
		internal StaticXFAFormButtonCheckBoxField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
			: base(pDoc, pAcroForm, pDict, pParent, pFlags)
		{
			m_oStaticXFAForm = pAcroForm as IStaticXFAForm;
			if (m_oStaticXFAForm == null)
			{
				throw new ArgumentException("pAcroForm");
			}
		}

		void IStaticXFAFormField.Calculate()
		{
		}

		void IStaticXFAFormField.ExecuteEvent(FieldEventActivity fieldEventActivity)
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
			// The lookup uses the widget's full name. A failed match is only logged, and the field
			// then stays unlinked.
			m_oXFAFormField = XFAFormField.GetCorrespondingXFAFormField((m_oAcroForm as StaticXFAForm).ᐁ(), NameFull);
			if (m_oXFAFormField == null)
			{
				Util.PDFUtil.Report.Debug($"XFA Correspondence failed for check box {NameFull}");
			}
			if (m_oXFAFormField != null)
			{
				// A null XFA value is skipped, so the widget keeps whatever value it already had.
				if (!m_oXFAFormField.IsNull)
				{
					ApplyXFAValue(m_oXFAFormField.FormattedValue);
				}
				m_oXFAFormField.ValueChanged += OnXFAValueChanged;
				m_oXFAFormField.ResolveNode += OnXFAResolveNode;
				m_oXFAFormField.JavaSriptCalculationTriggered += OnJavaScriptCalculationTriggered;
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
		}

		void IStaticXFAFormField.CalculateDependentFields()
		{
			m_oXFAFormField.CalculateDependentFields();
		}

		/// <summary>
		/// Radio values pass through unchecked. Check boxes accept only "0" or "1", so "Off" throws
		/// here even though ApplyXFAValue accepts it. When no XFA field is linked, the value is
		/// dropped without error.
		/// </summary>
		public override void SetValue(string newValue)
		{
			if (Radio)
			{
				m_oXFAFormField?.SetIntermediateValue(newValue, true, true);
			}
			else if (newValue == "0" || newValue == "1")
			{
				m_oXFAFormField?.SetIntermediateValue(newValue, true, true);
			}
			else
			{
				throw new ArgumentException($"Invalid Excl Group Value {newValue}");
			}
		}

		/// <summary>
		/// Returns true only when not printing, a widget exists, the highlight preference is on and
		/// the widget's activation state is None.
		/// </summary>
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

		internal override void OnMouseUp()
		{
			base.OnMouseUp();
			// The value is pushed to XFA first, then Change and then Click are raised, so XFA
			// scripts see the new value.
			if (Radio)
			{
				SetValue(Value);
			}
			else
			{
				// The widget's state after base.OnMouseUp is mapped to XFA form. "Off" becomes
				// "0", and any other state, such as an export name, becomes "1".
				SetValue((!(m_sValue == "Off")) ? "1" : "0");
			}
			((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Change);
			((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Click);
		}

		private void OnXFAValueChanged(object sender, ValueChangedEventArgs e)
		{
			if (m_oXFAFormField != null)
			{
				ApplyXFAValue(m_oXFAFormField.FormattedValue);
				// The widget is always updated, but FormFieldValueChanged is raised only when the
				// XFA change asks to be broadcast.
				if (e.BroadcastChange)
				{
					((IStaticXFAFormField)this).OnFormFieldValueChanged(this, null);
				}
			}
		}

		/// <summary>
		/// Radio values are copied as they are. For check boxes, "0" or "Off" shows as "Off" and
		/// "1" shows as "1". Any other value, for example "2", throws ArgumentException.
		/// </summary>
		private void ApplyXFAValue(string xfaValue)
		{
			if (Radio)
			{
				base.Value = xfaValue;
			}
			else if (xfaValue == "0" || xfaValue == "Off")
			{
				base.Value = "Off";
			}
			else if (xfaValue == "1")
			{
				base.Value = "1";
			}
			else
			{
				throw new ArgumentException("newValue");
			}
		}

		private void OnJavaScriptCalculationTriggered(object sender, EventArgs e)
		{
			// Passes the sender, event data, the document's JavaScript context, the full name and
			// the form to the helper.
			StaticXFAFormFieldsHelper.ᐁ(sender, this, e, m_oDoc.JavaScriptContext, NameFull, m_oStaticXFAForm as StaticXFAForm);
		}
	}
}
