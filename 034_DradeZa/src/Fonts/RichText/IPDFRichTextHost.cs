/*
 * Exposes the document, page, fonts and layout settings a rich text host provides; only
 * DeprecatedForceHelvetica can also be set.
 */
using System.Collections.Generic;

namespace DradeZa.Fonts.RichText
{
	public interface IPDFRichTextHost
	{
		bool DeprecatedForceHelvetica { set; get; }
		bool RichTextForceCenterJustify { get; }
		List<PDFFont> Fonts { get; }
		Document Document { get; }
		Page Page { get; }
		float BorderWidth { get; }
		bool CheckForMarginMigration { get; }
		bool IsFlag { get; }
		float LineLeadingRatio { get; }
	}
}
