/*
 * Lets the user pick or type a category from the first table of a template DataSet. Column 0 fills
 * the combo box, and column 1 is kept in a parallel list. On load, if no DataSet was assigned, it
 * reads the XML file named by Template, or by the preferred default template. OK adopts the list's
 * casing for a case-insensitive match. A new name goes into the first row whose two columns are
 * empty, or into an appended row, so a caller-supplied DataSet sees the addition. Category returns
 * the chosen name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Mirilix.Framework.Dependencies;
using Mirilix.Utilities;

namespace Mirilix.Framework.Tabs.PageSet
{
	public partial class DialogSelectCategory : Mirilix.Framework.Dialogs.Dialog
	{
        private string m_sCategory;
        private string m_sTemplateName;
        /// <summary>
        /// Assign before showing to skip loading the template file; after OK it may hold an extra
        /// or refilled row.
        /// </summary>
        public DataSet m_oDataset;
        private List<string> m_oFullNameList;

		public DialogSelectCategory()
		{
            m_sCategory = String.Empty;
            m_sTemplateName = String.Empty;
            m_oDataset = null;
            m_oFullNameList = new List<string>();

			InitializeComponent();
		}

		private void DialogSelectCategory_Load(object sender, EventArgs e)
		{
            this.buttonOK.Enabled = false;

            if (m_oDataset == null)
            {
                // Template must be set before Load runs for the override to apply; the ".xml"
                // suffix is added in both cases.
                string sTemplate = Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetCategoriesDefaultTemplate + ".xml";
                if (String.IsNullOrEmpty(m_sTemplateName) == false)
                    sTemplate = m_sTemplateName + ".xml";

                sTemplate = PageSetUtilities.GetTemplateFileName(sTemplate);

                m_oDataset = PageSetUtilities.XmlFileToDataSet(sTemplate);
            }

            string sFileName;
            string sFullName;
            // Both columns must hold strings for these casts. Rows where both are empty are
            // skipped, which keeps placeholder rows hidden for GetEmptyRow to reuse.
            foreach (DataRow dataRow in m_oDataset.Tables[0].Rows)
            {
                sFileName = (string)dataRow.ItemArray[0];
                sFullName = (string)dataRow.ItemArray[1]; 
                
                if(String.IsNullOrEmpty(sFileName) == false || String.IsNullOrEmpty(sFullName) == false)
                {
                    this.comboBoxCategory.Items.Add(sFileName);
                    m_oFullNameList.Add(sFullName);
                }
            }

            if (LocalizationUtil.IsInternational)
            {
                // Right-aligns Cancel with the combo box and places OK to its left, separated by
                // both buttons' margins.
                buttonCancel.Left = (comboBoxCategory.Right - buttonCancel.Width);
                buttonOK.Left = buttonCancel.Left - (buttonOK.Width + buttonOK.Margin.Right + buttonCancel.Margin.Left);

                int iW = buttonCancel.PreferredSize.Width;
                // Widens Cancel leftwards when localized text needs more room. Example: preferred
                // width 90, width 75 gives iDiff 15, so Left moves 15 left and OK is placed again.
                if (iW > buttonCancel.Width)
                {
                    int iDiff = iW - buttonCancel.Width;
                    buttonCancel.Width = iW;
                    buttonCancel.Left = (buttonCancel.Left - iDiff);

                    buttonOK.Left = buttonCancel.Left - (buttonOK.Width + buttonOK.Margin.Right + buttonCancel.Margin.Left);
                }
            }
		}

        /// <summary>
        /// Returns the first row whose two columns both equal String.Empty, or null when there is
        /// no such row or the table is empty.
        /// </summary>
        private DataRow GetEmptyRow()
        {
            if (m_oDataset.Tables[0].Rows.Count > 0)
            {
                DataRow emptyDataRow = null;
                foreach (DataRow dataRow in m_oDataset.Tables[0].Rows)
                {
                    if (String.Empty.Equals(dataRow.ItemArray[0]) && String.Empty.Equals(dataRow.ItemArray[1]))
                    {
                        emptyDataRow = dataRow;
                        break;
                    }
                }

                return emptyDataRow;
            }

            return null;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Check we have the correct case of the item in the list
            bool bFoundItem = true;
            // bFoundItem stays true only when no list item matches ignoring case. Example: typing
            // "walls" with item "Walls" sets m_sCategory to "Walls"; if several match, the last
            // one wins.
            m_sCategory = this.comboBoxCategory.Text;
            foreach (string sItemCategory in this.comboBoxCategory.Items)
            {
                if (sItemCategory.ToLower() == m_sCategory.ToLower())
                {
                    m_sCategory = sItemCategory;
                    bFoundItem = false;
                }
            }

            if (bFoundItem && String.IsNullOrEmpty(m_sCategory) == false)
            {
                DataRow newDataRow;

                DataRow emptyDataRow = GetEmptyRow();
                // Reuses a blank row and returns, so no new row is added in that case.
                if (emptyDataRow != null)
                {
                    emptyDataRow[0] = m_sCategory;
                    emptyDataRow[1] = m_sCategory;
                    return;
                }

                newDataRow = m_oDataset.Tables[0].NewRow();
                newDataRow[0] = m_sCategory;
                newDataRow[1] = m_sCategory;
                m_oDataset.Tables[0].Rows.Add(newDataRow);
            }
        }

        public string Category
        {
            get
            {
                return m_sCategory;
            }
        }

        public string Template
        {
            set
            {
                m_sTemplateName = value;
            }
        }

        private void DialogSelectCategory_FormClosing(object sender, EventArgs e)
        {
            m_sCategory = String.Empty;
        }

        /// <summary>
        /// Keeps OK disabled while the text is empty; Load disables it first because no text has
        /// been entered yet.
        /// </summary>
        private void comboBoxSelectCategory_TextChanged(object sender, EventArgs e)
        {
            this.buttonOK.Enabled = String.IsNullOrEmpty(this.comboBoxCategory.Text) == false;
        }
	}
}
