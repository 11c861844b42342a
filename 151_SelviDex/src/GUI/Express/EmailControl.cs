/*
 * Provides a panel that gathers recipients, subject, body and attachments, then sends them by
 * SMTP, through Outlook automation or through the default MAPI client, depending on the stored
 * mode. Settings live under a current-user registry key: LoadSettings reads them when the control
 * loads, ConfigureSMTP writes the server settings, and OnOk writes the mode and plot flag. The
 * host calls Start to create a fresh temp folder for generated files, then Submit, which may ask
 * for a zip name and then runs OnSubmit on a thread-pool thread while a progress dialog blocks.
 * OnSubmit adds the temp folder's files to the attachment list, zips them if asked, dispatches
 * through Send, and always restores the user's own list afterwards. Templates are XML files in a
 * chosen folder that save and restore the address, subject, body and zip fields.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI;
using Mirilix.Windows.Utilities.UI; // FormProgress (044, in the core)
using Mirilix.Interop.MSMAPI32;
using Mirilix.Plugin.Localization;
using ICSharpCode.SharpZipLib.Zip;
using MAPISession = Mirilix.Interop.MSMAPI32.MAPISession;
using MAPISessionClass = Mirilix.Interop.MSMAPI32.MAPISessionClass;
using SmtpMail = System.Net.Mail.SmtpClient;

namespace SelviDex.GUI.Express;

/// <summary>
/// Host panel for the express send flow: the IBbExpressPanel members near the end are the calls the
/// host makes, and everything else supports them.
/// </summary>
public class EmailControl : UserControl, IBbExpressPanel
{
    /// <summary>
    /// Per-user registry path for this panel's settings; the middle segment comes from the brand's
    /// product year, so each year's build keeps its own settings.
    /// </summary>
    private static readonly string REG_EMAIL = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Email";
    /// <summary>
    /// Registry path that LaunchDefault reads to find the default MAPI messaging profile.
    /// </summary>
    private const string REG_PROFILE = "Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles";
    /// <summary>
    /// Registry value names under REG_EMAIL; all are stored as strings, with numbers and flags
    /// converted on read and write.
    /// </summary>
    private const string KEY_EMAIL = "Email";
    private const string KEY_MODE = "Mode";
    private const string KEY_MAIL_SERVER = "Server";
    private const string KEY_PORT = "Port";
    private const string KEY_AUTHENTICATE = "Authenticate";
    private const string KEY_USER = "User";
    private const string KEY_PASSWORD = "Pass";
    private const string KEY_TEMPLATE_FOLDER = "TemplateFolder";
    private const string KEY_INCLUDE_PLOT = "IncludePlot";

    private GroupBox groupBoxEmail;
    private Label labelTo;
    private Label labelCc;
    private Label labelBcc;
    private TextBox textBoxTo;
    private TextBox textBoxCc;
    private TextBox textBoxBcc;
    private Label labelSubject;
    private TextBox textBoxSubject;
    private Label labelMessage;
    private TextBox textBoxMessage;
    private Label labelAttachments;
    private CheckBox checkBoxZip;
    private TextBox textBoxAttachments;
    private Button buttonAddAttachment;
    private ComboBox comboBoxTemplate;
    private Button buttonSave;
    private Button buttonConfigure;
    private GroupBox groupBoxTemplates;
    private Button buttonSetFolder;
    private BBFolderBrowserDialog folderBrowserDialog;
    private OpenFileDialog openFileDialog;
    private System.ComponentModel.IContainer components = null;
    private CheckBox checkBoxIncludePlot;
    private ContextMenuStrip contextMenu;
    private ToolStripMenuItem menuItemDelete;
    private ToolStripMenuItem menuItemSave;
    private ToolStripMenuItem menuItem1;
    private ToolStripMenuItem menuItemHelp;
    private Label labelFolderPreview;
    private Label labelSelectTemplate;
    private ToolTip toolTipFolderPreview;

    /// <summary>
    /// Backing field for ZipAttachments; Submit and OnSubmit decide on zipping from checkBoxZip,
    /// not from this field.
    /// </summary>
    private bool m_bZipAttachments; // if true, zip the attachments before sending
    /// <summary>
    /// Holds full paths; OnSubmit temporarily extends or replaces it and then puts back a copy of
    /// the user's entries.
    /// </summary>
    private ArrayList m_oAttachments; // list of string filenames that are attachments
    /// <summary>
    /// Dialog object that also serves as the in-memory holder of mode, server, port, credentials
    /// and sender address.
    /// </summary>
    private ConfigureEmail m_oConfigEmail;
    /// <summary>
    /// Boxed int indexes into m_oAttachments, filled by textBoxAttachments_MouseUp and used by the
    /// Delete/Backspace handler.
    /// </summary>
    private ArrayList m_oAttachmentSelections; // list of user selections in the attachments box
    private string m_sTemplateFolder;
    /// <summary>
    /// Per-send temp folder; empty means OrderTempDir will generate a new timestamped path on its
    /// next read.
    /// </summary>
    private string m_sTempDir;
    /// <summary>
    /// Progress callback set only while OnSubmit runs; each send path ends it and sets it to null
    /// so later code skips further updates.
    /// </summary>
    private IProgressCallback m_oIpc;
    private OpenFileDialog openFileDialogZip;
    /// <summary>
    /// Full path of the zip to build, or null when zipping is off or the name prompt was cancelled.
    /// </summary>
    private string m_sZipName;

    /// <summary>
    /// LocalizeTextContent must run after InitializeComponent, because it replaces the texts that
    /// the resource pass has just applied.
    /// </summary>
    public EmailControl()
    {
        InitializeComponent();
        LocalizeTextContent();
    }

    /// <summary>
    /// Disposes the designer container, which owns the tooltip; the other controls are disposed
    /// through the control tree by the base class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Designer layout: resource values set sizes and positions, the file dialog allows
    /// multi-select, and the handlers for buttons, template combo and attachment box are wired
    /// here.
    /// </summary>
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
        this.contextMenu = new System.Windows.Forms.ContextMenuStrip();
        this.menuItemSave = new System.Windows.Forms.ToolStripMenuItem();
        this.menuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
        this.menuItem1 = new System.Windows.Forms.ToolStripMenuItem();
        this.menuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
        this.toolTipFolderPreview = new System.Windows.Forms.ToolTip(this.components);
        this.openFileDialogZip = new System.Windows.Forms.OpenFileDialog();
        this.groupBoxEmail.SuspendLayout();
        this.groupBoxTemplates.SuspendLayout();
        base.SuspendLayout();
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
        resources.ApplyResources(this.checkBoxIncludePlot, "checkBoxIncludePlot");
        this.checkBoxIncludePlot.Name = "checkBoxIncludePlot";
        this.groupBoxTemplates.Controls.Add(this.labelSelectTemplate);
        this.groupBoxTemplates.Controls.Add(this.labelFolderPreview);
        this.groupBoxTemplates.Controls.Add(this.buttonSetFolder);
        this.groupBoxTemplates.Controls.Add(this.comboBoxTemplate);
        this.groupBoxTemplates.Controls.Add(this.buttonSave);
        resources.ApplyResources(this.groupBoxTemplates, "groupBoxTemplates");
        this.groupBoxTemplates.Name = "groupBoxTemplates";
        this.groupBoxTemplates.TabStop = false;
        resources.ApplyResources(this.labelSelectTemplate, "labelSelectTemplate");
        this.labelSelectTemplate.Name = "labelSelectTemplate";
        resources.ApplyResources(this.labelFolderPreview, "labelFolderPreview");
        this.labelFolderPreview.Name = "labelFolderPreview";
        resources.ApplyResources(this.buttonSetFolder, "buttonSetFolder");
        this.buttonSetFolder.Name = "buttonSetFolder";
        this.buttonSetFolder.Click += new System.EventHandler(this.buttonSetFolder_Click);
        resources.ApplyResources(this.comboBoxTemplate, "comboBoxTemplate");
        this.comboBoxTemplate.Name = "comboBoxTemplate";
        this.comboBoxTemplate.SelectedIndexChanged += new System.EventHandler(this.comboBoxTemplate_SelectedIndexChanged);
        this.comboBoxTemplate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxTemplate_KeyPress);
        this.comboBoxTemplate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.comboBoxTemplate_MouseDown);
        resources.ApplyResources(this.buttonSave, "buttonSave");
        this.buttonSave.Name = "buttonSave";
        this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
        resources.ApplyResources(this.buttonConfigure, "buttonConfigure");
        this.buttonConfigure.Name = "buttonConfigure";
        this.buttonConfigure.Click += new System.EventHandler(this.buttonConfigure_Click);
        resources.ApplyResources(this.buttonAddAttachment, "buttonAddAttachment");
        this.buttonAddAttachment.Name = "buttonAddAttachment";
        this.buttonAddAttachment.Click += new System.EventHandler(this.buttonAddAttachment_Click);
        this.textBoxAttachments.Cursor = System.Windows.Forms.Cursors.Default;
        resources.ApplyResources(this.textBoxAttachments, "textBoxAttachments");
        this.textBoxAttachments.Name = "textBoxAttachments";
        this.textBoxAttachments.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxAttachments_KeyDown);
        this.textBoxAttachments.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAttachments_KeyPress);
        this.textBoxAttachments.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textBoxAttachments_MouseUp);
        resources.ApplyResources(this.checkBoxZip, "checkBoxZip");
        this.checkBoxZip.Name = "checkBoxZip";
        resources.ApplyResources(this.labelAttachments, "labelAttachments");
        this.labelAttachments.Name = "labelAttachments";
        this.textBoxMessage.AcceptsReturn = true;
        this.textBoxMessage.AcceptsTab = true;
        resources.ApplyResources(this.textBoxMessage, "textBoxMessage");
        this.textBoxMessage.Name = "textBoxMessage";
        resources.ApplyResources(this.labelMessage, "labelMessage");
        this.labelMessage.Name = "labelMessage";
        resources.ApplyResources(this.textBoxSubject, "textBoxSubject");
        this.textBoxSubject.Name = "textBoxSubject";
        resources.ApplyResources(this.labelSubject, "labelSubject");
        this.labelSubject.Name = "labelSubject";
        resources.ApplyResources(this.textBoxBcc, "textBoxBcc");
        this.textBoxBcc.Name = "textBoxBcc";
        resources.ApplyResources(this.textBoxCc, "textBoxCc");
        this.textBoxCc.Name = "textBoxCc";
        resources.ApplyResources(this.textBoxTo, "textBoxTo");
        this.textBoxTo.Name = "textBoxTo";
        resources.ApplyResources(this.labelBcc, "labelBcc");
        this.labelBcc.Name = "labelBcc";
        resources.ApplyResources(this.labelCc, "labelCc");
        this.labelCc.Name = "labelCc";
        resources.ApplyResources(this.labelTo, "labelTo");
        this.labelTo.Name = "labelTo";
        this.openFileDialog.Multiselect = true;
        this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
        System.Windows.Forms.ToolStripItemCollection items = contextMenu.Items;
        System.Windows.Forms.ToolStripItem[] toolStripItems = new System.Windows.Forms.ToolStripMenuItem[]
        {
            this.menuItemSave,
            this.menuItemDelete,
            this.menuItem1,
            this.menuItemHelp
        };
        items.AddRange(toolStripItems);
        this.menuItemSave.MergeIndex = 0;
        resources.ApplyResources(this.menuItemSave, "menuItemSave");
        this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
        this.menuItemDelete.MergeIndex = 1;
        resources.ApplyResources(this.menuItemDelete, "menuItemDelete");
        this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
        this.menuItem1.MergeIndex = 2;
        resources.ApplyResources(this.menuItem1, "menuItem1");
        this.menuItemHelp.MergeIndex = 3;
        resources.ApplyResources(this.menuItemHelp, "menuItemHelp");
        base.Controls.Add(this.groupBoxEmail);
        resources.ApplyResources(this, "$this");
        base.Name = "EmailControl";
        base.Load += new System.EventHandler(this.EmailControl_Load);
        this.groupBoxEmail.ResumeLayout(false);
        this.groupBoxEmail.PerformLayout();
        this.groupBoxTemplates.ResumeLayout(false);
        base.ResumeLayout(false);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Clearing the temp path here makes the first OrderTempDir read create a new timestamped
    /// folder name for this session.
    /// </summary>
    private void EmailControl_Load(object sender, EventArgs e)
    {
        m_sTempDir = "";
        OnSend = null;

        // Loads the saved settings and the template list before anything else on the control is
        // used.
        LoadSettings();
        OnSend?.Invoke();
    }

    /// <summary>
    /// Retrieve settings from the registry, or default if the user has not changed them yet
    /// </summary>
    private void LoadSettings()
    {
        // Any failure here, such as a non-numeric mode or port, is logged and skips the rest of
        // the loading, leaving later fields at their defaults.
        try
        {
            // The attachment lists are created here, so AddAttachment or the attachment box must
            // not be used before the control has loaded.
            m_oConfigEmail = new ConfigureEmail();
            m_oAttachments = new ArrayList();
            m_oAttachmentSelections = new ArrayList();

            IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_EMAIL);
            if (key != null)
            {
                // Defaults when a value is missing: mode 0, port 25, no authentication, empty
                // credentials, and plot included ("true").
                m_oConfigEmail.Mode = (EmailMode)int.Parse((string)key.GetValue(KEY_MODE, "0"));
                m_oConfigEmail.Email = (string)key.GetValue(KEY_EMAIL, "");
                m_oConfigEmail.MailServer = (string)key.GetValue(KEY_MAIL_SERVER, "");
                m_oConfigEmail.Port = int.Parse((string)key.GetValue(KEY_PORT, "25"));
                // Only the exact string "1" turns authentication on; any other stored value means
                // off.
                m_oConfigEmail.AuthenticationRequired = ((string)key.GetValue(KEY_AUTHENTICATE, "0") == "1");
                m_oConfigEmail.UserName = (string)key.GetValue(KEY_USER, "");
                // Password is stored encrypted and decrypted here with the same helper that
                // ConfigureSMTP uses to encrypt it.
                m_oConfigEmail.Password = BBEncryption.Decrypt((string)key.GetValue(KEY_PASSWORD, ""));
                checkBoxIncludePlot.Checked = ((string)key.GetValue(KEY_INCLUDE_PLOT, "true") == "true");

                m_sTemplateFolder = (string)key.GetValue(KEY_TEMPLATE_FOLDER, "");
                // With no stored folder, templates default to a subfolder of the user's Documents
                // folder.
                if (m_sTemplateFolder == "")
                {
                    m_sTemplateFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).ToString() + "\\Mirilix\\E-mail";
                }
                // A missing folder is created but not scanned, since it cannot hold templates yet;
                // an existing one fills the template combo.
                if (Directory.Exists(m_sTemplateFolder) == false)
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(m_sTemplateFolder);
                    }
                    catch (Exception err)
                    {
                        // This prevents us from dying due to an invalid folder..
                        string szMsg = string.Format(CoreLoc.Translated.MSG_ERR_EMAIL_INVALID_FOLDER, err.Message);
                        // Failure to create the folder is only reported; loading goes on so the
                        // rest of the panel still works.
                        PushbuttonPub.MsgBox(Handle, szMsg);
                    }
                }
                else
                {
                    RebuildTemplateBox();
                    comboBoxTemplate.Text = "";
                }

                // in any case we need to RebuildFolderPreview
                RebuildFolderPreview();

                // The preview label is refreshed whether or not the folder existed, so it always
                // shows the current path.
                key.Close();
            }
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.BluePrintForm.BluePrintForm_Load", null, pinched);
        }
    }

    /// <summary>
    /// Shows the configuration dialog and persists its values only on OK; the mode is not written
    /// here but in OnOk.
    /// </summary>
    private void ConfigureSMTP()
    {
        DialogResult pinched = DialogResult.Abort;
        // The dialog object keeps its values after closing, so a cancelled dialog may still leave
        // edits in m_oConfigEmail for this session.
        pinched = m_oConfigEmail.ShowDialog(ParentForm);
        if (pinched != DialogResult.OK)
        {
            return;
        }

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
                // Stored encrypted so that LoadSettings can decrypt it with the matching call.
                key.SetValue(KEY_PASSWORD, BBEncryption.Encrypt(m_oConfigEmail.Password));
                key.Close();
            }
        }
        catch (Exception pinched2)
        {
            PushbuttonPub.log.Err("GUI.BluePrintForm.buttonOK", null, pinched2);
        }
    }

    /// <summary>
    /// Exposes the configured send mode, which Send switches on.
    /// </summary>
    internal EmailMode Mode
    {
        get => this.m_oConfigEmail.Mode;
        set => this.m_oConfigEmail.Mode = value;
    }

    public bool ZipAttachments
    {
        get => this.m_bZipAttachments;
        set => this.m_bZipAttachments = value;
    }

    /// <summary>
    /// Direct access to the attachment list; replacing it swaps the list that OnSubmit later copies
    /// and restores.
    /// </summary>
    public ArrayList Attachments
    {
        get => this.m_oAttachments;
        set => this.m_oAttachments = value;
    }

    public void AddAttachment(string pPath) => this.m_oAttachments.Add((object)pPath);

    /// <summary>
    /// Dispatches by configured mode; NotConfigured sends nothing and returns without error.
    /// </summary>
    public void Send()
    {
        switch (this.m_oConfigEmail.Mode)
        {
            case EmailMode.NotConfigured:
                break;
            case EmailMode.DefaultClient:
                this.LaunchDefault();
                break;
            case EmailMode.SilentOutlook:
                this.EmailThruOutlook();
                break;
            case EmailMode.SMTP:
                this.EmailThruSMTP();
                break;
        }
    }

    /// <summary>
    /// Build and send an e-mail message using SMTP.
    /// </summary>
    private void EmailThruSMTP()
    {
        // Unlike the other two send paths, this one rethrows after logging, so OnSubmit's catch
        // ends the progress dialog.
        try
        {
            using MailMessage email = new MailMessage(m_oConfigEmail.Email, FormatEmailBox(textBoxTo).Replace(';', ','), textBoxSubject.Text, textBoxMessage.Text);

            // cc
            string ccConcat = FormatEmailBox(textBoxCc).Replace(';', ',');
            if (ccConcat.Length > 0)
            {
                email.CC.Add(ccConcat);
            }

            // bcc
            string bccConcat = FormatEmailBox(textBoxBcc).Replace(';', ',');
            if (bccConcat.Length > 0)
            {
                email.Bcc.Add(bccConcat);
            }

            // Progress is moved to 50 before attachments and to 80 before sending, so each stage
            // is visible.
            if (m_oIpc != null)
            {
                m_oIpc.SetText(CoreLoc.Translated.EmailMsgAddingAttachments);
                m_oIpc.StepTo(50);
            }

            // attachments
            foreach (string path in m_oAttachments)
            {
                // Each attachment reads its file path; the content disposition copies the file's
                // creation and write times into the MIME header.
                Attachment attachment = new Attachment(path);
                System.Net.Mime.ContentDisposition disposition = attachment.ContentDisposition;

                disposition.CreationDate = File.GetCreationTime(path);
                disposition.ModificationDate = File.GetLastWriteTime(path);
                disposition.ReadDate = File.GetLastWriteTime(path);

                //this saves the last modified date//

                email.Attachments.Add(attachment);
            }

            // set the smtp server
            using SmtpMail mailer = new SmtpMail(m_oConfigEmail.MailServer, m_oConfigEmail.Port);

            // Explicit credentials are set only when authentication is required; otherwise the
            // client's defaults stand.
            if (m_oConfigEmail.AuthenticationRequired)
            {
                mailer.UseDefaultCredentials = false;
                mailer.Credentials = new System.Net.NetworkCredential(m_oConfigEmail.UserName, m_oConfigEmail.Password);
            }

            if (m_oIpc != null)
            {
                m_oIpc.SetText(CoreLoc.Translated.EmailMsgSendingViaSMTP);
                m_oIpc.StepTo(80);
            }

            // Sends synchronously on the worker thread; the using declarations dispose the client
            // and the message with its attachments when the method ends.
            mailer.Send(email);
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.EmailThruSMTP", null, pinched);
            throw;
        }
    }

    /// <summary>
    /// Launch the default e-mail client to send the e-mail
    /// </summary>
    private void LaunchDefault()
    {
        // Errors in this path are logged and swallowed, so OnSubmit treats the send as finished.
        try
        {
            if (m_oIpc != null)
            {
                m_oIpc.SetText(CoreLoc.Translated.EmailMsgLaunchingDefaultClient);
                m_oIpc.StepTo(97);
            }

            // LogonUI lets MAPI prompt for a profile when needed; a SessionID of 0 afterwards
            // means no session, and nothing is composed.
            MAPISession session = new MAPISessionClass();
            session.LogonUI = true;
            session.SignOn();

            // check the system default email profile
            IBBRegistryKey keyMail = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_PROFILE);
            string sProfile = null;
            if (keyMail != null)
            {
                sProfile = (string)keyMail.GetValue("DefaultProfile");
                keyMail.Close();
            }

            if (session.SessionID != 0)
            {
                MAPIMessages message = new MAPIMessagesClass();
                message.SessionID = session.SessionID;
                // MsgIndex -1 selects the compose buffer that Compose fills.
                message.MsgIndex = -1;
                message.Compose();

                // give it something in case of empty..
                message.MsgSubject = textBoxSubject.Text == "" ? " " : textBoxSubject.Text;
                message.MsgNoteText = textBoxMessage.Text == "" ? " " : textBoxMessage.Text;

                // Recipient indexes run on across To, CC and BCC in that order; RecipType 1, 2 and
                // 3 are the MAPI To, CC and BCC kinds. For two To and one CC address, indexes 0
                // and 1 are To and 2 is CC.
                string[] aryToRecip = TextToArray(textBoxTo);
                int iRecipidx = 0;
                for (int i = 0; i < aryToRecip.Length; i++)
                {
                    message.RecipIndex = iRecipidx;
                    // Each address gets the "SMTP:" prefix so MAPI uses it as an internet address;
                    // the display name is the bare address.
                    message.RecipAddress = "SMTP:" + aryToRecip[i];
                    message.RecipDisplayName = aryToRecip[i];
                    message.RecipType = 1;
                    iRecipidx++;
                }

                string[] aryCCRecip = TextToArray(textBoxCc);
                for (int i = 0; i < aryCCRecip.Length; i++)
                {
                    message.RecipIndex = iRecipidx;
                    message.RecipAddress = "SMTP:" + aryCCRecip[i];
                    message.RecipDisplayName = aryCCRecip[i];
                    message.RecipType = 2;
                    iRecipidx++;
                }

                string[] aryBCCRecip = TextToArray(textBoxBcc);
                for (int i = 0; i < aryBCCRecip.Length; i++)
                {
                    message.RecipIndex = iRecipidx;
                    message.RecipAddress = "SMTP:" + aryBCCRecip[i];
                    message.RecipDisplayName = aryBCCRecip[i];
                    message.RecipType = 3;
                    iRecipidx++;
                }

                // Each attachment gets its own index and position equal to its list slot, shown
                // under its file name alone.
                for (int i = 0; i < m_oAttachments.Count; i++)
                {
                    StringBuilder sb = new StringBuilder();
                    string sPath = (string)m_oAttachments[i];
                    sb.Append(Path.GetFileName(sPath));
                    message.AttachmentIndex = i;
                    message.AttachmentName = sb.ToString();
                    message.AttachmentPathName = sPath;
                    message.AttachmentPosition = i;
                }

                // The progress dialog is closed before Send, so it does not sit over the mail
                // client's window.
                if (m_oIpc != null)
                {
                    m_oIpc.Result = 0;
                    m_oIpc.End();
                    m_oIpc = null;
                }

                try
                {
                    // Exceptions from Send are ignored so that SignOff still runs.
                    message.Send(1);
                }
                catch (Exception)
                {
                    // do nothing
                }
                session.SignOff();
            }
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.LaunchDefault()", null, pinched);
        }
    }

    /// <summary>
    /// Use Outlook Object library through .net reflection
    /// </summary>
    private void EmailThruOutlook()
    {
        object outlookApp = null;
        object nameSpace = null;
        object newOutlookMsg = null;
        object recpts = null;
        object recipient = null;
        object attachments = null;
        object attachment = null;

        try
        {
            if (m_oIpc != null)
            {
                m_oIpc.SetText(CoreLoc.Translated.EmailMsgLaunchingOutlook);
                m_oIpc.StepTo(97);
            }

            // Creates the Outlook.Application COM object from its ProgID; if Outlook is not
            // registered, the catch below logs the failure.
            Type outlookType = Type.GetTypeFromProgID("Outlook.Application");
            outlookApp = Activator.CreateInstance(outlookType);

            nameSpace = outlookApp.GetType().InvokeMember("GetNamespace", BindingFlags.InvokeMethod, null, outlookApp, new object[] { "MAPI" });
            // Logon arguments: no profile, no password, no dialog, and a new session.
            nameSpace.GetType().InvokeMember("Logon", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, nameSpace, new object[] { Type.Missing, Type.Missing, false, true });
            // Item type 0 is a mail item.
            newOutlookMsg = outlookApp.GetType().InvokeMember("CreateItem", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, outlookApp, new object[] { 0 });

            // subject and body
            newOutlookMsg.GetType().InvokeMember("Subject", BindingFlags.Public | BindingFlags.SetProperty, null, newOutlookMsg, new object[] { textBoxSubject.Text });
            newOutlookMsg.GetType().InvokeMember("Body", BindingFlags.Public | BindingFlags.SetProperty, null, newOutlookMsg, new object[] { textBoxMessage.Text });

            recpts = newOutlookMsg.GetType().InvokeMember("Recipients", BindingFlags.Public | BindingFlags.GetProperty, null, newOutlookMsg, null);

            string[] to = TextToArray(textBoxTo);
            for (int i = 0; i < to.Length; i++)
            {
                // Each address is added, given a recipient type of 1, 2 or 3 for To, CC and BCC,
                // and resolved against the address book before sending.
                recipient = recpts.GetType().InvokeMember("Add", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, recpts, new object[] { to[i] });
                recipient.GetType().InvokeMember("Type", BindingFlags.Public | BindingFlags.SetProperty, null, recipient, new object[] { 1 });
                recipient.GetType().InvokeMember("Resolve", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, recipient, null);
            }

            string[] cc = TextToArray(textBoxCc);
            for (int i = 0; i < cc.Length; i++)
            {
                recipient = recpts.GetType().InvokeMember("Add", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, recpts, new object[] { cc[i] });
                recipient.GetType().InvokeMember("Type", BindingFlags.Public | BindingFlags.SetProperty, null, recipient, new object[] { 2 });
                recipient.GetType().InvokeMember("Resolve", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, recipient, null);
            }

            string[] bcc = TextToArray(textBoxBcc);
            for (int i = 0; i < bcc.Length; i++)
            {
                recipient = recpts.GetType().InvokeMember("Add", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, recpts, new object[] { bcc[i] });
                recipient.GetType().InvokeMember("Type", BindingFlags.Public | BindingFlags.SetProperty, null, recipient, new object[] { 3 });
                recipient.GetType().InvokeMember("Resolve", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, recipient, null);
            }

            // Attachment Add takes the path, type 1 to attach by value, a position and the display
            // name.
            attachments = newOutlookMsg.GetType().InvokeMember("Attachments", BindingFlags.Public | BindingFlags.GetProperty, null, newOutlookMsg, null);
            for (int i = 0; i < m_oAttachments.Count; i++)
            {
                string sPath = (string)m_oAttachments[i];
                string sFilename = Path.GetFileName(sPath);
                int nType = 1; // olByValue
                attachment = attachments.GetType().InvokeMember("Add", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, attachments, new object[] { sPath, nType, i, sFilename });
            }

            // right before we send, close the progress window
            if (m_oIpc != null)
            {
                m_oIpc.Result = 0;
                m_oIpc.End();
                m_oIpc = null;
            }

            newOutlookMsg.GetType().InvokeMember("Send", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, newOutlookMsg, null);

            nameSpace.GetType().InvokeMember("Logoff", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, nameSpace, null);
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.EmailThruOutlook", null, pinched);
        }
        finally
        {
            // Releases every COM wrapper this method still holds; recipient and attachment point
            // only at the last one created in their loops.
            ReleaseCom(attachment);
            ReleaseCom(attachments);
            ReleaseCom(recipient);
            ReleaseCom(recpts);
            ReleaseCom(newOutlookMsg);
            ReleaseCom(nameSpace);
            ReleaseCom(outlookApp);
            // no more init values.. reinit in case of required re-run
            attachment = null;
            attachments = null;
            outlookApp = null;
            nameSpace = null;
            newOutlookMsg = null;
            recpts = null;
            recipient = null;
        }
    }

    /// <summary>
    /// Releases only real COM objects; null or managed values are skipped.
    /// </summary>
    private static void ReleaseCom(object o)
    {
        if (o != null && Marshal.IsComObject(o))
        {
            Marshal.ReleaseComObject(o);
        }
    }

    /// <summary>
    /// When configure is pressed.
    /// </summary>
    private void buttonConfigure_Click(object sender, EventArgs e) => ConfigureSMTP();

    /// <summary>
    /// Mode has changed
    /// </summary>
    private void comboBoxMode_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Compress attachments into a zip file
    /// </summary>
    private bool MakeZip(string pZipFile)
    {
        try
        {
            string[] aryFile = (string[])m_oAttachments.ToArray(typeof(string));

            using ZipOutputStream pack = new ZipOutputStream(File.Create(pZipFile));
            // Level 9 is the highest compression that SharpZipLib offers.
            pack.SetLevel(9);

            foreach (string szFile in aryFile)
            {
                using FileStream fin = File.OpenRead(szFile);
                // Each file is read into memory whole before its entry is written, so memory use
                // grows with the size of the largest file.
                byte[] buffer = new byte[fin.Length];
                fin.Read(buffer, 0, buffer.Length);

                // Entries carry only the file name, without folders, and are stamped with the
                // current time rather than the file's own time.
                string entryName = Path.GetFileName(szFile);
                ZipEntry newEntry = new ZipEntry(entryName);
                newEntry.DateTime = DateTime.Now;
                fin.Close();
                pack.PutNextEntry(newEntry);
                pack.Write(buffer, 0, buffer.Length);
            }

            pack.Finish();
            pack.Close();
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.MakeZip", pZipFile, pinched);
            return (false);
        }

        m_oAttachments.Clear();
        m_oAttachments.Add(pZipFile);
        return (true);
    }

    /// <summary>
    /// Convert a semicolon delimited text box to an array
    /// </summary>
    private string[] TextToArray(TextBox t)
    {
        string[] aryAddresses = t.Text.Split(new char[] { ';', ',', ' ', ':' });
        ArrayList list = new ArrayList();
        foreach (string address in aryAddresses)
        {
            if (address.Length > 0 & address.Length < 255)
            {
                list.Add(address);
            }
        }
        return (string[])list.ToArray(typeof(string));
    }

    private string FormatEmailBox(TextBox t)
    {
        string str = t.Text;
        str = str.Replace(",", ";");
        str = str.Replace(":", ";");
        str = str.Replace(" ", "");
        return str;
    }

    /// <summary>
    /// Adds every file picked in the multi-select dialog; the box is redrawn even when the dialog
    /// is cancelled.
    /// </summary>
    private void buttonAddAttachment_Click(object sender, EventArgs e)
    {
        DialogResult result = openFileDialog.ShowDialog(this.ParentForm);
        if (result == DialogResult.OK)
        {
            foreach (string fileName in openFileDialog.FileNames)
            {
                m_oAttachments.Add(fileName);
            }
        }
        RegenerateAttachmentBox();
    }

    /// <summary>
    /// Change the main box of attachments and append file sizes.
    /// </summary>
    private void RegenerateAttachmentBox()
    {
        // clear the textbox
        textBoxAttachments.Clear();

        // Entries are joined with "; ", the separator that textBoxAttachments_MouseUp splits on to
        // map clicks back to list indexes.
        StringBuilder sb = new StringBuilder();
        foreach (string fileName in m_oAttachments)
        {
            if (sb.Length > 0)
            {
                sb.Append("; ");
            }

            sb.Append(Path.GetFileName(fileName));
            try
            {
                FileInfo fi = new FileInfo(fileName);
                // Size in thousands of bytes, truncated: 1,536 bytes shows as 1 KB and 999 bytes
                // as 0 KB.
                long KB = fi.Length;
                KB /= 1000;
                sb.Append(" (" + KB.ToString() + " KB)");
            }
            catch (FileNotFoundException)
            {
                // A missing file gets a localized marker instead of a size; other file errors are
                // not caught here.
                sb.Append(CoreLoc.Translated.EmailErrMsgFileNotFound);
            }
        }
        textBoxAttachments.Text = sb.ToString();
    }

    /// <summary>
    /// This converts the text box into a selectable list, where you can highlight and remove files
    /// </summary>
    private void textBoxAttachments_MouseUp(object sender, MouseEventArgs e)
    {
        // Widens a click or drag to whole entries and records their indexes. Example: in "a.pdf (1
        // KB); b.pdf (2 KB)", segment 0 is 12 characters long and segment 1 starts at 13; a click
        // at 15 skips segment 0, matches segment 1, and selects 13 characters from 13, the whole
        // second entry.
        int pos = textBoxAttachments.SelectionStart;
        int endPos = pos + textBoxAttachments.SelectionLength;
        int len = 0;	// how far we have gone through the string
        int selStart = -1;
        int selLen = -1;
        m_oAttachmentSelections.Clear();
        string[] txt = textBoxAttachments.Text.Split(';');
        try
        {
            for (int i = 0; i < txt.Length; i++)
            {
                // A segment matches when the selection range touches the span from its start to
                // its end.
                if (pos <= (len + txt[i].Length) && endPos >= len)
                {
                    //we're in, record beginning spot
                    if (selStart == -1)
                    {
                        selStart = len;
                    }
                    m_oAttachmentSelections.Add(i);
                }
                else
                {
                    if (selStart != -1)
                    {
                        // end of selection, set hilite length
                        selLen = (len - 1) - selStart;
                        break;	//done
                    }
                }
                // len moves to the next segment's start, adding one for the ';' separator.
                len = len + txt[i].Length + 1;	// add a bit on for ";"
            }
            // Reached when the selection ran to the last segment; the highlight then extends to
            // the end of the text.
            if (selLen == -1)
            {
                // went right up to end of line, or no selection was found
                selLen = (len - 1) - selStart;
            }
            textBoxAttachments.SelectionStart = selStart;
            textBoxAttachments.SelectionLength = selLen;
        }
        catch (Exception)
        {
            // We give a clear out of the attachments and dump our selection..
            m_oAttachments.Clear();
            m_oAttachmentSelections.Clear();
            textBoxAttachments.Text = "";
        }
    }

    /// <summary>
    /// Allow for deletion of attachments
    /// </summary>
    private void textBoxAttachments_KeyDown(object sender, KeyEventArgs e)
    {
        // Delete and Backspace remove the recorded entries; every key is marked handled, so the
        // box's text cannot be edited directly.
        if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
        {
            if (m_oAttachmentSelections.Count > 0)
            {
                // loop backwards so we remove the right objects
                for (int i = m_oAttachmentSelections.Count - 1; i >= 0; i--)
                {
                    int index = (int)m_oAttachmentSelections[i];
                    if (index < m_oAttachments.Count)
                    {
                        m_oAttachments.RemoveAt(index);
                    }
                    m_oAttachmentSelections.RemoveAt(i);
                }
                RegenerateAttachmentBox();
            }
        }
        e.Handled = true;
    }

    /// <summary>
    /// Do not allow for keypading..
    /// </summary>
    private void textBoxAttachments_KeyPress(object sender, KeyPressEventArgs e) => e.Handled = true;

    /// <summary>
    /// Persists the chosen folder right away, then reloads the template list and the path preview
    /// from it.
    /// </summary>
    private void buttonSetFolder_Click(object sender, EventArgs e)
    {
        try
        {
            folderBrowserDialog.SelectedPath = m_sTemplateFolder;
            if (folderBrowserDialog.ShowDialog(this.ParentForm) == DialogResult.OK)
            {
                m_sTemplateFolder = folderBrowserDialog.SelectedPath;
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
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.buttonSetFolder_Click", m_sTemplateFolder, pinched);
        }
    }

    /// <summary>
    /// Writes the current fields as an XML template named after the combo's text, overwriting any
    /// file of that name; attachments are not saved.
    /// </summary>
    private void buttonSave_Click(object sender, EventArgs e)
    {
        try
        {
            string szOut = m_sTemplateFolder + "\\" + comboBoxTemplate.Text + ".xml";
            // A blank name is refused with a message before anything is written.
            if (comboBoxTemplate.Text == "")
            {
                PushbuttonPub.MsgBox(Handle, CoreLoc.Translated.MSG_ERR_EMAIL_NO_TEMPLATE_NAME);
                return;
            }

            if (File.Exists(szOut) == true)
            {
                File.Delete(szOut);
            }

            using XmlTextWriter xmlOut = new XmlTextWriter(new StreamWriter(szOut, false, Encoding.UTF8));
            xmlOut.Formatting = Formatting.Indented;
            xmlOut.Indentation = 2;
            xmlOut.WriteStartDocument();
            xmlOut.WriteStartElement("emailTemplate");

            xmlOut.WriteElementString("name", comboBoxTemplate.Text);

            string[] to = TextToArray(textBoxTo);
            foreach (string s in to)
            {
                // Each address becomes its own element, encoded with the helper whose counterpart
                // LoadTemplate uses to decode it.
                xmlOut.WriteElementString("to", WebUtil.BBUrlPathEncode(s));
            }

            string[] cc = TextToArray(textBoxCc);
            foreach (string s in cc)
            {
                xmlOut.WriteElementString("cc", WebUtil.BBUrlPathEncode(s));
            }

            string[] bcc = TextToArray(textBoxBcc);
            foreach (string s in bcc)
            {
                xmlOut.WriteElementString("bcc", WebUtil.BBUrlPathEncode(s));
            }

            xmlOut.WriteElementString("subject", WebUtil.BBUrlPathEncode(textBoxSubject.Text));
            xmlOut.WriteElementString("body", WebUtil.BBUrlPathEncode(textBoxMessage.Text));
            // The zip choice is saved as the literal "true" or "false", which is what LoadTemplate
            // compares against.
            xmlOut.WriteElementString("zipAttach", checkBoxZip.Checked ? "true" : "false");

            xmlOut.WriteEndElement();
            xmlOut.WriteEndDocument();
            xmlOut.Close();

            // Reloads the combo so a new template appears; this also clears the combo's text.
            RebuildTemplateBox();
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.buttonSave_Click", null, pinched);
            string szMsg = string.Format(CoreLoc.Translated.MSG_ERR_EMAIL_SAVE, pinched.Message);
            PushbuttonPub.MsgBox(Handle, szMsg);
        }
    }

    /// <summary>
    /// Clears the address, subject and body fields, then fills them from an emailTemplate file;
    /// other root elements leave them empty, and errors are logged only.
    /// </summary>
    private void LoadTemplate(string pXmlFile)
    {
        XmlTextReader xmlIn = null;
        try
        {
            textBoxTo.Text = "";
            textBoxCc.Text = "";
            textBoxBcc.Text = "";
            textBoxSubject.Text = "";
            textBoxMessage.Text = "";

            xmlIn = new XmlTextReader(new StreamReader(pXmlFile, Encoding.UTF8));
            xmlIn.WhitespaceHandling = WhitespaceHandling.None;
            // With no resolver, parsing does not fetch external resources that the file refers to.
            xmlIn.XmlResolver = null;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlIn);
            if (xmlDoc.DocumentElement.Name == "emailTemplate")
            {
                XmlNodeList xmlNodeList;

                //to
                xmlNodeList = xmlDoc.DocumentElement.SelectNodes("to");
                // Repeated to elements are joined with "; ", which TextToArray and FormatEmailBox
                // both accept when sending.
                foreach (XmlNode node in xmlNodeList)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        if (textBoxTo.Text == "")
                        {
                            textBoxTo.Text = WebUtil.BBUrlDecode(node.FirstChild.Value);
                        }
                        else
                        {
                            textBoxTo.Text += "; " + WebUtil.BBUrlDecode(node.FirstChild.Value);
                        }
                    }
                }

                //cc
                xmlNodeList = xmlDoc.DocumentElement.SelectNodes("cc");
                foreach (XmlNode node in xmlNodeList)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        if (textBoxCc.Text == "")
                        {
                            textBoxCc.Text = WebUtil.BBUrlDecode(node.FirstChild.Value);
                        }
                        else
                        {
                            textBoxCc.Text += "; " + WebUtil.BBUrlDecode(node.FirstChild.Value);
                        }
                    }
                }

                xmlNodeList = xmlDoc.DocumentElement.SelectNodes("bcc");
                foreach (XmlNode node in xmlNodeList)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        if (textBoxBcc.Text == "")
                        {
                            textBoxBcc.Text = WebUtil.BBUrlDecode(node.FirstChild.Value);
                        }
                        else
                        {
                            textBoxBcc.Text += "; " + WebUtil.BBUrlDecode(node.FirstChild.Value);
                        }
                    }
                }

                XmlNode nodeToParse = xmlDoc.DocumentElement.SelectSingleNode("subject");
                // Subject, body and zip flag are set only when their element has content, so empty
                // ones leave the cleared defaults.
                if (nodeToParse.NodeType == XmlNodeType.Element && nodeToParse.FirstChild != null)
                {
                    textBoxSubject.Text = WebUtil.BBUrlDecode(nodeToParse.FirstChild.Value);
                }

                nodeToParse = xmlDoc.DocumentElement.SelectSingleNode("body");
                if (nodeToParse.NodeType == XmlNodeType.Element && nodeToParse.FirstChild != null)
                {
                    textBoxMessage.Text = WebUtil.BBUrlDecode(nodeToParse.FirstChild.Value);
                }

                nodeToParse = xmlDoc.DocumentElement.SelectSingleNode("zipAttach");
                if (nodeToParse.NodeType == XmlNodeType.Element && nodeToParse.FirstChild != null)
                {
                    checkBoxZip.Checked = (nodeToParse.FirstChild.Value == "true");
                }
            }
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.LoadTemplate", null, pinched);
        }
        finally
        {
            if (xmlIn != null)
            {
                xmlIn.Close();
            }
        }
    }

    /// <summary>
    /// Fill up comboBoxTemplate with what is in the folder
    /// </summary>
    private void RebuildTemplateBox()
    {
        comboBoxTemplate.Items.Clear();
        string[] aryFileName = Directory.GetFiles(m_sTemplateFolder, "*.xml");
        foreach (string szPath in aryFileName)
        {
            XmlTextReader xmlIn = null;
            try
            {
                xmlIn = new XmlTextReader(new StreamReader(szPath, Encoding.UTF8));
                xmlIn.WhitespaceHandling = WhitespaceHandling.None;
                xmlIn.XmlResolver = null;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlIn);
                if (xmlDoc.DocumentElement.Name == "emailTemplate")
                {
                    // Items are TemplateFile objects, so the combo shows the file name without
                    // extension and the handlers can cast SelectedItem back to get the path.
                    comboBoxTemplate.Items.Add(new TemplateFile(szPath));
                }
            }
            catch (Exception pinched)
            {
                PushbuttonPub.log.Err("GUI.EmailControl.RebuildTemplateBox", null, pinched);
                string szMsg = string.Format(CoreLoc.Translated.MSG_ERR_EMAIL_INVALID_FOLDER, pinched.Message);
                PushbuttonPub.MsgBox(Handle, szMsg);
            }
            finally
            {
                if (xmlIn != null)
                {
                    xmlIn.Close();
                }
            }
        }
        comboBoxTemplate.Text = "";
    }

    /// <summary>
    /// Paths under 40 characters are shown whole; longer ones keep the first 10 and last 30
    /// characters around "...". A 55-character path shows characters 0 to 9, "...", then 25 to 54,
    /// 43 characters in all, and the tooltip holds the full path.
    /// </summary>
    private void RebuildFolderPreview()
    {
        int maxLength = 40;
        int firstPchrs = 10;
        if (m_sTemplateFolder.Length < maxLength)
        {
            labelFolderPreview.Text = m_sTemplateFolder;
        }
        else
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(m_sTemplateFolder.Substring(0, firstPchrs));
            sb.Append("...");
            sb.Append(m_sTemplateFolder.Substring(m_sTemplateFolder.Length - (maxLength - firstPchrs), maxLength - firstPchrs));
            labelFolderPreview.Text = sb.ToString();
        }
        this.toolTipFolderPreview.RemoveAll();
        this.toolTipFolderPreview.SetToolTip(this.labelFolderPreview, m_sTemplateFolder);
    }

    /// <summary>
    /// Loads the chosen template; the text check skips the event raised when the combo is being
    /// cleared.
    /// </summary>
    private void comboBoxTemplate_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (comboBoxTemplate.Text != "")
        {
            LoadTemplate(((TemplateFile)comboBoxTemplate.SelectedItem).TemplatePath);
        }
    }

    /// <summary>
    /// A right-click opens the template menu only when the combo has text; Delete is enabled only
    /// when that text is a listed item, so a typed new name can be saved but not deleted.
    /// </summary>
    private void comboBoxTemplate_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            if (comboBoxTemplate.Text != "")
            {
                if (comboBoxTemplate.SelectedIndex < 0)
                {
                    menuItemDelete.Enabled = false;
                }
                else
                {
                    menuItemDelete.Enabled = true;
                }
                contextMenu.Show(comboBoxTemplate, new Point(e.X, e.Y));
            }
        }
    }

    /// <summary>
    /// Asks for confirmation and, on Yes, deletes the selected template file and reloads the list.
    /// </summary>
    private void menuItemDelete_Click(object sender, EventArgs e)
    {
        try
        {
            if (comboBoxTemplate.SelectedItem != null)
            {
                string szPath = ((TemplateFile)comboBoxTemplate.SelectedItem).TemplatePath;
                if (File.Exists(szPath) == true)
                {
                    DialogResult r = MessageBox.Show(
                                            this,
                                            string.Format(CoreLoc.Translated.EmailQuestionAreYouSureYouWantToDelete, comboBoxTemplate.Text),
                                            CoreLoc.Translated.FTPQuestionDeleteTitle,
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question,
                                            MessageBoxDefaultButton.Button1);

                    if (r == DialogResult.Yes)
                    {
                        File.Delete(szPath);
                        RebuildTemplateBox();
                        comboBoxTemplate.Text = "";
                    }
                }
            }
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.menuItemDelete_Click", null, pinched);
        }
    }

    private void menuItemSave_Click(object sender, EventArgs e) => this.buttonSave_Click(sender, e);

    #endregion

    #region IExpress Members

    /// <summary>
    /// When the OK button is pressed, save the mode and plot settings
    /// </summary>
    public void OnOk()
    {
        try
        {
            IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(REG_EMAIL);
            if (key != null)
            {
                key.SetValue(KEY_MODE, ((int)m_oConfigEmail.Mode).ToString());
                key.SetValue(KEY_INCLUDE_PLOT, checkBoxIncludePlot.Checked ? "true" : "false");
                key.Close();
            }
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.Send()", null, pinched);
        }
    }

    /// <summary>
    /// Opens the help topic with id 510.
    /// </summary>
    public void OnHelp() => PushbuttonPub.ShowHelp(null, 510);

    public string GetButtonText() => CoreLoc.Translated.StrSend;

    /// <summary>
    /// Called before generated files are produced: the temp folder and anything in it are deleted
    /// and the folder is recreated empty. Returns false if either step fails.
    /// </summary>
    public bool Start(IntPtr pHwnd, int pPDFCount)
    {
        try
        {
            if (Directory.Exists(OrderTempDir))
            {
                Directory.Delete(OrderTempDir, true);
            }

            Directory.CreateDirectory(OrderTempDir);
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.Start()", null, pinched);
            return (false);
        }
        return (true);
    }

    /// <summary>
    /// Returns true whether or not the send worked; failures are logged inside the send paths.
    /// </summary>
    public bool Submit(IntPtr pHwnd)
    {
        m_sZipName = null;
        if (this.checkBoxZip.Checked)
        {
            // A zip name is asked for only when there is something to zip, either user attachments
            // or a plot.
            if (m_oAttachments.Count > 0 || checkBoxIncludePlot.Checked)
            {
                // get a filename for the zip and set the file name property of it
                PromptForFileNameForm fnDlg = new PromptForFileNameForm(m_sTempDir);
                fnDlg.TopMost = true;
                fnDlg.Title = CoreLoc.Translated.EmailMsgEnterZipFileName;
                fnDlg.Caption = CoreLoc.Translated.StrColumnFilename;
                if (fnDlg.ShowDialog(new WinWrapper(pHwnd)) == DialogResult.OK)
                {
                    // The zip is placed in the temp folder; OnSubmit lists that folder before
                    // creating the zip, so the zip does not add itself. A name like "report"
                    // becomes "report.zip", while "A.ZIP" is kept as it is.
                    m_sZipName = m_sTempDir + "\\" + fnDlg.FileName;
                    if (Path.GetExtension(m_sZipName).ToLower() != ".zip")
                    {
                        m_sZipName += ".zip";
                    }
                }
            }
        }
        // 044's FormProgress takes the title only; it reads its "complete" word (MsgComplete) from its own resources.
        FormProgress dlg = new FormProgress(CoreLoc.Translated.EmailMsgTitleEmailing);
        // The worker starts before the modal dialog opens; ShowDialog blocks the host until the
        // worker calls End.
        ThreadPool.QueueUserWorkItem(new WaitCallback(OnSubmit), dlg);
        dlg.ShowDialog(new WinWrapper(pHwnd));
        int iResult = dlg.Result;
        return (true);
    }

    /// <summary>
    /// Worker-thread body: the user's list is copied first so that temp files and the zip swap are
    /// undone in the finally block whatever happens.
    /// </summary>
    public void OnSubmit(Object status)
    {
        m_oIpc = (IProgressCallback)status;
        ArrayList userAttachments = new ArrayList(m_oAttachments);
        try
        {
            m_oIpc.Begin(0, 100);

            // Every file in the temp folder, such as the generated plot files, joins the
            // attachment list for this send only.
            string[] aryFiles = Directory.GetFiles(m_sTempDir);
            foreach (string s in aryFiles)
            {
                m_oAttachments.Add(s);
            }

            m_oIpc.StepTo(10);

            // Zipping happens only if a name was given; after a cancelled prompt the files go out
            // unzipped.
            if (checkBoxZip.Checked)
            {
                m_oIpc.SetText(CoreLoc.Translated.EmailMsgZippingAttachments);
                if (this.m_sZipName != null)
                {
                    MakeZip(this.m_sZipName);
                }
            }

            Send();

            // Just in case we hit an exception, the popup does not remain onscreen
            if (m_oIpc != null)
            {
                m_oIpc.StepTo(97);
                m_oIpc.SetText(CoreLoc.Translated.EmailMsgFinishing);
                m_oIpc.Result = 0;
                m_oIpc.End();
                m_oIpc = null;
            }
        }
        catch (Exception pinched)
        {
            PushbuttonPub.log.Err("GUI.EmailControl.OnSubmit", null, pinched);
            // Always ends the dialog on failure, so the modal wait in Submit returns.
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

    /// <summary>
    /// Resets the temp path so the next OrderTempDir read creates a new folder.
    /// </summary>
    public bool Cancel(IntPtr pHwnd, bool pError)
    {
        m_sTempDir = "";
        return (true);
    }

    /// <summary>
    /// Filter out invalid chars, also necessary or app will crash when < or > is entered.
    /// </summary>
    private void comboBoxTemplate_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Valid chars (Must also handle backspace and space)
        // ! # $ % & ' ( ) - 0-9 @ A-Z ^ _ ` a-z { } ~
        // http://msdn.microsoft.com/en-us/library/aa365247.aspx
        if (char.IsLetterOrDigit(e.KeyChar))
        {
            e.Handled = false;
        }
        else
        {
            switch (e.KeyChar)
            {
                case (char)8:		// backspace
                case (char)32:		// space
                case '!':
                case '#':
                case '$':
                case '%':
                case '&':
                case '\'':
                case '(':
                case ')':
                case '-':
                case '@':
                case '^':
                case '_':
                case '`':
                case '{':
                case '}':
                case '~':
                    e.Handled = false;
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Tells the host the send button is valid; this panel has no precondition for enabling it.
    /// </summary>
    public void Switch()
    {
        OnButtonValid?.Invoke(true);
    }

    public XmlTextWriter XmlDataFile => null;

    /// <summary>
    /// Open extracted archive in a viewer?
    /// </summary>
    public bool OpenInViewer => false;

    /// <summary>
    /// Generated lazily as a temp subfolder stamped with the time to the second, with a trailing
    /// separator; it stays fixed until Load or Cancel clears m_sTempDir.
    /// </summary>
    public string OrderTempDir
    {
        get
        {
            if (m_sTempDir == null || m_sTempDir == "")
            {
                m_sTempDir = Path.GetTempPath() + "\\Mirilix Software\\Email." + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + "\\";
            }
            return m_sTempDir;
        }
    }

    /// <summary>
    /// The host produces plot files only when the include-plot box is checked.
    /// </summary>
    public bool ProcessFiles => checkBoxIncludePlot.Checked;

    public bool PDFOnly => false; // we can send stuff other than pdfs..

    public event OnButtonValidDelegate OnButtonValid;

    public event OnSendDelegate OnSend;
    #endregion //IExpress Members
    /// <summary>
    /// Replaces the resource-applied captions with localized strings; menuItem1 gets a separator
    /// label.
    /// </summary>
    private void LocalizeTextContent()
    {
        this.buttonAddAttachment.Text = CoreLoc.Translated.ButtonAddAttachment;
        this.buttonConfigure.Text = CoreLoc.Translated.ButtonConfigure_EmailControl;
        this.buttonSetFolder.Text = CoreLoc.Translated.ButtonSetFolder;
        this.checkBoxIncludePlot.Text = CoreLoc.Translated.CheckBoxIncludePlot;
        this.checkBoxZip.Text = CoreLoc.Translated.CheckBoxZip;
        this.groupBoxEmail.Text = CoreLoc.Translated.GroupBoxEmail;
        this.groupBoxTemplates.Text = CoreLoc.Translated.GroupBoxTemplates_EmailControl;
        this.labelAttachments.Text = CoreLoc.Translated.LabelAttachments;
        this.labelBcc.Text = CoreLoc.Translated.LabelBcc;
        this.labelCc.Text = CoreLoc.Translated.LabelCc;
        this.labelMessage.Text = CoreLoc.Translated.LabelMessage_EmailControl;
        this.labelSelectTemplate.Text = CoreLoc.Translated.LabelSelectTemplate;
        this.labelSubject.Text = CoreLoc.Translated.LabelSubject_EmailControl;
        this.labelTo.Text = CoreLoc.Translated.LabelTo;
        this.menuItemDelete.Text = CoreLoc.Translated.MenuItemDelete_EmailControl;
        this.menuItemHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
        this.menuItemSave.Text = CoreLoc.Translated.MenuItemSave;
        this.buttonSave.Text = CoreLoc.Translated.ButtonSaveGlobal;
        this.menuItem1.Text = CoreLoc.Translated.MenuItemPUSep2;
    }
    /// <summary>
    /// Combo item that wraps a template's full path; its ToString gives the display name, e.g.
    /// "C:\T\Weekly.xml" shows as "Weekly".
    /// </summary>
    class TemplateFile
    {
        #region Private fields
        private string m_sPath;
        #endregion

        #region Data Access Methods
        /// <summary>
        /// Convert the string filename into a template file for the combo box..
        /// </summary>
        /// <param name="path"></param>
        public TemplateFile(string path)
        {
            this.m_sPath = path;
        }

        /// <summary>
        /// Strip out the path
        /// </summary>
        /// <returns>Filename without the extension</returns>
        public override string ToString()
        {
            return (Path.GetFileNameWithoutExtension(this.m_sPath));
        }

        /// <summary>
        /// Get the template path..
        /// </summary>
        public string TemplatePath => this.m_sPath;
        #endregion
    }
}
