using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies processing instructions for producing attributes based on the name attribute.<br/>
	///  Content: text representation of the new attribute name ({data-name})_value<br/>
	///  For example, if the name is IDValue, then the derived attribute is value; and if it is ContactID, then the attribute is id.<br/>
	/// </summary>
	internal class NameAttr : ConfigurationElement
	{
		/// <summary>
		/// The content is returned as raw text; this class derives no attribute name itself.
		/// </summary>
		public override string className => "nameAttr";

		public NameAttr(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Gets naming configuration for the attribute created from the data element name attribute.<br/>
		///  Text representation of the new attribute name ({data-name})_value<br/>
		/// </summary>
		public string Content => _content;
	}
}
