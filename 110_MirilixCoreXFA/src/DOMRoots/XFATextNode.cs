/*
 * Holds an element's text as character data and exposes it to scripts through a single "value"
 * property. Reading that property first reports the node to the root as a dependency of whatever
 * script is running. Writing it stores the converted text and then raises a property change on the
 * parent container. The copy constructor and Clone carry the text over.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMRoots
{
	class XFATextNode : XFANode
	{
		private static List<string> _properties = new List<string> { "value" };
		protected string pcdata;

		#region Properties that are common to all XFA Objects
		public override string className
		{
			get
			{
				return "textNode";
			}
		}
		#endregion

		#region Constructors
		public XFATextNode() : base()
		{
		}

		public XFATextNode(XElement pElem)
			: base(pElem)
		{
			// XElement.Value joins all descendant text, so nested markup collapses into one
			// string.
			this.pcdata = pElem.Value;
		}

		public XFATextNode(XFATextNode pXFATextNode)
			: base((XFANode)pXFATextNode)
		{
			this.pcdata = pXFATextNode.PCData;
		}
		#endregion

		public override XFANode Clone()
		{
			return new XFATextNode(this);
		}

		#region Properties specific to DOM pseudo model nodes

		public string PCData
		{
			get { return pcdata; }
		}
		#endregion

		#region Properties/Methods required by XFAObject abstract base
		public override List<string> GetProperties()
		{
			// return a copy of this object's properties so that it can be
			// modified by the client, adding this class's properties, etc.
			List<string> p = new List<string>();
			p.AddRange(_properties);
			p.AddRange(base.GetProperties());
			return p;
		}

		public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
		{
			try
			{
				switch (pPropertyName)
				{
					case "value":
						// On a conversion failure pcdata is left unchanged and the catch below
						// runs.
						this.pcdata = JSArgConvert.ToStr(pValue.JSValue);
						if (this.ParentContainer != null)
						{
							this.ParentContainer.TriggerPropertyChangeEvent();
						}
						return true;
				}
			}
			catch (Exception)
			{
				LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
				// A failed set still returns true, so callers treat the property as handled; the
				// error is only logged.
				return true;
			}
			return base.SetXFAProperty(pPropertyName, pValue);
		}

		/// <summary>
		/// XFAObject IsXFAProperty override.
		/// </summary>
		public override bool IsXFAProperty(string pPropertyName)
		{
			if (_properties.Contains(pPropertyName))
			{
				return true;
			}
			return base.IsXFAProperty(pPropertyName);
		}

		/// <summary>
		/// XFAObject GetXFAProperty override.
		/// </summary>
		public override JSXFAVal GetXFAProperty(string pPropertyName)
		{
			try
			{
				switch (pPropertyName)
				{
					case "value":
						// This lets a Calculate or Validate script that reads this text register
						// it as a trigger before the value is returned.
						this.XFARoot.RegisterDependency(this);
						return new JSXFAVal(jsXFAType.JSString, pcdata);
				}
				return base.GetXFAProperty(pPropertyName);
			}
			catch (Exception)
			{
				LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
				// A read failure hands the script a void value instead of throwing.
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}
		#endregion
	}
}
