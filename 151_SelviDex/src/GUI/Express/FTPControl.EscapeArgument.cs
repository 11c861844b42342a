/*
 * Lets the user keep FTP servers, each with named projects, saved as one XML file per server in a
 * folder whose path is stored in the current-user registry, and hands the chosen server and
 * project to an external FTP client. At load SerializeIn rebuilds the tree and server combo box
 * from those files; the save buttons mark a server Modified so SerializeOut rewrites only changed
 * files. Selections, creations and deletions set m_oState and call FTPLogic, which fills the form
 * while m_bProcessingLogic mutes control events. For the host, Start opens a manifest writer,
 * XmlDataFile exposes it, and then Submit launches the client or Cancel deletes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities; // WebUtil (194, in the core)
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.UI;
using Mirilix.Plugin.Localization;

using ILogger = Mirilix.Core.Logger.ILogger;
using HWnd = System.IntPtr;

namespace SelviDex.GUI.Express
{
    /// <summary>
    /// The tree view holds Server nodes at the top level with Project nodes as their children, and
    /// the two combo boxes hold those same node objects, so a node that is removed or renamed must
    /// be updated in both places.
    /// </summary>
    public class FTPControl : UserControl,IBbExpressPanel
    {
        #region Nested Classes

        /// <summary>
        /// Tree node for one server; its Nodes collection holds only Project nodes, which
        /// SerializeOut, the save handlers and FTPLogic cast without checks.
        /// </summary>
        public class Server : TreeNode
        {
            #region Private Variables

            private string m_sName;
            private string m_sURL;
            private int m_iPort;
            /// <summary>
            /// Set when a save handler or a project deletion changes this server or one of its
            /// projects; SerializeOut writes a file only for servers with this flag set.
            /// </summary>
            private bool m_bModified;

            #endregion

            #region Constructors

            public Server()
                : base()
            { }

            #endregion

            #region Public Properties

            /// <summary>
            /// Keeps the raw name for the file name and for ToString, while the tree text goes
            /// through the translated FTPMsgServer format, so the tree label and the combo box
            /// entry can differ.
            /// </summary>
            public string Name
            {
                get { return m_sName; }
                set { m_sName = value; Text = String.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.FTPMsgServer, m_sName); }
            }

            public string URL
            {
                get { return m_sURL; }
                set { m_sURL = value; }
            }

            public int Port
            {
                get { return m_iPort; }
                set { m_iPort = value; }
            }

            public bool Modified
            {
                get { return m_bModified; }
                set { m_bModified = value; }
            }

            #endregion

            #region Overridden Methods

            /// <summary>
            /// Combo boxes display items through ToString, so the server combo box shows the raw
            /// name rather than the formatted tree text.
            /// </summary>
            public override string ToString()
            {
                return m_sName;
            }

            #endregion
        }

        /// <summary>
        /// Tree node for one project under a Server; its fields map one to one to the child
        /// elements of a project element in the server's XML file.
        /// </summary>
        public class Project : TreeNode
        {
            #region Private Variables

            private string m_sName;
            private string m_sRemoteDir;
            private string m_sLocalFolder;
            private string m_sUser;
            private string m_sPass;
            private bool m_bAnonymous;
            private bool m_bPlot;
            private bool m_bUpload;
            /// <summary>
            /// Result of the last completeness check, made either in FTPLogic's SelectProject step
            /// or in buttonProjectSave_Click; Switch reports it to the host through OnButtonValid.
            /// </summary>
            private bool m_bValid;
            private bool m_bRemember;

            #endregion

            #region Constructors

            public Project()
                : base()
            { }

            #endregion

            #region Public Properties

            public string Name
            {
                get { return m_sName; }
                // Name and tree text are set together, so a project's tree label is its plain
                // name.
                set { Text = m_sName = value; }
            }

            public string RemoteDir
            {
                get { return m_sRemoteDir; }
                set { m_sRemoteDir = value; }
            }

            public string LocalFolder
            {
                get { return m_sLocalFolder; }
                set { m_sLocalFolder = value; }
            }

            public string User
            {
                get { return m_sUser; }
                set { m_sUser = value; }
            }

            /// <summary>
            /// Held in memory as typed; SerializeOut writes it only when RememberPass is set, after
            /// passing it through BBEncryption.Encrypt and the path encoder.
            /// </summary>
            public string Pass
            {
                get { return m_sPass; }
                set { m_sPass = value; }
            }

            public bool Anonymous
            {
                get { return m_bAnonymous; }
                set { m_bAnonymous = value; }
            }

            public bool Plot
            {
                get { return m_bPlot; }
                set { m_bPlot = value; }
            }

            public bool Upload
            {
                get { return m_bUpload; }
                set { m_bUpload = value; }
            }

            public bool Valid
            {
                get { return m_bValid; }
                set { m_bValid = value; }
            }

            public bool RememberPass
            {
                get { return m_bRemember; }
                set { m_bRemember = value; }
            }
            #endregion

            #region Overridden Methods

            public override string ToString()
            {
                return m_sName;
            }

            #endregion
        }

        #endregion

        #region Private Variables
        /// <summary>
        /// Value names under the registry keys below: the template folder under the per-user FTP
        /// key, and the client program path under a per-plugin key of the local machine hive.
        /// </summary>
        private const string KEY_TEMPLATE_FOLDER = "TemplateFolder";
        private const string KEY_FTP_CLIENT = "FTPClient";
        /// <summary>
        /// Both key paths embed the brand's product year; Submit completes REG_APP_BASE with a
        /// plugin folder name, while REG_FTP is the per-user key that stores the template folder.
        /// </summary>
        private static readonly string REG_APP_BASE = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\";
        private static readonly string REG_FTP = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\FTP";
        /// <summary>
        /// States driven by FTPLogic; numbering starts at 1 and the values are only compared.
        /// WaitingForSelection has no case in FTPLogic, so calling it in that state changes nothing
        /// on the form.
        /// </summary>
        private enum FTPStateMachine
        {
            NewServer = 1, NewProject, ValidProject, SelectServer, SelectProject, DeleteServer, DeleteProject, WaitingForSelection
        }

        /// <summary>
        /// Starts in NewServer so that the first FTPLogic call at load shows an empty server form
        /// when no file has selected a server.
        /// </summary>
        private FTPStateMachine m_oState = FTPStateMachine.NewServer;

        private GroupBox groupBoxServer;
        private GroupBox groupBoxProject;
        private ComboBox comboBoxServerName;
        private TreeView treeViewFTP;
        private Label labelServerName;
        private Label labelURL;
        private TextBox textBoxURL;
        private Label labelPort;
        private TextBox textBoxPort;
        private Label labelProjectName;
        private Label labelRemoteDir;
        private TextBox textBoxProjectPassword;
        private TextBox textBoxProjectUsername;
        private Label labelProjectPassword;
        private Label labelProjectUsername;
        private ComboBox comboBoxProjectName;
        private TextBox textBoxRemoteDir;
        private CheckBox checkBoxPlotCurrent;
        private CheckBox checkBoxAutomaticUpload;
        private TextBox textBoxLocalFolder;
        private Label labelLocalDirectory;
        private Button buttonServerNew;
        private Button buttonServerSave;
        private Button buttonProjectNew;
        private Button buttonProjectSave;
        private CheckBox checkBoxAnonymous;
        private Button buttonBrowseLocalFolder;
        private Label labelTemplateDirectory;
        private Button buttonBrowseTemplateFolder;
        private IContainer components;
        private ToolTip toolTipFolderPreview;

        /// <summary>
        /// Folder holding one XML file per server; set by LoadSettings or the browse button, and
        /// used to build server file paths as folder, backslash, name and .xml.
        /// </summary>
        private string m_sTemplateFolder = null;

        private BBFolderBrowserDialog folderBrowserDialog;
        /// <summary>
        /// The server and project the form currently shows and edits; null means a new, unsaved
        /// entry, and Start needs both to be set before it opens a manifest.
        /// </summary>
        private Server m_oCurrentServer = null;
        private Project m_oCurrentProject = null;
        /// <summary>
        /// True while FTPLogic is changing controls; the CheckedChanged, SelectedIndexChanged and
        /// AfterSelect handlers check it and ignore the events those programmatic changes raise,
        /// which would otherwise call FTPLogic again in the wrong state.
        /// </summary>
        private bool m_bProcessingLogic = false;

        /// <summary>
        /// Manifest writer and file path live from Start until Submit or Cancel; the writer stays
        /// open with its root element unclosed so other code can append through XmlDataFile.
        /// </summary>
        private XmlTextWriter m_oXmlWriter = null;
        private string m_sManifest = null;
        private CheckBox checkBoxRemember;
        private Label labelFTPSites;
        private ILogger m_oLog;
        private APlugin m_oPlugin = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Both constructors must call InitializeComponent before LocalizeTextContent, because
        /// LocalizeTextContent writes into controls that InitializeComponent creates.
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

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Runs once the control has loaded, so the registry read, the folder scan and the first
        /// FTPLogic call happen only after all controls exist.
        /// </summary>
        private void FTPControl_Load(object sender, EventArgs e)
        {
            LoadSettings();
        }

        #endregion

        #region Private Methods

        // loads the templates dir from the registry
        // and rebuils file list for panel
        //
        private void LoadSettings()
        {
            // An unexpected failure anywhere, including in RebuildFolderPreview or FTPLogic, is
            // only logged, and the panel keeps whatever state it had reached.
            try
            {
                // CreateSubKey opens the per-user key or creates it when it is missing, so a first
                // run still gets a key, and an absent value yields the empty-string default.
                IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_FTP);

                if (key != null)
                {
                    m_sTemplateFolder = (string)key.GetValue(KEY_TEMPLATE_FOLDER,"");
                    key.Close();                    

                    // When no folder is stored, the code falls back to a fixed subfolder of the
                    // user's Personal folder; this fallback is not written back to the registry
                    // here.
                    if (m_sTemplateFolder == "")
                    { 
                        m_sTemplateFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal).ToString()
                                            + "\\Mirilix\\FTP";
                    }

                    // report error if folder is not valid
                    // else read in new files and rebuild panel
                    //
                    try
                    {
                        // if this directory doesn't exist, create it
                        if (!Directory.Exists(m_sTemplateFolder))
                        {
                            // A newly created folder holds no server files, so reading is skipped;
                            // SerializeIn scans only a folder that already existed.
                            Directory.CreateDirectory(m_sTemplateFolder);
                        }
                        else
                        {
                            SerializeIn();
                        }
                    }
                    catch (Exception e)
                    {
                        
                        // If creating or reading the folder fails, the exception message is shown
                        // to the user and logged, but loading still goes on to the preview and
                        // FTPLogic.
                        string pMsg = String.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.MSG_ERR_FTP_INVALID_FOLDER, e.Message);

                        PushbuttonPub.MsgBox(this.Handle, pMsg);
                        m_oLog.Err("GUI.FTPControl.LoadSettings()", null, e);
                    }
                }

                // If SerializeIn selected a server, the tree's AfterSelect handler has already run
                // SelectServer and moved m_oState on; otherwise the state is still NewServer and
                // this call shows a blank server form.
                RebuildFolderPreview();
                FTPLogic();
            }
            catch (Exception e)
            {
                m_oLog.Err("GUI.FTPControl.LoadSettings()", null, e);
            }
        }

        /// <summary>
        /// Rebuilds the tree and the server combo box from the .xml files in the template folder. A
        /// file is taken only when its root element is ftpServer and its name element equals the
        /// file name without extension. Project fields are URL-decoded, while the server name is
        /// used as read. Missing elements take defaults: port 21, local folder the current
        /// directory, plot true, other flags false and strings empty.
        /// </summary>
        private void SerializeIn()
        {
            try
            {
                // Both lists are cleared first so that reloading after a folder change does not
                // duplicate servers; the project combo box is left for FTPLogic to refill.
                treeViewFTP.Nodes.Clear();
                comboBoxServerName.Items.Clear();
                string[] sServerFiles = Directory.GetFiles(m_sTemplateFolder, "*.xml");

                foreach (string sServerFile in sServerFiles)
                {
                    TextReader _TextReader = new StreamReader(sServerFile, Encoding.UTF8);
                    using XmlTextReader _XmlTextReader = new XmlTextReader(_TextReader);
                    // A null resolver stops the reader from fetching any external DTD or entity
                    // that a file references.
                    _XmlTextReader.XmlResolver = null;

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(_XmlTextReader);

                    XmlNode ftpServerNode = xmlDoc.DocumentElement;

                    if (ftpServerNode.Name == "ftpServer")
                    {
                        Server pServerNode = new Server();

                        XmlNode pNode = null;

                        pNode = ftpServerNode.SelectSingleNode("name");
                        pServerNode.Name = (pNode != null && pNode.FirstChild != null) ? pNode.FirstChild.Value : "";

                        // Example: a file Alpha.xml whose name element reads Alpha is loaded, but
                        // if the element reads Alpha2 the file is skipped with a message. This
                        // keeps names and file names in step, so SerializeOut and deletions act on
                        // the same file.
                        if (pServerNode.Name != Path.GetFileNameWithoutExtension(sServerFile))
                        {
                            PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_FTP_INVALID_XML_FILE);
                            _XmlTextReader.Close();
                            continue;
                        }

                        pNode = ftpServerNode.SelectSingleNode("url");
                        pServerNode.URL = (pNode != null && pNode.FirstChild != null) ? WebUtil.BBUrlDecode(pNode.FirstChild.Value) : "";

                        pNode = ftpServerNode.SelectSingleNode("port");
                        // int.Parse throws on a non-numeric port; the outer catch logs the
                        // exception, and the remaining files are not read.
                        pServerNode.Port = int.Parse((pNode != null && pNode.FirstChild != null) ? pNode.FirstChild.Value : "21");

                        XmlNodeList aProjectNodes = ftpServerNode.SelectNodes("project");

                        foreach (XmlNode pProjectNode in aProjectNodes)
                        {
                            Project pProject = new Project();

                            pNode = pProjectNode.SelectSingleNode("name");
                            pProject.Name = (pNode != null && pNode.FirstChild != null) ? WebUtil.BBUrlDecode(pNode.FirstChild.Value) : "";

                            pNode = pProjectNode.SelectSingleNode("remoteDir");
                            pProject.RemoteDir = (pNode != null && pNode.FirstChild != null) ? WebUtil.BBUrlDecode(pNode.FirstChild.Value) : "";

                            pNode = pProjectNode.SelectSingleNode("localFolder");
                            pProject.LocalFolder = (pNode != null && pNode.FirstChild != null) ? WebUtil.BBUrlDecode(pNode.FirstChild.Value) : Directory.GetCurrentDirectory();

                            pNode = pProjectNode.SelectSingleNode("user");
                            pProject.User = (pNode != null && pNode.FirstChild != null) ? WebUtil.BBUrlDecode(pNode.FirstChild.Value) : "";

                            pNode = pProjectNode.SelectSingleNode("remember");
                            // bool.Parse accepts True or False in any case, which matches what
                            // SerializeOut writes with bool.ToString.
                            pProject.RememberPass = (pNode != null && pNode.FirstChild != null) ? bool.Parse(pNode.FirstChild.Value) : false;

                            // The pass element is read only when remember is true, so a project
                            // without it keeps a null Pass.
                            if (pProject.RememberPass)
                            {
                                pNode = pProjectNode.SelectSingleNode("pass");
                                // The stored value is URL-decoded first and then decrypted, the
                                // reverse of SerializeOut's encrypt-then-encode order.
                                pProject.Pass = (pNode != null && pNode.FirstChild != null) ? Mirilix.Core.Utilities.Cryptography.BBEncryption.Decrypt(WebUtil.BBUrlDecode(pNode.FirstChild.Value)) : "";

                            }
                            pNode = pProjectNode.SelectSingleNode("anonymous");
                            pProject.Anonymous = (pNode != null && pNode.FirstChild != null) ? bool.Parse(pNode.FirstChild.Value) : false;
                            pNode = pProjectNode.SelectSingleNode("plot");
                            pProject.Plot = (pNode != null && pNode.FirstChild != null) ? bool.Parse(pNode.FirstChild.Value) : true;
                            pNode = pProjectNode.SelectSingleNode("upload");
                            pProject.Upload = (pNode != null && pNode.FirstChild != null) ? bool.Parse(pNode.FirstChild.Value) : false;

                            pServerNode.Nodes.Add(pProject);
                        }
                        comboBoxServerName.Items.Add(pServerNode);
                        treeViewFTP.Nodes.Add(pServerNode);
                    }

                    _XmlTextReader.Close();
                }

                // Expanding shows every project; selecting the first server then fires
                // AfterSelect, which loads that server into the form unless m_bProcessingLogic is
                // set.
                treeViewFTP.ExpandAll();

                if (treeViewFTP.Nodes.Count > 0)
                {
                    treeViewFTP.SelectedNode = treeViewFTP.Nodes[0];
                }
            }
            catch (Exception e)
            {
                m_oLog.Err("GUI.FTPControl.SerializeIn", null, e);
            }
        }

        /// <summary>
        /// Writes one XML file for each server whose Modified flag is set, replacing any file of
        /// the same name. Element names and encodings mirror what SerializeIn reads: the url and
        /// project strings pass through BBUrlPathEncode, the server name is written raw because
        /// SerializeIn compares it with the file name, and booleans are written with ToString.
        /// </summary>
        private void SerializeOut()
        {
            foreach (Server pServerNode in treeViewFTP.Nodes)
            {
                if (pServerNode.Modified)
                {
                    // create file
                    try
                    {
                        // The path is built from the current name, so a renamed server's old file
                        // has to be deleted by the caller beforehand, as buttonServerSave_Click
                        // does.
                        string sFileName = m_sTemplateFolder + "\\" + pServerNode.Name + ".xml";

                        // remove if existed for updated info and create the new file
                        if (File.Exists(sFileName))
                        {
                            // Deleting first means the file is recreated from scratch rather than
                            // overwritten in place.
                            File.Delete(sFileName);
                        }

                        using XmlTextWriter _XmlTextWriter = new XmlTextWriter(sFileName, Encoding.UTF8);
                        _XmlTextWriter.Formatting = Formatting.Indented;
                        _XmlTextWriter.Indentation = 2;

                        _XmlTextWriter.WriteStartDocument();
                        _XmlTextWriter.WriteStartElement("ftpServer");
                        _XmlTextWriter.WriteElementString("name", pServerNode.Name);
                        _XmlTextWriter.WriteElementString("url", WebUtil.BBUrlPathEncode(pServerNode.URL));
                        _XmlTextWriter.WriteElementString("port", pServerNode.Port.ToString());

                        foreach (Project pProjectNode in pServerNode.Nodes)
                        {
                            _XmlTextWriter.WriteStartElement("project");

                            _XmlTextWriter.WriteElementString("name", WebUtil.BBUrlPathEncode(pProjectNode.Name));
                            _XmlTextWriter.WriteElementString("remoteDir", WebUtil.BBUrlPathEncode(pProjectNode.RemoteDir));
                            _XmlTextWriter.WriteElementString("localFolder", WebUtil.BBUrlPathEncode(pProjectNode.LocalFolder));
                            _XmlTextWriter.WriteElementString("user", WebUtil.BBUrlPathEncode(pProjectNode.User));
                            _XmlTextWriter.WriteElementString("remember", pProjectNode.RememberPass.ToString());
                            // The pass element is written only when remember is true, which
                            // matches SerializeIn, since it reads that element only in that case.
                            if (pProjectNode.RememberPass)
                            {
                                _XmlTextWriter.WriteElementString("pass", WebUtil.BBUrlPathEncode(Mirilix.Core.Utilities.Cryptography.BBEncryption.Encrypt(pProjectNode.Pass)));
                            }
                            _XmlTextWriter.WriteElementString("anonymous", pProjectNode.Anonymous.ToString());
                            _XmlTextWriter.WriteElementString("plot", pProjectNode.Plot.ToString());
                            _XmlTextWriter.WriteElementString("upload", pProjectNode.Upload.ToString());

                            _XmlTextWriter.WriteEndElement();
                        }

                        _XmlTextWriter.WriteEndElement();
                        _XmlTextWriter.WriteEndDocument();
                        _XmlTextWriter.Close();
                    }
                    catch (Exception e)
                    {
                        string pMsg = String.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.MSG_ERR_FTP_SAVE_PROJECT, e.Message);
                        PushbuttonPub.MsgBox(this.Handle, pMsg);
                        m_oLog.Err("GUI.FTPControl.SerializeOut", null, e);

                        // Resetting the parent form's DialogResult after a failed write stops the
                        // form from closing with the result its button set.
                        this.ParentForm.DialogResult = DialogResult.None;
                    }
                }
            }
        }

        /// <summary>
        /// Fits the folder path into the label by keeping its first 10 and last 20 characters
        /// around an ellipsis, and puts the full path in the tooltip. Example: a 45-character path
        /// shows characters 0 to 9, then ..., then characters 25 to 44, 33 characters in all. A
        /// path under 30 characters is shown whole, and one of exactly 30 also takes the shortened
        /// form.
        /// </summary>
        private void RebuildFolderPreview()
        {
            int iMaxCharCount = 30;
            int iHomePartLength = 10;
            if (m_sTemplateFolder.Length < iMaxCharCount)
            {
                labelTemplateDirectory.Text = m_sTemplateFolder;
            }
            else
            {
                StringBuilder pSB = new StringBuilder();
                pSB.Append(m_sTemplateFolder.Substring(0, iHomePartLength));
                pSB.Append("...");
                pSB.Append(m_sTemplateFolder.Substring(m_sTemplateFolder.Length - (iMaxCharCount - iHomePartLength), iMaxCharCount - iHomePartLength));
                labelTemplateDirectory.Text = pSB.ToString();
            }

            // RemoveAll drops the tooltip set for an earlier folder before the new one is
            // attached.
            toolTipFolderPreview.RemoveAll();
            toolTipFolderPreview.SetToolTip(labelTemplateDirectory, m_sTemplateFolder);
        }

        /// <summary>
        /// Applies m_oState to the form: it clears fields for a new server or project, copies a
        /// selected server or project into the controls, or removes a deleted node. Some states
        /// switch state and call FTPLogic again, such as SelectServer moving on to SelectProject or
        /// NewProject. The flag is raised on entry and cleared before each return; the inner call
        /// also clears it, so the outer case changes no controls after that call.
        /// </summary>
        private void FTPLogic()
        {
            m_bProcessingLogic = true;

            switch (m_oState)
            {
                // New server entry: nothing is selected, the host is told the selection is not
                // valid, and the project group stays disabled until a server is saved, because
                // buttonProjectSave_Click needs m_oCurrentServer.
                case FTPStateMachine.NewServer:
                    {
                        m_oCurrentServer = null;
                        m_oCurrentProject = null;

                        if (OnButtonValid != null)
                        {
                            OnButtonValid(false);
                        }

                        comboBoxProjectName.Items.Clear();

                        // Defaults for a new server are the name Default and port 21; the local
                        // folder starts at the process's current directory.
                        comboBoxServerName.Text = "Default";
                        textBoxURL.Text = "";
                        textBoxPort.Text = "21";
                        comboBoxServerName.Focus();

                        comboBoxProjectName.Text = "";
                        textBoxRemoteDir.Text = "";
                        textBoxLocalFolder.Text = Directory.GetCurrentDirectory();

                        checkBoxAnonymous.Checked = false;
                        textBoxProjectUsername.Text = "";

                        checkBoxRemember.Checked = false;

                        textBoxProjectPassword.Enabled = false;
                        textBoxProjectPassword.Text = "";
                        textBoxProjectPassword.Text = "";

                        checkBoxPlotCurrent.Checked = true;
                        checkBoxAutomaticUpload.Checked = false;

                        treeViewFTP.TabStop = false;
                        groupBoxProject.Enabled = false;

                        buttonServerNew.Enabled = false;
                        buttonServerSave.Enabled = true;

                        break;
                    }
                // New project under the current server: the server stays selected and its buttons
                // stay active, the project fields get defaults, and New Project is disabled until
                // this project is saved.
                case FTPStateMachine.NewProject:
                    {
                        m_oCurrentProject = null;

                        if (OnButtonValid != null)
                        {
                            OnButtonValid(false);
                        }
                        comboBoxProjectName.Text = "Default";
                        comboBoxProjectName.Focus();

                        textBoxRemoteDir.Text = "";

                        checkBoxAnonymous.Checked = false;
                        textBoxProjectUsername.Text = "";
                        textBoxProjectUsername.Enabled = true;

                        checkBoxRemember.Checked = false;

                        textBoxProjectPassword.Enabled = false;
                        textBoxProjectPassword.Text = "";

                        checkBoxPlotCurrent.Checked = true;
                        checkBoxAutomaticUpload.Checked = false;

                        buttonServerNew.Enabled = true;
                        buttonServerSave.Enabled = true;

                        groupBoxProject.Enabled = true;
                        buttonProjectNew.Enabled = false;

                        treeViewFTP.TabStop = false;
                        break;
                    }
                // Reached after a successful project save: both project buttons are enabled again,
                // the tree selection is cleared while events are blocked, and the host is told the
                // project is valid.
                case FTPStateMachine.ValidProject:
                    {
                        buttonProjectNew.Enabled = true;
                        buttonProjectSave.Enabled = true;

                        treeViewFTP.SelectedNode = null;
                        treeViewFTP.TabStop = true;
                        if (OnButtonValid != null)
                        {
                            OnButtonValid(true);
                        }

                        break;
                    }
                // Loads the server's fields and refills the project combo box with its Project
                // nodes. A project chosen before this call is kept, as when a tree click lands on
                // a project of another server; otherwise the first project is taken. A server with
                // no projects continues as NewProject.
                case FTPStateMachine.SelectServer:
                    {
                        if (m_oCurrentServer != null)
                        {
                            groupBoxServer.Enabled = true;
                            buttonServerNew.Enabled = true;
                            comboBoxServerName.Text = m_oCurrentServer.Name;
                            textBoxURL.Text = m_oCurrentServer.URL;
                            textBoxPort.Text = m_oCurrentServer.Port.ToString();

                            comboBoxProjectName.Items.Clear();
                            foreach (Project pItem in m_oCurrentServer.Nodes)
                            {
                                comboBoxProjectName.Items.Add(pItem);                                                                
                            }

                            // select the server's first project if there is one
                            if (m_oCurrentServer.Nodes.Count > 0)
                            {
                                if (m_oCurrentProject == null)
                                {
                                    m_oCurrentProject = (Project)m_oCurrentServer.Nodes[0];
                                }
                                m_oState = FTPStateMachine.SelectProject;
                                FTPLogic();
                                m_bProcessingLogic = false;
                                return;
                            }
                            else
                            {
                                m_oState = FTPStateMachine.NewProject;
                                FTPLogic();
                            }
                        }
                        break;
                    }
                // Copies the project into the controls. Anonymous forces the username to the
                // translated anonymous text, relabels the password as an e-mail field and forces
                // remember on. Otherwise the password box is enabled only when remember is set,
                // and cleared when it is not.
                case FTPStateMachine.SelectProject:
                    {
                        if (m_oCurrentProject != null)
                        {
                            groupBoxServer.Enabled = true;
                            groupBoxProject.Enabled = true;
                            buttonProjectNew.Enabled = true;
                            comboBoxProjectName.SelectedItem = m_oCurrentProject;
                            comboBoxProjectName.Text = m_oCurrentProject.Name;
                            textBoxRemoteDir.Text = m_oCurrentProject.RemoteDir;
                            textBoxLocalFolder.Text = m_oCurrentProject.LocalFolder;
                            textBoxProjectUsername.Text = m_oCurrentProject.User;
                            textBoxProjectPassword.Text = m_oCurrentProject.Pass;
                            checkBoxAnonymous.Checked = m_oCurrentProject.Anonymous;

                            if (checkBoxAnonymous.Checked)
                            {
                                textBoxProjectUsername.Text = CoreLoc.Translated.FTPMsgAnonymous;
                                labelProjectPassword.Text = CoreLoc.Translated.FTPMsgEmail;
                                textBoxProjectUsername.Enabled = false;
                                checkBoxRemember.Enabled = false;
                                checkBoxRemember.Checked = true;
                                textBoxProjectPassword.Enabled = true;
                            }
                            else
                            {
                                textBoxProjectUsername.Enabled = true;
                                labelProjectPassword.Text = CoreLoc.Translated.LabelPermissionsPassword;
                                checkBoxRemember.Enabled = true;
                                checkBoxRemember.Checked = m_oCurrentProject.RememberPass;
                                if (!checkBoxRemember.Checked)
                                {
                                    textBoxProjectPassword.Text = "";
                                    textBoxProjectPassword.Enabled = false;
                                }
                                else
                                {
                                    textBoxProjectPassword.Enabled = true;
                                }
                            }

                            checkBoxPlotCurrent.Checked = m_oCurrentProject.Plot;
                            checkBoxAutomaticUpload.Checked = m_oCurrentProject.Upload;

                            // Same completeness rule as buttonProjectSave_Click: the name, local
                            // folder and username must be non-empty, and a remembered password
                            // must not be empty. Example: anonymous with an empty e-mail is
                            // invalid, because remember is forced on.
                            if ((comboBoxProjectName.Text == "") || (textBoxLocalFolder.Text == "") || (textBoxProjectUsername.Text == "")
                                    || (checkBoxRemember.Checked && (textBoxProjectPassword.Text == "")))
                            {
                                m_oCurrentProject.Valid = false;
                                if (OnButtonValid != null)
                                {
                                    OnButtonValid(false);
                                }
                            }
                            else
                            {
                                m_oCurrentProject.Valid = true;
                                if (OnButtonValid != null)
                                {
                                    OnButtonValid(true);
                                }
                            }

                            treeViewFTP.TabStop = true;
                            // WaitingForSelection has no case, so later FTPLogic calls, such as
                            // the one from the server save button, leave the form untouched until
                            // a new selection sets a state.
                            m_oState = FTPStateMachine.WaitingForSelection;
                            m_bProcessingLogic = false;
                            return;
                        }
                        break;
                    }
                // Deletes the server's file, logging any failure and carrying on, then removes the
                // node from the tree and from the server combo box while events are blocked.
                case FTPStateMachine.DeleteServer:
                    {
                        if (m_oCurrentServer != null)
                        {
                            // is the file exists, delete it
                            try
                            {
                                string sFileName = m_sTemplateFolder + "\\" + m_oCurrentServer.Name + ".xml";

                                if (File.Exists(sFileName))
                                {
                                    File.Delete(sFileName);
                                }
                            }
                            catch (Exception e)
                            {
                                m_oLog.Err("GUI.FTPControl.FTPLogic-DeleteServer", null, e);
                            }

                            treeViewFTP.Nodes.Remove(m_oCurrentServer);
                            comboBoxServerName.Items.Remove(m_oCurrentServer);

                            comboBoxProjectName.Items.Clear();
                            m_oCurrentServer = null;
                            // With no servers left, the form returns to a new-server entry.
                            // Otherwise the flag is cleared first, so that
                            // treeViewFTP_AfterSelect, called directly here, loads whichever node
                            // the tree now has selected.
                            if (treeViewFTP.Nodes.Count == 0)
                            {
                                m_oState = FTPStateMachine.NewServer;
                                FTPLogic();
                                m_bProcessingLogic = false;
                                return;                                
                            }
                            m_bProcessingLogic = false;
                            treeViewFTP_AfterSelect(null, null);
                            return;                            
                        }
                        break;
                    }
                // Removes the project from its server and marks the server Modified, so
                // SerializeOut rewrites the file without that project.
                case FTPStateMachine.DeleteProject:
                    {
                        if (m_oCurrentProject != null)
                        {
                            m_oCurrentServer.Nodes.Remove(m_oCurrentProject);
                            m_oCurrentServer.Modified = true;
                            comboBoxProjectName.Items.Remove(m_oCurrentProject);

                            // When the last project is gone, the form switches to a new-project
                            // entry under the same server; the file is still rewritten, now with
                            // no project elements.
                            if (m_oCurrentServer.Nodes.Count == 0)
                            {
                                // send to New Project mode
                                m_oState = FTPStateMachine.NewProject;
                                FTPLogic();
                                SerializeOut();
                                m_bProcessingLogic = false;
                                return;                                
                            }
                            m_bProcessingLogic = false;
                            // Selecting the first remaining project after the flag is cleared lets
                            // AfterSelect run SelectProject for it before the file is saved.
                            treeViewFTP.SelectedNode = m_oCurrentServer.Nodes[0];
                            SerializeOut();
                            return;                                                        
                        }
                        break;
                    }
            }
            m_bProcessingLogic = false;
        }

        /// <summary>
        /// Escapes a value for use inside double quotes on a Windows command line. The first pass
        /// doubles each run of backslashes that comes before a quote and puts a backslash before
        /// the quote; the second pass doubles a trailing run of backslashes so it cannot escape the
        /// closing quote Submit adds. Examples: a"b becomes a\"b, a\"b becomes a\\\"b, and C:\dir\
        /// becomes C:\dir\\. Null yields an empty string.
        /// </summary>
        private static string EscapeArgument(string pValue)
        {
            if (pValue == null)
            {
                return "";
            }
            return Regex.Replace(Regex.Replace(pValue, @"(\\*)""", @"$1$1\"""), @"(\\+)$", @"$1$1");
        }

        /// <summary>
        /// Prompts the user to enter their password when anonymous is not selected
        /// </summary>
        /// <returns>Password. If user cancels, returns null</returns>
        public string PromptForPassword()
        {
            try
            {
                // An exception while showing the dialog is logged and also yields null, so callers
                // cannot tell it apart from a cancel.
                PromptForPassword pfp = new PromptForPassword();
                pfp.Caption = CoreLoc.Translated.FTPMsgEnterFTPPassword;
                DialogResult diaRes = pfp.ShowDialog(this);
                if (diaRes == DialogResult.OK)
                {
                    return pfp.Password;
                }
                return null;
            }
            catch (Exception e)
            {
                m_oLog.Err("GUI.FTPControl.PromptForPassword", null, e);
                return null;
            }
        }

        #endregion

        #region Control Events

        /// <summary>
        /// After a new folder is chosen, it is saved to the per-user key, shown in the preview and
        /// scanned, and the form then resets to a new-server entry, replacing any selection
        /// SerializeIn made. A failed registry write is logged and does not stop the reload.
        /// </summary>
        private void buttonBrowseTemplateFolder_Click(object sender, EventArgs e)
        {
            try
            {
                folderBrowserDialog.SelectedPath = m_sTemplateFolder;
                if (folderBrowserDialog.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    m_sTemplateFolder = folderBrowserDialog.SelectedPath;

                    // save the template folder to the registry

                    try
                    {
                        IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_FTP);

                        if (key != null)
                        {
                            key.SetValue(KEY_TEMPLATE_FOLDER, m_sTemplateFolder);
                            key.Close();
                        }
                    }
                    catch (Exception err)
                    {
                        PushbuttonPub.log.Err("GUI.FTPControl.buttonBrowseTemplateFolder", null, err);
                        // Ignoore error
                    }

                    RebuildFolderPreview();
                    SerializeIn();

                    // Both current entries are cleared so that no node from the previous folder
                    // stays referenced after the reload.
                    m_oCurrentServer = null;
                    m_oCurrentProject = null;
                    m_oState = FTPStateMachine.NewServer;
                    FTPLogic();
                }
            }
            catch (Exception err)
            {
                m_oLog.Err("GUI.FTPControl.buttonBrowseTemplateFolder_Click", m_sTemplateFolder, err);
                // Ignoore error
            }
        }

        /// <summary>
        /// The browser starts at the typed folder when it exists and at the current directory
        /// otherwise; only an OK result changes the text box.
        /// </summary>
        private void buttonBrowseLocalFolder_Click(object sender, EventArgs e)
        {
            try
            {
                if (Directory.Exists(textBoxLocalFolder.Text))
                {
                    folderBrowserDialog.SelectedPath = textBoxLocalFolder.Text;
                }
                else
                {
                    folderBrowserDialog.SelectedPath = Directory.GetCurrentDirectory();
                }

                if (folderBrowserDialog.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    textBoxLocalFolder.Text = folderBrowserDialog.SelectedPath;
                }
            }
            catch (Exception err)
            {
                m_oLog.Err("GUI.FTPControl.buttonBrowseLocalFolder_Click", null, err);
                // Ignoore error
            }
        }

        /// <summary>
        /// Acts only on user clicks, since FTPLogic sets this box while the flag is up. Anonymous
        /// fills the username with the translated anonymous text, forces remember on and turns the
        /// password into an e-mail field; unchecking empties the username and allows remember
        /// again. Setting checkBoxRemember here fires its own handler, which enables the password
        /// box, or clears and disables it.
        /// </summary>
        private void checkBoxAnonymous_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bProcessingLogic)
            {
                if (checkBoxAnonymous.Checked)
                {
                    textBoxProjectUsername.Text = CoreLoc.Translated.FTPMsgAnonymous;
                    textBoxProjectUsername.Enabled = false;
                    checkBoxRemember.Enabled = false;
                    checkBoxRemember.Checked = true;
                    labelProjectPassword.Text = CoreLoc.Translated.FTPMsgEmail;
                    textBoxProjectPassword.Text = "";
                }
                else
                {
                    textBoxProjectUsername.Text = "";
                    textBoxProjectUsername.Enabled = true;
                    checkBoxRemember.Enabled = true;
                    checkBoxRemember.Checked = false;
                    labelProjectPassword.Text = CoreLoc.Translated.LabelPermissionsPassword;
                    textBoxProjectPassword.Text = "";
                }
            }
        }
        /// <summary>
        /// Unchecking remember clears and disables the password box, because a password is kept
        /// only while remember is set; checking it enables the box.
        /// </summary>
        private void checkBoxRemember_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bProcessingLogic)
            {
                if (!checkBoxRemember.Checked)
                {
                    textBoxProjectPassword.Text = "";
                    textBoxProjectPassword.Enabled = false;
                }
                else 
                {
                    textBoxProjectPassword.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Validates the server fields, then creates a new Server or updates the current one, marks
        /// it Modified on any change, and saves through SerializeOut. The name, URL and port must
        /// be present, the port must parse as int, the name must avoid the characters listed below,
        /// and no other server may share the name.
        /// </summary>
        private void buttonServerSave_Click(object sender, EventArgs e)
        {
            // check to ensure all information exists

            if ((comboBoxServerName.Text == "") || (textBoxURL.Text == "") || (textBoxPort.Text == "")
                || !int.TryParse(textBoxPort.Text, out int iPort))
            {
                PushbuttonPub.MsgBox(this.ParentForm.Handle, CoreLoc.Translated.MSG_ERR_FTP_INVALID_SERVER_INFO);
                return;
            }

            // Check to ensure the file name is valid
            if (comboBoxServerName.Text.IndexOfAny(new char[] { '\\', '/', '*', '?', '"', '<', '>', '|' }) > -1)
            {
                PushbuttonPub.MsgBox(this.ParentForm.Handle, CoreLoc.Translated.MSG_ERR_FTP_INVALID_XML_FILENAME);
                return;
            }

            // make sure the name doesn't exist already somewhere in the Server list
            foreach (Server _Server in treeViewFTP.Nodes)
            {
                // The comparison ignores case, and the current server is skipped, so saving a
                // server under its own name is allowed.
                if ((_Server != m_oCurrentServer) && (_Server.Name.ToLower() == comboBoxServerName.Text.ToLower()))
                {
                    PushbuttonPub.MsgBox(this.ParentForm.Handle, CoreLoc.Translated.MSG_ERR_FTP_UNIQUE_SERVER_NAME);
                    return;
                }
            }

            // A new server is added to both lists and moves the form to NewProject, which the
            // FTPLogic call below then applies.
            if (m_oCurrentServer == null)
            {
                //CASE: NEW SERVER SAVE
                m_oCurrentServer = new Server();
                m_oCurrentServer.Name = comboBoxServerName.Text;
                comboBoxServerName.Items.Add(m_oCurrentServer);
                treeViewFTP.Nodes.Add(m_oCurrentServer);
                m_oState = FTPStateMachine.NewProject;
                m_oCurrentServer.Modified = true;
            }
            else
            {
                // if name changed, delete old file
                if (m_oCurrentServer.Name != comboBoxServerName.Text)
                {
                    // is the file exists, delete it
                    try
                    {
                        // The old file carries the previous name; it is deleted so that two files
                        // do not describe the same server after the rename.
                        string sFileName = m_sTemplateFolder + "\\" + m_oCurrentServer.Name + ".xml";

                        if (File.Exists(sFileName))
                        {
                            File.Delete(sFileName);
                        }
                    }
                    catch (Exception err)
                    {
                        m_oLog.Err("GUI.FTPControl.buttonServerSave", null, err);
                    }

                    m_oCurrentServer.Modified = true;
                }

                // check if the server name was changed from the list selector
                // if so, delete then re-add that server name to update the list
                if (comboBoxServerName.SelectedIndex == -1)
                {
                    // SelectedIndex -1 means the name was typed rather than picked; removing and
                    // re-adding the item makes the combo box show the new ToString text.
                    comboBoxServerName.Items.Remove(m_oCurrentServer);
                    m_oCurrentServer.Name = comboBoxServerName.Text;
                    comboBoxServerName.Items.Add(m_oCurrentServer);
                }
            }

            // support server addresses both with and without the "ftp://" prefix
            if (textBoxURL.Text.Length > 6 && textBoxURL.Text.ToLower().StartsWith("ftp://"))
            {
                textBoxURL.Text = textBoxURL.Text.Substring(6);
            }

            if (m_oCurrentServer.URL != textBoxURL.Text)
            {
                m_oCurrentServer.URL = textBoxURL.Text;
                m_oCurrentServer.Modified = true;
            }

            // iPort comes from the TryParse in the first check, which has already succeeded by
            // this point.
            if (m_oCurrentServer.Port != iPort)
            {
                m_oCurrentServer.Port = iPort;
                m_oCurrentServer.Modified = true;
            }

            // FTPLogic applies whatever state is current: NewProject for a new server, or nothing
            // when the state is WaitingForSelection after a selection.
            FTPLogic();
            SerializeOut();
        }

        /// <summary>
        /// Validates the project fields, creates or updates the current Project under
        /// m_oCurrentServer, marks the server Modified for each changed field, then sets
        /// ValidProject and saves. It expects a current server; with none, the project loop throws
        /// and the catch only logs. Project names must be unique within their server, compared with
        /// case.
        /// </summary>
        private void buttonProjectSave_Click(object sender, EventArgs e)
        {
            try
            {

                // check to ensure all information exists
                if ((comboBoxProjectName.Text == "") || (textBoxLocalFolder.Text == "") || (textBoxProjectUsername.Text == "") || (checkBoxRemember.Checked && (textBoxProjectPassword.Text == "")))
                {
                    PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_FTP_INVALID_PROJECT_INFO);
                    // An incomplete form shows a message and marks an existing project invalid,
                    // which Switch later reports to the host.
                    if (m_oCurrentProject != null)
                    {
                        m_oCurrentProject.Valid = false;
                    }
                    return;
                }

                // make sure the name doesn't exist already somewhere in the Project list
                foreach (Project _Project in m_oCurrentServer.Nodes)
                {
                    if ((_Project != m_oCurrentProject) && (_Project.Name == comboBoxProjectName.Text))
                    {
                        PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_FTP_UNIQUE_PROJECT_NAME);
                        return;
                    }
                }

                // A new project is appended as the server's last child and added to the project
                // combo box.
                if (m_oCurrentProject == null)
                {
                    //CASE: SAVE NEW PROJECT
                    m_oCurrentProject = new Project();
                    m_oCurrentProject.Name = comboBoxProjectName.Text;
                    m_oCurrentServer.Nodes.Add(m_oCurrentProject);
                    m_oCurrentServer.Expand();
                    comboBoxProjectName.Items.Add(m_oCurrentProject);
                    m_oCurrentServer.Modified = true;
                }
                else if (comboBoxProjectName.SelectedIndex == -1)
                {
                    // check if the project name was changed from the list selector
                    // if so, delete then re-add that project name to update the list
                    comboBoxProjectName.Items.Remove(m_oCurrentProject);

                    // A typed name replaces the old one only when it is non-empty; the item is
                    // re-added either way so the combo box shows current text.
                    if ((comboBoxProjectName.Text != null) && (comboBoxProjectName.Text != ""))
                    {
                        m_oCurrentProject.Name = comboBoxProjectName.Text;
                        m_oCurrentServer.Modified = true;
                    }
                    comboBoxProjectName.Items.Add(m_oCurrentProject);
                }

                // update project information
                if (m_oCurrentProject.RemoteDir != textBoxRemoteDir.Text)
                {
                    m_oCurrentProject.RemoteDir = textBoxRemoteDir.Text;
                    m_oCurrentServer.Modified = true;
                }

                if (m_oCurrentProject.LocalFolder != textBoxLocalFolder.Text)
                {
                    m_oCurrentProject.LocalFolder = textBoxLocalFolder.Text;
                    m_oCurrentServer.Modified = true;
                }

                if (m_oCurrentProject.User != textBoxProjectUsername.Text)
                {
                    m_oCurrentProject.User = textBoxProjectUsername.Text;
                    m_oCurrentServer.Modified = true;
                }

                if (m_oCurrentProject.RememberPass != checkBoxRemember.Checked)
                {
                    m_oCurrentProject.RememberPass = checkBoxRemember.Checked;
                    m_oCurrentServer.Modified = true;
                }

                // The password is copied only while remember is set; otherwise the earlier Pass
                // stays in memory but SerializeOut leaves it out.
                if (m_oCurrentProject.RememberPass && m_oCurrentProject.Pass != textBoxProjectPassword.Text)
                {
                    m_oCurrentProject.Pass = textBoxProjectPassword.Text;
                    m_oCurrentServer.Modified = true;
                }

                if (m_oCurrentProject.Anonymous != checkBoxAnonymous.Checked)
                {
                    m_oCurrentProject.Anonymous = checkBoxAnonymous.Checked;
                    m_oCurrentServer.Modified = true;
                }

                if (m_oCurrentProject.Plot != checkBoxPlotCurrent.Checked)
                {
                    m_oCurrentProject.Plot = checkBoxPlotCurrent.Checked;
                    m_oCurrentServer.Modified = true;
                }

                if (m_oCurrentProject.Upload != checkBoxAutomaticUpload.Checked)
                {
                    m_oCurrentProject.Upload = checkBoxAutomaticUpload.Checked;
                    m_oCurrentServer.Modified = true;
                }

                // Reaching this point means every check passed, so the project is marked valid and
                // ValidProject tells the host.
                m_oCurrentProject.Valid = true;
                m_oState = FTPStateMachine.ValidProject;
                FTPLogic();
                SerializeOut();
            }
            catch (Exception err)
            {
                m_oLog.Err("GUI.FTPControl.buttonProjectSave()", null, err);
            }
        }

        /// <summary>
        /// The new buttons only set the state; FTPLogic clears the matching fields.
        /// </summary>
        private void buttonServerNew_Click(object sender, EventArgs e)
        {
            // CASE: NEW SERVER
            m_oState = FTPStateMachine.NewServer;
            FTPLogic();
        }

        private void buttonProjectNew_Click(object sender, EventArgs e)
        {
            // CASE:NEW PROJECT
            m_oState = FTPStateMachine.NewProject;
            FTPLogic();
        }

        /// <summary>
        /// Turns a user's tree selection into a state. A server node runs SelectServer with no
        /// project, so its first project is shown. A project of the current server runs
        /// SelectProject directly, while a project of another server first switches server and runs
        /// SelectServer, which keeps the chosen project.
        /// </summary>
        private void treeViewFTP_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!m_bProcessingLogic)
            {
                Type pNodeType = treeViewFTP.SelectedNode.GetType();
                if (pNodeType == typeof(Server))
                {
                    m_oCurrentServer = (Server)treeViewFTP.SelectedNode;
                    m_oCurrentProject = null;
                    m_oState = FTPStateMachine.SelectServer;
                    FTPLogic();
                    return;
                }

                if (pNodeType == typeof(Project))
                {
                    m_oCurrentProject = (Project)treeViewFTP.SelectedNode;
                    Server oServer = (Server)m_oCurrentProject.Parent;
                    if (oServer != m_oCurrentServer)
                    {
                        m_oCurrentServer = oServer;
                        m_oState = FTPStateMachine.SelectServer;
                        FTPLogic();
                        return;
                    }

                    m_oState = FTPStateMachine.SelectProject;
                    FTPLogic();
                }
            }
        }

        /// <summary>
        /// Only a double-click on a project, not on a server, raises OnSend to the host.
        /// </summary>
        private void treeViewFTP_DoubleClick(object sender, EventArgs e)
        {
            if (treeViewFTP.SelectedNode != null)
            {
                if (treeViewFTP.SelectedNode.GetType() == typeof(Project))
                {
                    if (OnSend != null)
                    {
                        OnSend();
                    }
                }
            }
        }

        /// <summary>
        /// SelectedItem is a Server node, since this box holds only those, and it is loaded the
        /// same way as a tree click on a server.
        /// </summary>
        private void comboBoxServerName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!m_bProcessingLogic)
                {
                    m_oCurrentServer = (Server)comboBoxServerName.SelectedItem;
                    m_oCurrentProject = null;
                    m_oState = FTPStateMachine.SelectServer;
                    FTPLogic();
                }
            }
            catch (Exception err)
            {
                m_oLog.Err("GUI.FTPControl.comboBoxServerName_SelectedIndexChanged()", null, err);
            }
        }

        /// <summary>
        /// A project picked from the combo box becomes current and is loaded through SelectProject.
        /// </summary>
        private void comboBoxProjectName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_bProcessingLogic)
            {
                m_oCurrentProject = (Project)comboBoxProjectName.SelectedItem;
                m_oState = FTPStateMachine.SelectProject;
                FTPLogic();
            }
        }

        /// <summary>
        /// Delete on a selected node asks for confirmation, then deletes through FTPLogic's
        /// DeleteServer or DeleteProject state. The key is marked handled whether or not anything
        /// is deleted, and other keys pass through.
        /// </summary>
        private void treeViewFTP_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;

                if (treeViewFTP.SelectedNode != null)
                {
                    if (treeViewFTP.SelectedNode.GetType() == typeof(Server))
                    {
                        Server pServer = (Server)treeViewFTP.SelectedNode;

                        DialogResult diaRes = MessageBox.Show(this, String.Format(CoreLoc.Translated.FTPQuestionAreYouSureYouWantToDelete, pServer.Name),
                                                            CoreLoc.Translated.FTPQuestionDeleteTitle,
                                                            MessageBoxButtons.YesNo,
                                                            MessageBoxIcon.Question,
                                                            MessageBoxDefaultButton.Button1);

                        if (diaRes == DialogResult.Yes)
                        {
                            m_oCurrentServer = pServer;
                            m_oState = FTPStateMachine.DeleteServer;
                            FTPLogic();
                            return;
                        }
                    }
                    else if (treeViewFTP.SelectedNode.GetType() == typeof(Project))
                    {
                        Project pProject = (Project)treeViewFTP.SelectedNode;
                        Server pServer = (Server)pProject.Parent;


                        DialogResult diaRes = MessageBox.Show(this, String.Format(CoreLoc.Translated.FTPQuestionAreYouSurePermDelete, pProject.Name, pServer.Name),
                                                            CoreLoc.Translated.FTPQuestionDeleteTitle,
                                                            MessageBoxButtons.YesNo,
                                                            MessageBoxIcon.Question,
                                                            MessageBoxDefaultButton.Button1);

                        if (diaRes == DialogResult.Yes)
                        {
                            m_oCurrentProject = pProject;
                            m_oCurrentServer = pServer;
                            m_oState = FTPStateMachine.DeleteProject;
                            FTPLogic();
                            return;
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

        #region Windows Designer Generated Code

        /// <summary>
        /// Builds the controls from the resource file and wires the event handlers; the username
        /// box shares the password box's KeyPress handler, so Enter in either box saves the
        /// project.
        /// </summary>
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

        #region Overridden IBbExpressPanel Methods
        //IBbExpressPanel
        public void OnOk()
        {
            // OK runs the project save first; if no server or project is current afterwards, the
            // wizard form's DialogResult is reset so the form stays open.
            buttonProjectSave_Click(null, null);
            if (m_oCurrentServer == null || m_oCurrentProject == null)
            {
                Form expressWizard = this.ParentForm;
                expressWizard.DialogResult = DialogResult.None;
                return;
            }
        }

        public void OnHelp()
        {
            PushbuttonPub.ShowHelp(null, 530);
        }

        public string GetButtonText()
        {
            return CoreLoc.Translated.FTPMsgButtonText;
        }

        /// <summary>
        /// OnButtonValid receives whether the current selection is complete, and OnSend is raised
        /// by a project double-click.
        /// </summary>
        public event OnButtonValidDelegate OnButtonValid;
        public event OnSendDelegate OnSend;

        /// <summary>
        /// Opens a new manifest file in a subfolder of the temp path and writes its declaration and
        /// ftpManifest root, leaving both open. Returns false, with no writer, when no server or
        /// project is selected or when creating the file fails.
        /// </summary>
        public bool Start(HWnd pHwnd, int pPDFCount)
        {
            if ((m_oCurrentServer == null) || (m_oCurrentProject == null))
            {
                return false;
            }

            try
            {
                // create manifest 
                string dir = Path.GetTempPath() + "\\Mirilix Software\\FTP\\";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // File names use the time to the second; when a name already exists, a counter is
                // appended, so the second name in the same second ends in 1, the next in 2, and so
                // on.
                int iTry = 0;
                do
                {
                    m_sManifest = dir + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + (iTry == 0 ? "" : iTry.ToString()) + ".xml"; ;
                    iTry += 1;
                } 
                while (File.Exists(m_sManifest));
              
                m_oXmlWriter = new XmlTextWriter(new StreamWriter(m_sManifest, false, Encoding.UTF8));
                m_oXmlWriter.Formatting = Formatting.Indented;
                m_oXmlWriter.Indentation = 2;

                m_oXmlWriter.WriteStartDocument();
                m_oXmlWriter.WriteStartElement("ftpManifest");

                return true;
            }
            catch (Exception e)
            {
                m_oLog.Err("GUI.FTPControl.Start", null, e);
                m_oXmlWriter = null;
                return false;
            }
        }

        /// <summary>
        /// Returns the writer Start opened, or null before a successful Start; entries written
        /// through it go inside the ftpManifest root.
        /// </summary>
        public XmlTextWriter XmlDataFile
        {
            get { return m_oXmlWriter; }
        }

        /// <summary>
        /// Closes the manifest Start opened and launches the external client with it; without a
        /// writer from Start it returns false at once. The client path is read from the
        /// local-machine key of the first plugin found installed in a fixed order. If none is
        /// found, the manifest is closed, nothing runs, and false is returned.
        /// </summary>
        public bool Submit(HWnd pHwnd)
        {
            try
            {
                if (m_oXmlWriter == null)
                {
                    return false;
                }

                // close out the file
                m_oXmlWriter.WriteEndElement();
                m_oXmlWriter.WriteEndDocument();
                m_oXmlWriter.Close();                

                // figure out which vendor
                string sKey = "";
                PushbuttonPub pubTest = new PushbuttonPub();
                // The checks run in order and stop at the first match; the three versioned names
                // all map to the same registry folder.
                if (pubTest.IsPluginInstalled("AutoCAD17"))
                {
                    sKey = REG_APP_BASE + "AutoCAD";
                    PushbuttonPub.log.Log("Using AutoCAD17");
                }
                else if (pubTest.IsPluginInstalled("AutoCAD16"))
                {
                    sKey = REG_APP_BASE + "AutoCAD";
                    PushbuttonPub.log.Log("Using AutoCAD16");
                }
                else if (pubTest.IsPluginInstalled("AutoCAD15"))
                {
                    sKey = REG_APP_BASE + "AutoCAD";
                    PushbuttonPub.log.Log("Using AutoCAD15");
                }
                else if (pubTest.IsPluginInstalled("SolidWorks"))
                {
                    sKey = REG_APP_BASE + "SolidWorks";
                    PushbuttonPub.log.Log("Using SolidWorks");
                }
                else if (pubTest.IsPluginInstalled("Word"))
                {
                    sKey = REG_APP_BASE + "Office";
                    PushbuttonPub.log.Log("Using Office");
                }

                if (sKey != "")
                {
                    IBBRegistryKey key = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(sKey);
                    String pFTPMonitor  = (String)key.GetValue(KEY_FTP_CLIENT);
                    key.Close();

                    Process p = new Process();
                    p.StartInfo.FileName = pFTPMonitor;
                    // Each value is escaped and wrapped in quotes, giving three name=value
                    // arguments that keep spaces and quotes intact.
                    p.StartInfo.Arguments = "server=\"" + EscapeArgument(m_oCurrentServer.Name) + "\" project=\"" + EscapeArgument(m_oCurrentProject.Name) + "\" manifest=\"" + EscapeArgument(m_sManifest == null ? "" : m_sManifest) + "\"";
                    p.Start();

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                m_oLog.Err("GUI.FTPControl.Start", null, e);
                return false;
            }
        }

        /// <summary>
        /// Closes the open manifest and then, in the finally block, deletes its file, so the file
        /// is removed even when closing fails or Start never opened a writer. Returns true only
        /// when a writer was open and closed without error.
        /// </summary>
        public bool Cancel(HWnd pHwnd, bool pError)
        {
            try
            {
                if (m_oXmlWriter == null)
                {
                    return false;
                }

                // close out the file
                m_oXmlWriter.WriteEndElement();
                m_oXmlWriter.WriteEndDocument();
                m_oXmlWriter.Close();

                return true;
            }
            catch (Exception e)
            {
                m_oLog.Err("GUI.FTPControl.Cancel", null, e);
                return false;
            }
            finally
            {
                // delete the manifest
                try
                {
                    if (File.Exists(m_sManifest))
                    {
                        File.Delete(m_sManifest);
                    }
                }
                catch (Exception)
                {
                    //Ignore Exception
                }
            }
        }

        /// <summary>
        /// Reports to OnButtonValid the Valid flag of the current project, or false when no project
        /// is selected.
        /// </summary>
        public void Switch()
        {
            if (m_oCurrentProject != null)
            {
                if (OnButtonValid != null)
                {
                    OnButtonValid(m_oCurrentProject.Valid);
                }
            }
            else
            {
                if (OnButtonValid != null)
                {
                    OnButtonValid(false);
                }
            }
        }

        public bool OpenInViewer
        {
            get { return false; }
        }

        /// <summary>
        /// Gives the host the project's local folder, or null when there is no project.
        /// </summary>
        public string OrderTempDir
        {
            get
            {
                if (m_oCurrentProject == null)
                {
                    return null;
                }
                return m_oCurrentProject.LocalFolder;
            }
        }

        /// <summary>
        /// Follows the project's Plot flag, and is false when there is no project.
        /// </summary>
        public bool ProcessFiles
        {
            get
            {
                if (m_oCurrentProject == null)
                {
                    return false;
                }
                return m_oCurrentProject.Plot;
            }
        }

        public bool PDFOnly
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Public Methods

        #region Properties

        public Server CurrentServer
        {
            get { return m_oCurrentServer; }
        }

        public Project CurrentProject
        {
            get { return m_oCurrentProject; }
        }

        public ILogger Log
        {
            get
            {
                return m_oLog;
            }
            set
            {
                m_oLog = value;
            }
        }

        #endregion

        /// <summary>
        /// Finds a server by exact, case-sensitive name and makes it current, loading it and its
        /// first project into the form through SelectServer; when no name matches it returns null
        /// and changes nothing.
        /// </summary>
        public Server GetServer(string pServerName)
        {
            foreach (Server pItem in treeViewFTP.Nodes)
            {
                if (pItem.Name == pServerName)
                {
                    m_oCurrentServer = pItem;
                    m_oCurrentProject = null;
                    m_oState = FTPStateMachine.SelectServer;
                    FTPLogic();
                    return pItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Selects the server first, which loads its first project, then switches to the named
        /// project when one is found. If the server exists but the project does not, null is
        /// returned with the server and its first project left selected.
        /// </summary>
        public Project GetProject(string pServerName, string pProjectName)
        {
            Server pServer = GetServer(pServerName);

            if (pServer == null)
            {
                return null;
            }

            foreach (Project pItem in pServer.Nodes)
            {
                if (pItem.Name == pProjectName)
                {
                    m_oCurrentProject = pItem;
                    m_oState = FTPStateMachine.SelectProject;
                    FTPLogic();
                    return pItem;
                }
            }

            return null;
        }

        #endregion

        private void comboBoxServerName_KeyPress(object sender, KeyPressEventArgs e)
        {

            // allowing any characters in combo box for new names
            e.Handled = false;
        }
        /// <summary>
        /// Only digits and backspace (character 8) get into the box by typing;
        /// buttonServerSave_Click still checks the text with int.TryParse.
        /// </summary>
        private void textBoxPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            // allow numbers or back space character
            if (e.KeyChar == 8) //backspace
            {
                e.Handled = false;
                return;
            }

            if (Char.IsDigit(e.KeyChar)) //numeric digit
            {
                e.Handled = false;
                return;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Enter in the URL box saves the server directly instead of being passed to the text box.
        /// </summary>
        private void textBoxURL_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                buttonServerSave_Click(null, null);
            }
            else
            {
                e.Handled = false;
            }
        }

        private void textBoxProjectPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                buttonProjectSave_Click(null, null);
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Automatic upload can be set only while plotting is on; this handler does not check
        /// m_bProcessingLogic, so it also follows the values FTPLogic loads.
        /// </summary>
        private void checkBoxPlotCurrent_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxAutomaticUpload.Enabled = checkBoxPlotCurrent.Checked;
        }

        /// <summary>
        /// Replaces the resource text of the control itself and of the port label with translated
        /// strings.
        /// </summary>
        private void LocalizeTextContent()
        {
            Text = CoreLoc.Translated.Text_EmailTempateNameForm;
            labelPort.Text = CoreLoc.Translated.LabelPort;
        }
    }
}
