using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies Printer Control Language (PCL) output settings.<br/>
	///  Children: batchOutput, fontInfo, jog, mediumInfo, outputBin, pageOffset, staple, xdc<br/>
	/// </summary>
	internal class Pcl : ConfigurationElement
	{
		/// <summary>
		/// Every PCL child is single-valued. pageOffset supplies the x and y attributes, which both
		/// default to "0".
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "batchOutput", typeof(BatchOutput) },
			{ "fontInfo", typeof(FontInfo) },
			{ "jog", typeof(Jog) },
			{ "mediumInfo", typeof(MediumInfo) },
			{ "outputBin", typeof(OutputBin) },
			{ "pageOffset", typeof(PageOffset) },
			{ "staple", typeof(Staple) },
			{ "xdc", typeof(Xdc) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: batchOutput, fontInfo, jog, mediumInfo, outputBin, pageOffset, staple, xdc</para>
		/// </summary>
		public override string className => "pcl";

		/// <summary>
		/// <para></para>
		/// <para>Children: batchOutput, fontInfo, jog, mediumInfo, outputBin, pageOffset, staple, xdc</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: batchOutput, fontInfo, jog, mediumInfo, outputBin, pageOffset, staple, xdc</para>
		/// </summary>
		public Pcl(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the batchOutput config element.<br/>
		/// </summary>
		public BatchOutput BatchOutput => (BatchOutput)GetNode("batchOutput");

		/// <summary>
		///  Gets the fontInfo config element.<br/>
		///  Children: alwaysEmbed, defaultTypeface, embed, map, neverEmbed, subsetBelow<br/>
		/// </summary>
		public FontInfo FontInfo => (FontInfo)GetNode("fontInfo");

		/// <summary>
		///  Gets the jog config element.<br/>
		///  ContentEnum: none pageEvent documentGroup documentSet (default: none)<br/>
		///  none: No jogging.<br/>
		///  pageEvent: Each request to print as a page<br/>
		///  documentGroup: Same value for batchOutput/documentGroup in all requests to print.<br/>
		///  documentSet: Same value for batchOutput/documentSet in all requests to print.<br/>
		///  DefaultValue: none<br/>
		/// </summary>
		public Jog Jog => (Jog)GetNode("jog");

		/// <summary>
		///  Gets the mediumInfo config element.<br/>
		///  Children: map<br/>
		/// </summary>
		public MediumInfo MediumInfo => (MediumInfo)GetNode("mediumInfo");

		/// <summary>
		///  Gets the outputBin config element.<br/>
		///  Content: Text value default is none.<br/>
		/// </summary>
		public OutputBin OutputBin => (OutputBin)GetNode("outputBin");

		/// <summary>
		///  Gets the pageOffset config element.<br/>
		///  Attributer: x y<br/>
		/// </summary>
		public PageOffset PageOffset => (PageOffset)GetNode("pageOffset");

		/// <summary>
		///  Gets the staple config element.<br/>
		/// </summary>
		public Staple Staple => (Staple)GetNode("staple");

		/// <summary>
		///  Gets the xdc config element.<br/>
		/// </summary>
		public Xdc Xdc => (Xdc)GetNode("xdc");
	}
}
