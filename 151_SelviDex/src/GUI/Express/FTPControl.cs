/*
 * Manages FTP server and project definitions in a WinForms panel, stores each server as its own
 * XML file in a template folder whose path is kept in the registry, and hands the chosen server
 * and project to an external transfer program. On load, LoadSettings reads the folder, SerializeIn
 * rebuilds the tree and the server combo from the XML files, and FTPLogic, driven by m_oState,
 * fills the edit controls from m_oCurrentServer and m_oCurrentProject. The save buttons copy edits
 * into the Server and Project tree nodes and flag servers as Modified; SerializeOut rewrites only
 * flagged servers. For an upload, Start opens a manifest writer that callers fill through
 * XmlDataFile, then Submit closes it and launches the client, or Cancel closes and deletes it.
 * m_bProcessingLogic mutes the selection and checkbox handlers while FTPLogic changes controls
 * itself.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Security.AccessControl;
using System.Security.Principal;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;

using Mirilix.Plugin.Localization;

using MirilixPa;

namespace SelviDex.GUI.Express
{
	/// <summary>
	/// The host drives this panel through IBbExpressPanel: OnOk on confirm, Switch when the tab is
	/// shown, Start/Submit/Cancel around an upload, plus the read-only properties and the
	/// OnButtonValid and OnSend events. All per-server data lives in the Server and Project nodes
	/// inside treeViewFTP; the combo boxes hold the same node objects, so an edit through one is
	/// seen through the other.
	/// </summary>
	public class FTPControl : System.Windows.Forms.UserControl, IBbExpressPanel
	{
		#region State machine & variables

		#region Control declaration

		/// <summary>Group box containing server controls.</summary>
		private System.Windows.Forms.GroupBox groupBoxServer;
		/// <summary>Group box containing project controls.</summary>
		private System.Windows.Forms.GroupBox groupBoxProject;
		/// <summary>Tree view containing registered server list.</summary>
		private System.Windows.Forms.TreeView treeViewFTP;
		/// <summary>Label control.</summary>
		private System.Windows.Forms.Label labelServerName;
		/// <summary>Label control.</summary>
		private System.Windows.Forms.Label labelURL;
		/// <summary>TextBox containing server URL.</summary>
		private System.Windows.Forms.TextBox textBoxURL;
		/// <summary>Label control.</summary>
		private System.Windows.Forms.Label labelPort;
		/// <summary>TextBox containing server port for current server.</summary>
		private System.Windows.Forms.TextBox textBoxPort;
		/// <summary>Label control.</summary>
		private System.Windows.Forms.Label labelProjectName;
		/// <summary>Label control.</summary>
		private System.Windows.Forms.Label labelRemoteDir;
		/// <summary>TextBox control.</summary>
		private System.Windows.Forms.TextBox textBoxProjectPassword;
		/// <summary>TextBox control.</summary>
		private System.Windows.Forms.TextBox textBoxProjectUsername;
		/// <summary>Label control.</summary>
		private System.Windows.Forms.Label labelProjectPassword;
		/// <summary>Label control.</summary>
		private System.Windows.Forms.Label labelProjectUsername;
		/// <summary>ComboBox control containing all projects belonging to the current server.</summary>
		private System.Windows.Forms.ComboBox comboBoxProjectName;
		/// <summary>TextBox containing remote directory for current project.</summary>
		private System.Windows.Forms.TextBox textBoxRemoteDir;
		/// <summary>CheckBox control.</summary>
		private System.Windows.Forms.CheckBox checkBoxPlotCurrent;
		/// <summary>CheckBox control.</summary>
		private System.Windows.Forms.CheckBox checkBoxAutomaticUpload;
		/// <summary>TextBox control.</summary>
		private System.Windows.Forms.TextBox textBoxLocalFolder;
		/// <summary>Label control.</summary>
		private System.Windows.Forms.Label labelLocalDirectory;
		/// <summary>Button control.</summary>
		private System.Windows.Forms.Button buttonServerNew;
		/// <summary>Button control.</summary>
		private System.Windows.Forms.Button buttonServerSave;
		/// <summary>Button control.</summary>
		private System.Windows.Forms.Button buttonProjectNew;
		/// <summary>Button control.</summary>
		private System.Windows.Forms.Button buttonProjectSave;
		/// <summary>CheckBox control.</summary>
		private System.Windows.Forms.CheckBox checkBoxAnonymous;
		/// <summary>Button control.</summary>
		private System.Windows.Forms.Button buttonBrowseLocalFolder;
		/// <summary>ToolTip control.</summary>
		private System.Windows.Forms.ToolTip toolTipFolderPreview;
		/// <summary>Label control.</summary>
		private System.Windows.Forms.Label labelTemplateDirectory;
		/// <summary>Button control.</summary>
		private System.Windows.Forms.Button buttonBrowseTemplateFolder;

		/// <summary>Container of components.</summary>
		private System.ComponentModel.IContainer components;
		#endregion

		/// <summary>Keeps the template folder path.</summary>
		private string m_sTemplateFolder;

		/// <summary>
		/// Holds the same Server instances as the root nodes of treeViewFTP. Choosing one raises
		/// SelectedIndexChanged, which loads that server; the typed text is also read as the server
		/// name on save.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxServerName;
		/// <summary>Shows the FolderBrowseDialog.</summary>
		private BBFolderBrowserDialog folderBrowserDialog;

		/// <summary>
		/// The server being edited. Null means the form shows a server not yet saved, and
		/// buttonServerSave then creates a new Server instead of updating one.
		/// </summary>
		private Server m_oCurrentServer;
		/// <summary>
		/// The project being edited. Null means a new project, which buttonProjectSave creates and
		/// adds under m_oCurrentServer.
		/// </summary>
		private Project m_oCurrentProject;

		/// <summary>
		/// True while FTPLogic is setting controls. The AfterSelect, SelectedIndexChanged and
		/// CheckedChanged handlers check it, so changes made by code don't start a second pass
		/// through the state machine or undo the values just loaded.
		/// </summary>
		private bool m_bProcessingLogic;

		/// <summary>
		/// Open from a successful Start until Submit or Cancel; null when Start has not run or
		/// failed, in which case Submit and Cancel return false at once.
		/// </summary>
		private XmlTextWriter m_oXmlWriter;
		/// <summary>
		/// Full path of the manifest file that Start creates; Submit passes it to the client and
		/// Cancel deletes it.
		/// </summary>
		private string m_sManifest;
		private System.Windows.Forms.CheckBox checkBoxRemember;

		/// <summary>
		/// Logger from PushbuttonPub at construction; the Log property can replace it.
		/// </summary>
		private Mirilix.Core.Logger.ILogger m_oLog;

		private System.Windows.Forms.Label labelFTPSites;

		/// <summary>
		/// Plugin passed to the second constructor; null when the parameterless constructor is
		/// used.
		/// </summary>
		private APlugin m_oPlugin;
		/// <summary>
		/// Starting in NewServer means that, when no server file loads and no tree selection moves
		/// the state, the FTPLogic call at the end of LoadSettings resets the form for a new
		/// server.
		/// </summary>
		private FTPStateMachine m_oState = FTPStateMachine.NewServer;
		/// <summary>
		/// Each value selects one case in FTPLogic. WaitingForSelection has no case, so calling
		/// FTPLogic in that state only clears m_bProcessingLogic; SelectProject moves there once
		/// the project fields are filled.
		/// </summary>
		private enum FTPStateMachine
		{
			NewServer							= 1,
			NewProject							= 2,
			ValidProject						= 3,
			SelectServer						= 4,
			SelectProject						= 5,
			DeleteServer						= 6,
			DeleteProject						= 7,
			WaitingForSelection					= 8
		}

		#endregion

		#region Class constructor, dispose.

		/// <summary>
		/// Registry path prefix built from the brand's product year; Submit appends a subkey name
		/// to it and opens it under LocalMachine to find the transfer client.
		/// </summary>
		private static readonly string REG_APP_BASE = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\";
		/// <summary>
		/// Per-user key, opened under CurrentUser, that stores the template folder path.
		/// </summary>
		private static readonly string REG_FTP = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\FTP";

		/// <summary>
		/// Value name under REG_FTP holding the template folder path.
		/// </summary>
		private const string KEY_TEMPLATE_FOLDER = "TemplateFolder";
		/// <summary>
		/// Value name, under the per-application key chosen in Submit, that holds the path of the
		/// program launched for the upload.
		/// </summary>
		private const string KEY_FTP_CLIENT = "FTPClient";

		/// <summary>
		/// Leaves m_oPlugin null. InitializeComponent must run before LocalizeTextContent, which
		/// writes to labelPort and so needs the controls to exist.
		/// </summary>
		public FTPControl()
		{
			m_oPlugin = null;
			m_oLog = PushbuttonPub.log;
			InitializeComponent();
			LocalizeTextContent();
		}

		public FTPControl(APlugin pPlugin)
		{
			m_oLog = PushbuttonPub.log;
			m_oPlugin = pPlugin;
			InitializeComponent();
			LocalizeTextContent();
		}

		/// <summary>Clean up any resources being used.</summary>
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

		#region FTPControl

		#region Events

		/// <summary>Triggered when control is loaded.</summary>
		private void FTPControl_Load(object sender, System.EventArgs e)
		{
			// Settings are read on Load rather than in the constructor, so the tree selection made
			// by SerializeIn can raise AfterSelect on controls that are already set up.
			LoadSettings();
		}

		#endregion

		#region Methods

		/// <summary>Load settings from the registry.</summary>
		private void LoadSettings()
		{
			try
			{
				// CreateSubKey opens the key, creating it when missing, so a first run still gets
				// a key handle.
				IBBRegistryKey rk =  BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_FTP);
				if (rk != null)
				{
					// A missing value comes back as the "" default, which the check below
					// replaces.
					m_sTemplateFolder = (string)rk.GetValue(KEY_TEMPLATE_FOLDER, "");
					rk.Close();

					//if the registry value is missing, load a default path for the template folder
					if(m_sTemplateFolder == "")
					{
						// When no folder is stored, the default is an FTP folder under Mirilix in
						// the user's Documents.
						m_sTemplateFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).ToString()
							+ "\\Mirilix\\FTP";
					}

					// A folder created just now holds no server files, so only an existing folder
					// is read.
					try
					{
						//create FTP template directory
						if(!Directory.Exists(m_sTemplateFolder))
						{
							Directory.CreateDirectory(m_sTemplateFolder);
						}
						//deserialize server configuration files
						else
						{
							SerializeIn();
						}
					}
					//test folder permission
					catch(Exception ex)
					{
						// Failure to create or read the folder is shown to the user with the
						// exception text and logged; the method then goes on to show the folder
						// path and run FTPLogic.
						string sMsg = string.Format(CoreLoc.Translated.MSG_ERR_FTP_INVALID_FOLDER, ex.Message);
						PushbuttonPub.MsgBox(this.Handle, sMsg);
						m_oLog.Err("GUI.FTPControl.LoadSettings()", null, ex);
					}
				}
				// Shows the folder path, shortened if long, with the full path in a tooltip.
				RebuildFolderPreview();//rebuild the folder preview
				// Runs whatever state the loading left: NewServer when no server was selected,
				// otherwise the state set through the AfterSelect that SerializeIn's selection
				// raised.
				FTPLogic();
			}
			catch(Exception ex)
			{
				m_oLog.Err("GUI.FTPControl.LoadSettings()", null, ex);
			}
		}

		/// <summary>Deserialize server list.</summary>
		private void SerializeIn()
		{
			try
			{
				// Both lists are cleared first, so reading again after the folder changes does not
				// duplicate servers.
				treeViewFTP.Nodes.Clear();
				comboBoxServerName.Items.Clear();

				// Every .xml file in the folder is tried; files whose root is not ftpServer are
				// passed over without a message.
				string[] pFiles = Directory.GetFiles(m_sTemplateFolder, "*.xml");
				foreach( string pFile in pFiles )
				{
					TextReader oTr = new StreamReader(pFile, Encoding.UTF8);
					using XmlTextReader oReader = new XmlTextReader(oTr);
					oReader.DtdProcessing = DtdProcessing.Prohibit;
					
					XmlDocument oXmlDoc = new XmlDocument();
					oXmlDoc.Load(oReader);

					XmlNode oRootNode = oXmlDoc.DocumentElement;
					
					if(oRootNode.Name == "ftpServer")
					{
						Server oServer = new Server();
						XmlNode oNode;
						
						oNode = oRootNode.SelectSingleNode("name");
						// The name is read as stored, without URL decoding, matching SerializeOut,
						// which writes it unencoded. A missing or empty element gives "".
						oServer.Name = (oNode != null ? oNode.FirstChild != null ? oNode.FirstChild.Value : "" : "");

						//validate file and server name
						if(oServer.Name != Path.GetFileNameWithoutExtension(pFile))
						{
							PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_FTP_INVALID_XML_FILE);
							oReader.Close();
							continue;
						}
						
						oNode = oRootNode.SelectSingleNode("url");
						oServer.URL = (oNode != null ? oNode.FirstChild != null ? WebUtil.BBUrlDecode(oNode.FirstChild.Value) : "" : "");
						
						oNode = oRootNode.SelectSingleNode("port");
						// A missing or empty port element gives 21. A non-numeric value makes
						// int.Parse throw out of the loop to the outer catch, so files after it
						// are not loaded.
						oServer.Port = int.Parse(oNode != null ? oNode.FirstChild != null ? oNode.FirstChild.Value : "21" : "21");
						
						XmlNodeList oProjects = oRootNode.SelectNodes("project");
						foreach(XmlNode oProject in oProjects)
						{
							Project oNewProject = new Project();
							
							oNode = oProject.SelectSingleNode("name");
							oNewProject.Name = (oNode != null ? oNode.FirstChild != null ? WebUtil.BBUrlDecode(oNode.FirstChild.Value) : "" : "");
							
							oNode = oProject.SelectSingleNode("remoteDir");
							oNewProject.RemoteDir = (oNode != null ? oNode.FirstChild != null ? WebUtil.BBUrlDecode(oNode.FirstChild.Value) : "" : "");
							
							oNode = oProject.SelectSingleNode("localFolder");
							// A missing localFolder falls back to the process's current directory,
							// the same default NewServer puts in the form.
							oNewProject.LocalFolder = (oNode != null ? oNode.FirstChild != null ? WebUtil.BBUrlDecode(oNode.FirstChild.Value) : Directory.GetCurrentDirectory() : Directory.GetCurrentDirectory());
							
							oNode = oProject.SelectSingleNode("user");
							oNewProject.User = (oNode != null ? oNode.FirstChild != null ? WebUtil.BBUrlDecode(oNode.FirstChild.Value) : "" : "");
							
							oNode = oProject.SelectSingleNode("remember");
							// bool.Parse takes the "True"/"False" text that SerializeOut writes
							// with bool.ToString; other text throws to the outer catch.
							oNewProject.RememberPass = (oNode != null ? oNode.FirstChild != null ? bool.Parse(oNode.FirstChild.Value) : false : false);
							if(oNewProject.RememberPass)
							{
								oNode = oProject.SelectSingleNode("pass");
								// The password is read only when remember is true, reversing
								// SerializeOut's order: URL-decode first, then decrypt.
								oNewProject.Pass = (oNode != null ? oNode.FirstChild != null ? BBEncryption.Decrypt(WebUtil.BBUrlDecode(oNode.FirstChild.Value)) : "" : "");
							}
							
							oNode = oProject.SelectSingleNode("anonymous");
							oNewProject.Anonymous = (oNode != null ? oNode.FirstChild != null ? bool.Parse(oNode.FirstChild.Value) : false : false);
							
							oNode = oProject.SelectSingleNode("plot");
							// Plot defaults to true when absent, matching the checked default in
							// the NewServer and NewProject states.
							oNewProject.Plot = (oNode != null ? oNode.FirstChild != null ? bool.Parse(oNode.FirstChild.Value) : true : true);
							
							oNode = oProject.SelectSingleNode("upload");
							oNewProject.Upload = (oNode != null ? oNode.FirstChild != null ? bool.Parse(oNode.FirstChild.Value) : false : false);
							
							oServer.Nodes.Add(oNewProject);
						}
						// The same Server object goes into both the combo and the tree, so later
						// edits to it show in both.
						comboBoxServerName.Items.Add(oServer);
						treeViewFTP.Nodes.Add(oServer);
					}
					oReader.Close();
				}
				treeViewFTP.ExpandAll();
				if(treeViewFTP.Nodes.Count>0)
				{
					// Selecting the first server raises AfterSelect while m_bProcessingLogic is
					// false, which loads that server and its first project into the form.
					treeViewFTP.SelectedNode = treeViewFTP.Nodes[0];
				}
			}
			catch(Exception ex)
			{
				m_oLog.Err("GUI.FTPControl.SerializeIn", null, ex);
			}
		}

		/// <summary>Serialize server to XML file.</summary>
		private void SerializeOut()
		{
			// Every root node of the tree is a Server, since only Server objects are ever added at
			// that level.
			foreach(Server oServer in treeViewFTP.Nodes)
			{
				// Modified is not cleared after writing, so a flagged server is written again on
				// each later call.
				if(oServer.Modified)
				{
					try
					{
						// The file name comes straight from the server name, which
						// buttonServerSave checks for path characters such as \ / * ? " < > |.
						string sFileName = m_sTemplateFolder + "\\" + oServer.Name + ".xml";
						if(File.Exists(sFileName))
						{
							// The old file is removed first so the new content fully replaces it.
							File.Delete(sFileName);
						}

						using XmlTextWriter oWriter = new XmlTextWriter(sFileName, Encoding.UTF8);
						oWriter.Formatting = System.Xml.Formatting.Indented;
						oWriter.Indentation = 2;
						
						oWriter.WriteStartDocument();
						oWriter.WriteStartElement("ftpServer");
						
						oWriter.WriteElementString("name", oServer.Name);
						// Elements are written in the order and with the encoding SerializeIn
						// reads back: the name unencoded, text fields URL-path-encoded, booleans
						// as True/False.
						oWriter.WriteElementString("url", WebUtil.BBUrlPathEncode(oServer.URL));
						oWriter.WriteElementString("port", oServer.Port.ToString());

						foreach(Project oProject in oServer.Nodes)
						{
							oWriter.WriteStartElement("project");
							oWriter.WriteElementString("name", WebUtil.BBUrlPathEncode(oProject.Name));
							oWriter.WriteElementString("remoteDir", WebUtil.BBUrlPathEncode(oProject.RemoteDir));
							oWriter.WriteElementString("localFolder", WebUtil.BBUrlPathEncode(oProject.LocalFolder));
							oWriter.WriteElementString("user", WebUtil.BBUrlPathEncode(oProject.User));
							oWriter.WriteElementString("remember", oProject.RememberPass.ToString());
							if(oProject.RememberPass)
							{
								// The password is written only when remember is set, encrypted and
								// then URL-path-encoded.
								oWriter.WriteElementString("pass", WebUtil.BBUrlPathEncode(BBEncryption.Encrypt( oProject.Pass )));
							}
							oWriter.WriteElementString("anonymous", oProject.Anonymous.ToString());
							oWriter.WriteElementString("plot", oProject.Plot.ToString());
							oWriter.WriteElementString("upload", oProject.Upload.ToString());
							oWriter.WriteEndElement();
						}
						oWriter.WriteEndElement();
						oWriter.WriteEndDocument();
						oWriter.Close();

					}
					catch(Exception ex)
					{
						string sMsg = string.Format(CoreLoc.Translated.MSG_ERR_FTP_SAVE_PROJECT, ex.Message);
						PushbuttonPub.MsgBox(this.Handle, sMsg);
						m_oLog.Err("GUI.FTPControl.SerializeOut", null, ex);
						// Setting the parent form's DialogResult to None keeps an OK-closing
						// dialog open after a failed save, so the user can react to the message.
						this.ParentForm.DialogResult = DialogResult.None;
					}
				}
			}
		}

		/// <summary>Rebuilds the label displaying FTP template folder path.</summary>
		private void RebuildFolderPreview()
		{
			// Paths under 30 characters are shown whole. A longer one shows its first 10
			// characters, "...", then its last 20: a 45-character path shows characters 0–9,
			// "...", then 25–44, for 33 characters in all.
			int iLengthThreshold = 30;
			int iPreviewFolderLength = 10;

			if(m_sTemplateFolder.Length < iLengthThreshold)
			{
				labelTemplateDirectory.Text = m_sTemplateFolder;
			}
			else
			{
				StringBuilder oFormattedFolderPath = new StringBuilder();
				oFormattedFolderPath.Append(m_sTemplateFolder.Substring(0, iPreviewFolderLength));
				oFormattedFolderPath.Append("...");
				oFormattedFolderPath.Append(m_sTemplateFolder.Substring(m_sTemplateFolder.Length - (iLengthThreshold - iPreviewFolderLength), (iLengthThreshold - iPreviewFolderLength)));
				labelTemplateDirectory.Text = oFormattedFolderPath.ToString();
			}

			// Old tooltips are cleared first so the label carries only the current full path.
			toolTipFolderPreview.RemoveAll();
			toolTipFolderPreview.SetToolTip(labelTemplateDirectory, m_sTemplateFolder);
		}

		/// <summary>Update controls contain information about the server and the project.</summary>
		private void FTPLogic()
		{
			// Set for the whole method so handlers fired by the control changes below ignore them;
			// nested FTPLogic calls clear it on return, and it is cleared again at the end.
			this.m_bProcessingLogic = true;

			switch(m_oState)
			{
				//there are no registered server
				case FTPStateMachine.NewServer:
				{
					// NewServer drops both current objects so the next server save creates a new
					// Server, and OnButtonValid(false) tells the host nothing can be submitted
					// yet.
					m_oCurrentServer = null;
					m_oCurrentProject = null;
				
					if(OnButtonValid != null)
						OnButtonValid(false);

					//clear current projects
					comboBoxProjectName.Items.Clear();

					//reset form
					comboBoxServerName.Text		= "Default";
					textBoxURL.Text				= "";
					textBoxPort.Text			= "21";
					comboBoxServerName.Focus();

					comboBoxProjectName.Text		= "";
					textBoxRemoteDir.Text			= "";
					textBoxLocalFolder.Text			= Directory.GetCurrentDirectory();
					checkBoxAnonymous.Checked		= false;
					textBoxProjectUsername.Text		= "";

					checkBoxRemember.Checked		= false;
					textBoxProjectPassword.Enabled	= false;
					textBoxProjectPassword.Text		= "";
					textBoxProjectPassword.Text		= "";
					checkBoxPlotCurrent.Checked		= true;
					checkBoxAutomaticUpload.Checked	= false;

					treeViewFTP.TabStop				= false;
					// Project fields stay disabled until the server is saved, because a project
					// needs m_oCurrentServer to attach to.
					groupBoxProject.Enabled			= false;
					buttonServerNew.Enabled			= false;
					buttonServerSave.Enabled		= true;

					break;
				}
				//server is valid, no project
				case FTPStateMachine.NewProject:
				{
					// Keeps the current server and clears only the project, so the next project
					// save adds a new Project under that server.
					m_oCurrentProject = null;
				
					if(OnButtonValid != null)
						OnButtonValid(false);
						
					comboBoxProjectName.Text		= "Default";
					comboBoxProjectName.Focus();
						
					textBoxRemoteDir.Text			= "";
					checkBoxAnonymous.Checked		= false;
					textBoxProjectUsername.Text		= "";
					textBoxProjectUsername.Enabled	= true;
					checkBoxRemember.Checked		= false;
					textBoxProjectPassword.Enabled	= false;
					textBoxProjectPassword.Text		= "";
					checkBoxPlotCurrent.Checked		= true;
					checkBoxAutomaticUpload.Checked	= false;

					buttonServerNew.Enabled			= true;
					buttonServerSave.Enabled		= true;
					groupBoxProject.Enabled			= true;
					// New Project is disabled since the form already shows a new project.
					buttonProjectNew.Enabled		= false;
					treeViewFTP.TabStop				= false;

					break;
				}
					//project is valid
				case FTPStateMachine.ValidProject:
				{
					buttonProjectNew.Enabled	= true;
					buttonProjectSave.Enabled	= true;

					// Clearing the tree selection lets a click on the same node raise AfterSelect
					// again; the flag is still set, so the handler ignores this change.
					treeViewFTP.SelectedNode	= null;
					treeViewFTP.TabStop			= true;

					if(OnButtonValid != null)
						OnButtonValid(true);
					break;
				}
				// Fills the server fields and the project combo from m_oCurrentServer, then hands
				// off to SelectProject or NewProject. Does nothing when no server is current.
				case FTPStateMachine.SelectServer:
				{
					if(m_oCurrentServer != null)
					{
						groupBoxServer.Enabled				= true;
						buttonServerNew.Enabled				= true;
						comboBoxServerName.Text		= m_oCurrentServer.Name;
						textBoxURL.Text				= m_oCurrentServer.URL;
						textBoxPort.Text			= m_oCurrentServer.Port.ToString();

						//fill in projects
						comboBoxProjectName.Items.Clear();
						foreach(Project oProject in m_oCurrentServer.Nodes)
						{
							comboBoxProjectName.Items.Add(oProject);
						}
					
						//select the first project (if existed)
						if(m_oCurrentServer.Nodes.Count > 0)
						{
							//select the first project if the project is not selected
							if(m_oCurrentProject == null)
								m_oCurrentProject = (Project)m_oCurrentServer.Nodes[0];

							// Nested call into SelectProject to fill the project fields; its end
							// leaves the state at WaitingForSelection.
							m_oState = FTPStateMachine.SelectProject;
							FTPLogic();
							this.m_bProcessingLogic = false;
						}
						else
						{
							m_oState = FTPStateMachine.NewProject;
							FTPLogic();
						}
					}

					break;
				}
				case FTPStateMachine.SelectProject:
				{
					if(m_oCurrentProject != null)
					{
						groupBoxServer.Enabled					= true;
						groupBoxProject.Enabled					= true;

						buttonProjectNew.Enabled				= true;

						// Setting SelectedItem raises SelectedIndexChanged, which the flag mutes.
						comboBoxProjectName.SelectedItem		= m_oCurrentProject;
						comboBoxProjectName.Text		= m_oCurrentProject.Name;
						textBoxRemoteDir.Text			= m_oCurrentProject.RemoteDir;
						textBoxLocalFolder.Text			= m_oCurrentProject.LocalFolder;
						textBoxProjectUsername.Text		= m_oCurrentProject.User;
						textBoxProjectPassword.Text		= m_oCurrentProject.Pass;
						checkBoxAnonymous.Checked		= m_oCurrentProject.Anonymous;

						// For an anonymous project the user box shows the localized anonymous
						// text, the password box is relabelled as an email address and holds the
						// stored Pass, and remember is forced on.
						if(checkBoxAnonymous.Checked)
						{
							textBoxProjectUsername.Text		= CoreLoc.Translated.FTPMsgAnonymous;
							labelProjectPassword.Text		= CoreLoc.Translated.FTPMsgEmail;
							textBoxProjectUsername.Enabled	= false;
							checkBoxRemember.Enabled		= false;
							checkBoxRemember.Checked		= true;
							textBoxProjectPassword.Enabled	= true;
						}
						else
						{
							textBoxProjectUsername.Enabled	= true;
							labelProjectPassword.Text		= CoreLoc.Translated.LabelPermissionsPassword;
							checkBoxRemember.Enabled		= true;
							checkBoxRemember.Checked		= m_oCurrentProject.RememberPass;
							// When the password isn't remembered the box is emptied and locked,
							// whatever Pass holds in memory.
							if(!checkBoxRemember.Checked)
							{
								textBoxProjectPassword.Text		= "";
								textBoxProjectPassword.Enabled	= false;
							}
							else
							{
								textBoxProjectPassword.Enabled	= true;
							}
						}

						checkBoxPlotCurrent.Checked		= m_oCurrentProject.Plot;
						checkBoxAutomaticUpload.Checked	= m_oCurrentProject.Upload;

						//project is invalid
						if(comboBoxProjectName.Text == "" ||
							textBoxLocalFolder.Text == "" ||
							textBoxProjectUsername.Text == "" ||
							(checkBoxRemember.Checked && textBoxProjectPassword.Text == ""))
						{
							m_oCurrentProject.Valid = false;
							if(OnButtonValid != null)
								OnButtonValid(false);
						}
						//project is valid
						else
						{
							m_oCurrentProject.Valid = true;
							if(OnButtonValid != null)
								OnButtonValid(true);
						}
						treeViewFTP.TabStop				= true;

						// Moving to WaitingForSelection makes a later FTPLogic call without a new
						// state do nothing.
						m_oState = FTPStateMachine.WaitingForSelection;
						this.m_bProcessingLogic = false;
					}
					break;
				}
				// Removes the server's file (failure is only logged) and its entries from both
				// lists, then shows the first remaining server, or the blank new-server form when
				// none is left.
				case FTPStateMachine.DeleteServer:
				{
					if(m_oCurrentServer != null)
					{
						try
						{
							string sFileName = this.m_sTemplateFolder + "\\" + m_oCurrentServer.Name +".xml";
							if(File.Exists(sFileName))
							{
								File.Delete(sFileName);
							}
						}
						catch(Exception ex)
						{
							m_oLog.Err("GUI.FTPControl.FTPLogic-DeleteServer", null, ex);
						}
						treeViewFTP.Nodes.Remove(m_oCurrentServer);
						comboBoxServerName.Items.Remove(m_oCurrentServer);
						comboBoxProjectName.Items.Clear();
						m_oCurrentServer = null;
					
						if(treeViewFTP.Nodes.Count == 0)
						{
							m_oState = FTPStateMachine.NewServer;
							FTPLogic();
							this.m_bProcessingLogic = false;
						}
						else
						{
							// The project is cleared so SelectServer picks the first project of
							// the newly shown server.
							m_oCurrentServer = (Server)treeViewFTP.Nodes[0];
							m_oCurrentProject = null;
							m_oState = FTPStateMachine.SelectServer;
							FTPLogic();
							this.m_bProcessingLogic = false;
						}
					}
					break;
				}
				case FTPStateMachine.DeleteProject:
				{
					if(m_oCurrentProject != null)
					{
						// Removing the project changes the server's file content, so the server is
						// flagged and written right away.
						m_oCurrentServer.Nodes.Remove(m_oCurrentProject);
						m_oCurrentServer.Modified = true;
						comboBoxProjectName.Items.Remove(m_oCurrentProject);
						if(m_oCurrentServer.Nodes.Count == 0)
						{
							// The last project is gone: the form switches to a new project under
							// the same server, and the file is rewritten with no projects.
							m_oState = FTPStateMachine.NewProject;
							FTPLogic();
							SerializeOut();
							this.m_bProcessingLogic = false;
						}
						else
						{
							// The flag is cleared before selecting, so the AfterSelect raised here
							// loads the first remaining project through the usual path.
							this.m_bProcessingLogic = false;
							treeViewFTP.SelectedNode = m_oCurrentServer.Nodes[0];
							SerializeOut();
						}
					}
					break;
				}
			}
			this.m_bProcessingLogic = false;
		}

		/// <summary>Prompt user for password.</summary>
		public string PromptForPassword()
		{
			// Returns the entered password when the dialog ends with OK, and null on cancel or
			// when showing the dialog throws.
			DialogResult oResult;
			try
			{
				PromptForPassword oPass = new PromptForPassword();
				oPass.Caption = CoreLoc.Translated.FTPMsgEnterFTPPassword;
				oResult = oPass.ShowDialog(this);
				if(oResult == DialogResult.OK)
					return oPass.Password;
			}
			catch(Exception ex)
			{
				m_oLog.Err("GUI.FTPControl.PromptForPassword", null, ex);
			}
			return null;
		}

		#endregion

		#region // Callback functions

		/// <summary>Handles the <B>Click</B> event of the <see cref="System.Windows.Forms.Button">Button</see> <B>buttonBrowseTemplateFolder</B>.</summary>
		/// <param name="sender"> The control that caused this event</param>
		/// <param name="e"> Event arguments</param>
		private void buttonBrowseTemplateFolder_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The dialog opens at the current template folder.
				folderBrowserDialog.SelectedPath = m_sTemplateFolder;
				if(folderBrowserDialog.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					this.m_sTemplateFolder = folderBrowserDialog.SelectedPath;

					try
					{
						// The new folder is stored in the per-user registry key; if that fails it
						// is only logged, and the new folder is still used for this session.
						IBBRegistryKey rk		= BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_FTP);
						if(rk != null)
						{
							rk.SetValue(KEY_TEMPLATE_FOLDER, m_sTemplateFolder);
							rk.Close();
						}
					}
					catch(Exception ex)
					{
						PushbuttonPub.log.Err("GUI.FTPControl.buttonBrowseTemplateFolder", null, ex);
					}

					
					RebuildFolderPreview();
					// Reads the server files from the new folder; its selection of the first
					// server runs before the reset below.
					SerializeIn();

					// The reset runs after SerializeIn's selection, so the form ends in the blank
					// new-server state while the tree lists the servers just loaded.
					m_oCurrentServer = null;
					m_oCurrentProject = null;
					m_oState = FTPStateMachine.NewServer;
					FTPLogic();
				}
			}
			catch(Exception ex)
			{
				m_oLog.Err("GUI.FTPControl.buttonBrowseTemplateFolder_Click", this.m_sTemplateFolder, ex);
			}
		}

		/// <summary>Handles the <B>Click</B> event of the <see cref="System.Windows.Forms.Button">Button</see> <B>buttonBrowseLocalFolder</B>.</summary>
		/// <param name="sender"> The control that caused this event</param>
		/// <param name="e"> Event arguments</param>
		private void buttonBrowseLocalFolder_Click(object sender, System.EventArgs e)
		{
			try
			{
				//set the initial selected path for the folder browser dialog.
				if(Directory.Exists(textBoxLocalFolder.Text))
				{
					folderBrowserDialog.SelectedPath = textBoxLocalFolder.Text;
				}
				else
				{
					folderBrowserDialog.SelectedPath = Directory.GetCurrentDirectory();
				}
				//show dialog
				if(folderBrowserDialog.ShowDialog(this.ParentForm) == DialogResult.OK)
				{
					// Only the text box changes here; the project keeps its old folder until
					// Project Save copies it over.
					textBoxLocalFolder.Text = folderBrowserDialog.SelectedPath;
				}
			}
			catch(Exception ex)
			{
				m_oLog.Err("GUI.FTPControl.buttonBrowseLocalFolder_Click", null, ex);
			}
		}

		/// <summary>Handles the <B>CheckedChanged</B> event of the <see cref="System.Windows.Forms.CheckBox">CheckBox</see> <B>checkBoxAnonymous</B>.</summary>
		/// <param name="sender"> The control that caused this event</param>
		/// <param name="e"> Event arguments</param>
		private void checkBoxAnonymous_CheckedChanged(object sender, System.EventArgs e)
		{
			// Reacts only to the user; when FTPLogic sets the box, the flag skips this so loaded
			// values stay.
			if(m_bProcessingLogic == false)
			{
				//anonymous is checked
				if(checkBoxAnonymous.Checked)
				{
					textBoxProjectUsername.Text		= CoreLoc.Translated.FTPMsgAnonymous;
					textBoxProjectUsername.Enabled	= false;
					checkBoxRemember.Enabled		= false;
					// Forcing remember on raises checkBoxRemember's handler, which enables the
					// password box for the email address.
					checkBoxRemember.Checked		= true;
					labelProjectPassword.Text		= CoreLoc.Translated.FTPMsgEmail;
					textBoxProjectPassword.Text		= "";
				}
				//anonymous is unchecked
				else
				{
					textBoxProjectUsername.Text		= "";
					textBoxProjectUsername.Enabled	= true;
					checkBoxRemember.Enabled		= true;
					// Clearing remember raises its handler, which empties and disables the
					// password box.
					checkBoxRemember.Checked		= false;
					labelProjectPassword.Text		= CoreLoc.Translated.LabelPermissionsPassword;
					textBoxProjectPassword.Text		= "";
				}
			}
		}

		/// <summary>Handles the <B>CheckedChanged</B> event of the <see cref="System.Windows.Forms.CheckBox">CheckBox</see> <B>checkBoxRemember</B>.</summary>
		/// <param name="sender"> The control that caused this event</param>
		/// <param name="e"> Event arguments</param>
		private void checkBoxRemember_CheckedChanged(object sender, System.EventArgs e)
		{
			// Reacts only to the user, like the anonymous box.
			if(m_bProcessingLogic == false)
			{
				//password is not remembered
				if(!checkBoxRemember.Checked)
				{
					// Unchecking clears the box; the project's in-memory Pass stays, but
					// buttonProjectSave then leaves it unchanged and SerializeOut stops writing
					// it.
					textBoxProjectPassword.Text = "";
					textBoxProjectPassword.Enabled = false;
				}
				//password is remembered
				else
				{
					textBoxProjectPassword.Enabled = true;
				}
			}
		}

		/// <summary>Handles the <B>Click</B> event of the <see cref="System.Windows.Forms.Button"> Button</see> <B>buttonServerSave</B>.</summary>
		/// <param name="sender"> The control that caused this event</param>
		/// <param name="e"> Event arguments</param>
		private void buttonServerSave_Click(object sender, System.EventArgs e)
		{
			//edit box is empty
			if(comboBoxServerName.Text == "" ||	textBoxURL.Text == "" || textBoxPort.Text == ""
				|| !int.TryParse(textBoxPort.Text, out int iPort))
			{
				PushbuttonPub.MsgBox(this.ParentForm.Handle, CoreLoc.Translated.MSG_ERR_FTP_INVALID_SERVER_INFO);
				return;
			}

			string sValidateName = comboBoxServerName.Text;
			// Characters that cannot appear in a Windows file name are refused because the name
			// becomes the XML file name.
			if(sValidateName.IndexOfAny(@"\/*?""<>|".ToCharArray()) > -1)
			{
				PushbuttonPub.MsgBox(this.ParentForm.Handle, CoreLoc.Translated.MSG_ERR_FTP_INVALID_XML_FILENAME);
				return;
			}

			//validate if the new name is unique
			foreach(Server oServer in treeViewFTP.Nodes)
			{
				//don't compare current server with itself, test the name that's been edited
				if(oServer != m_oCurrentServer && oServer.Name.ToLower() == comboBoxServerName.Text.ToLower())
				{
					PushbuttonPub.MsgBox(this.ParentForm.Handle, CoreLoc.Translated.MSG_ERR_FTP_UNIQUE_SERVER_NAME);
					return;
				}
			}

			//new server
			if(m_oCurrentServer == null)
			{
				// A new server is added to both lists, flagged for writing, and the state set to
				// NewProject so FTPLogic below opens the project fields.
				m_oCurrentServer = new Server();
				m_oCurrentServer.Name = comboBoxServerName.Text;
				comboBoxServerName.Items.Add(m_oCurrentServer);
				treeViewFTP.Nodes.Add(m_oCurrentServer);
			
				m_oState = FTPStateMachine.NewProject;
				m_oCurrentServer.Modified = true;
			}
			//old server
			else
			{
				// On a rename the old file is deleted, because SerializeOut writes under the new
				// name and would otherwise leave the old file behind.
				if(m_oCurrentServer.Name != comboBoxServerName.Text)
				{
					//if server name is modified, delete the physical file
					try
					{
						string sFileName = this.m_sTemplateFolder + "\\" + m_oCurrentServer.Name +".xml";
						if(File.Exists(sFileName))
						{
							File.Delete(sFileName);
						}
					}
					catch(Exception ex)
					{
						m_oLog.Err("GUI.FTPControl.buttonServerSave", null, ex);
					}

					m_oCurrentServer.Modified = true;
				}

				//modifying server name
				if(this.comboBoxServerName.SelectedIndex == -1)
				{
					//modify server name
					comboBoxServerName.Items.Remove(m_oCurrentServer);
					m_oCurrentServer.Name = comboBoxServerName.Text;
					comboBoxServerName.Items.Add(m_oCurrentServer);
				}
			}

			//delete "ftp://" from URL
			if(textBoxURL.Text.Length > 6 && textBoxURL.Text.ToLower().StartsWith("ftp://"))
			{
				textBoxURL.Text = textBoxURL.Text.Substring(6);
			}
			// Each field marks the server Modified only when it really changed, so unchanged
			// servers are not rewritten.
			if(m_oCurrentServer.URL != textBoxURL.Text)
			{
				m_oCurrentServer.URL = textBoxURL.Text;
				m_oCurrentServer.Modified = true;
			}

			if(m_oCurrentServer.Port != iPort)
			{
				m_oCurrentServer.Port = iPort;
				m_oCurrentServer.Modified = true;
			}

			// Runs the state set above: NewProject for a new server, while for an existing server
			// the state is usually WaitingForSelection and nothing changes. SerializeOut then
			// writes the flagged servers.
			FTPLogic();
			SerializeOut();
		}

		/// <summary>Handles the Click event of the buttonProjectSave Control.</summary>
		/// <param name="sender"> The control that called this event</param>
		/// <param name="e"> Event arguments</param>
		private void buttonProjectSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				//edit box is empty
				if(comboBoxProjectName.Text == "" || textBoxLocalFolder.Text == "" ||
					textBoxProjectUsername.Text == "" || (checkBoxRemember.Checked && textBoxProjectPassword.Text == ""))
				{
					PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_FTP_INVALID_PROJECT_INFO);
					if(m_oCurrentProject != null)
						m_oCurrentProject.Valid = false;
					return;
				}
				//validate if the new name is unique
				foreach(Project oProject in m_oCurrentServer.Nodes)
				{
					//don't compare current project with itself, test the name that's been edited
					if(oProject != m_oCurrentProject && oProject.Name == comboBoxProjectName.Text)
					{
						PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_FTP_UNIQUE_PROJECT_NAME);
						return;
					}
				}

				//new project
				if(m_oCurrentProject == null)
				{
					// A new project is added under the current server, which is expanded so the
					// new node shows, and the server is flagged for writing.
					m_oCurrentProject = new Project();
					m_oCurrentProject.Name = comboBoxProjectName.Text;
					m_oCurrentServer.Nodes.Add(m_oCurrentProject);
					m_oCurrentServer.Expand();
					comboBoxProjectName.Items.Add(m_oCurrentProject);
					m_oCurrentServer.Modified = true;
				}
				//old project
				else
				{
					//modifying project name
					if(this.comboBoxProjectName.SelectedIndex == -1)
					{
						//modify project name
						comboBoxProjectName.Items.Remove(m_oCurrentProject);
						if(comboBoxProjectName.Text != null && comboBoxProjectName.Text != "")
						{
							m_oCurrentProject.Name = comboBoxProjectName.Text;
							m_oCurrentServer.Modified = true;
						}
						comboBoxProjectName.Items.Add(m_oCurrentProject);
					}
				}
				
				if(m_oCurrentProject.RemoteDir != textBoxRemoteDir.Text)
				{
					m_oCurrentProject.RemoteDir = textBoxRemoteDir.Text;
					m_oCurrentServer.Modified = true;
				}

				if(m_oCurrentProject.LocalFolder != textBoxLocalFolder.Text)
				{
					m_oCurrentProject.LocalFolder = textBoxLocalFolder.Text;
					m_oCurrentServer.Modified = true;
				}
				
				if(m_oCurrentProject.User != textBoxProjectUsername.Text)
				{
					m_oCurrentProject.User = textBoxProjectUsername.Text;
					m_oCurrentServer.Modified = true;
				}

				//remeberPass? old(true) new(false) old/new password is different
				if(m_oCurrentProject.RememberPass != checkBoxRemember.Checked)
				{
					m_oCurrentProject.RememberPass = checkBoxRemember.Checked;
					m_oCurrentServer.Modified = true;
				}

				//remember password
				if(m_oCurrentProject.RememberPass && m_oCurrentProject.Pass != textBoxProjectPassword.Text)
				{
					m_oCurrentProject.Pass = textBoxProjectPassword.Text;
					m_oCurrentServer.Modified = true;
				}

				if(m_oCurrentProject.Anonymous != checkBoxAnonymous.Checked)
				{
					m_oCurrentProject.Anonymous = checkBoxAnonymous.Checked;
					m_oCurrentServer.Modified = true;
				}

				if(m_oCurrentProject.Plot != checkBoxPlotCurrent.Checked)
				{
					m_oCurrentProject.Plot = checkBoxPlotCurrent.Checked;
					m_oCurrentServer.Modified = true;
				}

				if(m_oCurrentProject.Upload != checkBoxAutomaticUpload.Checked)
				{
					m_oCurrentProject.Upload = checkBoxAutomaticUpload.Checked;
					m_oCurrentServer.Modified = true;
				}

				// Reaching here means all checks passed; ValidProject enables the OK button
				// through OnButtonValid before the file is written.
				m_oCurrentProject.Valid = true;
				m_oState = FTPStateMachine.ValidProject;
				FTPLogic();
				SerializeOut();
			}
			catch(Exception ex)
			{
				m_oLog.Err("GUI.FTPControl.buttonProjectSave()", null, ex);
			}
		}

		/// <summary>Handles the Click event of the buttonServerNew Control.</summary>
		/// <param name="sender"> The control that called this event</param>
		/// <param name="e"> Event arguments</param>
		private void buttonServerNew_Click(object sender, System.EventArgs e)
		{
			// Clears the form for a server that is not yet saved; the tree keeps its servers.
			m_oState = FTPStateMachine.NewServer;
			FTPLogic();
		}

		/// <summary>Handles the Click event of the buttonProjectNew Control.</summary>
		/// <param name="sender"> The control that called this event</param>
		/// <param name="e"> Event arguments</param>
		private void buttonProjectNew_Click(object sender, System.EventArgs e)
		{
			// Keeps the current server and clears the project fields for a new project.
			m_oState = FTPStateMachine.NewProject;
			FTPLogic();
		}

		/// <summary>Handles the AfterSelect event of the treeViewFTP Control.</summary>
		/// <param name="sender"> The control that called this event</param>
		/// <param name="e"> Event arguments</param>
		private void treeViewFTP_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Ignored while FTPLogic sets the selection itself.
			if(this.m_bProcessingLogic == false)
			{
				//server node is selected, valid server info
				if(treeViewFTP.SelectedNode.GetType() == typeof(Server))
				{
					m_oCurrentServer = (Server)treeViewFTP.SelectedNode;
					m_oCurrentProject = null;
					m_oState = FTPStateMachine.SelectServer;
					FTPLogic();
				}
				else if(treeViewFTP.SelectedNode.GetType() == typeof(Project))
				{
					m_oCurrentProject = (Project)treeViewFTP.SelectedNode;
					Server oParentServer = (Server)m_oCurrentProject.Parent;
					// A project under another server goes through SelectServer to refill the
					// server fields and project combo; m_oCurrentProject is already set, so that
					// project stays chosen.
					if(oParentServer != m_oCurrentServer)
					{
						m_oCurrentServer = oParentServer;
						m_oState = FTPStateMachine.SelectServer;
						FTPLogic();
					}
					else
					{
						m_oState = FTPStateMachine.SelectProject;
						FTPLogic();
					}
				}
			}
		}

		private void treeViewFTP_DoubleClick(object sender, System.EventArgs e)
		{
			// Only a double-click on a project node asks the host to send; server nodes do
			// nothing.
			if(treeViewFTP.SelectedNode != null && treeViewFTP.SelectedNode.GetType() == typeof(Project) && OnSend != null)
			   OnSend();		
		}

		/// <summary>Handles the SelectedIndexChanged event of the comboBoxServerName Control.</summary>
		/// <param name="sender"> The control that called this event</param>
		/// <param name="e"> Event arguments</param>
		private void comboBoxServerName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				if(this.m_bProcessingLogic == false)
				{
					// When the index becomes -1 the item is null, so SelectServer does nothing and
					// a later save treats the typed name as a new server.
					m_oCurrentServer = (Server)this.comboBoxServerName.SelectedItem;
					m_oCurrentProject = null;
					m_oState = FTPStateMachine.SelectServer;
					FTPLogic();
				}
			}
			catch(Exception ex)
			{
				m_oLog.Err("GUI.FTPControl.comboBoxServerName_SelectedIndexChanged()", null, ex);
			}
		}

		/// <summary>Handles the SelectedIndexChanged event of the comboBoxProjectName Control.</summary>
		/// <param name="sender"> The control that called this event</param>
		/// <param name="e"> Event arguments</param>
		private void comboBoxProjectName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.m_bProcessingLogic == false)
			{
				// A null item leaves no current project, so SelectProject does nothing and the
				// next save creates a new project.
				m_oCurrentProject = (Project)this.comboBoxProjectName.SelectedItem;
				m_oState = FTPStateMachine.SelectProject;
				FTPLogic();
			}
		}


		#endregion

		#region Event Processing delete

		private void treeViewFTP_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			//delete a server or project
			if(e.KeyCode == Keys.Delete)
			{
				e.Handled = true;

				if(treeViewFTP.SelectedNode != null)
				{
					//delete a server
					if(treeViewFTP.SelectedNode.GetType() == typeof(Server))
					{
						Server oServer = (Server)treeViewFTP.SelectedNode;
						
						// Deletion happens only after the user confirms with Yes.
						DialogResult oResult = MessageBox.Show(this, string.Format(CoreLoc.Translated.FTPQuestionAreYouSureYouWantToDelete, oServer.Name), CoreLoc.Translated.FTPQuestionDeleteTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
						
						if(oResult == DialogResult.Yes)
						{
							// DeleteServer acts on m_oCurrentServer, which is set here to the
							// selected node.
							m_oCurrentServer = oServer;
							m_oState = FTPStateMachine.DeleteServer;
							FTPLogic();
						}
					}
					//delete a project
					else if(treeViewFTP.SelectedNode.GetType() == typeof(Project))
					{
						Project oProject = (Project)treeViewFTP.SelectedNode;
						Server oServer = (Server)oProject.Parent;

						DialogResult oResult = MessageBox.Show(this, string.Format(CoreLoc.Translated.FTPQuestionAreYouSurePermDelete, oProject.Name, oServer.Name), CoreLoc.Translated.FTPQuestionDeleteTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
						if(oResult == DialogResult.Yes)
						{
							// DeleteProject acts on the current project and server, which are set
							// here to the selected node and its parent.
							m_oCurrentProject = oProject;
							m_oCurrentServer = oServer;
							m_oState = FTPStateMachine.DeleteProject;
							FTPLogic();
						}
					}
				}
			}
			else
			{
				e.Handled = false;
			}
		}

		#endregion

		#endregion

		#region // Winform Designer generated code

		/// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FTPControl));
			this.treeViewFTP = new System.Windows.Forms.TreeView();
			this.groupBoxServer = new System.Windows.Forms.GroupBox();
			this.buttonBrowseTemplateFolder = new System.Windows.Forms.Button();
			this.labelTemplateDirectory = new System.Windows.Forms.Label();
			this.buttonServerSave = new System.Windows.Forms.Button();
			this.buttonServerNew = new System.Windows.Forms.Button();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.labelPort = new System.Windows.Forms.Label();
			this.textBoxURL = new System.Windows.Forms.TextBox();
			this.comboBoxServerName = new System.Windows.Forms.ComboBox();
			this.labelURL = new System.Windows.Forms.Label();
			this.labelServerName = new System.Windows.Forms.Label();
			this.groupBoxProject = new System.Windows.Forms.GroupBox();
			this.checkBoxRemember = new System.Windows.Forms.CheckBox();
			this.checkBoxAnonymous = new System.Windows.Forms.CheckBox();
			this.buttonProjectSave = new System.Windows.Forms.Button();
			this.buttonProjectNew = new System.Windows.Forms.Button();
			this.buttonBrowseLocalFolder = new System.Windows.Forms.Button();
			this.textBoxLocalFolder = new System.Windows.Forms.TextBox();
			this.labelLocalDirectory = new System.Windows.Forms.Label();
			this.checkBoxAutomaticUpload = new System.Windows.Forms.CheckBox();
			this.checkBoxPlotCurrent = new System.Windows.Forms.CheckBox();
			this.textBoxRemoteDir = new System.Windows.Forms.TextBox();
			this.comboBoxProjectName = new System.Windows.Forms.ComboBox();
			this.textBoxProjectPassword = new System.Windows.Forms.TextBox();
			this.textBoxProjectUsername = new System.Windows.Forms.TextBox();
			this.labelProjectPassword = new System.Windows.Forms.Label();
			this.labelProjectUsername = new System.Windows.Forms.Label();
			this.labelRemoteDir = new System.Windows.Forms.Label();
			this.labelProjectName = new System.Windows.Forms.Label();
			this.toolTipFolderPreview = new System.Windows.Forms.ToolTip(this.components);
			this.labelFTPSites = new System.Windows.Forms.Label();
			this.folderBrowserDialog = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog();
			this.groupBoxServer.SuspendLayout();
			this.groupBoxProject.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeViewFTP
			// 
			resources.ApplyResources(this.treeViewFTP, "treeViewFTP");
			this.treeViewFTP.Name = "treeViewFTP";
			this.treeViewFTP.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFTP_AfterSelect);
			this.treeViewFTP.DoubleClick += new System.EventHandler(this.treeViewFTP_DoubleClick);
			this.treeViewFTP.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewFTP_KeyDown);
			// 
			// groupBoxServer
			// 
			this.groupBoxServer.Controls.Add(this.buttonBrowseTemplateFolder);
			this.groupBoxServer.Controls.Add(this.labelTemplateDirectory);
			this.groupBoxServer.Controls.Add(this.buttonServerSave);
			this.groupBoxServer.Controls.Add(this.buttonServerNew);
			this.groupBoxServer.Controls.Add(this.textBoxPort);
			this.groupBoxServer.Controls.Add(this.labelPort);
			this.groupBoxServer.Controls.Add(this.textBoxURL);
			this.groupBoxServer.Controls.Add(this.comboBoxServerName);
			this.groupBoxServer.Controls.Add(this.labelURL);
			this.groupBoxServer.Controls.Add(this.labelServerName);
			resources.ApplyResources(this.groupBoxServer, "groupBoxServer");
			this.groupBoxServer.Name = "groupBoxServer";
			this.groupBoxServer.TabStop = false;
			// 
			// buttonBrowseTemplateFolder
			// 
			resources.ApplyResources(this.buttonBrowseTemplateFolder, "buttonBrowseTemplateFolder");
			this.buttonBrowseTemplateFolder.Name = "buttonBrowseTemplateFolder";
			this.buttonBrowseTemplateFolder.Click += new System.EventHandler(this.buttonBrowseTemplateFolder_Click);
			// 
			// labelTemplateDirectory
			// 
			resources.ApplyResources(this.labelTemplateDirectory, "labelTemplateDirectory");
			this.labelTemplateDirectory.Name = "labelTemplateDirectory";
			// 
			// buttonServerSave
			// 
			resources.ApplyResources(this.buttonServerSave, "buttonServerSave");
			this.buttonServerSave.Name = "buttonServerSave";
			this.buttonServerSave.Click += new System.EventHandler(this.buttonServerSave_Click);
			// 
			// buttonServerNew
			// 
			resources.ApplyResources(this.buttonServerNew, "buttonServerNew");
			this.buttonServerNew.Name = "buttonServerNew";
			this.buttonServerNew.Click += new System.EventHandler(this.buttonServerNew_Click);
			// 
			// textBoxPort
			// 
			resources.ApplyResources(this.textBoxPort, "textBoxPort");
			this.textBoxPort.Name = "textBoxPort";
			this.textBoxPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPort_KeyPress);
			// 
			// labelPort
			// 
			resources.ApplyResources(this.labelPort, "labelPort");
			this.labelPort.Name = "labelPort";
			// 
			// textBoxURL
			// 
			resources.ApplyResources(this.textBoxURL, "textBoxURL");
			this.textBoxURL.Name = "textBoxURL";
			this.textBoxURL.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxURL_KeyPress);
			// 
			// comboBoxServerName
			// 
			resources.ApplyResources(this.comboBoxServerName, "comboBoxServerName");
			this.comboBoxServerName.Name = "comboBoxServerName";
			this.comboBoxServerName.SelectedIndexChanged += new System.EventHandler(this.comboBoxServerName_SelectedIndexChanged);
			this.comboBoxServerName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxServerName_KeyPress);
			// 
			// labelURL
			// 
			resources.ApplyResources(this.labelURL, "labelURL");
			this.labelURL.Name = "labelURL";
			// 
			// labelServerName
			// 
			resources.ApplyResources(this.labelServerName, "labelServerName");
			this.labelServerName.Name = "labelServerName";
			// 
			// groupBoxProject
			// 
			this.groupBoxProject.Controls.Add(this.checkBoxRemember);
			this.groupBoxProject.Controls.Add(this.checkBoxAnonymous);
			this.groupBoxProject.Controls.Add(this.buttonProjectSave);
			this.groupBoxProject.Controls.Add(this.buttonProjectNew);
			this.groupBoxProject.Controls.Add(this.buttonBrowseLocalFolder);
			this.groupBoxProject.Controls.Add(this.textBoxLocalFolder);
			this.groupBoxProject.Controls.Add(this.labelLocalDirectory);
			this.groupBoxProject.Controls.Add(this.checkBoxAutomaticUpload);
			this.groupBoxProject.Controls.Add(this.checkBoxPlotCurrent);
			this.groupBoxProject.Controls.Add(this.textBoxRemoteDir);
			this.groupBoxProject.Controls.Add(this.comboBoxProjectName);
			this.groupBoxProject.Controls.Add(this.textBoxProjectPassword);
			this.groupBoxProject.Controls.Add(this.textBoxProjectUsername);
			this.groupBoxProject.Controls.Add(this.labelProjectPassword);
			this.groupBoxProject.Controls.Add(this.labelProjectUsername);
			this.groupBoxProject.Controls.Add(this.labelRemoteDir);
			this.groupBoxProject.Controls.Add(this.labelProjectName);
			resources.ApplyResources(this.groupBoxProject, "groupBoxProject");
			this.groupBoxProject.Name = "groupBoxProject";
			this.groupBoxProject.TabStop = false;
			// 
			// checkBoxRemember
			// 
			resources.ApplyResources(this.checkBoxRemember, "checkBoxRemember");
			this.checkBoxRemember.Name = "checkBoxRemember";
			this.checkBoxRemember.CheckedChanged += new System.EventHandler(this.checkBoxRemember_CheckedChanged);
			// 
			// checkBoxAnonymous
			// 
			resources.ApplyResources(this.checkBoxAnonymous, "checkBoxAnonymous");
			this.checkBoxAnonymous.Name = "checkBoxAnonymous";
			this.checkBoxAnonymous.CheckedChanged += new System.EventHandler(this.checkBoxAnonymous_CheckedChanged);
			// 
			// buttonProjectSave
			// 
			resources.ApplyResources(this.buttonProjectSave, "buttonProjectSave");
			this.buttonProjectSave.Name = "buttonProjectSave";
			this.buttonProjectSave.Click += new System.EventHandler(this.buttonProjectSave_Click);
			// 
			// buttonProjectNew
			// 
			resources.ApplyResources(this.buttonProjectNew, "buttonProjectNew");
			this.buttonProjectNew.Name = "buttonProjectNew";
			this.buttonProjectNew.Click += new System.EventHandler(this.buttonProjectNew_Click);
			// 
			// buttonBrowseLocalFolder
			// 
			resources.ApplyResources(this.buttonBrowseLocalFolder, "buttonBrowseLocalFolder");
			this.buttonBrowseLocalFolder.Name = "buttonBrowseLocalFolder";
			this.buttonBrowseLocalFolder.Click += new System.EventHandler(this.buttonBrowseLocalFolder_Click);
			// 
			// textBoxLocalFolder
			// 
			resources.ApplyResources(this.textBoxLocalFolder, "textBoxLocalFolder");
			this.textBoxLocalFolder.Name = "textBoxLocalFolder";
			// 
			// labelLocalDirectory
			// 
			resources.ApplyResources(this.labelLocalDirectory, "labelLocalDirectory");
			this.labelLocalDirectory.Name = "labelLocalDirectory";
			// 
			// checkBoxAutomaticUpload
			// 
			resources.ApplyResources(this.checkBoxAutomaticUpload, "checkBoxAutomaticUpload");
			this.checkBoxAutomaticUpload.Name = "checkBoxAutomaticUpload";
			// 
			// checkBoxPlotCurrent
			// 
			resources.ApplyResources(this.checkBoxPlotCurrent, "checkBoxPlotCurrent");
			this.checkBoxPlotCurrent.Name = "checkBoxPlotCurrent";
			this.checkBoxPlotCurrent.CheckedChanged += new System.EventHandler(this.checkBoxPlotCurrent_CheckedChanged);
			// 
			// textBoxRemoteDir
			// 
			resources.ApplyResources(this.textBoxRemoteDir, "textBoxRemoteDir");
			this.textBoxRemoteDir.Name = "textBoxRemoteDir";
			// 
			// comboBoxProjectName
			// 
			resources.ApplyResources(this.comboBoxProjectName, "comboBoxProjectName");
			this.comboBoxProjectName.Name = "comboBoxProjectName";
			this.comboBoxProjectName.SelectedIndexChanged += new System.EventHandler(this.comboBoxProjectName_SelectedIndexChanged);
			// 
			// textBoxProjectPassword
			// 
			resources.ApplyResources(this.textBoxProjectPassword, "textBoxProjectPassword");
			this.textBoxProjectPassword.Name = "textBoxProjectPassword";
			this.textBoxProjectPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxProjectPassword_KeyPress);
			// 
			// textBoxProjectUsername
			// 
			resources.ApplyResources(this.textBoxProjectUsername, "textBoxProjectUsername");
			this.textBoxProjectUsername.Name = "textBoxProjectUsername";
			this.textBoxProjectUsername.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxProjectPassword_KeyPress);
			// 
			// labelProjectPassword
			// 
			resources.ApplyResources(this.labelProjectPassword, "labelProjectPassword");
			this.labelProjectPassword.Name = "labelProjectPassword";
			// 
			// labelProjectUsername
			// 
			resources.ApplyResources(this.labelProjectUsername, "labelProjectUsername");
			this.labelProjectUsername.Name = "labelProjectUsername";
			// 
			// labelRemoteDir
			// 
			resources.ApplyResources(this.labelRemoteDir, "labelRemoteDir");
			this.labelRemoteDir.Name = "labelRemoteDir";
			// 
			// labelProjectName
			// 
			resources.ApplyResources(this.labelProjectName, "labelProjectName");
			this.labelProjectName.Name = "labelProjectName";
			// 
			// labelFTPSites
			// 
			resources.ApplyResources(this.labelFTPSites, "labelFTPSites");
			this.labelFTPSites.Name = "labelFTPSites";
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
			// 
			// FTPControl
			// 
			this.Controls.Add(this.labelFTPSites);
			this.Controls.Add(this.groupBoxProject);
			this.Controls.Add(this.groupBoxServer);
			this.Controls.Add(this.treeViewFTP);
			resources.ApplyResources(this, "$this");
			this.Name = "FTPControl";
			this.Load += new System.EventHandler(this.FTPControl_Load);
			this.groupBoxServer.ResumeLayout(false);
			this.groupBoxServer.PerformLayout();
			this.groupBoxProject.ResumeLayout(false);
			this.groupBoxProject.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region OnOk

		/// <summary>Saves current project.</summary>
		public void OnOk()
		{
			// Reuses the Project Save handler, so confirming the dialog saves the form's current
			// project.
			buttonProjectSave_Click(null, null);
			// Without both a current server and project, DialogResult None keeps the host dialog
			// open.
			if(m_oCurrentServer == null || m_oCurrentProject == null)
			{
				this.ParentForm.DialogResult = System.Windows.Forms.DialogResult.None;
			}
		}

		#endregion
		#region OnHelp

		/// <summary>Shows help topic.</summary>
		public void OnHelp()
		{
			PushbuttonPub.ShowHelp(null, 530);
		}

		#endregion
		#region GetButtonText

		/// <summary>Gets the text info for button.</summary>
		public string GetButtonText()
		{
			return CoreLoc.Translated.FTPMsgButtonText;
		}

		#endregion

		#region Start

		/// <summary>Prepares the application for upload.</summary>
		public bool Start(IntPtr pHwnd, int pPDFCount)
		{
			// No upload can be prepared without a selected server and project.
			if(m_oCurrentServer == null || m_oCurrentProject == null)
				return false;

			try
			{
				// Manifests go in an FTP subfolder of the temp path, created on first use.
				string sTemp = System.IO.Path.GetTempPath() + "\\" + "Mirilix Software" + "\\" + "FTP\\";
				if(!System.IO.Directory.Exists(sTemp))
				{
					System.IO.Directory.CreateDirectory(sTemp);
				}

				int i = 0;

				do
				{
					// The name is a yyyy-MM-dd-HHmmss timestamp; if stem.xml exists, stem1.xml,
					// stem2.xml and so on are tried until a free name is found.
					m_sManifest = sTemp + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + (i == 0 ? "" : i.ToString()) + ".xml";
					i++;
				} while(File.Exists(m_sManifest));
				
				m_oXmlWriter = new XmlTextWriter(new StreamWriter(m_sManifest, false, Encoding.UTF8));
				m_oXmlWriter.Formatting = System.Xml.Formatting.Indented;
				m_oXmlWriter.Indentation = 2;
				m_oXmlWriter.WriteStartDocument();
				// The root element is left open so entries can be written through XmlDataFile;
				// Submit or Cancel closes it.
				m_oXmlWriter.WriteStartElement("ftpManifest");
				return true;
			}
			catch(Exception ex)
			{
				m_oLog.Err("GUI.FTPControl.Start", null, ex);
				// Null tells Submit and Cancel that no manifest is open.
				m_oXmlWriter = null;
				return false;
			}
		}
		#endregion
		#region Submit

		/// <summary>Starts the uploading process.</summary>
		public bool Submit(IntPtr pHwnd)
		{
			try
			{
				//could not create manifest
				if(m_oXmlWriter == null)
				{
					return false;
				}

				//complete manifest
				m_oXmlWriter.WriteEndElement();
				m_oXmlWriter.WriteEndDocument();
				m_oXmlWriter.Close();

				// See if any of our supported products are installed.
				string strRegistry = "";
				PushbuttonPub pushButtonPub = new PushbuttonPub();
				// Installed plugins are checked in a fixed order and the first found picks the
				// registry subkey; several checks map to the same subkey.
				if (pushButtonPub.IsPluginInstalled("AutoCAD17"))
				{
					strRegistry = REG_APP_BASE + "AutoCAD";
					PushbuttonPub.log.Log("Using AutoCAD17");
				}
				else if (pushButtonPub.IsPluginInstalled("AutoCAD16"))
				{
					strRegistry = REG_APP_BASE + "AutoCAD";
					PushbuttonPub.log.Log("Using AutoCAD16");
				}
				else if (pushButtonPub.IsPluginInstalled("AutoCAD15"))
				{
					strRegistry = REG_APP_BASE + "AutoCAD";
					PushbuttonPub.log.Log("Using AutoCAD15");
				}
				else if (pushButtonPub.IsPluginInstalled("SolidWorks"))
				{
					strRegistry = REG_APP_BASE + "SolidWorks";
					PushbuttonPub.log.Log("Using SolidWorks");
				}
				else if (pushButtonPub.IsPluginInstalled("Word"))
				{
					strRegistry = REG_APP_BASE + "Office";
					PushbuttonPub.log.Log("Using Office");
				}

				if (strRegistry != "")
				{
					// The client path is read from LocalMachine under the chosen subkey.
					IBBRegistryKey rk = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(strRegistry);
					String strFTPTransferApp = (String)rk.GetValue(KEY_FTP_CLIENT);
					rk.Close();

					System.Diagnostics.Process proc = new System.Diagnostics.Process();
					proc.StartInfo.FileName = strFTPTransferApp;
					// Quotes in names are escaped with a backslash, so a server named My "A" is
					// passed as server="My \"A\"".
					proc.StartInfo.Arguments = "server=\"" + m_oCurrentServer.Name.Replace("\"", "\\\"")
						+ "\" project=\"" + m_oCurrentProject.Name.Replace("\"", "\\\"")
						+ "\" manifest=\"" + (m_sManifest != null ? m_sManifest : "") + "\"";
					// With shell execution the stored value is started as the shell opens it; the
					// method does not wait for it.
					proc.StartInfo.UseShellExecute = true;
					proc.Start();

					return true;
				}

				// When no listed plugin is installed nothing is started, false is returned, and
				// the manifest file stays in the temp folder.
				return false;
			}
			catch(Exception ex)
			{
				m_oLog.Err("GUI.FTPControl.Start", null, ex);
				return false;
			}
		}
		#endregion
		#region Cancel

		/// <summary>Cancels the uploading process.</summary>
		public bool Cancel(IntPtr pHwnd, bool pError)
		{
			try
			{
				//could not create manifest
				if(m_oXmlWriter == null)
				{
					return false;
				}

				//complete manifest
				m_oXmlWriter.WriteEndElement();
				m_oXmlWriter.WriteEndDocument();
				m_oXmlWriter.Close();
				return true;
			}
			catch(Exception ex)
			{
				m_oLog.Err("GUI.FTPControl.Cancel", null, ex);
				return false;
			}
			finally
			{
				//delete the manifest
				try
				{
					// Runs on every path, even when no writer was open; File.Exists returns false
					// for a null path, and delete errors are ignored.
					if(File.Exists(m_sManifest))
					{
						File.Delete(m_sManifest);
					}
				}
				catch(Exception)
				{
				}
			}
		}
		#endregion

		#region UpdateButtons

		/// <summary>The top-most form will call this method when the user select the right TabPage. This method check if some project is selected and the validation of the UI</summary>
		public void Switch()
		{
			//the node already exists
			if(this.m_oCurrentProject != null)
			{
				// Tells the host whether to enable its action button, using the Valid flag last
				// set by FTPLogic or Project Save, or false when no project is chosen.
				if(OnButtonValid != null)
					OnButtonValid(this.m_oCurrentProject.Valid);
			}
			else
			{
				if(OnButtonValid != null)
					OnButtonValid(false);
			}
		}

		#endregion

		#region ETC

		/// <summary>
		/// The open manifest writer between Start and Submit/Cancel, or null.
		/// </summary>
		public XmlTextWriter XmlDataFile
		{
			get
			{
				return m_oXmlWriter;
			}
		}
		
		public bool OpenInViewer
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The current project's local folder, or null when none is chosen.
		/// </summary>
		public string OrderTempDir
		{
			get
			{
				if(m_oCurrentProject == null)
					return null;
				return m_oCurrentProject.LocalFolder;
			}
		}

		/// <summary>
		/// Returns the current project's Plot flag, false when no project is chosen.
		/// </summary>
		public bool ProcessFiles
		{
			get
			{
				if(m_oCurrentProject == null)
					return false;
				return m_oCurrentProject.Plot;
			}
		}


		public bool PDFOnly
		{
			get{return false;}
		}

		/// <summary>Raised when the validity of the current project changes.</summary>
		public event OnButtonValidDelegate OnButtonValid;

		/// <summary>Raised when a project is chosen for sending.</summary>
		public event OnSendDelegate OnSend;

		#endregion

		#region External Methods

		/// <summary>Checks if a <see cref="SDK.GUI.Express.FTPControl.Server"/> exists and sets it as current. If it doesn't exists it returns null.</summary>
		/// <returns>The Server object that matches the passed server name, null if it doesn't exist.</returns>
		public FTPControl.Server GetServer(string pServerName)
		{
			// Server names are compared case-sensitively here. A match becomes current and is
			// loaded into the form through SelectServer.
			foreach(Server oServer in treeViewFTP.Nodes)
			{
				if(oServer.Name == pServerName)
				{
					m_oCurrentServer = oServer;
					// A current project from another server is dropped so SelectServer picks this
					// server's first project instead.
					if(m_oCurrentProject != null && m_oCurrentProject.Parent != oServer)
						m_oCurrentProject = null;
					m_oState = FTPStateMachine.SelectServer;
					FTPLogic();
					return oServer;
				}
			}
			return null;
		}

		/// <summary>Checks if a <see cref="SDK.GUI.Express.FTPControl.Project"/> exists and sets it as current. If it doesn't exists it returns null.</summary>
		/// <returns>The Project object that matches the passed server and project name, null if it doesn't exist.</returns>
		public FTPControl.Project GetProject(string pServerName, string pProjectName)
		{
			// Selecting the server first may load its first project; a matching project then
			// replaces it. When no project matches, the server stays selected with that first
			// project and null is returned.
			Server oServer = GetServer(pServerName);
			if(oServer == null)
				return null;

			foreach(Project oProject in oServer.Nodes)
			{
				if(oProject.Name == pProjectName)
				{
					m_oCurrentProject = oProject;
					m_oState = FTPStateMachine.SelectProject;
					FTPLogic();
					return oProject;
				}
			}
			return null;
		}
		#endregion

		#region Properties

		/// <summary>Gets the current <see cref="SDK.GUI.Express.FTPControl.Server"/> object.</summary>
		public FTPControl.Server CurrentServer
		{
			get{return m_oCurrentServer;}
		}

		/// <summary>Gets the current <see cref="SDK.GUI.Express.FTPControl.Project"/> object.</summary>
		public FTPControl.Project CurrentProject
		{
			get{return m_oCurrentProject;}
		}

		/// <summary>Gets the current logger.</summary>
		public Mirilix.Core.Logger.ILogger Log
		{
			get{return m_oLog;}
			set{m_oLog = value;}
		}
		#endregion

		#region Custom Classes Server and Project

		/// <summary>This class is used by the FTPControl. This class inherit from System.Windows.Forms.TreeNode and added extra information about the server itself.</summary>
		public class Server : System.Windows.Forms.TreeNode
		{
			private string m_sName;
			private string m_sURL;
			private int m_iPort;
			private bool m_bModified;

			public Server(){}

			public string Name
			{
				get{return m_sName;}
				// The tree shows the name through a localized format, while ToString returns the
				// bare name for the combo box.
				set
				{
					m_sName = value;
					this.Text = String.Format(CoreLoc.Translated.FTPMsgServer, m_sName);
				}
			}

			public string URL
			{
				get{return m_sURL;}
				set{m_sURL = value;}
			}

			public int Port
			{
				get{return m_iPort;}
				set{m_iPort = value;}
			}

			/// <summary>
			/// Set whenever a saved field changes or a project is removed; SerializeOut writes only
			/// flagged servers.
			/// </summary>
			public bool Modified
			{
				get{return m_bModified;}
				set{m_bModified = value;}
			}

			/// <summary>Indicates the content of the Server</summary>
			public override string ToString()
			{
				return m_sName;
			}
		}

		/// <summary>This class is used by the FTPControl. This class inherit from System.Windows.Forms.TreeNode and added extra information about the project itself.</summary>
		public class Project : System.Windows.Forms.TreeNode
		{
			public Project(){}

			private string m_sName;
			public string Name
			{
				get{return m_sName;}
				// The tree text is the bare name, unlike Server's formatted text.
				set{Text = m_sName = value;}
			}

			private string m_sRemoteDir;
			public string RemoteDir
			{
				get{return m_sRemoteDir;}
				set{m_sRemoteDir = value;}
			}

			private string m_sLocalFolder;
			public string LocalFolder
			{
				get{return m_sLocalFolder;}
				set{m_sLocalFolder = value;}
			}

			private string m_sUser;
			public string User
			{
				get{return m_sUser;}
				set{m_sUser = value;}
			}

			/// <summary>
			/// Held as plain text in memory; only the XML file stores it encrypted.
			/// </summary>
			private string m_sPass;
			public string Pass
			{
				get{return m_sPass;}
				set{m_sPass = value;}
			}

			private bool m_bAnonymous;
			public bool Anonymous
			{
				get{return m_bAnonymous;}
				set{m_bAnonymous = value;}
			}

			private bool m_bPlot;
			public bool Plot
			{
				get{return m_bPlot;}
				set{m_bPlot = value;}
			}

			private bool m_bUpload;
			public bool Upload
			{
				get{return m_bUpload;}
				set{m_bUpload = value;}
			}

			/// <summary>
			/// Result of the last check in FTPLogic's SelectProject or in buttonProjectSave; Switch
			/// reports it to the host.
			/// </summary>
			private bool m_bValid;
			public bool Valid
			{
				get{return m_bValid;}
				set{m_bValid = value;}
			}

			private bool m_bRemember;
			public bool RememberPass
			{
				get{return m_bRemember;}
				set{m_bRemember = value;}
			}


			/// <summary>Indicates the content of the Project</summary>
			public override string ToString()
			{
				return m_sName;
			}
		}
		#endregion

		#region Localization

		private void comboBoxServerName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = false;
		}

		/// <summary>
		/// Digits and backspace are let through; any other typed character is dropped.
		/// </summary>
		private void textBoxPort_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//allow backspace
			if(e.KeyChar == 8)
			{
				e.Handled = false;
			}

			//allow digits
			else if(Char.IsDigit(e.KeyChar))
			{
				e.Handled = false;
			}
			//otherwise reject input
			else
			{
				e.Handled = true;
			}
		}

		/// <summary>Handles the KeyPress event of the textBoxURL control.</summary>
		/// <param name="sender"> The control that called this event</param>
		/// <param name="e"> Event arguments</param>
		private void textBoxURL_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter saves the server instead of adding a character; the handler is called with
			// null arguments, which it doesn't read.
			if(e.KeyChar == '\r')
			{
				e.Handled = true;
				buttonServerSave_Click(null, null);
			}
			else
			{
				e.Handled = false;
			}
		}

		/// <summary>Handles the KeyPress event of the textBoxProjectPassword control.</summary>
		/// <param name="sender"> The control that called this event</param>
		/// <param name="e"> Event arguments</param>
		private void textBoxProjectPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Also hooked to the username box, so Enter in either box saves the project.
			if(e.KeyChar == '\r')
			{
				e.Handled = true;
				buttonProjectSave_Click(null, null);
			}
			else
			{
				e.Handled = false;
			}
		}

		/// <summary>Handles the CheckChanged event of the CheckPlotCurrent control.</summary>
		/// <param name="sender"> The control that called this event</param>
		/// <param name="e"> Event arguments</param>
		private void checkBoxPlotCurrent_CheckedChanged(object sender, System.EventArgs e)
		{
			// Auto upload can be changed only when plotting is on; the checkbox keeps its value
			// while disabled.
			checkBoxAutomaticUpload.Enabled = checkBoxPlotCurrent.Checked;
		}
		
		/// <summary>Assigns the localized version of the literals to the proper control.</summary>
		private void LocalizeTextContent()
		{
			// Sets the control's text and the port label from the localized strings, over the
			// values from the resources.
			this.Text = CoreLoc.Translated.Text_EmailTempateNameForm;
			labelPort.Text = CoreLoc.Translated.LabelPort;
		}
		#endregion

	}//FTPControl
}
