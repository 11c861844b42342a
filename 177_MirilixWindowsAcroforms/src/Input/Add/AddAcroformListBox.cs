/*
 * Places a list box form field on the active PDF page, from a click at the default size or from a
 * dragged rectangle. BuildTempAnnotation builds a prototype list box in the temporary document.
 * Each placement creates the real field, copies the prototype's data, names, alternate name and
 * flags into it, and moves it into the document form's group for its full name. The
 * tempFieldNameUsed flag, reset by each prototype build, limits reuse of the prototype's names to
 * the first placement.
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

    /// <summary>
    /// Implements Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.IInteraction.
    /// </summary>
    public class AddAcroformListBox : AAddAcroFormField, IAddAnnotation
    {
        /// <summary>
        /// Default listbox form field width.
        /// </summary>
        public const int DefaultWidth = 165;

        /// <summary>
        /// Default listbox form field height.
        /// </summary>
        public const int DefaultHeight = 125;

        /// <summary>
        /// Cleared when a prototype is built and set when a placement copies its full and partial
        /// names. Later placements from the same prototype keep the names AddField assigned.
        /// </summary>
        public bool tempFieldNameUsed;

        /// <summary>
        /// Initializes a new instance of the AddAcroformListBox class.
        ///
        /// Adds the ability to add AddAcroformListBox.
        /// </summary>
        /// <param name="pInputManager">The input manager associated with this interaction.</param>
        /// <param name="pKey">A unique string which identifies the interaction.</param>
        public AddAcroformListBox(InputManager pInputManager, string pKey)
			: base(pInputManager, pKey)
        {
            OnSelectRectangle += AddAcroformListBox_OnSelectRectangle;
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
            // Width and height are scaled from page units to screen units. At scale 1.5 a 165 by
            // 125 box becomes 247.5 by 187.5 at the snapped click point.
            BBRectangleF rectangle = new BBRectangleF(point.X, point.Y, (float)DefaultWidth * context.Scale, (float)DefaultHeight * context.Scale);
            AddAcroformListBox_OnSelectRectangle(rectangle, false);
            return true;
        }

        /// <summary>
        /// Converts the screen rectangle to page coordinates, creates the field inside an
        /// annotation batch closed in finally, then selects the widget. pRightToLeft is not read.
        /// </summary>
        private void AddAcroformListBox_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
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
            AcroFormFieldChoiceListBox field = null;

            Redline.Core.BatchAnnotationManager.Begin(
                context.Document,
                Resources.StrAddListBox,
                context.GetPagePosition());
            try
            {
                AcroForm form = context.Document.DocCatalog.CreateAcroForm();                
                field = form.AddField(FormFieldTypeEnu.LISTBOX, page) as AcroFormFieldChoiceListBox;
                widget = field.Widget;
                int tAID = 0;

                // Edit and the rectangle are applied before the prototype check, so both branches
                // start from a placed widget in edit. The prototype branch sets the rectangle
                // again after SetData so the copied data does not replace it.
                widget.Edit();
                widget.RectangleF = rectangle;

                if (Redline.Core.TempAnnotation is AnnotationWidget tempWidget)
                {
                    tempWidget.Rebuild();
                    widget.SetData(tempWidget.GetData(false));
                    widget.RectangleF = rectangle;
                    widget.Orientation = page.Rotate;
                    AcroFormFieldChoiceListBox tempField = tempWidget.FormField as AcroFormFieldChoiceListBox;
                    // The names come from the prototype only on the first placement after a build.
                    // The alternate name and flags are copied every time.
                    if (!tempFieldNameUsed)
                    {
                        field.NameFull = tempField.NameFull;
                        field.NamePartial = tempField.NamePartial;                            
                        tempFieldNameUsed = true;
                    }
                    field.NameAlternate = tempField.NameAlternate;
                    field.Flags = tempField.Flags;
                    field.Rebuild();
                    widget.Rebuild();
                    // Grouping by the field's current full name ties each new list box to the
                    // group of that name in the document form. The out value is not used
                    // afterwards.
                    field.MoveFieldToGroup(form, field.NameFull, out tAID);

                    AcroForm tempAcroForm = Redline.Core.TempDocument.DocCatalog.AcroForm;
                    // The prototype field is removed once copied. This is skipped when the
                    // temporary document has no form.
                    tempAcroForm?.DeleteField(tempField);
                }
                else
                {
                    widget.Orientation = page.Rotate;
                    widget.Rebuild();
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(context.Document);
            }

            context.ActiveAnnotation = widget;

            // Without sticky mode the interaction is popped after one placement.
            if (!InputManager.StickyInterractionMode)
            {
                InputManager.PopInteraction();
            }

            Redline.Core.DoViewRefresh(page.Document, RefreshFlags.None);
        }

        public override string Message
		{
            get { return Resources.StrAddListBoxFieldMsg; }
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
                        // The first existing list box is passed to GenerateName without
                        // detectExisting. With no form or no list box, fieldName stays null and
                        // AddField's name is kept.
                        if (acroField is AcroFormFieldChoiceListBox)
                        {
                            fieldName = docAcroForm.GenerateName(acroField, Resources.StrAcroformListBoxName);
                            break;
                        }
                    }
                }

                AcroForm tempAcroForm = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
                // The temporary form is emptied so the prototype added next is its only field.
                if (tempAcroForm.Fields != null)
                {
                    tempAcroForm.Fields.Clear();
                }
                AcroFormFieldChoiceListBox field = tempAcroForm.AddField(
                    FormFieldTypeEnu.LISTBOX, Redline.Core.TempPage) as AcroFormFieldChoiceListBox;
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
