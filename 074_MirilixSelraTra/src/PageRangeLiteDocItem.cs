/*
 * Represents one document as a row in a Windows Forms list view, together with the pages chosen
 * from it and a current position within them. Reset or the copy path fills the state, and
 * RefreshDisplay writes the file name, an optional folder and a page summary into the row's
 * sub-items. The working page list is a lazily built cache. Every setter that changes the range
 * type, selection, reversal or start and end page clears it, and the Pages getter rebuilds it on
 * the next read. Sorting goes through CompareTo, whose keys are picked by the static SortBy shared
 * by all items, with the per-instance ID as the last tie-break.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using DradeZa;
using Mirilix.Core.Utilities;
using Mirilix.Core.Localization;

namespace Mirilix.SelraTra
{
    public class PageRangeLiteDocItem : ListViewItem, IComparable
    {
        /// <summary>
        /// Shared by every instance and read by CompareTo on each comparison, so one value applies
        /// to a whole sort.
        /// </summary>
        internal static SortByEnum SortBy;
        /// <summary>
        /// Incremented for each constructed item to give it a distinct m_iID; the copy path does
        /// not draw from it, so a clone keeps its source's ID.
        /// </summary>
        private static int BASEID = 0;

        protected Document m_oDoc;
        protected int m_iID;
        /// <summary>
        /// Cached working list of zero-based page indices, built by LoadPages from the range type,
        /// the selection and the reverse flag; null marks it stale.
        /// </summary>
        protected List<int> m_oPages;
        /// <summary>
        /// Zero-based page indices chosen for this item; LoadPages copies them for the
        /// SelectedPages and Custom range types.
        /// </summary>
        protected List<int> m_oSelectedPages;
        protected string m_sSelectedPagesText;
        /// <summary>
        /// Range text of the list handed to Reset, or empty when none was given; the
        /// SelectedPagesText setter leaves it unchanged.
        /// </summary>
        protected string m_sSelectedPagesTextDefault;
        protected bool m_bShowFolderPath;
        protected bool m_bPagesReversed;
        /// <summary>
        /// Position within Pages, not a page index into the document.
        /// </summary>
        protected int m_iCurrentPageIndex;
        protected PageRangeEnum m_ePageRange;
        /// <summary>
        /// Start and end are one-based, since Reset stores the active index plus one. Within this
        /// class they are read only by StartPage, EndPage and the sort comparisons, not by
        /// LoadPages.
        /// </summary>
        protected int m_iStartPageRange;
        protected int m_iEndPageRange;
        protected int m_iActivePage;

        internal bool IsDirty { get; set; }
        public string OutputPath { get; set; }

        public PageRangeLiteDocItem(Document pDoc, List<int> pPages, int pActivePage, bool pShowFolderPath)
        {
            m_bShowFolderPath = pShowFolderPath;
            IsDirty = false;
            Reset(pDoc, pPages, pActivePage);
            m_iID = BASEID++;
        }

        public enum SortByEnum { Name, Path, Date, StartPage, EndPage };

        /// <summary>
        /// Rebinds the item to a document and rebuilds its selection. With no page list it starts
        /// in AllPages mode; otherwise it starts in SelectedPages mode with start and end set to
        /// the same one-based page.
        /// </summary>
        public virtual void Reset(Document pDoc, List<int> pPages, int pActivePage)
        {
            m_oDoc = pDoc;
            // Clears the cache so the first read of Pages below rebuilds it for the new document
            // and selection.
            m_oPages = null;
            m_bPagesReversed = false;
            m_oSelectedPages = pPages;

            if (pPages != null)
            {
                m_sSelectedPagesTextDefault = PageRangeHelper.ParsePageListToRanges(m_oSelectedPages, null, null);
            }
            else
            {
                m_sSelectedPagesTextDefault = string.Empty;
            }

            m_iActivePage = pActivePage;
            m_iCurrentPageIndex = 0;

            Text = ShortFileName;
            // Two sub-items are added so indexes 1 and 2 exist before RefreshDisplay runs, which
            // LoadPages also calls when Pages is first read below.
            SubItems.Add("");
            SubItems.Add("");

            if (m_oSelectedPages == null)
            {
                m_ePageRange = PageRangeEnum.AllPages;

                // Example: a 10-page document with active index 3 gives start 4, end 10 and a
                // selection of just [3]. A negative active index selects all ten pages instead,
                // and an index of 10 or more leaves the selection null.
                m_iStartPageRange = pActivePage + 1;
                m_iEndPageRange = m_oDoc.DocCatalog.Pages.Count;

                if (pActivePage >= 0 && pActivePage < m_iEndPageRange)
                {
                    m_oSelectedPages = new List<int>();
                    m_oSelectedPages.Add(pActivePage);
                }
                else if (pActivePage < 0)
                {
                    m_oSelectedPages = new List<int>();
                    int iCount = m_iEndPageRange;
                    for (int iLoop = 0; iLoop < iCount; iLoop++)
                    {
                        m_oSelectedPages.Add(iLoop);
                    }
                }
            }
            else
            {
                m_ePageRange = PageRangeEnum.SelectedPages;
                // Reading Pages here builds the cache from the given list. Example: pages [4, 6]
                // with active index 2 do not contain it, so start is the first listed page, 4,
                // plus one, giving 5, and end is also 5.
                if (Pages.Contains(pActivePage) || Pages.Count == 0)
                {
                    m_iStartPageRange = pActivePage + 1;
                }
                else
                {
                    m_iStartPageRange = m_oPages[0] + 1;
                }
                m_iEndPageRange = m_iStartPageRange;
            }

            m_sSelectedPagesText = PageRangeHelper.ParsePageListToRanges(m_oSelectedPages, null, null);

            // The current index stays 0 unless the active page is in the working list; with all 10
            // pages and active index 3 it becomes 3.
            if (Pages.Contains(pActivePage))
            {
                m_iCurrentPageIndex = Pages.IndexOf(pActivePage);
            }

            RefreshDisplay();
            m_sSelectedPagesText = PageRangeHelper.ParsePageListToRanges(m_oSelectedPages, null, null);
        }

        /// <summary>
        /// Copy constructor used by Clone; Apply does all the copying.
        /// </summary>
        protected PageRangeLiteDocItem(PageRangeLiteDocItem pCopy) : base() { Apply(pCopy); }

        public override object Clone()
        {
            return new PageRangeLiteDocItem(this);
        }

        /// <summary>
        /// Copies another item's state into this one. The selection list is assigned by reference,
        /// so both items share one List object, while the page cache is cleared so each item
        /// rebuilds its own. The ID is copied too, so CompareTo ranks a clone and its source as
        /// equal when every other key also matches.
        /// </summary>
        public void Apply(PageRangeLiteDocItem pCopy)
        {
            this.m_oDoc = pCopy.m_oDoc;
            this.m_iID = pCopy.m_iID;
            this.m_oPages = null;
            this.m_bPagesReversed = pCopy.m_bPagesReversed;
            this.m_bShowFolderPath = pCopy.m_bShowFolderPath;
            this.UNCFilename = pCopy.UNCFilename;

            Text = ShortFileName;
            SubItems.Add("");
            SubItems.Add("");

            this.m_oSelectedPages = pCopy.m_oSelectedPages;
            this.m_sSelectedPagesText = pCopy.SelectedPagesText;
            this.m_sSelectedPagesTextDefault = pCopy.SelectedPagesTextDefault;
            this.m_ePageRange = pCopy.m_ePageRange;
            this.m_iStartPageRange = pCopy.m_iStartPageRange;
            this.m_iEndPageRange = pCopy.m_iEndPageRange;
            this.m_iActivePage = pCopy.m_iActivePage;
            this.m_iCurrentPageIndex = pCopy.m_iCurrentPageIndex;

            RefreshDisplay();
        }

        /// <summary>
        /// Writes the row text. With the folder column shown, sub-item 1 holds the directory and
        /// sub-item 2 the page summary. Without it, the full path goes into the tooltip and the
        /// summary into sub-item 1.
        /// </summary>
        public virtual void RefreshDisplay()
        {
            Text = ShortFileName;

            if (m_bShowFolderPath)
            {
                this.SubItems[1].Text = Path.GetDirectoryName(m_oDoc.FileName);
            }
            else
            {
                this.ToolTipText = m_oDoc.FileName;
            }

            StringBuilder oBuilder = new StringBuilder();
            int iPageCount = m_oDoc.DocCatalog.Pages.Count;
            // Reading Pages may build the cache. LoadPages assigns m_oPages before calling back
            // here, so this read returns the cache rather than recursing.
            List<int> oPages = Pages;
            bool bAllPages = (m_ePageRange == PageRangeEnum.AllPages);

            // In AllPages mode the summary reads: the translated all-pages label, an opening
            // parenthesis, the ranges, the translated "of" word with the total count, then a
            // closing parenthesis.
            if (bAllPages)
            {
                oBuilder.Append(CoreLoc.Translated.StrAllPages);
                oBuilder.Append(" (");
            }

            oBuilder.Append(PageRangeHelper.ParsePageListToRanges(oPages, "", ""));
            oBuilder.Append(' ');
            oBuilder.Append(CoreLoc.Translated.StrOf);
            oBuilder.Append(' ');
            oBuilder.Append(iPageCount);

            if (bAllPages)
            {
                oBuilder.Append(')');
            }

            if (m_bShowFolderPath)
            {
                SubItems[2].Text = oBuilder.ToString();
            }
            else
            {
                SubItems[1].Text = oBuilder.ToString();
            }
        }

        public bool ReplaceDocument(Document pDoc)
        {
            // A null document is rejected and the old one is kept. On success, the cached Pages
            // is rebuilt and the display text is refreshed.
            if (pDoc == null)
            {
                return false;
            }
            m_oDoc = pDoc;
            m_oPages = null;
            RefreshDisplay();
            return true;
        }

        public string GetSubItemText(int pIndex) { return SubItems[pIndex].Text; }

        public string UNCFilename { get; set; }

        public string ShortFileName
        {
            get
            {
                return m_oDoc.TitleBuilder.BuildShortFileName();
            }
        }

        public string FileName
        {
            get
            {
                // A non-empty UNCFilename takes precedence over the document's local file name.
                if (string.IsNullOrEmpty(UNCFilename))
                {
                    return m_oDoc.LocalFileName;
                }
                else
                {
                    return UNCFilename;
                }
            }
        }

        public string UniqueDocumentIdentifier
        {
            get
            {
                return m_oDoc.TitleBuilder.BuildUniqueDocumentIdentifier();
            }
        }

        public string FullyQualifiedDisplayName
        {
            get
            {
                return m_oDoc.TitleBuilder.BuildFullyQualifiedFriendlyTitle();
            }
        }

        public Document Document
        {
            get { return m_oDoc; }
        }

        /// <summary>
        /// Rebuilt lazily after any change that cleared m_oPages. For SelectedPages or Custom with
        /// a null selection, this returns an empty list.
        /// </summary>
        public List<int> Pages
        {
            get
            {
                if (m_oPages == null)
                {
                    LoadPages();
                }
                return m_oPages;
            }
        }

        public List<int> SelectedPages
        {
            get { return m_oSelectedPages; }
            set { m_oSelectedPages = value; }
        }

        public string SelectedPagesText
        {
            get { return m_sSelectedPagesText; }
            set
            {
                // Assigning the same text does nothing, so the selection is not reparsed.
                if (m_sSelectedPagesText != value)
                {
                    m_sSelectedPagesText = value;
                    // Captured before the selection is replaced, while Pages still holds the old
                    // list, so the fallback below can use the page that was current.
                    Page oCurPage = CurrentPage;

                    // The text is turned into page indices against this document. The resulting
                    // list replaces the old selection object rather than editing it, so an item
                    // cloned from this one keeps the old list.
                    m_oSelectedPages = DradeZa.Util.PDFUtil.ParsePageRangestoList(m_oDoc, m_sSelectedPagesText);

                    // The selection is never left empty: the current page is added as its
                    // only entry.
                    if (m_oSelectedPages.Count == 0)
                    {
                        m_oSelectedPages.Add(oCurPage != null ? oCurPage.Index : 0);
                    }
                    // Clears the cache so the next read of Pages reflects the new selection.
                    m_oPages = null;
                }
            }
        }

        public string SelectedPagesTextDefault
        {
            get
            {
                return m_sSelectedPagesTextDefault;
            }
            internal set
            {
                m_sSelectedPagesTextDefault = value;
            }
        }

        public bool PageReverse
        {
            get
            {
                return m_bPagesReversed;
            }
            set
            {
                // Only a change clears the cache; LoadPages applies the reversal when it rebuilds.
                if (m_bPagesReversed != value)
                {
                    m_bPagesReversed = value;
                    m_oPages = null;
                }
            }
        }

        /// <summary>
        /// Builds m_oPages from the range type: every document index for AllPages, a copy of the
        /// selection for SelectedPages and Custom, and an empty list for any other value. Reversal
        /// is applied afterwards, and then the row text is refreshed.
        /// </summary>
        private void LoadPages()
        {
            m_oPages = new List<int>();
            int iCount;
            switch (m_ePageRange)
            {
                case PageRangeEnum.AllPages:
                    iCount = m_oDoc.DocCatalog.Pages.Count;
                    for (int iLoop = 0; iLoop < iCount; iLoop++)
                    {
                        m_oPages.Add(iLoop);
                    }
                    break;
                case PageRangeEnum.SelectedPages:
                case PageRangeEnum.Custom:
                    if (m_oSelectedPages == null)
                    {
                        // Returning here leaves an empty list and skips both the reversal and the
                        // display refresh.
                        return;
                    }
                    foreach (int iPage in m_oSelectedPages)
                    {
                        m_oPages.Add(iPage);
                    }
                    break;
            }
            if (m_bPagesReversed)
            {
                // Example: a selection [1, 4, 7] with reversal on becomes [7, 4, 1], so position 0
                // then points at page index 7.
                m_oPages.Reverse();
            }
            RefreshDisplay();
        }

        /// <summary>
        /// The getter clamps the stored value into the range 0 to Count-1 and keeps the result.
        /// With an empty Pages list that range is empty and the value becomes -1, which CurrentPage
        /// guards against.
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                if (m_iCurrentPageIndex >= Pages.Count)
                {
                    m_iCurrentPageIndex = Pages.Count - 1;
                }
                else if (m_iCurrentPageIndex < 0)
                {
                    m_iCurrentPageIndex = 0;
                }
                return m_iCurrentPageIndex;
            }
            set
            {
                // Example: with five pages, setting 7 stores 4 and setting -1 stores 0.
                if (value >= Pages.Count)
                {
                    m_iCurrentPageIndex = Pages.Count - 1;
                }
                else if (value < 0)
                {
                    m_iCurrentPageIndex = 0;
                }
                else
                {
                    m_iCurrentPageIndex = value;
                }
            }
        }

        public Page CurrentPage
        {
            get
            {
                List<int> oPages = Pages;
                int iCurIndex = CurrentPageIndex;
                if (oPages.Count > 0)
                {
                    // Pages holds zero-based document indices, so the entry at the current
                    // position indexes DocCatalog.Pages directly.
                    return m_oDoc.DocCatalog.Pages[oPages[iCurIndex]];
                }
                return null;
            }
        }

        public PageRangeEnum PageRangeType
        {
            get
            {
                return m_ePageRange;
            }

            set
            {
                // CurrentPage is read from the old Pages before it is rebuilt for the new range type.
                Page oCurPage = this.CurrentPage;
                this.m_ePageRange = value;
                m_oPages = null;

                if (oCurPage != null)
                {
                    // If the page is not in the rebuilt list, IndexOf gives -1 and the
                    // CurrentPageIndex setter clamps it to 0, the first page of the new range.
                    int iIndex = oCurPage.Index;
                    CurrentPageIndex = Pages.IndexOf(iIndex);
                }
            }
        }

        public int StartPage
        {
            get { return m_iStartPageRange; }
        }

        /// <summary>
        /// Sets the one-based start and, when asked, pushes the end up to match: start 8 with end 5
        /// makes end 8. Without the flag the end can stay below the start.
        /// </summary>
        public void StartPageSet(int pStartPage, bool pUpdateEndPage)
        {
            m_iStartPageRange = pStartPage;

            if (pUpdateEndPage)
            {
                if (m_iEndPageRange < m_iStartPageRange)
                {
                    m_iEndPageRange = m_iStartPageRange;
                }
            }
            m_oPages = null;
        }

        public int EndPage
        {
            get { return m_iEndPageRange; }
        }

        /// <summary>
        /// Mirrors StartPageSet: end 3 with start 6 and the flag set makes start 3.
        /// </summary>
        public void EndPageSet(int pEndPage, bool pUpdateStartPage)
        {
            m_iEndPageRange = pEndPage;

            if (pUpdateStartPage)
            {
                if (m_iEndPageRange < m_iStartPageRange)
                {
                    m_iStartPageRange = m_iEndPageRange;
                }
            }
            m_oPages = null;
        }

        /// <summary>
        /// Compares only the file name part of the document's FileName, not the UNC-aware FileName
        /// property, using string.CompareTo, which is culture-sensitive.
        /// </summary>
        private int CompareToFileName(PageRangeLiteDocItem pIfi)
        {
            string sFirst = Path.GetFileName(this.m_oDoc.FileName);
            string sSecond = Path.GetFileName(pIfi.m_oDoc.FileName);
            return sFirst.CompareTo(sSecond);
        }

        private int CompareToPath(PageRangeLiteDocItem pIfi)
        {
            string sFirst = this.m_oDoc.FileName;
            string sSecond = pIfi.m_oDoc.FileName;
            return sFirst.CompareTo(sSecond);
        }

        /// <summary>
        /// Orders by the last write time of each local file, read from disk on every comparison.
        /// </summary>
        private int CompareToDate(PageRangeLiteDocItem pIfi)
        {
            FileInfo oFirst = new FileInfo(this.m_oDoc.LocalFileName);
            FileInfo oSecond = new FileInfo(pIfi.m_oDoc.LocalFileName);
            long lFirst = oFirst.LastWriteTime.Ticks;
            long lSecond = oSecond.LastWriteTime.Ticks;

            return lFirst.CompareTo(lSecond);
        }

        private int CompareToStartPage(PageRangeLiteDocItem pIfi)
        {
            return m_iStartPageRange.CompareTo(pIfi.m_iStartPageRange);
        }

        private int CompareToEndPage(PageRangeLiteDocItem pIfi)
        {
            return m_iEndPageRange.CompareTo(pIfi.m_iEndPageRange);
        }

        /// <summary>
        /// Picks the key chain from SortBy and moves to the next key on each tie, ending with the
        /// creation ID. Example with StartPage: two items both starting at 3 are ordered by end
        /// page, then by file name, then by ID. A non-item argument throws ArgumentException, and
        /// an unlisted SortBy value returns 0.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if (obj is PageRangeLiteDocItem)
            {
                PageRangeLiteDocItem oFirst = obj as PageRangeLiteDocItem;
                int result = 0;
                switch (PageRangeLiteDocItem.SortBy)
                {
                    case SortByEnum.Name:
                        result = CompareToFileName(oFirst);
                        if (result == 0)
                        {
                            result = CompareToStartPage(oFirst);
                            if (result == 0)
                            {
                                result = CompareToEndPage(oFirst);
                                if (result == 0)
                                {
                                    return m_iID.CompareTo(oFirst.m_iID);
                                }
                            }
                        }
                        return result;
                    case SortByEnum.Path:
                        result = CompareToPath(oFirst);
                        if (result == 0)
                        {
                            result = CompareToStartPage(oFirst);
                            if (result == 0)
                            {
                                result = CompareToEndPage(oFirst);
                                if (result == 0)
                                {
                                    return m_iID.CompareTo(oFirst.m_iID);
                                }
                            }
                        }
                        return result;
                    case SortByEnum.Date:
                        result = CompareToDate(oFirst);
                        if (result == 0)
                        {
                            result = CompareToPath(oFirst);
                            if (result == 0)
                            {
                                result = CompareToStartPage(oFirst);
                                if (result == 0)
                                {
                                    result = CompareToEndPage(oFirst);
                                    if (result == 0)
                                    {
                                        return m_iID.CompareTo(oFirst.m_iID);
                                    }
                                }
                            }
                        }
                        return result;
                    case SortByEnum.StartPage:
                        result = CompareToStartPage(oFirst);
                        if (result == 0)
                        {
                            result = CompareToEndPage(oFirst);
                            if (result == 0)
                            {
                                result = CompareToFileName(oFirst);
                                if (result == 0)
                                {
                                    return m_iID.CompareTo(oFirst.m_iID);
                                }
                            }
                        }
                        return result;
                    case SortByEnum.EndPage:
                        result = CompareToEndPage(oFirst);
                        if (result == 0)
                        {
                            result = CompareToStartPage(oFirst);
                            if (result == 0)
                            {
                                result = CompareToFileName(oFirst);
                                if (result == 0)
                                {
                                    return m_iID.CompareTo(oFirst.m_iID);
                                }
                            }
                        }
                        return result;
                }
                return 0;
            }
            throw new ArgumentException();
        }

        /// <summary>
        /// Gives the zero-based indices 0 to count-1, the same list LoadPages builds for AllPages.
        /// </summary>
        public static List<int> BuildAllPagesList(Document pDoc)
        {
            List<int> pagelist = new List<int>();
            int pageCount = pDoc.DocCatalog.Pages.Count;

            for (int i = 0; i < pageCount; i++)
                pagelist.Add(i);

            return pagelist;
        }

        /// <summary>
        /// Writes one-based text, such as "1-12" for a 12-page document, through SelectedPagesText,
        /// so the selection is reparsed and the cache cleared. The range type is left as it was.
        /// </summary>
        public void AllPagesSelected()
        {
            if (m_oDoc != null)
            {
                this.SelectedPagesText = "1-" + m_oDoc.DocCatalog.Pages.Count;
            }
        }

        /// <summary>
        /// The range type is stored both as a flag and as its enum value cast to byte, and the
        /// selection is kept as range text rather than as a list.
        /// </summary>
        public PageRangeData GetPageRangeData()
        {
            PageRangeData pd = new PageRangeData();
            pd.AllPagesSelected = this.m_ePageRange == PageRangeEnum.AllPages;
            pd.PageRangeType = (byte)this.m_ePageRange;
            pd.SelectedPages = this.SelectedPagesText;
            return pd;
        }
    }
}
