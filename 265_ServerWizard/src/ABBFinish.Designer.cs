namespace Server_Wizard
{
    partial class ABBFinish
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxExplore = new System.Windows.Forms.CheckBox();
            this.checkBoxOpenFile = new System.Windows.Forms.CheckBox();
            this.checkBoxLaunch = new System.Windows.Forms.CheckBox();
            this.labelVerbage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // checkBoxExplore
            // 
            this.checkBoxExplore.AutoSize = true;
            this.checkBoxExplore.Checked = true;
            this.checkBoxExplore.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExplore.Location = new System.Drawing.Point(51, 171);
            this.checkBoxExplore.Name = "checkBoxExplore";
            this.checkBoxExplore.Size = new System.Drawing.Size(102, 17);
            this.checkBoxExplore.TabIndex = 9;
            this.checkBoxExplore.Text = "Explore a Folder";
            this.checkBoxExplore.UseVisualStyleBackColor = true;
            // 
            // checkBoxOpenFile
            // 
            this.checkBoxOpenFile.AutoSize = true;
            this.checkBoxOpenFile.Checked = true;
            this.checkBoxOpenFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxOpenFile.Location = new System.Drawing.Point(51, 148);
            this.checkBoxOpenFile.Name = "checkBoxOpenFile";
            this.checkBoxOpenFile.Size = new System.Drawing.Size(80, 17);
            this.checkBoxOpenFile.TabIndex = 8;
            this.checkBoxOpenFile.Text = "Open a File";
            this.checkBoxOpenFile.UseVisualStyleBackColor = true;
            // 
            // checkBoxLaunch
            // 
            this.checkBoxLaunch.AutoSize = true;
            this.checkBoxLaunch.Checked = true;
            this.checkBoxLaunch.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxLaunch.Location = new System.Drawing.Point(51, 194);
            this.checkBoxLaunch.Name = "checkBoxLaunch";
            this.checkBoxLaunch.Size = new System.Drawing.Size(220, 17);
            this.checkBoxLaunch.TabIndex = 10;
            this.checkBoxLaunch.Text = "Launch the Mirilix Conversion Server";
            this.checkBoxLaunch.UseVisualStyleBackColor = true;
            // 
            // labelVerbage
            // 
            this.labelVerbage.Location = new System.Drawing.Point(16, 53);
            this.labelVerbage.Name = "labelVerbage";
            this.labelVerbage.Size = new System.Drawing.Size(402, 80);
            this.labelVerbage.TabIndex = 11;
            this.labelVerbage.Text = "Dialog Verbage";
            // 
            // ABBFinish
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.labelVerbage);
            this.Controls.Add(this.checkBoxLaunch);
            this.Controls.Add(this.checkBoxExplore);
            this.Controls.Add(this.checkBoxOpenFile);
            this.Name = "ABBFinish";
            this.Controls.SetChildIndex(this.checkBoxOpenFile, 0);
            this.Controls.SetChildIndex(this.checkBoxExplore, 0);
            this.Controls.SetChildIndex(this.checkBoxLaunch, 0);
            this.Controls.SetChildIndex(this.labelVerbage, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.CheckBox checkBoxExplore;
        internal System.Windows.Forms.CheckBox checkBoxOpenFile;
        internal System.Windows.Forms.CheckBox checkBoxLaunch;
        internal System.Windows.Forms.Label labelVerbage;
    }
}
