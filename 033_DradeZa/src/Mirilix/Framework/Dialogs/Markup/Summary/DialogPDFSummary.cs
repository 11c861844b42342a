/*
 * Configures and runs the PDF markup summary. Saved preferences fill the controls in LoadSettings.
 * Change events keep the title, the orientation, the preview-size list and the hyperlink option
 * consistent with each other. On OK, buttonOK_Click copies every option onto a summarizer and
 * stores it in m_oSummarizer. It then saves the settings and calls ProcessSummary. Subclasses can
 * replace the summarizer through CreatePDFSummarizer and override options through
 * OverridePDFSummaryOptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Markup.Summary;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Markup.Summary
{
	public class DialogPDFSummary : DialogMarkupSummary
	{
		/// <summary>
		/// These values match the item order of comboBoxPageSize and the case order in GetPageSize.
		/// </summary>
		protected const int PAGE_SIZE_LETTER = 0;

		protected const int PAGE_SIZE_TABLOID = 1;

		protected const int PAGE_SIZE_LEGAL = 2;

		protected const int PAGE_SIZE_EXECUTIVE = 3;

		protected const int PAGE_SIZE_A4 = 4;

		protected const int PAGE_SIZE_A3 = 5;

		/// <summary>
		/// Holds the append preference as loaded, so SaveSettings can write it back unchanged when
		/// the checkbox was forced off for a document that cannot take appended pages.
		/// </summary>
		private bool m_bSavedAppendToCurrentPDF;

		/// <summary>
		/// Set by Init before UpdateTitle runs, because UpdateTitle reads its FileName.
		/// </summary>
		private DradeZa.Document m_oActiveDocument;

		private IContainer components;

		public CheckBox checkBoxCreateHyperlinks;

		public CheckBox checkBoxAppendToCurrentPDF;

		public GroupBox groupBoxPDFOptions;

		public ComboBox comboBoxPageSize;

		public Label labelPageSize;

		public RadioButton radioButtonLandscape;

		public RadioButton radioButtonPortrait;

		public TextBox textBoxTitle;

		public Label labelTitle;

		public CheckBox checkBoxIncludePageContent;

		public Label labelPreviewSize;

		public ComboBox comboBoxPreviewSize;

		public CheckBox checkBoxIncludeTotals;

		public ComboBox comboBoxStyle;

		public Label labelStyle;

		public CheckBox checkBoxUseCurrentColumnWidths;

		public Button buttonMargins;

		protected Label labelPaddingPercent;

		protected NumericUpDown numericUpDownPadding;

		protected Label labelPadding;

		public DialogPDFSummary()
		{
			this.m_oActiveDocument = null;
			this.InitializeComponent();
		}

		/// <summary>
		/// The document is stored first because UpdateTitle, called after base.Init, needs its file
		/// name.
		/// </summary>
		public override bool Init(DradeZa.Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
		{
			this.m_oActiveDocument = pActiveDocument;
			base.Init(pActiveDocument, pActivePage, pSelectedPages);
			this.Text = Resources.StrPDFSummary;
			this.UpdateTitle();
			this.RefreshDisplay();
			return true;
		}

		/// <summary>
		/// Only the table style (index 1) gets a fourth "None" entry. A saved index that no longer
		/// fits falls back to 0: for example, saved 3 with style 0 gives only 3 items, so Small is
		/// selected.
		/// </summary>
		private void FillPreviewSizes()
		{
			this.comboBoxPreviewSize.Items.Clear();
			this.comboBoxPreviewSize.Items.Add(Resources.StrSmall);
			this.comboBoxPreviewSize.Items.Add(Resources.StrMedium);
			this.comboBoxPreviewSize.Items.Add(Resources.StrLarge);
			if (this.comboBoxStyle.SelectedIndex == 1)
			{
				this.comboBoxPreviewSize.Items.Add(Resources.StrNone);
			}
			if (PreferenceKeg.MarkupSummaryPreviewSize >= this.comboBoxPreviewSize.Items.Count)
			{
				this.comboBoxPreviewSize.SelectedIndex = 0;
			}
			else
			{
				this.comboBoxPreviewSize.SelectedIndex = PreferenceKeg.MarkupSummaryPreviewSize;
			}
		}

		/// <summary>
		/// An appended summary gets the plain title, while a separate file gets the document's file
		/// name in front, e.g. "plan.pdf Markup Summary".
		/// </summary>
		private void UpdateTitle()
		{
			string str = Resources.StrMarkupSummary;
			if (this.checkBoxAppendToCurrentPDF.Checked)
			{
				this.textBoxTitle.Text = str;
			}
			else
			{
				this.textBoxTitle.Text = string.Concat(Path.GetFileName(this.m_oActiveDocument.FileName), " ", str);
			}
		}

		/// <summary>
		/// Lets a subclass run the base dialog's LoadSettings while skipping this class's override.
		/// </summary>
		protected void BaseLoadSettings()
		{
			base.LoadSettings();
		}

		protected override void LoadSettings()
		{
			base.LoadSettings();
			this.m_bSavedAppendToCurrentPDF = PreferenceKeg.MarkupSummaryAppendToCurrentPDF;
			// For a remote document, or one whose security flags forbid assembly, appending is
			// unchecked and disabled whatever the preference says.
			if (base.CurrentDocItem.Document.IsRemote || !base.CurrentDocItem.Document.DocSecurityFlags.CanAssembleDocument)
			{
				this.checkBoxAppendToCurrentPDF.Checked = false;
				this.checkBoxAppendToCurrentPDF.Enabled = false;
			}
			else
			{
				this.checkBoxAppendToCurrentPDF.Checked = this.m_bSavedAppendToCurrentPDF;
			}
			this.checkBoxUseCurrentColumnWidths.Checked = PreferenceKeg.MarkupSummaryUseCurrentColumnWidths;
			this.checkBoxCreateHyperlinks.Checked = PreferenceKeg.MarkupSummaryCreateHyperlinks;
			this.checkBoxIncludePageContent.Checked = PreferenceKeg.MarkupSummaryIncludePageContent;
			// Padding is stored as a fraction and shown as a percent, e.g. 0.25 becomes 25.
			this.numericUpDownPadding.Value = new decimal(PreferenceKeg.MarkupSummaryContentPadding * 100f);
			this.checkBoxIncludeTotals.Checked = PreferenceKeg.MarkupSummaryIncludeTotals;
			// Changing the style index raises comboBoxStyle_SelectedIndexChanged, which refills
			// the preview list and sets a default orientation. The saved orientation must
			// therefore be applied after this line.
			this.comboBoxStyle.SelectedIndex = PreferenceKeg.MarkupSummaryStyle;
			this.comboBoxPageSize.SelectedIndex = PreferenceKeg.MarkupSummaryPageSize;
			// 0 means portrait, and any other value means landscape.
			int markupSummaryOrientation = PreferenceKeg.MarkupSummaryOrientation;
			this.radioButtonPortrait.Checked = (markupSummaryOrientation == 0);
			this.radioButtonLandscape.Checked = (markupSummaryOrientation != 0);
		}

		/// <summary>
		/// Lets a subclass run the base dialog's SaveSettings while skipping this class's override.
		/// </summary>
		protected void BaseSaveSettings()
		{
			base.SaveSettings();
		}

		protected override void SaveSettings()
		{
			base.SaveSettings();
			// Same condition as in LoadSettings: when the checkbox was forced off, the originally
			// loaded preference is kept.
			if (base.CurrentDocItem.Document.IsRemote || !base.CurrentDocItem.Document.DocSecurityFlags.CanAssembleDocument)
			{
				PreferenceKeg.MarkupSummaryAppendToCurrentPDF = this.m_bSavedAppendToCurrentPDF;
			}
			else
			{
				PreferenceKeg.MarkupSummaryAppendToCurrentPDF = this.checkBoxAppendToCurrentPDF.Checked;
			}
			PreferenceKeg.MarkupSummaryUseCurrentColumnWidths = this.checkBoxUseCurrentColumnWidths.Checked;
			PreferenceKeg.MarkupSummaryCreateHyperlinks = this.checkBoxCreateHyperlinks.Checked;
			PreferenceKeg.MarkupSummaryIncludePageContent = this.checkBoxIncludePageContent.Checked;
			// Converts the percent back to a fraction, e.g. 25 becomes 0.25.
			PreferenceKeg.MarkupSummaryContentPadding = decimal.ToSingle(this.numericUpDownPadding.Value) / 100f;
			PreferenceKeg.MarkupSummaryIncludeTotals = this.checkBoxIncludeTotals.Checked;
			PreferenceKeg.MarkupSummaryStyle = this.comboBoxStyle.SelectedIndex;
			PreferenceKeg.MarkupSummaryPreviewSize = this.comboBoxPreviewSize.SelectedIndex;
			PreferenceKeg.MarkupSummaryPageSize = this.comboBoxPageSize.SelectedIndex;
			PreferenceKeg.MarkupSummaryOrientation = (this.radioButtonPortrait.Checked ? 0 : 1);
		}

		protected override string ProgressMessage
		{
			get
			{
				return Resources.StrGeneratingPDFSummary;
			}
		}

		/// <summary>
		/// Style 0 produces a PDFSummarizer and any other style produces a PDFTableSummarizer.
		/// </summary>
		protected virtual PDFSummarizer CreatePDFSummarizer(string pFileName, List<int> pPages)
		{
			PDFSummarizer result;
			if (this.comboBoxStyle.SelectedIndex == 0)
			{
				result = new PDFSummarizer(this.m_oDockTabMarkup, base.CurrentDocItem.Document, pFileName, pPages);
			}
			else
			{
				result = new PDFTableSummarizer(this.m_oDockTabMarkup, base.CurrentDocItem.Document, pFileName, pPages);
			}
			return result;
		}

		/// <summary>
		/// The top margin is capped at the page height divided by 72. For Letter portrait that is
		/// 792 / 72 = 11. The other three margins are passed through from the preferences.
		/// </summary>
		private RectangleF GetMargins()
		{
			this.GetPageSize(out var _, out var height);
			float topMargin = Math.Min(height / 72f, PreferenceKeg.MarkupSummaryTopMargin);
			return new RectangleF(PreferenceKeg.MarkupSummaryLeftMargin, topMargin, PreferenceKeg.MarkupSummaryRightMargin, PreferenceKeg.MarkupSummaryBottomMargin);
		}

		/// <summary>
		/// The output name is built from the document name, e.g. "plan.pdf" becomes "plan_" plus
		/// the summary string plus ".pdf".
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			DradeZa.Document document = base.CurrentDocItem.Document;
			string pFileName = Path.GetFileNameWithoutExtension(document.FileName) + "_" + Resources.StrSummary + ".pdf";
			List<int> pagesList = this.GetPagesList();
			// A null list is treated as all pages and filled with the zero-based indices 0 to
			// Count-1.
			if (pagesList == null)
			{
				pagesList = new List<int>();
				int count = document.DocCatalog.Pages.Count;
				for (int i = 0; i < count; i++)
				{
					pagesList.Add(i);
				}
			}
			if (pagesList.Count == 0)
			{
				DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg);
				dialogMessage.Statement = Resources.StrErrNoPagesToSummarize;
				dialogMessage.ShowDialog(this);
				// Setting DialogResult to None keeps the dialog open after the message, so the
				// user can pick other pages.
				base.DialogResult = DialogResult.None;
			}
			else
			{
				PDFSummarizer pDFSummarizer = this.CreatePDFSummarizer(pFileName, pagesList);
				pDFSummarizer.ExcludeFilteredMarkups = this.checkBoxExcludeFilteredMarkups.Checked;
				pDFSummarizer.ExcludeHiddenColumns = this.checkBoxExcludeHiddenColumns.Checked;
				pDFSummarizer.Margins = this.GetMargins();
				pDFSummarizer.AppendToCurrentPDF = this.checkBoxAppendToCurrentPDF.Checked;
				pDFSummarizer.UseCurrentColumnWidths = this.checkBoxUseCurrentColumnWidths.Checked;
				pDFSummarizer.CreateHyperlinks = this.checkBoxCreateHyperlinks.Checked;
				pDFSummarizer.IncludePageContent = this.checkBoxIncludePageContent.Checked;
				pDFSummarizer.ContentPadding = decimal.ToSingle(this.numericUpDownPadding.Value) / 100f;
				pDFSummarizer.IncludeTotals = this.checkBoxIncludeTotals.Checked;
				// Index 3 ("None") only exists for the table style. It turns markups off and
				// leaves PreviewFactor at the summarizer's own value. Indices 1 and 2 scale by 1.5
				// and 2, and anything else scales by 1.
				switch (this.comboBoxPreviewSize.SelectedIndex)
				{
					case 1:
						{
							pDFSummarizer.PreviewFactor = 1.5f;
							break;
						}
					case 2:
						{
							pDFSummarizer.PreviewFactor = 2f;
							break;
						}
					case 3:
						{
							pDFSummarizer.ShowMarkups = false;
							break;
						}
					default:
						{
							pDFSummarizer.PreviewFactor = 1f;
							break;
						}
				}
				pDFSummarizer.Title = this.textBoxTitle.Text;
				this.GetPageSize(out var width, out var height);
				pDFSummarizer.Width = width;
				pDFSummarizer.Height = height;
				// Runs after every option has been copied, so a subclass can overwrite any of
				// them.
				this.OverridePDFSummaryOptions(pDFSummarizer);
				base.m_oSummarizer = pDFSummarizer;
				// Settings are saved before the summary runs, so they are stored even if
				// processing does not finish.
				this.SaveSettings();
				this.ProcessSummary();
			}
		}

		/// <summary>
		/// Returns sizes in points (1/72 inch), indexed like the PAGE_SIZE constants. Index 0 and
		/// any unlisted index, including -1, give Letter, 612 × 792. Landscape swaps the two
		/// values, e.g. A4 becomes 842 × 595.
		/// </summary>
		private void GetPageSize(out float pWidth, out float pHeight)
		{
			float num;
			float num2;
			switch (this.comboBoxPageSize.SelectedIndex)
			{
				case 1:
					num = 792f;
					num2 = 1224f;
					break;
				case 2:
					num = 612f;
					num2 = 1008f;
					break;
				case 3:
					num = 522f;
					num2 = 756f;
					break;
				case 4:
					num = 595f;
					num2 = 842f;
					break;
				case 5:
					num = 842f;
					num2 = 1191f;
					break;
				default:
					num = 612f;
					num2 = 792f;
					break;
			}
			if (this.radioButtonLandscape.Checked)
			{
				float num3 = num;
				num = num2;
				num2 = num3;
			}
			pWidth = num;
			pHeight = num2;
		}

		protected virtual void OverridePDFSummaryOptions(PDFSummarizer pSummarizer)
		{
		}

		/// <summary>
		/// Hyperlinks are allowed only when appending and when the preview still shows markups
		/// (index below 3). A disabled checkbox is also cleared, so a hidden true value is never
		/// used.
		/// </summary>
		protected override void RefreshDisplay()
		{
			this.checkBoxCreateHyperlinks.Enabled = (this.checkBoxAppendToCurrentPDF.Checked && this.comboBoxPreviewSize.SelectedIndex < 3);
			if (!this.checkBoxCreateHyperlinks.Enabled)
			{
				this.checkBoxCreateHyperlinks.Checked = false;
			}
		}

		/// <summary>
		/// Turning append on checks hyperlinks by default. RefreshDisplay then clears that check
		/// again if the preview is set to None.
		/// </summary>
		private void checkBoxAppendToCurrentPDF_CheckedChanged(object sender, EventArgs e)
		{
			if (this.checkBoxAppendToCurrentPDF.Checked && this.comboBoxPreviewSize.SelectedIndex < 3)
			{
				this.checkBoxCreateHyperlinks.Checked = true;
			}
			this.UpdateTitle();
			this.RefreshDisplay();
		}

		private void comboBoxStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Refilling the list adds or removes the "None" entry for the new style.
			this.FillPreviewSizes();
			// The list style defaults to portrait and the table style to landscape.
			if (this.comboBoxStyle.SelectedIndex == 0)
			{
				this.radioButtonPortrait.Checked = true;
			}
			else
			{
				this.radioButtonLandscape.Checked = true;
			}
			// Column widths only apply to the table style, so the option is hidden otherwise.
			this.checkBoxUseCurrentColumnWidths.Visible = (this.comboBoxStyle.SelectedIndex == 1);
		}

		private void comboBoxPreviewSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.RefreshDisplay();
		}

		private void buttonMargins_Click(object sender, EventArgs e)
		{
			// The margins dialog receives the page height for the current size and orientation.
			this.GetPageSize(out var width, out var height);
			DialogPDFSummaryMargins dialogPDFSummaryMargins = new DialogPDFSummaryMargins(height);
			dialogPDFSummaryMargins.ShowDialog(this);
			dialogPDFSummaryMargins.Dispose();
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
		/// The padding spinner is limited to 10 to 90 percent with a default of 25. The style and
		/// page-size items are loaded from resources in the index order that the code above relies
		/// on.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogPDFSummary));
			this.groupBoxPDFOptions = new GroupBox();
			this.labelPaddingPercent = new Label();
			this.numericUpDownPadding = new NumericUpDown();
			this.labelPadding = new Label();
			this.buttonMargins = new Button();
			this.checkBoxUseCurrentColumnWidths = new CheckBox();
			this.comboBoxStyle = new ComboBox();
			this.labelStyle = new Label();
			this.checkBoxIncludeTotals = new CheckBox();
			this.labelPreviewSize = new Label();
			this.comboBoxPreviewSize = new ComboBox();
			this.checkBoxIncludePageContent = new CheckBox();
			this.comboBoxPageSize = new ComboBox();
			this.labelPageSize = new Label();
			this.radioButtonLandscape = new RadioButton();
			this.radioButtonPortrait = new RadioButton();
			this.textBoxTitle = new TextBox();
			this.labelTitle = new Label();
			this.checkBoxCreateHyperlinks = new CheckBox();
			this.checkBoxAppendToCurrentPDF = new CheckBox();
			this.groupBoxPageRange.SuspendLayout();
			this.groupBoxSummaryOptions.SuspendLayout();
			this.groupBoxPDFOptions.SuspendLayout();
			this.numericUpDownPadding.BeginInit();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
			componentResourceManager.ApplyResources(this.comboBoxPages, "comboBoxPages");
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(this.groupBoxPDFOptions, "groupBoxPDFOptions");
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
			componentResourceManager.ApplyResources(this.labelPaddingPercent, "labelPaddingPercent");
			this.labelPaddingPercent.Name = "labelPaddingPercent";
			componentResourceManager.ApplyResources(this.numericUpDownPadding, "numericUpDownPadding");
			NumericUpDown numericUpDown = this.numericUpDownPadding;
			int[] bits = new int[]
			{
				90,
				0,
				0,
				0
			};
			numericUpDown.Maximum = new decimal(bits);
			NumericUpDown numericUpDown2 = this.numericUpDownPadding;
			int[] bits2 = new int[]
			{
				10,
				0,
				0,
				0
			};
			numericUpDown2.Minimum = new decimal(bits2);
			this.numericUpDownPadding.Name = "numericUpDownPadding";
			NumericUpDown numericUpDown3 = this.numericUpDownPadding;
			int[] bits3 = new int[]
			{
				25,
				0,
				0,
				0
			};
			numericUpDown3.Value = new decimal(bits3);
			componentResourceManager.ApplyResources(this.labelPadding, "labelPadding");
			this.labelPadding.Name = "labelPadding";
			componentResourceManager.ApplyResources(this.buttonMargins, "buttonMargins");
			this.buttonMargins.Name = "buttonMargins";
			this.buttonMargins.UseVisualStyleBackColor = true;
			this.buttonMargins.Click += new EventHandler(this.buttonMargins_Click);
			componentResourceManager.ApplyResources(this.checkBoxUseCurrentColumnWidths, "checkBoxUseCurrentColumnWidths");
			this.checkBoxUseCurrentColumnWidths.Name = "checkBoxUseCurrentColumnWidths";
			this.checkBoxUseCurrentColumnWidths.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.comboBoxStyle, "comboBoxStyle");
			this.comboBoxStyle.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxStyle.FormattingEnabled = true;
			this.comboBoxStyle.Items.AddRange(new object[]
			{
				componentResourceManager.GetString("comboBoxStyle.Items"),
				componentResourceManager.GetString("comboBoxStyle.Items1")
			});
			this.comboBoxStyle.Name = "comboBoxStyle";
			this.comboBoxStyle.SelectedIndexChanged += new EventHandler(this.comboBoxStyle_SelectedIndexChanged);
			componentResourceManager.ApplyResources(this.labelStyle, "labelStyle");
			this.labelStyle.Name = "labelStyle";
			componentResourceManager.ApplyResources(this.checkBoxIncludeTotals, "checkBoxIncludeTotals");
			this.checkBoxIncludeTotals.Name = "checkBoxIncludeTotals";
			this.checkBoxIncludeTotals.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.labelPreviewSize, "labelPreviewSize");
			this.labelPreviewSize.Name = "labelPreviewSize";
			componentResourceManager.ApplyResources(this.comboBoxPreviewSize, "comboBoxPreviewSize");
			this.comboBoxPreviewSize.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxPreviewSize.FormattingEnabled = true;
			this.comboBoxPreviewSize.Name = "comboBoxPreviewSize";
			this.comboBoxPreviewSize.SelectedIndexChanged += new EventHandler(this.comboBoxPreviewSize_SelectedIndexChanged);
			componentResourceManager.ApplyResources(this.checkBoxIncludePageContent, "checkBoxIncludePageContent");
			this.checkBoxIncludePageContent.Name = "checkBoxIncludePageContent";
			this.checkBoxIncludePageContent.UseVisualStyleBackColor = true;
			this.comboBoxPageSize.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxPageSize.FormattingEnabled = true;
			this.comboBoxPageSize.Items.AddRange(new object[]
			{
				componentResourceManager.GetString("comboBoxPageSize.Items"),
				componentResourceManager.GetString("comboBoxPageSize.Items1"),
				componentResourceManager.GetString("comboBoxPageSize.Items2"),
				componentResourceManager.GetString("comboBoxPageSize.Items3"),
				componentResourceManager.GetString("comboBoxPageSize.Items4"),
				componentResourceManager.GetString("comboBoxPageSize.Items5")
			});
			componentResourceManager.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
			this.comboBoxPageSize.Name = "comboBoxPageSize";
			componentResourceManager.ApplyResources(this.labelPageSize, "labelPageSize");
			this.labelPageSize.Name = "labelPageSize";
			componentResourceManager.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.TabStop = true;
			this.radioButtonLandscape.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
			this.radioButtonPortrait.Checked = true;
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.TabStop = true;
			this.radioButtonPortrait.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.textBoxTitle, "textBoxTitle");
			this.textBoxTitle.Name = "textBoxTitle";
			componentResourceManager.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			componentResourceManager.ApplyResources(this.checkBoxCreateHyperlinks, "checkBoxCreateHyperlinks");
			this.checkBoxCreateHyperlinks.Name = "checkBoxCreateHyperlinks";
			this.checkBoxCreateHyperlinks.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.checkBoxAppendToCurrentPDF, "checkBoxAppendToCurrentPDF");
			this.checkBoxAppendToCurrentPDF.Name = "checkBoxAppendToCurrentPDF";
			this.checkBoxAppendToCurrentPDF.UseVisualStyleBackColor = true;
			this.checkBoxAppendToCurrentPDF.CheckedChanged += new EventHandler(this.checkBoxAppendToCurrentPDF_CheckedChanged);
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.groupBoxPDFOptions);
			base.Name = "DialogPDFSummary";
			base.Controls.SetChildIndex(this.groupBoxPageRange, 0);
			base.Controls.SetChildIndex(this.labelPagesOf, 0);
			base.Controls.SetChildIndex(this.comboBoxPages, 0);
			base.Controls.SetChildIndex(this.labelPages, 0);
			base.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
			base.Controls.SetChildIndex(this.groupBoxPDFOptions, 0);
			base.Controls.SetChildIndex(this.groupBoxSummaryOptions, 0);
			base.Controls.SetChildIndex(this.buttonOK, 0);
			base.Controls.SetChildIndex(this.buttonCancel, 0);
			this.groupBoxPageRange.ResumeLayout(false);
			this.groupBoxSummaryOptions.ResumeLayout(false);
			this.groupBoxSummaryOptions.PerformLayout();
			this.groupBoxPDFOptions.ResumeLayout(false);
			this.groupBoxPDFOptions.PerformLayout();
			this.numericUpDownPadding.EndInit();
			base.ResumeLayout(false);
		}
	}
}
