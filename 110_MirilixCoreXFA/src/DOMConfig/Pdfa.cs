using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls settings regarding compliance with PDF/A requirements.<br/>
	///  Children: amd, conformance, includeXDPContent, part<br/>
	/// </summary>
	internal class Pdfa : ConfigurationElement
	{
		/// <summary>
		/// All four PDF/A children are single-valued and fetched through GetNode.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "amd", typeof(Amd) },
			{ "conformance", typeof(Conformance) },
			{ "includeXDPContent", typeof(IncludeXDPContent) },
			{ "part", typeof(Part) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: amd, conformance, includeXDPContent, part</para>
		/// </summary>
		public override string className => "pdfa";

		/// <summary>
		/// <para></para>
		/// <para>Children: amd, conformance, includeXDPContent, part</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: amd, conformance, includeXDPContent, part</para>
		/// </summary>
		public Pdfa(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the amd config element.<br/>
		/// </summary>
		public Amd Amd => (Amd)GetNode("amd");

		/// <summary>
		///  Gets the conformance config element.<br/>
		///  TextContent: B A (default "B")<br/>
		///  Level A: conformance to the revised standard.<br/>
		///  Level B: conformance to the standard.<br/>
		/// </summary>
		public Conformance Conformance => (Conformance)GetNode("conformance");

		/// <summary>
		///  Gets the includeXDPContent config element.<br/>
		/// </summary>
		public IncludeXDPContent IncludeXDPContent => (IncludeXDPContent)GetNode("includeXDPContent");

		/// <summary>
		///  Gets the part config element.<br/>
		/// </summary>
		public Part Part => (Part)GetNode("part");
	}
}
