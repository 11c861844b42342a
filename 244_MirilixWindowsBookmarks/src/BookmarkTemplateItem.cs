/*
 * Shows one template as a checkable list row: title as text, file path as second column, checked
 * when the template is not hidden.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.Bookmarks
{
    public class BookmarkTemplateItem : ListViewItem
    {
        private BookmarkTemplate m_oTemplate;

        public BookmarkTemplateItem( BookmarkTemplate pTemplate )
        {
            m_oTemplate = pTemplate;
            Text = m_oTemplate.Title;
            Checked = !m_oTemplate.Hidden;
            SubItems.Add( m_oTemplate.FilePath );
        }

        public BookmarkTemplate BookmarkTemplate
        {
            get { return m_oTemplate; }
        }
    }
}
