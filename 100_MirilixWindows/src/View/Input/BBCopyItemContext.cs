using DradeZa;
using DradeZa.Util;

namespace Mirilix.Windows.View.Input
{
    public class BBCopyItemContext
    {
        private DradeZa.Documents _documents;
        private DradeZa.Document _document;
        private DradeZa.Page _page;
        private DradeZa.Document _pageDocument;
        private int _pageIndex;

        private object _lock = new object();

        //plugins implementing BBCopyItemContext code usually run in the main thread, this points all of those
        //to the shared global context.  Plugins isolating threads or getting the results of menu clicks should use the
        //constructors listed below.
        private static BBCopyItemContext _default = new BBCopyItemContext();

        public static BBCopyItemContext Default
        {
            get
            {
                return _default;
            }
        }

        /// <summary>
        /// create a context based on the 'global context'.
        /// </summary>
        public BBCopyItemContext()
        {
            _documents = null;
            _document = null;
            _pageIndex = 0;
            _page = null;
        }

        /// <summary>
        /// create a context based on an existing Document, starting at its first page
        /// </summary>
        /// <param name="doc">The document whose pages hold the items for BBSymbolData objects</param>
        public BBCopyItemContext(DradeZa.Document doc)
        {
            _documents = doc.Documents;
            _document = doc;
            _pageIndex = 0;
            _page = _document.Pages[_pageIndex];
        }

        public BBCopyItemContext(DradeZa.Documents docs)
        {
            _documents = docs;
            // Each context built this way gets its own temporary document.
            _document = _documents.CreateTempDocument("Filename.pdf");
            _pageIndex = 0;
            _page = _document.Pages[_pageIndex];

        }

        public bool IsGlobalContext {
            get {
                return this._documents == null;
            }
        }

        /// <summary>
        /// Using BBCopyItemContext as a wrapper, we should never see this return null.  We always want an available Documents
        /// object for any available or created Document object.
        /// </summary>
        public DradeZa.Documents Documents
        {
            get
            {
                // A context with no Documents of its own falls back to the shared Redline.Core
                // objects.
                return _documents ?? Mirilix.Windows.View.Input.Redline.Core.Documents;
            }
        }

        public DradeZa.Document Document {
            get {
                return _document ?? Mirilix.Windows.View.Input.Redline.Core.TempDocument;
            }
        }

        public DradeZa.Page Page {
            get {
                DradeZa.Document doc = Document;
                if (this._page == null || !object.ReferenceEquals(this._pageDocument, doc)) {
                    // The page is resolved lazily, so the global context follows whatever document
                    // Redline.Core supplies.
                    if (this._pageDocument != null && !object.ReferenceEquals(this._pageDocument, doc)) {
                        _pageIndex = 0;
                    }
                    _page = doc.Pages[_pageIndex];
                    _pageDocument = doc;
                }
                return _page;
            }
        }

        /// <summary>
        /// Run this method prior to 'remembering' or restoring an item, creates an extra page if needed.
        /// </summary>
        public void ProcessNewPageNeeded() {
            // The lock covers only this check and insert, not reads through Page.
            lock (this._lock) {
                // Once the current page holds more than 500 annotations (so from the 501st on), a
                // new page is inserted directly after it and becomes the current page.
                if (this.Page.Annotations.Count > 500) {
                    this.Document.DocCatalog.Pages.Insert(++this._pageIndex, 8.5f, 11f);
                    // Clearing the cached page makes the Page getter fetch the newly inserted page
                    // at the advanced index.
                    this._page = null;
                }
            }
                
        }

        public DradeZa.Util.GlobalPDFRes GlobalPDFRes {
            get {
                return Documents.GlobalPDFRes;
            }
        }
    }
}
