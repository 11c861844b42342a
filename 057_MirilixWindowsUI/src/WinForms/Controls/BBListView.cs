using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// User Interface Component.
    /// </summary>
    public class BBListView : ListView
    {
        /// <summary>
        /// _font is used for all drawn text. The Font property set in the constructor does not
        /// affect it.
        /// </summary>
        private ITheme _theme;
        private Font _font;

        private bool _hasSetColumnWidth;

        private readonly HashSet<ListViewItem> _invalidatedItems = new HashSet<ListViewItem>();

        /// <summary>
        /// Constructor
        /// </summary>
        public BBListView()
        {
            // BBTheme.Theme must be non-null here: the Theme setter reads FontFactory without a
            // null check.
            UpdateToCurrentTheme();
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;

            // OwnerDraw sends every item, subitem and header through the overrides below.
            OwnerDraw = true;
            DoubleBuffered = true;
            BorderStyle = BorderStyle.FixedSingle;
            // This font only affects the control's own metrics. Drawn text uses the theme's body
            // font in _font.
            this.Font = new Font(DefaultFont.FontFamily, 14);
        }

        /// <summary>
        /// Update to the currently active theme
        /// </summary>
        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        private void BBTheme_ThemeChanged(object sender, object args)
        {
            UpdateToCurrentTheme();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets/Sets the Theme for the list view
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                if (!object.Equals(value, _theme))
                {
                    _theme = value;
                    // The font is rebuilt on every theme change. The colours below are read live
                    // from Theme on each paint.
                    _font = _theme.FontFactory.CreateBodyFont();
                    this.BackColor = ColorBackground;
                    this.ForeColor = ColorText;

                    this.Invalidate();
                }
            }
        }

        #region Colors

        Color ColorBorder { get { return Theme.ControlOutlineColor; } }

        Color ColorBackground { get { return Theme.UIBackgroundColor; } }

        Color ColorItem { get { return Theme.UIBackgroundColor; } }

        Color ColorItem2 { get { return Theme.UIForegroundColor; } }

        Color ColorItemSelected { get { return ExtendedGraphics.CalculateColorBlend(Theme.UIForegroundColor, Theme.ItemFocusedColor, Theme.SelectedHoverOpacity); } }

        Color ColorItemSelectedNoFocus { get { return ExtendedGraphics.CalculateColorBlend(Theme.UIForegroundColor, Theme.ItemFocusedColor, Theme.SelectedOpacity); } }

        Color ColorText { get { return Theme.PrimaryTextColor; } }

        #endregion

        #region Event Overrides

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            var backgroundColor = ColorItem;
            // Even rows (0, 2, 4...) use UIForegroundColor and odd rows use UIBackgroundColor.
            if ((e.Item.Index % 2) == 0)    //Every other item is a slightly different color
            {
                backgroundColor = ColorItem2;
            }

            // Selection overrides the stripe. With focus the blend uses SelectedHoverOpacity,
            // without focus SelectedOpacity.
            if (e.Item.Selected)
            {
                backgroundColor = Focused ? ColorItemSelected : ColorItemSelectedNoFocus;
            }

            using (SolidBrush br = new SolidBrush(backgroundColor))
            {
                e.Graphics.FillRectangle(br, e.Bounds);
            }

            // In Details view the text is drawn per subitem. Other views draw it here using column
            // 0's alignment, or left alignment when there are no columns.
            if (View != View.Details)
            {
                DrawText(e.Graphics, e.Bounds, e.Item.Text, 0);
            }
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            var backgroundColor = ColorItem;
            if ((e.Item.Index % 2) == 0)    //Every other item is a slightly different color
            {
                backgroundColor = ColorItem2;
            }

            if (e.Item.Selected)
            {
                backgroundColor = Focused ? ColorItemSelected : ColorItemSelectedNoFocus;
            }

            using (SolidBrush br = new SolidBrush(backgroundColor))
            {
                e.Graphics.FillRectangle(br, e.SubItem.Bounds);
            }

            DrawText(e.Graphics, e.Bounds, e.SubItem.Text, e.ColumnIndex);
        }

        protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
        {
            base.OnColumnWidthChanging(e);
            // A user resize clears the flag so that the next header paint stretches the last
            // column again.
            _hasSetColumnWidth = false;
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            if (!_hasSetColumnWidth)
            {
                // A width of -2 makes the last column fill the remaining width. The flag keeps
                // this from running on every header paint. At least one column must exist.
                Columns[Columns.Count - 1].Width = -2;
                _hasSetColumnWidth = true;
            }

            using (SolidBrush br = new SolidBrush(ColorItem))
            {
                e.Graphics.FillRectangle(br, e.Bounds);
            }

            var r = e.Bounds;

            using (Pen p = new Pen(ColorBorder, 1))
            {
                // Only the right and bottom edges are drawn, so adjacent headers share a single
                // 1px separator.
                e.Graphics.DrawLine(p, r.Right - 1, r.Top, r.Right - 1, r.Bottom);
                e.Graphics.DrawLine(p, r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
            }

            DrawText(e.Graphics, e.Bounds, e.Header.Text, e.ColumnIndex);
        }

        /// <summary>
        /// Handle the mouse move events
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // _invalidatedItems marks an item as already invalidated, so hovering repaints each
            // item once until OnInvalidated clears the marks. Item Tags are left to callers.
            var item = GetItemAt(e.X, e.Y);
            if (item != null && !_invalidatedItems.Contains(item))
            {
                Invalidate(item.Bounds);
                _invalidatedItems.Add(item);
            }
        }

        /// <summary>
        /// The control is now invalidated.  Let's remove the tags from each item.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);

            // Every invalidation clears the mark of every item, including the partial invalidations
            // started from OnMouseMove.
            _invalidatedItems.Clear();
        }

        /// <summary>
        /// Redraw the control after a column width change.  (Listview control doesn't do this on its own.)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            Invalidate();
        }

        #endregion

        #region Drawing Methods

        private void DrawText(Graphics g, Rectangle r, string text, int columnIndex)
        {
            // Any alignment not listed falls back to MiddleLeft.
            var alignment = ContentAlignment.MiddleLeft;    //default is left
            switch (columnIndex < Columns.Count ? Columns[columnIndex].TextAlign : HorizontalAlignment.Left)
            {
                case HorizontalAlignment.Center:
                    alignment = ContentAlignment.MiddleCenter;
                    break;
                case HorizontalAlignment.Left:
                    alignment = ContentAlignment.MiddleLeft;
                    break;
                case HorizontalAlignment.Right:
                    alignment = ContentAlignment.MiddleRight;
                    break;
            }

            // A 2px left inset that keeps the right edge: X=10, Width=100 becomes X=12, Width=98.
            r.Width -= 2;
            r.X += 2;

            // Text always uses ColorText, whether the row is selected or the control is disabled.
            ExtendedGraphics.DrawText(g, text, r, _font, ColorText, alignment, true, true);
        }
        #endregion
    }
}
