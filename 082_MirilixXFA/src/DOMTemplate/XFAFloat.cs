/*
 * Float content element whose Content getter exposes the inherited content text unchanged.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
	[DOMXFAName ("float")]
	internal class XFAFloat : Content
	{
		public XFAFloat () : base (null) { }

		public string Content { get { return content; } }
	}
}
