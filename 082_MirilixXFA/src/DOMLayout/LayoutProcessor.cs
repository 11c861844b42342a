using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.SOM;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMLayout
{
    /// <summary>
    /// Processor to start the parsing and layout procedure according to XFA specification
    /// </summary>
    internal class LayoutProcessor
    {
		/// <summary>
		/// The same wrapper instance is handed to every page set this processor creates. Odd/even
		/// state therefore carries over from one page set to the next instead of restarting with
		/// each one.
		/// </summary>
		private BooleanWrapper _nextPageEven;
        // This should be static but we need a place where this class is instantiated first
        // No choice here but to link the two layout trees together
        // The Layout processor creates the Layout tree according to the XFA specifications
        // using the Form/Template tree as input as the LayoutRootNode is generated for an XFA object
        private LayoutRootNode _root;

        private FormDOM _formDOM;

        /// <summary>
        /// Running page number across all page sets. It is passed to GoToNextPage and GoToFirstPage
        /// and is decremented on rollback, so every forward step that bumps it must be matched by a
        /// rollback when the move is undone.
        /// </summary>
        private int _overallIndex;

        private int _currentPageSetIndex;

        /// <summary>
        /// Starts as true and is reset by Build from the first page set's relation. When it is
        /// false, the current page set is cast to LayoutQualifiedPageSetNode without a type check.
        /// </summary>
        private bool _isOrderedOccurrence;

        private IXFARichTextMetrics _richTextMetricsHelper;

        /// <summary>
        /// Constructor to take in a Layout Root Node and link the layout nodes together
        /// </summary>
        /// <param name="pRoot">The Layout Root Node that will be used as the parent of LayoutPageSetNodes</param>
        /// <param name="pFormDOM">The Form DOM whose elements are laid out</param>
        /// <param name="pRichTextMetrics">Helper used to measure rich text content</param>
        internal LayoutProcessor(LayoutRootNode pRoot, FormDOM pFormDOM, IXFARichTextMetrics pRichTextMetrics)
        {
            _root = pRoot;

            _formDOM = pFormDOM;

            _currentPageSetIndex = 0;

            _isOrderedOccurrence = true;

            // Starts at false. CreatePageSet receives this same object each time, so the parity it
            // records is shared by all page sets.
            _nextPageEven = new BooleanWrapper(false);
            _richTextMetricsHelper = pRichTextMetrics;
        }

        /// <summary>
        /// Resolves the page set at _currentPageSetIndex among the root's children. A negative
        /// index yields null, which is reached after RollBackToPreviousContentArea removes the
        /// first page set. The result is null when the child at that index is not a
        /// LayoutPageSetNode.
        /// </summary>
        private LayoutPageSetNode CurrentPageSet
        {
            get
            {
                if (_currentPageSetIndex < 0)
                {
                    return null;
                }
                return _root.ChildNodes[_currentPageSetIndex] as LayoutPageSetNode;
            }
        }

        /// <summary>
        /// Each level of the current position is derived from the level above. Whenever a page set
        /// or page is missing, the chain yields null rather than throwing, so callers that
        /// dereference it must already know a page is open.
        /// </summary>
        private LayoutPageAreaNode CurrentPageArea
        {
            get { return CurrentPageSet == null ? null : CurrentPageSet.CurrentPage; }
        }

        private LayoutContentAreaNode CurrentContentArea
        {
            get { return CurrentPageArea == null ? null : CurrentPageArea.CurrentContentArea; }
        }

        /// <summary>
        /// Moves the layout to the overflow target of the subform, or to the next content area / page
        /// </summary>
        private void GoToOverflowContentArea(SubformLayoutContentNode subform, ref bool newPage)
        {
            SubForm templateElement = subform.TemplateElement as SubForm;
            FormDOMElement overFlowTarget = null;

            if (templateElement != null && templateElement.Overflow != null)
            {
                Overflow overflow = templateElement.Overflow;
                if (overflow.Target != null)
                {
                    //If it's an expression
                    if (overflow.Target.IsXMLID)
                    {
                        overFlowTarget = _formDOM.RootFormDOMElement.FindElementByID(overflow.Target.XMLID);
                    }
                    //If it's a SOM expression that is relative to the page layout
                    else if (overflow.Target.IsSOMExpression)
                    {
                        //An important note: if the SOM expression is relative (i.e. it doesn't start with a dot) it
                        //is meant to be relative to the PageSet name (not the PageArea name!!!)
                        SOMExpression somExpr = new SOMExpression(overflow.Target.SOMExpressionPart);
                        // Relative SOM paths resolve against the current page set's form element,
                        // as the note above says. First() is only taken when the expression
                        // matches something, as in the explicit-address branch.
                        IEnumerable<DOMElement> tempTarget = CurrentPageSet.FormDOMElement[somExpr];
                        if (tempTarget != null && tempTarget.Count() > 0)
                        {
                            overFlowTarget = tempTarget.First() as FormDOMElement;
                        }
                    }
                    //If it's explicit addressing..
                    else if (overflow.Target.IsExplicitAddressing)
                    {
                        //An important note: if the Address is relative (i.e. it doesn't start with a dot) it
                        //is meant to be relative to the PageSet name (not the PageArea name!!!)
                        SOMExpression somExpr = new SOMExpression(overflow.Target.ExplicitAddress);
                        IEnumerable<DOMElement> tempTarget = CurrentPageSet.FormDOMElement[somExpr];
                        if (tempTarget != null && tempTarget.Count() > 0)
                        {
                            overFlowTarget = tempTarget.First() as FormDOMElement;
                        }
                    }
                }
            }

            //Ok now we actually go to the Overflow target
            if (overFlowTarget != null)
            {
                //We are in a dynamic/simplex page set so we cant go to a different page set
                if (_isOrderedOccurrence)
                {
                    //If we cant go to our specified area we need a new page set
                    if (!CurrentPageSet.GoToSpecifiedArea(overFlowTarget, true))
                    {
                        // The retry page set is built from the same page set element as the
                        // current one. For ordered occurrence, this repeats the page set so the
                        // target area can be reached again from its start.
                        LayoutPageSetNode newPageSet = LayoutPageSetNode.CreatePageSet(
                            CurrentPageSet.FormDOMElement,
                            _nextPageEven,
                            _richTextMetricsHelper);
                        _root.AddPageSet(newPageSet);
                        // The new page set is appended at the end, so incrementing the index keeps
                        // CurrentPageSet pointing at the set just added.
                        _currentPageSetIndex++;

                        //Try again, if it fails again something bad and unaccounted for happened
                        if (!CurrentPageSet.GoToSpecifiedArea(overFlowTarget, true))
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }
                //If we are in a Duplex page set we have to check for termination due to Set layout
                else
                {
                    //If we cant go to our specified area we need a new page set
                    if (!CurrentPageSet.GoToSpecifiedArea(overFlowTarget, true))
                    {
                        //Get the current page to be able to access its parameters--do this now b/c the GoToSpecifiedAreamight fail and we wont be able to access our content area info
                        LayoutPageAreaNode tempPageArea = CurrentPageArea;

                        int terminating =
                            (CurrentPageSet as LayoutQualifiedPageSetNode).TerminateQualifiedPageSet();
                        // A result of 1 rebuilds the subsection for the captured page. A result of
                        // -1 forces the last page. Any other value leaves the page set as it is.
                        if (terminating == 1)
                        {
                            HandleQualfiedPageSetTermination(tempPageArea);
                        }
                        else if (terminating == -1)
                        {
                            (CurrentPageSet as LayoutQualifiedPageSetNode).ForceLastPage();
                        }

                        //Loop through the parents of the old page set until we get to a page set TemplateElement and then create our next page set
                        FormDOMElement oldPageSetRoot = overFlowTarget.Parent;
                        while(oldPageSetRoot != null && !(oldPageSetRoot.TemplateElement is PageSet))
                        {
                            oldPageSetRoot = oldPageSetRoot.Parent;
                        }

                        if (oldPageSetRoot == null)
                        {
                            throw new InvalidOperationException();
                        }

                        LayoutPageSetNode newPageSet = LayoutPageSetNode.CreatePageSet(
                            oldPageSetRoot,
                            _nextPageEven,
                            _richTextMetricsHelper);
                        _root.AddPageSet(newPageSet);
                        _currentPageSetIndex++;

                        //Try again, if it fails again something bad and unaccounted for happened
                        if (!CurrentPageSet.GoToSpecifiedArea(overFlowTarget, true))
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }
            }
            else //Ok we didn't find an overflow so try to find a page area
            {
                if (!CurrentPageArea.GoToNextContentArea())
                {
                    newPage = true;
                    // The overall index is pre-incremented here, so it advances even when
                    // GoToNextPage fails. The new page set then opens its first page with that
                    // same index.
                    if (!CurrentPageSet.GoToNextPage(++_overallIndex))
                    {
                        LayoutPageSetNode newPageSet =
                            LayoutPageSetNode.CreatePageSet(CurrentPageSet.FormDOMElement,
                            _nextPageEven,
                            _richTextMetricsHelper);
                        _root.AddPageSet(newPageSet);
                        _currentPageSetIndex++;
                        
                        //Try again, if it fails again something bad and unaccounted for happened
                        if (!CurrentPageSet.GoToFirstPage(_overallIndex))
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Steps back to the previous content area, page or page set
        /// </summary>
        private void RollBackToPreviousContentArea()
        {
            bool success = CurrentPageArea.RollBackToPrevious();
            if (!success)
            {
                success = CurrentPageSet.RollBackToPreviousPage();
                if (!success)
                {
                    // The whole current page set is dropped when even its first page cannot be
                    // rolled back. The index then points at the previous page set. When that was
                    // page set 0, the index becomes -1 and CurrentPageSet returns null.
                    _root.RemovePageSet(_currentPageSetIndex);
                    _currentPageSetIndex--;
                }

                _overallIndex--;
            }
        }

        /// <summary>
        /// Performs the given break; returns true if the layout position was changed
        /// </summary>
        private bool DoBreak(BreakBase breaker)
        {
            FormDOMElement targetFormDOMElement = null;

            //0 indicates Page break type without additional specifications and should be looked over
            if (breaker.TargetType == BreakPlacement.Page)
            {
                return false;
            }

            if (breaker.Target != null)
            {
                //If it's an expression
                if (breaker.Target.IsXMLID)
                {
                    targetFormDOMElement = _formDOM.RootFormDOMElement.FindElementByID(breaker.Target.XMLID);

                    //This would be an invalid state for the XFA.xml
                    if (targetFormDOMElement == null)
                    {
                        throw new InvalidOperationException();
                    }
                }
                //If it's a SOM expression that is relative to the page layout
                else if (breaker.Target.IsSOMExpression)
                {
                    //An important note: if the SOM expression is relative (i.e. it doesn't start with a dot) it
                    //is meant to be relative to the PageSet name (not the PageArea name!!!)
                    SOMExpression somExpr = new SOMExpression(breaker.Target.SOMExpressionPart);
                    IEnumerable<DOMElement> tempTarget = CurrentPageSet.FormDOMElement[somExpr];
                    
                    //If we were unable to find a previous element, then whatever, just do our next break type
                    if (tempTarget.Count() == 0)
                    {
                        return false;
                    }
                    targetFormDOMElement = tempTarget.First() as FormDOMElement;
                }
                //If it's explicit addressing..
                else if (breaker.Target.IsExplicitAddressing)
                {
                    //An important note: if the Address is relative (i.e. it doesn't start with a dot) it
                    //is meant to be relative to the PageSet name (not the PageArea name!!!)
                    SOMExpression somExpr = new SOMExpression(breaker.Target.ExplicitAddress);
                    IEnumerable<DOMElement> tempTarget = CurrentPageSet.FormDOMElement[somExpr];
                    if (tempTarget.Count() == 0)
                    {
                        return false;
                    }
                    targetFormDOMElement = tempTarget.First() as FormDOMElement;
                }
            }

            //Ok now we actually go to the BreakBefore's target element
            if (targetFormDOMElement != null)
            {
                //If start new is set to 0.. see if our target matches the already existing page/content area
                if (breaker.StartNew == StartNew.Zero)
                {
                    //If we have already positioned ourselves at the right content are dont move just exit
                    if (CurrentContentArea != null && object.ReferenceEquals(CurrentContentArea.FormDOMElement, targetFormDOMElement))
                    {
                        return false;
                    }
                    if (CurrentPageArea != null && object.ReferenceEquals(CurrentPageArea.FormDOMElement, targetFormDOMElement))
                    {
                        return false;
                    }
                }
                
                //We are in a OrderedOccurrence page set so we cant go to a different page set
                if (_isOrderedOccurrence)
                {
                    //If we cant go to our specified area we need a new page set
                    if (!CurrentPageSet.GoToSpecifiedArea(targetFormDOMElement,
                                                          breaker.StartNew == StartNew.One))
                    {
                        LayoutPageSetNode newPageSet =
                            LayoutPageSetNode.CreatePageSet(CurrentPageSet.FormDOMElement,
                            _nextPageEven,
                            _richTextMetricsHelper);
                        _root.AddPageSet(newPageSet);
                        _currentPageSetIndex++;

                        //Try again, if it fails again something bad and unaccounted for happened
                        if (!CurrentPageSet.GoToSpecifiedArea(targetFormDOMElement, true))
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }
                //If we are in a Duplex page set we have to check for termination due to Set layout
                else
                {
                    //If we cant go to our specified area we need a new page set
                    if (!CurrentPageSet.GoToSpecifiedArea(targetFormDOMElement,
                                                          breaker.StartNew == StartNew.One))
                    {
                        //Get the current page to be able to access its parameters--do this now b/c the GoToSpecifiedAreamight fail and we wont be able to access our content area info
                        LayoutPageAreaNode tempPageArea = CurrentPageArea;
                        
                        int terminating =
                            (CurrentPageSet as LayoutQualifiedPageSetNode).TerminateQualifiedPageSet();
                        if (terminating == 1)
                        {
                            HandleQualfiedPageSetTermination(tempPageArea);
                        }
                        else if (terminating == -1)
                        {
                            (CurrentPageSet as LayoutQualifiedPageSetNode).ForceLastPage();
                        }

                        //Loop through the parents of the old page set until we get to a page set TemplateElement and then create our next page set
                        FormDOMElement oldPageSetRoot = targetFormDOMElement.Parent;
                        while (oldPageSetRoot != null && !(oldPageSetRoot.TemplateElement is PageSet))
                        {
                            oldPageSetRoot = oldPageSetRoot.Parent;
                        }

                        if (oldPageSetRoot == null)
                        {
                            throw new InvalidOperationException();
                        }
                        
                        LayoutPageSetNode newPageSet =
                            LayoutPageSetNode.CreatePageSet(oldPageSetRoot, _nextPageEven, _richTextMetricsHelper);
                        _root.AddPageSet(newPageSet);
                        _currentPageSetIndex++;

                        //Try again, if it fails again something bad and unaccounted for happened
                        if (!CurrentPageSet.GoToSpecifiedArea(targetFormDOMElement,
                                                              breaker.StartNew == StartNew.One))
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }

                //We were able to break using the parameters of this break type, we don't have to look at the other break types
                return true;
            }
            else //Ok we didn't find a target so try to find a content area
            {
                if (breaker.TargetType == BreakPlacement.ContentArea)
                {
                    // A content-area break with no target moves to the next content area on the
                    // same page. When the page has no more content areas, it advances the page
                    // and, if needed, starts a new page set.
                    if (!CurrentPageArea.GoToNextContentArea())
                    {
                        _overallIndex++;
                        if (!CurrentPageSet.GoToNextPage(_overallIndex))
                        {
                            LayoutPageSetNode newPageSet = LayoutPageSetNode.CreatePageSet(CurrentPageSet.FormDOMElement, _nextPageEven, _richTextMetricsHelper);
                            _root.AddPageSet(newPageSet);
                            _currentPageSetIndex++;

                            //Try again, if it fails again something bad and unaccounted for happened
                            if (!CurrentPageSet.GoToFirstPage(_overallIndex))
                            {
                                throw new InvalidOperationException();
                            }
                        }
                    }

                    return true;
                }
                else if (breaker.TargetType == BreakPlacement.PageArea)
                {
                    // As in the content-area case, _overallIndex is incremented before
                    // GoToNextPage here.
                    _overallIndex++;
                    if (!CurrentPageSet.GoToNextPage(_overallIndex))
                    {
                        LayoutPageSetNode newPageSet = LayoutPageSetNode.CreatePageSet(CurrentPageSet.FormDOMElement, _nextPageEven, _richTextMetricsHelper);
                        _root.AddPageSet(newPageSet);
                        _currentPageSetIndex++;

                        //Try again, if it fails again something bad and unaccounted for happened
                        if (!CurrentPageSet.GoToFirstPage(_overallIndex))
                        {
                            throw new InvalidOperationException();
                        }
                    }

                    return true;
                }
                
                //The below are duplex break types so the Relation must be Ordered in order to execute
                if (!_isOrderedOccurrence && breaker.TargetType == BreakPlacement.PageEven)
                {
                    return (CurrentPageSet as LayoutQualifiedPageSetNode).GoToEvenPage(breaker.StartNew == StartNew.One);
                }
                else if (!_isOrderedOccurrence && breaker.TargetType == BreakPlacement.PageOdd)
                {
                    return (CurrentPageSet as LayoutQualifiedPageSetNode).GoToOddPage(breaker.StartNew == StartNew.One);
                }

                return false;
            }
        }

        /// <summary>
        /// Tries to move the children after splitStart and the new content into the next content area
        /// </summary>
        private bool TrySplitAndAddChild(ref SubformLayoutContentNode currentScope, LayoutContentNode afterSplit, bool isNewPage, int splitStart)
        {
            SubformLayoutContentNode savedCurrentScope = InitializeContentAreaSwitch(currentScope);
            if (TryBuildSplit(currentScope, ref savedCurrentScope, splitStart + 1) &&
                savedCurrentScope.AddContent(afterSplit))
            {
                // Children are removed one at a time from index splitStart + 1 until only
                // splitStart + 1 children remain. For example, with 5 children and splitStart = 1,
                // indexes 2, 3 and 4 go and 2 children stay.
                while (splitStart + 1 < currentScope.ChildrenCount)
                {
                    currentScope.RemoveContent(splitStart + 1);
                }

                currentScope = savedCurrentScope;
                return true;
            }

            //This method assumes that this is only called when we are in Layout Mode and a complete clear of the Content Area will solve the overflow problem
            CurrentPageArea.CurrentContentArea.ClearContentArea();
            return false;
        }

        /// <summary>
        /// Moves the children after splitStart and the new content into the next content area, regardless of overflow
        /// </summary>
        private void ForceSplitAndAddChild(ref SubformLayoutContentNode currentScope, LayoutContentNode afterSplit, bool isNewPage, int splitStart)
        {
            SubformLayoutContentNode savedCurrentScope = InitializeContentAreaSwitch(currentScope);
            ForceBuildSplit(currentScope, ref savedCurrentScope, splitStart + 1);
            savedCurrentScope.ForceAddContent(afterSplit);
            while (splitStart + 1 < currentScope.ChildrenCount)
            {
                currentScope.RemoveContent(splitStart + 1);
            }

            currentScope = savedCurrentScope;
        }

        /// <summary>
        /// Recursive method to build a new Subform that is a copy of all the nodes between
        /// the indexStart and newParent.ChildCount on the oldParent.
        /// - if fails returns newParent in order to handle unwinding the stack upwards until the 
        ///   appropriate parent is found
        /// - by default splits all subforms within the oldparent into newparent
        /// </summary>
        private bool TryBuildSplit(SubformLayoutContentNode oldParent, ref SubformLayoutContentNode newParent, int indexStart)
        {
            IReadOnlyList<LayoutElement> oldChildren = oldParent.ChildNodes;
            SubformLayoutContentNode nextParent = newParent;
            int count = 0;
            for (int i = indexStart; i < oldParent.ChildrenCount; i++)
            {
                if (oldChildren[i].TemplateElement is Draw ||
                    oldChildren[i].TemplateElement is Mirilix.XFA.DOMTemplate.Field)
                {
                    LayoutContentNode newChildContent = new LayoutContentNode(oldChildren[i].FormDOMElement);
                    SizeRichTextContent(newChildContent);
                    // Stops at the first child that does not fit. Children copied before it stay
                    // in newParent.
                    if (!newParent.AddContent(newChildContent))
                    {
                        return false;
                    }
                    count++;
                }
                else if (oldChildren[i].TemplateElement is SubForm ||
                         oldChildren[i].TemplateElement is Area)
                {
                    //We create a new subform, with same FormDOMElement so that we do not modify the FormDOM
                    if (!newParent.AddContent(SubformLayoutContentNode.CreateSubform(oldChildren[i].FormDOMElement, false)))
                    {
                        return false;
                    }
                    // The freshly added subform is located by count, which assumes it landed at
                    // that position among newParent's children.
                    nextParent = (SubformLayoutContentNode) newParent.ChildNodes[count];
                    // The result of the nested copy is not checked here, so an overflow deep
                    // inside still lets the outer loop continue.
                    TryBuildSplit((SubformLayoutContentNode)oldChildren[i], ref nextParent, 0);
                    count++;
                }
            }

            newParent = nextParent;
            return true;
        }

        /// <summary>
        /// Recursive method to build a new Subform that is a copy of all the nodes between
        /// the indexStart and newParent.ChildCount on the oldParent.
        /// - if fails returns newParent in order to handle unwinding the stack upwards until the 
        ///   appropriate parent is found
        /// - by default splits all subforms within the oldparent into newparent
        /// - force adds all content possible -- can result in mega overflow!
        /// </summary>
        private void ForceBuildSplit(SubformLayoutContentNode oldParent, ref SubformLayoutContentNode newParent, int indexStart)
        {
            IReadOnlyList<LayoutElement> oldChildren = oldParent.ChildNodes;
            SubformLayoutContentNode nextParent = newParent;
            int count = 0;
            for (int i = indexStart; i < oldParent.ChildrenCount; i++)
            {
                if (oldChildren[i].TemplateElement is Draw ||
                    oldChildren[i].TemplateElement is Mirilix.XFA.DOMTemplate.Field)
                {
                    LayoutContentNode newChildContent = new LayoutContentNode(oldChildren[i].FormDOMElement);
                    SizeRichTextContent(newChildContent);
                    newParent.ForceAddContent(newChildContent);
                    count++;
                }
                else if (oldChildren[i].TemplateElement is SubForm ||
                         oldChildren[i].TemplateElement is Area)
                {
                    //We create a new subform, with same FormDOMElement so that we do not modify the FormDOM
                    newParent.ForceAddContent(SubformLayoutContentNode.CreateSubform(oldChildren[i].FormDOMElement, false));
                    nextParent = (SubformLayoutContentNode)newParent.ChildNodes[count];
                    ForceBuildSplit((SubformLayoutContentNode)oldChildren[i], ref nextParent, 0);
                    count++;
                }
            }

            newParent = nextParent;
        }

        /// <summary>
        /// Rebuilds the subform hierarchy of the given subform in the current content area
        /// </summary>
        /// <returns>The new part of the given subform in the current content area</returns>
        private SubformLayoutContentNode InitializeContentAreaSwitch(SubformLayoutContentNode subform)
        {
            if (subform.IsRoot)
            {
                SubformLayoutContentNode rootSubform = SubformLayoutContentNode.CreateSubform(subform.FormDOMElement, true);
                CurrentContentArea.AddRootSubform(rootSubform);
                // Table parts are linked to their earlier part so the table can continue across
                // the break.
                if (rootSubform is TableSubformLayoutContentNode)
                {
                    (rootSubform as TableSubformLayoutContentNode).SetPreviousPart(subform as TableSubformLayoutContentNode);
                }
                return rootSubform;
            }

            SubformLayoutContentNode parentSubform = InitializeContentAreaSwitch((SubformLayoutContentNode)subform.ImmediateParent);
            SubformLayoutContentNode newSubformPart = SubformLayoutContentNode.CreateSubform(subform.FormDOMElement, false);
            parentSubform.ForceAddContent(newSubformPart);
            if (newSubformPart is TableSubformLayoutContentNode)
            {
                (newSubformPart as TableSubformLayoutContentNode).SetPreviousPart(subform as TableSubformLayoutContentNode);
            }
            return newSubformPart;
        }

        /// <summary>
        /// Find the best parent to split from
        /// </summary>
        /// <returns> the LayoutNode that node should be split from</returns>
        private int FindSplitLocation(SubformLayoutContentNode currentScope, ref SubformLayoutContentNode splitScope, ref bool clearsContentArea, LayoutContentNode newContent, bool isNewPage)
        {
            int splitStart = -1;
            if ((splitStart = currentScope.FindSplitStart(newContent, isNewPage)) != -1)
            {
                return splitStart;
            }

            if (currentScope.IsRoot)
            {
                clearsContentArea = true;
                return -1;
            }

            splitScope = (SubformLayoutContentNode) currentScope.ImmediateParent;
            // The ancestor search calls the FindSplitStart overload without newContent, because
            // the new node belongs only to currentScope.
            while ((splitStart = splitScope.FindSplitStart(isNewPage)) == -1)
            {
                if (splitScope.IsRoot)
                {
                    break;
                }
                splitScope = (SubformLayoutContentNode)splitScope.ImmediateParent;
            }
            if (splitScope.IsRoot && splitStart == -1)
            {
                clearsContentArea = true;
                splitScope = currentScope;
                return -1;
            }
            return splitStart;
        }

        /// <summary>
        /// Places content that does not fit into the current content area
        /// </summary>
        private void HandleOverFlow(LayoutContentNode newContent, ref SubformLayoutContentNode currentParent)
        {
            //Fit newChild into current content area
            bool isNewPage = false;

            /////START Handling the form behavior if the content overflows--new subform is not created, so newContent is forced into currentParent.ChildNodes
            /////So we need to find a break to split the current subform
            bool clearsContentArea = false;
            SubformLayoutContentNode splitScope = currentParent;
            int splitStart = FindSplitLocation(currentParent, ref splitScope, ref clearsContentArea, newContent, isNewPage);
            //One special case is if we clearsContentArea and we are at the last element in the subform
            if (object.ReferenceEquals(splitScope, currentParent) && splitStart == splitScope.ChildNodes.Count - 1)
            {
                // When the area has already overflown, the new content is forced into a fresh part
                // in the next area without attempting a split.
                if (CurrentContentArea.HasOverflown)
                {
                    GoToOverflowContentArea(currentParent, ref isNewPage);
                    currentParent = InitializeContentAreaSwitch(currentParent);
                    currentParent.ForceAddContent(newContent);
                }
                else
                {
                    SubformLayoutContentNode oldParent = currentParent;
                    GoToOverflowContentArea(currentParent, ref isNewPage);
                    if (!TrySplitAndAddChild(ref currentParent, newContent, isNewPage, splitStart))
                    {
                        // The split could not fit in the next area either. The layout steps back
                        // and forces the content into the original parent, accepting the overflow.
                        RollBackToPreviousContentArea();
                        currentParent = oldParent;
                        currentParent.ForceAddContent(newContent);
                    }
                }
            }
            else
            {
                GoToOverflowContentArea(currentParent, ref isNewPage); 
                if (!TrySplitAndAddChild(ref splitScope, newContent, isNewPage, splitStart))
                {
                    //try to split at the content area break level
                    if (splitStart == -1)
                    {
                        //if we cant find a valid breaking area then roll back to the previous content area and add new content there
                        RollBackToPreviousContentArea();
                        currentParent.ForceAddContent(newContent);
                    }
                    else
                    {
                        //If we did not clear the content area in the above method, we may have to go one overflow up at this level still (if splitting an XFA Form without the breaks)
                        GoToOverflowContentArea(currentParent, ref isNewPage);
                        if (!TrySplitAndAddChild(ref splitScope, newContent, isNewPage, splitStart))
                        {
                            //Our last resort if none of the splits worked, move to previous content area and add
                            RollBackToPreviousContentArea();
                            ForceSplitAndAddChild(ref splitScope, newContent, isNewPage, splitStart);
                        }

                        currentParent = splitScope;
                    }
                }
                else
                {
                    currentParent = splitScope;
                }
            }
        }

        /// <summary>
        /// Builds the layout of a form element and its children without checking for overflow
        /// </summary>
        private SubformLayoutContentNode ForceBuildLayout(SubformLayoutContentNode pParent, FormDOMElement pChild)
        {
            if (pChild.TemplateElement is Draw ||
                pChild.TemplateElement is Mirilix.XFA.DOMTemplate.Field)
            {
                // Only visible and invisible containers take part in layout. Any other presence
                // value leaves no node at all.
                if ((pChild.TemplateElement as Container).Presence == Presence.visible ||
                    (pChild.TemplateElement as Container).Presence == Presence.invisible)
                {
                    LayoutContentNode node = new LayoutContentNode(pChild);
                    if (pParent is RowSubformLayoutContentNode)
                    {
                        // In a row subform each cell takes the next column width. This must be set
                        // before the rich text is sized, because the text height depends on the
                        // width.
                        node.ContentW = (pParent as RowSubformLayoutContentNode).GetNextColumnWidth();
                    }
                    SizeRichTextContent(node);
                    pParent.ForceAddContent(node);
                }
            }
            // Subforms with nested subforms are force built here, together with their children;
            // the recursive call handles the nested subforms with the new subform as their parent
            if (pChild.TemplateElement is SubForm ||
                pChild.TemplateElement is Area ||
                pChild.TemplateElement is ExclusionGroup)
            {
                if ((pChild.TemplateElement as Container).Presence == Presence.visible ||
                    (pChild.TemplateElement as Container).Presence == Presence.invisible)
                {
                    SubformLayoutContentNode newParent = SubformLayoutContentNode.CreateSubform(pChild, false);
                    if (pParent != null)
                    {
                        pParent.ForceAddContent(newParent);
                    }
                    else
                    {
                        // With a null parent the new subform becomes the root of the detached tree
                        // returned to BuildPositionalSubform.
                        pParent = newParent;
                    }
                    foreach (FormDOMElement elem in newParent.FormDOMElement.FormDOMElements)
                    {
                        pParent = ForceBuildLayout(newParent, elem);
                    }
                    // Table and row adjustment happens only after all children exist, because
                    // column and row sizes depend on every cell.
                    if (newParent.LayoutType == Layout.table)
                    {
                        (newParent as TableSubformLayoutContentNode).Adjust();
                    }
                    if (newParent.LayoutType == Layout.row)
                    {
                        (newParent as RowSubformLayoutContentNode).AdjustRows();
                    }
                }
            }
            if (pChild.TemplateElement is SubFormSet)
            {
                // Subform sets are transparent, their children are built recursively
                if ((pChild.TemplateElement as Container).Presence == Presence.visible ||
                    (pChild.TemplateElement as Container).Presence == Presence.invisible)
                {
                    foreach (FormDOMElement elem in pChild.FormDOMElements)
                    {
                        pParent = ForceBuildLayout(pParent, elem);
                    }
                }
            }
            // pParent is null when a Draw or Field is passed with no parent, so this dereference
            // requires a non-null parent or a container child.
            if (pParent.ImmediateParent is SubformLayoutContentNode)
            {
                return pParent.ImmediateParent as SubformLayoutContentNode;

            }
            else
            {
                return pParent;
            }
        }

        /// <summary>
        /// Adds the part of a subform between the split heights to the current parent
        /// </summary>
        private bool AddUpperSplit(SubformLayoutContentNode pCurrentParent, SubformLayoutContentNode pTempSubform, Measurement pSplitStartH, Measurement pSplitStopH)
        {
            //Create the newSplitSubform we need, set it's split
            SubformLayoutContentNode newSplitSubform = SubformLayoutContentNode.CreateSubform(pTempSubform.FormDOMElement, false);
            newSplitSubform.SetSplit(pSplitStartH, pSplitStopH);
            pCurrentParent.ForceAddContent(newSplitSubform);

            //Iterate through each child leftover our subform (pTempSubform) and determine what to do depending whether there is an overlap
            List<LayoutElement> lsCurChildrenCopy = pTempSubform.ChildNodes.Select(x => x).ToList();
            foreach (LayoutElement curChild in lsCurChildrenCopy)
            {
                if (curChild is LayoutContentNode)
                {
                    LayoutContentNode childContent = (LayoutContentNode)curChild;
                    //The content is totally contained in the next parent split
                    if (childContent.RelativeY >= pSplitStartH && (childContent.RelativeY + childContent.AbsoluteH) <= pSplitStopH)
                    {
                        // Rebases the child's position onto the new part. For example, a child at
                        // Y=700 with the split starting at 600 lands at Y=100.
                        childContent.RelativeY = childContent.RelativeY - pSplitStartH;
                        newSplitSubform.ForceAddContent(childContent);
                        pTempSubform.RemoveContent(childContent);
                    }
                    //The content overlaps one of the split boundaries
                    else if ((childContent.RelativeY < pSplitStopH &&
                             (childContent.RelativeY + childContent.AbsoluteH) > pSplitStopH) ||
                             (childContent.RelativeY < pSplitStartH &&
                             (childContent.RelativeY + childContent.AbsoluteH) > pSplitStartH))
                    {
                        //Subtract the correct amounts up top for the subforms
                        Measurement splitStartChildContentH = (childContent.RelativeY > pSplitStartH) ? 0 : pSplitStartH - childContent.RelativeY;
                        // The end is the child's full height on the final window, where the stop
                        // equals the subform's height. Otherwise it is clipped at the window stop:
                        // for a child at Y=550 with the stop at 600, the end is 50.
                        Measurement splitEndChildContentH = (pSplitStopH == pTempSubform.AbsoluteH) ? childContent.AbsoluteH :
                                                                    (childContent.RelativeY + childContent.AbsoluteH > pSplitStopH ?
                                                                    (Measurement) (pSplitStopH - childContent.RelativeY) : 
                                                                    childContent.AbsoluteH);
                        if (childContent is SubformLayoutContentNode)
                        {
                           AddUpperSplit(newSplitSubform, (SubformLayoutContentNode)childContent, splitStartChildContentH, splitEndChildContentH);
                        }
                        else
                        {
                            //If we are a sub tag( not a subform ), set the split to the overlapping region
                            LayoutContentNode newChildContent = new LayoutContentNode(childContent.FormDOMElement);
                            SizeRichTextContent(newChildContent);
                            newChildContent.SetSplit(splitStartChildContentH, splitEndChildContentH);
                            newSplitSubform.ForceAddContent(newChildContent);
                            // A leaf is only removed once its last slice has been emitted. Earlier
                            // slices leave the original in place for the next window.
                            if (splitEndChildContentH == childContent.AbsoluteH)
                            {
                                pTempSubform.RemoveContent(childContent);
                            }
                        }
                    }
                }
            }

            //We need to be wary of when this will be false
            if (pTempSubform.AbsoluteH <= pSplitStopH)
            {
                if (pTempSubform.ImmediateParent is SubformLayoutContentNode)
                {
                    ((SubformLayoutContentNode)pTempSubform.ImmediateParent).RemoveContent(pTempSubform);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a positional subform, splitting it across content areas if needed
        /// 
        /// Positional Subforms include both normal row layout and Table in CurrentContentArea
        /// </summary>
        private bool BuildPositionalSubform(SubformLayoutContentNode pNewContent, ref SubformLayoutContentNode pCurrentParent)
        {
            SubformLayoutContentNode newContent = ForceBuildLayout(null, pNewContent.FormDOMElement);

            // we need to do all the following operations first before overflow
            if (pCurrentParent.AddContent(newContent))
            {
                pCurrentParent = newContent;
                return true;
            }

            //If we aren't splitable (i.e. if we are a Table or a Row)
            if (!pNewContent.CanSplit())
            {
                return false;
            }

            //Now we are positional so we need to do a Subform split
            Measurement splitOffset = CurrentContentArea.AbsoluteH - (CurrentContentArea.ChildNodes[0] as SubformLayoutContentNode).AbsoluteH;
            Measurement nextSplit = 0;
            splitOffset = newContent.GetValidSplit(splitOffset);
            //Note: we will return 0 as valid split if we have busted the barrier exactly--so we set this to the end of the element if the split was not valid
            if (splitOffset == 0)
            {
                splitOffset = newContent.AbsoluteH;
            }

            //This is sketch, and probably should be implemenented better
            bool AddUpperSkewer = true;
            //while there are valid splits for our subform, build new copies & Add els from it to our nodes
            while (AddUpperSkewer)
            {
                if ((AddUpperSkewer = AddUpperSplit(pCurrentParent, newContent, nextSplit, splitOffset)))
                {
                    bool isNewPage = false;
                    GoToOverflowContentArea(pCurrentParent, ref isNewPage);
                    pCurrentParent = InitializeContentAreaSwitch(pCurrentParent);
                    nextSplit = splitOffset;
                    // Each later window is one full content area tall. For example, a window
                    // ending at 220 with areas 720 tall gives a next stop of 940, before snapping
                    // to a valid split.
                    splitOffset = nextSplit + CurrentContentArea.AbsoluteH;
                    splitOffset = newContent.GetValidSplit(splitOffset);
                    //Note: we will return 0 as valid split if we have busted the barrier exactly
                    if (splitOffset == nextSplit)
                    {
                        splitOffset = newContent.AbsoluteH;
                    }
                }
            }

            // The caller continues inside the last split part, which is assumed to be the final
            // child of pCurrentParent.
            pCurrentParent = pCurrentParent.ChildNodes[pCurrentParent.ChildrenCount - 1] as SubformLayoutContentNode;
            return true;
        }

        /// <summary>
        /// Recursively get all subform or tag children for a given FormDOMElement parent
        /// NOTE: We transparently incorporate subformsets and collapse them into the layout tree
        /// </summary>
        private IList<FormDOMElement> GetLayoutChildren(FormDOMElement parent)
        {
            IList<FormDOMElement> list = new List<FormDOMElement>();
            IReadOnlyList<FormDOMElement> children = parent.FormDOMElements;
            foreach (FormDOMElement child in children)
            {
                if (child.TemplateElement is SubFormSet)
                {
                    foreach (FormDOMElement setChild in GetLayoutChildren(child))
                    {
                        list.Add(setChild);
                    }
                }
                else if (child.TemplateElement is Draw ||
                         child.TemplateElement is Mirilix.XFA.DOMTemplate.Field ||
                         child.TemplateElement is SubForm ||
                         child.TemplateElement is Area ||
                         child.TemplateElement is ExclusionGroup)
                {
                    list.Add(child);
                }
            }
            return list;
        }

        /// <summary>
        /// Performs the first break before of a subform; returns true if the subform was added after the break
        /// </summary>
        private bool HandleBreakBefore(LayoutContentNode newNode, ref SubformLayoutContentNode currentParent)
        {
            //If we are a a subform with a breakBefore we have to add the newNode to the subform because the newNode
            //may be an area node that splits at the pagebreak away from the subform which it belongs to
            SubForm templateNode = newNode.TemplateElement as SubForm;
            LayoutContentAreaNode oldContentArea = CurrentContentArea;
            if (templateNode == null)
            {
                return false;
            }
            if (templateNode.BreakBefores.Any() && DoBreak(templateNode.BreakBefores[0]))
            {
                bool isNewPage = false;
                
                //the most important part here is that we do start a new page, but if we dont then our newNode may split away from the Subform to
                //be positioned on the next page/contentarea (i.e. tables or areas that are wider than the subform)
                if (!object.ReferenceEquals(CurrentContentArea.Parent, oldContentArea.Parent))
                {
                    isNewPage = true;
                }

                //Find our NewNodes split parent in the current hierarchy so we can split the tree appropriately
                bool clearsContentArea = false;
                // currentParent is passed as both scope and split scope, so it may be replaced by
                // whichever ancestor FindSplitLocation chooses.
                int splitStart = FindSplitLocation(currentParent, ref currentParent, ref clearsContentArea, newNode, isNewPage);
                ForceSplitAndAddChild(ref currentParent, newNode, false, splitStart);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs the first break after of a subform
        /// </summary>
        private void HandleBreakAfter(LayoutContentNode newNode, ref SubformLayoutContentNode currentParent)
        {
            //If we are a a subform with a breakAfter...
            SubForm templateNode = newNode.TemplateElement as SubForm;
            if (templateNode == null)
            {
                return;
            }
            //Only the first break after is handled
            if (templateNode.BreakAfters.Any())
            {
                bool doBreak = DoBreak(templateNode.BreakAfters[0]);
                //No if handling here because we have already split the layout hiearchy relevantly, and don't know how much we should split away after the subform...
                //no way to do that outside of the SubformLayoutNode
                if (doBreak)
                {
                    // After a break-after moves, the parent chain is rebuilt in the new area so
                    // that following siblings continue there.
                    currentParent = InitializeContentAreaSwitch(currentParent);
                }
            }
        }

        /// <summary>
        /// Splits text content across content areas
        /// 
        /// Handles text splitting since we cant get pdfium to tell us how to split it -- text is the far the most common in XFA design
        /// 
        /// Note: 
        ///     text can be easily narrowed with a width subparameter, but the heights are unknown unless pdfium lines can call back their
        ///     heights instead of just breaking...
        /// </summary>
        private bool HandleTextSplit(LayoutContentNode pNewContent, ref SubformLayoutContentNode pCurrentParent)
        {
            //Get the content area height ignoring the current position of the subform this scope is in
            Measurement contentAreaMaxHeight = CurrentContentArea.AbsoluteH - (CurrentContentArea.ChildNodes[0] as SubformLayoutContentNode).AbsoluteH;
            //Start the splits
            Measurement splitStart = 0;
            // The first stop is the space remaining below where the node sits in its parent, plus
            // the free room in the area. Later stops each add one full content-area height.
            Measurement splitEnd = (pCurrentParent.CurrentH - pCurrentParent.GetLayoutLocationH(pNewContent)) + contentAreaMaxHeight;
            //we need to paginate our content if it has exceeded within the current Content Area
            while (true)
            {
                LayoutContentNode subSplitNode = new LayoutContentNode(pNewContent.FormDOMElement);
                SizeRichTextContent(subSplitNode);

                //try to find a break line
                splitEnd = subSplitNode.GetValidSplit(splitEnd);
                //we will return a break if we busted the width of the subform that the new content is being force added too -- check our assumptions
                if (splitEnd <= splitStart)
                {
                    splitEnd = (splitStart + CurrentContentArea.AbsoluteH) > pNewContent.AbsoluteH ? pNewContent.AbsoluteH : (splitStart + CurrentContentArea.AbsoluteH);
                }

                subSplitNode.SetSplit(splitStart, splitEnd);
                pCurrentParent.ForceAddContent(subSplitNode);

                // The loop ends only when a slice reaches exactly the text's full height. The cap
                // above guarantees that equality is eventually reached.
                if (splitEnd == pNewContent.AbsoluteH)
                {
                    break;
                }

                //set up the next page
                bool newPage = false;
                GoToOverflowContentArea(pCurrentParent, ref newPage);
                pCurrentParent = InitializeContentAreaSwitch(pCurrentParent);
                splitStart = splitEnd;
                splitEnd += CurrentContentArea.AbsoluteH;
            }

            return true;
        }

        /// <summary>
        /// Recursive method to build the layout tree given a parent node in the tree
        /// </summary>
        private SubformLayoutContentNode BuildSubform(SubformLayoutContentNode parent)
        {
            SubformLayoutContentNode curParentNode = parent;

            //Total number of children
            int count = curParentNode.FormDOMElement.ChildrenCount;

            //Reference to children
            IReadOnlyList<FormDOMElement> children = curParentNode.FormDOMElement.FormDOMElements;

            //Now fill the children
            for (int i = 0; i < count; ++i)
            {
                if (children[i].TemplateElement is Mirilix.XFA.DOMTemplate.Draw ||
                    children[i].TemplateElement is Mirilix.XFA.DOMTemplate.Field)
                {
                    if ((children[i].TemplateElement as Container).Presence == Presence.visible ||
                         (children[i].TemplateElement as Container).Presence == Presence.invisible)
                    {
                        LayoutContentNode node = new LayoutContentNode(children[i]);
                        if (curParentNode is RowSubformLayoutContentNode)
                        {
                            //the content width must be modified to account for the column required width--has to be done like this for split/overflow handling
                            node.ContentW = (curParentNode as RowSubformLayoutContentNode).GetNextColumnWidth();
                        }
                        SizeRichTextContent(node);

                        if (!curParentNode.AddContent(node))
                        {
                            // Text is sliced across areas only when both the parent and the node
                            // allow splitting. Otherwise the node moves whole via HandleOverFlow.
                            if (curParentNode.CanSplit() && node.CanSplit())
                            {

                                if (!HandleTextSplit(node, ref curParentNode))
                                {
                                    HandleOverFlow(node, ref curParentNode);
                                }
                            }
                            else
                            {
                                HandleOverFlow(node, ref curParentNode);
                            }
                        }
                    }
                }
                else if (children[i].TemplateElement is Mirilix.XFA.DOMTemplate.ExclusionGroup)
                {
                    if ((children[i].TemplateElement as Container).Presence == Presence.visible ||
                         (children[i].TemplateElement as Container).Presence == Presence.invisible)
                    {
                        SubformLayoutContentNode newSubformContent = SubformLayoutContentNode.CreateSubform(children[i], false);
                        if (curParentNode.HasOverflowed || !curParentNode.AddContent(newSubformContent))
                        {
                            HandleOverFlow(newSubformContent, ref curParentNode);
                        }
                        curParentNode = BuildSubform(newSubformContent);
                        // Steps back out of the exclusion group so the next sibling is added to
                        // the group's parent, or its split part.
                        curParentNode = curParentNode.ImmediateParent as SubformLayoutContentNode;
                    }
                }
                else if (children[i].TemplateElement is Mirilix.XFA.DOMTemplate.SubForm ||
                         children[i].TemplateElement is Mirilix.XFA.DOMTemplate.Area)
                {
                    //If we are able to add our new subform, we must check that it hasn't overflowed and if it has, we have to do something special
                    if ((children[i].TemplateElement as Container).Presence == Presence.visible ||
                         (children[i].TemplateElement as Container).Presence == Presence.invisible)
                    {
                        SubformLayoutContentNode newSubformContent = SubformLayoutContentNode.CreateSubform(children[i], false);
                        bool hasPositioned = false;
                        if (!HandleBreakBefore(newSubformContent, ref curParentNode))
                        {
                            if (newSubformContent.LayoutType == Layout.position ||
                                newSubformContent.LayoutType == Layout.table) //because the initial subform here is 0, we just insert table subforms anyways
                            {
                                if (!(hasPositioned = BuildPositionalSubform(newSubformContent, ref curParentNode)))
                                {
                                    HandleOverFlow(newSubformContent, ref curParentNode);
                                }
                            }
                            else if (curParentNode.HasOverflowed || !curParentNode.AddContent(newSubformContent))
                            {
                                HandleOverFlow(newSubformContent, ref curParentNode);
                            }
                        }

                        // A positioned subform was already fully built by BuildPositionalSubform,
                        // so it is not walked again.
                        if (!hasPositioned)
                        {
                            curParentNode = BuildSubform(newSubformContent);
                            if (curParentNode.LayoutType == Layout.table)
                            {
                                (curParentNode as TableSubformLayoutContentNode).Adjust();
                            }
                            else if (curParentNode.LayoutType == Layout.row)
                            {
                                (curParentNode as RowSubformLayoutContentNode).AdjustRows();
                            }
                        }
                        HandleBreakAfter(newSubformContent, ref curParentNode);

                        curParentNode = curParentNode.ImmediateParent as SubformLayoutContentNode;
                    }
                }
                else if (children[i].TemplateElement is Mirilix.XFA.DOMTemplate.SubFormSet)
                {
                    //Transparently build subforms as we need them--subformsets are non-functional
                    curParentNode = BuildSubformSet(curParentNode, children[i]);
                }
            }

            return curParentNode;
        }
        /// <summary>
        /// Measures rich text at the node's current width. Growable-width nodes also get their
        /// measured width. Nothing is done when no metrics helper was supplied.
        /// </summary>
        private void SizeRichTextContent(LayoutContentNode pNode)
        {
            if (_richTextMetricsHelper != null)
            {
                float tempWidth, tempHeight;
                float initialWidth = pNode.AbsoluteW.ValueInPoints;

                if (pNode.IsColWGrowable)
                {
                    _richTextMetricsHelper.GetRichTextSize(pNode, out tempWidth, out tempHeight); 
                    pNode.RichTextW = new Measurement(tempWidth,MeasurementUnits.pt);
                }
                else
                {
                    tempHeight = _richTextMetricsHelper.GetRichTextHeight(pNode, initialWidth);
                }
                //Set the properties for Rich Text scaling
                pNode.RichTextH = new Measurement(tempHeight, MeasurementUnits.pt);
                pNode.SetRichTextHelper(_richTextMetricsHelper);
            }
        }

        public void PrintLayoutTree(LayoutElement parent, int indents)
        {
            for (int i = 0; i < indents; i++)
            {
                Console.Write("|  ");
            }
            if (parent.Name == null)
            {
                Console.WriteLine("{0}[{1}]", parent.XFAName, parent.ClassIndex);
            }
            else
            {
                Console.WriteLine("{0}[{1}]", parent.Name, parent.Index);
            }
            foreach (LayoutElement child in parent.ChildNodes)
            {
                PrintLayoutTree(child, indents + 1);
            }
        }

        /// <summary>
        /// Recursive method to build the layout tree given a parent node in the tree
        /// </summary>
        private SubformLayoutContentNode BuildSubformSet(SubformLayoutContentNode parent, FormDOMElement subformSet)
        {
            SubformLayoutContentNode curParentNode = parent;
            // Now fill the children
            foreach (FormDOMElement child in subformSet.FormDOMElements)
            {
                if (child.TemplateElement is SubForm ||
                    child.TemplateElement is Area)
                {
                    //If we are able to add our new subform, we must check that it hasn't overflowed and if it has, we have to do something special
                    if ((child.TemplateElement as Container).Presence == Presence.visible ||
                        (child.TemplateElement as Container).Presence == Presence.invisible)
                    {
                        SubformLayoutContentNode newSubformContent = SubformLayoutContentNode.CreateSubform(child, false);
                        if (!HandleBreakBefore(newSubformContent, ref curParentNode) && 
                            (curParentNode.HasOverflowed || !curParentNode.AddContent(newSubformContent)))
                        {
                            HandleOverFlow(newSubformContent, ref curParentNode);
                        }
                        curParentNode = BuildSubform(newSubformContent);
                        if (curParentNode.LayoutType == Layout.table)
                        {
                            (curParentNode as TableSubformLayoutContentNode).Adjust();
                        }
                        else if (curParentNode.LayoutType == Layout.row)
                        {
                            (curParentNode as RowSubformLayoutContentNode).AdjustRows();
                        }
                        HandleBreakAfter(newSubformContent, ref curParentNode);
                        curParentNode = curParentNode.ImmediateParent as SubformLayoutContentNode;
                    }
                }
                else if (child.TemplateElement is Mirilix.XFA.DOMTemplate.SubFormSet)
                {
                    //Transparently build subforms as we need them--subformsets are non-functional
                    curParentNode = BuildSubformSet(curParentNode, child);
                }
            }
            return curParentNode;
        }

        /// <summary>
        /// Builds the layout tree from the form DOM
        /// </summary>
        internal void Build()
        {
            FormDOMElement topForm = _formDOM.RootFormDOMElement;

            FormDOMElement root = null;
            IEnumerable<FormDOMElement> formElements = topForm.Children;
            // The Root Node is the first subform found, i.e. that is associated with a pageset
            foreach (FormDOMElement element in formElements)
            {
                if (element.TemplateElement is SubForm)
                {
                    root = element;
                    break;
                }
            }

            FormDOMElement firstPageSet = _formDOM.FindFirstPageSet();

            // A first page-set element whose template is not a PageSet aborts the whole layout.
            if (!(firstPageSet.TemplateElement is PageSet))
            {
                throw new InvalidOperationException();
            }

            PageSet tempPageSet = firstPageSet.TemplateElement as PageSet;
            if (tempPageSet.Relation == Relation.orderedOccurrence)
            {
                _isOrderedOccurrence = true;
            }
            else
            {
                _isOrderedOccurrence = false;
            }

            LayoutPageSetNode pageSetNode = LayoutPageSetNode.CreatePageSet(firstPageSet, _nextPageEven, _richTextMetricsHelper);
            _root.AddPageSet(pageSetNode);

            //Start at the first page in the pageset and at the first content area
            _currentPageSetIndex = 0;

            //If our Break parameter of our root is Yes or our pageset is yes go to the first page/area any ways
            bool reqFirstPage = false;
            // A break-before on the top form takes priority. The root subform's break is used only
            // when the top form has exactly zero or several breaks.
            if ((topForm.TemplateElement as SubForm).BreakBefores.Count == 1)
            {
                reqFirstPage = DoBreak((topForm.TemplateElement as SubForm).BreakBefores[0]);
            }
            else if (root != null && (root.TemplateElement as SubForm).BreakBefores.Count == 1)
            {
                reqFirstPage = DoBreak((root.TemplateElement as SubForm).BreakBefores[0]);
            }

            // There was no break, just start on the first page
            // Otherwise DoBreak would have switched to the correct subsection already
            if (!reqFirstPage)
            {
                CurrentPageSet.GoToFirstPage(0);
                CurrentPageArea.GoToFirstChild();
            }
            // The root subform is used to display all form elements that does not have a direct pageset breaker
            SubformLayoutContentNode rootLayoutContentNode = SubformLayoutContentNode.CreateSubform(topForm, true);
            CurrentContentArea.AddRootSubform(rootLayoutContentNode);

            //Faster than using the root node's find element method
            BuildSubform(rootLayoutContentNode);

            // BuildSubform() is a recursive method that terminates inside the method. When it does, we are at the last node of
            // the FormDOM tree. This doesn't mean that we are necessarily on the last page area because the last few subforms
            // with can be explicit draw orders that are associated with a previous page area.
            if (_isOrderedOccurrence && CurrentPageSet is LayoutOrderedOccurrencePageSetNode)
            {
                (CurrentPageSet as LayoutOrderedOccurrencePageSetNode).FillInBlankPages();
            }
            else if (CurrentPageSet is LayoutQualifiedPageSetNode)
            {
                LayoutPageAreaNode tempPageArea = CurrentPageArea;

                int terminating =
                    (CurrentPageSet as LayoutQualifiedPageSetNode).TerminateQualifiedPageSet();
                if (terminating == 1)
                {
                    HandleQualfiedPageSetTermination(tempPageArea);
                }
                else if (terminating == -1)
                {
                    (CurrentPageSet as LayoutQualifiedPageSetNode).ForceLastPage();
                }
            }
        }

        /// <summary>
        /// Re-lays the content between the first and last used content areas of pPageToCopy into
        /// the current page. ContentAreaUseOrder supplies the indexes, and an empty list does
        /// nothing. The result is always false.
        /// </summary>
        private bool HandleQualfiedPageSetTermination(LayoutPageAreaNode pPageToCopy)
        {
            IReadOnlyList<int> useOrder = pPageToCopy.ContentAreaUseOrder;
            int firstPage = -1;
            int lastPage = -1;

            if (useOrder.Count <= 0)
            {
                return false;
            }
            else if (useOrder.Count == 1)
            {
                firstPage = useOrder[0];
            }
            else
            {
                firstPage = useOrder[0];
                lastPage = useOrder[useOrder.Count - 1];
            }

            LayoutElement startNode = pPageToCopy.ContentAreas[firstPage].GetFirstLeafNode();
            LayoutElement endNode = (lastPage == -1) ? pPageToCopy.ContentAreas[firstPage].GetLastLeafNode() : pPageToCopy.ContentAreas[lastPage].GetLastLeafNode();

            BuildSubsection(startNode, endNode);

            return false;
        }

        /// <summary>
        /// The ancestor chain of the start node is collected up to the first non-subform/area
        /// element. Layout then restarts from the form root, skipping down that chain to the start
        /// node.
        /// </summary>
        private void BuildSubsection(LayoutElement pStartNode, LayoutElement pEndNode)
        {
            // Find the root node for the duplex page set
            FormDOMElement topForm = pStartNode.FormDOMElement;
            LinkedList<FormDOMElement> hierarchy = new LinkedList<FormDOMElement>();
            hierarchy.AddFirst(topForm);
            topForm = topForm.Parent;

            while (topForm != null && (topForm.TemplateElement is SubForm ||
                                       topForm.TemplateElement is Area))
            {
                hierarchy.AddFirst(topForm);
                topForm = topForm.Parent;
            }

            //If we found a valid Root node
            SubformLayoutContentNode rootLayoutContentNode = SubformLayoutContentNode.CreateSubform(_formDOM.RootFormDOMElement, true);
            CurrentContentArea.AddRootSubform(rootLayoutContentNode);
            try
            {
                // hierarchy.First is the topmost subform and is skipped. Its child in the chain is
                // where the descent starts.
                BuildSubsection(rootLayoutContentNode, hierarchy.First.Next, pEndNode);
                (CurrentPageSet as LayoutQualifiedPageSetNode).CleanUpExitPageSwitch();
            }
            //The End Node is never found due to the RootNode being different by copying, so backup and exit
            catch (InvalidOperationException)
            {
                //No need to cleanup, we catch it here
                CurrentPageSet.RollBackToPreviousPage();
                CurrentPageSet.RollBackToPreviousPage();
                (CurrentPageSet as LayoutQualifiedPageSetNode).ForceLastPage();
            }
        }

        /// <summary>
        /// Recursive method to build the layout tree given a parent node in the tree,
        /// starting at the element described by the hierarchy node and stopping at the end node
        /// </summary>
        private SubformLayoutContentNode BuildSubsection(SubformLayoutContentNode parent, LinkedListNode<FormDOMElement> current, LayoutElement pEndNode)
        {
            //Total number of children
            SubformLayoutContentNode curParentNode = parent;

            int count = curParentNode.FormDOMElement.ChildrenCount;

            //Reference to children
            IReadOnlyList<FormDOMElement> children = curParentNode.FormDOMElement.FormDOMElements;

            //determine our starting point for the children
            int index = 0;
            if(current != null)
            {
                // When the chain element is not a child here, the chain is abandoned and all
                // children are built from the first one on.
                if((index = parent.FormDOMElement.IndexOf(current.Value)) == -1)
                {
                    index = 0;
                    current = null;
                }
                else
                {
                    if(current.Next != null)
                    {
                        current = current.Next;
                    }
                    else
                    {
                        current = null;
                    }
                }
            }

            //Now fill the children
            for (int i = index; i < count; ++i)
            {
                if (children[i].TemplateElement is Mirilix.XFA.DOMTemplate.Draw ||
                    children[i].TemplateElement is Mirilix.XFA.DOMTemplate.Field)
                {
                    if ((children[i].TemplateElement as Container).Presence == Presence.visible ||
                         (children[i].TemplateElement as Container).Presence == Presence.invisible)
                    {
                        LayoutContentNode node = new LayoutContentNode(children[i]);
                        SizeRichTextContent(node);

                        if (!curParentNode.AddContent(node))
                        {
                            //Make Note on the Page Area we are trying to copy from when constructing the new node
                            LayoutPageAreaNode oldArea = CurrentPageArea;
                            HandleOverFlow(node, ref curParentNode);
                            // A subsection must stay on one page. Any overflow that changes the
                            // page aborts the copy, and the outer handler catches it.
                            if (!object.ReferenceEquals(oldArea, CurrentPageArea))
                            {
                                throw new InvalidOperationException();
                            }
                        }

                        // Reaching the end node returns null, which unwinds every recursion level
                        // immediately.
                        if (object.ReferenceEquals(children[i], pEndNode.FormDOMElement))
                        {
                            return null;
                        }
                    }
                }
                else if (children[i].TemplateElement is Mirilix.XFA.DOMTemplate.ExclusionGroup)
                {
                    if ((children[i].TemplateElement as Container).Presence == Presence.visible ||
                         (children[i].TemplateElement as Container).Presence == Presence.invisible)
                    {
                        SubformLayoutContentNode newSubformContent =
                            SubformLayoutContentNode.CreateSubform(children[i], false);

                        if (curParentNode.HasOverflowed || !curParentNode.AddContent(newSubformContent))
                        {
                            //Make Note on the Page Area we are trying to copy from when constructing the new node
                            LayoutPageAreaNode oldArea = CurrentPageArea;
                            HandleOverFlow(newSubformContent, ref curParentNode);
                            if (!object.ReferenceEquals(oldArea, CurrentPageArea))
                            {
                                throw new InvalidOperationException();
                            }
                        }

                        if (object.ReferenceEquals(children[i], pEndNode.FormDOMElement))
                        {
                            return null;
                        }

                        curParentNode = BuildSubsection(newSubformContent, current, pEndNode);
                        if (curParentNode == null)
                        {
                            return null;
                        }
                        curParentNode = curParentNode.ImmediateParent as SubformLayoutContentNode;
                    }
                }
                else if (children[i].TemplateElement is Mirilix.XFA.DOMTemplate.SubForm ||
                         children[i].TemplateElement is Mirilix.XFA.DOMTemplate.Area)
                {
                    if ((children[i].TemplateElement as Container).Presence == Presence.visible ||
                         (children[i].TemplateElement as Container).Presence == Presence.invisible)
                    {
                        SubformLayoutContentNode newSubformContent =
                            SubformLayoutContentNode.CreateSubform(children[i], false);
                        if (curParentNode.HasOverflowed || !curParentNode.AddContent(newSubformContent))
                        {
                            //Make Note on the Page Area we are trying to copy from when constructing the new node
                            LayoutPageAreaNode oldArea = CurrentPageArea;
                            HandleOverFlow(newSubformContent, ref curParentNode);
                            if (!object.ReferenceEquals(oldArea, CurrentPageArea))
                            {
                                throw new InvalidOperationException();
                            }
                        }

                        if (object.ReferenceEquals(children[i], pEndNode.FormDOMElement))
                        {
                            return null;
                        }

                        curParentNode = BuildSubsection(newSubformContent, current, pEndNode);
                        if (curParentNode == null)
                        {
                            return null;
                        }

                        if (curParentNode.LayoutType == Layout.table)
                        {
                            (curParentNode as TableSubformLayoutContentNode).Adjust();
                        }
                        else if (curParentNode.LayoutType == Layout.row)
                        {
                            (curParentNode as RowSubformLayoutContentNode).AdjustRows();
                        }
                        HandleBreakAfter(newSubformContent, ref curParentNode);
                        curParentNode = curParentNode.ImmediateParent as SubformLayoutContentNode;
                    }
                }
                else if (children[i].TemplateElement is Mirilix.XFA.DOMTemplate.SubFormSet)
                {
                    //Transparently build subforms as we need them
                    curParentNode = BuildSubformSet(curParentNode, children[i]);
                }
            }

            return curParentNode;
        }
             
    }
}
