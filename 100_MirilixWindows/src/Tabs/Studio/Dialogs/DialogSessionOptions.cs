/*
 * A dialog for editing a studio session's name, three attendee privileges (save, print, markup)
 * and an attendee-restriction flag. Init must be called first: it stores the session and copies
 * its current values into the controls, or returns false if there is no session or its transfer
 * was cancelled. Clicking OK writes the name and privileges back onto the session and sends them,
 * with the restriction flag, to the studio client through UpdateSession. The name box's Validating
 * handler rejects invalid names. The notifications link runs a separate workflow and then closes
 * this dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Views.Services;
using Mirilix.Windows.Tabs.Studio.Workflows;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    public class DialogSessionOptions : Dialog
    {
        #region Members
        /// <summary>
        /// Set by Init. The OK and link handlers use it without a null check, so they rely on Init
        /// having returned true.
        /// </summary>
        private IStudioSession _session;

        private IContainer components;
        private TextBox textBoxSessionName;
        private Label labelSessionName;
        private GroupBox groupBoxSessionOptions;
        private CheckBox checkBoxRescrictAttendees;
        private CheckBox checkBoxAttendeeMarkup;
        private CheckBox checkBoxAttendeePrint;
        private CheckBox checkBoxAttendeeSave;
        private Label labelAttendeePermissions;
        private Label labelVersion;
        private LinkLabel linkLabelManageNotifications;
        #endregion
        #region Methods
        public DialogSessionOptions()
        {
            InitializeComponent();
        }

        // Initializes the dialog to give it the proper state to use.
        public bool Init(IStudioSession pSession)
        {
            _session = pSession;

            // The field is assigned before this check, so after a false return it may hold null or
            // a cancelled session, and the controls keep their designer defaults.
            if (_session == null || _session.TransferCancelToken.IsCancellationRequested)
                return false;

            textBoxSessionName.Text = pSession.SessionName;
            checkBoxAttendeeSave.Checked = _session.SessionPermissions.Privileges.SaveAs;
            checkBoxAttendeePrint.Checked = _session.SessionPermissions.Privileges.Print;
            checkBoxAttendeeMarkup.Checked = _session.SessionPermissions.Privileges.Markup;
            checkBoxRescrictAttendees.Checked = _session.RestrictAttendees;

            return true;
        }

        // Initializes the session session permissions for the attendees.
        private void OnDialogSessionOptionsButtonOkClick(object sender, EventArgs e)
        {
            _session.SessionName = textBoxSessionName.Text;
            _session.SessionPermissions.Privileges.SaveAs = checkBoxAttendeeSave.Checked;
            _session.SessionPermissions.Privileges.Print = checkBoxAttendeePrint.Checked;
            _session.SessionPermissions.Privileges.Markup = checkBoxAttendeeMarkup.Checked;

            // The restriction flag is only passed to this call. _session.RestrictAttendees is not
            // updated here, unlike the name and privileges above.
            Mirilix.Studio.Client.StudioManager.Client.UpdateSession(textBoxSessionName.Text, _session.SessionPermissions.Permissions, checkBoxRescrictAttendees.Checked, null);
        }

        // Ensures that this dialog does not close unless session name is valid
        private void OnDialogSessionOptionsValidating(object sender, CancelEventArgs e)
        {
            string str;
            if (Validations.ValidateSessionName(textBoxSessionName.Text, out str))
            {
                e.Cancel = false;
            }
            else
            {
                Mirilix.Framework.Redline.Core.DoErrorMessage(str);
                // Cancelling the Validating event keeps focus in the name box after the error
                // message, so the user must correct the name before moving on.
                e.Cancel = true;
            }
        }
        
        // Opens dialog for user to change notification preferences
        private void OnLinkLabelManageNotificationsLinkCLicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            IWorkflow workflow = new ManageNotificationsWorkflow(((IStudioContainerInternal)StudioContainer.Instance).ResolveStudioClient()){SessionPublicID = _session.SessionID};
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
            
            // Close runs once Execute returns, whatever the workflow did. It does not go through
            // the OK handler, so edits made in this dialog are not applied.
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent here never assigns components, so this branch disposes nothing
            // unless it is set elsewhere.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSessionOptions));
            this.textBoxSessionName = new System.Windows.Forms.TextBox();
            this.labelSessionName = new System.Windows.Forms.Label();
            this.groupBoxSessionOptions = new System.Windows.Forms.GroupBox();
            this.linkLabelManageNotifications = new System.Windows.Forms.LinkLabel();
            this.labelVersion = new System.Windows.Forms.Label();
            this.checkBoxRescrictAttendees = new System.Windows.Forms.CheckBox();
            this.checkBoxAttendeeMarkup = new System.Windows.Forms.CheckBox();
            this.checkBoxAttendeePrint = new System.Windows.Forms.CheckBox();
            this.checkBoxAttendeeSave = new System.Windows.Forms.CheckBox();
            this.labelAttendeePermissions = new System.Windows.Forms.Label();
            this.groupBoxSessionOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.OnDialogSessionOptionsButtonOkClick);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // textBoxSessionName
            // 
            resources.ApplyResources(this.textBoxSessionName, "textBoxSessionName");
            this.textBoxSessionName.Name = "textBoxSessionName";
            this.textBoxSessionName.Validating += new System.ComponentModel.CancelEventHandler(this.OnDialogSessionOptionsValidating);
            // 
            // labelSessionName
            // 
            resources.ApplyResources(this.labelSessionName, "labelSessionName");
            this.labelSessionName.Name = "labelSessionName";
            // 
            // groupBoxSessionOptions
            // 
            resources.ApplyResources(this.groupBoxSessionOptions, "groupBoxSessionOptions");
            this.groupBoxSessionOptions.Controls.Add(this.linkLabelManageNotifications);
            this.groupBoxSessionOptions.Controls.Add(this.labelVersion);
            this.groupBoxSessionOptions.Controls.Add(this.checkBoxRescrictAttendees);
            this.groupBoxSessionOptions.Controls.Add(this.checkBoxAttendeeMarkup);
            this.groupBoxSessionOptions.Controls.Add(this.checkBoxAttendeePrint);
            this.groupBoxSessionOptions.Controls.Add(this.checkBoxAttendeeSave);
            this.groupBoxSessionOptions.Controls.Add(this.labelAttendeePermissions);
            this.groupBoxSessionOptions.Name = "groupBoxSessionOptions";
            this.groupBoxSessionOptions.TabStop = false;
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // checkBoxRescrictAttendees
            // 
            resources.ApplyResources(this.checkBoxRescrictAttendees, "checkBoxRescrictAttendees");
            this.checkBoxRescrictAttendees.Name = "checkBoxRescrictAttendees";
            this.checkBoxRescrictAttendees.UseVisualStyleBackColor = true;
            // 
            // checkBoxAttendeeMarkup
            // 
            resources.ApplyResources(this.checkBoxAttendeeMarkup, "checkBoxAttendeeMarkup");
            this.checkBoxAttendeeMarkup.Name = "checkBoxAttendeeMarkup";
            this.checkBoxAttendeeMarkup.UseVisualStyleBackColor = true;
            // 
            // checkBoxAttendeePrint
            // 
            resources.ApplyResources(this.checkBoxAttendeePrint, "checkBoxAttendeePrint");
            this.checkBoxAttendeePrint.Name = "checkBoxAttendeePrint";
            this.checkBoxAttendeePrint.UseVisualStyleBackColor = true;
            // 
            // checkBoxAttendeeSave
            // 
            resources.ApplyResources(this.checkBoxAttendeeSave, "checkBoxAttendeeSave");
            this.checkBoxAttendeeSave.Name = "checkBoxAttendeeSave";
            this.checkBoxAttendeeSave.UseVisualStyleBackColor = true;
            // 
            // labelAttendeePermissions
            // 
            resources.ApplyResources(this.labelAttendeePermissions, "labelAttendeePermissions");
            this.labelAttendeePermissions.Name = "labelAttendeePermissions";
            // 
            // linkLabelManageNotifications
            // 
            resources.ApplyResources(this.linkLabelManageNotifications, "linkLabelManageNotifications");
            this.linkLabelManageNotifications.Name = "linkLabelManageNotifications";
            this.linkLabelManageNotifications.TabStop = true;
            this.linkLabelManageNotifications.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelManageNotificationsLinkCLicked);
            // 
            // DialogSessionOptions
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxSessionName);
            this.Controls.Add(this.labelSessionName);
            this.Controls.Add(this.groupBoxSessionOptions);
            this.Name = "DialogSessionOptions";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxSessionOptions, 0);
            this.Controls.SetChildIndex(this.labelSessionName, 0);
            this.Controls.SetChildIndex(this.textBoxSessionName, 0);
            this.groupBoxSessionOptions.ResumeLayout(false);
            this.groupBoxSessionOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
