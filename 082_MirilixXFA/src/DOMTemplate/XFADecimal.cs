/*
 * Decimal content element that carries fracDigits and leadDigits properties as Integer objects,
 * each with a set initial value.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
	[DOMXFAName ("decimal")]
	internal class XFADecimal : Content
	{
		#region Member Variables

		/// <summary>
		/// fracDigits starts at 2 and leadDigits at -1. These values stay in place unless something
		/// replaces the fields.
		/// </summary>
		[XFAXMLProperty ("fracDigits")]
		private Integer fracDigits = new Integer (2);

		[XFAXMLProperty ("leadDigits")]
		private Integer leadDigits = new Integer (-1);

		#endregion

		public XFADecimal () : base (null) { }

		#region Public Properties

		public Integer FracDigits { get { return fracDigits; } }

		public Integer LeadDigits { get { return leadDigits; } }

		#endregion
	}
}
