/*
 * Lets the user order and tick two startup actions, home pages and a blank PDF, in a checkable
 * list, plus two recent-file options, and stores them in APreferences.Keg. The order is persisted
 * as StartupPositions: StartupSelection turns a stored position into the row for each action, and
 * ComputeStartupPosition turns the rows back into a position on save. The up and down buttons move
 * the selected row, and UpdateButtons enables them from the selection on each list click. In
 * reader mode, chosen in the constructor, the blank-PDF row and both buttons are removed, and only
 * the home-pages row is loaded and saved.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework.Dialogs.Preferences.Panels;
using Mirilix.Windows.UI;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Util;

namespace Mirilix.Windows.Dialogs.Preferences
{
    /// <summary>
    /// This class represents the preference pane for the Startup section in the Preferences.
    /// </summary>
    public partial class PreferencePanelStartup : APreferencePanel
    {
        /// <summary>
        /// Set once in the constructor; the load and save methods branch on it to handle the
        /// one-row reader list.
        /// </summary>
        private bool m_isReader = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public PreferencePanelStartup()
        {
            InitializeComponent();

            m_isReader = false;

            // With no application object the panel stays in full mode.
            if (Revu.Application != null)
            {
                m_isReader = Revu.Application.Reader;
            }

            if (m_isReader)
            {
                // Row 1 of the two designer rows is dropped, so LoadSettings and SaveSettings then
                // touch only row 0.
                listViewStartup.Items.RemoveAt(1);
                buttonStartupUp.Visible = false;
                buttonStartupDown.Visible = false;
            }
        }

        private void buttonStartupUp_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selectedItemCollection = listViewStartup.SelectedItems;
            if (selectedItemCollection != null && selectedItemCollection.Count > 0)
            {
                // Only the first selected row moves. Removing and reinserting the same
                // ListViewItem keeps its text and check state; the index check also stops a button
                // left enabled after an earlier move, since the buttons are refreshed only on list
                // clicks.
                int index = selectedItemCollection[0].Index;
                if (index > 0)
                {
                    ListViewItem item = listViewStartup.Items[index];
                    listViewStartup.Items.Remove(item);
                    listViewStartup.Items.Insert(--index, item);
                }
            }

            listViewStartup.Focus();
        }

        private void buttonStartupDown_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selectedItemCollection = listViewStartup.SelectedItems;
            if (selectedItemCollection != null && selectedItemCollection.Count > 0)
            {
                int index = selectedItemCollection[0].Index;
                // Mirror of the up move: the last row cannot move further down.
                if (index < listViewStartup.Items.Count - 1)
                {
                    ListViewItem item = listViewStartup.Items[index];
                    listViewStartup.Items.Remove(item);
                    listViewStartup.Items.Insert(++index, item);
                }
            }

            listViewStartup.Focus();
        }

        private void listViewStartup_Click(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        private void UpdateButtons()
        {
            // -1 stands for no selection and disables both buttons. With two rows, row 0 enables
            // only Down and row 1 only Up.
            int index = -1;
            ListView.SelectedListViewItemCollection selectedItemCollection = listViewStartup.SelectedItems;
            if (selectedItemCollection != null && selectedItemCollection.Count > 0)
            {
                index = selectedItemCollection[0].Index;
            }

            buttonStartupUp.Enabled = (index > 0);
            buttonStartupDown.Enabled = (index > -1 && index < listViewStartup.Items.Count - 1);
        }

        private void PreferencePanelStartup_Load(object sender, EventArgs e)
        {
            FormsUtil.LayoutVerticalButtons(listViewStartup, new Button[] { buttonStartupUp, buttonStartupDown });
        }

        #region APreferencePanel Overrides

        /// <summary>
        /// Gets the category of this panel.
        /// </summary>
        /// <value>The category of this panel.</value>
        public override string Category
        {
            get
            {
                return Properties.Resources.StrPreferencePanelStartup;
            }
        }

        /// <summary>
        /// Gets an alpha-numeric key identifier for the panel.
        /// </summary>
        public override string Key
        {
            get
            {
                return "Startup";
            }
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        public override void LoadSettings()
        {
            try
            {
                // Positions outside 0 to 5 are treated as 0, home pages first.
                int index = APreferences.Keg.StartupPositions;
                if (index < 0 || index > 5)
                {
                    index = 0;
                }

                if (m_isReader)
                {
                    // Reader mode ignores the stored order and shows home pages in the single row.
                    listViewStartup.Items[0].Text = Properties.Resources.StrStartupHomePages;
                    listViewStartup.Items[0].Checked = APreferences.Keg.StartupHomePages;
                }
                else
                {
                    int itemIndex1 = 0;
                    int itemIndex2 = 0;
                    // Example: position 1 gives itemIndex2 = 0 and itemIndex1 = 1, so the
                    // blank-PDF row comes first.
                    StartupSelection(index, out itemIndex1, out itemIndex2);

                    // Texts are rewritten from resources, and SaveSettings later matches on them
                    // to tell the rows apart.
                    listViewStartup.Items[itemIndex1].Text = Properties.Resources.StrStartupHomePages;
                    listViewStartup.Items[itemIndex2].Text = Properties.Resources.StrStartupBlankPDF;

                    listViewStartup.Items[itemIndex1].Checked = APreferences.Keg.StartupHomePages;
                    listViewStartup.Items[itemIndex2].Checked = APreferences.Keg.StartupBlankPage;
                }

				checkBoxShowRecentFilesOnOpen.Checked = APreferences.Keg.StartupShowRecentFilesOnOpen;
				checkBoxReopenFileFromLastSession.Checked = APreferences.Keg.StartupReopenFilesFromLastSession;
            }
            catch (Exception ex)
            {
                // Errors are reported rather than thrown; assignments made before the failure
                // remain in place.
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        public override void SaveSettings()
        {
            try
            {
                int itemIndex1 = 0;
                int itemIndex2 = 0;

                if (m_isReader)
                {
                    APreferences.Keg.StartupHomePages = listViewStartup.Items[0].Checked;
                    itemIndex1 = 0;
                    // Row indexes matching home pages first, so reader mode always saves position
                    // 0; StartupBlankPage is left as it was.
                    itemIndex2 = 1;
                }
                else
                {
                    for (int ndx = 0; ndx < listViewStartup.Items.Count; ndx++)
                    {
                        ListViewItem item = listViewStartup.Items[ndx];
                        string itemText = item.Text;
                        bool itemChecked = item.Checked;

                        // Rows are told apart by their text; any row whose text is not the
                        // home-pages string is taken as the blank-PDF row.
                        if (itemText == Properties.Resources.StrStartupHomePages)
                        {
                            itemIndex1 = ndx;
                            APreferences.Keg.StartupHomePages = itemChecked;
                        }
                        else
                        {
                            itemIndex2 = ndx;
                            APreferences.Keg.StartupBlankPage = itemChecked;
                        }
                    }
                }

                APreferences.Keg.StartupPositions = ComputeStartupPosition(itemIndex1, itemIndex2);
                APreferences.Keg.StartupShowRecentFilesOnOpen = checkBoxShowRecentFilesOnOpen.Checked;
                APreferences.Keg.StartupReopenFilesFromLastSession = checkBoxReopenFileFromLastSession.Checked;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Positions 0, 2, 3 and any other value put home pages in row 0 and the blank PDF in row
        /// 1; positions 1, 4 and 5 swap them. The two outputs are always 0 and 1 in some order.
        /// </summary>
        internal static void StartupSelection(int position, out int itemIndex1, out int itemIndex2)
        {
            itemIndex1 = 0;
            itemIndex2 = 0;

            switch (position)
            {
                case 0: 
                    itemIndex1 = 0;
                    itemIndex2 = 1;
                    break;
                case 1:
                    itemIndex2 = 0;
                    itemIndex1 = 1;
                    break;
                case 2:
                    itemIndex1 = 0;
                    itemIndex2 = 1;
                    break;
                case 3:
                    itemIndex1 = 0;
                    itemIndex2 = 1;
                    break;
                case 4:
                    itemIndex2 = 0;
                    itemIndex1 = 1;
                    break;
                case 5:
                    itemIndex2 = 0;
                    itemIndex1 = 1;
                    break;
                default:
                    itemIndex1 = 0;
                    itemIndex2 = 1;
                    break;
            }
        }

        /// <summary>
        /// Yields only 0 or 1: 0 when home pages is in row 0, 1 when the blank PDF is, and 0
        /// otherwise. Example: home pages in row 1 and blank PDF in row 0 gives 1, which
        /// StartupSelection maps back to the same rows; a stored 2 to 5 loads like 0 or 1 but is
        /// saved back as 0 or 1.
        /// </summary>
        private int ComputeStartupPosition(int itemIndex1, int itemIndex2)
        {
            int index = 0;
            if (itemIndex1 == 0)
            {
                index = 0;
            }
            else if (itemIndex2 == 0)
            {
                index = 1;
            }
            return index;
        }

        #endregion // APreferencePanel Overrides
    }
}
