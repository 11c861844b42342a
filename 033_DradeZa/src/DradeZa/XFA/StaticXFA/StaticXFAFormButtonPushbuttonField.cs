/*
 * Connects an AcroForm push button to its XFA counterpart. Initialize, called after construction,
 * finds the XFA field by full name and subscribes to its error-report, submit-by-email, node and
 * calculation events. It also applies any non-null XFA value through the inherited SetValue. Raw
 * and formatted values are not exposed, and reading or writing them throws NotSupportedException.
 * A mouse release does one of two things. For an image-edit XFA field it lets the user pick an
 * image and installs it as the button icon. Otherwise it raises Click and MouseRelease towards the
 * XFA side.
 */
using Mirilix.Framework.Redline;
using Mirilix.JavaScript;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.PDFTypes;
using Mirilix.Properties;
using Mirilix.XFA;
using Mirilix.XFA.SOM;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DradeZa.XFA.StaticXFA
{
	internal class StaticXFAFormButtonPushbuttonField : AcroFormFieldButtonPushbutton, IStaticXFAFormField
	{
		private IStaticXFAForm m_oStaticXFAForm;
		/// <summary>
		/// Null until Initialize finds the matching XFA field by name.
		/// </summary>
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

		/// <summary>
		/// Both Value and RawValue throw in both directions, so callers must not treat a push
		/// button as a value-holding field.
		/// </summary>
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

		string IStaticXFAFormField.Value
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

		internal StaticXFAFormButtonPushbuttonField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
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
			m_oXFAFormField = XFAFormField.GetCorrespondingXFAFormField((m_oAcroForm as StaticXFAForm).ᐁ(), NameFull);
			if (m_oXFAFormField == null)
			{
				Util.PDFUtil.Report.Debug($"XFA Correspondence failed for button {NameFull}");
			}
			if (m_oXFAFormField != null)
			{
				m_oXFAFormField.UpwardErrorReportTriggered += OnUpwardErrorReport;
				m_oXFAFormField.UpwardSubmitEmailForm += OnUpwardSubmitEmailForm;
				m_oXFAFormField.ResolveNode += OnXFAResolveNode;
				if (!m_oXFAFormField.IsNull)
				{
					// This class does not override SetValue, so the inherited push button SetValue
					// receives the XFA value.
					SetValue(m_oXFAFormField.FormattedValue);
				}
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

		internal override void OnMouseUp()
		{
			base.OnMouseUp();
			// The image-edit branch replaces the normal click handling, and no Click or
			// MouseRelease event is raised for it.
			if (m_oXFAFormField != null && m_oXFAFormField.IsImageEdit)
			{
				string text = SelectImageFile();
				if (text != null)
				{
					// Starts as CouldNotOpenFile, so an ImportIcon exception, which is caught and
					// logged, still leads to the error message below.
					AnnotationWidget.SetIconReturnEnu setIconReturnEnu = AnnotationWidget.SetIconReturnEnu.CouldNotOpenFile;
					FormObject pFormObject = null;
					try
					{
						// The finally block ends the transaction even if the widget edits throw.
						m_oDoc.TransactionStart(Resources.StrTransactionSelectIcon);
						try
						{
							setIconReturnEnu = AnnotationWidget.ImportIcon(m_oDoc, text, 0, out pFormObject);
						}
						catch (Exception ex)
						{
							Util.PDFUtil.Report.Debug(ex.ToString());
						}
						if (setIconReturnEnu == AnnotationWidget.SetIconReturnEnu.Ok)
						{
							// Edit comes before the icon changes and Rebuild after them. The same
							// image goes into the normal, down and rollover appearances, so the
							// button looks alike in every state. The chosen path is then stored as
							// the XFA raw value.
							m_oWidget.Edit();
							m_oWidget.SetIcon(pFormObject, AnnotationWidget.AppearanceStreamEnu.Normal);
							m_oWidget.SetIcon(pFormObject, AnnotationWidget.AppearanceStreamEnu.Down);
							m_oWidget.SetIcon(pFormObject, AnnotationWidget.AppearanceStreamEnu.Rollover);
							m_oWidget.Rebuild();
							m_oXFAFormField.SetRawValue(text, false);
						}
						else
						{
							Core.DoErrorMessage(Resources.ErrStrCouldNotOpenFile + " : " + text);
						}
					}
					finally
					{
						m_oDoc.TransactionEnd();
					}
					// The widget is refreshed after the transaction closes, whether or not the
					// import succeeded, but only when a file was chosen.
					m_oWidget.DoAnnotationRefresh();
				}
			}
			else
			{
				((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Click);
				((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.MouseRelease);
			}
		}

		/// <summary>
		/// Shows a modal single-select dialog owned by Core.ParentControl. It returns the chosen
		/// path, or null when the user does not confirm with OK. The dialog is disposed by the
		/// using block.
		/// </summary>
		private string SelectImageFile()
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				openFileDialog.Filter = Resources.StrImageEditOpenDialogFileFilter;
				openFileDialog.FilterIndex = 0;
				openFileDialog.Multiselect = false;
				if (openFileDialog.ShowDialog(Core.ParentControl) == DialogResult.OK)
				{
					return openFileDialog.FileName;
				}
			}
			return null;
		}

		private void OnJavaScriptCalculationTriggered(object sender, EventArgs e)
		{
			StaticXFAFormFieldsHelper.ᐁ(sender, this, e, m_oDoc.JavaScriptContext, NameFull, m_oStaticXFAForm as StaticXFAForm);
		}

		/// <summary>
		/// Upward error reports from XFA are only written to the debug log.
		/// </summary>
		private void OnUpwardErrorReport(object sender, UpwardErrorReportEventArgs e)
		{
			Util.PDFUtil.Report.Debug(e.Message);
		}

		/// <summary>
		/// Saves the document as a Publish-type temp file next to its own file name. Only when that
		/// save succeeds does it hand the address, the document's file name and the temp path to
		/// Documents.ᐁ. Any exception is logged, not rethrown.
		/// </summary>
		private void OnUpwardSubmitEmailForm(object sender, string address)
		{
			try
			{
				string fileName = address;
				Path.GetFileName(m_oDoc.FileName);
				_ = m_oStaticXFAForm.DataXML;
				string tempFile = Util.PDFUtil.GetTempFile(m_oDoc.FileName);
				if (m_oDoc.SaveAsTempFile(tempFile, Document.SaveTypeEnum.Publish))
				{
					m_oDoc.Documents.ᐁ(fileName, Path.GetFileName(m_oDoc.FileName), "Mirilix Revu", tempFile);
				}
			}
			catch (Exception ex)
			{
				Util.PDFUtil.Report.Debug(ex.ToString());
			}
		}
	}
}
