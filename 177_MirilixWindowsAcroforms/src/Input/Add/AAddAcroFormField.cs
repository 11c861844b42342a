using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Formats.Revu;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Security;
using DradeZa.Storage.Preference;
using Mirilix.Revu;
using Mirilix.Revu.UI;
using Mirilix.Windows.Acroforms.Properties;
using Mirilix.Windows.Controls;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Data;

using Mirilix.Windows.Acroforms;
using Mirilix.Windows.Acroforms.Input.Edit;
using Mirilix.Windows.View.Input.Edit;

using Mirilix.Windows.Document;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Windows.View.Input.Select;
using Mirilix.Windows.Input.Add;
using Mirilix.Windows.Input.Data;
using Mirilix.Revu.Shortcut;



namespace Mirilix.Windows.Acroforms.Input.Add
{
	/// <summary>
    /// This class adds interaction to all acroform fields. Each interaction consists of only the
    /// key needed to laucnh the interaction.
	/// </summary>
	public abstract class AAddAcroFormField : AddField
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pInputManager">ParentInput controller</param>
        /// <param name="pKey">Key </param>
        public AAddAcroFormField(InputManager pInputManager, string pKey)
            : base(pInputManager, pKey)
        {
        }

        /// <summary>
        /// edit mode to show when editing fomr fields
        /// </summary>
        protected override string EditMode
        {
            // Editing a placed field switches to the interaction registered under this type name.
            get { return typeof(EditAcroformField).Name; }
        }

        /// <summary>
        /// Checks if security allows us to add form fields
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Missing security flags count as no permission, so no field can be added.
            if (null == pDocSecurityFlags)
            {
                return false;
            }

            return pDocSecurityFlags.CanAddFormFields;
        }

        /// <summary>
        /// Checks if the field that was passed in meets the securty requirements to add it
        /// </summary>
        protected override bool ValidateFieldType(Annotation pAnnotation)
        {
            var widget = pAnnotation as AnnotationWidget;
            if (null == widget)
            {
                return false;
            }

            var field = widget.FormField;
            if (null == field)
            {
                return false;
            }

            // Signature fields are gated by their own permission, so a document may allow
            // signature fields while blocking other form fields, or the reverse.
            var security = pAnnotation.Document.DocSecurityFlags;
            if (field is AcroFormFieldSignature)
            {
                
                return security.CanAddSignatureFields;
            }
            else
            {
                return security.CanAddFormFields;
            }
        }

        #region Annotation Snapper Overrides

        /// <summary>
        /// This flags allows snapping
        /// </summary>
        public override bool SnapToMarkupOverride
        {
            // Snapping is turned on or off by the form snapping preference rather than the general
            // markup setting.
            get { return APreferences.Keg.SnapToForm; }
        }

        /// <summary>
        /// tells us what type of snapping is used (form vs fields)
        /// </summary>
        public override DradeZa.Annotations.SnapData.SnapTypeEnum SnapToMarkupType
        {
            get { return DradeZa.Annotations.SnapData.SnapTypeEnum.SnapToField; }
        }

        #endregion


        #region Selected Area Interaiton
        /// <summary>
        /// Checks if acroform fiedls are allowed to be selected
        /// </summary>
        protected override bool AllowSelect(Annotation pAnn)
        {
            // Selection uses the same rules as editing, so a field that cannot be edited can never
            // be picked up by a click or a drag rectangle.
            return AllowEditMode(pAnn);
        }

        /// <summary>
        /// Checks if acroform fields are allowed to be edited
        /// </summary>
        protected override bool AllowEditMode(Annotation pAnn)
        {
            var widget = pAnn as AnnotationWidget;
            if (null == widget)
            {
                return false;
            }
            var field = widget.FormField;
            // FormField is read without a null check here, so a widget that reaches this point
            // must already carry a field.
            if (false == field.AllowEditing)
            {
                return false;
            }
            // Permissions are read from the annotation's own document rather than from the flags
            // passed to ValidateSecurity.
            var security = pAnn.Document.DocSecurityFlags;
            if (field is AcroFormFieldSignature)
            {
                return security.CanAddSignatureFields;
            }
            else
            {
                return security.CanAddFormFields;
            }
        }
        #endregion

        /// <summary>
        /// Escape is claimed here so that KeyDown below sees it and can leave the add interaction.
        /// </summary>
        public override bool InterceptEscape
        {
            get
            {
                return true;
            }
        }

        public override bool KeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape removes this interaction from the input stack and marks the key as
                // handled, so the base handler never sees it.
                InputManager.PopInteraction();
                return true;
            }
            return base.KeyDown(e);
        }
    }
}
