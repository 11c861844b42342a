/*
 * Holds the state shared across the batch sign steps: page-size preview groups, the chosen digital
 * ID and appearance, and existing signature fields.
 */
using DradeZa;
using DradeZa.Forms.Signature;
using static Mirilix.Framework.Support.Security.DigitalIDManager;
using System.Collections.Generic;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public class BatchSignStateModel : IBatchSignStateModel
    {
        /// <summary>
        /// Created once and never replaced, so the extractor clears and refills this same list.
        /// </summary>
        public List<BatchSignPreviewItem> PreviewItems { get; } = new List<BatchSignPreviewItem>();

        public ADigitalID DigitalID { get; set; }
        public SignatureAppearance SignatureAppearance { get; set; }
        public ICollection<KeyValuePair<string, List<Page>>> ExistingSignatureFields { get; set; }
    }
}
