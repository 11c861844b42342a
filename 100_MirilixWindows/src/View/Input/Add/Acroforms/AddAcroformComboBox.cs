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
	/// Places one dropdown field per click or drag on the active page. When a preview field exists,
	/// the new field copies its settings.
	/// </summary>
	public class AddAcroformComboBox : AAddAcroFormField, IAddAnnotation
	{
		/// <summary>
		/// Unscaled size. At scale 0.5, a click gives a 62.5 by 17.5 screen rectangle.
		/// </summary>
		private const int DefaultWidth = 125;
		private const int DefaultHeight = 35;

		/// <summary>
		/// Reset when the preview is rebuilt. Set once the first placement takes the preview's
		/// name.
		/// </summary>
		bool tempFieldNameUsed = false;
		public AddAcroformComboBox(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			// Let AAddRectangularMarkup deal with coalescing rubberband interactions
			OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddAcroformComboBox_OnSelectRectangle);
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
				// Snapping works on screen coordinates, before conversion to PDF space.
				locationContent = Redline.Core.UnitsManager.GetSnapPointScreen(view, locationContent, SupportSnapToContent, SupportSnapToMarkup, false);

				BBRectangleF rectangle = new BBRectangleF(locationContent.X, locationContent.Y, DefaultWidth * dc.Scale, DefaultHeight * dc.Scale);
				AddAcroformComboBox_OnSelectRectangle(rectangle, false);
				return true;
			}
		}

		void AddAcroformComboBox_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
		{
			DocumentCanvas view = ActiveDocumentCanvas;
			DocumentContext dc = view.DocumentContext;
			if (dc == null)
				return;
			Page page = dc.ActivePage;

			// Converted once, and applied both before and after SetData.
			BBRectangleF rectangleContent = view.ScreenToPDF(pRectangle);

			// Once we know we want this widget, set it and rebuild with the
			// specified dimensions
			BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrAddDropdown, dc.GetPagePosition());
			AnnotationWidget dispWidget;
			try
			{
				// Create the AcroForm, Field, and Widget
				AcroForm dispAcroForm = dc.Document.DocCatalog.CreateAcroForm();
				AcroFormFieldChoiceComboBox dispField = dispAcroForm.AddField(FormFieldTypeEnu.Combobox, page) as AcroFormFieldChoiceComboBox;
				dispWidget = dispField.Widget;

				dispWidget.Edit();
				dispWidget.RectangleF = rectangleContent;

				if (Redline.Core.TempAnnotation is AnnotationWidget aw)
				{
					// if this is a temp annotation we need to clean up some stuff
					aw.Rebuild();
					dispWidget.SetData(aw.GetData(false), false, false);
					// SetData brings the preview's data, so the placed rectangle is set again.
					dispWidget.RectangleF = rectangleContent;

					dispWidget.Orientation = page.Rotate;  // default to pages rotation

					AcroFormFieldChoiceComboBox tempField = aw.FormField as AcroFormFieldChoiceComboBox;

					// only set fields if we have not already used the field names from attached widget
					if (!tempFieldNameUsed)
					{
						// Only the first placement after a preview rebuild copies its name. Later
						// ones keep AddField's name.
						dispField.NameFull = tempField.NameFull;
						dispField.NamePartial = tempField.NamePartial;
						tempFieldNameUsed = true;
					}
					dispField.NameAlternate = tempField.NameAlternate;
					dispField.Flags = tempField.Flags;  // get special flags from the temp field
					dispField.Rebuild();

					// every time we add a field, we have recalculate widget
					dispWidget.Rebuild();

					// Files the field under its full name in the document's form; the out value is
					// discarded.
					dispField.MoveFieldToGroup(dispAcroForm, dispField.NameFull, out _);
					Redline.Core.TempDocument.DocCatalog.AcroForm?.DeleteField(tempField);
				}
				else
				{
					dispWidget.Rebuild();
				}
			}
			finally
			{
				// Ending the batch in finally closes the undo step even when creation throws.
				BatchAnnotationManager.End(dc.Document);
			}

			// All set
			dc.ActiveAnnotation = dispWidget;
			DoPostAddingAnnotation(ActiveDocumentCanvas);
		}
		public override String Message { get { return CoreLoc.Translated.StrAddComboBoxMsg; } }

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
				// Only the first dropdown found matters. With none, form_name stays null.
				foreach (AcroFormField field in form.Fields)
				{
					if (field is AcroFormFieldChoiceComboBox)
					{
						form_name = form.GenerateName(field, "Dropdown", 1);
						break;
					}
				}
			}

			// Create the AcroForm, Field, and Widget
			AcroForm form_invis = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
			form_invis.Fields?.Clear();  //Clear out any fields existing in the new form
			AcroFormFieldChoiceComboBox field_invis = form_invis.AddField(FormFieldTypeEnu.Combobox, Redline.Core.TempPage) as AcroFormFieldChoiceComboBox;
			if (form_name != null)
			{
				field_invis.NameFull = form_name;
				field_invis.NamePartial = form_name;
			}			
			AnnotationWidget widget_invis = field_invis.Widget;
			Redline.Core.TempAnnotation = widget_invis;

			// All set
			widget_invis.Rebuild();
			// The next placement takes this preview's name.
			tempFieldNameUsed = false;
		}

		public bool ShowTempAnnotationInProperties => true;

	}
}
