/*
 * Places a digital signature form field on the active PDF page, from a click at the default size
 * or from a dragged rectangle. BuildTempAnnotation builds a prototype signature field in the
 * temporary document. Each placement creates the real field, copies the prototype's data, names
 * and flags into it, and then deletes the prototype. The tempFieldNameUsed flag is reset by every
 * prototype build and lets only the first placement after a build reuse the prototype's name.
 */
namespace Mirilix.Windows.Acroforms.Input.Add
{
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Localization.Properties;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.Forms;
    using DradeZa.Security;
    using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
    using Mirilix.Windows.View;
    using Mirilix.Windows.View.Input;
    using Mirilix.Windows.View.Input.Select;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    /// <summary>
    /// Implements Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.IInteraction.
    /// </summary>
    public class AddAcroformDigitalSignature : AAddAcroFormField, IAddAnnotation
    {
        /// <summary>
        /// Default signature form field width.
        /// </summary>
        public const int DefaultWidth = 250;

        /// <summary>
        /// Default signature form field height.
        /// </summary>
        public const int DefaultHeight = 75;

        /// <summary>
        /// Cleared by BuildTempAnnotation and set by the first placement that copies the
        /// prototype's names, so later placements keep the name AddField gave them.
        /// </summary>
        public bool tempFieldNameUsed;

        /// <summary>
        /// Initializes a new instance of the AddAcroformDigitalSignature class.
        ///
        /// Adds the ability to add AcroformDigitalSignatures.
        /// </summary>
        /// <param name="pInputManager">The input manager associated with this interaction.</param>
        /// <param name="pKey">A unique string which identifies the interaction.</param>
        public AddAcroformDigitalSignature(InputManager pInputManager, string pKey)
			: base(pInputManager, pKey)
        {
            OnSelectRectangle += AddDigitalSignature_OnSelectRectangle;
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Null flags give false, so no signature field can be added without security
            // information.
            return pDocSecurityFlags != null && pDocSecurityFlags.CanAddSignatureFields;
        }

        public override bool SingleClick(MouseEventArgs e)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;

            if (context == null)
            {
                return false;
            }

            BBPointF point = new BBPointF(e.X, e.Y);
            point = Redline.Core.UnitsManager.GetSnapPointScreen(canvas, point, SupportSnapToContent, SupportSnapToMarkup, break_out: false);
            // The default size is in page units and is scaled to screen units. At scale 2 the
            // rectangle is 500 by 150 at the snapped click point.
            BBRectangleF rectangle = new BBRectangleF(point.X, point.Y, (float)DefaultWidth * context.Scale, (float)DefaultHeight * context.Scale);
            AddDigitalSignature_OnSelectRectangle(rectangle, false);
            return true;
        }

        /// <summary>
        /// Creates the field inside an annotation batch, selects its widget, and leaves the
        /// interaction unless sticky mode is on. pRightToLeft is not read.
        /// </summary>
        protected void AddDigitalSignature_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            DocumentCanvas view = ActiveDocumentCanvas;
            DocumentContext context = view.DocumentContext;

            if (context == null)
            {
                return;
            }

            Page page = context.ActivePage;
            // The rectangle arrives in screen coordinates and is stored on the widget in PDF page
            // coordinates.
            BBRectangleF rectangle = view.ScreenToPDF(pRectangle);
            AnnotationWidget widget = null;
            AcroFormFieldSignature field = null;

            // Begin is paired with End in the finally block, so the batch is closed even if
            // creating or copying the field throws.
            Redline.Core.BatchAnnotationManager.Begin(
                context.Document,
                Resources.StrAddSignature,
                context.GetPagePosition());
            try
            {
                AcroForm form = context.Document.DocCatalog.CreateAcroForm();
                field = form.AddField(FormFieldTypeEnu.SIGNATURE, page) as AcroFormFieldSignature;
                widget = field.Widget;

                // The prototype's rebuilt data is copied first, and the rectangle and page
                // rotation are assigned afterwards, so the placed position and orientation are
                // what remain.
                if (Redline.Core.TempAnnotation is AnnotationWidget tempWidget)
                {
                    tempWidget.Rebuild();
                    widget.SetData(tempWidget.GetData(false));
                    widget.RectangleF = rectangle;
                    widget.Orientation = page.Rotate;
                    AcroFormFieldSignature tempField = tempWidget.FormField as AcroFormFieldSignature;
                    // Only the first placement after a prototype build takes its full and partial
                    // names. Flags are copied every time.
                    if (!tempFieldNameUsed)
                    {
                        field.NameFull = tempField.NameFull;
                        field.NamePartial = tempField.NamePartial;
                        tempFieldNameUsed = true;
                    }
                    field.Flags = tempField.Flags;
                    field.Rebuild();
                    widget.Edit();
                    widget.Rebuild();

                    // After its settings are copied, the prototype field is removed from the
                    // temporary form. The null-conditional call skips this when the temporary
                    // document has no form.
                    AcroForm tempAcroForm = Redline.Core.TempDocument.DocCatalog.AcroForm;
                    tempAcroForm?.DeleteField(tempField);
                }
                else
                {
                    widget.Edit();
                    widget.RectangleF = rectangle;
                    widget.Orientation = page.Rotate;
                    widget.Rebuild();
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(context.Document);
            }

            context.ActiveAnnotation = widget;

            // In sticky mode the interaction stays active for further placements. Otherwise it
            // ends after one.
            if (!InputManager.StickyInterractionMode)
            {
                InputManager.PopInteraction();
            }

            Redline.Core.DoViewRefresh(page.Document, Mirilix.Core.Utilities.Graphics.RefreshFlags.None);
        }

        public override string Message
		{
            get { return Resources.StrAddSignatureMsg; }
        }

        public void BuildTempAnnotation()
        {
            if (CheckCleanTempAnnotation<AnnotationWidget>())
            {
                DocumentCanvas view = ActiveDocumentCanvas;
                DocumentContext context = view.DocumentContext;

                if (context == null)
                {
                    return;
                }

                string fieldName = null;
                AcroForm docAcroForm = context.Document.DocCatalog.AcroForm;
                if (docAcroForm != null && docAcroForm.Fields != null)
                {
                    // Only the first existing signature field is passed to GenerateName, with
                    // detectExisting set. With no form or no signature field, fieldName stays null
                    // and the prototype keeps the name from AddField.
                    foreach (AcroFormField acroField in docAcroForm.Fields)
                    {
                        if (acroField is AcroFormFieldSignature)
                        {
                            fieldName = docAcroForm.GenerateName(acroField, Resources.StrAcroformSignatureName, detectExisting: true);
                            break;
                        }
                    }
                }

                AcroForm tempAcroForm = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
                // The temporary form's field list is emptied first, so the prototype added next is
                // its only field.
                if (tempAcroForm.Fields != null)
                {
                    tempAcroForm.Fields.Clear();
                }
                AcroFormFieldSignature field = tempAcroForm.AddField(
                    FormFieldTypeEnu.SIGNATURE, Redline.Core.TempPage) as AcroFormFieldSignature;
                if (fieldName != null)
                {
                    field.NameFull = fieldName;
                    field.NamePartial = fieldName;
                }

                AnnotationWidget widget = field.Widget;
                Redline.Core.TempAnnotation = widget;
                widget.Rebuild();
                tempFieldNameUsed = false;
            }
        }

        public bool ShowTempAnnotationInProperties
        {
            get { return true; }
        }

    }
}
