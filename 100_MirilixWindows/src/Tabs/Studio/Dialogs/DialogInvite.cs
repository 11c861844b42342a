/*
 * Lets the host of the active session build a list of invitee addresses and send them an
 * invitation with an optional message. Addresses come from manual entry, the address book, saved
 * email templates and the session's organization groups. Every source goes through one of the two
 * Add overloads, which trim input, compare case-insensitively and reject the host's own address.
 * InitializeLocal must run first, since it fills the session labels and loads the template names
 * that later handlers read. The OK button runs OnInvite, which hands the list and message to the
 * client, and EmailsSent reports whether that call succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Framework.Dialogs;
using DradeZa;
using Mirilix.Windows.Properties;
using Mirilix.Studio.Client;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs.Studio.Views.Services;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
  using Redline = Mirilix.Framework.Redline;
  public class DialogInvite : Dialog
  {
    /// <summary>
    /// Filled by InitializeLocal and refreshed by ManageEmailTemplates; OnEmailTemplate reads it,
    /// so it is null until InitializeLocal has run.
    /// </summary>
    private List<string> emailTemplateNames;
    /// <summary>
    /// Set only by OnInvite when the client's Invite call returns 0; nothing resets it.
    /// </summary>
    private bool bEmailsSent;

    /// <summary>
    /// Initializes a new instance of the <see cref="DialogInvite"/> class.
    /// </summary>
    public DialogInvite()
    {
      InitializeComponent();
      this.bEmailsSent = false;
    }

    /// <summary>
    /// Gets a value indicating whether [emails sent].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [emails sent]; otherwise, <c>false</c>.
    /// </value>
    public bool EmailsSent
    {
      get { return this.bEmailsSent; }
    }

    /// <summary>
    /// Must be called and must return true before the dialog is shown. It returns false when there
    /// is no active session or the current user is not its host (the root session keeps no
    /// full-control permission).
    /// </summary>
    internal bool InitializeLocal()
    {
      ISession session = StudioManager.Client.ActiveSession;
      if (session == null)
      {
        return false;
      }

      if (!session.HostOfSession)
      {
        return false;
      }

      this.labelSessionNameValue.Text = session.SessionName;
      this.labelSessionIDValue.Text = session.SessionID;

      // Cached here so the template picker can open without reloading; ManageEmailTemplates
      // replaces it after edits.
      this.emailTemplateNames = Revu.Application.Instance.LoadTemplateNames();

      this.labelNoteLimit.Text = string.Format(Resources.StrSessionLimitedToXAttendees, StudioClientUtil.SESSION_ATTENDEE_LIMIT);

      // Sets the initial Modify and Delete button state for the list's current selection.
      UpUI();
      return true;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Import Groups is offered only to the session's host, so the button column is laid
      // out with or without it.
      bool hostOrFullControl = StudioManager.Client.ActiveSession.HostOfSession;
      this.buttonImportGroups.Visible = hostOrFullControl;
      if (hostOrFullControl)
      {
        FormsUtil.LayoutVerticalButtons(this.listViewInvitees, new Button[] { this.buttonAdd, this.buttonModify, this.buttonDelete, this.buttonImportGroups });

      }
      else
      {
        FormsUtil.LayoutVerticalButtons(this.listViewInvitees, new Button[] { this.buttonAdd, this.buttonModify, this.buttonDelete });
      }

      // Column layout runs after the buttons are placed, so it sees the list view's final size.
      FormsUtil.LayoutListViewColumns(this.listViewInvitees);
    }

    /// <summary>
    /// Delete works on any non-empty selection, but Modify edits a single entry, so it is enabled
    /// only when exactly one item is selected.
    /// </summary>
    void UpUI()
    {
      bool bHasAny = (this.listViewInvitees.SelectedItems != null && this.listViewInvitees.SelectedItems.Count > 0);

      this.buttonDelete.Enabled = bHasAny;

      bool bUpdateOne = (this.listViewInvitees.SelectedItems != null && this.listViewInvitees.SelectedItems.Count == 1);
      this.buttonModify.Enabled = bUpdateOne;
    }

    void Add(List<string> emailAddresses)
    {

      Dictionary<string, string> everything = new Dictionary<string, string>();

      string key;

      foreach (ListViewItem item in this.listViewInvitees.Items)
      {
        key = item.Text;
        everything.Add(key.ToLower(), key);
      }

      string value, key2;

      foreach (string emailOrGroup in emailAddresses)
      {
        value = emailOrGroup.Trim();
        key2 = value.ToLower();

        // Unlike the single-item Add, duplicates are skipped here without a message; a match on
        // the host still shows IsSessionOwner's error for each occurrence.
        if ((!IsSessionOwner(key2)) && (!everything.ContainsKey(key2)))
          {
            everything.Add(key2, value);
          }
      }

      // The list is cleared and refilled from the dictionary, which already holds the old entries
      // as well as the new ones.
      this.listViewInvitees.Items.Clear();

      string addValue;
      foreach (string addKey in everything.Keys)
      {
        addValue = everything[addKey];
        this.listViewInvitees.Items.Add(addValue);
      }
    }

    /// <summary>
    /// Adds one trimmed address and returns true only if it was added. The host's address and any
    /// case-insensitive duplicate are refused, each with an error message. Modify relies on the
    /// return value.
    /// </summary>
    bool Add(string emailOrGroup)
    {
      emailOrGroup = emailOrGroup.Trim();
      string compare = emailOrGroup.ToLower();
      // Can't add the Session owner
      if (IsSessionOwner(compare))
      {
        return false;
      }

      foreach (ListViewItem item in this.listViewInvitees.Items)
      {
        if (item.Text.ToLower() == compare)
        {
          Redline.Core.DoErrorMessage(string.Format(Resources.StrAlreadyExists, emailOrGroup));
          return false;
        }
      }

      this.listViewInvitees.Items.Add(emailOrGroup);
      return true;
    }

    /// <summary>
    /// Host can't be in the list
    /// </summary>
    private static bool IsSessionOwner(string email)
    {
      string check = email;

      // The caller must pass lower-case text, because only the host's side of this comparison is
      // lowered.
      if (check == StudioManager.Client.ActiveSession.SessionAttendees.Single(a => a.IsHost).Email.ToLower())
      {
        Redline.Core.DoErrorMessage(Resources.ErrStrTheSessionOwnerCannotBeSpecified);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Replaces the entry whose text exactly equals original. A change in case only is ignored.
    /// Otherwise the new value goes through Add first, and the old entry is removed only if that
    /// succeeds, so a clash with another entry or the host leaves the list unchanged.
    /// </summary>
    void Modify(string original, string modified)
    {
      modified = modified.Trim();

      ListViewItem item = null;
      string compare = modified.ToLower();

      // Find the item
      foreach (ListViewItem tryItem in this.listViewInvitees.Items)
      {
        if (tryItem.Text == original)
        {
          item = tryItem;
          break;
        }
      }

      if (item == null)
      {
        return;
      }

      // Unchanged (except case), bug out.
      if (item.Text.ToLower() == compare)
      {
        return;
      }

      if (Add(modified))
      {
        this.listViewInvitees.Items.Remove(item);
      }
    }

    void Delete()
    {
      ListView.SelectedListViewItemCollection items = this.listViewInvitees.SelectedItems;
      if (items != null && items.Count > 0)
      {
        // The selection is copied first because removing items changes SelectedItems while it is
        // being enumerated.
        ListViewItem[] clone = new ListViewItem[items.Count];
        items.CopyTo(clone, 0);

        foreach (ListViewItem deleted in clone)
        {
          this.listViewInvitees.Items.Remove(deleted);
        }
      }
    }

    void OnCopyInvitation(object sender, EventArgs e)
    {
      StudioManager.Client.ActiveSession.CopyInvitation();
    }

    void OnAdd(object sender, EventArgs e)
    {
      DialogInputBox dialog = new DialogInputBox(
          Resources.StrAddEmailAddress,
          Resources.StrSelectEmailAddress,
          Resources.StrEmail + Resources.StrColon);
      try
      {
        // The input box's text box is registered for "Email" autocomplete only while the dialog is
        // open; the finally block unregisters it and disposes the dialog even if showing it
        // throws.
        Redline.Core.AutoCompleteManager.RegisterTextBox(dialog.TextBox, "Email");
        if (dialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK)
        {
          if (!Validations.ValidateEmailNotEmpty(dialog.Value))
          {
            Redline.Core.DoErrorMessage(Resources.StrEnterEmailAddress);
          }
          else if (Validations.ValidateEmailAddress(dialog.Value))
          {
            Add(dialog.Value);
          }
          else
          {
            // message
            Redline.Core.DoErrorMessage(string.Format(Resources.StrIsNotAValidEmail, dialog.Value));
          }

          // The typed value is recorded in autocomplete history whatever the validation result.
          Redline.Core.AutoCompleteManager.Add("Email", dialog.Value);
        }
      }
      finally 
      {
        Redline.Core.AutoCompleteManager.UnregisterTextBox(dialog.TextBox);
        dialog.Dispose();
      }
    }

    void OnModify(object sender, EventArgs e)
    {
      ListView.SelectedListViewItemCollection items = this.listViewInvitees.SelectedItems;
      if (items != null && items.Count > 0)
      {
        // Only the first selected item is edited, which matches UpUI enabling Modify for a single
        // selection.
        ListViewItem item = items[0];
        string originalEmail = item.Text;
        DialogInputBox dialog = new DialogInputBox(
            Resources.StrModifyEmailAddress,
            Resources.StrSelectEmailAddress,
            Resources.StrEmail + Resources.StrColon);

        try
        {
          dialog.Value = originalEmail;
          Redline.Core.AutoCompleteManager.RegisterTextBox(dialog.TextBox, "Email");
          if (dialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK)
          {
            if (!Validations.ValidateEmailNotEmpty(dialog.Value))
            {
              Redline.Core.DoErrorMessage(Resources.StrEnterEmailAddress);
            }
            else if (Validations.ValidateEmailAddress(dialog.Value))
            {
              Modify(originalEmail, dialog.Value);
            }
            else
            {
              // message
              Redline.Core.DoErrorMessage(string.Format(Resources.StrIsNotAValidEmail, dialog.Value));
            }

            Redline.Core.AutoCompleteManager.Add("Email", dialog.Value);
          }
        }
        finally
        {
          Redline.Core.AutoCompleteManager.UnregisterTextBox(dialog.TextBox);
          dialog.Dispose();
        }

      }
    }

    void OnDelete(object sender, EventArgs e)
    {
      Delete();
    }

    void OnDoubleClick(object sender, EventArgs e)
    {
      // Double-click reuses the Modify path, which acts on the current selection.
      OnModify(null, null);
    }

    void OnListViewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Delete)
      {
        OnDelete(null, null);
      }
    }

    void OnListViewSelectedIndexChanged(object sender, EventArgs e)
    {
      UpUI();
    }

    void OnAddressBook(object sender, EventArgs e)
    {
      // A null result from the address book is treated as nothing to add; the merge goes through
      // the batch Add so duplicates are skipped silently.
      List<string> emails = EmailAttachment.GetAddresses(Handle, APreferences.Keg.ExchangeDomain);
      if (emails != null)
      {
        Add(emails);
      }
    }

    void OnEmailTemplate(object sender, EventArgs e)
    {
      string providePrompt = Resources.ErrStrPleaseChooseAnEmailTemplate;
      // ManageEmailTemplates is passed as a callback so the list box can refresh its items after
      // the user edits templates from inside it.
      using (DialogListBox dlg = new DialogListBox(
          Resources.StrEmailTemplates + Resources.StrColon,
          emailTemplateNames.ToArray(),
          providePrompt,
          ManageEmailTemplates))
      {
        dlg.Text = Resources.StrEmailTemplates;
        if (dlg.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK)
        {
          string templateName = dlg.SelectedItem as string;
          if (!string.IsNullOrEmpty(templateName))
          {
            EmailTemplatesManager.EmailTemplate template = Revu.Application.Instance.LoadEmailTemplate(templateName);
            List<string> recipients = new List<string>();

            // To, Cc and Bcc are merged into one recipient list, skipping any that are null, and
            // duplicates across them are removed by the batch Add.
            if (template.To != null)
            {
              recipients.AddRange(template.To);
            }

            if (template.Cc != null)
            {
              recipients.AddRange(template.Cc);
            }

            if (template.Bcc != null)
            {
              recipients.AddRange(template.Bcc);
            }

            Add(recipients);
          }
        }
      }
    }

    /// <summary>
    /// Opens the template manager with the list box as owner, then reloads the names so both this
    /// dialog's cache and the list box show the current templates.
    /// </summary>
    IEnumerable<object> ManageEmailTemplates(DialogListBox dialog)
    {
      Revu.Application.Instance.ManageEmailTemplates(dialog);
      this.emailTemplateNames = Revu.Application.Instance.LoadTemplateNames();
      return this.emailTemplateNames.ToArray();
    }

    /// <summary>
    /// Wired to the OK button. Each list item's text is sent as one address with the message text.
    /// With an empty list no invitation is sent and EmailsSent stays false.
    /// </summary>
    void OnInvite(object sender, EventArgs e)
    {
      List<string> emails = new List<string>();
      foreach (ListViewItem item in this.listViewInvitees.Items)
      {
        emails.Add(item.Text);
      }

      if (emails.Count > 0)
      {
        int retval = StudioManager.Client.Invite(emails, this.textBoxMessage.Text);
        if (retval == 0)
        {
          this.bEmailsSent = true;
        }
        else
        {
          Redline.Core.DoErrorMessage(StudioManager.Client.LastError);
          // Don't dismiss the dialog. They probably want to re-enter attendess, and try again...
          this.DialogResult = DialogResult.None;
        }
      }
    }

    void OnImportGroups(object sender, EventArgs e)
    {
      // Only units of type Group are offered; if none remain, a message is shown instead of the
      // picker.
      List<OrganizationUnit> ous = StudioManager.Client.ActiveSession.GetSessionOrganization().ToList();
      ous.RemoveAll(ou => ou.Type != OrganizationUnitType.Group);

      if (ous.Any())
      {
        using (var dsgau = new DialogSelectUsersAndGroups(ous))
        {
          dsgau.Text = Resources.StrSelectGroups;
          if (dsgau.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK)
          {
            foreach (OrganizationUnit ou in dsgau.SelectedOrganizationUnits)
            {
              // The session ID comes from the label filled by InitializeLocal.
              var list = StudioManager.Client.GetSessionGroupMembers(this.labelSessionIDValue.Text, ou);
              
              // Existing addresses are gathered again for each selected group, so members added by
              // an earlier group in this loop are counted too.
              var existingEmails = new List<string>();
              foreach (ListViewItem existingItem in listViewInvitees.Items)
              {
                existingEmails.Add(existingItem.Text.ToLower());
              }
              list.RemoveAll(m => existingEmails.Contains(m.Name));

              var names = list.Select(a => a.Name);
              // The batch Add still trims, removes case-insensitive duplicates and rejects the
              // host for whatever passes this filter.
              Add(names.ToList());
            }      
          }
        }
      }
      else
      {
        Redline.Core.DoMessage(Resources.StrNoGroupsOrUsersAvailable);
      }
    }

    /// <summary>
    /// Ctrl + A
    /// Select all from any textbox
    /// </summary>
    void OnSelectText(object sender, KeyEventArgs e)
    {
      TextBox tb = sender as TextBox;
      
      if (tb != null && e.Control && e.KeyCode == Keys.A)
      {
        tb.SelectAll();
        // Marks the key press as handled so the Ctrl+A character does not reach the text box after
        // the text has been selected.
        e.SuppressKeyPress = true;
      }
    }

    #region Dispose

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only managed components are released, and only on an explicit Dispose; the base class then
      // disposes the form and its controls.
      if (disposing && containerComponents != null)
      {
        containerComponents.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion

    #region Designer

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer containerComponents = null;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogInvite));
      this.groupBoxSessionInformation = new System.Windows.Forms.GroupBox();
      this.buttonCopyInvitation = new System.Windows.Forms.Button();
      this.labelSessionIDValue = new System.Windows.Forms.Label();
      this.labelSessionNameValue = new System.Windows.Forms.Label();
      this.labelSessionName = new System.Windows.Forms.Label();
      this.labelSessionID = new System.Windows.Forms.Label();
      this.groupBoxInvitees = new System.Windows.Forms.GroupBox();
      this.buttonImportGroups = new System.Windows.Forms.Button();
      this.buttonModify = new System.Windows.Forms.Button();
      this.buttonDelete = new System.Windows.Forms.Button();
      this.buttonAdd = new System.Windows.Forms.Button();
      this.buttonEmailTemplates = new System.Windows.Forms.Button();
      this.buttonAddressBook = new System.Windows.Forms.Button();
      this.listViewInvitees = new Mirilix.Core.Utilities.UI.ListViewNF();
      this.columnHeaderEmail = new System.Windows.Forms.ColumnHeader();
      this.labelNoteLimit = new System.Windows.Forms.Label();
      this.groupBoxMessage = new System.Windows.Forms.GroupBox();
      this.textBoxMessage = new System.Windows.Forms.TextBox();
      this.groupBoxSessionInformation.SuspendLayout();
      this.groupBoxInvitees.SuspendLayout();
      this.groupBoxMessage.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Click += new System.EventHandler(this.OnInvite);
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      // 
      // groupBoxSessionInformation
      // 
      resources.ApplyResources(this.groupBoxSessionInformation, "groupBoxSessionInformation");
      this.groupBoxSessionInformation.Controls.Add(this.buttonCopyInvitation);
      this.groupBoxSessionInformation.Controls.Add(this.labelSessionIDValue);
      this.groupBoxSessionInformation.Controls.Add(this.labelSessionNameValue);
      this.groupBoxSessionInformation.Controls.Add(this.labelSessionName);
      this.groupBoxSessionInformation.Controls.Add(this.labelSessionID);
      this.groupBoxSessionInformation.Name = "groupBoxSessionInformation";
      this.groupBoxSessionInformation.TabStop = false;
      // 
      // buttonCopyInvitation
      // 
      resources.ApplyResources(this.buttonCopyInvitation, "buttonCopyInvitation");
      this.buttonCopyInvitation.Name = "buttonCopyInvitation";
      this.buttonCopyInvitation.UseVisualStyleBackColor = true;
      this.buttonCopyInvitation.Click += new System.EventHandler(this.OnCopyInvitation);
      // 
      // labelSessionIDValue
      // 
      resources.ApplyResources(this.labelSessionIDValue, "labelSessionIDValue");
      this.labelSessionIDValue.Name = "labelSessionIDValue";
      // 
      // labelSessionNameValue
      // 
      resources.ApplyResources(this.labelSessionNameValue, "labelSessionNameValue");
      this.labelSessionNameValue.AutoEllipsis = true;
      this.labelSessionNameValue.Name = "labelSessionNameValue";
      // 
      // labelSessionName
      // 
      resources.ApplyResources(this.labelSessionName, "labelSessionName");
      this.labelSessionName.Name = "labelSessionName";
      // 
      // labelSessionID
      // 
      resources.ApplyResources(this.labelSessionID, "labelSessionID");
      this.labelSessionID.Name = "labelSessionID";
      // 
      // groupBoxInvitees
      // 
      resources.ApplyResources(this.groupBoxInvitees, "groupBoxInvitees");
      this.groupBoxInvitees.Controls.Add(this.buttonImportGroups);
      this.groupBoxInvitees.Controls.Add(this.buttonModify);
      this.groupBoxInvitees.Controls.Add(this.buttonDelete);
      this.groupBoxInvitees.Controls.Add(this.buttonAdd);
      this.groupBoxInvitees.Controls.Add(this.buttonEmailTemplates);
      this.groupBoxInvitees.Controls.Add(this.buttonAddressBook);
      this.groupBoxInvitees.Controls.Add(this.listViewInvitees);
      this.groupBoxInvitees.Name = "groupBoxInvitees";
      this.groupBoxInvitees.TabStop = false;
      // 
      // buttonImportGroups
      // 
      resources.ApplyResources(this.buttonImportGroups, "buttonImportGroups");
      this.buttonImportGroups.Image = global::Mirilix.Windows.Properties.Resources.studio_groups;
      this.buttonImportGroups.Name = "buttonImportGroups";
      this.buttonImportGroups.UseVisualStyleBackColor = true;
      this.buttonImportGroups.Click += new System.EventHandler(this.OnImportGroups);
      // 
      // buttonModify
      // 
      resources.ApplyResources(this.buttonModify, "buttonModify");
      this.buttonModify.Image = global::Mirilix.Windows.Properties.Resources.properties;
      this.buttonModify.Name = "buttonModify";
      this.buttonModify.UseVisualStyleBackColor = true;
      this.buttonModify.Click += new System.EventHandler(this.OnModify);
      // 
      // buttonDelete
      // 
      resources.ApplyResources(this.buttonDelete, "buttonDelete");
      this.buttonDelete.Image = global::Mirilix.Windows.Properties.Resources.delete;
      this.buttonDelete.Name = "buttonDelete";
      this.buttonDelete.UseVisualStyleBackColor = true;
      this.buttonDelete.Click += new System.EventHandler(this.OnDelete);
      // 
      // buttonAdd
      // 
      resources.ApplyResources(this.buttonAdd, "buttonAdd");
      this.buttonAdd.Image = global::Mirilix.Windows.Properties.Resources.plus;
      this.buttonAdd.Name = "buttonAdd";
      this.buttonAdd.UseVisualStyleBackColor = true;
      this.buttonAdd.Click += new System.EventHandler(this.OnAdd);
      // 
      // buttonEmailTemplates
      // 
      resources.ApplyResources(this.buttonEmailTemplates, "buttonEmailTemplates");
      this.buttonEmailTemplates.Name = "buttonEmailTemplates";
      this.buttonEmailTemplates.UseVisualStyleBackColor = true;
      this.buttonEmailTemplates.Click += new System.EventHandler(this.OnEmailTemplate);
      // 
      // buttonAddressBook
      // 
      resources.ApplyResources(this.buttonAddressBook, "buttonAddressBook");
      this.buttonAddressBook.Name = "buttonAddressBook";
      this.buttonAddressBook.UseVisualStyleBackColor = true;
      this.buttonAddressBook.Click += new System.EventHandler(this.OnAddressBook);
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
      this.listViewInvitees.SelectedIndexChanged += new System.EventHandler(this.OnListViewSelectedIndexChanged);
      this.listViewInvitees.DoubleClick += new System.EventHandler(this.OnDoubleClick);
      this.listViewInvitees.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnListViewKeyDown);
      // 
      // columnHeaderEmail
      // 
      resources.ApplyResources(this.columnHeaderEmail, "columnHeaderEmail");
      // 
      // labelNoteLimit
      // 
      resources.ApplyResources(this.labelNoteLimit, "labelNoteLimit");
      this.labelNoteLimit.Name = "labelNoteLimit";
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
      this.textBoxMessage.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnSelectText);
      // 
      // DialogInvite
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.groupBoxSessionInformation);
      this.Controls.Add(this.labelNoteLimit);
      this.Controls.Add(this.groupBoxInvitees);
      this.Controls.Add(this.groupBoxMessage);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
      this.Name = "DialogInvite";
      this.Controls.SetChildIndex(this.groupBoxMessage, 0);
      this.Controls.SetChildIndex(this.groupBoxInvitees, 0);
      this.Controls.SetChildIndex(this.labelNoteLimit, 0);
      this.Controls.SetChildIndex(this.groupBoxSessionInformation, 0);
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.groupBoxSessionInformation.ResumeLayout(false);
      this.groupBoxInvitees.ResumeLayout(false);
      this.groupBoxInvitees.PerformLayout();
      this.groupBoxMessage.ResumeLayout(false);
      this.groupBoxMessage.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private GroupBox groupBoxSessionInformation;
    private Label labelSessionName;
    private Label labelSessionID;
    private Label labelSessionNameValue;
    private Label labelSessionIDValue;
    private Button buttonCopyInvitation;
    private GroupBox groupBoxInvitees;
    private Button buttonImportGroups;
    private Button buttonModify;
    private Button buttonDelete;
    private Button buttonAdd;
    private Button buttonEmailTemplates;
    private Button buttonAddressBook;
    /// <summary>
    /// Holds one item per invitee; each item's Text is the address that OnInvite sends, and the
    /// designer sets it to sort ascending.
    /// </summary>
    private Mirilix.Core.Utilities.UI.ListViewNF listViewInvitees;
    private ColumnHeader columnHeaderEmail;
    private Label labelNoteLimit;
    private GroupBox groupBoxMessage;
    private TextBox textBoxMessage;
  }
}
