using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using System.Diagnostics.Contracts;

namespace Mirilix.XFA.DOMTemplate
{
	/// <summary>
	/// Summary description for Calculate.
	/// </summary>
	/// json schema attribute("calculate", property = "element")
	internal class Calculate : Automation
	{
		#region Member Variables

		/// json schema attribute("script", property = "element")
		[XFAXMLElement ("script")]
		private Script script;

		/// json schema attribute("message", property = "element")
		[XFAXMLElement ("message")]
		private Message message;

		/// json schema attribute("extras", property = "element")
		[XFAXMLElement ("extras")]
		private Extras extras;

		/// json schema attribute("override", property = "override")
		[XFAXMLProperty ("override")]
		private Override _override;

		#endregion

		public Calculate (Container parent) : base (parent) { }
		/// <summary>
		/// The parameterless constructor creates a detached instance with no parent container.
		/// </summary>
		public Calculate () : this (null) { }

		public Script Script { get { return script; } }

		public Message Message { get { return message; } }

		public Extras Extras { get { return extras; } }

		public Override Override { get { return _override; } }
	}
}
