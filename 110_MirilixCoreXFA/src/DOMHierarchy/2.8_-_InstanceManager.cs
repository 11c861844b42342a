/*
 * Manages the repeated copies of one template subform or subform set. The copies sit as siblings
 * of this node under a shared parent. The data DOM is kept in step as copies are added, inserted,
 * moved or removed. Instances are found each time by comparing every sibling's TemplateRef with
 * the stored prototype, so the instance list is rebuilt from the parent's children on each call. A
 * change first checks that the form is not signed and that the min/max limits hold. It then edits
 * the form tree, adds or detaches the matching data nodes under the nearest bound ancestor, and
 * requests recalculation and layout. Scripts reach all of this through the count, min and max
 * properties and the five named methods, which ExecMethod dispatches by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

using Mirilix.Core.XFA.DOMFormCreation;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /// <summary>
    /// The manager's name is the prototype's name with a leading underscore, so for a subform named
    /// row it is _row, sitting beside the row instances.
    /// </summary>
    class InstanceManager : XFANode
    {
        /// <summary>
        /// The template subform or subform set being repeated; it is also the identity used to
        /// recognise instances through TemplateRef.
        /// </summary>
        private readonly XFANode _protoType;

        public override string className => "instanceManager";
        /// <summary>
        /// These defaults of 1 hold only until a constructor copies the prototype's limits; a max
        /// of -1 means no upper limit, as addInstance and setInstances check.
        /// </summary>
        private readonly int _min = 1;
        private readonly int _max = 1;

        public InstanceManager(SubForm pSubform)
        {
            if (pSubform == null)
                throw new ArgumentNullException();
            // Only template-model nodes are accepted, because instances are made by cloning this
            // prototype.
            if (!(pSubform.model is Template))
                throw new ArgumentException();

            // An unnamed subform gives the manager the name consisting of just the underscore.
            if (pSubform.name == null)
                _name = "_";
            else
                _name = "_" + pSubform.name;
            _protoType = pSubform;
            _min = pSubform.MinInstances;
            _max = pSubform.MaxInstances;
        }

        public InstanceManager(SubFormSet pSubformSet)
        {
            if (pSubformSet == null)
                throw new ArgumentNullException();
            if (!(pSubformSet.model is Template))
                throw new ArgumentException();

            _name = "_" + pSubformSet.name;
            _protoType = pSubformSet;
            _min = pSubformSet.MinInstances;
            _max = pSubformSet.MaxInstances;
        }

        public override XElement SerializeRecur()
        {
            var instanceManager = new XElement("instanceManager");
            return this.SerializeRecur(instanceManager);
        }

        /// <summary>
        /// Script-callable methods paired with their argument counts; GetMethods merges them with
        /// the base list.
        /// </summary>
        private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>() {
            Tuple.Create("addInstance", 1),
            Tuple.Create("insertInstance", 2),
            Tuple.Create("moveInstance", 2),
            Tuple.Create("removeInstance", 1),
            Tuple.Create("setInstances", 1)
        };

        private static List<string> _properties = new List<string>() { "count", "max", "min" };

        public XFANode ProtoType { get => _protoType; }

        /// <summary>
        /// Setting count is the same as calling setInstances, so it follows the same signing and
        /// min/max rules and ignores out-of-range values without error.
        /// </summary>
        public int count
        {
            get => GetInstances().Count;
            set => setInstances(value);
        }

        /// <summary>
        /// The order follows the parent's Children sequence, and the index arguments of
        /// insertInstance, moveInstance and removeInstance refer to this order. Siblings cloned
        /// from any other prototype are skipped.
        /// </summary>
        public List<XFANode> GetInstances()
        {
            var instances = new List<XFANode>();
            foreach (var node in parent.Children.OfType<XFANode>())
            {
                if (node.TemplateRef == _protoType)
                    instances.Add(node);
            }

            return instances;
        }

        /// <summary>
        /// Walks up from this manager's parent and stops at the first ancestor that is bindable and
        /// already has a data element. Returns null when no such ancestor exists; new instance data
        /// is placed relative to that element.
        /// </summary>
        private IBindable BoundParent
        {
            get
            {
                var p = (XFATreeNode)this;
                do
                {
                    p = p.parent;
                } while (p != null && (!(p is IBindable) || (p as IBindable).DataElement == null));

                return p as IBindable;
            }
        }

        /// <summary>
        /// Called only after form building and data adjustment in addInstance and insertInstance.
        /// It registers events, fires initialisation events through the form, then sets up
        /// calculate and validate on the new instance.
        /// </summary>
        private void InitScriptingHierarchy(XFANode pObj)
        {
            pObj.InitializeScriptingEvents();
            XFARoot.Form.TriggerInitializationEvents(pObj);
            pObj.InitializeCalculate();
            pObj.InitializeValidate();
        }

        /// <summary>
        /// True when the prototype itself binds to data: it is bindable, not transparent, and its
        /// match is not none. The whole instance then gets one data node; otherwise its bindable
        /// descendants are handled one by one.
        /// </summary>
        private bool BindablePrototype
        {
            get
            {
                return _protoType is IBindable && !_protoType.IsTransparent && (_protoType as IBindable).Match != BindMatch.none;
            }
        }

        /// <summary>
        /// Places the clone after the last existing instance, or directly after the manager when
        /// there is none, so instances stay contiguous. Returns null when the form is signed or the
        /// limit is reached. Example: max 3 and count 3 return null, while max -1 never blocks.
        /// </summary>
        public XFANode addInstance(bool pMerge = true, bool pTriggerLayout = true)
        {
            if (!CanModifyInstance()) //Proc 7.1 Table 4.1 Disallows this on a signed doc
                return null;

            if (_max != -1 && count >= _max)
                return null;

            var instance = (XFANode)_protoType.Clone();
            var lastSibling = GetInstances().LastOrDefault();
            if (lastSibling == null)
                parent.nodes.insertAfter(instance, this);
            else
                parent.nodes.insertAfter(instance, lastSibling);

            // Builds the clone's form children against the form's data root before its data nodes
            // are adjusted; pMerge is passed through unchanged.
            FormNodeBuilder.BuildFormChildren(instance, XFARoot.Form.FormDataRoot, pMerge, pAllowSameBinding: false);
            AdjustDataDOM_Added(instance);
            InitScriptingHierarchy(instance);
            // Recalculation is requested on this manager, not on the new instance.
            XFARoot.TriggerCalculate(this);

            // setInstances passes false here and requests a single layout pass after its loop.
            if (pTriggerLayout)
            {
                XFARoot.Form.SetTriggerLayout(instance);
            }

            return instance;
        }

        /// <summary>
        /// Inserts a record node according to the index specified. 
        /// </summary>
        /// <param name="pIndex">The index, considering the first sibling is at index 0.</param>
        /// <param name="pMerge"></param>
        /// <returns></returns>
        public XFANode insertInstance(int pIndex, bool pMerge = true)
        {
            //PROTECTED - Proc 7.1 Table 4.22

            //You cannot modify the instance in a signed document.
            if (!CanModifyInstance()) //Proc 7.1 Table 4.1 Disallows this on a signed document
                return null;

            // pIndex equal to count appends at the end, and count equal to _max stops at the
            // limit. Example: with three instances, indexes 0 to 3 are accepted.
            if (pIndex < 0 || pIndex > count || count == _max)
                return null;


            // a copy of the instance manager's subform is made as a new record
            var instance = (XFANode)_protoType.Clone();

            // the instances (the node to access the subforms) are accessed
            var instances = GetInstances();

            // if there's no instances yet
            if(instances.Count == 0)
            {
                // add the instance after this instance manager
                parent.nodes.insertAfter(instance, this);
            }
            // if the index is equal to the size of instances
            else if(pIndex == instances.Count)
            {
                // add the instance after the last node of the instances
                parent.nodes.insertAfter(instance, instances[pIndex - 1]);
            }
            else
            {
                // add the instance BEFORE the node at the given index
                parent.nodes.insert(instance, instances[pIndex]);
            }

            // Same completion sequence as addInstance, except that layout is always triggered
            // here.
            FormNodeBuilder.BuildFormChildren(instance, XFARoot.Form.FormDataRoot, pMerge, pAllowSameBinding: false);
            AdjustDataDOM_Added(instance);
            InitScriptingHierarchy(instance);
            XFARoot.TriggerCalculate(this);
            XFARoot.Form.SetTriggerLayout(instance);

            return instance;
        }

        /// <summary>
        /// Moves the instance at pToMove so that it ends up at position pWhere among the instances.
        /// Its data is detached before the form move and reattached after it. Out-of-range or equal
        /// indexes do nothing.
        /// </summary>
        public void moveInstance(int pToMove, int pWhere)
        {
            //Proc 7.1 Table 4.24 - don't allow moving on a signed document
            if (!CanModifyInstance())
                return;

            if (pToMove < 0 || pToMove >= count || pWhere < 0 || pWhere >= count || pToMove == pWhere)
                return;

            var instances = GetInstances();
            if (instances[pToMove] != null && instances[pWhere] != null)
            {
                // Add/Remove will throw if the parent is signed, so remove and add the data as well.
                var removedNode = instances[pToMove];
                // Moving forward, the node must land after the instance at pWhere. The node that
                // follows that instance becomes the insertion point, or the node is appended when
                // nothing follows. Example: A,B,C with a move from 0 to 2 gives B,C,A.
                if (pWhere > pToMove)
                {
                    var idx = parent.nodes.IndexOf(instances[pWhere]) + 1;
                    if (idx == parent.nodes.length)
                    {
                        parent.nodes.remove(removedNode);
                        AdjustDataDOM_Removed(removedNode);
                        parent.nodes.append(removedNode);
                        AdjustDataDOM_Added(removedNode);
                    }
                    else
                    {
                        // The node reference is taken before the removal below shifts the parent's
                        // indexes.
                        var replace = parent.nodes.OrderedNodes[idx];

                        parent.nodes.remove(instances[pToMove]);
                        AdjustDataDOM_Removed(removedNode);
                        parent.nodes.insert(instances[pToMove], replace);
                        AdjustDataDOM_Added(removedNode);
                    }
                }
                else
                {
                    // Moving backward, the node is inserted before the instance at pWhere.
                    // Example: A,B,C with a move from 2 to 0 gives C,A,B.
                    parent.nodes.remove(instances[pToMove]);
                    AdjustDataDOM_Removed(removedNode);
                    parent.nodes.insert(instances[pToMove], instances[pWhere]);
                    AdjustDataDOM_Added(removedNode);
                }
                XFARoot.TriggerCalculate(this);
                // instances[pToMove] still refers to the moved node, so layout is requested for it
                // at its new place.
                XFARoot.Form.SetTriggerLayout(instances[pToMove]);
            }
        }

        /// <summary>
        /// Refuses when removal would drop below min: with min 1 and count 1, the check 1 &gt; 0
        /// stops it. Otherwise the form node, its data nodes and its script registrations are
        /// removed in that order.
        /// </summary>
        public void removeInstance(int pToRemove, bool pTriggerLayout = true)
        {
            if (!CanModifyInstance()) //Proc 7.1 Table 4.1 Disallows this on a signed document
                return;

            if (pToRemove < 0 || pToRemove >= count || _min > count - 1)
                return;

            var instances = GetInstances();
            if (instances[pToRemove] != null)
            {
                var toRemove = instances[pToRemove];
                parent.nodes.remove(toRemove);
                AdjustDataDOM_Removed(toRemove);
                RemoveScriptCleanup(toRemove);
                XFARoot.TriggerCalculate(this);

                if (pTriggerLayout)
                {
                    // Layout is requested on the manager, because the removed instance has already
                    // been detached from the tree.
                    XFARoot.Form.SetTriggerLayout(this);
                }
            }
        }

        /// <summary>
        /// Brings the instance count to exactly pInstances by removing from the end or appending;
        /// targets outside min..max are ignored, and a max of -1 means unlimited. Example: 5
        /// instances with a target of 2 give diff -3, which removes indexes 4, 3 and 2.
        /// </summary>
        public void setInstances(int pInstances)
        {
            if (!CanModifyInstance()) //Proc 7.1 Table 4.1 Disallows this on a signed document
                return;

            if (pInstances < 0 || (pInstances < _min ) || (pInstances > _max && _max != -1))
                return;

            var instances = GetInstances();
            var diff = pInstances - instances.Count;

            if (diff == 0)
                return;

            if (diff < 0)
            {
                // Removing from the highest index downwards keeps the lower indexes valid while
                // the list shrinks.
                var idx = instances.Count - 1;
                while (diff++ != 0)
                    removeInstance(idx--, false);
            }
            else
            {
                // We cannot rely on count here
                while (diff-- != 0)
                    addInstance(true, false);
            }

            // One recalculation and one layout pass after all per-instance changes, which were
            // made with layout suppressed.
            XFARoot.TriggerCalculate(this);
            XFARoot.Form.SetTriggerLayout(this);
        }

        /// <summary>
        /// A missing form interface counts as unsigned, because only an explicit true blocks
        /// changes.
        /// </summary>
        private bool CanModifyInstance()
        {
            return XFARoot.Form.IPDFXFAForm?.IsSigned != true;
        }

        /// <summary>
        /// Containers that do not bind themselves but whose children bind: transparent subforms,
        /// subform sets and areas are searched through instead of being collected.
        /// </summary>
        private static bool HoldsBindables(XFATreeNode pNode)
        {
            if (pNode.className == "subform" && pNode.IsTransparent) return true;
            if (pNode.className == "subformSet") return true;
            if (pNode.className == "area") return true;

            return false;
        }

        /// <summary>
        /// Searches depth-first in child order, collecting each bindable non-transparent node it
        /// meets. It does not descend into the children of a node it has collected.
        /// </summary>
        private static IReadOnlyList<IBindable> FindBindableChildrenHelper(XFATreeNode pParent)
        {
            var children = new List<IBindable>();
            foreach (var node in pParent.Children)
            {
                if (node is IBindable && !node.IsTransparent)
                    children.Add(node as IBindable);
                else if (HoldsBindables(node))
                    children.AddRange(FindBindableChildrenHelper(node));
            }
            return children;
        }

        /// <summary>
        /// Gives each bindable in the new instance a data node under the right data parent, in
        /// instance order. For each bindable it works out an anchor path: its bind name under the
        /// bound parent, or a dataRef path cut at the all-siblings part. It resolves the anchor's
        /// parent, picks an insertion point after the previous instance's data, then reuses or
        /// creates the data node and inserts it. Nothing happens when no ancestor is bound.
        /// </summary>
        private void AdjustDataDOM_Added(XFANode pAdded)
        {
            var boundParent = BoundParent;
            if (boundParent == null)
                return;

            //must figure out how to position the newly created data elements.
            //Any bindable child of the added instance needs data creation
            var instances = GetInstances();

            IEnumerable<IBindable> bindables = null;
            if (BindablePrototype)
                bindables = new List<IBindable>() { pAdded as IBindable };
            else
                bindables = FindBindableChildrenHelper(pAdded);

            // Set only when the new instance is the first of several; its data then goes before
            // the existing first data child with the same name.
            XFATreeNode previousSibling = null;

            //holds the last handled bindable for each of the new data anchors
            var previous = new Dictionary<XFATreeNode, XFATreeNode>();
            // create the correct data structure if needed
            foreach (var node in bindables)
            {
                //We have a list of bindables H1, H2 etc
                //does it point to a dataRef or no
                //if dataRef we need to resolve that
                //if not then it actually lives under boundParent
                var nodeToInsertName = node.BindName; //May need to trim due to dataRef expression
                XFATreeNode dataNode = null; //Gets hung under anchorParent
                XFATreeNode anchorParent = boundParent.DataElement;
                // The default anchor is the bound parent's data path plus the bind name, which
                // places the data node directly under the bound parent's data element.
                var anchor = boundParent.DataElement.SOMExpression.Append(node.BindName);
                SOMExpression remainingChildrenPath = null;
                if (node.Match == BindMatch.dataRef)
                {
                    // A relative ref is resolved against the bound parent's data path first.
                    var somExpr = new SOMExpression(node.Ref);
                    if (somExpr.IsRelativePath)
                        somExpr = boundParent.DataElement.SOMExpression.Combine(somExpr);

                    var allSibIdx = 0;
                    // Finds the first all-siblings part; if there is none, the whole path becomes
                    // the anchor and no remaining path is left. Example: parts p1, p2, p3, with p2
                    // the all-siblings part, give anchor p1.p2, the node name from p2, and
                    // remaining path p3.
                    for (; allSibIdx < somExpr.ExpressionParts.Count; ++allSibIdx)
                    {
                        if (somExpr.ExpressionParts[allSibIdx].IsAllSiblingPart)
                            break;
                    }

                    anchor = new SOMExpression(somExpr.ExpressionParts.Take(allSibIdx + 1));
                    nodeToInsertName = anchor.LastPart.PartSingleName;
                    if (allSibIdx + 1 < somExpr.ExpressionParts.Count)
                    {
                        remainingChildrenPath = new SOMExpression(
                            somExpr.ExpressionParts.Skip(allSibIdx + 1));
                    }
                }

                // Resolves the anchor without its last part through the data binder; the result is
                // the data parent for this bindable.
                anchorParent = DataBinder.CreateBinding(new SOMExpression(anchor.ExpressionParts.Take(anchor.ExpressionParts.Count - 1)),
                    (node as XFANode).XFARoot, false);

                // The insertion point for each data parent is decided once, on the first bindable
                // that uses it.
                if (!previous.ContainsKey(anchorParent))
                {
                    // With a single instance there is no neighbour; the null entry makes the data
                    // node be appended.
                    if (count == 1)
                    {
                        previous[anchorParent] = null;
                    }
                    else
                    {
                        var idx = instances.IndexOf(pAdded);
                        if (idx == 0)
                        {
                            // When the new instance is first, its data goes ahead of the first
                            // existing data child of that name.
                            previousSibling = anchorParent.DirectChildren.FirstOrDefault((c) => c.name == nodeToInsertName);
                        }
                        else
                        {
                            IReadOnlyList<IBindable> prevNodeBindables = null;
                            if (BindablePrototype)
                                prevNodeBindables = new List<IBindable>() { instances[idx - 1] as IBindable };
                            else
                                prevNodeBindables = FindBindableChildrenHelper(instances[idx - 1]);

                            // Takes the last bindable of the preceding instance whose data shares
                            // an ancestor with the data parent. It then climbs to that data's
                            // ancestor directly under the data parent, and new data goes after it.
                            // If nothing is found, no entry is made and the later fallback appends
                            // the node.
                            XFATreeNode prev = prevNodeBindables.LastOrDefault((c) => c.DataElement != null && c.DataElement.SharesAncestor(anchorParent))?.DataElement;
                            while (prev != null && prev.parent != null && prev.parent != anchorParent)
                            {
                                prev = prev.parent;
                            }
                            if (prev != null)
                            {
                                previous[anchorParent] = prev;
                            }
                        }
                    }
                }
                // The bindable was already bound during form building, so its data is reused. The
                // code climbs one level per remaining path part to reach the node at the anchor
                // level.
                if (node.DataElement != null)
                {
                    dataNode = node.DataElement;
                    if (remainingChildrenPath != null)
                    {
                        var removeCount = 0;
                        while (++removeCount <= remainingChildrenPath.ExpressionParts.Count && dataNode != null)
                            dataNode = dataNode.parent;
                    }
                }
                else
                {
                    // With no data yet, a leaf without a remaining path gets a value node; every
                    // other case gets a group.
                    if (remainingChildrenPath == null || remainingChildrenPath.ExpressionParts.Count == 0)
                    {
                        if (node.IsDataValue)
                            dataNode = new Mirilix.Core.XFA.DOMData.DataValue(nodeToInsertName);
                        else
                            dataNode = new Mirilix.Core.XFA.DOMData.DataGroup(nodeToInsertName);
                    }
                    else
                    {
                        dataNode = new Mirilix.Core.XFA.DOMData.DataGroup(nodeToInsertName);
                    }

                    //multiple same bind matches just bind to the last
                    if (node.Match == BindMatch.dataRef && remainingChildrenPath != null)
                    {
                        // Binds the form node to the end of the remaining path, created beneath
                        // the new group.
                        node.DataElement = DataBinder.CreateBinding(
                            remainingChildrenPath,
                            dataNode as Mirilix.Core.XFA.DOMData.XFAData,
                            node.IsDataValue);
                    }
                    else
                    {
                        node.DataElement = dataNode as Mirilix.Core.XFA.DOMData.XFAData;
                    }

                    // Seeds the new data value from the form node's current value, as rich or flat
                    // text according to what the node reports.
                    var dataValue = node.DataElement as Mirilix.Core.XFA.DOMData.DataValue;
                    if (dataValue != null)
                    {
                        if (node.IsDOMValueRT)
                            dataValue.SetRichTextValue(node.DOMValue);
                        else
                            dataValue.SetFlatTextValue(node.DOMValue);
                    }
                }

                // Insertion is chosen in this priority: before the first same-named sibling, then
                // after the recorded previous node (or appended when that is null), then appended
                // if the node is still unattached. Each insert is recorded, so later bindables
                // under the same parent follow it.
                if (previousSibling != null)
                {
                    anchorParent.nodes.insert(dataNode, previousSibling);
                    previous[anchorParent] = dataNode;
                    previousSibling = null;
                }
                else if (previous.ContainsKey(anchorParent))
                {
                    if (previous[anchorParent] == null)
                        anchorParent.nodes.append(dataNode);
                    else
                        anchorParent.nodes.insertAfter(dataNode, previous[anchorParent]);
                    previous[anchorParent] = dataNode;
                }
                else if (dataNode != null && dataNode.parent == null)
                {
                    anchorParent.nodes.append(dataNode);
                    previous[anchorParent] = dataNode;
                }

                DataBinder.NormalizeSubTree(node);
            }
        }

        /// <summary>
        /// Detaches the data nodes of a removed instance's bindables. For dataRef bindings it
        /// climbs from the bound element up to the level of the all-siblings part and removes that
        /// node, taking the whole repeated group. Example: parts p1, p2, p3, with p2 the
        /// all-siblings part, give allSibIndex 2 and one step up from the p3 node.
        /// </summary>
        private void AdjustDataDOM_Removed(XFANode pRemoved)
        {
            var boundParent = BoundParent;
            IEnumerable<IBindable> bindables = new List<IBindable>();
            if (BindablePrototype)
                bindables = new List<IBindable>() { pRemoved as IBindable };
            else
                bindables = FindBindableChildrenHelper(pRemoved);
            foreach (var node in bindables)
            {
                var allSibIndex = -1;
                XFATreeNode datNode = node.DataElement;
                if (node.Match == BindMatch.dataRef)
                {
                    var somExpr = new SOMExpression(node.Ref);
                    if (somExpr.IsRelativePath)
                        somExpr = boundParent.DataElement.SOMExpression.Combine(somExpr);
                    //if it dynamically shows and hides subforms need to figure out which part of tbe name matches the bindings
                    for (int cdx = 0; cdx < somExpr.ExpressionParts.Count; ++cdx)
                    {
                        if (somExpr.ExpressionParts[cdx].IsAllSiblingPart)
                        {
                            allSibIndex = somExpr.ExpressionParts.Count - cdx;
                            break;
                        }
                    }
                }
                if (allSibIndex != -1)
                {
                    var removeCount = 1;
                    while (++removeCount <= allSibIndex && datNode != null)
                        datNode = datNode.parent;
                }

                // Nodes that are already detached or were never bound are skipped.
                if (datNode != null)
                {
                    if (datNode.parent != null)
                    {
                        datNode.parent.nodes.remove(datNode);
                    }
                }
            }
        }

        /// <summary>
        /// Recurses only through fields, exclusion groups and subforms among direct children.
        /// Calculate and validate registrations are dropped wherever such a child is present.
        /// </summary>
        private void RemoveScriptCleanup(XFANode pRemoved)
        {
            //Unregister events at top-most node
            if (pRemoved["calculate"] != null)
                XFARoot.CalculateUnRegisterAll(pRemoved);

            if (pRemoved["validate"] != null)
                XFARoot.ValidateUnRegisterAll(pRemoved);

            foreach (var node in pRemoved.DirectChildren.Where(
                    c => c.className == "field" ||
                         c.className == "exclGroup" ||
                         c.className == "subform"))
            {
                RemoveScriptCleanup(node as Mirilix.Core.XFA.DOMRoots.XFANode);
            }
        }

        /// <summary>
        /// The class's own methods come first, then the base list; duplicates are kept.
        /// </summary>
        public override List<Tuple<string, int>> GetMethods()
        {
            var tmp = new List<Tuple<string, int>>();
            tmp.AddRange(_methods);
            tmp.AddRange(base.GetMethods());
            return tmp;
        }

        public override List<string> GetProperties()
        {
            var tmp = new List<string>();
            tmp.AddRange(_properties);
            tmp.AddRange(base.GetProperties());
            return tmp;
        }

        /// <summary>
        /// Only count is writable here. An exception during conversion or setInstances returns
        /// false, and every other name, including min and max, goes to the base.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                if (pPropertyName == "count")
                {
                    this.count = JSArgConvert.ToInt32(pValue.JSValue);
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
                return true;

            return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// count is recomputed from the siblings on every read; min and max are the prototype's
        /// limits captured at construction.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    //readonly
                    case "count":
                        return new JSXFAVal(jsXFAType.JSInteger, this.count.ToString());
                    //readonly
                    case "min":
                        return new JSXFAVal(jsXFAType.JSInteger, _min.ToString());
                    //readonly
                    case "max":
                        return new JSXFAVal(jsXFAType.JSInteger, _max.ToString());
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");

                return new JSXFAVal(jsXFAType.JSVoid, null);
            }

        }

        /// <summary>
        /// Arguments are read by position, so a missing required argument throws and is reported as
        /// void after logging. Names not listed fall through to the base.
        /// </summary>
        public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
        {
            try
            {
                switch (pMethodName)
                {
                    case "addInstance":
                        var triggerLayout = true;
                        if (pArgs.Count == 1)
                            triggerLayout = JSArgConvert.ToBool(pArgs[0]);
                        return new JSXFAVal(jsXFAType.JSObject, this.addInstance(triggerLayout));
                    case "insertInstance":
                        var index = JSArgConvert.ToInt32(pArgs[0]);
                        triggerLayout = true;
                        if (pArgs.Count == 2)
                            triggerLayout = JSArgConvert.ToBool(pArgs[1]);
                        return new JSXFAVal(jsXFAType.JSObject, this.insertInstance(index, triggerLayout));
                    case "moveInstance":
                        this.moveInstance(JSArgConvert.ToInt32(pArgs[0]), JSArgConvert.ToInt32(pArgs[1]));
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "removeInstance":
                        this.removeInstance(JSArgConvert.ToInt32(pArgs[0]));
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "setInstances":
                        this.setInstances(JSArgConvert.ToInt32(pArgs[0]));
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                }
            }
            catch (Exception ex)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + ex.Message);

                return new JSXFAVal(jsXFAType.JSVoid, null);
            }

            return base.ExecMethod(pMethodName, pArgs);
        }

    }
}
