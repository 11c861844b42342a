namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
    partial class DialogBatesNumberFormat
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBatesNumberFormat));
            this.labelDigits = new System.Windows.Forms.Label();
            this.numericUpDownDigits = new System.Windows.Forms.NumericUpDown();
            this.labelStart = new System.Windows.Forms.Label();
            this.numericUpDownStart = new System.Windows.Forms.NumericUpDown();
            this.labelPrefix = new System.Windows.Forms.Label();
            this.textBoxPrefix = new System.Windows.Forms.TextBox();
            this.labelSuffix = new System.Windows.Forms.Label();
            this.textBoxSuffix = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDigits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStart)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Location = new System.Drawing.Point(116, 132);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Location = new System.Drawing.Point(197, 132);
            // 
            // labelDigits
            // 
            resources.ApplyResources(this.labelDigits, "labelDigits");
            this.labelDigits.Location = new System.Drawing.Point(12, 14);
            this.labelDigits.Size = new System.Drawing.Size(120, 20);
            this.labelDigits.Name = "labelDigits";
            // 
            // numericUpDownDigits
            // 
            this.numericUpDownDigits.Location = new System.Drawing.Point(140, 12);
            this.numericUpDownDigits.Size = new System.Drawing.Size(132, 20);
            this.numericUpDownDigits.Maximum = new decimal(int.MaxValue);
            this.numericUpDownDigits.Name = "numericUpDownDigits";
            // 
            // labelStart
            // 
            resources.ApplyResources(this.labelStart, "labelStart");
            this.labelStart.Location = new System.Drawing.Point(12, 42);
            this.labelStart.Size = new System.Drawing.Size(120, 20);
            this.labelStart.Name = "labelStart";
            // 
            // numericUpDownStart
            // 
            this.numericUpDownStart.Location = new System.Drawing.Point(140, 40);
            this.numericUpDownStart.Size = new System.Drawing.Size(132, 20);
            this.numericUpDownStart.Maximum = new decimal(int.MaxValue);
            this.numericUpDownStart.Name = "numericUpDownStart";
            // 
            // labelPrefix
            // 
            resources.ApplyResources(this.labelPrefix, "labelPrefix");
            this.labelPrefix.Location = new System.Drawing.Point(12, 70);
            this.labelPrefix.Size = new System.Drawing.Size(120, 20);
            this.labelPrefix.Name = "labelPrefix";
            // 
            // textBoxPrefix
            // 
            this.textBoxPrefix.Location = new System.Drawing.Point(140, 68);
            this.textBoxPrefix.Size = new System.Drawing.Size(132, 20);
            this.textBoxPrefix.Name = "textBoxPrefix";
            // 
            // labelSuffix
            // 
            resources.ApplyResources(this.labelSuffix, "labelSuffix");
            this.labelSuffix.Location = new System.Drawing.Point(12, 98);
            this.labelSuffix.Size = new System.Drawing.Size(120, 20);
            this.labelSuffix.Name = "labelSuffix";
            // 
            // textBoxSuffix
            // 
            this.textBoxSuffix.Location = new System.Drawing.Point(140, 96);
            this.textBoxSuffix.Size = new System.Drawing.Size(132, 20);
            this.textBoxSuffix.Name = "textBoxSuffix";
            // 
            // DialogBatesNumberFormat
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 167);
            this.Controls.Add(this.labelDigits);
            this.Controls.Add(this.numericUpDownDigits);
            this.Controls.Add(this.labelStart);
            this.Controls.Add(this.numericUpDownStart);
            this.Controls.Add(this.labelPrefix);
            this.Controls.Add(this.textBoxPrefix);
            this.Controls.Add(this.labelSuffix);
            this.Controls.Add(this.textBoxSuffix);
            this.Name = "DialogBatesNumberFormat";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDigits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStart)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelDigits;
        private System.Windows.Forms.NumericUpDown numericUpDownDigits;
        private System.Windows.Forms.Label labelStart;
        private System.Windows.Forms.NumericUpDown numericUpDownStart;
        private System.Windows.Forms.Label labelPrefix;
        private System.Windows.Forms.TextBox textBoxPrefix;
        private System.Windows.Forms.Label labelSuffix;
        private System.Windows.Forms.TextBox textBoxSuffix;
    }
}
