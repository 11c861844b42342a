/*
 * Edit-mode interaction for form field widgets that snaps to fields and gates editing on document
 * permissions. ValidateSecurity looks at the annotation the input manager currently holds:
 * signature fields need signature-field permission, everything else needs form-field permission,
 * and missing flags deny.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Storage.Preference;
using DradeZa.Security;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;

using System.Windows.Forms;
using DradeZa.Forms;


namespace Mirilix.Windows.Acroforms.Input.Edit
{
	public class EditAcroformField : EditField
	{
		#region Constructors
		public EditAcroformField(InputManager pInputManager, string pKey) 
			: base(pInputManager, pKey)
		{
		}
		#endregion

		#region Properties
		public override bool SnapToMarkupOverride
		{
			// The snap preference is read on every access, so changing it takes effect without
			// recreating this interaction.
			get { return APreferences.Keg.SnapToForm; }
		}

		public override DradeZa.Annotations.SnapData.SnapTypeEnum SnapToMarkupType
		{
			get { return DradeZa.Annotations.SnapData.SnapTypeEnum.SnapToField; }
		}
		#endregion

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (null != pDocSecurityFlags)
            {
                var widget = InputManager.CurrentInputAnnotation as AnnotationWidget;
                // If there is no current annotation or it is not a widget, the form-field
                // permission decides.
                if (null != widget && widget.FormField is AcroFormFieldSignature)
                {
                    return pDocSecurityFlags.CanAddSignatureFields;
                }
                else
                {
                    return pDocSecurityFlags.CanAddFormFields;
                }
            }

            return false;
        }
    }
}
