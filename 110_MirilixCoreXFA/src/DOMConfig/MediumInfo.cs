using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Containing Element: pcl<br/>
	///  Children: map<br/>
	/// </summary>
	internal class MediumInfo : ConfigurationElement
	{
		/// <summary>
		/// The only child is one map, reusing the same Map type that fontInfo uses.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "map", typeof(Map) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: map</para>
		/// </summary>
		public override string className => "mediumInfo";

		/// <summary>
		/// <para></para>
		/// <para>Children: map</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: map</para>
		/// </summary>
		public MediumInfo(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the map config element.<br/>
		///  Children: equate, equateRange<br/>
		/// </summary>
		public Map Map => (Map)GetNode("map");
	}
}
