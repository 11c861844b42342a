/*
 * Represents the root of the template model and, once the tree is built, resolves prototype
 * references. ResolveReferences first indexes the id of every node and notes whether any node
 * carries use or usehref. It then walks the tree bottom-up and merges each referencing node with
 * the prototype that GetReferenceNode finds by id or by SOM expression. ApplyPrototype copies the
 * prototype's attributes and text where the node has none, matches prototype children to existing
 * children by class and name, and appends copies of the rest. The id map and the prototype flag
 * are shared state filled by FindNodesWithIDs, so it must run before resolution; the map is
 * emptied afterwards.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMRoots
{
	/// <summary>
	/// The root of the XFA Template model
	/// </summary>
	class Template : XFAModel
	{
		/// <summary>
		/// Element names that the tree walker maps to child property types. XFAList.append and
		/// insert reject any child whose class name is in neither this map nor the children map.
		/// </summary>
		private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
		{
			{"extras", typeof(Extras) }
		};
		/// <summary>
		/// Element names mapped to the types of ordinary children. Besides the extras property,
		/// only subform children are accepted.
		/// </summary>
		private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
		{
			{"subform", typeof(SubForm) }
		};

		/// <summary>
		/// Stays at the enum's default value when the element has no baseProfile attribute or its
		/// text does not parse, because Enum.TryParse writes the default on failure.
		/// </summary>
		public BaseProfile baseProfile;

		/// <summary>
		/// Set by FindNodesWithIDs as soon as any node has a use or usehref value. When it stays
		/// false, ResolveReferences skips the prototype walk entirely.
		/// </summary>
		private bool usesPrototypes = false;

		/// <summary>
		/// The Class Name
		/// </summary>
		public override string className => "template";

		/// <summary>
		/// Maps each id value to the first node found with that id in document order.
		/// FindNodesWithIDs fills it, "#id" references read it, and ResolveReferences clears it at
		/// the end.
		/// </summary>
		private Dictionary<string, XFANode> nodesWithIDs = new Dictionary<string, XFANode>();


		/// <summary>
		/// Default constructor.
		/// </summary>
		public Template()
		{
			_name = "template";
		}

		/// <summary>
		/// Template Element XFA Constructor
		/// </summary>
		/// <param name="pElem">Template Element</param>
		public Template(XElement pElem) : base(pElem)
		{
			XAttribute baseProfileAttr = null;
			if ((baseProfileAttr = pElem.Attribute("baseProfile")) != null)
			{
				// Parsing is case-sensitive, so a value that differs from an enum member only in
				// case leaves baseProfile at the default.
				Enum.TryParse<BaseProfile>(baseProfileAttr.Value, out baseProfile);
			}
			
			_name = "template";
		}

		/// <summary>
		/// Allows tree walker to populate Template children appropriately
		/// </summary>
		public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes => _childPropertyClassKeys;

		/// <summary>
		/// Allows tree walker to populate Template children appropriately
		/// </summary>
		public override IReadOnlyDictionary<string, Type> ChildrenClassTypes => _childrenClassKeys;

		/// <summary>
		/// The Template Extras
		/// </summary>
		public Extras Extras => (Extras)GetNode("extras");

		/// <summary>
		/// All Immediate SubForms of Template
		/// </summary>
		public List<SubForm> SubForms => GetNodes("subform").Cast<SubForm>().ToList();


        /// <summary>
        /// Finishes the template by finding and replacing all inherited prototype nodes
        /// </summary>
        public void ResolveReferences()
        {
            // Indexing must come first: it fills nodesWithIDs for "#id" lookups and sets
            // usesPrototypes, which decides whether the walk runs at all.
            FindNodesWithIDs();
            if (usesPrototypes)
            {
                ResolveReferences(this);
            }
            // Runs only after resolution, because ApplyPrototype reads the xElem of each node and
            // of its prototype.
            RemoveAllXElements();
            // A later call therefore re-indexes from scratch. Otherwise FindNodesWithIDs would
            // keep the earlier entries in preference to new ones, since it never overwrites an
            // existing id.
            nodesWithIDs.Clear();
        }

        /// <summary>
        /// Post-order walk: each child's own subtree is resolved before the child itself, so
        /// descendants with prototypes are merged before their ancestor. Each top-level merge gets
        /// a fresh visited list, so loop detection spans only one chain of prototypes.
        /// </summary>
        private void ResolveReferences(XFATreeNode pNode)
        {
            XFAList childNodes = pNode.nodes;
            for (int i = 0; i < childNodes.length; i++)
            {
                XFATreeNode pChild = childNodes.item(i);
                ResolveReferences(pChild);
                if (pChild is XFANode)
                {
                    XFANode castedChild = pChild as XFANode;
                    // Nodes already merged are not merged a second time. This includes nodes
                    // resolved as nested matches inside an earlier ApplyPrototype.
                    if (!castedChild.IsReferenceResolved)
                    {
                        XFANode refNode = GetReferenceNode(castedChild);
                        if (refNode != null)
                        {
                            //apply prototype to castedChild
                            ApplyPrototype(castedChild, refNode, new List<XFANode>());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges pRefNode into pNode. pVisitedNodes holds every prototype used so far in this
        /// chain of calls, including the nested calls for children, and is never trimmed. A
        /// prototype met a second time is therefore treated as a loop, logged and skipped.
        /// </summary>
        private void ApplyPrototype(XFANode pNode, XFANode pRefNode, List<XFANode> pVisitedNodes)
        {
            //detect loop
            if (!pVisitedNodes.Contains(pRefNode))
            {
                pVisitedNodes.Add(pRefNode);
                //apply attributes
                XElement nodeElem = pNode.xElem;
                if (nodeElem != null)
                {
                    XAttribute existingAttrib = null;

                    // XElement's copy constructor makes a deep copy, so pruning it below leaves
                    // the prototype's own element untouched.
                    XElement refElem = new XElement(pRefNode.xElem);
                    //if ref node & node share attributes, prefer node
                    foreach (XAttribute attrib in nodeElem.Attributes())
                    {
                        existingAttrib = refElem.Attribute(attrib.Name);
                        if (existingAttrib != null)
                        {
                            existingAttrib.Remove();
                        }
                    }
                    // Non-empty text on the node replaces the prototype's text; empty text lets
                    // the prototype's text through.
                    if (!string.IsNullOrEmpty(nodeElem.Value))
                    {
                        refElem.Value = nodeElem.Value;
                    }

                    // Example: for a node <field use="#p" w="2"/> and a prototype <field id="p"
                    // w="1" h="3"/>, the pruned copy keeps only id="p" and h="3". Only attributes
                    // the node lacks reach ApplyXAttributes, and the node keeps w="2".
                    pNode.ApplyXAttributes(refElem);
                    
                    // These four values are read from the pruned copy, so each one is overwritten
                    // only when the node lacked that attribute and the prototype has it.
                    XAttribute attr = null;
                    if ((attr = refElem.Attribute("name")) != null)
                    {
                        pNode.name = attr.Value;
                    }
                    if ((attr = refElem.Attribute("id")) != null)
                    {
                        pNode.id = attr.Value;
                    }
                    if ((attr = refElem.Attribute("use")) != null)
                    {
                        pNode.use = attr.Value;
                    }
                    if ((attr = refElem.Attribute("usehref")) != null)
                    {
                        pNode.usehref = attr.Value;
                    }
                }
                // Set even when the node has no XML element, so ResolveReferences and the nested
                // matching below will not merge it again.
                pNode.IsReferenceResolved = true;

                //apply nodes
                XFAList refNodes = pRefNode.nodes;
                // Each prototype child is matched against pNode's existing children of the same
                // class. A named one is matched against same-named children; an unnamed one
                // against the first unresolved unnamed child. Candidates that have their own
                // prototype are resolved against it first and are then not used as the match.
                XFAList nodes = pNode.nodes;
                for (int i = 0; i < refNodes.length; i++)
                {
                    XFANode refChild = refNodes.item(i) as XFANode;
                    XFANode replaceMatch = null;
                    bool hasName = false;
                    if (refChild != null)
                    {
                        //find the matching node
                        List<XFATreeNode> sameTypeNodes = nodes.GetNodesByKey(refChild.className);
                        if (sameTypeNodes != null)
                        {
                            // hasName records that the node already has a same-named child. If
                            // none of those children is unresolved and without a prototype, no
                            // match is chosen. Because hasName is true, nothing is appended
                            // either, so the node's own child stands in for the prototype's.
                            if (!string.IsNullOrEmpty(refChild.name))
                            {
                                for (int j = 0; j < sameTypeNodes.Count; j++)
                                {
                                    XFANode potentialMatch = sameTypeNodes[j] as XFANode;
                                    if (potentialMatch != null && string.Equals(refChild.name, potentialMatch.name))
                                    {
                                        hasName = true;
                                        if (!potentialMatch.IsReferenceResolved)
                                        {
                                            XFANode potentialMatchRef = GetReferenceNode(potentialMatch);
                                            if (potentialMatchRef != null)
                                            {
                                                //new match possibility
                                                ApplyPrototype(potentialMatch, potentialMatchRef, pVisitedNodes);
                                            }
                                            else
                                            {
                                                replaceMatch = potentialMatch;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Unnamed branch: named children are never matched here and
                                // hasName stays false. If no unresolved unnamed child without a
                                // prototype exists, a copy of the prototype child is appended.
                                for (int j = 0; j < sameTypeNodes.Count; j++)
                                {
                                    XFANode potentialMatch = sameTypeNodes[j] as XFANode;
                                    if (potentialMatch != null && !potentialMatch.IsReferenceResolved)
                                    {
                                        XFANode potentialMatchRef = GetReferenceNode(potentialMatch);
                                        if (potentialMatchRef != null)
                                        {
                                            ApplyPrototype(potentialMatch, potentialMatchRef, pVisitedNodes);
                                        }
                                        else if (string.IsNullOrEmpty(potentialMatch.name))
                                        {
                                            replaceMatch = potentialMatch;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // A match inherits from the prototype child through the same recursive
                        // merge and shares pVisitedNodes with it.
                        if (replaceMatch != null)
                        {
                            ApplyPrototype(replaceMatch, refChild, pVisitedNodes);
                        }
                        else if (!hasName)
                        {
                            //add node to end
                           
                            XFANode template = Activator.CreateInstance(refChild.GetType(), refChild) as XFANode;
                            // The copy, built by calling the prototype child's type constructor
                            // with the prototype child as argument, goes after the node's existing
                            // children. AddProtoChild then fills it with copies of the prototype
                            // child's descendants.
                            pNode.nodes.append(template);
                            AddProtoChild(template, refChild);
                        }
                    }
                }
            }
            else
            {
                // Reached when pRefNode was already used in this chain, for example when two
                // prototypes name each other. The node is left as it stands.
                LOG_DEBUG_MSG("ERROR: CIRCULAR REFERENCE IN " + pRefNode.ToString());
            }
        }

        /// <summary>
        /// Depth-first copy of a prototype subtree: each direct child is rebuilt through its type's
        /// constructor that takes the original, appended to the copy, and descended into. A child
        /// whose construction yields something other than an XFANode is skipped, together with its
        /// subtree.
        /// </summary>
        private void AddProtoChild (XFANode pTemplateNode, XFANode pProtoNode)
        {
            foreach (XFATreeNode protoChild in pProtoNode.DirectChildren)
            {
                XFANode template = Activator.CreateInstance(protoChild.GetType(), protoChild) as XFANode;
                if (template != null)
                {
                    pTemplateNode.nodes.append(template);
                    AddProtoChild(template, protoChild as XFANode);
                }
            }
        }

        /// <summary>
        /// Walks the tree looking for nodes with IDs to track
        /// </summary>
        public void FindNodesWithIDs()
        {
            //Walk Tree
            Stack<XFATreeNode> stack = new Stack<XFATreeNode>();
            // Iterative pre-order walk. Children are pushed in reverse so they pop in document
            // order, which makes the first node with a given id the one that is kept.
            stack.Push(this);
            while (stack.Count > 0)
            {
                XFATreeNode current = stack.Pop();
                foreach (XFATreeNode node in current.DirectChildren.Reverse())
                {
                    stack.Push(node);
                }

                if (current is XFANode)
                {
                    XFANode castedCurrent = current as XFANode;
                    if (castedCurrent.id != null)
                    {
                        // A duplicate id keeps the earlier node and is only logged, so "#id"
                        // references resolve to the first such node in document order.
                        if (!nodesWithIDs.ContainsKey(castedCurrent.id))
                        {
                            nodesWithIDs[castedCurrent.id] = castedCurrent;
                        }
                        else
                        {
                            LOG_DEBUG_MSG("ERROR, XML ELEMENT WITH DUPLICATE ID: " + castedCurrent.id + " in " + castedCurrent.SOMExpression + "\n\t\tAlready exists in " + nodesWithIDs[castedCurrent.id].SOMExpression);
                        }
                    }

                    // Once the flag is true, this check is skipped for the rest of the walk.
                    if (!usesPrototypes)
                    {
                        if (castedCurrent.use != null || castedCurrent.usehref != null)
                        {
                            usesPrototypes = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the prototype node referenced by the node, logging when it is missing or of another class
        /// </summary>
        /// <param name="pNode">Node Requesting Prototype</param>
        /// <returns>Null or the prototype XFANode</returns>
        private XFANode GetReferenceNode(XFANode pNode)
        {
            //Find Prototype Node
            string usageRef = pNode.LocalPrototypeString;

            // A null or empty reference means the node has no prototype, and nothing is logged for
            // this case.
            if (string.IsNullOrEmpty(usageRef))
            {
                return null;
            }

            // The "#som(" test has to come before the plain "#" test, because a SOM-wrapped
            // reference also starts with "#".
            XFANode prototype = null;

            //handle SOM references
            if (usageRef.StartsWith("#som(") && usageRef.EndsWith(")"))
            {
                //apply address to target
                SOMExpression expression = new SOMExpression(usageRef.Substring(5, usageRef.Length - 6));           

                // Substring(5, Length - 6) drops the five-character prefix and the closing
                // parenthesis: "#som($template.a)" gives "$template.a". The expression is
                // evaluated through the referencing node's indexer and only the first result is
                // used; a result that is not an XFANode becomes null.
                prototype = pNode[expression].FirstOrDefault() as XFANode;
              
            }
            else if (usageRef.StartsWith("#"))
            {
                //find by ID
                //IDs may not contains "." or "[" so this can be safely differentiated
                string trueID = usageRef.Substring(1);

                // TryGetValue leaves prototype null when the id is not in the map.
                nodesWithIDs.TryGetValue(trueID, out prototype);             
            }
            else
            {
                //find SOM
                SOMExpression expression = new SOMExpression(usageRef);

                // Any other text is taken as a SOM expression evaluated from the referencing node.
                prototype = pNode[expression].FirstOrDefault() as XFANode;
            }

            if (prototype == null)
            {
                LOG_DEBUG_MSG("ERROR, PROTOTYPE NOT FOUND: " + pNode.SOMExpression + " with reference " + usageRef);                
            }
            else if (prototype != null && !string.Equals(pNode.className, prototype.className))
            {
                // A prototype of another class is rejected and reported, so callers only ever
                // receive a same-class node or null.
                LOG_DEBUG_MSG("ERROR, PROTOTYPE CLASS MISMATCH: " + pNode.SOMExpression + " with reference " + usageRef + " to " + prototype.SOMExpression);
                prototype = null;
   
            }

            return prototype;
        }

        #region Override Utility Methods        

        /// <summary>
        /// Forwards SOM evaluation to the base implementation unchanged.
        /// </summary>
        public override IEnumerable<XFATreeNode> this[SOMExpression somExpression]
        {
            get { return base[somExpression]; }
        }

        /// <summary>
        /// Both the node's own address and the base for root-relative SOM lookups are the template
        /// root name.
        /// </summary>
        public override SOMExpression SOMExpression => SOMExpression.TemplateRootNodeName;

        protected override SOMExpression RootSOMAddress => SOMExpression.TemplateRootNodeName;

        #endregion

        #region Override Object

        /// <summary>
        /// Script-callable methods with their parameter counts. GetMethods lists these before the
        /// inherited ones.
        /// </summary>
        private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>
        {
            Tuple.Create("createNode", 3),
            Tuple.Create("execCalculate", 0),
            Tuple.Create("execInitialize", 0),
            Tuple.Create("execValidate", 0),
            Tuple.Create("formNodes", 1),
            Tuple.Create("recalculate", 1),
            Tuple.Create("remerge", 0)
        };

        public override List<Tuple<string, int>> GetMethods()
        {
            List<Tuple<string, int>> methods = new List<Tuple<string, int>>();
            methods.AddRange(_methods);
            methods.AddRange(base.GetMethods());
            return methods;
        }

        /// <summary>
        /// Names not listed here fall through to the base class. Any exception from a handler is
        /// logged with its message and turned into a void result rather than passed on to the
        /// script.
        /// </summary>
        public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
        {
            try
            {
                switch (pMethodName)
                {
                    case ("createNode"):
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _createNode(pArgs);
                        }
                    case ("execCalculate"):
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _execCalculate(pArgs);
                        }
                    case ("execInitialize"):
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _execInitialize(pArgs);
                        }
                    case ("execValidate"):
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _execValidate(pArgs);
                        }
                    case ("formNodes"):
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _formNodes(pArgs);
                        }
                    case ("recalculate"):
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _recalculate(pArgs);
                        }
                    case ("remerge"):
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                            return _remerge(pArgs);
                        }
                    default:
                        {
                            return base.ExecMethod(pMethodName, pArgs);
                        }
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + e.Message);
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }


        #region Exec Method Implementations
        /// <summary>
        /// Exec logic for createNode
        /// </summary>
        /// <param name="pArgs">The Arguments</param>
        /// <returns>The Return Value</returns>
        private JSXFAVal _createNode(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        /// <summary>
        /// Exec logic for execCalculate
        /// </summary>
        /// <param name="pArgs">The Arguments</param>
        /// <returns>The Return Value</returns>
        private JSXFAVal _execCalculate(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        /// <summary>
        /// Exec logic for execInitialize
        /// </summary>
        /// <param name="pArgs">The Arguments</param>
        /// <returns>The Return Value</returns>
        private JSXFAVal _execInitialize(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        /// <summary>
        /// Exec logic for execValidate
        /// </summary>
        /// <param name="pArgs">The Arguments</param>
        /// <returns>The Return Value</returns>
        private JSXFAVal _execValidate(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSBoolean, true);
        }

        /// <summary>
        /// Exec logic for formNodes
        /// </summary>
        /// <param name="pArgs">The Arguments</param>
        /// <returns>The Return Value</returns>
        private JSXFAVal _formNodes(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        /// <summary>
        /// Exec logic for recalculate
        /// </summary>
        /// <param name="pArgs">The Arguments</param>
        /// <returns>The Return Value</returns>
        private JSXFAVal _recalculate(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }

        /// <summary>
        /// Exec logic for remerge
        /// </summary>
        /// <param name="pArgs">The Arguments</param>
        /// <returns>The Return Value</returns>
        private JSXFAVal _remerge(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);
        }
        #endregion

        #endregion
        /// <summary>
        /// Has an empty body here, so resolution errors are discarded unless a subclass overrides
        /// it.
        /// </summary>
        protected virtual void LOG_DEBUG_MSG(string msg)
        {
        }
    }
}
