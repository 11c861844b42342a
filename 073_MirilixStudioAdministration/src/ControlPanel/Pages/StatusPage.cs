/*
 * Shows two clickable addresses built from the model's host name and lets the user edit that host
 * name as a preferences page. The framework calls OnSetup, which runs OnActivate to fill both
 * links and the text box from the model. Editing the text box marks the page dirty, which enables
 * Apply. The text box's validation rejects empty, over-long or non-matching names. OnApply copies
 * the accepted name into the model, rebuilds both links, saves it to the XML settings and asks for
 * a full and a job-queue restart.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Preferences;
using Mirilix.Studio.Data;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using Mirilix.Studio.Management;
using Mirilix.Utilities;

namespace Mirilix.Studio.Administration.ControlPanel.Pages
{
	public class StatusPage : UserControl, IPreferencePageEx
	{
		#region Private Members

		/// <summary>
		/// Unapplied-changes flag behind Dirty; set by text edits and cleared after setup and after
		/// a successful apply.
		/// </summary>
		private bool dirty;
		private System.ComponentModel.IContainer components;
		private GroupBox statusGroupBox;
		private LinkLabel webServiceLink;
		private Label webServiceLabel;
		private LinkLabel portalLink;
		private Label portalLabel;
		private TextBox hostNameTextBox;
		private Label hostNameLabel;
		private ErrorProvider errorProvider;
		/// <summary>
		/// Model passed to the constructor; its Hostname is read for display and is only written in
		/// OnApply.
		/// </summary>
		private Mirilix.Studio.Administration.Model model;
		private string title;
		private IPreferences preferences;
		#endregion


		#region Constructor

		public StatusPage()
		{
			this.InitializeComponent();
		}

		public StatusPage(IPreferences pPreferences, Model pModel)
			: this()
		{
            this.Preferences = pPreferences;
            // The title uses the same encoded text as the group box caption set in
            // InitializeComponent.
            this.Title = Demeanor.StringEncryptor.ᐁ("ᒼᓝᓊᓝᓞᓜ");

            this.SetModel(pModel);
		}

		#endregion

		#region Private Properties

		private Mirilix.Studio.Administration.Model GetModel()
		{
			return this.model;
		}

		private void SetModel(Mirilix.Studio.Administration.Model pModel)
		{
			this.model = pModel;
		}

		#endregion

		#region IPreferencePageEx Members

        /// <summary>
        /// Title to display in the General Preferences tree 
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

		/// <summary>
		/// Gets or sets whether the page holds changes that have not been applied.
		/// Setting it enables the Apply button.
		/// </summary>
        public bool Dirty
        {
            get { return this.dirty; }
            set
            {
                this.dirty = value;

                // Setting the flag only ever enables Apply; clearing it leaves the button as it
                // is.
                if (this.dirty)
                {
                    this.Preferences.PreferencesApplyButton.Enabled = true;
                }
            }
        }

		/// <summary>
		/// Get/Set the GeneralPrefences object.  Called by 
		/// the Preferences framework after the perferences window 
		/// has been constructed.
		/// </summary>
		public IPreferences Preferences
		{
			get { return preferences; }
			private set { preferences = value; }
		}

		/// <summary>
		/// Required by the General Preferences window.
		/// </summary>
		/// <returns></returns>
		public UserControl GetUserControl()
		{
			return this;
		}

        /// <summary>
        /// Called by the Preferences framework to allow the
        /// preference pages to setup / customize their controls
        /// after the window has been automatically constructed.
        /// </summary>
        public void OnSetup()
        {
            // Filling the text box in OnActivate raises TextChanged and sets Dirty to true.
            // Resetting Dirty afterwards makes an untouched page start clean.
            this.OnActivate();
            this.Dirty = false;
        }

        #region Private Methods

        private string Truncate(string pText)
        {
            // Texts up to 52 characters are shown whole. Longer ones keep their first 50
            // characters plus the suffix, so a 60-character address shows 50 characters and the
            // suffix.
            if (pText.Length < 53)
            {
                return pText;
            }

            return pText.Substring(0, 50) + Demeanor.StringEncryptor.ᐁ("ᒗᒗᒗ");
        }

        #endregion


        public void OnActivate()
        {
            this.UpdatePortalLink();
            this.UpdateWebServiceLink();

            this.hostNameTextBox.Text = this.GetModel().Hostname;
        }


        private void UpdateWebServiceLink()
        {
            // The placeholder token in the address template is replaced by the model's host name,
            // and only the displayed text is shortened.
            this.webServiceLink.Text = this.Truncate(Demeanor.StringEncryptor.ᐁ("ᓑᓝᓝᓙᓜᒣᒘᒘᒍᓤᒹᒸᒻᒽᒪᒵᓦᒘᒻᓎᓟᓞᒭᓊᓝᓊᒬᓘᓗᓗᓎᓌᓝᓘᓛᒘᒻᓎᓟᓞᒭᓊᓝᓊᒬᓘᓗᓗᓎᓌᓝᓘᓛᒗᒭᓊᓝᓊᒼᓎᓛᓟᓒᓌᓎᒗᓜᓟᓌ").Replace(Demeanor.StringEncryptor.ᐁ("ᒍᓤᒹᒸᒻᒽᒪᒵᓦ"), this.GetModel().Hostname));
            this.webServiceLink.Refresh();
            // Old link ranges are cleared and one range is added over the whole shown text. Its
            // LinkData holds the full untruncated address, so a click opens the complete address.
            this.webServiceLink.Links.Clear();
            this.webServiceLink.Links.Add(0, this.webServiceLink.Text.Length, Demeanor.StringEncryptor.ᐁ("ᓑᓝᓝᓙᓜᒣᒘᒘᒍᓤᒹᒸᒻᒽᒪᒵᓦᒘᒻᓎᓟᓞᒭᓊᓝᓊᒬᓘᓗᓗᓎᓌᓝᓘᓛᒘᒻᓎᓟᓞᒭᓊᓝᓊᒬᓘᓗᓗᓎᓌᓝᓘᓛᒗᒭᓊᓝᓊᒼᓎᓛᓟᓒᓌᓎᒗᓜᓟᓌ").Replace(Demeanor.StringEncryptor.ᐁ("ᒍᓤᒹᒸᒻᒽᒪᒵᓦ"), this.GetModel().Hostname));
            // Resets the visited colour because the address may now point to a different host.
            this.webServiceLink.LinkVisited = false;
        }


        private void UpdatePortalLink()
        {
            // Same steps as the web service link, using the shorter address template.
            this.portalLink.Text = this.Truncate(Demeanor.StringEncryptor.ᐁ("ᓑᓝᓝᓙᓜᒣᒘᒘᒍᓤᒹᒸᒻᒽᒪᒵᓦ").Replace(Demeanor.StringEncryptor.ᐁ("ᒍᓤᒹᒸᒻᒽᒪᒵᓦ"), this.GetModel().Hostname));
            this.portalLink.Refresh();
            this.portalLink.Links.Clear();
            this.portalLink.Links.Add(0, this.portalLink.Text.Length, Demeanor.StringEncryptor.ᐁ("ᓑᓝᓝᓙᓜᒣᒘᒘᒍᓤᒹᒸᒻᒽᒪᒵᓦ").Replace(Demeanor.StringEncryptor.ᐁ("ᒍᓤᒹᒸᒻᒽᒪᒵᓦ"), this.GetModel().Hostname));
            this.portalLink.LinkVisited = false;
        }

        #endregion


        /// <summary>
        /// Called by the Preferences framework when this page is the 
        /// active display.
        /// </summary>
        public void OnShow()
        {
        }

        /// <summary>
        /// Called by the Preferences framework when switching
        /// to another preference page.
        /// </summary>
        public void OnHide()
        {
        }


		/// <summary>
		/// Not used.
		/// </summary>
		/// <returns>True</returns>
		public bool OnCancel()
		{
			// Nothing needs undoing here because the model and settings change only in OnApply.
			return true;
		}
        

		/// <summary>
		/// Validates each of the controls form entries
		/// </summary>
		/// <returns></returns>
		public override bool ValidateChildren()
		{
			bool lValid = base.ValidateChildren();
			return lValid;
		}

		/// <summary>
		/// Called by the General Preferences window when the 
		/// dialog is closed with an "OK" response.
		/// </summary>
		/// <returns>False to not allow the preferences window to close</returns>
        public bool OnApply()
        {
            // ValidateChildren returns false when the host name's Validating handler cancels. The
            // method then returns false so the window stays open.
            if (this.ValidateChildren())
            {
                // The model is updated before the links are rebuilt, because both link builders
                // read the host name from the model.
                this.GetModel().Hostname = this.hostNameTextBox.Text;
                this.UpdatePortalLink();
                this.UpdateWebServiceLink();
                this.Dirty = false;
                // Reads the current settings, changes only HostName and saves them, so the other
                // stored values are kept. The result of the save becomes the apply result.
                Settings lSettings = Settings.ReadFromXML();
                lSettings.HostName = this.GetModel().Hostname;
                return Settings.SaveToXML(lSettings);
            }
            return false;
        }

        private void portalLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            portalLink.LinkVisited = true;
            // Passes the full address stored in the link's LinkData to the shell to open.
            System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
        }

		private void webServiceLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			webServiceLink.LinkVisited = true;
			System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
		}

        #region Events

		private void hostNameTextBox_TextChanged(object sender, EventArgs e)
		{
			this.Dirty = true;
		}

		private void hostNameTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string lHostName = hostNameTextBox.Text;
			// These are two alternative patterns. A name is accepted when either of them matches.
			string lPattern = Demeanor.StringEncryptor.ᐁ("ᓇᒑᒑᓄᒙᒖᒢᓆᓥᓄᒚᒖᒢᓆᓄᒙᒖᒢᓆᓥᒚᓄᒙᒖᒢᓆᓤᒛᓦᓥᒛᓄᒙᒖᒝᓆᓄᒙᒖᒢᓆᓥᒛᒞᓄᒙᒖᒞᓆᒒᓅᒗᒒᓤᒜᓦᒑᓄᒙᒖᒢᓆᓥᓄᒚᒖᒢᓆᓄᒙᒖᒢᓆᓥᒚᓄᒙᒖᒢᓆᓤᒛᓦᓥᒛᓄᒙᒖᒝᓆᓄᒙᒖᒢᓆᓥᒛᒞᓄᒙᒖᒞᓆᒒᒍ");
			string lPattern2 = Demeanor.StringEncryptor.ᐁ("ᓇᒑᒑᓄᓊᒖᓣᒪᒖᓃᒙᒖᒢᓆᓥᓄᓊᒖᓣᒪᒖᓃᒙᒖᒢᓆᓄᓊᒖᓣᒪᒖᓃᒙᒖᒢᓅᒖᓆᒓᓄᓊᒖᓣᒪᒖᓃᒙᒖᒢᓆᒒᓅᒗᒒᒓᒑᓄᒪᒖᓃᓊᒖᓣᒙᒖᒢᓆᓥᓄᒪᒖᓃᓊᒖᓣᒙᒖᒢᓆᓄᒪᒖᓃᓊᒖᓣᒙᒖᒢᓅᒖᓆᒓᓄᒪᒖᓃᓊᒖᓣᒙᒖᒢᓆᒒᒍ");

			if (string.IsNullOrEmpty(lHostName))
			{
				this.errorProvider.SetError(hostNameTextBox, Demeanor.StringEncryptor.ᐁ("ᒮᓗᓝᓎᓛᒉᓊᒉᓑᓘᓜᓝᒉᓗᓊᓖᓎᒉᓘᓛᒉᒲᒹᒉᓊᓍᓍᓛᓎᓜᓜᒗ"));
				// Cancelling keeps focus in the text box and makes ValidateChildren fail until the
				// error is corrected.
				e.Cancel = true;
				return;
			}
			else if (lHostName.Length > 255)
			{
				this.errorProvider.SetError(hostNameTextBox, Demeanor.StringEncryptor.ᐁ("ᒱᓘᓜᓝᒉᓗᓊᓖᓎᒉᓒᓜᒉᓝᓘᓘᒉᓕᓘᓗᓐᒗ"));
				e.Cancel = true;
				return;
			}
			else if (!Regex.Match(lHostName, lPattern2).Success &&
				!Regex.Match(lHostName, lPattern).Success)
			{
				this.errorProvider.SetError(hostNameTextBox, Demeanor.StringEncryptor.ᐁ("ᒮᓗᓝᓎᓛᒉᓊᒉᓟᓊᓕᓒᓍᒉᓑᓘᓜᓝᒉᓗᓊᓖᓎᒉᓘᓛᒉᒲᒹᒉᓊᓍᓍᓛᓎᓜᓜᒗ"));
				e.Cancel = true;
				return;
			}
            // Every check has passed, so the error icon from an earlier failed attempt is cleared.
            this.errorProvider.SetError(hostNameTextBox, null);
		}

		#endregion


        /// <summary>
        /// Notifies the General Preferences framework to suggest a full Studio restart
        /// when the Apply button is clicked.
        /// </summary>
        public bool RequiresRestart
        {
            // Always true, so applying this page always triggers the restart suggestion.
            get { return true; }
        }

        /// <summary>
        /// Notifies the General Preferences framework to suggest a job queue restart
        /// when the Apply button is clicked.
        /// </summary>
        public bool RequiresJobQueueRestart
        {
            // Always true, so a job queue restart is always suggested as well.
            get { return true; }
        }

        /// <summary>
        /// Called by the General Preferences framework when any page has completed
        /// its OnApply method.  A convenient place to call preference pages to do
        /// last minute preference housekeeping.
        /// </summary>
        public void OnAppliedChanges()
        {
        }

		protected override void Dispose(bool disposing)
		{
			// The components container owns the error provider and disposes it along with this
			// page.
			if (disposing && (components != null)) components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.statusGroupBox = new System.Windows.Forms.GroupBox();
			this.hostNameTextBox = new System.Windows.Forms.TextBox();
			this.hostNameLabel = new System.Windows.Forms.Label();
			this.webServiceLink = new System.Windows.Forms.LinkLabel();
			this.webServiceLabel = new System.Windows.Forms.Label();
			this.portalLink = new System.Windows.Forms.LinkLabel();
			this.portalLabel = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.statusGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// statusGroupBox
			// 
			this.statusGroupBox.Controls.Add(this.hostNameTextBox);
			this.statusGroupBox.Controls.Add(this.hostNameLabel);
			this.statusGroupBox.Controls.Add(this.webServiceLink);
			this.statusGroupBox.Controls.Add(this.webServiceLabel);
			this.statusGroupBox.Controls.Add(this.portalLink);
			this.statusGroupBox.Controls.Add(this.portalLabel);
			this.statusGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statusGroupBox.Location = new System.Drawing.Point(0, 0);
			this.statusGroupBox.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒰᓛᓘᓞᓙᒫᓘᓡ");
			this.statusGroupBox.Padding = new System.Windows.Forms.Padding(10);
			this.statusGroupBox.Size = new System.Drawing.Size(500, 387);
			this.statusGroupBox.TabIndex = 4;
			this.statusGroupBox.TabStop = false;
			this.statusGroupBox.Text = Demeanor.StringEncryptor.ᐁ("ᒼᓝᓊᓝᓞᓜ");
			// 
			// hostNameTextBox
			// 
			this.hostNameTextBox.Location = new System.Drawing.Point(13, 145);
			this.hostNameTextBox.Name = Demeanor.StringEncryptor.ᐁ("ᓝᓎᓡᓝᒫᓘᓡᒱᓘᓜᓝᓗᓊᓖᓎ");
			this.hostNameTextBox.Size = new System.Drawing.Size(474, 22);
			this.hostNameTextBox.TabIndex = 9;
			this.hostNameTextBox.TextChanged += new System.EventHandler(this.hostNameTextBox_TextChanged);
			this.hostNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.hostNameTextBox_Validating);
			// 
			// hostNameLabel
			// 
			this.hostNameLabel.AutoSize = true;
			this.hostNameLabel.Location = new System.Drawing.Point(10, 125);
			this.hostNameLabel.Name = Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒱᓘᓜᓝᓗᓊᓖᓎ");
			this.hostNameLabel.Size = new System.Drawing.Size(76, 17);
			this.hostNameLabel.TabIndex = 8;
			this.hostNameLabel.Text = Demeanor.StringEncryptor.ᐁ("ᒱᓘᓜᓝᓗᓊᓖᓎᒣ");
			// 
			// webServiceLink
			// 
			this.webServiceLink.AutoSize = true;
			this.webServiceLink.Dock = System.Windows.Forms.DockStyle.Top;
			this.webServiceLink.Location = new System.Drawing.Point(10, 98);
			this.webServiceLink.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᓀᓎᓋᒼᓎᓛᓟᓒᓌᓎᒵᓒᓗᓔ");
			this.webServiceLink.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
			this.webServiceLink.Size = new System.Drawing.Size(476, 27);
			this.webServiceLink.TabIndex = 5;
			this.webServiceLink.TabStop = true;
			this.webServiceLink.Text = Demeanor.StringEncryptor.ᐁ("ᓑᓝᓝᓙᓜᒣᒘᒘᒍᓤᒹᓘᓛᓝᓊᓕᓦᒘᒻᓎᓟᓞᒭᓊᓝᓊᒬᓘᓗᓗᓎᓌᓝᓘᓛᒘᒻᓎᓟᓞᒭᓊᓝᓊᒬᓘᓗᓗᓎᓌᓝᓘᓛᒗᒭᓊᓝᓊᒼᓎᓛᓟᓒᓌᓎᒗᓜᓟᓌ");
			this.webServiceLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.webServiceLink_LinkClicked);
			// 
			// webServiceLabel
			// 
			this.webServiceLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.webServiceLabel.Location = new System.Drawing.Point(10, 75);
			this.webServiceLabel.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᓀᓎᓋᒼᓎᓛᓟᓒᓌᓎᒵᓒᓗᓔᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗᒵᓊᓋᓎᓕ");
			this.webServiceLabel.Size = new System.Drawing.Size(480, 23);
			this.webServiceLabel.TabIndex = 7;
			this.webServiceLabel.Text = Demeanor.StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᓀᓎᓋᒼᓎᓛᓟᓒᓌᓎ");
			// 
			// portalLink
			// 
			this.portalLink.AutoSize = true;
			this.portalLink.Dock = System.Windows.Forms.DockStyle.Top;
			this.portalLink.Location = new System.Drawing.Point(10, 48);
			this.portalLink.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒹᓘᓛᓝᓊᓕᒵᓒᓗᓔ");
			this.portalLink.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
			this.portalLink.Size = new System.Drawing.Size(106, 27);
			this.portalLink.TabIndex = 4;
			this.portalLink.TabStop = true;
			this.portalLink.Text = Demeanor.StringEncryptor.ᐁ("ᓑᓝᓝᓙᓜᒣᒘᒘᒍᓤᒹᓘᓛᓝᓊᓕᓦ");
			this.portalLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.portalLink_LinkClicked);
			// 
			// portalLabel
			// 
			this.portalLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.portalLabel.Location = new System.Drawing.Point(10, 25);
			this.portalLabel.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒹᓘᓛᓝᓊᓕᒵᓒᓗᓔᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗᒵᓊᓋᓎᓕ");
			this.portalLabel.Size = new System.Drawing.Size(480, 23);
			this.portalLabel.TabIndex = 6;
			this.portalLabel.Text = Demeanor.StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᒹᓘᓛᓝᓊᓕ");
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// StatusPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.statusGroupBox);
			this.Name = Demeanor.StringEncryptor.ᐁ("ᒼᓝᓊᓝᓞᓜᒹᓊᓐᓎ");
			this.Size = new System.Drawing.Size(500, 387);
			this.statusGroupBox.ResumeLayout(false);
			this.statusGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
