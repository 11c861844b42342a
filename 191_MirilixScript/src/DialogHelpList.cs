/*
 * Shows a borderless, sorted pop-up list of the edit box's commands and hands the chosen command's
 * text back to it through SelectedCommand. Init must supply the edit box before the form loads,
 * because OnLoad fills the list from its CommandList. ItemUp, ItemDown, the page methods,
 * SelecItem and ItemSelected move or commit the selection from outside. Keys pressed in the list
 * itself are either handled here or passed back to the edit box. Every selection change restarts a
 * half-second timer, and its tick shows the selected command's signature in an owner-drawn tooltip
 * beside the list.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Script
{
    public partial class DialogHelpList : Form
    {
        /// <summary>
        /// Rows in one visible page. OnLoad uses it to size the window, and the page moves use it
        /// as their step.
        /// </summary>
        int PAGESIZE = 12;

        ScriptEditBox m_oScriptEditBox;

        System.Windows.Forms.Timer m_oToolTipTimer;
        System.Windows.Forms.ToolTip m_oToolTip;

        public DialogHelpList()
        {
            m_oScriptEditBox = null;

            InitializeComponent();

            listView.OwnerDraw = true;
            listView.DrawSubItem += new DrawListViewSubItemEventHandler(listView_DrawSubItem);

            // The designer leaves components null. Creating it here means the designer's Dispose
            // also disposes the tooltip and timer added to it.
            components = new System.ComponentModel.Container();
            m_oToolTip = new System.Windows.Forms.ToolTip(components);
            m_oToolTip.OwnerDraw = true;
            m_oToolTip.Draw += new System.Windows.Forms.DrawToolTipEventHandler(ToolTip_Draw);
            m_oToolTip.UseAnimation = false;
            m_oToolTip.UseFading = false;
            // With all delays at zero, timing is left to m_oToolTipTimer and to the explicit
            // duration passed to Show.
            m_oToolTip.InitialDelay = 0;
            m_oToolTip.AutomaticDelay = 0;
            m_oToolTip.AutoPopDelay = 0;

            m_oToolTipTimer = new System.Windows.Forms.Timer(components);
            m_oToolTipTimer.Interval = 500; // 0.5秒
            m_oToolTipTimer.Tick += new System.EventHandler(ToolTipTimer_Tick);
        }

        public void Init(ScriptEditBox pScriptEditBox)
        {
            m_oScriptEditBox = pScriptEditBox;
        }

        /// <summary>
        /// Focus may sit on the form or on its list, and either one counts.
        /// </summary>
        internal bool HasFocuse()
        {
            return Focused || listView.Focused;
        }

        /// <summary>
        /// Returning true lets the pop-up appear without taking activation from the active window,
        /// so the edit box keeps receiving typing.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// The single column spans the list's width. A larger amount is subtracted when the list is
        /// scrollable than when it is not.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (listView.Scrollable)
            {
                listView.Columns[0].Width = listView.Width - 26;
            }
            else
            {
                listView.Columns[0].Width = listView.Width - 2;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Clearing first keeps a repeated load from duplicating rows.
            listView.Items.Clear();

            // Rows follow the sorted keys but display each command's Text. ToolTipTimer_Tick later
            // finds the command again using the lower-cased Text as the key.
            List<string> strList = new List<string>(m_oScriptEditBox.CommandList.Keys);
            strList.Sort();

            foreach (var key in strList)
            {
                listView.Items.Add(new ListViewItem(m_oScriptEditBox.CommandList[key].Text));
            }

            // The height is twelve row heights plus 6, so 16-pixel rows give 198 pixels. With no
            // items, the designer's height stays.
            if(listView.Items.Count > 0)
            {
                Height = listView.Items[0].Bounds.Height * PAGESIZE + 6;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Runs on both show and hide, so neither a pending nor a visible signature tooltip
            // survives a visibility change.
            m_oToolTipTimer.Stop();
            m_oToolTip.Hide(this);
        }

        /// <summary>
        /// With nothing selected, item 0 is selected first, so the first Down lands on item 1. At
        /// the last item nothing moves.
        /// </summary>
        internal void ItemDown()
        {
            if (listView.Items.Count == 0)
            {
                return;
            }

            if (listView.SelectedIndices.Count == 0)
            {
                listView.Items[0].Selected = true;
            }
            
            int selectedIndex = listView.SelectedIndices[0];
            if (selectedIndex < listView.Items.Count - 1)
            {
                SelectItem(++selectedIndex);
            }
        }

        /// <summary>
        /// With nothing selected, item 0 is selected first, and at index 0 nothing moves.
        /// </summary>
        internal void ItemUp()
        {
            if (listView.Items.Count == 0)
            {
                return;
            }

            if (listView.SelectedIndices.Count == 0)
            {
                listView.Items[0].Selected = true;
            }
            
            int selectedIndex = listView.SelectedIndices[0];
            if (selectedIndex > 0)
            {
                SelectItem(--selectedIndex);
            }
        }

        /// <summary>
        /// Moves PAGESIZE - 1 rows so one row stays in view across pages, clamped to the last item.
        /// From index 5 it selects 16 in a list of 30, and 9 in a list of 10.
        /// </summary>
        internal void ItemPageDown()
        {
            if (listView.Items.Count == 0)
            {
                return;
            }

            if (listView.SelectedIndices.Count == 0)
            {
                listView.Items[0].Selected = true;
            }

            int selectedIndex = listView.SelectedIndices[0];

            if (selectedIndex + PAGESIZE - 1 < listView.Items.Count - 1)
            {
                SelectItem(selectedIndex + PAGESIZE - 1);
            }
            else
            {
                SelectItem(listView.Items.Count - 1);
            }
        }

        /// <summary>
        /// Moves back PAGESIZE - 1 rows, clamped to 0. From index 20 it selects 9, and from 7 it
        /// selects 0.
        /// </summary>
        internal void ItemPageUp()
        {
            if (listView.Items.Count == 0)
            {
                return;
            }

            if (listView.SelectedIndices.Count == 0)
            {
                listView.Items[0].Selected = true;
            }

            int selectedIndex = listView.SelectedIndices[0];

            if (selectedIndex - PAGESIZE + 1 > 0)
            {
                SelectItem(selectedIndex - PAGESIZE + 1);
            }
            else
            {
                SelectItem(0);
            }
        }

        /// <summary>
        /// Commits the selection, defaulting to the first item, and hides the list before passing
        /// the text to SelectedCommand. With an empty list it only hides.
        /// </summary>
        internal void ItemSelected()
        {
            if(listView.Items.Count > 0)
            {
                if (listView.SelectedIndices.Count == 0)
                {
                    listView.Items[0].Selected = true;
                }

                Hide();
                m_oScriptEditBox.SelectedCommand(listView.SelectedItems[0].Text);
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Setting Selected raises SelectedIndexChanged, whose handler calls back in here. The
        /// Selected check stops that re-entry from repeating the work, so the nested call only
        /// restarts the timer. Every call hides any tooltip and restarts the 0.5 s countdown, so a
        /// signature appears only once the selection rests.
        /// </summary>
        void SelectItem(int pIndex)
        {
            ListViewItem item = listView.Items[pIndex];
            if (!item.Selected)
            {
                item.Selected = true;
                listView.FocusedItem = item;
                item.EnsureVisible();
            }

            m_oToolTip.Hide(this);
            m_oToolTipTimer.Stop();
            m_oToolTipTimer.Start();
        }

        /// <summary>
        /// Picks, ignoring case, the item sharing the longest prefix with the word; the first such
        /// item wins ties. If no item shares even the first character, it falls back to the item
        /// whose first character is nearest below the word's, and the later item wins ties. For
        /// items "get", "goto", "len" and the word "h", "goto" is chosen. With no character below,
        /// or with an empty word, item 0 is chosen.
        /// </summary>
        internal void SelecItem(string pSelectionWord)
        {
            pSelectionWord = pSelectionWord.ToLower();

            int nDiffMinIndex = 0;
            int nDiffMinValue = int.MaxValue;

            int nSameMaxLength = 0;
            int nSameMaxIndex = 0;

            foreach (ListViewItem item in listView.Items)
            {
                string strText = item.Text.ToLower();

                int shorterLength = Math.Min(strText.Length, pSelectionWord.Length);

                int sameLength = 0;
                for (int i = 0; i < shorterLength; i++)
                {
                    if (strText[i] != pSelectionWord[i])
                    {
                        break;
                    }
                    sameLength++;
                }

                if (nSameMaxLength < sameLength)
                {
                    nSameMaxIndex = item.Index;
                    nSameMaxLength = sameLength;
                }
                
                // Scored only while no prefix match has been found, since the fallback is used
                // only when nSameMaxLength ends at 0.
                if (nSameMaxLength == 0 && pSelectionWord.Length > 0 && strText.Length > 0)
                {
                    int diffValue = pSelectionWord[0] - strText[0];
                    if (nDiffMinValue >= diffValue && diffValue > 0)
                    {
                        nDiffMinValue = diffValue;
                        nDiffMinIndex = item.Index;
                    }
                }
            }

            // Clearing first means SelectItem finds its target unselected, so it also focuses the
            // item and scrolls it into view.
            listView.SelectedItems.Clear();

            if (nSameMaxLength == 0)
            {
                nSameMaxIndex = nDiffMinIndex;
            }

            SelectItem(nSameMaxIndex);
        }

        /// <summary>
        /// Routes selection changes, including those made by the ListView's own arrow and page
        /// handling, through SelectItem so the tooltip timer restarts.
        /// </summary>
        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView.SelectedItems.Count > 0)
            {
                SelectItem(listView.SelectedItems[0].Index);
            }
        }

        /// <summary>
        /// A double-click commits the selection the same way Enter does.
        /// </summary>
        private void listView_DoubleClick(object sender, EventArgs e)
        {
            if (listView.SelectedIndices.Count == 0)
            {
                listView.Items[0].Selected = true;
            }

            Hide();
            m_oScriptEditBox.SelectedCommand(listView.SelectedItems[0].Text);
        }

        /// <summary>
        /// Escape hides the list and Enter commits the selection. Editing keys go to the edit box,
        /// and navigation keys are left unhandled so the ListView moves the selection itself. Every
        /// other key is marked handled.
        /// </summary>
        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Escape:
                    Hide();
                    e.Handled = true;
                    break;

                case Keys.Enter:
                    if (listView.Items.Count == 0)
                    {
                        Hide();
                        e.Handled = true;
                        break;
                    }

                    if (listView.SelectedIndices.Count == 0)
                    {
                        listView.Items[0].Selected = true;
                    }

                    Hide();
                    m_oScriptEditBox.SelectedCommand(listView.SelectedItems[0].Text);
                    e.Handled = true;
                    break;

                // Forwarded so the caret moves, or text is deleted, in the edit box while the list
                // keeps focus.
                case Keys.Back:
                case Keys.Left:
                case Keys.Right:
                case Keys.Delete:
                    m_oScriptEditBox.SendKeyDown(e);
                    e.Handled = true;
                    break;

                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                case Keys.Up:
                case Keys.Down:
                    break;

                default:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Printable characters typed while the list has focus are passed to the edit box and
        /// marked handled here.
        /// </summary>
        private void listView_KeyPress(object sender, KeyPressEventArgs e)
        {
            if(Char.IsLetterOrDigit(e.KeyChar) ||
                Char.IsPunctuation(e.KeyChar) ||
                Char.IsSeparator(e.KeyChar) ||
                Char.IsSymbol(e.KeyChar) ||
                Char.IsWhiteSpace(e.KeyChar))
            {
                m_oScriptEditBox.SendKeyPress(e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selected rows are painted white on blue with a focus rectangle, and other rows get the
        /// normal background. EndEllipsis cuts off names wider than the column.
        /// </summary>
        void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Draw background and set the text color depending on the
            // selection state.
            Color foreColor = listView.ForeColor;
            if (e.Item.Selected)
            {
                foreColor = Color.White;
                e.Graphics.FillRectangle(Brushes.Blue, e.Bounds);
                e.DrawFocusRectangle(e.Bounds);
            }
            else
            {
                e.DrawBackground();
            }

            TextFormatFlags flags = TextFormatFlags.EndEllipsis |
                                    TextFormatFlags.VerticalCenter |    // 垂直方向中央に表示
                                    TextFormatFlags.PreserveGraphicsClipping |
                                    TextFormatFlags.PreserveGraphicsTranslateTransform |
                                    TextFormatFlags.NoPadding;

            TextRenderer.DrawText(e.Graphics, e.Item.Text, this.listView.Font, e.Bounds, foreColor, flags);
        }

        /// <summary>
        /// Paints the signature tooltip with a pale yellow background, a border and black text,
        /// centred vertically.
        /// </summary>
        void ToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.Graphics.Clear(Color.FromArgb(255, 255, 225));
            e.DrawBorder();

            TextFormatFlags flags = TextFormatFlags.VerticalCenter |    // 垂直方向中央に表示
                                     TextFormatFlags.PreserveGraphicsClipping |
                                     TextFormatFlags.PreserveGraphicsTranslateTransform;

            TextRenderer.DrawText(e.Graphics, e.ToolTipText, e.Font, e.Bounds, Color.Black, flags);
        }

        /// <summary>
        /// Stopping first makes the tooltip show once per selection change. It shows only if the
        /// lower-cased item text is a key with a non-null entry.
        /// </summary>
        private void ToolTipTimer_Tick(object sender, EventArgs e)
        {
            m_oToolTipTimer.Stop();

            if (listView.SelectedItems.Count > 0)
            {
                ListViewItem item = listView.SelectedItems[0];

                Commands.HelpSCmd cmdInfo = null;
                if (m_oScriptEditBox.CommandList.TryGetValue(item.Text.ToLower(), out cmdInfo))
                {
                    if (cmdInfo != null)
                    {
                        string signature = cmdInfo.GetSignature();

                        TextFormatFlags flags = TextFormatFlags.VerticalCenter |    // 垂直方向中央に表示
                                                TextFormatFlags.PreserveGraphicsClipping |
                                                TextFormatFlags.PreserveGraphicsTranslateTransform;
                        // The text is measured with the same flags ToolTip_Draw uses, so the
                        // placement test below uses the width the tooltip will actually draw.
                        Size size = TextRenderer.MeasureText(signature, this.Font, new Size(10, 10), flags);

                        Point point = this.PointToScreen(new Point(0, 0));
                        Screen screen = Screen.FromPoint(point);

                        point = this.PointToScreen(new Point(this.Width, item.Bounds.Y));

                        // If the signature fits between the form's right edge and the working
                        // area's right edge, it shows to the right at the item's row. Otherwise it
                        // shows to the left of the form, just below the row. With a working area
                        // ending at 1920 and the form's right edge at 1700, a 200-pixel signature
                        // goes right and a 250-pixel one goes left.
                        if (size.Width < screen.WorkingArea.X + screen.WorkingArea.Width - point.X)
                        {//右に表示
                            m_oToolTip.Show(signature, this, this.Width, item.Bounds.Y, 30000);
                        }
                        else
                        {
                            m_oToolTip.Show(signature, this, -size.Width, item.Bounds.Bottom, 30000);
                        }
                    }
                }
            }
        }
    }
}
