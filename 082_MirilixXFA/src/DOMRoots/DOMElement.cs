using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.SOM;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMRoots
{
    [DebuggerDisplay("Name = {Name.ToString()}, XFAName = {XFAName.ToString()}")]
    internal abstract class DOMElement
    {
        [XFAXMLProperty("name")]
        protected CData name;
        [XFAXMLProperty("id")]
        CData id;
        private string xfaName;
        private DOMElement parent = null;
        private IReadOnlyList<DOMElement> children = null;
        private SOMExpression somAddress = null;

        public abstract SOMExpression RootSOMExpression { get; }

        public virtual CData ID { get { return this.id; } }
        public int Index { get; internal set; }
        public int ClassIndex { get; internal set; }

        public virtual CData Name { get { return this.name; } }

        protected DOMElement() 
        {
        }

        protected DOMElement(DOMElement pParent)
        {
            this.parent = pParent;
        }

        /// <summary>
        /// Throws when no non-transparent parent exists. The class index found by the call below is
        /// discarded, so this method sets neither Index nor SOMAddress.
        /// </summary>
        private void SetIndexAndSOM()
        {
            if (NonTransparentParent == null)
            {
                throw new InvalidOperationException();
            }

            NonTransparentParent.FindClassIndexOfChild(this);
        }

        /// <summary>
        /// Follows Parent links up to the top. A parentless element returns itself.
        /// </summary>
        public DOMElement RootParent { get { return (Parent == null ? this : Parent.RootParent); } }

        /// <summary>
        /// Name of the XFA element which would be applied in result of toPDF/toHTML operations
        /// </summary>
        public virtual string XFAName
        {
            // The result is cached after the first read. An empty string is also cached, so the
            // attribute lookup runs at most once per instance.
            get 
            {
                if (xfaName != null)
                    return xfaName;

                // Expect that XFAName attribute will be set
                Object[] attrs = this.GetType().GetCustomAttributes(typeof(DOMXFANameAttribute), true);
                // A class without DOMXFANameAttribute gets an empty XFAName. Class-part matching
                // never selects it, and SetIndex gives it no ClassIndex.
                if ((attrs == null) ||(!attrs.Any()))
                {
                    return xfaName = String.Empty;
                }
                if (attrs.Count() != 1) 
                {
                    // Please check that all of DOM classes have attribute DOMXFANameAttribute
                    // Only one such attribute need to present
                    throw new InvalidOperationException();
                }

                return xfaName = (attrs[0] as DOMXFANameAttribute).XFAName;
            }
        }

        public virtual IReadOnlyList<DOMElement> Children 
        {
            get { return children; }
            protected set { children = value; }
        }

        public virtual IEnumerable<IList<DOMElement>> GroupedChildren
        { 
            // Returns null when there are no children. Children with no SOMAddress are left out of
            // every group. Grouping uses the address without indices, so a[0] and a[1] fall into
            // the same group.
            get 
            {
                if (Children == null)
                    return null;
                Dictionary<String, IList<DOMElement>> childrenGroupedBySOMAddress = new Dictionary<string, IList<DOMElement>>();
                
                foreach (DOMElement child in Children)
                {
                    string somExpStr;
                    
                    if (child.somAddress == null)
                        continue;

                    somExpStr = child.somAddress.CanonicalExpressionNoIndices;

                    if (childrenGroupedBySOMAddress.ContainsKey(somExpStr))
                    {
                        childrenGroupedBySOMAddress[somExpStr].Add(child);
                    }
                    else
                    {
                        List<DOMElement> group = new List<DOMElement>();
                        group.Add(child);
                        childrenGroupedBySOMAddress.Add(somExpStr, group);
                    }
                }
                List<IList<DOMElement>> indexedChildrenGroups = new List<IList<DOMElement>>();
                foreach (var groupedChildren in childrenGroupedBySOMAddress)
                {
                    indexedChildrenGroups.Add(groupedChildren.Value);
                }
                return indexedChildrenGroups;
            } 
        }

        /// <summary>
        /// Throws instead of returning 0 when Children is null. Check Children for null before
        /// reading this.
        /// </summary>
        public virtual int ChildrenCount 
        {
            get
            {
                if (Children == null)
                {
                    throw new InvalidOperationException();
                }
                return Children.Count();
            }
        }

        /// <summary>
        /// Counts pre-order siblings, including those inside transparent children, whose Name
        /// equals pChild's. Name is compared by reference unless CData overloads ==. If pChild is
        /// not found, the total number of matches is returned, not -1.
        /// </summary>
        public int FindIndexOfChild(DOMElement pChild)
        {
            int index = 0;
            var preOrderedChildren = GetPreOrderChildren(this);
            foreach (DOMElement child in preOrderedChildren)
            {
                if (child.Name == pChild.Name)
                {
                    if (object.ReferenceEquals(pChild, child))
                        return index;
                    ++index;
                }
            }
            return index;
        }

        /// <summary>
        /// Works like FindIndexOfChild but matches on XFAName. For example, siblings subform,
        /// subformSet, subform give the second subform index 1.
        /// </summary>
        public int FindClassIndexOfChild(DOMElement pChild)
        {
            int index = 0;
            var preOrderedChildren = GetPreOrderChildren(this);
            foreach (DOMElement child in preOrderedChildren)
            {
                if (child.XFAName == pChild.XFAName)
                {
                    if (object.ReferenceEquals(pChild, child))
                        return index;
                    ++index;
                }
            }
            return index;
        }

        public virtual DOMElement Parent
        {
            get
            {
                return parent;
            }
            protected set
            {
                parent = value;
            }
        }

        /// <summary>
        /// Skips parents that are INameable and transparent. If every ancestor is transparent, the
        /// loop runs out and RootParent is returned. A root element therefore gets itself back,
        /// never null.
        /// </summary>
        public DOMElement NonTransparentParent
        {
            get
            {
                INameable parent;
                DOMElement elem = this;

                while ((elem = elem.Parent) != null)
                {
                    parent = elem as INameable;
                    if ((parent == null) || (!parent.IsTransparent))
                        break;
                }

                return (elem == null? RootParent : elem);
            }
        }

        /// <summary>
        /// Indexes only the direct Children list. Elements nested inside transparent children are
        /// not reachable through this indexer.
        /// </summary>
        public DOMElement this[int index]
        {
            get
            {
                if (Children == null)
                {
                    throw new InvalidOperationException();
                }

                if (index < 0 || index >= Children.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }

                return Children[index];
            }
        }

        public virtual SOMExpression SOMAddress
        {
            get
            {
                return somAddress;
            }
            internal set
            {
                somAddress = value;
            }
        }

        /// <summary>
        /// Compare address part with childrens.
        /// </summary>
        /// <param name="classPart"><see cref="SOMExpressionPart"/></param>
        /// <param name="inferredIndex">Index of the child to pick when several children match.</param>
        /// <returns>Matched DOM children. </returns>
        private IEnumerable<DOMElement> MatchPart(SOMExpressionPart classPart, int inferredIndex)
        {
            List<DOMElement> matchedElems = new List<DOMElement>();

            // Get children of Non-transparent Parent.
            IReadOnlyList<DOMElement> children = GetNonTransparentChildren(this);

            if (classPart.IsAllChildrenPart)
            {
                return children;
            }

            foreach (var child in children)
            {
                // See 3.14 Page 207 in XFA 3.3 specification.
                // SOM does not support partial indexing to sibling parts, for example:
                // xfa[*][0].element_a
                // xfa[*][1].element_b
                // The string above is considered invalid

                if (classPart.ExplicitlyIndexed && !classPart.IsAllSiblingPart)
                {
                    if (String.Compare(classPart.PartSingleName, (string)child.Name) == 0 &&
                        classPart.PartIndex == child.Index)
                    {
                        matchedElems.Add(child);
                        return matchedElems;
                    }
                }
                else
                {
                    if (String.Compare((string)classPart.PartSingleName, (string)child.Name) == 0)
                    {
                        matchedElems.Add(child);
                    }
                }
            }

            // All children has been searched.
            // multiple indexes were set for all-siblings part.

            if (classPart.IsAllSiblingPart ||
                matchedElems.Count <= 1)
            {
                return matchedElems;
            }

            // Use inferred index of the child for single index scenario.
            IEnumerable<DOMElement> singleSearchElem = new List<DOMElement>(1);
            if (inferredIndex >= 0 && inferredIndex < matchedElems.Count)
                (singleSearchElem as List<DOMElement>).Add(matchedElems[inferredIndex]);
            return singleSearchElem;
        }

        /// <summary>
        /// Compare class address part with children.
        /// </summary>
        /// <param name="classPart"><see cref="SOMExpressionPart"/></param>
        /// <param name="inferredIndex">Index of the child to pick when several children match.</param>
        /// <returns>Matched DOM children. </returns>
        private IEnumerable<DOMElement> MatchClassPart(SOMExpressionPart classPart, int inferredIndex)
        {
            List<DOMElement> matchedElems = new List<DOMElement>();

            /* ########## Match XFA Class Name ########## */

            if (Children == null)
            {
                return matchedElems;
            }

            if (classPart.IsAllChildrenPart)
            {
                return Children;
            }

            foreach (var child in Children)
            {
                // See 3.14 Page 207 in XFA 3.3 specification.
                // SOM does not support partial indexing to sibling parts, for example:
                // xfa[*][0].element_a
                // xfa[*][1].element_b
                // The string above is considered invalid

                if (classPart.ExplicitlyIndexed && !classPart.IsAllSiblingPart)
                {
                    if (String.Compare(classPart.PartSingleName, child.XFAName) == 0 &&
                        classPart.PartIndex == child.ClassIndex)
                    {
                        matchedElems.Add(child);
                        return matchedElems;
                    }
                }
                else
                {
                    if (String.Compare(classPart.PartSingleName, child.XFAName) == 0)
                    {
                        matchedElems.Add(child);
                    }
                }
            }

            // All children has been searched.
            // multiple indexes were set for all-siblings part.

            if (classPart.IsAllSiblingPart ||
                matchedElems.Count <= 1)
            {
                return matchedElems;
            }

            // Use inferred index of the child for single index scenario.
            IEnumerable<DOMElement> singleSearchElem = new List<DOMElement>(1);
            if (inferredIndex >= 0 && inferredIndex < matchedElems.Count)
                (singleSearchElem as List<DOMElement>).Add(matchedElems[inferredIndex]);
            return singleSearchElem;
        }

        /// <summary>
        /// Match address and return all matched DOM children
        /// </summary>
        /// <param name="parts">
        /// <see cref="IList<SOMExpressionPart>"/>
        /// </param>
        /// <param name="currentIndex">Index to the current part being compared.</param>
        /// <param name="inferredIndexes">Indexes recorded on the way to the parent.</param>
        /// <param name="inferScope">Position in the recorded indexes used for the current part.</param>
        /// <returns>Matched DOM children.</returns>
        private IEnumerable<DOMElement> MatchAddress(IReadOnlyList<SOMExpressionPart> parts, int currentIndex, List<Tuple<int, int>> inferredIndexes, int inferScope)
        {
            List<DOMElement> matchedElements = new List<DOMElement>();
            IEnumerable<DOMElement> currentElems = null;

            if (parts[currentIndex].IsClassPart)
            {
                if (inferScope >= 0 && inferScope < inferredIndexes.Count)
                    currentElems = MatchClassPart(parts[currentIndex], inferredIndexes[inferScope].Item2);
                else
                    currentElems = MatchClassPart(parts[currentIndex], 0);
            }
            else
            {
                if (inferScope >= 0 && inferScope < inferredIndexes.Count)
                    currentElems = MatchPart(parts[currentIndex], inferredIndexes[inferScope].Item1);
                else
                    currentElems = MatchPart(parts[currentIndex], 0);
            }

            // A dead end at any level gives an empty list, never null.
            if (currentElems.Count() == 0)
            {
                return matchedElements;
            }
            currentIndex++;

            if (currentIndex == parts.Count())
            {
                return currentElems;
            }

            foreach (DOMElement elem in currentElems)
            {
                IEnumerable<DOMElement> elems = elem.MatchAddress(parts, currentIndex, inferredIndexes, inferScope - 1);
                if (elems != null && elems.Count() > 0)
                {
                    matchedElements.AddRange(elems);
                }
            }

            return matchedElements;
        }

        /// <summary>
        /// Walks upward from this element, trying the whole relative path at each ancestor. At
        /// every step it records this element's (Index, ClassIndex), so a path like a.b resolves to
        /// the instance on the same index line as the starting element.
        /// </summary>
        private IEnumerable<DOMElement> ProcessRelativePath(SOMExpression address)
        {
            IEnumerable<DOMElement> foundElems = null;
            IReadOnlyList<SOMExpressionPart> parts = address.ExpressionParts;

            // Record down index on the way to parent
            List<Tuple<int, int>> inferredIndexes = new List<Tuple<int, int>>();

            // Record down "." counts on the way to parent. 
            // Used for searching peers of the parent element.
            int inferScope = -1; 

            var elem = this;
            while (true)
            {
                foundElems = elem.MatchAddress(parts, 0, inferredIndexes, inferScope);
                if (foundElems.Count() > 0)
                {
                    return foundElems;
                }
                else
                {
                    // At the root, also try the case where the first part names the root itself,
                    // such as xfa.record. The root's own Index and ClassIndex must equal the part
                    // index, which defaults to 0 when not given.
                    if (elem.parent == null)
                    {
                        // Elem is root element, relative path may or may not specify root element node.
                        // For example: [$.][xfa.]record.purchaseOrder
                        if (parts[0].IsClassPart)
                        {
                            if (String.Compare(elem.XFAName, parts[0].PartSingleName) == 0 &&
                                elem.ClassIndex == parts[0].PartIndex)
                            {
                                foundElems = parts.Count == 1 ? new List<DOMElement> { elem } : elem.MatchAddress(parts, 1, inferredIndexes, inferScope);
                            }
                        }
                        else
                        {
                            if (String.Compare((string)elem.Name, parts[0].PartSingleName) == 0 &&
                                elem.Index == parts[0].PartIndex)
                            {
                                foundElems = parts.Count == 1 ? new List<DOMElement> { elem } : elem.MatchAddress(parts, 1, inferredIndexes, inferScope);
                            }
                        }

                        return foundElems;
                    }
                    else
                    {
                        // Item1 is the name index and Item2 the class index. MatchAddress picks
                        // whichever one fits the kind of part being matched.
                        inferredIndexes.Add(new Tuple<int,int>(elem.Index, elem.ClassIndex));
                        inferScope++;
                        elem = elem.parent;
                    }
                }
            }
        }

        /// <summary>
        /// A null address gives an empty list. An unqualified relative path uses the upward walk. A
        /// qualified relative path is combined with the nearest known SOM address. An absolute path
        /// is searched from the root with no parent dropping.
        /// </summary>
        public virtual IEnumerable<DOMElement> this[SOMExpression address]
        {
            get 
            {
                if (address == null)
                    return new List<DOMElement>();

                bool isQualifiedRelativePath = false;
                // Used only by DropParents when an unqualified retry happens. The retry is
                // unreachable here, because both branches that reach the search set
                // isQualifiedRelativePath to true.
                int preservedParts = 1;

                // Check if we have relative path, in this case try to apply address to the most 
                // qualified XFA element using relative path.
                if (address.IsRelativePath)
                {
                    // Unqualified relative path is resolved by walking up from this element.
                    if (!address.IsQualified)
                    {
                        return ProcessRelativePath(address);
                    }

                    // In qualified case, all parts of the relative path address are preserved.
                    preservedParts = address.ExpressionParts.Count();

                    isQualifiedRelativePath = true;
                    // Find the most qualified SOM address.
                    address = address.Combine(GetFirstAvailableSOMExpressionRecur(this));
                }
                else
                {
                    isQualifiedRelativePath = true;
                }

                // Balance leading parent parts of the qualified path before searching.
                IEnumerable<DOMElement> elems = SOMExpressionIndexerRecur(
                    address.BalanceQualifedPathsParentParts(), preservedParts, isQualifiedRelativePath, false);

                return elems;
            }
        }

        /// <summary>
        /// Climbs to the first ancestor that has a SOMAddress. If none has one, it falls back to
        /// this class's RootSOMExpression.
        /// </summary>
        protected SOMExpression GetFirstAvailableSOMExpressionRecur(DOMElement elem)
        {
            if (elem == null)
                return this.RootSOMExpression;

            if (elem.SOMAddress != null)
            {
                return elem.SOMAddress;
            }

            return GetFirstAvailableSOMExpressionRecur(elem.Parent);
        }

        /// <summary>
        /// Flattens transparent INameable children recursively, so their contents appear as direct
        /// children. Null input or null Children gives an empty list.
        /// </summary>
        private IReadOnlyList<DOMElement> GetNonTransparentChildren(DOMElement elem) 
        {
            IList<DOMElement> nonTransparentElems = new List<DOMElement>();
            if (elem == null || elem.Children == null)
            {
                return nonTransparentElems as IReadOnlyList<DOMElement>;
            }

            foreach (var child in elem.Children)
            { 
                if ((child is INameable) && (child as INameable).IsTransparent)
                {
                    foreach (var nonTransChild in GetNonTransparentChildren(child))
                    {
                        nonTransparentElems.Add(nonTransChild);
                    }
                    continue;
                }
                nonTransparentElems.Add(child);
            }

            return nonTransparentElems as IReadOnlyList<DOMElement>;
        }

        /// <summary>
        /// Unlike GetNonTransparentChildren, this keeps the transparent child itself, then adds its
        /// descendants. That order is what the sibling counts in FindIndexOfChild and
        /// FindClassIndexOfChild depend on. pElem.Children must not be null.
        /// </summary>
        private IReadOnlyList<DOMElement> GetPreOrderChildren(DOMElement pElem)
        {
            List<DOMElement> children = new List<DOMElement>();
            foreach (DOMElement child in pElem.Children)
            {
                children.Add(child);
                if( (child is INameable) && (child as INameable).IsTransparent)
                {
                    // Add descendant nodes of the transparent child.
                    if (child.Children != null)
                    {
                        children.AddRange(GetPreOrderChildren(child));
                    }
                }
            }
            return children;
        }

        /// <summary>
        /// Check if child element has non-transparent elements within following hierarchy.
        /// </summary>
        /// <param name="elem">Element whose hierarchy is checked.</param>
        /// <returns>True if a child that is not INameable is found in the hierarchy.</returns>
        private bool HasNonTransparentChildElement(DOMElement elem)
        {
            if (elem == null || elem.Children == null)
            {
                return false;
            }

            foreach (var child in elem.Children)
            {
                if (!(child is INameable))
                    return true;
                if (HasNonTransparentChildElement(child))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when this element is transparent and the part names it. Name is used if
        /// present, otherwise XFAName. The index is checked only for explicitly indexed parts when
        /// ignoreIndex is false.
        /// </summary>
        public virtual Boolean isTransparentTarget(
            SOMExpressionPart expressionPart, Boolean ignoreIndex)
        {
            if ((this is INameable) && (this as INameable).IsTransparent)
            {
                // Current elem is transparent, if it's the search target, compare if addtional
                // matching return true.
                if (String.Compare(expressionPart.PartSingleName, String.IsNullOrWhiteSpace((string)this.Name) ? XFAName : Name.ToString()) == 0)
                {
                    if (expressionPart.ExplicitlyIndexed && !ignoreIndex)
                    {
                        if (expressionPart.PartIndex == Index)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Search the children for elements matching the expression parts.
        /// </summary>
        /// <param name="searchStartElement">
        /// SOM expression is converted as "config.form...." when SOMExpressionIndexerRecur() is 
        /// first called. Even though the expression been set to search from "config", search
        /// actually starts from "form" node.
        /// </param>
        private IEnumerable<DOMElement> SearchForChildElements(
            IEnumerable<SOMExpressionPart> expressionParts,
            DOMElement searchStartElement,
            DOMElement currentElement,
            Boolean isQualifedSearch,
            Boolean ignoreIndex)
        {
            // SOM Search including:
            // 1. Search all children.
            // 2. Search index.
            // 3. Search name.

            // Search result list.
            List<DOMElement> results = new List<DOMElement>();

            if (expressionParts == null ||
                !expressionParts.Any())
            {
                return results;
            }

            // Only one expression part need to be find.
            Boolean isLastExpPart = (expressionParts.Count() == 1);

            // Always try to search the first expression part.
            SOMExpressionPart currentSOMPart = expressionParts.First();

            // 1. Search All children
            if (currentSOMPart.IsAllChildrenPart)
            {
                if (isLastExpPart)
                {
                    results.AddRange(GetNonTransparentChildren(searchStartElement));
                    return results;
                }
                else
                {
                    foreach (var child in GetNonTransparentChildren(searchStartElement))
                    {
                        results.AddRange(SearchForChildElements(expressionParts.Skip(1), child, child, isQualifedSearch, ignoreIndex));
                    }
                    return results;
                }
            }

            // 2. Search transparent
            // Contents in <subformSet>, <area>, <breakAfter>, <breakBefore>, <overflow> are inside transparent parent.
            if (!currentSOMPart.IsClassPart && currentElement.Children != null)
            {
                foreach (var child in currentElement.Children)
                {
                    if (child.isTransparentTarget(currentSOMPart, ignoreIndex))
                    {
                        //isTransparentTarget should already compare the index. No need to search index again.
                        IEnumerable<DOMElement> childElements = SearchForChildElements(expressionParts.Skip(1), searchStartElement, child, isQualifedSearch, ignoreIndex);
                        return childElements;
                    }
                }
            }

            // 3. Search name/class.
            // Process name and class in two scenarios:
            // a). Use child's "Name" attribute to match.(Default scenario)
            // b). Use child's "XFA name" attribute to match.
            // "Name" attribute has high priority.

            List<DOMElement> matchedChildren = new List<DOMElement>();
            if (currentSOMPart.IsClassPart)
            {
                foreach (var child in searchStartElement.Children ?? new List<DOMElement>())
                {
                    if (String.Compare(currentSOMPart.PartSingleName, child.XFAName) == 0)
                    {
                        matchedChildren.Add(child);
                    }
                }
            }
            else
            {
                // An unnamed child is matched by its XFAName. Escaped "\\." in a part is turned
                // back into a literal dot before comparing.
                foreach (var child in GetNonTransparentChildren(searchStartElement))
                {
                    // Compare non transparent child to handle scenario for searching: xfa.loadSummary.numericContinuation.#breakAfter[1].target"
                    // And <subformSet> to include <subforms /> with breakBefore/breakAfter as the last element.
                    // XFA name does not support "." in name attribute. Converting xfa.template as xfa\\.template could make "." literally
                    // as part of XFA name.
                    if (String.Compare(currentSOMPart.PartSingleName.Replace("\\.", "."), string.IsNullOrWhiteSpace((string)child.Name) ? child.XFAName : child.Name.ToString()) == 0)
                    {
                        matchedChildren.Add(child);
                    }
                }
            }

            #region All-skipped Search

            // For a [*] part that ends the path, only matched children with no non-INameable
            // descendants are kept.
            if (currentSOMPart.IsAllSiblingPart)
            {
                if (isLastExpPart)
                {
                    results.AddRange(matchedChildren.Where((c) => !HasNonTransparentChildElement(c) && true));
                }
                else
                {
                    foreach (DOMElement child in matchedChildren)
                    {
                        results.AddRange(SearchForChildElements(expressionParts.Skip(1), child, child, isQualifedSearch, ignoreIndex));
                    }
                }
                return results;
            }

            #endregion

            Int32 targetIndex = 0;
            foreach (DOMElement child in matchedChildren)
            {
                // Check index part.
                if (currentSOMPart.ExplicitlyIndexed && !ignoreIndex)
                {
                    if (currentSOMPart.IsClassPart)
                    {
                        targetIndex = child.ClassIndex;
                    }
                    else
                    {
                        targetIndex = child.Index;
                    }

                    // 1. Only 1 class part to found. 
                    // 2. All child expression part has been compared and match.
                    if (targetIndex == currentSOMPart.PartIndex)
                    {
                        if (isLastExpPart)
                        {
                            results.Add(child);
                        }
                        // 3. Continue to compare each child with child expression part.
                        else
                        {
                            foreach (DOMElement r in
                                SearchForChildElements(
                                    expressionParts.Skip(1), child, child, isQualifedSearch, ignoreIndex))
                            {
                                results.Add(r);
                            }
                        }
                    }
                }
                // Add all child elements with the same name.
                else if (isLastExpPart)
                {
                    results.Add(child);
                }
                else
                {
                    foreach (DOMElement r in
                        SearchForChildElements(
                            expressionParts.Skip(1), child, child, isQualifedSearch, ignoreIndex))
                    {
                        results.Add(r);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// The first part is skipped unless the root is transparent, because it names the root
        /// itself, such as config. When nothing is found, a non-qualified search retries after
        /// dropping parent parts, until DropParents returns null.
        /// </summary>
        private IEnumerable<DOMElement> SOMExpressionIndexerRecur(SOMExpression address, int preserveParts, bool isQualifiedRelativePart, bool ignoreIndex)
        {
            // Actual search start from "datasets" or "config" when qualified search begins (root element could not be "xfa" or "$"
            Boolean isTransparent = (RootParent is INameable) && (RootParent as INameable).IsTransparent;
            IEnumerable<DOMElement> foundElems =
                SearchForChildElements(
                    address.ExpressionParts.Skip(isTransparent ? 0 : 1), RootParent, RootParent, isQualifiedRelativePart, ignoreIndex);

            if (foundElems != null && foundElems.Any())
            {
                return foundElems;
            }
            else
            {
                // Qualified path is not searched again with dropped parents.
                if (isQualifiedRelativePart)
                {
                    return new List<DOMElement>();
                }

                // Drop current parent and take parent's parent parts for search.
                SOMExpression nextSearchExp = address.DropParents(preserveParts);

                // Current part expression has no parts left.
                if (nextSearchExp == null)
                {
                    return new List<DOMElement>();
                }
                return SOMExpressionIndexerRecur(nextSearchExp, preserveParts, isQualifiedRelativePart, ignoreIndex);
            }
        }

        /// <summary>
        /// indexTracker counts by XFAName and assigns ClassIndex. classIndexTracker counts by Name
        /// and assigns Index, despite the names. An element whose name equals this element's
        /// XFAName keeps its previous Index.
        /// </summary>
        private void SetIndex(DOMElement element, Dictionary<string, int> indexTracker, Dictionary<string, int> classIndexTracker)
        {
            // 4.3.7.4.5 Domain Dependent Semantics
            // For class and name attribute of element
            // Assign index count from highest order to lowest order.
            // For example:
            // <subformSet></subformSet>
            // <subformSet></subformSet>
            // <subformSet></subformSet>
            // <subform></subform>
            // Index result:
            // subformSet[0]
            // subformSet[1]
            // subformSet[2]
            // subform

            int currentIndex;
            if (!String.IsNullOrWhiteSpace(element.XFAName))
            {
                if (indexTracker.TryGetValue(element.XFAName, out currentIndex))
                {
                    element.ClassIndex = currentIndex;
                    indexTracker[element.XFAName] = indexTracker[element.XFAName] + 1;
                }
                else
                {
                    element.ClassIndex = 0;
                    indexTracker.Add(element.XFAName, 1);
                }
            }
            if (!String.IsNullOrWhiteSpace((string)element.Name) &&
                (String.Compare((string)element.name, XFAName) != 0))
            {
                if (classIndexTracker.TryGetValue((string)element.Name, out currentIndex))
                {
                    element.Index = currentIndex;
                    classIndexTracker[(string)element.Name] = classIndexTracker[(string)element.Name] + 1;
                }
                else
                {
                    element.Index = 0;
                    classIndexTracker.Add((string)element.Name, 1);
                }
            }
        }

        /// <summary>
        /// Transparent elements share the same counters as their parent's other children, so their
        /// contents are numbered as siblings. Only non-transparent elements with at least one child
        /// are queued for their own numbering pass.
        /// </summary>
        private void FindChildrenAndIndex(
            DOMElement element,
            List<DOMElement> children,
            Dictionary<string, int> indexTracker,
            Dictionary<string, int> classIndexTracker)
        {
            SetIndex(element, indexTracker, classIndexTracker);

            if (element is INameable && (element as INameable).IsTransparent)
            {
                if (element.Children != null)
                {
                    foreach (var child in element.Children)
                    {
                        FindChildrenAndIndex(child, children, indexTracker, classIndexTracker);
                    }
                }
            }
            else
            {
                if (element.Children != null && element.ChildrenCount > 0)
                    children.Add(element);
            }
        }

        private void SetIndices(DOMElement element)
        {
            if (element == null)
                throw new ArgumentNullException();

            List<DOMElement> childrenList = new List<DOMElement>();
            Dictionary<string, int> indexTracker = new Dictionary<string, int>();
            Dictionary<string, int> classIndexTracker = new Dictionary<string, int>();

            if (element.Children != null)
            {
                foreach (var child in element.Children)
                {
                    FindChildrenAndIndex(child, childrenList, indexTracker, classIndexTracker);
                }
            }

            foreach (var child in childrenList)
            {
                SetIndices(child);
            }
        }
        
        /// <summary>
        /// The root is always index 0 and class index 0. The tree is numbered depth first, with a
        /// fresh counter set for each non-transparent parent.
        /// </summary>
        public void SetIndicesRecursive()
        {
            Index = 0;
            ClassIndex = 0;
            SetIndices(this);
        }
    }
}
