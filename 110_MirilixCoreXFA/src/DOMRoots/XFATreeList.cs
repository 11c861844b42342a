using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMRoots
{
	class XFATreeList : XFAList
	{
		#region Fields and Properties specific to XFAList

		private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>> { new System.Tuple<string, int>("namedItem", 1) };
		private static List<string> _properties = new List<string>();
		#endregion

		#region Constructors
		public XFATreeList() : base()
		{
		}

		/// <summary>
		/// XFAList constructor to report on children of a particular query from an owning object
		/// </summary>
		/// <param name="pOwner"></param>
		internal XFATreeList(XFATreeNode pOwner)
			: base(pOwner)
		{
		}

		public XFATreeList(IEnumerable<XFATreeNode> pNodes)
			: base(pNodes)
		{
		}
		#endregion

		#region Expression representation
		/// <summary>
		/// Dereferences the owner, so a list built without one cannot produce an expression.
		/// </summary>
		public override string nodeExpression
		{
			get
			{
				return _owner.SOMExpression.ToString() + ".nodes";
			}
		}
		#endregion

		#region Properties/Methods required by XFAObject abstract base
		public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
		{
			try
			{
				switch (pMethodName)
				{
					case "namedItem":
						return _namedItem(pArgs);
				}

				return base.ExecMethod(pMethodName, pArgs);
			}
			catch (System.Exception)
			{
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}

		public override List<Tuple<string, int>> GetMethods()
		{
			// return a copy of this object's methods so that it can be
			// modified by the client, adding this class's methods, etc.
			List<Tuple<string, int>> m = new List<Tuple<string, int>>();
			m.AddRange(_methods);
			m.AddRange(base.GetMethods());
			return m;
		}

		/// <summary>
		/// Only the first argument is used; a missing name or no match returns void instead of
		/// null.
		/// </summary>
		JSXFAVal _namedItem(List<Object> pArgs)
		{
			string itemName = pArgs[0] as string;
			XFAObject namedItemResult = namedItem(itemName);
			if (namedItemResult == null)
			{
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
			return new JSXFAVal(jsXFAType.JSObject, namedItemResult);
		}
		#endregion

		/// <summary>
		///  Method of XFANodesList that returns object that has a name attribute 
		///  whose value is that specified by the parameter.
		/// </summary>
		/// <param name="pName">
		/// Name of the XFA object to be searched in the collection.
		/// </param>
		/// <returns>
		/// The first object whose name attribute is equal to the given name.
		/// </returns>
		public XFAObject namedItem(string pName)
		{
			foreach (XFATreeNode node in _nodes)
			{
				// Comparison is exact and case-sensitive; a node with a null name is skipped.
				if (node.name != null && node.name.Equals(pName))
				{
					return node;
				}
			}
			return null;
		}
	}
}
