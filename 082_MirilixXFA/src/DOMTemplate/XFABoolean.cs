/*
 * Boolean content element registered under the boolean name, created without a parent.
 */
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
	[DOMXFAName ("boolean")]
	internal class XFABoolean : Content
	{
		public XFABoolean () : base (null) { }
	}
}
