/*
 * Shows the outcome of a batch run in a modal dialog. Callers reset it with ClearItems, pass each
 * finished BatchCommand to AddItem, then call ShowDialogResults. AddItem counts errors, warnings
 * and items from the message prefix. ShowDialogResults turns those counts into the header icon,
 * the headline and the status line before showing the form. Only commands whose state is CMD_ERROR
 * go into the list, but the counts include every command added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace SelviDex.Batch;

public class BatchCompleteForm : Form
{
	/// <summary>
	/// List row for one command. Its icon comes from the ErrorMessage prefix: "Err" gives index 2,
	/// "Warn" gives index 1 and anything else gives 0, in the order of the images in
	/// imageListStatusSmall. ErrorMessage must not be null, since StartsWith is called on it.
	/// </summary>
	internal class LVIResult : ListViewItem
	{
		public LVIResult(BatchCommand pBatchCommand)
		{
			string errorMessage = pBatchCommand.ErrorMessage;
			if (errorMessage.StartsWith("Err"))
			{
				base.ImageIndex = 2;
			}
			else if (errorMessage.StartsWith("Warn"))
			{
				base.ImageIndex = 1;
			}
			else
			{
				base.ImageIndex = 0;
			}
			base.Text = System.IO.Path.GetFileName(pBatchCommand.FileName);
			base.SubItems.Add(pBatchCommand.ToString());
			base.SubItems.Add(errorMessage);
		}
	}

	/// <summary>
	/// Counts of "Err"- and "Warn"-prefixed messages, and of all commands passed to AddItem since
	/// the last ClearItems.
	/// </summary>
	private int m_iErrorCount;

	private int m_iWarningCount;

	private int m_iItemCount;

	private StatusBar statusBar;

	private Panel panelTop;

	private Button buttonClose;

	private Label labelMessage;

	private Panel panelDetail;

	private ListView listViewResults;

	private ColumnHeader columnHeaderItem;

	private ColumnHeader columnHeaderAction;

	private ColumnHeader columnHeaderResult;

	private StatusBarPanel statusBarPanelMain;

	private ImageList imageListStatus;

	private Label labelImage;

	private ImageList imageListStatusSmall;

	private IContainer components;

	public BatchCompleteForm()
	{
		InitializeComponent();
		// Runs after InitializeComponent so the controls already exist and the translated texts
		// replace the texts applied from resources.
		LocalizeTextContent();
	}

	private void LocalizeTextContent()
	{
		Text = CoreLoc.Translated.Text_BatchCompleteForm;
		buttonClose.Text = CoreLoc.Translated.ButtonClose;
		columnHeaderAction.Text = CoreLoc.Translated.ColumnHeaderAction;
		columnHeaderItem.Text = CoreLoc.Translated.ColumnHeaderItem;
		columnHeaderResult.Text = CoreLoc.Translated.ColumnHeaderResult;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchCompleteForm));
		statusBar = new System.Windows.Forms.StatusBar();
		statusBarPanelMain = new System.Windows.Forms.StatusBarPanel();
		panelTop = new System.Windows.Forms.Panel();
		labelImage = new System.Windows.Forms.Label();
		imageListStatus = new System.Windows.Forms.ImageList(components);
		labelMessage = new System.Windows.Forms.Label();
		buttonClose = new System.Windows.Forms.Button();
		panelDetail = new System.Windows.Forms.Panel();
		listViewResults = new System.Windows.Forms.ListView();
		columnHeaderItem = new System.Windows.Forms.ColumnHeader();
		columnHeaderAction = new System.Windows.Forms.ColumnHeader();
		columnHeaderResult = new System.Windows.Forms.ColumnHeader();
		imageListStatusSmall = new System.Windows.Forms.ImageList(components);
		((System.ComponentModel.ISupportInitialize)statusBarPanelMain).BeginInit();
		panelTop.SuspendLayout();
		panelDetail.SuspendLayout();
		SuspendLayout();
		resources.ApplyResources(statusBar, "statusBar");
		statusBar.Name = "statusBar";
		statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[1] { statusBarPanelMain });
		statusBar.ShowPanels = true;
		statusBarPanelMain.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
		resources.ApplyResources(statusBarPanelMain, "statusBarPanelMain");
		panelTop.Controls.Add(labelImage);
		panelTop.Controls.Add(labelMessage);
		panelTop.Controls.Add(buttonClose);
		resources.ApplyResources(panelTop, "panelTop");
		panelTop.Name = "panelTop";
		resources.ApplyResources(labelImage, "labelImage");
		labelImage.ImageList = imageListStatus;
		labelImage.Name = "labelImage";
		imageListStatus.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageListStatus.ImageStream");
		imageListStatus.TransparentColor = System.Drawing.Color.Fuchsia;
		imageListStatus.Images.SetKeyName(0, "");
		imageListStatus.Images.SetKeyName(1, "");
		imageListStatus.Images.SetKeyName(2, "");
		resources.ApplyResources(labelMessage, "labelMessage");
		labelMessage.Name = "labelMessage";
		resources.ApplyResources(buttonClose, "buttonClose");
		buttonClose.Name = "buttonClose";
		buttonClose.Click += new System.EventHandler(buttonClose_Click);
		panelDetail.Controls.Add(listViewResults);
		resources.ApplyResources(panelDetail, "panelDetail");
		panelDetail.Name = "panelDetail";
		resources.ApplyResources(listViewResults, "listViewResults");
		listViewResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[3] { columnHeaderItem, columnHeaderAction, columnHeaderResult });
		listViewResults.FullRowSelect = true;
		listViewResults.HideSelection = false;
		listViewResults.Name = "listViewResults";
		listViewResults.SmallImageList = imageListStatusSmall;
		listViewResults.UseCompatibleStateImageBehavior = false;
		listViewResults.View = System.Windows.Forms.View.Details;
		resources.ApplyResources(columnHeaderItem, "columnHeaderItem");
		resources.ApplyResources(columnHeaderAction, "columnHeaderAction");
		resources.ApplyResources(columnHeaderResult, "columnHeaderResult");
		imageListStatusSmall.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageListStatusSmall.ImageStream");
		imageListStatusSmall.TransparentColor = System.Drawing.Color.Fuchsia;
		imageListStatusSmall.Images.SetKeyName(0, "");
		imageListStatusSmall.Images.SetKeyName(1, "");
		imageListStatusSmall.Images.SetKeyName(2, "");
		resources.ApplyResources(this, "$this");
		Controls.Add(panelDetail);
		Controls.Add(panelTop);
		Controls.Add(statusBar);
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "BatchCompleteForm";
		ShowInTaskbar = false;
		((System.ComponentModel.ISupportInitialize)statusBarPanelMain).EndInit();
		panelTop.ResumeLayout(false);
		panelDetail.ResumeLayout(false);
		ResumeLayout(false);
	}

	private void buttonClose_Click(object sender, System.EventArgs e)
	{
		Close();
	}

	public void ClearItems()
	{
		m_iErrorCount = 0;
		m_iWarningCount = 0;
		m_iItemCount = 0;
		listViewResults.Items.Clear();
		labelImage.ImageIndex = 0;
		labelMessage.Text = "";
		statusBar.Panels[0].Text = "";
	}

	public void AddItem(BatchCommand pBatchCommand)
	{
		string errorMessage = pBatchCommand.ErrorMessage;
		if (errorMessage.StartsWith("Err"))
		{
			m_iErrorCount++;
		}
		else if (errorMessage.StartsWith("Warn"))
		{
			m_iWarningCount++;
		}
		m_iItemCount++;
		if (pBatchCommand.CommandState == BatchCommandState.CMD_ERROR)
		{
			listViewResults.Items.Add(new LVIResult(pBatchCommand));
		}
	}

	public DialogResult ShowDialogResults(IWin32Window pOwner)
	{
		// Errors outrank warnings. With 5 items, 1 warning and 2 errors, the icon is index 2, the
		// headline is the with-errors text and the status line receives "5", "1" and "2".
		if (m_iErrorCount > 0)
		{
			labelImage.ImageIndex = 2;
			labelMessage.Text = CoreLoc.Translated.BatchMsgBatchCompletedWithErrors;
		}
		else if (m_iWarningCount > 0)
		{
			labelImage.ImageIndex = 1;
			labelMessage.Text = CoreLoc.Translated.BatchMsgBatchCompletedWithWarnings;
		}
		else
		{
			labelImage.ImageIndex = 0;
			labelMessage.Text = CoreLoc.Translated.BatchMsgBatchCompletedSuccessfully;
		}
		statusBar.Panels[0].Text = string.Format(CoreLoc.Translated.BatchMsgStatusLine, m_iItemCount.ToString(), m_iWarningCount.ToString(), m_iErrorCount.ToString());
		return ShowDialog(pOwner);
	}
}
