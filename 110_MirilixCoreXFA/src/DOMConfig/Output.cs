using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies output configuration.<br/>
	///  Children: to type uri<br/>
	/// </summary>
	internal class Output : ConfigurationElement
	{
		/// <summary>
		/// These to and uri types are the same ones that Log uses.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "to", typeof(To) },
			{ "type", typeof(Type) },
			{ "uri", typeof(Uri) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: to type uri</para>
		/// </summary>
		public override string className => "output";

		/// <summary>
		/// <para></para>
		/// <para>Children: to type uri</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: to type uri</para>
		/// </summary>
		public Output(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the to config element.<br/>
		///  ContentEnum: none file memory (default: none)<br/>
		///  none: A proprietary transport mechanism exists, and other parameters are deployment and/or implementation-specific.<br/>
		///  file: The produced contents go to the local file system as specified by the output/uri.<br/>
		///  memory: The produced contents are available by calls to implementation-specific functions.<br/>
		///  DefaultValue: none<br/>
		/// </summary>
		public To To => (To)GetNode("to");

		/// <summary>
		///  Gets the type config element.<br/>
		///  ContentEnum: buffer folder (default: buffer)<br/>
		///  buffer: Each produced result is wrapped in a single unique file structure. The guid as specified by output/uri is the local file URI. In implementation, a producer should create the address by using output/uri as the file name prefix and then adding a producer-allocated unique guid.<br/>
		///  folder: Multiple produced results must appear at the local file system as files and folders, starting at the root specified by output/uri and recursively continuing through the structure.<br/>
		///  DefaultValue: buffer<br/>
		/// </summary>
		public Type Type => (Type)GetNode("type");

		/// <summary>
		///  Gets the uri config element.<br/>
		///  Content: guid (default: guid.raw) For example: file://c:/document/guid.raw.<br/>
		/// </summary>
		public Uri Uri => (Uri)GetNode("uri");
	}
}
