using System;
using System.Windows.Forms;
using Mirilix.Framework.User;
using Mirilix.Windows.Menu;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.User;
using Revu = Mirilix.Windows.Revu;

namespace Mirilix.Windows.Dialogs.BatchSlipsheet
{
    /// <summary>
    /// Wires the batch slip sheet feature and its menu entry into the application.
    /// </summary>
    public class BatchSlipsheetManager
    {
        public const string DocumentBatchSlipsheetPages = "Document.BatchSlipsheetPages";

        public BatchSlipsheetManager(FeatureManager pFeatureManager, MenuManager pMenuManager)
        {
            // The menu entry is built from the feature, so the feature must be registered first.
            pFeatureManager.RegisterLockedInViewMode(DocumentBatchSlipsheetPages, Features.FeatureBatchSlipSheet,
                "ReplacePages", (sender, e) => Revu.Application.DocumentBatchSlipSheetPages(), Array.Empty<Keys>());

            var item = (NorraReltripMenuItem)pFeatureManager[DocumentBatchSlipsheetPages].BuildMenuItem();
            pMenuManager.EmplaceMenu(MenuManager.BatchSlipSheetMenuKey, item);
        }
    }
}
