namespace Mirilix.Framework.DMS.DMSDialogs
{
    partial class DialogSharePointLogin
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointLogin));
            this.labelLoginName = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxLoginName = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.groupBoxLogin = new System.Windows.Forms.GroupBox();
            this.comboBoxLibrarySites = new System.Windows.Forms.ComboBox();
            this.textBoxLibrarySite = new System.Windows.Forms.TextBox();
            this.labelLibrarySite = new System.Windows.Forms.Label();
            this.checkBoxSaveCredentials = new System.Windows.Forms.CheckBox();
            this.labelNoLongerSharePoint = new System.Windows.Forms.Label();
            this.buttonNotSharePoint = new System.Windows.Forms.Button();
            this.groupBoxLogin.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelLoginName
            // 
            resources.ApplyResources(this.labelLoginName, "labelLoginName");
            this.labelLoginName.Name = "labelLoginName";
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // textBoxLoginName
            // 
            resources.ApplyResources(this.textBoxLoginName, "textBoxLoginName");
            this.textBoxLoginName.Name = "textBoxLoginName";
            this.textBoxLoginName.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
            // 
            // groupBoxLogin
            // 
            resources.ApplyResources(this.groupBoxLogin, "groupBoxLogin");
            this.groupBoxLogin.Controls.Add(this.comboBoxLibrarySites);
            this.groupBoxLogin.Controls.Add(this.textBoxLibrarySite);
            this.groupBoxLogin.Controls.Add(this.labelLibrarySite);
            this.groupBoxLogin.Controls.Add(this.textBoxPassword);
            this.groupBoxLogin.Controls.Add(this.labelPassword);
            this.groupBoxLogin.Controls.Add(this.textBoxLoginName);
            this.groupBoxLogin.Controls.Add(this.labelLoginName);
            this.groupBoxLogin.Name = "groupBoxLogin";
            this.groupBoxLogin.TabStop = false;
            // 
            // comboBoxLibrarySites
            // 
            resources.ApplyResources(this.comboBoxLibrarySites, "comboBoxLibrarySites");
            this.comboBoxLibrarySites.FormattingEnabled = true;
            this.comboBoxLibrarySites.Name = "comboBoxLibrarySites";
            this.comboBoxLibrarySites.SelectedIndexChanged += new System.EventHandler(this.ComboBoxLibrarySites_SelectedIndexChanged);
            this.comboBoxLibrarySites.TextUpdate += new System.EventHandler(this.comboBoxLibrarySites_TextUpdate);
            // 
            // textBoxLibrarySite
            // 
            resources.ApplyResources(this.textBoxLibrarySite, "textBoxLibrarySite");
            this.textBoxLibrarySite.Name = "textBoxLibrarySite";
            this.textBoxLibrarySite.ReadOnly = true;
            // 
            // labelLibrarySite
            // 
            resources.ApplyResources(this.labelLibrarySite, "labelLibrarySite");
            this.labelLibrarySite.Name = "labelLibrarySite";
            // 
            // checkBoxSaveCredentials
            // 
            resources.ApplyResources(this.checkBoxSaveCredentials, "checkBoxSaveCredentials");
            this.checkBoxSaveCredentials.Name = "checkBoxSaveCredentials";
            this.checkBoxSaveCredentials.UseVisualStyleBackColor = true;
            // 
            // labelNoLongerSharePoint
            // 
            resources.ApplyResources(this.labelNoLongerSharePoint, "labelNoLongerSharePoint");
            this.labelNoLongerSharePoint.Name = "labelNoLongerSharePoint";
            // 
            // buttonNotSharePoint
            // 
            resources.ApplyResources(this.buttonNotSharePoint, "buttonNotSharePoint");
            this.buttonNotSharePoint.Name = "buttonNotSharePoint";
            this.buttonNotSharePoint.UseVisualStyleBackColor = true;
            this.buttonNotSharePoint.Click += new System.EventHandler(this.buttonNotSharePoint_Click);
            // 
            // DialogSharePointLogin
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelNoLongerSharePoint);
            this.Controls.Add(this.checkBoxSaveCredentials);
            this.Controls.Add(this.groupBoxLogin);
            this.Controls.Add(this.buttonNotSharePoint);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogSharePointLogin";
            this.Controls.SetChildIndex(this.buttonNotSharePoint, 0);
            this.Controls.SetChildIndex(this.groupBoxLogin, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.checkBoxSaveCredentials, 0);
            this.Controls.SetChildIndex(this.labelNoLongerSharePoint, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxLogin.ResumeLayout(false);
            this.groupBoxLogin.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelLoginName;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxLoginName;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.GroupBox groupBoxLogin;
        private System.Windows.Forms.TextBox textBoxLibrarySite;
        private System.Windows.Forms.Label labelLibrarySite;
        private System.Windows.Forms.ComboBox comboBoxLibrarySites;
        private System.Windows.Forms.CheckBox checkBoxSaveCredentials;
        private System.Windows.Forms.Label labelNoLongerSharePoint;
        private System.Windows.Forms.Button buttonNotSharePoint;
    }
}
