/*
 * Shows a chosen file attachment and lets the user either open it or save a copy of it to disk.
 * SetFileAttachment must be called before either button is used, because OpenFile and SaveFile
 * both read the stored attachment without a null check. OpenFile first looks for a .pdf attachment
 * that is already open and brings its view forward, and otherwise hands the attachment to its own
 * open logic. SaveFile remembers the last folder chosen, so repeated saves from the same dialog
 * start where the previous one ended.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using DradeZa;
using Mirilix.Properties;
using Mirilix.Framework.View;

namespace Mirilix.Framework.Dialogs
{
	public class DialogFileExtract : Dialog
	{
		#region Class Management

		public DialogFileExtract()
		{
			InitializeComponent();
			_strLastDirectory = null;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (_oContainer != null))
			{
				_oContainer.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Methods

		/// <summary>
		/// Stores the attachment that both buttons act on and puts its file name in the title bar
		/// after a localized prefix.
		/// </summary>
		public void SetFileAttachment(FileAttachment pFileAttach)
		{
			_oFileAttach = pFileAttach;
			Text = Resources.StrOpenFileAttachment + " " + _oFileAttach.FileName;
		}

		public bool OpenFile()
		{
			// Check if the attached file is a .pdf
			string strTemp = _oFileAttach.GetTempFileName();
			Document pdfdoc = null;
			// The extension is lowercased first, so "report.PDF" is treated the same as
			// "report.pdf".
			if (System.IO.Path.GetExtension(strTemp).ToLower() == ".pdf")
			{
				// Try to find the document in this Redline application
				pdfdoc = _oFileAttach.Document.Documents[strTemp];
				// The lookup is keyed by the temporary file name, so the document is found only
				// when it was opened from that same temp path.
				if (pdfdoc != null)
				{
					DocumentContext tab = Redline.Core.FindDocumentContext(pdfdoc);
					if (tab != null)
					{
						Redline.Core.ActivateDocumentContext(tab, false);
						return true;
					}
				}
			}
			// If not, just fall through to the default logic, save it and open in the same application
			return _oFileAttach.OpenFile(Redline.Core.Documents);
		}

		/// <summary>
		/// On the first call the start folder is the folder of the document that owns the
		/// attachment; after that it is the folder of the last confirmed save. It returns true only
		/// when the user confirms the save dialog, and a cancel leaves the remembered folder
		/// unchanged.
		/// </summary>
		public bool SaveFile()
		{
			if (_strLastDirectory == null)
			{
				_strLastDirectory = System.IO.Path.GetDirectoryName(_oFileAttach.Document.FileName);
			}
			m_oSaveFileDialog.FileName = _oFileAttach.FileName;
			m_oSaveFileDialog.InitialDirectory = _strLastDirectory;
			m_oSaveFileDialog.RestoreDirectory = true;
			m_oSaveFileDialog.SupportMultiDottedExtensions = true;
			if (m_oSaveFileDialog.ShowDialog() == DialogResult.OK)
			{
				string newFile = m_oSaveFileDialog.FileName;
				_strLastDirectory = System.IO.Path.GetDirectoryName(newFile);
				_oFileAttach.ExtractFileTo(newFile);
				return true;
			}
			return false;
		}

		#endregion

		#region Events

		/// <summary>
		/// The dialog closes whatever OpenFile returns, including when it returns false.
		/// </summary>
		private void OnOpenButton(object sender, EventArgs e)
		{
			OpenFile();
			this.Close();
		}

		/// <summary>
		/// If the save is cancelled the dialog stays open, so the user can still choose to open the
		/// file instead.
		/// </summary>
		private void OnSaveAs(object sender, EventArgs e)
		{
			if (SaveFile())
			{
				this.Close();
			}
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogFileExtract));
			this.m_oButtonSaveAs = new System.Windows.Forms.Button();
			this.m_oLabelWarning = new System.Windows.Forms.Label();
			this.m_oSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = null;
			this.buttonOK.AccessibleName = null;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.BackgroundImage = null;
			this.buttonOK.Font = null;
			this.buttonOK.Click += new System.EventHandler(this.OnOpenButton);
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.Font = null;
			// 
			// buttonSaveAs
			// 
			this.m_oButtonSaveAs.AccessibleDescription = null;
			this.m_oButtonSaveAs.AccessibleName = null;
			resources.ApplyResources(this.m_oButtonSaveAs, "buttonSaveAs");
			this.m_oButtonSaveAs.BackgroundImage = null;
			this.m_oButtonSaveAs.Font = null;
			this.m_oButtonSaveAs.Name = "buttonSaveAs";
			this.m_oButtonSaveAs.UseVisualStyleBackColor = true;
			this.m_oButtonSaveAs.Click += new System.EventHandler(this.OnSaveAs);
			// 
			// labelWarning
			// 
			this.m_oLabelWarning.AccessibleDescription = null;
			this.m_oLabelWarning.AccessibleName = null;
			resources.ApplyResources(this.m_oLabelWarning, "labelWarning");
			this.m_oLabelWarning.Font = null;
			this.m_oLabelWarning.Name = "labelWarning";
			// 
			// saveFileDialog
			// 
			resources.ApplyResources(this.m_oSaveFileDialog, "saveFileDialog");
			// 
			// DialogFileExtract
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this.m_oLabelWarning);
			this.Controls.Add(this.m_oButtonSaveAs);
			this.Font = null;
			this.Icon = null;
			this.Name = "DialogFileExtract";
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.m_oButtonSaveAs, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.m_oLabelWarning, 0);
			this.ResumeLayout(false);

		}
		#endregion

		#region Members

		private System.ComponentModel.IContainer _oContainer;
		private System.Windows.Forms.Button m_oButtonSaveAs;
		private System.Windows.Forms.Label m_oLabelWarning;
		private System.Windows.Forms.SaveFileDialog m_oSaveFileDialog;
		private FileAttachment _oFileAttach;
		/// <summary>
		/// Stays null until the first SaveFile call and lasts only for the life of this dialog
		/// instance.
		/// </summary>
		private string _strLastDirectory;
		#endregion
	}
}
