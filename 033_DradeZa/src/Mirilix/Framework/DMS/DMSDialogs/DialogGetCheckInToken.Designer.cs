namespace Mirilix.Framework.DMS.DMSDialogs {
    partial class DialogGetCheckInToken {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogGetCheckInToken));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonUpdateServerCopy = new System.Windows.Forms.Button();
            this.buttonCheckIn = new System.Windows.Forms.Button();
            this.labelFileCount = new System.Windows.Forms.Label();
            this.labelChoose = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonUpdateServerCopy
            // 
            resources.ApplyResources(this.buttonUpdateServerCopy, "buttonUpdateServerCopy");
            this.buttonUpdateServerCopy.Name = "buttonUpdateServerCopy";
            this.buttonUpdateServerCopy.UseVisualStyleBackColor = true;
            this.buttonUpdateServerCopy.Click += new System.EventHandler(this.buttonUpdateServerCopy_Click);
            // 
            // buttonCheckIn
            // 
            resources.ApplyResources(this.buttonCheckIn, "buttonCheckIn");
            this.buttonCheckIn.Name = "buttonCheckIn";
            this.buttonCheckIn.UseVisualStyleBackColor = true;
            this.buttonCheckIn.Click += new System.EventHandler(this.buttonCheckIn_Click);
            // 
            // labelFileCount
            // 
            resources.ApplyResources(this.labelFileCount, "labelFileCount");
            this.labelFileCount.Name = "labelFileCount";
            // 
            // labelChoose
            // 
            resources.ApplyResources(this.labelChoose, "labelChoose");
            this.labelChoose.Name = "labelChoose";
            // 
            // DialogGetCheckInToken
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.labelChoose);
            this.Controls.Add(this.labelFileCount);
            this.Controls.Add(this.buttonCheckIn);
            this.Controls.Add(this.buttonUpdateServerCopy);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogGetCheckInToken";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonUpdateServerCopy;
        private System.Windows.Forms.Button buttonCheckIn;
        private System.Windows.Forms.Label labelFileCount;
        private System.Windows.Forms.Label labelChoose;
    }
}
