using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs
{
    /// <summary>
    /// The search field of a dock tab's toolbar: a search box with its clear button right after it,
    /// drawn inside one border by the tab's toolbar paint (DrawSearchBoxBorder), so the two look like
    /// one field.
    /// </summary>
    public class DockTabSearchBoxHelper
    {
        private const int BORDER_WIDTH = 1;

        private NorraReltripTextBox _searchBox;
        private string _textOnFocus;

        /// <summary>
        /// Raised when the search box loses focus with a text entered since it got it.
        /// </summary>
        public event EventHandler SearchTextEnteredAndLostFocus;

        /// <summary>
        /// The room the border takes around the search field, scaled for the display.
        /// </summary>
        public static int SearchBoxBorderMargin
        {
            get { return FormsUtil.ScaleUIHiRes(BORDER_WIDTH); }
        }

        /// <summary>
        /// Sets the search box's margin (none on its right, where the clear button follows) and
        /// watches its focus for SearchTextEnteredAndLostFocus.
        /// </summary>
        public void InitSearchBox(NorraReltripTextBox pSearchBox, int pMargin)
        {
            _searchBox = pSearchBox;
            _searchBox.Margin = new Padding(pMargin, pMargin, 0, pMargin);
            _searchBox.TextBox.GotFocus += SearchBox_GotFocus;
            _searchBox.TextBox.LostFocus += SearchBox_LostFocus;
        }

        private void SearchBox_GotFocus(object sender, EventArgs e)
        {
            _textOnFocus = _searchBox.Text;
        }

        private void SearchBox_LostFocus(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_searchBox.Text) && _searchBox.Text != _textOnFocus)
            {
                SearchTextEnteredAndLostFocus?.Invoke(_searchBox, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Lines the clear button up right after the search box, pMargin on its right, and makes
        /// it empty the search box.
        /// </summary>
        public static void InitClearSearchButton(ToolStripItem pClearButton, NorraReltripTextBox pSearchBox, int pMargin)
        {
            pClearButton.Margin = new Padding(0, pSearchBox.Margin.Top, pMargin, pSearchBox.Margin.Bottom);
            pClearButton.Click += (sender, e) => pSearchBox.Text = string.Empty;
        }

        /// <summary>
        /// Draws the border around the search box and its clear button: the focus colour while the
        /// box has focus, the outline colour otherwise, faded while the box is disabled.
        /// </summary>
        public static void DrawSearchBoxBorder(Rectangle pBounds, bool pEnabled, bool pFocused, PaintEventArgs e)
        {
            ITheme theme = BBTheme.Theme;
            Color border = pFocused ? theme.ItemFocusedColor : theme.ControlOutlineColor;
            if (!pEnabled)
            {
                border = theme.UIBackgroundColor.CalculateColorBlend(theme.ControlOutlineColor, theme.DisabledTextOpacity);
            }
            int width = SearchBoxBorderMargin;
            Rectangle rect = Rectangle.Inflate(pBounds, width, width);
            rect.Width -= width;
            rect.Height -= width;
            using (Pen pen = new Pen(border, width))
            {
                e.Graphics.DrawRectangle(pen, rect);
            }
        }
    }
}
