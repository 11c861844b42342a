/*
 * Autocomplete pop-up that hosts a single owner-drawn, header-less ListView under a text box.
 * SetSource loads the history strings and must run before HasItemMatchingPrefix, which refills the
 * list from the source's dynamic strings for a prefix and sizes it. The selection follows the
 * mouse hover and the ForceUp/ForceDown calls. A click, double-click, Return or the text box
 * losing focus reports the selected row through AutoCompleteSelection and then closes via Reset.
 * While the pop-up is open its window handle sits in the ignored-handles collection, and its
 * colours follow the global theme.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using JetBrains.Annotations;

namespace Mirilix.Windows.Dialogs
{
    using View = System.Windows.Forms.View;
    using Redline = Mirilix.Framework.Redline;

    public class WinformsAutoCompleteDropDown : ToolStripDropDown
    {
        private ListView m_oListView;
        private readonly ToolStripControlHost _host;
        private TextBox _textBox;
        private readonly IIgnoredHandlesCollection _ignoredHandles;

        public event HandlerString AutoCompleteSelection;

        private int _maxHeight;
        private IAutoCompleteSource _source;
        private ITheme _theme;

        public WinformsAutoCompleteDropDown(TextBox pTextBox)
        {
            // With AutoClose off, the pop-up does not close itself on outside clicks or focus
            // changes; closing is left to Reset.
            AutoClose = false;
            _ignoredHandles = UtilitiesFactory.Worker.GetIgnoredHandles();

            m_oListView = new ListView();
            // The width is the smaller of 250 scaled for high DPI and the text box width;
            // Initialize can override it later.
            m_oListView.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), pTextBox.Width);
            _textBox = pTextBox;
            m_oListView.Height = FormsUtil.ScaleUIHiRes(350);
            m_oListView.BorderStyle = BorderStyle.None;
            m_oListView.View = View.Details;
            m_oListView.ShowGroups = false;
            m_oListView.HeaderStyle = ColumnHeaderStyle.None;
            m_oListView.FullRowSelect = true;
            m_oListView.MultiSelect = false;
            m_oListView.HideSelection = false;
            m_oListView.OwnerDraw = true;
            m_oListView.DrawSubItem += m_oListView_DrawSubItem;
            m_oListView.MouseDoubleClick += m_oListView_MouseDoubleClick;
            m_oListView.MouseClick += m_oListView_MouseClick;
            m_oListView.KeyDown += m_oListView_KeyDown;
            m_oListView.PreviewKeyDown += m_oListView_PreviewKeyDown;
            m_oListView.MouseMove += M_oListViewOnMouseMove;
            m_oListView.MouseLeave += M_oListViewOnMouseLeave;

            m_oListView.Font = pTextBox.Font;

            m_oListView.Dock = DockStyle.Fill;
            m_oListView.Columns.Add("Item");
            // A width of -2 is the ListView auto-size setting; the columns are laid out again in
            // OnOpening.
            m_oListView.Columns[0].Width = -2;
            _host = new ToolStripControlHost(m_oListView);
            _host.Margin = Padding.Empty;
            _host.Padding = Padding.Empty;
            _host.AutoSize = true;
            _host.AutoToolTip = false;
            Items.Clear();
            Items.Add(_host);

            UpdateToCurrentTheme();

            // Unsubscribed in Dispose so the theme event does not keep this drop-down alive.
            BBTheme.ThemeChanged += BBThemeOnThemeChanged;

            pTextBox.LostFocus += TextBoxOnLostFocus;
        }

        /// <summary>
        /// Reset runs whether or not an item was reported, so losing focus always clears the
        /// selection and closes an open pop-up.
        /// </summary>
        private void TextBoxOnLostFocus(object sender, EventArgs e)
        {
            //Defer this since handling the lost focus event
            Redline.Core.GetInvoker().BeginInvoke(new Action(() =>
            {
                // The text input is no longer, however it may be of the
                // autocomplete items, if so, treat this as a selection.
                var selection = AutoCompletedText;
                if (!string.IsNullOrEmpty(selection) && AutoCompleteSelection != null)
                {
                    AutoCompleteSelection(selection);
                }

                Reset();
            }));
        }

        /// <summary>
        /// The mouse handlers select the row under the cursor, so the current selection doubles as
        /// the hovered row. The value is an empty string when no row is selected.
        /// </summary>
        public string HoveredItem => m_oListView.SelectedItems.OfType<ListViewItem>().FirstOrDefault()?.Text ?? "";

        private void M_oListViewOnMouseMove(object sender, MouseEventArgs e)
        {
            // MultiSelect is off, so selecting this row deselects the previous one. Moving over
            // empty space below the rows clears the selection.
            var item = m_oListView.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                item.Selected = true;
            }
            else
            {
                m_oListView.SelectedItems.Clear();
            }
        }

        private void M_oListViewOnMouseLeave(object sender, EventArgs e)
        {
            m_oListView.SelectedIndices.Clear();
        }

        public ListView ListView => m_oListView;

        public bool HasItemMatchingPrefix(string prefix)
        {
            // _maxHeight only grows, to the largest drop-down height seen. The list can shrink to
            // fit a few matches and grow back later, but never beyond that ceiling.
            _maxHeight = System.Math.Max(_maxHeight, Height);

            int actualDrawableHeight = 0;
            m_oListView.BeginUpdate();
            m_oListView.Items.Clear();
            // Requires SetSource to have been called first, because _source is read here without a
            // null check.
            foreach (var source in _source.GetDynamicStrings(prefix))
            {
                var listViewItem = new ListViewItem(source, 0);
                m_oListView.Items.Add(listViewItem);

                // keep track of the final height we'll display, which will be
                // at most the max height;

                var bounds = listViewItem.GetBounds(ItemBoundsPortion.Entire);
                actualDrawableHeight += bounds.Height;
            }

            // Example: four matches of 20 pixels each give 80, which is below a 350 ceiling, so
            // the list is 80 tall. Twenty such matches give 400 and are cut to 350.
            m_oListView.Height = System.Math.Min(actualDrawableHeight, _maxHeight);
            m_oListView.EndUpdate();
            // Returns true when the source produced at least one string for the prefix.
            return m_oListView.Items.Count > 0;
        }

        /// <summary>
        /// Replaces the source and fills the list with its history strings. EndUpdate sits in
        /// finally so the ListView is not left in update mode if the source throws.
        /// </summary>
        public void SetSource(IAutoCompleteSource source)
        {
            _source = source;
            try
            {
                m_oListView.BeginUpdate();
                m_oListView.Items.Clear();
                foreach (var s in _source.GetHistoryStrings())
                {
                    m_oListView.Items.Add(new ListViewItem(s, 0));
                }
            }
            finally
            {
                m_oListView.EndUpdate();
            }
        }

        /// <summary>
        /// Clears the selection before closing, so a later AutoCompletedText read returns empty.
        /// </summary>
        public void Reset()
        {
            m_oListView.SelectedItems.Clear();
            if (Visible)
            {
                Close();
            }
        }

        public void Initialize(string pTrackerText, int textBoxWidth)
        {
            m_oListView.Width = textBoxWidth;
            this.Width = textBoxWidth;
        }

        /// <summary>
        /// Moves the selection one row up, wrapping around. With no selection it picks the first
        /// row, and row 0 goes to the last row, so with three rows index 0 becomes 2. The chosen
        /// text is also written into the text box. The list must not be empty, since Items[0] is
        /// read directly.
        /// </summary>
        public string ForceUp()
        {
            ListViewItem item = null;

            if (m_oListView.SelectedItems.Count == 1)
            {
                item = m_oListView.SelectedItems[0];
            }

            if (item == null)
            {
                item = m_oListView.Items[0];
            }
            else if (item.Index > 0)
            {
                item = m_oListView.Items[item.Index - 1];
            }
            else
            {
                item = m_oListView.Items[m_oListView.Items.Count - 1];
            }

            item.Selected = true;
            item.EnsureVisible();
            _textBox.Text = item.Text;
            return item.Text;
        }

        /// <summary>
        /// Moves the selection one row down. With no selection, or from the last row, it goes to
        /// row 0, so with three rows index 2 becomes 0. Unlike ForceUp, it only returns the text
        /// and leaves the text box unchanged.
        /// </summary>
        public string ForceDown()
        {
            ListViewItem item = null;

            if (m_oListView.SelectedItems.Count == 1)
            {
                item = m_oListView.SelectedItems[0];
            }

            if (item == null)
            {
                item = m_oListView.Items[0];
            }
            else if (item.Index < (m_oListView.Items.Count - 1))
            {
                item = m_oListView.Items[item.Index + 1];
            }
            else
            {
                item = m_oListView.Items[0];
            }

            item.Selected = true;
            item.EnsureVisible();

            return item.Text;
        }

        /// <summary>
        /// Empty when no row is selected; with MultiSelect off, at most one row can be selected.
        /// </summary>
        public string AutoCompletedText
        {
            get
            {
                if (m_oListView.SelectedItems.Count == 1)
                {
                    return m_oListView.SelectedItems[0].Text;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Removes the handle that OnOpening added, so the two overrides must stay paired.
        /// </summary>
        protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
        {
            _ignoredHandles.Remove(Handle);
            base.OnClosing(e);
        }

        /// <summary>
        /// Columns are laid out after the base opening logic runs, so they fit the current list
        /// width.
        /// </summary>
        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            _ignoredHandles.Add(Handle);
            base.OnOpening(e);
            FormsUtil.LayoutListViewColumns(m_oListView);
        }

        private void m_oListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            var textColor = _theme.PrimaryTextColor;
            var bgColor = BackColor;
            // The background spans the whole drop-down width rather than the sub-item bounds, so
            // the highlight covers the full row.
            var fullRowBounds = new Rectangle(e.Bounds.Location, new Size(Width, e.Bounds.Height));

            if (e.Item.Selected)
            {
                // Selected rows, which include the hovered row, get the theme's blue background;
                // the text keeps the primary text colour.
                bgColor = BBTheme.Theme.MirilixBlueColor;
            }

            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter |
                                    TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

            using (Brush b = new SolidBrush(bgColor))
            {
                e.Graphics.FillRectangle(b, fullRowBounds);
            }

            TextRenderer.DrawText(e.Graphics, e.Item.Text, m_oListView.Font, e.Bounds, textColor, flags);
        }

        /// <summary>
        /// The row under the cursor was already selected by the hover handler, so the text is read
        /// first, because Reset clears the selection. The text is then reported after the pop-up
        /// closes. Double-click repeats the same logic.
        /// </summary>
        private void m_oListView_MouseClick(object sender, MouseEventArgs e)
        {
            var selection = AutoCompletedText;
            if (!string.IsNullOrEmpty(selection))
            {
                Reset();
                AutoCompleteSelection?.Invoke(selection);
            }
        }

        private void m_oListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var selection = AutoCompletedText;
            if (!string.IsNullOrEmpty(selection))
            {
                Reset();
                AutoCompleteSelection?.Invoke(selection);
            }
        }

        private void m_oListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits the selected row like a click, while Escape only closes the pop-up.
            // Both keys reach this handler because PreviewKeyDown marks them as input keys.
            switch (e.KeyCode)
            {
                case Keys.Return:
                {
                    var selection = AutoCompletedText;
                    if (!string.IsNullOrEmpty(selection))
                    {
                        Reset();
                        AutoCompleteSelection?.Invoke(selection);
                    }

                    break;
                }
                case Keys.Escape:
                {
                    Reset();
                    break;
                }
            }
        }

        private void m_oListView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                case Keys.Escape:
                    // Unless these keys are marked as input keys, dialog-key processing consumes
                    // them and the ListView never raises KeyDown for them.
                    e.IsInputKey = true;
                    break;
            }
        }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        private void BBThemeOnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= BBThemeOnThemeChanged;
            }

            base.Dispose(disposing);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get
            {
                return _theme;
            }
            set
            {
                // Skips the work when the theme is unchanged, so a repeated ThemeChanged with the
                // same theme does not recolour or repaint.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Pushes the theme colours onto the drop-down, the list and every existing row; a null
        /// theme leaves the colours unchanged. The Font set here belongs to the drop-down only,
        /// because the list keeps the text box font assigned in the constructor.
        /// </summary>
        private void UpdateColors()
        {
            if (_theme != null)
            {
                BackColor = _theme.UIBackgroundColor;
                ForeColor = _theme.PrimaryTextColor;

                m_oListView.BackColor = BackColor;
                foreach (ListViewItem item in m_oListView.Items)
                {
                    item.ForeColor = ForeColor;
                    item.BackColor = BackColor;
                }

                Font = _theme.FontFactory.CreateBodyFont();
            }
        }
    }
}
