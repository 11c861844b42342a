/*
 * Holds the state shared by batch signing: the preview items, the selected digital ID, the
 * signature appearance, and existing signature fields as names paired with page lists.
 */
using System.Collections.Generic;
using DradeZa.Forms.Signature;
using SignatureAppearance = DradeZa.Forms.Signature.SignatureAppearance;
using BBPage = DradeZa.Page;
using Mirilix.Framework.Support.Security;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public interface IBatchSignStateModel
    {
        List<BatchSignPreviewItem> PreviewItems { get; }
        DigitalIDManager.ADigitalID DigitalID { get; set; }
        SignatureAppearance SignatureAppearance { get; set; }
        /// <summary>
        /// Has the same type LockSignatureToExisting takes, so this value can be passed there
        /// directly.
        /// </summary>
        ICollection<KeyValuePair<string, List<BBPage>>> ExistingSignatureFields { get; set; }
    }
}
