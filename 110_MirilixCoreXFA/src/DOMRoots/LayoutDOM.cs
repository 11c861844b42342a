/*
 * Builds a layout tree from a form DOM, keeps a flat list of its page areas, and answers page
 * count, sheet count, page number, span and geometry queries against them. The constructor
 * requires a root page set in the form, subscribes to the form's InvokeLayout, sets the rich-text
 * metrics on the form, and then builds through a LayoutProcessor that fills the shared root node.
 * Each InvokeLayout clears the root's page sets, rebuilds, refreshes the page list and raises
 * LayoutChanged over all pages. Queries turn a form node into a path of ancestors and match that
 * path downward from each page or content area. Children<T> is a collection that accepts only
 * elements of type T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.DOMLayout;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMFormCreation;

namespace Mirilix.Core.XFA.DOMRoots
{
    /// <summary>
    /// This posesses a LayoutRootNode that is a replica of the root of the layout
    /// </summary>
    internal class LayoutDOM
    {
        private Form _formDOM;
        private LayoutProcessor _processor;
        private LayoutRootNode _root;
        private List<LayoutPageArea> _pages;
        private XFANode pageSetFDE;
        /// <summary>
        /// Cached after the first non-null result from FindRootPageSetDFS; a null result is not
        /// cached, so the search runs again on the next read.
        /// </summary>
        private XFANode PageSetFDE
        {
            get
            {
                if (pageSetFDE == null)
                {
                    pageSetFDE = _formDOM.FindRootPageSetDFS();
                }

                return pageSetFDE;
            }
        }

        /// <summary>
        /// Exposes the same list that PopulatePageList clears and refills, so a reference kept by a
        /// caller shows the rebuilt pages.
        /// </summary>
        public IReadOnlyList<LayoutPageArea> PageList => _pages;
        public LayoutRootNode LayoutRoot { get { return _root; } }

        public event EventHandler<LayoutChangedEventArgs> LayoutChanged;

        public LayoutDOM(Form pFormDOM, IXFARichTextMetrics pRichTextMetrics)
        {
            if (pFormDOM == null) throw new ArgumentNullException();
            _root = new LayoutRootNode();
            _pages = new List<LayoutPageArea>();

            _formDOM = pFormDOM;
            // Construction fails here, before the handler is subscribed or anything is built, when
            // the form has no root page set.
            if (PageSetFDE == null) { throw new InvalidOperationException(); }
            _formDOM.InvokeLayout += RebuildLayout;

            // Set on the form before the processor is created and Build runs.
            pFormDOM.RichTextMetricsHelper = pRichTextMetrics;
            _processor = new LayoutProcessor(_root, _formDOM);

            _processor.Build();
            PopulatePageList();
        }

        private void RebuildLayout(object sender, EventArgs e)
        {
            // The child count is captured once and index 0 is removed that many times, so every
            // page set present at the start goes; comparing j against a shrinking count would
            // remove only half, e.g. 2 of 4.
            for (int i = _root.ChildrenCount, j = 0; j < i; j++)
            {
                _root.RemovePageSet(0);
            }
            _processor.Build();
            PopulatePageList();
            // Raised only when pages exist and the sender is an XFANode; the range runs from the
            // first to the last page, e.g. 5 pages give 0 to 4, together with the sender's SOM
            // expression.
            if (_pages.Count > 0 && sender is XFANode && LayoutChanged != null)
            {
                LayoutChanged(this, new LayoutChangedEventArgs(0, _pages.Count - 1, (sender as XFANode).somExpression.ToString()));
            }
        }

        private void PopulatePageList()
        {
            _pages.Clear();
            PopulatePageList(_root);
        }

        /// <summary>
        /// Depth-first walk: page areas are added in tree order, page sets are descended into, and
        /// other children are ignored, so a page's index in _pages is the absolute page index that
        /// the other queries return.
        /// </summary>
        private void PopulatePageList(LayoutElement pParent)
        {
            foreach(LayoutElement child in pParent.ChildNodes)
            {
                if (child is LayoutPageArea)
                {
                    _pages.Add(child as LayoutPageArea);
                }
                else if (child is LayoutPageSet)
                {
                    // recurse
                    PopulatePageList(child);
                }
            }
        }

        private List<Tuple<LayoutElement, int>> FindCoorespondingLayoutElement(XFATreeNode pTarget, bool pFirstInstance)
        {
            // the returned layout element may be a layout pagespset or pagearea
            // if the property is anything but a one-time pagearea associated property
            // the pageset will contain at least one corresponding layoutelement
            // they will all be at the same nested level (children of pageset as oppsoed
            // to some other nested relation)
            List <Tuple<LayoutElement, int>> correspondants = new List<Tuple<LayoutElement, int>>();
            bool pageAreaValue = false;
            XFATreeNode currentTest = pTarget;
            List<XFATreeNode> nodeHierarchy = new List<XFATreeNode>();
            // Builds the ancestor path outermost first, without the form node, and stops at the
            // first pageArea, which becomes path[0]; e.g. a field in a subform on a pageArea gives
            // [pageArea, subform, field].
            while (currentTest != null && currentTest.className != "form")
            {
                nodeHierarchy.Insert(0, currentTest);
                if (currentTest.className == "pageArea")
                {
                    pageAreaValue = true;
                    break;
                }
                currentTest = currentTest.parent;
            }

            for (int pageNum = 0; pageNum < _pages.Count; pageNum++)
            {
                if (pageAreaValue)
                {
                    // Page-area content matches only pages created from that same pageArea node;
                    // the path with the pageArea alone matches the page itself.
                    if (_pages[pageNum].FormPageArea == nodeHierarchy[0])
                    {
                        if (nodeHierarchy.Count == 1)
                        {
                            correspondants.Add(new Tuple<LayoutElement, int>(_pages[pageNum], pageNum));
                        }
                        else
                        {
                            // Matching from the page's children starts at path[1], since the
                            // page itself already matched path[0], the pageArea.
                            int curLevel = 1;
                            LayoutElement curLayout = _pages[pageNum];
                            do
                            {
                                curLayout = curLayout.ChildNodes.Where((LayoutElement c) => c.FormNode == nodeHierarchy[curLevel]).FirstOrDefault();
                                if (curLayout == null) break;
                                curLevel++;
                            } while (curLevel < nodeHierarchy.Count);
                            if (curLayout != null) correspondants.Add(new Tuple<LayoutElement, int>(curLayout, pageNum));
                        }
                    }
                }
                else
                {
                    // Ordinary content is searched from every content area of every page, starting
                    // at path[0], so a node that spreads over several pages yields one tuple per
                    // content area where it appears, each with its page index.
                    for (int cArea = 0; cArea < _pages[pageNum].ContentAreas.Count; cArea++)
                    {
                        int curLevel = 0;
                        LayoutElement curLayout = _pages[pageNum].ContentAreas[cArea];
                        do
                        {
                            // Each step takes the first child whose form node is the same object
                            // as the next path entry; a missing step ends the match for this
                            // content area.
                            curLayout = curLayout.ChildNodes.Where((LayoutElement c) => c.FormNode == nodeHierarchy[curLevel]).FirstOrDefault();
                            if (curLayout == null) break;
                            curLevel++;
                        } while (curLevel < nodeHierarchy.Count);
                        if (curLayout != null) correspondants.Add(new Tuple<LayoutElement, int>(curLayout, pageNum));
                    }
                }
                // With pFirstInstance the search stops after the first page that produced any
                // match.
                if (pFirstInstance && correspondants.Any()) break;
            }
            return correspondants;
        }

        internal int GetPageCount(bool pAbsolute)
        {
            return _pages.Count;
        }

        internal int GetSheetCount()
        {
            if (_pages.Count == 0) return 0;

            // When the first page's parent is an ordered-occurrence page set, every page is
            // counted as one sheet; otherwise the count comes from the recursive walk below.
            if (_pages[0].ImmediateParent is LayoutOrderedOccurrencePageSet)
                // means everything's flat, pageSetFDE.ChildElementCount will return the numbm of pagearea
                // if there were something more complex with things like headers we'd count filtered by 
                // the order of nodes by ooccurrence number bounded by max min
                return _pages.Count;
            else
                return GetSheetCounts(_root);
        }

        private int GetSheetCounts(LayoutElement pSet)
        {
            int sheetCount = pSet.ChildNodes.Where((LayoutElement c) => c is LayoutPageArea).Count();

            if (pSet is LayoutQualifiedPageSet
                && (pSet as LayoutQualifiedPageSet)._Relation == Relation.duplexPaginated)
            {
                // Duplex-paginated sets put two page areas on a sheet and round up, e.g. 5 page
                // areas give 3 sheets; nested page sets then add their own counts under their own
                // relation.
                sheetCount = (int)Math.Ceiling((double)sheetCount / 2);
            }
            
            foreach (LayoutElement childSet in pSet
                .ChildNodes.Where((LayoutElement c) => c is LayoutPageSet))
            {
                sheetCount += GetSheetCounts(childSet as LayoutPageSet);
            }
            return sheetCount;
        }

        internal int GetPageNumberContainingNode(XFATreeNode pNode, bool pAbsolute)
        {
            List<Tuple<LayoutElement, int>> foundFieldNodes = null;
            if ((foundFieldNodes = FindCoorespondingLayoutElement(pNode, true)).Count > 0)
            {
                // the correspondant elements within LayoutElement are nodes, so pages, with pageSet and root document being nodes contianing override array indexers
                // so this LayoutElement should only return one value.
                if (pAbsolute)
                {
                    // Absolute numbering is zero-based and the other form is one-based, e.g. the
                    // third page gives 2 or 3; a node that is not found gives -1 or 0.
                    return foundFieldNodes[0].Item2;
                }
                else
                {
                    return foundFieldNodes[0].Item2 + 1;
                }
            }
            // return '0' for empty ('-1') for index out of bounds
            if (pAbsolute) return -1;
            else return 0;
        }

        internal int GetNodePageSpan(XFATreeNode pNode, bool pAbsolute)
        {
            List<Tuple<LayoutElement, int>> foundFieldNodes = FindCoorespondingLayoutElement(pNode, false);
            if (foundFieldNodes.Count > 1)
            {
                // Tuples are added in rising page order, so this is last minus first plus one,
                // e.g. pages 2 and 4 give 3, counting the pages in between as well.
                return foundFieldNodes.Last().Item2 - foundFieldNodes.First().Item2 + 1;
            }
            else if (foundFieldNodes.Count == 1)
            {
                return 1;
            }
            return 0;
        }

        internal int GetNodeSheetSpan(XFATreeNode pNode)
        {
            List<Tuple<LayoutElement, int>> foundFieldNodes = FindCoorespondingLayoutElement(pNode, false);
            if (foundFieldNodes.Count > 1)
            {
                int sheetCount = 0;
                bool newSheet = true;
                LayoutPageSet currentParentPageSet = null;
                // Every page from the first to the last match is walked, and a change of parent
                // page set starts a new sheet; in a duplex-paginated set pages pair up, e.g. pages
                // 0 to 3 in one such set count on pages 0 and 2, giving 2 sheets, while in any
                // other set each page is one sheet.
                for (int j = foundFieldNodes.First().Item2; j <= foundFieldNodes.Last().Item2; j++)
                {
                    if (_pages[j].ImmediateParent != currentParentPageSet)
                    {
                        newSheet = true;
                        currentParentPageSet = _pages[j].ImmediateParent as LayoutPageSet;
                    }

                    if (currentParentPageSet?._Relation != Relation.duplexPaginated)
                    {
                        sheetCount++;
                    }
                    else
                    {
                        if (newSheet)
                        {
                            sheetCount++;
                            newSheet = false;
                        }
                        else
                        {
                            newSheet = true;
                        }
                    }
                }
                
                return sheetCount;
            }
            else if (foundFieldNodes.Count == 1)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns the absolute width, in points, of the first layout content on the earliest page
        /// that refers to pNode, or -1 when no page holds it.
        /// </summary>
        internal float GetW(XFANode pNode, string pUnits = "pts", int pContentAreaIndex = 0)
        {
            foreach (var page in _pages)
            {
                var matchingElements = page.LayoutPageContent.ToList().Cast<LayoutContent>().ToList().Where((LayoutContent field) => field.FormDOMElement == pNode);
                if (matchingElements.Count() > 0)
                {
                    return matchingElements.First().AbsoluteW.ValueInPoints;
                }
            }
            return -1f;
        }

        /// <summary>
        /// Height counterpart of GetW: the first match's absolute height in points, or -1 when no
        /// page holds the node.
        /// </summary>
        internal float GetH(XFANode pNode, string pUnits = "pts", int pContentAreaIndex = 0)
        {
            foreach (var page in _pages)
            {
                var matchingElements = page.LayoutPageContent.ToList().Cast<LayoutContent>().Where((LayoutContent field) => field.FormDOMElement == pNode);
                if (matchingElements.Count() > 0)
                {
                    return matchingElements.First().AbsoluteH.ValueInPoints;
                }
            }
            return -1f;
        }

        /// <summary>
        /// Unlike GetW and GetH, X and Y come from the relative position of the first match, in
        /// points, or -1 when not found.
        /// </summary>
        internal float GetX(XFANode pNode, string pUnits = "pts", int pContentAreaIndex = 0)
        {
            foreach (var page in _pages)
            {
                var matchingElements = page.LayoutPageContent.Cast<LayoutContent>().Where((LayoutContent field) => field.FormDOMElement == pNode);
                if (matchingElements.Count() > 0)
                {
                    return matchingElements.First().RelativeX.ValueInPoints;
                }
            }
            return -1f;
        }

        internal float GetY(XFANode pNode, string pUnits = "pts", int pContentAreaIndex = 0)
        {
            foreach (var page in _pages)
            {
                var matchingElements = page.LayoutPageContent.Cast<LayoutContent>().Where((LayoutContent field) => field.FormDOMElement == pNode);
                if (matchingElements.Count() > 0)
                {
                    return matchingElements.First().RelativeY.ValueInPoints;
                }
            }
            return -1f;
        }
    }

    /// <summary>
    /// Collection restricted to one node type T, filled from a general node sequence by the second
    /// constructor.
    /// </summary>
    internal class Children<T> : System.Collections.ObjectModel.Collection<T>
        where T : XFATreeNode
    {
        public Children() : base() { }

        public Children(IEnumerable<XFATreeNode> elems)
        {
            foreach (XFATreeNode o in elems)
            {
                // A null element or one of another type throws InvalidOperationException, so
                // construction fails at the first mismatch.
                if (o as T == null) throw new InvalidOperationException();
                this.Add(o as T);
            }
        }
    }
}
