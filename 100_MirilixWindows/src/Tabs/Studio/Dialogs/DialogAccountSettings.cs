/*
 * Lets the user view their account email, edit their default name and email visibility, and open a
 * password-change dialog. On load it connects and logs in to the socket layer if no login exists,
 * and records that in wasLoggedIn so closing logs out only a login the dialog made itself. OK
 * rejects an empty name, then sends the update through a model shown under a busy view, and keeps
 * the dialog open if the model reports an error.
 */
using System;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Properties;
using DradeZa;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    public class DialogAccountSettings : Dialog
    {
        /// <summary>
        /// Socket-layer login state at load time. OnClosed reads it so an existing session is left
        /// running.
        /// </summary>
        private bool wasLoggedIn;

        private System.ComponentModel.IContainer components;
        private Label labelUserEmailLabel;
        private Label labelUserEmail;
        private TextBox textBoxName;
        private Label labelName;
        private CheckBox checkBoxShowEmail;
        private Button buttonChangePassword;

        public DialogAccountSettings()
        {
            this.InitializeComponent();
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            this.wasLoggedIn = StudioManager.Client.LoggedInToSocketLayer;

            if( !this.wasLoggedIn )
            {
                // The client connects before logging in because the login goes over that
                // connection.
                StudioManager.Client.Connect();
                StudioManager.Client.LoginToSocketLayer();
            }

            this.labelUserEmail.Text = StudioManager.Credentials.Email;
            this.textBoxName.Text = StudioManager.Client.DefaultName;
            this.checkBoxShowEmail.Checked = StudioManager.Client.ShowEmail;
        }

        protected override void OnClosed( EventArgs e )
        {
            base.OnClosed( e );

            if( !this.wasLoggedIn )
            {
                StudioManager.Client.LogoutFromSocketLayer( true );
            }
        }

        private void buttonChangePassword_Click( object sender, EventArgs e )
        {
            using( DialogChangePassword changePassword = new DialogChangePassword() )
            {
                changePassword.ShowDialog( Mirilix.Framework.Redline.Core.DMSManager.ParentForm );
            }
        }

        private void buttonOK_Click( object sender, EventArgs e )
        {
            if( string.IsNullOrEmpty( this.textBoxName.Text ) )
            {
                Mirilix.Framework.Redline.Core.DoErrorMessage( Resources.StrEnterDefaultUserName );
                // Resetting DialogResult to None stops the OK click from closing the form, so the
                // user can enter a name.
                base.DialogResult = DialogResult.None;
                return;
            }

            string userName = this.textBoxName.Text;
            bool showEmail = this.checkBoxShowEmail.Checked;
            UpdateAccountInfoModel model = new UpdateAccountInfoModel( StudioManager.Client, userName, showEmail );

            using( BusyTaskView busyView = new BusyTaskView( model ) )
            {
                busyView.ShowDialog( Mirilix.Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay );
            }

            // Any nonzero code counts as failure, and the message shown comes from the client's
            // LastError, not from the model.
            if( model.ErrorCode != 0 )
            {
                Mirilix.Framework.Redline.Core.DoErrorMessage( StudioManager.Client.LastError );
                base.DialogResult = DialogResult.None;
                return;
            }

            // The session name is stored only after the server update succeeds, so local
            // preferences never hold a name the server rejected.
            APreferences.Keg.SessionUserName = userName;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && (this.components != null) )
            {
                this.components.Dispose();
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DialogAccountSettings ) );
            this.labelUserEmailLabel = new Label();
            this.labelUserEmail = new Label();
            this.textBoxName = new TextBox();
            this.labelName = new Label();
            this.checkBoxShowEmail = new CheckBox();
            this.buttonChangePassword = new Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources( this.buttonOK, "buttonOK" );
            this.buttonOK.Click += new EventHandler( this.buttonOK_Click );
            // 
            // buttonCancel
            // 
            resources.ApplyResources( this.buttonCancel, "buttonCancel" );
            // 
            // labelUserEmailLabel
            // 
            resources.ApplyResources( this.labelUserEmailLabel, "labelUserEmailLabel" );
            this.labelUserEmailLabel.Name = "labelUserEmailLabel";
            // 
            // labelUserEmail
            // 
            resources.ApplyResources( this.labelUserEmail, "labelUserEmail" );
            this.labelUserEmail.Name = "labelUserEmail";
            // 
            // textBoxName
            // 
            resources.ApplyResources( this.textBoxName, "textBoxName" );
            this.textBoxName.Name = "textBoxName";
            // 
            // labelName
            // 
            resources.ApplyResources( this.labelName, "labelName" );
            this.labelName.Name = "labelName";
            // 
            // checkBoxShowEmail
            // 
            resources.ApplyResources( this.checkBoxShowEmail, "checkBoxShowEmail" );
            this.checkBoxShowEmail.Name = "checkBoxShowEmail";
            this.checkBoxShowEmail.UseVisualStyleBackColor = true;
            // 
            // buttonChangePassword
            // 
            resources.ApplyResources( this.buttonChangePassword, "buttonChangePassword" );
            this.buttonChangePassword.Name = "buttonChangePassword";
            this.buttonChangePassword.UseVisualStyleBackColor = true;
            this.buttonChangePassword.Click += new EventHandler( this.buttonChangePassword_Click );
            // 
            // DialogAccountSettings
            // 
            resources.ApplyResources( this, "$this" );
            this.Controls.Add( this.buttonChangePassword );
            this.Controls.Add( this.textBoxName );
            this.Controls.Add( this.labelName );
            this.Controls.Add( this.checkBoxShowEmail );
            this.Controls.Add( this.labelUserEmailLabel );
            this.Controls.Add( this.labelUserEmail );
            this.Name = "DialogAccountSettings";
            this.Controls.SetChildIndex( this.labelUserEmail, 0 );
            this.Controls.SetChildIndex( this.labelUserEmailLabel, 0 );
            this.Controls.SetChildIndex( this.buttonOK, 0 );
            this.Controls.SetChildIndex( this.buttonCancel, 0 );
            this.Controls.SetChildIndex( this.checkBoxShowEmail, 0 );
            this.Controls.SetChildIndex( this.labelName, 0 );
            this.Controls.SetChildIndex( this.textBoxName, 0 );
            this.Controls.SetChildIndex( this.buttonChangePassword, 0 );
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
