/*
 * XHTML content element registered under the xHTML name, created without a parent.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
	[DOMXFAName ("xHTML")]
	internal class XHTML : Content
	{
		public XHTML () : base (null) { }
	}
}
