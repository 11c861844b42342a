namespace Mirilix.Framework.View.PackageView
{
    partial class DialogPackageProperties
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPackageProperties));
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelSize = new System.Windows.Forms.Label();
            this.labelSizeValue = new System.Windows.Forms.Label();
            this.labelCompressedSize = new System.Windows.Forms.Label();
            this.labelCompressedSizeValue = new System.Windows.Forms.Label();
            this.labelModifiedDate = new System.Windows.Forms.Label();
            this.labelModifiedDateValue = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.OnClickOK);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.TextChanged += new System.EventHandler(this.OnTextBoxNameChanged);
            // 
            // labelSize
            // 
            resources.ApplyResources(this.labelSize, "labelSize");
            this.labelSize.Name = "labelSize";
            // 
            // labelSizeValue
            // 
            resources.ApplyResources(this.labelSizeValue, "labelSizeValue");
            this.labelSizeValue.Name = "labelSizeValue";
            // 
            // labelCompressedSize
            // 
            resources.ApplyResources(this.labelCompressedSize, "labelCompressedSize");
            this.labelCompressedSize.Name = "labelCompressedSize";
            // 
            // labelCompressedSizeValue
            // 
            resources.ApplyResources(this.labelCompressedSizeValue, "labelCompressedSizeValue");
            this.labelCompressedSizeValue.Name = "labelCompressedSizeValue";
            // 
            // labelModifiedDate
            // 
            resources.ApplyResources(this.labelModifiedDate, "labelModifiedDate");
            this.labelModifiedDate.Name = "labelModifiedDate";
            // 
            // labelModifiedDateValue
            // 
            resources.ApplyResources(this.labelModifiedDateValue, "labelModifiedDateValue");
            this.labelModifiedDateValue.Name = "labelModifiedDateValue";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // textBoxDescription
            // 
            resources.ApplyResources(this.textBoxDescription, "textBoxDescription");
            this.textBoxDescription.Name = "textBoxDescription";
            // 
            // DialogPackageProperties
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelSizeValue);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelCompressedSize);
            this.Controls.Add(this.labelModifiedDateValue);
            this.Controls.Add(this.labelCompressedSizeValue);
            this.Controls.Add(this.labelModifiedDate);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelSize);
            this.Name = "DialogPackageProperties";
            this.Controls.SetChildIndex(this.labelSize, 0);
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.labelModifiedDate, 0);
            this.Controls.SetChildIndex(this.labelCompressedSizeValue, 0);
            this.Controls.SetChildIndex(this.labelModifiedDateValue, 0);
            this.Controls.SetChildIndex(this.labelCompressedSize, 0);
            this.Controls.SetChildIndex(this.labelDescription, 0);
            this.Controls.SetChildIndex(this.textBoxDescription, 0);
            this.Controls.SetChildIndex(this.labelSizeValue, 0);
            this.Controls.SetChildIndex(this.textBoxName, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelSize;
        private System.Windows.Forms.Label labelSizeValue;
        private System.Windows.Forms.Label labelCompressedSize;
        private System.Windows.Forms.Label labelCompressedSizeValue;
        private System.Windows.Forms.Label labelModifiedDate;
        private System.Windows.Forms.Label labelModifiedDateValue;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox textBoxDescription;
    }
}
