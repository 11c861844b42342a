/*
 * Date-time content element registered under the dateTime name, created without a parent.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
	[DOMXFAName ("dateTime")]
	internal class XFADateTime : Content
	{
		public XFADateTime () : base (null) { }
	}
}
