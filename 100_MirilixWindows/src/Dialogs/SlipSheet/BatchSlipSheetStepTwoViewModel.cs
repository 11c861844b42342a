using System;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Windows.Dialogs.BatchMatch;
using DradeZa;

namespace Mirilix.Windows.Dialogs.SlipSheet
{
    /// <summary>
    /// The second step of the batch slip sheet: the new revisions are prepended to, or replace,
    /// the current pages, optionally copying their markups and stamping the superseded pages. The
    /// options start from, and are saved to, the preferences.
    /// </summary>
    public class BatchSlipSheetStepTwoViewModel : BatchMatchStepTwoViewModel
    {
        private readonly SlipSheetManager _slipSheetManager;
        private BatchSlipSheetModeEnu _slipSheetMode;
        private bool _copyMarkups;

        public BatchSlipSheetStepTwoViewModel(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType, bool pSetsMode,
                                              DialogBatchPageMatchBaseViewModel pStepOneVM)
            : base(pBatchMatchManager, pMatchType, pSetsMode, pStepOneVM)
        {
            SlipSheetModes = new List<BatchSlipSheetModeEnu> { BatchSlipSheetModeEnu.PrependCurrentRevisions, BatchSlipSheetModeEnu.ReplaceCurrentRevisions };
            _slipSheetMode = (BatchSlipSheetModeEnu)Math.Min(APreferences.Keg.BatchMatchSlipSheetMode, 1);
            _copyMarkups = APreferences.Keg.BatchMatchSlipSheetCopyMarkups;
            UnflattenBeforeCopy = APreferences.Keg.BatchMatchSlipSheetUnflattenBeforeCopy;
            FlattenAfterCopy = APreferences.Keg.BatchMatchSlipSheetFlattenAfterCopy;
            StampSuperseded = APreferences.Keg.BatchMatchSlipSheetStampRevisions;
            _slipSheetManager = new SlipSheetManager(pBatchMatchManager, false, false, false, false, false);
        }

        public override string Title => CoreLoc.Translated.StrBatch + " " + CoreLoc.Translated.StrFeatureBatchSlipsheetPages;

        public List<BatchSlipSheetModeEnu> SlipSheetModes { get; }

        public BatchSlipSheetModeEnu SlipSheetMode
        {
            get { return _slipSheetMode; }
            set
            {
                if (_slipSheetMode != value)
                {
                    _slipSheetMode = value;
                    RaisePropertyChanged(nameof(SlipSheetMode));
                    RaisePropertyChanged(nameof(CanStampSuperseded));
                }
            }
        }

        public bool CopyMarkups
        {
            get { return _copyMarkups; }
            set
            {
                if (_copyMarkups != value)
                {
                    _copyMarkups = value;
                    RaisePropertyChanged(nameof(CopyMarkups));
                }
            }
        }

        /// <summary>
        /// Flattening before or after the copy applies only to copied markups.
        /// </summary>
        public bool UnflattenBeforeCopy { get; set; }

        public bool FlattenAfterCopy { get; set; }

        public bool StampSuperseded { get; set; }

        /// <summary>
        /// Stamping the old pages applies only when prepending.
        /// </summary>
        public bool CanStampSuperseded => SlipSheetMode == BatchSlipSheetModeEnu.PrependCurrentRevisions;

        protected override bool DerivedPrepareDMSDocs()
        {
            _batchMatchManager.ResetCurrentDocPageCounts(null);
            _batchMatchManager.ResetNewDocPageCounts(null);
            return _batchMatchManager.PrepareDMSDocs(true, false, !_setsMode);
        }

        protected override bool DoBatchOperation()
        {
            APreferences.Keg.BatchMatchSlipSheetMode = (int)SlipSheetMode;
            APreferences.Keg.BatchMatchSlipSheetCopyMarkups = CopyMarkups;
            APreferences.Keg.BatchMatchSlipSheetUnflattenBeforeCopy = UnflattenBeforeCopy;
            APreferences.Keg.BatchMatchSlipSheetFlattenAfterCopy = FlattenAfterCopy;
            APreferences.Keg.BatchMatchSlipSheetStampRevisions = StampSuperseded;
            _batchMatchManager.SlipSheetMode = SlipSheetMode;

            switch (SlipSheetMode)
            {
                case BatchSlipSheetModeEnu.PrependCurrentRevisions:
                    return _slipSheetManager.PrependPages(StampSuperseded, CopyMarkups, UnflattenBeforeCopy, FlattenAfterCopy);
                case BatchSlipSheetModeEnu.ReplaceCurrentRevisions:
                    return _slipSheetManager.ReplacePages(CopyMarkups, UnflattenBeforeCopy, FlattenAfterCopy);
                default:
                    return false;
            }
        }
    }
}
