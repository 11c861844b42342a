/*
 * Batch slip-sheet dialog that adds mode, copy-markups, flatten and stamp options to the
 * page-matching dialog it extends. It runs the chosen operation through a SlipSheetManager. It has
 * two modes chosen by constructor. The plain constructor loads the options from APreferences.Keg,
 * and DoBatchOperation saves them back before running the prepend or replace path. The sets
 * constructor hides the options and shows a copy/stamp question with Cancel relabelled Skip; its
 * stored flags drive both document preparation and the skip-all path. DerivedPrepareDMSDocs and
 * DoBatchOperation are overrides, and m_bSetsMode selects the branch in each.
 */
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.SlipSheet
{
	public class DialogBatchSlipSheet2 : DialogBatchPageMatchBase2
	{
		/// <summary>
		/// Built in each constructor; its second argument is true only for the sets constructor.
		/// </summary>
		private SlipSheetManager m_oSlipSheetManager;

		/// <summary>
		/// This field and m_bStampRevisions stay false except in the sets constructor, and only
		/// DerivedPrepareDMSDocs reads them.
		/// </summary>
		private bool m_bCopyMarkups;

		private bool m_bStampRevisions;

		private IContainer components;

		private GroupBox groupBoxSlipSheet;

		private ComboBox comboBoxSlipSheetMode;

		private Label labelCopyMarkupsStampRevisions;

		private CheckBox checkBoxStampSuperseded;

		private CheckBox checkBoxCopyMarkups;

		private CheckBox checkBoxFlattenAfterCopy;

		private CheckBox checkBoxUnflattenBeforeCopy;

		private Label labelSelectSkip;

		public DialogBatchSlipSheet2(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType) : base(pBatchMatchManager, pMatchType)
		{
			this.InitializeComponent();
			base.Text = string.Concat(Resources.StrBatch, " ", Resources.StrFeatureBatchSlipsheetPages);
			// Drops the second of the three designer items, so index 1 now holds the former third
			// item. Math.Min keeps a stored value inside that range: a stored 2 becomes 1, while 0
			// stays 0.
			this.comboBoxSlipSheetMode.Items.RemoveAt(1);
			this.comboBoxSlipSheetMode.SelectedIndex = Math.Min(APreferences.Keg.BatchMatchSlipSheetMode, 1);
			// CheckedChanged fires only if the value changes, so an unchecked preference leaves
			// the flatten boxes with their resource-set Enabled state.
			this.checkBoxCopyMarkups.Checked = APreferences.Keg.BatchMatchSlipSheetCopyMarkups;
			this.checkBoxUnflattenBeforeCopy.Checked = APreferences.Keg.BatchMatchSlipSheetUnflattenBeforeCopy;
			this.checkBoxFlattenAfterCopy.Checked = APreferences.Keg.BatchMatchSlipSheetFlattenAfterCopy;
			this.checkBoxStampSuperseded.Checked = APreferences.Keg.BatchMatchSlipSheetStampRevisions;
			this.m_oSlipSheetManager = new SlipSheetManager(pBatchMatchManager, false, false, false, false, false);
			this.m_bSetsMode = false;
			this.m_bCopyMarkups = false;
			this.m_bStampRevisions = false;
			this.buttonEditDefaults.Visible = false;
			this.buttonBrowseOutputFolder.Visible = false;
			this.textBoxOutputFolder.Visible = false;
			this.labelOutputFolder.Visible = false;
		}

		public DialogBatchSlipSheet2(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType, bool pCopyMarkups, bool pUnflattenBeforeCopy, bool pFlattenAfterCopy, bool pStampRevisions) : base(pBatchMatchManager, pMatchType)
		{
			this.InitializeComponent();
			// No preference values are loaded in this mode, because the options group is hidden
			// and disabled below.
			base.Text = Resources.StrCopyMarkupsTitle;
			this.buttonCancel.Text = Resources.StrSkip;
			this.labelCopyMarkupsStampRevisions.Visible = true;
			this.labelSelectSkip.Visible = true;
			// If neither flag is set, the label keeps the text applied from resources.
			if (pCopyMarkups && pStampRevisions)
			{
				this.labelCopyMarkupsStampRevisions.Text = Resources.StrCopyMarkupsAndStampQuestion;
			}
			else if (pCopyMarkups)
			{
				this.labelCopyMarkupsStampRevisions.Text = Resources.StrCopyMarkupsToNewRevisionsQuestion;
			}
			else if (pStampRevisions)
			{
				this.labelCopyMarkupsStampRevisions.Text = Resources.StrStampPreviousSupercededQuestion;
			}
			this.m_oSlipSheetManager = new SlipSheetManager(pBatchMatchManager, true, pCopyMarkups, pUnflattenBeforeCopy, pFlattenAfterCopy, pStampRevisions);
			this.m_bSetsMode = true;
			this.m_bCopyMarkups = pCopyMarkups;
			this.m_bStampRevisions = pStampRevisions;
			this.buttonBack.Enabled = false;
			this.buttonBack.Visible = false;
			this.groupBoxSlipSheet.Visible = false;
			this.groupBoxSlipSheet.Enabled = false;
			this.buttonEditDefaults.Visible = false;
			this.buttonBrowseOutputFolder.Visible = false;
			this.textBoxOutputFolder.Visible = false;
			this.labelOutputFolder.Visible = false;
		}

		protected override void CustomLoadActions()
		{
			if (LocalizationUtil.IsInternational)
			{
				this.groupBoxSlipSheet.Width = this.groupBoxMatchedPages.Width;
			}
		}

		protected override bool DerivedPrepareDMSDocs()
		{
			// Page counts are cleared before preparing. Outside sets mode, the stamp argument is
			// true and the copy argument is false.
			this.m_oBatchMatchManager.ResetCurrentDocPageCounts(null);
			this.m_oBatchMatchManager.ResetNewDocPageCounts(null);
			bool flag = true;
			bool flag1 = false;
			if (this.m_bSetsMode)
			{
				flag = this.m_bStampRevisions;
				flag1 = this.m_bCopyMarkups;
			}
			return this.m_oBatchMatchManager.PrepareDMSDocs(flag, flag1);
		}

		protected override bool DoBatchOperation()
		{
			if (this.m_bSetsMode)
			{
				// In sets mode, OK does not read the hidden options and delegates to the manager's
				// skip-all handling.
				return this.m_oSlipSheetManager.HandleSkipAllRemaining();
			}
			// Preferences are saved before the operation, so they persist even when it returns
			// false.
			APreferences.Keg.BatchMatchSlipSheetMode = this.comboBoxSlipSheetMode.SelectedIndex;
			APreferences.Keg.BatchMatchSlipSheetCopyMarkups = this.checkBoxCopyMarkups.Checked;
			APreferences.Keg.BatchMatchSlipSheetUnflattenBeforeCopy = this.checkBoxUnflattenBeforeCopy.Checked;
			APreferences.Keg.BatchMatchSlipSheetFlattenAfterCopy = this.checkBoxFlattenAfterCopy.Checked;
			APreferences.Keg.BatchMatchSlipSheetStampRevisions = this.checkBoxStampSuperseded.Checked;
			this.m_oBatchMatchManager.SlipSheetMode = this.GetSlipSheetMode();
			switch (this.GetSlipSheetMode())
			{
				case BatchSlipSheetModeEnu.PrependCurrentRevisions:
					return this.m_oSlipSheetManager.HandleBatchMatchSlipSheetCopyMarkups(this.checkBoxStampSuperseded.Checked, this.checkBoxCopyMarkups.Checked, this.checkBoxUnflattenBeforeCopy.Checked, this.checkBoxFlattenAfterCopy.Checked);
				case BatchSlipSheetModeEnu.ReplaceCurrentRevisions:
					return this.m_oSlipSheetManager.HandleBatchMatchSlipSheetReplace(this.checkBoxCopyMarkups.Checked, this.checkBoxUnflattenBeforeCopy.Checked, this.checkBoxFlattenAfterCopy.Checked);
				// Any other index returns false without running an operation.
				default:
					return false;
			}
		}

		private BatchSlipSheetModeEnu GetSlipSheetMode()
		{
			// A straight cast of the combo position. Positions count after the RemoveAt in the
			// plain constructor, so item order must match the enum values the switch expects.
			BatchSlipSheetModeEnu currentIndex = (BatchSlipSheetModeEnu)this.comboBoxSlipSheetMode.SelectedIndex;
			return currentIndex;
		}

		private void HandleCopyMarkupsChange(object sender, EventArgs e)
		{
			this.checkBoxFlattenAfterCopy.Enabled = this.checkBoxCopyMarkups.Checked;
			this.checkBoxUnflattenBeforeCopy.Enabled = this.checkBoxCopyMarkups.Checked;
		}

		private void handleSlipSheetModeChange(object sender, EventArgs e)
		{
			// Stamping is offered only when the mode is not replace. Setting SelectedIndex in the
			// constructor also runs this handler, which sets the initial visibility.
			if (this.GetSlipSheetMode() == BatchSlipSheetModeEnu.ReplaceCurrentRevisions)
			{
				this.checkBoxStampSuperseded.Visible = false;
				return;
			}
			this.checkBoxStampSuperseded.Visible = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each SetChildIndex call to 0 moves that control to the front. Later calls end up in
		/// front of earlier ones, so labelSelectSkip finishes front-most.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogBatchSlipSheet2));
			this.groupBoxSlipSheet = new GroupBox();
			this.checkBoxFlattenAfterCopy = new CheckBox();
			this.checkBoxUnflattenBeforeCopy = new CheckBox();
			this.checkBoxStampSuperseded = new CheckBox();
			this.checkBoxCopyMarkups = new CheckBox();
			this.comboBoxSlipSheetMode = new ComboBox();
			this.labelCopyMarkupsStampRevisions = new Label();
			this.labelSelectSkip = new Label();
			this.groupBoxMatchedPages.SuspendLayout();
			this.groupBoxSlipSheet.SuspendLayout();
			base.SuspendLayout();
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
			this.timerRefreshDelay.Enabled = true;
			componentResourceManager.ApplyResources(this.textBoxOutputFolder, "textBoxOutputFolder");
			componentResourceManager.ApplyResources(this.buttonBrowseOutputFolder, "buttonBrowseOutputFolder");
			componentResourceManager.ApplyResources(this.labelOutputFolder, "labelOutputFolder");
			componentResourceManager.ApplyResources(this.buttonEditDefaults, "buttonEditDefaults");
			componentResourceManager.ApplyResources(this.buttonBack, "buttonBack");
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(this.groupBoxSlipSheet, "groupBoxSlipSheet");
			this.groupBoxSlipSheet.Controls.Add(this.checkBoxFlattenAfterCopy);
			this.groupBoxSlipSheet.Controls.Add(this.checkBoxUnflattenBeforeCopy);
			this.groupBoxSlipSheet.Controls.Add(this.checkBoxStampSuperseded);
			this.groupBoxSlipSheet.Controls.Add(this.checkBoxCopyMarkups);
			this.groupBoxSlipSheet.Controls.Add(this.comboBoxSlipSheetMode);
			this.groupBoxSlipSheet.Name = "groupBoxSlipSheet";
			this.groupBoxSlipSheet.TabStop = false;
			componentResourceManager.ApplyResources(this.checkBoxFlattenAfterCopy, "checkBoxFlattenAfterCopy");
			this.checkBoxFlattenAfterCopy.Name = "checkBoxFlattenAfterCopy";
			this.checkBoxFlattenAfterCopy.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.checkBoxUnflattenBeforeCopy, "checkBoxUnflattenBeforeCopy");
			this.checkBoxUnflattenBeforeCopy.Name = "checkBoxUnflattenBeforeCopy";
			this.checkBoxUnflattenBeforeCopy.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.checkBoxStampSuperseded, "checkBoxStampSuperseded");
			this.checkBoxStampSuperseded.Name = "checkBoxStampSuperseded";
			this.checkBoxStampSuperseded.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.checkBoxCopyMarkups, "checkBoxCopyMarkups");
			this.checkBoxCopyMarkups.Name = "checkBoxCopyMarkups";
			this.checkBoxCopyMarkups.UseVisualStyleBackColor = true;
			this.checkBoxCopyMarkups.CheckedChanged += new EventHandler(this.HandleCopyMarkupsChange);
			this.comboBoxSlipSheetMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxSlipSheetMode.FormattingEnabled = true;
			this.comboBoxSlipSheetMode.Items.AddRange(new object[] { componentResourceManager.GetString("comboBoxSlipSheetMode.Items"), componentResourceManager.GetString("comboBoxSlipSheetMode.Items1"), componentResourceManager.GetString("comboBoxSlipSheetMode.Items2") });
			componentResourceManager.ApplyResources(this.comboBoxSlipSheetMode, "comboBoxSlipSheetMode");
			this.comboBoxSlipSheetMode.Name = "comboBoxSlipSheetMode";
			this.comboBoxSlipSheetMode.SelectedIndexChanged += new EventHandler(this.handleSlipSheetModeChange);
			componentResourceManager.ApplyResources(this.labelCopyMarkupsStampRevisions, "labelCopyMarkupsStampRevisions");
			this.labelCopyMarkupsStampRevisions.Name = "labelCopyMarkupsStampRevisions";
			componentResourceManager.ApplyResources(this.labelSelectSkip, "labelSelectSkip");
			this.labelSelectSkip.Name = "labelSelectSkip";
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.labelSelectSkip);
			base.Controls.Add(this.groupBoxSlipSheet);
			base.Controls.Add(this.labelCopyMarkupsStampRevisions);
			base.Name = "DialogBatchSlipSheet2";
			base.Controls.SetChildIndex(this.buttonBack, 0);
			base.Controls.SetChildIndex(this.buttonEditDefaults, 0);
			base.Controls.SetChildIndex(this.labelOutputFolder, 0);
			base.Controls.SetChildIndex(this.buttonBrowseOutputFolder, 0);
			base.Controls.SetChildIndex(this.textBoxOutputFolder, 0);
			base.Controls.SetChildIndex(this.groupBoxMatchedPages, 0);
			base.Controls.SetChildIndex(this.buttonOK, 0);
			base.Controls.SetChildIndex(this.buttonCancel, 0);
			base.Controls.SetChildIndex(this.labelCopyMarkupsStampRevisions, 0);
			base.Controls.SetChildIndex(this.groupBoxSlipSheet, 0);
			base.Controls.SetChildIndex(this.labelSelectSkip, 0);
			this.groupBoxMatchedPages.ResumeLayout(false);
			this.groupBoxMatchedPages.PerformLayout();
			this.groupBoxSlipSheet.ResumeLayout(false);
			this.groupBoxSlipSheet.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
