using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    /// <summary>
    /// What the batch signer applied to one document (or, combined, to the whole batch): seal,
    /// date and the kind of signature. SignatureApplied stays Invalid while nothing was signed.
    /// </summary>
    internal class SignSealResult
    {
        public bool SealApplied { get; set; }

        public bool SealChangesPermitted { get; set; }

        public bool DateApplied { get; set; }

        public DigitalSignatureType SignatureApplied { get; set; } = DigitalSignatureType.Invalid;
    }
}
