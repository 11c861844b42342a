/*
 * Specialises the batch page-matching dialog for document comparison. The constructor builds a
 * BatchCompareManager from the match manager, and the base class's preparation, batch-run and
 * defaults hooks all pass through to it. In sets mode the Back button is hidden. A sets-mode
 * dialog with exactly one page match also drops the batch prefix from its title and swaps the two
 * flags given to the manager. The output-folder controls are enabled or disabled from the current
 * settings on load and after the advanced dialog is accepted.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Windows.Dialogs.BatchMatch;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
    public class DialogBatchComparePages2 : DialogBatchPageMatchBase2
    {
        public DialogBatchComparePages2(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType, bool pSetsMode = false) : base(pBatchMatchManager, pMatchType)
        {
            // Runs first so the title and button text set below replace the values applied from
            // resources.
            this.InitializeComponent();
            this.Text = Mirilix.Windows.Properties.Resources.StrBatch + " " + Mirilix.Windows.Properties.Resources.StrFeatureBatchCompareDocuments;
            this.buttonEditDefaults.Text = Mirilix.Windows.Properties.Resources.StrAdvancedEllipses;
            this.m_bSetsMode = pSetsMode;
            // Stays false outside sets mode, so there the manager always receives true then false.
            bool flag = false;
            if (this.m_bSetsMode)
            {
                if (pBatchMatchManager.PageMatchList.Count == 1)
                {
                    this.Text = Mirilix.Windows.Properties.Resources.StrFeatureBatchCompareDocuments;
                    flag = true;
                }
                this.buttonBack.Enabled = false;
                this.buttonBack.Visible = false;
            }
            this.compareManager = new BatchCompareManager(pBatchMatchManager, !flag, flag);
        }

        protected override bool DerivedPrepareDMSDocs()
        {
            return this.compareManager.PrepareDMSDocs();
        }

        protected override bool DoBatchOperation()
        {
            return this.compareManager.DoBatchCompare(this);
        }

        protected override void EditDefaults()
        {
            DialogCompareDocsAdvanced dialogCompareDocsAdvanced = new DialogCompareDocsAdvanced(this.compareManager.IsBatchMode, this.m_bSetsMode);
            if (dialogCompareDocsAdvanced.ShowDialog(this) == DialogResult.OK)
            {
                // The manager takes the settings manager's current item, and the output-folder
                // controls are then refreshed to match it.
                this.compareManager.CurrentSettings = Revu.Application.GetComparisonSettingsManager().CurrentItem;
                this.UpdateOutputFolderState();
            }
            // Disposed whether the dialog was accepted or cancelled.
            dialogCompareDocsAdvanced.Dispose();
        }

        protected override void CustomLoadActions()
        {
            this.UpdateOutputFolderState();
        }

        private void UpdateOutputFolderState()
        {
            // With no current settings the controls keep whatever state they had.
            if (this.compareManager.CurrentSettings != null)
            {
                ComparisonSettingsItem.MarkupApplyEnu markupApply = this.compareManager.CurrentSettings.MarkupApply;
                // In batch mode BatchMarkupApply decides instead of MarkupApply.
                if (this.compareManager.IsBatchMode)
                {
                    markupApply = this.compareManager.CurrentSettings.BatchMarkupApply;
                }
                // Any value ordered above NoMarkups disables all three output-folder controls;
                // NoMarkups or lower enables them.
                if (markupApply > ComparisonSettingsItem.MarkupApplyEnu.NoMarkups)
                {
                    this.labelOutputFolder.Enabled = false;
                    this.textBoxOutputFolder.Enabled = false;
                    this.buttonBrowseOutputFolder.Enabled = false;
                    return;
                }
                this.labelOutputFolder.Enabled = true;
                this.textBoxOutputFolder.Enabled = true;
                this.buttonBrowseOutputFolder.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogBatchComparePages2));
            this.groupBoxMatchedPages.SuspendLayout();
            base.SuspendLayout();
            componentResourceManager.ApplyResources(this.listViewMatchedPages, "listViewMatchedPages");
            componentResourceManager.ApplyResources(this.buttonUpNew, "buttonUpNew");
            this.toolTipMatch.SetToolTip(this.buttonUpNew, componentResourceManager.GetString("buttonUpNew.ToolTip"));
            componentResourceManager.ApplyResources(this.buttonDownNew, "buttonDownNew");
            this.toolTipMatch.SetToolTip(this.buttonDownNew, componentResourceManager.GetString("buttonDownNew.ToolTip"));
            componentResourceManager.ApplyResources(this.buttonDeleteCurrent, "buttonDeleteCurrent");
            this.toolTipMatch.SetToolTip(this.buttonDeleteCurrent, componentResourceManager.GetString("buttonDeleteCurrent.ToolTip"));
            componentResourceManager.ApplyResources(this.buttonDownCurrent, "buttonDownCurrent");
            this.toolTipMatch.SetToolTip(this.buttonDownCurrent, componentResourceManager.GetString("buttonDownCurrent.ToolTip"));
            componentResourceManager.ApplyResources(this.buttonUpCurrent, "buttonUpCurrent");
            this.toolTipMatch.SetToolTip(this.buttonUpCurrent, componentResourceManager.GetString("buttonUpCurrent.ToolTip"));
            componentResourceManager.ApplyResources(this.buttonDeleteNew, "buttonDeleteNew");
            this.toolTipMatch.SetToolTip(this.buttonDeleteNew, componentResourceManager.GetString("buttonDeleteNew.ToolTip"));
            componentResourceManager.ApplyResources(this.groupBoxMatchedPages, "groupBoxMatchedPages");
            this.timerRefreshDelay.Enabled = true;
            componentResourceManager.ApplyResources(this.textBoxOutputFolder, "textBoxOutputFolder");
            componentResourceManager.ApplyResources(this.buttonBrowseOutputFolder, "buttonBrowseOutputFolder");
            componentResourceManager.ApplyResources(this.labelOutputFolder, "labelOutputFolder");
            componentResourceManager.ApplyResources(this.buttonEditDefaults, "buttonEditDefaults");
            componentResourceManager.ApplyResources(this.buttonBack, "buttonBack");
            componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
            componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
            componentResourceManager.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Name = "DialogBatchComparePages2";
            this.groupBoxMatchedPages.ResumeLayout(false);
            this.groupBoxMatchedPages.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Created once in the constructor; every override delegates to it.
        /// </summary>
        private BatchCompareManager compareManager;

        private IContainer components;
    }
}
