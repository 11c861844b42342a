using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies behavior to use for messaging of a particular message number.<br/>
	///  Children: msgId, severity<br/>
	/// </summary>
	internal class Message : ConfigurationElement
	{
		/// <summary>
		/// A message has one msgId and one severity, both fetched through GetNode.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "msgId", typeof(MsgId) },
			{ "severity", typeof(Severity) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: msgId, severity</para>
		/// </summary>
		public override string className => "message";

		/// <summary>
		/// <para></para>
		/// <para>Children: msgId, severity</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: msgId, severity</para>
		/// </summary>
		public Message(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the msgId config element.<br/>
		///  Content: Number indicating message context ReadOnly true<br/>
		/// </summary>
		public MsgId MsgId => (MsgId)GetNode("msgId");

		/// <summary>
		///  Gets the severity config element.<br/>
		///  Content: 0 1 2 (default: 1)<br/>
		///  0: No message is generated.<br/>
		///  1: Warning messages are generated.<br/>
		///  2: Error messages are generated.<br/>
		///  DefaultValue: 1<br/>
		/// </summary>
		public Severity Severity => (Severity)GetNode("severity");
	}
}
