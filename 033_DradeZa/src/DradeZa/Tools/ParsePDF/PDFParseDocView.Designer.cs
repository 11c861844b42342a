namespace DradeZa.Tools.ParsePDF
{
    partial class PDFParseDocView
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
            this.SuspendLayout();
            // 
            // PDFParseDocView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DoubleBuffered = true;
            this.Name = "PDFParseDocView";
            this.Load += new System.EventHandler(this.PDFParseDocView_Load);
            this.SizeChanged += new System.EventHandler(this.PDFParseDocView_SizeChanged);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
