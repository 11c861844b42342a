using System;
using System.Windows.Forms;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Framework.Dialogs;
using System.Drawing;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    partial class DialogSharePointSaveAs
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
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointSaveAs));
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
            // DialogSharePointSaveAs
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DialogSharePointSaveAs";
            this.Load += new System.EventHandler( this.DialogSharePointSaveAs_Load );
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion
    }
}
