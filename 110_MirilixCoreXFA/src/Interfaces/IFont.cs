/*
 * Font settings: baseline shift and size in points, fill, scales and letter spacing as strings,
 * kerning, posture, typeface and weight. Overline and underline reuse the LineThrough and
 * LineThroughPeriod types.
 */
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMHierarchy;
namespace Mirilix.Core.XFA.Interfaces
{
	public interface IFont
	{
		float BaselineShiftPts { get; }
		IReadOnlyList<int> Fill { get; }
		Presence FillPresence { get; }
		string FontHorizontalScale { get; }
		string FontVerticalScale { get; }
		KerningMode KerningMode { get; }
		string LetterSpacing { get; }
		LineThrough LineThrough { get; }
		LineThroughPeriod LineThroughPeriod { get; }
		LineThrough Overline { get; }
		LineThroughPeriod OverlinePeriod { get; }
		Posture Posture { get; }
		float SizePts { get; }
		string Typeface { get; }
		LineThrough Underline { get; }
		LineThroughPeriod UnderlinePeriod { get; }
		Weight Weight { get; }
	}
}
