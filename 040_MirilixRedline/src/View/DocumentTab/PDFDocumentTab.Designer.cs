#region Using Directives

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

#endregion


namespace Mirilix.Redline.View.DocumentTab
{
    partial class PDFDocumentTab
    {
        #region Construction

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
                components.Dispose();
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PDFDocumentTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 8F, 17F );
            this.Name = "PDFDocumentTab";
            this.Size = new System.Drawing.Size( 188, 30 );
            this.ResumeLayout( false );

        }

        #endregion
    }
}
