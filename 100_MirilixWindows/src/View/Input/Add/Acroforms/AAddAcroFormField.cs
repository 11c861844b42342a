/*
 * Base for tools that place AcroForm fields: it adds the edit-mode key, form snapping and
 * permission checks to AddField. ValidateFieldType and AllowEditMode both accept only widget
 * annotations that carry a form field, then branch on the field's kind. Signature fields need the
 * signature-field permission, and other fields need the form-field permission. AllowEditMode also
 * requires the field to allow editing, and AllowSelect reuses it. Subclasses call
 * DoPostAddingAnnotation after placing a field, and Escape pops the tool off the interaction
 * stack.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.PDFTypes.Extended;
using DradeZa.Security;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Add.Acroforms
{
    using Redline = Mirilix.Framework.Redline;
    public abstract class AAddAcroFormField : AddField
    {
        protected AAddAcroFormField(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
        }

        protected override string EditMode => "EditAcroformField";

        /// <summary>
        /// After a field is placed: outside sticky mode the tool ends, and the canvas's document
        /// is redrawn.
        /// </summary>
        protected void DoPostAddingAnnotation(DocumentCanvas pCanvas)
        {
            // In sticky mode the tool stays on the stack for the next placement; otherwise popping
            // returns to the previous interaction.
            if (!InputManager.StickyInterractionMode)
            {
                InputManager.PopInteraction();
            }

            ((IRefreshView)Redline.Core).DoViewRefresh(pCanvas.DocumentContext.Document, GraphicsUtil.RefreshFlags.Display);
        }
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // A null flags object yields false, because the null-conditional gives null and null
            // == true is false.
            return pDocSecurityFlags?.CanAddFormFields == true;
        }

        protected override bool ValidateFieldType(Annotation pAnnotation)
        {
            if (!(pAnnotation is AnnotationWidget lWidgetAnnotation)) { return false; }
            AcroFormField lField = lWidgetAnnotation.FormField;
            if (lField == null) { return false; }
            DocSecurityFlags flags = pAnnotation.Document.DocSecurityFlags;

            // Signature fields are checked against their own permission, so a document can allow
            // one kind of field and not the other.
            if (lField is AcroFormFieldSignature)
            {
                return flags.CanAddSignatureFields;
            }
            return flags.CanAddFormFields;
        }

        public override bool SnapToMarkupOverride
        {
            // Read from the preferences on each access, so a changed form-snap setting takes
            // effect without rebuilding the tool.
            get { return APreferences.Keg.SnapToForm; }
        }

        public override SnapData.SnapTypeEnum SnapToMarkupType => SnapData.SnapTypeEnum.Form;

        protected override bool AllowSelect(Annotation pAnn)
        {
            return AllowEditMode(pAnn);
        }

        protected override bool AllowEditMode(Annotation pAnn)
        {
            if (!(pAnn is AnnotationWidget lAnnotationWidget)) { return false; }
            AcroFormField lField = lAnnotationWidget.FormField;

            if (lField == null || !lField.AllowEditing) { return false; }
            DocSecurityFlags flags = pAnn.Document.DocSecurityFlags;

            if (lField is AcroFormFieldSignature)
            {
                return flags.CanAddSignatureFields;
            }
            return flags.CanAddFormFields;
        }

        public override bool InterceptEscape => true;

        public override bool KeyDown(KeyEventArgs e)
        {
            // Other keys fall through to AddField's handling; Escape is consumed by returning
            // true.
            if (e.KeyCode != Keys.Escape)
            {
                return base.KeyDown(e);
            }
            InputManager.PopInteraction(); // That'll stop this mode
            return true;
        }
    }
}
