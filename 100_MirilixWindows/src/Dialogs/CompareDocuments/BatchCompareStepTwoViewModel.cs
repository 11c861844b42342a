using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
    /// <summary>
    /// The second step of the batch compare: the matched page pairs are compared by the compare
    /// manager. A sets compare of one pair runs as a single compare, not a batch.
    /// </summary>
    public class BatchCompareStepTwoViewModel : BatchMatchStepTwoViewModel
    {
        private readonly BatchCompareManager _compareManager;
        private readonly string _title;

        public BatchCompareStepTwoViewModel(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType, bool pSetsMode,
                                            IShowMessage pMessageManager, IWinDMSManager pDMSManager, DialogBatchPageMatchBaseViewModel pStepOneVM = null)
            : base(pBatchMatchManager, pMatchType, pSetsMode, pStepOneVM)
        {
            _title = Resources.StrBatch + " " + Resources.StrFeatureBatchCompareDocuments;

            bool singleCompare = false;
            if (pSetsMode && pBatchMatchManager.PageMatchList.Count == 1)
            {
                _title = Resources.StrFeatureBatchCompareDocuments;
                singleCompare = true;
            }

            _compareManager = new BatchCompareManager(pBatchMatchManager, !singleCompare, singleCompare);
            UpdateOutputFolderState();
        }

        public override string Title => _title;

        private bool _isOutputFolderEnabled = true;

        /// <summary>
        /// The output folder is used only when the compare puts its markups on new copies of the
        /// documents; the batch compare reads its own markup choice.
        /// </summary>
        public bool IsOutputFolderEnabled
        {
            get { return _isOutputFolderEnabled; }
            private set
            {
                if (_isOutputFolderEnabled != value)
                {
                    _isOutputFolderEnabled = value;
                    RaisePropertyChanged(nameof(IsOutputFolderEnabled));
                }
            }
        }

        private void UpdateOutputFolderState()
        {
            if (_compareManager.CurrentSettings == null)
                return;

            var markupApply = _compareManager.IsBatchMode ? _compareManager.CurrentSettings.BatchMarkupApply : _compareManager.CurrentSettings.MarkupApply;
            IsOutputFolderEnabled = markupApply == MarkupApplyEnu.NewCopyDocA || markupApply == MarkupApplyEnu.NewCopyDocB;
        }

        protected override bool DerivedPrepareDMSDocs()
        {
            return _compareManager.PrepareDMSDocs();
        }

        protected override bool DoBatchOperation()
        {
            return _compareManager.DoBatchCompare(this);
        }
    }
}
