using DradeZa;
using Mirilix.Framework.Tabs.PageSet;
using static DradeZa.Documents;

namespace Mirilix.Windows.Tabs.Search
{
    /// <summary>
    /// A file of the current page set searched by the search manager: it is opened through the
    /// page set, which may hand out its temporary copy of a file it downloaded.
    /// </summary>
    public class PageSetSearchResultDoc : SearchManager.SearchResultDoc
    {
        private readonly PageSetDocument m_oPageSetDocument;

        public PageSetSearchResultDoc(PageSetDocument pPageSetDocument)
            : base(pPageSetDocument.FileName)
        {
            m_oPageSetDocument = pPageSetDocument;
        }

        public override Document OpenDocument(out DocumentOpenResultEnu res)
        {
            Document oDocument = m_oPageSetDocument.GetDocument(true);
            res = oDocument != null ? DocumentOpenResultEnu.Success : DocumentOpenResultEnu.Failed;
            return oDocument;
        }
    }
}
