using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies output configuration for printing of a label.<br/>
	///  Children: batchOutput, flipLabel, fontInfo, xdc<br/>
	/// </summary>
	internal class LabelPrinter : ConfigurationElement
	{
		/// <summary>
		/// All four children are single-valued, fetched through GetNode. fontInfo and xdc reuse the
		/// same types that Pcl and Pdf use.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "batchOutput", typeof(BatchOutput) },
			{ "flipLabel", typeof(FlipLabel) },
			{ "fontInfo", typeof(FontInfo) },
			{ "xdc", typeof(Xdc) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: batchOutput, flipLabel, fontInfo, xdc</para>
		/// </summary>
		public override string className => "labelPrinter";

		/// <summary>
		/// <para></para>
		/// <para>Children: batchOutput, flipLabel, fontInfo, xdc</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: batchOutput, flipLabel, fontInfo, xdc</para>
		/// </summary>
		public LabelPrinter(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the batchOutput config element.<br/>
		/// </summary>
		public BatchOutput BatchOutput => (BatchOutput)GetNode("batchOutput");

		/// <summary>
		///  Gets the flipLabel config element.<br/>
		///  ContentEnum: 0 1 (default: 0)<br/>
		///  0: Labels are printed top edge first on printer.<br/>
		///  1: Labels are printed bottom edge first on printer.<br/>
		///  DefaultValue: 0<br/>
		/// </summary>
		public FlipLabel FlipLabel => (FlipLabel)GetNode("flipLabel");

		/// <summary>
		///  Gets the fontInfo config element.<br/>
		///  Children: alwaysEmbed, defaultTypeface, embed, map, neverEmbed, subsetBelow<br/>
		/// </summary>
		public FontInfo FontInfo => (FontInfo)GetNode("fontInfo");

		/// <summary>
		///  Gets the xdc config element.<br/>
		/// </summary>
		public Xdc Xdc => (Xdc)GetNode("xdc");
	}
}
