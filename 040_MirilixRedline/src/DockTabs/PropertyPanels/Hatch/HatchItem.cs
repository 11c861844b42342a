/*
 * List view row for a hatch pattern. It shows the pattern's name in the first column and its
 * description as a sub-item, and keeps the pattern so it can be read back through Hatch.
 */
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Redline.DockTabs.PropertyPanels.Hatch
{
    class HatchItem : ListViewItem
    {
        private HatchPattern mHatch;

        public HatchItem(HatchPattern pHatch)
        {
            mHatch = pHatch;
            this.Text = mHatch.Name;
            this.SubItems.Add(mHatch.Description);
        }

        public HatchPattern Hatch
        {
            get { return mHatch; }
        }
    }
}
