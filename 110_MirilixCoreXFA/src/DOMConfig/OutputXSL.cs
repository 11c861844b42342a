using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies configuration for a final post-output XSLT transformation of XML output.<br/>
	///  Children: uri<br/>
	/// </summary>
	internal class OutputXSL : ConfigurationElement
	{
		/// <summary>
		/// The only child is one uri, naming the XSLT applied after output.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "uri", typeof(Uri) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: uri</para>
		/// </summary>
		public override string className => "outputXSL";

		/// <summary>
		/// <para></para>
		/// <para>Children: uri</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: uri</para>
		/// </summary>
		public OutputXSL(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the uri config element.<br/>
		/// </summary>
		public Uri Uri => (Uri)GetNode("uri");
	}
}
