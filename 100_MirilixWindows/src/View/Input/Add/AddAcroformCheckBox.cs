/*
 * Places new check box form fields on the active page of the open document, either at a clicked
 * point or from a rectangle the user selects. The constructor subscribes AddSelectRectangle to the
 * rectangle-selection event, and SingleClick passes it a default-sized rectangle, so both paths
 * create the field the same way. BuildTempAnnotation prepares a template check box in the
 * temporary document held by core. When such a template exists, AddSelectRectangle copies its
 * data, names, alternate name and flags into the new field and deletes the template field. The
 * public tempFieldNameUsed flag links the two methods so that the template's name goes to only one
 * placed field.
 */
using System;
using System.Windows.Forms;
using Mirilix.Framework.Redline.Core;
using Mirilix.Framework.Redline.Forms;
using Mirilix.Framework.Redline.Forms.Interfaces;
using Mirilix.Framework.Redline.Interop;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Select;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.Windows.Properties;
using Mirilix.Windows.View.Input.Edit;

namespace Mirilix.Windows.View.Input.Add
{
    public class AddAcroformCheckBox : AddField, IAddAnnotation
    {
        /// <summary>
        /// Default size in points for a check box placed by a click; SingleClick multiplies each by
        /// the document scale to get screen units, so at scale 2 the box is 56 by 56.
        /// </summary>
        public const int DefaultWidth = 28; // points
        public const int DefaultHeight = 28; // points

        public AddAcroformCheckBox(string pKey)
            : base(pKey)
        {
            // Rectangle selections made in this mode go to AddSelectRectangle, the same method
            // SingleClick calls.
            this.OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddSelectRectangle);
        }

        /// <summary>
        /// Turns a click into a default-sized placement: the click point, moved to a snap point
        /// when snapping to content or markup finds one, becomes the top-left corner of a
        /// DefaultWidth by DefaultHeight rectangle in screen units. Returns false only when the
        /// canvas has no document context; otherwise the click counts as handled.
        /// </summary>
        public override bool SingleClick(MouseEventArgs e)
        {
            DocumentCanvas canvas = this.ActiveDocumentCanvas;

            DocumentContext dc = canvas.DocumentContext;

            if (dc == null)
                return false;

            System.Drawing.PointF screen = new System.Drawing.PointF(e.X, e.Y);

            // see if there is a snap under the cursor
            screen = UnitsManager.GetSnapPointScreen(canvas, screen, this.SupportSnapToContent, this.SupportSnapToMarkup, false);

            System.Drawing.RectangleF screenRectangle = new System.Drawing.RectangleF(screen.X, screen.Y, AddAcroformCheckBox.DefaultWidth * dc.Scale, AddAcroformCheckBox.DefaultHeight * dc.Scale);

            this.AddSelectRectangle(screenRectangle, false);

            return true;
        }

        /// <summary>
        /// True once a placed field has taken the template's full and partial names. The template
        /// stays in core.TempAnnotation after placement, so without this flag a second field placed
        /// from it would get the same name.
        /// </summary>
        public bool tempFieldNameUsed = false;

        /// <summary>
        /// When switching to the form field edit mode, hands it this mode's key through
        /// SetPreviousAddMode; switches to any other mode only run the base handling.
        /// </summary>
        public override void OnBeforeInterractionModeSwitch(AInteraction pNewMode)
        {
            base.OnBeforeInterractionModeSwitch(pNewMode);

            EditAcroformField edit = pNewMode as EditAcroformField;

            if (edit != null)
                edit.SetPreviousAddMode(this.Key);
        }

        /// <summary>
        /// Creates the check box in the active document: converts the screen rectangle to PDF page
        /// coordinates, makes sure the catalog has an AcroForm, adds a check box field on the
        /// active page, and sets its widget's export value and rectangle. Nothing changes when
        /// there is no document context.
        /// </summary>
        private void AddSelectRectangle(System.Drawing.RectangleF screenRectangle, bool isProxy)
        {
            DocumentCanvas canvas = this.ActiveDocumentCanvas;

            DocumentContext dc = canvas.DocumentContext;

            if (dc == null)
                return;

            Page page = dc.ActivePage;
            System.Drawing.RectangleF pdf = canvas.ScreenToPDF(screenRectangle);

            AcroFormFieldButtonCheckBox fieldCheckBox = null;

            // Every edit up to End is grouped into one batch labelled with the add-check-box
            // resource string, and the finally block makes End run even if creating or copying the
            // field throws.
            BatchAnnotationManager.Begin(dc.Document, Resources.StrAddCheckBox, dc.GetPagePosition());
            try
            {
                var acroform = dc.Document.DocCatalog.CreateAcroForm();
                fieldCheckBox = acroform.AddField(FormFieldTypeEnu.CheckBox, page) as AcroFormFieldButtonCheckBox;

                AnnotationWidget widget = fieldCheckBox.Widget;
                int flags = 0;
                widget.Edit();
                widget.ExportValue = "Yes"; // a non-radio check box exports "Yes" when checked
                widget.RectangleF = pdf;
                // With a template from BuildTempAnnotation, its data is copied over the new
                // widget, then the export value, rectangle and orientation are set again so the
                // placed values override whatever the copied data held.
                if (core.TempAnnotation is AnnotationWidget)
                {
                    AnnotationWidget tmpWidget = (AnnotationWidget)core.TempAnnotation;
                    widget.SetData(tmpWidget.GetData(false), false);
                    widget.ExportValue = "Yes"; // a non-radio check box exports "Yes" when checked
                    widget.RectangleF = pdf;
                    widget.Orientation = page.Rotate; // orientation does not carry over on duplicate

                    //move temp field name to newly created field - important for uniqueness etc
                    AcroFormFieldButtonCheckBox checkBoxField = tmpWidget.FormField as AcroFormFieldButtonCheckBox;
                    // Only the first field placed from a template takes its names; later ones keep
                    // their own.
                    if (!tempFieldNameUsed)
                    {
                        fieldCheckBox.NameFull = checkBoxField.NameFull;
                        fieldCheckBox.NamePartial = checkBoxField.NamePartial;
                        tempFieldNameUsed = true;
                    }
                    // Alternate name and flags, unlike the names, are copied on every placement.
                    fieldCheckBox.NameAlternate = checkBoxField.NameAlternate;
                    fieldCheckBox.Flags = checkBoxField.Flags;

                    // Field and widget are rebuilt after all properties are set, and
                    // MoveFieldToGroup then receives the full name as it stands after the possible
                    // rename.
                    fieldCheckBox.Rebuild();
                    widget.Rebuild();
                    fieldCheckBox.MoveFieldToGroup(acroform, fieldCheckBox.NameFull, out flags);

                    //delete temp field
                    AcroForm tmpAcroForm = core.TempDocument.DocCatalog.AcroForm;
                    // Only the field is removed from the temporary AcroForm; core.TempAnnotation
                    // is not reset here and still refers to the template widget.
                    if (tmpAcroForm != null)
                        tmpAcroForm.DeleteField(checkBoxField);
                }
                else
                    widget.Rebuild();

                // Outside sticky interaction mode the new widget becomes the document's active
                // annotation; in sticky mode the active annotation stays as it was.
                if (!core.InputManager.StickyInterractionMode)
                    dc.ActiveAnnotation = widget;
            }
            finally
            {
                // and hold onto the new annotation and end the batch
                BatchAnnotationManager.End(dc.Document);
            }

            // The view refresh comes after the batch has ended.
            core.DoViewRefresh(page.Document);
        }

        /// <summary>
        /// Markup snapping in this mode follows the SnapToForm preference, and SnapToMarkupType
        /// below makes it snap to edges.
        /// </summary>
        public override bool SnapToMarkupOverride
        {
            get { return PreferenceKeg.SnapToForm; }
        }

        public override DradeZa.Annotations.SnapData.SnapTypeEnum SnapToMarkupType
        {
            get { return DradeZa.Annotations.SnapData.SnapTypeEnum.Edge; }
        }

        /// <summary>
        /// Adding is allowed only when security flags are present and permit adding form fields;
        /// null flags deny it.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanAddFormFields;
        }

        protected override string AddMode
        {
            get { return "AddAcroformCheckBox"; }
        }

        protected override string EditMode
        {
            get { return "EditAcroformField"; }
        }

        public override string FriendCategory
        {
            get
            {
                return "AddAcroformField";
            }
        }

        protected override bool AllowSelect(Annotation pAnn)
        {
            return AllowEditMode(pAnn);
        }

        /// <summary>
        /// Only widgets backed by a form field that allows editing qualify, and AllowSelect uses
        /// the same test, so selection and editing accept the same annotations.
        /// </summary>
        protected override bool AllowEditMode(Annotation pAnn)
        {
            return pAnn is AnnotationWidget && (pAnn as AnnotationWidget).FormField != null && (pAnn as AnnotationWidget).FormField.AllowEditing;
        }

        /// <summary>
        /// Accepts any widget that has a form field, whatever the field's type.
        /// </summary>
        protected override bool ValidateFieldType(Annotation pAnnotation)
        {
            AnnotationWidget wid = pAnnotation as AnnotationWidget;
            return (wid != null) && (wid.FormField != null);
        }

        public override string Message
        {
            get
            {
                return Resources.StrAddCheckboxMsg;
            }
        }

        /// <summary>
        /// Builds a template only when core.TempAnnotation is not already a widget, so repeated
        /// calls keep the existing one. The name comes from GenerateName, seeded with the first
        /// non-radio check box in the document's AcroForm; with no AcroForm, no fields or no such
        /// check box, name stays null and the template keeps its own name. The temporary AcroForm
        /// is emptied first so it holds only this template field.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (core.TempAnnotation is AnnotationWidget == false)
            {
                DocumentCanvas canvas = this.ActiveDocumentCanvas;

                DocumentContext dc = canvas.DocumentContext;

                if (dc == null)
                    return;

                string name = null;

                AcroForm defaultAcroForm = dc.Document.DocCatalog.AcroForm;
                if (defaultAcroForm != null && defaultAcroForm.Fields != null)
                {
                    foreach (AcroFormField field in defaultAcroForm.Fields)
                    {
                        if (field is AcroFormFieldButtonCheckBox && (field as AcroFormFieldButtonCheckBox).Radio == false)
                        {
                            name = defaultAcroForm.GenerateName(field, Resources.StrAcroformCheckBoxName, 1);
                            break;
                        }
                    }
                }

                var acroform = core.TempDocument.DocCatalog.CreateAcroForm();

                if (acroform.Fields != null)
                    acroform.Fields.Clear();

                AcroFormFieldButtonCheckBox fieldCheckBox = acroform.AddField(FormFieldTypeEnu.CheckBox, core.TempPage) as AcroFormFieldButtonCheckBox;

                if (name != null)
                {
                    fieldCheckBox.NameFull = name;
                    fieldCheckBox.NamePartial = name;
                }

                AnnotationWidget widget = fieldCheckBox.Widget;

                core.TempAnnotation = widget;
                widget.SetExportValue("Yes"); // a non-radio check box exports "Yes" when checked
                widget.Rebuild();

                // A fresh template's name has not been used yet, so the next placed check box
                // takes it; the combo box and signature modes reset this flag to false as well.
                tempFieldNameUsed = false;
            }
        }
    }
}
