#region Using
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix.Studio.Administration.ControlPanel;
using Mirilix.Utilities.GUI.Preferences;

#endregion

namespace Mirilix.Studio.Administration.Preferences
{
    /// <summary>
    /// Provides a base fudnctionality for a preferences dialog.
    /// </summary>
    public class PreferencesBase : Form, IPreferences
    {
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Panel m_oActionPanel;
		protected System.Windows.Forms.Panel m_oMainPanel;
		protected System.Windows.Forms.Panel m_oPreferencesPanel;
		protected System.Windows.Forms.Button m_oOKButton;
		protected System.Windows.Forms.Button m_oCancelButton;
		protected System.Windows.Forms.Button m_oApplyButton;
		protected System.Windows.Forms.Panel m_oPreferencesContainerPanel;
		protected System.Windows.Forms.Label m_oSeparatorLabel;
		protected System.Windows.Forms.Panel m_oCategoryPanel;
		protected System.Windows.Forms.ListBox m_oPreferencesPageListBox;

        private string m_strTitle;
        private int m_nLastIndex;
        private List<IPreferencePageEx> m_hPages;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesBase"/> class.
        /// </summary>
        public PreferencesBase()
        {
            InitializeComponent();

            Pages = new List<IPreferencePageEx>();
            // Index of the shown page; Shown selects it, so it must stay below Pages.Count.
            m_nLastIndex = 0;
        }
        
		public string Title
        {
            get { return m_strTitle; }
            set { m_strTitle = value; }
        }

        /// <summary>
        /// Gets a list of the preference pages for this dialog.
        /// </summary>
        /// <value>The pages.</value>
        public List<IPreferencePageEx> Pages
        {
            get { return m_hPages; }
            private set { m_hPages = value; }
        }

        /// <summary>
        /// Gets the preferences dialog's OK button.
        /// </summary>
        /// <value>The preferences OK button.</value>
        public Button PreferencesOKButton
        {
            get { return m_oOKButton; }
        }

        /// <summary>
        /// Gets the preferences dialog's Cancel button.
        /// </summary>
        /// <value>The preferences Cancel button.</value>
        public Button PreferencesCancelButton
        {
            get { return m_oCancelButton; }
        }

        /// <summary>
        /// Gets the preferences dialog's Apply button.
        /// </summary>
        /// <value>The preferences Apply button.</value>
        public Button PreferencesApplyButton
        {
            get { return m_oApplyButton; }
        }

        /// <summary>
        /// Gets the page list box.
        /// </summary>
        /// <value>The preferences page list box.</value>
        public ListBox PreferencesPageListBox
        {
            get { return m_oPreferencesPageListBox; }
        }

        /// <summary>
        /// Initializes the user interface.  Invoked when the user interface for the preferences dialog needs to be initialized.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void PreferencesBase_Shown(object sender, EventArgs e)
        {
            if (DesignMode) return;

            //
            // Checked passed in preferences pages.  In there were none passed in, close the dialog.
            //
            if (Pages.Count == 0)
            {
            	MessageBox.Show(Demeanor.StringEncryptor.ᐁ("ᓂᓘᓞᒉᓛᓎᓚᓞᓒᓛᓎᒉᓊᓝᒉᓕᓎᓊᓜᓝᒉᓘᓗᓎᒉᓙᓊᓐᓎᒗ"), Demeanor.StringEncryptor.ᐁ("ᒲᓗᓜᓞᓏᓏᓒᓌᓒᓎᓗᓝᒉᒷᓞᓖᓋᓎᓛᒉᓘᓏᒉᒹᓊᓐᓎᓜ"), MessageBoxButtons.OK);
                DialogResult = DialogResult.Cancel;
                return;
            }

            //
            // Add all the user controls for pages.
            //
            UserControl oControl;
            m_oPreferencesPageListBox.SelectedValueChanged -= ListBox_ValueChanged;
            m_oPreferencesPageListBox.Items.Clear();
            m_oPreferencesPageListBox.SelectedValueChanged += ListBox_ValueChanged;
            // Every page control is added hidden and docked to fill the same panel; only the
            // selected one is made visible, so list index and Pages index must stay in step.
            foreach (IPreferencePage oPage in Pages)
            {
                oControl = oPage.GetUserControl();
                m_oPreferencesPanel.Controls.Add(oControl);
                oControl.Dock = DockStyle.Fill;
                oControl.AutoScroll = true;
                m_oPreferencesPageListBox.Items.Add(oPage.Title);
                oControl.Visible = false;
            }
            m_oPreferencesPageListBox.Refresh();

            //
            // Initialize all the pages
            //
            foreach (IPreferencePage oPage in Pages)
            {
                // Setup runs only after all controls are added to the panel, so a page can rely on
                // its control being parented when OnSetup runs.
                oPage.OnSetup();
            }

            //
            // Show the one page
            //
            m_oPreferencesPageListBox.SelectedIndex = m_nLastIndex;
            // The list box change event does not show the first page when the index is unchanged
            // (0 on first show), so the starting page is made visible here directly.
            Pages[m_nLastIndex].GetUserControl().Visible = true;
            // Apply starts disabled on each show; it is disabled again after a successful apply.
            m_oApplyButton.Enabled = false;
        }

        /// <summary>
        /// Applies the changes invoked when the preferences dialog closes with OK or Apply is clicked.
        /// </summary>
        /// <returns>true if changes were applied, false if the user want's changes to be discarded.</returns>
        protected virtual bool ApplyChanges()
        {
            int nIndex = 0;
            foreach (IPreferencePage oPage in Pages)
            {
                // Only dirty pages are saved. The loop stops at the first page whose OnApply
                // returns false, selects it in the list so it is shown, and leaves later pages
                // unsaved and Apply enabled.
                if (oPage.Dirty == true && oPage.OnApply() == false)
                {
                    m_oPreferencesPageListBox.SelectedIndex = nIndex;
                    return false;
                }
                ++nIndex;
            }
            m_oApplyButton.Enabled = false;
            return true;
        }
		
		/// <summary>
		/// Handles the Click event of the Button control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		void Button_Click(object sender, System.EventArgs e)
		{
			// The dialog closes with OK only when every dirty page saved; otherwise it stays open
			// on the failing page.
			if (ApplyChanges())
            {
                DialogResult = DialogResult.OK;
            }
		}
		
		/// <summary>
		/// Handles the Click event of the MyButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		void MyButton_Click(object sender, System.EventArgs e)
		{
			// Only the currently shown page is asked; returning false sets DialogResult to None,
			// which keeps the form open even though the Cancel button carries DialogResult.Cancel.
			if (Pages[m_nLastIndex].OnCancel())
            {
                DialogResult = DialogResult.Cancel;
            }
            else
            {
                DialogResult = DialogResult.None;
            }
		}
		
		/// <summary>
		/// Handles the Click event of the Button2 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		void Button2_Click(object sender, System.EventArgs e)
		{
			// Saves without closing; the result is ignored because a failure already switched to
			// the failing page.
			ApplyChanges();
		}
		
		/// <summary>
		/// Handles the ValueChanged event of the ListBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ListBox_ValueChanged(object sender, EventArgs e)
		{
            int nOldIndex = m_nLastIndex;
            m_nLastIndex = m_oPreferencesPageListBox.SelectedIndex;
            // SelectedValueChanged can fire with the same index, for example when Shown sets
            // SelectedIndex to the value m_nLastIndex already holds; the guard keeps a page from
            // being hidden and reshown over itself.
            if (nOldIndex != m_nLastIndex)
            {
                Pages[m_nLastIndex].GetUserControl().Visible = true;
                // The old index is kept before m_nLastIndex is overwritten so the previous page
                // can be hidden and sent OnHide; the new page is shown first, then the old one
                // hidden, then OnActivate and OnShow run on the new page.
                Pages[nOldIndex].GetUserControl().Visible = false; // m_nLastIndex changes so store index then show it.
                Pages[nOldIndex].OnHide();
                Pages[m_nLastIndex].OnActivate();
                Pages[m_nLastIndex].OnShow();
            }
		}

        /// <summary>
        /// Applies changes with the values set in the preferences.
        /// </summary>
        /// <remarks>Must be called if the preferences dialog data has changed outside the control of the dialog.</remarks>
        public void AppliedChanges()
        {
            // Lets every page refresh from settings changed outside the dialog; it does not save
            // anything.
            foreach (IPreferencePageEx oPageBase in Pages)
            {
                oPageBase.OnAppliedChanges();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"> true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
		
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager  resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesBase));
            this.m_oActionPanel = new System.Windows.Forms.Panel();
			this.m_oSeparatorLabel = new System.Windows.Forms.Label();
			this.m_oOKButton = new System.Windows.Forms.Button();
			this.m_oCancelButton = new System.Windows.Forms.Button();
			this.m_oApplyButton = new System.Windows.Forms.Button();
			this.m_oPreferencesContainerPanel = new System.Windows.Forms.Panel();
			this.m_oPreferencesPanel = new System.Windows.Forms.Panel();
			this.m_oMainPanel = new System.Windows.Forms.Panel();
			this.m_oCategoryPanel = new System.Windows.Forms.Panel();
			this.m_oPreferencesPageListBox = new System.Windows.Forms.ListBox();
			this.m_oActionPanel.SuspendLayout();
			this.m_oPreferencesContainerPanel.SuspendLayout();
			this.m_oMainPanel.SuspendLayout();
			this.m_oCategoryPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// m_oActionPanel
			//
			this.m_oActionPanel.Controls.Add(this.m_oSeparatorLabel);
			this.m_oActionPanel.Controls.Add(this.m_oOKButton);
			this.m_oActionPanel.Controls.Add(this.m_oCancelButton);
			this.m_oActionPanel.Controls.Add(this.m_oApplyButton);
			this.m_oActionPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_oActionPanel.Location = new System.Drawing.Point(0, 395);
			this.m_oActionPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_oActionPanel.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒪᓌᓝᓒᓘᓗᒹᓊᓗᓎᓕ");
			this.m_oActionPanel.Padding = new System.Windows.Forms.Padding(2, 0, 1, 0);
			this.m_oActionPanel.Size = new System.Drawing.Size(622, 40);
			this.m_oActionPanel.TabIndex = 0;
			//
			// m_oSeparatorLabel
			//
			this.m_oSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oSeparatorLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oSeparatorLabel.Location = new System.Drawing.Point(2, 0);
			this.m_oSeparatorLabel.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒼᓎᓙᓊᓛᓊᓝᓘᓛᒵᓊᓋᓎᓕ");
			this.m_oSeparatorLabel.Size = new System.Drawing.Size(619, 2);
			this.m_oSeparatorLabel.TabIndex = 3;
			//
			// m_oOKButton
			//
			this.m_oOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_oOKButton.AutoSize = true;
			this.m_oOKButton.Location = new System.Drawing.Point(460, 6);
			this.m_oOKButton.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒸᒴᒫᓞᓝᓝᓘᓗ");
			this.m_oOKButton.Size = new System.Drawing.Size(75, 28);
			this.m_oOKButton.TabIndex = 2;
			this.m_oOKButton.Text = Demeanor.StringEncryptor.ᐁ("ᒏᒸᒴ");
			this.m_oOKButton.UseVisualStyleBackColor = true;
			this.m_oOKButton.Click += new System.EventHandler(this.Button_Click);
			//
			// m_oCancelButton
			//
			this.m_oCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_oCancelButton.AutoSize = true;
			this.m_oCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oCancelButton.Location = new System.Drawing.Point(541, 6);
			this.m_oCancelButton.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒬᓊᓗᓌᓎᓕᒫᓞᓝᓝᓘᓗ");
			this.m_oCancelButton.Size = new System.Drawing.Size(75, 28);
			this.m_oCancelButton.TabIndex = 1;
			this.m_oCancelButton.Text = Demeanor.StringEncryptor.ᐁ("ᒏᒬᓊᓗᓌᓎᓕ");
			this.m_oCancelButton.UseVisualStyleBackColor = true;
			this.m_oCancelButton.Click += new System.EventHandler(this.MyButton_Click);
			//
			// m_oApplyButton
			//
			this.m_oApplyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_oApplyButton.AutoSize = true;
			this.m_oApplyButton.Location = new System.Drawing.Point(379, 6);
			this.m_oApplyButton.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒪᓙᓙᓕᓢᒫᓞᓝᓝᓘᓗ");
			this.m_oApplyButton.Size = new System.Drawing.Size(75, 28);
			this.m_oApplyButton.TabIndex = 0;
			this.m_oApplyButton.Text = Demeanor.StringEncryptor.ᐁ("ᒏᒪᓙᓙᓕᓢ");
			this.m_oApplyButton.UseVisualStyleBackColor = true;
			this.m_oApplyButton.Click += new System.EventHandler(this.Button2_Click);
			//
			// m_oPreferencesContainerPanel
			//
			this.m_oPreferencesContainerPanel.Controls.Add(this.m_oPreferencesPanel);
			this.m_oPreferencesContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPreferencesContainerPanel.Location = new System.Drawing.Point(200, 0);
			this.m_oPreferencesContainerPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_oPreferencesContainerPanel.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒹᓛᓎᓏᓎᓛᓎᓗᓌᓎᓜᒬᓘᓗᓝᓊᓒᓗᓎᓛᒹᓊᓗᓎᓕ");
			this.m_oPreferencesContainerPanel.Padding = new System.Windows.Forms.Padding(6);
			this.m_oPreferencesContainerPanel.Size = new System.Drawing.Size(422, 395);
			this.m_oPreferencesContainerPanel.TabIndex = 2;
			//
			// m_oPreferencesPanel
			//
			this.m_oPreferencesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPreferencesPanel.Location = new System.Drawing.Point(6, 6);
			this.m_oPreferencesPanel.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒹᓛᓎᓏᓎᓛᓎᓗᓌᓎᓜᒹᓊᓗᓎᓕ");
			this.m_oPreferencesPanel.Size = new System.Drawing.Size(410, 383);
			this.m_oPreferencesPanel.TabIndex = 0;
			//
			// m_oMainPanel
			//
			this.m_oMainPanel.Controls.Add(this.m_oPreferencesContainerPanel);
			this.m_oMainPanel.Controls.Add(this.m_oCategoryPanel);
			this.m_oMainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oMainPanel.Location = new System.Drawing.Point(0, 0);
			this.m_oMainPanel.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒶᓊᓒᓗᒹᓊᓗᓎᓕ");
			this.m_oMainPanel.Size = new System.Drawing.Size(622, 395);
			this.m_oMainPanel.TabIndex = 3;
			//
			// m_oCategoryPanel
			//
			this.m_oCategoryPanel.Controls.Add(this.m_oPreferencesPageListBox);
			this.m_oCategoryPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_oCategoryPanel.Location = new System.Drawing.Point(0, 0);
			this.m_oCategoryPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_oCategoryPanel.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒬᓊᓝᓎᓐᓘᓛᓢᒹᓊᓗᓎᓕ");
			this.m_oCategoryPanel.Padding = new System.Windows.Forms.Padding(6);
			this.m_oCategoryPanel.Size = new System.Drawing.Size(200, 395);
			this.m_oCategoryPanel.TabIndex = 1;
			//
			// m_oPreferencesPageListBox
			//
			this.m_oPreferencesPageListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPreferencesPageListBox.FormattingEnabled = true;
			this.m_oPreferencesPageListBox.IntegralHeight = false;
			this.m_oPreferencesPageListBox.ItemHeight = 25;
			this.m_oPreferencesPageListBox.Location = new System.Drawing.Point(6, 6);
			this.m_oPreferencesPageListBox.Name = Demeanor.StringEncryptor.ᐁ("ᓖᓈᓘᒹᓛᓎᓏᓎᓛᓎᓗᓌᓎᓜᒹᓊᓐᓎᒵᓒᓜᓝᒫᓘᓡ");
			this.m_oPreferencesPageListBox.Size = new System.Drawing.Size(188, 383);
			this.m_oPreferencesPageListBox.TabIndex = 0;
			this.m_oPreferencesPageListBox.SelectedValueChanged += new System.EventHandler(this.ListBox_ValueChanged);
			//
			// PreferencesBase
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_oCancelButton;
			this.ClientSize = new System.Drawing.Size(622, 435);
			this.Controls.Add(this.m_oMainPanel);
			this.Controls.Add(this.m_oActionPanel);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject(Demeanor.StringEncryptor.ᐁ("ᒍᓝᓑᓒᓜᒗᒲᓌᓘᓗ"))));
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(640, 480);
			this.Name = Demeanor.StringEncryptor.ᐁ("ᒹᓛᓎᓏᓎᓛᓎᓗᓌᓎᓜ");
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Demeanor.StringEncryptor.ᐁ("ᒹᓛᓎᓏᓎᓛᓎᓗᓌᓎᓜ");
			this.Shown += new System.EventHandler(this.PreferencesBase_Shown);
			this.m_oActionPanel.ResumeLayout(false);
			this.m_oActionPanel.PerformLayout();
			this.m_oPreferencesContainerPanel.ResumeLayout(false);
			this.m_oMainPanel.ResumeLayout(false);
			this.m_oCategoryPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			
		}
	}
}
