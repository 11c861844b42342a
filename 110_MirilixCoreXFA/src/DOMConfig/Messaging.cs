using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies processing behavior for messaging.<br/>
	///  Children: message<br/>
	/// </summary>
	internal class Messaging : ConfigurationElement
	{
		/// <summary>
		/// message children may repeat. Messages returns them all in document order.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, System.Type>()
		{
			{ "message", typeof(Message) },
			};
		/// <summary>
		/// <para></para>
		/// <para>Children: message</para>
		/// </summary>
		public override string className => "messaging";

		/// <summary>
		/// <para></para>
		/// <para>Children: message</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: message</para>
		/// </summary>
		public Messaging(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton class names of child nodes.<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes => _childrenClassKeys;

		/// <summary>
		///  Gets the message config element list.<br/>
		/// </summary>
		public IReadOnlyList<Message> Messages => GetNodes("message").Cast<Message>().ToList();
	}
}
