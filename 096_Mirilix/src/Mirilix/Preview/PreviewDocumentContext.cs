// PreviewDocumentContext's callers are PreviewControl.cs (ActivePage, PageCount, ViewRotation,
// Scale, PageViewMode, Offset, ScrollOffset, PasswordRequired, IsPDFPackage, PageContextsVisible,
// SelectPage, UpdateViewPortSize, DocumentScrollHeight, ViewportHeight, DocumentScrollPosition), the
// toolbar buttons of View/ToolBars (ActivePage, PageCount, ViewRotation, PageViewMode,
// ActivePageLabel, ActivePageOfTotalString) and the dialogs View/Dialogs/PromptForPasswordControl.cs
// and PDFPackageMessageDialog.cs (FileName, OpenDocument, PasswordRequired).
using System;
using System.Collections.Generic;
using System.Threading;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Events;
using Mirilix.Preview.View;

namespace Mirilix.Preview
{
    /// <summary>
    /// One document loaded into the preview: the engine's Document opened through the view model's
    /// Documents, its pages, and the view state (active page, rotation, scale, view mode, pan and
    /// scroll offsets, viewport). Every change raises PropertyChanged with the property's name; the
    /// view model passes these on as PreviewDocumentContextPropertyChanged.
    /// </summary>
    public class PreviewDocumentContext : PropertyChangedNotifier
    {
        /// <summary>Space in view pixels around a page and between pages in scroll mode.</summary>
        private const float PAGE_MARGIN = 10f;
        private const float MIN_SCALE = 0.01f;
        private const float MAX_SCALE = 64f;

        private static int s_iContextCount;

        private readonly Documents _documents;
        private readonly Action<string> _reportError;
        private readonly object _syncRoot = new object();

        private Document _document;
        private List<PreviewPageContext> _pageContexts = new List<PreviewPageContext>();
        private List<PreviewPageContext> _pageContextsVisible = new List<PreviewPageContext>();
        private int _activePage;
        private int _viewRotation;
        private float _scale = 1f;
        private PageViewModeEnum _pageViewMode = PageViewModeEnum.FitPage;
        private BBPointF _offset;
        private float _scrollOffset;
        private float _documentScrollHeight;
        private BBSize _viewPortSize;
        private bool _passwordRequired;

        /// <param name="pDocuments">The engine's document collection the file is opened through.</param>
        /// <param name="pFileName">The file to preview.</param>
        /// <param name="pTheme">Colours the pages are painted with.</param>
        /// <param name="pReportError">Receives the message of a failed open.</param>
        internal PreviewDocumentContext(Documents pDocuments, string pFileName, PreviewTheme pTheme, Action<string> pReportError)
        {
            _documents = pDocuments;
            FileName = pFileName;
            Theme = pTheme;
            _reportError = pReportError;
            ContextID = "preview" + Interlocked.Increment(ref s_iContextCount);
        }

        internal string ContextID { get; }

        internal PreviewTheme Theme { get; }

        internal Document Document => _document;

        public string FileName { get; }

        /// <summary>True while the file is encrypted and no password has opened it.</summary>
        public bool PasswordRequired
        {
            get { return _passwordRequired; }
            private set
            {
                if (_passwordRequired != value)
                {
                    _passwordRequired = value;
                    NotifyPropertyChanged(nameof(PasswordRequired));
                }
            }
        }

        /// <summary>A PDF package (portfolio) is not shown page by page; the view shows a message instead.</summary>
        public bool IsPDFPackage => _document?.IsPackage ?? false;

        public int PageCount => _pageContexts.Count;

        /// <summary>1-based number of the page shown (fit and zoom modes) or at the top of the view (scroll mode); 0 with no pages.</summary>
        public int ActivePage
        {
            get { return _activePage; }
            set { SetActivePage(value, true); }
        }

        public string ActivePageLabel
        {
            get
            {
                var pages = _pageContexts;
                return _activePage >= 1 && _activePage <= pages.Count ? pages[_activePage - 1].PageLabel : null;
            }
        }

        public string ActivePageOfTotalString => PageCount == 0 ? string.Empty : string.Format(CoreLoc.Translated.StrPageXofY, _activePage, PageCount);

        /// <summary>Rotation of the view in degrees, kept to 0, 90, 180 or 270; it adds to each page's own rotation.</summary>
        public int ViewRotation
        {
            get { return _viewRotation; }
            set
            {
                int rotation = ((value / 90 * 90) % 360 + 360) % 360;
                if (_viewRotation != rotation)
                {
                    _viewRotation = rotation;
                    _offset = BBPointF.Empty;
                    Layout(true);
                    NotifyPropertyChanged(nameof(ViewRotation));
                }
            }
        }

        /// <summary>
        /// View pixels per PDF point. Fit and scroll modes compute it from the viewport; setting it
        /// in fit mode turns to the zoomed page mode (ScalePage).
        /// </summary>
        public float Scale
        {
            get { return _scale; }
            set
            {
                float scale = Math.Max(MIN_SCALE, Math.Min(MAX_SCALE, value));
                bool modeChanged = false;
                if (_pageViewMode == PageViewModeEnum.FitPage)
                {
                    _pageViewMode = PageViewModeEnum.ScalePage;
                    modeChanged = true;
                }
                if (_pageViewMode == PageViewModeEnum.ScrollPage)
                {
                    return;
                }
                if (_scale != scale || modeChanged)
                {
                    _scale = scale;
                    Layout(false);
                    if (modeChanged)
                    {
                        NotifyPropertyChanged(nameof(PageViewMode));
                    }
                    NotifyPropertyChanged(nameof(Scale));
                }
            }
        }

        public PageViewModeEnum PageViewMode
        {
            get { return _pageViewMode; }
            set
            {
                if (_pageViewMode != value)
                {
                    _pageViewMode = value;
                    _offset = BBPointF.Empty;
                    float scale = _scale;
                    // Scroll mode starts with the active page at the top of the view.
                    Layout(true);
                    NotifyPropertyChanged(nameof(PageViewMode));
                    if (scale != _scale)
                    {
                        NotifyPropertyChanged(nameof(Scale));
                    }
                }
            }
        }

        /// <summary>
        /// Pan of the page in fit and zoom modes, in view pixels from the centred position. In
        /// scroll mode it is (0, ScrollOffset).
        /// </summary>
        public BBPointF Offset
        {
            get { return _pageViewMode == PageViewModeEnum.ScrollPage ? new BBPointF(0, _scrollOffset) : _offset; }
            set
            {
                if (_pageViewMode == PageViewModeEnum.ScrollPage)
                {
                    ScrollOffset = value.Y;
                }
                else if (_offset != value)
                {
                    _offset = value;
                    Layout(false);
                    NotifyPropertyChanged(nameof(Offset));
                }
            }
        }

        /// <summary>
        /// Vertical offset of the stacked pages in scroll mode, in view pixels: 0 shows the top of
        /// the document, more negative values move further down. It is kept between
        /// ViewportHeight - DocumentScrollHeight and 0, and it sets the active page to the page at
        /// the top of the view.
        /// </summary>
        public float ScrollOffset
        {
            get { return _scrollOffset; }
            set
            {
                float offset = ClampScrollOffset(value);
                if (_scrollOffset != offset)
                {
                    _scrollOffset = offset;
                    Layout(false);
                    NotifyPropertyChanged(nameof(ScrollOffset));
                    if (_pageViewMode == PageViewModeEnum.ScrollPage)
                    {
                        SetActivePage(PageAtTopOfView(), false);
                    }
                }
            }
        }

        /// <summary>Height of all pages stacked in scroll mode, in view pixels; the viewport height in the other modes.</summary>
        public float DocumentScrollHeight => _pageViewMode == PageViewModeEnum.ScrollPage ? _documentScrollHeight : _viewPortSize.Height;

        public float ViewportHeight => _viewPortSize.Height;

        /// <summary>The scroll offset as a scroll bar position: 0 at the top, growing downwards.</summary>
        public float DocumentScrollPosition
        {
            get { return -_scrollOffset; }
            set { ScrollOffset = -value; }
        }

        /// <summary>The pages that the viewport shows, in page order, laid out (ScaledBBox) for the current state.</summary>
        public List<PreviewPageContext> PageContextsVisible => _pageContextsVisible;

        /// <summary>
        /// Opens the file through Documents. A password (may be null) answers the engine's password
        /// prompt; when the file needs one that is missing or wrong, PasswordRequired turns true. A
        /// file that cannot be opened is reported through the error callback.
        /// </summary>
        public void OpenDocument(string pPassword)
        {
            HandlerDocumentPassword prompt = (doc, e) => e.CancelLoad = string.IsNullOrEmpty(pPassword) || !doc.Authenticate(pPassword);
            Documents.DocumentOpenResultEnu result;
            Document document;
            try
            {
                _documents.OnPromptPassword += prompt;
                try
                {
                    document = _documents.Open(FileName, true, out result);
                }
                finally
                {
                    _documents.OnPromptPassword -= prompt;
                }
            }
            catch (Exception e)
            {
                _reportError?.Invoke(e.Message);
                return;
            }

            switch (result)
            {
                case Documents.DocumentOpenResultEnu.Success when document != null:
                    var pages = new List<PreviewPageContext>();
                    for (int i = 0; i < document.Pages.Count; i++)
                    {
                        pages.Add(new PreviewPageContext(this, document.Pages[i], i));
                    }
                    lock (_syncRoot)
                    {
                        _document = document;
                        _pageContexts = pages;
                        _activePage = pages.Count > 0 ? 1 : 0;
                        _offset = BBPointF.Empty;
                        _scrollOffset = 0;
                    }
                    Layout(true);
                    PasswordRequired = false;
                    NotifyPropertyChanged(nameof(PageCount));
                    NotifyPropertyChanged(nameof(ActivePage));
                    break;
                case Documents.DocumentOpenResultEnu.PasswordFailure:
                    PasswordRequired = true;
                    break;
                case Documents.DocumentOpenResultEnu.FileNotFound:
                    _reportError?.Invoke(string.Format(CoreLoc.Translated.StrFileNotFound, FileName));
                    break;
                default:
                    _reportError?.Invoke(FileName + ": " + result);
                    break;
            }
        }

        /// <summary>Closes the document in Documents and forgets its pages.</summary>
        internal void Close()
        {
            Document document;
            lock (_syncRoot)
            {
                document = _document;
                _document = null;
                foreach (PreviewPageContext page in _pageContexts)
                {
                    page.Release();
                }
                _pageContexts = new List<PreviewPageContext>();
                _pageContextsVisible = new List<PreviewPageContext>();
                _activePage = 0;
            }
            if (document != null)
            {
                _documents.Close(document, false);
            }
        }

        /// <summary>Makes the page under the point (view coordinates) the active page, without scrolling.</summary>
        public void SelectPage(BBPoint pPoint)
        {
            foreach (PreviewPageContext page in _pageContextsVisible)
            {
                if (page.ScaledBBox.Contains(pPoint))
                {
                    SetActivePage(page.Index + 1, false);
                    return;
                }
            }
        }

        /// <summary>Takes the size of the view; fit and scroll modes lay the pages out again for it.</summary>
        public void UpdateViewPortSize(BBSize pSize)
        {
            if (_viewPortSize != pSize)
            {
                _viewPortSize = pSize;
                float scale = _scale;
                Layout(false);
                if (scale != _scale)
                {
                    NotifyPropertyChanged(nameof(Scale));
                }
            }
        }

        private void SetActivePage(int pPage, bool pScrollToPage)
        {
            int page = Math.Max(Math.Min(pPage, PageCount), PageCount > 0 ? 1 : 0);
            if (_activePage == page)
            {
                return;
            }
            _activePage = page;
            if (_pageViewMode == PageViewModeEnum.ScrollPage)
            {
                if (pScrollToPage)
                {
                    float scrollOffset = _scrollOffset;
                    Layout(true);
                    if (scrollOffset != _scrollOffset)
                    {
                        NotifyPropertyChanged(nameof(ScrollOffset));
                    }
                }
            }
            else
            {
                _offset = BBPointF.Empty;
                Layout(false);
            }
            NotifyPropertyChanged(nameof(ActivePage));
        }

        private float ClampScrollOffset(float pOffset)
        {
            float lowest = Math.Min(0, _viewPortSize.Height - DocumentScrollHeight);
            return Math.Max(lowest, Math.Min(0, pOffset));
        }

        /// <summary>The 1-based page whose stacked area reaches the top of the view (plus a margin).</summary>
        private int PageAtTopOfView()
        {
            var pages = _pageContexts;
            for (int i = 0; i < pages.Count; i++)
            {
                if (pages[i].ScaledBBox.Bottom + PAGE_MARGIN > PAGE_MARGIN)
                {
                    return i + 1;
                }
            }
            return pages.Count;
        }

        /// <summary>
        /// Lays out the pages for the mode: fit and zoom modes show the active page centred (fit
        /// computes the scale that shows all of it) moved by Offset; scroll mode stacks all pages at
        /// the width of the view, moved by ScrollOffset. pScrollToActive puts the active page at the
        /// top of the view in scroll mode. Then the visible pages are collected.
        /// </summary>
        private void Layout(bool pScrollToActive)
        {
            lock (_syncRoot)
            {
                var pages = _pageContexts;
                var visible = new List<PreviewPageContext>();
                float viewWidth = _viewPortSize.Width;
                float viewHeight = _viewPortSize.Height;
                if (pages.Count == 0 || _activePage < 1)
                {
                    _pageContextsVisible = visible;
                    return;
                }

                if (_pageViewMode == PageViewModeEnum.ScrollPage)
                {
                    float maxWidth = 0;
                    foreach (PreviewPageContext page in pages)
                    {
                        maxWidth = Math.Max(maxWidth, page.PageWidthPoints);
                    }
                    if (maxWidth > 0 && viewWidth > 2 * PAGE_MARGIN)
                    {
                        _scale = (viewWidth - 2 * PAGE_MARGIN) / maxWidth;
                    }
                    float top = PAGE_MARGIN;
                    float activeTop = PAGE_MARGIN;
                    foreach (PreviewPageContext page in pages)
                    {
                        if (page.Index + 1 == _activePage)
                        {
                            activeTop = top;
                        }
                        top += page.PageHeightPoints * _scale + PAGE_MARGIN;
                    }
                    _documentScrollHeight = top;
                    _scrollOffset = ClampScrollOffset(pScrollToActive ? PAGE_MARGIN - activeTop : _scrollOffset);

                    top = PAGE_MARGIN + _scrollOffset;
                    foreach (PreviewPageContext page in pages)
                    {
                        float width = page.PageWidthPoints * _scale;
                        float height = page.PageHeightPoints * _scale;
                        page.ScaledBBox = new BBRectangleF((viewWidth - width) / 2, top, width, height);
                        if (page.ScaledBBox.Bottom >= 0 && page.ScaledBBox.Top <= viewHeight)
                        {
                            visible.Add(page);
                        }
                        top += height + PAGE_MARGIN;
                    }
                }
                else
                {
                    _scrollOffset = 0;
                    PreviewPageContext page = pages[_activePage - 1];
                    float pageWidth = page.PageWidthPoints;
                    float pageHeight = page.PageHeightPoints;
                    if (_pageViewMode == PageViewModeEnum.FitPage && pageWidth > 0 && pageHeight > 0
                        && viewWidth > 2 * PAGE_MARGIN && viewHeight > 2 * PAGE_MARGIN)
                    {
                        _scale = Math.Min((viewWidth - 2 * PAGE_MARGIN) / pageWidth, (viewHeight - 2 * PAGE_MARGIN) / pageHeight);
                    }
                    float width = pageWidth * _scale;
                    float height = pageHeight * _scale;
                    page.ScaledBBox = new BBRectangleF((viewWidth - width) / 2 + _offset.X, (viewHeight - height) / 2 + _offset.Y, width, height);
                    visible.Add(page);
                }
                _pageContextsVisible = visible;
            }
        }
    }
}
