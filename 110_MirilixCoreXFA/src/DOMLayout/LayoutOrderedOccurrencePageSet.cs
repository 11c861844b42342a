/*
 * Lays out pages for a page set whose children are consumed in order, each with occurrence limits.
 * The constructor builds one OccurListElem per direct child, with initial, min and max taken from
 * the template's Occur or from defaults. GoToNextPage and GoToSpecifiedArea walk this list with
 * _occurenceIndex, appending page areas or nested page sets. When an entry is reused, its form
 * node is cloned into the form DOM. Each target node's child index is pushed on _snapshotStack so
 * that RollBackToPreviousPage can trim back to it. FillInBlankPages pads entries to their minimum
 * counts, and AddPaginationNode and RemovePaginationNode keep Count, _currentIndex and the
 * even/odd flag in step.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMFormCreation;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal class LayoutOrderedOccurrencePageSet : LayoutPageSet
    {
        /// <summary>
        /// One entry per occurrence of a page-set child: the form node it lays out, how many
        /// pagination nodes have been counted against it, and the occurrence limits from its
        /// template.
        /// </summary>
        private class OccurListElem
        {
            public OccurListElem(XFANode pElem, int pCount, int pInitial, int pMin, int pMax)
            {
                this.FormElement = pElem;
                this.Count = pCount;
                this.Initial = pInitial;
                this.Min = pMin;
                this.Max = pMax;
                this.IsUsed = false;
            }

            public XFANode FormElement
            {
                get;
                private set;
            }

            public int Count
            {
                get;
                set;
            }

            public int Initial
            {
                get;
                private set;
            }

            public int Min
            {
                get;
                private set;
            }

            public int Max
            {
                get;
                private set;
            }

            /// <summary>
            /// A Max of -1 means there is no upper bound; for example, Max 2 with Count 2 gives
            /// false.
            /// </summary>
            public bool CanAddMore
            {
                get { return Max == -1 || Count < Max; }
            }

            /// <summary>
            /// Set once the entry has produced a node; a used entry must be cloned through
            /// GetCopyOLE before another instance gets its own form node.
            /// </summary>
            public bool IsUsed
            {
                get;
                set;
            }

            /// <summary>
            /// Two entries are the same when their form nodes share one template, that is, when
            /// they are instances of one template child.
            /// </summary>
            public bool IsSame(OccurListElem pOccurElem)
            {
                return FormElement.TemplateRef == pOccurElem.FormElement.TemplateRef;
            }

            //Get Copy of Ordered Occurrence Element
            public OccurListElem GetCopyOLE()
            {
                // The source entry is flagged used before the bound check, so a null return still
                // leaves it marked.
                IsUsed = true;

                if (!CanAddMore)
                    return null;

                // The template is cloned and inserted directly after the current form node. Its
                // form children are then built against the root subform's data group, and scripts
                // are initialised on the new subtree.
                XFANode clone = FormElement.TemplateRef.Clone();

                FormElement.parent.nodes.insertAfter(clone, FormElement);

                FormNodeBuilder.BuildFormChildren(clone, FormElement.FormDOMRoot.RootSubform.DataElement as Mirilix.Core.XFA.DOMData.DataGroup, true, true);
                Form.InitScriptsOnSubTree(clone);

                // The new entry inherits Count and the limits, so the max check keeps counting
                // across every instance of the same template.
                return new OccurListElem(clone, Count, Initial, Min, Max);
            }
        }


        /// <summary>
        /// Position in _occurenceList of the entry that is currently producing pages.
        /// </summary>
        private int _occurenceIndex;
        private List<OccurListElem> _occurenceList;
        /// <summary>
        /// Child indexes of the nodes added by AddTargetPaginationNode; filler nodes from
        /// FillInBlankPages are not pushed, so rollback treats them as following the preceding
        /// target.
        /// </summary>
        private Stack<int> _snapshotStack;

        public LayoutOrderedOccurrencePageSet(PageSet pPageSet, BooleanWrapper pNextPageEven)
            : base(pPageSet, pNextPageEven)
        {
            _snapshotStack = new Stack<int>();
            _occurenceIndex = 0;
            _occurenceList = new List<OccurListElem>();

            // A child whose template is neither a PageArea nor a PageSet has no Occur and is
            // stored with initial, min and max all set to -1.
            foreach (XFANode elm in pPageSet.DirectChildren)
            {
                Occur occur = null;

                if (elm.TemplateRef is PageArea)
                    occur = (elm.TemplateRef as PageArea).Occur;

                else if (elm.TemplateRef is PageSet)
                    occur = (elm.TemplateRef as PageSet).Occur;

                if (occur == null)
                    _occurenceList.Add(new OccurListElem(elm, 0, -1, -1, -1));
                else
                {
                    // Int32.MinValue is replaced by a default; for example, an unset min and max
                    // with initial 1 give initial 1, min 0 and max -1 (unbounded).
                    int initial = occur.initial == Int32.MinValue ? 0 : occur.initial;
                    int min = occur.min == Int32.MinValue ? 0 : occur.min;
                    int max = occur.max == Int32.MinValue ? -1 : occur.max;

                    _occurenceList.Add(new OccurListElem(elm, 0, initial, min, max));
                }
            }
        }

        /// <summary>
        /// With the index at 0 and no children, the first GoToNextPage lays out the first list
        /// entry.
        /// </summary>
        internal override bool GoToFirstPage()
        {
            return GoToNextPage();
        }

        internal override bool GoToNextPage()
        {
            // For a page-set entry, the existing nested page set is asked for another page first,
            // and a new instance is considered only once that set is exhausted.
            OccurListElem olElem = _occurenceList[_occurenceIndex];

            if (olElem.FormElement is PageSet)
            {
                //Is still within bounds - go to next page
                if (_currentIndex >= 0 && (ChildNodes[_currentIndex] as LayoutPageSet).GoToNextPage())
                    return true;

                if (olElem.CanAddMore) //more pages that need to be added
                {
                    // A used entry either advances to the next list entry, when that entry is
                    // another instance of the same template, or gets a cloned entry inserted right
                    // after it.
                    if (olElem.IsUsed)
                    {
                        //If there is a next occur element AND it is the same instance
                        if (_occurenceIndex + 1 < _occurenceList.Count && olElem.IsSame(_occurenceList[_occurenceIndex + 1]))
                        {
                            int currentCount = olElem.Count; //save the current count of the last element

                            ++_occurenceIndex; //Move to the next occur elm and get its corresponding foelm
                            olElem = _occurenceList[_occurenceIndex];

                            // Carrying Count over keeps the max check cumulative; for example,
                            // with max 3 and two instances already made, only one more instance
                            // passes CanAddMore.
                            olElem.Count = currentCount; //Restore the count
                        }
                        else
                        {

                            olElem = olElem.GetCopyOLE();
                            _occurenceList.Insert(++_occurenceIndex, olElem);
                        }
                    }

                    olElem.IsUsed = true;

                    LayoutPageSet pSet = CreatePageSet(olElem.FormElement as PageSet, _nextPageEven);

                    AddTargetPaginationNode(pSet);

                    // A freshly created nested page set must yield a first page; if it does not,
                    // the layout state is treated as invalid.
                    if (!pSet.GoToFirstPage())
                        throw new InvalidOperationException();

                    return true;
                }
            }
            else
            {
                if (olElem.CanAddMore)
                {
                    if (olElem.IsUsed)
                    {
                        //If there is a next occur element AND it is the same instance
                        if (_occurenceIndex + 1 < _occurenceList.Count && olElem.IsSame(_occurenceList[_occurenceIndex + 1]))
                        {
                            int currentCount = olElem.Count; //save the current count of the last element

                            ++_occurenceIndex; //Move to the next occur elm and get its corresponding foelm
                            olElem = _occurenceList[_occurenceIndex];

                            olElem.Count = currentCount; //Restore the count
                        }
                        else
                        {
                            olElem = olElem.GetCopyOLE();
                            _occurenceList.Insert(++_occurenceIndex, olElem);
                        }
                    }

                    olElem.IsUsed = true;

                    // AddTargetPaginationNode always returns true, so adding a new page area here
                    // always succeeds.
                    return AddTargetPaginationNode(new LayoutPageArea(olElem.FormElement));
                }
            }

            //Move to the next element in the list
            //If the last element is the end of the list - stop here
            if (++_occurenceIndex >= _occurenceList.Count)
            {
                FillInBlankPages();
                return false;
            }

            //The next element is a LayoutPageArea or a LayoutPageSet
            olElem = _occurenceList[_occurenceIndex];
            // The next entry is marked used and laid out without a CanAddMore check.
            olElem.IsUsed = true;

            if (olElem.FormElement.TemplateRef is PageArea)
            {
                AddTargetPaginationNode(new LayoutPageArea(olElem.FormElement));
                return true;
            }

            LayoutPageSet set = CreatePageSet(olElem.FormElement as PageSet, _nextPageEven);

            AddTargetPaginationNode(set);

            if (!set.GoToFirstPage())
                throw new InvalidOperationException();

            return true;
        }

        /// <summary>
        /// Pages to an area identified by its template, possibly nested. pTemplate is walked up to
        /// the direct template child tRef, and the list is then searched from its start for the
        /// entry with that template.
        /// </summary>
        internal override bool GoToSpecifiedArea(XFANode pTemplate, bool pStartNew)
        {
            // Targeting this page set's own template is not allowed.
            if (pTemplate == FormDOMElement.TemplateRef)
                throw new InvalidOperationException();

            int nOccur = -1;
            XFANode tRef = pTemplate;

            //Find the template child element
            while (tRef.FDEParent != null && tRef.FDEParent != FormDOMElement.TemplateRef)
                tRef = tRef.FDEParent;

            //Continue down the list until a suitable node is found
            while (++nOccur < _occurenceList.Count && _occurenceList[nOccur].FormElement.TemplateRef != tRef)
            { }

            //the cases below are before the current position
            if (nOccur == _occurenceList.Count || nOccur < _occurenceIndex && _occurenceList[nOccur].FormElement.TemplateRef != _occurenceList[_occurenceIndex].FormElement.TemplateRef)
            {
                FillInBlankPages(_occurenceList.Count);
                return false;
            }
            else if (nOccur < _occurenceIndex)
                nOccur = _occurenceIndex;

            OccurListElem olElem = _occurenceList[nOccur];

            if (olElem.FormElement.TemplateRef is PageArea)
            {
                //Allocate Page Area
                if (tRef == pTemplate)
                {
                    //If on the current page - and new page hasn't been started - return
                    if (!pStartNew && _currentIndex > -1 && ChildNodes[_currentIndex].FormDOMElement.TemplateRef == pTemplate)
                        return true;

                    if (olElem.CanAddMore)
                    {
                        // Skipping ahead first pads every intervening entry to max(Min, Initial),
                        // which leaves _occurenceIndex at the target entry.
                        if (_occurenceIndex < nOccur)
                            FillInBlankPages(nOccur);

                        // A used entry is cloned into a new entry right after the current one, so
                        // the page gets a fresh form node.
                        if (olElem.IsUsed)
                        {
                            olElem = olElem.GetCopyOLE();
                            _occurenceList.Insert(++_occurenceIndex, olElem);
                        }

                        olElem.IsUsed = true;

                        LayoutPageArea pArea = new LayoutPageArea(olElem.FormElement);

                        AddTargetPaginationNode(pArea);

                        return true;
                    }
                }
                else
                {
                    //If the newly created page can fit the element - return true 
                    if (_currentIndex > -1 && ChildNodes[_currentIndex].FormDOMElement.TemplateRef == tRef && (ChildNodes[_currentIndex] as LayoutPageArea).GoToSpecifiedArea(pTemplate, pStartNew))
                        return true;

                    if (olElem.CanAddMore)
                    {
                        if (_occurenceIndex < nOccur)
                            FillInBlankPages(nOccur);

                        if (olElem.IsUsed)
                        {
                            olElem = olElem.GetCopyOLE();
                            _occurenceList.Insert(++_occurenceIndex, olElem);
                        }

                        olElem.IsUsed = true;

                        LayoutPageArea pArea = new LayoutPageArea(olElem.FormElement);

                        AddTargetPaginationNode(pArea);

                        // A fresh page area from the right template is expected to contain the
                        // target; if it does not, the state is invalid.
                        if (!pArea.GoToSpecifiedArea(pTemplate, pStartNew))
                            throw new InvalidOperationException();

                        return true;
                    }
                }
            }
            else if (olElem.FormElement.TemplateRef is PageSet)
            {
                // A page-set template cannot itself be the target; only areas below it can be.
                if (tRef == pTemplate)
                    throw new InvalidOperationException();
                else
                {
                    //If the newly created page can fit the element - return true
                    if (_currentIndex > -1 && ChildNodes[_currentIndex].FormDOMElement.TemplateRef == tRef && (ChildNodes[_currentIndex] as LayoutPageSet).GoToSpecifiedArea(pTemplate, pStartNew))
                        return true;

                    if (olElem.CanAddMore)
                    {
                        if (_occurenceIndex < nOccur)
                            FillInBlankPages(nOccur);

                        if (olElem.IsUsed)
                        {
                            olElem = olElem.GetCopyOLE();
                            _occurenceList.Insert(++_occurenceIndex, olElem);
                        }

                        olElem.IsUsed = true;

                        LayoutPageSet pSet = CreatePageSet(olElem.FormElement as PageSet, _nextPageEven);

                        AddTargetPaginationNode(pSet);

                        if (!pSet.GoToSpecifiedArea(pTemplate, pStartNew))
                            throw new InvalidOperationException();

                        return true;
                    }
                }
            }
            else
                throw new InvalidOperationException();

            // Reached when the matching entry is at its max: remaining entries are padded, and
            // false signals that the target could not be placed in this set.
            FillInBlankPages(_occurenceList.Count);
            return false;
        }

        /// <summary>
        /// Undoes the most recent target. First the node on top of _snapshotStack is asked to roll
        /// back, and on success everything after it is trimmed. Otherwise that snapshot is popped
        /// and all nodes after the previous snapshot are removed. A nested ordered set at that
        /// earlier snapshot first drops its own filler pages.
        /// </summary>
        internal override bool RollBackToPreviousPage()
        {
            int curIndex = -1;

            if (_snapshotStack.Count == 0)
                return false;

            int snapshotChildIndex = _snapshotStack.Peek();

            //Roll back on the first level pagination nodes
            if (ChildNodes[snapshotChildIndex] is LayoutPageSet && (ChildNodes[snapshotChildIndex] as LayoutPageSet).RollBackToPreviousPage())
            {
                //Remove any newly added pagination nodes
                for (int newIndex = snapshotChildIndex + 1; newIndex < ChildNodes.Count; RemovePaginationNode(newIndex))
                { }

                return true;
            }
            else
                _snapshotStack.Pop();

            //Roll back on the second level snapshot
            if (_snapshotStack.Count == 0)
                return false;
                
            curIndex = _snapshotStack.Peek();
            
            // CleanUpFillerPages either returns true or throws, so both paths below remove every
            // node after the earlier snapshot, including the popped target.
            if (ChildNodes[curIndex] is LayoutOrderedOccurrencePageSet && (ChildNodes[curIndex] as LayoutOrderedOccurrencePageSet).CleanUpFillerPages())
            {
                for (int newIndex = curIndex + 1; newIndex < ChildNodes.Count; RemovePaginationNode(newIndex))
                { }

                return true;
            }

            //Remove from the second level snapshot
            for (int newIndex = curIndex + 1; newIndex < ChildNodes.Count; RemovePaginationNode(newIndex))
            { }

            return true;
        }

        /// <summary>
        /// Pads the entries from _occurenceIndex up to endIndex so that each reaches max(Min,
        /// Initial) nodes, recursing into nested ordered sets. It returns how many page areas were
        /// added, and added nodes are not pushed as snapshots.
        /// </summary>
        private int FillInBlankPages(int endIndex)
        {
            OccurListElem olElem = null;
            int initial = 0;

            int fillCount = 0;

            // The current nested ordered set is completed before this level moves on.
            if (_currentIndex > -1 && ChildNodes[_currentIndex] is LayoutOrderedOccurrencePageSet)
                fillCount += (ChildNodes[_currentIndex] as LayoutOrderedOccurrencePageSet).FillInBlankPages();

            while (_occurenceIndex < endIndex)
            {
                olElem = _occurenceList[_occurenceIndex];

                //get the min number of instances
                if (olElem.Min > olElem.Initial)
                    initial = olElem.Min;
                else
                    initial = olElem.Initial;

                //add elements until the min is reached
                for (int j = olElem.Count; j < initial; j++)
                {
                    if (olElem.IsUsed)
                    {
                        olElem = olElem.GetCopyOLE();
                        _occurenceList.Insert(++_occurenceIndex, olElem);
                        // The inserted clone shifts later entries down the list, so endIndex moves
                        // with them and keeps pointing at the same entry.
                        ++endIndex;
                    }

                    olElem.IsUsed = true;

                    if (olElem.FormElement.TemplateRef is PageArea)
                    {
                        AddPaginationNode(new LayoutPageArea(olElem.FormElement));
                        ++fillCount;
                    }
                    else
                    {
                        LayoutPageSet pSet = CreatePageSet(olElem.FormElement as PageSet, _nextPageEven);

                        // Only ordered page sets can be padded, and the cast below relies on this.
                        if (pSet is LayoutQualifiedPageSet)
                            throw new InvalidOperationException();//no qualified page sets here

                        AddPaginationNode(pSet);

                        fillCount += (pSet as LayoutOrderedOccurrencePageSet).FillInBlankPages();
                    }
                }

                ++_occurenceIndex;
            }

            return fillCount;
        }

        /// <summary>
        /// Same padding as the overload above, but it runs to the end of the list; a parent set
        /// calls this to complete a nested set.
        /// </summary>
        internal int FillInBlankPages()
        {
            OccurListElem olElem = null;
            int initial = 0;

            int fillCount = 0;

            if (_currentIndex > - 1 && ChildNodes[_currentIndex] is LayoutOrderedOccurrencePageSet)
                fillCount += (ChildNodes[_currentIndex] as LayoutOrderedOccurrencePageSet).FillInBlankPages();

            while (_occurenceIndex < _occurenceList.Count)
            {
                olElem = _occurenceList[_occurenceIndex];

                //get the min number of instances
                if (olElem.Min > olElem.Initial)
                    initial = olElem.Min;
                else
                    initial = olElem.Initial;

                //add elements until the min is reached
                for (int j = olElem.Count; j < initial; j++)
                {
                    if (olElem.IsUsed)
                    {
                        olElem = olElem.GetCopyOLE();
                        _occurenceList.Insert(++_occurenceIndex, olElem);
                    }

                    olElem.IsUsed = true;

                    if (olElem.FormElement.TemplateRef is PageArea)
                    {
                        AddPaginationNode(new LayoutPageArea(olElem.FormElement));
                        ++fillCount;
                    }
                    else
                    {
                        LayoutPageSet pSet = CreatePageSet(olElem.FormElement as PageSet, _nextPageEven);

                        if (pSet is LayoutQualifiedPageSet)
                            throw new InvalidOperationException();//no qualified page sets here

                        AddPaginationNode(pSet);

                        fillCount += (pSet as LayoutOrderedOccurrencePageSet).FillInBlankPages();
                    }
                }

                ++_occurenceIndex;
            }

            return fillCount;
        }

        /// <summary>
        /// Removes every node after the latest snapshot at this level, then repeats this inside the
        /// nested ordered set at that snapshot, so only filler pages added after the last target
        /// disappear. At least one snapshot is required.
        /// </summary>
        private bool CleanUpFillerPages()
        {
            if (_snapshotStack.Count == 0)
                throw new InvalidOperationException();

            for (int i = _snapshotStack.Peek() + 1; i < ChildNodes.Count; RemovePaginationNode(i))
            { }

            if (ChildNodes[_snapshotStack.Peek()] is LayoutOrderedOccurrencePageSet)
                (ChildNodes[_snapshotStack.Peek()] as LayoutOrderedOccurrencePageSet).CleanUpFillerPages();

            return true;
        }

        /// <summary>
        /// Records the new node's child index so that rollback can return to it.
        /// </summary>
        private bool AddTargetPaginationNode(LayoutPagination pNode)
        {
            AddPaginationNode(pNode);
            _snapshotStack.Push(ChildNodes.Count - 1);

            return true;
        }

        /// <summary>
        /// The node must be built from the current entry's form element. It then flips the even/odd
        /// flag for a page area, counts the node against the current entry and advances
        /// _currentIndex.
        /// </summary>
        private bool AddPaginationNode(LayoutPagination pNode)
        {
            if (pNode.FormDOMElement != _occurenceList[_occurenceIndex].FormElement)
                throw new InvalidOperationException();

            if (pNode is LayoutPageArea)
            {
                // Only a page area flips parity here; adding a nested page set node does not flip
                // it.
                if (_nextPageEven._value)
                    _nextPageEven._value = false;
                else
                    _nextPageEven._value = true;
            }

            ++_occurenceList[_occurenceIndex].Count;

            ++_currentIndex;
            AddChild(pNode);

            return true;
        }

        /// <summary>
        /// Undoes AddPaginationNode for one child. It flips parity when the removed subtree holds
        /// an odd number of page areas and decrements the matching entry's Count. When that entry
        /// has no other page, it steps _occurenceIndex back, but never below zero.
        /// </summary>
        private bool RemovePaginationNode(int index)
        {
            if (index < 0 || index >= ChildNodes.Count)
                return false;

            LayoutElement elm = ChildNodes[index];

            // Example: a nested set holding 3 page areas flips the flag once, while 2 page areas
            // leave it unchanged.
            if (CountPageAreas(elm) % 2 == 1)
            {
                if (_nextPageEven._value)
                    _nextPageEven._value = false;
                else
                    _nextPageEven._value = true;
            }

            for (int i = 0; i < _occurenceList.Count; i++)
            {
                if (_occurenceList[i].FormElement == elm.FormDOMElement)
                {
                    OccurListElem oElem = _occurenceList[i];
                    int oElmCount = --oElem.Count;

                    //if this occurrence element is used for no other pages
                    if (oElmCount == 0 || IsOnlyPageOfEntry(index))
                    {
                        //step back to the previous occurrence element
                        if (_occurenceIndex > 0)
                            --_occurenceIndex;
                    }

                    break;
                }
            }

            --_currentIndex;

            return base.RemoveChild(index);
        }

        /// <summary>
        /// A page area counts 1, a page set sums its children recursively, and anything else counts
        /// 0.
        /// </summary>
        private static int CountPageAreas(LayoutElement pElm)
        {
            if (pElm is LayoutPageArea)
                return 1;

            int count = 0;

            if (pElm is LayoutPageSet)
                foreach (LayoutElement child in (pElm as LayoutPageSet).ChildNodes)
                    count += CountPageAreas(child);

            return count;
        }

        /// <summary>
        /// True when no other child was built from the same form node.
        /// </summary>
        private bool IsOnlyPageOfEntry(int index)
        {
            for (int i = 0; i < ChildNodes.Count; i++)
                if (i != index && ChildNodes[i].FormDOMElement == ChildNodes[index].FormDOMElement)
                    return false;

            return true;
        }
    }
}
