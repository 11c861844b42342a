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
	/// Places one push-button field per click or drag on the active page. When a preview field
	/// exists, the new field copies its settings.
	/// </summary>
	public class AddAcroformButton : AAddAcroFormField, IAddAnnotation
	{
		/// <summary>
		/// This size is unscaled and is multiplied by dc.Scale. At scale 2, a click gives a 250 by
		/// 70 screen rectangle.
		/// </summary>
		private const int DefaultWidth = 125;
		private const int DefaultHeight = 35;

		/// <summary>
		/// Cleared whenever the preview is rebuilt. Set after the first placement copies the
		/// preview's name, so later placements keep the name AddField gives them.
		/// </summary>
		bool tempFieldNameUsed = false;
		public AddAcroformButton(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			// Let AAddRectangularMarkup deal with coalescing rubberband interactions
			OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddAcroformButton_OnSelectRectangle);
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
				// Snapping works on screen coordinates, so it has to happen before the handler
				// converts to PDF space.
				locationContent = UnitsManager.GetSnapPointScreen(view, locationContent, SupportSnapToContent, SupportSnapToMarkup, false);

				BBRectangleF rectangle = new BBRectangleF(locationContent.X, locationContent.Y, DefaultWidth * dc.Scale, DefaultHeight * dc.Scale);
				// A click goes through the same handler as a drag, so both paths build the field
				// identically.
				AddAcroformButton_OnSelectRectangle(rectangle, false);
				return true;
			}
		}

		void AddAcroformButton_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
		{
			DocumentCanvas view = ActiveDocumentCanvas;
			DocumentContext dc = view.DocumentContext;
			if (dc == null)
				return;
			Page page = dc.ActivePage;

			BBRectangleF rectangleContent = view.ScreenToPDF(pRectangle);

			// Once we know we want this widget, set it and rebuild with the
			// specified dimensions
			BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrAddButton, dc.GetPagePosition());
			// Assigned only inside the try. If creation throws, the exception leaves after End and
			// nothing gets selected.
			AnnotationWidget dispWidget;
			try
			{
				// Create the AcroForm, Field, and Widget
				AcroForm dispAcroForm = dc.Document.DocCatalog.CreateAcroForm();
				AcroFormFieldButton dispField = dispAcroForm.AddField(FormFieldTypeEnu.Pushbutton, page) as AcroFormFieldButtonPushbutton;
				dispWidget = dispField.Widget;

				dispWidget.Edit();
				dispWidget.RectangleF = rectangleContent;

				if (Redline.Core.TempAnnotation is AnnotationWidget aw)
				{
					// if this is a temp annotation we need to clean up some stuff
					aw.Rebuild();
					// SetData copies the preview's data, so the placed rectangle is set again
					// right after.
					dispWidget.SetData(aw.GetData(false), false, false);
					dispWidget.RectangleF = rectangleContent;

					dispWidget.Orientation = page.Rotate;  // default to pages rotation

					AcroFormFieldButtonPushbutton tempField = aw.FormField as AcroFormFieldButtonPushbutton;

					// only set fields if we have not already used the field names from attached widget
					if (!tempFieldNameUsed)
					{
						dispField.NameFull = tempField.NameFull;
						dispField.NamePartial = tempField.NamePartial;
						tempFieldNameUsed = true;
					}
					dispField.NameAlternate = tempField.NameAlternate;
					dispField.Flags = tempField.Flags;  // get special flags from the temp field
					// The field is rebuilt before the widget, so the widget picks up the copied
					// name and flags.
					dispField.Rebuild();

					// every time we add a field, we have recalculate widget
					dispWidget.Rebuild();

					dispField.MoveFieldToGroup(dispAcroForm, dispField.NameFull, out _);
					// Removes the preview's field from the temp document, whose form may be null.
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

		public override String Message { get { return CoreLoc.Translated.StrAddButtonMsg; } }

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
				// Only the first push button found matters. With no form or no push button,
				// form_name stays null and AddField's default name is kept.
				foreach (AcroFormField field in form.Fields)
				{
					if (field is AcroFormFieldButtonPushbutton)
					{
						form_name = form.GenerateName(field, CoreLoc.Translated.StrAcroformButtonName, 1);
						break;
					}
				}
			}

			// Create the AcroForm, Field, and Widget
			AcroForm form_invis = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
			form_invis.Fields?.Clear();  //Clear out any fields existing in the new form

			AcroFormFieldButtonPushbutton field_invis = form_invis.AddField(FormFieldTypeEnu.Pushbutton, Redline.Core.TempPage) as AcroFormFieldButtonPushbutton;
			if (form_name != null)
			{
				field_invis.NameFull = form_name;
				field_invis.NamePartial = form_name;
			}

			AnnotationWidget widget_invis = field_invis.Widget;

			// All set
			Redline.Core.TempAnnotation = widget_invis;
			widget_invis.Rebuild();
			// The next placement takes this preview's name.
			tempFieldNameUsed = false;
		}

		public bool ShowTempAnnotationInProperties => true;

	}
}
