namespace Mirilix.Windows.UI.WinForms.Controls
{
    partial class BBTextBox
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

        private void InitializeComponent()
        {
            this._textbox = BuildTextBox();
            this.SuspendLayout();
            // 
            // _textbox
            // 
            this._textbox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textbox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textbox.Location = new System.Drawing.Point(5, 5);
            this._textbox.Name = "_textbox";
            this._textbox.Size = new System.Drawing.Size(644, 13);
            this._textbox.TabIndex = 0;
            // 
            // BBTextBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._textbox);
            this.Name = "BBTextBox";
            this.Size = new System.Drawing.Size(652, 23);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox _textbox;
    }
}
