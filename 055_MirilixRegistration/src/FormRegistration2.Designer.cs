namespace Mirilix.Registration
{
    partial class FormRegistration2
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelLine;
        protected System.Windows.Forms.Label labelTrialLimit;
        protected System.Windows.Forms.Label labelSubTitle;
        protected System.Windows.Forms.Label labelVersion;
        protected System.Windows.Forms.PictureBox pictureBoxLogo;
        protected System.Windows.Forms.Label labelProduct;
        protected System.Windows.Forms.Panel panelIMageLogo;
        private System.Windows.Forms.ProgressBar progressBarModal;
        private System.Windows.Forms.TextBox textBoxMachineName;
        private System.Windows.Forms.TextBox textBoxAuthentic;
        private System.Windows.Forms.TextBox textBoxSerial;
        private System.Windows.Forms.Label labelComputer;
        private System.Windows.Forms.Label labelProductKey;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.Label labelNotAuthorized;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.Button buttonOffline;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonContinue;
        private System.Windows.Forms.Timer timerAnimation;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRegistration2));
            this.panelLine = new System.Windows.Forms.Panel();
            this.labelTrialLimit = new System.Windows.Forms.Label();
            this.labelSubTitle = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.labelProduct = new System.Windows.Forms.Label();
            this.panelIMageLogo = new System.Windows.Forms.Panel();
            this.progressBarModal = new System.Windows.Forms.ProgressBar();
            this.textBoxMachineName = new System.Windows.Forms.TextBox();
            this.textBoxAuthentic = new System.Windows.Forms.TextBox();
            this.textBoxSerial = new System.Windows.Forms.TextBox();
            this.labelComputer = new System.Windows.Forms.Label();
            this.labelProductKey = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.labelNotAuthorized = new System.Windows.Forms.Label();
            this.labelText = new System.Windows.Forms.Label();
            this.buttonOffline = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonContinue = new System.Windows.Forms.Button();
            this.timerAnimation = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.panelIMageLogo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLine
            // 
            this.panelLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelLine, "panelLine");
            this.panelLine.Name = "panelLine";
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
            this.pictureBoxLogo.Click += new System.EventHandler(this.logoPicture_Click);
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
            this.panelIMageLogo.Click += new System.EventHandler(this.logoPicture_Click);
            // 
            // progressBarModal
            // 
            resources.ApplyResources(this.progressBarModal, "progressBarModal");
            this.progressBarModal.Maximum = 30;
            this.progressBarModal.Name = "progressBarModal";
            this.progressBarModal.Step = 1;
            // 
            // textBoxMachineName
            // 
            resources.ApplyResources(this.textBoxMachineName, "textBoxMachineName");
            this.textBoxMachineName.Name = "textBoxMachineName";
            this.textBoxMachineName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            // 
            // textBoxAuthentic
            // 
            this.textBoxAuthentic.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxAuthentic, "textBoxAuthentic");
            this.textBoxAuthentic.Name = "textBoxAuthentic";
            this.textBoxAuthentic.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            this.textBoxAuthentic.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAuthentic_KeyPress);
            // 
            // textBoxSerial
            // 
            resources.ApplyResources(this.textBoxSerial, "textBoxSerial");
            this.textBoxSerial.Name = "textBoxSerial";
            this.textBoxSerial.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            this.textBoxSerial.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSerial_KeyPress);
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
            // labelNotAuthorized
            // 
            this.labelNotAuthorized.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.labelNotAuthorized, "labelNotAuthorized");
            this.labelNotAuthorized.Name = "labelNotAuthorized";
            // 
            // labelText
            // 
            resources.ApplyResources(this.labelText, "labelText");
            this.labelText.Name = "labelText";
            // 
            // buttonOffline
            // 
            this.buttonOffline.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonOffline, "buttonOffline");
            this.buttonOffline.Name = "buttonOffline";
            this.buttonOffline.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonContinue_Click);
            this.buttonOK.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            // 
            // buttonContinue
            // 
            this.buttonContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonContinue, "buttonContinue");
            this.buttonContinue.Name = "buttonContinue";
            this.buttonContinue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            // 
            // timerAnimation
            // 
            this.timerAnimation.Tick += new System.EventHandler(this.timerAnimation_Tick);
            // 
            // FormRegistration2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBarModal);
            this.Controls.Add(this.textBoxMachineName);
            this.Controls.Add(this.textBoxAuthentic);
            this.Controls.Add(this.textBoxSerial);
            this.Controls.Add(this.labelComputer);
            this.Controls.Add(this.labelProductKey);
            this.Controls.Add(this.labelSerialNumber);
            this.Controls.Add(this.labelNotAuthorized);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.buttonOffline);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonContinue);
            this.Controls.Add(this.panelLine);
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
    }
}
