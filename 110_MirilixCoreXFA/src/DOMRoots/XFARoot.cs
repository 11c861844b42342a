using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMRoots
{
	/// <summary>
	/// DOM hierarchy pseudo model
	/// </summary>
	class XFARoot : XFAModel
	{
		#region Properties that are common to all XFA DOM Objects

		public override string className
		{
			get
			{
				return "xfa";
			}
		}
		#endregion

		#region Properties specific to DOM pseudo model nodes

		/// <summary>
		/// Access to the "Calculation Walk Caller Stack".
		/// </summary>
		public Stack<XFANode> CalculateCallerStack = new Stack<XFANode>();

		/// <summary>
		/// Access to the "Validation Walk Caller Stack".
		/// </summary>
		public Stack<XFANode> ValidateCallerStack = new Stack<XFANode>();

		/// <summary>
		/// Pairs of (node whose calculate script ran, object it read); a change to Item2 reruns
		/// Item1's calculation.
		/// </summary>
		protected List<Tuple<XFANode, XFAObject>> _calcRegistration = new List<Tuple<XFANode, XFAObject>>();

		/// <summary>
		/// Queue of XFANodes whose Calculate actions must be evaulated.
		/// </summary>
		private Queue<XFANode> _calculateQueue = new Queue<XFANode>();

		/// <summary>
		/// Same pairing as the calculate list, used to rerun validate scripts when a read object
		/// changes.
		/// </summary>
		protected List<Tuple<XFANode, XFAObject>> _valRegistration = new List<Tuple<XFANode, XFAObject>>();

		#endregion

		#region XFARoot implementation scaffolding

		public XFARoot() : this(string.Empty)
		{

		}

		/// <summary>
		/// The file name is not used here; only the four pseudo models are appended, so the other
		/// roots exist only once they are added elsewhere.
		/// </summary>
		public XFARoot(string pFileName)
		{
			EventPseudoModel event_ = new EventPseudoModel();
			HostPseudoModel host = new HostPseudoModel();
			LayoutPseudoModel layout = new LayoutPseudoModel();
			SignaturePseudoModel signature = new SignaturePseudoModel();
			_nodes.append(event_);
			_nodes.append(host);
			_nodes.append(layout);
			_nodes.append(signature);
		}

		#region HACK_FIX designed to detect dependencies between nodes that have I/U fields with nonexistent Binds, where the binds node content can be found within code in any variable of the I/U field.

		private bool _inJSCalculate = false;
		private XFANode _currentCalcNode;
		/// <summary>
		/// Caps how many queued calculations one flush will run, so calculations that keep
		/// retriggering each other cannot loop forever.
		/// </summary>
		private const int CALC_LOOP_MAX = 50;
		#endregion
		#endregion

		#region Implementation required by XFAModel

		#region Properties and Methods required by XFANode
		/// <summary>
		/// Maps child element names to the node types created under the root; keys match the
		/// GetNode lookups used by the accessors below.
		/// </summary>
		private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
			{
				{ "template",  typeof(Template) },
				{ "dataModel", typeof(DataModel) },
				{ "form",      typeof(Form) },
				{ "config",    typeof(Config) },
				{ "localeSet", typeof(LocaleSet) },
				{ "sourceSet", typeof(SourceSet) },
				{ "event",     typeof(EventPseudoModel) },
				{ "host",      typeof(HostPseudoModel) },
				{ "layout",    typeof(LayoutPseudoModel) },
				{ "signature", typeof(SignaturePseudoModel) }
			};

		public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
		{
			get { return _childrenClassKeys; }
		}

		/// <summary>
		/// XFARoot - convenience accessor for <template> child node.
		/// </summary>
		public Template Template
		{
			get { return (Template)GetNode("template"); }
		}

		/// <summary>
		/// XFARoot - XML data DOM provided by parent Form Manager object.
		/// </summary>
		public XMLDataDOM XMLDataDOM { get; set; }

		/// <summary>
		/// XFARoot - convenience accessor for <data> child node.
		/// </summary>
		public DataModel DataSet
		{
			get { return (DataModel)GetNode("dataModel"); }
		}

		/// <summary>
		/// XFARoot - convenience accessor for <form> child node.
		/// </summary>
		public Form Form
		{
			get { return (Form)GetNode("form"); }
		}

		/// <summary>
		/// XFARoot - convenience accessor for <config> child node.
		/// </summary>
		public Config Config
		{
			get { return (Config)nodes.GetNodeByKey("config"); }
		}

		/// <summary>
		/// XFARoot - convenience accessor for <localeSet> child node.
		/// </summary>
		public LocaleSet LocaleSet
		{
			get { return (LocaleSet)nodes.GetNodeByKey("localeSet"); }
		}

		/// <summary>
		/// XFARoot - convenience accessor for <event> pseudo model node.
		/// </summary>
		public EventPseudoModel Event
		{
			get { return (EventPseudoModel)nodes.GetNodeByKey("event"); }
		}

		/// <summary>
		/// XFARoot - convenience accessor for <host> pseudo model node.
		/// </summary>
		public HostPseudoModel Host
		{
			get { return (HostPseudoModel)nodes.GetNodeByKey("host"); }
		}

		/// <summary>
		/// XFARoot - convenience accessor for <layout> pseudo model node.
		/// </summary>
		public LayoutPseudoModel Layout
		{
			get { return (LayoutPseudoModel)nodes.GetNodeByKey("layout"); }
		}

		/// <summary>
		/// XFARoot - convenience accessor for <signature> pseudo model node.
		/// </summary>
		public SignaturePseudoModel Signature
		{
			get { return (SignaturePseudoModel)nodes.GetNodeByKey("signature"); }
		}

		/// <summary>
		/// Point of entry for SOMExpression evaluation.
		/// </summary>
		public override SOMExpression SOMExpression
		{
			get { return SOMExpression.RootNodeName; }
		}

		/// <summary>
		/// RootSOMAddress - returns the same as SOMExpression.
		/// </summary>
		protected override SOMExpression RootSOMAddress
		{
			get { return SOMExpression.RootNodeName; }
		}

		/// <summary>
		/// Called when a script reads a value; the read object is recorded against whatever
		/// calculate and validate script is currently running.
		/// </summary>
		public override void RegisterDependency(IJSXFANode pTrigger)
		{
			if (pTrigger == null)
			{
				return;
			}

			XFAObject pTrigObj = pTrigger as XFAObject;
			// A plain child node is promoted to its parent container so the dependency is keyed on
			// the field, not its inner property node; containers, lists, instance managers and the
			// layout model are kept as they are.
			if (!(pTrigObj is Container)
				&& !(pTrigObj is XFAList)
				&& !(pTrigObj is InstanceManager)
				&& !(pTrigObj is LayoutPseudoModel)
				&& (pTrigObj is XFANode))
			{
				pTrigObj = (pTrigObj as XFANode).ParentContainer;
			}

			CalculateRegister(pTrigObj);
			ValidateRegister(pTrigObj);
		}

		/// <summary>
		/// "Register" an invocation of a Calculate method belonging to 
		/// pCalcTrigger.
		/// </summary>
		/// <param name="pCalcTrigger">
		/// XFAObject whose value is accessed from up stack Calculate() method.
		/// </param>
		/// <returns>
		/// <b>true</b> on successful registration or <b>false</b> if
		/// registration could not be completed. A successful registration is
		/// not necessary for the "calculation walk" to take place.
		/// </returns>
		public bool CalculateRegister(XFAObject pCalcTrigger)
		{
			// don't register if the call stack is empty
			if (CalculateCallerStack.Count == 0)
			{
				return false;
			}

			// peek on the top value of the Calculate Caller stack for an XFANode
			XFANode pCalcCaller = CalculateCallerStack.Peek();
			// A caller with an active value evaluation up the stack is not registered, so its own
			// recalculation cannot be queued while it is still computing.
			if (pCalcCaller.CalcUpdateLocked == true)
			{
				// Request to update the value of the calling node ignored because
				// it currently has an active Value evaluation up the call stack.
				return false;
			}

			// ignore self registration
			if (pCalcCaller == pCalcTrigger)
			{
				return false;
			}

			// lookup - if an entry exists already, no need to dupe
			foreach (var dependency in _calcRegistration)
			{
				if (dependency.Item1 == pCalcCaller &&
					dependency.Item2 == pCalcTrigger)
				{
					return false;
				}
			}

			// add the entry
			_calcRegistration.Add(new Tuple<XFANode, XFAObject>(pCalcCaller, pCalcTrigger));
			return true;
		}


		/// <summary>
		/// Removes any Calculate registered dependencies for a given node.
		/// </summary>
		/// <param name="pCalcOwner">
		/// Registered node owner whose registrations are to be removed.
		/// </param>
		/// <returns>
		/// <b>true</b> on successful removal of all registrations or <b>false</b> 
		/// if the removal cannot be completed. A successful de-registration of
		/// all previously filed registrations is not necessary for the 
		/// "calculation walk" to take place.
		/// </returns>
		public bool CalculateUnRegisterAll(XFANode pCalcOwner)
		{
			// Rebuilds the list without the owner's entries; an owner with no entries leaves the
			// list unchanged and still returns true.
			_calcRegistration = _calcRegistration.Where(o => !(o.Item1 == pCalcOwner)).ToList();
			return true;
		}

		/// <summary>
		/// Reentrant calls return at once while a calculation runs; triggers raised inside it only
		/// enqueue, and the outer loop drains them.
		/// </summary>
		private void FlushCalculateQueue()
		{
			if (!_inJSCalculate)
			{
				int nextCalcCount = 0;
				while (_calculateQueue.Count != 0)
				{
					_currentCalcNode = _calculateQueue.Dequeue();
					_inJSCalculate = true;
					// Past the limit, nodes are still dequeued but not run, so the queue always
					// empties and the loop ends.
					if (nextCalcCount++ < CALC_LOOP_MAX)
					{
						_currentCalcNode.InvokeCalculate();
					}
					_currentCalcNode = null;
					_inJSCalculate = false;
				}
			}
		}

		/// <summary>
		/// Moves Calculate referencing nodes into a queue to be processed.
		/// The queue is handled by FlushCalculateQueue().
		/// </summary>
		/// <param name="pTrigger">
		/// Referenced object from a calculate script that is about to be modified.
		/// This triggers an invocation of each Calculate() actions that access the member.
		/// </param>
		public void TriggerCalculate(XFAObject pTrigger)
		{
			// No calculations are triggered while the form is locked for initial calculate/value
			// setup.
			if (!this.Form.LockInInitializeCalcVal)
			{
				// ToList snapshots the matches, since running a calculation can add or remove
				// registrations while this loop is iterating.
				foreach (XFANode node in _calcRegistration.Where(r => r.Item2 == pTrigger).Select(o => o.Item1).ToList())
				{
					// Skips the node whose calculation is running now, so a script writing a value
					// it also reads does not queue itself again.
					if (_inJSCalculate && _currentCalcNode == node)
					{
						continue;
					}
					_calculateQueue.Enqueue(node);
					FlushCalculateQueue();
				}
			}
		}

		/// <summary>
		/// "Register" an invocation of a Validate method belonging to 
		/// pValTrigger.
		/// </summary>
		/// <param name="pValTrigger">
		/// XFAObject whose value is accessed from up stack Validate() method.
		/// </param>
		/// <returns>
		/// <b>true</b> on successful registration or <b>false</b> if
		/// registration could not be completed. A successful registration is
		/// not necessary for the "validation walk" to take place.
		/// </returns>
		public bool ValidateRegister(XFAObject pValTrigger)
		{
			// don't register if the call stack is empty
			if (ValidateCallerStack.Count == 0)
			{
				return false;
			}

			// peek on the top value of the Validate Caller stack for an XFANode
			XFANode pValCaller = ValidateCallerStack.Peek();
			if (pValCaller.ValUpdateLocked == true)
			{
				// Request to update the value of the calling node ignored because
				// it currently has an active Value evaluation up the call stack.
				return false;
			}

			// ignore self registration
			if (pValCaller == pValTrigger)
			{
				return false;
			}

			// lookup - if an entry exists already, no need to dupe
			foreach (var dependency in _valRegistration)
			{
				if (dependency.Item1 == pValCaller &&
					dependency.Item2 == pValTrigger)
				{
					return false;
				}
			}

			// add the entry
			_valRegistration.Add(new Tuple<XFANode, XFAObject>(pValCaller, pValTrigger));
			return true;
		}

		/// <summary>
		/// Removes any Validate registered dependencies for a given node.
		/// </summary>
		/// <param name="pValOwner">
		/// Registered node owner whose registrations are to be removed.
		/// </param>
		/// <returns>
		/// <b>true</b> on successful removal of all registrations or <b>false</b> 
		/// if the removal cannot be completed. A successful de-registration of
		/// all previously filed registrations is not necessary for the 
		/// "validation walk" to take place.
		/// </returns>
		public bool ValidateUnRegisterAll(XFANode pValOwner)
		{
			_valRegistration = _valRegistration.Where(o => !(o.Item1 == pValOwner)).ToList();
			return true;
		}

		/// <summary>
		/// This initiates a "validation walk" from any of a set of nodes
		/// that have their Validate() method registered as up-stack users
		/// of pTrigger issuing InvokeValidate() on each.
		/// </summary>
		/// <param name="pTrigger">
		/// Referenced object from a calculate script that is about to be modified.
		/// This triggers an invocation of each node's Validate() method that access the member.
		/// </param>
		public void TriggerValidate(XFAObject pTrigger)
		{
			// Unlike calculation, validations run directly without queueing, loop limit or
			// self-skip; the snapshot protects against list changes during each run.
			foreach (XFANode node in _valRegistration
				.Where(r => r.Item2 == pTrigger)
				.Select(o => o.Item1).ToList())
			{
				node.InvokeValidate(string.Empty, false);
			}
		}

		#endregion

		#region Protected members required by XFANode
		#endregion
		#endregion

		#region Private implementation for XFARoot

		/// <summary>
		/// When normal child matching finds nothing, "data" falls back to the form's data root so
		/// data paths resolve without a data model child.
		/// </summary>
		protected override IEnumerable<XFATreeNode> MatchPart(SOMExpressionPart pPart, int inferredIndex, ref int pMatchCount)
		{
			IEnumerable<XFATreeNode> matchNodes = base.MatchPart(pPart, inferredIndex, ref pMatchCount);
			if (matchNodes.Count() > 0)
			{
				return matchNodes;
			}

			if ((pPart.PartSingleName == "data")
				&& (this.Form != null)
				&& (this.Form.FormDataRoot != null))
			{
				return new List<XFATreeNode>() { this.Form.FormDataRoot };
			}
			else
			{
				return matchNodes;
			}
		}

		/// <summary>
		/// XFATreeNode - maps the appropriate XFANode type to the given SOMExpression string.
		/// </summary>
		private XFATreeNode Map_DOM(ref SOMExpression pExpr)
		{
			switch (pExpr.ExpressionParts[0].ToString())
			{
				case "template":
					// The substring lengths strip the prefix name plus its following dot:
					// "template." is 9 characters, "config." 7, "data." and "form." 5.
					if (pExpr.RawExpressionText.Length < 9) return this;
					pExpr = new SOMExpression(pExpr.RawExpressionText.Substring(9));
					return this.Template;

				case "config":
					if (pExpr.RawExpressionText.Length < 7) return this;
					pExpr = new SOMExpression(pExpr.RawExpressionText.Substring(7));
					return this.Config;

				case "data":
					if (pExpr.RawExpressionText.Length < 5) return this;
					pExpr = new SOMExpression(pExpr.RawExpressionText.Substring(5));
					return DataSet;

				case "form":
					if (pExpr.RawExpressionText.Length < 5) return this;
					pExpr = new SOMExpression(pExpr.RawExpressionText.Substring(5));
					return this.Form;

				// An unprefixed relative expression is resolved against the form.
				default:
					return this.Form;
			}
		}

		/// <summary>
		/// Resolve a SOMExpression to find a matching node residing 
		/// within XFARoot instance.
		/// </summary>
		protected override JSXFAVal _resolveNode(List<object> pArgs)
		{
			// Only the first match is returned; its instance-management hierarchy is registered so
			// scripts that reach it by path are tracked as dependents.
			SOMExpression soman = new SOMExpression(pArgs[0] as string);
			List<XFATreeNode> pNodeList = new List<XFATreeNode>();

			// Handle fully qualified expression first
			if (soman.IsRootedPath)
			{
				// search all _nodes for match
				pNodeList = this[soman].ToList();
				if (pNodeList.Count() > 0)
				{
					if (pNodeList.First() is XFANode)
					{
						RegisterInstanceMgmtHierarchy(pNodeList.First() as XFANode);
					}
					return new JSXFAVal(jsXFAType.JSObject, pNodeList.First());
				}
			}
			else
			{
				ResolveChildren(ref pNodeList, Map_DOM(ref soman), soman);
				if (pNodeList != null && pNodeList.Count() > 0)
				{
					if (pNodeList.First() is XFANode)
					{
						RegisterInstanceMgmtHierarchy(pNodeList.First() as XFANode);
					}
					return new JSXFAVal(jsXFAType.JSObject, pNodeList.First());
				}
			}
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		/// <summary>
		/// Resolves a set of nodes referred to by a SOMExpression.
		/// </summary>
		protected override JSXFAVal _resolveNodes(List<object> pArgs)
		{
			string sompath = pArgs[0] as string;
			// Handle fully qualified expression first
			SOMExpression soman = new SOMExpression(sompath);
			List<XFATreeNode> pNodeList = new List<XFATreeNode>();

			XFAList pList;
			if (soman.IsRootedPath)
			{
				// search all _nodes for match
				pNodeList = this[new SOMExpression(sompath)].ToList();
				if (pNodeList.Count() > 0)
				{
					pList = new XFAList(pNodeList);
					RegisterListDependencies(pList);
					return new JSXFAVal(jsXFAType.JSObject, pList);
				}
			}
			else
			{
				// The list is registered as a whole so calculations depending on the set rerun
				// when the set changes.
				ResolveChildren(ref pNodeList, Map_DOM(ref soman), soman);
				if (pNodeList.Count() > 0)
				{
					pList = new XFAList(pNodeList);
					RegisterListDependencies(pList);
					return new JSXFAVal(jsXFAType.JSObject, pList);
				}
			}
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		/// <summary>
		/// Collects matches from the parent and every descendant recursively; Distinct removes
		/// nodes found at several levels, keeping first-found order.
		/// </summary>
		private void ResolveChildren(ref List<XFATreeNode> pList, XFATreeNode parent, SOMExpression som)
		{
			// add parent
			IEnumerable<XFATreeNode> pArray = parent.ProcessRelativePath(som, false);
			pList.AddRange(pArray);

			// dig through children
			foreach (XFANode child in parent.Children)
			{
				ResolveChildren(ref pList, child, som);
			}

			pList = pList.Distinct().ToList();
		}
		#endregion
	}
}
