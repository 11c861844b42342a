using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Admin.Reader.Properties;

namespace Mirilix.Admin.Reader
{
    partial class FormAdminReaderAbout
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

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
            var resources = new ComponentResourceManager(typeof(FormAdminReaderAbout));
            this.buttonEula = new Button();
            this.pictureBoxPbIcon = new PictureBox();
            this.labelApplication = new Label();
            this.labelCompver = new Label();
            this.labelVersion = new Label();
            this.textLicense = new TextBox();
            this.pictureBoxMirilix = new PictureBox();
            this.buttonOK = new Button();
            ((ISupportInitialize)(this.pictureBoxPbIcon)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxMirilix)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonEula
            // 
            resources.ApplyResources(this.buttonEula, "buttonEula");
            this.buttonEula.BackColor = SystemColors.Control;
            this.buttonEula.Name = "buttonEula";
            this.buttonEula.UseVisualStyleBackColor = false;
            this.buttonEula.Click += new System.EventHandler(this.buttonEula_Click);
            // 
            // pictureBoxPbIcon
            // 
            this.pictureBoxPbIcon.Image = Resources.vu_icon_26x26;
            resources.ApplyResources(this.pictureBoxPbIcon, "pictureBoxPbIcon");
            this.pictureBoxPbIcon.Name = "pictureBoxPbIcon";
            this.pictureBoxPbIcon.TabStop = false;
            // 
            // labelApplication
            // 
            resources.ApplyResources(this.labelApplication, "labelApplication");
            this.labelApplication.Name = "labelApplication";
            // 
            // labelCompver
            // 
            resources.ApplyResources(this.labelCompver, "labelCompver");
            this.labelCompver.Name = "labelCompver";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // textLicense
            // 
            resources.ApplyResources(this.textLicense, "textLicense");
            this.textLicense.BackColor = Color.White;
            this.textLicense.Name = "textLicense";
            this.textLicense.ReadOnly = true;
            // 
            // pictureBoxMirilix
            // 
            resources.ApplyResources(this.pictureBoxMirilix, "pictureBoxMirilix");
            this.pictureBoxMirilix.Name = "pictureBoxMirilix";
            this.pictureBoxMirilix.TabStop = false;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackColor = SystemColors.Control;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // FormAdminReaderAbout
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonEula);
            this.Controls.Add(this.pictureBoxPbIcon);
            this.Controls.Add(this.labelApplication);
            this.Controls.Add(this.labelCompver);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.textLicense);
            this.Controls.Add(this.pictureBoxMirilix);
            this.Name = "FormAdminReaderAbout";
            this.ShowIcon = false;
            ((ISupportInitialize)(this.pictureBoxPbIcon)).EndInit();
            ((ISupportInitialize)(this.pictureBoxMirilix)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Button buttonEula;
        private PictureBox pictureBoxPbIcon;
        private Label labelApplication;
        private Label labelCompver;
        private Label labelVersion;
        private TextBox textLicense;
        private PictureBox pictureBoxMirilix;
        private Button buttonOK;
    }
}
