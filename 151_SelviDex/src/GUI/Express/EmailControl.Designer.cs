using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Interop.MSMAPI32;
using Mirilix.Plugin.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;

namespace SelviDex.GUI.Express
{
    /// <summary>
    /// Summary description for EmailControl.
    /// </summary>
    public class EmailControl : UserControl, IBbExpressPanel
    {
        private static readonly string REG_EMAIL = String.Format(@"Software\Mirilix Software\{0}\Plugins\Email", UtilitiesFactory.Worker.GetBrand().ProductYear);
        private const string REG_PROFILE = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles";
        private const string KEY_EMAIL = "Email";
        private const string KEY_MODE = "Mode";
        private const string KEY_MAIL_SERVER = "Server";
        private const string KEY_PORT = "Port";
        private const string KEY_AUTHENTICATE = "Authenticate";
        private const string KEY_USER = "User";
        private const string KEY_PASSWORD = "Pass";
        private const string KEY_TEMPLATE_FOLDER = "TemplateFolder";
        private const string KEY_INCLUDE_PLOT = "IncludePlot";

        private System.Windows.Forms.GroupBox groupBoxEmail;
        private System.Windows.Forms.Label labelTo;
        private System.Windows.Forms.Label labelCc;
        private System.Windows.Forms.Label labelBcc;
        private System.Windows.Forms.TextBox textBoxTo;
        private System.Windows.Forms.TextBox textBoxCc;
        private System.Windows.Forms.TextBox textBoxBcc;
        private System.Windows.Forms.Label labelSubject;
        private System.Windows.Forms.TextBox textBoxSubject;
        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.TextBox textBoxMessage;
        private System.Windows.Forms.Label labelAttachments;
        private System.Windows.Forms.CheckBox checkBoxZip;
        private System.Windows.Forms.TextBox textBoxAttachments;
        private System.Windows.Forms.Button buttonAddAttachment;
        private System.Windows.Forms.ComboBox comboBoxTemplate;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonConfigure;
        private System.Windows.Forms.GroupBox groupBoxTemplates;
        private System.Windows.Forms.Button buttonSetFolder;
        private Mirilix.Core.Utilities.UI.BBFolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBoxIncludePlot;
        private System.Windows.Forms.OpenFileDialog openFileDialogZip;

        private class TemplateFile
        {
            private string m_sPath;

            public TemplateFile(string path)
            { m_sPath = path; }

            public override string ToString()
            { return Path.GetFileNameWithoutExtension(m_sPath); }

            public string TemplatePath
            { get { return m_sPath; } }
        }

        /// <summary>
        /// When the button becomes valid or not valid, call this delegate.
        /// By default, the button becomes valid as soon as the dialog is visible.
        /// </summary>
        public event OnButtonValidDelegate OnButtonValid;

        /// <summary>
        /// In case the panel has to wait until it is visible to create its control, use this method.
        /// </summary>
        public event OnSendDelegate OnSend;


        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuItemDelete;
        private System.Windows.Forms.MenuItem menuItemSave;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemHelp;
        private System.Windows.Forms.Label labelFolderPreview;
        private System.Windows.Forms.Label labelSelectTemplate;
        private System.Windows.Forms.ToolTip toolTipFolderPreview;

        // attachment related
        private bool m_bZipAttachments;
        private ArrayList m_oAttachments;

        private ConfigureEmail m_oConfigEmail;

        public EmailControl()
        {
            InitializeComponent();
            LocalizeTextContent();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailControl));
            this.groupBoxEmail = new System.Windows.Forms.GroupBox();
            this.checkBoxIncludePlot = new System.Windows.Forms.CheckBox();
            this.groupBoxTemplates = new System.Windows.Forms.GroupBox();
            this.labelSelectTemplate = new System.Windows.Forms.Label();
            this.labelFolderPreview = new System.Windows.Forms.Label();
            this.buttonSetFolder = new System.Windows.Forms.Button();
            this.comboBoxTemplate = new System.Windows.Forms.ComboBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonConfigure = new System.Windows.Forms.Button();
            this.buttonAddAttachment = new System.Windows.Forms.Button();
            this.textBoxAttachments = new System.Windows.Forms.TextBox();
            this.checkBoxZip = new System.Windows.Forms.CheckBox();
            this.labelAttachments = new System.Windows.Forms.Label();
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.labelMessage = new System.Windows.Forms.Label();
            this.textBoxSubject = new System.Windows.Forms.TextBox();
            this.labelSubject = new System.Windows.Forms.Label();
            this.textBoxBcc = new System.Windows.Forms.TextBox();
            this.textBoxCc = new System.Windows.Forms.TextBox();
            this.textBoxTo = new System.Windows.Forms.TextBox();
            this.labelBcc = new System.Windows.Forms.Label();
            this.labelCc = new System.Windows.Forms.Label();
            this.labelTo = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemSave = new System.Windows.Forms.MenuItem();
            this.menuItemDelete = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.toolTipFolderPreview = new System.Windows.Forms.ToolTip(this.components);
            this.openFileDialogZip = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxEmail.SuspendLayout();
            this.groupBoxTemplates.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxEmail
            // 
            this.groupBoxEmail.Controls.Add(this.checkBoxIncludePlot);
            this.groupBoxEmail.Controls.Add(this.groupBoxTemplates);
            this.groupBoxEmail.Controls.Add(this.buttonConfigure);
            this.groupBoxEmail.Controls.Add(this.buttonAddAttachment);
            this.groupBoxEmail.Controls.Add(this.textBoxAttachments);
            this.groupBoxEmail.Controls.Add(this.checkBoxZip);
            this.groupBoxEmail.Controls.Add(this.labelAttachments);
            this.groupBoxEmail.Controls.Add(this.textBoxMessage);
            this.groupBoxEmail.Controls.Add(this.labelMessage);
            this.groupBoxEmail.Controls.Add(this.textBoxSubject);
            this.groupBoxEmail.Controls.Add(this.labelSubject);
            this.groupBoxEmail.Controls.Add(this.textBoxBcc);
            this.groupBoxEmail.Controls.Add(this.textBoxCc);
            this.groupBoxEmail.Controls.Add(this.textBoxTo);
            this.groupBoxEmail.Controls.Add(this.labelBcc);
            this.groupBoxEmail.Controls.Add(this.labelCc);
            this.groupBoxEmail.Controls.Add(this.labelTo);
            resources.ApplyResources(this.groupBoxEmail, "groupBoxEmail");
            this.groupBoxEmail.Name = "groupBoxEmail";
            this.groupBoxEmail.TabStop = false;
            // 
            // checkBoxIncludePlot
            // 
            resources.ApplyResources(this.checkBoxIncludePlot, "checkBoxIncludePlot");
            this.checkBoxIncludePlot.Name = "checkBoxIncludePlot";
            // 
            // groupBoxTemplates
            // 
            this.groupBoxTemplates.Controls.Add(this.labelSelectTemplate);
            this.groupBoxTemplates.Controls.Add(this.labelFolderPreview);
            this.groupBoxTemplates.Controls.Add(this.buttonSetFolder);
            this.groupBoxTemplates.Controls.Add(this.comboBoxTemplate);
            this.groupBoxTemplates.Controls.Add(this.buttonSave);
            resources.ApplyResources(this.groupBoxTemplates, "groupBoxTemplates");
            this.groupBoxTemplates.Name = "groupBoxTemplates";
            this.groupBoxTemplates.TabStop = false;
            // 
            // labelSelectTemplate
            // 
            resources.ApplyResources(this.labelSelectTemplate, "labelSelectTemplate");
            this.labelSelectTemplate.Name = "labelSelectTemplate";
            // 
            // labelFolderPreview
            // 
            resources.ApplyResources(this.labelFolderPreview, "labelFolderPreview");
            this.labelFolderPreview.Name = "labelFolderPreview";
            // 
            // buttonSetFolder
            // 
            resources.ApplyResources(this.buttonSetFolder, "buttonSetFolder");
            this.buttonSetFolder.Name = "buttonSetFolder";
            this.buttonSetFolder.Click += new System.EventHandler(this.buttonSetFolder_Click);
            // 
            // comboBoxTemplate
            // 
            resources.ApplyResources(this.comboBoxTemplate, "comboBoxTemplate");
            this.comboBoxTemplate.Name = "comboBoxTemplate";
            this.comboBoxTemplate.SelectedIndexChanged += new System.EventHandler(this.comboBoxTemplate_SelectedIndexChanged);
            this.comboBoxTemplate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxTemplate_KeyPress);
            this.comboBoxTemplate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.comboBoxTemplate_MouseDown);
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonConfigure
            // 
            resources.ApplyResources(this.buttonConfigure, "buttonConfigure");
            this.buttonConfigure.Name = "buttonConfigure";
            this.buttonConfigure.Click += new System.EventHandler(this.buttonConfigure_Click);
            // 
            // buttonAddAttachment
            // 
            resources.ApplyResources(this.buttonAddAttachment, "buttonAddAttachment");
            this.buttonAddAttachment.Name = "buttonAddAttachment";
            this.buttonAddAttachment.Click += new System.EventHandler(this.buttonAddAttachment_Click);
            // 
            // textBoxAttachments
            // 
            this.textBoxAttachments.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.textBoxAttachments, "textBoxAttachments");
            this.textBoxAttachments.Name = "textBoxAttachments";
            this.textBoxAttachments.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxAttachments_KeyDown);
            this.textBoxAttachments.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAttachments_KeyPress);
            this.textBoxAttachments.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textBoxAttachments_MouseUp);
            // 
            // checkBoxZip
            // 
            resources.ApplyResources(this.checkBoxZip, "checkBoxZip");
            this.checkBoxZip.Name = "checkBoxZip";
            // 
            // labelAttachments
            // 
            resources.ApplyResources(this.labelAttachments, "labelAttachments");
            this.labelAttachments.Name = "labelAttachments";
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.AcceptsReturn = true;
            this.textBoxMessage.AcceptsTab = true;
            resources.ApplyResources(this.textBoxMessage, "textBoxMessage");
            this.textBoxMessage.Name = "textBoxMessage";
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // textBoxSubject
            // 
            resources.ApplyResources(this.textBoxSubject, "textBoxSubject");
            this.textBoxSubject.Name = "textBoxSubject";
            // 
            // labelSubject
            // 
            resources.ApplyResources(this.labelSubject, "labelSubject");
            this.labelSubject.Name = "labelSubject";
            // 
            // textBoxBcc
            // 
            resources.ApplyResources(this.textBoxBcc, "textBoxBcc");
            this.textBoxBcc.Name = "textBoxBcc";
            // 
            // textBoxCc
            // 
            resources.ApplyResources(this.textBoxCc, "textBoxCc");
            this.textBoxCc.Name = "textBoxCc";
            // 
            // textBoxTo
            // 
            resources.ApplyResources(this.textBoxTo, "textBoxTo");
            this.textBoxTo.Name = "textBoxTo";
            // 
            // labelBcc
            // 
            resources.ApplyResources(this.labelBcc, "labelBcc");
            this.labelBcc.Name = "labelBcc";
            // 
            // labelCc
            // 
            resources.ApplyResources(this.labelCc, "labelCc");
            this.labelCc.Name = "labelCc";
            // 
            // labelTo
            // 
            resources.ApplyResources(this.labelTo, "labelTo");
            this.labelTo.Name = "labelTo";
            // 
            // openFileDialog
            // 
            this.openFileDialog.Multiselect = true;
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSave,
            this.menuItemDelete,
            this.menuItem1,
            this.menuItemHelp});
            // 
            // menuItemSave
            // 
            this.menuItemSave.Index = 0;
            resources.ApplyResources(this.menuItemSave, "menuItemSave");
            this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Index = 1;
            resources.ApplyResources(this.menuItemDelete, "menuItemDelete");
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Index = 3;
            resources.ApplyResources(this.menuItemHelp, "menuItemHelp");
            // 
            // EmailControl
            // 
            this.Controls.Add(this.groupBoxEmail);
            resources.ApplyResources(this, "$this");
            this.Name = "EmailControl";
            this.Load += new System.EventHandler(this.EmailControl_Load);
            this.groupBoxEmail.ResumeLayout(false);
            this.groupBoxEmail.PerformLayout();
            this.groupBoxTemplates.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void EmailControl_Load(object sender, System.EventArgs e)
        {
            m_sTempDir = "";
            OnSend = null;
            LoadSettings();
            if (OnSend != null)
                OnSend();
        }

        private void LoadSettings()
        {
            try
            {
                m_oConfigEmail = new ConfigureEmail();
                m_oAttachments = new ArrayList();
                m_oAttachmentSelections = new ArrayList();
                IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_EMAIL);
                if (key != null)
                {
                    m_oConfigEmail.Mode = (EmailMode)int.Parse((string)key.GetValue(KEY_MODE, "0"));
                    m_oConfigEmail.Email = (string)key.GetValue(KEY_EMAIL, "");
                    m_oConfigEmail.MailServer = (string)key.GetValue(KEY_MAIL_SERVER, "");
                    m_oConfigEmail.Port = int.Parse((string)key.GetValue(KEY_PORT, "25"));
                    m_oConfigEmail.AuthenticationRequired = (string)key.GetValue(KEY_AUTHENTICATE, "0") == "1";
                    m_oConfigEmail.UserName = (string)key.GetValue(KEY_USER, "");
                    m_oConfigEmail.Password = BBEncryption.Decrypt((string)key.GetValue(KEY_PASSWORD, ""));
                    checkBoxIncludePlot.Checked = (string)key.GetValue(KEY_INCLUDE_PLOT, "true") == "true";
                    m_sTemplateFolder = (string)key.GetValue(KEY_TEMPLATE_FOLDER, "");
                    if (m_sTemplateFolder == "")
                        m_sTemplateFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString() + "\\Mirilix\\E-mail";

                    if (!Directory.Exists(m_sTemplateFolder))
                    {
                        try
                        {
                            Directory.CreateDirectory(m_sTemplateFolder);
                        }
                        catch (Exception aCD)
                        {
                            string msg = string.Format(CoreLoc.Translated.MSG_ERR_EMAIL_INVALID_FOLDER, aCD.Message);
                            PushbuttonPub.MsgBox(Handle, msg);
                        }
                    }
                    else
                    {
                        RebuildTemplateBox();
                        comboBoxTemplate.Text = "";
                    }
                    RebuildFolderPreview();
                    key.Close();
                }
            }
            catch (Exception aLS)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.BluePrintForm_Load", null, aLS);
            }
        }

        private void ConfigureSMTP()
        {
            DialogResult r = DialogResult.None;
            r = m_oConfigEmail.ShowDialog(ParentForm);
            if (r != DialogResult.OK)
                return;
            try
            {
                IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_EMAIL);
                if (key != null)
                {
                    key.SetValue(KEY_EMAIL, m_oConfigEmail.Email);
                    key.SetValue(KEY_MAIL_SERVER, m_oConfigEmail.MailServer);
                    key.SetValue(KEY_PORT, m_oConfigEmail.Port.ToString());
                    key.SetValue(KEY_AUTHENTICATE, m_oConfigEmail.AuthenticationRequired ? "1" : "0");
                    key.SetValue(KEY_USER, m_oConfigEmail.UserName);
                    key.SetValue(KEY_PASSWORD, BBEncryption.Encrypt(m_oConfigEmail.Password));
                    key.Close();
                }
            }
            catch (Exception aCS)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.buttonOK", null, aCS);
            }
        }

        /// <summary>
        /// internal
        /// </summary>
        internal EmailMode Mode
        {
            get { return m_oConfigEmail.Mode; }
            set { m_oConfigEmail.Mode = value; }
        }

        /// <summary>
        /// Send each attachment in a separate zip file when mailing.
        /// </summary>
        public bool ZipAttachments
        {
            get { return m_bZipAttachments; }
            set { m_bZipAttachments = value; }
        }

        /// <summary>
        /// Attachment paths are in the array.
        /// </summary>
        public ArrayList Attachments
        {
            get { return m_oAttachments; }
            set { m_oAttachments = value; }
        }

        /// <summary>
        /// Call before Send to explicitly add an attachment.
        /// </summary>
        public void AddAttachment(string pPath)
        {
            m_oAttachments.Add(pPath);
        }

        /// <summary>
        /// The only public method you need to call.
        /// </summary>
        public void Send()
        {
            switch (m_oConfigEmail.Mode)
            {
                case EmailMode.DefaultClient:
                    LaunchDefault();
                    break;
                case EmailMode.SilentOutlook:
                    EmailThruOutlook();
                    break;
                case EmailMode.SMTP:
                    EmailThruSMTP();
                    break;
            }
        }

        private void EmailThruSMTP()
        {
            try
            {
                using MailMessage m = new MailMessage(m_oConfigEmail.Email, FormatEmailBox(textBoxTo).Replace(';', ','),
                    textBoxSubject.Text, textBoxMessage.Text);
                string cc = FormatEmailBox(textBoxCc).Replace(';', ',');
                if (cc.Length > 0)
                    m.CC.Add(cc);
                string bcc = FormatEmailBox(textBoxBcc).Replace(';', ',');
                if (bcc.Length > 0)
                    m.Bcc.Add(bcc);

                if (m_oIpc != null)
                {
                    m_oIpc.SetText(CoreLoc.Translated.EmailMsgAddingAttachments);
                    m_oIpc.StepTo(50);
                }
                foreach (string file in m_oAttachments)
                {
                    System.Net.Mail.Attachment att = new System.Net.Mail.Attachment(file);
                    System.Net.Mime.ContentDisposition disposition = att.ContentDisposition;
                    disposition.CreationDate = System.IO.File.GetCreationTime(file);
                    disposition.ModificationDate = System.IO.File.GetLastWriteTime(file);
                    disposition.ReadDate = System.IO.File.GetLastWriteTime(file);
                    m.Attachments.Add(att);
                }
                using SmtpClient client = new SmtpClient(m_oConfigEmail.MailServer, m_oConfigEmail.Port);
                if (m_oConfigEmail.AuthenticationRequired)
                {
                    client.UseDefaultCredentials = false;
                    client.Credentials = new NetworkCredential(m_oConfigEmail.UserName, m_oConfigEmail.Password);
                }
                if (m_oIpc != null)
                {
                    m_oIpc.SetText(CoreLoc.Translated.EmailMsgSendingViaSMTP);
                    m_oIpc.StepTo(80);
                }
                client.Send(m); // SYNCHRONOUS!!!
            }
            catch (Exception aOOM)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.EmailThruSMTP", null, aOOM);
                throw;
            }
        }

        private void LaunchDefault()
        {
            try
            {
                if (m_oIpc != null)
                {
                    m_oIpc.SetText(CoreLoc.Translated.EmailMsgLaunchingDefaultClient);
                    m_oIpc.StepTo(97);
                }

                MAPISession aSession = new MAPISessionClass();
                aSession.LogonUI = true;
                aSession.SignOn();

                IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_PROFILE);
                string defaultProf = null;
                if (key != null)
                {
                    defaultProf = (string)key.GetValue("DefaultProfile");
                    key.Close();
                }
                if (aSession.SessionID != 0)
                {
                    MAPIMessages msg = new MAPIMessagesClass();
                    msg.SessionID = aSession.SessionID;
                    msg.MsgIndex = -1;
                    msg.Compose();
                    msg.MsgSubject = textBoxSubject.Text == "" ? " " : textBoxSubject.Text;
                    msg.MsgNoteText = textBoxMessage.Text == "" ? " " : textBoxMessage.Text;
                    string[] recips = TextToArray(textBoxTo);
                    int recipIdx = 0;
                    for (int i = 0; i < recips.Length; i++)
                    {
                        msg.RecipIndex = recipIdx;
                        msg.RecipAddress = "SMTP:" + recips[i];
                        msg.RecipDisplayName = recips[i];
                        msg.RecipType = (short)MAPIRecipientClassCodeEnum.RecipTo;
                        recipIdx++;
                    }
                    recips = TextToArray(textBoxCc);
                    for (int i = 0; i < recips.Length; i++)
                    {
                        msg.RecipIndex = recipIdx;
                        msg.RecipAddress = "SMTP:" + recips[i];
                        msg.RecipDisplayName = recips[i];
                        msg.RecipType = (short)MAPIRecipientClassCodeEnum.RecipCC;
                        recipIdx++;
                    }
                    recips = TextToArray(textBoxBcc);
                    for (int i = 0; i < recips.Length; i++)
                    {
                        msg.RecipIndex = recipIdx;
                        msg.RecipAddress = "SMTP:" + recips[i];
                        msg.RecipDisplayName = recips[i];
                        msg.RecipType = (short)MAPIRecipientClassCodeEnum.RecipBCC;
                        recipIdx++;
                    }
                    for (int i = 0; i < m_oAttachments.Count; i++)
                    {
                        StringBuilder buf = new StringBuilder();
                        string path = (string)m_oAttachments[i];
                        buf.Append(Path.GetFileName(path));
                        msg.AttachmentIndex = i;
                        msg.AttachmentName = buf.ToString();
                        msg.AttachmentPathName = path;
                        msg.AttachmentPosition = i;
                    }
                    if (m_oIpc != null)
                    {
                        m_oIpc.Result = 0;
                        m_oIpc.End();
                        m_oIpc = null;
                    }
                    try
                    {
                        msg.Send(MAPIComposeUIControlEnum.MAPIDialog);
                    }
                    catch (System.Exception) { }
                    aSession.SignOff();
                }
            }
            catch (Exception aOOM)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.LaunchDefault()", null, aOOM);
            }

        }
        private void EmailThruOutlook()
        {
            object oAttachments = null;
            object oRecipient = null;
            object oMailItem = null;
            object myOutlookRecip = null;
            object oApp = null;
            object oSession = null;
            object objAttach = null;

            try
            {
                if (m_oIpc != null)
                {
                    m_oIpc.SetText(CoreLoc.Translated.EmailMsgLaunchingOutlook);
                    m_oIpc.StepTo(97);
                }

                Type olType = Type.GetTypeFromProgID("Outlook.Application");

                // Create the new instance.
                oApp = Activator.CreateInstance(olType);
                object[] codeArgs = new object[1];
                codeArgs[0] = "MAPI";
                oSession = oApp.GetType().InvokeMember("GetNamespace",
                    BindingFlags.InvokeMethod, null, oApp, codeArgs);
                codeArgs = new object[4];
                codeArgs[0] = Missing.Value;
                codeArgs[1] = Missing.Value;
                codeArgs[2] = false;
                codeArgs[3] = true;
                oSession.GetType().InvokeMember("Logon",
                    BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.InvokeMethod, null, oSession, codeArgs);
                codeArgs = new object[1];
                codeArgs[0] = 0;
                oMailItem = oApp.GetType().InvokeMember("CreateItem",
                    BindingFlags.InvokeMethod | BindingFlags.Instance |
                    BindingFlags.Public, null, oApp, codeArgs);
                codeArgs = new object[1];
                codeArgs[0] = textBoxSubject.Text;
                oMailItem.GetType().InvokeMember("Subject",
                    BindingFlags.SetProperty | BindingFlags.Public, null,
                    oMailItem, codeArgs);
                codeArgs = new object[1];
                codeArgs[0] = textBoxMessage.Text;
                oMailItem.GetType().InvokeMember("Body",
                    BindingFlags.Public | BindingFlags.SetProperty, null,
                    oMailItem, codeArgs);
                oRecipient = oMailItem.GetType().InvokeMember("Recipients",
                    BindingFlags.GetProperty | BindingFlags.Public, null,
                    oMailItem, null);
                string[] recips = TextToArray(textBoxTo);
                for (int i = 0; i < recips.Length; i++)
                {
                    codeArgs = new object[1];
                    codeArgs[0] = recips[i];
                    myOutlookRecip = oRecipient.GetType().InvokeMember("Add",
                        BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.InvokeMethod, null, oRecipient, codeArgs);
                    codeArgs[0] = 1;
                    myOutlookRecip.GetType().InvokeMember("Type",
                        BindingFlags.Public | BindingFlags.SetProperty, null, myOutlookRecip, codeArgs);
                    myOutlookRecip.GetType().InvokeMember("Resolve",
                        BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.InvokeMethod, null, myOutlookRecip, null);
                }
                recips = TextToArray(textBoxCc);
                for (int i = 0; i < recips.Length; i++)
                {
                    codeArgs = new object[1];
                    codeArgs[0] = recips[i];
                    myOutlookRecip = oRecipient.GetType().InvokeMember("Add",
                        BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.InvokeMethod, null, oRecipient, codeArgs);
                    codeArgs[0] = 2;
                    myOutlookRecip.GetType().InvokeMember("Type",
                        BindingFlags.Public | BindingFlags.SetProperty, null, myOutlookRecip, codeArgs);
                    myOutlookRecip.GetType().InvokeMember("Resolve",
                        BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.InvokeMethod, null, myOutlookRecip, null);
                }
                recips = TextToArray(textBoxBcc);
                for (int i = 0; i < recips.Length; i++)
                {
                    codeArgs = new object[1];
                    codeArgs[0] = recips[i];
                    myOutlookRecip = oRecipient.GetType().InvokeMember("Add",
                        BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.InvokeMethod, null, oRecipient, codeArgs);
                    codeArgs[0] = 3;
                    myOutlookRecip.GetType().InvokeMember("Type",
                        BindingFlags.Public | BindingFlags.SetProperty, null, myOutlookRecip, codeArgs);
                    myOutlookRecip.GetType().InvokeMember("Resolve",
                        BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.InvokeMethod, null, myOutlookRecip, null);
                }
                oAttachments = oMailItem.GetType().InvokeMember("Attachments",
                    BindingFlags.GetProperty | BindingFlags.Public, null, oMailItem, null);

                for (int i = 0; i < m_oAttachments.Count; i++)
                {
                    string path = (string)m_oAttachments[i];
                    string name = Path.GetFileName(path);
                    int type = 1; // 1 = file

                    codeArgs = new object[4];
                    codeArgs[0] = path;
                    codeArgs[1] = type;
                    codeArgs[2] = i; // starting position of the attachment in the body of the file
                    codeArgs[3] = name;

                    objAttach = oAttachments.GetType().InvokeMember("Add",
                        BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.InvokeMethod, null, oAttachments, codeArgs);
                }

                if (m_oIpc != null)
                {
                    m_oIpc.Result = 0;
                    m_oIpc.End();
                    m_oIpc = null;
                }
                oMailItem.GetType().InvokeMember("Send",
                    BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.InvokeMethod, null, oMailItem, null);

                oSession.GetType().InvokeMember("Logoff",
                    BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.InvokeMethod, null, oSession, null);
            }
            catch (Exception aCOM)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.EmailThruOutlook", null, aCOM);
            }
            finally
            {
                // Cleanup.
                ReleaseCom(objAttach);
                ReleaseCom(oAttachments);
                ReleaseCom(myOutlookRecip);
                ReleaseCom(oRecipient);
                ReleaseCom(oMailItem);
                ReleaseCom(oSession);
                ReleaseCom(oApp);
                objAttach = null;
                oAttachments = null;
                oRecipient = null;
                oMailItem = null;
                myOutlookRecip = null;
                oSession = null;
                oApp = null;
            }
        }

        private static void ReleaseCom(object o)
        {
            if (o != null && System.Runtime.InteropServices.Marshal.IsComObject(o))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
        }

        private void buttonConfigure_Click(object sender, System.EventArgs e)
        { ConfigureSMTP(); }
        private void comboBoxMode_SelectedIndexChanged(object sender, System.EventArgs e)
        { // no comboBoxMode anymore!
        }

        private bool MakeZip(string pZipFile)
        {
            try
            {
                string[] filenames = (string[])m_oAttachments.ToArray(typeof(string));

                using ICSharpCode.SharpZipLib.Zip.ZipOutputStream oZipOut = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(
                    File.Create(pZipFile));
                oZipOut.SetLevel(9);
                foreach (string filename in filenames)
                {
                    using FileStream oFs = File.OpenRead(filename);
                    byte[] buffer = new byte[oFs.Length];
                    oFs.Read(buffer, 0, buffer.Length);
                    ICSharpCode.SharpZipLib.Zip.ZipEntry oEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(
                        Path.GetFileName(filename));
                    oEntry.DateTime = DateTime.Now;

                    oFs.Close();
                    oZipOut.PutNextEntry(oEntry);
                    oZipOut.Write(buffer, 0, buffer.Length);
                }
                oZipOut.Finish();
                oZipOut.Close();
            }
            catch (Exception aZIP)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.MakeZip", pZipFile, aZIP);
                return false;
            }
            m_oAttachments.Clear();
            m_oAttachments.Add(pZipFile);
                
            return true;
        }

        private string[] TextToArray(TextBox t)
        {
            string[] odds = t.Text.Split(new char[] { ';', ',', ' ', ':' });
            ArrayList evens = new ArrayList();
            foreach (string odd in odds)
            {
                if (odd.Length > 0 & odd.Length < 255)
                    evens.Add(odd);
            }
            return (string[])evens.ToArray(typeof(string));
        }

        private string FormatEmailBox(TextBox t)
        {
            string temp = t.Text;
            temp = temp.Replace(",", ";");
            temp = temp.Replace(":", ";");
            temp = temp.Replace(" ", "");
            return temp;
        }

        private void buttonAddAttachment_Click(object sender, System.EventArgs e)
        {
            DialogResult r = openFileDialog.ShowDialog(ParentForm);
            if (r == DialogResult.OK)
            {
                foreach (string file in openFileDialog.FileNames)
                    m_oAttachments.Add(file);
            }
            RegenerateAttachmentBox();
        }

        private void RegenerateAttachmentBox()
        {
            textBoxAttachments.Clear();
            StringBuilder buf = new StringBuilder();
            foreach (string file in m_oAttachments)
            {
                if (buf.Length > 0)
                    buf.Append("; ");
                buf.Append(Path.GetFileName(file));
                try
                {
                    FileInfo finfo = new FileInfo(file);
                    long size = finfo.Length;
                    size /= 1000;
                    buf.Append(" (" + size.ToString() + " KB)");
                }
                catch (FileNotFoundException)
                {
                    buf.Append(CoreLoc.Translated.EmailErrMsgFileNotFound);
                }
            }
            textBoxAttachments.Text = buf.ToString();
        }

        private ArrayList m_oAttachmentSelections;

        private void textBoxAttachments_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int p = textBoxAttachments.SelectionStart;
            int pend = p + textBoxAttachments.SelectionLength;
            int index = 0;
            int start = -1;
            int len = -1;
            m_oAttachmentSelections.Clear();
            string[] splitter = textBoxAttachments.Text.Split(new char[] { ';' });
            try
            {
                for (int i = 0; i < splitter.Length; i++)
                {
                    if (p <= index + splitter[i].Length && pend >= index)
                    {
                        if (start == -1)
                            start = index;
                        m_oAttachmentSelections.Add(i);
                    }
                    else if (start != -1)
                    {
                        len = (index - 1) - start;
                        break;
                    }
                    index = index + splitter[i].Length + 1;
                }
                if (len == -1)
                    len = (index - 1) - start;

                textBoxAttachments.SelectionStart = start;
                textBoxAttachments.SelectionLength = len;
            }
            catch (Exception) // can't find start or len
            {
                m_oAttachments.Clear();
                m_oAttachmentSelections.Clear();
                textBoxAttachments.Text = "";
            }
        }

        private void textBoxAttachments_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Delete || e.KeyCode == System.Windows.Forms.Keys.Back)
            {
                if (m_oAttachmentSelections.Count > 0)
                {
                    for (int i = m_oAttachmentSelections.Count - 1; i >= 0; i--)
                    {
                        m_oAttachments.RemoveAt((int)m_oAttachmentSelections[i]);
                        m_oAttachmentSelections.RemoveAt(i);
                    }
                    RegenerateAttachmentBox();
                }
            }
            e.Handled = true;
        }

        private void textBoxAttachments_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        { e.Handled = true; }


        private string m_sTemplateFolder;

        private void buttonSetFolder_Click(object sender, System.EventArgs e)
        {
            try
            {
                folderBrowserDialog.SelectedPath = m_sTemplateFolder;
                if (folderBrowserDialog.ShowDialog(ParentForm) == DialogResult.OK)
                {
                    m_sTemplateFolder = folderBrowserDialog.SelectedPath;

                    // save the folder
                    IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_EMAIL);
                    if (key != null)
                    {
                        key.SetValue(KEY_TEMPLATE_FOLDER, m_sTemplateFolder);
                        key.Close();
                    }
                    RebuildTemplateBox();

                    RebuildFolderPreview();
                }
            }
            catch (Exception aSFE)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.buttonSetFolder_Click", m_sTemplateFolder, aSFE);
            }
        }

        private void buttonSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                string pathname = m_sTemplateFolder + "\\" + comboBoxTemplate.Text + ".xml";
                if (comboBoxTemplate.Text == "")
                {
                    PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.MSG_ERR_EMAIL_NO_TEMPLATE_NAME);
                    return;
                }
                if (File.Exists(pathname))
                    File.Delete(pathname);
                using System.Xml.XmlTextWriter oXW = new System.Xml.XmlTextWriter(
                    new System.IO.StreamWriter(pathname, false, System.Text.Encoding.UTF8));
                oXW.Formatting = System.Xml.Formatting.Indented;
                oXW.Indentation = 2;
                oXW.WriteStartDocument();
                oXW.WriteStartElement("emailTemplate");
                oXW.WriteElementString("name", comboBoxTemplate.Text);

                string[] recips = TextToArray(textBoxTo);
                foreach (string recip in recips)
                    oXW.WriteElementString("to", WebUtil.BBUrlPathEncode(recip));
                recips = TextToArray(textBoxCc);
                foreach (string recip in recips)
                    oXW.WriteElementString("cc", WebUtil.BBUrlPathEncode(recip));
                recips = TextToArray(textBoxBcc);
                foreach (string recip in recips)
                    oXW.WriteElementString("bcc", WebUtil.BBUrlPathEncode(recip));

                oXW.WriteElementString("subject", WebUtil.BBUrlPathEncode(textBoxSubject.Text));
                oXW.WriteElementString("body", WebUtil.BBUrlPathEncode(textBoxMessage.Text));

                oXW.WriteElementString("zipAttach", checkBoxZip.Checked ? "true" : "false");

                oXW.WriteEndElement();
                oXW.WriteEndDocument();
                oXW.Close();

                RebuildTemplateBox();
            }
            catch (Exception aSFE)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.buttonSave_Click", null, aSFE);                
                string msg = string.Format(CoreLoc.Translated.MSG_ERR_EMAIL_SAVE, aSFE.Message);
                PushbuttonPub.MsgBox(Handle, msg);
            }
        }

        private void LoadTemplate(string pXmlFile)
        {
            XmlTextReader oXr = null;
            try
            {
                textBoxTo.Text = "";
                textBoxCc.Text = "";
                textBoxBcc.Text = "";
                textBoxSubject.Text = "";
                textBoxMessage.Text = "";

                oXr = new XmlTextReader(new System.IO.StreamReader(pXmlFile, System.Text.Encoding.UTF8));
                oXr.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
                oXr.XmlResolver = null;
                XmlDocument oDoc = new XmlDocument();
                oDoc.XmlResolver = null;
                oDoc.Load(oXr);
                if (oDoc.DocumentElement.Name == "emailTemplate")
                {
                    XmlNodeList oTmpls = oDoc.DocumentElement.SelectNodes("to");
                    foreach (XmlNode recip in oTmpls)
                    {
                        if (recip.NodeType != System.Xml.XmlNodeType.Element)
                            continue;
                        if (textBoxTo.Text == "")
                            textBoxTo.Text = WebUtil.BBUrlDecode(recip.FirstChild.Value);
                        else
                            textBoxTo.Text += "; " + WebUtil.BBUrlDecode(recip.FirstChild.Value);
                    }
                    oTmpls = oDoc.DocumentElement.SelectNodes("cc");
                    foreach (XmlNode recip in oTmpls)
                    {
                        if (recip.NodeType != System.Xml.XmlNodeType.Element)
                            continue;
                        if (textBoxCc.Text == "")
                            textBoxCc.Text = WebUtil.BBUrlDecode(recip.FirstChild.Value);
                        else
                            textBoxCc.Text += "; " + WebUtil.BBUrlDecode(recip.FirstChild.Value);
                    }
                    oTmpls = oDoc.DocumentElement.SelectNodes("bcc");
                    foreach (XmlNode recip in oTmpls)
                    {
                        if (recip.NodeType != System.Xml.XmlNodeType.Element)
                            continue;
                        if (textBoxBcc.Text == "")
                            textBoxBcc.Text = WebUtil.BBUrlDecode(recip.FirstChild.Value);
                        else
                            textBoxBcc.Text += "; " + WebUtil.BBUrlDecode(recip.FirstChild.Value);
                    }

                    XmlNode oTemplate = oDoc.DocumentElement.SelectSingleNode("subject");
                    if (oTemplate.NodeType == System.Xml.XmlNodeType.Element && oTemplate.FirstChild != null)
                        textBoxSubject.Text = WebUtil.BBUrlDecode(oTemplate.FirstChild.Value);

                    oTemplate = oDoc.DocumentElement.SelectSingleNode("body");
                    if (oTemplate.NodeType == System.Xml.XmlNodeType.Element && oTemplate.FirstChild != null)
                        textBoxMessage.Text = WebUtil.BBUrlDecode(oTemplate.FirstChild.Value);

                    oTemplate = oDoc.DocumentElement.SelectSingleNode("zipAttach");
                    if (oTemplate.NodeType == System.Xml.XmlNodeType.Element && oTemplate.FirstChild != null)
                        checkBoxZip.Checked = oTemplate.FirstChild.Value == "true";
                }
            }
            catch (Exception aLT)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.LoadTemplate", null, aLT);
            }
            finally
            {
                if (oXr != null)
                    oXr.Close();
            }
        }

        private void RebuildTemplateBox()
        {
            comboBoxTemplate.Items.Clear();
            string[] templates = Directory.GetFiles(m_sTemplateFolder, "*.xml");
            foreach (string file in templates)
            {
                XmlTextReader oXr = null;
                try
                {
                    oXr = new XmlTextReader(
                        new System.IO.StreamReader(file, System.Text.Encoding.UTF8));
                    oXr.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
                    oXr.XmlResolver = null;
                    XmlDocument oDoc = new XmlDocument();
                    oDoc.XmlResolver = null;
                    oDoc.Load(oXr);
                    if (oDoc.DocumentElement.Name == "emailTemplate")
                        comboBoxTemplate.Items.Add(new TemplateFile(file));
                }
                catch (Exception aRTB)
                {
                    PushbuttonPub.log.Err("GUI.EmailControl.RebuildTemplateBox", null, aRTB);
                    string msg = string.Format(CoreLoc.Translated.MSG_ERR_EMAIL_INVALID_FOLDER, aRTB.Message);
                    PushbuttonPub.MsgBox(Handle, msg);
                }
                finally
                {
                    if (oXr != null)
                        oXr.Close();
                }
            }
            comboBoxTemplate.Text = "";
        }
        private void RebuildFolderPreview()
        {
            int maxLen = 40;
            int headLen = 10;
            if (m_sTemplateFolder.Length < maxLen)
            {
                labelFolderPreview.Text = m_sTemplateFolder;
            }
            else
            {
                StringBuilder buffer = new StringBuilder();
                buffer.Append(m_sTemplateFolder.Substring(0, headLen));
                buffer.Append("...");
                buffer.Append(m_sTemplateFolder.Substring(m_sTemplateFolder.Length - (maxLen - headLen), maxLen - headLen));
                labelFolderPreview.Text = buffer.ToString();
            }
            
            //add tooltip text
            toolTipFolderPreview.RemoveAll();
            toolTipFolderPreview.SetToolTip(labelFolderPreview, m_sTemplateFolder);
        }

        private void comboBoxTemplate_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (comboBoxTemplate.Text != "")
                LoadTemplate(((TemplateFile)comboBoxTemplate.SelectedItem).TemplatePath);
        }

        private void comboBoxTemplate_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right && comboBoxTemplate.Text != "")
            {
                if (comboBoxTemplate.SelectedIndex < 0)
                    menuItemDelete.Enabled = false;
                else
                    menuItemDelete.Enabled = true;
                contextMenu.Show(comboBoxTemplate, new Point(e.X, e.Y));
            }
        }

        private void menuItemDelete_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (comboBoxTemplate.SelectedItem != null)
                {
                    string path = ((TemplateFile)comboBoxTemplate.SelectedItem).TemplatePath;
                    if (File.Exists(path))
                    {
                        DialogResult result = MessageBox.Show(this,
                            String.Format(CoreLoc.Translated.EmailQuestionAreYouSureYouWantToDelete, comboBoxTemplate.Text),
                            CoreLoc.Translated.FTPQuestionDeleteTitle,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1);
                        if (result == DialogResult.Yes)
                        {
                            File.Delete(path);
                            RebuildTemplateBox();
                            comboBoxTemplate.Text = "";
                        }
                    }
                }
            }
            catch (Exception aMIDC)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.menuItemDelete_Click", null, aMIDC);
            }
        }

        private void menuItemSave_Click(object sender, System.EventArgs e)
        {
            buttonSave_Click(sender, e);
        }

        public void OnOk()
        {
            try
            {
                IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_EMAIL);
                if (key != null)
                {
                    key.SetValue(KEY_MODE, ((int)(m_oConfigEmail.Mode)).ToString());
                    key.SetValue(KEY_INCLUDE_PLOT, (checkBoxIncludePlot.Checked ? "true" : "false"));
                    key.Close();
                }
            }
            catch (Exception aCUS)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.Send()", null, aCUS);
            }
        }

        public void OnHelp()
        { PushbuttonPub.ShowHelp(null,510);
        }

        public string GetButtonText()
        { return CoreLoc.Translated.StrSend;
        }

        /// <summary>
        /// This is called when the express tool is pressed.
        /// 
        /// Do not generate the files here since the app may not have picked up the parameters yet.
        /// Generate the files in the on submit return.
        /// </summary>
        public bool Start(System.IntPtr pHwnd, int pPDFCount)
        {
            try
            {
                if (Directory.Exists(OrderTempDir))
                    Directory.Delete(OrderTempDir, true);

                Directory.CreateDirectory(OrderTempDir);
            }
            catch (Exception aS)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.Start()", null, aS);
                return false;
            }

            return true;
        }

        public bool Submit(System.IntPtr pHwnd)
        {
            m_sZipName = null;
            if (checkBoxZip.Checked == true)
            {
                if (m_oAttachments.Count > 0 || checkBoxIncludePlot.Checked)
                {
                    PromptForFileNameForm form = new PromptForFileNameForm(m_sTempDir);
                    form.TopMost = true;
                    form.Title = CoreLoc.Translated.EmailMsgEnterZipFileName;
                    form.Caption = CoreLoc.Translated.StrColumnFilename;
                    if (form.ShowDialog(new Mirilix.Core.Utilities.WinWrapper(pHwnd)) == DialogResult.OK)
                    {
                        m_sZipName = m_sTempDir + "\\" + form.FileName;
                        if (Path.GetExtension(m_sZipName).ToLower() != ".zip")
                            m_sZipName += ".zip";
                    }
                }
            }

            Mirilix.Core.SharedUtilities.GUI.FormProgress oProgress = new Mirilix.Core.SharedUtilities.GUI.FormProgress(CoreLoc.Translated.EmailMsgTitleEmailing,
                CoreLoc.Translated.MsgComplete);
            ThreadPool.QueueUserWorkItem(this.OnSubmit, oProgress);
            oProgress.ShowDialog(new Mirilix.Core.Utilities.WinWrapper(pHwnd));
            int result = oProgress.Result;

            return true;
        }

        public void OnSubmit(object status)
        { 
            m_oIpc = ((IProgressCallback)status);
            ArrayList userAttachments = new ArrayList(m_oAttachments);
            try
            {
                m_oIpc.Begin(0, 100);
                string[] files = Directory.GetFiles(m_sTempDir);
                foreach (string file in files)
                {
                    m_oAttachments.Add(file);
                }
                m_oIpc.StepTo(10);

                if (checkBoxZip.Checked == true)
                {
                    m_oIpc.SetText(CoreLoc.Translated.EmailMsgZippingAttachments);
                    if (m_sZipName != null)
                    {
                        MakeZip(m_sZipName);
                    }
                }

                Send();

                if (m_oIpc != null)
                {
                    m_oIpc.StepTo(97);
                    m_oIpc.SetText(CoreLoc.Translated.EmailMsgFinishing);

                    m_oIpc.Result = 0;
                    m_oIpc.End();
                    m_oIpc = null;
                }
            }
            catch (Exception aOS)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.OnSubmit", null, aOS);
                if (m_oIpc != null)
                {
                    m_oIpc.End();
                    m_oIpc = null;
                }
            }
            finally
            {
                m_oAttachments = userAttachments;
            }
        }

        public bool Cancel(System.IntPtr pHwnd, bool pError)
        {
            m_sTempDir = "";
            return true;
        }

        private void comboBoxTemplate_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (Char.IsLetterOrDigit(e.KeyChar)) e.Handled = false;
            else
            {
                switch (e.KeyChar)
                {
                    case (char)0x08:
                    case (char)0x20: //space
                    case (char)0x21: //'!'
                    case (char)0x23: //'#'
                    case (char)0x24: //'$'
                    case (char)0x25: //'%'
                    case (char)0x26: //'&'
                    case (char)0x27: //'\''
                    case (char)0x28: //'('
                    case (char)0x29: //')'
                    case (char)0x2D: //'-'
                    case (char)0x40: //'@'
                    case (char)0x5E: //'^'
                    case (char)0x5F: //'_'
                    case (char)0x60: //'`'
                    case (char)0x7B: //'{'
                    case (char)0x7D: //'}'
                    case (char)0x7E: //'~'
                        e.Handled = false;
                        break;
                    default:
                        e.Handled = true;
                        break;
                }
            }
        }

        public void Switch()
        {
            if (OnButtonValid != null)
                OnButtonValid(true);
        }

        public System.Xml.XmlTextWriter XmlDataFile
        { get { return null; } }

        public bool OpenInViewer
        { get { return false; } }
        private string m_sTempDir;
        private string m_sZipName;
        private IProgressCallback m_oIpc;

        public string OrderTempDir
        {
            get
            {
                if (m_sTempDir == null || m_sTempDir == "")
                    m_sTempDir = Path.GetTempPath() + @"\Mirilix Software\Email." + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + @"\";
                return m_sTempDir;
            }
        }

        public bool ProcessFiles
        {
            get { return this.checkBoxIncludePlot.Checked; }
        }
        /// <summary>
        /// Email lets the user choose whether to email PDF only, or original files as well.
        /// If this function returns true, then the file must be PDF and the user CANNOT choose which files to include.
        /// </summary>
        public bool PDFOnly
        {
            get { return false; }
        }

        //this is used for localization 
    private void LocalizeTextContent()
    {
      buttonAddAttachment.Text = CoreLoc.Translated.ButtonAddAttachment;
      buttonConfigure.Text = CoreLoc.Translated.ButtonConfigure_EmailControl;
      buttonSetFolder.Text = CoreLoc.Translated.ButtonSetFolder;
      checkBoxIncludePlot.Text = CoreLoc.Translated.CheckBoxIncludePlot;
      checkBoxZip.Text = CoreLoc.Translated.CheckBoxZip;
      groupBoxEmail.Text = CoreLoc.Translated.GroupBoxEmail; 
      groupBoxTemplates.Text = CoreLoc.Translated.GroupBoxTemplates_EmailControl;
      labelAttachments.Text = CoreLoc.Translated.LabelAttachments;
      labelBcc.Text = CoreLoc.Translated.LabelBcc;
      labelCc.Text = CoreLoc.Translated.LabelCc;
      labelMessage.Text = CoreLoc.Translated.LabelMessage_EmailControl;
      labelSelectTemplate.Text = CoreLoc.Translated.LabelSelectTemplate;
      labelSubject.Text = CoreLoc.Translated.LabelSubject_EmailControl;
      labelTo.Text = CoreLoc.Translated.LabelTo;
      menuItemDelete.Text = CoreLoc.Translated.MenuItemDelete_EmailControl;
      menuItemHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
      menuItemSave.Text = CoreLoc.Translated.MenuItemSave;
      buttonSave.Text = CoreLoc.Translated.ButtonSaveGlobal;
      menuItem1.Text = CoreLoc.Translated.MenuItemPUSep2;
    }

    }
}
