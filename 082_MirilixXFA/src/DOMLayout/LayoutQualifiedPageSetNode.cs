/*
 * Chooses which page-area template a page set instantiates next and appends it as a
 * LayoutPageAreaNode. Each template's position, parity and blank attributes become bit flags on a
 * QualifiedPage, and FindQualifiedPage returns the first template, in list order, that holds every
 * requested bit. Every page added through AddQualifiedPage or removed through RemoveChild flips
 * the shared _nextPageEven value and moves _currentIndex, so parity stays in step with the page
 * count. Blank pages are inserted in front of a template that needs a position or parity the next
 * page would not otherwise have.
 */
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Interfaces;
using System;
using System.Collections.Generic;

namespace Mirilix.XFA.DOMLayout
{
    internal class LayoutQualifiedPageSetNode : LayoutPageSetNode
    {
        internal class QualifiedPage
        {
            internal QualifiedPage(FormDOMElement pElem)
            {
                if (!(pElem.TemplateElement is PageArea))
                    throw new InvalidOperationException();
                PageArea pTemplatePageArea = pElem.TemplateElement as PageArea;
                FormElement = pElem;
                IsUsed      = false;
                // A position of any sets every position bit, so the template satisfies a query for
                // first, last, rest or only; the two switches below treat parity and blank state
                // the same way.
                switch (pTemplatePageArea.PagePosition)
                {
                    case PagePosition.first:
                        Flags |= FLAG_FIRST;
                        break;
                    case PagePosition.last:
                        Flags |= FLAG_LAST;
                        break;
                    case PagePosition.rest:
                        Flags |= FLAG_REST;
                        break;
                    case PagePosition.only:
                        Flags |= FLAG_ONLY;
                        break;
                    case PagePosition.any:
                        Flags |= (FLAG_FIRST | FLAG_LAST | FLAG_REST | FLAG_ONLY);
                        break;
                }
                switch (pTemplatePageArea.OddOrEven)
                {
                    case OddOrEven.even:
                        Flags    |= FLAG_EVEN;
                        break;

                    case OddOrEven.odd:
                        Flags    |= FLAG_ODD;
                        break;

                    case OddOrEven.any:
                        Flags    |= (FLAG_EVEN | FLAG_ODD);
                        break;
                }
                switch (pTemplatePageArea.BlankOrNotBlank)
                {
                    case XFA.DOMTemplate.BlankOrNotBlank.blank:
                        Flags |= FLAG_BLANK;
                        break;
                    case XFA.DOMTemplate.BlankOrNotBlank.notBlank:
                        Flags |= FLAG_NOTBLANK;
                        break;
                    case XFA.DOMTemplate.BlankOrNotBlank.any:
                        Flags |= (FLAG_BLANK | FLAG_NOTBLANK);
                        break;
                }
            }
            public FormDOMElement FormElement { get; private set; }
            public int Flags { get; private set; }
            public bool IsUsed { get; set; }
        }
        /// <summary>
        /// Three independent bit groups: position in bits 0 to 3, parity in bits 4 and 5, blank
        /// state in bits 6 and 7; each _ANY value is its group with all bits set.
        /// </summary>
        private const int FLAG_FIRST = 1;
        private const int FLAG_LAST = 2;
        private const int FLAG_REST = 4;
        private const int FLAG_ONLY = 8;
        private const int FLAG_POS_ANY = FLAG_FIRST | FLAG_LAST | FLAG_REST | FLAG_ONLY;        
        private const int FLAG_ODD = 16;
        private const int FLAG_EVEN = 32;
        private const int FLAG_OE_ANY = FLAG_ODD | FLAG_EVEN;        
        private const int FLAG_BLANK = 64;
        private const int FLAG_NOTBLANK = 128;
        private const int FLAG_BNL_ANY = FLAG_BLANK | FLAG_NOTBLANK;
        private DuplexImposition _duplexImposition;
        private List<QualifiedPage> _qualifiedPageList;
        public LayoutQualifiedPageSetNode(FormDOMElement pFde, BooleanWrapper pNextPageEven, IXFARichTextMetrics pRichTextMetrics)
            : base(pFde, pNextPageEven, pRichTextMetrics)
        {
            _qualifiedPageList = new List<QualifiedPage>();
            // List order decides preference, because FindQualifiedPage stops at the first match.
            foreach (FormDOMElement fde in pFde.FormDOMElements)
            {
                if (fde.TemplateElement is PageArea)
                    _qualifiedPageList.Add(new QualifiedPage(fde));
            }
        }
		
        internal override bool GoToFirstPage(int pOverallPageIndex)
        {
            int flag                = 0;
            FormDOMElement element  = null;

            // Simplex pagination always asks for an odd page, while duplex asks for the parity
            // held in _nextPageEven; nothing is added when no template matches.
            if (_relation == Relation.simplexPaginated)
                flag =  FLAG_NOTBLANK | FLAG_ODD | FLAG_FIRST;
            else
                if (_nextPageEven._value)
                    flag = FLAG_NOTBLANK | FLAG_EVEN | FLAG_FIRST;
                else
                    flag = FLAG_NOTBLANK | FLAG_ODD | FLAG_FIRST;

            element = FindQualifiedPage(flag);
            if (element == null)
                return false;

            AddQualifiedPage(new LayoutPageAreaNode(element, _richTextMetricsHelper));
            return true;
        }
        internal override bool GoToNextPage(int pOverallPageIndex)
        {
            int flag =                  0;
            FormDOMElement element =    null;
            // Same parity choice as GoToFirstPage, but for the rest position.
            if (_relation == Relation.simplexPaginated)
                flag = FLAG_NOTBLANK | FLAG_ODD | FLAG_REST;
            else
                if (_nextPageEven._value)
                    flag = FLAG_NOTBLANK | FLAG_EVEN | FLAG_REST;
                else
                    flag = FLAG_NOTBLANK | FLAG_ODD | FLAG_REST;

            element = FindQualifiedPage(flag);
            if (element == null)
                return false;

            AddQualifiedPage(new LayoutPageAreaNode(element, _richTextMetricsHelper));
            return true;
        }
        internal override bool GoToSpecifiedArea(FormDOMElement pTarget, bool pStartNew)
        {
            // A content-area target is resolved to its parent page area, whose template is then
            // looked up in the list.
            FormDOMElement pageArea = pTarget;
            if (pTarget.TemplateElement is ContentArea)
            {
                pageArea = pTarget.Parent;
            }
            foreach (QualifiedPage pdata in _qualifiedPageList)
            {
                if (pdata.FormElement == pageArea)
                {
                    int addFlags = 0;
                    FormDOMElement blankElem = null;

                    // For a template limited in position, a rest-only or last-only page that would
                    // be the first page of the set gets a blank first page in front of it.
                    if ((pdata.Flags & FLAG_POS_ANY) != FLAG_POS_ANY)
                    {
                        if ((pdata.Flags & FLAG_REST) == FLAG_REST && ChildNodes.Count == 0)
                            addFlags |= FLAG_FIRST;
                        if ((pdata.Flags & FLAG_LAST) == FLAG_LAST && ChildNodes.Count == 0)
                            addFlags |= FLAG_FIRST;
                    }
                    // In duplex pagination a parity mismatch also asks for a blank of the other
                    // parity; an odd-only template with the next page even asks for an even blank,
                    // which makes the following page odd.
                    if ((pdata.Flags & FLAG_OE_ANY) != FLAG_OE_ANY)
                    {
                        if (_relation == Relation.duplexPaginated)
                        {
                            if ((pdata.Flags & FLAG_ODD) == FLAG_ODD &&
                                _nextPageEven._value)
                                addFlags |= FLAG_EVEN;
                            if ((pdata.Flags & FLAG_EVEN) == FLAG_EVEN &&
                                !_nextPageEven._value)
                                addFlags |= FLAG_ODD;
                        }
                    }
                    // The blank must match all requested bits together, such as FLAG_FIRST |
                    // FLAG_EVEN | FLAG_BLANK; if no template has them, the target page is still
                    // added without a blank.
                    if (addFlags != 0)
                    {
                        blankElem = FindQualifiedPage(addFlags | FLAG_BLANK);
                        if (blankElem != null)
                            AddQualifiedPage(new LayoutPageAreaNode(blankElem, _richTextMetricsHelper));
                    }
                    LayoutPageAreaNode nPage = new LayoutPageAreaNode(pdata.FormElement, _richTextMetricsHelper);
                    AddQualifiedPage(nPage);
                    // For a content-area target the new page also selects that area; the method
                    // returns true once the page is added, whatever that selection returns.
                    if (pTarget.TemplateElement is ContentArea)
                    {
                        nPage.GoToSpecifiedArea(pTarget, pStartNew);
                    }
                    return true;
                }
            }
            return false;
        }

        internal bool GoToOddPage(bool pStartNew)
        {
            // Without pStartNew this continues only onto a page that is already odd; with
            // pStartNew an even next page gets an even blank rest page first. Next page even and
            // pStartNew true adds the blank, then the odd page, flipping parity twice so the page
            // after is even again.
            if (!pStartNew && _nextPageEven._value)
                return false;
            FormDOMElement qfde = FindQualifiedPage(FLAG_REST | FLAG_ODD | FLAG_NOTBLANK);
            if (qfde == null)
                return false;
            if (_nextPageEven._value)
            {
                FormDOMElement blank = FindQualifiedPage(FLAG_BLANK | FLAG_EVEN | FLAG_REST);
                // Every lookup happens before anything is added, so a missing template leaves the
                // set unchanged.
                if (blank == null)
                    return false;
                AddQualifiedPage(new LayoutPageAreaNode(blank, _richTextMetricsHelper));
            }
            AddQualifiedPage(new LayoutPageAreaNode(qfde, _richTextMetricsHelper));
            return true;
        }
        internal bool GoToEvenPage(bool pStartNew)
        {
            // Mirror of GoToOddPage with the parities swapped.
            if (!pStartNew && !_nextPageEven._value)
                return false;
            FormDOMElement qfde = FindQualifiedPage(FLAG_REST | FLAG_EVEN | FLAG_NOTBLANK);
            if (qfde == null)
                return false;
            if (!_nextPageEven._value)
            {
                FormDOMElement blank = FindQualifiedPage(FLAG_BLANK | FLAG_ODD | FLAG_REST);
                if (blank == null)
                    return false;
                AddQualifiedPage(new LayoutPageAreaNode(blank, _richTextMetricsHelper));
            }
            AddQualifiedPage(new LayoutPageAreaNode(qfde, _richTextMetricsHelper));
            return true;
        }
        internal override bool RollBackToPreviousPage()
        {
            // Removes the newest page; the RemoveChild override flips parity back.
            RemoveChild(ChildNodes.Count - 1);
            return true;
        }
        private FormDOMElement FindQualifiedPage(int pFlags)
        {
            foreach (QualifiedPage data in _qualifiedPageList)
            {
                // A template matches when its flags contain every requested bit. For the query
                // FLAG_NOTBLANK | FLAG_ODD | FLAG_FIRST, which is 145, a template with any
                // position, odd parity and any blank state has flags 223, and 223 & 145 is 145, so
                // it matches.
                if ((data.Flags & pFlags) == pFlags)
                    return data.FormElement;
            }
            return null;
        }
        private bool AddQualifiedPage(LayoutPageAreaNode lcn)
        {
            // Parity flips and the index advances before AddChild, whatever it returns, so each
            // call counts as one page.
            if (_nextPageEven._value)
                _nextPageEven._value = false;
            else
                _nextPageEven._value = true;
            _currentIndex++;
            return AddChild(lcn);
        }
        private void BreakToLast()
        {
        }
        /// <summary>
        /// Returns 1 after appending a replacement page, 0 when no replacement applies, and -1 when
        /// the newest page is a first- or last-position page. With exactly one page it looks for a
        /// position-limited template holding the only bit; otherwise it looks for one holding the
        /// last bit.
        /// </summary>
        internal int TerminateQualifiedPageSet()
        {
            if (ChildNodes.Count == 1)
            {
                FormDOMElement first = null;
                foreach (QualifiedPage pdata in _qualifiedPageList)
                {
                    if ((pdata.Flags & FLAG_POS_ANY) != FLAG_POS_ANY && (pdata.Flags & FLAG_ONLY) == FLAG_ONLY)
                    {
                        first = pdata.FormElement;
                        break;
                    }
                }
                if (first == null)
                    return 0;
                PageArea firstElem = first.TemplateElement as PageArea;
                PageArea existingElem = (ChildNodes[ChildNodes.Count - 1].TemplateElement as PageArea);
                // The replacement is appended only when its template has as many content areas as
                // the newest page's template, and a failure to add it throws.
                if (existingElem.ContentAreas.Count == firstElem.ContentAreas.Count)
                {
                    if (!GoToSpecifiedArea(first, true))
                        throw new InvalidOperationException();
                    return 1;
                }
            }
            else
            {
                FormDOMElement last = null;
                foreach (QualifiedPage pdata in _qualifiedPageList)
                {
                    if ((pdata.Flags & FLAG_POS_ANY) != FLAG_POS_ANY && (pdata.Flags & FLAG_LAST) == FLAG_LAST)
                    {
                        last = pdata.FormElement;
                        break;
                    }
                }
                if (last == null)
                    return 0;
                PageArea lastElem = last.TemplateElement as PageArea;
                PageArea existingElem = (ChildNodes[ChildNodes.Count - 1].TemplateElement as PageArea);
                // A newest page already limited to first or last is left as it is.
                if (existingElem.PagePosition == PagePosition.first ||
                    existingElem.PagePosition == PagePosition.last)
                    return -1;
                if (existingElem.ContentAreas.Count == lastElem.ContentAreas.Count)
                {
                    if (!GoToSpecifiedArea(last, true))
                        throw new InvalidOperationException();
                    return 1;
                }
            }

            return 0;
        }
        internal bool CleanUpExitPageSwitch()
        {
            // Removes the page just before the newest one, so pages A, B, L become A, L; returns
            // false when fewer than two pages exist.
            if (ChildNodes.Count < 2)
                return false;
            RemoveChild(ChildNodes.Count - 2);
            return true;
        }
        internal void ForceLastPage()
        {
            int flag = 0;
            // Unlike GoToFirstPage this query leaves out FLAG_NOTBLANK, so a blank-only last
            // template can match; when nothing matches, no page is added.
            if (_relation == Relation.simplexPaginated)
                flag = FLAG_ODD | FLAG_LAST;
            else
                if (_nextPageEven._value)
                    flag = FLAG_EVEN | FLAG_LAST;
                else
                    flag = FLAG_ODD | FLAG_LAST;

            FormDOMElement element = FindQualifiedPage(flag);
            if (element == null)
                return;
            LayoutPageAreaNode nPage = new LayoutPageAreaNode(element, _richTextMetricsHelper);
            AddQualifiedPage(nPage);
        }
        protected override bool RemoveChild(int index)
        {
            // Reverses AddQualifiedPage: parity flips back and the index drops before the page is
            // removed.
            if (_nextPageEven._value)
                _nextPageEven._value = false;
            else
                _nextPageEven._value = true;
            _currentIndex--;
            return base.RemoveChild(index);
        }
    }
}
