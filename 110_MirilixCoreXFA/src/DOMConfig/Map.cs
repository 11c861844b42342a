using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies font name mappings.<br/>
	///  Children: equate, equateRange<br/>
	/// </summary>
	internal class Map : ConfigurationElement
	{
		/// <summary>
		/// Both child kinds may repeat and are read in order as lists. This map has no
		/// single-valued properties.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, System.Type>()
		{
			{ "equate", typeof(Equate) },
			{ "equateRange", typeof(EquateRange) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: equate, equateRange</para>
		/// </summary>
		public override string className => "map";

		/// <summary>
		/// <para></para>
		/// <para>Children: equate, equateRange</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: equate, equateRange</para>
		/// </summary>
		public Map(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton class names of child nodes.<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes => _childrenClassKeys;

		/// <summary>
		///  Gets the equate config element list.<br/>
		/// </summary>
		public IReadOnlyList<Equate> Equates => GetNodes("equate").Cast<Equate>().ToList();

		/// <summary>
		///  Gets the equateRange config element list.<br/>
		/// </summary>
		public IReadOnlyList<EquateRange> EquateRanges => GetNodes("equateRange").Cast<EquateRange>().ToList();
	}
}
