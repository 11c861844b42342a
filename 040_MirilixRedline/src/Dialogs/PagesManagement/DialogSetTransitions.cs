/*
 * A dialog with no logic of its own that loads its OK and Cancel buttons and its form layout from
 * resources and sets their accessibility text, background image, font and icon to null.
 */
using System.Windows.Forms;

using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Settings.UserSettings;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    public class DialogSetTransitions : Dialog
    {
        // components
        private System.ComponentModel.IContainer components;
        
        // constructors
        public DialogSetTransitions()
        {
            // designer initialization
            InitializeComponent();
        }

        // methods
	    private void InitializeComponent()
	    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DialogSetTransitions ) );
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.AccessibleDescription = null;
            this.buttonOK.AccessibleName = null;
            resources.ApplyResources( this.buttonOK, "buttonOK" );
            this.buttonOK.BackgroundImage = null;
            this.buttonOK.Font = null;
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources( this.buttonCancel, "buttonCancel" );
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.Font = null;
            // 
            // DialogSetTransitions
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources( this, "$this" );
            this.BackgroundImage = null;
            this.Font = null;
            this.Icon = null;
            this.Name = "DialogSetTransitions";
            this.ResumeLayout( false );
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

	};
}
