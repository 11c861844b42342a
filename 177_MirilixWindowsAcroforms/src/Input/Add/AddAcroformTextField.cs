/*
 * Places a text form field on the active page, either from a single click, which makes a
 * default-sized box at the snapped click point, or from a dragged rectangle raised through
 * OnSelectRectangle. Both paths run the same handler, which creates the field inside an annotation
 * batch. When a temporary widget exists, the handler copies that widget's data, flags and names
 * onto the new field, then deletes the temporary field from the temp document. BuildTempAnnotation
 * prepares that temporary widget and resets tempFieldNameUsed, so only the first field placed
 * after a build takes the temporary name.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Collections;
using DradeZa.Forms;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Select;

namespace Mirilix.Windows.Acroforms.Input.Add
{
    public class AddAcroformTextField : AAddAcroFormField, IAddAnnotation
    {
        /// <summary>
        /// These sizes are unscaled; SingleClick multiplies them by the document scale to get
        /// screen size, so at scale 2 the box is 500 by 70 screen units.
        /// </summary>
        public const int DefaultWidth = 250;
        public const int DefaultHeight = 35;

        /// <summary>
        /// If copied from temp anno, keep track of field name
        /// </summary>
        public bool tempFieldNameUsed = false;

        public AddAcroformTextField(InputManager pInputManager, string pKey) : base(pInputManager, pKey)
        {
            // Drag-selected rectangles go through the same creation handler as clicks.
            OnSelectRectangle += AddAcroformTextField_OnSelectRectangle;
        }

        public override bool SingleClick(MouseEventArgs e)
        {
            var pCanvas = ActiveDocumentCanvas;
            var docContext = pCanvas.DocumentContext;
            if (docContext == null) return false;

            var p1 = new BBPointF(e.X, e.Y);

            // Snapping is done in screen coordinates before the box is sized, so the box's
            // top-left corner lands on the snap point.
            p1 = Redline.Core.UnitsManager.GetSnapPointScreen(pCanvas, p1, SupportSnapToContent, SupportSnapToMarkup);

            var pRectangle = new BBRectangleF(p1.X, p1.Y, DefaultWidth * docContext.Scale, DefaultHeight * (docContext.Scale));

            AddAcroformTextField_OnSelectRectangle(pRectangle, false);

            return true;
        }




        /// <summary>
        /// Converts the screen rectangle to PDF space and builds the field in a batch. It then
        /// makes the new widget the active annotation and leaves this interaction unless sticky
        /// mode is on. The pRightToLeft argument is not read.
        /// </summary>
        private void AddAcroformTextField_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            var pCanvas = ActiveDocumentCanvas;
            var docContext = pCanvas.DocumentContext;
            if (docContext == null) return;

            var tempPage = docContext.ActivePage;


            var pdfRect = pCanvas.ScreenToPDF(pRectangle);


            AnnotationWidget widget = null;
            AcroFormFieldText newField = null;
            // End is in the finally block, so the batch is closed even if creating or copying the
            // field throws; such an exception still propagates past the code after it.
            Redline.Core.BatchAnnotationManager.Begin(docContext.Document, Resources.StrAddTextField, docContext.GetPagePosition());
            try
            {

                var acroform = docContext.Document.DocCatalog.CreateAcroForm();
                newField = acroform.AddField(FormFieldTypeEnu.Text, tempPage) as AcroFormFieldText;
                widget = newField.Widget;
                var pos = 0;
                widget.Edit();
                // The rectangle is reassigned after SetData, which takes the temporary widget's
                // data, so the placed position and the page rotation override what was copied.
                widget.RectangleF = pdfRect;

                if (Redline.Core.TempAnnotation is AnnotationWidget)
                {
                    var temp = (AnnotationWidget)Redline.Core.TempAnnotation;
                    temp.Rebuild();
                    widget.SetData(temp.GetData(), false, false);
                    widget.RectangleF = pdfRect;
                    widget.Orientation = tempPage.Rotate;

                    var tempField = temp.FormField as AcroFormFieldText;

                    //copy over name from other field
                    if (!tempFieldNameUsed)
                    {
                        newField.NameFull = tempField.NameFull;
                        newField.NamePartial = tempField.NamePartial;

                        tempFieldNameUsed = true;
                    }

                    newField.NameAlternate = tempField.NameAlternate;
                    newField.Flags = tempField.Flags;
                    newField.Rebuild();
                    widget.Rebuild();

                    newField.MoveFieldToGroup(acroform, newField.NameFull, out pos);

                    // The null-conditional skips deletion when the temp document has no form.
                    AcroForm tempAcroForm = Redline.Core.TempDocument.DocCatalog.AcroForm;
                    tempAcroForm?.DeleteField(tempField);
                }
                else
                {
                    widget.Rebuild();
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(docContext.Document);
            }

            docContext.ActiveAnnotation = widget;

            if (!InputManager.StickyInterractionMode) InputManager.PopInteraction();
            Redline.Core.DoViewRefresh(tempPage.Document);
        }
		#region Overrides of AAddAnnotation
		/// <summary>
		/// Returns the message that should be displayed on the status bar.
		/// </summary>
		public override string Message => Resources.StrAddTextFieldMsg;
        #endregion

		public void BuildTempAnnotation()
        {
            // Nothing is rebuilt when the check reports the temporary annotation cannot be used.
            if (!CheckCleanTempAnnotation<AnnotationWidget>()) return;

            var pCanvas = ActiveDocumentCanvas;
            var docContext = pCanvas.DocumentContext;
            if (docContext == null) return;

            //get unique temp field name by cycling through existing fields
            string tempName = null;
            var acroform = docContext.Document.DocCatalog.AcroForm;
            if (acroform?.Fields != null)
            {
                // Only the first text field found is passed to GenerateName; if the form has no
                // text fields, tempName stays null and the name AddField assigned is kept.
                foreach (AcroFormField field in acroform.Fields)
                {
                    if (field is AcroFormFieldText)
                    {
                        tempName = acroform.GenerateName(field, Resources.StrAcroformTextBoxName, 1);
                        break;
                    }
                }
            }

            var tempDocAcroform = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
            // Clearing first leaves the temp document with just the one field added next.
            tempDocAcroform.Fields?.Clear();
            AcroFormFieldText tempField = tempDocAcroform.AddField(FormFieldTypeEnu.Text, Redline.Core.TempPage) as AcroFormFieldText;
            if (tempName != null)
            {
                tempField.NameFull = tempName;
                tempField.NamePartial = tempName;
            }

            AnnotationWidget tempWidget = tempField.Widget;

            Redline.Core.TempAnnotation = tempWidget;

            tempWidget.Rebuild();

            tempFieldNameUsed = false;
        }

        public bool ShowTempAnnotationInProperties => true;
    }
}
