using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMLayout
{
    /// <summary>
    /// This class represents an actual layout node that will handle the details of pagination itself. Each level of nested
    /// PageSets will be handled by an instance of the LayoutPageSetNode. This class is used by the
    /// LayoutPaginationManager. 
    /// 
    /// In the flow of logic, the first class used is the LayoutPaginationManager, which governs the pagination
    /// flow, and decides which ContentAreaNode to lay out next.
    /// 
    /// Once it has chosen, it passes that knowledge to the LayoutElement tree.
    /// </summary>
    internal class LayoutOrderedOccurrencePageSetNode : LayoutPageSetNode
    {
        /// <summary>
        /// Tracks how many instances of one template child (page area or page set) have been
        /// created against its occur limits.
        /// </summary>
        private sealed class OccurListElem
        {
            public OccurListElem(FormDOMElement pElem, Int32 pCount, Int32 pInitial, Int32 pMin, Int32 pMax)
            {
                FormElement = pElem;
                Count = pCount;
                Initial = pInitial;
                Min = pMin;
                Max = pMax;
            }

            public FormDOMElement FormElement { get; private set; }
            public Int32 Count { get; set; }
            public Int32 Initial { get; private set; }
            public Int32 Min { get; private set; }
            public Int32 Max { get; private set; }

            public Boolean CanAddMore
            {
                // A Max of -1 means unbounded.
                get { return (Max == -1 || Count < Max); }
            }
        }

        private Int32 _occurenceIndex;
        private List<OccurListElem> _occurenceList;
        /// <summary>
        /// Holds child indices of pages added as targets, in order; RollBackToPreviousPage walks it
        /// to undo pages.
        /// </summary>
        private Stack<Int32> _snapshotStack;

        public LayoutOrderedOccurrencePageSetNode(FormDOMElement fde, BooleanWrapper pNextPageEven, IXFARichTextMetrics pRichTextMetrics)
            : base(fde, pNextPageEven, pRichTextMetrics)
        {
            if (!(_fde.TemplateElement is PageSet))
            {
                throw new InvalidOperationException();
            }

            _snapshotStack = new Stack<Int32>();

            _occurenceIndex = 0;
            // Occurrence list contains pageAreas & pageSets
            _occurenceList = new List<OccurListElem>();
            // Occurrence list does not contain actual instances, just templates
            foreach (FormDOMElement elem in fde.Children)
            {
                Occur o = null;

                if (elem.TemplateElement is PageArea)
                {
                    o = (elem.TemplateElement as PageArea).Occur;
                }
                else if (elem.TemplateElement is PageSet)
                {
                    o = (elem.TemplateElement as PageSet).Occur;
                }

                if (o == null)
                {
                    // A child with no occur element gets Initial and Max of -1, so it is unbounded
                    // and FillInBlankPages never creates filler instances of it.
                    _occurenceList.Add(new OccurListElem(elem, 0, -1, -1, -1));
                }
                else
                {
                    // Missing values default to 0 for Initial and Min and to -1 (no limit) for
                    // Max.
                    Int32 pInit = o.Initial == null ? 0 : o.Initial.Value;
                    Int32 pMin = o.Min == null ? 0 : o.Min.Value;
                    Int32 pMax = o.Max == null ? -1 : o.Max.Value;

                    _occurenceList.Add(new OccurListElem(elem, 0, pInit, pMin, pMax));
                }
            }
        }

        #region PublicMethods
        /// <summary>
        /// Goes to the first page of the page set.
        /// </summary>
        /// <param name="pOverallPageIndex">the overall page number</param>
        /// <returns>returns true if first page is found, false otherwise</returns>
        internal override Boolean GoToFirstPage(Int32 pOverallPageIndex)
        {
            // The first page is simply the next page from the starting state.
            return GoToNextPage(pOverallPageIndex);
        }

        /// <summary>
        /// Goes to the next page of the page set. If it fails the first time, this object perhaps needs to
        /// be supplanted with a PageArea object instead.
        /// </summary>
        /// <param name="pOveralPageIndex">overall page index</param>
        /// <returns>true for success, false otherwise</returns>
        internal override Boolean GoToNextPage(Int32 pOveralPageIndex)
        {
            OccurListElem oe = _occurenceList[_occurenceIndex];

            if (oe.FormElement.TemplateElement is PageSet)
            {
                // A nested page set is first asked for its own next page; a new instance is made
                // only when it is exhausted.
                if (_currentIndex >= 0 && (ChildNodes[_currentIndex] as LayoutPageSetNode).GoToNextPage(pOveralPageIndex))
                {
                    return true;
                }
                else
                {
                    if (oe.CanAddMore)
                    {
                        LayoutPageSetNode pPageSet = LayoutPageSetNode.CreatePageSet(oe.FormElement, _nextPageEven, _richTextMetricsHelper);
                        AddTargetPaginationNode(pPageSet);
                        if (!pPageSet.GoToFirstPage(pOveralPageIndex))
                        {
                            // A freshly created page set must produce a page; failure here means
                            // the template cannot paginate.
                            throw new System.InvalidOperationException();
                        }
                        return true;
                    }
                }
            }
            else
            {
                if (oe.CanAddMore)
                {
                    LayoutPageAreaNode pPageArea = new LayoutPageAreaNode(oe.FormElement, _richTextMetricsHelper);
                    return AddTargetPaginationNode(pPageArea);
                }
            }

            // the actual page cannot occur any more.
            _occurenceIndex++;
            // Before giving up, earlier entries still owe their Min or Initial pages, which are
            // added as blanks.
            if (_occurenceIndex >= _occurenceList.Count)
            {
                // cannot add any more pages, end of pageset
                FillInBlankPages();
                return false;
            }

            oe = _occurenceList[_occurenceIndex];

            // The next entry's first instance is added without checking CanAddMore.
            if (oe.FormElement.TemplateElement is PageArea)
            {
                LayoutPageAreaNode pPageArea = new LayoutPageAreaNode(oe.FormElement, _richTextMetricsHelper);
                AddTargetPaginationNode(pPageArea);
                return true;
            }

            LayoutPageSetNode pPageSet2 = LayoutPageSetNode.CreatePageSet(oe.FormElement, _nextPageEven, _richTextMetricsHelper);
            AddTargetPaginationNode(pPageSet2);
            if (!pPageSet2.GoToFirstPage(pOveralPageIndex))
            {
                throw new System.InvalidOperationException();
            }
            return true;
        }

        /// <summary>
        /// Goes to the specified area in the pdf form.
        /// </summary>
        /// <param name="pTarget">the target area</param>
        /// <param name="pStartNew">new start</param>
        /// <returns>true on success, false otherwise</returns>
        internal override Boolean GoToSpecifiedArea(FormDOMElement pTarget, Boolean pStartNew)
        {
            // A page set cannot target itself; only descendants are valid targets.
            if (pTarget == this.FormDOMElement)
            {
                throw new InvalidOperationException();
            }

            Int32 targetIndex = -1;
            FormDOMElement parentElem = pTarget;
            // find highest existing element parent that is a child of this page set
            while (parentElem.Parent != null && parentElem.Parent != this.FormDOMElement)
            {
                // Climbs to the ancestor that is a direct child of this page set so it can be
                // matched in the occurrence list.
                parentElem = parentElem.Parent;
            }
            // find the targetElem, parent of pTarget in this pageSet
            do
            {
                ++targetIndex;
            } while (targetIndex < _occurenceList.Count && _occurenceList[targetIndex].FormElement != parentElem);

            // could not find the area in this page set, returning false
            if (targetIndex == _occurenceList.Count || targetIndex < _occurenceIndex)
            {
                FillInBlankPages(_occurenceList.Count);
                return false;
            }

            OccurListElem oe = _occurenceList[targetIndex];

            if (oe.FormElement.TemplateElement is PageArea)
            {
                // target is page area, need to fill up to parentIndex
                if (parentElem == pTarget)
                {
                    // Without pStartNew a request for the current page is a no-op rather than a
                    // new page.
                    if (!pStartNew && _currentIndex > -1 && ChildNodes[_currentIndex].FormDOMElement == pTarget)
                    {
                        // Already there. Do nothing, return true
                        return true;
                    }
                    if (oe.CanAddMore)
                    {
                        // Skipped entries still receive their required minimum pages before the
                        // target is placed.
                        if (_occurenceIndex < targetIndex)
                        {
                            // fill blank pages until targetIndex
                            FillInBlankPages(targetIndex);
                        }
                        // add a new page area with FormDOMElement == pTarget
                        LayoutPageAreaNode pPageArea = new LayoutPageAreaNode(parentElem, _richTextMetricsHelper);
                        AddTargetPaginationNode(pPageArea);

                        return true;
                    }
                }
                else
                {
                    if ((_currentIndex > -1) && ChildNodes[_currentIndex].FormDOMElement == parentElem)
                    {
                        // Lets the current page area resolve a descendant target (such as a
                        // content area) before creating a new page.
                        if ((ChildNodes[_currentIndex] as LayoutPageAreaNode).GoToSpecifiedArea(pTarget, pStartNew))
                            return true;
                    }

                    if (oe.CanAddMore)
                    {
                        if (_occurenceIndex < targetIndex)
                        {
                            // fill blank pages until targetIndex
                            FillInBlankPages(targetIndex);
                        }
                        LayoutPageAreaNode pPageArea = new LayoutPageAreaNode(parentElem, _richTextMetricsHelper);
                        AddTargetPaginationNode(pPageArea);
                        if (!pPageArea.GoToSpecifiedArea(pTarget, pStartNew))
                        {
                            throw new System.InvalidOperationException();
                        }
                        return true;
                    }
                }
            }
            else if (oe.FormElement.TemplateElement is PageSet)
            {
                if (parentElem == pTarget)
                {
                    // A page set itself cannot be the target; only areas within it can.
                    throw new InvalidOperationException();
                }
                // target is in a page set child that is a pageSet
                if ((_currentIndex > -1) && ChildNodes[_currentIndex].FormDOMElement == parentElem)
                {
                    if ((ChildNodes[_currentIndex] as LayoutPageSetNode).GoToSpecifiedArea(pTarget, pStartNew))
                        return true;
                }

                if (oe.CanAddMore)
                {
                    if (_occurenceIndex < targetIndex)
                    {
                        // fill blank pages until targetIndex
                        FillInBlankPages(targetIndex);
                    }
                    LayoutPageSetNode pPageSet = LayoutPageSetNode.CreatePageSet(parentElem, _nextPageEven, _richTextMetricsHelper);
                    AddTargetPaginationNode(pPageSet);

                    if (!pPageSet.GoToSpecifiedArea(pTarget, pStartNew))
                    {
                        throw new System.InvalidOperationException();
                    }
                    return true;
                }
            }
            else
            {
                throw new InvalidOperationException();
            }

            // cannot fit the page in this page set, end of pageset
            FillInBlankPages(_occurenceList.Count);
            return false;
        }

        /// <summary>
        /// rolls back to the previous page.
        /// </summary>
        /// <returns>true on success, false otherwise</returns>
        internal override Boolean RollBackToPreviousPage()
        {
            Int32 topLevelElem = -1;
            if (_snapshotStack.Count == 0)
            {
                // no more lower level pageSets
                return false;
            }

            // The top of the stack is the most recently added target page or nested set.
            Int32 snapshotIndex = _snapshotStack.Peek();
            // if the nested pageSet can go to last page, return true.
            if (ChildNodes[snapshotIndex] is LayoutPageSetNode &&
                (ChildNodes[snapshotIndex] as LayoutPageSetNode).RollBackToPreviousPage())
            {
                // clean up command, to remove all subsequent pages.
                int i = snapshotIndex + 1;
                // i is not advanced because each removal shifts the following children down to
                // index i.
                while (i < ChildNodes.Count)
                {
                    RemovePaginationNode(i);
                }
                return true;
            }

            // Go back 1 level, and pop the snapshot at that level (current level)
            _snapshotStack.Pop();

            // No more sub-Pages
            if (_snapshotStack.Count == 0)
            {
                // rolled back to splitting point, no more page to roll back
                return false;
            }

            topLevelElem = _snapshotStack.Peek();
            if (ChildNodes[topLevelElem] is LayoutOrderedOccurrencePageSetNode &&
                (ChildNodes[topLevelElem] as LayoutOrderedOccurrencePageSetNode).CleanUpFillerPages())
            {
                // clean up command, to remove all subsequent pages.
                int i = topLevelElem + 1;
                while (i < ChildNodes.Count)
                {
                    RemovePaginationNode(i);
                }
                return true;
            }
            // clean up command, to remove all subsequent pages.
            int j = topLevelElem + 1;
            while (j < ChildNodes.Count)
            {
                RemovePaginationNode(j);
            }
            return true;

        }

        /// <summary>
        /// Fill in blank pages at the end of the pageset until the end
        /// </summary>
        /// <param name="endIndex">where to fill the blank pages up until</param>
        /// <returns>the number of pages that were added</returns>
        private Int32 FillInBlankPages(Int32 endIndex)
        {
            OccurListElem currentLevelOccurence = null;
            Int32 minOccurrence = 0;
            Int32 ret = 0;

            // fill in then next occurrence node to find the blank page
            if (_currentIndex > -1 && ChildNodes[_currentIndex] is LayoutOrderedOccurrencePageSetNode)
            {
                // A nested ordered set finishes its own required pages before this level
                // continues.
                ret += (ChildNodes[_currentIndex] as LayoutOrderedOccurrencePageSetNode).FillInBlankPages();
            }

            while (_occurenceIndex < endIndex)
            {
                currentLevelOccurence = _occurenceList[_occurenceIndex];
                // The required count is the larger of Min and Initial. Example: Min 2, Initial 1,
                // Count 1 adds one blank page.
                if (currentLevelOccurence.Min > currentLevelOccurence.Initial)
                {
                    minOccurrence = currentLevelOccurence.Min;
                }
                else
                {
                    minOccurrence = currentLevelOccurence.Initial;
                }

                for (Int32 i = currentLevelOccurence.Count; i < minOccurrence; i++)
                {
                    if (currentLevelOccurence.FormElement.TemplateElement is PageArea)
                    {
                        AddPaginationNode(new LayoutPageAreaNode(currentLevelOccurence.FormElement, _richTextMetricsHelper));
                        ++ret;
                    }
                    else
                    {
                        LayoutPageSetNode pPageSet = LayoutPageSetNode.CreatePageSet(currentLevelOccurence.FormElement, _nextPageEven, _richTextMetricsHelper);
                        if (pPageSet is LayoutQualifiedPageSetNode)
                        {
                            // Blank filling cannot be driven through a qualified page set, so such
                            // a nested set throws here.
                            throw new InvalidOperationException();
                        }
                        AddPaginationNode(pPageSet);
                        ret += (pPageSet as LayoutOrderedOccurrencePageSetNode).FillInBlankPages();
                    }
                }
                // Each filled entry is passed over, so later calls cannot return to it.
                ++_occurenceIndex;
            }

            return ret;
        }

        /// <summary>
        /// Fill in blank pages at the end of the pageset.
        /// </summary>
        /// <returns>the number of pages added.</returns>
        internal Int32 FillInBlankPages()
        {
            return FillInBlankPages(_occurenceList.Count);
        }

        private Boolean CleanUpFillerPages()
        {
            if (_snapshotStack.Count == 0)
            {
                throw new System.InvalidOperationException();
            }

            // Drops all children after the last target, which removes filler pages appended behind
            // it.
            int i = _snapshotStack.Peek() + 1;
            while (i < ChildNodes.Count)
            {
                RemovePaginationNode(i);
            }

            if (ChildNodes[_snapshotStack.Peek()] is LayoutOrderedOccurrencePageSetNode)
            {
                (ChildNodes[_snapshotStack.Peek()] as LayoutOrderedOccurrencePageSetNode).CleanUpFillerPages();
            }

            return true;
        }

        /// <summary>
        /// Adds a new target pagination node.
        /// </summary>
        /// <param name="pNode">the pagination node</param>
        /// <returns>true on success, false otherwise</returns>
        private Boolean AddTargetPaginationNode(LayoutPaginationNode pNode)
        {
            AddPaginationNode(pNode);
            // Filler pages go through AddPaginationNode directly and are not recorded, so rollback
            // treats them as removable tail pages.
            _snapshotStack.Push(ChildNodes.Count - 1);
            return true;
        }

        /// <summary>
        /// Adds the pagination node.
        /// </summary>
        /// <param name="pNode">the pagination node</param>
        /// <returns>true on success, false otherwise</returns>
        private Boolean AddPaginationNode(LayoutPaginationNode pNode)
        {
            // New children must match the current occurrence entry, which keeps the child order in
            // step with the template order.
            if (pNode.FormDOMElement != _occurenceList[_occurenceIndex].FormElement)
            {
                throw new InvalidOperationException();
            }
            if (pNode is LayoutPageAreaNode)
            {
                // Each page area flips odd/even; page sets do not, because their own pages flip it
                // when added.
                if (_nextPageEven._value == true)
                {
                    _nextPageEven._value = false;
                }
                else
                {
                    _nextPageEven._value = true;
                }
            }

            // Count goes up before the child is added and is reversed in RemovePaginationNode.
            _occurenceList[_occurenceIndex].Count += 1;
            _currentIndex++;
            AddChild(pNode);

            return true;
        }

        /// <summary>
        /// Removes the pagination node.
        /// </summary>
        /// <param name="index">the page log index</param>
        /// <returns>true on success, false otherwise</returns>
        private Boolean RemovePaginationNode(Int32 index)
        {
            if (index < 0 || index >= ChildNodes.Count)
            {
                return false;
            }

            LayoutElement pNode = ChildNodes[index];

            if (pNode is LayoutPageAreaNode)
            {
                // Reverses the odd/even flip made when this page area was added.
                if (_nextPageEven._value == true)
                {
                    _nextPageEven._value = false;
                }
                else
                {
                    _nextPageEven._value = true;
                }
            }

            for (int i = 0; i < _occurenceList.Count; ++i)
            {
                if (_occurenceList[i].FormElement == pNode.FormDOMElement)
                {
                    OccurListElem oe = _occurenceList[i];
                    // Once an entry has no instances left, the cursor steps back so the entry can
                    // be used again.
                    if ((--(oe.Count)) == 0 && _occurenceIndex > 0)
                    {
                        _occurenceIndex--;
                    }
                    break;
                }
            }

            // This assumes removals come from the tail, so the current index moves back by one.
            _currentIndex--;
            return base.RemoveChild(index);
        }
        #endregion
    }
}
