using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls layout behavior and content in the PDF.<br/>
	///  Enums: ImageOnly Full TaggedImage (default: Full)<br/>
	///  ImageOnly: Generates the PDF as it would appear on PCL but in high-resolution bitmaps.<br/>
	///  Full: Layout generates the PDF and preserves line and page breaks for XFA forms.<br/>
	///  TaggedImage: A Tagged structure is behind the images, which allows blind users who use Adobe Reader to read the form.<br/>
	///  DefaultValue: Full<br/>
	///  defined in XDC schema
	/// </summary>
	internal class Layout : DOMConfigContentEnum<LayoutContent>
	{
		/// <summary>
		/// Content is parsed into LayoutContent by the base class. The documented values are
		/// mixed-case, such as "ImageOnly".
		/// </summary>
		public override string className => "layout";

		public Layout(XElement pElem) : base(pElem) { }
	}
}
