/*
 * Time content element created without a parent, with no members of its own.
 */
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
	internal class XFATime : Content
	{
		#region Constructors

		public XFATime () : base (null) { }
		
		#endregion
	}
}
