/*
 * Connects an AcroForm push button to its XFA form field. Initialize finds the XFA field by full
 * name and subscribes to its error-report, email-submit, node-resolution and
 * JavaScript-calculation events. On mouse up, an image-edit button asks for an image file and sets
 * it as the button face on all three appearance states inside a document transaction. Any other
 * button raises Click, then MousePush. The button carries no data value: RawValue throws both
 * ways, Value reads as an empty string and rejects writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.XFA;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.SOM;

namespace DradeZa.Forms.XFA
{
	internal class PDFXFAFormButtonPushbuttonField : AcroFormFieldButtonPushbutton, IPDFXFAFormField
	{
		private IPDFXFAForm m_oXFAForm;

		/// <summary>
		/// Null when no XFA field matched; the event-raising and forwarding members below then
		/// return early.
		/// </summary>
		private IXFAFormField m_oXFAField;

		internal PDFXFAFormButtonPushbuttonField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum pFlags) : base(pDoc, pAcroForm, pDict, pParent, pFlags)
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
				// A push button has no raw value, so both directions throw.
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
				// Always reads as empty; writes throw.
				return string.Empty;
			}
			set
			{
				throw new NotSupportedException();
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
			if (!(this.m_oAcroForm is PDFXFAForm))
			{
				throw new InvalidOperationException();
			}
			if (this.m_oXFAField == null)
			{
				this.m_oXFAField = (this.m_oAcroForm as PDFXFAForm).GetXFAForm().GetCorrespondingXFAFormField(this.NameFull);
				if (this.m_oXFAField == null)
				{
					PDFUtil.Report.Debug(string.Format("XFAFormButtonPushbuttonField '{0}' was marked as XFA Dynamic, but did not correspond to an XFA Field... will treat this as a plain pushbutton form field", this.NameFull));
				}
			}
			if (this.m_oXFAField != null)
			{
				// Error-report and email-submit events are subscribed only for push buttons, which
				// handle form submission below.
				this.m_oXFAField.UpwardErrorReportTriggered += this.OnUpwardErrorReportTriggered;
				this.m_oXFAField.UpwardSubmitEmailForm += this.OnUpwardSubmitEmailForm;
				this.m_oXFAField.ResolveNode += new EventHandler<IEnumerable<string>>(this.OnResolveNode);
				if (!this.m_oXFAField.IsNull)
				{
					// SetValue is not overridden here, so the inherited push-button SetValue
					// receives the XFA formatted value.
					this.SetValue(this.m_oXFAField.FormattedValue);
				}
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

		public IXFAFormField XFAFormField
		{
			set
			{
				this.m_oXFAField = value;
			}
		}

		internal override void OnMouseUp()
		{
			base.OnMouseUp();
			// A push button with no XFA match skips the image-edit branch.
			if (this.m_oXFAField != null && this.m_oXFAField.IsImageEdit)
			{
				// A cancelled dialog returns null, and the method ends without raising Click or
				// MousePush.
				string text = this.PickImageFile();
				if (text == null)
				{
					return;
				}
				FormObject formObject = null;
				// Starts at CouldNotOpenFile so that an exception from ImportIcon, which is only
				// logged, leads to the error message branch.
				AnnotationWidget.SetIconReturnEnu setIconReturnEnu = AnnotationWidget.SetIconReturnEnu.CouldNotOpenFile;
				try
				{
					// The import and widget changes share one transaction; the finally block ends
					// it even if SetIcon or Rebuild throws.
					this.m_oDoc.TransactionStart(Resources.IDS_LOCALIZE_IMPORT_BUTTON_FACE);
					try
					{
						setIconReturnEnu = AnnotationWidget.ImportIcon(this.m_oDoc, text, 0, out formObject);
					}
					catch (Exception ex)
					{
						PDFUtil.Report.Debug(ex.ToString());
					}
					if (setIconReturnEnu == AnnotationWidget.SetIconReturnEnu.Success)
					{
						// The widget is put into edit mode, the same imported object is set as the
						// Normal, Down and Rollover appearance, and then the widget is rebuilt.
						this.m_oWidget.Edit();
						this.m_oWidget.SetIcon(formObject, AnnotationWidget.AppearanceStreamEnu.Normal);
						this.m_oWidget.SetIcon(formObject, AnnotationWidget.AppearanceStreamEnu.Down);
						this.m_oWidget.SetIcon(formObject, AnnotationWidget.AppearanceStreamEnu.Rollover);
						this.m_oWidget.Rebuild();
						// The chosen file path becomes the XFA field's raw value only after the
						// icon import has succeeded.
						this.m_oXFAField.SetRawValue(text, false);
					}
					else
					{
						this.m_oDoc.Documents.DoError(Resources.IDS_LOCALIZE_IMPORT_BUTTON_FACE_ERROR_FAILED_TO_LOAD_IMAGE + ": " + text);
					}
				}
				finally
				{
					this.m_oDoc.TransactionEnd();
				}
				// Refreshes after the transaction has closed, whether the import succeeded or
				// failed; this image path returns without raising Click and MousePush.
				this.m_oWidget.DoAnnotationRefresh();
				return;
			}
			((IPDFXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Click);
			((IPDFXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.MousePush);
		}

		private string PickImageFile()
		{
			// Gets the platform's open-file dialog through the factory; a file name is returned
			// only for an OK result.
			IFormUtility formUtility = Factory.Worker.GetFormUtility();
			IOpenFile openFile = formUtility.GetOpenFile();
			if (openFile.ShowDialog() == BBDialogResult.OK)
			{
				return openFile.FileName;
			}
			return null;
		}

		private void OnJavaScriptCalculationTriggered(object sender, EventArgs e)
		{
			PDFXFAFormFieldsHelper.OnJavaScriptCalculationTriggered(sender, this, e, this.m_oDoc.JavaScriptContext, this.NameFull, this.m_oXFAForm as PDFXFAForm);
		}

		private void OnUpwardErrorReportTriggered(object sender, UpwardErrorReportEventArgs e)
		{
			// Errors raised by the XFA field are written to the debug report only.
			PDFUtil.Report.Debug(e.Message);
		}

		private void OnUpwardSubmitEmailForm(object sender, string e)
		{
			try
			{
				string email = e;
				string dataXML = this.m_oXFAForm.DataXML;
				// The form is saved to a temporary file derived from the document's name, and the
				// email is sent only if that save succeeds.
				string tempFile = PDFUtil.GetTempFile(this.m_oDoc.FileName);
				if (this.m_oDoc.SaveAsTempFile(tempFile, Document.SaveTypeEnum.Publish))
				{
					// Passes the recipient, the document's file name, a fixed .xdp name and the
					// temporary file path to the document host's SendEmail.
					this.m_oDoc.Documents.SendEmail(email, null, null, Path.GetFileName(this.m_oDoc.FileName), "collabmailform.xdp", tempFile);
				}
			}
			catch (Exception ex)
			{
				// Any failure while saving or sending is logged and swallowed, so it does not
				// reach the XFA code that raised the event.
				PDFUtil.Report.Debug(ex.ToString());
			}
		}
	}
}
