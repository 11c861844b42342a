/*
 * Places a radio button on the active PDF page, from a click at the default size or from a dragged
 * rectangle. BuildTempAnnotation builds a prototype radio field in the temporary document, with an
 * export value taken from the choice name resource. Each placement creates the real button with a
 * generated export value. If a radio widget is selected, the button joins that widget's group.
 * Otherwise it copies the prototype and joins the group named by the prototype. The new widget
 * becomes the active annotation, so repeated clicks add buttons to the same group.
 */
namespace Mirilix.Windows.Acroforms.Input.Add
{
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Localization.Properties;
    using Mirilix.Core.Utilities.Graphics;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.Forms;
    using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
    using Mirilix.Windows.View;
    using Mirilix.Windows.View.Input;
    using Mirilix.Windows.View.Input.Select;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using System.Collections.Generic;

    /// <summary>
    /// Implements Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.IInteraction.
    /// </summary>
    public class AddAcroformRadioButton : AAddAcroFormField, IAddAnnotation
    {
        /// <summary>
        /// Default radio button form field width.
        /// </summary>
        public const int DefaultWidth = 28;

        /// <summary>
        /// Default radio button form field height.
        /// </summary>
        public const int DefaultHeight = 28;

        /// <summary>
        /// Cleared by each prototype build and set whenever a placement copies the prototype. The
        /// names are copied regardless of its value here.
        /// </summary>
        public bool tempFieldNameUsed;

        /// <summary>
        /// Initializes a new instance of the AddAcroformRadioButton class.
        ///
        /// Adds the ability to add AddAcroformRadioButton.
        /// </summary>
        /// <param name="pInputManager">The input manager associated with this interaction.</param>
        /// <param name="pKey">A unique string which identifies the interaction.</param>
        public AddAcroformRadioButton(InputManager pInputManager, string pKey)
			: base(pInputManager, pKey)
        {
            OnSelectRectangle += AddAcroformRadioButton_OnSelectRectangle;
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
            // The default 28 by 28 square is multiplied by the zoom scale. At scale 2 it is 56 by
            // 56 screen units at the snapped click point.
            BBRectangleF rectangle = new BBRectangleF(point.X, point.Y, DefaultWidth * context.Scale, DefaultHeight * context.Scale);
            AddAcroformRadioButton_OnSelectRectangle(rectangle, false);
            return true;
        }

        /// <summary>
        /// Creates the button inside an annotation batch that is always closed in finally, then
        /// selects it. The interaction is not popped here. pRightToLeft is not read.
        /// </summary>
        private void AddAcroformRadioButton_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            DocumentCanvas view = ActiveDocumentCanvas;
            DocumentContext context = view.DocumentContext;

            if (context == null)
            {
                return;
            }

            Page page = context.ActivePage;
            BBRectangleF rectangle = view.ScreenToPDF(pRectangle);
            AnnotationWidget widget = null;
            AcroFormFieldButtonCheckBox field = null;

            Redline.Core.BatchAnnotationManager.Begin(
                context.Document,
                Resources.StrAddRadioButton,
                context.GetPagePosition());
            try
            {
                AcroForm form = context.Document.DocCatalog.CreateAcroForm();
                // The field list is taken before AddField and given to GenerateChoice, which
                // produces the new button's export value.
                List<AcroFormField> fields = form.Fields;
                field = form.AddField(FormFieldTypeEnu.RADIOBUTTON, page) as AcroFormFieldButtonCheckBox;
                widget = field.Widget;
                widget.Edit();
                widget.RectangleF = rectangle;
                widget.ExportValue = form.GenerateChoice(fields, Resources.StrAcroformRadioButtonChoiceName);
                int tAID = 0;

                // A selected widget takes precedence over the prototype. An active widget that is
                // not a radio button takes neither path, so the new button keeps the defaults from
                // AddField.
                if (context.ActiveAnnotation is AnnotationWidget activeWidget)
                {
                    // The new button is moved into the selected radio field's group, found by full
                    // name in the active document's form.
                    if (activeWidget.FormField != null && activeWidget.FormField is AcroFormFieldButtonCheckBox activeCheckBox && activeCheckBox.Radio)
                    {
                        AcroForm doc = Redline.Core.ActiveDocument.DocCatalog.AcroForm;
                        AcroFormFieldButtonCheckBox selectedField = (AcroFormFieldButtonCheckBox)activeWidget.FormField;
                        string groupName = selectedField.NameFull;
                        field.MoveFieldToGroup(doc, groupName, out tAID);
                    }
                }
                else
                {
                    if (Redline.Core.TempAnnotation is AnnotationWidget tempWidget)
                    {
                        // SetData copies the prototype's data, so the export value generated above
                        // is saved first and restored with SetExportValue. It is assigned once
                        // more after the group move.
                        string exportValue = widget.ExportValue;
                        widget.SetData(tempWidget.GetData(false));
                        widget.SetExportValue(exportValue);
                        widget.RectangleF = rectangle;
                        widget.Orientation = page.Rotate;

                        AcroFormFieldButtonCheckBox tempField = tempWidget.FormField as AcroFormFieldButtonCheckBox;
                        // The names are copied on every placement, so each button placed from the
                        // prototype joins the same group by full name.
                        field.NameFull = tempField.NameFull;
                        field.NamePartial = tempField.NamePartial;
                        tempFieldNameUsed = true;
                        field.NameAlternate = tempField.NameAlternate;
                        field.Flags = tempField.Flags;
                        field.Rebuild();
                        field.MoveFieldToGroup(form, field.NameFull, out tAID);

                        widget.ExportValue = exportValue;
                    }
                }

                // When MoveFieldToGroup reports a positive value through tAID, the widget goes
                // through Edit again before the final rebuild. At zero, its starting value, it
                // does not.
                if (tAID > 0)
                {
                    widget.Edit();
                }

                widget.Rebuild();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(context.Document);
            }

            context.ActiveAnnotation = widget;

            // Both optional-content and markup layers are refreshed after the button is added.
            Redline.Core.DoViewRefresh(page.Document, RefreshFlags.OCGs | RefreshFlags.Markup);
        }

        public override string Message
		{
            get { return Resources.StrAddRadioButtonMsg; }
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
                    foreach (AcroFormField acroField in docAcroForm.Fields)
                    {
                        // Only fields that are radio buttons count, not plain check boxes. The
                        // first one found is passed to GenerateName with detectExisting to name
                        // the prototype's group.
                        if (acroField is AcroFormFieldButtonCheckBox && ((AcroFormFieldButtonCheckBox)acroField).Radio)
                        {
                            fieldName = docAcroForm.GenerateName(acroField, Resources.StrAcroformRadioButtonGroupName, detectExisting: true);
                            break;
                        }
                    }
                }

                AcroForm tempAcroForm = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
                if (tempAcroForm.Fields != null)
                {
                    tempAcroForm.Fields.Clear();
                }
                AcroFormFieldButtonCheckBox field = tempAcroForm.AddField(
                    FormFieldTypeEnu.RADIOBUTTON, Redline.Core.TempPage) as AcroFormFieldButtonCheckBox;
                if (fieldName != null)
                {
                    field.NameFull = fieldName;
                    field.NamePartial = fieldName;
                }

                AnnotationWidget widget = field.Widget;
                Redline.Core.TempAnnotation = widget;
                // The prototype gets the choice name resource as its export value. Each placement
                // replaces it with a generated one.
                widget.SetExportValue(Resources.StrAcroformRadioButtonChoiceName);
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
