/*
 * Edits email delivery settings: a mode, a sender address, server, port and optional user name and
 * password. Each property setter writes both a backing field and its control. The OK handler
 * checks the inputs in SMTP mode and then copies the controls into the fields. The Cancel handler
 * copies the fields back into the controls, so the next time the dialog is shown it has the last
 * accepted values. The mode combo box and the authentication check box enable or disable their
 * group boxes through their change handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace SelviDex.GUI.Express
{
    public class ConfigureEmail : System.Windows.Forms.Form
    {
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// These backing fields hold the last accepted settings, while the controls hold unsaved
        /// edits until OK copies them here or Cancel overwrites them from here.
        /// </summary>
        private string m_sEmail = "";
        private string m_sMailServer = "";
        /// <summary>
        /// 25 stays in place when OK cannot parse the port text and no Port value has been
        /// assigned.
        /// </summary>
        private int m_iPort = 25;
        private bool m_bAuthenticate = false;
        private string m_sUserName = "";
        private string m_sPassword = "";
        /// <summary>
        /// This starts at the enum's zero value, and its integer value is used directly as the
        /// combo box index in both directions.
        /// </summary>
        private EmailMode m_oMode;
        private TextBox textBoxEmail;
        private Label labelEmail;
        private GroupBox groupBoxAuthentication;
        private TextBox textBoxPassword;
        private TextBox textBoxUser;
        private Label labelPassword;
        private Label labelUsername;
        private CheckBox checkBoxRequiresAuthentication;
        private TextBox textBoxPort;
        private TextBox textBoxServer;
        private Label labelPort;
        private Label labelServer;
        private Button buttonCancel;
        private Button buttonOk;
        private ComboBox comboBoxMode;
        private Label labelMode;
        private GroupBox groupBoxSMTPSettings;

        public ConfigureEmail()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it replaces combo items by index
            // and those items only exist once InitializeComponent has added them.
            LocalizeTextContent();
            // The check box is already unchecked, so this assignment does not raise
            // CheckedChanged, and the next line disables the group explicitly.
            AuthenticationRequired = false;
            this.groupBoxAuthentication.Enabled = false;
        }

        protected override void Dispose(
          bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigureEmail));
            this.groupBoxSMTPSettings = new GroupBox();
            this.textBoxEmail = new TextBox();
            this.labelEmail = new Label();
            this.groupBoxAuthentication = new GroupBox();
            this.textBoxPassword = new TextBox();
            this.textBoxUser = new TextBox();
            this.labelPassword = new Label();
            this.labelUsername = new Label();
            this.checkBoxRequiresAuthentication = new CheckBox();
            this.textBoxPort = new TextBox();
            this.textBoxServer = new TextBox();
            this.labelPort = new Label();
            this.labelServer = new Label();
            this.buttonCancel = new Button();
            this.buttonOk = new Button();
            this.comboBoxMode = new ComboBox();
            this.labelMode = new Label();
            this.groupBoxSMTPSettings.SuspendLayout();
            this.groupBoxAuthentication.SuspendLayout();
            this.SuspendLayout();
            this.groupBoxSMTPSettings.Controls.Add((Control)this.textBoxEmail);
            this.groupBoxSMTPSettings.Controls.Add((Control)this.labelEmail);
            this.groupBoxSMTPSettings.Controls.Add((Control)this.groupBoxAuthentication);
            this.groupBoxSMTPSettings.Controls.Add((Control)this.checkBoxRequiresAuthentication);
            this.groupBoxSMTPSettings.Controls.Add((Control)this.textBoxPort);
            this.groupBoxSMTPSettings.Controls.Add((Control)this.textBoxServer);
            this.groupBoxSMTPSettings.Controls.Add((Control)this.labelPort);
            this.groupBoxSMTPSettings.Controls.Add((Control)this.labelServer);
            resources.ApplyResources((object)this.groupBoxSMTPSettings, "groupBoxSMTPSettings");
            this.groupBoxSMTPSettings.Name = "groupBoxSMTPSettings";
            this.groupBoxSMTPSettings.TabStop = false;
            resources.ApplyResources((object)this.textBoxEmail, "textBoxEmail");
            this.textBoxEmail.Name = "textBoxEmail";
            resources.ApplyResources((object)this.labelEmail, "labelEmail");
            this.labelEmail.Name = "labelEmail";
            this.groupBoxAuthentication.Controls.Add((Control)this.textBoxPassword);
            this.groupBoxAuthentication.Controls.Add((Control)this.textBoxUser);
            this.groupBoxAuthentication.Controls.Add((Control)this.labelPassword);
            this.groupBoxAuthentication.Controls.Add((Control)this.labelUsername);
            resources.ApplyResources((object)this.groupBoxAuthentication, "groupBoxAuthentication");
            this.groupBoxAuthentication.Name = "groupBoxAuthentication";
            this.groupBoxAuthentication.TabStop = false;
            resources.ApplyResources((object)this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            resources.ApplyResources((object)this.textBoxUser, "textBoxUser");
            this.textBoxUser.Name = "textBoxUser";
            resources.ApplyResources((object)this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            resources.ApplyResources((object)this.labelUsername, "labelUsername");
            this.labelUsername.Name = "labelUsername";
            resources.ApplyResources((object)this.checkBoxRequiresAuthentication, "checkBoxRequiresAuthentication");
            this.checkBoxRequiresAuthentication.Name = "checkBoxRequiresAuthentication";
            this.checkBoxRequiresAuthentication.CheckedChanged += new EventHandler(this.checkBoxRequiresAuthentication_CheckedChanged);
            resources.ApplyResources((object)this.textBoxPort, "textBoxPort");
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.KeyPress += new KeyPressEventHandler(this.textBoxPort_KeyPress);
            resources.ApplyResources((object)this.textBoxServer, "textBoxServer");
            this.textBoxServer.Name = "textBoxServer";
            resources.ApplyResources((object)this.labelPort, "labelPort");
            this.labelPort.Name = "labelPort";
            resources.ApplyResources((object)this.labelServer, "labelServer");
            this.labelServer.Name = "labelServer";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources((object)this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            this.buttonOk.DialogResult = DialogResult.OK;
            resources.ApplyResources((object)this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            this.comboBoxMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxMode.Items.AddRange(new object[3]
            {
        (object) "comboBoxMode.Items",
        (object) "comboBoxMode.Items1",
        (object) "comboBoxMode.Items2"
            });
            resources.ApplyResources((object)this.comboBoxMode, "comboBoxMode");
            this.comboBoxMode.Name = "comboBoxMode";
            this.comboBoxMode.SelectedIndexChanged += new EventHandler(this.comboBoxMode_SelectedIndexChanged);
            resources.ApplyResources((object)this.labelMode, "labelMode");
            this.labelMode.Name = "labelMode";
            this.AcceptButton = (IButtonControl)this.buttonOk;
            resources.ApplyResources((object)this, "$this");
            this.CancelButton = (IButtonControl)this.buttonCancel;
            this.Controls.Add((Control)this.comboBoxMode);
            this.Controls.Add((Control)this.labelMode);
            this.Controls.Add((Control)this.buttonCancel);
            this.Controls.Add((Control)this.buttonOk);
            this.Controls.Add((Control)this.groupBoxSMTPSettings);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ConfigureEmail";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.ConfigureEmail_Load);
            this.groupBoxSMTPSettings.ResumeLayout(false);
            this.groupBoxSMTPSettings.PerformLayout();
            this.groupBoxAuthentication.ResumeLayout(false);
            this.groupBoxAuthentication.PerformLayout();
            this.ResumeLayout(false);
        }

        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_ConfigureEmail;
            this.checkBoxRequiresAuthentication.Text = CoreLoc.Translated.CheckBoxRequiresAuthentication;
            // The order of these three items decides which EmailMode value each combo index maps
            // to.
            this.comboBoxMode.Items[0] = (object)CoreLoc.Translated.ComboBoxModeItems_ConfigureEmail;
            this.comboBoxMode.Items[1] = (object)CoreLoc.Translated.ComboBoxModeItems1_ConfigureEmail;
            this.comboBoxMode.Items[2] = (object)CoreLoc.Translated.ComboBoxModeItems2;
            this.groupBoxAuthentication.Text = CoreLoc.Translated.GroupBoxAuthentication;
            this.groupBoxSMTPSettings.Text = CoreLoc.Translated.GroupBoxSMTPSettings;
            this.labelEmail.Text = CoreLoc.Translated.LabelEmail;
            this.labelMode.Text = CoreLoc.Translated.StrMethodColon;
            this.labelPassword.Text = CoreLoc.Translated.LabelPermissionsPassword;
            this.labelPort.Text = CoreLoc.Translated.LabelPort;
            this.labelServer.Text = CoreLoc.Translated.LabelServer;
            this.labelUsername.Text = CoreLoc.Translated.LabelUsername;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
        }

        private void checkBoxRequiresAuthentication_CheckedChanged(
          object sender,
          EventArgs e)
        {
            this.groupBoxAuthentication.Enabled = this.checkBoxRequiresAuthentication.Checked;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // The selected index is cast straight to EmailMode, so the item order must match the
            // enum, and no selection gives -1.
            this.m_oMode = (EmailMode)this.comboBoxMode.SelectedIndex;
            if (this.m_oMode == EmailMode.SMTP)
            {
                // For example, port text "0" or "65536" fails this check while "25" passes, and
                // modes other than SMTP skip all checks.
                if (this.textBoxEmail.Text == "" || this.textBoxServer.Text == "" || this.textBoxPort.Text == ""
                    || !int.TryParse(this.textBoxPort.Text, out int iSmtpPort) || iSmtpPort < 1 || iSmtpPort > 65535)
                {
                    // Setting None overrides the OK result the button would otherwise apply, so
                    // the dialog stays open for correction.
                    this.DialogResult = DialogResult.None;
                    PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_SMTP_SETTINGS);
                    return;
                }

                // Credentials are only required when the check box is ticked.
                if (this.checkBoxRequiresAuthentication.Checked && (this.textBoxUser.Text == "" || this.textBoxPassword.Text == ""))
                {
                    this.DialogResult = DialogResult.None;
                    PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_SMPT_AUTHENTICATION);
                    return;
                }
            }

            this.m_sEmail = this.textBoxEmail.Text;
            this.m_sMailServer = this.textBoxServer.Text;
            int iPort;
            // The box accepts only digits, so parsing fails only on empty or overflowing text,
            // such as "99999999999". The previous port is then kept. Outside SMTP mode no range
            // check is made, so "70000" is accepted.
            if (int.TryParse(this.textBoxPort.Text, out iPort))
                this.m_iPort = iPort;
            // The user name and password are stored even when authentication is off.
            this.m_bAuthenticate = this.checkBoxRequiresAuthentication.Checked;
            this.m_sUserName = this.textBoxUser.Text;
            this.m_sPassword = this.textBoxPassword.Text;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Writing the controls back raises SelectedIndexChanged and CheckedChanged when the
            // values differ, so both group boxes' enabled states follow the restored values.
            this.comboBoxMode.SelectedIndex = (int)this.m_oMode;
            this.textBoxEmail.Text = this.m_sEmail;
            this.textBoxServer.Text = this.m_sMailServer;
            this.textBoxPort.Text = this.m_iPort.ToString();
            this.checkBoxRequiresAuthentication.Checked = this.m_bAuthenticate;
            this.textBoxUser.Text = this.m_sUserName;
            this.textBoxPassword.Text = this.m_sPassword;
        }

        private void comboBoxMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the third item enables the SMTP group, and indices 0, 1 and -1 all disable it.
            if (this.comboBoxMode.SelectedIndex == 2)
                this.groupBoxSMTPSettings.Enabled = true;
            else
                this.groupBoxSMTPSettings.Enabled = false;
        }

        private void textBoxPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace is let through so the user can delete digits, and marking any other
            // character Handled drops it from the box.
            if (e.KeyChar == '\b')
            {
                e.Handled = false;
            }
            else
            {
                // char.IsDigit is also true for other Unicode decimal digits, such as Arabic-Indic
                // ones, which int.TryParse then rejects.
                if (char.IsDigit(e.KeyChar))
                    e.Handled = false;
                else
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Each setter writes the field and its control together, so each getter returns the value
        /// last set or last accepted by OK, never an unsaved edit.
        /// </summary>
        public string Email
        {
            get
            {
                return this.m_sEmail;
            }
            set
            {
                this.textBoxEmail.Text = this.m_sEmail = value;
            }
        }

        public string MailServer
        {
            get
            {
                return this.m_sMailServer;
            }
            set
            {
                this.textBoxServer.Text = this.m_sMailServer = value;
            }
        }

        public int Port
        {
            get
            {
                return this.m_iPort;
            }
            set
            {
                // This assigns the field first and then shows its decimal text, so 587 appears as
                // "587".
                this.textBoxPort.Text = (this.m_iPort = value).ToString();
            }
        }

        public bool AuthenticationRequired
        {
            get
            {
                return this.m_bAuthenticate;
            }
            set
            {
                // This raises CheckedChanged only when the value differs from the current state,
                // which then updates the authentication group's enabled state.
                this.checkBoxRequiresAuthentication.Checked = this.m_bAuthenticate = value;
            }
        }

        public string UserName
        {
            get
            {
                return this.m_sUserName;
            }
            set
            {
                this.textBoxUser.Text = this.m_sUserName = value;
            }
        }

        public string Password
        {
            get
            {
                return this.m_sPassword;
            }
            set
            {
                this.textBoxPassword.Text = this.m_sPassword = value;
            }
        }

        internal EmailMode Mode
        {
            get
            {
                return this.m_oMode;
            }
            set
            {
                // The combo box is set first, so a value below -1 or above 2 makes SelectedIndex
                // throw ArgumentOutOfRangeException before the field changes.
                this.comboBoxMode.SelectedIndex = (int)value;
                this.m_oMode = value;
            }
        }

        private void ConfigureEmail_Load(object sender, EventArgs e)
        {
        }
    }
}
