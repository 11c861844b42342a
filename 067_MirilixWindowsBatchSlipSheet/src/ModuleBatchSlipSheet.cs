/*
 * Plugs one batch slip-sheet command into the host application. Validate sets up the resource
 * manager and accepts the module only for two values of Redline.Core.BestCode. RegisterFeatures
 * stores the command under DocumentBatchSlipsheetPages, and Initialize later fetches it by that
 * same key to build its menu item, so registration must come before initialization.
 */
using System;
using System.Windows.Forms;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Modules;
using Mirilix.Windows.User;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Utilities.UI.Support;
using Redline;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.BatchSlipSheet.Properties;

namespace Mirilix.Windows.BatchSlipSheet
{
    public class ModuleBatchSlipSheet : AModule
    {
        public const string DocumentBatchSlipsheetPages = "Document.BatchSlipsheetPages";

        public override bool Validate()
        {
            // Initialize HighResResourceManager
            HighResResourceManager.Initialize(typeof(Resources), "Mirilix.Windows.BatchSlipSheet.Properties.Resources");
            // Resources are initialized before this check, so they are set up even when the module
            // is rejected.
            return Redline.Core.BestCode == 370 || Redline.Core.BestCode == 400;
        }

        public override string Name
        {
            get { return "BatchSlipSheet"; }
        }

        public override void RegisterFeatures(FeatureManager pFeatureManager)
        {
            // The empty key array gives the command no keyboard shortcut, and invoking it calls
            // DocumentBatchSlipSheetPages.
            pFeatureManager.RegisterLockedInViewMode(ModuleBatchSlipSheet.DocumentBatchSlipsheetPages, Features.FeatureBatchSlipSheet,
                "ReplacePages", (sender, e) => Revu.Application.DocumentBatchSlipSheetPages(), Array.Empty<Keys>());
        }

        public override void RegisterDockTabs(DockTabs dockTabs)
        {
        }

        public override void RegisterInteractions(InputManager pInputManager)
        {
        }

        public override void RefreshDisplay()
        {
        }

        public override void Initialize()
        {
            var featureManager = Redline.Core.FeatureManager;

            var item = ((AFeature) featureManager[DocumentBatchSlipsheetPages]).BuildMenuItem();
            // Casting through object lets the built item be passed as a NorraReltripMenuItem.
            Revu.Application.MenuManager.EmplaceMenu(MenuManager.BatchSlipSheetMenuKey, (NorraReltripMenuItem) (object) item);
        }
    }
}
