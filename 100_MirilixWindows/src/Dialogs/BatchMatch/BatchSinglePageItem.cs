/*
 * Describes one page of a loaded document for batch matching: its document, zero-based index,
 * label or region text, file names and a localized "page X of Y" string for binding. The
 * constructor reads these from the document and works out the hyperlink path and display label. It
 * also subscribes to the document's save event, which keeps the total page count and page string
 * current. ReplaceDoc moves that subscription to another document and the finalizer removes it.
 * CleanName builds a file-safe name from the match type the first time it is read and caches it.
 */
namespace Mirilix.Windows.Dialogs.BatchMatch
{
    using System.IO;
    using DradeZa;
    using DradeZa.Dependencies;
    using Core.Utilities.Eventing.Weak;
    using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;

    public class BatchSinglePageItem : WeakPropertyChangedNotifier
    {
        /// <summary>
        /// Shared across instances, and each item takes the next value as its ID.
        /// </summary>
        private static int BASEID = 0;
        private Document _doc;
        private int _ID;
        private string _pageLabel;
        private string _pageRegionText;
        private string _cleanName;
        private string _extractedToPath;
        private string _hyperlinkFilePath;
        private BatchMatchTypeEnu _matchType;
        /// <summary>
        /// Zero-based, while DisplayPageIndex adds one, so index 0 shows as page 1.
        /// </summary>
        private int _pageIndex;

        private string _shortFileName;
        private string _displayLabel;
        private string _bindablePageIndex;
        private int _docTotalPageCount;

        #region PROPERTIES

        public Document Doc
        {
            get { return _doc; }
        }

        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
        }

        public int DisplayPageIndex
        {
            get { return _pageIndex + 1; }
        }

        public int TotalPageCount
        {
            get { return _docTotalPageCount; }
        }

        public string ExtractedToPath
        {
            get { return _extractedToPath; }
        }

        public string HyperlinkFilePath
        {
            get { return _hyperlinkFilePath; }
        }

        public DocumentLayerItem DocLayerItem { get; set; }

        public string CleanName
        {
            get
            {
                // Computed once and cached, so later IncrementPageIndex calls do not change it.
                if (_cleanName == null)
                {
                    switch (_matchType)
                    {
                        // Uses the short file name without its extension plus the one-based page,
                        // so "6B.pdf" at index 2 gives "6B_p3".
                        case BatchMatchTypeEnu.FileName:
                        case BatchMatchTypeEnu.ManualCorrelation:
                            _cleanName = string.Format("{0}_p{1}", System.IO.Path.GetFileNameWithoutExtension(this.ShortFileName), (_pageIndex + 1));
                            break;
                        // Label and region matches strip illegal characters instead, and any other
                        // match type leaves the name null.
                        case BatchMatchTypeEnu.PageLabel:
                            _cleanName = this.CleanIllegalFileChars(_pageLabel);
                            break;
                        case BatchMatchTypeEnu.PageRegion:
                            _cleanName = this.CleanIllegalFileChars(_pageRegionText);
                            break;
                    }
                }

                return _cleanName;
            }
        }

        private string CleanIllegalFileChars(string pName)
        {
            // The nine characters are removed, not replaced, so "A-1/2" becomes "A-12". The check
            // skips every Replace call when none are present.
            if (pName.IndexOfAny(new char[] { '<', '>', '?', '|', '/', '\\', '*', '"', ':' }) > -1)
            {
                pName = pName.Replace("<", "");
                pName = pName.Replace(">", "");
                pName = pName.Replace("?", "");
                pName = pName.Replace("|", "");
                pName = pName.Replace("/", "");
                pName = pName.Replace("\\", "");
                pName = pName.Replace("*", "");
                pName = pName.Replace("\"", "");
                pName = pName.Replace(":", "");
            }

            return pName;
        }
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Sets only the ID, leaving the document null, the index and count 0 and every string
        /// null.
        /// </summary>
        public BatchSinglePageItem()
        {
            _ID = BASEID++;
        }

        public BatchSinglePageItem(Document pDoc, int pPageIndex, BatchMatchTypeEnu pMatchType, string pPageRegionText = "")
        {
            _ID = BASEID++;
            _doc = pDoc;
            _pageIndex = pPageIndex;
            // The total is read here, and after that only the save handler updates it.
            _docTotalPageCount = pDoc.DocCatalog.Pages.Count;
            _matchType = pMatchType;
            _cleanName = null;
            _extractedToPath = "";
            this.ShortFileName = pDoc.TitleBuilder.BuildShortFileName();
            // pPageIndex must be a valid index into the document's page list for this lookup.
            _pageLabel = pDoc.DocCatalog.Pages[_pageIndex].PageLabel(true);
            _pageRegionText = pPageRegionText;

            // The hyperlink path, display label and page string are set after the fields they
            // read.
            this.SetHyperlinkPath();

            this.SetDisplayLabel();

            this.UpdateBindablePageIndex();

            // ReplaceDoc or the finalizer undoes this subscription.
            _doc.OnDocSaved += UpdateTotalPageCount;
        }

        /// <summary>
        /// Detaches from the document's save event when the item is collected.
        /// </summary>
        ~BatchSinglePageItem()
        {
            if (_doc != null)
            {
                _doc.OnDocSaved -= UpdateTotalPageCount;
            }
        }

        private void SetHyperlinkPath()
        {
            if (_doc != null)
            {
                // A DMS document uses its remote display path, and any other document uses its
                // local full file name.
                if (_doc.DMSDocument != null)
                {
                    _hyperlinkFilePath = ((IDMSDocumentPaths)_doc.DMSDocument).RemoteFilePathDisplay;
                }
                else
                {
                    _hyperlinkFilePath = _doc.FullFileName;
                }
            }
        }

        /// <summary>
        /// Only the document and its event subscription change. Names, labels and the hyperlink
        /// path stay as they were, and the page count updates on the new document's next save.
        /// </summary>
        public void ReplaceDoc(Document pDoc)
        {
            if (_doc != null)
            {
                _doc.OnDocSaved -= UpdateTotalPageCount;
            }

            _doc = pDoc;

            if (_doc != null)
            {
                _doc.OnDocSaved += UpdateTotalPageCount;
            }
        }

        public void SetExtractedPath(string pPath)
        {
            _extractedToPath = pPath;
        }

        /// <summary>
        /// Moves the item one page later, from index 0 to 1, which shows as page 2, and refreshes
        /// the page string.
        /// </summary>
        public void IncrementPageIndex()
        {
            _pageIndex++;
            this.UpdateBindablePageIndex();
        }

        /// <summary>
        /// A document without a catalog or page list leaves the count and string alone.
        /// </summary>
        public void UpdateTotalPageCount(Document pDoc)
        {
            if (pDoc != null && pDoc.DocCatalog != null && pDoc.DocCatalog.Pages != null)
            {
                _docTotalPageCount = pDoc.DocCatalog.Pages.Count;
                this.UpdateBindablePageIndex();
            }
        }

        /// <summary>
        /// Gets or sets the shortest file name for the document e.g. 6B.pdf.
        /// </summary>
        public string ShortFileName
        {
            get => _shortFileName;
            private set
            {
                if (_shortFileName != value)
                {
                    _shortFileName = value;
                    this.RaisePropertyChanged(nameof(this.ShortFileName));
                }
            }
        }

        private void SetDisplayLabel()
        {
            // Region matches show the region text, and all others show the page label.
            if (_matchType == BatchMatchTypeEnu.PageRegion)
            {
                this.DisplayLabel = _pageRegionText;
            }
            else
            {
                this.DisplayLabel = _pageLabel;
            }
        }

        public string DisplayLabel
        {
            get => _displayLabel;
            set
            {
                if (_displayLabel != value)
                {
                    _displayLabel = value;
                    this.RaisePropertyChanged(nameof(this.DisplayLabel));
                }
            }
        }

        public void UpdateBindablePageIndex()
        {
            // StrPageXofY receives the one-based index and the total, so index 4 of a ten-page
            // document passes 5 and 10.
            BindablePageIndex = string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrPageXofY, this.DisplayPageIndex, this.TotalPageCount);
        }

        public string BindablePageIndex
        {
            get => _bindablePageIndex;
            set
            {
                if (_bindablePageIndex != value)
                {
                    _bindablePageIndex = value;
                    this.RaisePropertyChanged(nameof(this.BindablePageIndex));
                }
            }
        }
        #endregion
    }
}
