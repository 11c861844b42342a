/*
 * Modal form for viewing or editing one server's address, email and password, exposed as string
 * properties backed directly by the three text boxes. The constructor fills them in. It then locks
 * all three fields when the address matches Keg.StudioURL ignoring case, or focuses the server box
 * when the address is empty. The OK and Cancel buttons only set DialogResult, and callers read the
 * properties after the dialog closes.
 */
using static DradeZa.APreferences;
using Mirilix.Studio.Client;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    public class DialogEditServerProfile : Form
    {
        private IContainer components;

        public string Email
        {
            get
            {
                return textBoxEmail.Text;
            }
            set
            {
                // Writes to the box only when the value differs, and the other two properties
                // follow the same pattern.
                if (value != Email)
                {
                    textBoxEmail.Text = value;
                }
            }
        }

        public string Password
        {
            get
            {
                return textBoxPassword.Text;
            }
            set
            {
                if (value != Password)
                {
                    textBoxPassword.Text = value;
                }
            }
        }

        public string URL
        {
            get
            {
                return textBoxServer.Text;
            }
            set
            {
                if (value != URL)
                {
                    textBoxServer.Text = value;
                }
            }
        }

        public DialogEditServerProfile(string pURL, string pEmail, string pPassword)
        {
            InitializeComponent();

            URL = pURL;
            Email = pEmail;
            Password = pPassword;

            // The comparison ignores case, so an address that differs from Keg.StudioURL only in
            // letter case still makes the profile read-only.
            if (URL.ToLower() == Keg.StudioURL.ToLower())
            {
                this.textBoxServer.Enabled = false;
                this.textBoxEmail.Enabled = false;
                this.textBoxPassword.Enabled = false;
            }
            else
            {
                // Being in the else branch, an empty address only receives focus when it is not
                // the locked profile.
                if (URL == "")
                {
                    this.textBoxServer.Select();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        	this.buttonOK = new System.Windows.Forms.Button();
        	this.buttonCancel = new System.Windows.Forms.Button();
        	this.groupBox1 = new System.Windows.Forms.GroupBox();
        	this.labelPassword = new System.Windows.Forms.Label();
        	this.labelEmail = new System.Windows.Forms.Label();
        	this.labelServerURL = new System.Windows.Forms.Label();
        	this.textBoxPassword = new System.Windows.Forms.TextBox();
        	this.textBoxEmail = new System.Windows.Forms.TextBox();
        	this.textBoxServer = new System.Windows.Forms.TextBox();
        	this.groupBox1.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// buttonOK
        	// 
        	this.buttonOK.Location = new System.Drawing.Point(125, 175);
        	this.buttonOK.Name = "buttonOK";
        	this.buttonOK.Size = new System.Drawing.Size(75, 28);
        	this.buttonOK.TabIndex = 0;
        	this.buttonOK.Text = "&OK";
        	this.buttonOK.UseVisualStyleBackColor = true;
        	this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
        	// 
        	// buttonCancel
        	// 
        	this.buttonCancel.Location = new System.Drawing.Point(206, 175);
        	this.buttonCancel.Name = "buttonCancel";
        	this.buttonCancel.Size = new System.Drawing.Size(75, 28);
        	this.buttonCancel.TabIndex = 7;
        	this.buttonCancel.Text = "&Cancel";
        	this.buttonCancel.UseVisualStyleBackColor = true;
        	this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
        	// 
        	// groupBox1
        	// 
        	this.groupBox1.Controls.Add(this.labelPassword);
        	this.groupBox1.Controls.Add(this.labelEmail);
        	this.groupBox1.Controls.Add(this.labelServerURL);
        	this.groupBox1.Controls.Add(this.textBoxPassword);
        	this.groupBox1.Controls.Add(this.textBoxEmail);
        	this.groupBox1.Controls.Add(this.textBoxServer);
        	this.groupBox1.Location = new System.Drawing.Point(3, 3);
        	this.groupBox1.Name = "groupBox1";
        	this.groupBox1.Size = new System.Drawing.Size(278, 166);
        	this.groupBox1.TabIndex = 8;
        	this.groupBox1.TabStop = false;
        	// 
        	// labelPassword
        	// 
        	this.labelPassword.AutoSize = true;
        	this.labelPassword.Location = new System.Drawing.Point(14, 106);
        	this.labelPassword.Name = "label3";
        	this.labelPassword.Size = new System.Drawing.Size(69, 17);
        	this.labelPassword.TabIndex = 12;
        	this.labelPassword.Text = "Password";
        	// 
        	// labelEmail
        	// 
        	this.labelEmail.AutoSize = true;
        	this.labelEmail.Location = new System.Drawing.Point(14, 60);
        	this.labelEmail.Name = "label2";
        	this.labelEmail.Size = new System.Drawing.Size(42, 17);
        	this.labelEmail.TabIndex = 11;
        	this.labelEmail.Text = "Email";
        	// 
        	// labelServerURL
        	// 
        	this.labelServerURL.AutoSize = true;
        	this.labelServerURL.Location = new System.Drawing.Point(14, 14);
        	this.labelServerURL.Name = "label1";
        	this.labelServerURL.Size = new System.Drawing.Size(50, 17);
        	this.labelServerURL.TabIndex = 10;
        	this.labelServerURL.Text = "Server";
        	// 
        	// textBoxPassword
        	// 
        	this.textBoxPassword.Location = new System.Drawing.Point(17, 126);
        	this.textBoxPassword.Name = "textBoxPassword";
        	this.textBoxPassword.PasswordChar = '*';
        	this.textBoxPassword.Size = new System.Drawing.Size(243, 22);
        	this.textBoxPassword.TabIndex = 9;
        	// 
        	// textBoxEmail
        	// 
        	this.textBoxEmail.Location = new System.Drawing.Point(17, 80);
        	this.textBoxEmail.Name = "textBoxEmail";
        	this.textBoxEmail.Size = new System.Drawing.Size(243, 22);
        	this.textBoxEmail.TabIndex = 8;
        	// 
        	// textBoxServer
        	// 
        	this.textBoxServer.Location = new System.Drawing.Point(17, 34);
        	this.textBoxServer.Name = "textBoxServer";
        	this.textBoxServer.Size = new System.Drawing.Size(243, 22);
        	this.textBoxServer.TabIndex = 7;
        	// 
        	// DialogEditServerProfile
        	// 
        	this.AcceptButton = this.buttonOK;
        	this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.ClientSize = new System.Drawing.Size(284, 206);
        	this.Controls.Add(this.groupBox1);
        	this.Controls.Add(this.buttonCancel);
        	this.Controls.Add(this.buttonOK);
        	this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        	this.MaximizeBox = false;
        	this.MinimizeBox = false;
        	this.Name = "DialogEditServerProfile";
        	this.ShowIcon = false;
        	this.ShowInTaskbar = false;
        	this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        	this.Text = "DialogEditServerProfile";
        	this.groupBox1.ResumeLayout(false);
        	this.groupBox1.PerformLayout();
        	this.ResumeLayout(false);

        }

        private Button buttonOK;
        private Button buttonCancel;
        private GroupBox groupBox1;
        private Label labelPassword;
        private Label labelEmail;
        private Label labelServerURL;
        /// <summary>
        /// The password box masks every character with '*'.
        /// </summary>
        private TextBox textBoxPassword;
        private TextBox textBoxEmail;
        private TextBox textBoxServer;

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modally shown form closes it, and pressing Enter also
            // lands here because OK is the AcceptButton.
            DialogResult = DialogResult.OK;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
