using DradeZa.Annotations;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.ToolChest;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs
{
    using Mirilix.Framework.Dock;
    public partial class DockTabToolChest : DockTab
    {
        /// <summary>
        /// Signature for adding a tool chest item for an annotation; the meaning of the bool
        /// argument is not shown here.
        /// </summary>
        private delegate ToolChestItem AddItemHandler(Annotation pAnnotation, bool pVal);

        /// <summary>
        /// Handler to draw the search box border
        /// </summary>
        private void OnSearchStripPaint(object sender, PaintEventArgs e)
        {
            // don't draw if in overflow menu
            if (!_searchBox.IsOnOverflow)
            {
                // left = searchBox.left, top = searchBox.top, width = searchBox.width + clearSearch.width, Height = searchBox.Height
                Rectangle drawingArea = new Rectangle(_searchBox.Bounds.Left, _searchBox.Bounds.Top,
                    _searchBox.Width + _clearSearch.Width, _searchBox.Height);

                // Focus can rest on the inner text box or on the host item, and either one counts
                // as focused for the border style.
                bool focused = _searchBox.TextBox.Focused || _searchBox.Focused;

                // The border spans the search box plus the clear button beside it, so both look
                // like one field. The enabled look follows the inner text box.
                DockTabSearchBoxHelper.DrawSearchBoxBorder(drawingArea, _searchBox.BBTextBox.Enabled, focused, e);
            }
        }
    }
}
