/*
 * Shows a resizable dialog that lists files by name and location and asks whether to save them,
 * with Yes, No and Cancel buttons. The view-model constructor hides Cancel when the model
 * disallows it. On close, the dialog result is written back into that model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Mirilix.Redline.Dialogs
{
    public class DialogPromptSave : Mirilix.Framework.Dialogs.Dialog
    {
		private System.Windows.Forms.Label labelPrompt;
		private System.Windows.Forms.ListView listViewFiles;
		private System.Windows.Forms.Button buttonNo;
		private System.Windows.Forms.ColumnHeader columnHeaderFile;
		private System.Windows.Forms.ColumnHeader columnHeaderPath;
		private System.ComponentModel.IContainer components;
		public DialogPromptSave(params string[] pFiles)
			: this(null, pFiles)
		{
		}

		private DialogPromptSaveViewModel m_oViewModel;

		/// <summary>
		/// Chains to the list-building constructor first, so the rows exist before Cancel
		/// visibility is set from the model.
		/// </summary>
		public DialogPromptSave(DialogPromptSaveViewModel pViewModel)
			: this(null, pViewModel.Files)
		{
			m_oViewModel = pViewModel;
			this.buttonCancel.Visible = !pViewModel.DisallowCancel;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (m_oViewModel != null)
			{
				// Yes comes from the OK button and No from buttonNo. Any other result, such as
				// closing the window, becomes Cancel.
				m_oViewModel.ReturnValue = this.DialogResult == DialogResult.Yes ? DialogPromptSaveViewModel.DialogAction.Save
					: this.DialogResult == DialogResult.No ? DialogPromptSaveViewModel.DialogAction.NoSave
					: DialogPromptSaveViewModel.DialogAction.Cancel;
			}
			base.OnFormClosed(e);
		}

		public DialogPromptSave(Mirilix.Framework.Redline pRedline, string[] pFiles)
		{
			this.InitializeComponent();
			System.Windows.Forms.ListViewItem listViewItem;
			string[] files = pFiles;
			for (int i = 0; i < files.Length; i++)
			{
				string file = files[i];
				listViewItem = null;
				// Entries containing a backslash are split as filesystem paths into file name and
				// directory.
				if (file.IndexOf('\\') > -1)
				{
					listViewItem = new System.Windows.Forms.ListViewItem(new string[]
					{
						Path.GetFileName(file),
						Path.GetDirectoryName(file)
					});
				}
				else
				{
					// Other entries split at the last colon, so "a:b:c" shows name "c" and
					// location "a:b". Without a colon the whole entry is the name and the location
					// stays empty.
					int colonIndex = file.LastIndexOf(':');
					string name = file;
					string location = "";
					if (colonIndex > -1)
					{
						location = file.Substring(0, colonIndex);
						name = file.Substring(colonIndex + 1);
					}
					listViewItem = new System.Windows.Forms.ListViewItem(new string[]
					{
						name,
						location
					});
				}
				this.listViewFiles.Items.Add(listViewItem);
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
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Mirilix.Redline.Dialogs.DialogPromptSave));
			this.labelPrompt = new System.Windows.Forms.Label();
			this.listViewFiles = new System.Windows.Forms.ListView();
			this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
			this.buttonNo = new System.Windows.Forms.Button();
			base.SuspendLayout();
			base.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Yes;
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(this.labelPrompt, "labelPrompt");
			this.labelPrompt.Name = "labelPrompt";
			componentResourceManager.ApplyResources(this.listViewFiles, "listViewFiles");
			this.listViewFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
			{
				this.columnHeaderFile,
				this.columnHeaderPath
			});
			this.listViewFiles.Name = "listViewFiles";
			this.listViewFiles.UseCompatibleStateImageBehavior = false;
			this.listViewFiles.View = System.Windows.Forms.View.Details;
			componentResourceManager.ApplyResources(this.columnHeaderFile, "columnHeaderFile");
			componentResourceManager.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
			componentResourceManager.ApplyResources(this.buttonNo, "buttonNo");
			this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonNo.Name = "buttonNo";
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.listViewFiles);
			base.Controls.Add(this.buttonNo);
			base.Controls.Add(this.labelPrompt);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			base.Name = "DialogPromptSave";
			base.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			base.Controls.SetChildIndex(this.buttonOK, 0);
			base.Controls.SetChildIndex(this.labelPrompt, 0);
			base.Controls.SetChildIndex(this.buttonNo, 0);
			base.Controls.SetChildIndex(this.listViewFiles, 0);
			base.Controls.SetChildIndex(this.buttonCancel, 0);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
    }
}
