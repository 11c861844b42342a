/*
 * Shows the outcome of a finished batch run in a modal dialog. A caller resets state with
 * ClearItems, passes each executed command to AddItem, then calls ShowDialogResults, which turns
 * the counts AddItem gathered into a summary icon, message and status line before showing the
 * form. The counters and list rows persist between these calls, so without ClearItems an earlier
 * run's results carry over.
 */
using System;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace SelviDex.Batch
{
	public class BatchCompleteForm : System.Windows.Forms.Form
	{
        private int     m_iErrorCount;          // Number of batch commands that resulted in error
        private int     m_iWarningCount;        // Number of batch commands that resulted in warning
        private int     m_iItemCount;           // Total number of batch commands

		private System.Windows.Forms.StatusStrip statusBar;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Panel panelDetail;
		private System.Windows.Forms.ListView listViewResults;
		private System.Windows.Forms.ColumnHeader columnHeaderItem;
		private System.Windows.Forms.ColumnHeader columnHeaderAction;
		private System.Windows.Forms.ColumnHeader columnHeaderResult;
		private System.Windows.Forms.ToolStripStatusLabel statusBarPanelMain;
		private System.Windows.Forms.ImageList imageListStatus; 
		private System.Windows.Forms.Label labelImage;
		private System.Windows.Forms.ImageList imageListStatusSmall;
		private System.ComponentModel.IContainer components;

		public BatchCompleteForm()
		{
			// LocalizeTextContent writes to controls created here, and its translated texts
			// replace those that ApplyResources assigns, so the two calls cannot swap order.
			InitializeComponent();

			// Initialize all localized strings in resource file
			LocalizeTextContent();
		}


		private void LocalizeTextContent()
		{
			this.Text                       = Mirilix.Plugin.Localization.CoreLoc.Translated.Text_BatchCompleteForm;
			this.buttonClose.Text           = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonClose;
			this.columnHeaderAction.Text    = Mirilix.Plugin.Localization.CoreLoc.Translated.ColumnHeaderAction;
			this.columnHeaderItem.Text      = Mirilix.Plugin.Localization.CoreLoc.Translated.ColumnHeaderItem;
			this.columnHeaderResult.Text    = Mirilix.Plugin.Localization.CoreLoc.Translated.ColumnHeaderResult;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Because of the nested if, the container, and with it both image lists built on it,
			// is disposed only on an explicit Dispose and not from a finalizer.
			if( disposing )
			if (components != null) 
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchCompleteForm));
			this.statusBar = new System.Windows.Forms.StatusStrip();
			this.statusBarPanelMain = new System.Windows.Forms.ToolStripStatusLabel();
			this.panelTop = new System.Windows.Forms.Panel();
			this.labelImage = new System.Windows.Forms.Label();
			this.imageListStatus = new System.Windows.Forms.ImageList(this.components);
			this.labelMessage = new System.Windows.Forms.Label();
			this.buttonClose = new System.Windows.Forms.Button();
			this.panelDetail = new System.Windows.Forms.Panel();
			this.listViewResults = new System.Windows.Forms.ListView();
			this.columnHeaderItem = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderAction = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderResult = new System.Windows.Forms.ColumnHeader();
			this.imageListStatusSmall = new System.Windows.Forms.ImageList(this.components);
			this.panelTop.SuspendLayout();
			this.panelDetail.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusBar
			// 
			resources.ApplyResources(this.statusBar, "statusBar");
			this.statusBar.Name = "statusBar";
			this.statusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusBarPanelMain});
			((System.Windows.Forms.ToolStripStatusLabel)(this.statusBar.Items[0])).Visible = true;
			this.statusBar.ShowItemToolTips = true;
			// 
			// statusBarPanelMain
			// 
			this.statusBarPanelMain.AutoSize = true;
			resources.ApplyResources(this.statusBarPanelMain, "statusBarPanelMain");
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.labelImage);
			this.panelTop.Controls.Add(this.labelMessage);
			this.panelTop.Controls.Add(this.buttonClose);
			resources.ApplyResources(this.panelTop, "panelTop");
			this.panelTop.Name = "panelTop";
			// 
			// labelImage
			// 
			resources.ApplyResources(this.labelImage, "labelImage");
			this.labelImage.ImageList = this.imageListStatus;
			this.labelImage.Name = "labelImage";
			// 
			// imageListStatus
			// 
			this.imageListStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStatus.ImageStream")));
			this.imageListStatus.TransparentColor = System.Drawing.Color.Fuchsia;
			this.imageListStatus.Images.SetKeyName(0, "");
			this.imageListStatus.Images.SetKeyName(1, "");
			this.imageListStatus.Images.SetKeyName(2, "");
			// 
			// labelMessage
			// 
			resources.ApplyResources(this.labelMessage, "labelMessage");
			this.labelMessage.Name = "labelMessage";
			// 
			// buttonClose
			// 
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// panelDetail
			// 
			this.panelDetail.Controls.Add(this.listViewResults);
			resources.ApplyResources(this.panelDetail, "panelDetail");
			this.panelDetail.Name = "panelDetail";
			// 
			// listViewResults
			// 
			resources.ApplyResources(this.listViewResults, "listViewResults");
			this.listViewResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderItem,
            this.columnHeaderAction,
            this.columnHeaderResult});
			this.listViewResults.FullRowSelect = true;
			this.listViewResults.HideSelection = false;
			this.listViewResults.Name = "listViewResults";
			this.listViewResults.SmallImageList = this.imageListStatusSmall;
			this.listViewResults.UseCompatibleStateImageBehavior = false;
			this.listViewResults.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderItem
			// 
			resources.ApplyResources(this.columnHeaderItem, "columnHeaderItem");
			// 
			// columnHeaderAction
			// 
			resources.ApplyResources(this.columnHeaderAction, "columnHeaderAction");
			// 
			// columnHeaderResult
			// 
			resources.ApplyResources(this.columnHeaderResult, "columnHeaderResult");
			// 
			// imageListStatusSmall
			// 
			this.imageListStatusSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStatusSmall.ImageStream")));
			this.imageListStatusSmall.TransparentColor = System.Drawing.Color.Fuchsia;
			this.imageListStatusSmall.Images.SetKeyName(0, "");
			this.imageListStatusSmall.Images.SetKeyName(1, "");
			this.imageListStatusSmall.Images.SetKeyName(2, "");
			// 
			// BatchCompleteForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelDetail);
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.statusBar);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchCompleteForm";
			this.ShowInTaskbar = false;
			this.panelTop.ResumeLayout(false);
			this.panelDetail.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		public void ClearItems()
		{
			// Initialize variables
			//
			m_iErrorCount = 0;
			m_iWarningCount = 0;
			m_iItemCount = 0;

			// Clear list
			//
			this.listViewResults.Items.Clear();

            // Clear panels
			//
			this.labelImage.ImageIndex = 0;
			this.labelMessage.Text = "";
            // Items[0] is statusBarPanelMain, the only item added to the status strip in
            // InitializeComponent.
            this.statusBar.Items[0].Text = "";
		}

		// Processes command parameter object and adds the results to the list
		//
		public void AddItem(BatchCommand pBatchCommand)
		{
            // Check for error
            //
            string sError = pBatchCommand.ErrorMessage;
            // Severity comes from the message prefix, not from CommandState, and the match is
            // case-sensitive, so ErrorMessage must not be null. Example: "Warning: layer missing"
            // counts one warning, "Error ..." one error, and anything else counts neither.
            if (sError.StartsWith("Err"))
            {
			    m_iErrorCount++;
            }
            else if (sError.StartsWith("Warn"))
            {
                m_iWarningCount++;
            }

            // Increment number of commands executed
			//
            m_iItemCount++;
            
            // Check if command was an error
            //
            if (pBatchCommand.CommandState == BatchCommandState.CMD_ERROR)
            {
			    // Only commands in the CMD_ERROR state get a row; warnings raise the counter and
			    // the status line but are not listed.
			    this.listViewResults.Items.Add(new LVIResult(pBatchCommand));
            }
		}

		public DialogResult ShowDialogResults(IWin32Window pOwner)
		{
			// Determine batch results and display summary
			//
			if (m_iErrorCount > 0)
			{
				// Errors outrank warnings: with 2 errors and 3 warnings the form shows index 2 and
				// the errors message. LVIResult uses the same 0/1/2 scheme.
				this.labelImage.ImageIndex = 2; 
				this.labelMessage.Text		= Mirilix.Plugin.Localization.CoreLoc.Translated.BatchMsgBatchCompletedWithErrors;
			}
			else if (m_iWarningCount > 0)
			{
				this.labelImage.ImageIndex = 1; 
				this.labelMessage.Text		= Mirilix.Plugin.Localization.CoreLoc.Translated.BatchMsgBatchCompletedWithWarnings;
			}
			else 
			{
				this.labelImage.ImageIndex = 0; 
				this.labelMessage.Text		= Mirilix.Plugin.Localization.CoreLoc.Translated.BatchMsgBatchCompletedSuccessfully;
			}
            // The arguments go in the order total, warnings, errors; for 10 items, 1 warning and 2
            // errors the translated format receives "10", "1", "2".
            this.statusBar.Items[0].Text = 
                string.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.BatchMsgStatusLine,
                                   m_iItemCount.ToString(),
                                   m_iWarningCount.ToString(),
                                   m_iErrorCount.ToString());

			return base.ShowDialog(pOwner);
		}

        /// <summary>
        /// Builds one results row: the icon follows the same prefix rule as AddItem, the first
        /// column shows only the file name, and the two subitems fill the Action and Result columns
        /// with the command's ToString and its message.
        /// </summary>
        internal class LVIResult : ListViewItem
        {
            public LVIResult(BatchCommand pBatchCommand)
            {
                string BatchMsg = pBatchCommand.ErrorMessage;

				if (BatchMsg.StartsWith("Err")) 
                {
                    this.ImageIndex = 2;
                }
                else if (BatchMsg.StartsWith("Warn")) 
                {
                    this.ImageIndex = 1; 
                }
				else
					{this.ImageIndex = 0;}

                this.Text               = System.IO.Path.GetFileName(pBatchCommand.FileName);
                this.SubItems.Add(pBatchCommand.ToString());

                this.SubItems.Add(BatchMsg); 
            }
        }        
    }
}
