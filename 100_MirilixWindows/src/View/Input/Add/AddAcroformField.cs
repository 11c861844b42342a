/*
 * Serves as the general form field editing mode. It lets the user select and edit existing widgets
 * that have an editable form field, allows multi-select and shows the default cursor. EnterMode
 * and ExitMode switch the static AcroFormField.EDIT_MODE flag on and off. Rectangle selections go
 * to AddSelectRectangle, which the constructor subscribes to the selection event.
 */
using System.Windows.Forms;
using DradeZa;
using DradeZa.Forms;
using DradeZa.Annotations;
using Mirilix.Framework.Redline.Forms;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Framework.Redline.Forms.Interfaces;
using Mirilix.Framework.Redline.Levels;
using Mirilix.Framework.Redline.Core;
using Mirilix.Framework.Redline.Properties;
using Mirilix.Windows.Properties;
using Mirilix.Windows.View.Input.Edit;

namespace Mirilix.Windows.View.Input.Add
{
    public class AddAcroformField : AddField
    {
        public AddAcroformField(string pKey)
            : base(pKey)
        {
            this.OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddSelectRectangle);
        }

        public override string FriendCategory
        {
            get
            {
                return "AddAcroformField";
            }
        }

        protected override bool AllowMultiSelect
        {
            get { return true; }
        }

        public override Cursor Cursor
        {
            get
            {
                return Cursors.Default;
            }
        }

        /// <summary>
        /// Passes this mode's key to EditAcroformField when switching to it; other targets get only
        /// the base handling.
        /// </summary>
        public override void OnBeforeInterractionModeSwitch(AInteraction pNewMode)
        {
            base.OnBeforeInterractionModeSwitch(pNewMode);

            EditAcroformField edit = pNewMode as EditAcroformField;

            if (edit != null)
                edit.SetPreviousAddMode(this.Key);
        }

        /// <summary>
        /// Null security flags deny adding; otherwise the form-field permission decides.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanAddFormFields;
        }

        protected override string AddMode
        {
            get { return "AddAcroformField"; }
        }

        protected override string EditMode
        {
            get { return "EditAcroformField"; }
        }

        /// <summary>
        /// Selection accepts locked widgets; AllowEditMode below adds the lock check, so a locked
        /// widget can be selected here but not edited.
        /// </summary>
        protected override bool AllowSelect(Annotation pAnn)
        {
            return pAnn is AnnotationWidget && (pAnn as AnnotationWidget).FormField != null && (pAnn as AnnotationWidget).FormField.AllowEditing;
        }

        protected override bool AllowEditMode(Annotation pAnn)
        {
            if (pAnn.Locked)
                return false;
            return pAnn is AnnotationWidget && (pAnn as AnnotationWidget).FormField != null && (pAnn as AnnotationWidget).FormField.AllowEditing;
        }

        /// <summary>
        /// EDIT_MODE is static, so it holds for every field while this mode is active, and ExitMode
        /// is what turns it off again.
        /// </summary>
        protected override void EnterMode()
        {
            AcroFormField.EDIT_MODE = true;
        }

        protected override void ExitMode()
        {
            AcroFormField.EDIT_MODE = false;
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
				return Resources.StrFormEditorMsg;
			}
        }

        // this is an empty method to handle an annotation of any type being added
        // there's no need to respond (return empty) because the click handler will pick it up
        private void AddSelectRectangle(System.Drawing.RectangleF screenRectangle, bool isProxy)
        {
            DocumentCanvas canvas = this.ActiveDocumentCanvas;

            DocumentContext dc = canvas.DocumentContext;

            if (dc == null)
                return;

            Page page = dc.ActivePage;
            System.Drawing.RectangleF pdf = canvas.ScreenToPDF(screenRectangle);

            BatchAnnotationManager.Begin(dc.Document, Resources.StrAddSignature, dc.GetPagePosition());
            try
            {

            }
            finally
            {
                BatchAnnotationManager.End(dc.Document);
            }

            // The view of the active page's document is refreshed after the batch closes.
            core.DoViewRefresh(page.Document);
        }
    }
}
