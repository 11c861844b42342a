/*
 * Runs the typewritten-text migration over the pages chosen in the page-range part of the dialog,
 * for the form field types ticked in the four check boxes. Init loads those choices from
 * preferences, creates a progress dialog whose process, cancel and close events this class
 * handles, and subscribes to the documents' page progress event. OK counts the pages, may ask for
 * confirmation, saves the choices and shows the progress dialog. Its process handler migrates each
 * document inside a transaction, which is ended on success and cancelled otherwise. A static abort
 * flag set by cancel stops the remaining pages.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using System.Windows.Forms;
using DradeZa.Fonts;
using DradeZa.Util;

using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;

	public class DialogMigrateTypewrittenText : DialogPageManBase
	{
		/// <summary>
		/// Obtained once for the class and passed to each migration call, so page progress events
		/// from this work can be told apart from others.
		/// </summary>
		private static readonly int m_oProgressID = UniqueID.Get();

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxPageRange;
		private System.Windows.Forms.GroupBox groupBoxFormFieldTypes;
		private System.Windows.Forms.CheckBox checkBoxComboBox;
		private System.Windows.Forms.CheckBox checkBoxTextField;
		private System.Windows.Forms.Label labelTypewrittenText;
		private System.Windows.Forms.CheckBox checkBoxCheckbox;
		private System.Windows.Forms.CheckBox checkBoxRadioButton;

		private DialogProgress m_oProgress;
		/// <summary>
		/// True only when the latest document's migration succeeded; it decides whether that
		/// document's transaction is ended or cancelled.
		/// </summary>
		private bool m_bDone;
		/// <summary>
		/// Share of the whole progress bar taken by one page: 1 divided by the total page count.
		/// </summary>
		private float m_fProgressIncrement;
		private int m_iProcessPageCount;
		private DradeZa.Page m_oLastPageProcessed;
		private MigrateTypewrittenTextOptions m_oMigrateOptions;
		/// <summary>
		/// Static, so every instance shares it and the static ApplyMigrateTypewrittenText can read
		/// it; it is cleared before each run.
		/// </summary>
		private static bool m_bAbort = false;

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogMigrateTypewrittenText));
			this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
			this.groupBoxFormFieldTypes = new System.Windows.Forms.GroupBox();
			this.checkBoxRadioButton = new System.Windows.Forms.CheckBox();
			this.checkBoxCheckbox = new System.Windows.Forms.CheckBox();
			this.labelTypewrittenText = new System.Windows.Forms.Label();
			this.checkBoxComboBox = new System.Windows.Forms.CheckBox();
			this.checkBoxTextField = new System.Windows.Forms.CheckBox();
			this.groupBoxPageRange.SuspendLayout();
			this.groupBoxFormFieldTypes.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelPagesOf
			// 
			resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
			// 
			// labelPages
			// 
			resources.ApplyResources(this.labelPages, "labelPages");
			// 
			// comboBoxPages
			// 
			resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
			// 
			// radioButtonSelectedPages
			// 
			resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
			// 
			// radioButtonCurrentView
			// 
			resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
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
			// groupBoxPageRange
			// 
			this.groupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
			this.groupBoxPageRange.Controls.Add(this.comboBoxPages);
			this.groupBoxPageRange.Controls.Add(this.labelPages);
			this.groupBoxPageRange.Controls.Add(this.labelPagesOf);
			resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
			this.groupBoxPageRange.Name = "groupBoxPageRange";
			this.groupBoxPageRange.TabStop = false;
			// 
			// groupBoxFormFieldTypes
			// 
			this.groupBoxFormFieldTypes.Controls.Add(this.checkBoxRadioButton);
			this.groupBoxFormFieldTypes.Controls.Add(this.checkBoxCheckbox);
			this.groupBoxFormFieldTypes.Controls.Add(this.labelTypewrittenText);
			this.groupBoxFormFieldTypes.Controls.Add(this.checkBoxComboBox);
			this.groupBoxFormFieldTypes.Controls.Add(this.checkBoxTextField);
			resources.ApplyResources(this.groupBoxFormFieldTypes, "groupBoxFormFieldTypes");
			this.groupBoxFormFieldTypes.Name = "groupBoxFormFieldTypes";
			this.groupBoxFormFieldTypes.TabStop = false;
			// 
			// checkBoxRadioButton
			// 
			resources.ApplyResources(this.checkBoxRadioButton, "checkBoxRadioButton");
			this.checkBoxRadioButton.Checked = true;
			this.checkBoxRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxRadioButton.Name = "checkBoxRadioButton";
			this.checkBoxRadioButton.UseVisualStyleBackColor = true;
			// 
			// checkBoxCheckbox
			// 
			resources.ApplyResources(this.checkBoxCheckbox, "checkBoxCheckbox");
			this.checkBoxCheckbox.Checked = true;
			this.checkBoxCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCheckbox.Name = "checkBoxCheckbox";
			this.checkBoxCheckbox.UseVisualStyleBackColor = true;
			// 
			// labelTypewrittenText
			// 
			resources.ApplyResources(this.labelTypewrittenText, "labelTypewrittenText");
			this.labelTypewrittenText.Name = "labelTypewrittenText";
			// 
			// checkBoxComboBox
			// 
			resources.ApplyResources(this.checkBoxComboBox, "checkBoxComboBox");
			this.checkBoxComboBox.Checked = true;
			this.checkBoxComboBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxComboBox.Name = "checkBoxComboBox";
			this.checkBoxComboBox.UseVisualStyleBackColor = true;
			// 
			// checkBoxTextField
			// 
			resources.ApplyResources(this.checkBoxTextField, "checkBoxTextField");
			this.checkBoxTextField.Checked = true;
			this.checkBoxTextField.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxTextField.Name = "checkBoxTextField";
			this.checkBoxTextField.UseVisualStyleBackColor = true;
			// 
			// DialogMigrateTypewrittenText
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxPageRange);
			this.Controls.Add(this.groupBoxFormFieldTypes);
			this.Name = "DialogMigrateTypewrittenText";
			this.Controls.SetChildIndex(this.groupBoxFormFieldTypes, 0);
			this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
			this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.groupBoxPageRange.ResumeLayout(false);
			this.groupBoxPageRange.PerformLayout();
			this.groupBoxFormFieldTypes.ResumeLayout(false);
			this.groupBoxFormFieldTypes.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		public DialogMigrateTypewrittenText()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// If the base setup fails, cleanup runs and false is returned before the progress dialog
		/// exists, which is why CleanUp checks it for null. The progress dialog and event
		/// subscriptions are created anew on each successful Init.
		/// </summary>
		public override bool Init(Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
		{
			bool bInit = base.Init(pActiveDocument, pActivePage, pSelectedPages);
			if (!bInit)
			{
				CleanUp();
				return false;
			}
			m_oProgress = new DialogProgress();
			m_oProgress.Message = Properties.Resources.MigrateTypewrittenTextMessage;
			m_oProgress.Abortable = false; // cannot stop the progress
			m_oProgress.OnProgressProcess += new DialogProgress.ProgressProcess(m_oProgress_OnProgressProcess);
			m_oProgress.OnProgressCancel += new DialogProgress.ProgressProcess(m_oProgress_OnProgressCancel);
			m_oProgress.OnProgressClose += new DialogProgress.ProgressProcess(m_oProgress_OnProgressClose);
			Redline.Core.Documents.OnProgressLoad += new DradeZa.HandlerPageProgress(Documents_OnProgressLoad);

			m_oMigrateOptions = APreferences.Keg.MigrateTypewrittenTextOptions;
			checkBoxTextField.Checked = m_oMigrateOptions.MigrateTextField;
			checkBoxComboBox.Checked = m_oMigrateOptions.MigrateComboBox;
			checkBoxCheckbox.Checked = m_oMigrateOptions.MigrateCheckBox;
			checkBoxRadioButton.Checked = m_oMigrateOptions.MigrateRadioButton;
			return true;
		}

		//Commit changes to preferences
		private void SavePreferences()
		{
			m_oMigrateOptions.MigrateTextField = checkBoxTextField.Checked;
			m_oMigrateOptions.MigrateComboBox = checkBoxComboBox.Checked;
			m_oMigrateOptions.MigrateCheckBox = checkBoxCheckbox.Checked;
			m_oMigrateOptions.MigrateRadioButton = checkBoxRadioButton.Checked;
			APreferences.Keg.MigrateTypewrittenTextOptions = m_oMigrateOptions;
		}

		/// <summary>
		/// Called after the progress dialog closes and after a failed Init; it disposes the
		/// progress dialog before the base cleanup.
		/// </summary>
		protected override void CleanUp()
		{
			if (m_oProgress != null)
				m_oProgress.Dispose();

			base.CleanUp();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The progress close handler may already have removed this handler; removing an absent
			// delegate from a C# event does nothing, so both places can unsubscribe.
			Redline.Core.Documents.OnProgressLoad -= new DradeZa.HandlerPageProgress(Documents_OnProgressLoad);
			base.OnFormClosed(e);
		}

		void m_oProgress_OnProgressClose(DialogProgress pDialog)
		{
			m_oProgress.OnProgressProcess -= new DialogProgress.ProgressProcess(m_oProgress_OnProgressProcess);
			m_oProgress.OnProgressCancel -= new DialogProgress.ProgressProcess(m_oProgress_OnProgressCancel);
			m_oProgress.OnProgressClose -= new DialogProgress.ProgressProcess(m_oProgress_OnProgressClose);
			Redline.Core.Documents.OnProgressLoad -= new DradeZa.HandlerPageProgress(Documents_OnProgressLoad);
		}

		/// <summary>
		/// Aborting drawing on the page last reported stops the work in progress. The flag then
		/// makes ApplyMigrateTypewrittenText skip every later page and return false, which cancels
		/// that document's transaction.
		/// </summary>
		void m_oProgress_OnProgressCancel(DialogProgress pDialog)
		{
			if (m_oLastPageProcessed != null)
			{
				m_oLastPageProcessed.AbortDrawing(true); //quick abort
			}
			m_bAbort = true;
			m_bDone = false;
		}

		void Documents_OnProgressLoad(Page pPage, float pPercentage, int pProgressID)
		{
			// Events from other operations carry other IDs and are ignored.
			if (pProgressID == m_oProgressID)
			{
				// The count rises on the first event for each page, so it already includes the
				// page in progress. With 4 pages the increment is 0.25, and on the second page
				// progress is (pPercentage + 1) * 0.25.
				if (pPage != m_oLastPageProcessed)
				{
					m_oLastPageProcessed = pPage;
					m_iProcessPageCount++;
				}

				m_oProgress.Progress = (pPercentage + m_iProcessPageCount - 1) * m_fProgressIncrement;
			}
		}

		#region ButtoOk Functions

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			ProcessMigrateTypewrittenText();
		}

		private void ProcessMigrateTypewrittenText()
		{
			int pageCount = 0;
			foreach (PageRangeDocItem docItem in DocItemList)
				pageCount += docItem.Pages.Count;

			// With no pages selected, the message is shown and DialogResult None keeps this dialog
			// open.
			if (pageCount == 0)
			{
				new DialogMessage(DialogMessage.DialogMessageEnum.Msg) { Statement = Properties.Resources.MigrateTypewrittenTextWarningStatement }.ShowDialog(this);
				DialogResult = DialogResult.None;
				return;
			}

			// When TmpDocuments holds any document the user must confirm, and any answer but OK
			// keeps the dialog open. Preferences are saved only after both checks pass.
			if (TmpDocuments.Count > 0 &&
				Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Properties.Resources.GeneralDialogTitle, "MigrateTypewrittenTextMuiltiModMsg") != DialogResult.OK)
			{
				DialogResult = DialogResult.None;
				return;
			}

			SavePreferences();

			m_bDone = false;
			// pageCount is at least 1 here, so the division is defined; 5 pages in total give 0.2
			// per page.
			m_fProgressIncrement = ((float)1 / pageCount);
			m_iProcessPageCount = 0;
			m_bAbort = false;

			m_oProgress.ShowDialog(this);
			CleanUp();
		}

		/// <summary>
		/// Documents are handled in list order, each in its own transaction. A failure cancels only
		/// the current document's changes, earlier documents stay committed, and the loop stops
		/// there.
		/// </summary>
		void m_oProgress_OnProgressProcess(DialogProgress pDialog)
		{
			m_oLastPageProcessed = null;

			foreach (PageRangeDocItem docItem in DocItemList)
			{
				if (docItem.Pages.Count == 0)
					continue;

				var pDoc = docItem.Document;
				var pPageList = docItem.Pages;

				pDoc.TransactionStart(Properties.Resources.TanslateTitle);

				try
				{
					// Cleared before the call so that an exception escaping it still leads the
					// finally block to cancel the transaction.
					m_bDone = false;

					m_bDone = ApplyMigrateTypewrittenText(Redline.Core, pDoc, pPageList, m_oProgressID, m_oMigrateOptions);
				}
				finally
				{
					if (m_bDone)
						pDoc.TransactionEnd();
					else
						pDoc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
				}

				if (!m_bDone)
					return;
			}
		}

		/// <summary>
		/// Entries of pPages index DocCatalog.Pages directly. After an abort the loop keeps running
		/// but does no work, and the result is false. Any exception is caught, reported and also
		/// yields false.
		/// </summary>
		public static bool ApplyMigrateTypewrittenText(Redline pRedline, Document pDoc, List<int> pPages, int pProgressID, MigrateTypewrittenTextOptions pMigrateOptions)
		{
			try
			{
				// unable to find a valid document
				if (pDoc == null)
					return false;

				// for each selected page
				for (int i = 0; i < pPages.Count; i++)
				{
					// stop correcting
					if (!m_bAbort)
						pDoc.DocCatalog.Pages[pPages[i]].Annotations.MigrateTypewrittenText(pRedline.GetInvoker(), pMigrateOptions, pProgressID);
				}

				// we were successful in the translation
				return m_bAbort ? false : true;
			}
			catch (System.Exception e)
			{
				// The error is logged and then shown through pRedline.DoErrorMessage.
				PDF.Util.PDFUtil.Report.Err(e);
				pRedline.DoErrorMessage(e.Message);
				return false;
			}
		}


		#endregion
	}
}
