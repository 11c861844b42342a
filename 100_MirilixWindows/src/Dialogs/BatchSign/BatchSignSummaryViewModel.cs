/*
 * Builds and shows a two-level tree of batch sign failures grouped by error code. InitAndShow
 * passes the error dictionary to InitializeTree. InitializeTree adds one group per handled error
 * code under an untitled root, each listing the affected files by short name. The dialog opens
 * modally only when at least one group was added. ErrorTitle and SignErrors read from that root
 * and are null until InitAndShow has run.
 */
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs.PagesManagement;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Concurrent;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Framework.Support.Security;
using Mirilix.Core.Brand;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public class BatchSignSummaryViewModel : WindowViewModel
    {
        BatchSignSummaryList _errRoot;
        public BatchSignSummaryViewModel()
        {
        }

        public string ErrorTitle => _errRoot?.ErrorTitle;
        public ObservableCollection<BatchSignSummaryList> SignErrors => _errRoot?.SignErrors;

        public void InitAndShow(Dictionary<IPageRangeDocItem, BatchSignErrorCode> pErrorList)
        {
            // If none of the three handled error codes is present, the dialog is not shown at all.
            if (InitializeTree(pErrorList))
            {
                DialogService.ShowModal(this);
            }
        }
        public override string Title => CoreLoc.Translated.StrBatchSignSealSummary;

        /// <summary>
        /// Groups appear in a fixed order: ApplyingChanges, CertificationDoesntAllow, DidNotApply;
        /// any other code is ignored. For {a: DidNotApply, b: ApplyingChanges} the root gets the
        /// ApplyingChanges group holding b first, then the DidNotApply group holding a. A null
        /// dictionary makes Any throw.
        /// </summary>
        private bool InitializeTree(Dictionary<IPageRangeDocItem, BatchSignErrorCode> pErrorList)
        {
            bool retval = false;
            // Each call builds a new root, so any earlier tree is discarded.
            _errRoot = new BatchSignSummaryList(string.Empty);
            if (pErrorList.Any(p => p.Value == BatchSignErrorCode.ApplyingChanges))
            {
                var signErr1 = new BatchSignSummaryList(CoreLoc.Translated.ErrApplyingChanges);
                foreach (var item in pErrorList.Where(p => p.Value == BatchSignErrorCode.ApplyingChanges))
                {
                    var toAdd = new BatchSignSummaryList(item.Key.ShortFileName);
                    signErr1.SignErrors.Add(toAdd);
                }
                _errRoot.SignErrors.Add(signErr1);
                retval = true;
            }
            if (pErrorList.Any(p => p.Value == BatchSignErrorCode.CertificationDoesntAllow))
            {
                var signErr1 = new BatchSignSummaryList(CoreLoc.Translated.ErrCertificationNotAllowed);
                foreach (var item in pErrorList.Where(p => p.Value == BatchSignErrorCode.CertificationDoesntAllow))
                {
                    var toAdd = new BatchSignSummaryList(item.Key.ShortFileName);
                    signErr1.SignErrors.Add(toAdd);
                }
                _errRoot.SignErrors.Add(signErr1);
                retval = true;
            }
            if (pErrorList.Any(p => p.Value == BatchSignErrorCode.DidNotApply))
            {
                var signErr1 = new BatchSignSummaryList(CoreLoc.Translated.ErrDidNotApply);
                foreach (var item in pErrorList.Where(p => p.Value == BatchSignErrorCode.DidNotApply))
                {
                    var toAdd = new BatchSignSummaryList(item.Key.ShortFileName);
                    signErr1.SignErrors.Add(toAdd);
                }
                _errRoot.SignErrors.Add(signErr1);
                retval = true;
            }
            return retval;
        }
    }
}
