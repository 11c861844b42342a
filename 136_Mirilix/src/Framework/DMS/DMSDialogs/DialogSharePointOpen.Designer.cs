namespace Mirilix.Framework.DMS.DMSDialogs
{
    partial class DialogSharePointOpen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointOpen));
            this.checkBoxCheckoutOnOpen = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonRetry
            // 
            resources.ApplyResources( this.buttonRetry, "buttonRetry" );
            // 
            // listViewSharePointBrowse
            // 
            resources.ApplyResources( this.listViewSharePointBrowse, "listViewSharePointBrowse" );
            // 
            // comboBoxFileType
            // 
            resources.ApplyResources( this.comboBoxFileType, "comboBoxFileType" );
            // 
            // textBoxFileName
            // 
            resources.ApplyResources( this.textBoxFileName, "textBoxFileName" );
            // 
            // comboBoxLibraryFolder
            // 
            resources.ApplyResources( this.comboBoxLibraryFolder, "comboBoxLibraryFolder" );
            // 
            // comboBoxSharePointSite
            // 
            resources.ApplyResources( this.comboBoxSharePointSite, "comboBoxSharePointSite" );
            // 
            // buttonChangeSite
            // 
            resources.ApplyResources( this.buttonChangeSite, "buttonChangeSite" );
            // 
            // buttonOK
            // 
            resources.ApplyResources( this.buttonOK, "buttonOK" );
            // 
            // buttonCancel
            // 
            resources.ApplyResources( this.buttonCancel, "buttonCancel" );
            // 
            // checkBoxCheckoutOnOpen
            // 
            resources.ApplyResources( this.checkBoxCheckoutOnOpen, "checkBoxCheckoutOnOpen" );
            this.checkBoxCheckoutOnOpen.Name = "checkBoxCheckoutOnOpen";
            this.checkBoxCheckoutOnOpen.UseVisualStyleBackColor = true;
            // 
            // DialogSharePointOpen
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.checkBoxCheckoutOnOpen );
            this.Name = "DialogSharePointOpen";
            this.Controls.SetChildIndex( this.comboBoxSharePointSite, 0 );
            this.Controls.SetChildIndex( this.comboBoxLibraryFolder, 0 );
            this.Controls.SetChildIndex( this.buttonChangeSite, 0 );
            this.Controls.SetChildIndex( this.comboBoxFileType, 0 );
            this.Controls.SetChildIndex( this.textBoxFileName, 0 );
            this.Controls.SetChildIndex( this.listViewSharePointBrowse, 0 );
            this.Controls.SetChildIndex( this.checkBoxCheckoutOnOpen, 0 );
            this.Controls.SetChildIndex( this.buttonOK, 0 );
            this.Controls.SetChildIndex( this.buttonCancel, 0 );
            this.Controls.SetChildIndex( this.buttonRetry, 0 );
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxCheckoutOnOpen;
    }
}
