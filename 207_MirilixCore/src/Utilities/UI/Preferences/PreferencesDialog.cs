/*
 * Runs a preferences dialog that lists caller-supplied IPreferencePage objects on the left and
 * shows the selected page's user control on the right. Pages must be filled before the dialog is
 * shown; the Shown handler builds the page controls, calls each page's OnSetup and reveals the
 * page at PageIndex. OK and Apply push changes of dirty pages through ApplyChanges, and Cancel
 * asks only the visible page whether the dialog may close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Preferences
{
    public partial class Preferences : Form, IPreferences
    {
        private IContainer components;

        public Preferences()
        {
            InitializeComponent();

            Pages = new List<IPreferencePage>();
            PageIndex = 0;
        }

        #region Public Members

        public string Title { get; set; }

        #endregion

        #region Private Members

        private int PageIndex { get; set; }

        #endregion

        public List<IPreferencePage> Pages { get; private set; }

        public Button PreferencesOKButton => m_oOKButton;

        public Button PreferencesCancelButton => m_oCancelButton;

        public Button PreferencesApplyButton => m_oApplyButton;

        public ListBox PreferencesPageListBox => m_oPreferencesPageListBox;

        #region Event Handlers

        private void PreferencesDialog_Shown(object sender, EventArgs e)
        {
            //	Design mode
            if (DesignMode)
            {
                return;
            }

            //	Validate Pages
            if (Pages.Count == 0)
            {
                // With no pages the dialog closes itself as cancelled after the message.
                MessageBox.Show("You require at least one page.",
                                "Insufficient Number of Pages", MessageBoxButtons.OK);
                DialogResult = DialogResult.Cancel;
                return;
            }

            //	Create user controls from IPreferencePages
            foreach (var current in Pages)
            {
                var userControl = current.GetUserControl();
                m_oPreferencesPanel.Controls.Add(userControl);
                userControl.Dock = DockStyle.Fill;
                userControl.AutoScroll = true;
                m_oPreferencesPageListBox.Items.Add(current.Title);
                userControl.Visible = false;
            }

            //	Refresh
            m_oPreferencesPageListBox.Refresh();

            //	Call the setup function of the pages
            foreach (var current in Pages)
            {
                // The page first shown gets only this call: selecting PageIndex afterwards matches
                // the stored index, so the list handler skips OnActivate and OnShow.
                current.OnSetup();
            }

            //	Reset the page index
            m_oPreferencesPageListBox.SelectedIndex = PageIndex;

            //	Show the first/current page
            Pages[PageIndex].GetUserControl().Visible = true;

            //	Disable the apply button
            m_oApplyButton.Enabled = false;
        }

        protected virtual bool ApplyChanges()
        {
            var index = 0;
            foreach (var current in Pages)
            {
                if (current.Dirty)
                {
                    // Pages are applied in list order; the first dirty page whose OnApply fails is
                    // selected, which switches to it through the list handler, and pages before it
                    // stay applied.
                    if (current.OnApply() == false)
                    {
                        m_oPreferencesPageListBox.SelectedIndex = index;
                        return false;
                    }
                }

                index++;
            }

            // Apply is disabled only after every dirty page applied.
            m_oApplyButton.Enabled = false;
            return true;
        }

        private void m_oOKButton_Click(object sender, EventArgs e)
        {
            if (ApplyChanges())
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void m_oCancelButton_Click(object sender, EventArgs e)
        {
            // The Cancel button's own DialogResult has already set the form's result to Cancel
            // before this runs, so setting None is what keeps the dialog open when the visible
            // page refuses.
            if (Pages[PageIndex].OnCancel())
            {
                DialogResult = DialogResult.Cancel;
            }
            else
            {
                DialogResult = DialogResult.None;
            }
        }

        private void m_oApplyButton_Click(object sender, EventArgs e)
        {
            ApplyChanges();
        }

        private void m_oPreferencesPageListBox_SelectedValueChanged(object sender, EventArgs e)
        {
            var lastPage = PageIndex;
            PageIndex = m_oPreferencesPageListBox.SelectedIndex;
            if (lastPage != PageIndex)
            {
                // The new page is shown before the old one is hidden, then the old page gets
                // OnHide and the new one OnActivate and OnShow.
                Pages[PageIndex].GetUserControl().Visible = true;
                Pages[lastPage].GetUserControl().Visible = false;
                Pages[lastPage].OnHide();
                Pages[PageIndex].OnActivate();
                Pages[PageIndex].OnShow();
            }
        }

        #endregion
    }
}
