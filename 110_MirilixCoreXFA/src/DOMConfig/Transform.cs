/*
 * Wraps a transform configuration element, which carries a ref attribute and seven child settings.
 * The constructor copies ref once from the XML element; the children are listed in
 * _childPropertyClassKeys for the base class through ChildPropertyClassTypes and fetched by name
 * with GetNode in each getter. The Picture, Presence and Rename classes read only the element
 * text, so a transform's options come out as raw strings or enum values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class Transform : ConfigurationElement
    {
		/// <summary>
		/// This class represents the transform DOM config element
		/// </summary>
		public override string className { get { return "transform"; } }

		protected override XFAList _xfaList { get { return nodes; } }

		/// <summary>
		/// Stays null when the element has no ref attribute, unlike TemplateCache, which uses an
		/// empty string for a missing attribute.
		/// </summary>
		private string _ref;
		public Transform(XElement pElem):base(pElem)
		{
			XAttribute a;
			// Attribute("ref") matches only an unqualified attribute named ref, not one in a
			// namespace.
			if ((a = pElem.Attribute("ref")) != null)
				_ref = a.Value;
		}

		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

		public string Ref { get { return _ref; } }

        public GroupParent GroupParent
        {
            // The cast passes a null from GetNode through and throws InvalidCastException if the
            // node is of another class.
            get { return (GroupParent) GetNode("groupParent"); }
        }

        public IfEmpty IfEmpty
        {
            get { return (IfEmpty) GetNode("ifEmpty"); }
        }

        public NameAttr NameAttr
        {
            get { return (NameAttr) GetNode("nameAttr"); }
        }

        public Picture Picture
        {
            get { return (Picture) GetNode("picture"); }
        }

        public Presence Presence
        {
            get { return (Presence) GetNode("presence"); }
        }

        public Rename Rename
        {
            get { return (Rename) GetNode("rename"); }
        }

        public Whitespace Whitespace
        {
            get { return (Whitespace)GetNode("whitespace"); }
        }

		/// <summary>
		/// Each key must equal the string used in the matching getter above; comparison is
		/// case-sensitive.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
		{
			{ "groupParent", typeof(GroupParent) },
			{ "ifEmpty", typeof(IfEmpty) },
			{ "nameAttr", typeof(NameAttr) },
			{ "picture", typeof(Picture) },
			{ "presence", typeof(Presence) },
			{ "rename", typeof(Rename) },
			{ "whitespace", typeof(Whitespace) },
        };
	}
}
