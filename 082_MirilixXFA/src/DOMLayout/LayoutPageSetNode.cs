/*
 * Base for pagination nodes backed by a PageSet template: the constructor rejects any other
 * template, copies its duplex imposition and relation, and starts with no current child.
 * CreatePageSet picks the subclass from the relation, ORDERED giving an ordered-occurrence node
 * and every other value a qualified node. Subclasses page through the abstract go-to and roll-back
 * methods, and CurrentPage follows _currentIndex down nested page sets to a page area. The
 * even-page flag object is passed to nested nodes, so they share one parity state.
 */
using System;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMLayout
{
    internal abstract class LayoutPageSetNode : LayoutPaginationNode
    {

        /// <summary>
        /// Index of the latest child in ChildNodes, or -1 before any child exists; subclasses move
        /// it as they add and remove children.
        /// </summary>
        protected Int32 _currentIndex;
        protected DuplexImposition _imposition;
        protected Relation _relation;
        protected BooleanWrapper _nextPageEven;
        protected IXFARichTextMetrics _richTextMetricsHelper;

        #region public methods
        internal abstract Boolean GoToFirstPage(Int32 pOverallPageIndex);
        internal abstract Boolean GoToNextPage(Int32 pOverallPageIndex);
        internal abstract Boolean RollBackToPreviousPage();
        #endregion

        public Relation _Relation
        {
            get { return _relation; }
        }

        protected LayoutPageSetNode(FormDOMElement fde, BooleanWrapper pNextPageEven, IXFARichTextMetrics pRichTextMetrics)
            : base(fde)
        {
            if (!(_fde.TemplateElement is PageSet))
            {
                throw new InvalidOperationException();
            }

            _imposition = (fde.TemplateElement as PageSet).DuplexImposition;
            _relation = (fde.TemplateElement as PageSet).Relation;
            _currentIndex = -1;
            _nextPageEven = pNextPageEven;
            _richTextMetricsHelper = pRichTextMetrics;
        }

        internal static LayoutPageSetNode CreatePageSet(FormDOMElement pFde, BooleanWrapper pNextPageEven, IXFARichTextMetrics pRichTextMetrics)
        {
            if (!(pFde.TemplateElement is PageSet))
            {
                throw new System.InvalidOperationException();
            }
            PageSet pPage = pFde.TemplateElement as PageSet;
            if (pPage.Relation == Relation.ORDERED)
            {
                return new LayoutOrderedOccurrencePageSetNode(pFde, pNextPageEven, pRichTextMetrics);
            }
            else
            {
                return new LayoutQualifiedPageSetNode(pFde, pNextPageEven, pRichTextMetrics);
            }
        }

        /// <summary>
        /// Null when no child exists yet or the current child is neither a page area nor a page
        /// set; a nested page set may also return null.
        /// </summary>
        internal LayoutPageAreaNode CurrentPage
        {
            get
            {
                if (_currentIndex == -1)
                {
                    return null;
                }
                else if (ChildNodes[_currentIndex] is LayoutPageAreaNode)
                {
                    return ChildNodes[_currentIndex] as LayoutPageAreaNode;
                }
                else if (ChildNodes[_currentIndex] is LayoutPageSetNode)
                {
                    return (ChildNodes[_currentIndex] as LayoutPageSetNode).CurrentPage;
                }
                return null;
            }
        }
    }
}
