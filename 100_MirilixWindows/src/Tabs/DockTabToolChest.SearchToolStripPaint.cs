/*
 * Paints a border around the tool chest's search box on its tool strip, but only while the search
 * box sits on the strip itself and not in the strip's overflow.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using Mirilix.Core.Framework;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.WebClient;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabToolChest : DockTab
    {
        private delegate ToolChestItem AddItemHandler(Annotation pAnnotation, bool pVal);

        private void SearchToolStrip_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (!_searchBox.IsOnOverflow)
            {
                // The rectangle starts at the search box's corner and is widened by the clear
                // button's width, so a single border spans both controls.
                var searchBoxBound = new System.Drawing.Rectangle(_searchBox.Bounds.Left, _searchBox.Bounds.Top, _searchBox.Width + _clearSearch.Width, _searchBox.Height);
                // Either the inner text box or its host holding focus counts, so the border draws
                // in the focused style in both cases.
                bool isFocused = _searchBox.TextBox.Focused || _searchBox.Focused;
                DockTabSearchBoxHelper.DrawSearchBoxBorder(searchBoxBound, _searchBox.BBTextBox.Enabled, isFocused, e);
            }
        }
    }

}
