/*
 * Rejects documents for the stamp batch operation when they could not be opened or their security
 * flags forbid commenting, setting ErrorMessage for each case.
 */
using Mirilix.Core.Localization;
using DradeZa;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public class StampFileValidator : BaseEditActionFileValidator
    {
        public StampFileValidator(BatchOperationEnu operation)
            : base(operation)
        { }

        /// <summary>
        /// The null check runs first, so a document that failed to open reports that error before
        /// its security flags are read.
        /// </summary>
        public override bool Validate(Document pDoc)
        {
            if (pDoc == null)
            {
                ErrorMessage = CoreLoc.Translated.BatchErrMsgCouldNotOpenFile;
                return false;
            }

            if (!pDoc.DocSecurityFlags.CanComment)
            {
                ErrorMessage = CoreLoc.Translated.StrFileIsProtected;
                return false;
            }

            return true;
        }
    }
}
