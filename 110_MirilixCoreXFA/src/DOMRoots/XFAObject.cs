using System;
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMRoots
{
	/// <summary>
	/// Base of every object exposed to form scripts; by default it answers only the "className"
	/// property and reports no methods, no settable properties and no variable status.
	/// </summary>
	abstract class XFAObject : IJSXFANode
	{
		#region Properties & JSXFAMethods that all XFA Objects have in common

		private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>();
		private static List<string> _properties = new List<string>() { "className" };

		virtual public string className
		{
			get
			{
				return "object";
			}
		}

		#endregion

		virtual public JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}

		virtual public List<string> GetProperties()
		{
			// return a copy of this object's properties so that it can be
			// modified by the client, adding this class's properties, etc.
			List<string> p = new List<string>();
			p.AddRange(_properties);
			return p;
		}

		/// <summary>
		/// Each entry pairs a method name with its arity, counted from 1, so a one-argument method
		/// is listed with 1.
		/// </summary>
		virtual public List<Tuple<string, int>> GetMethods()    // These are the methods not the properties that can be called for a node. methods Arity starts from 1
		{
			// return a copy of this object's methods so that it can be
			// modified by the client, adding this class's methods, etc.
			List<Tuple<string, int>> m = new List<Tuple<string, int>>();
			m.AddRange(_methods);
			return m;
		}

		virtual public bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
		{
			return false;
		}

		/// <summary>
		/// Subclasses check their own list first and fall back here, so "className" stays
		/// recognised on every derived type.
		/// </summary>
		virtual public bool IsXFAProperty(string pPropertyName)
		{
			if (_properties.Contains(pPropertyName))
			{
				return true;
			}
			return false;
		}

		virtual public JSXFAVal GetXFAProperty(string pPropertyName)
		{
			if (pPropertyName == "className")
			{
				return new JSXFAVal(jsXFAType.JSString, className);
			}
			else
			{
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}

		virtual public bool IsVariable
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Base objects resolve no sub-expressions; the null result means lookups fail unless a
		/// subclass overrides this.
		/// </summary>
		virtual public IJSXFANode JSLookup(string pNodeExpression, bool pFirstAttempt)
		{
			return null;
		}

		virtual public string nodeExpression
		{
			get
			{
				return string.Empty;
			}
		}

		public virtual void RegisterDependency(IJSXFANode pTrigger)
		{
		}
	}
}
