using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies numerical identification of the message.<br/>
	///  Content: Number indicating message context. ReadOnly: true.<br/>
	/// </summary>
	internal class MsgId : ConfigurationElement
	{
		/// <summary>
		/// The message number is kept as a string and not converted to an integer.
		/// </summary>
		public override string className => "msgId";

		public MsgId(XElement pElem) : base(pElem) { }

		/// <summary>
		///  Gets numeric information identifying the context of the message for some tools.<br/>
		/// </summary>
		public string Content => _content;
	}
}
