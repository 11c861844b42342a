using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using BatchOperationEnu = Mirilix.Windows.Dialogs.PagesManagement.BatchOperationEnu;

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
            _title = DialogBatchPageMatchAdvanced.TitleOf(pBatchOperation);
            MatchField = DialogBatchPageMatchAdvanced.MatchFieldOf(pBatchMatchType, string.Empty);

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
