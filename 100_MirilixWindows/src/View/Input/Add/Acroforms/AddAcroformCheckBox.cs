using System;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input.Select;


namespace Mirilix.Windows.View.Input.Add.Acroforms
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Places one check-box field per click or drag on the active page. Its widget is given the
	/// export value "Yes".
	/// </summary>
	public class AddAcroformCheckBox : AAddAcroFormField, IAddAnnotation
	{
		/// <summary>
		/// A square default, unscaled. At scale 1.5, a click gives a 42 by 42 screen rectangle.
		/// </summary>
		private const int DefaultWidth = 28;
		private const int DefaultHeight = 28;

		bool tempFieldNameUsed = false;

		public AddAcroformCheckBox(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			// Let AAddRectangularMarkup deal with coalescing rubberband interactions
			OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddAcroformCheckBox_OnSelectRectangle);
		}

		public override bool SingleClick(MouseEventArgs e)
		{
			DocumentCanvas view = ActiveDocumentCanvas;
			DocumentContext dc = view.DocumentContext;
			if (dc == null)
				return false;
			else
			{
				// Place our rectangle at our click point
				BBPointF locationContent = new BBPointF(e.X, e.Y);
				// Snapping works on screen coordinates, before the handler converts to PDF space.
				locationContent = UnitsManager.GetSnapPointScreen(view, locationContent, SupportSnapToContent, SupportSnapToMarkup, false);

				BBRectangleF rectangle = new BBRectangleF(locationContent.X, locationContent.Y, DefaultWidth * dc.Scale, DefaultHeight * dc.Scale);
				// A click uses the drag handler, so both paths build the field identically.
				AddAcroformCheckBox_OnSelectRectangle(rectangle, false);
				return true;
			}
		}

		void AddAcroformCheckBox_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
		{
			DocumentCanvas view = ActiveDocumentCanvas;
			DocumentContext dc = view.DocumentContext;
			if (dc == null)
				return;
			Page page = dc.ActivePage;

			BBRectangleF rectangleContent = view.ScreenToPDF(pRectangle);

			// Once we know we want this widget, set it and rebuild with the
			// specified dimensions
			BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrAddCheckBox, dc.GetPagePosition());
			AnnotationWidget dispWidget;
			try
			{
				// Create the AcroForm, Field, and Widget
				AcroForm dispAcroForm = dc.Document.DocCatalog.CreateAcroForm();
				AcroFormFieldButtonCheckBox dispField = dispAcroForm.AddField(FormFieldTypeEnu.Checkbox, page) as AcroFormFieldButtonCheckBox;
				dispWidget = dispField.Widget;

				dispWidget.Edit();
				// "Yes" is set again after SetData, so copied preview data cannot change the
				// placed box's export value.
				dispWidget.ExportValue = "Yes";
				dispWidget.RectangleF = rectangleContent;

				if (Redline.Core.TempAnnotation is AnnotationWidget aw)
				{
					// if this is a temp annotation we need to clean up some stuff
					dispWidget.SetData(aw.GetData(false), false, false);
					dispWidget.ExportValue = "Yes";
					// The placed rectangle is reapplied after SetData, replacing whatever the
					// preview data carries.
					dispWidget.RectangleF = rectangleContent;

					dispWidget.Orientation = page.Rotate;  // default to pages rotation

					AcroFormFieldButtonCheckBox tempField = aw.FormField as AcroFormFieldButtonCheckBox;

					// only set fields if we have not already used the field names from attached widget
					if (!tempFieldNameUsed)
					{
						dispField.NameFull = tempField.NameFull;
						dispField.NamePartial = tempField.NamePartial;
						tempFieldNameUsed = true;
					}
					// The alternate name and flags are copied on every placement, whether or not
					// the name was copied.
					dispField.NameAlternate = tempField.NameAlternate;
					dispField.Flags = tempField.Flags;  // get special flags from the temp field
					// The field is rebuilt first so the widget rebuild sees its new name and
					// flags.
					dispField.Rebuild();

					// every time we add a field, we have recalculate widget
					dispWidget.Rebuild();

					dispField.MoveFieldToGroup(dispAcroForm, dispField.NameFull, out _);
					// Removes the preview's field from the temp document; that document's form may
					// be null.
					Redline.Core.TempDocument.DocCatalog.AcroForm?.DeleteField(tempField);
				}
				else
				{
					dispWidget.Rebuild();
				}
			}
			finally
			{
				// Ending the batch in finally keeps each placement one undo step, even on failure.
				BatchAnnotationManager.End(dc.Document);
			}

			// All set
			dc.ActiveAnnotation = dispWidget;
			DoPostAddingAnnotation(ActiveDocumentCanvas);
		}

		public override String Message { get { return CoreLoc.Translated.StrAddCheckboxMsg; } }

		public void BuildTempAnnotation()
		{
			if (!CheckCleanTempAnnotation<AnnotationWidget>())
				return;

			DocumentContext dc = ActiveDocumentCanvas.DocumentContext;
			if (dc == null)
				return;

			String form_name = null;
			AcroForm form = dc.Document.DocCatalog.AcroForm;
			if (form != null && form.Fields != null)
			{
				foreach (AcroFormField field in form.Fields)
				{
					// Radio buttons share this field type. Only a plain check box leads to a
					// generated name, and with none, form_name stays null.
					if (field is AcroFormFieldButtonCheckBox f && !f.Radio)
					{
						form_name = form.GenerateName(field, CoreLoc.Translated.StrAcroformCheckBoxName, 1);
						break;
					}
				}
			}

			// Create the AcroForm, Field, and Widget
			AcroForm form_invis = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
			form_invis.Fields?.Clear();  //Clear out any fields existing in the new form

			AcroFormFieldButtonCheckBox field_invis = form_invis.AddField(FormFieldTypeEnu.Checkbox, Redline.Core.TempPage) as AcroFormFieldButtonCheckBox;
			if (form_name != null)
			{
				field_invis.NameFull = form_name;
				field_invis.NamePartial = form_name;
			}
			AnnotationWidget widget_invis = field_invis.Widget;
			Redline.Core.TempAnnotation = widget_invis;

			// All set
			widget_invis.SetExportValue("Yes");
			widget_invis.Rebuild();
			tempFieldNameUsed = false;
		}

		public bool ShowTempAnnotationInProperties => true;

	}
}
