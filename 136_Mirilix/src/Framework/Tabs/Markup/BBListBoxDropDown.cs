using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Framework.Tabs.Markup
{
    /// <summary>
    /// Drop-down under a column header listing the column's values for a filter. The list starts
    /// with an "All" entry (the list's AllItem) and a "Custom" entry (the list's CustomItem),
    /// followed by the values. A click closes the drop-down and hands the list and the clicked
    /// entry to the caller.
    /// </summary>
    public class BBListBoxDropDown : ToolStripDropDown
    {
        private BBListBox m_oListBox;
        private Action<BBListBox, ATLSubItem> m_oOnSelection;

        private BBListBoxDropDown(List<ATLSubItem> pSubItems, int pWidth, Action<BBListBox, ATLSubItem> pOnSelection)
        {
            m_oOnSelection = pOnSelection;

            m_oListBox = new BBListBox();
            m_oListBox.AllItem = new TLSubItemTextbox(Resources.StrAll, false);
            m_oListBox.CustomItem = new TLSubItemTextbox(Resources.StrCustom, false);

            m_oListBox.BeginUpdate();
            m_oListBox.Items.Add(m_oListBox.AllItem);
            m_oListBox.Items.Add(m_oListBox.CustomItem);
            foreach (ATLSubItem subItem in pSubItems)
            {
                m_oListBox.Items.Add(subItem);
            }
            m_oListBox.EndUpdate();

            // Width is the caller's; height is the list's preferred height with all entries added.
            m_oListBox.Bounds = new Rectangle(0, 0, pWidth, m_oListBox.PreferredHeight);
            m_oListBox.MouseClick += new MouseEventHandler(OnListBoxMouseClick);

            ToolStripControlHost host = new ToolStripControlHost(m_oListBox);
            host.AutoSize = false;
            host.Size = m_oListBox.Size;
            this.Items.Add(host);
        }

        private void OnListBoxMouseClick(object sender, MouseEventArgs e)
        {
            ATLSubItem subItem = m_oListBox.SelectedItem as ATLSubItem;
            if (subItem == null)
            {
                return;
            }

            // The drop-down closes before the callback runs, so the callback may open new UI.
            Close();
            if (m_oOnSelection != null)
            {
                m_oOnSelection(m_oListBox, subItem);
            }
        }

        public static BBListBoxDropDown ShowPopup(TLView pTLView, List<ATLSubItem> pSubItems, Point pLocation, int pWidth, Action<BBListBox, ATLSubItem> pOnSelection)
        {
            BBListBoxDropDown dropDown = new BBListBoxDropDown(pSubItems, pWidth, pOnSelection);
            dropDown.Show(pTLView, pLocation);
            return dropDown;
        }
    }
}
