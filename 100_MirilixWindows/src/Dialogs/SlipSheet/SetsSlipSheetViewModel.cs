using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Windows.Dialogs.BatchMatch;

namespace Mirilix.Windows.Dialogs.SlipSheet
{
    /// <summary>
    /// view model for the usde when SlipSheetDialog is opened from Clone PDFs dialog when the the user has chosen Sets MatchType
    /// derives from BatchMatchStepTwoViewModel because this is the info collection step that occurs before creating  slipsheets.
    /// Move forward and click "Next" means create the slipsheets (copy markups, sync pages), then Batch Match does its job.
    /// Move backward and click "Back" to go all the way back to the Clone PDFs dialog.  So there is no "thrid" step here.
    /// </summary>
    public class SetsSlipSheetViewModel: BatchMatchStepTwoViewModel
    {
        SlipSheetManager _slipSheetManager;
        private bool _stampSuperceded = false;
        private bool _copyMarkups = false;

        public SetsSlipSheetViewModel(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType, bool pCopyMarkups, bool pUnflattenBeforeCopy,
                                     bool pFlattenAfterCopy, bool pStampRevisions, bool pSetsMode = true) : base (pBatchMatchManager: pBatchMatchManager, pMatchType: pMatchType, pSetsMode: pSetsMode)
        {
            _stampSuperceded = pStampRevisions;
            _copyMarkups = pCopyMarkups;
            _matchType = pMatchType;

            // The question shown depends on which options are on; with neither, it is an empty
            // string.
            if (pCopyMarkups && pStampRevisions)
            {
                SlipSheetOptionsQuestion = CoreLoc.Translated.StrCopyMarkupsAndStampQuestion;
            }
            else if (pCopyMarkups)
            {
                SlipSheetOptionsQuestion = CoreLoc.Translated.StrCopyMarkupsToNewRevisionsQuestion;
            }
            else if (pStampRevisions)
            {
                SlipSheetOptionsQuestion = CoreLoc.Translated.StrStampPreviousSupercededQuestion;
            }
            else
            {
                SlipSheetOptionsQuestion = string.Empty;
            }

            // The manager is built once, here, with the option flags fixed when this step is
            // created.
            _slipSheetManager = new SlipSheetManager(pBatchMatchManager, true, pCopyMarkups, pUnflattenBeforeCopy, pFlattenAfterCopy, pStampRevisions);
        }

        public override string Title
        {
            get
            {
                return CoreLoc.Translated.StrCopyMarkupsTitle;
            }
        }

        public string SlipSheetOptionsQuestion { get; }

        /// <summary>
        /// Overrides the default behavior to allow for custom prepare logic that is handled by the SlipSheetManager
        /// </summary>
        protected override bool DerivedPrepareDMSDocs()
        {
            // Page counts are cleared before preparing, so the prepare step starts from empty
            // counts rather than ones left by an earlier pass.
            _batchMatchManager.ResetCurrentDocPageCounts(null);
            _batchMatchManager.ResetNewDocPageCounts(null);

            // The stamp and copy choices from this step are passed on, so prepare follows what the
            // user chose here; the third argument is always false on this path.
            return _batchMatchManager.PrepareDMSDocs(_stampSuperceded, _copyMarkups, false);
        }

        protected override bool DoBatchOperation()
        {
            // Slip sheets are made through the SlipSheetManager built in the constructor, so the
            // same copy, flatten and stamp options are applied.
            return _slipSheetManager.SetsSlipSheetPages();
        }
    }
}
