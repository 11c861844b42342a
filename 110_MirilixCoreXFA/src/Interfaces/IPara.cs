/*
 * Paragraph settings: alignments, line height, margins, spacing, indent, orphans, widows and radix
 * offset, with preserve and tab data kept as strings.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.Interfaces
{
	public interface IPara
	{
		HAlign HAlign { get; }
		float LineHeight { get; }
		float MarginLeft { get; }
		float MarginRight { get; }
		int Orphans { get; }
		string Preserve { get; }
		float RadixOffset { get; }
		float SpaceAbove { get; }
		float SpaceBelow { get; }
		string TabDefault { get; }
		string TabStops { get; }
		float TextIndent { get; }
		VAlign VAlign { get; }
		int Widows { get; }
    }
}
