/*
 * Builds the layout tree for a form DOM. The constructor subscribes to the form DOM's invalidation
 * event and requires a root page set, which it gets through the lazily cached PageSetFDE lookup.
 * It then runs a LayoutProcessor over a new LayoutRootNode and collects the resulting page-area
 * nodes into the list that PageList exposes. Explicit addresses resolve only the "#pageArea" form.
 * The UpwardFormChangeEventTriggered event stores its handlers in a delegate field that is swapped
 * with Interlocked.CompareExchange.
 */
namespace Mirilix.XFA.DOMRoots
{
    using Common;

    internal class LayoutDOM : DOM
    {
        private FormDOM _formDOM;
        private DOMLayout.LayoutProcessor _processor;
        private DOMLayout.LayoutRootNode _root;

        private System.Collections.Generic.List<DOMLayout.LayoutPageAreaNode> _pages;

        public LayoutDOM(FormDOM pFormDOM, Interfaces.IXFARichTextMetrics pRichTextMetrics)
        {
            if (pFormDOM == null)
                throw new System.ArgumentNullException();

            _root = new DOMLayout.LayoutRootNode();
            _pages = new System.Collections.Generic.List<DOMLayout.LayoutPageAreaNode>();
            _formDOM = pFormDOM;
            _formDOM.InvalidateFormDOM += this.FormDOMInvalidated;

            // No va sin Layout
            if (PageSetFDE == null)
                throw new System.InvalidOperationException();

            // This is reached only once the page-set check has passed, so the processor never runs
            // on a form without a root page set; that check's read of PageSetFDE has already
            // cached the lookup.
            _processor = new DOMLayout.LayoutProcessor(_root, _formDOM, pRichTextMetrics);
            _processor.Build();

            // Runs after Build, so the list holds the page-area nodes present in the tree at that
            // moment; nothing shown here refills it later.
            PopulatePageList(_root, _pages);
        }
        /// <summary>
        /// Hands out the internal list typed as read-only, not a copy.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<DOMLayout.LayoutPageAreaNode> PageList { get { return _pages; } }

        private void FormDOMInvalidated(object sender, DOMForm.FormDOMEditOperationEventArgs e)
        {
        }

        /// <summary>
        /// Cache behind PageSetFDE. Null means either not looked up yet or not found, so a failed
        /// lookup is repeated on every read.
        /// </summary>
        private DOMForm.FormDOMElement pageSetFDE;

        protected override DOMElement RootDOMElement { get { return _root; } }

        public DOMLayout.LayoutElement RootLayoutElement { get { return _root; } }

        private DOMForm.FormDOMElement PageSetFDE
        {
            get
            {
                if (pageSetFDE == null)
                    pageSetFDE = _formDOM.FindRootPageSetDFS();

                return pageSetFDE;
            }
        }

        /// <summary>
        /// Only the exact string "#pageArea" is handled. It yields a one-element list holding the
        /// first page area under the root page set, and every other address throws
        /// NotSupportedException.
        /// </summary>
        private System.Collections.Generic.IEnumerable<DOMForm.FormDOMElement> ProcessExplicitAddress(string explicitAddress)
        {
            if (explicitAddress == "#pageArea")
            {
                DOMForm.FormDOMElement pageArea = _formDOM.FindFirstPageArea(PageSetFDE);

                return new System.Collections.Generic.List<DOMForm.FormDOMElement>()
                {
                    pageArea
                };
            }

            throw new System.NotSupportedException();
        }

        // Só sirve para pageSet links para abajo, não para regress
        private void PopulatePageList(DOMLayout.LayoutElement pParent, System.Collections.Generic.List<DOMLayout.LayoutPageAreaNode> pPages)
        {
            // Recursion descends only through page-set nodes. Page areas are appended in child
            // order, and any other node kind is skipped with its whole subtree. Example: root
            // [pageSet [pageArea A, pageSet [pageArea B]], pageArea C] gives A, B, C.
            foreach (var child in pParent.ChildNodes)
            {
                if (child is DOMLayout.LayoutPageAreaNode)
                    pPages.Add(child as DOMLayout.LayoutPageAreaNode);
                else if (child is DOMLayout.LayoutPageSetNode)
                    PopulatePageList(child, pPages);
            }
        }

        /// <summary>
        /// Backing delegate for the event. Only the accessors below write it, and each write is an
        /// atomic compare-and-swap.
        /// </summary>
        private System.EventHandler<UpwardFormChangeEventArgs> UpwardFormChangeEvent;

        public event System.EventHandler<UpwardFormChangeEventArgs> UpwardFormChangeEventTriggered
        {
            add
            {
                // The loop reads the current delegate and builds the combined one. CompareExchange
                // stores the result only if the field still holds what was read, and otherwise
                // retries from the value it returns, so two concurrent adds cannot drop each
                // other's handler.
                var connector = UpwardFormChangeEvent;
                var combined = connector;
                do
                {
                    connector = combined;

                    var newValue = System.Delegate.Combine(connector, value);
                    combined = System.Threading.Interlocked.CompareExchange(ref UpwardFormChangeEvent, (System.EventHandler<UpwardFormChangeEventArgs>)newValue, connector);
                }
                while (combined != connector);
            }
            remove
            {
                var connector = UpwardFormChangeEvent;
                var combined = connector;
                do
                {
                    connector = combined;

                    // Same retry loop with Delegate.Remove. Removing a handler that is not
                    // attached yields the same delegate, so the exchange succeeds and nothing
                    // changes.
                    var newValue = System.Delegate.Remove(connector, value);
                    combined = System.Threading.Interlocked.CompareExchange(ref UpwardFormChangeEvent, (System.EventHandler<UpwardFormChangeEventArgs>)newValue, connector);
                }
                while (combined != connector);
            }
        }

        /// <summary>
        /// Raises the event with the given page range and does nothing when no handler is attached.
        /// </summary>
        private void UpwardFormChange(int startPage, int endPage)
        {
            if (UpwardFormChangeEvent != null)
                UpwardFormChangeEvent(this, new UpwardFormChangeEventArgs(startPage, endPage));
        }
    }
}
