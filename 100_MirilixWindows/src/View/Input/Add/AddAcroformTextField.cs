/*
 * Places a new single-line text form field on the active page from a click or a dragged rectangle,
 * grouping the change in one annotation batch. A click makes a default-size rectangle, scaled by
 * the view scale, at the snapped point and passes it to the drag selection handler. When
 * BuildTempAnnotation has prepared a temp widget, the handler copies its data, alternate name and
 * flags into the new field, takes its full and partial names only on the first placement, moves
 * the field into the group of its full name, and deletes the temp field. Outside sticky mode the
 * new widget becomes the active annotation.
 */
using System;
using System.Drawing;
using Mirilix.Framework.View;
using System.Windows.Forms;
using Mirilix.Framework.View.Input;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework.Redline.Annotations;
using DradeZa.Actions;
using DradeZa.Forms;
using Mirilix.Framework.Redline.Core;
using Mirilix.Windows.View.Input.Edit;

namespace Mirilix.Windows.View.Input.Add
{
    public class AddAcroformTextField : AddField, IAddAnnotation
    {
        /// <summary>
        /// Unscaled size multiplied by the view scale on a click; at Scale 2 the screen rectangle
        /// is 500 by 70.
        /// </summary>
        public const int DefaultWidth = 250;
        public const int DefaultHeight = 35;

        public AddAcroformTextField(string pKey)
            : base(pKey)
        {
            // Clicks and drag selections both end in OnSelectedRectangle.
            OnSelectRectangle += new Framework.View.Input.Select.SelectRectangle.SelectRectangleHandler(OnSelectedRectangle);
        }

        // allows us to reuse a name from the temp annotation if there is one, but it can only happen for the first name
        public bool tempFieldNameUsed = false;

        #region AInteraction overrides

        /// <summary>
        /// Returns false without a document context; otherwise it places a field and returns true.
        /// </summary>
        public override bool SingleClick(MouseEventArgs e)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            if (context == null)
                return false;

            PointF point = new PointF(e.X, e.Y);
            point = UnitsManager.GetSnapPointScreen(canvas, point, SupportSnapToContent, SupportSnapToMarkup);

            RectangleF rect = new RectangleF(point.X, point.Y, DefaultWidth * context.Scale, DefaultHeight * context.Scale);
            OnSelectedRectangle(rect, false);

            return true;
        }

        /// <summary>
        /// Passes this tool's key to the edit mode so the edit mode's AddMode returns to the text
        /// field tool.
        /// </summary>
        public override void OnBeforeInterractionModeSwitch(Framework.View.Input.AInteraction pNewMode)
        {
            base.OnBeforeInterractionModeSwitch(pNewMode);

            EditAcroformField nextMode = pNewMode as EditAcroformField;
            if (nextMode != null)
                nextMode.SetPreviousAddMode(this.Key);
        }

        #endregion

        #region Select Event Handlers

        void OnSelectedRectangle(RectangleF pRect, bool pbSuppressToolTips)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            if (context == null)
                return;

            Page page = context.ActivePage;
            // The screen rectangle is converted to page space before the field is created.
            RectangleF r = canvas.ScreenToPDF(pRect);

            AcroFormFieldText textfield = null;

            // The finally block closes the batch even if creating or configuring the field throws.
            BatchAnnotationManager.Begin(context.Document, Properties.Resources.StrAddTextField, context.GetPagePosition());
            try//new annotation
            {
                AcroForm form = context.Document.DocCatalog.CreateAcroForm();
                textfield = form.AddField(FormFieldTypeEnu.Text, page) as AcroFormFieldText;
                AnnotationWidget widget = textfield.Widget;

                int i = 0;
                widget.Edit();
                {
                    widget.RectangleF = r;

                    // set to TempAnnotation's settings
                    if (TempAnnotation is AnnotationWidget)
                    {
                        AnnotationWidget temp = (AnnotationWidget)TempAnnotation;
                        // The temp widget is rebuilt before its data are read, and the rectangle
                        // and rotation are set again after SetData so the placed position and page
                        // rotation replace the copied values.
                        temp.Rebuild();
                        widget.SetData(temp.GetData(), false);
                        widget.RectangleF = r;
                        widget.Orientation = page.Rotate;

                        // the temp field's name is only taken for the first field
                        AcroFormFieldText tempField = temp.FormField as AcroFormFieldText;
                        // After one BuildTempAnnotation, the first text field takes the temp names
                        // and later ones keep the names AddField gave them.
                        if (!tempFieldNameUsed)
                        {
                            textfield.NameFull = tempField.NameFull;
                            textfield.NamePartial = tempField.NamePartial;
                            tempFieldNameUsed = true;
                        }
                        textfield.NameAlternate = tempField.NameAlternate;
                        textfield.Flags = tempField.Flags;
                        textfield.Rebuild();

                        // Grouping by full name joins the field to an existing field of that name;
                        // the widget is rebuilt only after the move.
                        textfield.MoveFieldToGroup(form, textfield.NameFull, out i);

                        widget.Rebuild();

                        // remove the temp field
                        AcroForm tempForm = TempDocument.DocCatalog.AcroForm;
                        if (tempForm != null)
                            tempForm.DeleteField(tempField);
                    }
                    else
                    {
                        // Without a temp widget the field keeps AddField's defaults; unlike the
                        // temp path, no page rotation is applied here.
                        widget.Rebuild();
                    }
                }

                // Sticky mode leaves the active annotation alone so the tool stays ready to place
                // another field.
                if (!InputManager.StickyInterractionMode)
                    context.ActiveAnnotation = widget;
            }
            finally
            {
                BatchAnnotationManager.End(context.Document);
            }

            //this is the terminating method, so we need to refresh ourselves explicitly
            DoViewRefresh(page.Document);
        }

        #endregion

        #region AddInteraction Virtuals

        public override bool SnapToMarkupOverride
        {
            // Snapping to markup follows the snap-to-form preference.
            get { return PreferenceKeg.SnapToForm; }
        }

        public override SnapData.SnapTypeEnum SnapToMarkupType
        {
            get
            {
                return SnapData.SnapTypeEnum.Area;
            }
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Missing security flags deny the tool; otherwise it depends on permission to add form
            // fields.
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanAddFormFields;
        }

        protected override string AddMode
        {
            get { return "AddAcroformTextField"; }
        }

        protected override string EditMode
        {
            get { return "EditAcroformField"; }
        }

        // the Redline Form toolbar doesn't include all the same field types
        public override string FriendCategory
        {
            get { return "AddAcroformField"; }
        }

        protected override bool AllowSelect(Annotation pAnn)
        {
            // Selection follows the edit-mode rule.
            return AllowEditMode(pAnn);
        }

        protected override bool AllowEditMode(Annotation pAnn)
        {
            // we don't actually check field type here, just need an acroform
            return (pAnn is AnnotationWidget) && (pAnn as AnnotationWidget).FormField != null && (pAnn as AnnotationWidget).FormField.AllowEditing;
        }

        // this checks whether the provided annotation is a valid subtype for this tool
        protected override bool ValidateFieldType(Annotation pAnnotation)
        {
            // Any widget with a form field passes, whatever the field type.
            AnnotationWidget ann = pAnnotation as AnnotationWidget;
            return (ann != null) && ann.FormField != null;
        }

        public override string Message
        {
            get { return Properties.Resources.StrAddTextFieldMsg; }
        }

        public void BuildTempAnnotation()
        {
            // An existing temp widget is kept, so repeated calls reuse it.
            if (TempAnnotation is AnnotationWidget)
                return;

            // get the document context
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            if (context == null)
                return;

            // find a good unique name
            string name = null;
            // The name comes from GenerateName on the first text field in the document's form,
            // using "Text" and 1; with no text field present it stays null and AddField's default
            // name is kept.
            AcroForm form = context.Document.DocCatalog.AcroForm;
            if (form != null && form.Fields != null)
            {
                foreach (AcroFormField field in form.Fields)
                {
                    if (field is AcroFormFieldText)
                    {
                        name = form.GenerateName(field, "Text", 1);
                        break;
                    }
                }
            }

            // create a temp annotation
            AcroForm tempForm = TempDocument.DocCatalog.CreateAcroForm();
            // Clearing the temp form leaves the new temp field as its only field.
            if (tempForm.Fields != null)
            {
                tempForm.Fields.Clear();
            }
            
            AcroFormFieldText textfield = tempForm.AddField(FormFieldTypeEnu.Text, TempPage) as AcroFormFieldText;
            if (name != null)
            {
                textfield.NameFull = name;
                textfield.NamePartial = name;
            }

            AnnotationWidget widget = textfield.Widget;
            TempAnnotation = widget;
            widget.Rebuild();
            // Resetting the flag lets the next placement take this temp field's name.
            tempFieldNameUsed = false;
        }

        #endregion
    }
}
