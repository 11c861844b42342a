/*
 * Decides whether a document may join a batch sign and seal run, and sets ErrorMessage for most
 * rejections. Validate checks in this order: a null document, unsaved changes, CheckSignSeal, then
 * a restricted or archive-locked file without form filling rights. Last it rejects package files
 * and package attachments, without setting a message.
 */
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs.PagesManagement;
using System.IO;
using System.Text;
using DigitalSignatureType = DradeZa.Forms.Signature.DigitalSignatureType;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    class SignAndSealFileValidator : BaseEditActionFileValidator
    {
        public SignAndSealFileValidator(BatchOperationEnu pOperation) : base(pOperation)
        {
        }

        protected override bool CheckFeatureSecurity(Document pDoc)
        {
            return pDoc.DocSecurityFlags.CanFillFormFields;
        }

        public override bool Validate(Document pDoc)
        {
            if (pDoc == null)
            {
                ErrorMessage = CoreLoc.Translated.BatchErrMsgCouldNotOpenFile;
                return false;
            }

            if (pDoc.IsDirty)
            {
                ErrorMessage = CoreLoc.Translated.WarnStrBatchSummaryNewFiles;
                return false;
            }

            if (!CheckSignSeal(pDoc))
                return false;

            var form = CheckFeatureSecurity(pDoc);
            if (pDoc.DocSecurityFlags.HasRestrictionsNoDMS || pDoc.DocCatalog.PDFArchiveFormatIsLocked)
            {
                if (!form)
                {
                    ErrorMessage = CoreLoc.Translated.StrFileIsProtected;
                    return false;
                }
            }
            if (pDoc.IsPackage || pDoc.IsPackageAttachment)
                return false;

            return true;
        }

        private bool CheckSignSeal(Document pDoc)
        {
            var sign = true;
            // When signature fields cannot be added, only a certified file of type
            // CertDocMDPNoChangesAllowed or CertDocMDPFillFormFields keeps sign true. Every other
            // certified type, and any uncertified file, fails with the protected-file message.
            if (!pDoc.DocSecurityFlags.CanAddSignatureFields)
            {
                var sb = new StringBuilder();
                if (pDoc.DocCatalog.PermsDocMDP != null && pDoc.DocCatalog.PermsDocMDP.IsCertification)
                {
                    if (pDoc.DocCatalog.PermsDocMDP.DigitalSignatureType != DigitalSignatureType.CertDocMDPNoChangesAllowed &&
                        pDoc.DocCatalog.PermsDocMDP.DigitalSignatureType != DigitalSignatureType.CertDocMDPFillFormFields)
                    {
                        sign = false;
                        sb.AppendFormat(CoreLoc.Translated.StrTheFileIsProtectedBatch, Path.GetFileName(pDoc.FileName), CoreLoc.Translated.StrSignSeal);
                        ErrorMessage = sb.ToString();
                    }
                }
                else
                {
                    sign = false;
                    sb.AppendFormat(CoreLoc.Translated.StrTheFileIsProtectedBatch, Path.GetFileName(pDoc.FileName), CoreLoc.Translated.StrSignSeal);
                    ErrorMessage = sb.ToString();
                }
            }
            // Form filling rights are also required; without them the check fails with no message
            // set on this path, even when sign is true.
            return pDoc.DocSecurityFlags.CanFillFormFields & sign;
        }
    }
}
