/*
 * Wraps a script configuration element, exposing its currentPage, exclude and runScripts children
 * as typed properties. Each name appears once in _childPropertyClassKeys, which the base class
 * reads through ChildPropertyClassTypes, and once in the getter that fetches it with GetNode and
 * casts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class Script : ConfigurationElement
	{
		/// <summary>
		/// This class represents the script element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "script"; } }

		protected override XFAList _xfaList { get { return nodes; } }

		public Script(XElement pElem) : base(pElem) { }

		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

        public CurrentPage CurrentPage
        {
            // A null from GetNode stays null through the cast, and a node of another class throws
            // InvalidCastException.
            get { return (CurrentPage) GetNode("currentPage"); }
        }

        public Exclude Exclude
        {
            get { return (Exclude) GetNode("exclude"); }
        }

        public RunScripts RunScripts
        {
            get { return (RunScripts) GetNode("runScripts"); }
        }

		/// <summary>
		/// System.Type is spelled out because the DOMConfig namespace defines its own Type class.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
		{
			{ "currentPage", typeof(CurrentPage) },
			{ "exclude", typeof(Exclude) },
			{ "runScripts", typeof(RunScripts) },
		};
	}
}
