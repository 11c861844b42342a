/*
 * Places a radio button on the active page from a dragged rectangle or from a click at a default
 * size. The button is created as a check box field, and GenerateChoice over the form's fields
 * gives each new widget an export value. If the selected annotation is a radio button, the new one
 * joins that button's group. Otherwise, a template from BuildTempAnnotation supplies data, names
 * and flags, and the field is grouped under the template's name, so repeated placements from one
 * template share a group. The template field is never deleted here, the tool is not popped after
 * placing, and all creation runs inside one annotation batch.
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

    public class AddAcroformRadioButton : AAddAcroFormField, IAddAnnotation
    {
        /// <summary>
        /// Width and height before scaling: doc.Scale multiplies both in SingleClick, so at a scale
        /// of 1.5 the click rectangle is 42 by 42.
        /// </summary>
        private const int DefaultWidth = 28;
        private const int DefaultHeight = 28;

		public AddAcroformRadioButton(InputManager pInputManager, UnitsManager pUnitsManager,
			BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager,
			pBatchAnnotationManager, pKey)
		{
			this.OnSelectRectangle += AddAcroformRadioButton_OnSelectRectangle;
		}

        public override bool SingleClick(MouseEventArgs e)
        {
            var canvas = this.ActiveDocumentCanvas;
            var doc = canvas.DocumentContext;
            if (doc is null) return false;

            var rMouse = new BBPointF(e.X, e.Y);
            // The snapped point becomes the rectangle's top-left corner.
            rMouse = UnitsManager.GetSnapPointScreen(canvas, rMouse, this.SupportSnapToContent, this.SupportSnapToMarkup, false);

            var defSize = new BBRectangleF(rMouse.X, rMouse.Y,
                AddAcroformRadioButton.DefaultWidth * doc.Scale, AddAcroformRadioButton.DefaultHeight * doc.Scale);
            this.AddAcroformRadioButton_OnSelectRectangle(defSize, false);
            return true;
        }

        private void AddAcroformRadioButton_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            var canvas = this.ActiveDocumentCanvas;
            var doc = canvas.DocumentContext;
            if (doc == null) return;

            var page = doc.ActivePage;
            var rectInPdf = canvas.ScreenToPDF(pRectangle);

            // End runs in finally, so the batch closes even when field creation throws.
            this.BatchAnnotationManager.Begin(doc.Document, CoreLoc.Translated.StrAddRadioButton, doc.GetPagePosition());
            AnnotationWidget fieldWidget;
            try
            {
                var acroForm = doc.Document.DocCatalog.CreateAcroForm();
                var formFields = acroForm.Fields;
                // Radio buttons are added as check box fields, and whether a field counts as a
                // radio is read from its Radio property, as in the selection test below.
                var radioButton = acroForm.AddField(FormFieldTypeEnu.Checkbox, page) as AcroFormFieldButtonCheckBox;
                fieldWidget = radioButton.Widget;
                fieldWidget.Edit();
                fieldWidget.RectangleF = rectInPdf;
                // GenerateChoice receives the form's field collection and the localized choice
                // name, which gives the new widget its own export value.
                fieldWidget.ExportValue = acroForm.GenerateChoice(formFields, CoreLoc.Translated.StrAcroformRadioButtonChoiceName);

                // This stays 0 unless a MoveFieldToGroup call below reports an offset.
                var offset = 0;
                var activeAnnotation = doc.ActiveAnnotation as AnnotationWidget;
                // A selected radio button takes precedence over the template and makes the new one
                // join its group. Any other selection leaves the template in use.
                if (activeAnnotation?.FormField is AcroFormFieldButtonCheckBox activeCheckBox && activeCheckBox.Radio)
                {
                    // The group comes from the form of Redline.Core.ActiveDocument, keyed by the
                    // selected button's full name.
                    radioButton.MoveFieldToGroup(Redline.Core.ActiveDocument.DocCatalog.AcroForm, activeCheckBox.NameFull, out offset);
                }
                else if (Redline.Core.TempAnnotation is AnnotationWidget tempAnnotation)
                {
                    // SetData would replace the generated export value with the template's, so the
                    // value is saved here and restored after SetData and again after grouping.
                    var orgExportValue = fieldWidget.ExportValue;
                    fieldWidget.SetData(tempAnnotation.GetData(), false, false);
                    fieldWidget.SetExportValue(orgExportValue);
                    fieldWidget.RectangleF = rectInPdf;
                    fieldWidget.Orientation = page.Rotate;
                    var tempField = tempAnnotation.FormField as AcroFormFieldButtonCheckBox;
                    // Every placement takes the template's names, with no one-time flag, so
                    // buttons placed from one template end up in one group.
                    radioButton.NameFull = tempField.NameFull;
                    radioButton.NamePartial = tempField.NamePartial;
                    radioButton.NameAlternate = tempField.NameAlternate;
                    radioButton.Flags = tempField.Flags;
                    radioButton.Rebuild();
                    
                    radioButton.MoveFieldToGroup(acroForm, radioButton.NameFull, out offset);
                    fieldWidget.ExportValue = orgExportValue;
                }

                // A positive offset from grouping calls Edit again before the final Rebuild.
                if (offset > 0)
                    fieldWidget.Edit();

                fieldWidget.Rebuild();
			}
            finally
            {
                this.BatchAnnotationManager.End(doc.Document);
            }

            doc.ActiveAnnotation = fieldWidget;
            ((IRefreshView)Redline.Core).DoViewRefresh(page.Document, GraphicsUtil.RefreshFlags.Display);
        }

        public override string Message
        {
            get { return CoreLoc.Translated.StrAddRadioButtonMsg; }
        }

        public void BuildTempAnnotation()
        {
            // When CheckCleanTempAnnotation returns false, the method returns early and the
            // existing template stays.
            if (!this.CheckCleanTempAnnotation<AnnotationWidget>()) return;
            var doc = this.ActiveDocumentCanvas.DocumentContext;
            if (doc == null) return;

            string uniqueName = null;
            var acroForm = doc.Document.DocCatalog.AcroForm;
            if (acroForm?.Fields != null)
            {
                foreach (var aForm in acroForm.Fields)
                {
                    var checkbox = aForm as AcroFormFieldButtonCheckBox;
                    // Check boxes that are not radios are skipped, and the first radio found is
                    // passed to GenerateName with the localized group name and 1.
                    if (checkbox == null || checkbox.Radio == false) continue;
                    uniqueName = acroForm.GenerateName(checkbox, CoreLoc.Translated.StrAcroformRadioButtonGroupName, 1);
                    break;
                }
            }
            
            var tempForm = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
            // Clearing leaves the template as the temporary form's only field.
            tempForm.Fields?.Clear();
            var tempButton = tempForm.AddField(FormFieldTypeEnu.Checkbox, Redline.Core.TempPage) as AcroFormFieldButtonCheckBox;
            if (uniqueName != null)
            {
                tempButton.NameFull = uniqueName;
                tempButton.NamePartial = uniqueName;
            }

            var widget = tempButton.Widget;
            Redline.Core.TempAnnotation = widget;
            // The template's export value is the localized choice name, and each placement swaps
            // in its own generated value after copying the template's data.
            widget.SetExportValue(CoreLoc.Translated.StrAcroformRadioButtonChoiceName);

            widget.Rebuild();
        }

        public bool ShowTempAnnotationInProperties => true;
    }
}
