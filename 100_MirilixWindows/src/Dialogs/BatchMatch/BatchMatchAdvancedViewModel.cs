using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// The batch match's advanced options: the field the pages are matched on (shown, not edited),
    /// the match key filter and whether matching is case sensitive. OK saves the case sensitivity to
    /// the preferences the batch match manager reads; the key is read back from MatchKey.
    /// </summary>
    public class BatchMatchAdvancedViewModel : WindowViewModel
    {
        private readonly string _title;

        public BatchMatchAdvancedViewModel(BatchOperationEnu pBatchOperation, BatchMatchTypeEnu pBatchMatchType, string pMatchKey)
        {
            string strBatchOperation = string.Empty;
            switch (pBatchOperation)
            {
                case BatchOperationEnu.Compare:
                    strBatchOperation = Resources.StrFeatureBatchCompareDocuments;
                    break;
                case BatchOperationEnu.Overlay:
                    strBatchOperation = Resources.StrFeatureBatchOverlayPages;
                    break;
                case BatchOperationEnu.SlipSheet:
                    strBatchOperation = Resources.StrFeatureBatchSlipsheetPages;
                    break;
            }
            _title = string.Format(Resources.StrTitleBatchMatchAdvancedFormat, strBatchOperation);

            switch (pBatchMatchType)
            {
                case BatchMatchTypeEnu.FileName:
                    MatchField = Resources.StrFilename;
                    break;
                case BatchMatchTypeEnu.PageLabel:
                    MatchField = Resources.StrPageLabel;
                    break;
                case BatchMatchTypeEnu.PageRegion:
                    MatchField = Resources.StrPageRegion;
                    break;
                case BatchMatchTypeEnu.ManualCorrelation:
                    MatchField = Resources.StrNone;
                    break;
            }

            MatchKey = pMatchKey;
            CapsSensitive = APreferences.Keg.BatchMatchCapsSensitive;
        }

        public override string Title => _title;

        public string MatchField { get; }

        public string MatchKey { get; set; }

        public bool CapsSensitive { get; set; }

        protected override void OnOkExecute(object arg)
        {
            APreferences.Keg.BatchMatchCapsSensitive = CapsSensitive;
            base.OnOkExecute(arg);
        }
    }
}
