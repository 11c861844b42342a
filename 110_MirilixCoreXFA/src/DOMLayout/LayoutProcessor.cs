/*
 * Lays out a form DOM into pages and content areas by walking the root subform's children depth
 * first, placing each one as layout content under a current parent scope. Build picks the first
 * page set and uses its relation to choose between reused (ordered occurrence) and qualified
 * paging. It applies any break-before, then calls BuildSubform, and finally fills blank pages or
 * terminates the qualified page set. When content does not fit, HandleOverFlow finds a split point
 * and moves the layout position to the next content area or page. It then rebuilds the parent
 * chain there, with overflow leaders, and re-adds the moved children, while DoBreak handles
 * explicit breaks. The shared state is the current position: an index into the layout root's page
 * sets, from which the page and content area are read. Every path that creates a page set
 * registers it and increments that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMFormCreation;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMLayout
{
    /// <summary>
    /// Performs overflow and breaking for layout.
    /// </summary>
    internal class LayoutProcessor
    {
        /// <summary>
        /// A single wrapper instance is handed to every LayoutPageSet.CreatePageSet call made here,
        /// so all page sets this processor creates share the same flag object. It starts false.
        /// </summary>
        private BooleanWrapper _nextPageEven;
        /// <summary>
        /// Layout root whose ChildNodes hold the page sets. _currentPageSetIndex indexes into it.
        /// </summary>
        private LayoutRootNode _rootLE;
        private Form _formDOM;

        /// <summary>
        /// Index of the active page set in _rootLE.ChildNodes. It goes up by one after each
        /// AddPageSet here, so that CurrentPageSet resolves to the set just added, and goes down by
        /// one when RollBackToPreviousContentArea removes a set. A negative value makes all three
        /// Current* properties return null.
        /// </summary>
        private int _currentPageSetIndex;

        /// <summary>
        /// Selects how breaks and overflow targets are resolved. When true, existing pages are
        /// reused and the whole current page set is cloned when a target area is not found. When
        /// false, the set is treated as a LayoutQualifiedPageSet: it is terminated first and the
        /// page set that owns the target is cloned. Build overwrites the constructor default from
        /// the first page set's relation.
        /// </summary>
        private bool _isOrderedOccurrence;

        /// <summary>
        /// The constructor adds no page set, so index 0 has nothing behind it until Build calls
        /// AddPageSet. Build must therefore run before any member that reads the current page set,
        /// page or content area.
        /// </summary>
        internal LayoutProcessor(LayoutRootNode pRoot, Form pFormDOM)
        {
            _rootLE = pRoot;
            _formDOM = pFormDOM;
            _currentPageSetIndex = 0;
            _isOrderedOccurrence = true;
            _nextPageEven = new BooleanWrapper(false);
        }

        /// <summary>
        /// The as cast yields null if the child at the index is not a LayoutPageSet, and that null
        /// then flows into CurrentPageArea and CurrentContentArea.
        /// </summary>
        private LayoutPageSet CurrentPageSet
        {
            get
            {
                if (_currentPageSetIndex < 0)
                {
                    return null;
                }
                return _rootLE.ChildNodes[_currentPageSetIndex] as LayoutPageSet;
            }
        }

        /// <summary>
        /// Each of the Current* properties chains on the one above it, so any null along the path
        /// gives null rather than an exception.
        /// </summary>
        private LayoutPageArea CurrentPageArea
        {
            get
            {
                if (CurrentPageSet == null)
                {
                    return null;
                }
                return CurrentPageSet.CurrentPage;
            }
        }

        private LayoutContentArea CurrentContentArea
        {
            get
            {
                if (CurrentPageArea == null)
                {
                    return null;
                }
                return CurrentPageArea.CurrentContentArea;
            }
        }

        /// <summary>
        /// Moves the layout position to where overflowing content should continue. If the parent
        /// subform's overflow element names a target, the position goes to that area, and a new
        /// page set is created when the current one has no such area. Otherwise it goes to the next
        /// content area on the page, then the next page, then a new page set. newPage is set to
        /// true only on the no-target path, and only when the current page had no further content
        /// area.
        /// </summary>
        private void GoToOverflowContentArea(SubformLayoutContent pParentSub, LayoutContent pNewContent, ref bool newPage)
        {
            var overflowSub = pParentSub.FormDOMElement as SubForm;
            XFANode leaderTarget = null;
            if (overflowSub != null && overflowSub.Overflow != null)
            {
                // There are three addressing forms. An XML ID is searched for from the root
                // subform. A SOM expression or an explicit address is evaluated against the
                // current page set's form node, and its first result is used. If nothing resolves,
                // leaderTarget stays null and the plain next-area path below runs instead.
                var overflow = overflowSub.Overflow;
                if (overflow.LayoutTarget != null)
                {
                    var targetId = overflow.LayoutTarget.Target;
                    if (overflow.LayoutTarget.IsXMLID)
                    {
                        leaderTarget = _formDOM.RootSubform.FindElementByID(overflow.LayoutTarget.XMLID);
                    }
                    else if (overflow.LayoutTarget.IsSOMExpression)
                    {
                        var somExp = new SOMExpression(overflow.LayoutTarget.SOMExpressionPart);
                        var results = CurrentPageSet.FormDOMElement[somExp];
                        if (results != null && results.Count() > 0)
                        {
                            leaderTarget = results.First() as XFANode;
                        }
                    }
                    else if (overflow.LayoutTarget.IsExplicitAddressing)
                    {
                        var somExp = new SOMExpression(overflow.LayoutTarget.ExplicitAddress);
                        var results = CurrentPageSet.FormDOMElement[somExp];
                        if (results != null && results.Count() > 0)
                        {
                            leaderTarget = results.First() as XFANode;
                        }
                    }
                }
            }
            if (leaderTarget != null)
            {
                if (_isOrderedOccurrence)
                {
                    // Pages are reused.
                    if (!CurrentPageSet.GoToSpecifiedArea(leaderTarget.TemplateRef, true))
                    {
                        // The current page set has no area matching the target, so its template is
                        // cloned and inserted right after it in the form DOM. Its children are
                        // then built against the root subform's data group and its scripts
                        // initialised. It is wrapped as a layout page set and made current, after
                        // which the target must be found or an exception is thrown.
                        var newSet = CurrentPageSet.FormDOMElement.TemplateRef.Clone();
                        CurrentPageSet.FormDOMElement.parent.nodes.insertAfter(newSet, CurrentPageSet.FormDOMElement);
                        FormNodeBuilder.BuildFormChildren(newSet, _formDOM.RootSubform.DataElement as DataGroup, true, true);
                        Form.InitScriptsOnSubTree(newSet);
                        LayoutPageSet newLocationPageSet = LayoutPageSet.CreatePageSet(newSet as PageSet, _nextPageEven);
                        _rootLE.AddPageSet(newLocationPageSet);
                        _currentPageSetIndex = _currentPageSetIndex + 1;
                        if (!CurrentPageSet.GoToSpecifiedArea(leaderTarget.TemplateRef, true))
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }
                else
                {
                    // New pages are always created when dealing with qualified page sets.
                    if (!CurrentPageSet.GoToSpecifiedArea(leaderTarget.TemplateRef, true))
                    {
                        // The current page is captured before TerminateQualifiedPageSet runs,
                        // because HandleQualfiedPageSetTermination needs the page that was active
                        // before termination. A result of 1 re-lays out that page's used range, -1
                        // forces the last page, and any other value does nothing extra.
                        var currentPage = CurrentPageArea;
                        int term = (CurrentPageSet as LayoutQualifiedPageSet).TerminateQualifiedPageSet();
                        if (term == 1)
                        {
                            HandleQualfiedPageSetTermination(currentPage);
                        }
                        else if (term == -1)
                        {
                            (CurrentPageSet as LayoutQualifiedPageSet).ForceLastPage();
                        }

                        // This walks up the form DOM parents from the target to the nearest
                        // enclosing PageSet. That set's template is cloned here, whereas the
                        // ordered path clones the current page set's template.
                        XFANode copyBase = leaderTarget.FDEParent;
                        while (copyBase != null && !(copyBase is PageSet))
                        {
                            copyBase = copyBase.FDEParent;
                        }

                        if (copyBase == null)
                        {
                            throw new InvalidOperationException();
                        }

                        var newSet = copyBase.TemplateRef.Clone();
                        copyBase.parent.nodes.insertAfter(newSet, copyBase);
                        FormNodeBuilder.BuildFormChildren(newSet, _formDOM.RootSubform.DataElement as DataGroup, true, true);
                        Form.InitScriptsOnSubTree(newSet);
                        LayoutPageSet newLocationPageSet = LayoutPageSet.CreatePageSet(newSet as PageSet, _nextPageEven);
                        _rootLE.AddPageSet(newLocationPageSet);
                        _currentPageSetIndex = _currentPageSetIndex + 1;
                        if (!CurrentPageSet.GoToSpecifiedArea(leaderTarget.TemplateRef, true))
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }
            }
            else
            {
                // Need to create a new page if there isn't one already.

                if (!CurrentPageArea.GoToNextContentArea())
                {
                    // Reaching this line means the page has no further content area, so the caller
                    // is told a new page was begun, whether that comes from another page in the
                    // same set or from a new page set.
                    newPage = true;

                    // The current page binding type isn't normal, so we create
                    // the new page set within the current addressing schema.
                    XFANode layoutLocation = null;
                    // If the content's relevant page set template is outside the current set's
                    // template hierarchy, that template is cloned. Otherwise the next page of the
                    // current set is tried, and only if none exists is the current set's template
                    // cloned. When GoToNextPage succeeds, layoutLocation stays null and no page
                    // set is created.
                    PageSet relevantSetTemplate = pNewContent.FormNode.TemplateRef.GetRelevantPageSet();

                    if (!CurrentPageSet.GetSetTemplateHierarchy().Contains(relevantSetTemplate))
                    {
                        layoutLocation = relevantSetTemplate.Clone();
                    }
                    else if (!CurrentPageSet.GoToNextPage())
                    {
                        layoutLocation = CurrentPageSet.FormNode.TemplateRef.Clone();
                    }

                    if (layoutLocation != null)
                    {
                        // Page sets created on this path are appended to the root subform's nodes,
                        // while target-driven copies are inserted after their source set. The new
                        // set must then accept GoToFirstPage, or an exception is thrown.
                        _formDOM.RootSubform.nodes.append(layoutLocation);
                        FormNodeBuilder.BuildFormChildren(layoutLocation, _formDOM.RootSubform.DataElement as DataGroup, true, true);
                        Form.InitScriptsOnSubTree(layoutLocation);
                        LayoutPageSet newLocationPageSet = LayoutPageSet.CreatePageSet(layoutLocation as PageSet, _nextPageEven);
                        _rootLE.AddPageSet(newLocationPageSet);
                        _currentPageSetIndex = _currentPageSetIndex + 1;
                        if (!CurrentPageSet.GoToFirstPage())
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undoes one overflow step in order. It first steps back to the previous content area on
        /// the page, then falls back to the previous page in the set. If neither exists, it removes
        /// the current page set entirely and decrements the index, so the set before it becomes
        /// current again.
        /// </summary>
        private void RollBackToPreviousContentArea()
        {
            if (!CurrentPageArea.RollBackToPrevious())
            {
                if (!CurrentPageSet.RollBackToPreviousPage())
                {
                    _rootLE.RemovePageSet(_currentPageSetIndex);
                    _currentPageSetIndex = _currentPageSetIndex - 1;
                }
            }
        }

        /// <summary>
        /// Carries out one break and returns true when the caller should treat the layout position
        /// as moved. It returns false for an inline leader, for a SOM or explicit target with no
        /// results, for a target that is already the current area or page when pStartNew is false,
        /// and for placements it does not handle. An XML ID that matches nothing throws instead of
        /// returning false.
        /// </summary>
        private bool DoBreak(BreakPlacement pTargetType, LayoutTarget pLayoutTarget, SubForm pBreakOwner, bool pStartNew)
        {
            XFANode target = null;

            // Do no searching if we are resolving an inline leader
            if (pTargetType == BreakPlacement.leader)
            {
                return false;
            }

            if (pLayoutTarget != null)
            {
                var targetId = pLayoutTarget.Target;
                if (pLayoutTarget.IsXMLID)
                {
                    target = _formDOM.RootSubform.FindElementByID(pLayoutTarget.XMLID);
                    if (target == null)
                    {
                        throw new InvalidOperationException();
                    }
                }
                else if (pLayoutTarget.IsSOMExpression)
                {
                    var somExp = new SOMExpression(pLayoutTarget.SOMExpressionPart);
                    var results = CurrentPageSet.FormDOMElement[somExp];
                    if (results.Count() == 0)
                    {
                        return false;
                    }
                    target = results.First() as XFANode;
                }
                else if (pLayoutTarget.IsExplicitAddressing)
                {
                    var somExp = new SOMExpression(pLayoutTarget.ExplicitAddress);
                    var results = CurrentPageSet.FormDOMElement[somExp];
                    if (results.Count() == 0)
                    {
                        return false;
                    }
                    target = results.First() as XFANode;
                }
            }

            if (target != null)
            {
                // Target is same as current scope, continue to next location.
                if (!pStartNew && CurrentContentArea != null && CurrentContentArea.FormDOMElement.TemplateRef == target.TemplateRef)
                {
                    return false;
                }
                if (!pStartNew && CurrentPageArea != null && CurrentPageArea.FormDOMElement.TemplateRef == target.TemplateRef)
                {
                    return false;
                }

                // This path matches the ordered branch in GoToOverflowContentArea, except that
                // pStartNew is passed through on the first lookup instead of true.
                if (_isOrderedOccurrence)
                {
                    // Pages are reused.
                    if (!CurrentPageSet.GoToSpecifiedArea(target.TemplateRef, pStartNew))
                    {
                        var newSet = CurrentPageSet.FormDOMElement.TemplateRef.Clone();
                        CurrentPageSet.FormDOMElement.parent.nodes.insertAfter(newSet, CurrentPageSet.FormDOMElement);
                        FormNodeBuilder.BuildFormChildren(newSet, _formDOM.RootSubform.DataElement as DataGroup, true, true);
                        Form.InitScriptsOnSubTree(newSet);

                        LayoutPageSet newLocationPageSet = LayoutPageSet.CreatePageSet(newSet as PageSet, _nextPageEven);
                        _rootLE.AddPageSet(newLocationPageSet);
                        _currentPageSetIndex = _currentPageSetIndex + 1;
                        if (!CurrentPageSet.GoToSpecifiedArea(target.TemplateRef, true))
                        {
                            // Should never happen
                            throw new InvalidOperationException();
                        }
                    }
                }
                else
                {
                    // New pages are always created when dealing with qualified page sets.
                    if (!CurrentPageSet.GoToSpecifiedArea(target.TemplateRef, pStartNew))
                    {
                        // On the qualified path the set is terminated before the target's owning
                        // page set is cloned. The lookup after the clone still passes pStartNew.
                        var currentPage = CurrentPageArea;
                        int term = (CurrentPageSet as LayoutQualifiedPageSet).TerminateQualifiedPageSet();
                        if (term == 1)
                        {
                            HandleQualfiedPageSetTermination(currentPage);
                        }
                        else if (term == -1)
                        {
                            (CurrentPageSet as LayoutQualifiedPageSet).ForceLastPage();
                        }

                        XFANode copyBase = target.FDEParent;
                        while (copyBase != null && !(copyBase is PageSet))
                        {
                            copyBase = copyBase.FDEParent;
                        }

                        if (copyBase == null)
                        {
                            // Should never happen
                            throw new InvalidOperationException();
                        }

                        var newSet = copyBase.TemplateRef.Clone();
                        copyBase.parent.nodes.insertAfter(newSet, copyBase);
                        FormNodeBuilder.BuildFormChildren(newSet, _formDOM.RootSubform.DataElement as DataGroup, true, true);
                        Form.InitScriptsOnSubTree(newSet);

                        LayoutPageSet newLocationPageSet = LayoutPageSet.CreatePageSet(newSet as PageSet, _nextPageEven);
                        _rootLE.AddPageSet(newLocationPageSet);
                        _currentPageSetIndex = _currentPageSetIndex + 1;

                        if (!CurrentPageSet.GoToSpecifiedArea(target.TemplateRef, pStartNew))
                        {
                            // Should never happen
                            throw new InvalidOperationException();
                        }
                    }
                }

                return true;
            }

            // For a content-area break, the position moves first to the next content area on the
            // same page. Only when there is none does it move to the next page or a new page set.
            // The method returns true even when only the content area changed.
            if (pTargetType == BreakPlacement.contentArea)
            {
                if (!CurrentPageArea.GoToNextContentArea())
                {
                    // The current page binding type isn't normal, so we create
                    // the new page set within the current addressing schema.
                    XFANode layoutLocation = null;
                    // The relevant page set is taken from the subform that owns the break, not
                    // from the content being placed, which differs from the overflow path.
                    PageSet relevantSetTemplate = pBreakOwner.TemplateRef.GetRelevantPageSet();

                    if (!CurrentPageSet.GetSetTemplateHierarchy().Contains(relevantSetTemplate))
                    {
                        layoutLocation = relevantSetTemplate.Clone();
                    }
                    else if (!CurrentPageSet.GoToNextPage())
                    {
                        layoutLocation = CurrentPageSet.FormDOMElement.TemplateRef.Clone();
                    }

                    if (layoutLocation != null)
                    {
                        _formDOM.RootSubform.nodes.append(layoutLocation);
                        FormNodeBuilder.BuildFormChildren(layoutLocation, _formDOM.RootSubform.DataElement as DataGroup, true, true);
                        Form.InitScriptsOnSubTree(layoutLocation);
                        LayoutPageSet newLocationPageSet = LayoutPageSet.CreatePageSet(layoutLocation as PageSet, _nextPageEven);
                        _rootLE.AddPageSet(newLocationPageSet);
                        _currentPageSetIndex = _currentPageSetIndex + 1;
                        if (!CurrentPageSet.GoToFirstPage())
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }

                return true;
            }
            else if (pTargetType == BreakPlacement.pageArea)
            {
                // The current page binding type isn't normal, so we create
                // the new page set within the current addressing schema.
                XFANode layoutLocation = null;
                PageSet relevantSetTemplate = pBreakOwner.TemplateRef.GetRelevantPageSet();

                if (!CurrentPageSet.GetSetTemplateHierarchy().Contains(relevantSetTemplate))
                {
                    layoutLocation = relevantSetTemplate.Clone();
                }
                else if (!CurrentPageSet.GoToNextPage())
                {
                    layoutLocation = CurrentPageSet.FormDOMElement.TemplateRef.Clone();
                }

                if (layoutLocation != null)
                {
                    _formDOM.RootSubform.nodes.append(layoutLocation);
                    FormNodeBuilder.BuildFormChildren(layoutLocation, _formDOM.RootSubform.DataElement as DataGroup, true, true);
                    Form.InitScriptsOnSubTree(layoutLocation);
                    LayoutPageSet newLocationPageSet = LayoutPageSet.CreatePageSet(layoutLocation as PageSet, _nextPageEven);
                    _rootLE.AddPageSet(newLocationPageSet);
                    _currentPageSetIndex = _currentPageSetIndex + 1;
                    if (!CurrentPageSet.GoToFirstPage())
                    {
                        throw new InvalidOperationException();
                    }
                }
                return true;
            }
            else if (!_isOrderedOccurrence && pTargetType == BreakPlacement.pageEven)
            {
                return (CurrentPageSet as LayoutQualifiedPageSet).GoToEvenPage(pStartNew);
            }
            else if (!_isOrderedOccurrence && pTargetType == BreakPlacement.pageOdd)
            {
                return (CurrentPageSet as LayoutQualifiedPageSet).GoToOddPage(pStartNew);
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the parent chain of currentScope in the current (already switched) content area
        /// and copies currentScope's children after splitStart into it. It then climbs the rebuilt
        /// chain to the copy whose form node is pNewContentParent and adds afterSplit there. On
        /// success, the copied children are removed from the old scope. For example, with
        /// splitStart 2 and five children, children 3 and 4 move and 0 to 2 remain.
        /// </summary>
        private bool TrySplitAndAddChild(ref SubformLayoutContent currentScope, LayoutContent afterSplit, bool isNewPage, int splitStart, XFANode pNewContentParent)
        {
            var switchRoot = InitializeContentAreaSwitch(currentScope, true);
            if (TryBuildSplit(currentScope, ref switchRoot, splitStart + 1))
            {
                while (switchRoot.FormDOMElement != pNewContentParent)
                {
                    switchRoot = switchRoot.ImmediateParent as SubformLayoutContent;
                    // The chain ran out before reaching a copy of pNewContentParent, so the
                    // partial copy is abandoned along with everything else placed in this content
                    // area.
                    if (switchRoot == null)
                    {
                        CurrentPageArea.CurrentContentArea.ClearContentArea();
                        return false;
                    }
                }
                if (switchRoot.AddContent(afterSplit))
                {
                    while (splitStart + 1 < currentScope.ChildrenCount)
                    {
                        // Removal always happens at index splitStart + 1, because each removal
                        // shifts the later children down. It stops once only indices up to
                        // splitStart remain.
                        currentScope.RemoveContent(splitStart + 1);
                    }
                    currentScope = switchRoot;
                    return true;
                }
            }
            // Any failure clears the whole current content area and leaves currentScope unchanged,
            // so the caller can roll back to the previous area.
            CurrentPageArea.CurrentContentArea.ClearContentArea();
            return false;
        }

        /// <summary>
        /// This is the unconditional form of TrySplitAndAddChild. ForceBuildSplit and
        /// ForceAddContent cannot refuse, so there is no failure path and no search for a matching
        /// parent. afterSplit goes into the deepest rebuilt subform.
        /// </summary>
        private void ForceSplitAndAddChild(ref SubformLayoutContent currentScope, LayoutContent afterSplit, bool isNewPage, int splitStart)
        {
            var switchRoot = InitializeContentAreaSwitch(currentScope, true);
            ForceBuildSplit(currentScope, ref switchRoot, splitStart + 1);
            switchRoot.ForceAddContent(afterSplit);
            while (splitStart + 1 < currentScope.ChildrenCount)
            {
                currentScope.RemoveContent(splitStart + 1);
            }
            currentScope = switchRoot;
        }

        /// <summary>
        /// Tries to rebuild the section of a subform switched to the next content
        /// area beginning at the splitStart index in its parent.
        /// </summary>

        private bool TryBuildSplit(SubformLayoutContent oldParent, ref SubformLayoutContent newParent, int indexStart)
        {
            // An indexStart of 0 means the whole subform moves, which happens when the caller's
            // split index was -1. In that case the move is refused if the subform cannot split,
            // carries a keep-previous constraint, or its parent's last child carries a keep-next
            // constraint.
            var parent = oldParent.ImmediateParent as SubformLayoutContent;
            if (indexStart == 0)
            {
                if (!oldParent.CanSplit() || oldParent.Keep.previous != AreaConstraint.none || parent != null && (parent.ChildContent[parent.ChildrenCount - 1]).Keep.next != AreaConstraint.none)
                {
                    return false;
                }
            }
            return TryBuildSplitRecur(oldParent, ref newParent, indexStart);
        }

        /// <summary>
        /// Fresh layout elements are created from each moved child's form node instead of reusing
        /// the old ones. Fields and draws are added directly, while subforms and areas are added
        /// and then filled recursively from their first child. Any AddContent refusal aborts the
        /// whole copy with false.
        /// </summary>
        private bool TryBuildSplitRecur(SubformLayoutContent oldParent, ref SubformLayoutContent newParent, int indexStart)
        {
            SubformLayoutContent deepestChild = newParent;
            var currentScopeChildren = oldParent.ChildContent;
            for (int i = indexStart; i < oldParent.ChildContent.Count; ++i)
            {
                if (currentScopeChildren[i] is FieldDrawLayoutContent ||
                    currentScopeChildren[i] is FieldLayoutContent)
                {
                    LayoutContent newContent = currentScopeChildren[i].FormDOMElement.CreateLayoutElement(false) as LayoutContent;
                    if (newContent != null)
                    {
                        if (!newParent.AddContent(newContent))
                        {
                            return false;
                        }
                    }
                }
                else if (currentScopeChildren[i] is SubformLayoutContent ||
                         currentScopeChildren[i] is AreaLayoutContent)
                {
                    SubformLayoutContent newlyAdded = currentScopeChildren[i].FormDOMElement.CreateLayoutElement(false) as SubformLayoutContent;
                    if (newlyAdded != null)
                    {
                        if (!newParent.AddContent(newlyAdded))
                        {
                            return false;
                        }
                        // The just-added subform becomes the deepest child, whatever children
                        // newParent already held.
                        deepestChild = newlyAdded;
                        if (!TryBuildSplitRecur(currentScopeChildren[i] as SubformLayoutContent,
                            ref deepestChild, 0))
                        {
                            return false;
                        }
                    }
                }
            }
            // On return, newParent points at the innermost subform of the last moved subform
            // branch, so later content continues there. For example, moving [field, A[field, B]]
            // leaves newParent at the copy of B. With no subform children, newParent is unchanged.
            newParent = deepestChild;
            return true;
        }

        /// <summary>
        /// Mirrors TryBuildSplitRecur with ForceAddContent, so nothing can refuse and there are no
        /// keep checks. newParent ends at the innermost subform of the last moved branch in the
        /// same way.
        /// </summary>
        private void ForceBuildSplit(SubformLayoutContent oldParent, ref SubformLayoutContent newParent, int indexStart)
        {
            var currentScopeChildren = oldParent.ChildContent;
            var deepestChild = newParent;
            for (int i = indexStart; i < oldParent.ChildContent.Count; ++i)
            {
                if (currentScopeChildren[i] is FieldDrawLayoutContent ||
                    currentScopeChildren[i] is FieldLayoutContent)
                {
                    LayoutContent newContent = currentScopeChildren[i].FormDOMElement.CreateLayoutElement(false) as LayoutContent;
                    if (newContent != null)
                    {
                        newParent.ForceAddContent(newContent);
                    }
                }
                else if (currentScopeChildren[i] is SubformLayoutContent ||
                         currentScopeChildren[i] is AreaLayoutContent)
                {
                    LayoutContent newlyAdded = currentScopeChildren[i].FormDOMElement.CreateLayoutElement(false) as LayoutContent;
                    if (newlyAdded != null)
                    {
                        newParent.ForceAddContent(newlyAdded);
                        deepestChild = newlyAdded as SubformLayoutContent;
                        ForceBuildSplit(currentScopeChildren[i] as SubformLayoutContent,
                            ref deepestChild, 0);
                    }
                }
            }
            newParent = deepestChild;
        }

        /// <summary>
        /// Rebuilt the two subform hierarchies that all split the content of a subform
        /// begin at the same location in each subform in its parent's section. This recursivly
        /// splits all parent nodes until it reaches a node with non-content drawing member.
        /// This may switch the current content area.
        ///
        /// </summary>
        private SubformLayoutContent InitializeContentAreaSwitch(SubformLayoutContent subform, bool pAddLeader)
        {
            // The recursion reaches the root first. A fresh root layout element, created with
            // true, is added as the current content area's root subform, and each lower level is
            // then force-added under the copy of its parent. The innermost copy, matching the
            // subform passed in, is returned. The content area must already have been switched,
            // because the root lands in CurrentContentArea.
            SubformLayoutContent newSub;
            if (subform.IsRoot)
            {
                SubformLayoutContent newRoot = subform.FormDOMElement.CreateLayoutElement(true) as SubformLayoutContent;
                CurrentContentArea.AddRootSubform(newRoot);
                // Each table copy is linked to the part it continues, both at the root and at
                // every lower level.
                if (newRoot is TableSubformLayoutContent)
                {
                    (newRoot as TableSubformLayoutContent).SetPreviousPart(subform as TableSubformLayoutContent);
                }
                return newRoot;
            }
            var topSubformParent = InitializeContentAreaSwitch(subform.ImmediateParent as SubformLayoutContent, pAddLeader);
            newSub = subform.FormDOMElement.CreateLayoutElement(false) as SubformLayoutContent;
            topSubformParent.ForceAddContent(newSub);
            if (newSub is TableSubformLayoutContent)
            {
                (newSub as TableSubformLayoutContent).SetPreviousPart(subform as TableSubformLayoutContent);
            }
            // A leader is added only at non-root levels, and it is added before any other child,
            // so it is first in each new copy. Table copies then get their rows adjusted to
            // include it.
            if (pAddLeader)
            {
                SubformLayoutContent overflowLeaderLC = null;
                PrepareOverflowLeader(newSub, ref overflowLeaderLC);

                if (overflowLeaderLC != null)
                {
                    newSub.ForceAddContent(overflowLeaderLC);
                    if (newSub is TableSubformLayoutContent)
                    {
                        (newSub as TableSubformLayoutContent).AdjustRows();
                    }
                }
            }
            return newSub;
        }

        /// <summary>
        /// Returns the child index after which content can be moved, and the scope that index
        /// belongs to, in splitScope. currentScope is asked first, taking newContent into account.
        /// If it says -1, the ancestors are asked in turn, up to and including the root. If the
        /// root is reached with no index, clearsContentArea is set and splitScope is reset to
        /// currentScope.
        /// </summary>
        private int FindSplitLocation(SubformLayoutContent currentScope, ref SubformLayoutContent splitScope, ref bool clearsContentArea, LayoutContent newContent, bool isNewPage)
        {
            int splitStart = -1;

            // On this early return, splitScope keeps whatever the caller passed in. HandleOverFlow
            // and HandleBreakBefore both pass currentScope for it.
            if ((splitStart = currentScope.FindSplitStart(newContent, isNewPage)) != -1)
            {
                return splitStart;
            }

            if (currentScope.IsRoot)
            {
                clearsContentArea = true;
                return -1;
            }

            splitScope = currentScope.ImmediateParent as SubformLayoutContent;
            // Spec defines root node as the first node that cannot be handled in this way.
            // The second logical case must also be checked due to inconsistency.
            while ((splitStart = splitScope.FindSplitStart(isNewPage)) == -1)
            {
                if (splitScope.IsRoot)
                {
                    break;
                }
                splitScope = splitScope.ImmediateParent as SubformLayoutContent;
            }
            if (splitScope.IsRoot && splitStart == -1)
            {
                // Nothing to split found
                clearsContentArea = true;
                splitScope = currentScope;
                return -1;
            }
            return splitStart;
        }

        private void HandleOverFlow(LayoutContent newContent, ref SubformLayoutContent currentParent)
        {
            // newPage is updated only by the GoToOverflowContentArea calls in this method.
            // FindSplitLocation therefore always receives false here.
            bool newPage = false;
            bool clearedBeforeSplit = false;
            // The parent in effect before any move is kept in oldR, so that the overflow trailer
            // at the end is added to the part left behind and not to its continuation.
            var oldR = currentParent;
            SubformLayoutContent oldScope = currentParent;

            int splitStart = FindSplitLocation(currentParent, ref oldScope, ref clearedBeforeSplit, newContent, newPage);

            // This is the case where the split point is the current parent's last child: every
            // existing child stays and only newContent moves. For example, a parent with three
            // children returning split index 2 takes this branch.
            if (oldScope == currentParent
                && splitStart == oldScope.ChildNodes.Count - 1)
            {
                // Once the content area has already overflowed, no further split is attempted. The
                // position moves, the chain is rebuilt and newContent is forced in.
                if (CurrentContentArea.HasOverflown)
                {
                    GoToOverflowContentArea(currentParent, newContent, ref newPage);
                    currentParent = InitializeContentAreaSwitch(currentParent, true);
                    currentParent.ForceAddContent(newContent);
                }
                else
                {
                    var oldSubform = currentParent;
                    GoToOverflowContentArea(currentParent, newContent, ref newPage);
                    // The first move can be replaced by newContent's own break-before. If
                    // HandleBreakBefore moves it, newContent has already been placed.
                    if (HandleBreakBefore(newContent, ref currentParent))
                    {
                        // do nothing
                    }
                    else if (!TrySplitAndAddChild(ref currentParent, newContent, newPage, splitStart, currentParent.FormDOMElement))
                    {
                        // rollback
                        RollBackToPreviousContentArea();
                        currentParent = oldSubform;
                        currentParent.ForceAddContent(newContent);
                    }
                }
            }
            else
            {
                GoToOverflowContentArea(currentParent, newContent, ref newPage);
                // The split is taken at oldScope, which may be an ancestor. The copy that receives
                // newContent is the rebuilt copy of currentParent, found by matching its form
                // node.
                if (!TrySplitAndAddChild(ref oldScope, newContent, newPage, splitStart, currentParent.FormDOMElement))
                {
                    // A split index of -1 means nothing could be moved, so the position returns to
                    // the previous area and newContent is forced into the current parent.
                    if (splitStart == -1)
                    {
                        RollBackToPreviousContentArea();
                        currentParent.ForceAddContent(newContent);
                    }
                    else
                    {
                        // add content will don't let you add unless there is enough space so this will revert itself
                        GoToOverflowContentArea(currentParent, newContent, ref newPage);
                        if (!TrySplitAndAddChild(ref oldScope, newContent, newPage, splitStart, currentParent.FormDOMElement))
                        {
                            RollBackToPreviousContentArea();
                            ForceSplitAndAddChild(ref oldScope, newContent, newPage, splitStart);
                        }
                        currentParent = oldScope;
                    }
                }
                else
                {
                    currentParent = oldScope;
                }
            }

            // Add a trailer if needed.
            SubformLayoutContent overflowTrailerLC = null;
            // pWillUse is true here because the trailer really is placed, closing oldR after its
            // remaining content.
            PrepareOverflowTrailer(oldR, ref overflowTrailerLC, true);

            if (overflowTrailerLC != null)
            {
                oldR.ForceAddContent(overflowTrailerLC);
            }
        }

        /// <summary>
        /// Builds the complete layout for one form node and its subtree with forced adds, so
        /// nothing is checked for fit. A SubFormSet contributes its children directly to pParent.
        /// If pParent is null, the first subform built becomes the parent. The return value is
        /// pParent's immediate parent when that is a subform, and otherwise pParent itself.
        /// </summary>
        private SubformLayoutContent ForceBuildLayout(SubformLayoutContent pParent, XFANode pChild)
        {
            if (pChild is Draw || pChild is Field)
            {
                FieldDrawLayoutContent fieldDrawLC =
                    pChild.CreateLayoutElement(false) as FieldDrawLayoutContent;
                if (fieldDrawLC != null)
                {
                    pParent.ForceAddContent(fieldDrawLC);
                }
            }

            if (pChild is SubForm || pChild is Area || pChild is ExclusionGroup)
            {
                SubformLayoutContent subformLC =
                    pChild.CreateLayoutElement(false) as SubformLayoutContent;
                if (subformLC != null)
                {
                    foreach (XFANode child in subformLC.FormDOMElement.XFANodes)
                    {
                        ForceBuildLayout(subformLC, child);
                    }

                    // Tables and rows are adjusted only after all of their children exist, because
                    // the adjustment works over the completed child list.
                    if (subformLC.LayoutType == Layout.table)
                    {
                        (subformLC as TableSubformLayoutContent).Adjust();
                    }
                    if (subformLC.LayoutType == Layout.row)
                    {
                        (subformLC as RowSubformLayoutContent).AdjustRows();
                    }
                    if (pParent != null)
                    {
                        pParent.ForceAddContent(subformLC);
                    }
                    else
                    {
                        // For a call with a null parent, nothing has been attached above
                        // subformLC. ImmediateParent is then not a subform, and subformLC itself
                        // is returned, which BuildPositionalSubform relies on.
                        pParent = subformLC;
                    }
                }
            }

            if (pChild is SubFormSet)
            {
                foreach (XFANode child in pChild.XFANodes)
                {
                    pParent = ForceBuildLayout(pParent, child);
                }
            }

            if (pParent.ImmediateParent is SubformLayoutContent)
            {
                return pParent.ImmediateParent as SubformLayoutContent;
            }

            return pParent;
        }

        /// <summary>
        /// Places the slice of pTempSubform between pSplitStartH and pSplitStopH into a new copy
        /// added to pCurrentParent at pStartHeight. Children entirely inside the slice are moved,
        /// and children crossing either edge are cut. It returns false when the subform's remaining
        /// height ended within the slice, removing the emptied original from its parent. It returns
        /// true when more remains, setting pCurrentParent to the new copy.
        /// </summary>
        private bool AddUpperSplit(ref SubformLayoutContent pCurrentParent, SubformLayoutContent pTempSubform, Measurement pSplitStartH, ref Measurement pSplitStopH, Measurement pStartHeight, SubformLayoutContent pLeader)
        {
            SubformLayoutContent newSubform = pTempSubform.FormDOMElement.CreateLayoutElement(false) as SubformLayoutContent;
            // Table copies reuse the original's adjusted column widths, so every piece of the
            // table keeps the same columns.
            if (pTempSubform is TableSubformLayoutContent)
            {
                (newSubform as TableSubformLayoutContent).AdjustedWidths = (pTempSubform as TableSubformLayoutContent).AdjustedWidths;
            }

            newSubform.RelativeY = pStartHeight;
            newSubform.RelativeX = pTempSubform.RelativeX;
            // Only a non-flowed copy records the split range on itself.
            if (!newSubform.IsFlowed)
            {
                newSubform.SetSplit(pSplitStartH, pSplitStopH);
            }

            pCurrentParent.ForceAddContent(newSubform, true);

            Measurement space = 0;

            if (pLeader != null)
            {
                newSubform.ForceAddContent(pLeader);
                // The leader's height offsets every moved child. For example, a child at Y=300
                // with a split start of 200 and a 20-high leader lands at Y=120.
                space = pLeader.RotatedH;
                // Table copies have their rows adjusted after the leader is added.
                if (newSubform is TableSubformLayoutContent)
                {
                    (newSubform as TableSubformLayoutContent).AdjustRows();
                }
            }

            // The loop iterates over a ToList snapshot because children are removed from
            // pTempSubform inside the loop.
            foreach (LayoutElement child in pTempSubform.ChildNodes.Select(x => x).ToList())
            {
                if (child is LayoutContent)
                {
                    LayoutContent childAsContent = child as LayoutContent;
                    // This is a child wholly inside the slice. For example, with a slice from 200
                    // to 500, a child at Y 250 with height 100 ends at 350, within 500, so it
                    // moves across unchanged apart from the Y offset.
                    if (childAsContent.RelativeY >= pSplitStartH
                        && childAsContent.RelativeY + childAsContent.RotatedH <= pSplitStopH)
                    {
                        childAsContent.RelativeY = childAsContent.RelativeY - pSplitStartH + space;
                        newSubform.ForceAddContent(childAsContent, true);
                        pTempSubform.RemoveContent(childAsContent);
                    }
                    else if ((childAsContent.RelativeY < pSplitStopH && childAsContent.RelativeY + childAsContent.RotatedH > pSplitStopH)
                        || (childAsContent.RelativeY < pSplitStartH && childAsContent.RelativeY + childAsContent.RotatedH > pSplitStartH))
                    {
                        // For a child crossing an edge, newStartH is how much of it was already
                        // shown above the slice. For example, with a slice from 200 to 500, a
                        // child at Y 150 with height 100 gets 50, and one at Y 450 gets 0.
                        Measurement newStartH = childAsContent.RelativeY > pSplitStartH ? 0 : (pSplitStartH - childAsContent.RelativeY);
                        Measurement newStopH;
                        // When the slice ends at the subform's full height, this is the last
                        // piece, so the crossing child's full height is used.
                        if (pSplitStopH == pTempSubform.RotatedH)
                        {
                            newStopH = childAsContent.RotatedH;
                        }
                        else
                        {
                            // For example, with a stop of 500, a child at Y 450 with height 100
                            // ends at 550, past the stop, so it is cut at 50. A child at Y 150
                            // with height 100 ends at 250, so it keeps its full height of 100.
                            newStopH = (childAsContent.RelativeY + childAsContent.RotatedH > pSplitStopH) ? pSplitStopH - childAsContent.RelativeY : childAsContent.RotatedH;
                        }

                        if (childAsContent is SubformLayoutContent)
                        {
                            SubformLayoutContent pperLeaderLC = null;
                            SubformLayoutContent upperTrailerLC = null;
                            // A leader for the inner piece is built only when the new copy is
                            // flowed, and it is passed into the recursive call so the inner copy
                            // starts with it.
                            if (newSubform.IsFlowed)
                            {
                                PrepareOverflowLeader(childAsContent as SubformLayoutContent, ref pperLeaderLC);
                                PrepareOverflowTrailer(childAsContent as SubformLayoutContent, ref upperTrailerLC, true);
                            }

                            Measurement startY = 0;
                            if (childAsContent.RelativeY > pSplitStartH)
                            {
                                startY = (childAsContent.RelativeY - pSplitStartH) + space;
                            }
                            // The recursive call replaces newSubform with the inner copy through
                            // the ref. When it returns true, stepping to that copy's Parent
                            // restores newSubform to the outer copy, so later children still go
                            // into it.
                            if (AddUpperSplit(ref newSubform, childAsContent as SubformLayoutContent, newStartH, ref newStopH, startY, pperLeaderLC))
                            {
                                newSubform = newSubform.Parent as SubformLayoutContent;
                            }
                        }
                        else
                        {
                            LayoutContent newContent = childAsContent.FormDOMElement.CreateLayoutElement(false) as LayoutContent;
                            newContent.RelativeX = childAsContent.RelativeX;
                            // A field or draw that starts above the split start is placed at the
                            // top of the piece. Its slice is then set from newStartH to newStopH.
                            newContent.RelativeY = childAsContent.RelativeY >= pSplitStartH ? (childAsContent.RelativeY - pSplitStartH) : 0;
                            newContent.SetSplit(newStartH, newStopH);
                            newSubform.AddSplitContent(newContent, true);
                            // The original is removed only when this slice reaches its full
                            // height. Otherwise it stays, so the next pass can place its lower
                            // part.
                            if (newStopH == childAsContent.RotatedH)
                            {
                                pTempSubform.RemoveContent(childAsContent);
                            }
                        }
                    }
                }
            }

            // If the original now fits within the stop, the slicing is finished, and the original
            // is detached because all of its content lives in pieces.
            if (pTempSubform.RotatedH <= pSplitStopH)
            {
                if (pTempSubform.ImmediateParent is SubformLayoutContent)
                {
                    (pTempSubform.ImmediateParent as SubformLayoutContent).RemoveContent(pTempSubform);
                }
                return false;
            }

            pCurrentParent = newSubform;

            return true;
        }

        /// <summary>
        /// Builds the full layout of the subform's overflow leader with forced adds, or sets the
        /// result to null when the subform has none. The leader is built fresh on each call.
        /// </summary>
        private void PrepareOverflowLeader(SubformLayoutContent pSubform, ref SubformLayoutContent overflowLeaderLC)
        {
            XFANode overflowLeader = pSubform.OverflowLeader;
            if (overflowLeader != null)
            {
                overflowLeaderLC = overflowLeader.CreateLayoutElement(false) as SubformLayoutContent;
                if (overflowLeaderLC != null)
                {
                    foreach (XFANode child in overflowLeaderLC.FormDOMElement.XFANodes)
                    {
                        ForceBuildLayout(overflowLeaderLC, child);
                    }
                }
            }
            else
            {
                overflowLeaderLC = null;
            }
        }

        /// <summary>
        /// Works like PrepareOverflowLeader for the trailer. When the caller only measures the
        /// trailer, pWillUse false also calls MarkOverflowTrailerUnused on the subform.
        /// </summary>
        private void PrepareOverflowTrailer(SubformLayoutContent pSubform, ref SubformLayoutContent overflowTrailerLC, bool pWillUse)
        {
            XFANode overflowTrailer = pSubform.OverflowTrailer;
            if (overflowTrailer != null)
            {
                overflowTrailerLC = overflowTrailer.CreateLayoutElement(false) as SubformLayoutContent;
                if (overflowTrailerLC != null)
                {
                    foreach (XFANode child in overflowTrailerLC.FormDOMElement.XFANodes)
                    {
                        ForceBuildLayout(overflowTrailerLC, child);
                    }
                }
                if (!pWillUse)
                {
                    pSubform.MarkOverflowTrailerUnused();
                }
            }
            else
            {
                overflowTrailerLC = null;
            }
        }

        /// <summary>
        /// Positional and table subforms are built completely in advance and then placed whole if
        /// they fit. Otherwise they are cut into height slices across content areas. It returns
        /// false when the content can't be placed or split, leaving it for HandleOverFlow. On true,
        /// pCurrentParent becomes the last placed piece. pApplyGrandparentTrailer reports whether
        /// the pieces were cut short to leave room for the parent's trailer.
        /// </summary>
        private bool BuildPositionalSubform(SubformLayoutContent pNewContent, ref SubformLayoutContent pCurrentParent, out bool pApplyGrandparentTrailer)
        {
            SubformLayoutContent newPositional = ForceBuildLayout(null, pNewContent.FormDOMElement);
            SubformLayoutContent oldParentForGrandparent = null;
            pApplyGrandparentTrailer = false;
            SubformLayoutContent grandparentTrailer = null;
            if (pCurrentParent.AddContent(newPositional))
            {
                bool applyGrandparentTrailer = false;
                PrepareOverflowTrailer(pCurrentParent, ref grandparentTrailer, false);
                // The subform fits but would push out the parent's trailer, so if it can split, it
                // is taken back out and split with room kept for that trailer.
                if (grandparentTrailer != null && !pCurrentParent.TestAddTrailer(grandparentTrailer)
                    && newPositional.CanSplit())
                {
                    applyGrandparentTrailer = true;
                    pApplyGrandparentTrailer = true;
                    oldParentForGrandparent = pCurrentParent;
                    pCurrentParent.RemoveContent(newPositional);
                    pCurrentParent.ResizeHierarchy();
                }

                if (!applyGrandparentTrailer)
                {
                    pCurrentParent = newPositional;
                    return true;
                }
            }

            // A whole subform that doesn't fit can be sliced only if both it and its parent allow
            // splitting.
            if (!pCurrentParent.CanSplit() || !pNewContent.CanSplit())
            {
                return false;
            }

            SubformLayoutContent currentOverflowLeaderLC = null;
            SubformLayoutContent currentOverflowTrailerLC = null;
            if (pCurrentParent.IsFlowed)
            {
                PrepareOverflowTrailer(newPositional, ref currentOverflowTrailerLC, true);
            }
            if (pApplyGrandparentTrailer)
            {
                PrepareOverflowTrailer(oldParentForGrandparent, ref grandparentTrailer, true);
            }

            // The first slice height is the content area height minus the root subform's current
            // height, minus any trailers that must follow. For example, with an area of 1000, a
            // root of 700 and a trailer of 50, the slice is 250 before GetValidSplit adjusts it.
            Measurement curH = CurrentContentArea.AbsoluteH - (CurrentContentArea.ChildNodes[0] as SubformLayoutContent).RotatedH;
            Measurement currentStart = 0;
            if (currentOverflowTrailerLC != null)
            {
                curH = curH - currentOverflowTrailerLC.RotatedH;
            }
            if (grandparentTrailer != null)
            {
                curH = curH - grandparentTrailer.RotatedH;
            }
            curH = newPositional.GetValidSplit(curH);
            // If no valid break remains in the space left, nothing is placed and the
            // grandparent-trailer flag is cleared, so the caller treats the content as ordinary
            // overflow.
            if (curH <= 0)
            {
                pApplyGrandparentTrailer = false;
                return false;
            }

            bool continueSplitting = true;
            Measurement currentStartY = newPositional.RelativeY;
            while (continueSplitting)
            {
                continueSplitting = AddUpperSplit(ref pCurrentParent, newPositional, currentStart, ref curH, currentStartY, currentOverflowLeaderLC);
                if (continueSplitting)
                {
                    // The parent's trailer goes into the piece's parent, which is the copy of the
                    // original current parent, and the subform's own trailer goes into the piece.
                    // Table holders get their rows adjusted after each addition.
                    if (grandparentTrailer != null)
                    {
                        SubformLayoutContent greatGrandParent = pCurrentParent.Parent as SubformLayoutContent;
                        greatGrandParent.ForceAddContent(grandparentTrailer);
                        if (greatGrandParent is TableSubformLayoutContent)
                        {
                            (greatGrandParent as TableSubformLayoutContent).AdjustRows();
                        }
                    }

                    if (currentOverflowTrailerLC != null)
                    {
                        pCurrentParent.ForceAddContent(currentOverflowTrailerLC);
                        if (pCurrentParent is TableSubformLayoutContent)
                        {
                            (pCurrentParent as TableSubformLayoutContent).AdjustRows();
                        }
                    }

                    pCurrentParent = pCurrentParent.Parent as SubformLayoutContent;

                    bool newPage = false;
                    GoToOverflowContentArea(pCurrentParent, pNewContent, ref newPage);

                    pCurrentParent = InitializeContentAreaSwitch(pCurrentParent, true);

                    // The next slice starts where the last one ended and grows by the new area's
                    // free height. For example, with a previous end of 250, a new area of 1000 and
                    // a root already 100 high, it runs from 250 to 1150 before leader and trailer
                    // heights are taken off.
                    currentStart = curH;
                    curH = currentStart + CurrentContentArea.AbsoluteH - (CurrentContentArea.ChildNodes[0] as SubformLayoutContent).RotatedH;
                    currentStartY = (CurrentContentArea.ChildNodes[0] as SubformLayoutContent).RotatedH;

                    if (pCurrentParent.IsFlowed)
                    {
                        PrepareOverflowLeader(newPositional, ref currentOverflowLeaderLC);
                        PrepareOverflowTrailer(newPositional, ref currentOverflowTrailerLC, true);
                        if (pApplyGrandparentTrailer)
                        {
                            PrepareOverflowTrailer(oldParentForGrandparent, ref grandparentTrailer, true);
                        }
                    }
                    if (currentOverflowLeaderLC != null)
                    {
                        curH = curH - currentOverflowLeaderLC.RotatedH;
                    }
                    if (currentOverflowTrailerLC != null)
                    {
                        curH = curH - currentOverflowTrailerLC.RotatedH;
                    }
                    if (grandparentTrailer != null)
                    {
                        curH = curH - grandparentTrailer.RotatedH;
                    }
                    curH = newPositional.GetValidSplit(curH);
                    // When the valid split would make no progress, the whole remaining height is
                    // taken, so the next slice holds the rest of the subform.
                    if (curH <= currentStart)
                    {
                        curH = newPositional.RotatedH;
                    }
                }
            }
            // The last AddUpperSplit call returned false without changing pCurrentParent, so the
            // final piece is its last child, and that piece becomes the scope returned to
            // BuildSubform.
            pCurrentParent = pCurrentParent.ChildNodes[pCurrentParent.ChildrenCount - 1] as SubformLayoutContent;
            return true;
        }

        /// <summary>
        /// Returns true if this scope or any ancestor below the root uses positional layout.
        /// HandleBreakBefore uses it to ignore breaks inside such subtrees.
        /// </summary>
        private bool InPositionalSubTree(SubformLayoutContent pCurrentParent)
        {
            SubformLayoutContent subTreePath = pCurrentParent;
            while (subTreePath != null)
            {
                if (subTreePath.LayoutType == Layout.position && !subTreePath.IsRoot)
                {
                    return true;
                }
                subTreePath = subTreePath.ImmediateParent as SubformLayoutContent;
            }
            return false;
        }

        private bool HandleBreakBefore(LayoutContent newNode, ref SubformLayoutContent currentParent)
        {
            SubForm newNodeAsSubform = newNode.FormDOMElement as SubForm;
            // The content area is captured before DoBreak, so the code can tell afterwards whether
            // the break moved to another page.
            var priorContentArea = CurrentContentArea;

            if (newNodeAsSubform == null)
            {
                return false;
            }

            bool startNew;
            BreakPlacement targetType;
            LayoutTarget layoutTarget;
            // A break-before element takes precedence over a generic break, and only the generic
            // break's before settings are read from it.
            if (newNodeAsSubform.BreakBefore != null)
            {
                startNew = newNodeAsSubform.BreakBefore.startNew == StartNew._1;
                targetType = newNodeAsSubform.BreakBefore.targetType;
                layoutTarget = newNodeAsSubform.BreakBefore.LayoutTarget;
            }
            else if (newNodeAsSubform.Break != null)
            {
                startNew = newNodeAsSubform.Break.startNew == StartNew._1;
                targetType = newNodeAsSubform.Break.before;
                layoutTarget = newNodeAsSubform.Break.BeforeLayoutTarget;
            }
            else
            {
                return false;
            }

            if (!InPositionalSubTree(currentParent) && DoBreak(targetType,
                layoutTarget, newNodeAsSubform, startNew))
            {
                bool newPage = false;
                // Content areas whose immediate parents differ lie on different pages. For
                // example, a break to the next content area on the same page leaves newPage false.
                if (CurrentContentArea.ImmediateParent != priorContentArea.ImmediateParent)
                {
                    newPage = true;
                }

                bool clearsContentArea = false;
                // currentParent serves both as the scope to search and as the split-scope output,
                // so it ends up at the scope FindSplitLocation chose. newNode and the content
                // after the split index are then forced into the new location.
                int splitIndex = FindSplitLocation(currentParent, ref currentParent, ref clearsContentArea, newNode, newPage);
                ForceSplitAndAddChild(ref currentParent, newNode, false, splitIndex);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies a subform's break-after once its content has been built. If DoBreak moves the
        /// position, the parent chain is rebuilt in the new area, so the next sibling continues
        /// there. Unlike break-before, positional subtrees are not excluded.
        /// </summary>
        private void HandleBreakAfter(LayoutContent newNode, ref SubformLayoutContent currentParent)
        {
            SubForm newNodeAsSubform = newNode.FormDOMElement as SubForm;
            if (newNodeAsSubform == null)
            {
                return;
            }

            bool startNew;
            BreakPlacement targetType;
            LayoutTarget layoutTarget;
            if (newNodeAsSubform.BreakAfter != null)
            {
                startNew = newNodeAsSubform.BreakAfter.startNew == StartNew._1;
                targetType = newNodeAsSubform.BreakAfter.targetType;
                layoutTarget = newNodeAsSubform.BreakAfter.LayoutTarget;
            }
            else if (newNodeAsSubform.Break != null)
            {
                startNew = newNodeAsSubform.Break.startNew == StartNew._1;
                targetType = newNodeAsSubform.Break.after;
                layoutTarget = newNodeAsSubform.Break.AfterLayoutTarget;
            }
            else
            {
                return;
            }

            if (DoBreak(targetType,
                layoutTarget, newNodeAsSubform, startNew))
            {
                currentParent = InitializeContentAreaSwitch(currentParent, true);
            }
        }

        /// <summary>
        /// Cuts one field or draw into vertical slices across content areas. Each slice is a fresh
        /// layout element with SetSplit(start, end), force-added to the current parent. After each
        /// slice that is not the last, the position moves to the overflow area and the parent chain
        /// is rebuilt. The loop stops when a slice ends exactly at the content's full height, and
        /// the method always returns true.
        /// </summary>
        private bool HandleTextSplit(LayoutContent pNewContent, ref SubformLayoutContent pCurrentParent)
        {
            Measurement curH = CurrentContentArea.AbsoluteH - (CurrentContentArea.ChildNodes[0] as SubformLayoutContent).AbsoluteH;
            Measurement currentStart = 0;
            // The first slice end is worked out from the parent's current height, the position the
            // content would take in the parent, and the free height left in the content area.
            Measurement currentEnd = pCurrentParent.CurrentH - pCurrentParent.GetLayoutLocationH(pNewContent) + curH;

            while (true)
            {
                LayoutContent newToAdd = pNewContent.FormDOMElement.CreateLayoutElement(false) as LayoutContent;
                currentEnd = newToAdd.GetValidSplit(currentEnd);
                if (currentEnd <= currentStart)
                {
                    // When GetValidSplit would make no progress, the slice is one full area
                    // height, capped at the content's height. For example, with a start of 600, an
                    // area of 1000 and content 1200 high, 1600 exceeds 1200, so the end becomes
                    // 1200.
                    currentEnd = currentStart + CurrentContentArea.AbsoluteH > pNewContent.AbsoluteH ? pNewContent.AbsoluteH : currentStart + CurrentContentArea.AbsoluteH;
                }
                newToAdd.SetSplit(currentStart, currentEnd);
                pCurrentParent.ForceAddContent(newToAdd);
                if (currentEnd == pNewContent.AbsoluteH)
                {
                    break;
                }
                else
                {
                    bool newPage = false;
                    GoToOverflowContentArea(pCurrentParent, pNewContent, ref newPage);
                    pCurrentParent = InitializeContentAreaSwitch(pCurrentParent, true);

                    currentStart = currentEnd;
                    // After the first slice, each window is one full content area height long.
                    currentEnd = currentEnd + CurrentContentArea.AbsoluteH;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs after content has been added successfully. It checks that the parent's overflow
        /// trailer would still fit. If not, the content is removed and sent through HandleOverFlow,
        /// which may move currentParent, and false is returned.
        /// </summary>
        private bool TestFitTrailer(ref SubformLayoutContent pCurrentParent, LayoutContent pNewContent)
        {
            SubformLayoutContent grandparentTrailer = null;
            PrepareOverflowTrailer(pCurrentParent, ref grandparentTrailer, false);
            if (grandparentTrailer != null && !pCurrentParent.TestAddTrailer(grandparentTrailer))
            {
                pCurrentParent.RemoveContent(pNewContent);
                this.HandleOverFlow(pNewContent, ref pCurrentParent);
                return false;
            }
            return true;
        }

        /// <summary>
        /// This is the main layout loop over one subform's form children. Each child is added to
        /// the current scope, and overflow, splitting, breaks and recursion may move that scope to
        /// a copy in a later content area. The returned scope can therefore differ from the one
        /// passed in. Callers step to its ImmediateParent to continue at their own level.
        /// </summary>
        private SubformLayoutContent BuildSubform(SubformLayoutContent parent)
        {
            SubformLayoutContent currentParent = parent;
            int max = currentParent.FormDOMElement.ChildrenCount;

            var currentScopeChildren = currentParent.FormDOMElement.XFANodes;
            for (int i = 0; i < max; ++i)
            {
                if (currentScopeChildren[i] is Draw || currentScopeChildren[i] is Field)
                {
                    FieldDrawLayoutContent newContent = currentScopeChildren[i].CreateLayoutElement(false) as FieldDrawLayoutContent;
                    if (newContent != null)
                    {
                        if (!currentParent.AddContent(newContent))
                        {
                            // A field or draw that doesn't fit is sliced across areas when both it
                            // and its parent can split. Otherwise it goes to overflow whole.
                            if (currentParent.CanSplit() && newContent.CanSplit())
                            {
                                if (!HandleTextSplit(newContent, ref currentParent))
                                {
                                    HandleOverFlow(newContent, ref currentParent);
                                }
                            }
                            else
                            {
                                HandleOverFlow(newContent, ref currentParent);
                            }
                        }
                        else
                        {
                            TestFitTrailer(ref currentParent, newContent);
                        }
                    }
                }
                else if (currentScopeChildren[i] is ExclusionGroup)
                {
                    SubformLayoutContent newContent = currentScopeChildren[i].CreateLayoutElement(false) as SubformLayoutContent;
                    if (newContent != null)
                    {
                        // HasOverflowed is checked first, so nothing more is added directly to a
                        // parent that has already overflowed.
                        if (currentParent.HasOverflowed || !currentParent.AddContent(newContent))
                        {
                            HandleOverFlow(newContent, ref currentParent);
                        }
                        else
                        {
                            TestFitTrailer(ref currentParent, newContent);
                        }
                        // The group is built into the scope it ended up in. Stepping to the
                        // result's parent resumes at this level, possibly in a later content
                        // area's copy of the parent.
                        currentParent = BuildSubform(newContent);
                        currentParent = currentParent.ImmediateParent as SubformLayoutContent;
                    }
                }
                else if (currentScopeChildren[i] is SubForm || currentScopeChildren[i] is Area)
                {
                    SubformLayoutContent newContent = currentScopeChildren[i].CreateLayoutElement(false) as SubformLayoutContent;
                    if (newContent != null)
                    {
                        bool addedToPositional = false;
                        if (!HandleBreakBefore(newContent, ref currentParent))
                        {
                            // Positional and table subforms are built fully ahead by
                            // BuildPositionalSubform. On success, addedToPositional skips the
                            // recursive BuildSubform below. When no grandparent trailer was
                            // applied, the parent's trailer fit is tested at the parent level, and
                            // the positional scope is then restored.
                            if (newContent.LayoutType == Layout.position || newContent.LayoutType == Layout.table)
                            {
                                bool applyGrandParentTrailer;
                                if (!(addedToPositional = BuildPositionalSubform(newContent, ref currentParent, out applyGrandParentTrailer)))
                                {
                                    HandleOverFlow(newContent, ref currentParent);
                                }
                                else if (!applyGrandParentTrailer)
                                {
                                    SubformLayoutContent positionalParent = currentParent;
                                    currentParent = currentParent.ImmediateParent as SubformLayoutContent;
                                    TestFitTrailer(ref currentParent, positionalParent);
                                    currentParent = positionalParent;
                                }
                            }
                            else
                            {
                                if (currentParent.HasOverflowed || !currentParent.AddContent(newContent))
                                {
                                    HandleOverFlow(newContent, ref currentParent);
                                }
                                else
                                {
                                    TestFitTrailer(ref currentParent, newContent);
                                }
                            }
                        }
                        // This also runs after a break-before placed newContent, so its children
                        // are then built in the new location.
                        if (!addedToPositional)
                        {
                            currentParent = BuildSubform(newContent);

                            if (currentParent.LayoutType == Layout.table)
                            {
                                (currentParent as TableSubformLayoutContent).Adjust();
                            }
                            if (currentParent.LayoutType == Layout.row)
                            {
                                (currentParent as RowSubformLayoutContent).AdjustRows();
                            }
                        }
                        // The break-after is handled before stepping out, so a page or area change
                        // it causes carries the rebuilt parent chain with it.
                        HandleBreakAfter(newContent, ref currentParent);
                        currentParent = currentParent.ImmediateParent as SubformLayoutContent;
                    }
                }
                else if (currentScopeChildren[i] is SubFormSet)
                {
                    currentParent = BuildSubformSet(currentParent, currentScopeChildren[i]);
                }
            }

            return currentParent;
        }

        /// <summary>
        /// Lays out a subform set's members into the enclosing scope as if they were direct
        /// children. Subforms and areas go through the same break-before, add, overflow, recursion
        /// and break-after steps as in BuildSubform, without positional handling. Nested sets
        /// recurse, and the possibly moved scope is returned.
        /// </summary>
        private SubformLayoutContent BuildSubformSet(SubformLayoutContent parent, XFANode subformSet)
        {
            SubformLayoutContent currentParent = parent;

            foreach (XFANode child in subformSet.XFANodes)
            {
                if (child is SubForm || child is Area)
                {
                    SubformLayoutContent newContent = child.CreateLayoutElement(false) as SubformLayoutContent;
                    if (newContent != null)
                    {
                        if (!HandleBreakBefore(newContent, ref currentParent))
                        {
                            if (currentParent.HasOverflowed || !currentParent.AddContent(newContent))
                            {
                                HandleOverFlow(newContent, ref currentParent);
                            }
                            else
                            {
                                TestFitTrailer(ref currentParent, newContent);
                            }
                        }
                        currentParent = BuildSubform(newContent);
                        if (currentParent.LayoutType == Layout.table)
                        {
                            (currentParent as TableSubformLayoutContent).Adjust();
                        }
                        if (currentParent.LayoutType == Layout.row)
                        {
                            (currentParent as RowSubformLayoutContent).AdjustRows();
                        }
                        HandleBreakAfter(newContent, ref currentParent);
                        currentParent = currentParent.ImmediateParent as SubformLayoutContent;
                    }
                }
                else if (child is SubFormSet)
                {
                    currentParent = BuildSubformSet(currentParent, child);
                }
            }

            return currentParent;
        }

        internal void Build()
        {
            SubForm contentForm = _formDOM.RootSubform;
            // The first direct child subform that is hidden or invisible is used only as a
            // fallback source of the opening break-before.
            SubForm masterPage = contentForm.DirectChildren.FirstOrDefault(
                c => c is SubForm
                && (((SubForm)c).presence == Presence.hidden
                || ((SubForm)c).presence == Presence.invisible)) as SubForm;

            XFATreeNode layoutContainer = _formDOM.FindFirstPageSet();

            // Layout supports only a PageSet as the first page container.
            if (!(layoutContainer is PageSet))
            {
                throw new NotImplementedException();
            }

            if ((layoutContainer as PageSet).relation == DOMHierarchy.Relation.orderedOccurrence)
            {
                _isOrderedOccurrence = true;
            }
            else
            {
                _isOrderedOccurrence = false;
            }

            LayoutPageSet firstSet = LayoutPageSet.CreatePageSet(layoutContainer as PageSet, _nextPageEven);
            _rootLE.AddPageSet(firstSet);
            _currentPageSetIndex = 0;

            bool doBreakResult = false;
            // The opening break is taken from the root's break-before, then the root's generic
            // break, then the hidden child's break-before, then its generic break. Only the first
            // one present is applied.
            if (contentForm.BreakBefore != null)
            {
                doBreakResult = DoBreak(contentForm.BreakBefore.targetType, contentForm.BreakBefore.LayoutTarget, contentForm, contentForm.BreakBefore.startNew == StartNew._1);
            }
            else if (contentForm.Break != null)
            {
                doBreakResult = DoBreak(contentForm.Break.before, contentForm.Break.BeforeLayoutTarget, contentForm, contentForm.Break.startNew == StartNew._1);
            }
            else if (masterPage != null && masterPage.BreakBefore != null)
            {
                doBreakResult = DoBreak(masterPage.BreakBefore.targetType, masterPage.BreakBefore.LayoutTarget, masterPage, masterPage.BreakBefore.startNew == StartNew._1);
            }
            else if (masterPage != null && masterPage.Break != null)
            {
                doBreakResult = DoBreak(masterPage.Break.before, masterPage.Break.BeforeLayoutTarget, masterPage, masterPage.Break.startNew == StartNew._1);
            }

            // When no break placed the position, layout starts on the first page at its first
            // child.
            if (!doBreakResult)
            {
                CurrentPageSet.GoToFirstPage();
                CurrentPageArea.GoToFirstChild();
            }

            // The root layout copy goes into whatever content area the break or the first-page
            // step selected, and the whole tree is built beneath it.
            var copyRoot = _formDOM.RootSubform.CreateLayoutElement(true) as SubformLayoutContent;
            CurrentContentArea.AddRootSubform(copyRoot);

            contentForm.ResetOverflow();
            BuildSubform(copyRoot);
            // Ordered-occurrence layouts finish by filling in blank pages. Qualified ones are
            // terminated the same way as during breaks, with the last page captured first.
            if (_isOrderedOccurrence && CurrentPageSet is LayoutOrderedOccurrencePageSet)
            {
                (CurrentPageSet as LayoutOrderedOccurrencePageSet).FillInBlankPages();
            }
            else if (CurrentPageSet is LayoutQualifiedPageSet)
            {
                var currentPage = CurrentPageArea;
                int term = (CurrentPageSet as LayoutQualifiedPageSet).TerminateQualifiedPageSet();
                if (term == 1)
                {
                    HandleQualfiedPageSetTermination(currentPage);
                }
                else if (term == -1)
                {
                    (CurrentPageSet as LayoutQualifiedPageSet).ForceLastPage();
                }
            }
        }

        /// <summary>
        /// Re-lays out the content a page held, starting from the first leaf of the first content
        /// area in its use order and ending at the last leaf of the last one used. For example,
        /// with an order of [2, 0, 1] the range runs from area 2 to area 1, and with [1] it runs
        /// within area 1. An empty order does nothing, and the result is always false.
        /// </summary>
        private bool HandleQualfiedPageSetTermination(LayoutPageArea pPageToCopy)
        {
            IReadOnlyList<int> useOrder = pPageToCopy.ContentAreaUseOrder;
            int startIndex = -1;
            int endIndex = -1;

            if (useOrder.Count <= 0)
            {
                return false;
            }

            if (useOrder.Count == 1)
            {
                startIndex = useOrder[0];
            }
            else
            {
                startIndex = useOrder[0];
                endIndex = useOrder[useOrder.Count - 1];
            }

            var layoutStart = pPageToCopy.ContentAreas[startIndex].GetFirstLeafNode();
            var layoutEnd = endIndex == -1
                ? pPageToCopy.ContentAreas[startIndex].GetLastLeafNode()
                : pPageToCopy.ContentAreas[endIndex].GetLastLeafNode();

            BuildSubsection(layoutStart, layoutEnd);

            return false;
        }

        private void BuildSubsection(LayoutElement pStartNode, LayoutElement pEndNode)
        {
            // The path from the start leaf up through its subform and area ancestors is collected
            // outermost first. The inner overload follows it to the start leaf.
            XFANode parent = pStartNode.FormDOMElement;
            var tracebackNodes = new LinkedList<XFANode>();
            tracebackNodes.AddFirst(parent);

            while ((parent = parent.FDEParent) != null
                && (parent is SubForm || parent is Area))
            {
                tracebackNodes.AddFirst(parent);
            }

            var copyRoot = _formDOM.RootSubform.CreateLayoutElement(true) as SubformLayoutContent;
            CurrentContentArea.AddRootSubform(copyRoot);
            try
            {
                // The outermost path entry is skipped, and the build starts under copyRoot from
                // the second entry.
                BuildSubsection(copyRoot, tracebackNodes.First.Next, pEndNode);
                (CurrentPageSet as LayoutQualifiedPageSet).CleanUpExitPageSwitch();
            }
            catch (InvalidOperationException)
            {
                CurrentPageSet.RollBackToPreviousPage();
                CurrentPageSet.RollBackToPreviousPage();
                (CurrentPageSet as LayoutQualifiedPageSet).ForceLastPage();
            }
        }

        /// <summary>
        /// Rebuilds form content from the node the path points at up to and including pEndNode,
        /// under parent. Overflow is allowed only within the same page, and a page change throws.
        /// Reaching pEndNode returns null, which every level passes straight up to stop the whole
        /// build.
        /// </summary>
        private SubformLayoutContent BuildSubsection(SubformLayoutContent parent, LinkedListNode<XFANode> current, LayoutElement pEndNode)
        {
            SubformLayoutContent currentParent = parent;
            int max = currentParent.FormDOMElement.ChildrenCount;
            var currentScopeChildren = currentParent.FormDOMElement.XFANodes;

            int index = 0;
            // A path node found among this parent's children sets the start index, and the path
            // advances for the next level down. If the node is not found, the build starts at the
            // first child and the path is dropped.
            if (current != null)
            {
                if ((index = parent.FormDOMElement.IndexOf(current.Value)) == -1)
                {
                    index = 0;
                    current = null;
                }
                else if (current.Next != null)
                {
                    current = current.Next;
                }
                else
                {
                    current = null;
                }
            }

            for (int i = index; i < max; ++i)
            {
                if (currentScopeChildren[i] is Draw || currentScopeChildren[i] is Field)
                {
                    FieldDrawLayoutContent newContent = currentScopeChildren[i].CreateLayoutElement(false) as FieldDrawLayoutContent;
                    if (newContent != null)
                    {
                        if (!currentParent.AddContent(newContent))
                        {
                            var original = this.CurrentPageArea;
                            HandleOverFlow(newContent, ref currentParent);
                            if (original != this.CurrentPageArea)
                            {
                                throw new InvalidOperationException();
                            }
                        }

                        // The end check comes after the add, so pEndNode itself is included in the
                        // rebuilt range.
                        if (currentScopeChildren[i] == pEndNode.FormDOMElement)
                        {
                            //Reached the end of the subset
                            return null;
                        }
                    }
                }
                else if (currentScopeChildren[i] is ExclusionGroup)
                {
                    SubformLayoutContent newContent = currentScopeChildren[i].CreateLayoutElement(false) as SubformLayoutContent;
                    if (newContent != null)
                    {
                        if (currentParent.HasOverflowed || !currentParent.AddContent(newContent))
                        {
                            var original = this.CurrentPageArea;
                            HandleOverFlow(newContent, ref currentParent);
                            if (original != this.CurrentPageArea)
                            {
                                throw new InvalidOperationException();
                            }
                        }

                        if (currentScopeChildren[i] == pEndNode.FormDOMElement)
                        {
                            //Reached the end of the subset
                            return null;
                        }

                        // The same path node is passed to every child subtree at this level.
                        currentParent = BuildSubsection(newContent, current, pEndNode);
                        if (currentParent == null)
                        {
                            return null;
                        }

                        currentParent = currentParent.ImmediateParent as SubformLayoutContent;
                    }
                }
                else if (currentScopeChildren[i] is SubForm || currentScopeChildren[i] is Area)
                {
                    SubformLayoutContent newContent = currentScopeChildren[i].CreateLayoutElement(false) as SubformLayoutContent;
                    if (newContent != null)
                    {
                        if (currentParent.HasOverflowed || !currentParent.AddContent(newContent))
                        {
                            var original = this.CurrentPageArea;
                            HandleOverFlow(newContent, ref currentParent);
                            if (original != this.CurrentPageArea)
                            {
                                throw new InvalidOperationException();
                            }
                        }

                        if (currentScopeChildren[i] == pEndNode.FormDOMElement)
                        {
                            //Reached the end of the subset
                            return null;
                        }

                        currentParent = BuildSubsection(newContent, current, pEndNode);
                        if (currentParent == null)
                        {
                            return null;
                        }

                        if (currentParent.LayoutType == Layout.table)
                        {
                            (currentParent as TableSubformLayoutContent).Adjust();
                        }
                        if (currentParent.LayoutType == Layout.row)
                        {
                            (currentParent as RowSubformLayoutContent).AdjustRows();
                        }

                        HandleBreakAfter(newContent, ref currentParent);
                        currentParent = currentParent.ImmediateParent as SubformLayoutContent;
                    }
                }
                else if (currentScopeChildren[i] is SubFormSet)
                {
                    // Subform sets here use the full BuildSubformSet layout without the end-node
                    // check.
                    currentParent = BuildSubformSet(currentParent, currentScopeChildren[i]);
                }
            }

            return currentParent;
        }
    }
}
