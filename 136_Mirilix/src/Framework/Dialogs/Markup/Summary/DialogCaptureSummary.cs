/*
 * Lets the user set the title, page size, orientation, padding and attachment options for a
 * summary of markups that carry attachments, then builds that summary into a newly created
 * document. The constructor copies the saved preferences into the controls and wires a modal
 * progress dialog to this form's handlers. The OK handler saves the controls back to the
 * preferences and collects qualifying annotations from the Markups tab tree. It then configures a
 * summarizer, which receives this dialog as its report tracker, and shows the progress dialog,
 * whose process event runs that summarizer. On success the new document is finished and activated;
 * otherwise it is discarded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Util.Report;
using DradeZa.Capture;
using Mirilix.Framework.View;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.Annotations;

namespace Mirilix.Framework.Dialogs.Markup.Summary
{
	public class DialogCaptureSummary : Dialog, IReportTracker
	{
		private Document				m_pDoc				= null;
		private DialogProgress			m_pProgress			= null;
		/// <summary>
		/// Set only by the progress dialog's cancel event and exposed through Canceled; no code
		/// here sets it back to false.
		/// </summary>
		private bool					m_bDialogCanceled	= false;
		/// <summary>
		/// Amount each UpdateProgress call adds to the running total; it is set by ResetProgress.
		/// </summary>
		private float					m_fProgressIncrement= 0.0F;
        private float                   m_fProgress         = 0.0F;
        /// <summary>
        /// Written by the progress dialog's process step and read once ShowDialog returns; it stays
        /// false if Process never ran or returned false.
        /// </summary>
        private bool                    m_bSummarySuccess   = false;
        // This object needs to be member var so I can check in the creating code to see if it succeeded
        private PDFCaptureMediaSummarizer m_pCaptureSummarizer = null;

#region Designer Variables

		private System.ComponentModel.IContainer			components = null;
		private System.Windows.Forms.GroupBox			groupBoxOptions;
		public System.Windows.Forms.RadioButton			radioButtonLandscape;
		public System.Windows.Forms.RadioButton			radioButtonPortrait;
		private System.Windows.Forms.Label				labelPercent;
		private System.Windows.Forms.NumericUpDown		numericUpDownPadding;
		private System.Windows.Forms.ComboBox			comboBoxPageSize;
		private System.Windows.Forms.TextBox			textBoxTitle;
		private System.Windows.Forms.Label				labelPadding;
		private System.Windows.Forms.Label				labelPageSize;
		private System.Windows.Forms.Label				labelTitle;
		private System.Windows.Forms.Button				buttonSetMargins;
		private System.Windows.Forms.CheckBox			checkBoxAttachMediaAsLinkedFiles;
		private System.Windows.Forms.CheckBox			checkBoxExcludeFilteredMarkups;

#endregion // Designer Variables

		public DialogCaptureSummary(Document pDoc)
		{
			InitializeComponent();

			m_pDoc					= pDoc;

			// The preference string is a format pattern that receives only the source document's
			// file name, without its directory.
			textBoxTitle.Text		= String.Format( APreferences.DEFAULT_CAPTURE_SUMMARY_TITLE, Path.GetFileName(m_pDoc.FileName) );

			checkBoxAttachMediaAsLinkedFiles.Checked = APreferences.Keg.MarkupSummaryAttachMediaAsLinked;

			// Padding is stored as a fraction and shown as a percent, so a stored 0.25 appears as
			// 25; the stored value must map into the 10–90 range the designer sets on this
			// control.
			numericUpDownPadding.Value						= (decimal)(APreferences.Keg.MarkupSummaryContentPadding * 100.0F);
			comboBoxPageSize.SelectedIndex					= APreferences.Keg.MarkupSummaryPageSize;
            int iOrientation                                = APreferences.Keg.MarkupSummaryOrientation;
			// Orientation 0 means portrait and any other value means landscape; buttonOK_Click
			// writes back 0 or 1.
			radioButtonPortrait.Checked						= (iOrientation == 0);
			radioButtonLandscape.Checked					= (iOrientation != 0);

            // One progress dialog is created per form and reused; its handlers are attached here
            // and detached again in DialogProgress_OnClose.
            m_pProgress = new DialogProgress();
            m_pProgress.Abortable = false;
            m_pProgress.OnProgressProcess += new DialogProgress.ProgressProcess(DialogProgress_OnProcess);
            m_pProgress.OnProgressCancel += new DialogProgress.ProgressProcess(DialogProgress_OnCancel);
            m_pProgress.OnProgressClose += new DialogProgress.ProgressProcess(DialogProgress_OnClose);
            m_pProgress.Message = Mirilix.Properties.Resources.StrGeneratingSummary;

            m_bSummarySuccess = false;
            m_pCaptureSummarizer = null;
        }

        /// <summary>
        /// Generates the report by performing the heart of the work.
        /// </summary>
        private void DialogProgress_OnProcess(DialogProgress pProgress)
        {
            // Relies on buttonOK_Click assigning m_pCaptureSummarizer before it shows the progress
            // dialog that raises this event.
            m_bSummarySuccess = m_pCaptureSummarizer.Process();
        }

		private void DialogProgress_OnClose(DialogProgress pProgress)
		{
			// Removing a freshly built delegate works because delegates compare equal when their
			// target and method match.
			pProgress.OnProgressProcess		-= new DialogProgress.ProgressProcess(DialogProgress_OnProcess);
			pProgress.OnProgressClose		-= new DialogProgress.ProgressProcess(DialogProgress_OnClose);
			pProgress.OnProgressCancel		-= new DialogProgress.ProgressProcess(DialogProgress_OnCancel);
		}

		private void DialogProgress_OnCancel(DialogProgress pProgress)
		{
			m_bDialogCanceled				= true;

			// The wait cursor set here is cleared in the failure branch of buttonOK_Click.
			if(Redline.Core.ParentWindow is Control)
				((Control)Redline.Core.ParentWindow).UseWaitCursor					= true;	
		}

		private void buttonSetMargins_Click(object sender, EventArgs e)
		{
			float fWidth, fHeight;
			// Uses the page size and orientation currently shown in the controls, not the saved
			// ones, and passes only the resulting height to the margins dialog.
			APreferences.Keg.GetReportPageDimensions( comboBoxPageSize.SelectedIndex, radioButtonLandscape.Checked, out fWidth, out fHeight );

			using (DialogPDFSummaryMargins pFrm = new DialogPDFSummaryMargins(fHeight))
				pFrm.ShowDialog( this );
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// These preferences are saved first because the summarizer setup below reads page
			// dimensions and padding back from the preferences, not from the controls.
			APreferences.Keg.MarkupSummaryAttachMediaAsLinked			= checkBoxAttachMediaAsLinkedFiles.Checked;

			// Turns the percent back into a fraction, for example 25 becomes 0.25.
			APreferences.Keg.MarkupSummaryContentPadding				= (float)numericUpDownPadding.Value / 100.0F;
			APreferences.Keg.MarkupSummaryPageSize						= comboBoxPageSize.SelectedIndex;
            APreferences.Keg.MarkupSummaryOrientation = radioButtonPortrait.Checked ? 0 : 1;

            DockTabMarkup pTab = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
			// pTree ends up null when the Markups tab is missing or is not a DockTabMarkup, and
			// then no summary document is made.
			TLView pTree = (pTab != null ? pTab.TLView : null);
			if (pTree == null)
			{
				return;
			}

			// Create the document that will hold the summary.
            Document pDoc			= Redline.Core.Documents.CreateNewDocument();
			// After Begin, each path below must end the batch with either End or Cancel on the
			// same document.
			Redline.Core.BatchAnnotationManager.Begin(pDoc, "*", true, BatchAnnotationManager.BatchRebuildType.DocumentRebuild, null);
			ReportBuilder pBuilder	= new ReportBuilder(pDoc);


            // Assemble List of annotations to summarize
            List<PDFCaptureMediaSummarizer.CaptureMediaItem> pItems = new List<PDFCaptureMediaSummarizer.CaptureMediaItem>();
			// Only the direct children of the top-level nodes are examined; deeper nodes are not
			// visited.
			foreach( TLNode pItem in pTree.Nodes ) 
			{
                foreach (TLNode pChild in pItem.Children)
                {
                    AnnotationMarkup pAnn = pChild.Tag as AnnotationMarkup;
                    // An annotation qualifies when it has at least one attachment and, if the
                    // exclude box is ticked, is not filtered; for example, a filtered markup with
                    // two attachments is skipped only when the box is checked.
                    if (pAnn != null && pAnn.Attachments.Count > 0)
                    {
                        if (!checkBoxExcludeFilteredMarkups.Checked || !pAnn.Filtered)
                            pItems.Add(new PDFCaptureMediaSummarizer.CaptureMediaItem(pAnn, null, null, -1));
                    }
                }
			}

            // Summarize the PDF Capture Media
			m_pCaptureSummarizer = new PDFCaptureMediaSummarizer(this, m_pDoc, pBuilder, pItems);
            // The summarizer reads from the source document m_pDoc, while pBuilder writes into the
            // new document pDoc.
            m_pCaptureSummarizer.Title							= textBoxTitle.Text;
			m_pCaptureSummarizer.AttachMediaAsLinked			= APreferences.Keg.MarkupSummaryAttachMediaAsLinked;
			float fWidth, fHeight;
			// This overload takes no size or orientation arguments, so it depends on the
			// preferences stored just above.
			APreferences.Keg.GetReportPageDimensions(out fWidth, out fHeight);
			m_pCaptureSummarizer.Width							= fWidth;
			m_pCaptureSummarizer.Height							= fHeight;
			// Each stored margin is multiplied by 72, so a stored 0.5 becomes 36.0.
			m_pCaptureSummarizer.MarginLeft						= (float)APreferences.Keg.MarkupSummaryLeftMargin * 72.0F;
			m_pCaptureSummarizer.MarginRight					= (float)APreferences.Keg.MarkupSummaryRightMargin * 72.0F;
			m_pCaptureSummarizer.MarginTop						= (float)APreferences.Keg.MarkupSummaryTopMargin * 72.0F;
			m_pCaptureSummarizer.MarginBottom					= (float)APreferences.Keg.MarkupSummaryBottomMargin * 72.0F;
			m_pCaptureSummarizer.ContentPadding					= APreferences.Keg.MarkupSummaryContentPadding;

            // Show a progress dialog while the summary operation runs
			m_pProgress.ShowDialog(this);

            // If the summary finished
            if( m_bSummarySuccess )
            {
                // Truncate and finish the report
			    pBuilder.EndReport();

                // End Batch annotation mode 
			    Redline.Core.BatchAnnotationManager.End(pDoc);

                // Make the newly created document active
			    Redline.Core.Documents.ActivateNewDocument(pDoc);
            }
            else
            {
                // Stop Batch annotation mode 
                Redline.Core.BatchAnnotationManager.Cancel(pDoc);

                // Delete Document
                Redline.Core.Documents.Close(pDoc, false);

                // Stop the work and honor the cancel button
			    if (Redline.Core.ParentWindow is Control)
				    ((Control)Redline.Core.ParentWindow).UseWaitCursor = false;
            }
		}

		#region IReportTracker Interface

		public bool Canceled
		{
			get
			{
				return m_bDialogCanceled;
			}
		}

		/// <summary>
		/// Adds the increment to the running total; after ResetProgress(0.25F), four calls bring
		/// the bar to 1.0.
		/// </summary>
		public void UpdateProgress()
		{
			m_fProgress			+= m_fProgressIncrement;
			m_pProgress.Progress = m_fProgress;
		}

		/// <summary>
		/// Zeroes the running total so a new phase starts from an empty bar, with each later
		/// UpdateProgress step being pFactor.
		/// </summary>
		public void ResetProgress(float pFactor)
		{
			m_fProgressIncrement = pFactor;
			m_fProgress = 0.0F;
		}

		public void SetProgressText(string pText)
		{
			m_pProgress.Message	= pText;
		}

		#endregion

		#region IDisposable Support

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Forms Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCaptureSummary));
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxExcludeFilteredMarkups = new System.Windows.Forms.CheckBox();
            this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
            this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
            this.labelPercent = new System.Windows.Forms.Label();
            this.numericUpDownPadding = new System.Windows.Forms.NumericUpDown();
            this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelPadding = new System.Windows.Forms.Label();
            this.labelPageSize = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.buttonSetMargins = new System.Windows.Forms.Button();
            this.checkBoxAttachMediaAsLinkedFiles = new System.Windows.Forms.CheckBox();
            this.groupBoxOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPadding)).BeginInit();
            this.SuspendLayout();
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
            // groupBoxOptions
            // 
            resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
            this.groupBoxOptions.Controls.Add(this.checkBoxExcludeFilteredMarkups);
            this.groupBoxOptions.Controls.Add(this.radioButtonLandscape);
            this.groupBoxOptions.Controls.Add(this.radioButtonPortrait);
            this.groupBoxOptions.Controls.Add(this.labelPercent);
            this.groupBoxOptions.Controls.Add(this.numericUpDownPadding);
            this.groupBoxOptions.Controls.Add(this.comboBoxPageSize);
            this.groupBoxOptions.Controls.Add(this.textBoxTitle);
            this.groupBoxOptions.Controls.Add(this.labelPadding);
            this.groupBoxOptions.Controls.Add(this.labelPageSize);
            this.groupBoxOptions.Controls.Add(this.labelTitle);
            this.groupBoxOptions.Controls.Add(this.buttonSetMargins);
            this.groupBoxOptions.Controls.Add(this.checkBoxAttachMediaAsLinkedFiles);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.TabStop = false;
            // 
            // checkBoxExcludeFilteredMarkups
            // 
            resources.ApplyResources(this.checkBoxExcludeFilteredMarkups, "checkBoxExcludeFilteredMarkups");
            this.checkBoxExcludeFilteredMarkups.Name = "checkBoxExcludeFilteredMarkups";
            this.checkBoxExcludeFilteredMarkups.UseVisualStyleBackColor = true;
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
            // labelPercent
            // 
            resources.ApplyResources(this.labelPercent, "labelPercent");
            this.labelPercent.Name = "labelPercent";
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
            // comboBoxPageSize
            // 
            resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
            this.comboBoxPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageSize.FormattingEnabled = true;
            this.comboBoxPageSize.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageSize.Items"),
            resources.GetString("comboBoxPageSize.Items1"),
            resources.GetString("comboBoxPageSize.Items2"),
            resources.GetString("comboBoxPageSize.Items3"),
            resources.GetString("comboBoxPageSize.Items4"),
            resources.GetString("comboBoxPageSize.Items5")});
            this.comboBoxPageSize.Name = "comboBoxPageSize";
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            // 
            // labelPadding
            // 
            resources.ApplyResources(this.labelPadding, "labelPadding");
            this.labelPadding.Name = "labelPadding";
            // 
            // labelPageSize
            // 
            resources.ApplyResources(this.labelPageSize, "labelPageSize");
            this.labelPageSize.Name = "labelPageSize";
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // buttonSetMargins
            // 
            resources.ApplyResources(this.buttonSetMargins, "buttonSetMargins");
            this.buttonSetMargins.Name = "buttonSetMargins";
            this.buttonSetMargins.UseVisualStyleBackColor = true;
            this.buttonSetMargins.Click += new System.EventHandler(this.buttonSetMargins_Click);
            // 
            // checkBoxAttachMediaAsLinkedFiles
            // 
            resources.ApplyResources(this.checkBoxAttachMediaAsLinkedFiles, "checkBoxAttachMediaAsLinkedFiles");
            this.checkBoxAttachMediaAsLinkedFiles.Name = "checkBoxAttachMediaAsLinkedFiles";
            this.checkBoxAttachMediaAsLinkedFiles.UseVisualStyleBackColor = true;
            // 
            // DialogCaptureSummary
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxOptions);
            this.Name = "DialogCaptureSummary";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxOptions, 0);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPadding)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion // Windows Forms Designer generated code

	}	// class DialogCaptureSummary
}
