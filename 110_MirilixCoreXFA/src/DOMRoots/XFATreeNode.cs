/*
 * Base for nodes of the XFA tree, holding a name, an owned child list and a parent link, and
 * computing each node's index, classIndex and SOM expression relative to its nearest
 * non-transparent ancestor. The indexer taking a SOMExpression resolves paths. Relative paths go
 * to ProcessRelativePath, which searches from this node and then from each ancestor in turn,
 * recording each level's indexes. Absolute paths go to ProcessQualifiedPath on the root. Both feed
 * MatchAddress, which matches one part at a time through MatchPart or MatchClassPart and looks
 * through transparent children as if their contents were direct siblings. Scripts reach the node
 * through ExecMethod, GetXFAProperty and SetXFAProperty, and resolved nodes have their subform
 * instance managers registered as dependencies on the XFARoot.
 */
using Type = System.Type;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.DOMAbstractFactory;
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.SOM;
using AddressTuple = System.Tuple<int, int>;

namespace Mirilix.Core.XFA.DOMRoots
{
    [System.Diagnostics.DebuggerDisplay(
        "name = {name==null ? \"\" : name.ToString()}, className = {className.ToString()}, nodes.count = {_nodes==null ? null : \"\"+_nodes.length}, HashCode = {GetHashCode()+\"\"}")]
    internal abstract class XFATreeNode : XFAObject
    {
        /// <summary>
        /// Script methods added at this level, each paired with the integer that GetMethods reports
        /// for it, listed ahead of the base class's methods.
        /// </summary>
        private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>
        {
            new Tuple<string, int>("resolveNode", 1),
            new Tuple<string, int>("resolveNodes", 1)
        };

        /// <summary>
        /// Script property names served by GetXFAProperty here; IsXFAProperty checks this list
        /// before asking the base class, and GetProperties lists these ahead of the base names.
        /// </summary>
        private static List<string> _properties = new List<string>
        {
            "all",
            "classAll",
            "classIndex",
            "index",
            "name",
            "nodes",
            "parent",
            "somExpression"
        };
        /// <summary>
        /// Stays null when the element has no name attribute; SOMExpression and the "name" script
        /// property then fall back to className.
        /// </summary>
        [XFAXMLProperty("name")] protected string _name;
        /// <summary>
        /// Every constructor creates this list with this node as owner and subscribes
        /// NodeListChanged, so an override of that hook sees each change to the children.
        /// </summary>
        protected XFATreeList _nodes;

        public override string className
        {
            get { return "tree"; }
        }

        protected XFATreeNode()
        {
            _nodes = new XFATreeList(this);
            _nodes.ListChanged += NodeListChanged;
        }

        protected XFATreeNode(XElement pElem)
        {
            XAttribute attr; // get attributes
            if ((attr = pElem.Attribute("name")) != null)
            {
                _name = attr.Value;
            }

            _nodes = new XFATreeList(this);
            _nodes.ListChanged += NodeListChanged;
        }

        protected XFATreeNode(XFATreeNode pTemplateNode)
        {
            _nodes = new XFATreeList(this);
            // Only the name is taken from the template; the new node starts with an empty child
            // list.
            _name = pTemplateNode.name;
            _nodes.ListChanged += NodeListChanged;
        }

        /// <summary>
        /// Counts the earlier nodes with the same className under the nearest non-transparent
        /// parent, including nodes inside transparent containers. The result is 0 when there is no
        /// such parent or the node is not found. Example: the third #subform under a form gives 2.
        /// </summary>
        public int classIndex
        {
            get
            {
                if (NonTransparentParent == null)
                {
                    return 0;
                }

                int index = 0;
                if (NonTransparentParent.FindClassIndexOfNode(this, ref index))
                {
                    return index;
                }

                return 0;
            }
        }

        /// <summary>
        /// Like classIndex but counts earlier nodes with the same name. Example: children A, A and
        /// then this A give 2, while a differently named node in between adds nothing.
        /// </summary>
        public int index
        {
            get
            {
                if (NonTransparentParent == null)
                {
                    return 0;
                }

                int index = 0;
                if (NonTransparentParent.FindIndexOfNode(this, ref index))
                {
                    return index;
                }

                return 0;
            }
        }

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public XFAList nodes
        {
            get { return _nodes; }
        }

        /// <summary>
        /// Only SetParent and subclasses assign this; the walks below stop when it is null.
        /// </summary>
        public XFATreeNode parent { get; protected set; }

        public string somExpression
        {
            get
            {
                // An absent expression is reported to scripts as an empty string rather than null.
                if (SOMExpression == null)
                {
                    return string.Empty;
                }

                return SOMExpression.ToString();
            }
        }

        /// <summary>
        /// Follows parent links to the top; a node without a parent is its own root.
        /// </summary>
        public XFATreeNode RootParent
        {
            get
            {
                XFATreeNode nodeRoot = this;
                while (nodeRoot.parent != null)
                {
                    nodeRoot = nodeRoot.parent;
                }

                return nodeRoot;
            }
        }

        /// <summary>
        /// Walks up until it reaches a Form and yields null once it reaches the XFARoot, so nodes
        /// outside the form subtree have no form root.
        /// </summary>
        internal Form FormDOMRoot
        {
            get
            {
                if (this is Form)
                {
                    return this as Form;
                }

                if (this is XFARoot)
                {
                    return null;
                }
                return parent.FormDOMRoot;
            }
        }

        /// <summary>
        /// Null when the top of the chain is not an XFARoot.
        /// </summary>
        internal XFARoot XFARoot
        {
            get
            {
                if (this is XFARoot)
                {
                    return this as XFARoot;
                }

                if (parent == null)
                {
                    return null;
                }

                return parent.XFARoot;
            }
        }

        /// <summary>
        /// Hook raised by _nodes on every list change; the base does nothing.
        /// </summary>
        internal virtual void NodeListChanged(object pSender, EventArgs e)
        {
        }

        internal void SetParent(XFATreeNode pParent)
        {
            parent = pParent;
        }

        /// <summary>
        /// True when pAncestor is this node itself or any node on its parent chain.
        /// </summary>
        internal bool SharesAncestor(XFATreeNode pAncestor)
        {
            for (var cur = this; cur != null; cur = cur.parent)
            {
                if (cur == pAncestor)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Recurses through every direct child, including properties and transparent nodes;
        /// overrides add their own reset.
        /// </summary>
        public virtual void ResetOverflow()
        {
            foreach (var child in DirectChildren)
            {
                child.ResetOverflow();
            }
        }

        /// <summary>
        /// Defers to the parent, giving null at the top unless a subclass answers.
        /// </summary>
        public virtual PageSet GetRelevantPageSet()
        {
            return parent?.GetRelevantPageSet();
        }

        /// <summary>
        /// All children in list order, unfiltered by class.
        /// </summary>
        public IReadOnlyList<XFATreeNode> DirectChildren
        {
            get { return _nodes.OrderedNodes; }
        }

        /// <summary>
        /// Keeps only the direct children whose className is a key of ChildrenClassTypes, building
        /// a new list on each call; with the base empty dictionary it is always empty.
        /// </summary>
        public IReadOnlyList<XFATreeNode> Children
        {
            get
            {
                var children = new List<XFATreeNode>();
                foreach (var child in DirectChildren)
                {
                    if (ChildrenClassTypes.ContainsKey(child.className))
                    {
                        children.Add(child);
                    }
                }

                return children;
            }
        }

        /// <summary>
        /// Same filter as Children, using ChildPropertyClassTypes instead.
        /// </summary>
        public IReadOnlyList<XFATreeNode> ChildProperties
        {
            get
            {
                var children = new List<XFATreeNode>();
                foreach (var child in DirectChildren)
                {
                    if (ChildPropertyClassTypes.ContainsKey(child.className))
                    {
                        children.Add(child);
                    }
                }

                return children;
            }
        }

        /// <summary>
        /// Counts all direct children, not only those in Children.
        /// </summary>
        public virtual int ChildrenCount
        {
            get
            {
                if (DirectChildren == null)
                {
                    throw new InvalidOperationException();
                }

                return DirectChildren.Count();
            }
        }

        /// <summary>
        /// Subclasses map the class names of their child nodes to types; the base returns a new
        /// empty map on each call.
        /// </summary>
        public virtual IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get { return new Dictionary<string, Type>(); }
        }

        public virtual IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return new Dictionary<string, Type>(); }
        }

        /// <summary>
        /// Walks the children depth first in order, adding one to pIndex for each earlier node that
        /// has the target's name. It descends into transparent children that are Variables, a
        /// PageSet or a listed child class, so their contents count as siblings. pIndex carries the
        /// count through the recursion, and a false result means the target was never reached.
        /// </summary>
        private bool FindIndexOfNode(XFATreeNode pTarget, ref int pIndex)
        {
            foreach (var child in DirectChildren)
            {
                if (child.name == pTarget.name)
                {
                    if (pTarget == child)
                    {
                        return true;
                    }

                    pIndex += 1;
                }

                // A transparent child with the same name is both counted and searched, because
                // this test is separate from the name test.
                if (child.IsTransparent && (child is Variables || child is PageSet || ChildrenClassTypes.ContainsKey(child.className)))
                {
                    if (child.FindIndexOfNode(pTarget, ref pIndex))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same walk as FindIndexOfNode, but it counts by className instead of name.
        /// </summary>
        private bool FindClassIndexOfNode(XFATreeNode pTarget, ref int pIndex)
        {
            foreach (var child in DirectChildren)
            {
                if (child.className == pTarget.className)
                {
                    if (pTarget == child)
                    {
                        return true;
                    }

                    pIndex += 1;
                }

                if (child.IsTransparent && (child is Variables || child is PageSet || ChildrenClassTypes.ContainsKey(child.className)))
                {
                    if (child.FindClassIndexOfNode(pTarget, ref pIndex))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Transparent nodes are left out of SOM expressions and sibling indexes, and matching
        /// looks through them to their children.
        /// </summary>
        public virtual bool IsTransparent
        {
            get { return false; }
        }

        /// <summary>
        /// Starts at the parent, never at this node, and skips transparent ancestors; null when
        /// there is no non-transparent ancestor.
        /// </summary>
        public XFATreeNode NonTransparentParent
        {
            get
            {
                var cur = this;
                while ((cur = cur.parent) != null)
                {
                    if (!cur.IsTransparent)
                        break;
                }

                return cur;
            }
        }

        /// <summary>
        /// Checked against DirectChildren before delegating to nodes.item, so a bad index raises
        /// ArgumentOutOfRangeException.
        /// </summary>
        public XFATreeNode this[int index]
        {
            get
            {
                if (DirectChildren == null)
                {
                    throw new InvalidOperationException();
                }

                if (index < 0 || index >= DirectChildren.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }

                return nodes.item(index);
            }
        }

        /// <summary>
        /// Built recursively from the nearest non-transparent parent's expression. A named node
        /// appends its name with its same-name index, and an unnamed one appends "#" plus its
        /// className with its class index. The top node uses its name, or its className when it has
        /// none. Example: the second unnamed subform under form1 appends "#subform" with index 1.
        /// </summary>
        public virtual SOMExpression SOMExpression
        {
            get
            {
                if (NonTransparentParent != null)
                {
                    var nodeName = string.Empty;
                    var otherIndex = 0;
                    if (!string.IsNullOrEmpty(name))
                    {
                        nodeName = name;
                        NonTransparentParent.FindIndexOfNode(this, ref otherIndex);
                    }
                    else
                    {
                        nodeName = "#" + className;
                        NonTransparentParent.FindClassIndexOfNode(this, ref otherIndex);
                    }

                    // Index 0 is left out, so the first match appends a bare name.
                    if (otherIndex == 0)
                    {
                        return NonTransparentParent.SOMExpression.Append(nodeName);
                    }

                    return NonTransparentParent.SOMExpression.Append(nodeName, otherIndex);
                }

                return new SOMExpression(string.IsNullOrEmpty(name) ? className : name.ToString());
            }
        }

        /// <summary>
        /// Gives the children that match one name part. An all-children part returns every direct
        /// child, a class part gives nothing here because MatchClassPart handles it, and "parent"
        /// gives the parent. Otherwise a child matches by name when it is non-transparent or an
        /// Area, and transparent children are searched through. pMatchCount is shared across that
        /// recursion, so an explicit index picks the nth match in flattened order and returns it
        /// alone.
        /// </summary>
        protected virtual IEnumerable<XFATreeNode> MatchPart(SOMExpressionPart pPart, int inferredIndex, ref int pMatchCount)
        {
            var potentialMatches = new List<XFATreeNode>();

            if (pPart.IsAllChildrenPart)
            {
                return DirectChildren;
            }

            if (pPart.IsClassPart)
            {
                return potentialMatches;
            }

            if (string.Equals(pPart.PartSingleName, "parent"))
            {
                return new List<XFATreeNode>
                {
                    parent
                };
            }

            foreach (var child in DirectChildren)
            {
                var matchFound = false;
                // An Area matches by its own name even though it is transparent.
                if ((!child.IsTransparent || child is DOMHierarchy.Area) && pPart.PartSingleName == child.name)
                {
                    if (pPart.ExplicitlyIndexed)
                    {
                        if (pMatchCount == pPart.PartIndex)
                        {
                            return new List<XFATreeNode>
                            {
                                child
                            };
                        }
                    }
                    else
                    {
                        potentialMatches.Add(child);
                        matchFound = true;
                    }

                    // Counted for every name match, indexed or not, so an explicit index counts
                    // all earlier matches.
                    pMatchCount += 1;
                }

                // WARNING: Do not merge this as an else if
                // We need to do transparent check to check area and then if the area doesnt match then check if its the name
                // of a non transparent child
                if (!matchFound && child.IsTransparent)
                {
                    // The nested search shares pMatchCount; under an explicit index a non-empty
                    // result is already the indexed match, so it is returned as is.
                    var childrenWithName = child.MatchPart(pPart, inferredIndex, ref pMatchCount);
                    if (childrenWithName.Count() > 0)
                    {
                        if (pPart.ExplicitlyIndexed)
                        {
                            return childrenWithName;
                        }

                        potentialMatches.AddRange(childrenWithName);
                    }
                }
            }

            return potentialMatches;
        }

        /// <summary>
        /// Class counterpart of MatchPart: children match when their className equals the part.
        /// There is no Area or parent rule, and transparent children are searched even when they
        /// matched themselves.
        /// </summary>
        private IEnumerable<XFATreeNode> MatchClassPart(SOMExpressionPart pPart, int inferredIndex, ref int pMatchCount)
        {
            var potentialMatches = new List<XFATreeNode>();
            if (pPart.IsAllChildrenPart)
            {
                return DirectChildren;
            }

            foreach (var child in DirectChildren)
            {
                if (pPart.PartSingleName == child.className)
                {
                    if (pPart.ExplicitlyIndexed)
                    {
                        if (pMatchCount == pPart.PartIndex)
                        {
                            return new List<XFATreeNode>
                            {
                                child
                            };
                        }
                    }
                    else
                    {
                        potentialMatches.Add(child);
                    }

                    pMatchCount += 1;
                }

                if (child.IsTransparent)
                {
                    var childrenWithName = child.MatchClassPart(pPart, inferredIndex, ref pMatchCount);
                    if (childrenWithName.Count() > 0)
                    {
                        if (pPart.ExplicitlyIndexed)
                        {
                            return childrenWithName;
                        }

                        potentialMatches.AddRange(childrenWithName);
                    }
                }
            }

            return potentialMatches;
        }

        /// <summary>
        /// Resolves parts from currentIndex to the end, starting from this node. It takes an
        /// inferred index from inferredIndexes[inferScope] (Item1 for name parts, Item2 for class
        /// parts), matches the current part and narrows several matches to the one at that index.
        /// It then recurses into each match for the next part with inferScope one lower and class
        /// fallback on.
        /// </summary>
        private IEnumerable<XFATreeNode> MatchAddress(IReadOnlyList<SOMExpressionPart> parts, int currentIndex, List<AddressTuple> inferredIndexes, int inferScope,
            bool pCheckClassPart)
        {
            var nodeList = new List<XFATreeNode>();
            IEnumerable<XFATreeNode> potentialMatches = null;
            var curPart = parts[currentIndex];
            var matchCount = 0;
            // With inferScope out of range the inferred index stays 0, so several plain matches
            // narrow to the first one.
            var inferredIndex = 0;
            // if the some expression was given in the form A.B.C.$.D[1] then we should start using infer index at C ( essentially filter
            // out the B that does not have an A parent )
            if (inferScope >= 0 && inferScope < inferredIndexes.Count)
            {
                if (curPart.IsClassPart)
                {
                    inferredIndex = inferredIndexes[inferScope].Item2;
                }
                else
                {
                    inferredIndex = inferredIndexes[inferScope].Item1;
                }
            }

            // A transparent node resolves from its non-transparent parent, which reaches the
            // transparent node's children through the walk in MatchPart.
            var parentNode = IsTransparent ? NonTransparentParent : this;
            // Attempt 1: Try non transparent node as we dont sub behind them
            if (curPart.IsClassPart)
            {
                potentialMatches = parentNode.MatchClassPart(curPart, inferredIndex, ref matchCount);
            }
            else
            {
                potentialMatches = parentNode.MatchPart(curPart, inferredIndex, ref matchCount);
                // Attempt 2: Try intrepreting part as class
                if (pCheckClassPart && potentialMatches.Count() == 0)
                {
                    // Reset so that an explicit index counts class matches from zero.
                    matchCount = 0;
                    // instanceManager is looked up as the sibling named "_" plus this node's name,
                    // searched from the parent without climbing further. Example: a node named row
                    // looks for "_row".
                    if (curPart.PartSingleName == "instanceManager")
                    {
                        if (parent != null)
                        {
                            potentialMatches = parent.ProcessRelativePath(
                                new SOMExpression(name != null ? ("_" + name.ToString()) : "_"), false);
                        }
                    }
                    else
                    {
                        potentialMatches = parentNode.MatchClassPart(curPart, inferredIndex, ref matchCount);
                    }
                }
            }

            // Fix potentialMatches based on inferred index
            if (!curPart.IsAllChildrenPart && !curPart.IsAllSiblingPart && potentialMatches.Count() > 1 && inferredIndex >= 0 &&
                inferredIndex < potentialMatches.Count())
            {
                // Example: an inferred index of 1 with three matches keeps only the second;
                // all-children and all-sibling parts keep every match.
                potentialMatches = new List<XFATreeNode>
                {
                    potentialMatches.ElementAt(inferredIndex)
                };
            }

            // Uhoh we didnt find any children that match the expression
            if (potentialMatches.Count() == 0)
            {
                return nodeList;
            }

            // Are we at the end of the expression
            // inferring indexes has to be done before this
            if ((currentIndex += 1) == parts.Count())
            {
                // Narrowing has already happened, so the last part returns at most the inferred
                // match when it had several.
                return potentialMatches;
            }

            // Each transparent match searches from the same kind of non-transparent parent (see
            // above), so only the first is descended into, while every non-transparent match is.
            var hasProcessedTransparency = false;
            // Traverse the expression further
            foreach (XFATreeNode child in potentialMatches)
            {
                if (!child.IsTransparent || !hasProcessedTransparency)
                {
                    // Class fallback is on for every part after the first, and inferScope drops
                    // one level per step down the path.
                    var matchList = child.MatchAddress(parts, currentIndex, inferredIndexes, inferScope - 1, true);
                    if (matchList != null && matchList.Count() > 0)
                    {
                        // Dont join the expressions if we explicitly wanted a particular index
                        if (matchList.Count() == 1 && parts[currentIndex].ExplicitlyIndexed)
                        {
                            return matchList;
                        }

                        nodeList.AddRange(matchList);
                    }

                    if (child.IsTransparent)
                        hasProcessedTransparency = true;
                }
            }

            return nodeList;
        }

        /// <summary>
        /// Handles a path from the root. A lone "xfa" part gives the XFARoot. A record root
        /// resolves from the root subform's data element, starting at the third part. Otherwise the
        /// first part must equal this node's className, and matching continues at the second part.
        /// In every other case the result is null.
        /// </summary>
        private IEnumerable<XFATreeNode> ProcessQualifiedPath(SOMExpression address)
        {
            IEnumerable<XFATreeNode> matches = null;
            var parts = address.ExpressionParts;
            var inferredIndexes = new List<AddressTuple>();

            // Qualified paths use no inferred indexes: the list stays empty and the scope stays at
            // -1.
            var inferScope = -1;

            if (parts.Count == 1 && parts[0].PartSingleName == "xfa")
            {
                matches = new List<XFATreeNode>
                {
                    XFARoot
                };
            }
            else if (address.RootNode == SOMRootNode.record)
            {
                if (XFARoot.Form != null && XFARoot.Form.RootSubform != null && XFARoot.Form.RootSubform.DataElement != null)
                {
                    matches = XFARoot.Form.RootSubform.DataElement.MatchAddress(parts, 2, inferredIndexes, inferScope, true);
                }
            }
            else if (parts[0].IsClassPart)
            {
                // Start from the first populated node
                if (string.Compare(className, parts[0].PartSingleName) == 0)
                {
                    matches = MatchAddress(parts, 1, inferredIndexes, inferScope, true);
                }
            }
            else
            {
                if (string.Compare(className, parts[0].PartSingleName) == 0)
                {
                    matches = MatchAddress(parts, 1, inferredIndexes, inferScope, true);
                }
            }

            return matches;
        }

        /// <summary>
        /// Searches from this node and then from each ancestor in turn. On each climb it records
        /// that level's (index, classIndex) and raises inferScope, so a match found higher up is
        /// narrowed back down to the same instance positions. Example: from a field in row[1],
        /// "row.B" fails in the field and in the row, then at their parent the several rows narrow
        /// to row[1] using the recorded index 1, and B is narrowed by the field's own index.
        /// </summary>
        public IEnumerable<XFATreeNode> ProcessRelativePath(SOMExpression address, bool pSearchAncestors = true)
        {
            if (address.ExpressionParts.Count == 0)
            {
                return new List<XFATreeNode>();
            }

            IEnumerable<XFATreeNode> matches = null;
            var parts = address.ExpressionParts;

            var inferredIndexes = new List<AddressTuple>();
            var inferScope = -1;

            var startIndex = 0;
            if (parts[0].IsThisPart)
            {
                // A this-part on its own resolves to this node.
                if (parts.Count < 2)
                {
                    return new List<XFATreeNode>
                    {
                        this
                    };
                }

                startIndex = 1;
            }

            var curParent = this;
            while (true)
            {
                // On these attempts class fallback is off for the first part only; recursion turns
                // it on for later parts.
                matches = curParent.MatchAddress(parts, startIndex, inferredIndexes, inferScope, false);
                if (matches.Count() > 0)
                {
                    return matches;
                }

                // Climbing stops at the top or when the caller asked not to search ancestors.
                if (curParent.parent != null && pSearchAncestors)
                {
                    inferredIndexes.Add(new AddressTuple(curParent.index, curParent.classIndex));
                    inferScope += 1;
                    curParent = curParent.parent;
                }
                else
                {
                    // At the top, only paths that begin with "xfa" get one more try from that
                    // node, skipping the first part.
                    if (string.Compare("xfa", parts[0].PartSingleName) != 0)
                    {
                        break;
                    }

                    // Start from the first node
                    if (parts.Count == 1)
                    {
                        return new List<XFATreeNode>
                        {
                            XFARoot
                        };
                    }

                    matches = curParent.MatchAddress(parts, 1, inferredIndexes, inferScope, true);
                    if (matches.Count() > 0)
                    {
                        return matches;
                    }

                    break;
                }
            }

            // Last try: match again from this node with no inferred indexes and class fallback on
            // for the first part.
            matches = MatchAddress(parts, startIndex, inferredIndexes, -1, true);
            return matches;
        }

        /// <summary>
        /// A null address gives an empty list. Relative unqualified paths search ancestors,
        /// relative qualified paths stay at this node, and absolute paths resolve from the root.
        /// </summary>
        public virtual IEnumerable<XFATreeNode> this[SOMExpression address]
        {
            get
            {
                if (address == null)
                {
                    return new List<XFATreeNode>();
                }

                if (address.IsRelativePath)
                {
                    if (!address.IsQualified)
                    {
                        return ProcessRelativePath(address, true);
                    }

                    return ProcessRelativePath(address, false);
                }

                return RootParent.ProcessQualifiedPath(address);
            }
        }

        public override string nodeExpression
        {
            get { return SOMExpression.ToString(); }
        }

        /// <summary>
        /// Any exception from the resolve methods or the base, for example from an empty argument
        /// list, is logged and returned as a void value.
        /// </summary>
        public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
        {
            try
            {
                switch (pMethodName)
                {
                    case "resolveNode":
                        return _resolveNode(pArgs);
                    case "resolveNodes":
                        return _resolveNodes(pArgs);
                    default:
                        return base.ExecMethod(pMethodName, pArgs);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + e.Message);
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        public override List<string> GetProperties()
        {
            var names = new List<string>();
            names.AddRange(_properties);
            names.AddRange(base.GetProperties());
            return names;
        }

        public override List<Tuple<string, int>> GetMethods()
        {
            var names = new List<Tuple<string, int>>();
            names.AddRange(_methods);
            names.AddRange(base.GetMethods());
            return names;
        }

        /// <summary>
        /// Only "name" is handled here; a failed conversion returns false, and other names go to
        /// the base, whose exceptions are not caught here.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "name":
                        _name = JSArgConvert.ToStr(pValue.JSValue);
                        return true;
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }

            return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// Exceptions while reading any property, including base properties, are logged and turned
        /// into a void value.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "all":
                        // Resolves "name[*]" from the parent, giving every sibling that shares
                        // this name, and registers their instance managers as dependencies.
                        var nodesWithName = new XFAList(parent[new SOMExpression(name + "[*]")]);
                        RegisterListDependencies(nodesWithName);
                        return new JSXFAVal(jsXFAType.JSObject, nodesWithName);
                    case "classAll":
                        // Same as "all" but by "#" plus className, giving all siblings of this
                        // class.
                        var nodesWithClassName = new XFAList(parent[new SOMExpression("#" + className + "[*]")]);
                        RegisterListDependencies(nodesWithClassName);
                        return new JSXFAVal(jsXFAType.JSObject, nodesWithClassName);
                    case "classIndex":
                        return new JSXFAVal(jsXFAType.JSInteger, classIndex);
                    case "index":
                        return new JSXFAVal(jsXFAType.JSInteger, index);
                    case "name":
                        // An unnamed node reports its className as its name.
                        if (string.IsNullOrEmpty(_name))
                        {
                            return new JSXFAVal(jsXFAType.JSString, className);
                        }

                        return new JSXFAVal(jsXFAType.JSString, _name);
                    case "nodes":
                        return new JSXFAVal(jsXFAType.JSObject, _nodes);
                    case "parent":
                        return new JSXFAVal(jsXFAType.JSObject, parent);
                    case "somExpression":
                        // Scripts get IndexedExpression, while the C# somExpression property uses
                        // ToString.
                        return new JSXFAVal(jsXFAType.JSString, SOMExpression.IndexedExpression);
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            } catch(Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        /// <summary>
        /// Takes only the first match, and only when it is an XFANode; no match or another node
        /// kind gives a void value. The match's subform ancestors have their instance managers
        /// registered.
        /// </summary>
        protected virtual JSXFAVal _resolveNode(List<object> pArgs)
        {
            var path = pArgs[0] as string;
            var node = this[new SOMExpression(path)].FirstOrDefault() as XFANode;
            if (node != null)
            {
                if (node is XFANode)
                {
                    RegisterInstanceMgmtHierarchy(node as XFANode);
                }

                return new JSXFAVal(jsXFAType.JSObject, node);
            }

            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        /// <summary>
        /// Wraps every match in an XFAList and registers instance managers for the XFANode items.
        /// </summary>
        protected virtual JSXFAVal _resolveNodes(List<object> pArgs)
        {
            var path = pArgs[0] as string;
            var nodeList = new XFAList(this[new SOMExpression(path)]);
            RegisterListDependencies(nodeList);
            return new JSXFAVal(jsXFAType.JSObject, nodeList);
        }

        protected void RegisterListDependencies(XFAList pList)
        {
            for (int i = 0; i < pList.length; i++)
            {
                if (pList.item(i) is XFANode)
                {
                    RegisterInstanceMgmtHierarchy(pList.item(i) as XFANode);
                }
            }
        }

        /// <summary>
        /// Walks the container chain starting at pNode itself and registers each SubForm's instance
        /// manager with the XFARoot; because of the do-while, pNode must not be null.
        /// </summary>
        protected void RegisterInstanceMgmtHierarchy(XFANode pNode)
        {
            var node = pNode;
            do
            {
                if (node is SubForm)
                {
                    XFARoot.RegisterDependency((node as SubForm).GetInstanceMgr());
                }

                node = node.ParentContainer;
            } while (node != null);
        }

        /// <summary>
        /// No-op at this level; subclasses clear their own data.
        /// </summary>
        public virtual void ResetData()
        {
        }

        /// <summary>
        /// Recurses only through Children, so property nodes and children not listed in
        /// ChildrenClassTypes are not reset, unlike ResetOverflow, which visits every direct child.
        /// </summary>
        public virtual void ResetAllData()
        {
            foreach (var child in Children)
            {
                child.ResetAllData();
            }
        }

        /// <summary>
        /// Does nothing here, so scripting failures are silent unless a subclass overrides this.
        /// </summary>
        protected virtual void LOG_DEBUG_SCRIPTING_MSG(string msg)
        {
        }
    }
}
