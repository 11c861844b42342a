/*
 * Holds the text content of a time node in the form tree and exposes it to scripting as "value".
 * The XElement constructor reads the element's text through ApplyXAttributes, and the copy
 * constructor and Clone carry that text over. Serialization writes this node's own text, or else
 * the template node's text. Script writes store the text and can push it on to the owning
 * container.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
	internal class XFATime : XFANode
	{
		#region constants
		#endregion
		#region backing store
		String pcdata;
		#endregion
		#region properties
		public override string className { get { return "time"; } }
		#endregion
		#region constructor
		public XFATime() : base() { }
		public XFATime(XElement pElem) : base(pElem)
		{
			ApplyXAttributes(pElem);
		}
		public XFATime(XFATime pTime) : base(pTime)
		{
			this.pcdata = pTime.PCData;
		}
		#endregion
		#region methods
        public override XFANode Clone() { return new XFATime(this); }
        public override void ApplyXAttributes(XElement pElem)
        {
            // Only the element's text is read here, not its attributes.
            pcdata = pElem.Value;
        }
		public string PCData
		{
			get { return pcdata; }
			set { pcdata = value; }
		}
		public override string ToString()
		{
			// Returns an empty string when no text has been set, since the default constructor
			// leaves the backing field null.
			return PCData ?? String.Empty;
		}
		public override Boolean IsTransparent
		{
			get 
			{
				// A node with no name counts as transparent.
				if (String.IsNullOrEmpty(_name))
					return true;
				return false;
			}
		}
		public override Boolean IsVariable
		{
			get 
			{
				// True only when the direct parent's class name is "variables".
				if (parent != null && parent.className == "variables")
					return true;
				return false;
			}
		}
		#region serialization
		public override XElement SerializeRecur()
		{
			XElement retVal = new XElement("time");
			// Own text wins; if it is null or empty, the template's text is used instead, and with
			// neither the element is written without a value.
			if (!String.IsNullOrEmpty(pcdata))
				retVal.Value = pcdata;
			else if (TemplateRef != null && (TemplateRef as XFATime).pcdata != null)
				retVal.Value = (TemplateRef as XFATime).pcdata;
			return base.SerializeRecur(retVal);
		}
		#endregion
		#region Scripting Properties
		/// <summary>
		/// Shared by all instances; GetProperties copies it into a new list with the base
		/// properties added, so callers never change it.
		/// </summary>
		static List<String> _properties = new List<string>() { "value" };
		public override List<string> GetProperties()
		{
			List<String> _retVal = new List<string>();
			_retVal.AddRange(_properties);
			_retVal.AddRange(base.GetProperties());
			return _retVal;
		}

		public override Boolean SetXFAProperty(String pPropertyName, JSXFAVal pValue)
		{
			try
            {
                if (pPropertyName == "value")
                {
                    PCData = JSArgConvert.ToStr(pValue.JSValue);

                    // Forwarded only when this node's parent is the container's "value" node, so
                    // that the container's rawValue follows the script assignment.
                    if (ParentContainer != null && ParentContainer.GetNode("value") == parent)
                        ParentContainer.SetXFAProperty("rawValue", pValue);

                    return true;
                }
            }
			catch (Exception)
			{
				// Any failure during conversion or forwarding returns false rather than falling
				// back to the base property.
				LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
				return false;
			}
			return base.SetXFAProperty(pPropertyName, pValue);
		}
		public override Boolean IsXFAProperty(String pPropertyName)
		{
			if (_properties.Contains(pPropertyName))
				return true;
			return base.IsXFAProperty(pPropertyName);
		}
		public override JSXFAVal GetXFAProperty(String pPropertyName)
		{
			try
			{
				if (pPropertyName == "value")
				{
					// Each read registers this node with the root before the text is returned as a
					// string.
					this.XFARoot.RegisterDependency(this);
					return new JSXFAVal(jsXFAType.JSString, this.pcdata);
				}
				return base.GetXFAProperty(pPropertyName);
			}
			catch (Exception)
			{
				LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}
		#endregion
		#endregion
		#region nested types
		#endregion
	}
}
