/*
 * Lets the user choose how plot entries are named (file name only, file name plus layout name
 * joined by a delimiter, or layout name only) and whether they are sorted alphabetically. The
 * caller sets the public fields before showing the dialog. The Load handler copies them into the
 * controls, and the OK handler copies the controls back. Cancel leaves the fields as set.
 */
using System;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace Mirilix.Tab
{
    public partial class WhatToPlotForm : Form
    {
        /// <summary>
        /// Defaults to file-name-only so one radio button ends up checked if the caller sets no
        /// flag.
        /// </summary>
        public bool m_bFileNameOnly = true;
        public bool m_bAppendLayoutName;
        public bool m_bLayoutNameOnly;
        public bool m_bAlphabeticalOrder;
        public string m_sDelimiter;

        public WhatToPlotForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent so translated captions replace the ones applied from
            // resources.
            LocalizeTextContent();
        }

        private void WhatToPlotForm_Load(object sender, EventArgs e)
        {
            // The three radio buttons share one group box, so checking one clears the others; if
            // several flags are true, the last one assigned here wins.
            radioButtonFileNameOnly.Checked = m_bFileNameOnly;
            radioButtonAppendLayoutName.Checked = m_bAppendLayoutName;
            radioButtonLayoutNameOnly.Checked = m_bLayoutNameOnly;
            textBoxDelimiter.Text = m_sDelimiter;
            checkBoxAlphabeticalOrder.Checked = m_bAlphabeticalOrder;
            // Set directly because CheckedChanged does not fire when the append option stays
            // unchecked.
            labelDelimiter.Enabled = radioButtonAppendLayoutName.Checked;
            textBoxDelimiter.Enabled = radioButtonAppendLayoutName.Checked;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // buttonOK's DialogResult closes the form after this handler returns.
            m_bFileNameOnly = radioButtonFileNameOnly.Checked;
            m_bAppendLayoutName = radioButtonAppendLayoutName.Checked;
            m_bLayoutNameOnly = radioButtonLayoutNameOnly.Checked;
            m_bAlphabeticalOrder = checkBoxAlphabeticalOrder.Checked;
            m_sDelimiter = textBoxDelimiter.Text;
        }

        private void radioButtonAppendLayoutName_CheckedChanged(object sender, EventArgs e)
        {
            labelDelimiter.Enabled = radioButtonAppendLayoutName.Checked;
            textBoxDelimiter.Enabled = radioButtonAppendLayoutName.Checked;
        }

        private void LocalizeTextContent()
        {
            this.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Text_WhatToPlotForm;
            checkBoxAlphabeticalOrder.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxAlphabeticalOrder;
            groupBoxLayoutName.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxLayoutName;
            labelDelimiter.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelDelimiter;
            radioButtonAppendLayoutName.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonAppendLayoutName;
            radioButtonFileNameOnly.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonFileNameOnly;
            radioButtonLayoutNameOnly.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonLayoutNameOnly;
            buttonCancel.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCancel;
            buttonOK.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.StrOK;
        }
    }
}
