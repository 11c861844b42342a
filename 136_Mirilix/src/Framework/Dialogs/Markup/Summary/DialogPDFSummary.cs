/*
 * Dialog that collects the options for a PDF markup summary, loads them from and saves them to
 * APreferences.Keg, and builds the summarizer that produces the output. LoadSettings fills the
 * controls. The change handlers keep dependent controls consistent through InitPreviewSizes,
 * UpdateTitle and RefreshDisplay. buttonOK_Click turns the chosen pages and options into a
 * PDFSummarizer or PDFTableSummarizer, saves the settings and hands the summarizer to
 * ProcessSummary. Derived dialogs can supply a different summarizer through CreatePDFSummarizer
 * and adjust its options through OverridePDFSummaryOptions before generation starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Mirilix.Properties;
using DradeZa;
using Mirilix.Framework.Tabs.Markup.Summary;

namespace Mirilix.Framework.Dialogs.Markup.Summary
{
	/// <summary>
	/// Summary of Pdf markup. 
	/// </summary>
	public class DialogPDFSummary : DialogMarkupSummary
	{
		/// <summary>
		/// Append preference as read in LoadSettings; SaveSettings writes it back unchanged when
		/// the checkbox was forced off, so a document that cannot be appended to does not overwrite
		/// the stored choice.
		/// </summary>
		private bool m_bSavedAppendToCurrentPDF;
		/// <summary>
		/// Document passed to Init, used only to build the title; it is null until Init runs.
		/// </summary>
		private Document m_oActiveDocument;
		private IContainer components;
		public System.Windows.Forms.CheckBox checkBoxCreateHyperlinks;
		public System.Windows.Forms.CheckBox checkBoxAppendToCurrentPDF;
		public System.Windows.Forms.GroupBox groupBoxPDFOptions;
		public System.Windows.Forms.ComboBox comboBoxPageSize;
		public System.Windows.Forms.Label labelPageSize;
		public System.Windows.Forms.RadioButton radioButtonLandscape;
		public System.Windows.Forms.RadioButton radioButtonPortrait;
		public System.Windows.Forms.TextBox textBoxTitle;
		public System.Windows.Forms.Label labelTitle;
		public System.Windows.Forms.CheckBox checkBoxIncludePageContent;
		public System.Windows.Forms.Label labelPreviewSize;
		public System.Windows.Forms.ComboBox comboBoxPreviewSize;
		public System.Windows.Forms.CheckBox checkBoxIncludeTotals;
		public System.Windows.Forms.ComboBox comboBoxStyle;
		public System.Windows.Forms.Label labelStyle;
		public System.Windows.Forms.CheckBox checkBoxUseCurrentColumnWidths;
		public System.Windows.Forms.Button buttonMargins;
		protected System.Windows.Forms.Label labelPaddingPercent;
		protected System.Windows.Forms.NumericUpDown numericUpDownPadding;
		protected System.Windows.Forms.Label labelPadding;
		protected System.Windows.Forms.CheckBox checkBoxIncludeCaptureMedia;
		protected System.Windows.Forms.CheckBox checkBoxAttachMedia;

		/// <summary>
		/// DialogPDFSummary constructor
		/// </summary>
		public DialogPDFSummary()
		{
			m_oActiveDocument = null;

			InitializeComponent();
		}

		/// <summary>
		/// Initialize dialog with active document, active page, and list of selected pages.
		/// </summary>
		/// <param name="pActiveDocument">
		/// Active document. 
		/// </param>
		/// <param name="pActivePage">
		/// Active page. 
		/// </param>
		/// <param name="pSelectedPages">
		/// Selected pages to summarze. 
		/// </param>
		/// <returns>
		/// Returns true is initialization was successful. 
		/// </returns>
		public override bool Init(Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
		{
			// Stored before anything else so UpdateTitle, called below, has a document whose
			// FileName it can read.
			this.m_oActiveDocument = pActiveDocument;

			// First call the base to initialize the pages
			base.Init(pActiveDocument, pActivePage, pSelectedPages);

			this.Text = Resources.StrPDFSummary;

			UpdateTitle();
			RefreshDisplay();

			return true;
		}

		private void InitPreviewSizes()
		{
			comboBoxPreviewSize.Items.Clear();
			comboBoxPreviewSize.Items.Add(Resources.StrSmall);
			comboBoxPreviewSize.Items.Add(Resources.StrMedium);
			comboBoxPreviewSize.Items.Add(Resources.StrLarge);
			// The extra "None" entry lands at index 3 and exists only for style 1; RefreshDisplay
			// and buttonOK_Click treat index 3 as that entry.
			if (comboBoxStyle.SelectedIndex == 1)
			{
				comboBoxPreviewSize.Items.Add(Resources.StrNone);
			}
			// A saved index that the current list cannot hold falls back to 0; for example, a
			// saved 3 with style 0 (three items) selects index 0.
			if (APreferences.Keg.MarkupSummaryPreviewSize >= comboBoxPreviewSize.Items.Count)
			{
				comboBoxPreviewSize.SelectedIndex = 0;
			}
			else
			{
				comboBoxPreviewSize.SelectedIndex = APreferences.Keg.MarkupSummaryPreviewSize;
			}
		}

		private void UpdateTitle()
		{
			string sTitle = Resources.StrMarkupSummary;
			if (checkBoxAppendToCurrentPDF.Checked)
			{
				textBoxTitle.Text = sTitle;
			}
			else
			{
				// Not appending to the current doc so prepend the doc name
				textBoxTitle.Text = System.IO.Path.GetFileName(m_oActiveDocument.FileName) + " " + sTitle;
			}
		}

		protected void BaseLoadSettings()
		{
			base.LoadSettings();
		}

		protected override void LoadSettings()
		{
			BaseLoadSettings();

			// The preference is kept even when the checkbox is disabled below, so it survives for
			// documents that do allow appending.
			m_bSavedAppendToCurrentPDF = APreferences.Keg.MarkupSummaryAppendToCurrentPDF;
			// Disable the append to current PDF because :
			// 1) Current PDF is remote : RemotePDF doesn't support AssembleDocument
			// 2) Current PDF has Security that doesn't allow AssembleDocument
			if (CurrentDocItem.Document.IsRemote || !CurrentDocItem.Document.DocSecurityFlags.CanAssembleDocument)
			{
				checkBoxAppendToCurrentPDF.Checked = false;
				checkBoxAppendToCurrentPDF.Enabled = false;
			}
			else
			{
				checkBoxAppendToCurrentPDF.Checked = m_bSavedAppendToCurrentPDF;
			}

			checkBoxUseCurrentColumnWidths.Checked = APreferences.Keg.MarkupSummaryUseCurrentColumnWidths;
			checkBoxCreateHyperlinks.Checked = APreferences.Keg.MarkupSummaryCreateHyperlinks;
			checkBoxIncludePageContent.Checked = APreferences.Keg.MarkupSummaryIncludePageContent;
			// Stored as a fraction and shown as a percent, so 0.25 becomes 25; the result must lie
			// within the control's 10 to 90 range, because NumericUpDown rejects a Value outside
			// Minimum and Maximum.
			numericUpDownPadding.Value = new decimal(APreferences.Keg.MarkupSummaryContentPadding * 100f);
			checkBoxIncludeTotals.Checked = APreferences.Keg.MarkupSummaryIncludeTotals;
			checkBoxIncludeCaptureMedia.Checked = APreferences.Keg.MarkupSummaryIncludeCatpureMediaAddendum;
			checkBoxAttachMedia.Checked = APreferences.Keg.MarkupSummaryAttachMediaAsLinked;
			// Changing the index fires comboBoxStyle_SelectedIndexChanged, which rebuilds the
			// preview sizes and forces an orientation; the orientation lines that follow must come
			// after this to restore the saved orientation.
			comboBoxStyle.SelectedIndex = APreferences.Keg.MarkupSummaryStyle;
			comboBoxPageSize.SelectedIndex = APreferences.Keg.MarkupSummaryPageSize;
			int nOrientation = APreferences.Keg.MarkupSummaryOrientation;
			// Any value other than 0 selects landscape.
			radioButtonPortrait.Checked = nOrientation == 0;
			radioButtonLandscape.Checked = !(nOrientation == 0);
		}

		protected void BaseSaveSettings()
		{
			base.SaveSettings();
		}

		protected override void SaveSettings()
		{
			BaseSaveSettings();

			// Same condition as in LoadSettings, so the stored preference changes only when the
			// user could actually change the checkbox.
			if (CurrentDocItem.Document.IsRemote || !CurrentDocItem.Document.DocSecurityFlags.CanAssembleDocument)
			{
				APreferences.Keg.MarkupSummaryAppendToCurrentPDF = m_bSavedAppendToCurrentPDF;
			}
			else
			{
				APreferences.Keg.MarkupSummaryAppendToCurrentPDF = checkBoxAppendToCurrentPDF.Checked;
			}

			APreferences.Keg.MarkupSummaryUseCurrentColumnWidths = checkBoxUseCurrentColumnWidths.Checked;
			APreferences.Keg.MarkupSummaryCreateHyperlinks = checkBoxCreateHyperlinks.Checked;
			APreferences.Keg.MarkupSummaryIncludePageContent = checkBoxIncludePageContent.Checked;
			// Converts the percent back to a fraction, for example 25 to 0.25.
			APreferences.Keg.MarkupSummaryContentPadding = decimal.ToSingle(numericUpDownPadding.Value) / 100f;
			APreferences.Keg.MarkupSummaryIncludeTotals = checkBoxIncludeTotals.Checked;
			APreferences.Keg.MarkupSummaryIncludeCatpureMediaAddendum = checkBoxIncludeCaptureMedia.Checked;
			APreferences.Keg.MarkupSummaryAttachMediaAsLinked = checkBoxAttachMedia.Checked;
			APreferences.Keg.MarkupSummaryStyle = comboBoxStyle.SelectedIndex;
			APreferences.Keg.MarkupSummaryPreviewSize = comboBoxPreviewSize.SelectedIndex;
			APreferences.Keg.MarkupSummaryPageSize = comboBoxPageSize.SelectedIndex;
			APreferences.Keg.MarkupSummaryOrientation = (radioButtonPortrait.Checked ? 0 : 1);
		}

		protected override string ProgressMessage
		{
			get
			{
				return Resources.StrGeneratingPDFSummary;
			}
		}

		/// <summary>
		/// Create PDF summarizer. Called by buttonOK_Click(). 
		/// </summary>
		/// <param name="pFileName">
		/// Output file name
		/// </param>
		/// <param name="pPages">
		/// Pages listed in the summary
		/// </param>
		/// <returns>
		/// PDFSummarizer to use for creating summary
		/// </returns>
		protected virtual PDFSummarizer CreatePDFSummarizer(string pFileName, List<int> pPages)
		{
			// Index 0 gives the plain summarizer; every other style gives the table summarizer.
			if (comboBoxStyle.SelectedIndex == 0)
			{
				return new PDFSummarizer(this, m_oDockTabMarkup, CurrentDocItem.Document, pFileName, pPages);
			}
			else
			{
				return new PDFTableSummarizer(this, m_oDockTabMarkup, CurrentDocItem.Document, pFileName, pPages);
			}
		}

		private RectangleF GetMargins()
		{
			float width;
			float height;
			GetPageDimensions(out width, out height);

			// Caps the top margin at the page height divided by 72; for example, a height of 792
			// caps it at 11. The other three margins pass through from preferences unchanged.
			float fTopMarginPt = Math.Min(height / 72.0f, APreferences.Keg.MarkupSummaryTopMargin);

			return new RectangleF(
				APreferences.Keg.MarkupSummaryLeftMargin,
				fTopMarginPt,
				APreferences.Keg.MarkupSummaryRightMargin,
				APreferences.Keg.MarkupSummaryBottomMargin);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			Document doc = CurrentDocItem.Document;
			// Output name is the document name without its extension plus "_", the resource word
			// and ".pdf"; for example, plan.pdf gives "plan_" + StrSummary + ".pdf".
			string fileName = Path.GetFileNameWithoutExtension(doc.FileName) + "_" + Resources.StrSummary + ".pdf";

			// A null list means every page; indices are built from 0 to the page count minus one.
			List<int> pagesList = GetPagesList();
			if (pagesList == null)
			{
				// Select all pages the doc.
				pagesList = new List<int>();
				int nTotalPages = doc.DocCatalog.Pages.Count;
				for (int nPage = 0; nPage < nTotalPages; ++nPage)
				{
					pagesList.Add(nPage);
				}
			}

			if (pagesList.Count == 0)
			{
				DialogMessage dlgMsg = new DialogMessage(DialogMessage.DialogMessageEnum.Msg);
				dlgMsg.Statement = Resources.StrErrNoPagesToSummarize;
				dlgMsg.ShowDialog(this);
				dlgMsg.Dispose();
				// Resetting DialogResult to None keeps the dialog open after the message so the
				// user can pick another range.
				DialogResult = DialogResult.None;
				return;
			}

			PDFSummarizer summarizer = CreatePDFSummarizer(fileName, pagesList);

			// Options here should always be the same regardless of derived settings.
			summarizer.ExcludeFilteredMarkups = checkBoxExcludeFilteredMarkups.Checked;
			summarizer.ExcludeHiddenColumns = checkBoxExcludeHiddenColumns.Checked;
			summarizer.Margins = GetMargins();
			summarizer.AppendToCurrentPDF = checkBoxAppendToCurrentPDF.Checked;
			summarizer.UseCurrentColumnWidths = checkBoxUseCurrentColumnWidths.Checked;
			summarizer.CreateHyperlinks = checkBoxCreateHyperlinks.Checked;
			summarizer.IncludePageContent = checkBoxIncludePageContent.Checked;
			summarizer.ContentPadding = Decimal.ToSingle(numericUpDownPadding.Value) / 100f;
			summarizer.IncludeTotals = checkBoxIncludeTotals.Checked;
			summarizer.IncludeCaptureMediaAddendum = checkBoxIncludeCaptureMedia.Checked;
			summarizer.AttachMediaAsLinked = checkBoxAttachMedia.Checked;

			// Index 3 is the "None" entry that only style 1 offers; it turns off markup previews
			// and leaves PreviewFactor unset here.
			switch (comboBoxPreviewSize.SelectedIndex)
			{
			case 1:
				summarizer.PreviewFactor = 1.5f;
				break;
			case 2:
				summarizer.PreviewFactor = 2.0f;
				break;
			case 3:
				summarizer.ShowMarkups = false;
				break;
			case 0:
			default:
				summarizer.PreviewFactor = 1.0f;
				break;
			}

			summarizer.Title = textBoxTitle.Text;

			{
				float width;
				float height;
				GetPageDimensions(out width, out height);
				summarizer.Width = width;
				summarizer.Height = height;
				// Runs after every option above is set, so a derived dialog's changes take
				// precedence over them.
				OverridePDFSummaryOptions(summarizer);
				m_oSummarizer = summarizer;
				// Settings are persisted before generation starts, with the same values just
				// copied into the summarizer.
				SaveSettings();
				ProcessSummary();
			}
		}

		private void GetPageDimensions(out float pWidth, out float pHeight)
		{
			APreferences.Keg.GetReportPageDimensions(comboBoxPageSize.SelectedIndex, radioButtonLandscape.Checked, out pWidth, out pHeight);
		}

		protected virtual void OverridePDFSummaryOptions(PDFSummarizer pSummarizer)
		{
		}

		protected override void RefreshDisplay()
		{
			// Hyperlinks are possible only when appending to the current PDF and markups are shown
			// (preview index below 3); a disabled checkbox is also cleared so it cannot reach the
			// summarizer.
			checkBoxCreateHyperlinks.Enabled = checkBoxAppendToCurrentPDF.Checked && comboBoxPreviewSize.SelectedIndex < 3;
			if (!checkBoxCreateHyperlinks.Enabled)
			{
				checkBoxCreateHyperlinks.Checked = false;
			}
			checkBoxAttachMedia.Enabled = checkBoxIncludeCaptureMedia.Checked;
		}

		private void checkBoxAppendToCurrentPDF_CheckedChanged(object sender, EventArgs e)
		{
			// Checking append turns hyperlinks on by default when previews are shown; unchecking
			// it leaves RefreshDisplay to disable and clear them.
			if (checkBoxAppendToCurrentPDF.Checked && comboBoxPreviewSize.SelectedIndex < 3)
			{
				checkBoxCreateHyperlinks.Checked = true;
			}

			UpdateTitle();
			RefreshDisplay();
		}

		private void comboBoxStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			InitPreviewSizes();

			// Style 0 switches to portrait and any other style to landscape, overriding the
			// current radio choice.
			if (comboBoxStyle.SelectedIndex == 0)
			{
				radioButtonPortrait.Checked = true;
			}
			else
			{
				radioButtonLandscape.Checked = true;
			}
			// Column widths apply only to style 1, so the option is hidden for the other style.
			checkBoxUseCurrentColumnWidths.Visible = comboBoxStyle.SelectedIndex == 1;
		}

		private void comboBoxPreviewSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefreshDisplay();
		}

		private void buttonMargins_Click(object sender, EventArgs e)
		{
			float pageWidth;
			float pageHeight;
			GetPageDimensions(out pageWidth, out pageHeight);
			// The margins dialog gets the current page height; nothing is read back from it here,
			// since GetMargins reads the margins from APreferences.Keg when OK is clicked.
			DialogPDFSummaryMargins dlg = new DialogPDFSummaryMargins(pageHeight);
			dlg.ShowDialog(this);
			dlg.Dispose();
		}

		private void checkBoxIncludeCaptureMedia_CheckedChanged(object sender, EventArgs e)
		{
			RefreshDisplay();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPDFSummary));
			this.groupBoxPDFOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxAttachMedia = new System.Windows.Forms.CheckBox();
			this.checkBoxIncludeCaptureMedia = new System.Windows.Forms.CheckBox();
			this.labelPaddingPercent = new System.Windows.Forms.Label();
			this.numericUpDownPadding = new System.Windows.Forms.NumericUpDown();
			this.labelPadding = new System.Windows.Forms.Label();
			this.buttonMargins = new System.Windows.Forms.Button();
			this.checkBoxUseCurrentColumnWidths = new System.Windows.Forms.CheckBox();
			this.comboBoxStyle = new System.Windows.Forms.ComboBox();
			this.labelStyle = new System.Windows.Forms.Label();
			this.checkBoxIncludeTotals = new System.Windows.Forms.CheckBox();
			this.labelPreviewSize = new System.Windows.Forms.Label();
			this.comboBoxPreviewSize = new System.Windows.Forms.ComboBox();
			this.checkBoxIncludePageContent = new System.Windows.Forms.CheckBox();
			this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
			this.labelPageSize = new System.Windows.Forms.Label();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.checkBoxCreateHyperlinks = new System.Windows.Forms.CheckBox();
			this.checkBoxAppendToCurrentPDF = new System.Windows.Forms.CheckBox();
			this.groupBoxPageRange.SuspendLayout();
			this.groupBoxSummaryOptions.SuspendLayout();
			this.groupBoxPDFOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPadding)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxPageRange
			// 
			resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
			// 
			// comboBoxPages
			// 
			resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// groupBoxPDFOptions
			// 
			resources.ApplyResources(this.groupBoxPDFOptions, "groupBoxPDFOptions");
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxAttachMedia);
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxIncludeCaptureMedia);
			this.groupBoxPDFOptions.Controls.Add(this.labelPaddingPercent);
			this.groupBoxPDFOptions.Controls.Add(this.numericUpDownPadding);
			this.groupBoxPDFOptions.Controls.Add(this.labelPadding);
			this.groupBoxPDFOptions.Controls.Add(this.buttonMargins);
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxUseCurrentColumnWidths);
			this.groupBoxPDFOptions.Controls.Add(this.comboBoxStyle);
			this.groupBoxPDFOptions.Controls.Add(this.labelStyle);
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxIncludeTotals);
			this.groupBoxPDFOptions.Controls.Add(this.labelPreviewSize);
			this.groupBoxPDFOptions.Controls.Add(this.comboBoxPreviewSize);
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxIncludePageContent);
			this.groupBoxPDFOptions.Controls.Add(this.comboBoxPageSize);
			this.groupBoxPDFOptions.Controls.Add(this.labelPageSize);
			this.groupBoxPDFOptions.Controls.Add(this.radioButtonLandscape);
			this.groupBoxPDFOptions.Controls.Add(this.radioButtonPortrait);
			this.groupBoxPDFOptions.Controls.Add(this.textBoxTitle);
			this.groupBoxPDFOptions.Controls.Add(this.labelTitle);
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxCreateHyperlinks);
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxAppendToCurrentPDF);
			this.groupBoxPDFOptions.Name = "groupBoxPDFOptions";
			this.groupBoxPDFOptions.TabStop = false;
			// 
			// checkBoxAttachMedia
			// 
			resources.ApplyResources(this.checkBoxAttachMedia, "checkBoxAttachMedia");
			this.checkBoxAttachMedia.Name = "checkBoxAttachMedia";
			this.checkBoxAttachMedia.UseVisualStyleBackColor = true;
			// 
			// checkBoxIncludeCaptureMedia
			// 
			resources.ApplyResources(this.checkBoxIncludeCaptureMedia, "checkBoxIncludeCaptureMedia");
			this.checkBoxIncludeCaptureMedia.Name = "checkBoxIncludeCaptureMedia";
			this.checkBoxIncludeCaptureMedia.UseVisualStyleBackColor = true;
			this.checkBoxIncludeCaptureMedia.CheckedChanged += new System.EventHandler(this.checkBoxIncludeCaptureMedia_CheckedChanged);
			// 
			// labelPaddingPercent
			// 
			resources.ApplyResources(this.labelPaddingPercent, "labelPaddingPercent");
			this.labelPaddingPercent.Name = "labelPaddingPercent";
			// 
			// numericUpDownPadding
			// 
			resources.ApplyResources(this.numericUpDownPadding, "numericUpDownPadding");
			this.numericUpDownPadding.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
			this.numericUpDownPadding.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownPadding.Name = "numericUpDownPadding";
			this.numericUpDownPadding.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
			// 
			// labelPadding
			// 
			resources.ApplyResources(this.labelPadding, "labelPadding");
			this.labelPadding.Name = "labelPadding";
			// 
			// buttonMargins
			// 
			resources.ApplyResources(this.buttonMargins, "buttonMargins");
			this.buttonMargins.Name = "buttonMargins";
			this.buttonMargins.UseVisualStyleBackColor = true;
			this.buttonMargins.Click += new System.EventHandler(this.buttonMargins_Click);
			// 
			// checkBoxUseCurrentColumnWidths
			// 
			resources.ApplyResources(this.checkBoxUseCurrentColumnWidths, "checkBoxUseCurrentColumnWidths");
			this.checkBoxUseCurrentColumnWidths.Name = "checkBoxUseCurrentColumnWidths";
			this.checkBoxUseCurrentColumnWidths.UseVisualStyleBackColor = true;
			// 
			// comboBoxStyle
			// 
			resources.ApplyResources(this.comboBoxStyle, "comboBoxStyle");
			this.comboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxStyle.FormattingEnabled = true;
			this.comboBoxStyle.Items.AddRange(new object[] {
            resources.GetString("comboBoxStyle.Items"),
            resources.GetString("comboBoxStyle.Items1")});
			this.comboBoxStyle.Name = "comboBoxStyle";
			this.comboBoxStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxStyle_SelectedIndexChanged);
			// 
			// labelStyle
			// 
			resources.ApplyResources(this.labelStyle, "labelStyle");
			this.labelStyle.Name = "labelStyle";
			// 
			// checkBoxIncludeTotals
			// 
			resources.ApplyResources(this.checkBoxIncludeTotals, "checkBoxIncludeTotals");
			this.checkBoxIncludeTotals.Name = "checkBoxIncludeTotals";
			this.checkBoxIncludeTotals.UseVisualStyleBackColor = true;
			// 
			// labelPreviewSize
			// 
			resources.ApplyResources(this.labelPreviewSize, "labelPreviewSize");
			this.labelPreviewSize.Name = "labelPreviewSize";
			// 
			// comboBoxPreviewSize
			// 
			resources.ApplyResources(this.comboBoxPreviewSize, "comboBoxPreviewSize");
			this.comboBoxPreviewSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPreviewSize.FormattingEnabled = true;
			this.comboBoxPreviewSize.Name = "comboBoxPreviewSize";
			this.comboBoxPreviewSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPreviewSize_SelectedIndexChanged);
			// 
			// checkBoxIncludePageContent
			// 
			resources.ApplyResources(this.checkBoxIncludePageContent, "checkBoxIncludePageContent");
			this.checkBoxIncludePageContent.Name = "checkBoxIncludePageContent";
			this.checkBoxIncludePageContent.UseVisualStyleBackColor = true;
			// 
			// comboBoxPageSize
			// 
			this.comboBoxPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageSize.FormattingEnabled = true;
			this.comboBoxPageSize.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageSize.Items"),
            resources.GetString("comboBoxPageSize.Items1"),
            resources.GetString("comboBoxPageSize.Items2"),
            resources.GetString("comboBoxPageSize.Items3"),
            resources.GetString("comboBoxPageSize.Items4"),
            resources.GetString("comboBoxPageSize.Items5")});
			resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
			this.comboBoxPageSize.Name = "comboBoxPageSize";
			// 
			// labelPageSize
			// 
			resources.ApplyResources(this.labelPageSize, "labelPageSize");
			this.labelPageSize.Name = "labelPageSize";
			// 
			// radioButtonLandscape
			// 
			resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.TabStop = true;
			this.radioButtonLandscape.UseVisualStyleBackColor = true;
			// 
			// radioButtonPortrait
			// 
			resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
			this.radioButtonPortrait.Checked = true;
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.TabStop = true;
			this.radioButtonPortrait.UseVisualStyleBackColor = true;
			// 
			// textBoxTitle
			// 
			resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
			this.textBoxTitle.Name = "textBoxTitle";
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			// 
			// checkBoxCreateHyperlinks
			// 
			resources.ApplyResources(this.checkBoxCreateHyperlinks, "checkBoxCreateHyperlinks");
			this.checkBoxCreateHyperlinks.Name = "checkBoxCreateHyperlinks";
			this.checkBoxCreateHyperlinks.UseVisualStyleBackColor = true;
			// 
			// checkBoxAppendToCurrentPDF
			// 
			resources.ApplyResources(this.checkBoxAppendToCurrentPDF, "checkBoxAppendToCurrentPDF");
			this.checkBoxAppendToCurrentPDF.Name = "checkBoxAppendToCurrentPDF";
			this.checkBoxAppendToCurrentPDF.UseVisualStyleBackColor = true;
			this.checkBoxAppendToCurrentPDF.CheckedChanged += new System.EventHandler(this.checkBoxAppendToCurrentPDF_CheckedChanged);
			// 
			// DialogPDFSummary
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxPDFOptions);
			this.Name = "DialogPDFSummary";
			this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
			this.Controls.SetChildIndex(this.labelPagesOf, 0);
			this.Controls.SetChildIndex(this.comboBoxPages, 0);
			this.Controls.SetChildIndex(this.labelPages, 0);
			this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
			this.Controls.SetChildIndex(this.groupBoxPDFOptions, 0);
			this.Controls.SetChildIndex(this.groupBoxSummaryOptions, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.groupBoxPageRange.ResumeLayout(false);
			this.groupBoxSummaryOptions.ResumeLayout(false);
			this.groupBoxSummaryOptions.PerformLayout();
			this.groupBoxPDFOptions.ResumeLayout(false);
			this.groupBoxPDFOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPadding)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
