using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI.Wizard
{
    /// <summary>
    /// Summary description for Wizard.
    /// </summary>
    public class Wizard : Form, IWizard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Button m_oWizardCancelButton;

        private Button m_oWizardNextButton;

        private Button m_oWizardBackButton;

        private Panel m_oButtonPanel;

        private Label m_oHorzLabel;

        private Label m_oWizardPageNumLabel;

        protected Panel m_oWizardPagePanel;

        protected Panel m_oImagePanel;
        private string m_sTitle;
        /// <summary>
        /// This is the index into Pages of the page currently shown. It is only changed to an index
        /// whose page accepted OnActivate.
        /// </summary>
        private int m_iCurrentIndex = 0;
        private List<IWizardPage> m_oPages;

        /// <summary>
        /// Method constructs a Wizard and 
        /// initializes a IWizardPage List for the wizard.
        /// </summary>
        public Wizard()
        {
            InitializeComponent();

            Pages = new List<IWizardPage>();
        }

        /// <summary>
        /// Method gets and sets the title of the wizard
        /// </summary>
        /// <value>Title</value>
        public string Title
        {
            get { return m_sTitle; }
            set { m_sTitle = value; }
        }

        /// <summary>
        /// Method gets and sets the current index for which wizard page 
        /// should be currently be shown.
        /// </summary>
        /// <value>Current Index</value>
        private int CurrentIndex
        {
            get { return m_iCurrentIndex; }
            set { m_iCurrentIndex = value; }
        }

        /// <summary>
        /// Method gets and sets the list of current IWizardPages
        /// for this wizard
        /// </summary>
        /// <value>Wizard pages for this wizard</value>
        public List<IWizardPage> Pages
        {
            get { return m_oPages; }
            private set { m_oPages = value; }
        }

        /// <summary>
        /// Method gets the back button for the wizard.
        /// </summary>
        /// <value>Wizard Back button</value>
        public Button WizardBackButton
        {
            get { return m_oWizardBackButton; }
        }

        /// <summary>
        /// Method gets the next button for the wizard.
        /// </summary>
        /// <value>Wizard Next button</value>
        public Button WizardNextButton
        {
            get { return m_oWizardNextButton; }
        }

        /// <summary>
        /// Method gets the cancel button for the wizard.
        /// </summary>
        /// <value>Wizard Cancel button</value>
        public Button WizardCancelButton
        {
            get { return m_oWizardCancelButton; }
        }

        /// <summary>
        /// Method gets the image panel for the wizard
        /// </summary>
        /// <value>m_oImagePanel</value>
        public Panel WizardImagePanel
        {
            get { return m_oImagePanel; }
        }

        /// <summary>
        /// Method gets the page panel for the wizard
        /// </summary>
        /// <value>m_oWizardPagePanel</value>
        public Panel WizardPagePanel
        {
            get { return m_oWizardPagePanel; }
        }

        /// <summary>
        /// Method returns if on first page
        /// </summary>
        /// <returns>if current page is first of wizard</returns>
        private bool IsOnFirstPage()
        {
            return CurrentIndex == 0;
        }

        /// <summary>
        /// Method returns if on last page
        /// </summary>
        /// <returns>if current page is last of wizard</returns>
        private bool IsOnLastPage()
        {
            return CurrentIndex == Pages.Count - 1;
        }

        /// <summary>
        /// Method returns if on middle pages
        /// </summary>
        /// <returns>if current page is not first or last page</returns>
        private bool IsOnMiddlePage()
        {
            return 0 < CurrentIndex && CurrentIndex < Pages.Count - 1;
        }

        /// <summary>
        /// Method shows the current page of the wizard for the current
        /// CurrentIndex
        /// </summary>
        private void ShowCurrentPage()
        {
            // Layout is suspended while visibility and button states change, so the form is laid
            // out once instead of once per change.
            SuspendLayout();

            // navigate to this page
            Pages[CurrentIndex].GetControl().Visible = true;

            // make all others invisible
            foreach (IWizardPage p in Pages)
            {
                if (p != Pages[CurrentIndex])
                {
                    p.GetControl().Visible = false;
                }
            }

            // update things if we're on certain pages
            if (IsOnFirstPage())
            {
                WizardBackButton.Enabled = false;
                WizardNextButton.Text = L.t.Next; // "Next >";
                WizardNextButton.Refresh();
            }
            if (IsOnMiddlePage())
            {
                WizardBackButton.Enabled = true;
                WizardNextButton.Text = L.t.Next; // "Next >";
                WizardNextButton.Refresh();
            }
            // This is a second check for the last page, separate from the middle-page check. With
            // a single page, the first and last page are the same, so Back stays disabled.
            if (!IsOnFirstPage() && IsOnLastPage())
            {
                WizardBackButton.Enabled = true;
            }
            // This block comes after the first-page block, so on a one-page wizard the Next button
            // text ends as Finish rather than Next.
            if (IsOnLastPage())
            {
                WizardNextButton.Text = L.t.Finish; // "Finish";
                WizardNextButton.Refresh();
            }

            // update title & body text with current title
            Text = string.Format(CultureInfo.CurrentCulture, L.t.TitleAndPage,
                Title, Pages[CurrentIndex].Title);
            ResumeLayout();

            // call the page that we are beginning to show it
            Pages[CurrentIndex].OnShow();

            // update the step counter
            m_oWizardPageNumLabel.Text = string.Format(CultureInfo.CurrentCulture, L.t.StepNOfN, (CurrentIndex + 1), Pages.Count);
            m_oWizardPageNumLabel.Refresh();
        }

        /// <summary>
        /// Method handles back button clicked
        /// </summary>
        /// <param name="sender">Back button as object</param>
        /// <param name="e">EventArgs are empty</param>
        private void WizardBackButton_Click(object sender, EventArgs e)
        {
            int iOriginalIndex = CurrentIndex;

            // see about going back
            if (Pages[iOriginalIndex].OnBack())
            {
                // tell the page we are deactivating, so it can clean up
                Pages[iOriginalIndex].OnDeactivate();

                // back until we find a page that activates - or run out
                for (int i = iOriginalIndex; (i -= 1) >= 0; )
                {
                    if (Pages[i].OnActivate())
                    {
                        CurrentIndex = i;
                        ShowCurrentPage();
                        return;
                    }
                }

                // didn't find another page to switch to, so go back in
                Pages[iOriginalIndex].OnActivate();
            }
        }

        /// <summary>
        /// Method handles the next button click
        /// </summary>
        /// <param name="sender">Next button as object</param>
        /// <param name="e">EventArgs are empty</param>
        private void WizardNextButton_Click(object sender, EventArgs e)
        {
            int iOriginalIndex = CurrentIndex;

            // see about going forward
            if (Pages[iOriginalIndex].OnNext())
            {
                // have OnNext return true only on a Finish.
                if (IsOnLastPage())
                {
                    DialogResult = DialogResult.OK;
                    return;
                }

                // tell the page we are deactivating
                Pages[iOriginalIndex].OnDeactivate();

                // fwd until we find a page that activates - or run out
                for (int i = iOriginalIndex; (i += 1) < Pages.Count; )
                {
                    if (Pages[i].OnActivate())
                    {
                        CurrentIndex = i;
                        ShowCurrentPage();
                        return;
                    }
                }

                // didn't find another page to switch to, so stay here
                Pages[iOriginalIndex].OnActivate();
            }
        }

        /// <summary>
        /// Method handles the cancel button clicked
        /// </summary>
        /// <param name="sender">Cancel button as object</param>
        /// <param name="e">EventArgs are empty</param>
        private void WizardCancelButton_Click(object sender, EventArgs e)
        {
            // let the page do it's thing, and go ahead if we should
            if (Pages[CurrentIndex].OnCancel())
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Method handlers the onload of the wizard.
        /// </summary>
        /// <param name="sender">Wizard as form object</param>
        /// <param name="e">Empty EventArgs</param>
        private void Wizard_Shown(object sender, EventArgs e)
        {
            // In the designer there are no pages to load, so all page handling is skipped.
            if (DesignMode)
            {
                return;
            }

            // make sure we have pages before starting
            if (Pages.Count == 0)
            {
                MessageBox.Show(L.t.DesignerError, L.t.ProgramError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
                return;
            }

            // add all child pages to the wizard
            foreach (IWizardPage p in Pages)
            {
                // Every page control is added to the panel before any OnSetup runs, so a page's
                // setup can count on its control already being parented.
                m_oWizardPagePanel.Controls.Add((Control)(p.GetControl()));
            }

            foreach (IWizardPage p in Pages)
            {
                p.OnSetup();
            }

            // show the first page
            Pages[0].OnActivate();
            ShowCurrentPage();
        }

        /// <summary>
        /// Method handles the Wizard closing event
        /// </summary>
        /// <param name="sender">Wizard as object</param>
        /// <param name="e">FormClosingEventArgs object</param>
        private void Wizard_Closing(object sender, FormClosingEventArgs e)
        {
            // ask to close if no dialog result has been set
            if (DialogResult == DialogResult.None)
            {
                if (!Pages[CurrentIndex].OnCancel())
                {
                    e.Cancel = true;
                    // The close has been refused, so DialogResult is reset to None to keep the
                    // form open with no result.
                    DialogResult = DialogResult.None;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
            // Teardown runs only when the close goes ahead, and it runs for every page, including
            // pages that were never shown.
            if (!e.Cancel)
            {
                foreach (IWizardPage p in Pages)
                {
                    p.OnTeardown();
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Wizard));
            this.m_oWizardPagePanel = new System.Windows.Forms.Panel();
            this.m_oWizardCancelButton = new System.Windows.Forms.Button();
            this.m_oWizardNextButton = new System.Windows.Forms.Button();
            this.m_oWizardBackButton = new System.Windows.Forms.Button();
            this.m_oButtonPanel = new System.Windows.Forms.Panel();
            this.m_oWizardPageNumLabel = new System.Windows.Forms.Label();
            this.m_oHorzLabel = new System.Windows.Forms.Label();
            this.m_oImagePanel = new System.Windows.Forms.Panel();
            this.m_oButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oWizardPagePanel
            // 
            this.m_oWizardPagePanel.AutoScroll = true;
            this.m_oWizardPagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oWizardPagePanel.Location = new System.Drawing.Point(200, 0);
            this.m_oWizardPagePanel.Name = "m_oWizardPagePanel";
            this.m_oWizardPagePanel.Size = new System.Drawing.Size(550, 387);
            this.m_oWizardPagePanel.TabIndex = 1;
            // 
            // m_oWizardCancelButton
            // 
            this.m_oWizardCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_oWizardCancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.m_oWizardCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_oWizardCancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_oWizardCancelButton.Location = new System.Drawing.Point(641, 11);
            this.m_oWizardCancelButton.Name = "m_oWizardCancelButton";
            this.m_oWizardCancelButton.Size = new System.Drawing.Size(100, 28);
            this.m_oWizardCancelButton.TabIndex = 999;
            this.m_oWizardCancelButton.Text = "&Cancel";
            this.m_oWizardCancelButton.UseVisualStyleBackColor = false;
            this.m_oWizardCancelButton.Click += new System.EventHandler(this.WizardCancelButton_Click);
            // 
            // m_oWizardNextButton
            // 
            this.m_oWizardNextButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_oWizardNextButton.BackColor = System.Drawing.SystemColors.Control;
            this.m_oWizardNextButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_oWizardNextButton.Location = new System.Drawing.Point(526, 11);
            this.m_oWizardNextButton.Name = "m_oWizardNextButton";
            this.m_oWizardNextButton.Size = new System.Drawing.Size(100, 28);
            this.m_oWizardNextButton.TabIndex = 998;
            this.m_oWizardNextButton.Text = "&Next >";
            this.m_oWizardNextButton.UseVisualStyleBackColor = false;
            this.m_oWizardNextButton.Click += new System.EventHandler(this.WizardNextButton_Click);
            // 
            // m_oWizardBackButton
            // 
            this.m_oWizardBackButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_oWizardBackButton.BackColor = System.Drawing.SystemColors.Control;
            this.m_oWizardBackButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_oWizardBackButton.Location = new System.Drawing.Point(420, 11);
            this.m_oWizardBackButton.Name = "m_oWizardBackButton";
            this.m_oWizardBackButton.Size = new System.Drawing.Size(100, 28);
            this.m_oWizardBackButton.TabIndex = 1000;
            this.m_oWizardBackButton.Text = "< &Back";
            this.m_oWizardBackButton.UseVisualStyleBackColor = false;
            this.m_oWizardBackButton.Click += new System.EventHandler(this.WizardBackButton_Click);
            // 
            // m_oButtonPanel
            // 
            this.m_oButtonPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_oButtonPanel.Controls.Add(this.m_oWizardPageNumLabel);
            this.m_oButtonPanel.Controls.Add(this.m_oHorzLabel);
            this.m_oButtonPanel.Controls.Add(this.m_oWizardBackButton);
            this.m_oButtonPanel.Controls.Add(this.m_oWizardNextButton);
            this.m_oButtonPanel.Controls.Add(this.m_oWizardCancelButton);
            this.m_oButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_oButtonPanel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_oButtonPanel.Location = new System.Drawing.Point(0, 387);
            this.m_oButtonPanel.Name = "m_oButtonPanel";
            this.m_oButtonPanel.Padding = new System.Windows.Forms.Padding(2, 2, 1, 2);
            this.m_oButtonPanel.Size = new System.Drawing.Size(750, 48);
            this.m_oButtonPanel.TabIndex = 0;
            // 
            // m_oWizardPageNumLabel
            // 
            this.m_oWizardPageNumLabel.AutoSize = true;
            this.m_oWizardPageNumLabel.Location = new System.Drawing.Point(12, 17);
            this.m_oWizardPageNumLabel.Name = "m_oWizardPageNumLabel";
            this.m_oWizardPageNumLabel.Size = new System.Drawing.Size(12, 17);
            this.m_oWizardPageNumLabel.TabIndex = 1002;
            this.m_oWizardPageNumLabel.Text = "1";
            this.m_oWizardPageNumLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oHorzLabel
            // 
            this.m_oHorzLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oHorzLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oHorzLabel.Location = new System.Drawing.Point(2, 2);
            this.m_oHorzLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.m_oHorzLabel.Name = "m_oHorzLabel";
            this.m_oHorzLabel.Size = new System.Drawing.Size(747, 2);
            this.m_oHorzLabel.TabIndex = 1001;
            // 
            // m_oImagePanel
            // 
            this.m_oImagePanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_oImagePanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_oImagePanel.Location = new System.Drawing.Point(0, 0);
            this.m_oImagePanel.Name = "m_oImagePanel";
            this.m_oImagePanel.Padding = new System.Windows.Forms.Padding(3);
            this.m_oImagePanel.Size = new System.Drawing.Size(200, 387);
            this.m_oImagePanel.TabIndex = 2;
            // 
            // Wizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_oWizardCancelButton;
            // Setting CancelButton turns the button's DialogResult into Cancel; None leaves the
            // result to the Click handler, which sets it only when the page agrees.
            this.m_oWizardCancelButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ClientSize = new System.Drawing.Size(750, 435);
            this.Controls.Add(this.m_oWizardPagePanel);
            this.Controls.Add(this.m_oImagePanel);
            this.Controls.Add(this.m_oButtonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Wizard";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Wizard";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Wizard_Closing);
            this.Shown += new System.EventHandler(this.Wizard_Shown);
            this.m_oButtonPanel.ResumeLayout(false);
            this.m_oButtonPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
