using Mirilix.Utilities.GUI.Support;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Dependencies.DocComponents;
using DradeZa.Util;            // PDFUtil
using Mirilix.Core.Graphics;
using DradeZa.HeaderFooter;
using Mirilix.Properties;          // Resources

namespace Mirilix.Framework.Dialogs.PagesManagement
{
    /// <summary>
    /// Class that combines a document and an index to specify a page range.
    /// This class is used by the pages management dialogs. (Split/Merge)
    /// </summary>
    /// <remarks>
    /// This class also implements IComparable
    /// so that the items can be sorted when used with classes 
    /// such as the list view.
    /// </remarks>
    public class PageRangeDocItem : ListViewItem, IComparable, IPageRangeDocItem
    {
        /// <summary>
        /// Enum to indicate what the list view item is being sorted by
        /// </summary>
        /// <remarks>
        /// The default is to sort by the name
        /// of the file (so that they're in alphabetical order)
        /// </remarks>
        public enum SortByEnum
        {
            Name,
            Path,
            Date,
            StartPage,
            EndPage
        }

        /// <summary>
        /// Enums for the different page ranges that are available.
        /// </summary>
        /// <remarks>
        /// Each of the page range enums are combined with the
        /// PageRangeEnum.  Ex.  PageRangeEnum.AllPages and page filter of
        /// PageRangeFilterEnum.Odd will result in the page range containing
        /// all the odd pages.
        /// </remarks>
        public enum PageRangeFilterEnum
        {
            All,
            Odd,
            Even
        }

        /// <summary>
        /// Enums for the different page ranges that are available.
        /// </summary>
        /// <remarks>
        /// Each of the page range enums are combined with the
        /// PageRangeEnum.  Ex.  PageRangeEnum.AllPages and page filter of
        /// PageRangeFilterSizeEnum.Landscape will result in the page range containing
        /// all the pages in landscape mode.
        /// </remarks>
        public enum PageRangeFilterSizeEnum
        {
            Both,
            Landscape,
            Portrait
        }

        /// <summary>
        /// SortBy enum to know how to sort the item.
        /// </summary>
        /// <remarks>
        /// This is set before sorting the items by the calling class.
        /// </remarks>
        internal static SortByEnum SortBy;

        /// <summary>
        /// Counter to maintain the item's unique ID
        /// </summary>
        private static int s_iNextID;
        // Document being held by this class
        protected DradeZa.Document m_oDoc;
        // Item's unique ID
        protected int m_iID;
        // List of pages for the doc
        protected List<int> m_oPages;
        // Pages selected
        protected List<int> m_oSelectedPages;
        // Pages as text
        protected string m_sSelectedPagesText;
        // Default text to show the selected pages with
        protected string m_sSelectedPagesTextDefault;
        // Indicates whether to show the files path or not
        protected bool m_bShowFolderPath;
        protected bool m_bPagesReversed;

        // Current page index that's being viewed
        // This is only being used by the page thumbnail control.
        // The range is always between 0 and count-1 for the page
        // range that is being displayed.  Ex. if the page range
        // is 10-20 then 0 would refer to page 10 and 10 would refer
        // to page 20.
        protected int m_iCurrentPageIndex;
        // Type of page range 
        protected PageRangeEnum m_ePageRange;
        // Type of page range filter
        protected PageRangeFilterEnum m_ePageRangeFilter;
        // Type of page range filter size
        protected PageRangeFilterSizeEnum m_ePageRangeFilterSize;
        // Page range start and end
        // This is only being used by the winform GUI so that the user
        // can type in a start and end page.
        // The range for these values is 1 based instead of 0 based.
        protected int m_iStartPageRange;
        protected int m_iEndPageRange;
        
        // Active page index
        // This is mostly used when the page range type is CurrentPage which 
        // makes it so the page range is set to the active page before
        // the item was created.
        protected int m_iActivePage;

        /// <summary>
        /// Window rectangle of the last active window
        /// </summary>
        /// <remarks>
        /// This is used to size the windows that view the pages of this PDF
        /// </remarks>
        protected BBRectangleF m_rWindowRect;

        #region Constructor + Methods

        /// <summary>
        /// Constructor for doc and pages
        /// </summary>
        public PageRangeDocItem(DradeZa.Document pDoc, List<int> pPages, int pActivePage)
        {
            m_bShowFolderPath = true;

            // Reset adds two SubItems, and RefreshDisplay writes SubItems[1] and [2], so Reset has
            // to run before any display refresh.
            Reset(pDoc, pPages, pActivePage);
            
            // The ID is the last tie-break in CompareTo, so items with the same name and bounds
            // still get a fixed order.
            m_iID = s_iNextID++;

            // Initial state
            m_ePageRangeFilter = PageRangeFilterEnum.All;
            m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Both;
        }

        /// <summary>
        /// Constructor for doc and pages
        /// </summary>
        public PageRangeDocItem(DradeZa.Document pDoc, List<int> pPages, int pActivePage, bool pShowFolderPath)
        {
            m_bShowFolderPath = pShowFolderPath;

            Reset(pDoc, pPages, pActivePage);

            m_iID = s_iNextID++;

            // Initial state
            m_ePageRangeFilter = PageRangeFilterEnum.All;
            m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Both;
        }

        /// <summary>
        /// Convenience method to reset this item
        /// </summary>
        public virtual void Reset(DradeZa.Document pDoc, List<int> pPages, int pActivePage)
        {
            m_oDoc = pDoc;
            m_oPages = null;
            m_bPagesReversed = false;
            m_oSelectedPages = pPages;

            if (pPages != null)
            {
                this.m_sSelectedPagesTextDefault =
                    FormsUtil.ParsePageListToRanges(m_oSelectedPages, null, null);
            }
            else
            {
                this.m_sSelectedPagesTextDefault = string.Empty;
            }

            m_rWindowRect = BBRectangleF.Empty;
            m_iActivePage = pActivePage;
            m_iCurrentPageIndex = 0;

            Text = ShortFileName;
            SubItems.Add(""); // Add spot for folder path 
            SubItems.Add(""); // Add spot for page count

            if (m_oSelectedPages == null)
            {
                // If the page array is not set then we need
                // to figure out the start and end page from
                // the active page argument
                // External classes can also pass in -1 for the pActivePage 
                // if they want a page range of all pages.
                m_ePageRange = PageRangeEnum.AllPages;
                // A pActivePage of -1 gives a start page of 0, not 1; the 1-based start is only
                // meaningful for a real active page.
                m_iStartPageRange = pActivePage + 1;
                m_iEndPageRange = m_oDoc.DocCatalog.Pages.Count;
                // An active page beyond the page count leaves m_oSelectedPages null.
                // RefreshDisplay and BuildPageList both tolerate that.
                if (pActivePage >= 0 && pActivePage < m_iEndPageRange)
                {
                    // SELECTED PAGES -> divided into the individual lists
                    m_oSelectedPages = new List<int>();
                    m_oSelectedPages.Add(pActivePage);
                }
                else if (pActivePage < 0)
                {
                    // SELECTED PAGES -> divided into the individual lists
                    m_oSelectedPages = new List<int>();
                    for (int x = 0; x < m_iEndPageRange; x++)
                    {
                        m_oSelectedPages.Add(x);
                    }
                }
            }
            else
            {
                // Otherwise the page array is set so the page range 
                // should be for just the pages listed
                m_ePageRange = PageRangeEnum.SelectedPages;
                
                // Pages here is built from the caller's selected list, which must not be empty,
                // because m_oPages[0] is read when the active page isn't in it.
                if (this.Pages.Contains(pActivePage))
                {
                    m_iStartPageRange = pActivePage + 1;
                }
                else
                {
                    m_iStartPageRange = m_oPages[0] + 1;
                }

                m_iEndPageRange = m_iStartPageRange;
            }

            // The text is built before RefreshDisplay. It is rebuilt afterwards because building
            // the page list can reorder the data, for example when reversing.
            m_sSelectedPagesText = FormsUtil.ParsePageListToRanges(m_oSelectedPages, null, null);

            // The viewing index is positional within Pages, not a page number.
            if (this.Pages.Contains(pActivePage))
            {
                this.m_iCurrentPageIndex = Pages.IndexOf(pActivePage);
            }

            RefreshDisplay();

            // Reset selected pages to the modified order
            m_sSelectedPagesText = FormsUtil.ParsePageListToRanges(m_oSelectedPages, null, null);
        }

        /// <summary>
        /// Constructor for clone
        /// </summary>
        protected PageRangeDocItem(PageRangeDocItem pCopy)
        {
            Apply(pCopy);
        }

        /// <summary>
        /// Clone method
        /// </summary>
        public override object Clone()
        {
            return new PageRangeDocItem(this);
        }

        /// <summary>
        /// Apply PageRangeDocItem stats to this instance
        /// </summary>
        public void Apply(PageRangeDocItem pCopy)
        {
            m_oDoc = pCopy.m_oDoc;
            m_iID = pCopy.m_iID;
            // A null list forces Pages to rebuild from the copied range and filter settings on
            // first access.
            m_oPages = null;
            m_bPagesReversed = pCopy.m_bPagesReversed;
            m_bShowFolderPath = pCopy.m_bShowFolderPath;

            this.Text = ShortFileName;
            // A fresh clone has no SubItems yet, so the two columns must be added before
            // RefreshDisplay indexes them.
            SubItems.Add(""); // Add spot for folder path 
            SubItems.Add(""); // Add spot for page count

            // The selected page list is shared by reference with the source item, not copied.
            m_oSelectedPages = pCopy.m_oSelectedPages;
            m_sSelectedPagesText = pCopy.SelectedPagesText;
            m_sSelectedPagesTextDefault = pCopy.SelectedPagesTextDefault;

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

        /// <summary>
        /// Update the sub item display
        /// </summary>
        public virtual void RefreshDisplay()
        {
            Text = ShortFileName;
            // Without the folder column the page count moves to SubItems[1], and the full path
            // goes into the tooltip instead.
            if (m_bShowFolderPath)
            {
                this.SubItems[1].Text = System.IO.Path.GetDirectoryName(m_oDoc.FileName);
            }
            else
            {
                ToolTipText = m_oDoc.FileName;
            }

            StringBuilder pageCount = new StringBuilder();
            int docPageCount = m_oDoc.DocCatalog.Pages.Count;
            List<int> selPages = this.Pages;
            // "All pages (...)" is only shown when no range or filter narrows the pages.
            bool allPages = (this.m_ePageRange == PageRangeEnum.AllPages && this.m_ePageRangeFilter == PageRangeFilterEnum.All &&
                this.m_ePageRangeFilterSize == PageRangeFilterSizeEnum.Both);
            if (allPages)
            {
                pageCount.Append(Resources.StrAllPages);
                pageCount.Append(" (");
            }
            pageCount.Append(FormsUtil.ParsePageListToRanges(selPages, "", ""));
            pageCount.Append(' ');
            pageCount.Append(Resources.StrOf);
            pageCount.Append(' ');
            pageCount.Append(docPageCount);
            if (allPages)
            {
                pageCount.Append(')');
            }

            if (m_bShowFolderPath)
            {
                this.SubItems[2].Text = pageCount.ToString();
            }
            else
            {
                this.SubItems[1].Text = pageCount.ToString();
            }
        }

        /// <summary>
        /// Replace document in this item by pages
        /// </summary>
        public bool ReplaceDocument(DradeZa.Document pDoc, List<int> pPages, int pActivePage)
        {
            if (pDoc == null)
            {
                return false;
            }

            Reset(pDoc, pPages, pActivePage);

            return true;
        }

        /// <summary>
        /// Replace document in this item by pages
        /// </summary>
        public bool ReplaceDocument(DradeZa.Document pDoc)
        {
            if (pDoc == null)
            {
                return false;
            }

            // Only the document is swapped. The ranges, selection and cached page list stay as
            // they were and are not checked against the new page count.
            m_oDoc = pDoc;

            return true;
        }

        /// <summary>
        /// Get this object's SubItem display text at a particular index
        /// </summary>
        public string GetSubItemText(int pIndex)
        {
            return SubItems[pIndex].Text;
        }

        #endregion + Constructor + Methods

        #region Properties and Events

        /// <summary>
        /// Name of the file
        /// </summary>
        /// <remarks>
        /// This property is being used to display the shortened file name
        /// (the title of the file vs. the entire path)
        /// </remarks>
        public string ShortFileName
        {
            get { return m_oDoc.TitleBuilder.BuildShortFileName(); }
        }

        /// <summary>
        /// Local file name of the pdf.
        /// </summary>
        public string FileName
        {
            get { return m_oDoc.LocalFileName; }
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

        /// <summary>
        /// Document being held by this item
        /// </summary>
        /// <remarks>
        /// This property is used by the classes using this class to 
        /// create the output document.  This is used to process each 
        /// document in the list view.
        /// </remarks>
        public DradeZa.Document Document
        {
            get { return m_oDoc; }
        }

        /// <summary>
        /// List of pages that's contained within the selected pages in this item
        /// </summary>
        /// <remarks>
        /// This property checks the page range and page list filters have been set to
        /// see whether there should be a new list set
        /// </remarks>
        public List<int> Pages
        {
            get
            {
                // The list is cached. Any setter that changes range, filter, selection or reversal
                // nulls it so it gets rebuilt here.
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
            set { m_oSelectedPages = value; }
        }

        /// <summary>
        /// List of selected pages in this pdf
        /// </summary>
        public string SelectedPagesText
        {
            get { return m_sSelectedPagesText; }
            set
            {
                if (m_sSelectedPagesText != value)
                {
                    m_sSelectedPagesText = value;
                    m_oSelectedPages = ParsePageRangestoList(m_oDoc, m_sSelectedPagesText);

                    // Need to have a page selected at all times
                    if (m_oSelectedPages.Count == 0)
                    {
                        m_oSelectedPages.Add(m_iCurrentPageIndex);
                    }

                    m_oPages = null;
                }
            }
        }

        /// <summary>
        /// Default text to show the selected pages with
        /// </summary>
        /// <remarks>
        /// This default text is the range values and is not set to 1-document page count
        /// This value is used to reset the selected pages list
        /// </remarks>
        public string SelectedPagesTextDefault
        {
            get { return m_sSelectedPagesTextDefault; }
            internal set { m_sSelectedPagesTextDefault = value; }
        }

        /// <summary>
        /// Rectangle of the optimal window size to perform text find
        /// </summary>
        /// <remarks>
        /// This property is being used by the page range document list
        /// </remarks>
        public BBRectangleF WindowRect
        {
            get { return m_rWindowRect; }
            set { m_rWindowRect = value; }
        }

        /// <summary>
        /// Indicates that the page list should be displayed 
        /// in reverse order.
        /// </summary>
        public bool PageReverse
        {
            get { return m_bPagesReversed; }
            set
            {
                if (m_bPagesReversed != value)
                {
                    m_bPagesReversed = value;
                    m_oPages = null;
                }
            }
        }

        #endregion + Properties and Events

        #region Interface Methods

        #region Helper Methods

        /// <summary>
        /// Builds the list of pages based on the page range type 
        /// and any filters that have been set.
        /// </summary>
        /// <remarks>
        /// This method builds the list of pages when the list itself is NULL.  The filters and page ranges are
        /// NOT checked if the list has already been created.  The list item MUST be set to NULL 
        /// for the list to update based on the filters and page ranges.  
        /// </remarks>
        private void BuildPageList()
        {
            // Odd/Even refer to 1-based page numbers. Index 0 is page 1, so Odd keeps even indices
            // and Even keeps odd indices.
            m_oPages = new List<int>();
            if (m_ePageRange == PageRangeEnum.AllPages)
            {
                int pageCount = m_oDoc.DocCatalog.Pages.Count;
                switch (m_ePageRangeFilter)
                {
                    case PageRangeFilterEnum.All:
                        switch (m_ePageRangeFilterSize)
                        {
                            case PageRangeFilterSizeEnum.Both:
                                for (int x = 0; x < pageCount; x++)
                                {
                                    m_oPages.Add(x);
                                }
                                break;
                            case PageRangeFilterSizeEnum.Landscape:
                                
                                Pages pages = m_oDoc.DocCatalog.Pages;
                                for (int x = 0; x < pageCount; x++)
                                {
                                    Page p = pages[x];
                                    // Square pages (Width == Height) count as portrait, never as
                                    // landscape.
                                    if (p.Width > p.Height)
                                    {
                                        m_oPages.Add(x);
                                    }
                                }
                                break;
                            case PageRangeFilterSizeEnum.Portrait:

                                pages = m_oDoc.DocCatalog.Pages;
                                for (int x = 0; x < pageCount; x++)
                                {
                                    Page p = pages[x];
                                    if (p.Width <= p.Height)
                                    {
                                        m_oPages.Add(x);
                                    }
                                }
                                break;
                        }
                        break;
                    case PageRangeFilterEnum.Even:
                        switch (m_ePageRangeFilterSize)
                        {
                            case PageRangeFilterSizeEnum.Both:

                                for (int x = 1; x < pageCount; x += 2)
                                {
                                    m_oPages.Add(x);
                                }
                                break;
                            case PageRangeFilterSizeEnum.Landscape:

                                Pages pages = m_oDoc.DocCatalog.Pages;
                                for (int x = 1; x < pageCount; x += 2)
                                {
                                    Page p = pages[x];
                                    if (p.Width > p.Height)
                                    {
                                        m_oPages.Add(x);
                                    }
                                }
                                break;
                            case PageRangeFilterSizeEnum.Portrait:

                                pages = m_oDoc.DocCatalog.Pages;
                                for (int x = 1; x < pageCount; x += 2)
                                {
                                    Page p = pages[x];
                                    if (p.Width <= p.Height)
                                    {
                                        m_oPages.Add(x);
                                    }
                                }
                                break;
                        }
                        break;
                    case PageRangeFilterEnum.Odd:
                        switch (m_ePageRangeFilterSize)
                        {
                            case PageRangeFilterSizeEnum.Both:

                                for (int x = 0; x < pageCount; x += 2)
                                {
                                    m_oPages.Add(x);
                                }
                                break;
                            case PageRangeFilterSizeEnum.Landscape:

                                Pages pages = m_oDoc.DocCatalog.Pages;
                                for (int x = 0; x < pageCount; x += 2)
                                {
                                    Page p = pages[x];
                                    if (p.Width > p.Height)
                                    {
                                        m_oPages.Add(x);
                                    }
                                }
                                break;

                            case PageRangeFilterSizeEnum.Portrait:

                                pages = m_oDoc.DocCatalog.Pages;
                                for (int x = 0; x < pageCount; x += 2)
                                {
                                    Page p = pages[x];
                                    if (p.Width <= p.Height)
                                    {
                                        m_oPages.Add(x);
                                    }
                                }
                                break;
                        }
                        break;
                }
            }
            else if (m_ePageRange == PageRangeEnum.SelectedPages || m_ePageRange == PageRangeEnum.Custom)
            {
                // No selected pages
                if (m_oSelectedPages == null)
                {
                    return;
                }

                switch (m_ePageRangeFilter)
                {
                    case PageRangeFilterEnum.All:
                        switch (m_ePageRangeFilterSize)
                        {
                            case PageRangeFilterSizeEnum.Both:
                                foreach (int x in m_oSelectedPages)
                                {
                                    m_oPages.Add(x);
                                }
                                break;
                            case PageRangeFilterSizeEnum.Landscape:

                                Pages pages = m_oDoc.DocCatalog.Pages;
                                // Selected indices are used as-is on the page collection, so each
                                // one must be below the page count or the lookup fails.
                                foreach (int x in m_oSelectedPages)
                                {
                                    Page p = pages[x];
                                    if (p.Width > p.Height)
                                    {
                                        m_oPages.Add(x);
                                    }
                                }
                                break;
                            case PageRangeFilterSizeEnum.Portrait:

                                pages = m_oDoc.DocCatalog.Pages;
                                foreach (int x in m_oSelectedPages)
                                {
                                    Page p = pages[x];
                                    if (p.Width <= p.Height)
                                    {
                                        m_oPages.Add(x);
                                    }
                                }
                                break;
                        }
                        break;
                    case PageRangeFilterEnum.Even:
                        switch (m_ePageRangeFilterSize)
                        {
                            case PageRangeFilterSizeEnum.Both:

                                foreach (int x in m_oSelectedPages)
                                {
                                    if (x % 2 == 1)
                                    {
                                        m_oPages.Add(x);
                                    }
                                }
                                break;
                            case PageRangeFilterSizeEnum.Landscape:

                                Pages pages = m_oDoc.DocCatalog.Pages;
                                foreach (int x in m_oSelectedPages)
                                {
                                    if (x % 2 == 1)
                                    {
                                        Page p = pages[x];
                                        if (p.Width > p.Height)
                                        {
                                            m_oPages.Add(x);
                                        }
                                    }
                                }
                                break;
                            case PageRangeFilterSizeEnum.Portrait:

                                pages = m_oDoc.DocCatalog.Pages;
                                foreach (int x in m_oSelectedPages)
                                {
                                    if (x % 2 == 1)
                                    {
                                        Page p = pages[x];
                                        if (p.Width <= p.Height)
                                        {
                                            m_oPages.Add(x);
                                        }
                                    }
                                }
                                break;
                        }
                        break;

                    case PageRangeFilterEnum.Odd:
                        {
                            switch (m_ePageRangeFilterSize)
                            {
                                case PageRangeFilterSizeEnum.Both:

                                    foreach (int x in m_oSelectedPages)
                                    {
                                        if (x % 2 == 0)
                                        {
                                            m_oPages.Add(x);
                                        }
                                    }
                                    break;
                                case PageRangeFilterSizeEnum.Landscape:

                                    Pages pages = m_oDoc.DocCatalog.Pages;
                                    foreach (int x in m_oSelectedPages)
                                    {
                                        if (x % 2 == 0)
                                        {
                                            Page p = pages[x];
                                            if (p.Width > p.Height)
                                            {
                                                m_oPages.Add(x);
                                            }
                                        }
                                    }
                                    break;

                                case PageRangeFilterSizeEnum.Portrait:

                                    pages = m_oDoc.DocCatalog.Pages;
                                    foreach (int x in m_oSelectedPages)
                                    {
                                        if (x % 2 == 0)
                                        {
                                            Page p = pages[x];
                                            if (p.Width <= p.Height)
                                            {
                                                m_oPages.Add(x);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
            else if (m_ePageRange == PageRangeEnum.CurrentPage || m_ePageRange == PageRangeEnum.CurrentView)
            {
                // The current page and view modes ignore the filters and reset them, so they read
                // back as All/Both afterwards.
                m_ePageRangeFilter = PageRangeFilterEnum.All;
                m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Both;

                // An active page of -1 means none was known, so the first page is shown.
                if (m_iActivePage == -1)
                {
                    m_oPages.Add(0);
                }
                else
                {
                    m_oPages.Add(m_iActivePage);
                }
            }

            // Repopulate the list in the reverse order if reverse has been set
            if (m_bPagesReversed)
            {
                m_oPages.Reverse();
            }

            // RefreshDisplay reads Pages, which is no longer null at this point, so there is no
            // recursion.
            RefreshDisplay();
        }

        #endregion + Helper Methods

        #region IPageInfo

        /// <summary>
        /// Property to store the current index 
        /// The range is always between 0 and count-1 for the page
        /// range that is being displayed.  Ex. if the page range
        /// is 10-20 then 0 would refer to page 10 and 10 would refer
        /// to page 20.
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                // An index past the end is clamped to the last page. An empty list gives -1 first,
                // which the following check doesn't reach, so -1 can be returned.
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

        /// <summary>
        /// Returns the current page being viewed
        /// </summary>
        /// <remarks>
        /// In the event there is no pages in this ranges null is being returned
        /// </remarks>
        public Page CurrentPage
        {
            get
            {
                List<int> pages = Pages;
                int index = CurrentPageIndex;
                // The count check keeps the -1 index from an empty list out of the lookup.
                if (pages.Count > 0)
                {
                    return m_oDoc.DocCatalog.Pages[pages[index]];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Type of page range that is being displayed
        /// </summary>
        public PageRangeEnum PageRangeType
        {
            get { return m_ePageRange; }
            set
            {
                m_ePageRange = value;
                // CurrentPage is read after invalidation, so it resolves the old position index
                // against the new list, not the page that was previously shown.
                m_oPages = null;
                Page cp = CurrentPage;
                if (cp != null)
                {
                    int origPageIndex = cp.Index;
                    // If that page isn't in the new list, IndexOf returns -1 and the setter clamps
                    // it to 0.
                    CurrentPageIndex = Pages.IndexOf(origPageIndex);
                }
            }
        }

        /// <summary>
        /// Type of page filter that is being displayed.
        /// </summary>
        public PageRangeFilterEnum PageRangeFilter
        {
            get { return m_ePageRangeFilter; }
            set
            {
                m_ePageRangeFilter = value;
                m_oPages = null;

                Page cp = CurrentPage;
                if (cp != null)
                {
                    int origPageIndex = cp.Index;
                    CurrentPageIndex = Pages.IndexOf(origPageIndex);
                }
            }
        }

        /// <summary>
        /// Defines with what size of the pages will be shown.
        /// </summary>
        public PageRangeFilterSizeEnum PageRangeFilterSize
        {
            get { return m_ePageRangeFilterSize; }
            set
            {
                m_ePageRangeFilterSize = value;
                m_oPages = null;

                Page cp = CurrentPage;
                if (cp != null)
                {
                    int origPageIndex = cp.Index;
                    CurrentPageIndex = Pages.IndexOf(origPageIndex);
                }
            }
        }

        #endregion IPageInfo

        #region IPageRange

        /// <summary>
        /// Property to access the start page in the range
        /// </summary>
        public int StartPage
        {
            get { return m_iStartPageRange; }
        }

        /// <summary>
        /// Sets the start page number in the range
        /// </summary>
        public void StartPageSet(int pStartPage, bool pUpdateEndPage)
        {
            m_iStartPageRange = pStartPage;

            if (pUpdateEndPage)
            {
                // The end page is only raised to match the start when asked, keeping start <= end.
                // Nothing else enforces this ordering or the document bounds.
                if (m_iEndPageRange < m_iStartPageRange)
                {
                    m_iEndPageRange = m_iStartPageRange;
                }
            }

            m_oPages = null;
        }

        /// <summary>
        /// Property to access the end page in the range
        /// </summary>
        public int EndPage
        {
            get { return m_iEndPageRange; }
        }

        /// <summary>
        /// Sets the end page number in the range
        /// </summary>
        public void EndPageSet(int pEndPage, bool pUpdateStartPage)
        {
            m_iEndPageRange = pEndPage;
            if (pUpdateStartPage)
            {
                // The start page is lowered to the end page when asked, so start <= end still
                // holds.
                if (m_iEndPageRange < m_iStartPageRange)
                {
                    m_iStartPageRange = m_iEndPageRange;
                }
            }

            m_oPages = null;
        }

        #endregion IPageRange

        #region IComparable

        private int CompareByName(PageRangeDocItem pPDI)
        {
            // How to compare the file name
            string FileSelf = System.IO.Path.GetFileName(m_oDoc.FileName);
            string FileThat = System.IO.Path.GetFileName(pPDI.m_oDoc.FileName);
            return FileSelf.CompareTo(FileThat);
        }
        
        private int CompareByPath(PageRangeDocItem pPDI)
        {
            // How to compare the full path
            string FileSelf = m_oDoc.FileName;
            string FileThat = pPDI.m_oDoc.FileName;
            return FileSelf.CompareTo(FileThat);
        }
       
        private int CompareByDate(PageRangeDocItem pPDI)
        {
            // How to compare the file by date
            FileInfo FileSelf = new System.IO.FileInfo(m_oDoc.LocalFileName);
            FileInfo FileThat = new FileInfo(pPDI.m_oDoc.LocalFileName);
            // LastWriteTime is read from disk for every comparison. A file that doesn't exist
            // gives the same fixed placeholder time as any other missing file, rather than an
            // error.
            return FileSelf.LastWriteTime.Ticks.CompareTo(FileThat.LastWriteTime.Ticks);
        }

        private int CompareByStartPage(PageRangeDocItem pPDI)
        {
            return this.StartPage.CompareTo(pPDI.StartPage);
        }

        private int CompareByEndPage(PageRangeDocItem pPDI)
        {
            return this.EndPage.CompareTo(pPDI.EndPage);
        }

        /// <summary>
        /// IComparable to allow the sorting of items in the list view
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is PageRangeDocItem)
            {
                PageRangeDocItem pPDI = obj as PageRangeDocItem;
                int nResult = 0;
                // SortBy is static and shared by all items, so it must be set before the list view
                // sorts.
                switch (SortBy)
                { 
                    case SortByEnum.Name:
                        nResult = CompareByName(pPDI);
                        if (nResult == 0)
                        {
                            nResult = CompareByStartPage(pPDI);
                            if (nResult == 0)
                            {
                                nResult = CompareByEndPage(pPDI);
                                if (nResult == 0)
                                {
                                    return this.m_iID.CompareTo(pPDI.m_iID);
                                }
                            }
                        }
                        return nResult;

                    case SortByEnum.Path:
                        nResult = CompareByPath(pPDI);
                        if (nResult == 0)
                        {
                            nResult = CompareByStartPage(pPDI);
                            if (nResult == 0)
                            {
                                nResult = CompareByEndPage(pPDI);
                                if (nResult == 0)
                                {
                                    return this.m_iID.CompareTo(pPDI.m_iID);
                                }
                            }
                        }
                        return nResult;
                    
                    case SortByEnum.Date:
                        nResult = CompareByDate(pPDI);
                        if (nResult == 0)
                        {
                            // Date ties fall back to the full path, then to page bounds, then to
                            // the ID.
                            nResult = CompareByPath(pPDI);
                            if (nResult == 0)
                            {
                                nResult = CompareByStartPage(pPDI);
                                if (nResult == 0)
                                {
                                    nResult = CompareByEndPage(pPDI);
                                    if (nResult == 0)
                                    {
                                        return this.m_iID.CompareTo(pPDI.m_iID);
                                    }
                                }
                            }
                        }
                        return nResult;

                    case SortByEnum.StartPage:
                        nResult = CompareByStartPage(pPDI);
                        if (nResult == 0)
                        {
                            nResult = CompareByEndPage(pPDI);
                            if (nResult == 0)
                            {
                                nResult = CompareByName(pPDI);
                                if (nResult == 0)
                                {
                                    return this.m_iID.CompareTo(pPDI.m_iID);
                                }
                            }
                        }
                        return nResult;

                    case SortByEnum.EndPage:
                        nResult = CompareByEndPage(pPDI);
                        if (nResult == 0)
                        {
                            nResult = CompareByStartPage(pPDI);
                            if (nResult == 0)
                            {
                                nResult = CompareByName(pPDI);
                                if (nResult == 0)
                                {
                                    return this.m_iID.CompareTo(pPDI.m_iID);
                                }
                            }
                        }
                        return nResult;
                }
            }
            else
            {
                // Comparison with any other type, including null, throws.
                throw new System.ArgumentException();
            }

            // This is reached only if SortBy holds a value that isn't one of the enum members.
            return 0;
        }

        #endregion IComparable

        #region Misc

        /// <summary>
        /// Helper function to convert a string into a list of pages
        /// </summary>
        /// <returns>
        /// An 'valid' list of pages in the document.  A valid page is a zero based page
        /// index that is greater and or equal to zero and less than the amount of pages in the document.
        /// </returns>
        public static List<int> ParsePageRangestoList(DradeZa.Document pDoc, String pPages)
        {
            // The result keeps input order and duplicates; "2,2" gives [1,1]. Null or empty text,
            // or a null document, gives an empty list.
            List<int> m_oTempSelectedPages = new List<int>();
            try
            {
                if (!String.IsNullOrEmpty(pPages) && pDoc != null)
                {
                    int docPageCount = pDoc.DocCatalog.Pages.Count;
                    bool fReparse = false;

                    // First split by commas
                    string[] pageList = pPages.Split(new char[] { ',' });

                    // Empty items between commas, as in "1,,3", are skipped.
                    foreach (string pgItem in pageList)
                    {
                        if (!String.IsNullOrEmpty(pgItem))
                        {
                            string sPageText = pgItem;
                            bool fParensRemoved = false;
                            do
                            {
                                fReparse = false;
                                sPageText = sPageText.Trim();

                                // iStart and iEnd as values greater than zero require conversion since page numbers start at 1 not 0
                                int iStart = -1, iEnd = -1;
                                // Parentheses mark a label. A single label that resolves is added
                                // at once. Otherwise the text is rewritten and then parsed again
                                // by the do/while loop: labels that resolve keep their
                                // parentheses, and those that don't are turned into plain text.
                                // The second pass skips this branch, so the rewritten text is
                                // parsed as a number, range or label.
                                if (!fParensRemoved && sPageText.IndexOfAny(new char[] { '(', ')' }) > -1)
                                {
                                    // We have a label to parse
                                    int iLabelStartPageIndex = -1;
                                    // Each hyphen-separated part is looked up as a label on its
                                    // own, and the parts are joined again with '-'. That way
                                    // "(a)-(c)" can go through the range branch on the next pass.
                                    if (sPageText.Contains("-"))
                                    {
                                        // Possible range of labels - we need to break apart labels and use them separately
                                        // and then stick them back together again.
                                        string[] sLabels = sPageText.Split(new Char[] { '-' });
                                        StringBuilder sbNewText = new StringBuilder();
                                        foreach (string sLabel in sLabels)
                                        {
                                            if (pDoc.DocCatalog.Pages.GetPageIndex(sLabel, out iLabelStartPageIndex) == false)
                                            {
                                                // Strip out the parenthesis chars when we're not able to get
                                                // an index match.
                                                sbNewText.Append(sLabel.Replace('(', ' ').Replace(')', ' '));
                                            }
                                            else
                                            {
                                                sbNewText.Append(sLabel);
                                            }
                                            sbNewText.Append('-');
                                        }
                                        if (sbNewText.Length > 0)
                                        {
                                            // This drops the trailing '-' that the loop appends
                                            // after the last part.
                                            sbNewText.Length -= 1;
                                        }
                                        sPageText = sbNewText.ToString();
                                    }
                                    else
                                    {
                                        if (pDoc.DocCatalog.Pages.GetPageIndex(sPageText, out iLabelStartPageIndex) == false)
                                        {
                                            // Strip out the parenthesis chars when we're not able to get
                                            // an index match.
                                            sPageText = sPageText.Replace('(', ' ').Replace(')', ' ');
                                        }
                                        else
                                        {
                                            if (iLabelStartPageIndex >= 0 && iLabelStartPageIndex < docPageCount)
                                            {
                                                m_oTempSelectedPages.Add(iLabelStartPageIndex);
                                            }
                                            break;
                                        }
                                    }
                                    // Parsing is forced to run once more on the rewritten text
                                    // instead of adding pages here.
                                    fParensRemoved = true;
                                    fReparse = true;
                                }
                                else if (sPageText.Contains("-"))
                                {
                                    // Either a range of page numbers or page labels
                                    string[] range = sPageText.Split(new Char[] { '-' });
                                    // Only an exact "a-b" is treated as a range. Text with two or
                                    // more hyphens is looked up as a whole label further down.
                                    if (range.Length == 2)
                                    {
                                        // We have what we need to parse this range.
                                        bool bIsStartRangeANumber = false, bIsEndRangeANumber = false;
                                        // A range side is taken as a typed 1-based page number
                                        // when it parses as an integer, and otherwise as a page
                                        // label, which yields a 0-based index directly. Only the
                                        // numeric sides get decremented below, so "(iii)-5" mixes
                                        // a label index with a number converted from 5 to 4.
                                        if ((bIsStartRangeANumber = int.TryParse(range[0], out iStart)) || pDoc.DocCatalog.Pages.GetPageIndex(range[0], out iStart))
                                        {
                                            // We have the start range
                                            if ((bIsEndRangeANumber = int.TryParse(range[1], out iEnd)) || pDoc.DocCatalog.Pages.GetPageIndex(range[1], out iEnd))
                                            {

                                                // Convert the page numbers (iStart and iEnd) to zero based index since they
                                                // currently reflect the PageList page numbering (start at 1, not 0)
                                                if (bIsStartRangeANumber)
                                                {
                                                    iStart--;
                                                }
                                                if (bIsEndRangeANumber)
                                                {
                                                    iEnd--;
                                                }

                                                // We have them both
                                                if (iStart <= iEnd)
                                                {
                                                    // It's a simple order
                                                    for (int x = iStart; x <= iEnd; x++)
                                                    {
                                                        // Out-of-range pages are skipped one at a time
                                                        // rather than rejecting the whole range. For
                                                        // example, "3-99" in a 10-page document yields
                                                        // indices 2..9.
                                                        if (x >= 0 && x < docPageCount)
                                                        {
                                                            m_oTempSelectedPages.Add(x);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Reversed sort order - start and end might be initially inverted
                                                    for (int x = iStart; x >= iEnd; x--)
                                                    {
                                                        if (x >= 0 && x < docPageCount)
                                                        {
                                                            m_oTempSelectedPages.Add(x);
                                                        }
                                                    }
                                                }
                                                // This continue jumps to the loop condition, which
                                                // is false here, so the current comma item is
                                                // finished.
                                                continue;
                                            }
                                        }

                                        // There is no range - so therefore we need to test for multiple labels 
                                        // that are denoted by a hyphen "-" that's supposed to represent a range.
                                        // We cannot stop the user from creating that label and so therefore we
                                        // need to test as such to prevent "holes" from being created instead
                                        // of the labels being found.
                                        bool bRangeFound = false;
                                        // If both sides of the hyphen didn't resolve together,
                                        // each side is tried separately. A side that is valid is
                                        // added as a single page, so "2-abc" still selects page 2.
                                        if (!String.IsNullOrEmpty(range[0]))
                                        {
                                            // We can at least test the first half of the string
                                            if ((bIsStartRangeANumber = int.TryParse(range[0], out iStart)) || pDoc.DocCatalog.Pages.GetPageIndex(range[0], out iStart))
                                            {
                                                if (bIsStartRangeANumber)
                                                {
                                                    iStart--;
                                                }
                                                if (iStart >= 0 && iStart < docPageCount)
                                                {
                                                    bRangeFound = true;
                                                    m_oTempSelectedPages.Add(iStart);
                                                }
                                            }
                                        }
                                        if (!String.IsNullOrEmpty(range[1]))
                                        {
                                            // We can at least test the second half of the string
                                            if ((bIsEndRangeANumber = int.TryParse(range[1], out iEnd)) || pDoc.DocCatalog.Pages.GetPageIndex(range[1], out iEnd))
                                            {
                                                if (bIsEndRangeANumber)
                                                {
                                                    iEnd--;
                                                }
                                                if (iEnd >= 0 && iEnd < docPageCount)
                                                {
                                                    bRangeFound = true;
                                                    m_oTempSelectedPages.Add(iEnd);
                                                }
                                            }
                                        }
                                        // When neither side resolves, the whole text is tried as
                                        // one label, because a label may itself contain a hyphen.
                                        if (!bRangeFound)
                                        {
                                            // We haven't found a range and therefore we need to test for the label for the complete text
                                            if (pDoc.DocCatalog.Pages.GetPageIndex(sPageText, out iStart))
                                            {
                                                if (iStart >= 0 && iStart < docPageCount)
                                                {
                                                    // It can only get here if the sPageText is to do with
                                                    // a page label so the actual value can either been the start or end
                                                    m_oTempSelectedPages.Add(iStart);
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (int.TryParse(sPageText, out iStart) && iStart > 0 && iStart <= docPageCount)
                                {
                                    // We only need a start value
                                    m_oTempSelectedPages.Add(--iStart);
                                }
                                else if (pDoc.DocCatalog.Pages.GetPageIndex(sPageText, out iStart))
                                {
                                    if (iStart >= 0 && iStart < docPageCount)
                                    {
                                        m_oTempSelectedPages.Add(iStart);
                                    }
                                }
                            } while (fReparse);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);

                // After an exception, at least page index 0 is returned, provided nothing was
                // parsed before the failure.
                if (m_oTempSelectedPages.Count == 0)
                {
                    m_oTempSelectedPages.Add(0);
                }
            }

            return m_oTempSelectedPages;
        }

        /// <summary>
        /// Returns a list of all pages with the PDF specified
        /// </summary>
        public static List<int> BuildAllPagesList(DradeZa.Document pDoc)
        {
            List<int> pages = new List<int>();
            int nPages = pDoc.DocCatalog.Pages.Count;
            for (int x = 0; x < nPages; x++)
            {
                pages.Add(x);
            }
            return pages;
        }

        /// <summary>
        /// Sets all
        /// </summary>
        public void AllPagesSelected()
        {
            if (m_oDoc != null)
            {
                // This goes through the setter, so the text is parsed into indices 0..count-1 and
                // the cached list is cleared. For a document with no pages, "1-0" is reversed and
                // filtered out, and the empty-selection fallback kicks in.
                this.SelectedPagesText = "1-" + m_oDoc.DocCatalog.Pages.Count.ToString();
            }
        }

        public DradeZa.HeaderFooter.PageRangeData GetPageRangeData()
        {
            return new DradeZa.HeaderFooter.PageRangeData
            {
                // The page range kinds share their bits with the flags (a typed range is a custom
                // one); the filters add theirs.
                PageRangeInfo = (m_ePageRange == PageRangeEnum.PageRange ? Mirilix.Types.Core.Enums.PageRangeFlags.Custom : (Mirilix.Types.Core.Enums.PageRangeFlags)m_ePageRange)
                    | (m_ePageRangeFilter == PageRangeFilterEnum.Odd ? Mirilix.Types.Core.Enums.PageRangeFlags.Odd : 0)
                    | (m_ePageRangeFilter == PageRangeFilterEnum.Even ? Mirilix.Types.Core.Enums.PageRangeFlags.Even : 0)
                    | (m_ePageRangeFilterSize == PageRangeFilterSizeEnum.Landscape ? Mirilix.Types.Core.Enums.PageRangeFlags.Landscape : 0)
                    | (m_ePageRangeFilterSize == PageRangeFilterSizeEnum.Portrait ? Mirilix.Types.Core.Enums.PageRangeFlags.Portrait : 0),
                SelectedPages = this.SelectedPagesText
            };
        }

        #endregion Misc

        #endregion Interface Methods

        #region Page range flags

        /// <summary>
        /// Index of the page that was active when the item was made (-1 when none was).
        /// </summary>
        public int ActivePageIndex
        {
            get { return m_iActivePage; }
        }

        /// <summary>
        /// Output location of the document made from this item.
        /// </summary>
        public string OutputPath { get; set; }

        public string Directory { get; set; }

        /// <summary>
        /// The page range as flags. The range kinds share their bits with the flags; a typed range
        /// or a list of pages is custom, the current page is the active page. The even/odd and
        /// landscape/portrait flags set the filters.
        /// </summary>
        public Mirilix.Types.Core.Enums.PageRangeFlags SelectedFlags
        {
            get { return GetPageRangeData().PageRangeInfo; }
            set
            {
                if ((value & (Mirilix.Types.Core.Enums.PageRangeFlags.Custom | Mirilix.Types.Core.Enums.PageRangeFlags.RandomPages | Mirilix.Types.Core.Enums.PageRangeFlags.List)) != 0)
                {
                    m_ePageRange = PageRangeEnum.Custom;
                }
                else if ((value & (Mirilix.Types.Core.Enums.PageRangeFlags.Selection | Mirilix.Types.Core.Enums.PageRangeFlags.Selected)) != 0)
                {
                    m_ePageRange = PageRangeEnum.SelectedPages;
                }
                else if ((value & (Mirilix.Types.Core.Enums.PageRangeFlags.Current | Mirilix.Types.Core.Enums.PageRangeFlags.ActivePage)) != 0)
                {
                    m_ePageRange = PageRangeEnum.CurrentPage;
                }
                else if ((value & Mirilix.Types.Core.Enums.PageRangeFlags.CurrentView) != 0)
                {
                    m_ePageRange = PageRangeEnum.CurrentView;
                }
                else
                {
                    m_ePageRange = PageRangeEnum.AllPages;
                }

                if ((value & Mirilix.Types.Core.Enums.PageRangeFlags.Even) != 0)
                {
                    m_ePageRangeFilter = PageRangeFilterEnum.Even;
                }
                else if ((value & Mirilix.Types.Core.Enums.PageRangeFlags.Odd) != 0)
                {
                    m_ePageRangeFilter = PageRangeFilterEnum.Odd;
                }
                else
                {
                    m_ePageRangeFilter = PageRangeFilterEnum.All;
                }

                if ((value & Mirilix.Types.Core.Enums.PageRangeFlags.Landscape) != 0)
                {
                    m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Landscape;
                }
                else if ((value & Mirilix.Types.Core.Enums.PageRangeFlags.Portrait) != 0)
                {
                    m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Portrait;
                }
                else
                {
                    m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Both;
                }

                // The range setter rebuilds the page list and keeps the viewed page where it can.
                PageRangeType = m_ePageRange;
            }
        }

        /// <summary>
        /// The pages of the typed range, whatever range kind is selected.
        /// </summary>
        public List<int> CustomSelectedPages
        {
            get { return m_oSelectedPages; }
        }

        /// <summary>
        /// The typed range (1-based), whatever range kind is selected.
        /// </summary>
        public string CustomSelectedPagesText
        {
            get { return SelectedPagesText; }
            set { SelectedPagesText = value; }
        }

        public bool HasSelectedPages
        {
            get { return Pages.Count > 0; }
        }

        /// <summary>
        /// Index into Pages of the page shown in the preview.
        /// </summary>
        public int PreviewPageIndex
        {
            get { return CurrentPageIndex; }
            set { CurrentPageIndex = value; }
        }

        public Page PreviewPage
        {
            get { return CurrentPage; }
        }

        /// <summary>
        /// The text a range is shown with: the name of the range kind, or the typed pages for a
        /// custom range, with the filter named after it.
        /// </summary>
        public string FullLabelFromPageRange(Mirilix.Types.Core.Enums.PageRangeFlags pFlags)
        {
            StringBuilder label = new StringBuilder();
            if ((pFlags & (Mirilix.Types.Core.Enums.PageRangeFlags.Custom | Mirilix.Types.Core.Enums.PageRangeFlags.RandomPages | Mirilix.Types.Core.Enums.PageRangeFlags.List | Mirilix.Types.Core.Enums.PageRangeFlags.Selection | Mirilix.Types.Core.Enums.PageRangeFlags.Selected)) != 0)
            {
                label.Append(SelectedPagesText);
            }
            else if ((pFlags & (Mirilix.Types.Core.Enums.PageRangeFlags.Current | Mirilix.Types.Core.Enums.PageRangeFlags.ActivePage | Mirilix.Types.Core.Enums.PageRangeFlags.CurrentView)) != 0)
            {
                label.Append(Resources.StrCurrentPage);
            }
            else
            {
                label.Append(Resources.StrAllPages);
            }

            if ((pFlags & Mirilix.Types.Core.Enums.PageRangeFlags.Even) != 0)
            {
                label.Append(' ').Append(Resources.StrEven);
            }
            else if ((pFlags & Mirilix.Types.Core.Enums.PageRangeFlags.Odd) != 0)
            {
                label.Append(' ').Append(Resources.StrOdd);
            }
            return label.ToString();
        }

        public string GetFullTextForSelectedFlags()
        {
            return FullLabelFromPageRange(SelectedFlags);
        }

        /// <summary>
        /// Takes the range the user chose or typed. The label of a range kind chooses that kind; any
        /// other text is a custom range, rewritten from the pages it names when pValidateCustom is
        /// set. Returns the text the range is now shown with.
        /// </summary>
        public string UpdateSelection(string pUserInput, bool pValidateCustom)
        {
            string input = pUserInput ?? string.Empty;
            Mirilix.Types.Core.Enums.PageRangeFlags[] kinds = { Mirilix.Types.Core.Enums.PageRangeFlags.All, Mirilix.Types.Core.Enums.PageRangeFlags.Current };
            foreach (Mirilix.Types.Core.Enums.PageRangeFlags kind in kinds)
            {
                if (FullLabelFromPageRange(kind) == input)
                {
                    SelectedFlags = kind;
                    return input;
                }
            }

            string text = input.Trim();
            if (pValidateCustom)
            {
                List<int> pages = ParsePageRangestoList(m_oDoc, text);
                text = pages.Count > 0 ? FormsUtil.ParsePageListToRanges(pages, null, null) : string.Empty;
            }
            SelectedPagesText = text;
            if (m_ePageRange != PageRangeEnum.Custom)
            {
                SelectedFlags = Mirilix.Types.Core.Enums.PageRangeFlags.Custom;
            }
            return GetFullTextForSelectedFlags();
        }

        #endregion Page range flags
    }
}
