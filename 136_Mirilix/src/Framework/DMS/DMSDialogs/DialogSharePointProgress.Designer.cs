namespace Mirilix.Framework.DMS.DMSDialogs
{
    partial class DialogSharePointProgress
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointProgress));
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources( this.buttonOK, "buttonOK" );
            // 
            // buttonCancel
            // 
            resources.ApplyResources( this.buttonCancel, "buttonCancel" );
            // 
            // DialogSharePointProgress
            // 
            resources.ApplyResources( this, "$this" );
            this.Name = "DialogSharePointProgress";
            this.ResumeLayout( false );
        }

        #endregion
    }
}
