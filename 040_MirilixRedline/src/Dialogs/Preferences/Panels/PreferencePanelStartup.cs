/*
 * Settings panel for three checkable startup entries (start page, home pages, blank page) that the
 * user can reorder with up and down buttons, plus a news refresh interval. The order of the three
 * rows is stored as one code from 0 to 5. LoadSettings turns that code into row indexes with
 * PositionsOfItems and relabels the rows. SaveSettings finds each entry by its row text and turns
 * the row indexes back into a code with Conversion. Because rows are told apart only by text,
 * LoadSettings must label them before SaveSettings reads them.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    public partial class PreferencePanelStartup : APreferencePanel
    {
        public PreferencePanelStartup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Category name shown for this panel, taken from the resource strings.
        /// </summary>
        public override String Category
        {
            get
            {
                return Properties.Resources.PreferencePanelCategory_Start;
            }
        }

        internal override void LoadSettings()
        {
            try
            {
                // A stored code outside 0 to 5 falls back to 0, the default order start, home,
                // blank.
                Int32 z = PreferenceKeg.StartupPositions;
                if ((z < 0) || (z > 5))
                {
                    z = 0;
                }

                Int32 i0;
                Int32 i1;
                Int32 i2;
                // i0, i1 and i2 are the row indexes of the start, home and blank entries. For
                // example, code 3 gives i1 = 0, i2 = 1, i0 = 2, so the rows read home, blank,
                // start.
                PositionsOfItems(z, out i0, out i1, out i2);


                // Each row is relabelled for the entry placed there, so a row's text, not its
                // original designer item, identifies the entry from here on.
                listViewStartup.Items[i0].Text = Properties.Resources.Panels_Preferences_None_Label; // Start Page
                listViewStartup.Items[i1].Text = Properties.Resources.Panels_PreferencesHomePage_Label;
                listViewStartup.Items[i2].Text = Properties.Resources.Panels_Preferences_BlankPage_Label;  // Blank Page

                listViewStartup.Items[i0].Checked = PreferenceKeg.StartupStartPage;
                listViewStartup.Items[i1].Checked = PreferenceKeg.StartupHomePages;
                listViewStartup.Items[i2].Checked = PreferenceKeg.StartupBlankPage;
            }
            catch (Exception e)
            {
                PDF.Util.PDFUtil.Report.Err(e);
            }

            // Runs even when the startup list failed and was reported; the four combo entries map
            // directly to the stored index.
            this.comboBoxNewRefreshInterval.SelectedIndex = PreferenceKeg.StartupNewsRefreshInterval;
        }

        internal override void SaveSettings()
        {
            try
            {
                Int32 onPos = 0;
                Int32 ohPos = 0;
                Int32 obPos = 0;
                // Assumes exactly three rows. Each row is classified by its current text, and its
                // index n is recorded as that entry's position.
                for (Int32 n = 0; n < 3; n++)
                {
                    String item = listViewStartup.Items[n].Text;
                    Boolean onOff = listViewStartup.Items[n].Checked;
                    if (item == Properties.Resources.Panels_Preferences_None_Label)
                    {
                        onPos = n;
                        // The start panel is flagged to refresh only when the start-page check
                        // actually changes.
                        if (onOff != PreferenceKeg.StartupStartPage)
                        {
                            PreferenceKeg.StartupStartPage = onOff;
                            Redline.View.DocumentTab.WebTab.StartPanel.s_RefreshOnSettingsChange = true;
                        }
                    }
                    else if (item == Properties.Resources.Panels_PreferencesHomePage_Label)
                    {
                        ohPos = n;
                        PreferenceKeg.StartupHomePages = onOff;
                    }
                    else
                    {
                        // Any row whose text matches neither of the first two labels is treated as
                        // the blank-page entry.
                        obPos = n;
                        PreferenceKeg.StartupBlankPage = onOff;
                    }
                }


                // Example: rows home, blank, start give onPos = 2, ohPos = 0, obPos = 1, and
                // Conversion returns 3, the same code LoadSettings maps back to that order.
                PreferenceKeg.StartupPositions = Conversion(onPos, ohPos, obPos);
            }
            catch (Exception e)
            {
                PDF.Util.PDFUtil.Report.Err(e);
            }

            PreferenceKeg.StartupNewsRefreshInterval = this.comboBoxNewRefreshInterval.SelectedIndex;
        }

        /// <summary>
        /// Inverse of Conversion. It lists the six possible orders of the three entries, and any
        /// unknown code gets the default order.
        /// </summary>
        internal static void PositionsOfItems(Int32 c, out Int32 i0, out Int32 i1, out Int32 i2)
        {
            i0 = i1 = i2 = 0;
            switch (c)
            {
                case 0:
                    i0 = 0; i1 = 1; i2 = 2;
                    break;
                case 1:
                    i0 = 0; i2 = 1; i1 = 2;
                    break;
                case 2:
                    i1 = 0; i0 = 1; i2 = 2;
                    break;
                case 3:
                    i1 = 0; i2 = 1; i0 = 2;
                    break;
                case 4:
                    i2 = 0; i0 = 1; i1 = 2;
                    break;
                case 5:
                    i2 = 0; i1 = 1; i0 = 2;
                    break;
                default:
                    i0 = 0; i1 = 1; i2 = 2;
                    break;
            }
        }


        /// <summary>
        /// Decides the order by which entry sits at row 0, then uses one more position to tell the
        /// two remaining orders apart. Example: (1, 2, 0) has start and home not at 0 but blank at
        /// 0, and start is at 1, so the result is 4. If no branch matches, the result is 0.
        /// </summary>
        private Int32 Conversion(Int32 pStart, Int32 pHome, Int32 pBlank)
        {
            Int32 c = 0;
            if (pStart == 0)
            {
                if (pHome == 1)
                {
                    c = 0;
                }
                else
                {
                    c = 1;
                }
            }
            else if (pHome == 0)
            {
                if (pStart == 1)
                {
                    c = 2;
                }
                else
                {
                    c = 3;
                }
            }
            else if (pBlank == 0)
            {
                if (pStart == 1)
                {
                    c = 4;
                }
                else
                {
                    c = 5;
                }
            }
            return c;
        }

        private void buttonStartupUp_Click(object pSender, EventArgs pEventArgs)
        {
            ListView.SelectedListViewItemCollection items = this.listViewStartup.SelectedItems;
            if ((items != null) && (items.Count > 0))
            {
                Int32 z = items[0].Index;
                if (z > 0)
                {
                    // Moves the first selected row up one place by removing it and inserting it at
                    // z - 1. The ListViewItem object, with its text and check state, is kept.
                    ListViewItem item = this.listViewStartup.Items[z];
                    this.listViewStartup.Items.Remove(item);
                    this.listViewStartup.Items.Insert(--z, item);
                }
            }
            // Focus goes back to the list so the moved row stays active for further clicks.
            this.listViewStartup.Focus();
        }

        private void buttonStartupDown_Click(object pSender, EventArgs pEventArgs)
        {
            ListView.SelectedListViewItemCollection items = this.listViewStartup.SelectedItems;
            if ((items != null) && (items.Count > 0))
            {
                Int32 z = items[0].Index;
                // The bottom row cannot move down; any other row is reinserted at z + 1.
                if (z < (this.listViewStartup.Items.Count - 1))
                {
                    ListViewItem item = this.listViewStartup.Items[z];
                    this.listViewStartup.Items.Remove(item);
                    this.listViewStartup.Items.Insert(++z, item);
                }
            }
            this.listViewStartup.Focus();
        }

        private void listViewStartup_Click(object pSender, EventArgs pEventArgs)
        {
            EnableButtons();
        }

        /// <summary>
        /// Button states are recomputed only when the list view is clicked.
        /// </summary>
        private void EnableButtons()
        {
            Int32 z = -1;
            ListView.SelectedListViewItemCollection items = this.listViewStartup.SelectedItems;
            if ((items != null) && (items.Count > 0))
            {
                z = items[0].Index;
            }
            // With no selection z stays -1, which disables both buttons. Up needs a row below the
            // top; Down needs a row above the last.
            this.buttonStartupUp.Enabled = (z > 0);
            this.buttonStartupDown.Enabled = ((z > -1) && (z < (this.listViewStartup.Items.Count - 1)));
        }

        /// <summary>
        /// When the panel loads, the list view and the two arrow buttons are handed to the shared
        /// vertical button layout helper.
        /// </summary>
        private void PreferencePanelStartup_Load(object pSender, EventArgs pEventArgs)
        {
            Mirilix.Utilities.GUI.Support.FormsUtil.LayoutVerticalButtons(listViewStartup, new Button[] { buttonStartupUp, buttonStartupDown });
        }
    }
}
