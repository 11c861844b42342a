/*
 * A borderless popup that lists script command names for completion inside a ScriptEditBox without
 * taking activation from it. Init must supply the edit box before the form loads, because OnLoad
 * fills the list from the box's CommandHelpList and sizes the form for m_ItemsShown rows. The
 * internal navigation methods, ApplySelection and the list's own events all move the selection
 * through SelectItem. SelectItem restarts a half-second timer, and when the timer fires the
 * selected command's short help appears in an owner-drawn tooltip beside the list. Accepting hides
 * the popup and inserts the selected text into the edit box; typed and editing keys are forwarded
 * to the edit box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Utilities;
using Mirilix.Script.Commands;

namespace Mirilix.Script
{
    public class DialogHelpList : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set only by Init; OnLoad, Accept, the key handlers and the timer all dereference it.
        /// </summary>
        private ScriptEditBox m_oScriptEditBox = null;
        private System.Windows.Forms.Timer m_TooltipTimer;
        private System.Windows.Forms.ToolTip toolTipDescription;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnHeader;
        /// <summary>
        /// The number of rows the form is sized to show; it is also the page step (one less than
        /// this) for PageUp and PageDown.
        /// </summary>
        private int m_ItemsShown = 12;

        public DialogHelpList()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Other Initialization
            listView.OwnerDraw = true;
            // Owner drawing lets listView_DrawSubItem paint the selected row itself.
            listView.DrawSubItem += listView_DrawSubItem;

            // The container is created after InitializeComponent, so the tooltip and timer added
            // to it are released by Dispose.
            components = new System.ComponentModel.Container();
            toolTipDescription = new ToolTip(components);
            toolTipDescription.OwnerDraw = true;
            toolTipDescription.Draw += toolTipDescription_Draw;
            toolTipDescription.UseAnimation = false;
            toolTipDescription.UseFading = false;
            // All delays are zero; when the tooltip appears is decided by the timer, and how long
            // it stays is decided by the duration passed to Show.
            toolTipDescription.InitialDelay = 0;
            toolTipDescription.AutomaticDelay = 0;
            toolTipDescription.AutoPopDelay = 0;

            m_TooltipTimer = new Timer(components);
            // The tooltip appears 500 ms after the last selection change.
            m_TooltipTimer.Interval = 500;
            m_TooltipTimer.Tick += m_TooltipTimer_Tick;
        }

        public void Init(ScriptEditBox pScriptEditBox)
        {
            m_oScriptEditBox = pScriptEditBox;
        }

        internal bool HasFocus()
        {
            return Focused || listView.Focused;
        }

        /// <summary>
        /// Showing the popup leaves the editor's window active, so typing focus is not taken away.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // The single column is narrowed more when the list can scroll than when it cannot.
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
            listView.Items.Clear();


            // Items follow the sorted order of the keys, but each row shows the HelpSCmd's Text,
            // not the key itself.
            List<string> commands = new List<string>(m_oScriptEditBox.CommandHelpList.Keys);
            commands.Sort();
            foreach (var key in commands)
                listView.Items.Add(new ListViewItem(m_oScriptEditBox.CommandHelpList[key].Text));
            if (listView.Items.Count > 0)
            {
                // Height is row height times m_ItemsShown plus 6; for example, 17-pixel rows give
                // 17 × 12 + 6 = 210. The form is left unsized when there are no commands.
                this.Height = listView.Items[0].Bounds.Height * m_ItemsShown + 6;
            }

        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Runs on both showing and hiding, so a tooltip or a pending timer from an earlier
            // display never survives.
            m_TooltipTimer.Stop();
            toolTipDescription.Hide(this);
        }
        #region Buttons

        internal void ScrollDown() 
        {
            if (listView.Items.Count == 0) { return; }
            // With nothing selected, item 0 is selected first, so the move starts from the top.
            if (listView.SelectedIndices.Count == 0)
            {
                listView.Items[0].Selected = true;
            }
            int currentItem = listView.SelectedIndices[0];
            // At the last item, nothing moves.
            if (currentItem < listView.Items.Count - 1)
            {
                SelectItem(++currentItem);
            }
        }

        internal void ScrollUp()
        {
            if (listView.Items.Count == 0) { return; }
            if (listView.SelectedIndices.Count == 0)
            {
                listView.Items[0].Selected = true;
            }
            int currentItem = listView.SelectedIndices[0];
            // At the first item, nothing moves.
            if (currentItem > 0)
            {
                SelectItem(--currentItem);
            }
        }

        internal void PageDown()
        {
            if (listView.Items.Count == 0) { return; }
            if (listView.SelectedIndices.Count == 0)
            {
                listView.Items[0].Selected = true;
            }
            int currentItem = listView.SelectedIndices[0];
            // The jump is m_ItemsShown - 1 rows and is clamped to the last item. With 30 items,
            // index 5 goes to 16, while index 25 would reach 36 and so stops at 29.
            if (currentItem + m_ItemsShown - 1 < listView.Items.Count - 1)
            {
                SelectItem(currentItem + m_ItemsShown - 1);
            }
            else
            {
                SelectItem(listView.Items.Count - 1);
            }
        }

        internal void PageUp()
        {
            if (listView.Items.Count == 0) { return; }
            if (listView.SelectedIndices.Count == 0)
            {
                listView.Items[0].Selected = true;
            }
            int currentItem = listView.SelectedIndices[0];
            // The jump is clamped to the first item: index 15 goes to 4, while index 8 would reach
            // -3 and so goes to 0.
            if (currentItem - m_ItemsShown + 1 > 0)
            {
                SelectItem(currentItem - m_ItemsShown + 1);
            }
            else
            {
                SelectItem(0);
            }
        }

        internal void Accept()
        {
            if (listView.Items.Count > 0)
            {
                if (listView.SelectedIndices.Count == 0)
                {
                    listView.Items[0].Selected = true;
                }
                // The popup is hidden before the text is inserted; with an empty list it is only
                // hidden.
                Hide();
                m_oScriptEditBox.InsertString(listView.SelectedItems[0].Text);
            }
            else
                Hide(); 
        }

        private void SelectItem(int i)
        {
            ListViewItem item = listView.Items[i];
            // The selection is changed and scrolled into view only when the item is not already
            // selected. The tooltip is hidden and the timer restarted in every case, so
            // reselecting the same item still delays its help by 500 ms.
            if (!item.Selected)
            {
                item.Selected = true;
                listView.FocusedItem = item;
                item.EnsureVisible();
            }
            toolTipDescription.Hide(this);
            m_TooltipTimer.Stop();
            m_TooltipTimer.Start();
            
        }

        internal void ApplySelection(string partialWord)
        {

            // Matching is case-insensitive, because both the typed word and each item's text are
            // lower-cased.
            partialWord = partialWord.ToLower();

            //store to handle the case of no sustring match
            int indexOfClosestValueByLetter = 0;
            // The fallback picks the item whose first letter is nearest below the typed first
            // letter. For "k" with items "alpha", "beta", "zeta", the deltas are 10, 9 and
            // negative, so "beta" is chosen.
            int closestValueByLetter = Int32.MaxValue;

            int indexOfSubstringMatch = 0;
            // The item with the longest common prefix wins. Because the comparison is strict, the
            // earliest item wins a tie: for "dr", "dump" scores 1 and "draw" scores 2, so "draw"
            // is chosen.
            int closestSubstringMatch = 0;

            foreach (ListViewItem item in listView.Items)
            {

                //check for substring match
                string candidateWord = item.Text.ToLower();

                int minOfStrings = Math.Min(candidateWord.Length, partialWord.Length);
                int currentSubstringMatch = 0;
                for (int i = 0; i < minOfStrings; i++)
                {
                    if (candidateWord[i] != partialWord[i])
                    {
                        break;
                    }
                    currentSubstringMatch++;
                }

                if (closestSubstringMatch < currentSubstringMatch)
                {
                    indexOfSubstringMatch = item.Index;
                    closestSubstringMatch = currentSubstringMatch;

                }

                // The fallback only updates while no item has shared even one leading character.
                // Once any prefix match is found, it stops changing.
                if (closestSubstringMatch == 0 && partialWord.Length > 0 && candidateWord.Length > 0)
                {
                    //check for closest value based on letter
                    int delta = partialWord[0] - candidateWord[0];
                    // Using >= means that, among items with the same first letter, the later one
                    // wins. A delta of zero or less, meaning the same or a later letter, is
                    // ignored.
                    if (closestValueByLetter >= delta && delta > 0)
                    {
                        closestValueByLetter = delta;
                        indexOfClosestValueByLetter = item.Index;
                    }
                }
            }

            //prepare selection
            listView.SelectedItems.Clear();

            //was there a substring match at all
            if (closestSubstringMatch == 0)
            {
                // With neither a prefix match nor a fallback, index 0 is selected. The earlier
                // clear ensures SelectItem really selects and scrolls to the item.
                indexOfSubstringMatch = indexOfClosestValueByLetter;

            }
            SelectItem(indexOfSubstringMatch);
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView.SelectedItems.Count > 0)
            {
                // Routes mouse and native key selection through SelectItem, so these changes also
                // restart the tooltip timer.
                SelectItem(listView.SelectedItems[0].Index);
            }
        }

        /// <summary>
        /// Acts like Accept, inserting the clicked item's text into the edit box.
        /// </summary>
        private void listView_DoubleClick(object sender, EventArgs e)
        {
            if (listView.SelectedIndices.Count == 0)
            {
                listView.Items[0].Selected = true;
            }
            this.Hide();
            m_oScriptEditBox.InsertString(listView.SelectedItems[0].Text);
        }

        /// <summary>
        /// KeyData includes modifier keys, so combinations such as Shift+Up reach the default
        /// branch and are swallowed.
        /// </summary>
        private void listView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //special key downs
            switch (e.KeyData)
            {
                case Keys.Escape:
                    this.Hide();
                    e.Handled = true;
                    break;

                case Keys.Return:
                    Accept();
                    e.Handled = true;
                    break;

                case Keys.Back:
                case Keys.Left:
                case Keys.Right:
                case Keys.Delete:
                    // Editing and caret keys go to the edit box, so the user can keep editing the
                    // word while the popup is open.
                    m_oScriptEditBox.InsertChar(e);
                    e.Handled = true;
                    break;

                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                case Keys.Up:
                case Keys.Down:
                    // Navigation keys are left unhandled, so the ListView moves its selection
                    // natively, which then passes through SelectItem.
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }
        private void listView_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            //normal keypress
            if (char.IsLetterOrDigit(e.KeyChar) || char.IsPunctuation(e.KeyChar) || char.IsSeparator(e.KeyChar) || char.IsSymbol(e.KeyChar) || char.IsWhiteSpace(e.KeyChar))
            {
                //single key down
                m_oScriptEditBox.InsertChar(e);
                // Printable characters are forwarded to the edit box rather than typed into the
                // list.
                e.Handled = true;
            }
        }
        #endregion Buttons
        #region Drawing

        void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            Color foreColor = listView.ForeColor;
            // Selected rows are drawn in white on blue with a focus rectangle; other rows use the
            // default background. Text that is too long ends with an ellipsis.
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
            TextFormatFlags format = (TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);
            TextRenderer.DrawText(e.Graphics, e.Item.Text, listView.Font, e.Bounds, foreColor, format);
        }

        void toolTipDescription_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.Graphics.Clear(Color.FromArgb(255, 255, 225));
            e.DrawBorder();
            TextFormatFlags format = (TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
            TextRenderer.DrawText(e.Graphics, e.ToolTipText, e.Font, e.Bounds, Color.Black, format);
        }

        void m_TooltipTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops itself, so each selection change produces at most one tooltip.
            m_TooltipTimer.Stop();
            if (listView.SelectedItems.Count > 0)
            {
                ListViewItem currentItem = listView.SelectedItems[0];
                //show the tool tip for the current item
                HelpSCmd help = null;
                // Help is looked up by the lower-cased row text; rows with no entry get no
                // tooltip.
                if (m_oScriptEditBox.CommandHelpList.TryGetValue(currentItem.Text.ToLower(), out help) && help != null)
                {
                    string text = help.ShortHelp();
                    TextFormatFlags format = (TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
                    Size textSize = TextRenderer.MeasureText(text, this.Font, new Size(10, 10), format);
                    Point screenPoint = PointToScreen(Point.Empty);
                    // The first screen point only chooses the screen the form is on. The second
                    // gives the form's right edge at the selected row's top.
                    Screen curScreen = Screen.FromPoint(screenPoint);
                    screenPoint = PointToScreen(new Point(this.Width, currentItem.Bounds.Y));
                    // If the measured text fits in the working area to the right of the form, the
                    // tooltip goes there at the row's top. Otherwise it goes left of the form,
                    // below the row. For example, a working area from 0 to 1920 with the form's
                    // edge at 1700 leaves 220 pixels, so a 300-pixel text is placed on the left.
                    // It stays for up to 30 seconds.
                    if (textSize.Width < curScreen.WorkingArea.X + curScreen.WorkingArea.Width - screenPoint.X)
                    {
                        toolTipDescription.Show(text, this, this.Width, currentItem.Bounds.Y, 30000);
                    }
                    else
                    {
                        toolTipDescription.Show(text, this, -textSize.Width, currentItem.Bounds.Bottom, 30000);
                    }
                }
            }
        }
        #endregion Drawing

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogHelpList));
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeader = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader});
            resources.ApplyResources(this.listView, "listView");
            this.listView.FullRowSelect = true;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView.HideSelection = false;
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            this.listView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listView_KeyPress);
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
            // 
            // columnHeader
            // 
            resources.ApplyResources(this.columnHeader, "columnHeader");
            // 
            // DialogHelpList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.listView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogHelpList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
