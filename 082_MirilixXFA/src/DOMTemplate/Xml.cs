/*
 * XML content element registered under the xml name, created without a parent.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
	[DOMXFAName ("xml")]
	internal class Xml : Content
	{
		public Xml () : base (null) { }
	}
}
