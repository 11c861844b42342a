using Mirilix.Core.Localization;
using Mirilix.Windows.Support.DocumentManagement;
using DradeZa;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Checks a document before a batch edit (rotate, cleanse, stamp, ...) runs on it: it must have
    /// opened, carry no unsaved changes, and its security must not block the edit, which each
    /// operation tells through CheckFeatureSecurity (the default validator of an operation blocks
    /// nothing there). ErrorMessage gives the reason of a rejection.
    /// </summary>
    public class BaseEditActionFileValidator : IFileValidator
    {
        public BaseEditActionFileValidator(BatchOperationEnu pOperation)
        {
            Operation = pOperation;
        }

        public BatchOperationEnu Operation { get; }

        public string ErrorMessage { get; protected set; }

        public virtual bool Validate(Document pDoc)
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

            if (CheckFeatureSecurity(pDoc))
            {
                ErrorMessage = CoreLoc.Translated.StrFileIsProtected;
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when the document's security forbids the operation's edit.
        /// </summary>
        protected virtual bool CheckFeatureSecurity(Document pDoc)
        {
            return false;
        }
    }
}
