/*
 * A confirmation dialog that the caller runs once per file during a transfer, through a ShowDialog
 * overload taking the local path, the remote item and the direction. The overload answers without
 * showing anything when a sticky flag is set or when one side of the transfer has no file.
 * Otherwise it fills in both files' sizes and dates and shows the form modally. The Yes to All and
 * Cancel buttons set those sticky flags, which stay set across later calls until Reset clears
 * them.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace FTPClientApp
{
	public class FormPromptOverwrite : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by Yes to All, so that every later prompt returns Yes without showing the form.
		/// </summary>
		private bool allowYesToAll;
		/// <summary>
		/// Set by Cancel, so that every later prompt returns No without showing the form; it is
		/// checked before allowYesToAll.
		/// </summary>
		private bool doDismissAll;

		private PictureBox pictureBoxOverWrite;
		private Label labelFileName;
		private Label labelQuestion;
		private PictureBox pictureBoxFileCurrent;
		private PictureBox pictureBoxFileNew;
		private Label labelSizeCurrent;
		private Label labelDateCurrent;
		private Label labelEndQuestion;
		private Label labelSizeNew;
		private Label labelDateNew;
		private Button buttonYes;
		private Button buttonYesToAll;
		private Button buttonNo;
		private Button buttonCancel;
		private Label labelBeginQuestion;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor gets called when you use new FormPromptOverwrite();
		/// </summary>
		public FormPromptOverwrite()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Starts with both flags cleared; a reused instance keeps them until Reset is called
			// again.
			Reset();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		} // end Dispose

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormPromptOverwrite));
			this.pictureBoxOverWrite = new System.Windows.Forms.PictureBox();
			this.labelBeginQuestion = new System.Windows.Forms.Label();
			this.labelFileName = new System.Windows.Forms.Label();
			this.labelQuestion = new System.Windows.Forms.Label();
			this.pictureBoxFileCurrent = new System.Windows.Forms.PictureBox();
			this.pictureBoxFileNew = new System.Windows.Forms.PictureBox();
			this.labelSizeCurrent = new System.Windows.Forms.Label();
			this.labelDateCurrent = new System.Windows.Forms.Label();
			this.labelEndQuestion = new System.Windows.Forms.Label();
			this.labelSizeNew = new System.Windows.Forms.Label();
			this.labelDateNew = new System.Windows.Forms.Label();
			this.buttonYes = new System.Windows.Forms.Button();
			this.buttonYesToAll = new System.Windows.Forms.Button();
			this.buttonNo = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pictureBoxOverWrite
			// 
			this.pictureBoxOverWrite.BackColor = System.Drawing.Color.White;
			this.pictureBoxOverWrite.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxOverWrite.Image")));
			this.pictureBoxOverWrite.Location = new System.Drawing.Point(18, 20);
			this.pictureBoxOverWrite.Name = "pictureBoxOverWrite";
			this.pictureBoxOverWrite.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxOverWrite.TabIndex = 0;
			this.pictureBoxOverWrite.TabStop = false;
			// 
			// labelBeginQuestion
			// 
			this.labelBeginQuestion.Location = new System.Drawing.Point(66, 20);
			this.labelBeginQuestion.Name = "labelBeginQuestion";
			this.labelBeginQuestion.Size = new System.Drawing.Size(414, 23);
			this.labelBeginQuestion.TabIndex = 1;
			this.labelBeginQuestion.Text = "This folder already contains a file named";
			// 
			// labelFileName
			// 
			this.labelFileName.Location = new System.Drawing.Point(66, 40);
			this.labelFileName.Name = "labelFileName";
			this.labelFileName.Size = new System.Drawing.Size(414, 32);
			this.labelFileName.TabIndex = 2;
			this.labelFileName.Text = "FileName";
			// 
			// labelQuestion
			// 
			this.labelQuestion.Location = new System.Drawing.Point(66, 80);
			this.labelQuestion.Name = "labelQuestion";
			this.labelQuestion.Size = new System.Drawing.Size(400, 23);
			this.labelQuestion.TabIndex = 3;
			this.labelQuestion.Text = "Would you like to replace the existing file";
			// 
			// pictureBoxFileCurrent
			// 
			this.pictureBoxFileCurrent.Location = new System.Drawing.Point(88, 104);
			this.pictureBoxFileCurrent.Name = "pictureBoxFileCurrent";
			this.pictureBoxFileCurrent.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxFileCurrent.TabIndex = 4;
			this.pictureBoxFileCurrent.TabStop = false;
			// 
			// pictureBoxFileNew
			// 
			this.pictureBoxFileNew.Location = new System.Drawing.Point(88, 180);
			this.pictureBoxFileNew.Name = "pictureBoxFileNew";
			this.pictureBoxFileNew.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxFileNew.TabIndex = 5;
			this.pictureBoxFileNew.TabStop = false;
			// 
			// labelSizeCurrent
			// 
			this.labelSizeCurrent.Location = new System.Drawing.Point(136, 104);
			this.labelSizeCurrent.Name = "labelSizeCurrent";
			this.labelSizeCurrent.Size = new System.Drawing.Size(328, 23);
			this.labelSizeCurrent.TabIndex = 6;
			this.labelSizeCurrent.Text = "size";
			// 
			// labelDateCurrent
			// 
			this.labelDateCurrent.Location = new System.Drawing.Point(136, 124);
			this.labelDateCurrent.Name = "labelDateCurrent";
			this.labelDateCurrent.Size = new System.Drawing.Size(328, 23);
			this.labelDateCurrent.TabIndex = 7;
			this.labelDateCurrent.Text = "modified";
			// 
			// labelEndQuestion
			// 
			this.labelEndQuestion.Location = new System.Drawing.Point(66, 156);
			this.labelEndQuestion.Name = "labelEndQuestion";
			this.labelEndQuestion.TabIndex = 8;
			this.labelEndQuestion.Text = "with this one?";
			// 
			// labelSizeNew
			// 
			this.labelSizeNew.Location = new System.Drawing.Point(136, 180);
			this.labelSizeNew.Name = "labelSizeNew";
			this.labelSizeNew.Size = new System.Drawing.Size(328, 23);
			this.labelSizeNew.TabIndex = 9;
			this.labelSizeNew.Text = "size";
			// 
			// labelDateNew
			// 
			this.labelDateNew.Location = new System.Drawing.Point(136, 200);
			this.labelDateNew.Name = "labelDateNew";
			this.labelDateNew.Size = new System.Drawing.Size(328, 23);
			this.labelDateNew.TabIndex = 10;
			this.labelDateNew.Text = "modified";
			// 
			// buttonYes
			// 
			this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonYes.Location = new System.Drawing.Point(80, 240);
			this.buttonYes.Name = "buttonYes";
			this.buttonYes.Size = new System.Drawing.Size(92, 28);
			this.buttonYes.TabIndex = 11;
			this.buttonYes.Text = "&Yes";
			// 
			// buttonYesToAll
			// 
			this.buttonYesToAll.Location = new System.Drawing.Point(180, 240);
			this.buttonYesToAll.Name = "buttonYesToAll";
			this.buttonYesToAll.Size = new System.Drawing.Size(92, 28);
			this.buttonYesToAll.TabIndex = 12;
			this.buttonYesToAll.Text = "Yes to All";
			this.buttonYesToAll.Click += new System.EventHandler(this.buttonYesToAll_Click);
			// 
			// buttonNo
			// 
			this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonNo.Location = new System.Drawing.Point(280, 240);
			this.buttonNo.Name = "buttonNo";
			this.buttonNo.Size = new System.Drawing.Size(92, 28);
			this.buttonNo.TabIndex = 13;
			this.buttonNo.Text = "&No";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(380, 240);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(92, 28);
			this.buttonCancel.TabIndex = 14;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// FormPromptOverwrite
			// 
			this.AcceptButton = this.buttonYes;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(490, 282);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonNo);
			this.Controls.Add(this.buttonYesToAll);
			this.Controls.Add(this.buttonYes);
			this.Controls.Add(this.labelDateNew);
			this.Controls.Add(this.labelSizeNew);
			this.Controls.Add(this.labelEndQuestion);
			this.Controls.Add(this.labelDateCurrent);
			this.Controls.Add(this.labelSizeCurrent);
			this.Controls.Add(this.pictureBoxFileNew);
			this.Controls.Add(this.pictureBoxFileCurrent);
			this.Controls.Add(this.labelQuestion);
			this.Controls.Add(this.labelFileName);
			this.Controls.Add(this.labelBeginQuestion);
			this.Controls.Add(this.pictureBoxOverWrite);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPromptOverwrite";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Confirm File Replace";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// gets called before each dialog
		/// </summary>
		public void Reset()
		{
			allowYesToAll = false;
			doDismissAll = false;
		}

		/// <summary>
		/// local event
		/// </summary>
		private void buttonYesToAll_Click(object sender, System.EventArgs e)
		{
			allowYesToAll = true;
			// Setting DialogResult on a modal form closes it, so this acts like the Yes button.
			DialogResult = DialogResult.Yes;
		} // end buttonYesToAll_Click

		/// <summary>
		/// local event
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Overrides the designer's Cancel result with No, so the current file is skipped like
			// the rest. Escape runs this too through CancelButton, but the title-bar close box
			// returns Cancel without setting the flag.
			doDismissAll = true;
			DialogResult = DialogResult.No;
		} // end buttonCancel_Click


		/// <summary>
		/// when our parent calls ShowDialog on this object, we can intervene and do whatever we want.
		/// Here, we'll stop the dialog from getting shown and skip showing an overwrite prompt if
		/// the "allowYesToAll" flag has been set to true.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="pFileName"></param>
		/// <param name="pRemoteItem"></param>
		/// <param name="pUpload"></param>
		/// <returns></returns>
        public new DialogResult ShowDialog(IWin32Window owner, string pFileName, FTPClientItem pRemoteItem, bool pUpload)
		{
			try
			{
				if (doDismissAll)
				{
					return DialogResult.No;
				}

				if (allowYesToAll)
				{
					return DialogResult.Yes;
				}

				// No remote copy: an upload goes ahead and a download is skipped.
				if (pRemoteItem == null)  // the file doesn't exist in the remote
				{
					if (pUpload)
					{
						return DialogResult.Yes;
					}
					else
					{
						return DialogResult.No;
					}
				}

				// No local copy: an upload is skipped and a download goes ahead.
				if (!File.Exists(pFileName))
				{
					if (pUpload)
					{
						return DialogResult.No;
					}
					else
					{
						return DialogResult.Yes;
					}
				}

				labelFileName.Text = "'" + Path.GetFileName(pFileName) + "'";

				// KB size strings
				string localSize = null;
				string remoteSize = null;

				FileInfo fileInfo = new System.IO.FileInfo(pFileName);
				// Integer KB with a 1 KB floor for any non-empty file: 5000 bytes gives "4 KB",
				// while 1024 or 500 bytes give "1 KB" and 0 gives "0 KB".
				if (fileInfo.Length > 1024)
				{
					localSize = String.Format("{0} KB", (fileInfo.Length / 1024).ToString("#,0"));
				}
				else
				{
					if (fileInfo.Length > 0)
					{
						localSize = String.Format("{0} KB", (1).ToString("#,0"));
					}
					else
					{
						localSize = String.Format("{0} KB", (0).ToString("#,0"));
					}
				}

				// The remote size goes through the same thresholds as the local one.
				if (pRemoteItem.Size > 1024)
				{
					remoteSize = String.Format("{0} KB", (pRemoteItem.Size / 1024).ToString("#,0"));
				} 
				else
                {
					if (pRemoteItem.Size > 0)
					{
						remoteSize = String.Format("{0} KB", (1).ToString("#,0"));
					}
					else
					{
						remoteSize = String.Format("{0} KB", (0).ToString("#,0"));
					}
				}

				// The side being sent is "new" and the destination is "current"; dates use the
				// culture's full date/time pattern.
				if (pUpload)
				{
					// the local file is the new one, the server's is the current one
					labelSizeNew.Text = localSize;
					labelDateNew.Text = "modified: " + fileInfo.LastWriteTime.ToString("F");
					labelSizeCurrent.Text = remoteSize;
					labelDateCurrent.Text = "modified: " + pRemoteItem.DTStamp.ToString("F");
				}
				else
				{
					labelSizeCurrent.Text = localSize;
					labelDateCurrent.Text = "modified: " + fileInfo.LastWriteTime.ToString("F");
					labelSizeNew.Text = remoteSize;
					labelDateNew.Text = "modified: " + pRemoteItem.DTStamp.ToString("F");
				}

				// dialog icon tinkery
				Mirilix.Windows.IconIndex icoIdx = Mirilix.Windows.Iconinator.Icons.GetIconIndex(false, Path.GetExtension(pFileName));
				// One icon looked up by extension is shown for both files, since they share a
				// name.
				pictureBoxFileCurrent.Image = Mirilix.Windows.Iconinator.Icons.IconImageListLarge.Images[icoIdx.LargeIcon];
				pictureBoxFileNew.Image = pictureBoxFileCurrent.Image;

				// Only reached when both files exist and no flag is set; this call goes to the
				// base Form dialog, since this method hides ShowDialog.
				return base.ShowDialog(owner);
            }
            catch (Exception Ex)
            {
                FormRalroZo.log.Err("FormPromptOverwrite.ShowDialog", null, Ex);
                // Any failure above is logged and reported as Cancel, which the flag checks never
                // return.
                return DialogResult.Cancel;
            }
		} // end ShowDialog
	} // end class
} // end namespace
