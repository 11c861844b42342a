using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies elements to exclude from content export.<br/>
	///  ContentEnum: calculate dataValue layout sourceSet stylesheet validate xmlConnection xsl.<br/>
	///  calculate: No calculations occur, even if a calculate scripting object is present.<br/>
	///  dataValue: No data contained in dataValue elements is exported.<br/>
	///  layout: No layout done, and element and layout information is not exported.<br/>
	///  sourceSet: No sourceSet information is exported.<br/>
	///  stylesheet: No XSL stylesheets are emitted into the XDP.<br/>
	///  validate: No validation rules are run.<br/>
	///  xmlConnection: No xmlConnection data is exported.<br/>
	///  xsl: No *XSLT transformations are run, but the XSLT may still be exported in to the XDP.<br/>
	///  DefaultContent: none<br/>
	///  defined in XDC schema
	/// </summary>
	internal class Exclude : DOMConfigContentEnum<ExcludeContent>
	{
		/// <summary>
		/// Content is parsed into ExcludeContent by the base class. Unlike Packets, no CSV
		/// splitting is applied here, so the content is read as a single value.
		/// </summary>
		public override string className => "exclude";

		/// <summary>
		/// The constructor only forwards to the base class.
		/// </summary>
		public Exclude(XElement pElem) : base(pElem) { }
	}
}
