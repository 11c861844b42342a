using Mirilix.Core.Graphics;
using Mirilix.Core.Localization.Properties;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.Revu;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.Acroforms.Input.Edit;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Windows.Acroforms.Input.Add
{
    public class AcroformFieldEditor : AddField
    {
        public AcroformFieldEditor(InputManager pInputManager, string pKey) 
            : base(pInputManager, pKey)
        {
            OnSelectRectangle += AddAcroformField_OnSelectRectangle;
        }

        /// <summary>
        /// Allow multiple fields to be selected at the same time
        /// </summary>
        protected override bool AllowMultiSelect
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Normal cursor
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                return Cursors.Default;
            }
        }


        /// <summary>
        /// Field Editor also allows user to edit digital signature fields
        /// However they world have to validate that they are allowed to edit it again when they are actually trying to edit a signature field          
        /// </summary>
        public override bool ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
        {
            if (null == pDocSecurityFlags)
            {
                return false;
            }

            // Entry is gated on the signature permission only; ordinary fields are checked again
            // per field in AllowEditMode.
            return pDocSecurityFlags.CanAddSignatureFields;
        }

		protected override string EditMode
		{
			get { return typeof(EditAcroformField).Name; }
		}

        protected override bool AllowSelect(Annotation pAnn)
        {
            // Unlike AllowEditMode, this ignores the lock and the security flags, so locked fields
            // can still be selected but not edited.
            return ((pAnn is AnnotationWidget) && null != (pAnn as AnnotationWidget).FormField && (pAnn as AnnotationWidget).FormField.AllowEditing);
        }

		protected override bool AllowEditMode(Annotation pAnn)
		{
			// A locked annotation is refused before its type is checked.
			if (pAnn.Locked)
			{
				return false;
			}

			var widget = pAnn as AnnotationWidget;
			if (null != widget)
			{
				var field = widget.FormField;
				if (true == field.AllowEditing)
				{
					var security = pAnn.Document.DocSecurityFlags;
					if (field is  AcroFormFieldSignature)
					{
                        return security.CanAddSignatureFields;
					}
					else
					{
						return security.CanAddFormFields;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Indicate the field is slected
		/// </summary>
		protected override void EnterMode()
		{
            // The flag is static, so it is shared by every form field and every document while
            // this editor is active.
            AcroFormField.EDIT_MODE = true;
		}

		/// <summary>
		/// Indicate the field is no longer selected
		/// </summary>
        protected override void ExitMode()
		{
            AcroFormField.EDIT_MODE = false;
		}

		protected override bool ValidateFieldType(Annotation pAnnotation)
		{
			var widget = pAnnotation as AnnotationWidget;
			return (null != widget && null != widget.FormField);
		}

		public override string Message
		{
			get { return Mirilix.Core.Localization.Properties.Resources.StrFormEditorMsg; }
		}

        /// <summary>
        /// Selects the forms that are inside the selection rectangle as long as we are not selecting a
        /// hotspot
        /// </summary>    
        private void AddAcroformField_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
		{
			DocumentCanvas canvas = base.ActiveDocumentCanvas;
            Mirilix.Windows.View.DocumentContext context = canvas.DocumentContext as DocumentContext;

			if (null != context)
			{
                // Refresh stays suspended across the clear and the reselect, and the finally block
                // resumes it even if selection throws.
                Redline.Core.DoSuspendRefresh();
				try
				{
					// The single active annotation is cleared first so that the group selection
					// replaces it.
					context.ActiveAnnotation = null;
					var page = context.ActivePage;
					if (null != page)
					{
						List<Annotation> selectedAnnotations = new List<Annotation>();
						// The drag rectangle is given in screen coordinates and must be converted
						// to page space before it is compared with annotation rectangles.
						BBRectangleF selectionArea = canvas.ScreenToPDF(pRectangle);

						foreach (Annotation ann in page.Annotations.AnnotationsWithRemote)
						{
							if (AllowSelect(ann))
							{
								BBRectangleF annRect = context.GetAnnotationRect(ann);
								// A left-to-right drag selects only fields wholly inside the
								// rectangle; a right-to-left drag selects any field it touches.
								if (!pRightToLeft && selectionArea.Contains(annRect))
								{
									selectedAnnotations.Add(ann);
								}
								else if (pRightToLeft && selectionArea.IntersectsWith(annRect))
								{
									selectedAnnotations.Add(ann);
								}
							}
						}

						// This call is still made when nothing matched, so an empty drag leaves no
						// annotations selected.
						context.SelectAnnotations(selectedAnnotations);
					}
				}
				finally
				{
                    Redline.Core.DoResumeRefresh();
				}
			}
		}
	}
}
