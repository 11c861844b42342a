/*
 * Places a list box form field on the active page, either in a rectangle the user drags or at a
 * default size where the user clicks. Both paths end in one handler, which creates the field
 * inside one annotation batch. When a template widget built by BuildTempAnnotation exists, the
 * handler copies its data, flags and alternate name onto the new field and then deletes the
 * template field from the temporary form. The tempFieldNameUsed flag is reset by each
 * BuildTempAnnotation and lets only the first field placed from a template take the template's
 * names. The new widget becomes the active annotation, the tool pops itself unless sticky mode is
 * on, and the view is refreshed.
 */
using System.Drawing;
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
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Add.Acroforms
{
    using Redline = Mirilix.Framework.Redline;

    public class AddAcroformListBox : AAddAcroFormField, IAddAnnotation
    {
        /// <summary>
        /// Set once a placed field has taken the current template's full and partial names, so
        /// later placements keep the names AddField gave them and two fields do not take one
        /// template name.
        /// </summary>
        private bool tempFieldNameUsed;
        /// <summary>
        /// Width and height before scaling: SingleClick multiplies them by doc.Scale, so at a scale
        /// of 2 the click rectangle is 330 by 250 before ScreenToPDF converts it.
        /// </summary>
        private const int DefaultWidth = 165;
        private const int DefaultHeight = 125;

        public AddAcroformListBox(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager,
            pBatchAnnotationManager, pKey)
        {
            // Dragged rectangles arrive through OnSelectRectangle, and SingleClick calls the same
            // handler with a default-sized rectangle.
            this.OnSelectRectangle += AddAcroformListBox_OnSelectRectangle;
        }
		
		public override bool SingleClick(MouseEventArgs e)
		{
			var canvas = this.ActiveDocumentCanvas;
            var doc = canvas.DocumentContext;
            // Returning false leaves the click unhandled when the canvas has no document context.
            if (doc is null) return false;

            var rMouse = new BBPointF(e.X, e.Y);
			// The snapped point, not the raw mouse position, becomes the default rectangle's
			// top-left corner.
			rMouse = Redline.Core.UnitsManager.GetSnapPointScreen(canvas, rMouse, this.SupportSnapToContent, this.SupportSnapToMarkup, false);

			var defSize = new BBRectangleF(rMouse.X, rMouse.Y,
				AddAcroformListBox.DefaultWidth * doc.Scale, AddAcroformListBox.DefaultHeight * doc.Scale);
            // The handler never reads pRightToLeft, so false is only a placeholder for the event
            // signature.
            this.AddAcroformListBox_OnSelectRectangle(defSize, false);
            return true;
        }

        private void AddAcroformListBox_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            var canvas = this.ActiveDocumentCanvas;
            var doc = canvas.DocumentContext;
            if (doc == null) return;

            var page = doc.ActivePage;
            // The rectangle arrives in screen coordinates and is converted once, and both branches
            // below assign this PDF rectangle.
            var rectInPdf = canvas.ScreenToPDF(pRectangle);

            // The finally block ends the batch even if field creation throws, so a failure cannot
            // leave it open.
            this.BatchAnnotationManager.Begin(doc.Document, CoreLoc.Translated.StrAddListBox, doc.GetPagePosition());
            AnnotationWidget fieldWidget;
            try
            {
                var acroForm = doc.Document.DocCatalog.CreateAcroForm();
                var listboxField = acroForm.AddField(FormFieldTypeEnu.Listbox, page) as AcroFormFieldChoiceListBox;
                fieldWidget = listboxField.Widget;
                fieldWidget.Edit();
                fieldWidget.RectangleF = rectInPdf;

                // Without a template, the field keeps the defaults AddField gave it and only its
                // orientation is set.
                if (Redline.Core.TempAnnotation is AnnotationWidget tempWidget)
                {
                    tempWidget.Rebuild();
                    fieldWidget.SetData(tempWidget.GetData(), false, false);
                    // This is assigned again after SetData so the copied template data cannot
                    // replace the rectangle drawn on the page.
                    fieldWidget.RectangleF = rectInPdf;
                    fieldWidget.Orientation = page.Rotate;
                    var tempField = tempWidget.FormField as AcroFormFieldChoiceListBox;
                    if (!this.tempFieldNameUsed)
                    {
                        listboxField.NameFull = tempField.NameFull;
                        listboxField.NamePartial = tempField.NamePartial;
                        this.tempFieldNameUsed = true;
                    }

                    listboxField.NameAlternate = tempField.NameAlternate;
                    listboxField.Flags = tempField.Flags;
                    listboxField.Rebuild();
                    fieldWidget.Rebuild();
                    // Grouping runs after Rebuild, under the field's final full name.
                    listboxField.MoveFieldToGroup(acroForm, listboxField.NameFull, out _);

                    // Values have already been copied, so the template field can go, and the
                    // null-conditional skips the delete when the temporary document has no form.
                    Redline.Core.TempDocument.DocCatalog.AcroForm?.DeleteField(tempField);
                }
                else
                {
                    fieldWidget.Orientation = page.Rotate;
                    fieldWidget.Rebuild();
                }
			}
            finally
            {
                this.BatchAnnotationManager.End(doc.Document);
            }

            doc.ActiveAnnotation = fieldWidget;
            // PopInteraction leaves this tool after one placement, and sticky mode keeps it active
            // for more.
            if (!this.InputManager.StickyInterractionMode)
            {
                this.InputManager.PopInteraction();
            }
            ((IRefreshView)Redline.Core).DoViewRefresh(page.Document, GraphicsUtil.RefreshFlags.Display);
        }

        public override string Message
        {
            get { return CoreLoc.Translated.StrAddListBoxFieldMsg; }
        }

        public void BuildTempAnnotation()
        {
            // When CheckCleanTempAnnotation returns false, the current template stays as it is.
            if (!this.CheckCleanTempAnnotation<AnnotationWidget>()) return;
            var doc = this.ActiveDocumentCanvas.DocumentContext;
            if (doc == null) return;

            string uniqueName = null;
            var acroForm = doc.Document.DocCatalog.AcroForm;
            // Only the first existing list box is passed to GenerateName, and with no list box in
            // the document uniqueName stays null and the template keeps AddField's name.
            if (acroForm?.Fields != null)
            {
                foreach (var aForm in acroForm.Fields)
                {
                    var listbox = aForm as AcroFormFieldChoiceListBox;
                    if (listbox == null)
                        continue;

                    uniqueName = acroForm.GenerateName(aForm, CoreLoc.Translated.StrAcroformListBoxName);
                    break;
                }
            }

            var tempForm = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
            // Clearing the temporary form leaves the new template as its only field.
            tempForm.Fields?.Clear();
            var tempButton = tempForm.AddField(FormFieldTypeEnu.Listbox, Redline.Core.TempPage) as AcroFormFieldChoiceListBox;
            if (uniqueName != null)
            {
                tempButton.NameFull = uniqueName;
                tempButton.NamePartial = uniqueName;
            }

            var widget = tempButton.Widget;
            Redline.Core.TempAnnotation = widget;
            widget.Rebuild();
            // Because this template is new, the flag is reset so the next placed field takes its
            // names.
            this.tempFieldNameUsed = false;
        }

        public bool ShowTempAnnotationInProperties => true;
    }
}
