/*
 * Places a new list box form field on the active page, either from a single click or from a
 * dragged rectangle, and groups the change in one annotation batch. A click builds a rectangle of
 * the default size, scaled by the view scale, at the snapped point and passes it to the same
 * handler that a drag selection raises. When BuildTempAnnotation has prepared a temp widget, the
 * handler copies that widget's data, names and flags into the new field, moves the field into the
 * group named by its full name, and deletes the temp field. The tempFieldNameUsed flag lets only
 * the first placement after BuildTempAnnotation reuse the temp name.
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
    public class AddAcroformListBox : AddField, IAddAnnotation
    {
        /// <summary>
        /// The defaults are unscaled sizes that SingleClick multiplies by the view scale; at Scale
        /// 2 a click makes a 330 by 250 screen rectangle before it is converted to PDF space.
        /// </summary>
        public const int DefaultWidth = 165;
        public const int DefaultHeight = 125;

        public AddAcroformListBox(string pKey)
            : base(pKey)
        {
            // Dragging a rectangle and clicking both end in OnSelectedRectangle, so any change to
            // placement logic belongs there.
            OnSelectRectangle += new Framework.View.Input.Select.SelectRectangle.SelectRectangleHandler(OnSelectedRectangle);
        }

        // allows us to reuse a name from the temp annotation if there is one, but it can only happen for the first name
        public bool tempFieldNameUsed = false;

        #region AInteraction overrides

        /// <summary>
        /// Returns false without a document context, leaving the click unhandled; otherwise it
        /// always returns true after placing a field.
        /// </summary>
        public override bool SingleClick(MouseEventArgs e)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            if (context == null)
                return false;

            PointF point = new PointF(e.X, e.Y);
            // Snapping honours the tool's content and markup snap support, so the field's corner
            // may move away from the raw mouse point.
            point = UnitsManager.GetSnapPointScreen(canvas, point, SupportSnapToContent, SupportSnapToMarkup);

            RectangleF rect = new RectangleF(point.X, point.Y, DefaultWidth * context.Scale, DefaultHeight * context.Scale);
            OnSelectedRectangle(rect, false);

            return true;
        }

        /// <summary>
        /// Tells the edit mode which add tool came before it, so the edit mode's AddMode names this
        /// tool instead of the generic one.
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

        /// <summary>
        /// The rectangle arrives in screen coordinates; the suppress-tooltips flag is not read
        /// here.
        /// </summary>
        void OnSelectedRectangle(RectangleF pRect, bool pbSuppressToolTips)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            if (context == null)
                return;

            Page page = context.ActivePage;
            // The widget rectangle must be in page space, so the screen rectangle is converted
            // before any field is created.
            RectangleF r = canvas.ScreenToPDF(pRect);

            AcroFormFieldChoiceListBox listbox = null;

            // End runs in the finally block, so the batch is closed even when creating or
            // configuring the field throws.
            BatchAnnotationManager.Begin(context.Document, Properties.Resources.StrAddListBox, context.GetPagePosition());
            try//new annotation
            {
                AcroForm form = context.Document.DocCatalog.CreateAcroForm();
                listbox = form.AddField(FormFieldTypeEnu.ChoiceListBox, page) as AcroFormFieldChoiceListBox;
                AnnotationWidget widget = listbox.Widget;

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
                        // rotation replace whatever the copied data hold.
                        temp.Rebuild();
                        widget.SetData(temp.GetData(), false);
                        widget.RectangleF = r;
                        widget.Orientation = page.Rotate;

                        // add settings from temp to widget and field
                        AcroFormFieldChoiceListBox tempListBox = temp.FormField as AcroFormFieldChoiceListBox;
                        // With two list boxes placed after one BuildTempAnnotation, the first
                        // takes the temp names and the second keeps the name AddField gave it.
                        if (!tempFieldNameUsed)
                        {
                            listbox.NameFull = tempListBox.NameFull;
                            listbox.NamePartial = tempListBox.NamePartial;
                            tempFieldNameUsed = true;
                        }
                        listbox.NameAlternate = tempListBox.NameAlternate;
                        listbox.Flags = tempListBox.Flags;
                        listbox.Rebuild();
                        
                        widget.Rebuild();

                        // The field is moved into the group matching its full name, which joins it
                        // to an existing field when the copied temp name is already in use.
                        listbox.MoveFieldToGroup(form, listbox.NameFull, out i);

                        // remove the temp field
                        AcroForm tempForm = TempDocument.DocCatalog.AcroForm;
                        if (tempForm != null)
                            tempForm.DeleteField(tempListBox);
                    }
                    else
                    {
                        // Without a temp widget only the page rotation is applied on top of the
                        // defaults from AddField.
                        widget.Orientation = page.Rotate;
                        widget.Rebuild();
                    }
                }

                // In sticky mode the active annotation is left unchanged so the tool stays ready
                // for the next placement; otherwise the new widget becomes active.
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
            // Snapping to markup follows the user's snap-to-form preference.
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
            // Missing security flags deny the tool; otherwise it is allowed only when the document
            // permits adding form fields.
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanAddFormFields;
        }

        protected override string AddMode
        {
            get { return "AddAcroformListBox"; }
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
            // Selection uses the same rule as entering edit mode.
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
            get { return Properties.Resources.StrAddListBoxFieldMsg; }
        }

        public void BuildTempAnnotation()
        {
            // An existing temp widget is kept, so repeated calls reuse it until TempAnnotation is
            // replaced.
            if (TempAnnotation is AnnotationWidget)
                return;

            // get the document context
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            if (context == null)
                return;

            // find a good unique name
            string name = null;
            // The name comes from GenerateName on the first list box found in the document's form;
            // with no form, no fields or no list box, the name stays null and AddField's default
            // name is kept.
            AcroForm form = context.Document.DocCatalog.AcroForm;
            if (form != null && form.Fields != null)
            {
                foreach (AcroFormField field in form.Fields)
                {
                    if (field is AcroFormFieldChoiceListBox)
                    {
                        name = form.GenerateName(field, Properties.Resources.StrAcroformListBoxName);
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
            AcroFormFieldChoiceListBox listbox = tempForm.AddField(FormFieldTypeEnu.ChoiceListBox, TempPage) as AcroFormFieldChoiceListBox;
            if (name != null)
            {
                listbox.NameFull = name;
                listbox.NamePartial = name;
            }
            AnnotationWidget widget = listbox.Widget;
            TempAnnotation = widget;
            widget.Rebuild();
            // Resetting the flag lets the next placement take this temp field's name.
            tempFieldNameUsed = false;
        }

        #endregion
    }
}
