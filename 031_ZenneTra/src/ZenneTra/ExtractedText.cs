/*
 * Wraps a list of extracted text items, assigned directly or by the constructor.
 */
using System.Collections.Generic;

namespace ZenneTra
{
	public class ExtractedText
	{
		public List<ExtractedTextItem> Items;

		/// <summary>
		/// Leaves Items null until a caller assigns it.
		/// </summary>
		public ExtractedText() { }
		public ExtractedText(List<ExtractedTextItem> items) { Items = items; }
	}
}
