/*
 * Runs a scan and inserts the scanned pages into an open document at a position chosen in this
 * dialog. Setup must run first: it stores the redline and document, preselects a position from the
 * given page index and creates the progress dialog whose process, cancel and close events drive
 * the work. OK turns the choice into an insertion index, listens to document progress and shows
 * the progress dialog, whose process step runs ScanAndInsert inside a document transaction.
 * Afterwards the active PDF tab, if there is one, moves to the inserted position and the progress
 * dialog is disposed.
 */
using DradeZa;
using DradeZa.Util;
using Mirilix.Redline;
using Mirilix.Redline.Printing;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Redline;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
	public class DialogInsertFromScanner : Dialog
	{
		/// <summary>
		/// One id per run of the program, passed to PageInsert so DocumentProgress can ignore
		/// progress events from other operations.
		/// </summary>
		private static readonly int ProgressId = UniqueID.Get();

		private Document document;

		private int pageIndex;

		/// <summary>
		/// Set while the code itself rewrites the page box, so the TextChanged event this raises
		/// returns at once instead of recursing.
		/// </summary>
		private bool updatingText;

		private bool replacePages;

		private bool inserted;

		private DialogProgress progressDialog;

		private System.ComponentModel.IContainer components;

		private GroupBox groupBoxLocation;

		private ComboBox comboBoxLocation;

		private Label labelOfPages;

		private TextBox textBoxPageNumber;

		private RadioButton radioButtonPage;

		private RadioButton radioButtonLast;

		private RadioButton radioButtonFirst;

		public DialogInsertFromScanner()
		{
			this.inserted = false;
			this.updatingText = false;
			this.InitializeComponent();
		}

		internal bool Setup(Redline pRedline, Document pDocument, int pPageIndex)
		{
			this.Text = Mirilix.Redline.Properties.Resources.ᘥ();
			base.m_oRedline = pRedline;
			this.document = pDocument;
			// Maps the index to a preset; with 10 pages, -1 selects First with location 1 and
			// index 0, 15 selects Last with location 0 and index 9, and 4 selects the page option
			// with index 4. The box then shows the index plus one.
			if (pPageIndex < 0)
			{
				this.radioButtonFirst.Checked = true;
				this.comboBoxLocation.SelectedIndex = 1;
				this.pageIndex = 0;
			}
			else if (pPageIndex >= pDocument.DocCatalog.Pages.Count)
			{
				this.radioButtonLast.Checked = true;
				this.comboBoxLocation.SelectedIndex = 0;
				this.pageIndex = pDocument.DocCatalog.Pages.Count - 1;
			}
			else
			{
				this.radioButtonPage.Checked = true;
				this.comboBoxLocation.SelectedIndex = 0;
				this.pageIndex = pPageIndex;
			}
			this.textBoxPageNumber.Text = (this.pageIndex + 1).ToString();
			this.labelOfPages.Text = Mirilix.Redline.Properties.Resources.ᐁᐌ() + " " + this.document.DocCatalog.Pages.Count.ToString();
			this.groupBoxLocation.Text = string.Format(Mirilix.Redline.Properties.Resources.ᘧ(), System.IO.Path.GetFileName(this.document.FileName));
			this.progressDialog = new DialogProgress();
			this.progressDialog.OnProgressProcess += new DialogProgress.ProgressProcess(this.ScanAndInsert);
			this.progressDialog.OnProgressCancel += new DialogProgress.ProgressProcess(this.ProgressCancel);
			this.progressDialog.OnProgressClose += new DialogProgress.ProgressProcess(this.ProgressClose);
			return true;
		}

		private void Cleanup()
		{
			this.document = null;
			if (this.progressDialog != null)
			{
				this.progressDialog.Dispose();
				this.progressDialog = null;
			}
		}

		private void ProgressClose()
		{
			this.progressDialog.OnProgressProcess -= new DialogProgress.ProgressProcess(this.ScanAndInsert);
			this.progressDialog.OnProgressCancel -= new DialogProgress.ProgressProcess(this.ProgressCancel);
			this.progressDialog.OnProgressClose -= new DialogProgress.ProgressProcess(this.ProgressClose);
			base.m_oRedline.Documents.OnProgressDoc -= new DradeZa.Documents.ProgressDocHandler(this.DocumentProgress);
		}

		private void TextBoxPageNumberTextChanged(object sender, EventArgs e)
		{
			// Stores values from 1 to the page count. Empty text is left as typed, text that fails
			// to parse keeps the previous value, and out-of-range numbers are dropped, so with 10
			// pages typing 25 puts the stored value back into the box.
			if (!this.updatingText)
			{
				int num = this.pageIndex;
				try
				{
					if (this.textBoxPageNumber.Text.Length <= 0)
					{
						return;
					}
					num = int.Parse(this.textBoxPageNumber.Text);
				}
				catch (Exception)
				{
				}
				if (num <= this.document.DocCatalog.Pages.Count && num > 0)
				{
					this.pageIndex = num;
				}
				this.updatingText = true;
				this.textBoxPageNumber.Text = this.pageIndex.ToString();
				this.updatingText = false;
			}
		}

		private void TextBoxPageNumberLeave(object sender, EventArgs e)
		{
			// Restores the stored value when focus leaves, so a box left empty shows the last
			// accepted number again.
			if (!this.updatingText)
			{
				this.updatingText = true;
				this.textBoxPageNumber.Text = this.pageIndex.ToString();
				this.updatingText = false;
			}
		}

		private void RadioButtonCheckedChanged(object sender, EventArgs e)
		{
			this.textBoxPageNumber.Enabled = this.radioButtonPage.Checked;
		}

		private void ButtonOKClick(object sender, EventArgs e)
		{
			// Builds the insertion index from option and location: First gives 1, Last the page
			// count, the page option the typed number, and location 1 or more subtracts one. With
			// 10 pages, Last with location 0 gives 10, Last with location 1 gives 9, and First
			// with location 1 gives 0.
			this.pageIndex = 0;
			if (this.radioButtonFirst.Checked)
			{
				this.pageIndex = 1;
			}
			else if (this.radioButtonLast.Checked)
			{
				this.pageIndex = this.document.DocCatalog.Pages.Count;
			}
			else
			{
				this.pageIndex = int.Parse(this.textBoxPageNumber.Text);
			}
			if (this.comboBoxLocation.SelectedIndex >= 1)
			{
				this.pageIndex--;
			}
			this.progressDialog.Message = Mirilix.Redline.Properties.Resources.ᘡ();
			this.inserted = false;
			this.replacePages = (this.comboBoxLocation.SelectedIndex == 2);
			// Subscribed only for this run; ProgressClose removes it together with the progress
			// dialog's handlers.
			base.m_oRedline.Documents.OnProgressDoc += new DradeZa.Documents.ProgressDocHandler(this.DocumentProgress);
			this.progressDialog.ShowDialog(this);
			Mirilix.Redline.View.DocumentTab.PDFTab.PDFDocumentTab pDFDocumentTab = base.m_oRedline.ActiveViewManager.ActiveTab as Mirilix.Redline.View.DocumentTab.PDFTab.PDFDocumentTab;
			if (this.inserted && pDFDocumentTab != null)
			{
				pDFDocumentTab.ᐁ().SetPage(this.pageIndex, true);
			}
			this.Cleanup();
		}

		/// <summary>
		/// Starts the transaction before scanning so the whole step commits or rolls back as one.
		/// Each page of the scanned document, 0 to its count minus one, is inserted at pageIndex,
		/// which must lie from 0 to the target's page count, and the scanned document is closed
		/// either way. The finally block ends the transaction only when the insert reported success
		/// and cancels it otherwise, which covers a scan that returns no document, a rejected index
		/// or an exception.
		/// </summary>
		private void ScanAndInsert()
		{
			Document document = this.document;
			document.TransactionStart(Mirilix.Redline.Properties.Resources.ᘣ(), DocTransRebuildEnum.RebuildXRef, null);
			try
			{
				this.inserted = false;
				Document document2 = ScanToPDF.ScanWait(base.m_oRedline, false);
				if (document2 != null)
				{
					if (document != null && this.pageIndex >= 0 && this.pageIndex <= document.DocCatalog.Pages.Count)
					{
						int count = document2.DocCatalog.Pages.Count;
						List<int> pages = new List<int>();
						for (int i = 0; i < count; i++)
						{
							pages.Add(i);
						}
						this.inserted = document.DocCatalog.PageInsert(this.pageIndex, document2, pages, false, false, false, DialogInsertFromScanner.ProgressId);
					}
					document2.Documents.Close(document2, false);
				}
			}
			finally
			{
				if (this.inserted)
				{
					document.TransactionEnd();
				}
				else
				{
					document.TransactionCancelInvoke(base.m_oRedline, true);
				}
			}
		}

		/// <summary>
		/// Marks this dialog cancelled and clears inserted, which ButtonOKClick checks before
		/// moving the view.
		/// </summary>
		private void ProgressCancel()
		{
			base.DialogResult = DialogResult.Cancel;
			this.inserted = false;
		}

		private void DocumentProgress(Document pDocument, float pProgress, int pId)
		{
			if (pId == DialogInsertFromScanner.ProgressId)
			{
				this.progressDialog.Progress = pProgress;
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
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DialogInsertFromScanner));
			this.groupBoxLocation = new GroupBox();
			this.comboBoxLocation = new ComboBox();
			this.labelOfPages = new Label();
			this.textBoxPageNumber = new TextBox();
			this.radioButtonPage = new RadioButton();
			this.radioButtonLast = new RadioButton();
			this.radioButtonFirst = new RadioButton();
			this.groupBoxLocation.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new EventHandler(this.ButtonOKClick);
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(this.groupBoxLocation, "groupBoxLcation");
			this.groupBoxLocation.Controls.Add(this.comboBoxLocation);
			this.groupBoxLocation.Controls.Add(this.labelOfPages);
			this.groupBoxLocation.Controls.Add(this.textBoxPageNumber);
			this.groupBoxLocation.Controls.Add(this.radioButtonPage);
			this.groupBoxLocation.Controls.Add(this.radioButtonLast);
			this.groupBoxLocation.Controls.Add(this.radioButtonFirst);
			this.groupBoxLocation.Name = "groupBoxLcation";
			this.groupBoxLocation.TabStop = false;
			this.comboBoxLocation.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxLocation.FormattingEnabled = true;
			this.comboBoxLocation.Items.AddRange(new object[]
			{
				componentResourceManager.GetString("comboBoxLocation.Items"),
				componentResourceManager.GetString("comboBoxLocation.Items1")
			});
			componentResourceManager.ApplyResources(this.comboBoxLocation, "comboBoxLocation");
			this.comboBoxLocation.Name = "comboBoxLocation";
			componentResourceManager.ApplyResources(this.labelOfPages, "labelOfPages");
			this.labelOfPages.Name = "labelOfPages";
			componentResourceManager.ApplyResources(this.textBoxPageNumber, "textBoxPageNumber");
			this.textBoxPageNumber.Name = "textBoxPageNumber";
			this.textBoxPageNumber.TextChanged += new EventHandler(this.TextBoxPageNumberTextChanged);
			this.textBoxPageNumber.Leave += new EventHandler(this.TextBoxPageNumberLeave);
			componentResourceManager.ApplyResources(this.radioButtonPage, "radioButtonPage");
			this.radioButtonPage.Name = "radioButtonPage";
			this.radioButtonPage.TabStop = true;
			this.radioButtonPage.UseVisualStyleBackColor = true;
			this.radioButtonPage.CheckedChanged += new EventHandler(this.RadioButtonCheckedChanged);
			componentResourceManager.ApplyResources(this.radioButtonLast, "radioButtonLast");
			this.radioButtonLast.Name = "radioButtonLast";
			this.radioButtonLast.TabStop = true;
			this.radioButtonLast.UseVisualStyleBackColor = true;
			this.radioButtonLast.CheckedChanged += new EventHandler(this.RadioButtonCheckedChanged);
			componentResourceManager.ApplyResources(this.radioButtonFirst, "radioButtonFirst");
			this.radioButtonFirst.Name = "radioButtonFirst";
			this.radioButtonFirst.TabStop = true;
			this.radioButtonFirst.UseVisualStyleBackColor = true;
			this.radioButtonFirst.CheckedChanged += new EventHandler(this.RadioButtonCheckedChanged);
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.groupBoxLocation);
			base.Name = "DialogInsertFromScanner";
			base.Controls.SetChildIndex(this.buttonOK, 0);
			base.Controls.SetChildIndex(this.buttonCancel, 0);
			base.Controls.SetChildIndex(this.groupBoxLocation, 0);
			this.groupBoxLocation.ResumeLayout(false);
			this.groupBoxLocation.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
