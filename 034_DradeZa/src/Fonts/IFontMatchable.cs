using System.Collections.Generic;
using Mirilix.Fonts;

namespace DradeZa.Fonts
{
	/// <summary>
	/// this is the interface that small representations of fonts can use to compare themselves.
	///
	/// </summary>
	public interface IFontMatchable
	{
		/// <summary>
		/// The metrics that follow are compared one against another when picking the nearest font.
		/// </summary>
		bool FixedPitch { get; }
		string PostscriptNameClean { get; }
		float AverageWidth { get; }
		float BBoxLowerLeftX { get; }
		float BBoxLowerLeftY { get; }
		float BBoxUpperRightX { get; }
		float BBoxUpperRightY { get; }
		bool SymbolicFlag { get; }
		/// <summary>
		/// FontStretch and FontWeight are integer classes, not ratios.
		/// </summary>
		int FontStretch { get; }
		int FontWeight { get; }
		/// <summary>
		/// If the font is not a serif, it must be a sans-serif
		///
		/// If you are wondering where script and monoscript are, see FixedPitch
		/// </summary>
		bool Serif { get; }
		float ItalicAngle { get; }
		float Ascent { get; }
		float Descent { get; }

		FontLanguageEnu GetFontLanguage();

		HashSet<UnicodeRangeEnu> GetUnicodeRanges();

		bool IsUnicode { get; }
	}
}
