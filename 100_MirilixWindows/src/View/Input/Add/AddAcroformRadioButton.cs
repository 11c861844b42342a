/*
 * Places a new radio button on the active page from a click or a dragged rectangle, creating it as
 * a check box field and grouping the change in one annotation batch. Each new widget gets an
 * export value generated from the form's fields and the group choice string. When the active
 * annotation is a radio widget, the new button joins that radio's group in the active document's
 * form; otherwise, when BuildTempAnnotation has prepared a temp widget, the button copies its
 * data, names and flags and joins the group named by the temp's full name. The generated export
 * value is kept through both paths, and the widget is edited again after a group move before its
 * final rebuild.
 */
using System;
using System.Collections.Generic;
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
    public class AddAcroformRadioButton : AddField, IAddAnnotation
    {
        /// <summary>
        /// Unscaled size multiplied by the view scale on a click; at Scale 1.5 the screen rectangle
        /// is 42 by 42.
        /// </summary>
        public const int DefaultWidth = 28;
        public const int DefaultHeight = 28;

        public AddAcroformRadioButton(string pKey)
            : base(pKey)
        {
            // Clicks and drag selections share OnSelectedRectangle.
            OnSelectRectangle += new Framework.View.Input.Select.SelectRectangle.SelectRectangleHandler(OnSelectedRectangle);
        }

        // allows us to reuse a name from the temp annotation if there is one, but it can only happen for the first name
        public bool tempFieldNameUsed = false;

        #region AInteraction overrides

        /// <summary>
        /// Returns false without a document context; otherwise it always places a button and
        /// returns true.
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
        /// Passes this tool's key to the edit mode so the edit mode's AddMode returns to the radio
        /// button tool.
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

            AcroFormFieldButtonCheckBox button = null;

            // The finally block closes the batch even if creating or grouping the button throws.
            BatchAnnotationManager.Begin(context.Document, Properties.Resources.StrAddRadioButton, context.GetPagePosition());
            try//new annotation
            {
                AcroForm form = context.Document.DocCatalog.CreateAcroForm();

                // The form's field list is read before the new button is added and is then handed
                // to GenerateChoice.
                List<AcroFormField> dontcareFields = form.Fields;
                button = form.AddField(FormFieldTypeEnu.CheckBox, page) as AcroFormFieldButtonCheckBox;

                AnnotationWidget widget = button.Widget;
                widget.Edit();
                {
                    widget.RectangleF = r;
                    // The export value is generated from that field list and the group choice
                    // string, before either grouping path runs.
                    widget.ExportValue = form.GenerateChoice(dontcareFields, Properties.Resources.StrAcroformRadioButtonGroupChoice);

                    int i = 0;
                    
                    // if the active interaction is editing a button, adopt that group
                    if (context.ActiveAnnotation is AnnotationWidget otherWidget && otherWidget.FormField is AcroFormFieldButtonCheckBox checkbox && checkbox.Radio)
                    {
                        // This path moves the button within the form of ActiveDocument, not the
                        // form variable used to create it.
                        AcroForm docForm = Framework.Redline.Core.ActiveDocument.DocCatalog.AcroForm;
                        string groupName = checkbox.NameFull;
                        button.MoveFieldToGroup(docForm, groupName, out i);   
                    }
                    // otherwise if this is a group form field from the designer, set those props and move it to the group
                    else if (TempAnnotation is AnnotationWidget)
                    {
                        AnnotationWidget temp = (AnnotationWidget)TempAnnotation;
                        // The generated export value is saved because SetData copies the temp
                        // widget's values; it is set back with SetExportValue and again after the
                        // group move.
                        string exportName = widget.ExportValue;
                    
                        // copy the widget data from the tempvalue
                        widget.SetData(temp.GetData(), false);
                        widget.SetExportValue(exportName);
                        widget.RectangleF = r;
                        widget.Orientation = page.Rotate;

                        // copy field props from temp field
                        AcroFormFieldButtonCheckBox tempButton = temp.FormField as AcroFormFieldButtonCheckBox;

                        // Every placement that uses the temp widget takes its full and partial
                        // names, so successive buttons land in the same group.
                        button.NameFull = tempButton.NameFull;
                        button.NamePartial = tempButton.NamePartial;
                        tempFieldNameUsed = true;
                        
                        button.NameAlternate = tempButton.NameAlternate;
                        button.Flags = tempButton.Flags;
                        
                        button.Rebuild();
                        
                        // Moving into the group of the temp's full name joins the button to any
                        // radio already using that name.
                        button.MoveFieldToGroup(form, button.NameFull, out i);
                        
                        widget.ExportValue = exportName;
                    }

                    // if we moved this into a group, rebuild which will fix the appearance state
                    if (i > 0)
                    {
                        // The count from MoveFieldToGroup stays 0 when neither path moved the
                        // button, so this second Edit runs only after a group move.
                        widget.Edit();
                    }

                    // Every path ends with a rebuild, including the case with no active radio and
                    // no temp widget.
                    widget.Rebuild();
                }
            }
            finally
            {
                // This handler does not change the active annotation, so a radio that was active
                // stays active for the next placement.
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
            get { return "AddAcroformRadioButton"; }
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
            // Any widget with a form field passes, not only radio buttons.
            AnnotationWidget ann = pAnnotation as AnnotationWidget;
            return (ann != null) && ann.FormField != null;
        }

        public override string Message
        {
            get { return Properties.Resources.StrAddRadioButtonMsg; }
        }

        public void BuildTempAnnotation()
        {
            // An existing temp widget is kept, so repeated calls do not rebuild it.
            if (TempAnnotation is AnnotationWidget)
                return;

            // get the document context
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            if (context == null)
                return;

            // for radio buttons, if there's any existing group, use that for the name
            string name = null;
            // The name comes from GenerateName on the first radio in the document's form, using
            // the group name string and 1; with no radio present it stays null and AddField's
            // default name is kept.
            AcroForm form = context.Document.DocCatalog.AcroForm;
            if (form != null && form.Fields != null)
            {
                foreach (AcroFormField field in form.Fields)
                {
                    if (field is AcroFormFieldButtonCheckBox && (field as AcroFormFieldButtonCheckBox).Radio)
                    {
                        name = form.GenerateName(field, Properties.Resources.StrAcroformRadioButtonGroupName, 1);
                        break;
                    }
                }
            }
            
            // create a temp annotation
            AcroForm tempForm = TempDocument.DocCatalog.CreateAcroForm();
            // Clearing the temp form leaves the new temp button as its only field.
            if (tempForm.Fields != null)
            {
                tempForm.Fields.Clear();
            }
            AcroFormFieldButtonCheckBox button = tempForm.AddField(FormFieldTypeEnu.CheckBox, TempPage) as AcroFormFieldButtonCheckBox;
            if (name != null)
            {
                button.NameFull = name;
                button.NamePartial = name;
            }
            AnnotationWidget widget = button.Widget;
            TempAnnotation = widget;
            
            // set the exportvalue for the first radiobutton
            widget.SetExportValue(Properties.Resources.StrAcroformRadioButtonGroupChoice);
            widget.Rebuild();
            tempFieldNameUsed = false;
        }

        #endregion
    }
}
