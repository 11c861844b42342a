using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.HeaderFooter;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// One document of a page-selection list and the pages chosen from it: the range option
    /// (PageRangeFlags), the pages selected in the view, the custom pages typed, and the page
    /// shown in the preview.
    /// </summary>
    public abstract class PageRangeDocItemBase : IPageRangeDocItem, ICloneable
    {
        /// <summary>
        /// Next unique identifier of an item.
        /// </summary>
        protected static Int32 BASEID;

        protected Int32 m_iID;
        protected Document m_oDoc;
        protected Boolean m_bShowFolderPath;
        protected Boolean m_bPagesReversed;
        protected List<Int32> m_SelectedPages;
        protected List<Int32> m_customSelectedPages;
        protected String m_customSelectedPagesText;
        protected BBRectangleF m_rWindowRect;
        protected PageRangeFlags _allowedPageRanges;
        protected Boolean _allowMultiplePageRangeFlags;
        protected Int32 _activePageIndex;
        protected Boolean _invalidPages;

        private PageRangeFlags _selectedFlags;
        private Int32 _currentPageIndex;

        public event EventHandler SelectedFlagsChanged;

        protected PageRangeDocItemBase()
        {
        }

        #region Abstract

        /// <summary>
        /// Sets the item up for a document, its selected pages and its active page.
        /// </summary>
        protected abstract void Init(Document pDoc, List<Int32> pPages, Int32 pActivePage);

        public abstract String FullLabelFromPageRange(PageRangeFlags pFlags);

        public abstract Object Clone();

        public abstract void RefreshDisplay();

        /// <summary>
        /// Called when the custom range is emptied.
        /// </summary>
        protected abstract void UpdateEmptyCustomSelectedPagesText();

        #endregion //Abstract

        /// <summary>
        /// Takes the other item's document, ranges and choices; the derived item's Init rebuilds
        /// what it derives from them.
        /// </summary>
        protected void Apply(PageRangeDocItemBase pCopy)
        {
            m_iID = pCopy.m_iID;
            m_bShowFolderPath = pCopy.m_bShowFolderPath;
            _allowedPageRanges = pCopy._allowedPageRanges;
            _allowMultiplePageRangeFlags = pCopy._allowMultiplePageRangeFlags;
            m_customSelectedPages = pCopy.m_customSelectedPages == null ? null : new List<Int32>(pCopy.m_customSelectedPages);
            m_customSelectedPagesText = pCopy.m_customSelectedPagesText;
            Directory = pCopy.Directory;
            OutputPath = pCopy.OutputPath;

            Init(pCopy.m_oDoc, pCopy.m_SelectedPages, pCopy._activePageIndex);

            _selectedFlags = pCopy._selectedFlags;
            _invalidPages = pCopy._invalidPages;
            m_bPagesReversed = pCopy.m_bPagesReversed;
            m_rWindowRect = pCopy.m_rWindowRect;
            _currentPageIndex = pCopy._currentPageIndex;
            PreviewPageIndex = pCopy.PreviewPageIndex;
        }

        #region Document

        public Document Document
        {
            get { return m_oDoc; }
        }

        public String ShortFileName
        {
            get { return m_oDoc.TitleBuilder.BuildShortFileName(); }
        }

        public String FileName
        {
            get { return m_oDoc.LocalFileName; }
        }

        public String UniqueDocumentIdentifier
        {
            get { return m_oDoc.TitleBuilder.BuildUniqueDocumentIdentifier(); }
        }

        public String FullyQualifiedDisplayName
        {
            get { return m_oDoc.TitleBuilder.BuildFullyQualifiedFriendlyTitle(); }
        }

        public String Directory { get; set; }

        public String OutputPath { get; set; }

        public Boolean ReplaceDocument(Document pDoc, List<Int32> pPages, Int32 pActivePage)
        {
            if (pDoc == null)
                return false;

            Init(pDoc, pPages, pActivePage);
            return true;
        }

        /// <summary>
        /// Swaps the document only; ranges and choices stay as they are.
        /// </summary>
        public Boolean ReplaceDocument(Document pDoc)
        {
            if (pDoc == null)
                return false;

            m_oDoc = pDoc;
            return true;
        }

        /// <summary>
        /// Column text of a list row: the name, the folder, then the range.
        /// </summary>
        public String GetSubItemText(Int32 pIndex)
        {
            switch (pIndex)
            {
                case 0:
                    return ShortFileName;
                case 1:
                    return m_bShowFolderPath ? Directory : GetFullTextForSelectedFlags();
                default:
                    return GetFullTextForSelectedFlags();
            }
        }

        #endregion //Document

        #region Range

        /// <summary>
        /// The pages selected in the view when the item was made, as the Selection option shows
        /// them.
        /// </summary>
        public String SelectedPagesText { get; protected set; }

        public Boolean HasSelectedPages
        {
            get { return m_SelectedPages != null && m_SelectedPages.Count > 0; }
        }

        public PageRangeFlags SelectedFlags
        {
            get { return _selectedFlags; }
            set
            {
                if (_selectedFlags != value)
                {
                    _selectedFlags = value;
                    SelectedFlagsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public List<Int32> CustomSelectedPages
        {
            get { return m_customSelectedPages; }
            protected set
            {
                m_customSelectedPages = value;
                m_customSelectedPagesText = value != null && value.Count > 0 ? PageRangeHelper.ParsePageListToRanges(value) : String.Empty;
            }
        }

        public String CustomSelectedPagesText
        {
            get { return m_customSelectedPagesText; }
            set { UpdateCustomPageRangeText(value, false); }
        }

        public virtual Boolean InvalidPages
        {
            get { return _invalidPages; }
            set { _invalidPages = value; }
        }

        public Boolean PageReverse
        {
            get { return m_bPagesReversed; }
            set { m_bPagesReversed = value; }
        }

        public BBRectangleF WindowRect
        {
            get { return m_rWindowRect; }
            set { m_rWindowRect = value; }
        }

        /// <summary>
        /// The pages of the chosen option, as indexes: the range (all, the active page, the
        /// selection, the custom pages, the first or the last page; all when none is chosen)
        /// narrowed by the even/odd and orientation filters, reversed on request.
        /// </summary>
        public List<Int32> Pages
        {
            get
            {
                List<Int32> pages = new List<Int32>();
                if (m_oDoc == null)
                    return pages;

                PageRangeFlags flags = SelectedFlags;
                int pageCount = m_oDoc.DocCatalog.Pages.Count;

                if (Has(flags, PageRangeFlags.Current) || Has(flags, PageRangeFlags.ActivePage) || Has(flags, PageRangeFlags.CurrentView))
                    pages.Add(_activePageIndex < 0 ? 0 : _activePageIndex);
                else if (Has(flags, PageRangeFlags.Selection) || Has(flags, PageRangeFlags.Selected))
                {
                    if (m_SelectedPages != null)
                        pages.AddRange(m_SelectedPages);
                }
                else if (Has(flags, PageRangeFlags.Custom) || Has(flags, PageRangeFlags.RandomPages) || Has(flags, PageRangeFlags.List))
                {
                    if (m_customSelectedPages != null)
                        pages.AddRange(m_customSelectedPages);
                }
                else if (Has(flags, PageRangeFlags.First) || Has(flags, PageRangeFlags.Last))
                {
                    if (pageCount > 0 && Has(flags, PageRangeFlags.First))
                        pages.Add(0);
                    if (pageCount > 1 && Has(flags, PageRangeFlags.Last))
                        pages.Add(pageCount - 1);
                }
                else
                {
                    for (int x = 0; x < pageCount; x++)
                        pages.Add(x);
                }

                // Even and odd name the 1-based page numbers, so index 0 is an odd page.
                if (Has(flags, PageRangeFlags.Even))
                    pages.RemoveAll(x => x % 2 == 0);
                if (Has(flags, PageRangeFlags.Odd))
                    pages.RemoveAll(x => x % 2 == 1);
                if (Has(flags, PageRangeFlags.Landscape))
                    pages.RemoveAll(x => x >= pageCount || m_oDoc.DocCatalog.Pages[x].Width <= m_oDoc.DocCatalog.Pages[x].Height);
                if (Has(flags, PageRangeFlags.Portrait))
                    pages.RemoveAll(x => x >= pageCount || m_oDoc.DocCatalog.Pages[x].Width > m_oDoc.DocCatalog.Pages[x].Height);

                if (m_bPagesReversed)
                    pages.Reverse();

                return pages;
            }
        }

        private static Boolean Has(PageRangeFlags pFlags, PageRangeFlags pFlag)
        {
            return (pFlags & pFlag) == pFlag;
        }

        public String GetFullTextForSelectedFlags()
        {
            return FullLabelFromPageRange(SelectedFlags);
        }

        /// <summary>
        /// The range as the header/footer settings keep it: the option and its pages as text.
        /// </summary>
        public PageRangeData GetPageRangeData()
        {
            return new PageRangeData
            {
                PageRangeInfo = SelectedFlags,
                SelectedPages = PageRangeHelper.ParsePageListToRanges(Pages)
            };
        }

        /// <summary>
        /// Takes the range the user chose or typed. The label of an allowed option chooses that
        /// option; any other text is a custom range (kept as typed, or rewritten from the pages it
        /// names when pValidateCustom is set). Returns the text the range is now shown with.
        /// </summary>
        public String UpdateSelection(String pUserInput, Boolean pValidateCustom)
        {
            string input = pUserInput ?? String.Empty;

            foreach (PageRangeFlags flag in Enum.GetValues(typeof(PageRangeFlags)))
            {
                if ((_allowedPageRanges & flag) != flag)
                    continue;
                if (FullLabelFromPageRange(flag) == input)
                {
                    SelectedFlags = flag;
                    return input;
                }
            }

            UpdateCustomPageRangeText(PageRangeOptionTextMapper.ExtractPages(input), pValidateCustom);
            if (SelectedFlags != PageRangeFlags.RandomPages)
                SelectedFlags = PageRangeFlags.Custom;

            return FullLabelFromPageRange(SelectedFlags);
        }

        /// <summary>
        /// Sets the custom range from its text. A part of the text that names no page of the
        /// document marks the item's pages as invalid; with pValidate the text is rewritten from
        /// the pages it names, dropping such parts.
        /// </summary>
        public void UpdateCustomPageRangeText(String pPageRangeText, Boolean pValidate)
        {
            string text = pPageRangeText == null ? String.Empty : pPageRangeText.Trim();

            List<Int32> pages = new List<Int32>();
            bool invalid = false;
            foreach (string part in text.Split(','))
            {
                List<Int32> partPages = PDFUtil.ParsePageRangestoList(m_oDoc, part);
                if (part.Trim().Length > 0 && partPages.Count == 0)
                    invalid = true;
                pages.AddRange(partPages);
            }
            _invalidPages = invalid;

            if (pValidate)
                text = pages.Count > 0 ? PageRangeHelper.ParsePageListToRanges(pages) : String.Empty;

            m_customSelectedPages = pages;
            m_customSelectedPagesText = text;

            if (text.Length == 0)
                UpdateEmptyCustomSelectedPagesText();
        }

        #endregion //Range

        #region Pages shown

        /// <summary>
        /// Index into Pages of the page being viewed, kept within Pages.
        /// </summary>
        public Int32 CurrentPageIndex
        {
            get { return ClampCurrentPageIndex(Pages.Count); }
            set
            {
                int count = Pages.Count;
                if (value >= count)
                    _currentPageIndex = count - 1;
                else
                    _currentPageIndex = value;
                if (_currentPageIndex < 0)
                    _currentPageIndex = 0;
            }
        }

        public Page CurrentPage
        {
            get
            {
                List<Int32> pages = Pages;
                return PageAt(pages, ClampCurrentPageIndex(pages.Count));
            }
        }

        /// <summary>
        /// Index into Pages of the page shown in the preview.
        /// </summary>
        public Int32 PreviewPageIndex { get; set; }

        public Page PreviewPage
        {
            get { return PageAt(Pages, PreviewPageIndex); }
        }

        private Int32 ClampCurrentPageIndex(Int32 pCount)
        {
            if (_currentPageIndex >= pCount)
                _currentPageIndex = pCount - 1;
            if (_currentPageIndex < 0)
                _currentPageIndex = 0;
            return _currentPageIndex;
        }

        private Page PageAt(List<Int32> pPages, Int32 pIndex)
        {
            if (pIndex < 0 || pIndex >= pPages.Count)
                return null;

            int pageIndex = pPages[pIndex];
            if (pageIndex < 0 || pageIndex >= m_oDoc.DocCatalog.Pages.Count)
                return null;

            return m_oDoc.DocCatalog.Pages[pageIndex];
        }

        #endregion //Pages shown
    }
}
