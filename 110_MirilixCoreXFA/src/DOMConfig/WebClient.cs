/*
 * Wraps a webClient configuration element with two children, fontInfo and xdc. These are the same
 * classes that Ps registers, so they are shared between the two parents. Each name is listed in
 * _childPropertyClassKeys for the base class and is fetched by its getter through GetNode and a
 * cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class WebClient : ConfigurationElement
	{
		/// <summary>
		/// This class represents the webClient element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "webClient"; } }

		protected override XFAList _xfaList { get { return nodes; } }

		public WebClient(XElement pElem) : base(pElem) { }

		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

        public FontInfo FontInfo
        {
            // A null from GetNode passes through the cast, and a node of another class throws
            // InvalidCastException.
            get { return (FontInfo) GetNode("fontInfo"); }
        }

        public Xdc Xdc
        {
            get { return (Xdc) GetNode("xdc"); }
        }

		/// <summary>
		/// Keys must match the getter strings exactly; a name missing here has no class for the
		/// base class to use.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
		{
			{ "fontInfo", typeof(FontInfo) },
			{ "xdc", typeof(Xdc) },
		};
	}
}
