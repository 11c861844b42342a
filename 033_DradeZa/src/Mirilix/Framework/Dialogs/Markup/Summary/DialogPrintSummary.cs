/*
 * Reuses the PDF summary dialog for printing. It creates print summarizers instead of PDF ones and
 * forces appending and hyperlinks off. Its LoadSettings and SaveSettings call the grandparent
 * versions through BaseLoadSettings and BaseSaveSettings, so DialogPDFSummary's page size,
 * orientation, padding and append preferences are neither loaded nor overwritten here. Only the
 * options this class handles itself are read and stored.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Markup.Summary;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Markup.Summary
{
	public class DialogPrintSummary : DialogPDFSummary
	{
		private IContainer components;

		public DialogPrintSummary()
		{
			this.InitializeComponent();
		}

		public override bool Init(DradeZa.Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
		{
			base.Init(pActiveDocument, pActivePage, pSelectedPages);
			this.Text = Resources.StrPrintMarkupSummary;
			return true;
		}

		protected override string ProgressMessage
		{
			get
			{
				return Resources.StrGeneratingPrintSummary;
			}
		}

		protected override void LoadSettings()
		{
			base.BaseLoadSettings();
			this.checkBoxIncludePageContent.Checked = APreferences.Keg.MarkupSummaryIncludePageContent;
			this.checkBoxIncludeTotals.Checked = APreferences.Keg.MarkupSummaryIncludeTotals;
			// Index 4 is A4 and index 0 is Letter, chosen from the application's unit system
			// rather than from a saved preference.
			this.comboBoxPageSize.SelectedIndex = (APreferences.UnitsAreMetric(APreferences.Keg.ApplicationUnits) ? 4 : 0);
			this.checkBoxUseCurrentColumnWidths.Checked = APreferences.Keg.MarkupSummaryUseCurrentColumnWidths;
			// Set last, because the style change event refills the preview list and sets the
			// orientation.
			this.comboBoxStyle.SelectedIndex = APreferences.Keg.MarkupSummaryStyle;
		}

		protected override void SaveSettings()
		{
			base.BaseSaveSettings();
			APreferences.Keg.MarkupSummaryIncludePageContent = this.checkBoxIncludePageContent.Checked;
			APreferences.Keg.MarkupSummaryIncludeTotals = this.checkBoxIncludeTotals.Checked;
			APreferences.Keg.MarkupSummaryPreviewSize = this.comboBoxPreviewSize.SelectedIndex;
			APreferences.Keg.MarkupSummaryUseCurrentColumnWidths = this.checkBoxUseCurrentColumnWidths.Checked;
			APreferences.Keg.MarkupSummaryStyle = this.comboBoxStyle.SelectedIndex;
		}

		/// <summary>
		/// Mirrors the parent's choice, where style 0 is a list and any other style is a table, but
		/// passes this dialog to the print summarizers.
		/// </summary>
		protected override PDFSummarizer CreatePDFSummarizer(string pFileName, List<int> pPages)
		{
			PDFSummarizer result;
			if (this.comboBoxStyle.SelectedIndex == 0)
			{
				result = new PrintSummarizer(this, this.m_oDockTabMarkup, base.CurrentDocItem.Document, pFileName, pPages);
			}
			else
			{
				result = new PrintTableSummarizer(this, this.m_oDockTabMarkup, base.CurrentDocItem.Document, pFileName, pPages);
			}
			return result;
		}

		/// <summary>
		/// Called after all options are copied, so these values win over whatever the checkboxes
		/// hold.
		/// </summary>
		protected override void OverridePDFSummaryOptions(PDFSummarizer pSummarizer)
		{
			pSummarizer.AppendToCurrentPDF = false;
			pSummarizer.CreateHyperlinks = false;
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogPrintSummary));
			this.groupBoxPDFOptions.SuspendLayout();
			this.numericUpDownPadding.BeginInit();
			this.groupBoxPageRange.SuspendLayout();
			this.groupBoxSummaryOptions.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.checkBoxCreateHyperlinks, "checkBoxCreateHyperlinks");
			componentResourceManager.ApplyResources(this.checkBoxAppendToCurrentPDF, "checkBoxAppendToCurrentPDF");
			componentResourceManager.ApplyResources(this.groupBoxPDFOptions, "groupBoxPDFOptions");
			componentResourceManager.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
			componentResourceManager.ApplyResources(this.labelPageSize, "labelPageSize");
			componentResourceManager.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
			componentResourceManager.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
			componentResourceManager.ApplyResources(this.textBoxTitle, "textBoxTitle");
			componentResourceManager.ApplyResources(this.labelTitle, "labelTitle");
			componentResourceManager.ApplyResources(this.checkBoxIncludePageContent, "checkBoxIncludePageContent");
			componentResourceManager.ApplyResources(this.labelPreviewSize, "labelPreviewSize");
			componentResourceManager.ApplyResources(this.comboBoxPreviewSize, "comboBoxPreviewSize");
			componentResourceManager.ApplyResources(this.checkBoxIncludeTotals, "checkBoxIncludeTotals");
			componentResourceManager.ApplyResources(this.comboBoxStyle, "comboBoxStyle");
			componentResourceManager.ApplyResources(this.labelStyle, "labelStyle");
			componentResourceManager.ApplyResources(this.labelPaddingPercent, "labelPaddingPercent");
			componentResourceManager.ApplyResources(this.numericUpDownPadding, "numericUpDownPadding");
			componentResourceManager.ApplyResources(this.labelPadding, "labelPadding");
			componentResourceManager.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
			componentResourceManager.ApplyResources(this.groupBoxSummaryOptions, "groupBoxSummaryOptions");
			componentResourceManager.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
			componentResourceManager.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
			componentResourceManager.ApplyResources(this.labelPagesOf, "labelPagesOf");
			componentResourceManager.ApplyResources(this.comboBoxPages, "comboBoxPages");
			componentResourceManager.ApplyResources(this.labelPages, "labelPages");
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(this, "$this");
			base.Name = "DialogPrintSummary";
			this.groupBoxPDFOptions.ResumeLayout(false);
			this.groupBoxPDFOptions.PerformLayout();
			this.numericUpDownPadding.EndInit();
			this.groupBoxPageRange.ResumeLayout(false);
			this.groupBoxSummaryOptions.ResumeLayout(false);
			this.groupBoxSummaryOptions.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
