/*
 * Represents one document as a row in a Windows Forms list view and holds which of its pages are
 * chosen, showing a summary of them in the row's columns. The chosen pages come from a range mode,
 * an odd/even filter and an orientation filter, applied either to the whole document or to a
 * stored list of selected pages. The result is cached in m_oPages and rebuilt lazily through the
 * Pages property after a setter clears it. Every rebuild also rewrites the row's columns. Items
 * sort through IComparable using the static SortBy setting shared by all instances, and
 * ParsePageRangestoList turns typed range text into zero-based page indices.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.Dialogs.PagesManagement;
using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.Drawing;
using Mirilix.Framework.DataAccess;
using Mirilix.Framework.DataAccess.Models;
using Mirilix.Properties;
using Mirilix.Framework.DataAccess.Mapper.IO;
using Mirilix.Framework.Smart;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.Data;

namespace Mirilix.Framework.Dialogs.PagesManagement
{
    /// <summary>
    /// A list view row that also carries page-selection state for one Document; its text is the
    /// short name, SubItems[1] is the folder and SubItems[2] the page summary, and Reset and Apply
    /// add those two sub-items before anything can reach RefreshDisplay.
    /// </summary>
    public class PageRangeDocItem : ListViewItem, IComparable
    {
        #region StaticMembers

        /// <summary>
        /// Shared by every instance and read on each CompareTo call, so changing it changes how all
        /// items order on the next sort; it starts at Name.
        /// </summary>
        internal static SortByEnum SortBy = SortByEnum.Name;

        /// <summary>
        /// The explicit values start at zero, so Name is also the default value of any SortByEnum
        /// field.
        /// </summary>
        public enum SortByEnum : int
        {
            Name = 0,
            Path = 1,
            Date = 2,
            StartPage = 3,
            EndPage = 4,
        }

        #endregion StaticMembers

        /// <summary>
        /// Incremented once per public construction to give m_iID; Clone and Apply copy the ID
        /// instead, so a clone carries the same ID as its source.
        /// </summary>
        private static int idCounter = 0;
        #region Enums
       
        /// <summary>
        /// Odd and Even refer to one-based page numbers: Odd keeps zero-based indices 0, 2, 4 and
        /// Even keeps 1, 3, 5, as BuildPageList shows.
        /// </summary>
        public enum PageRangeFilterEnum
        {
            All,
            Odd,
            Even
        }

        /// <summary>
        /// Landscape keeps pages whose width exceeds their height and Portrait keeps the rest, so a
        /// square page counts as portrait.
        /// </summary>
        public enum PageRangeFilterSizeEnum
        {
            Both,
            Landscape,
            Portrait
        }
        #endregion
        #region Members
        /// <summary>
        /// Every title property and every page catalogue read goes through this document, so it
        /// must be set before Text or RefreshDisplay is used.
        /// </summary>
        protected Document m_oDoc;

        /// <summary>
        /// Last tie-breaker in CompareTo, so two items only compare equal when they share an ID, as
        /// a clone does with its source.
        /// </summary>
        protected int m_iID;

        /// <summary>
        /// Holds the filtered and possibly reversed zero-based page indices; null means stale, and
        /// the Pages getter rebuilds it on the next read. The range, filter, reversal, start/end
        /// and selection-text setters set it to null.
        /// </summary>
        protected List<int> m_oPages; // list of pages in document
        /// <summary>
        /// Zero-based document page indices that feed the SelectedPages and Custom modes; when they
        /// come from parsing they keep the typed order and any duplicates.
        /// </summary>
        protected List<int> m_oSelectedPages; // List of manually selected pages
        protected string m_sSelectedPagesText; // Either a "custom" selection of pages or a manual typed in set of page ranges
        protected string m_sSelectedPagesTextDefault; // parse of m_oSelectedPages in page range format
        /// <summary>
        /// When true, BuildPageList reverses the finished list, after filtering.
        /// </summary>
        protected bool m_bPagesReversed;

        /// <summary>
        /// Used as a position within the Pages list, because CurrentPage reads pages[currIndex];
        /// CurrentPageIndex clamps it to the list bounds on every read and write.
        /// </summary>
        protected int m_iCurrentPageIndex; // is this an index into this documents PageIndex

        /// Stores the current range setting for the document
        protected PageRangeEnum m_ePageRange;
        /// <summary>
        /// Both filters apply to the AllPages, SelectedPages and Custom modes; the CurrentPage and
        /// CurrentView modes reset them to All and Both when the list is built.
        /// </summary>
        protected PageRangeFilterEnum m_ePageRangeFilter;
        protected PageRangeFilterSizeEnum m_ePageRangeFilterSize;
        /// <summary>
        /// One-based page numbers: Reset sets the start to the active page plus one and the end to
        /// the page count or to the start, and they serve as the StartPage and EndPage sort keys.
        /// </summary>
        protected int m_iStartPageRange;
        protected int m_iEndPageRange;
        /// <summary>
        /// Zero-based document page index given at construction; the CurrentPage and CurrentView
        /// modes list it, or page 0 when it is -1.
        /// </summary>
        protected int m_iActivePage;
        #endregion

        #region Properties

        /// Document properties
        public string ShortFileName
        {
            get
            {
                // Delegates to the document's title builder component, which also supplies the
                // unique identifier and friendly title below.
                return m_oDoc.GetComponent<ATitleBuilderDocComponent>().BuildShortFileName();
            }
        }

        public string FileName
        {
            // Returns the local file name, while the name, path and folder compared or shown
            // elsewhere come from Document.FileName.
            get { return m_oDoc.LocalFileName; }
        }

        public string UniqueDocumentIdentifier
        {
            get
            {
                return m_oDoc.GetComponent<ATitleBuilderDocComponent>().BuildUniqueDocumentIdentifier();
            }
        }

        public string FullyQualifiedDisplayName
        {
            get { return m_oDoc.GetComponent<ATitleBuilderDocComponent>().BuildFullyQualifiedFriendlyTitle(); }
        }

        public Document Document
        {
            get { return m_oDoc; }
        }
        
        /// Pages properties
        public List<int> Pages
        {
            get
            {
                // Rebuilds lazily after a setter cleared the cache; BuildPageList also refreshes
                // the row text as a side effect.
                if (m_oPages == null)
                {
                    BuildPageList();
                }
                return m_oPages;
            }
        }
       
        public List<int> SelectedPages
        {
            get { return m_oSelectedPages; }
            // Assigns the list as given, without parsing, updating SelectedPagesText or clearing
            // the cached page list.
            set { m_oSelectedPages = value; }
        }

        public string SelectedPagesText
        {
            get { return m_sSelectedPagesText; }
            set
            {
                // Only a changed string is reparsed, so assigning the same text keeps the current
                // selection list and cache.
                if (m_sSelectedPagesText != value)
                {
                    m_sSelectedPagesText = value;
                    // Parses against the current document; if no valid page is found the empty
                    // result gets a single entry holding m_iCurrentPageIndex, so the selection is
                    // never left empty.
                    m_oSelectedPages = ParsePageRangestoList(m_oDoc, m_sSelectedPagesText);
                    if (m_oSelectedPages.Count == 0)
                        m_oSelectedPages.Add(m_iCurrentPageIndex);
                    // Clearing the cache makes the next Pages read apply the filters to the new
                    // selection; m_ePageRange is left unchanged.
                    m_oPages = null;
                }
            }
        }

        public string SelectedPagesTextDefault
        {
            get{return m_sSelectedPagesTextDefault;}
            // Only code in the same assembly can replace the default text; Reset computes it from
            // the page list passed in.
            internal set { m_sSelectedPagesTextDefault = value; }
        }

        protected RectangleF m_rWindowRect;
        public RectangleF WindowRect
        {
            get { return m_rWindowRect; }
            set { m_rWindowRect = value; }
        }

        public bool PageReverse
        {
            get { return m_bPagesReversed; }
            set
            {
                // Only a real change clears the cache, so setting the same value keeps the built
                // list.
                if (m_bPagesReversed != value)
                {
                    m_bPagesReversed = value;
                    m_oPages = null;
                }
            }
        }

        /// <summary>
        /// Fills m_oPages from the range mode, then the odd/even filter, then the orientation
        /// filter, all as zero-based indices, reverses it when requested and refreshes the row. The
        /// list is assigned before filling, so the Pages read inside RefreshDisplay finds it set
        /// and does not rebuild again. Example on a five-page document in AllPages mode with Even
        /// and Both: indices 1 and 3, that is pages 2 and 4.
        /// </summary>
        private void BuildPageList()
        {
            m_oPages = new List<int>();
            // Prep
            switch (m_ePageRange)
            {
                case PageRangeEnum.AllPages:
                    {
                        // Add all pages
                        int count = m_oDoc.DocCatalog.Pages.Count;
                        // For the whole document the loops walk indices directly, starting at 0
                        // for all and odd page numbers or at 1 for even ones, stepping by 2 for
                        // the parity filters.
                        switch (m_ePageRangeFilter)
                        {
                            case PageRangeFilterEnum.All:
                                switch (m_ePageRangeFilterSize)
                                {
                                    case PageRangeFilterSizeEnum.Both:
                                        for (int i = 0; i < count; i++)
                                        {
                                            m_oPages.Add(i);
                                        }
                                        break;
                                    // Orientation compares each page's Width with its Height; only
                                    // the Landscape and Portrait cases read page objects, while
                                    // Both needs only the count.
                                    case PageRangeFilterSizeEnum.Landscape:
                                        Pages pages = m_oDoc.DocCatalog.Pages;
                                        for (int i = 0; i < count; i++)
                                        {
                                            Page page = pages[i];
                                            if (page.Width > page.Height)
                                                m_oPages.Add(i);
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Portrait:
                                        pages = m_oDoc.DocCatalog.Pages;
                                        for (int i = 0; i < count; i++)
                                        {
                                            Page page = pages[i];
                                            if (page.Width <= page.Height)
                                                m_oPages.Add(i);
                                        }
                                        break;
                                }
                                break;
                            case PageRangeFilterEnum.Even:
                                switch (m_ePageRangeFilterSize)
                                {
                                    case PageRangeFilterSizeEnum.Both:
                                        // Starting at 1 with step 2 gives indices 1, 3, 5, which
                                        // are the even one-based page numbers.
                                        for (int i = 1; i < count; i += 2)
                                        {
                                            m_oPages.Add(i);
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Landscape:
                                        Pages pages = m_oDoc.DocCatalog.Pages;
                                        for (int i = 1; i < count; i += 2)
                                        {
                                            Page page = pages[i];
                                            if (page.Width > page.Height)
                                                m_oPages.Add(i);
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Portrait:
                                        pages = m_oDoc.DocCatalog.Pages;
                                        for (int i = 1; i < count; i += 2)
                                        {
                                            Page page = pages[i];
                                            if (page.Width <= page.Height)
                                                m_oPages.Add(i);
                                        }
                                        break;
                                }
                                break;
                            case PageRangeFilterEnum.Odd:
                                switch (m_ePageRangeFilterSize)
                                {
                                    case PageRangeFilterSizeEnum.Both:
                                        // Starting at 0 with step 2 gives indices 0, 2, 4, the odd
                                        // one-based page numbers.
                                        for (int i = 0; i < count; i += 2)
                                        {
                                            m_oPages.Add(i);
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Landscape:
                                        Pages pages = m_oDoc.DocCatalog.Pages;
                                        for (int i = 0; i < count; i += 2)
                                        {
                                            Page page = pages[i];
                                            if (page.Width > page.Height)
                                                m_oPages.Add(i);
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Portrait:
                                        pages = m_oDoc.DocCatalog.Pages;
                                        for (int i = 0; i < count; i += 2)
                                        {
                                            Page page = pages[i];
                                            if (page.Width <= page.Height)
                                                m_oPages.Add(i);
                                        }
                                        break;
                                }
                                break;
                        }
                    }
                    break;
                // Both modes draw from m_oSelectedPages in its stored order, keeping duplicates;
                // the parity test uses the index itself, so index % 2 == 1 marks an even page
                // number.
                case PageRangeEnum.SelectedPages:
                case PageRangeEnum.Custom:
                    {
                        // With no selection the method returns with the list still empty, skipping
                        // both the reversal and the display refresh.
                        if (m_oSelectedPages == null)
                            return;

                        switch (m_ePageRangeFilter)
                        {
                            case PageRangeFilterEnum.All:
                                switch (m_ePageRangeFilterSize)
                                {
                                    case PageRangeFilterSizeEnum.Both:
                                        foreach (int iPageIndex in m_oSelectedPages)
                                        {
                                            m_oPages.Add(iPageIndex);
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Landscape:
                                        Pages pages = m_oDoc.DocCatalog.Pages;
                                        foreach (int iPageIndex in m_oSelectedPages)
                                        {
                                            // Indexes the catalogue directly with each stored
                                            // value, so the selection must hold indices that exist
                                            // in this document.
                                            Page page = pages[iPageIndex];
                                            if (page.Width > page.Height)
                                                m_oPages.Add(iPageIndex);
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Portrait:
                                        pages = m_oDoc.DocCatalog.Pages;
                                        foreach (int iPageIndex in m_oSelectedPages)
                                        {
                                            Page page = pages[iPageIndex];
                                            if (page.Width <= page.Height)
                                                m_oPages.Add(iPageIndex);
                                        }
                                        break;
                                }
                                break;
                            case PageRangeFilterEnum.Even:
                                switch (m_ePageRangeFilterSize)
                                {
                                    case PageRangeFilterSizeEnum.Both:
                                        foreach (int iPageIndex in m_oSelectedPages)
                                        {
                                            if ((iPageIndex % 2) == 1)
                                            {
                                                m_oPages.Add(iPageIndex);
                                            }
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Landscape:
                                        Pages pages = m_oDoc.DocCatalog.Pages;
                                        foreach (int iPageIndex in m_oSelectedPages)
                                        {
                                            if ((iPageIndex % 2) == 1)
                                            {
                                                Page page = pages[iPageIndex];
                                                if (page.Width > page.Height)
                                                    m_oPages.Add(iPageIndex);
                                            }
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Portrait:
                                        pages = m_oDoc.DocCatalog.Pages;
                                        foreach (int iPageIndex in m_oSelectedPages)
                                        {
                                            if ((iPageIndex % 2) == 1)
                                            {
                                                Page page = pages[iPageIndex];
                                                if (page.Width <= page.Height)
                                                    m_oPages.Add(iPageIndex);
                                            }
                                        }
                                        break;
                                }
                                break;
                            case PageRangeFilterEnum.Odd:
                                switch (m_ePageRangeFilterSize)
                                {
                                    case PageRangeFilterSizeEnum.Both:
                                        foreach (int iPageIndex in m_oSelectedPages)
                                        {
                                            if ((iPageIndex % 2) == 0)
                                            {
                                                m_oPages.Add(iPageIndex);
                                            }
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Landscape:
                                        Pages pages = m_oDoc.DocCatalog.Pages;
                                        foreach (int iPageIndex in m_oSelectedPages)
                                        {
                                            if ((iPageIndex % 2) == 0)
                                            {
                                                Page page = pages[iPageIndex];
                                                if (page.Width > page.Height)
                                                    m_oPages.Add(iPageIndex);
                                            }
                                        }
                                        break;
                                    case PageRangeFilterSizeEnum.Portrait:
                                        pages = m_oDoc.DocCatalog.Pages;
                                        foreach (int iPageIndex in m_oSelectedPages)
                                        {
                                            if ((iPageIndex % 2) == 0)
                                            {
                                                Page page = pages[iPageIndex];
                                                if (page.Width <= page.Height)
                                                    m_oPages.Add(iPageIndex);
                                            }
                                        }
                                        break;
                                }
                                break;
                        }
                    }
                    break;
                // Single-page modes list just the active page and overwrite both stored filters,
                // so the row summary and later rebuilds treat the list as unfiltered.
                case PageRangeEnum.CurrentPage:
                case PageRangeEnum.CurrentView:
                    {
                        // Add Current page
                        this.m_ePageRangeFilter = PageRangeFilterEnum.All;
                        this.m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Both;
                        // An active page of -1 falls back to index 0, the first page.
                        if (m_iActivePage == -1)
                            m_oPages.Add(0);
                        else
                            m_oPages.Add(m_iActivePage);
                    }
                    break;
            }

            // Reversal runs last, so it flips the already filtered order: 0, 2, 4 becomes 4, 2, 0.
            if (m_bPagesReversed)
            {
                m_oPages.Reverse();
            }

            // Keeps the row's summary column in step with every completed rebuild.
            RefreshDisplay();
        }

        /// <summary>
        /// Clamps to 0..Pages.Count-1 on both read and write; with an empty Pages list the value is
        /// not a usable position, which is why CurrentPage checks the count first.
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                if (m_iCurrentPageIndex >= this.Pages.Count)
                    m_iCurrentPageIndex = this.Pages.Count - 1;
                else if (m_iCurrentPageIndex < 0)
                    m_iCurrentPageIndex = 0;

                return m_iCurrentPageIndex;
            }
            set
            {
                // Example: with four listed pages, setting 7 stores 3, and setting -1, as IndexOf
                // returns for a missing page, stores 0.
                if (value >= this.Pages.Count)
                {
                    m_iCurrentPageIndex = this.Pages.Count - 1;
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

        /// <summary>
        /// Maps the position in Pages to the document's Page object; reading it can trigger a
        /// rebuild through Pages.
        /// </summary>
        public Page CurrentPage
        {
            get
            {
                List<int> pages = this.Pages;
                // The index is read after Pages so the clamp uses the current list length.
                int currIndex = this.CurrentPageIndex;

                if (pages.Count > 0)
                    return m_oDoc.DocCatalog.Pages[pages[currIndex]];

                return null;
            }
        }

        public PageRangeEnum PageRangeType
        {
            get { return m_ePageRange; }
            // The cache is cleared before CurrentPage is read, so CurrentPage rebuilds the list
            // under the new mode and returns the entry at the stored position clamped to the new
            // length; IndexOf then locates that page's Index in the new list, and a miss gives -1,
            // which the setter clamps to 0.
            set
            {
                m_ePageRange = value;
                m_oPages = null;

                // we have to adjust our current page index because the current page may not be in the new selection of pages
                Page curPage = CurrentPage;
                if (curPage != null)
                {
                    int pageIndex = curPage.Index;
                    this.CurrentPageIndex = this.Pages.IndexOf(pageIndex);
                }
            }
        }

        public PageRangeFilterEnum PageRangeFilter
        {
            get { return m_ePageRangeFilter; }
            // Same clear-then-reposition sequence as PageRangeType, applied to the odd/even
            // filter.
            set
            {
                m_ePageRangeFilter = value;
                m_oPages = null;

                // we have to adjust our current page index because the current page may not be in the new selection of pages
                Page curPage = CurrentPage;
                if (curPage != null)
                {
                    int pageIndex = curPage.Index;
                    this.CurrentPageIndex = this.Pages.IndexOf(pageIndex);
                }
            }
        }

        public PageRangeFilterSizeEnum PageRangeFilterSize
        {
            get { return m_ePageRangeFilterSize; }
            // Same clear-then-reposition sequence as PageRangeType, applied to the orientation
            // filter.
            set
            {
                m_ePageRangeFilterSize = value;
                m_oPages = null;

                // we have to adjust our current page index because the current page may not be in the new selection of pages
                Page curPage = CurrentPage;
                if (curPage != null)
                {
                    int pageIndex = curPage.Index;
                    this.CurrentPageIndex = this.Pages.IndexOf(pageIndex);
                }
            }
        }

        public int StartPage
        {
            get { return m_iStartPageRange; }
        }

        /// <summary>
        /// The flag keeps the range ordered: when it is set and the end lies below the new start,
        /// the end moves up to match, so start 8 with end 5 gives 8-8. The cache is cleared either
        /// way.
        /// </summary>
        public void StartPageSet(int pStartPage, bool pUpdateEndPage)
        {
            m_iStartPageRange = pStartPage;
            if (pUpdateEndPage && m_iEndPageRange < m_iStartPageRange)
            {
                m_iEndPageRange = m_iStartPageRange;
            }

            m_oPages = null;
        }

        public int EndPage
        {
            get { return m_iEndPageRange; }
        }

        /// <summary>
        /// Mirror of StartPageSet: when the flag is set and the new end lies below the start, the
        /// start moves down to it, so end 2 with start 6 gives 2-2.
        /// </summary>
        public void EndPageSet(int pEndPage, bool pUpdateStartPage)
        {
            m_iEndPageRange = pEndPage;
            if (pUpdateStartPage && m_iEndPageRange < m_iStartPageRange)
            {
                m_iStartPageRange = m_iEndPageRange;
            }

            m_oPages = null;
        }
        #endregion

        #region ICompare Methods
        /// <summary>
        /// Compares only the file-name part of Document.FileName with the culture-sensitive
        /// String.CompareTo, so same-named files in different folders tie and fall through to the
        /// page keys.
        /// </summary>
        private int GetFileNameCompBTF(PageRangeDocItem compPRDItem)
        {
            String filename1, filename2;

            // get the filenames
            filename1 = System.IO.Path.GetFileName(m_oDoc.FileName);
            filename2 = System.IO.Path.GetFileName(compPRDItem.Document.FileName);

            return filename1.CompareTo(filename2);
        }

        /// <summary>
        /// Compares the full Document.FileName strings, so the folder part decides first.
        /// </summary>
        private int GetFilePathCompBTF(PageRangeDocItem compPRDItem)
        {
            String path1, path2;

            path1 = this.Document.FileName;
            path2 = compPRDItem.Document.FileName;

            return path1.CompareTo(path2);
        }

        /// <summary>
        /// Orders by the last write time of each local file in ticks, reading the file system on
        /// every comparison.
        /// </summary>
        private int GetFileDateCompBTF(PageRangeDocItem compPRDItem)
        {
            FileInfo fi1, fi2;
            Int64 ft1, ft2;

            fi1 = new FileInfo(this.Document.LocalFileName);
            fi2 = new FileInfo(compPRDItem.Document.LocalFileName);

            ft1 = fi1.LastWriteTime.Ticks;
            ft2 = fi2.LastWriteTime.Ticks;
            return ft1.CompareTo(ft2);
        }

        /// <summary>
        /// The page sort keys use the stored one-based range bounds, not the built page list.
        /// </summary>
        private int GetStartPageCompBTF(PageRangeDocItem compPRDItem)
        {
            return m_iStartPageRange.CompareTo(compPRDItem.m_iStartPageRange);
        }

        private int GetEndPageCompBTF(PageRangeDocItem compPRDItem)
        {
            return m_iEndPageRange.CompareTo(compPRDItem.m_iEndPageRange);
        }

        /// <summary>
        /// Picks a primary key from the shared SortBy, breaks ties with further keys and finally
        /// with the instance ID, so distinct items never tie. Example with SortBy Name: two rows
        /// for the same file with start pages 3 and 1 are ordered by start page, so the row
        /// starting at 1 comes first.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Any other type, including null, is rejected with ArgumentException.
            if (obj is PageRangeDocItem)
            {
                PageRangeDocItem compPRDItem = obj as PageRangeDocItem;
                int iCompareResult = 0;

                switch (PageRangeDocItem.SortBy)
                {
                    case SortByEnum.Name:
                        iCompareResult = GetFileNameCompBTF(compPRDItem);
                        if (iCompareResult == 0)
                        {
                            iCompareResult = GetStartPageCompBTF(compPRDItem);
                            if (iCompareResult == 0)
                            {
                                iCompareResult = GetEndPageCompBTF(compPRDItem);
                                if (iCompareResult == 0)
                                    return this.m_iID.CompareTo(compPRDItem.m_iID);
                            }
                        }
                        return iCompareResult;
                    case SortByEnum.Path:
                        iCompareResult = GetFilePathCompBTF(compPRDItem);
                        if (iCompareResult == 0)
                        {
                            iCompareResult = GetStartPageCompBTF(compPRDItem);
                            if (iCompareResult == 0)
                            {
                                iCompareResult = GetEndPageCompBTF(compPRDItem);
                                if (iCompareResult == 0)
                                    return this.m_iID.CompareTo(compPRDItem.m_iID);
                            }
                        }
                        return iCompareResult;
                    // Date ties go to the full path before the page keys, unlike Name and Path.
                    case SortByEnum.Date:
                        iCompareResult = GetFileDateCompBTF(compPRDItem);
                        if (iCompareResult == 0)
                        {
                            iCompareResult = GetFilePathCompBTF(compPRDItem);
                            if (iCompareResult == 0)
                            {
                                iCompareResult = GetStartPageCompBTF(compPRDItem);
                                if (iCompareResult == 0)
                                {
                                    iCompareResult = GetEndPageCompBTF(compPRDItem);
                                    if (iCompareResult == 0)
                                        return this.m_iID.CompareTo(compPRDItem.m_iID);
                                }
                            }
                        }
                        return iCompareResult;
                    // Page-based sorts compare file names only after both page bounds tie.
                    case SortByEnum.StartPage:
                        iCompareResult = GetStartPageCompBTF(compPRDItem);
                        if (iCompareResult == 0)
                        {
                            iCompareResult = GetEndPageCompBTF(compPRDItem);
                            if (iCompareResult == 0)
                            {
                                iCompareResult = GetFileNameCompBTF(compPRDItem);
                                if (iCompareResult == 0)
                                    return this.m_iID.CompareTo(compPRDItem.m_iID);
                            }
                        }
                        return iCompareResult;
                    case SortByEnum.EndPage:
                        iCompareResult = GetEndPageCompBTF(compPRDItem);
                        if (iCompareResult == 0)
                        {
                            iCompareResult = GetStartPageCompBTF(compPRDItem);
                            if (iCompareResult == 0)
                            {
                                iCompareResult = GetFileNameCompBTF(compPRDItem);
                                if (iCompareResult == 0)
                                    return this.m_iID.CompareTo(compPRDItem.m_iID);
                            }
                        }
                        return iCompareResult;
                    // An unrecognised SortBy value treats every pair as equal.
                    default:
                        return 0;
                }
            }
            else
            {
                throw new ArgumentException();
            }
        }
        #endregion ICompare methods


        #region Constructor Methods

        /// <summary>
        /// Reset does all setup except the ID and filters; All and Both are the zero values of
        /// their enums, so any filter Reset read while building Pages was already All and Both.
        /// </summary>
        public PageRangeDocItem(Document pDoc, List<int> pPages, int pActivePage)
        {
            Reset(pDoc, pPages, pActivePage);
            // Post-increment, so the first item gets ID 0.
            m_iID = idCounter++;
            m_ePageRangeFilter = PageRangeFilterEnum.All;
            m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Both;

        }

        /// <summary>
        /// Rebinds the item to a document and rebuilds its selection state; ReplaceDocument also
        /// calls it, and the odd/even and orientation filters keep their current values.
        /// </summary>
        public virtual void Reset(Document pDoc, List<int> pPages, int pActivePage)
        {
            m_oDoc = pDoc;
            m_oPages = null;
            m_bPagesReversed = false;
                
            m_oSelectedPages = pPages;
            if (pPages != null)
            {
                // The default text records the caller's list as range text; when no list is passed
                // it is empty.
                m_sSelectedPagesTextDefault = FormsUtil.ParsePageListToRanges(m_oSelectedPages, null, null);
            }
            else
            {
                m_sSelectedPagesTextDefault = string.Empty;
            }
            m_rWindowRect = RectangleF.Empty;

            m_iActivePage = pActivePage;
            m_iCurrentPageIndex = 0;
            // m_oDoc was assigned above, so the title builder can run here.
            this.Text = ShortFileName;
            this.SubItems.Add("");
            this.SubItems.Add("");

            // Without a caller list the item starts in AllPages mode, and the selection is seeded
            // so a later switch to SelectedPages has pages to show. Example on a ten-page document
            // with active page 4: start 5, end 10, selection [4]; with active page -1 the
            // selection becomes 0 through 9; with an active page of 10 or more it stays null.
            if (m_oSelectedPages == null)
            {
                // if there are no pages selected, assume:
                // 1) all pages are selected
                // 2) the current page point is to pActivePage

                m_ePageRange = PageRangeEnum.AllPages;
                m_iStartPageRange = pActivePage + 1;
                m_iEndPageRange = m_oDoc.DocCatalog.Pages.Count;

                if (pActivePage >= 0 && pActivePage < m_iEndPageRange) // add active page if possible
                {
                    m_oSelectedPages = new List<int>();
                    m_oSelectedPages.Add(pActivePage);
                }
                else if (pActivePage < 0) // otherwise, if active page invalid -- add ALL pages
                {
                    m_oSelectedPages = new List<int>();
                    for (int i = 0; i < m_iEndPageRange; i++)
                        m_oSelectedPages.Add(i);
                }
            }
            else
            {
                // otherwise 
                // 1) selected pages are the custom selected pages
                // 2) current page is the active page
                m_ePageRange = PageRangeEnum.SelectedPages;
                // Reading Pages builds the list in SelectedPages mode; if the active page is not
                // listed, the start falls back to the first listed page, made one-based.
                if (Pages.Contains(pActivePage))
                    m_iStartPageRange = pActivePage + 1;
                else
                    m_iStartPageRange = (m_oPages[0] + 1);

                m_iEndPageRange = m_iStartPageRange;  // until user specifies otherwise - it is just one page - to active page
            }

            // Written straight to the field, so the setter's reparse and cache clear do not run;
            // the same text is written again after the refresh.
            m_sSelectedPagesText = FormsUtil.ParsePageListToRanges(m_oSelectedPages, null, null); // until user specifies otherwise - set text -- makes it all the pages (will this make PVS lag?)

            // Moves the current position onto the active page when it is listed; otherwise it
            // stays 0.
            if (Pages.Contains(pActivePage))
            {
                m_iCurrentPageIndex = Pages.IndexOf(pActivePage); // likely the same but might not 
            }

            this.RefreshDisplay();

            // Keep the custom page range that was updated based upon the current data
            m_sSelectedPagesText = FormsUtil.ParsePageListToRanges(m_oSelectedPages, null, null);
        }

        /// <summary>
        /// Copy constructor used by Clone; Apply copies the state.
        /// </summary>
        protected PageRangeDocItem(PageRangeDocItem pCopy)
        {
            Apply(pCopy);
        }

        /// <summary>
        /// Overrides ListViewItem.Clone so a cloned row keeps the page-range state and ID of its
        /// source.
        /// </summary>
        public override object Clone()
        {
            return new PageRangeDocItem(this);
        }

        /// <summary>
        /// Copies every state field from another item but leaves m_oPages null, so the copy builds
        /// its own list; the selected-page list is assigned by reference, so both items share that
        /// same list object. The document is assigned first because Text needs it, and the
        /// sub-items exist before the final RefreshDisplay.
        /// </summary>
        public void Apply(PageRangeDocItem pCopy)
        {
            m_oDoc = pCopy.m_oDoc;
            m_iID = pCopy.m_iID;
            m_oPages = null;
            m_bPagesReversed = pCopy.m_bPagesReversed;
            
            this.Text = ShortFileName;
            this.SubItems.Add("");
            this.SubItems.Add("");

            m_oSelectedPages = pCopy.m_oSelectedPages;
            m_sSelectedPagesText = pCopy.SelectedPagesText;
            m_sSelectedPagesTextDefault = pCopy.SelectedPagesTextDefault;

            // object holds page range information
            m_ePageRange = pCopy.m_ePageRange;
            m_iStartPageRange = pCopy.m_iStartPageRange;
            m_iEndPageRange = pCopy.m_iEndPageRange;
            m_iActivePage = pCopy.m_iActivePage;
            m_iCurrentPageIndex = pCopy.m_iCurrentPageIndex;
            m_ePageRangeFilter = pCopy.m_ePageRangeFilter;
            m_ePageRangeFilterSize = pCopy.m_ePageRangeFilterSize;

            m_rWindowRect = pCopy.m_rWindowRect;

            RefreshDisplay();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the columns: short name, folder of Document.FileName, and a summary of the built
        /// pages followed by Resources.StrOf and the document's page count. If the cache is null,
        /// reading Pages first rebuilds it, and that rebuild calls this method once more, so the
        /// columns are written twice.
        /// </summary>
        public virtual void RefreshDisplay()
        {
            this.Text = ShortFileName;
            this.SubItems[1].Text = Path.GetDirectoryName(m_oDoc.FileName);

            StringBuilder sb = new StringBuilder();

            // The total comes from the catalogue rather than the list, so five odd pages of a
            // ten-page file are shown against 10.
            int docPageCount = m_oDoc.DocCatalog.Pages.Count;
            List<int> lstPages = this.Pages; // cache this

            // Only an unfiltered AllPages list is prefixed with Resources.StrAll and wrapped in
            // parentheses; filtered or selected lists show the bare range text.
            bool filesIncluded = (m_ePageRange == PageRangeEnum.AllPages) && m_ePageRangeFilter == PageRangeFilterEnum.All
                && m_ePageRangeFilterSize == PageRangeFilterSizeEnum.Both;
            if (filesIncluded)
            {
                sb.Append(Resources.StrAll);
                sb.Append("(");
            }

            sb.Append(FormsUtil.ParsePageListToRanges(lstPages, "", ""));

            sb.Append(' ');
            sb.Append(Resources.StrOf);
            sb.Append(' ');
            sb.Append(docPageCount); // used to be Pages.Count but with filtering we need to know actual page count

            if (filesIncluded)
            {
                sb.Append(')');
            }

            this.SubItems[2].Text = sb.ToString();
        }
         #region Doc Replacement Methods

        /// <summary>
        /// Full replacement: a null document is refused with false; otherwise Reset rebuilds the
        /// selection from the new arguments.
        /// </summary>
        public bool ReplaceDocument(Document pDoc, List<int> pPages, int pActivePage)
        {
            if (pDoc == null) return false;
            Reset(pDoc, pPages, pActivePage);
            return true;

        }

        /// <summary>
        /// Swaps only the document reference; the selection, cached page list and row text stay as
        /// they were until something clears the cache or refreshes the row.
        /// </summary>
        public bool ReplaceDocument(Document pDoc)
        {
            if (pDoc == null)
                return false;

            m_oDoc = pDoc;
            return true;
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Index 0 is the item's own text, 1 the folder and 2 the page summary; an index past the
        /// last sub-item throws from the SubItems collection.
        /// </summary>
        public string GetSubItemText(int pIndex)
        {
            return this.SubItems[pIndex].Text;
        }

        #endregion

        #endregion

        #region Static Methods

        /// <summary>
        /// Turns comma-separated text into zero-based page indices in the order typed, keeping
        /// duplicates. Numbers are one-based and are decremented, page names found by
        /// TryGetPageIndex are used as returned, and each index is kept only if it lies in 0..page
        /// count-1. Example on a ten-page document: "1-3, 9-12" gives 0, 1, 2, 8, 9.
        /// </summary>
        public static List<int> ParsePageRangestoList(Document pDoc, string pPages)
        {
            List<int> lstPageIndexs = new List<int>();

            try
            {
                // Null or empty text, or no document, returns an empty list without the fallback
                // used on exceptions.
                if (string.IsNullOrEmpty(pPages) || pDoc == null)
                    return lstPageIndexs;

                int iPageCount = pDoc.DocCatalog.Pages.Count;
                bool bPageNamesUsed = false;
                string[] strPageSets = pPages.Split(',');
                foreach (string strPageSet in strPageSets)
                {
                    // Empty pieces, such as the one between the commas in "1,,2", are skipped.
                    if (string.IsNullOrEmpty(strPageSet))
                        continue;

                    string strPageRange = strPageSet;
                    bool bParensRemoved = false;
                    // Each piece takes at most two passes: the first may rewrite parenthesised
                    // text and sets bPageNamesUsed to request the second, every pass clears the
                    // flag first, and the second pass skips the parenthesis branch.
                    do
                    {
                        bPageNamesUsed = false;
                        strPageRange = strPageRange.Trim();

                        int iStartPage = -1;
                        int iEndPage = -1;

                        // It's a named page  -- BB12/V67 we will still have ranges of pages that contain the named page
                        if (!bParensRemoved && strPageRange.IndexOfAny(new char[] { '(', ')' }) > -1)
                        {
                            int iPageIndex = -1;
                            if (strPageRange.Contains("-"))
                            {
                                // Parts that are page names are kept as typed, the others lose
                                // their parentheses, and the parts are rejoined with dashes for
                                // the second pass. Example: "(3)-(5)" becomes " 3 - 5 " when
                                // neither part is a name, and int.TryParse accepts the surrounding
                                // spaces, giving indices 2, 3, 4.
                                String[] sPageRanges = strPageRange.Split('-');
                                StringBuilder sbPageRange = new StringBuilder();
                                foreach (string sPageRange in sPageRanges)
                                {
                                    if (!pDoc.DocCatalog.Pages.TryGetPageIndex(sPageRange, out iPageIndex))
                                    {

                                        sbPageRange.Append(sPageRange.Replace('(', ' ').Replace(')', ' '));
                                    }
                                    else
                                    {
                                        sbPageRange.Append(sPageRange);
                                    }

                                    sbPageRange.Append('-');
                                }

                                // Drops the dash appended after the last part.
                                if (sbPageRange.Length > 0)
                                    sbPageRange.Length -= 1;
                                strPageRange = sbPageRange.ToString();
                            }
                            // Because this is not continues maybe it shouldn't be in a do loop.
                            else if (!pDoc.DocCatalog.Pages.TryGetPageIndex(strPageRange, out iPageIndex))
                            {
                                // A name that is not found loses its parentheses so the second
                                // pass can read it as a number, so "(7)" becomes index 6.
                                strPageRange = strPageRange.Replace('(', ' ').Replace(')', ' ');
                            }
                            else
                            {
                                // A found name adds its index, and break leaves the do loop, so no
                                // second pass runs.
                                if ((iPageIndex >= 0) && (iPageIndex < iPageCount))
                                    lstPageIndexs.Add(iPageIndex);
                                break;
                            }
                            // continue in a do loop jumps to the while test, which is now true,
                            // starting the second pass.
                            bParensRemoved = true;
                            bPageNamesUsed = true;
                            continue;
                        }

                        // It's a page Range; such as 1-20 but not 20-1, which is two pages and reversed.
                        if (strPageRange.Contains("-"))
                        {
                            // Two-part pieces whose ends both resolve, as numbers or names, expand
                            // to every index between them, walking downward when the start is
                            // larger: "7-3" gives 6, 5, 4, 3, 2. Indices outside the document are
                            // skipped one by one, so "8-12" on ten pages gives 7, 8, 9.
                            String[] sPageRanges = strPageRange.Split('-');
                            if (sPageRanges.Length == 2)
                            {
                                // check if we have two page number
                                bool bIsStartingPageNumbers = int.TryParse(sPageRanges[0], out iStartPage);
                                // int.TryParse sets iStartPage to 0 on failure, and the name
                                // lookup then supplies the value instead.
                                if (bIsStartingPageNumbers || pDoc.DocCatalog.Pages.TryGetPageIndex(sPageRanges[0], out iStartPage))
                                {
                                    bool bIsEndPageNumber = int.TryParse(sPageRanges[1], out iEndPage);
                                    if (bIsEndPageNumber || pDoc.DocCatalog.Pages.TryGetPageIndex(sPageRanges[1], out iEndPage))
                                    {
                                        // normalize to 0-based
                                        if (bIsStartingPageNumbers)
                                            iStartPage--;
                                        if (bIsEndPageNumber)
                                            iEndPage--;

                                        if (iStartPage <= iEndPage)
                                        {
                                            for (int i = iStartPage; i <= iEndPage; i++)
                                            {
                                                if ((i >= 0) && (i < iPageCount))
                                                    lstPageIndexs.Add(i);
                                            }
                                        }
                                        else
                                        {
                                            for (int i = iStartPage; i >= iEndPage; i--)
                                            {
                                                if ((i >= 0) && (i < iPageCount))
                                                    lstPageIndexs.Add(i);
                                            }
                                        }
                                        // The while test is false at this point, so this ends the
                                        // piece and moves to the next comma-separated one.
                                        continue;
                                    }
                                }
                            }

                            // Either not a page range or something different (for next BBMark version)
                            bool bPageSeen = false;
                            // Fallback for dash text that is not a clean two-ended range: each of
                            // the first two parts that resolves is added on its own, so "2-4-6"
                            // gives 1 and 3 and later parts are ignored.
                            if (!string.IsNullOrEmpty(sPageRanges[0]))
                            {
                                bool bIsStartingPageNumbers = int.TryParse(sPageRanges[0], out iStartPage);
                                if (bIsStartingPageNumbers || pDoc.DocCatalog.Pages.TryGetPageIndex(sPageRanges[0], out iStartPage))
                                {
                                    // normalize to 0-based
                                    if (bIsStartingPageNumbers)
                                        iStartPage--;

                                    if ((iStartPage >= 0) && (iStartPage < iPageCount))
                                    {
                                        bPageSeen = true;
                                        lstPageIndexs.Add(iStartPage);
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(sPageRanges[1]))
                            {
                                bool bIsEndPageNumber = int.TryParse(sPageRanges[1], out iEndPage);
                                if (bIsEndPageNumber || pDoc.DocCatalog.Pages.TryGetPageIndex(sPageRanges[1], out iEndPage))
                                {
                                    // normalize to 0-based
                                    if (bIsEndPageNumber)
                                        iEndPage--;

                                    if ((iEndPage >= 0) && (iEndPage < iPageCount))
                                    {
                                        bPageSeen = true;
                                        lstPageIndexs.Add(iEndPage);
                                    }
                                }
                            }
                            // Only when neither part gave a page is the whole piece tried as a
                            // name, which allows names that contain a dash.
                            if (!bPageSeen && pDoc.DocCatalog.Pages.TryGetPageIndex(strPageRange, out iStartPage))
                            {
                                if ((iStartPage >= 0) && (iStartPage < iPageCount))
                                {
                                    lstPageIndexs.Add(iStartPage);
                                }
                            }
                        }
                        else
                        {
                            // A plain number must lie in 1..page count; anything else, such as 0,
                            // is tried as a page name before being dropped.
                            if (int.TryParse(strPageRange, out iStartPage) && (iStartPage > 0) && (iStartPage <= iPageCount))
                            {
                                // normalize to 0-based
                                iStartPage--;

                                lstPageIndexs.Add(iStartPage);
                            }
                            else if (pDoc.DocCatalog.Pages.TryGetPageIndex(strPageRange, out iStartPage))
                            {
                                if ((iStartPage >= 0) && (iStartPage < iPageCount))
                                {
                                    lstPageIndexs.Add(iStartPage);
                                }
                            }
                        }
                    } while (bPageNamesUsed);
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and parsing stops, keeping pages gathered so far; if nothing
                // was collected the list falls back to index 0, so callers get the first page
                // instead of an empty list.
                PDFUtil.Report.Err(ex);

                if (lstPageIndexs.Count == 0)
                    lstPageIndexs.Add(0);
            }

            return lstPageIndexs;
        }

        /// <summary>
        /// Lists every zero-based index of the document, so three pages give 0, 1, 2.
        /// </summary>
        public static List<int> BuildAllPagesList(Document pDoc)
        {
            List<int> lstAllPages = new List<int>();

            int pageCount = pDoc.DocCatalog.Pages.Count;
            for (int i = 0; i < pageCount; i++)
            {
                lstAllPages.Add(i);
            }

            return lstAllPages;
        }

        #endregion Static Methods

        #region Other Methods

        /// <summary>
        /// Goes through SelectedPagesText, so the text is reparsed and the cache cleared only when
        /// it differs; a twelve-page document gives "1-12" and indices 0 to 11. The range mode is
        /// left unchanged, so the new selection only shows in the SelectedPages or Custom modes,
        /// and nothing happens when there is no document.
        /// </summary>
        public void AllPagesSelected()
        {
            if (m_oDoc != null)
                SelectedPagesText = "1-" + m_oDoc.DocCatalog.Pages.Count.ToString();
        }

        #endregion
    }

}
