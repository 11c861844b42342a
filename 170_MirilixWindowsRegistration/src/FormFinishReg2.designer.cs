namespace Mirilix.Windows.Registration
{
    partial class FormFinishReg2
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFinishReg2));
            this.panelline = new System.Windows.Forms.Panel();
            this.labelTrialLimit = new System.Windows.Forms.Label();
            this.labelSubTitle = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelProduct = new System.Windows.Forms.Label();
            this.panelIMageLogo = new System.Windows.Forms.Panel();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.buttonUnregister = new System.Windows.Forms.Button();
            this.buttonFinish = new System.Windows.Forms.Button();
            this.labelStatusMessage = new System.Windows.Forms.Label();
            this.panelIMageLogo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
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
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // buttonUnregister
            // 
            resources.ApplyResources(this.buttonUnregister, "buttonUnregister");
            this.buttonUnregister.Name = "buttonUnregister";
            this.buttonUnregister.Click += new System.EventHandler(this.buttonUnReg_Click);
            this.buttonUnregister.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormFinishReg2_KeyDown);
            // 
            // buttonFinish
            // 
            this.buttonFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonFinish, "buttonFinish");
            this.buttonFinish.Name = "buttonFinish";
            this.buttonFinish.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormFinishReg2_KeyDown);
            // 
            // labelStatusMessage
            // 
            this.labelStatusMessage.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.labelStatusMessage, "labelStatusMessage");
            this.labelStatusMessage.Name = "labelStatusMessage";
            this.labelStatusMessage.Click += new System.EventHandler(this.labelStatusMessage_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelStatusMessage);
            this.Controls.Add(this.buttonUnregister);
            this.Controls.Add(this.buttonFinish);
            this.Controls.Add(this.panelline);
            this.Controls.Add(this.labelTrialLimit);
            this.Controls.Add(this.labelSubTitle);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.panelIMageLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFinishReg2";
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormFinishReg2_KeyDown);
            this.panelIMageLogo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelline;
        protected System.Windows.Forms.Label labelTrialLimit;
        protected System.Windows.Forms.Label labelSubTitle;
        protected System.Windows.Forms.Label labelVersion;
        protected System.Windows.Forms.Label labelProduct;
        protected System.Windows.Forms.Panel panelIMageLogo;
        protected System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Button buttonUnregister;
        private System.Windows.Forms.Button buttonFinish;
        private System.Windows.Forms.Label labelStatusMessage;
    }
}
