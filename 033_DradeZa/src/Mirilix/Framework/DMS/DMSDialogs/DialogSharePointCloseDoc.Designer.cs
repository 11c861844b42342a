using Mirilix.Framework.Dialogs;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Framework.DMS.DMSDialogs {
    partial class DialogSharePointCloseDoc : Dialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointCloseDoc));
            this.textBoxCheckinComments = new System.Windows.Forms.TextBox();
            this.groupBoxCheckin = new System.Windows.Forms.GroupBox();
            this.buttonUpdateServer = new System.Windows.Forms.Button();
            this.buttonReleaseCheckout = new System.Windows.Forms.Button();
            this.labelDocPath = new System.Windows.Forms.Label();
            this.textBoxDocumentPath = new System.Windows.Forms.TextBox();
            this.groupBoxCheckin.SuspendLayout();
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
            // textBoxCheckinComments
            // 
            resources.ApplyResources(this.textBoxCheckinComments, "textBoxCheckinComments");
            this.textBoxCheckinComments.Name = "textBoxCheckinComments";
            // 
            // groupBoxCheckin
            // 
            resources.ApplyResources(this.groupBoxCheckin, "groupBoxCheckin");
            this.groupBoxCheckin.Controls.Add(this.textBoxCheckinComments);
            this.groupBoxCheckin.Name = "groupBoxCheckin";
            this.groupBoxCheckin.TabStop = false;
            // 
            // buttonUpdateServer
            // 
            resources.ApplyResources(this.buttonUpdateServer, "buttonUpdateServer");
            this.buttonUpdateServer.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.buttonUpdateServer.Name = "buttonUpdateServer";
            this.buttonUpdateServer.UseVisualStyleBackColor = true;
            // 
            // buttonReleaseCheckout
            // 
            resources.ApplyResources(this.buttonReleaseCheckout, "buttonReleaseCheckout");
            this.buttonReleaseCheckout.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.buttonReleaseCheckout.Name = "buttonReleaseCheckout";
            this.buttonReleaseCheckout.UseVisualStyleBackColor = true;
            // 
            // labelDocPath
            // 
            resources.ApplyResources(this.labelDocPath, "labelDocPath");
            this.labelDocPath.Name = "labelDocPath";
            // 
            // textBoxDocumentPath
            // 
            resources.ApplyResources(this.textBoxDocumentPath, "textBoxDocumentPath");
            this.textBoxDocumentPath.Name = "textBoxDocumentPath";
            this.textBoxDocumentPath.ReadOnly = true;
            // 
            // DialogSharePointCloseDoc
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxDocumentPath);
            this.Controls.Add(this.labelDocPath);
            this.Controls.Add(this.groupBoxCheckin);
            this.Controls.Add(this.buttonReleaseCheckout);
            this.Controls.Add(this.buttonUpdateServer);
            this.Name = "DialogSharePointCloseDoc";
            this.Controls.SetChildIndex(this.buttonUpdateServer, 0);
            this.Controls.SetChildIndex(this.buttonReleaseCheckout, 0);
            this.Controls.SetChildIndex(this.groupBoxCheckin, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.labelDocPath, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.textBoxDocumentPath, 0);
            this.groupBoxCheckin.ResumeLayout(false);
            this.groupBoxCheckin.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxCheckinComments;
        private System.Windows.Forms.GroupBox groupBoxCheckin;
        private System.Windows.Forms.Button buttonUpdateServer;
        private System.Windows.Forms.Button buttonReleaseCheckout;
        private System.Windows.Forms.Label labelDocPath;
        private System.Windows.Forms.TextBox textBoxDocumentPath;
    }
}
