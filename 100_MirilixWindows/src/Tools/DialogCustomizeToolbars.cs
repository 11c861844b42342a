using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Core.Localization;
using DradeZa.Util;

namespace Mirilix.Windows.Tools
{
    /// <summary>
    /// Lists the program's toolbars and the items of the chosen one, each with a check box: the ticked items are
    /// shown on the toolbar, in the order of the list. OK rebuilds every toolbar whose items changed.
    /// </summary>
    public class DialogCustomizeToolbars : Form
    {
        private readonly IShowMessage m_oMessageManager;
        private readonly ComboBox m_oToolbarCombo;
        private readonly CheckedListBox m_oItemList;
        private readonly Toolbar[] m_oToolbars;
        private readonly Dictionary<Toolbar, List<AToolbarItem>> m_oItems = new Dictionary<Toolbar, List<AToolbarItem>>();
        private readonly Dictionary<Toolbar, List<bool>> m_oVisible = new Dictionary<Toolbar, List<bool>>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pToolbarText">The text of the toolbar to show first; null or unknown shows the first toolbar</param>
        /// <param name="pMessageManager">Reports a toolbar that could not be rebuilt</param>
        public DialogCustomizeToolbars(string pToolbarText, IShowMessage pMessageManager)
        {
            m_oMessageManager = pMessageManager;
            m_oToolbars = Revu.Application.ToolbarManager.ToolbarMap.Values.ToArray();

            Text = CoreLoc.Translated.StrCustomizeToolbars;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 400);

            m_oToolbarCombo = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            foreach (Toolbar toolbar in m_oToolbars)
            {
                m_oToolbarCombo.Items.Add(toolbar.ToolStrip.Text);
            }

            m_oItemList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            m_oItemList.ItemCheck += ItemList_ItemCheck;

            Button buttonUp = new Button { Text = CoreLoc.Translated.StrMoveUp, AutoSize = true };
            buttonUp.Click += (sender, e) => MoveSelectedItem(-1);
            Button buttonDown = new Button { Text = CoreLoc.Translated.StrMoveDown, AutoSize = true };
            buttonDown.Click += (sender, e) => MoveSelectedItem(1);
            FlowLayoutPanel panelMove = new FlowLayoutPanel
            {
                Dock = DockStyle.Right,
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                Padding = new Padding(4)
            };
            panelMove.Controls.Add(buttonUp);
            panelMove.Controls.Add(buttonDown);

            Button buttonOK = new Button { Text = CoreLoc.Translated.StrOK, DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = CoreLoc.Translated.StrCancel, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel panelButtons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                Padding = new Padding(4)
            };
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Controls.Add(buttonOK);

            Controls.Add(m_oItemList);
            Controls.Add(panelMove);
            Controls.Add(m_oToolbarCombo);
            Controls.Add(panelButtons);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;

            m_oToolbarCombo.SelectedIndexChanged += (sender, e) => ShowItems();
            if (m_oToolbars.Length > 0)
            {
                int index = Array.FindIndex(m_oToolbars, t => t.ToolStrip.Text == pToolbarText);
                m_oToolbarCombo.SelectedIndex = Math.Max(index, 0);
            }
        }

        /// <summary>
        /// Shows the toolbar that holds the item of the given category and key, with that item
        /// selected; an item on no toolbar leaves the dialog as it is.
        /// </summary>
        public void SelectItem(string pCategory, string pKey)
        {
            int toolbarIndex = Array.FindIndex(m_oToolbars, t => t.Items.Any(i => i.Category == pCategory && i.Key == pKey));
            if (toolbarIndex < 0)
            {
                return;
            }
            m_oToolbarCombo.SelectedIndex = toolbarIndex;
            m_oItemList.SelectedIndex = m_oItems[m_oToolbars[toolbarIndex]].FindIndex(i => i.Category == pCategory && i.Key == pKey);
        }

        private Toolbar SelectedToolbar
        {
            get { return m_oToolbarCombo.SelectedIndex >= 0 ? m_oToolbars[m_oToolbarCombo.SelectedIndex] : null; }
        }

        /// <summary>
        /// Fills the list with the chosen toolbar's items: its edited order and visibility once it was chosen
        /// before, else the toolbar's own.
        /// </summary>
        private void ShowItems()
        {
            Toolbar toolbar = SelectedToolbar;
            if (toolbar == null)
            {
                return;
            }
            if (!m_oItems.ContainsKey(toolbar))
            {
                m_oItems[toolbar] = toolbar.Items.ToList();
                m_oVisible[toolbar] = toolbar.Visible.ToList();
            }

            m_oItemList.BeginUpdate();
            m_oItemList.Items.Clear();
            List<AToolbarItem> items = m_oItems[toolbar];
            List<bool> visible = m_oVisible[toolbar];
            for (int i = 0; i < items.Count; i++)
            {
                m_oItemList.Items.Add(string.IsNullOrEmpty(items[i].Text) ? items[i].Key : items[i].Text, visible[i]);
            }
            m_oItemList.EndUpdate();
        }

        private void ItemList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            Toolbar toolbar = SelectedToolbar;
            if (toolbar != null && m_oVisible.ContainsKey(toolbar))
            {
                m_oVisible[toolbar][e.Index] = e.NewValue == CheckState.Checked;
            }
        }

        /// <summary>
        /// Moves the selected item one place up (-1) or down (1), with its visibility.
        /// </summary>
        private void MoveSelectedItem(int pOffset)
        {
            Toolbar toolbar = SelectedToolbar;
            int index = m_oItemList.SelectedIndex;
            int target = index + pOffset;
            if (toolbar == null || index < 0 || target < 0 || target >= m_oItemList.Items.Count)
            {
                return;
            }

            List<AToolbarItem> items = m_oItems[toolbar];
            List<bool> visible = m_oVisible[toolbar];
            AToolbarItem item = items[index];
            bool isVisible = visible[index];
            items.RemoveAt(index);
            visible.RemoveAt(index);
            items.Insert(target, item);
            visible.Insert(target, isVisible);

            ShowItems();
            m_oItemList.SelectedIndex = target;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                foreach (Toolbar toolbar in m_oItems.Keys)
                {
                    List<AToolbarItem> items = m_oItems[toolbar];
                    List<bool> visible = m_oVisible[toolbar];
                    if (items.SequenceEqual(toolbar.Items) && visible.SequenceEqual(toolbar.Visible))
                    {
                        continue;
                    }
                    try
                    {
                        toolbar.Rebuild(toolbar.ToolStrip.Text, items.ToArray(), visible.ToArray());
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        m_oMessageManager.DoErrorMessage(ex.Message, this);
                        e.Cancel = true;
                        return;
                    }
                }
            }
            base.OnFormClosing(e);
        }
    }
}
