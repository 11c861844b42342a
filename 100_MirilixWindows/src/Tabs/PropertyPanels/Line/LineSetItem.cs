/*
 * Shows a line style set as a list view row: the title as text, the location as a subitem, and a
 * checkbox ticked when the set is not hidden.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.PropertyPanels.Line
{
    public class LineSetItem : ListViewItem
    {
        private ALineSet m_oLineSet;
        public LineSetItem(ALineSet pLineSet)
        {
            m_oLineSet = pLineSet;
            Text = m_oLineSet.Title;
            Checked = !m_oLineSet.Hidden;
            SubItems.Add(m_oLineSet.Location);
        }

        public ALineSet LineSet
        {
            get
            {
                return m_oLineSet;
            }
        }
    }
}
