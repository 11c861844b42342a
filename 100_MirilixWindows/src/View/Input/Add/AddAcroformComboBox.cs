/*
 * Places new combo box form fields on the active page, either by a click at a default size or by a
 * selected rectangle; both paths end in AddSelectRectangle. BuildTempAnnotation keeps a template
 * combo box in core's temporary document. AddSelectRectangle rebuilds that template, copies its
 * data, names, alternate name and flags into the new field, and removes the template field from
 * the temporary AcroForm. The tempFieldNameUsed flag is cleared whenever a new template is built
 * and set on the first placement, which keeps the template's name on a single field.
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
    public class AddAcroformComboBox : AddField, IAddAnnotation
    {
        /// <summary>
        /// Default size in points; at scale 2 a click places a 250 by 70 screen-unit rectangle,
        /// which AddSelectRectangle converts back to page coordinates.
        /// </summary>
        public const int DefaultWidth = 125; // points
        public const int DefaultHeight = 35; // points

        public AddAcroformComboBox(string pKey)
            : base(pKey)
        {
            // Selected rectangles go to AddSelectRectangle, as do clicks through SingleClick.
            this.OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddSelectRectangle);
        }

        /// <summary>
        /// The snapped click point becomes the rectangle's top-left corner; returns false only when
        /// there is no document context.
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

            System.Drawing.RectangleF screenRectangle = new System.Drawing.RectangleF(screen.X, screen.Y, AddAcroformComboBox.DefaultWidth * dc.Scale, AddAcroformComboBox.DefaultHeight * dc.Scale);

            this.AddSelectRectangle(screenRectangle, false);

            return true;
        }

        /// <summary>
        /// Set once the first placement from a template takes its names, so fields placed later
        /// from the same still-held template do not repeat that name.
        /// </summary>
        public bool tempFieldNameUsed = false;

        /// <summary>
        /// Passes this mode's key to EditAcroformField when switching to it.
        /// </summary>
        public override void OnBeforeInterractionModeSwitch(AInteraction pNewMode)
        {
            base.OnBeforeInterractionModeSwitch(pNewMode);

            EditAcroformField edit = pNewMode as EditAcroformField;

            if (edit != null)
                edit.SetPreviousAddMode(this.Key);
        }

        /// <summary>
        /// Adds a combo box to the active document's AcroForm, creating the AcroForm when needed,
        /// and sizes its widget to the rectangle converted to PDF coordinates. Returns without
        /// changes when there is no document context. Unlike the check box mode, no export value is
        /// set.
        /// </summary>
        private void AddSelectRectangle(System.Drawing.RectangleF screenRectangle, bool isProxy)
        {
            DocumentCanvas canvas = this.ActiveDocumentCanvas;

            DocumentContext dc = canvas.DocumentContext;

            if (dc == null)
                return;

            Page page = dc.ActivePage;

            System.Drawing.RectangleF pdf = canvas.ScreenToPDF(screenRectangle);

            AcroFormFieldChoiceComboBox fieldComboBox = null;

            // Begin, and the End in finally, bracket all field edits in one batch, and End runs
            // even when an edit throws.
            BatchAnnotationManager.Begin(dc.Document, Resources.StrAddDropdown, dc.GetPagePosition());
            try
            {
                var acroform = dc.Document.DocCatalog.CreateAcroForm();
                fieldComboBox = acroform.AddField(FormFieldTypeEnu.ComboBox, page) as AcroFormFieldChoiceComboBox;

                AnnotationWidget widget = fieldComboBox.Widget;
                widget.Edit();
                widget.RectangleF = pdf;

                int flags = 0;
                // The template is rebuilt before its data is read, and the rectangle and
                // orientation are set again after SetData so the placed rectangle and the page's
                // rotation override the copied values.
                if (core.TempAnnotation is AnnotationWidget)
                {
                    AnnotationWidget tmpWidget = (AnnotationWidget)core.TempAnnotation;
                    tmpWidget.Rebuild();
                    widget.SetData(tmpWidget.GetData(false), false);
                    widget.RectangleF = pdf;
                    widget.Orientation = page.Rotate; // orientation does not carry over on duplicate

                    //move temp field name to new field - important for uniqueness etc
                    AcroFormFieldChoiceComboBox comboBoxField = tmpWidget.FormField as AcroFormFieldChoiceComboBox;
                    // Names move only once per template; the alternate name and flags below are
                    // copied every time.
                    if (!tempFieldNameUsed)
                    {
                        fieldComboBox.NameFull = comboBoxField.NameFull;
                        fieldComboBox.NamePartial = comboBoxField.NamePartial;
                        tempFieldNameUsed = true;
                    }
                    fieldComboBox.NameAlternate = comboBoxField.NameAlternate;
                    fieldComboBox.Flags = comboBoxField.Flags;

                    // The rebuilds follow the property changes, and MoveFieldToGroup receives the
                    // full name as it stands after the possible rename.
                    fieldComboBox.Rebuild();
                    widget.Rebuild();
                    fieldComboBox.MoveFieldToGroup(acroform, fieldComboBox.NameFull, out flags);

                    //delete temp field
                    AcroForm tmpAcroForm = core.TempDocument.DocCatalog.AcroForm;
                    // The template field is deleted from the temporary AcroForm, while
                    // core.TempAnnotation is left pointing at its widget for later placements.
                    if (tmpAcroForm != null)
                        tmpAcroForm.DeleteField(comboBoxField);
                }
                else
                    widget.Rebuild();

                // The new widget becomes the active annotation only outside sticky interaction
                // mode.
                if (!core.InputManager.StickyInterractionMode)
                    dc.ActiveAnnotation = widget;
            }
            finally
            {
                // and hold onto the new annotation and end the batch
                BatchAnnotationManager.End(dc.Document);
            }

            core.DoViewRefresh(page.Document);
        }

        public override bool SnapToMarkupOverride
        {
            get { return PreferenceKeg.SnapToForm; }
        }

        public override DradeZa.Annotations.SnapData.SnapTypeEnum SnapToMarkupType
        {
            get { return DradeZa.Annotations.SnapData.SnapTypeEnum.Edge; }
        }

        /// <summary>
        /// Null security flags deny adding; otherwise the document's form-field permission decides.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanAddFormFields;
        }

        protected override string AddMode
        {
            get { return "AddAcroformComboBox"; }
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
        /// Accepts widgets with an editable form field; AllowSelect applies the same rule.
        /// </summary>
        protected override bool AllowEditMode(Annotation pAnn)
        {
            return pAnn is AnnotationWidget && (pAnn as AnnotationWidget).FormField != null && (pAnn as AnnotationWidget).FormField.AllowEditing;
        }

        protected override bool ValidateFieldType(Annotation pAnnotation)
        {
            AnnotationWidget wid = pAnnotation as AnnotationWidget;
            return (wid != null) && (wid.FormField != null);
        }

        public override string Message
        {
            get
            {
                return Resources.StrAddComboBoxMsg;
            }
        }

        /// <summary>
        /// Does nothing while core.TempAnnotation already holds a widget. Otherwise it gets a name
        /// from GenerateName with the base "Dropdown", seeded by the first combo box in the
        /// document's AcroForm, or keeps the default name when there is none. It then clears the
        /// temporary AcroForm's fields and stores the new combo box's widget as the template.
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
                        if (field is AcroFormFieldChoiceComboBox)
                        {
                            name = defaultAcroForm.GenerateName(field, "Dropdown", 1);
                            break;
                        }
                    }
                }

                var acroform = core.TempDocument.DocCatalog.CreateAcroForm();

                if (acroform.Fields != null)
                    acroform.Fields.Clear();

                AcroFormFieldChoiceComboBox fieldComboBox = acroform.AddField(FormFieldTypeEnu.ComboBox, core.TempPage) as AcroFormFieldChoiceComboBox;

                if (name != null)
                {
                    fieldComboBox.NameFull = name;
                    fieldComboBox.NamePartial = name;
                }

                AnnotationWidget widget = fieldComboBox.Widget;

                core.TempAnnotation = widget;

                widget.Rebuild();

                // A new template's name is not yet used, so the next placement may take it.
                this.tempFieldNameUsed = false;
            }
        }
    }
}
