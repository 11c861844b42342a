/*
 * Edit mode for form fields that remembers which add tool switched to it. The add tools call
 * SetPreviousAddMode just before the switch, and AddMode then returns that key, or the general
 * add-field key when none was set. Adding fields is allowed only when the document's security
 * flags permit it.
 */
using System;
using Mirilix.Windows.View.Input.Add;
using DradeZa;
using Mirilix.Framework.View.Input;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Security;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Windows.View.Input.Edit
{
    public class EditAcroformField : EditField
    {
        /// <summary>
        /// Holds the key of the add tool that switched to this mode; it starts empty until
        /// SetPreviousAddMode is called.
        /// </summary>
        protected string m_sPreviousAddMode = string.Empty;

        public EditAcroformField(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        { }

        #region AddInteraction Virtual Overrides

        public override bool SnapToMarkupOverride
        {
            get { return APreferences.Keg.SnapToForm; }
        }

        public override SnapData.SnapTypeEnum SnapToMarkupType
        {
            get
            {
                // Edit mode snaps to form fields, while the add tools snap to areas.
                return SnapData.SnapTypeEnum.Form;
            }
        }
        
        public void SetPreviousAddMode(string previousAddMode)
        {
            m_sPreviousAddMode = previousAddMode;
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Missing security flags deny the mode.
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanAddFormFields;
        }

        protected override string AddMode
        {
            get
            {
                // A null or empty key gives "AddAcroformField"; after the list box tool switches
                // here it gives "AddAcroformListBox".
                if (String.IsNullOrEmpty(m_sPreviousAddMode))
                    return "AddAcroformField";

                return m_sPreviousAddMode;
            }
        }

        // the Redline Form toolbar doesn't include all the same field types
        public override string FriendCategory
        {
            get { return "AddAcroformField"; }
        }

        #endregion
    }
}
