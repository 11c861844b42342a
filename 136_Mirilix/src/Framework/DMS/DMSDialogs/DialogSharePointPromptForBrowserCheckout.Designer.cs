using System;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    partial class DialogSharePointPromptForBrowserCheckout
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointPromptForBrowserCheckout));
            this.buttonCheckoutAndOpen = new System.Windows.Forms.Button();
            this.groupBoxAboutToOpen = new System.Windows.Forms.GroupBox();
            this.labelFilename = new System.Windows.Forms.Label();
            this.labelFromSite = new System.Windows.Forms.Label();
            this.groupBoxAboutToOpen.SuspendLayout();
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
            // buttonCheckoutAndOpen
            // 
            resources.ApplyResources( this.buttonCheckoutAndOpen, "buttonCheckoutAndOpen" );
            this.buttonCheckoutAndOpen.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.buttonCheckoutAndOpen.Name = "buttonCheckoutAndOpen";
            this.buttonCheckoutAndOpen.UseVisualStyleBackColor = true;
            // 
            // groupBoxAboutToOpen
            // 
            resources.ApplyResources( this.groupBoxAboutToOpen, "groupBoxAboutToOpen" );
            this.groupBoxAboutToOpen.Controls.Add( this.labelFromSite );
            this.groupBoxAboutToOpen.Controls.Add( this.labelFilename );
            this.groupBoxAboutToOpen.Name = "groupBoxAboutToOpen";
            this.groupBoxAboutToOpen.TabStop = false;
            // 
            // labelFilename
            // 
            resources.ApplyResources( this.labelFilename, "labelFilename" );
            this.labelFilename.Name = "labelFilename";
            // 
            // labelFromSite
            // 
            resources.ApplyResources( this.labelFromSite, "labelFromSite" );
            this.labelFromSite.Name = "labelFromSite";
            // 
            // DialogSharePointPromptForBrowserCheckout
            // 
            resources.ApplyResources( this, "$this" );
            this.Controls.Add( this.groupBoxAboutToOpen );
            this.Controls.Add( this.buttonCheckoutAndOpen );
            this.Name = "DialogSharePointPromptForBrowserCheckout";
            this.Load += new System.EventHandler( this.DialogSharePointPromptForBrowserCheckout_Load );
            this.Controls.SetChildIndex( this.buttonCheckoutAndOpen, 0 );
            this.Controls.SetChildIndex( this.groupBoxAboutToOpen, 0 );
            this.Controls.SetChildIndex( this.buttonOK, 0 );
            this.Controls.SetChildIndex( this.buttonCancel, 0 );
            this.groupBoxAboutToOpen.ResumeLayout( false );
            this.groupBoxAboutToOpen.PerformLayout();
            this.ResumeLayout( false );

        }
        #endregion

        private Button buttonCheckoutAndOpen;
        private GroupBox groupBoxAboutToOpen;
        private Label labelFilename;
        private Label labelFromSite;
    }
}
