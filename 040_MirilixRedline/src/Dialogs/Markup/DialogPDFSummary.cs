/*
 * Extends the markup summary dialog with PDF output options, builds a configured PDFSummarizer
 * from them when OK is clicked, and hands it to the base class to run. Stored preferences fill the
 * controls during Init and are written back just before processing. Appending to the current PDF
 * is offered only for local documents that allow assembly, and the hyperlink option is enabled
 * only while appending is checked, which RefreshDisplay and the append checkbox handler keep in
 * step. The page size index selects a width and height pair, which landscape swaps.
 */
namespace Mirilix.Redline.Dialogs.Markup
{
    using Mirilix.Redline.DockTabs.Markup.Summary;
    using Mirilix.Redline.Properties;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    
    public class DialogPDFSummary : Mirilix.Redline.Dialogs.Markup.DialogMarkupSummary
    {
      /// <summary>
      /// Combo indexes for the page size list; buttonOK_Click's switch uses the same values as
      /// literals.
      /// </summary>
      protected const int PAGE_SIZE_LETTER = 0;

      protected const int PAGE_SIZE_TABLOID = 1;

      protected const int PAGE_SIZE_LEGAL = 2;

      protected const int PAGE_SIZE_EXECUTIVE = 3;

      protected const int PAGE_SIZE_A4 = 4;

      protected const int PAGE_SIZE_A3 = 5;

      protected System.Windows.Forms.CheckBox checkBoxAppendToCurrentPDF;

      protected System.Windows.Forms.CheckBox checkBoxCreateHyperlinks;

      protected System.Windows.Forms.CheckBox checkBoxIncludePageContent;

      protected System.Windows.Forms.ComboBox comboBoxPageSize;

      protected System.Windows.Forms.ComboBox comboBoxPreviewSize;

      protected System.Windows.Forms.GroupBox groupBoxPDFOptions;

      protected System.Windows.Forms.Label labelPageSize;

      protected System.Windows.Forms.Label labelPreviewSize;

      protected System.Windows.Forms.Label labelTitle;

      protected System.Windows.Forms.RadioButton radioButtonLandscape;

      protected System.Windows.Forms.RadioButton radioButtonPortrait;

      protected System.Windows.Forms.TextBox textBoxTitle;

      private IContainer components;

      /// <summary>
      /// Keeps the stored append preference, so that when the checkbox is forced off for a
      /// document, SaveSettings writes back the old preference instead of false.
      /// </summary>
      private bool m_bAppendToCurrentPDF;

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
        ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Mirilix.Redline.Dialogs.Markup.DialogPDFSummary));
        this.groupBoxPDFOptions = new GroupBox();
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
        base.groupBoxPageRange.SuspendLayout();
        this.groupBoxSummaryOptions.SuspendLayout();
        this.groupBoxPDFOptions.SuspendLayout();
        base.SuspendLayout();
        componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
        this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
        componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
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
        componentResourceManager.ApplyResources(this.groupBoxPDFOptions, "groupBoxPDFOptions");
        this.groupBoxPDFOptions.Name = "groupBoxPDFOptions";
        this.groupBoxPDFOptions.TabStop = false;
        componentResourceManager.ApplyResources(this.labelPreviewSize, "labelPreviewSize");
        this.labelPreviewSize.Name = "labelPreviewSize";
        componentResourceManager.ApplyResources(this.comboBoxPreviewSize, "comboBoxPreviewSize");
        this.comboBoxPreviewSize.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxPreviewSize.FormattingEnabled = true;
        this.comboBoxPreviewSize.Items.AddRange(new object[]
        {
          componentResourceManager.GetString("comboBoxPreviewSize.Items"),
          componentResourceManager.GetString("comboBoxPreviewSize.Items1"),
          componentResourceManager.GetString("comboBoxPreviewSize.Items2")
        });
        this.comboBoxPreviewSize.Name = "comboBoxPreviewSize";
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
        base.Controls.SetChildIndex(base.radioButtonCurrentView, 0);
        base.Controls.SetChildIndex(base.radioButtonCurrentPage, 0);
        base.Controls.SetChildIndex(this.groupBoxPDFOptions, 0);
        base.Controls.SetChildIndex(this.groupBoxSummaryOptions, 0);
        base.Controls.SetChildIndex(base.groupBoxPageRange, 0);
        base.Controls.SetChildIndex(this.buttonOK, 0);
        base.Controls.SetChildIndex(this.buttonCancel, 0);
        base.groupBoxPageRange.ResumeLayout(false);
        base.groupBoxPageRange.PerformLayout();
        this.groupBoxSummaryOptions.ResumeLayout(false);
        this.groupBoxSummaryOptions.PerformLayout();
        this.groupBoxPDFOptions.ResumeLayout(false);
        this.groupBoxPDFOptions.PerformLayout();
        base.ResumeLayout(false);
      }

      public DialogPDFSummary()
      {
        this.InitializeComponent();
      }

      /// <summary>
      /// base.Init calls the overridden LoadSettings, so the append checkbox already holds its
      /// loaded state when the title is chosen below.
      /// </summary>
      internal override bool Init(Mirilix.Redline.Redline pRedline, DradeZa.Document pActiveDocument, int pActivePage, System.Collections.Generic.List<int> pSelectedPages)
      {
        base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages);
        this.Text = Resources.DMarkup30;
        // With no selected pages passed in, the page range starts at all pages.
        if (pSelectedPages == null)
        {
          this.radioButtonAllPages2.Checked = true;
        }
        // Appending uses the bare resource title; otherwise the document's file name comes first,
        // e.g. "plan.pdf" plus a space plus the resource text.
        if (this.checkBoxAppendToCurrentPDF.Checked)
        {
          this.textBoxTitle.Text = Resources.DMarkup31;
        }
        else
        {
          this.textBoxTitle.Text = System.IO.Path.GetFileName(pActiveDocument.FileName) + " " + Resources.DMarkup31;
        }
        // Applies the hyperlink rule after loading: if appending is off, the hyperlink checkbox is
        // disabled and cleared even when its preference was true.
        this.RefreshDisplay();
        return true;
      }

      /// <summary>
      /// Lets a subclass run only the base loading, bypassing this class's PDF-specific loading.
      /// </summary>
      protected void BaseLoadSettings()
      {
        base.LoadSettings();
      }

      protected override void LoadSettings()
      {
        base.LoadSettings();
        this.m_bAppendToCurrentPDF = DradeZa.PreferenceKeg.MarkupSummaryAppendToCurrentPDF;
        // Remote documents and documents whose security flags forbid assembly cannot be appended
        // to, so the option is cleared and locked.
        if (this.m_oCurrentDocItem.Document.IsRemote || !this.m_oCurrentDocItem.Document.DocSecurityFlags.CanAssembleDocument)
        {
          this.checkBoxAppendToCurrentPDF.Checked = false;
          this.checkBoxAppendToCurrentPDF.Enabled = false;
        }
        else
        {
          this.checkBoxAppendToCurrentPDF.Checked = this.m_bAppendToCurrentPDF;
        }
        this.checkBoxCreateHyperlinks.Checked = DradeZa.PreferenceKeg.MarkupSummaryCreateHyperlinks;
        this.checkBoxIncludePageContent.Checked = DradeZa.PreferenceKeg.MarkupSummaryIncludePageContent;
        // Stored indexes go straight into SelectedIndex, so they must be -1 or within the item
        // counts, 3 for preview size and 6 for page size.
        this.comboBoxPreviewSize.SelectedIndex = DradeZa.PreferenceKeg.MarkupSummaryPreviewSize;
        this.comboBoxPageSize.SelectedIndex = DradeZa.PreferenceKeg.MarkupSummaryPageSize;
        // Zero means portrait; any other stored value means landscape.
        int markupSummaryOrientation = DradeZa.PreferenceKeg.MarkupSummaryOrientation;
        this.radioButtonPortrait.Checked = (markupSummaryOrientation == 0);
        this.radioButtonLandscape.Checked = (markupSummaryOrientation != 0);
      }

      protected void BaseSaveSettings()
      {
        base.SaveSettings();
      }

      protected override void SaveSettings()
      {
        base.SaveSettings();
        // Same test as LoadSettings, so a locked checkbox never overwrites the stored append
        // preference.
        if (this.m_oCurrentDocItem.Document.IsRemote || !this.m_oCurrentDocItem.Document.DocSecurityFlags.CanAssembleDocument)
        {
          DradeZa.PreferenceKeg.MarkupSummaryAppendToCurrentPDF = this.m_bAppendToCurrentPDF;
        }
        else
        {
          DradeZa.PreferenceKeg.MarkupSummaryAppendToCurrentPDF = this.checkBoxAppendToCurrentPDF.Checked;
        }
        DradeZa.PreferenceKeg.MarkupSummaryCreateHyperlinks = this.checkBoxCreateHyperlinks.Checked;
        DradeZa.PreferenceKeg.MarkupSummaryIncludePageContent = this.checkBoxIncludePageContent.Checked;
        DradeZa.PreferenceKeg.MarkupSummaryPreviewSize = this.comboBoxPreviewSize.SelectedIndex;
        DradeZa.PreferenceKeg.MarkupSummaryPageSize = this.comboBoxPageSize.SelectedIndex;
        DradeZa.PreferenceKeg.MarkupSummaryOrientation = (this.radioButtonPortrait.Checked ? 0 : 1);
      }

      protected override string ProgressMessage
      {
        get
        {
          return Resources.DMarkup14;
        }
      }

      /// <summary>
      /// Virtual so a subclass can supply its own summarizer for the same file name and page list.
      /// </summary>
      protected virtual PDFSummarizer CreatePDFSummarizer(string pFileName, System.Collections.Generic.List<int> pPages)
      {
        return new PDFSummarizer(this.m_oRedline, this.m_oDockTabMarkup, this.m_oCurrentDocItem.Document, pFileName, pPages);
      }

      /// <summary>
      /// Builds the output file name and page list, refuses an empty list, and otherwise copies
      /// every option into a new summarizer, stores it, saves settings and starts processing.
      /// </summary>
      private void buttonOK_Click(object sender, EventArgs e)
      {
        DradeZa.Document document = this.m_oCurrentDocItem.Document;
        // For "plan.pdf" this gives "plan_", the resource text and ".pdf"; only the file name part
        // is kept, not the folder.
        string pFileName = System.IO.Path.GetFileNameWithoutExtension(document.FileName) + "_" + Resources.DMarkup15 + ".pdf";
        System.Collections.Generic.List<int> pagesList = this.GetPagesList();
        // A null list means every page; a 3-page document gives 0, 1, 2.
        if (pagesList == null)
        {
          pagesList = new System.Collections.Generic.List<int>();
          int docPageCount = document.DocCatalog.Pages.Count;
          for (int i = 0; i < docPageCount; i++)
          {
            pagesList.Add(i);
          }
        }
        if (pagesList.Count == 0)
        {
          new DialogMessage(this.m_oRedline, DialogMessage.DialogMessageEnum.Msg)
          {
            Statement = Resources.DMarkup43
          }.ShowDialog(this);
          // Resetting DialogResult to None keeps the modal dialog open so the user can pick
          // another range.
          base.DialogResult = DialogResult.None;
        }
        else
        {
          PDFSummarizer pDFSummarizer = this.CreatePDFSummarizer(pFileName, pagesList);
          pDFSummarizer.ExcludeFilteredMarkups = this.checkBoxExcludeFilteredMarkups.Checked;
          pDFSummarizer.ExcludeHiddenColumns = this.checkBoxExcludeHiddenColumns.Checked;
          pDFSummarizer.AppendToCurrentPDF = this.checkBoxAppendToCurrentPDF.Checked;
          pDFSummarizer.CreateHyperlinks = this.checkBoxCreateHyperlinks.Checked;
          pDFSummarizer.IncludePageContent = this.checkBoxIncludePageContent.Checked;
          // Index 1 gives 1.5, index 2 gives 2, and anything else, including -1 for no selection,
          // gives 1.
          switch (this.comboBoxPreviewSize.SelectedIndex)
          {
            case 1:
              pDFSummarizer.PreviewFactor = 1.5f;
              break;
            case 2:
              pDFSummarizer.PreviewFactor = 2f;
              break;
            default:
              pDFSummarizer.PreviewFactor = 1f;
              break;
          }
          pDFSummarizer.Title = this.textBoxTitle.Text;
          float num2;
          float num3;
          // Cases follow the PAGE_SIZE_ constants in order; an unknown index falls back to the
          // same pair as Letter.
          switch (this.comboBoxPageSize.SelectedIndex)
          {
            case 0:
              num2 = 612f;
              num3 = 792f;
              break;
            case 1:
              num2 = 792f;
              num3 = 1224f;
              break;
            case 2:
              num2 = 612f;
              num3 = 1008f;
              break;
            case 3:
              num2 = 522f;
              num3 = 756f;
              break;
            case 4:
              num2 = 595f;
              num3 = 842f;
              break;
            case 5:
              num2 = 842f;
              num3 = 1191f;
              break;
            default:
              num2 = 612f;
              num3 = 792f;
              break;
          }
          // Landscape swaps the pair, e.g. Letter 612 by 792 becomes width 792 and height 612.
          if (this.radioButtonLandscape.Checked)
          {
            float num4 = num2;
            num2 = num3;
            num3 = num4;
          }
          pDFSummarizer.Width = num2;
          pDFSummarizer.Height = num3;
          // The hook runs after every option is set, so a subclass override has the final say
          // before the summarizer is stored.
          this.OverridePDFSummaryOptions(pDFSummarizer);
          // The summarizer must be stored before ProcessSummary, since ProcessProgress reads it
          // from m_oSummarizer and skips work when it is null.
          this.m_oSummarizer = pDFSummarizer;
          this.SaveSettings();
          this.ProcessSummary();
        }
      }

      /// <summary>
      /// Empty by default; subclasses override it to change the summarizer's options.
      /// </summary>
      protected virtual void OverridePDFSummaryOptions(PDFSummarizer pSummarizer)
      {
      }

      /// <summary>
      /// Hyperlinks are allowed only while appending to the current PDF; disabling also unchecks
      /// them, so a stale check never reaches the summarizer.
      /// </summary>
      protected override void RefreshDisplay()
      {
        this.checkBoxCreateHyperlinks.Enabled = this.checkBoxAppendToCurrentPDF.Checked;
        if (!this.checkBoxCreateHyperlinks.Enabled)
        {
          this.checkBoxCreateHyperlinks.Checked = false;
        }
      }

      /// <summary>
      /// Turning appending on also checks hyperlinks by default; turning it off leaves
      /// RefreshDisplay to clear them.
      /// </summary>
      private void checkBoxAppendToCurrentPDF_CheckedChanged(object sender, EventArgs e)
      {
        if (this.checkBoxAppendToCurrentPDF.Checked)
        {
          this.checkBoxCreateHyperlinks.Checked = true;
        }
        this.RefreshDisplay();
      }
    }
}
