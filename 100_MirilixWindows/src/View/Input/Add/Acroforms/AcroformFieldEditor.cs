/*
 * Tool for selecting and editing existing AcroForm fields. It sets the static
 * AcroFormField.EDIT_MODE flag in EnterMode and clears it in ExitMode. Dragging a rectangle raises
 * OnSelectRectangle, which converts the rectangle to PDF space, walks the active page's
 * annotations including remote ones, keeps those that AllowSelect accepts and hands the set to the
 * document context. Selection needs only an editable widget field. Edit mode also rejects locked
 * annotations and checks the signature-field or form-field permission by field kind.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Security;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input.Select;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.View.Input.Add.Acroforms
{
    using Redline = Mirilix.Framework.Redline;
    using PDF = DradeZa;

    public class AcroformFieldEditor : AddField
    {
        public AcroformFieldEditor(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Connects rectangle drags raised by the base class to the selection routine below.
            OnSelectRectangle += AddAcroformField_OnSelectRectangle;
        }

        protected override bool AllowMultiSelect
        {
            get { return true; }
        }

        public override Cursor Cursor
        {
            get { return Cursors.Default; }
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // The mode's availability is tied to the signature-field permission; a null flags
            // object gives false.
            return pDocSecurityFlags?.CanAddSignatureFields == true;
        }

        protected override string EditMode => "EditAcroformField";

        protected override bool AllowSelect(Annotation pAnn)
        {
            AnnotationWidget lWidget = pAnn as AnnotationWidget;
            return lWidget != null && lWidget.FormField != null && lWidget.FormField.AllowEditing;            
        }

        protected override bool AllowEditMode(Annotation pAnn)
        {
            // Locked annotations can still be selected by AllowSelect, but they never enter edit
            // mode.
            if (pAnn.Locked) { return false; }

            AnnotationWidget lWidget = pAnn as AnnotationWidget;
            if (lWidget == null) { return false; }
            AcroFormField lField = lWidget.FormField;

            if (lField == null || !lField.AllowEditing) { return false; }

            DocSecurityFlags flags = pAnn.Document.DocSecurityFlags;

            if (lField is AcroFormFieldSignature)
            {
                return flags.CanAddSignatureFields;
            }

            return flags.CanAddFormFields;
        }

        protected override void EnterMode()
        {
            // Static flag shared by all AcroFormField instances; it stays set until ExitMode runs.
            AcroFormField.EDIT_MODE = true;
        }

        protected override void ExitMode()
        {
            AcroFormField.EDIT_MODE = false;
        }

        protected override bool ValidateFieldType(Annotation pAnnotation)
        {
            AnnotationWidget lWidget = pAnnotation as AnnotationWidget;
            // Unlike AllowEditMode, this checks neither permissions nor editability, only that a
            // widget carries a form field.
            return lWidget != null && lWidget.FormField != null;
        }

        public override string Message
        {
            get { return CoreLoc.Translated.StrFormEditorMsg; }
        }

        private void AddAcroformField_OnSelectRectangle(BBRectangleF pRectangle, Boolean pRightToLeft)
        {
            DocumentCanvas lDocumentCanvas = ActiveDocumentCanvas;
            DocumentContext lDocumentContext = lDocumentCanvas.DocumentContext;
            if (lDocumentContext == null) { return; }

            // Refresh is suspended while the selection is cleared and rebuilt; the finally resumes
            // it, including on the early return for a missing page.
            Redline.Core.DoSuspendRefresh();

            try
            {
                // Cleared before the page check, so the active annotation is dropped even when no
                // page is active.
                lDocumentContext.ActiveAnnotation = null;

                PDF.Page lPage = lDocumentContext.ActivePage;
                if (lPage == null) { return; }

                List<Annotation> lSelected = new List<Annotation>();
                BBRectangleF lRectangle = lDocumentCanvas.ScreenToPDF(pRectangle);
                foreach (Annotation lAnnotation in  lPage.Annotations.AnnotationsWithRemote) 
                {
                    if (AllowSelect(lAnnotation))
                    {
                        BBRectangleF lAnnotationRect = lDocumentContext.GetAnnotationRect(lAnnotation);
                        // Drag direction picks the test: left-to-right needs the field wholly
                        // inside the rectangle, while right-to-left takes any overlap. For
                        // example, a field at x 90..110 with a drag over 100..200 is picked only
                        // right-to-left.
                        if ((!pRightToLeft && lRectangle.Contains(lAnnotationRect)) || (pRightToLeft && lRectangle.IntersectsWith(lAnnotationRect)))
                        {
                            lSelected.Add(lAnnotation);
                        }
                    }
                }
                // The list is passed on even when nothing matched.
                lDocumentContext.SelectAnnotations(lSelected);
            }
            finally
            {
                Redline.Core.DoResumeRefresh();
            }
        }       
    }
}
