/*
 * Dialog that gathers the email addresses and message for a project invitation, showing the active
 * project's public ID and name. Addresses enter the invitee list view by typing them, by editing
 * one, from the address book or by importing group members, and each path goes through
 * AddEmailAddresses or the same checks. Every handler ends by calling UpdateButtonsEnabledState,
 * so Delete and Modify follow the selection and OK stays disabled while the list is empty.
 * EmailAddresses and Message are read by the caller once the dialog closes; the list view itself
 * is the only store of invitees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using DradeZa;
using Mirilix.Utilities;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Views.Services;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using IStudioClient = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioClient;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Creates a dialog for inviting someone to a studio project.
    /// </summary>
    public class DialogProjectInvite : Dialog
    {
        #region Properties

        /// <summary>
        /// The studio client.
        /// </summary>
        public IStudioClient StudioClient
        {
            get { return this.m_StudioClient; }
            private set { this.m_StudioClient = value; }
        }

        /// <summary>
        /// Gets the current studio project.
        /// </summary>
        public IProjectContext ProjectContext
        {
            // Read from the client on every access rather than cached, so the constructor and
            // OnLoad need an active project to exist when they run.
            get { return this.StudioClient.ActiveProject; }
        }

        /// <summary>
        /// The email addresses to be invited.
        /// </summary>
        public List<string> EmailAddresses
        {
            get
            {
                // Builds a new list from the list view on each call, so changing the returned list
                // does not change the dialog; the order is the list view's ascending sort.
                List<String> emails = new List<string>();
                foreach (ListViewItem item in this.listViewInvitees.Items)
                    emails.Add(item.Text);

                return emails;
            }
        }

        /// <summary>
        /// Gets the message to be sent.
        /// </summary>
        public string Message
        {
            get { return this.textBoxMessage.Text; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of the <see cref="DialogProjectInvite"/> class.
        /// </summary>
        /// <param name="pStudioClient">The studio client.</param>
        public DialogProjectInvite(IStudioClient pStudioClient)
            : base()
        {
            // Must run first, because it creates the labels that the next lines fill in.
            InitializeComponent();
            this.StudioClient = pStudioClient;

            this.labelProjectIDValue.Text = this.ProjectContext.PublicID;
            this.labelProjectNameValue.Text = this.ProjectContext.Name;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Add an email address to the list of invited email addresses.
        /// </summary>
        /// <param name="pEmail">The email to add.</param>
        public void AddEmailAddress(string pEmail)
        {
            // The lowered copy is used only for the owner check; the address keeps the casing the
            // user typed when it is added.
            string emailToLower = pEmail.ToLower();
            if (EmailAlreadyGiven(emailToLower))
                return;
            
            // Passes the original text; the case-insensitive duplicate check against existing
            // invitees happens inside AddEmailAddresses.
            this.AddEmailAddresses(new List<String>() { pEmail});
        }

        /// <summary>
        /// Despite its name this only compares against the project owner's email,
        /// case-insensitively, and it shows an error message as a side effect whenever it returns
        /// true.
        /// </summary>
        private static bool EmailAlreadyGiven(string emailToLower)
        {
            if (emailToLower == StudioManager.Client.ActiveProject.OwnerEmail.ToLower())
            {
                Redline.Core.DoErrorMessage(Resources.ErrStrTheProjectOwnerCannotBeSpecified);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Add a list of email addresses to the list of invited email addresses.
        /// </summary>
        /// <param name="pEmails">The emails to add.</param>
        public void AddEmailAddresses(List<string> pEmails)
        {
            List<string> currentEmails = this.EmailAddresses.Select((x => x.ToLower())).ToList();
            // Copies the input so RemoveAll does not alter the caller's list.
            List<string> newEmails = pEmails.ToList();
            newEmails.RemoveAll((p => currentEmails.Contains(p.ToLower())));

            // Suspending layout batches the additions so the list view lays out once, not once per
            // address.
            this.listViewInvitees.SuspendLayout();
            foreach (string email in newEmails)
            {
                // Each owner address in the batch is skipped with its own error message, and the
                // others are still added.
                if (EmailAlreadyGiven(email.ToLower()))
                    continue;

                this.listViewInvitees.Items.Add(email);
            }
            this.listViewInvitees.ResumeLayout();
        }

        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Handles the case that the user wants to add an email address to the current invite.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnClickAdd(object sender, EventArgs e)
        {
            // The using block disposes the input box after the autocomplete registration has been
            // undone in the finally below.
            using (DialogInputBox dlg = new DialogInputBox(Resources.StrAddEmailAddress, Resources.StrSelectEmailAddress,
                Resources.StrEmail + Resources.StrColon))
            {
                try
                {
                    // Registered before the dialog is shown and unregistered in the finally, so
                    // the text box is released even if showing or validating throws.
                    Redline.Core.AutoCompleteManager.RegisterTextBox(dlg.TextBox, "Email");

                    if (dlg.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK)
                    {
                        // The empty check comes first so a blank entry gets the "enter an address"
                        // message rather than the "not a valid email" one.
                        if (!Validations.ValidateEmailNotEmpty(dlg.Value))
                        {
                            Redline.Core.DoErrorMessage(Resources.StrEnterEmailAddress);
                        }
                        else if (!Validations.ValidateEmailAddress(dlg.Value))
                        {
                            Redline.Core.DoErrorMessage(String.Format(Resources.StrIsNotAValidEmail, dlg.Value));
                        }
                        else
                        {
                            this.AddEmailAddress(dlg.Value);
                        }

                        // Sits after all three branches, so the entered text is added to the
                        // "Email" autocomplete list whether or not it was accepted.
                        Redline.Core.AutoCompleteManager.Add("Email", dlg.Value);
                    }
                }
                finally
                {
                    Redline.Core.AutoCompleteManager.UnregisterTextBox(dlg.TextBox);
                }
            }

            // Runs even when the input box was cancelled, since the call is outside the result
            // check.
            this.UpdateButtonsEnabledState();
        }

        /// <summary>
        /// Handles the case that the user wants to modify an email address to the current invite.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnClickModify(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selectedItems = this.listViewInvitees.SelectedItems;
            // With no selection the handler does nothing but refresh the buttons.
            if (selectedItems != null && selectedItems.Count > 0)
            {
                // Only the first selected item is edited; the Modify button is enabled only when
                // exactly one item is selected.
                ListViewItem selectedItem = selectedItems[0];
                string existingEmail = selectedItem.Text;
                using (DialogInputBox dlg = new DialogInputBox(Resources.StrModifyEmailAddress, Resources.StrSelectEmailAddress, 
                    Resources.StrEmail + Resources.StrColon))
                {
                    try
                    {
                        // Prefills the input box with the current address so the user edits it in
                        // place.
                        dlg.Value = existingEmail;

                        Redline.Core.AutoCompleteManager.RegisterTextBox(dlg.TextBox, "Email");

                        if (dlg.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK)
                        {
                            if (!Validations.ValidateEmailNotEmpty(dlg.Value))
                            {
                                Redline.Core.DoErrorMessage(Resources.StrEnterEmailAddress);
                            }
                            else if (!Validations.ValidateEmailAddress(dlg.Value))
                            {
                                Redline.Core.DoErrorMessage(String.Format(Resources.StrIsNotAValidEmail, dlg.Value));
                            }
                            else
                            {
                                // The edited text is checked against the other entries and the
                                // owner, as adding an address is.
                                string editedToLower = dlg.Value.ToLower();
                                if (!EmailAlreadyGiven(editedToLower) && !this.listViewInvitees.Items.Cast<ListViewItem>()
                                    .Any(i => i != selectedItem && i.Text.ToLower() == editedToLower))
                                    selectedItem.Text = dlg.Value;
                            }

                            Redline.Core.AutoCompleteManager.Add("Email", dlg.Value);
                        }
                    }
                    finally
                    {
                        Redline.Core.AutoCompleteManager.UnregisterTextBox(dlg.TextBox);
                    }
                }
            }
            this.UpdateButtonsEnabledState();
        }

        /// <summary>
        /// Handles the case that the user wants to delete an email address from the current invite.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnClickDelete(object sender, EventArgs e)
        {
            // Removes every selected item under one layout pass.
            this.listViewInvitees.SuspendLayout();
            foreach (ListViewItem item in this.listViewInvitees.SelectedItems)
                this.listViewInvitees.Items.Remove(item);
            this.listViewInvitees.ResumeLayout();

            this.UpdateButtonsEnabledState();
        }

        /// <summary>
        /// Handles the case that the user wants to add a group to the current invite.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnClickImportGroups(object sender, EventArgs e)
        {
            try
            {
                // Only units of type Group are kept, so individual users in the project
                // organization are never offered here.
                List<OrganizationUnit> projectOrg = this.ProjectContext.GetProjectOrganization();
                projectOrg.RemoveAll((ou => ou.Type != OrganizationUnitType.Group));
                // When no groups remain, an informational message replaces the selection dialog.
                if (projectOrg.Any())
                {
                    using (DialogSelectUsersAndGroups dlg = new DialogSelectUsersAndGroups(projectOrg))
                    {
                        dlg.Text = Resources.StrSelectGroups;
                        if (dlg.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK)
                        {
                            foreach (OrganizationUnit group in dlg.SelectedOrganizationUnits)
                            {
                                // Recomputed for each group so members already added by an earlier
                                // group in the same selection are filtered out.
                                List<string> existingEmails = this.EmailAddresses.Select(s => s.ToLower()).ToList();

                                // Each member's Name is treated as its email address in the lines
                                // below.
                                List<OrganizationUnit> groupMembers = this.StudioClient.GetGroupMembers(group);

                                // Remove members that are already on the existing list
                                groupMembers.RemoveAll(m => existingEmails.Contains(m.Name.ToLower()));

                                List<string> newEmails = groupMembers.Select(m => m.Name).ToList();

                                this.AddEmailAddresses(newEmails);
                            }
                        }
                    }
                }
                else
                {
                    Redline.Core.DoMessage(Resources.StrNoGroupsOrUsersAvailable);
                }

                // Runs only if nothing above threw; the catch shows the exception text instead.
                this.UpdateButtonsEnabledState();
            }
            catch (Exception ex)
            {
                // Addresses added from groups processed before the failure stay in the list.
                Redline.Core.DoErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Handles the case that the user wants to add an email to the current invite from his e-mail address book.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnClickEmailAddressBook(object sender, EventArgs e)
        {
            // The dialog's window handle is passed as the owner; a null result adds nothing but
            // the buttons are still refreshed.
            List<string> emails = EmailAttachment.GetAddresses(this.Handle, APreferences.Keg.ExchangeDomain);
            if (emails != null)
            {
                this.AddEmailAddresses(emails);
            }

            this.UpdateButtonsEnabledState();
        }

        /// <summary>
        /// Handles the event when a selected index in the list box changes. This will update
        /// the button's enabled state.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnSelectedIndxChanged(object sender, EventArgs e)
        {
            this.UpdateButtonsEnabledState();
        }

        /// <summary>
        /// Handles when a user press a key while the listview has focus.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnKeyUpInviteListView(object sender, KeyEventArgs e)
        {
            // Only the Delete key is handled, and it goes through the Delete button so it takes
            // the same path as a click.
            switch(e.KeyCode)
            {
                case Keys.Delete:
                    this.buttonDelete.PerformClick();
                    break;
            }
        }

        /// <summary>
        /// Handles when a user performs a double click on the list view.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnDoubleClickInviteListView(object sender, EventArgs e)
        {
            // Checked first so a double click does nothing unless exactly one item is selected.
            if(this.buttonModify.Enabled)
                this.buttonModify.PerformClick();
        }

        /// <summary>
        /// Lays out the buttons and columns when the dialog loads.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Case-insensitive comparison of the project owner with the signed-in user's email;
            // only the owner sees the import groups button.
            bool userIsProjectOwner = this.ProjectContext.OwnerEmail.ToLower() == StudioManager.Credentials.Email.ToLower();
            this.buttonImportGroups.Visible = userIsProjectOwner;

            // The hidden button is left out of the vertical layout so no gap is left where it
            // would be.
            if (userIsProjectOwner)
            {
                FormsUtil.LayoutVerticalButtons(this.listViewInvitees, this.buttonAdd, this.buttonModify, this.buttonDelete, this.buttonImportGroups);
            }
            else
            {            
                FormsUtil.LayoutVerticalButtons(this.listViewInvitees, this.buttonAdd, this.buttonModify, this.buttonDelete);
            }

            FormsUtil.LayoutListViewColumns(this.listViewInvitees);
            // Sets the initial state, which disables OK because the list starts empty.
            this.UpdateButtonsEnabledState();
        }

        /// <summary>
        /// Updates the enabled state of the buttons.
        /// </summary>
        private void UpdateButtonsEnabledState()
        {
            bool selected = this.listViewInvitees.SelectedItems.Count > 0;

            this.buttonDelete.Enabled = selected;
            // Modify needs exactly one selected item, matching OnClickModify editing a single
            // entry.
            this.buttonModify.Enabled = selected && (this.listViewInvitees.SelectedItems.Count == 1);

            this.buttonOK.Enabled = this.listViewInvitees.Items.Count > 0;   // Cannot invite no one.
        }

        /// <summary>
        /// Handles when the user clicks the copy invitation message.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnCopyInvitation(object sender, EventArgs e)
        {
            // The copy is done entirely by the project context; the dialog's list and message are
            // not used.
            this.ProjectContext.CopyInvitation();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Backing field for StudioClient, set once in the constructor.
        /// </summary>
        private IStudioClient m_StudioClient;

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxInvitees;
        private System.Windows.Forms.Button buttonImportGroups;
        private System.Windows.Forms.Button buttonModify;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonAddressBook;
        private Mirilix.Core.Utilities.UI.ListViewNF listViewInvitees;
        private System.Windows.Forms.ColumnHeader columnHeaderEmail;
        private System.Windows.Forms.GroupBox groupBoxMessage;
        private System.Windows.Forms.TextBox textBoxMessage;
        private System.Windows.Forms.GroupBox groupBoxProjectInformation;
        private System.Windows.Forms.Label labelProjectIDValue;
        private System.Windows.Forms.Label labelProjectNameValue;
        private System.Windows.Forms.Label labelProjectName;
        private System.Windows.Forms.Label labelProjectID;
        private System.Windows.Forms.Button buttonCopyInvitation;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on an explicit dispose, not from the finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the invitee list is sorted ascending in details view, and its
        /// selection, double click and key up events plus each button's Click event are wired to
        /// the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogProjectInvite));
            this.groupBoxInvitees = new System.Windows.Forms.GroupBox();
            this.buttonImportGroups = new System.Windows.Forms.Button();
            this.buttonModify = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonAddressBook = new System.Windows.Forms.Button();
            this.listViewInvitees = new Mirilix.Core.Utilities.UI.ListViewNF();
            this.columnHeaderEmail = new System.Windows.Forms.ColumnHeader();
            this.groupBoxMessage = new System.Windows.Forms.GroupBox();
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.groupBoxProjectInformation = new System.Windows.Forms.GroupBox();
            this.labelProjectIDValue = new System.Windows.Forms.Label();
            this.labelProjectNameValue = new System.Windows.Forms.Label();
            this.labelProjectName = new System.Windows.Forms.Label();
            this.labelProjectID = new System.Windows.Forms.Label();
            this.buttonCopyInvitation = new System.Windows.Forms.Button();
            this.groupBoxInvitees.SuspendLayout();
            this.groupBoxMessage.SuspendLayout();
            this.groupBoxProjectInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxInvitees
            // 
            resources.ApplyResources(this.groupBoxInvitees, "groupBoxInvitees");
            this.groupBoxInvitees.Controls.Add(this.buttonImportGroups);
            this.groupBoxInvitees.Controls.Add(this.buttonModify);
            this.groupBoxInvitees.Controls.Add(this.buttonDelete);
            this.groupBoxInvitees.Controls.Add(this.buttonAdd);
            this.groupBoxInvitees.Controls.Add(this.buttonAddressBook);
            this.groupBoxInvitees.Controls.Add(this.listViewInvitees);
            this.groupBoxInvitees.Name = "groupBoxInvitees";
            this.groupBoxInvitees.TabStop = false;
            // 
            // buttonImportGroups
            // 
            resources.ApplyResources(this.buttonImportGroups, "buttonImportGroups");
            this.buttonImportGroups.Image = Resources.studio_groups;
            this.buttonImportGroups.Name = "buttonImportGroups";
            this.buttonImportGroups.UseVisualStyleBackColor = true;
            this.buttonImportGroups.Click += new System.EventHandler(this.OnClickImportGroups);
            // 
            // buttonModify
            // 
            resources.ApplyResources(this.buttonModify, "buttonModify");
            this.buttonModify.Image = Resources.properties;
            this.buttonModify.Name = "buttonModify";
            this.buttonModify.UseVisualStyleBackColor = true;
            this.buttonModify.Click += new System.EventHandler(this.OnClickModify);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Image = Resources.delete;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.OnClickDelete);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Image = Resources.plus;
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.OnClickAdd);
            // 
            // buttonAddressBook
            // 
            resources.ApplyResources(this.buttonAddressBook, "buttonAddressBook");
            this.buttonAddressBook.Name = "buttonAddressBook";
            this.buttonAddressBook.UseVisualStyleBackColor = true;
            this.buttonAddressBook.Click += new System.EventHandler(this.OnClickEmailAddressBook);
            // 
            // listViewInvitees
            // 
            resources.ApplyResources(this.listViewInvitees, "listViewInvitees");
            this.listViewInvitees.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderEmail});
            this.listViewInvitees.FullRowSelect = true;
            this.listViewInvitees.HideSelection = false;
            this.listViewInvitees.Name = "listViewInvitees";
            this.listViewInvitees.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewInvitees.UseCompatibleStateImageBehavior = false;
            this.listViewInvitees.View = System.Windows.Forms.View.Details;
            this.listViewInvitees.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndxChanged);
            this.listViewInvitees.DoubleClick += new System.EventHandler(this.OnDoubleClickInviteListView);
            this.listViewInvitees.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUpInviteListView);
            // 
            // columnHeaderEmail
            // 
            resources.ApplyResources(this.columnHeaderEmail, "columnHeaderEmail");
            // 
            // groupBoxMessage
            // 
            resources.ApplyResources(this.groupBoxMessage, "groupBoxMessage");
            this.groupBoxMessage.Controls.Add(this.textBoxMessage);
            this.groupBoxMessage.Name = "groupBoxMessage";
            this.groupBoxMessage.TabStop = false;
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.AcceptsReturn = true;
            resources.ApplyResources(this.textBoxMessage, "textBoxMessage");
            this.textBoxMessage.Name = "textBoxMessage";
            // 
            // groupBoxProjectInformation
            // 
            resources.ApplyResources(this.groupBoxProjectInformation, "groupBoxProjectInformation");
            this.groupBoxProjectInformation.Controls.Add(this.buttonCopyInvitation);
            this.groupBoxProjectInformation.Controls.Add(this.labelProjectIDValue);
            this.groupBoxProjectInformation.Controls.Add(this.labelProjectNameValue);
            this.groupBoxProjectInformation.Controls.Add(this.labelProjectName);
            this.groupBoxProjectInformation.Controls.Add(this.labelProjectID);
            this.groupBoxProjectInformation.Name = "groupBoxProjectInformation";
            this.groupBoxProjectInformation.TabStop = false;
            // 
            // labelProjectIDValue
            // 
            resources.ApplyResources(this.labelProjectIDValue, "labelProjectIDValue");
            this.labelProjectIDValue.Name = "labelProjectIDValue";
            // 
            // labelProjectNameValue
            // 
            resources.ApplyResources(this.labelProjectNameValue, "labelProjectNameValue");
            this.labelProjectNameValue.AutoEllipsis = true;
            this.labelProjectNameValue.Name = "labelProjectNameValue";
            // 
            // labelProjectName
            // 
            resources.ApplyResources(this.labelProjectName, "labelProjectName");
            this.labelProjectName.Name = "labelProjectName";
            // 
            // labelProjectID
            // 
            resources.ApplyResources(this.labelProjectID, "labelProjectID");
            this.labelProjectID.Name = "labelProjectID";
            // 
            // buttonCopyInvitation
            // 
            resources.ApplyResources(this.buttonCopyInvitation, "buttonCopyInvitation");
            this.buttonCopyInvitation.Name = "buttonCopyInvitation";
            this.buttonCopyInvitation.UseVisualStyleBackColor = true;
            this.buttonCopyInvitation.Click += new System.EventHandler(this.OnCopyInvitation);
            // 
            // DialogProjectInvite
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxProjectInformation);
            this.Controls.Add(this.groupBoxInvitees);
            this.Controls.Add(this.groupBoxMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogProjectInvite";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxMessage, 0);
            this.Controls.SetChildIndex(this.groupBoxInvitees, 0);
            this.Controls.SetChildIndex(this.groupBoxProjectInformation, 0);
            this.groupBoxInvitees.ResumeLayout(false);
            this.groupBoxInvitees.PerformLayout();
            this.groupBoxMessage.ResumeLayout(false);
            this.groupBoxMessage.PerformLayout();
            this.groupBoxProjectInformation.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
