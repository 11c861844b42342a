/*
 * Two modal dialogs for an FTP client. FormPromptOverwrite decides whether a transfer may replace
 * an existing file. It answers silently from remembered "to all" choices or from a missing local
 * or remote file, and otherwise shows both files' sizes and dates. FormFTPControl collects server
 * and project settings from an embedded FTPControl, which can be preset from three name=value
 * arguments. It copies them into fields that callers read through the accessors once the dialog
 * returns OK. ProcessParms must run before ProcessShow for auto-connect, and ProcessManifest turns
 * a manifest XML file into a list of existing local paths and then deletes that file.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Utilities;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.Windows;
using SelviDex.GUI;
using SelviDex.GUI.Express;

namespace FTPClientApp
{
	public class FormPromptOverwrite : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sticky answers that outlive a single ShowDialog call; while either is set, later calls
		/// return at once without showing the form, until Reset clears them.
		/// </summary>
		bool	mYesToAll;
		bool	mNoToAll;

		private System.Windows.Forms.PictureBox pictureBoxOverWrite;
		private System.Windows.Forms.Label labelBeginQuestion;
		private System.Windows.Forms.Label labelFileName;
		private System.Windows.Forms.Label labelQuestion;
		private System.Windows.Forms.PictureBox pictureBoxFileCurrent;
		private System.Windows.Forms.PictureBox pictureBoxFileNew;
		private System.Windows.Forms.Label labelSizeCurrent;
		private System.Windows.Forms.Label labelDateCurrent;
		private System.Windows.Forms.Label labelEndQuestion;
		private System.Windows.Forms.Label labelSizeNew;
		private System.Windows.Forms.Label labelDateNew;
		private System.Windows.Forms.Button buttonYes;
		private System.Windows.Forms.Button buttonYesToAll;
		private System.Windows.Forms.Button buttonNo;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		public FormPromptOverwrite()
		{
			InitializeComponent();

			Reset();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPromptOverwrite));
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
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxOverWrite)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFileCurrent)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFileNew)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBoxOverWrite
			// 
			this.pictureBoxOverWrite.AccessibleDescription = null;
			this.pictureBoxOverWrite.AccessibleName = null;
			resources.ApplyResources(this.pictureBoxOverWrite, "pictureBoxOverWrite");
			this.pictureBoxOverWrite.BackColor = System.Drawing.Color.White;
			this.pictureBoxOverWrite.BackgroundImage = null;
			this.pictureBoxOverWrite.Font = null;
			this.pictureBoxOverWrite.ImageLocation = null;
			this.pictureBoxOverWrite.Name = "pictureBoxOverWrite";
			this.pictureBoxOverWrite.TabStop = false;
			// 
			// labelBeginQuestion
			// 
			this.labelBeginQuestion.AccessibleDescription = null;
			this.labelBeginQuestion.AccessibleName = null;
			resources.ApplyResources(this.labelBeginQuestion, "labelBeginQuestion");
			this.labelBeginQuestion.Font = null;
			this.labelBeginQuestion.Name = "labelBeginQuestion";
			// 
			// labelFileName
			// 
			this.labelFileName.AccessibleDescription = null;
			this.labelFileName.AccessibleName = null;
			resources.ApplyResources(this.labelFileName, "labelFileName");
			this.labelFileName.Font = null;
			this.labelFileName.Name = "labelFileName";
			// 
			// labelQuestion
			// 
			this.labelQuestion.AccessibleDescription = null;
			this.labelQuestion.AccessibleName = null;
			resources.ApplyResources(this.labelQuestion, "labelQuestion");
			this.labelQuestion.Font = null;
			this.labelQuestion.Name = "labelQuestion";
			// 
			// pictureBoxFileCurrent
			// 
			this.pictureBoxFileCurrent.AccessibleDescription = null;
			this.pictureBoxFileCurrent.AccessibleName = null;
			resources.ApplyResources(this.pictureBoxFileCurrent, "pictureBoxFileCurrent");
			this.pictureBoxFileCurrent.BackgroundImage = null;
			this.pictureBoxFileCurrent.Font = null;
			this.pictureBoxFileCurrent.ImageLocation = null;
			this.pictureBoxFileCurrent.Name = "pictureBoxFileCurrent";
			this.pictureBoxFileCurrent.TabStop = false;
			// 
			// pictureBoxFileNew
			// 
			this.pictureBoxFileNew.AccessibleDescription = null;
			this.pictureBoxFileNew.AccessibleName = null;
			resources.ApplyResources(this.pictureBoxFileNew, "pictureBoxFileNew");
			this.pictureBoxFileNew.BackgroundImage = null;
			this.pictureBoxFileNew.Font = null;
			this.pictureBoxFileNew.ImageLocation = null;
			this.pictureBoxFileNew.Name = "pictureBoxFileNew";
			this.pictureBoxFileNew.TabStop = false;
			// 
			// labelSizeCurrent
			// 
			this.labelSizeCurrent.AccessibleDescription = null;
			this.labelSizeCurrent.AccessibleName = null;
			resources.ApplyResources(this.labelSizeCurrent, "labelSizeCurrent");
			this.labelSizeCurrent.Font = null;
			this.labelSizeCurrent.Name = "labelSizeCurrent";
			// 
			// labelDateCurrent
			// 
			this.labelDateCurrent.AccessibleDescription = null;
			this.labelDateCurrent.AccessibleName = null;
			resources.ApplyResources(this.labelDateCurrent, "labelDateCurrent");
			this.labelDateCurrent.Font = null;
			this.labelDateCurrent.Name = "labelDateCurrent";
			// 
			// labelEndQuestion
			// 
			this.labelEndQuestion.AccessibleDescription = null;
			this.labelEndQuestion.AccessibleName = null;
			resources.ApplyResources(this.labelEndQuestion, "labelEndQuestion");
			this.labelEndQuestion.Font = null;
			this.labelEndQuestion.Name = "labelEndQuestion";
			// 
			// labelSizeNew
			// 
			this.labelSizeNew.AccessibleDescription = null;
			this.labelSizeNew.AccessibleName = null;
			resources.ApplyResources(this.labelSizeNew, "labelSizeNew");
			this.labelSizeNew.Font = null;
			this.labelSizeNew.Name = "labelSizeNew";
			// 
			// labelDateNew
			// 
			this.labelDateNew.AccessibleDescription = null;
			this.labelDateNew.AccessibleName = null;
			resources.ApplyResources(this.labelDateNew, "labelDateNew");
			this.labelDateNew.Font = null;
			this.labelDateNew.Name = "labelDateNew";
			// 
			// buttonYes
			// 
			this.buttonYes.AccessibleDescription = null;
			this.buttonYes.AccessibleName = null;
			resources.ApplyResources(this.buttonYes, "buttonYes");
			this.buttonYes.BackgroundImage = null;
			this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonYes.Font = null;
			this.buttonYes.Name = "buttonYes";
			// 
			// buttonYesToAll
			// 
			this.buttonYesToAll.AccessibleDescription = null;
			this.buttonYesToAll.AccessibleName = null;
			resources.ApplyResources(this.buttonYesToAll, "buttonYesToAll");
			this.buttonYesToAll.BackgroundImage = null;
			this.buttonYesToAll.Font = null;
			this.buttonYesToAll.Name = "buttonYesToAll";
			this.buttonYesToAll.Click += new System.EventHandler(this.buttonYesToAll_Click);
			// 
			// buttonNo
			// 
			this.buttonNo.AccessibleDescription = null;
			this.buttonNo.AccessibleName = null;
			resources.ApplyResources(this.buttonNo, "buttonNo");
			this.buttonNo.BackgroundImage = null;
			this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonNo.Font = null;
			this.buttonNo.Name = "buttonNo";
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Font = null;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// FormPromptOverwrite
			// 
			this.AcceptButton = this.buttonYes;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this.buttonCancel;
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
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPromptOverwrite";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxOverWrite)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFileCurrent)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFileNew)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		public void Reset()
		{
			mYesToAll		= false;
			mNoToAll		= false;
		}

		/// <summary>
		/// Yes to all: closes with Yes and makes every later call answer Yes on its own.
		/// </summary>
		private void buttonYesToAll_Click(object sender, System.EventArgs e)
		{
			mYesToAll       = true;
			DialogResult	= DialogResult.Yes;
		}

		/// <summary>
		/// WinForms applies the button's own Cancel result before raising Click, so this assignment
		/// wins and the dialog ends with No. Cancel therefore means "skip this file and all the
		/// rest".
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			mNoToAll        = true;
			DialogResult	= DialogResult.No;
		}

		/// <summary>
		/// Checks run in a fixed order: remembered answers, then a missing remote item, then a
		/// missing local file. With no remote item, an upload has no conflict (Yes) and a download
		/// has nothing to fetch (No). With no local file the two cases are reversed. The form is
		/// shown only when both files exist, and any exception is logged and returns Cancel.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner, string pFileName, FTPClientItem pRemoteItem, bool pUpload)
		{
			try
			{
				if (mNoToAll == true)
				{
					return System.Windows.Forms.DialogResult.No;
				}
				else if (mYesToAll == true)
				{
					return System.Windows.Forms.DialogResult.Yes;
				}
				else if (pRemoteItem == null)
				{
					if (pUpload)
					{
						return System.Windows.Forms.DialogResult.Yes;
					}
					else
					{
						return System.Windows.Forms.DialogResult.No;
					}
				}
				else if (File.Exists(pFileName) == false)
				{
					if (pUpload)
					{
						return System.Windows.Forms.DialogResult.No;
					}
					else
					{
						return System.Windows.Forms.DialogResult.Yes;
					}
				}
				else
				{
					labelFileName.Text = "'" + Path.GetFileName(pFileName) + "'";
				
					string				vLocalSizeStr	= null;
					string				vRemoteSizeStr	= null;
					FileInfo			vFileInfo		= new FileInfo(pFileName);

					// Sizes are whole KB by integer division, and any non-empty file shows at
					// least 1 KB. For example, 3072 bytes shows 3 KB, 1500 bytes shows 1 KB,
					// exactly 1024 bytes takes the next branch and shows 1 KB, and 0 bytes shows 0
					// KB.
					if (vFileInfo.Length > 1024)
					{
						vLocalSizeStr	= (vFileInfo.Length / 1024).ToString("#,0") + " KB";
					}
					else if (vFileInfo.Length > 0)
					{
						vLocalSizeStr	= (1).ToString("#,0") +" KB";
					}
					else
					{
						vLocalSizeStr	= (0).ToString("#,0") + " KB";
					}

					if (pRemoteItem.Size > 1024)
					{
						vRemoteSizeStr	= (pRemoteItem.Size / 1024).ToString("#,0") + " KB";
					}
					else if (pRemoteItem.Size > 0)
					{
						vRemoteSizeStr	= (1).ToString("#,0") +" KB";
					}
					else
					{
						vRemoteSizeStr	= (0).ToString("#,0") + " KB";
					}

					// The "New" labels describe the source of the transfer and the "Current"
					// labels the file about to be replaced: the remote file is replaced on upload
					// and the local one on download.
					if (pUpload)
					{
						labelSizeNew.Text		= vLocalSizeStr;
						labelDateNew.Text		= FTPClientApp.Properties.Resources.MsgModified + vFileInfo.LastWriteTime.ToString("F");

						labelSizeCurrent.Text	= vRemoteSizeStr;
						labelDateCurrent.Text	= FTPClientApp.Properties.Resources.MsgModified + pRemoteItem.DTStamp.ToString("F");
					}
					else
					{
						labelSizeCurrent.Text	= vLocalSizeStr;
						labelDateCurrent.Text	= FTPClientApp.Properties.Resources.MsgModified + vFileInfo.LastWriteTime.ToString("F");

						labelSizeNew.Text		= vRemoteSizeStr;
						labelDateNew.Text		= FTPClientApp.Properties.Resources.MsgModified + pRemoteItem.DTStamp.ToString("F");
					}

					// Both pictures use the same large icon, chosen only from the local file's
					// extension.
					IconIndex	vIconIndex		= Iconinator.Icons.GetIconIndex(false, Path.GetExtension(pFileName));

					pictureBoxFileCurrent.Image	= Iconinator.Icons.IconImageListLarge.Images[vIconIndex.LargeIcon];
					pictureBoxFileNew.Image		= pictureBoxFileCurrent.Image;

					return base.ShowDialog(owner);
				}
			}
			catch (Exception exception)
			{
				FormRalroZo		.log.Err("FormPromptOverwrite.ShowDialog", null, exception);
				return System.Windows.Forms.DialogResult.Cancel;
			}
		}
	}
    public class FormFTPControl : System.Windows.Forms.Form
    {
		#region Constructor
		/// <summary>
		/// Field defaults are set before the controls exist. The shared log is attached to the form
		/// and to the FTP control only after InitializeComponent.
		/// </summary>
		public FormFTPControl()
		{
			Clear();
			InitializeComponent();
			Text				= BrandManager.SubProductFTP;
			
			log					= FormRalroZo.log;
			ftpControl.Log		= FormRalroZo.log;
			ftpControl.Switch();
		}
		#endregion

		#region Destructor
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFTPControl));
			this.ftpControl = new SelviDex.GUI.Express.FTPControl();
			this.buttonConnect = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.timerCursorUpdate = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// ftpControl
			// 
			this.ftpControl.AccessibleDescription = null;
			this.ftpControl.AccessibleName = null;
			resources.ApplyResources(this.ftpControl, "ftpControl");
			this.ftpControl.BackgroundImage = null;
			this.ftpControl.Log = null;
			this.ftpControl.Name = "ftpControl";
			this.ftpControl.OnButtonValid += new SelviDex.GUI.Express.OnButtonValidDelegate(this.SetButtonValid);
			this.ftpControl.OnSend += new SelviDex.GUI.Express.OnSendDelegate(this.SendOnSend);
			// 
			// buttonConnect
			// 
			this.buttonConnect.AccessibleDescription = null;
			this.buttonConnect.AccessibleName = null;
			resources.ApplyResources(this.buttonConnect, "buttonConnect");
			this.buttonConnect.BackgroundImage = null;
			this.buttonConnect.Font = null;
			this.buttonConnect.Name = "buttonConnect";
			this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Font = null;
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonHelp
			// 
			this.buttonHelp.AccessibleDescription = null;
			this.buttonHelp.AccessibleName = null;
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.BackgroundImage = null;
			this.buttonHelp.Font = null;
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// timerCursorUpdate
			// 
			this.timerCursorUpdate.Interval = 250;
			// 
			// FormFTPControl
			// 
			this.AcceptButton = this.buttonConnect;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonConnect);
			this.Controls.Add(this.ftpControl);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormFTPControl";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion

		#region Clear
		/// <summary>
		/// Defaults: standard FTP port 21, remote root "/", no manifest and no auto-connect.
		/// </summary>
		public void Clear()
		{
			try
			{
				mURL				= "";
				mPort				= 21;
				mUser				= "";
				mPass				= "";
				mRemotePath			= "/";
				mLocalPath			= "";
				mManifestFileName	= null;
				mAutoConnect		= false;
			}
			catch (Exception exception)
			{
				log.Err(cClassName +"Clear", null, exception);
			}
		}
		#endregion

		#region Accessors
		public string URL
		{
			get {return mURL;}
		}
	
		public int Port
		{
			get {return mPort;}
		}

		public string User
		{
			get {return mUser;}
		}

		public string Pass
		{
			get {return mPass;}
		}

		public string RemotePath
		{
			get {return mRemotePath;}
		}

		public string LocalPath
		{
			get {return mLocalPath;}
		}
		#endregion

		/// <summary>
		/// Reads each DrawingInfo child of the root element and joins its FileName text to
		/// mLocalPath with a backslash. Only paths that exist on disk are kept, and duplicates
		/// collapse into the Hashtable keys, so the order of the result comes from the Hashtable,
		/// not from the manifest. Returns null when there is no manifest or when reading fails. The
		/// finally block deletes the manifest either way.
		/// </summary>
		public string[] ProcessManifest()
		{
			if ((mManifestFileName != null) && (mManifestFileName.Length > 0) && (File.Exists(mManifestFileName) == true))
			{
				XmlTextReader				vTextReader	= null;

				try
				{
					Hashtable				vHashtable	= new Hashtable();
					TextReader				vFileReader	= new StreamReader(mManifestFileName, System.Text.Encoding.UTF8);
					
					vTextReader							= new XmlTextReader(vFileReader);
					vTextReader.XmlResolver				= null;

					XmlDocument				vXmlDoc		= new XmlDocument();

					vXmlDoc.Load(vTextReader);

					XmlNode					vRootNode	= vXmlDoc.DocumentElement;
					XmlNodeList				vDrawings;

					vDrawings = vRootNode.SelectNodes("DrawingInfo");

					foreach (XmlNode vDrawing in vDrawings )
					{
						XmlNode			vNode			= vDrawing.SelectSingleNode("FileName/text()");
						// A DrawingInfo without FileName yields mLocalPath plus a trailing
						// backslash, which File.Exists rejects.
						string			vFileName		= mLocalPath +"\\"+ (vNode != null ? vNode.Value : "");

						if (File.Exists(vFileName))
						{
							if (!vHashtable.ContainsKey(vFileName))
							{
								vHashtable.Add(vFileName, null);
							}
						}
					}

					vTextReader.Close();

					string[]				vFileNames		= new string[vHashtable.Keys.Count];

					vHashtable.Keys.CopyTo(vFileNames, 0);

					return vFileNames;
				}
				catch (Exception exception)
				{
					log.Err(cClassName +"ProcessManifest", null, exception);
				}
				finally
				{
					try
					{
						if (vTextReader != null) vTextReader.Close();
						File.Delete(mManifestFileName);
					}
					catch (Exception exception)
					{
						log.Err(cClassName +"ProcessManifest", "Closing File", exception);
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Acts only on exactly three arguments. There are two passes so that a project argument
		/// placed before its server is still applied. For example, with project=A, server=S,
		/// manifest=m: pass one skips A because no server is known yet, and pass two applies A to
		/// S. An argument without '=' throws in Substring, is logged, and leaves mAutoConnect
		/// false.
		/// </summary>
		public void ProcessParms(string[] pParms)
		{
			try
			{
				if (pParms.Length == 3)
				{
					log.Debug("ProcessParms", pParms[0]);
					log.Debug("ProcessParms", pParms[1]);
					log.Debug("ProcessParms", pParms[2]);

					string		vParameter, vValue;
					string		vCurrentServer		= null;

					for(int i=0; i<2; i++)
					{
						foreach(string vArg in pParms)
						{
							int		vIndex			= vArg.IndexOf('=');
							
							vParameter				= vArg.Substring(0, vIndex);
							vValue					= vArg.Substring(vIndex+1);

							switch(vParameter.ToLower())
							{
							case "server" :
								vCurrentServer		= vValue;
								ftpControl			.GetServer(vValue);
								break;

							case "project" :
								if (vCurrentServer != null)
								{
									ftpControl		.GetProject(vCurrentServer, vValue);
								}
								break;

							case "manifest" : 
								mManifestFileName	= vValue;
								break;
							}
						}
					}
					mAutoConnect		= true;
				}
			}
			catch (Exception exception)
			{
				log.Err(cClassName +"ProcessParms", null, exception);
			}
		}

		/// <summary>
		/// The FTP control reports whether its current input is complete, and this enables or
		/// disables Connect to match.
		/// </summary>
		private void SetButtonValid(bool pOn)
		{
			buttonConnect					.Enabled			= pOn;
		}

		#region SendOnSend
		/// <summary>
		/// A send request from the embedded control is handled exactly like pressing Connect.
		/// </summary>
		private void SendOnSend()
		{
			buttonConnect_Click(null, null);
		}
		#endregion

		#region Events
		/// <summary>
		/// A download project drops the manifest, so ProcessManifest then returns null. A null
		/// password, such as from a dismissed prompt, returns early and leaves the stored fields
		/// and DialogResult unchanged. On success the settings are copied out, the result is set to
		/// OK, and the form is hidden rather than closed, so its fields stay readable.
		/// </summary>
		private void buttonConnect_Click(object sender, System.EventArgs e)
		{
			try
			{
				ftpControl						.OnOk();

				FTPControl.Server				vServer				= ftpControl				.CurrentServer;
				FTPControl.Project				vProject			= ftpControl				.CurrentProject;

				if (vProject.Upload == false)
				{
					mManifestFileName			= null;
				}
				string							vPassword;

				if (vProject.RememberPass == true)
				{
					vPassword					= vProject.Pass;
				}
				else
				{
					vPassword					= ftpControl				.PromptForPassword();
				}
				if (vPassword == null)
				{
					return;
				}
				mURL							= vServer					.URL;
				mPort							= vServer					.Port;
				mUser							= vProject					.User;
				mPass							= vPassword;
				mRemotePath						= vProject					.RemoteDir;
				mLocalPath						= vProject					.LocalFolder;

				DialogResult					= DialogResult.OK;
				Hide();
			}
			catch (Exception exception)
			{
				DialogResult					= DialogResult.Abort;
				log.Err(cClassName +"ButtonConnect", null, exception);
			}
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			FormRalroZo					.bbMsgBox				.ShowHelp(this, 530);
		}
		#endregion

		#region ProcessShow
		/// <summary>
		/// With auto-connect, Connect is tried without showing the form. If that does not yield OK,
		/// for example because the password prompt was dismissed, the dialog opens normally so the
		/// user can finish.
		/// </summary>
		public DialogResult ProcessShow(IWin32Window pOwner)
		{
			try
			{
				if (mAutoConnect == true)
				{
					buttonConnect_Click(null, null);
				
					if (DialogResult == System.Windows.Forms.DialogResult.OK)
					{
						return System.Windows.Forms.DialogResult.OK;
					}
				}
				return ShowDialog(pOwner);
			}
			catch (Exception exception)
			{
				log.Err(cClassName +"ProcessShow", null, exception);
				return System.Windows.Forms.DialogResult.Abort;
			}
		}
		#endregion

		private static string			cClassName				= "FormFTPControl.";

		/// <summary>
		/// The application-wide log taken from FormRalroZo in the constructor.
		/// </summary>
		private Lager					log;
		private string					mManifestFileName;
		private bool					mAutoConnect;

		private string					mURL;
		private int						mPort;
		private string					mUser;
		private string					mPass;
		private string					mRemotePath;
		private string					mLocalPath;

		private SelviDex.GUI.Express.FTPControl ftpControl;
		private System.Windows.Forms.Button buttonConnect;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Timer timerCursorUpdate;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonHelp;
	}
}
