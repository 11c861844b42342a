/*
 * Lets the user choose a template from a list filled by PageSetUtilities, with the preferred
 * default preselected. Template yields that default unless OK or Skip changes it. OK maps the
 * selected display name back to a template name, and Skip sets an empty string. The Templates
 * button opens DialogCategories and, on OK, refills the list and selects the template it reports.
 */
using System;
using System.Windows.Forms;

using Mirilix.Framework.Dependencies;

namespace Mirilix.Framework.Tabs.PageSet
{
	public partial class DialogSelectTemplate : Mirilix.Framework.Dialogs.Dialog
	{
        private string m_sTemplateName;

        public DialogSelectTemplate()
        {
            m_sTemplateName = Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetCategoriesDefaultTemplate;

            InitializeComponent();

            PageSetUtilities.AddTemplatesToComboBox(comboBoxTemplate);

            comboBoxTemplate.SelectedItem = PageSetUtilities.GetDisplayTemplateName(m_sTemplateName);
        }

        private void buttonTemplates_Click(object sender, EventArgs e)
        {
            DialogCategories dlg = new DialogCategories();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The list is cleared first because AddTemplatesToComboBox is called again; the
                // template dialog is disposed whatever result it returned.
                comboBoxTemplate.Items.Clear();
                PageSetUtilities.AddTemplatesToComboBox(comboBoxTemplate);
                comboBoxTemplate.SelectedItem = PageSetUtilities.GetDisplayTemplateName(dlg.TemplateName);
            }
            dlg.Dispose();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Converts the display text back with GetTemplateName.
            string sDisplayName = (string)comboBoxTemplate.SelectedItem;
            m_sTemplateName = PageSetUtilities.GetTemplateName(sDisplayName);
        }

		public string Template
		{
			get
			{
				return m_sTemplateName;
			}
		}

        public string ButtonSkipText
        {
            set
            {
                this.buttonSkip.Text = value;
            }
        }

        private void buttonSkip_Click(object sender, EventArgs e)
        {
            m_sTemplateName = String.Empty;
        }
	}
}
