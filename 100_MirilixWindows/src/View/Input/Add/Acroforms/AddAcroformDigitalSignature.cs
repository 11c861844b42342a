using System;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Security;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input.Select;


namespace Mirilix.Windows.View.Input.Add.Acroforms
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Places one signature field per click or drag. Unlike the other field tools, it copies no
	/// alternate name and does not call MoveFieldToGroup.
	/// </summary>
	public class AddAcroformDigitalSignature : AAddAcroFormField, IAddAnnotation
	{
		/// <summary>
		/// Unscaled size. At scale 2, a click gives a 500 by 150 screen rectangle.
		/// </summary>
		private const int DefaultWidth = 250;
		private const int DefaultHeight = 75;

		bool tempFieldNameUsed = false;

		public AddAcroformDigitalSignature(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			// Let AAddRectangularMarkup deal with coalescing rubberband interactions
			OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddDigitalSignature_OnSelectRectangle);
		}

		/// <summary>
		/// The tool is refused when the flags are null or do not allow adding signature fields.
		/// </summary>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			return pDocSecurityFlags != null && pDocSecurityFlags.CanAddSignatureFields;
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
				locationContent = Redline.Core.UnitsManager.GetSnapPointScreen(view, locationContent, SupportSnapToContent, SupportSnapToMarkup, false);

				BBRectangleF rectangle = new BBRectangleF(locationContent.X, locationContent.Y, DefaultWidth * dc.Scale, DefaultHeight * dc.Scale);
				AddDigitalSignature_OnSelectRectangle(rectangle, false);
				return true;
			}
		}

		void AddDigitalSignature_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
		{
			DocumentCanvas view = ActiveDocumentCanvas;
			DocumentContext dc = view.DocumentContext;
			if (dc == null)
				return;
			Page page = dc.ActivePage;

			BBRectangleF rectangleContent = view.ScreenToPDF(pRectangle);

			// Once we know we want this widget, set it and rebuild with the
			// specified dimensions
			BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrAddSignature, dc.GetPagePosition());
			AnnotationWidget dispWidget;
			try
			{
				// Create the AcroForm, Field, and Widget
				AcroForm dispAcroForm = dc.Document.DocCatalog.CreateAcroForm();
				AcroFormFieldSignature dispField = dispAcroForm.AddField(FormFieldTypeEnu.Signature, page) as AcroFormFieldSignature;
				dispWidget = dispField.Widget;

				// With a preview, Edit is called only after SetData and the field rebuild. Without
				// one, the else branch sets the rectangle and orientation itself.
				if (Redline.Core.TempAnnotation is AnnotationWidget tw)
				{
					// if this is a temp annotation we need to clean up some stuff
					tw.Rebuild();
					dispWidget.SetData(tw.GetData(false), false, false);
					// The placed rectangle replaces the one carried in the preview's data.
					dispWidget.RectangleF = rectangleContent;

					dispWidget.Orientation = page.Rotate;  // default to pages rotation

					AcroFormFieldSignature tempField = tw.FormField as AcroFormFieldSignature;

					// only set fields if we have not already used the field names from attached widget
					if (!tempFieldNameUsed)
					{
						// Only the first placement after a preview rebuild copies its name.
						dispField.NameFull = tempField.NameFull;
						dispField.NamePartial = tempField.NamePartial;
						tempFieldNameUsed = true;
					}
					// Only the flags are copied on every placement; the alternate name is left as
					// AddField set it.
					dispField.Flags = tempField.Flags;  // get special flags from the temp field
					dispField.Rebuild();

					// every time we add a field, we have recalculate widget
					dispWidget.Edit();
					dispWidget.Rebuild();

					// Removes the preview's field from the temp document, whose form may be null.
					Redline.Core.TempDocument.DocCatalog.AcroForm?.DeleteField(tempField);
				}
				else
				{
					// Without a preview, the widget keeps AddField's defaults apart from rectangle
					// and orientation.
					dispWidget.Edit();
					dispWidget.RectangleF = rectangleContent;
					dispWidget.Orientation = page.Rotate;  // default to pages rotation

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

		public override String Message { get { return CoreLoc.Translated.StrAddSignatureMsg; } }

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
					// Only the first signature field found matters. With none, form_name stays
					// null.
					if (field is AcroFormFieldSignature)
					{
						form_name = form.GenerateName(field, CoreLoc.Translated.StrAcroformSignatureName, 1);
						break;
					}
				}
			}

			// Create the AcroForm, Field, and Widget
			AcroForm form_invis = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
			form_invis.Fields?.Clear();  //Clear out any fields existing in the new form

			AcroFormFieldSignature field_invis = form_invis.AddField(FormFieldTypeEnu.Signature, Redline.Core.TempPage) as AcroFormFieldSignature;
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
