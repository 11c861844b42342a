namespace Mirilix.Windows.Registration
{
    partial class FormRegistration2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRegistration2));
            this.panelline = new System.Windows.Forms.Panel();
            this.labelTrialLimit = new System.Windows.Forms.Label();
            this.labelSubTitle = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.labelProduct = new System.Windows.Forms.Label();
            this.panelIMageLogo = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.textBoxComputerName = new System.Windows.Forms.TextBox();
            this.textBoxProductKey = new System.Windows.Forms.TextBox();
            this.textBoxSerailNumber = new System.Windows.Forms.TextBox();
            this.labelComputer = new System.Windows.Forms.Label();
            this.labelProductKey = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.labelStatusMessage = new System.Windows.Forms.Label();
            this.labelText = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonRegister = new System.Windows.Forms.Button();
            this.buttonUseAsTrial = new System.Windows.Forms.Button();
            this.timerRegistrationTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.panelIMageLogo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelline
            // 
            this.panelline.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelline, "panelline");
            this.panelline.Name = "panelline";
            // 
            // labelTrialLimit
            // 
            resources.ApplyResources(this.labelTrialLimit, "labelTrialLimit");
            this.labelTrialLimit.Name = "labelTrialLimit";
            // 
            // labelSubTitle
            // 
            this.labelSubTitle.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.labelSubTitle, "labelSubTitle");
            this.labelSubTitle.Name = "labelSubTitle";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // labelProduct
            // 
            resources.ApplyResources(this.labelProduct, "labelProduct");
            this.labelProduct.Name = "labelProduct";
            // 
            // panelIMageLogo
            // 
            this.panelIMageLogo.BackColor = System.Drawing.Color.White;
            this.panelIMageLogo.Controls.Add(this.pictureBoxLogo);
            this.panelIMageLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.panelIMageLogo, "panelIMageLogo");
            this.panelIMageLogo.Name = "panelIMageLogo";
            this.panelIMageLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Maximum = 30;
            this.progressBar.Name = "progressBar";
            this.progressBar.Step = 1;
            // 
            // textBoxComputerName
            // 
            resources.ApplyResources(this.textBoxComputerName, "textBoxComputerName");
            this.textBoxComputerName.Name = "textBoxComputerName";
            this.textBoxComputerName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration2_KeyDown);
            // 
            // textBoxProductKey
            // 
            this.textBoxProductKey.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxProductKey, "textBoxProductKey");
            this.textBoxProductKey.Name = "textBoxProductKey";
            this.textBoxProductKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration2_KeyDown);
            this.textBoxProductKey.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxProductKeyKeyPress);
            // 
            // textBoxSerailNumber
            // 
            resources.ApplyResources(this.textBoxSerailNumber, "textBoxSerailNumber");
            this.textBoxSerailNumber.Name = "textBoxSerailNumber";
            this.textBoxSerailNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration2_KeyDown);
            this.textBoxSerailNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxComputerName_KeyPress);
            // 
            // labelComputer
            // 
            resources.ApplyResources(this.labelComputer, "labelComputer");
            this.labelComputer.Name = "labelComputer";
            // 
            // labelProductKey
            // 
            resources.ApplyResources(this.labelProductKey, "labelProductKey");
            this.labelProductKey.Name = "labelProductKey";
            // 
            // labelSerialNumber
            // 
            resources.ApplyResources(this.labelSerialNumber, "labelSerialNumber");
            this.labelSerialNumber.Name = "labelSerialNumber";
            // 
            // labelStatusMessage
            // 
            this.labelStatusMessage.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.labelStatusMessage, "labelStatusMessage");
            this.labelStatusMessage.Name = "labelStatusMessage";
            // 
            // labelText
            // 
            resources.ApplyResources(this.labelText, "labelText");
            this.labelText.Name = "labelText";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration2_KeyDown);
            // 
            // buttonRegister
            // 
            resources.ApplyResources(this.buttonRegister, "buttonRegister");
            this.buttonRegister.Name = "buttonRegister";
            this.buttonRegister.Click += new System.EventHandler(this.buttonRegister_Click);
            this.buttonRegister.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration2_KeyDown);
            // 
            // buttonUseAsTrial
            // 
            this.buttonUseAsTrial.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonUseAsTrial, "buttonUseAsTrial");
            this.buttonUseAsTrial.Name = "buttonUseAsTrial";
            this.buttonUseAsTrial.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration2_KeyDown);
            // 
            // timerRegistrationTimer
            // 
            this.timerRegistrationTimer.Tick += new System.EventHandler(this.timerRegistrationTimer_Tick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.textBoxComputerName);
            this.Controls.Add(this.textBoxProductKey);
            this.Controls.Add(this.textBoxSerailNumber);
            this.Controls.Add(this.labelComputer);
            this.Controls.Add(this.labelProductKey);
            this.Controls.Add(this.labelSerialNumber);
            this.Controls.Add(this.labelStatusMessage);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonRegister);
            this.Controls.Add(this.buttonUseAsTrial);
            this.Controls.Add(this.panelline);
            this.Controls.Add(this.labelTrialLimit);
            this.Controls.Add(this.labelSubTitle);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.panelIMageLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRegistration2";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.panelIMageLogo.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panelline;
        protected System.Windows.Forms.Label labelTrialLimit;
        protected System.Windows.Forms.Label labelSubTitle;
        protected System.Windows.Forms.Label labelVersion;
        protected System.Windows.Forms.PictureBox pictureBoxLogo;
        protected System.Windows.Forms.Label labelProduct;
        protected System.Windows.Forms.Panel panelIMageLogo;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.TextBox textBoxComputerName;
        private System.Windows.Forms.TextBox textBoxProductKey;
        private System.Windows.Forms.TextBox textBoxSerailNumber;
        private System.Windows.Forms.Label labelComputer;
        private System.Windows.Forms.Label labelProductKey;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.Label labelStatusMessage;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonRegister;
        private System.Windows.Forms.Button buttonUseAsTrial;
        private System.Windows.Forms.Timer timerRegistrationTimer;
    }
}
