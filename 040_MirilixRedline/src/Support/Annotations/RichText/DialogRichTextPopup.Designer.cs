namespace Mirilix.Redline.Support.Annotations.RichText
{
    partial class DialogRichTextPopup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.richTextControl = new RichTextControl();
            this.SuspendLayout();
            // 
            // richTextControl
            // 
            this.richTextControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextControl.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.richTextControl.ForceLeaveControl = null;
            this.richTextControl.Location = new System.Drawing.Point(0, 0);
            this.richTextControl.Name = "richTextControl";
            this.richTextControl.RichText = null;
            this.richTextControl.Size = new System.Drawing.Size(308, 196);
            this.richTextControl.TabIndex = 0;
            // 
            // DialogRichTextPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(308, 196);
            this.Controls.Add(this.richTextControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DialogRichTextPopup";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DialogRichTextPopup";
            this.TopMost = true;
            this.Deactivate += new System.EventHandler(this.DialogRichTextPopup_Deactivate);
            this.ResumeLayout(false);

        }

        #endregion

        private RichTextControl richTextControl;
    }
}
