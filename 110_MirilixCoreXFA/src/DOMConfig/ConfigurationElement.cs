/*
 * Base for configuration DOM nodes. The constructor captures an XElement's text value plus its
 * optional desc and lock attributes, and lookups by name go through the inherited nodes
 * collection. Subclasses read _content to build typed values, and they call GetNode or GetNodes
 * with keys from their ChildPropertyClassTypes and ChildrenClassTypes tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// The base class for elements within the configuration element.
    /// </summary>
    class ConfigurationElement : XFATreeNode
    {
        protected string _content = null;

        string desc = null;
        public string Desc
        {
            get { return desc; }
        }      
       
        Lock _lock;
        public Lock Lock
        {
            get { return _lock; }
        }

        protected virtual DOMRoots.XFAList _xfaList
        {
            get { return nodes; }
        }

        public ConfigurationElement(XElement pElem)
            : base (pElem)
        {
            // XElement.Value joins all descendant text, so an element with child elements yields
            // their combined text, not only its own.
            _content = pElem.Value;
            XAttribute att = null;
            if ((att = pElem.Attribute("desc")) != null)
            {                
                desc = att.Value;                
            }

            if ((att = pElem.Attribute("lock")) != null)
            {
                // A missing or unparsable lock leaves _lock at its default value.
                Enum.TryParse(att.Value, out _lock);
            }
            
        }

        
        /// <summary>
        /// Returns null when no child has this key or when the child is not a ConfigurationElement,
        /// so the typed getters that cast the result give null instead of throwing.
        /// </summary>
        public ConfigurationElement GetNode(string pName)
        {
            XFATreeNode node = nodes.GetNodeByKey(pName);
            if (node != null && node is ConfigurationElement)
            {
                return node as ConfigurationElement;
            }
            return null;
        }

        /// <summary>
        /// Never returns null; the Cast throws if a matching node is not a ConfigurationElement.
        /// </summary>
        public List<ConfigurationElement> GetNodes(string pName)
        {
            var found = nodes.GetNodesByKey(pName);
            if (found != null)
            {
                return found.Cast<ConfigurationElement>().ToList();
            }
            else
            {
                return new List<ConfigurationElement>();
            }
        }
       
       
        public override SOMExpression SOMExpression
        {
            get { return SOMExpression.ConfigurationRootNodeName; }
        }
    }
}
