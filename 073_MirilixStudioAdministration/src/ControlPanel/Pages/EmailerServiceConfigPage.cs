/*
 * Shows an email account's settings for editing in a preferences dialog and moves the values
 * between an EmailAccountModel and the form's controls. OnSetup copies the model into the
 * controls. Each change handler then sets Dirty, which enables the host's apply button. OnApply
 * validates the controls, writes them back to the model and publishes the values to
 * GlobalSettings.EmailerSettings. The enable-emails checkbox writes straight to the model and
 * turns the other inputs on or off, so validation and a full save happen only while it is checked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Studio.Administration.Controls;
using Mirilix.Studio.Administration.Models;
using Mirilix.Studio.Administration.Utilities;
using Mirilix.Studio.Data;
using Mirilix.Utilities.GUI.Preferences;
using Demeanor;

namespace Mirilix.Studio.Administration.ControlPanel.Pages
{
	public class EmailerServiceConfigPage : UserControl, IPreferencePageEx
	{
		/// <summary>
		/// Tracks edits that have not been applied yet. Only the Dirty setter acts on it, and only
		/// when the value becomes true.
		/// </summary>
		private bool dirty;
		private IContainer components;
		private Label pollingIntervalLabel;
		private Button testEmailButton;
		private TextBox replyToTextBox;
		private Label replyToLabel;
		private TextBox passwordTextBox;
		private Label passwordLabel;
		private TextBox emailAddressTextBox;
		private Label emailAddressLabel;
		private Label portLabel;
		private TextBox serverTextBox;
		private Label serverLabel;
		private ErrorProvider errorProvider;
		private Label secondsLabel;
		private PersistentNumericUpDown pollingIntervalSpinner;
		private PersistentNumericUpDown portSpinner;
		private GroupBox groupBox;
		private TextBox userNameTextBox;
		private Label userNameLabel;
		private CheckBox enableSslCheckBox;
		private Label enableSslLabel;
		private CheckBox enableEmailsCheckBox;
		/// <summary>
		/// The model is read and written by OnSetup, SaveControlsToModel, the enable-emails handler
		/// and the test button. The parameterless constructor leaves it null, so OnSetup needs the
		/// two-argument constructor.
		/// </summary>
		private EmailAccountModel model;

		private string title;
		private Mirilix.Utilities.GUI.Preferences.IPreferences preferences;

		private EmailAccountModel Model
		{
			get
			{
				return this.model;
			}
			set
			{
				this.model = value;
			}
		}

		/// <summary>
		/// Sets the same ranges as InitializeComponent: the polling interval runs from 1 to 3600
		/// seconds and the port from 1 to 65535. The designer defaults of 4 and 465 both fall
		/// inside these ranges.
		/// </summary>
		public EmailerServiceConfigPage()
		{
			this.InitializeComponent();
			this.pollingIntervalSpinner.Maximum = new decimal(3600);
			this.pollingIntervalSpinner.Minimum = new decimal(1);
			this.portSpinner.Maximum = new decimal(65535);
			this.portSpinner.Minimum = new decimal(1);
		}

		/// <summary>
		/// Preferences is assigned first because any later Dirty = true reads
		/// Preferences.PreferencesApplyButton. The model is stored here, but the controls are not
		/// filled until OnSetup runs.
		/// </summary>
		public EmailerServiceConfigPage(IPreferences pPreferences, EmailAccountModel pModel) : this()
		{
			this.Preferences = pPreferences;
			this.Title = StringEncryptor.ᐁ("ᒮᒖᓖᓊᓒᓕᓎᓛᒉᒼᓎᓛᓟᓒᓌᓎ");
			this.Model = pModel;
			this.dirty = false;
		}

		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		/// <summary>
		/// Setting true enables the host's apply button, and this needs Preferences to be non-null.
		/// Setting false leaves the button as it is.
		/// </summary>
		public bool Dirty
		{
			get
			{
				return this.dirty;
			}
			set
			{
				this.dirty = value;
				if (this.dirty)
				{
					this.Preferences.PreferencesApplyButton.Enabled = true;
				}
			}
		}

		public IPreferences Preferences
		{
			get
			{
				return this.preferences;
			}
			private set
			{
				this.preferences = value;
			}
		}

		public UserControl GetUserControl()
		{
			return this;
		}

		/// <summary>
		/// Assigning these controls raises their change handlers, which set Dirty to true, so Dirty
		/// is reset at the end. A model PollingInterval outside 1–3600 or a Port outside 1–65535
		/// makes the NumericUpDown Value setter throw ArgumentOutOfRangeException.
		/// </summary>
		public void OnSetup()
		{
			this.pollingIntervalSpinner.Value = (decimal)this.Model.PollingInterval;
			this.emailAddressTextBox.Text = this.Model.EmailAddress;
			this.userNameTextBox.Text = this.Model.UserName;
			this.passwordTextBox.Text = this.Model.Password;
			this.portSpinner.Value = (decimal)this.Model.Port;
			this.replyToTextBox.Text = this.Model.ReplyToAddress;
			this.serverTextBox.Text = this.Model.Server;
			this.enableSslCheckBox.Checked = this.Model.EnableSsl;
			this.enableEmailsCheckBox.Checked = this.Model.EnableEmails;
			this.UpdateControlsEnabled();
			this.Dirty = false;
		}

		/// <summary>
		/// Reads Model.EnableEmails rather than the checkbox. The checkbox itself is never disabled
		/// here, so the user can always turn emails back on.
		/// </summary>
		private void UpdateControlsEnabled()
		{
			this.pollingIntervalSpinner.Enabled = this.Model.EnableEmails;
			this.emailAddressTextBox.Enabled = this.Model.EnableEmails;
			this.userNameTextBox.Enabled = this.Model.EnableEmails;
			this.passwordTextBox.Enabled = this.Model.EnableEmails;
			this.portSpinner.Enabled = this.Model.EnableEmails;
			this.replyToTextBox.Enabled = this.Model.EnableEmails;
			this.serverTextBox.Enabled = this.Model.EnableEmails;
			this.enableSslCheckBox.Enabled = this.Model.EnableEmails;
			this.testEmailButton.Enabled = this.Model.EnableEmails;
		}

		public void OnActivate()
		{
		}

		public void OnShow()
		{
		}

		public void OnHide()
		{
		}

		public bool OnCancel()
		{
			return true;
		}

		/// <summary>
		/// Converts the decimal spinner values to int by truncation, so a value of 4.7 is stored as
		/// 4.
		/// </summary>
		private void SaveControlsToModel()
		{
			this.Model.PollingInterval = (int)this.pollingIntervalSpinner.Value;
			this.Model.EmailAddress = this.emailAddressTextBox.Text;
			this.Model.UserName = this.userNameTextBox.Text;
			this.Model.Password = this.passwordTextBox.Text;
			this.Model.Port = (int)this.portSpinner.Value;
			this.Model.ReplyToAddress = this.replyToTextBox.Text;
			this.Model.Server = this.serverTextBox.Text;
			this.Model.EnableSsl = this.enableSslCheckBox.Checked;
			this.Model.EnableEmails = this.enableEmailsCheckBox.Checked;
		}

		/// <summary>
		/// Removes the error icons from every input, so fields greyed out by unchecking emails keep
		/// no stale warnings.
		/// </summary>
		private void ClearErrors()
		{
			this.errorProvider.ClearError(this.pollingIntervalSpinner);
			this.errorProvider.ClearError(this.emailAddressTextBox);
			this.errorProvider.ClearError(this.userNameTextBox);
			this.errorProvider.ClearError(this.passwordTextBox);
			this.errorProvider.ClearError(this.portSpinner);
			this.errorProvider.ClearError(this.replyToTextBox);
			this.errorProvider.ClearError(this.serverTextBox);
			this.errorProvider.ClearError(this.enableSslCheckBox);
			this.errorProvider.ClearError(this.enableEmailsCheckBox);
		}

		/// <summary>
		/// Has three outcomes. If emails are checked and ValidateChildren passes, it saves
		/// everything and returns true. If emails are checked and a Validating handler cancels (for
		/// example, an empty server), it saves nothing and returns false. If emails are unchecked,
		/// only the Enabled flag is published. The &amp;&amp; skips ValidateChildren when emails
		/// are unchecked.
		/// </summary>
		public bool OnApply()
		{
			bool result;
			if (this.enableEmailsCheckBox.Checked && base.ValidateChildren())
			{
				this.SaveControlsToModel();
				this.Dirty = false;
				GlobalSettings.EmailerSettings.Enabled = this.Model.EnableEmails;
				GlobalSettings.EmailerSettings.PollingIntervalSeconds = this.Model.PollingInterval;
				GlobalSettings.EmailerSettings.EmailAddress = this.Model.EmailAddress;
				GlobalSettings.EmailerSettings.Username = this.Model.UserName;
				GlobalSettings.EmailerSettings.Password = this.Model.Password;
				GlobalSettings.EmailerSettings.EmailServer = this.Model.Server;
				GlobalSettings.EmailerSettings.EmailServerPort = this.Model.Port;
				GlobalSettings.EmailerSettings.ReplyTo = this.Model.ReplyToAddress;
				GlobalSettings.EmailerSettings.EnableSsl = this.Model.EnableSsl;
				result = true;
			}
			else if (!this.enableEmailsCheckBox.Checked)
			{
				// The other fields are neither copied to the model nor published in this branch.
				this.Dirty = false;
				GlobalSettings.EmailerSettings.Enabled = this.Model.EnableEmails;
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// This and the handlers below only mark the page dirty. InitializeComponent wires them to
		/// ValueChanged, TextChanged or CheckedChanged.
		/// </summary>
		private void PollingIntervalChanged(object sender, EventArgs e)
		{
			this.Dirty = true;
		}

		private void ServerTextChanged(object sender, EventArgs e)
		{
			this.Dirty = true;
		}

		private void PortChanged(object sender, EventArgs e)
		{
			this.Dirty = true;
		}

		private void EmailAddressTextChanged(object sender, EventArgs e)
		{
			this.Dirty = true;
		}

		private void UserNameTextChanged(object sender, EventArgs e)
		{
			this.Dirty = true;
		}

		private void PasswordTextChanged(object sender, EventArgs e)
		{
			this.Dirty = true;
		}

		private void ReplyToTextChanged(object sender, EventArgs e)
		{
			this.Dirty = true;
		}

		private void EnableSslCheckedChanged(object sender, EventArgs e)
		{
			this.Dirty = true;
		}

		/// <summary>
		/// Setting e.Cancel makes ValidateChildren in OnApply fail. Because AutoValidate is
		/// EnableAllowFocusChange, focus can still leave the field. Only emptiness is checked here,
		/// not the format.
		/// </summary>
		private void ServerValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string text = this.serverTextBox.Text;
			if (string.IsNullOrEmpty(text))
			{
				this.errorProvider.SetError(this.serverTextBox, StringEncryptor.ᐁ("ᒮᓗᓝᓎᓛᒉᓊᓗᒉᒼᒶᒽᒹᒉᒼᓎᓛᓟᓎᓛᒉᒪᓍᓍᓛᓎᓜᓜ"));
				e.Cancel = true;
			}
			else
			{
				this.errorProvider.ClearError(this.serverTextBox);
			}
		}

		/// <summary>
		/// Rejects empty text first and then any text that StudioUtilities.IsEmailAddressValid
		/// refuses, with a separate message for each case. ReplyToValidating follows the same
		/// steps.
		/// </summary>
		private void EmailAddressValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string text = this.emailAddressTextBox.Text;
			if (string.IsNullOrEmpty(text))
			{
				this.errorProvider.SetError(this.emailAddressTextBox, StringEncryptor.ᐁ("ᒮᓗᓝᓎᓛᒉᓊᓗᒉᒮᒖᓖᓊᓒᓕᒉᒪᓍᓍᓛᓎᓜᓜ"));
				e.Cancel = true;
			}
			else if (!StudioUtilities.IsEmailAddressValid(text))
			{
				this.errorProvider.SetError(this.emailAddressTextBox, StringEncryptor.ᐁ("ᒮᓗᓝᓎᓛᒉᓊᒉᓟᓊᓕᓒᓍᒉᒮᒖᓖᓊᓒᓕᒉᒪᓍᓍᓛᓎᓜᓜ"));
				e.Cancel = true;
			}
			else
			{
				this.errorProvider.ClearError(this.emailAddressTextBox);
			}
		}

		private void UserNameValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string text = this.userNameTextBox.Text;
			if (string.IsNullOrEmpty(text))
			{
				this.errorProvider.SetError(this.userNameTextBox, "Enter a user name");
				e.Cancel = true;
			}
			else
			{
				this.errorProvider.ClearError(this.userNameTextBox);
			}
		}

		private void PasswordValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string text = this.passwordTextBox.Text;
			if (string.IsNullOrEmpty(text))
			{
				this.errorProvider.SetError(this.passwordTextBox, StringEncryptor.ᐁ("ᒮᓗᓝᓎᓛᒉᓊᒉᒹᓊᓜᓜᓠᓘᓛᓍ"));
				e.Cancel = true;
			}
			else
			{
				this.errorProvider.ClearError(this.passwordTextBox);
			}
		}

		private void ReplyToValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string text = this.replyToTextBox.Text;
			if (string.IsNullOrEmpty(text))
			{
				this.errorProvider.SetError(this.replyToTextBox, StringEncryptor.ᐁ("ᒮᓗᓝᓎᓛᒉᓊᓗᒉᒮᒖᓖᓊᓒᓕᒉᒪᓍᓍᓛᓎᓜᓜ"));
				e.Cancel = true;
			}
			else if (!StudioUtilities.IsEmailAddressValid(text))
			{
				this.errorProvider.SetError(this.replyToTextBox, StringEncryptor.ᐁ("ᒮᓗᓝᓎᓛᒉᓊᒉᓟᓊᓕᓒᓍᒉᒮᒖᓖᓊᓒᓕᒉᒪᓍᓍᓛᓎᓜᓜ"));
				e.Cancel = true;
			}
			else
			{
				this.errorProvider.ClearError(this.replyToTextBox);
			}
		}

		/// <summary>
		/// Copies the current, unvalidated control values into the model before sending, so the
		/// test uses settings that have not been applied. It leaves Dirty unchanged. The boolean
		/// that SendTestEmail returns picks the success dialog or the error dialog.
		/// </summary>
		private void TestEmailButtonClick(object sender, EventArgs e)
		{
			this.SaveControlsToModel();
			if (this.Model.SendTestEmail(StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᒲᓗᓜᓝᓊᓕᓕᓎᓛᒉᒽᓎᓜᓝᒉᒮᒖᓖᓊᓒᓕ"), StringEncryptor.ᐁ("ᓂᓘᓞᒉᓑᓊᓟᓎᒉᓙᓛᓘᓙᓎᓛᓕᓢᒉᓌᓘᓗᓏᓒᓐᓞᓛᓎᓍᒉᓢᓘᓞᓛᒉᒼᒶᒽᒹᒉᓜᓎᓝᓝᓒᓗᓐᓜᒗ")))
			{
				MessageBox.Show(StringEncryptor.ᐁ("ᒹᓕᓎᓊᓜᓎᒉᓌᓑᓎᓌᓔᒉᓢᓘᓞᓛᒉᒮᒖᓖᓊᓒᓕᒉᓏᓘᓛᒉᓊᒉᓖᓎᓜᓜᓊᓐᓎᒉᓏᓛᓘᓖᒉᓝᓑᓎᒉᓒᓗᓜᓝᓊᓕᓕᓎᓛᒗ"), StringEncryptor.ᐁ("ᒼᓞᓌᓌᓎᓜᓜ"), MessageBoxButtons.OK, MessageBoxIcon.None);
			}
			else
			{
				MessageBox.Show(StringEncryptor.ᐁ("ᒹᓕᓎᓊᓜᓎᒉᓌᓑᓎᓌᓔᒉᓢᓘᓞᓛᒉᒼᒶᒽᒹᒉᓜᓎᓝᓝᓒᓗᓐᓜᒉᓊᓗᓍᒉᓝᓛᓢᒉᓊᓐᓊᓒᓗᒗ"), StringEncryptor.ᐁ("ᒲᓗᓟᓊᓕᓒᓍᒉᒼᒶᒽᒹᒉᒼᓎᓝᓝᓒᓗᓐᓜ"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Writes the model before calling UpdateControlsEnabled, because that method reads
		/// Model.EnableEmails. Swapping the two steps would enable or disable the controls using
		/// the previous state.
		/// </summary>
		private void EnableEmailsCheckedChanged(object sender, EventArgs e)
		{
			this.Model.EnableEmails = this.enableEmailsCheckBox.Checked;
			this.UpdateControlsEnabled();
			if (!this.Model.EnableEmails)
			{
				this.ClearErrors();
			}
			this.Dirty = true;
		}

		public bool RequiresRestart
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Reported to the host. Changes on this page ask for a job queue restart but not an
		/// application restart.
		/// </summary>
		public bool RequiresJobQueueRestart
		{
			get
			{
				return true;
			}
		}

		public void OnAppliedChanges()
		{
		}

		/// <summary>
		/// The components container owns the ErrorProvider, so disposing it releases that provider
		/// as well.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout and wires the events. Validating handlers are attached only to the
		/// server, email, user name, password and reply-to boxes, while the spinners rely on their
		/// Minimum and Maximum values. The spinner defaults set here are replaced by OnSetup.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.pollingIntervalLabel = new Label();
			this.pollingIntervalSpinner = new PersistentNumericUpDown();
			this.testEmailButton = new Button();
			this.replyToTextBox = new TextBox();
			this.replyToLabel = new Label();
			this.passwordTextBox = new TextBox();
			this.passwordLabel = new Label();
			this.emailAddressTextBox = new TextBox();
			this.emailAddressLabel = new Label();
			this.portSpinner = new PersistentNumericUpDown();
			this.portLabel = new Label();
			this.serverTextBox = new TextBox();
			this.serverLabel = new Label();
			this.errorProvider = new ErrorProvider(this.components);
			this.secondsLabel = new Label();
			this.groupBox = new GroupBox();
			this.enableEmailsCheckBox = new CheckBox();
			this.enableSslCheckBox = new CheckBox();
			this.enableSslLabel = new Label();
			this.userNameTextBox = new TextBox();
			this.userNameLabel = new Label();
			((System.ComponentModel.ISupportInitialize)this.pollingIntervalSpinner).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.portSpinner).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.errorProvider).BeginInit();
			this.groupBox.SuspendLayout();
			base.SuspendLayout();
			this.pollingIntervalLabel.Location = new System.Drawing.Point(6, 25);
			this.pollingIntervalLabel.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒹᓘᓕᓕᓒᓗᓐᒲᓗᓝᓎᓛᓟᓊᓕᒵᓊᓋᓎᓕ");
			this.pollingIntervalLabel.Size = new System.Drawing.Size(244, 23);
			this.pollingIntervalLabel.TabIndex = 0;
			this.pollingIntervalLabel.Text = StringEncryptor.ᐁ("ᒹᓛᓘᓌᓎᓜᓜᒉᒮᒖᓖᓊᓒᓕᒉᒮᓟᓎᓛᓢᒣ");
			this.pollingIntervalLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.pollingIntervalSpinner.Location = new System.Drawing.Point(256, 23);
			this.pollingIntervalSpinner.Maximum = new decimal(new int[]
			{
				3600,
				0,
				0,
				0
			});
			this.pollingIntervalSpinner.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.pollingIntervalSpinner.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒹᓘᓕᓕᓒᓗᓐᒲᓗᓝᓎᓛᓟᓊᓕᒼᓙᓒᓗᓗᓎᓛ");
			this.pollingIntervalSpinner.Size = new System.Drawing.Size(75, 22);
			this.pollingIntervalSpinner.TabIndex = 1;
			this.pollingIntervalSpinner.Value = new decimal(new int[]
			{
				4,
				0,
				0,
				0
			});
			this.pollingIntervalSpinner.ValueChanged += new System.EventHandler(this.PollingIntervalChanged);
			this.testEmailButton.AutoSize = true;
			this.testEmailButton.Location = new System.Drawing.Point(256, 247);
			this.testEmailButton.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒽᓎᓜᓝᒮᓖᓊᓒᓕᒫᓞᓝᓝᓘᓗ");
			this.testEmailButton.Size = new System.Drawing.Size(185, 28);
			this.testEmailButton.TabIndex = 9;
			this.testEmailButton.Text = StringEncryptor.ᐁ("ᒼᓎᓗᓍᒉᒽᓎᓜᓝᒉᒮᒖᓖᓊᓒᓕ");
			this.testEmailButton.UseVisualStyleBackColor = true;
			this.testEmailButton.Click += new System.EventHandler(this.TestEmailButtonClick);
			this.replyToTextBox.Location = new System.Drawing.Point(256, 191);
			this.replyToTextBox.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒻᓎᓙᓕᓢᒽᓘᒽᓎᓡᓝᒫᓘᓡ");
			this.replyToTextBox.Size = new System.Drawing.Size(185, 22);
			this.replyToTextBox.TabIndex = 7;
			this.replyToTextBox.TextChanged += new System.EventHandler(this.ReplyToTextChanged);
			this.replyToTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.ReplyToValidating);
			this.replyToLabel.Location = new System.Drawing.Point(6, 193);
			this.replyToLabel.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒻᓎᓙᓕᓢᒽᓘᒵᓊᓋᓎᓕ");
			this.replyToLabel.Size = new System.Drawing.Size(244, 23);
			this.replyToLabel.TabIndex = 20;
			this.replyToLabel.Text = StringEncryptor.ᐁ("ᒻᓎᓙᓕᓢᒉᒽᓘᒉᒮᒖᓖᓊᓒᓕᒣ");
			this.replyToLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.passwordTextBox.Location = new System.Drawing.Point(256, 163);
			this.passwordTextBox.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒹᓊᓜᓜᓠᓘᓛᓍᒽᓎᓡᓝᒫᓘᓡ");
			this.passwordTextBox.Size = new System.Drawing.Size(185, 22);
			this.passwordTextBox.TabIndex = 6;
			this.passwordTextBox.UseSystemPasswordChar = true;
			this.passwordTextBox.TextChanged += new System.EventHandler(this.PasswordTextChanged);
			this.passwordTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.PasswordValidating);
			this.passwordLabel.Location = new System.Drawing.Point(6, 165);
			this.passwordLabel.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒹᓊᓜᓜᓠᓘᓛᓍᒵᓊᓋᓎᓕ");
			this.passwordLabel.Size = new System.Drawing.Size(244, 23);
			this.passwordLabel.TabIndex = 19;
			this.passwordLabel.Text = StringEncryptor.ᐁ("ᒹᓊᓜᓜᓠᓘᓛᓍᒣ");
			this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.emailAddressTextBox.Location = new System.Drawing.Point(256, 107);
			this.emailAddressTextBox.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒮᓖᓊᓒᓕᒪᓍᓍᓛᓎᓜᓜᒽᓎᓡᓝᒫᓘᓡ");
			this.emailAddressTextBox.Size = new System.Drawing.Size(185, 22);
			this.emailAddressTextBox.TabIndex = 4;
			this.emailAddressTextBox.TextChanged += new System.EventHandler(this.EmailAddressTextChanged);
			this.emailAddressTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.EmailAddressValidating);
			this.emailAddressLabel.Location = new System.Drawing.Point(6, 109);
			this.emailAddressLabel.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒮᓖᓊᓒᓕᒪᓍᓍᓛᓎᓜᓜᒵᓊᓋᓎᓕ");
			this.emailAddressLabel.Size = new System.Drawing.Size(244, 23);
			this.emailAddressLabel.TabIndex = 18;
			this.emailAddressLabel.Text = StringEncryptor.ᐁ("ᒮᒖᓖᓊᓒᓕᒣ");
			this.emailAddressLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.portSpinner.Location = new System.Drawing.Point(256, 79);
			this.portSpinner.Maximum = new decimal(new int[]
			{
				65535,
				0,
				0,
				0
			});
			this.portSpinner.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.portSpinner.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒹᓘᓛᓝᒼᓙᓒᓗᓗᓎᓛ");
			this.portSpinner.Size = new System.Drawing.Size(75, 22);
			this.portSpinner.TabIndex = 3;
			this.portSpinner.Value = new decimal(new int[]
			{
				465,
				0,
				0,
				0
			});
			this.portSpinner.ValueChanged += new System.EventHandler(this.PortChanged);
			this.portLabel.Location = new System.Drawing.Point(6, 81);
			this.portLabel.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒹᓘᓛᓝᒵᓊᓋᓎᓕ");
			this.portLabel.Size = new System.Drawing.Size(244, 23);
			this.portLabel.TabIndex = 15;
			this.portLabel.Text = StringEncryptor.ᐁ("ᒸᓞᓝᓐᓘᓒᓗᓐᒉᒹᓘᓛᓝᒣ");
			this.portLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.serverTextBox.Location = new System.Drawing.Point(256, 51);
			this.serverTextBox.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒼᓎᓛᓟᓎᓛᒽᓎᓡᓝᒫᓘᓡ");
			this.serverTextBox.Size = new System.Drawing.Size(185, 22);
			this.serverTextBox.TabIndex = 2;
			this.serverTextBox.TextChanged += new System.EventHandler(this.ServerTextChanged);
			this.serverTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.ServerValidating);
			this.serverLabel.Location = new System.Drawing.Point(6, 53);
			this.serverLabel.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒼᓎᓛᓟᓎᓛᒵᓊᓋᓎᓕ");
			this.serverLabel.Size = new System.Drawing.Size(244, 23);
			this.serverLabel.TabIndex = 12;
			this.serverLabel.Text = StringEncryptor.ᐁ("ᒼᒶᒽᒹᒉᒼᓎᓛᓟᓎᓛᒣ");
			this.serverLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			this.secondsLabel.AutoSize = true;
			this.secondsLabel.Location = new System.Drawing.Point(337, 25);
			this.secondsLabel.Name = StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒚ");
			this.secondsLabel.Size = new System.Drawing.Size(61, 17);
			this.secondsLabel.TabIndex = 22;
			this.secondsLabel.Text = StringEncryptor.ᐁ("ᓜᓎᓌᓘᓗᓍᓜ");
			this.groupBox.Controls.Add(this.enableEmailsCheckBox);
			this.groupBox.Controls.Add(this.enableSslCheckBox);
			this.groupBox.Controls.Add(this.enableSslLabel);
			this.groupBox.Controls.Add(this.secondsLabel);
			this.groupBox.Controls.Add(this.pollingIntervalLabel);
			this.groupBox.Controls.Add(this.testEmailButton);
			this.groupBox.Controls.Add(this.pollingIntervalSpinner);
			this.groupBox.Controls.Add(this.replyToTextBox);
			this.groupBox.Controls.Add(this.serverLabel);
			this.groupBox.Controls.Add(this.replyToLabel);
			this.groupBox.Controls.Add(this.serverTextBox);
			this.groupBox.Controls.Add(this.passwordTextBox);
			this.groupBox.Controls.Add(this.portLabel);
			this.groupBox.Controls.Add(this.passwordLabel);
			this.groupBox.Controls.Add(this.portSpinner);
			this.groupBox.Controls.Add(this.userNameTextBox);
			this.groupBox.Controls.Add(this.userNameLabel);
			this.groupBox.Controls.Add(this.emailAddressTextBox);
			this.groupBox.Controls.Add(this.emailAddressLabel);
			this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox.Location = new System.Drawing.Point(0, 0);
			this.groupBox.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒰᓛᓘᓞᓙᒫᓘᓡ");
			this.groupBox.Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
			this.groupBox.Size = new System.Drawing.Size(500, 387);
			this.groupBox.TabIndex = 23;
			this.groupBox.TabStop = false;
			this.groupBox.Text = StringEncryptor.ᐁ("ᒮᒖᓖᓊᓒᓕᓎᓛᒉᒼᓎᓛᓟᓒᓌᓎ");
			this.enableEmailsCheckBox.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.enableEmailsCheckBox.AutoSize = true;
			this.enableEmailsCheckBox.Location = new System.Drawing.Point(9, 360);
			this.enableEmailsCheckBox.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒮᓖᓊᓒᓕᓎᓛᒮᓗᓊᓋᓕᓎᓍᒬᓑᓎᓌᓔᒫᓘᓡ");
			this.enableEmailsCheckBox.Size = new System.Drawing.Size(198, 21);
			this.enableEmailsCheckBox.TabIndex = 25;
			this.enableEmailsCheckBox.Text = StringEncryptor.ᐁ("ᒮᓗᓊᓋᓕᓎᒉᒮᒖᓖᓊᓒᓕᒉᒷᓘᓝᓒᓏᓒᓌᓊᓝᓒᓘᓗᓜ");
			this.enableEmailsCheckBox.UseVisualStyleBackColor = true;
			this.enableEmailsCheckBox.CheckedChanged += new System.EventHandler(this.EnableEmailsCheckedChanged);
			this.enableSslCheckBox.AutoSize = true;
			this.enableSslCheckBox.Location = new System.Drawing.Point(257, 221);
			this.enableSslCheckBox.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒮᓗᓊᓋᓕᓎᒼᓜᓕᒬᓑᓎᓌᓔᒫᓘᓡ");
			this.enableSslCheckBox.Size = new System.Drawing.Size(18, 17);
			this.enableSslCheckBox.TabIndex = 8;
			this.enableSslCheckBox.UseVisualStyleBackColor = true;
			this.enableSslCheckBox.CheckedChanged += new System.EventHandler(this.EnableSslCheckedChanged);
			this.enableSslLabel.Location = new System.Drawing.Point(6, 221);
			this.enableSslLabel.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒮᓗᓊᓋᓕᓎᒼᓜᓕᒵᓊᓋᓎᓕ");
			this.enableSslLabel.Size = new System.Drawing.Size(244, 23);
			this.enableSslLabel.TabIndex = 24;
			this.enableSslLabel.Text = StringEncryptor.ᐁ("ᒮᓗᓊᓋᓕᓎᒉᒼᒼᒵᒣ");
			this.enableSslLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.userNameTextBox.Location = new System.Drawing.Point(256, 135);
			this.userNameTextBox.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒾᓜᓎᓛᓗᓊᓖᓎᒽᓎᓡᓝᒫᓘᓡ");
			this.userNameTextBox.Size = new System.Drawing.Size(185, 22);
			this.userNameTextBox.TabIndex = 5;
			this.userNameTextBox.TextChanged += new System.EventHandler(this.UserNameTextChanged);
			this.userNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.UserNameValidating);
			this.userNameLabel.Location = new System.Drawing.Point(6, 137);
			this.userNameLabel.Name = StringEncryptor.ᐁ("ᓖᓈᓘᒾᓜᓎᓛᓗᓊᓖᓎᒵᓊᓋᓎᓕ");
			this.userNameLabel.Size = new System.Drawing.Size(244, 23);
			this.userNameLabel.TabIndex = 18;
			this.userNameLabel.Text = StringEncryptor.ᐁ("ᒾᓜᓎᓛᓗᓊᓖᓎᒣ");
			this.userNameLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			base.Controls.Add(this.groupBox);
			base.Name = StringEncryptor.ᐁ("ᒮᓖᓊᓒᓕᓎᓛᒼᓎᓛᓟᓒᓌᓎᒬᓘᓗᓏᓒᓐᒹᓊᓐᓎ");
			base.Size = new System.Drawing.Size(500, 387);
			((System.ComponentModel.ISupportInitialize)this.pollingIntervalSpinner).EndInit();
			((System.ComponentModel.ISupportInitialize)this.portSpinner).EndInit();
			((System.ComponentModel.ISupportInitialize)this.errorProvider).EndInit();
			this.groupBox.ResumeLayout(false);
			this.groupBox.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
