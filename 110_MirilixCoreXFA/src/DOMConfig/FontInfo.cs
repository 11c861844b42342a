using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies font configuration information.<br/>
	///  Children: alwaysEmbed, defaultTypeface, embed, map, neverEmbed, subsetBelow<br/>
	/// </summary>
	internal class FontInfo : ConfigurationElement
	{
		/// <summary>
		/// Entries here are single-valued properties read through GetNode. Each key must equal the
		/// child's className.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "embed", typeof(Embed) },
			{ "map", typeof(Map) },
			{ "subsetBelow", typeof(SubsetBelow) },
		};
		/// <summary>
		/// Entries here may repeat, and are read as lists through GetNodes. A child name that
		/// appears in neither map is not exposed by any getter.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, System.Type>()
		{
			{ "alwaysEmbed", typeof(AlwaysEmbed) },
			{ "defaultTypeface", typeof(DefaultTypeface) },
			{ "neverEmbed", typeof(NeverEmbed) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: alwaysEmbed, defaultTypeface, embed, map, neverEmbed, subsetBelow</para>
		/// </summary>
		public override string className => "fontInfo";

		/// <summary>
		/// <para></para>
		/// <para>Children: alwaysEmbed, defaultTypeface, embed, map, neverEmbed, subsetBelow</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: alwaysEmbed, defaultTypeface, embed, map, neverEmbed, subsetBelow</para>
		/// </summary>
		public FontInfo(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Dictionary of config skeleton class names of child nodes.<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes => _childrenClassKeys;
		/// <summary>
		///  Gets the embed config element.<br/>
		///  ContentEnum: 0 1 (default: 0)<br/>
		///  0: If a base font is not already embedded in the PDF, Designer does not embed it in the generated PDF.<br/>
		///  1: Designer embeds fonts in the PDF as long as the necessary permissions are granted. For example, if confifig.present.PDF.encryption.permissions.fullFontEmbedding is not set to true, fonts cannot be embedded.<br/>
		///  DefaultValue: 0<br/>
		/// </summary>
		public Embed Embed => (Embed)GetNode("embed");

		/// <summary>
		///  Gets the map config element.<br/>
		///  Children: equate, equateRange<br/>
		/// </summary>
		public Map Map => (Map)GetNode("map");

		/// <summary>
		///  Gets the subsetBelow config element.<br/>
		/// </summary>
		public SubsetBelow SubsetBelow => (SubsetBelow)GetNode("subsetBelow");

		/// <summary>
		///  Gets the always embedded font names.<br/>
		/// </summary>
		public IReadOnlyList<AlwaysEmbed> AlwaysEmbeds => GetNodes("alwaysEmbed").Cast<AlwaysEmbed>().ToList();

		/// <summary>
		///  Gets the default typefaces.<br/>
		/// </summary>
		public IReadOnlyList<DefaultTypeface> DefaultTypefaces => GetNodes("defaultTypeface").Cast<DefaultTypeface>().ToList();

		/// <summary>
		///  Gets the names of fonts that are never embedded.<br/>
		/// </summary>
		public IReadOnlyList<NeverEmbed> NeverEmbeds => GetNodes("neverEmbed").Cast<NeverEmbed>().ToList();
	}
}
