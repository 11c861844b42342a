/*
 * Edit tool for digital signature fields that keeps the field editing behaviour and only changes
 * the security check.
 */
using DradeZa.Security;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Framework.Support.Units;
using DradeZa;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Undo;
using DradeZa.Annotations;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.View.Input.Edit
{
    public class EditDigitalSignature : EditField
    {
        public EditDigitalSignature(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Missing security flags count as denial, so the tool is unavailable unless the
            // document allows adding signature fields.
            return pDocSecurityFlags?.CanAddSignatureFields ?? false;
        }
    }
}
