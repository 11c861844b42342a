/*
 * Lets the user pick documents from the batch list and export their form field data to one CSV
 * file. Init fills the list through the base dialog, RefreshDisplay enables OK only while
 * something is selected, and clicking OK asks for a target file, gathers the selected documents
 * that allow form filling into a FormData and exports it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Redline.Properties;
using DradeZa.Forms;
using DradeZa;

namespace Mirilix.Redline.Dialogs
{
	using Redline = Mirilix.Framework.Redline;

	public class DialogMergeFormData : DialogBatchDocumentBase
	{
		#region Constructors, Destructors
		public DialogMergeFormData()
		{
			InitializeComponent();
		}
		#endregion
		
		#region Public Interface
		public bool Init(Redline pRedline)
		{
			Init(pRedline, null, false);
			RefreshDisplay();
			return true;
		}
		#endregion
		
		#region Protected Methods
		protected override void RefreshDisplay()
		{
			base.RefreshDisplay();
			// With an empty selection at the time of this refresh, OK is disabled, so the export
			// handler cannot be started from it.
			buttonOK.Enabled = GetSelectedItems().Count > 0;
		}
		#endregion
		
		#region Event Handlers
		private void OnGenCSVButtonClick(object pSender, EventArgs pEventArgs)
		{
			// When ShowRegistration returns false the handler stops before the save dialog opens,
			// so nothing is written.
			if(!m_oRedline.ShowRegistration(false))
				return;
				
			if(saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				FormData lData = new FormData();
				List<BatchDocumentItem> lListOfDocs = GetSelectedItems();
				foreach(BatchDocumentItem lDocItem in lListOfDocs)
				{
					Document lDoc = lDocItem.Document;
					// Documents whose security flags forbid filling form fields are skipped
					// silently; if every one is skipped, Export is still called with nothing
					// added.
					if(lDoc.DocSecurityFlags.CanFillFormFields)
					{
						lData.AddDocument(lDoc);
					}
				}
				
				// Export gets the whole open document collection besides the added documents; a
				// false result is reported with an error message.
				if(!lData.Export(m_oRedline.Documents, saveFileDialog.FileName))
				{
					m_oRedline.DoErrorMessage(Resources.IDS_CSV_EXPORT_FAILED);
				}
			}
		}
		#endregion
		
		#region Windows Form Designer generated code
		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogMergeFormData));

			this.labelPDFFilesToExportDataFrom = new System.Windows.Forms.Label();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.groupBoxBatchFileList.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxBatchFileList
			// 
			this.groupBoxBatchFileList.Controls.Add(this.labelPDFFilesToExportDataFrom);
			resources.ApplyResources(this.groupBoxBatchFileList, "groupBoxBatchFileList");
			this.groupBoxBatchFileList.Controls.SetChildIndex(this.textBoxSaveFileSuffix, 0);
			this.groupBoxBatchFileList.Controls.SetChildIndex(this.labelSaveFileSuffix, 0);
			this.groupBoxBatchFileList.Controls.SetChildIndex(this.labelSaveFilePrefix, 0);
			this.groupBoxBatchFileList.Controls.SetChildIndex(this.textBoxSaveFilePrefix, 0);
			this.groupBoxBatchFileList.Controls.SetChildIndex(this.labelPDFFilesToExportDataFrom, 0);
			// 
			// textBoxSaveFilePrefix
			// 
			resources.ApplyResources(this.textBoxSaveFilePrefix, "textBoxSaveFilePrefix");
			// 
			// textBoxSaveFileSuffix
			// 
			resources.ApplyResources(this.textBoxSaveFileSuffix, "textBoxSaveFileSuffix");
			// 
			// labelSaveFilePrefix
			// 
			resources.ApplyResources(this.labelSaveFilePrefix, "labelSaveFilePrefix");
			// 
			// labelSaveFileSuffix
			// 
			resources.ApplyResources(this.labelSaveFileSuffix, "labelSaveFileSuffix");
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.OnGenCSVButtonClick);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// labelPDFFilesToExportDataFrom
			// 
			resources.ApplyResources(this.labelPDFFilesToExportDataFrom, "labelPDFFilesToExportDataFrom");
			this.labelPDFFilesToExportDataFrom.Name = "labelPDFFilesToExportDataFrom";
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.FileName = "report.csv";
			resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "DialogMergeFormData";
			this.groupBoxBatchFileList.ResumeLayout(false);
			this.groupBoxBatchFileList.PerformLayout();
			this.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		
		#region Members
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelPDFFilesToExportDataFrom;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		#endregion
	}
}
