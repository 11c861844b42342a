/*
 * Wraps a template configuration element with five children: base, relevant, startPage, uri and
 * xsl. The names are listed in _childPropertyClassKeys, which the base class reads through
 * ChildPropertyClassTypes, and each getter fetches one with GetNode and casts it. Uri and Type
 * resolve to this namespace's own classes, not to System.Uri and System.Type, because types in the
 * enclosing namespace take precedence over those from using directives.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class Template : ConfigurationElement
	{
		/// <summary>
		/// This class represents the template dom config element.
		/// </summary>
		public override string className { get { return "template"; } }

		protected override XFAList _xfaList { get { return nodes; } }

		public Template(XElement pElem) : base(pElem) { }

		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

        public Base Base
        {
            // A null from GetNode passes through the cast, and a node of another class throws
            // InvalidCastException.
            get { return (Base) GetNode("base"); }
        }

        public Relevant Relevant
        {
            get { return (Relevant) GetNode("relevant"); }
        }

        public StartPage StartPage
        {
            get { return (StartPage) GetNode("startPage"); }
        }

        public Uri Uri
        {
            // Casts to the DOMConfig Uri element class, whose text is read through
            // ValidatedContent or ToString.
            get { return (Uri)GetNode("uri"); }
        }

        public Xsl Xsl
        {
            get { return (Xsl)GetNode("xsl"); }
        }

		/// <summary>
		/// Keys are case-sensitive and must match the strings used in the getters.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
		{
			{ "base", typeof(Base) },
			{ "relevant", typeof(Relevant) },
			{ "startPage", typeof(StartPage) },
			{ "uri", typeof(Uri) },
			{ "xsl", typeof(Xsl) },
		};
	}
}
