namespace Mirilix.Tab
{
    partial class WhatToPlotForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WhatToPlotForm));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.radioButtonAppendLayoutName = new System.Windows.Forms.RadioButton();
            this.radioButtonLayoutNameOnly = new System.Windows.Forms.RadioButton();
            this.checkBoxAlphabeticalOrder = new System.Windows.Forms.CheckBox();
            this.groupBoxLayoutName = new System.Windows.Forms.GroupBox();
            this.radioButtonFileNameOnly = new System.Windows.Forms.RadioButton();
            this.textBoxDelimiter = new System.Windows.Forms.TextBox();
            this.labelDelimiter = new System.Windows.Forms.Label();
            this.groupBoxLayoutName.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // radioButtonAppendLayoutName
            // 
            resources.ApplyResources(this.radioButtonAppendLayoutName, "radioButtonAppendLayoutName");
            this.radioButtonAppendLayoutName.Name = "radioButtonAppendLayoutName";
            this.radioButtonAppendLayoutName.TabStop = true;
            this.radioButtonAppendLayoutName.UseVisualStyleBackColor = true;
            this.radioButtonAppendLayoutName.CheckedChanged += new System.EventHandler(this.radioButtonAppendLayoutName_CheckedChanged);
            // 
            // radioButtonLayoutNameOnly
            // 
            resources.ApplyResources(this.radioButtonLayoutNameOnly, "radioButtonLayoutNameOnly");
            this.radioButtonLayoutNameOnly.Name = "radioButtonLayoutNameOnly";
            this.radioButtonLayoutNameOnly.TabStop = true;
            this.radioButtonLayoutNameOnly.UseVisualStyleBackColor = true;
            // 
            // checkBoxAlphabeticalOrder
            // 
            resources.ApplyResources(this.checkBoxAlphabeticalOrder, "checkBoxAlphabeticalOrder");
            this.checkBoxAlphabeticalOrder.Name = "checkBoxAlphabeticalOrder";
            this.checkBoxAlphabeticalOrder.UseVisualStyleBackColor = true;
            // 
            // groupBoxLayoutName
            // 
            this.groupBoxLayoutName.Controls.Add(this.radioButtonFileNameOnly);
            this.groupBoxLayoutName.Controls.Add(this.textBoxDelimiter);
            this.groupBoxLayoutName.Controls.Add(this.labelDelimiter);
            this.groupBoxLayoutName.Controls.Add(this.radioButtonAppendLayoutName);
            this.groupBoxLayoutName.Controls.Add(this.radioButtonLayoutNameOnly);
            resources.ApplyResources(this.groupBoxLayoutName, "groupBoxLayoutName");
            this.groupBoxLayoutName.Name = "groupBoxLayoutName";
            this.groupBoxLayoutName.TabStop = false;
            // 
            // radioButtonFileNameOnly
            // 
            resources.ApplyResources(this.radioButtonFileNameOnly, "radioButtonFileNameOnly");
            this.radioButtonFileNameOnly.Name = "radioButtonFileNameOnly";
            this.radioButtonFileNameOnly.TabStop = true;
            this.radioButtonFileNameOnly.UseVisualStyleBackColor = true;
            // 
            // textBoxDelimiter
            // 
            resources.ApplyResources(this.textBoxDelimiter, "textBoxDelimiter");
            this.textBoxDelimiter.Name = "textBoxDelimiter";
            // 
            // labelDelimiter
            // 
            resources.ApplyResources(this.labelDelimiter, "labelDelimiter");
            this.labelDelimiter.Name = "labelDelimiter";
            // 
            // WhatToPlotForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBoxLayoutName);
            this.Controls.Add(this.checkBoxAlphabeticalOrder);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WhatToPlotForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.WhatToPlotForm_Load);
            this.groupBoxLayoutName.ResumeLayout(false);
            this.groupBoxLayoutName.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.RadioButton radioButtonAppendLayoutName;
        private System.Windows.Forms.RadioButton radioButtonLayoutNameOnly;
        private System.Windows.Forms.CheckBox checkBoxAlphabeticalOrder;
        private System.Windows.Forms.GroupBox groupBoxLayoutName;
        private System.Windows.Forms.Label labelDelimiter;
        private System.Windows.Forms.TextBox textBoxDelimiter;
        private System.Windows.Forms.RadioButton radioButtonFileNameOnly;
    }
}
