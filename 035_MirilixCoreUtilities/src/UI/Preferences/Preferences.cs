#region Imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Mirilix.Core.Utilities.UI.Preferences
{
    /// <summary>
    /// Dialog that hosts IPreferencePage pages. Each page gets one list box entry and one user
    /// control docked into the shared panel, and only the selected page's control is visible. List
    /// entries are added in Pages order, so a list index is also a Pages index.
    /// </summary>
    public class Preferences : Form, IPreferences
    {
        public Preferences()
        {
            InitializeComponent();

            this.Pages    = new List<IPreferencePage>();
            // The first page is the one shown on opening. After that, the selection handler keeps
            // this in step with the list box.
            this.PageIndex = 0;
        }

        #region Properties
        public string Title { get; set; }
        private int PageIndex { get; set; }

        public List<IPreferencePage> Pages { get; private set; }

        //
        // These are access properties to the dialog's buttons.
        //
        public Button PreferencesOKButton       { get { return this.m_oOKButton; } }
        public Button PreferencesCancelButton   { get { return this.m_oCancelButton; } }
        public Button PreferencesApplyButton    { get { return this.m_oApplyButton; } }
        public ListBox PreferencesPageListBox   { get { return this.m_oPreferencesPageListBox; } }
        #endregion

        #region EventHandlers
        private void PreferencesDialog_Shown( object sender, EventArgs e )
        {
            // The Shown handler returns early under the designer, so no pages are set up while the
            // form is being edited.
            if( this.DesignMode == true )
            {
                return;
            }

            //
            // Make sure we have at least one page to add. If we do not have atlest a single page,
            // then we will terminate execution of the dialog.
            // These checks are required because when we are adding pages, we assume pages exist.
            //
            if( this.Pages.Count == 0 )
            {
                //
                // We do not have any pages to work with.
                //
                String sTitle = "Insufficient Number of Pages";
                String sMessage = "You require at least one page.";
                MessageBox.Show( sMessage, sTitle, MessageBoxButtons.OK );

                //
                // Terminate the dialog. The user must check his/her code.
                //
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                // Returning here skips all page setup. Setting DialogResult on a modal dialog
                // closes it.
                return;
            }

            //
            // Setup all the pages.
            //
            foreach( IPreferencePage oPage in this.Pages )
            {
                //
                // Add the page's UserControl to the panel.
                //
                UserControl oUserControl = oPage.GetUserControl();

                // Every page fills the same panel, so they sit on top of each other. Each one is
                // hidden below until it is selected.
                m_oPreferencesPanel.Controls.Add( oUserControl );
                oUserControl.Dock = DockStyle.Fill;
                oUserControl.AutoScroll = true;

                //
                // Every page gets a category entry in the Category Listbox.
                //
                m_oPreferencesPageListBox.Items.Add( oPage.Title );
                oUserControl.Visible = false;
            }

            //
            // Afte we're done adding pages and setting up, we can refresh the category list box.
            //
            m_oPreferencesPageListBox.Refresh();

            //
            // Each page is sent an OnSetup event.  This event allows the page to do various things.
            //
            foreach( IPreferencePage oPage in this.Pages )
            {
                // OnSetup runs only after every page's control is in the panel and every title is
                // listed.
                oPage.OnSetup();
            }

            //
            // Set the initial page to PageIndex as the default index, which may or may not be zero.
            //
            m_oPreferencesPageListBox.SelectedIndex     = this.PageIndex;
            // The selection handler only acts when the index changes. Setting it to the current
            // PageIndex does nothing, so the first page is made visible here. It gets no
            // OnActivate or OnShow.
            Pages[ this.PageIndex ].GetUserControl().Visible
                                                        = true;

            //
            // Disable the apply button since initial setting up of the dialog is regarded as setting the values to initial defaults.
            //
            m_oApplyButton.Enabled = false;
        }

        /// <summary>
        /// Pages are applied in list order. The first dirty page whose OnApply returns false stops
        /// the loop: pages before it stay applied, pages after it are not tried, and the Apply
        /// button stays enabled.
        /// </summary>
        protected virtual bool ApplyChanges()
        {
            int nPageIndex = 0;

            foreach( IPreferencePage oPage in this.Pages )
            {
                //
                // If the page is dirty, that means the user has changed some settings but
                // has not saved them to the server or local storage. The apply event should
                // write those changes to server or local storage.
                //
                if( ( oPage.Dirty == true ) && ( oPage.OnApply() == false ) )
                {
                    //
                    // The apply event failed. Switch the viewer to that page.
                    //
                    m_oPreferencesPageListBox.SelectedIndex = nPageIndex;

                    //
                    // Exit the function.
                    //
                    return false;
                }

                // The counter tracks the list box position of the page being tested.
                nPageIndex += 1;
            }

            //
            // Disable the apply button, since we've applied changes and the next step would be either OK or Cancel.
            //
            m_oApplyButton.Enabled = false;

            return true;
        }

        /// <summary>
        /// The dialog closes only if every dirty page applied. Otherwise it stays open on the
        /// failing page.
        /// </summary>
        private void m_oOKButton_Click( object sender, EventArgs e )
        {
            //
            // First, we apply changes to the pages, then return OK.  Returning OK  will close the window.
            //
            if( this.ApplyChanges() == true )
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Only the current page is asked. The button's own DialogResult is Cancel and it is the
        /// form's CancelButton, so DialogResult must be reset to None to keep the dialog open when
        /// the page refuses.
        /// </summary>
        private void m_oCancelButton_Click( object sender, EventArgs e )
        {
            //
            // Ask the current page to cancel; close the window only if it agrees.
            //
            if( this.Pages[ this.PageIndex ].OnCancel() == true )
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                this.DialogResult = DialogResult.None;
            }
        }

        private void m_oApplyButton_Click( object sender, EventArgs e )
        {
            // The result is ignored here. On failure the failing page is already selected.
            this.ApplyChanges();
        }

        private void m_oPreferencesPageListBox_SelectedValueChanged( object sender, EventArgs e )
        {
            // Order on a change: show the new page, hide the old one, send OnHide to the old page,
            // then OnActivate and OnShow to the new one.
            int nOldIndex = this.PageIndex;
            this.PageIndex = m_oPreferencesPageListBox.SelectedIndex;

            if( nOldIndex != this.PageIndex )
            {
                //
                // Show the panel for the newly selected category. This is a CONFIGURABLE list of panels.
                //
                this.Pages[ this.PageIndex ].GetUserControl().Visible = true;

                //
                // Deactivate the old panel.
                //
                this.Pages[ nOldIndex ].GetUserControl().Visible = false;

                //
                // Send the deactivate event to the page.
                //
                this.Pages[ nOldIndex ].OnHide();

                //
                // Send the activate event to the new panel.
                //
                this.Pages[ this.PageIndex ].OnActivate();

                //
                // Send the show event to the new page.
                //
                this.Pages[ this.PageIndex ].OnShow();
            }
        }
        #endregion

        #region Dispose

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( this.components != null ) )
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new
                System.ComponentModel.ComponentResourceManager( typeof( Preferences ) );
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
            this.m_oActionPanel.Name = "m_oActionPanel";
            this.m_oActionPanel.Padding = new System.Windows.Forms.Padding(2, 0, 1, 0);
            this.m_oActionPanel.Size = new System.Drawing.Size(622, 40);
            this.m_oActionPanel.TabIndex = 0;
            // 
            // m_oSeparatorLabel
            // 
            this.m_oSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oSeparatorLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oSeparatorLabel.Location = new System.Drawing.Point(2, 0);
            this.m_oSeparatorLabel.Name = "m_oSeparatorLabel";
            this.m_oSeparatorLabel.Size = new System.Drawing.Size(619, 2);
            this.m_oSeparatorLabel.TabIndex = 3;
            // 
            // m_oOKButton
            // 
            this.m_oOKButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_oOKButton.AutoSize = true;
            this.m_oOKButton.Location = new System.Drawing.Point(460, 6);
            this.m_oOKButton.Name = "m_oOKButton";
            this.m_oOKButton.Size = new System.Drawing.Size(75, 28);
            this.m_oOKButton.TabIndex = 2;
            this.m_oOKButton.Text = "&OK";
            this.m_oOKButton.UseVisualStyleBackColor = true;
            this.m_oOKButton.Click += new System.EventHandler(this.m_oOKButton_Click);
            // 
            // m_oCancelButton
            // 
            this.m_oCancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_oCancelButton.AutoSize = true;
            this.m_oCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_oCancelButton.Location = new System.Drawing.Point(541, 6);
            this.m_oCancelButton.Name = "m_oCancelButton";
            this.m_oCancelButton.Size = new System.Drawing.Size(75, 28);
            this.m_oCancelButton.TabIndex = 1;
            this.m_oCancelButton.Text = "&Cancel";
            this.m_oCancelButton.UseVisualStyleBackColor = true;
            this.m_oCancelButton.Click += new System.EventHandler(this.m_oCancelButton_Click);
            // 
            // m_oApplyButton
            // 
            this.m_oApplyButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_oApplyButton.AutoSize = true;
            this.m_oApplyButton.Location = new System.Drawing.Point(379, 6);
            this.m_oApplyButton.Name = "m_oApplyButton";
            this.m_oApplyButton.Size = new System.Drawing.Size(75, 28);
            this.m_oApplyButton.TabIndex = 0;
            this.m_oApplyButton.Text = "&Apply";
            this.m_oApplyButton.UseVisualStyleBackColor = true;
            this.m_oApplyButton.Click += new System.EventHandler(this.m_oApplyButton_Click);
            // 
            // m_oPreferencesContainerPanel
            // 
            this.m_oPreferencesContainerPanel.Controls.Add(this.m_oPreferencesPanel);
            this.m_oPreferencesContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPreferencesContainerPanel.Location = new System.Drawing.Point(200, 0);
            this.m_oPreferencesContainerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_oPreferencesContainerPanel.Name = "m_oPreferencesContainerPanel";
            this.m_oPreferencesContainerPanel.Padding = new System.Windows.Forms.Padding(6);
            this.m_oPreferencesContainerPanel.Size = new System.Drawing.Size(422, 395);
            this.m_oPreferencesContainerPanel.TabIndex = 2;
            // 
            // m_oPreferencesPanel
            // 
            this.m_oPreferencesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPreferencesPanel.Location = new System.Drawing.Point(6, 6);
            this.m_oPreferencesPanel.Name = "m_oPreferencesPanel";
            this.m_oPreferencesPanel.Size = new System.Drawing.Size(410, 383);
            this.m_oPreferencesPanel.TabIndex = 0;
            // 
            // m_oMainPanel
            // 
            this.m_oMainPanel.Controls.Add(this.m_oPreferencesContainerPanel);
            this.m_oMainPanel.Controls.Add(this.m_oCategoryPanel);
            this.m_oMainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oMainPanel.Location = new System.Drawing.Point(0, 0);
            this.m_oMainPanel.Name = "m_oMainPanel";
            this.m_oMainPanel.Size = new System.Drawing.Size(622, 395);
            this.m_oMainPanel.TabIndex = 3;
            // 
            // m_oCategoryPanel
            // 
            this.m_oCategoryPanel.Controls.Add(this.m_oPreferencesPageListBox);
            this.m_oCategoryPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_oCategoryPanel.Location = new System.Drawing.Point(0, 0);
            this.m_oCategoryPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_oCategoryPanel.Name = "m_oCategoryPanel";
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
            this.m_oPreferencesPageListBox.Name = "m_oPreferencesPageListBox";
            this.m_oPreferencesPageListBox.Size = new System.Drawing.Size(188, 383);
            this.m_oPreferencesPageListBox.TabIndex = 0;
            this.m_oPreferencesPageListBox.SelectedValueChanged += new System.EventHandler(this.m_oPreferencesPageListBox_SelectedValueChanged);
            // 
            // Preferences
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_oCancelButton;
            this.ClientSize = new System.Drawing.Size(622, 435);
            this.Controls.Add(this.m_oMainPanel);
            this.Controls.Add(this.m_oActionPanel);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "Preferences";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Preferences";
            this.Shown += new System.EventHandler(this.PreferencesDialog_Shown);
            this.m_oActionPanel.ResumeLayout(false);
            this.m_oActionPanel.PerformLayout();
            this.m_oPreferencesContainerPanel.ResumeLayout(false);
            this.m_oMainPanel.ResumeLayout(false);
            this.m_oCategoryPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region GUI Elements
        //
        // Dialog Panels.
        //
        protected System.Windows.Forms.Panel m_oActionPanel;
        protected System.Windows.Forms.Panel m_oMainPanel;
        protected System.Windows.Forms.Panel m_oPreferencesPanel;

        //
        // Dialog Buttons.
        //
        protected System.Windows.Forms.Button m_oOKButton;
        protected System.Windows.Forms.Button m_oCancelButton;
        protected System.Windows.Forms.Button m_oApplyButton;

        //
        // Dialog Container Elements that hold other Dialog Elements.
        //
        protected System.Windows.Forms.Panel m_oPreferencesContainerPanel;
        protected System.Windows.Forms.Label m_oSeparatorLabel;
        protected System.Windows.Forms.Panel m_oCategoryPanel;
        protected System.Windows.Forms.ListBox m_oPreferencesPageListBox;
        #endregion


    }
}
