namespace NavisworksExportBIM.Controls
{
    partial class ProgressForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1_Progress = new System.Windows.Forms.Label();
            this.label_progress_category = new System.Windows.Forms.Label();
            this.label_progress_instance = new System.Windows.Forms.Label();
            this.label_progress_geometry = new System.Windows.Forms.Label();
            this.button_cancel = new System.Windows.Forms.Button();
            this.label_objects_progress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(34, 69);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(448, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // label1_Progress
            // 
            this.label1_Progress.AutoSize = true;
            this.label1_Progress.Location = new System.Drawing.Point(31, 21);
            this.label1_Progress.Name = "label1_Progress";
            this.label1_Progress.Size = new System.Drawing.Size(57, 13);
            this.label1_Progress.TabIndex = 1;
            this.label1_Progress.Text = "Progress : ";
            // 
            // label_progress_category
            // 
            this.label_progress_category.AutoSize = true;
            this.label_progress_category.Location = new System.Drawing.Point(31, 45);
            this.label_progress_category.Name = "label_progress_category";
            this.label_progress_category.Size = new System.Drawing.Size(68, 13);
            this.label_progress_category.TabIndex = 2;
            this.label_progress_category.Text = "Processing...";
            // 
            // label_progress_instance
            // 
            this.label_progress_instance.AutoSize = true;
            this.label_progress_instance.Location = new System.Drawing.Point(15, 127);
            this.label_progress_instance.Name = "label_progress_instance";
            this.label_progress_instance.Size = new System.Drawing.Size(0, 13);
            this.label_progress_instance.TabIndex = 4;
            // 
            // label_progress_geometry
            // 
            this.label_progress_geometry.AutoSize = true;
            this.label_progress_geometry.Location = new System.Drawing.Point(150, 127);
            this.label_progress_geometry.Name = "label_progress_geometry";
            this.label_progress_geometry.Size = new System.Drawing.Size(0, 13);
            this.label_progress_geometry.TabIndex = 5;
            // 
            // button_cancel
            // 
            this.button_cancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(115)))), ((int)(((byte)(210)))));
            this.button_cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_cancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.button_cancel.ForeColor = System.Drawing.Color.White;
            this.button_cancel.Location = new System.Drawing.Point(375, 15);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(107, 28);
            this.button_cancel.TabIndex = 3;
            this.button_cancel.Text = "Cancel";
            this.button_cancel.UseVisualStyleBackColor = false;
            this.button_cancel.Visible = false;
            // 
            // label_objects_progress
            // 
            this.label_objects_progress.AutoSize = true;
            this.label_objects_progress.Location = new System.Drawing.Point(29, 102);
            this.label_objects_progress.Name = "label_objects_progress";
            this.label_objects_progress.Size = new System.Drawing.Size(43, 13);
            this.label_objects_progress.TabIndex = 4;
            this.label_objects_progress.Text = "Objects";
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(510, 124);
            this.Controls.Add(this.label_objects_progress);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.label_progress_category);
            this.Controls.Add(this.label_progress_geometry);
            this.Controls.Add(this.label_progress_instance);
            this.Controls.Add(this.label1_Progress);
            this.Controls.Add(this.progressBar1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ProgressForm";
            this.Text = "Fensavio ";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label1_Progress;
        private System.Windows.Forms.Label label_progress_category;
        private System.Windows.Forms.Label label_progress_instance;
        private System.Windows.Forms.Label label_progress_geometry;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Label label_objects_progress;
    }
}
