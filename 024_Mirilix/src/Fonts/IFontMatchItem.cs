/*
 * Carries a font's names, bounding box, stem width, style flags, ascent, descent and Unicode
 * coverage. It also holds its index within a collection and a corruption flag.
 */
namespace Mirilix.Fonts {

	public interface IFontMatchItem {
		void BuildKeywords();
        /// <summary>
        /// Family names can be set from a raw string and read back per FontLanguageEnu, alongside
        /// the single FamilyName property.
        /// </summary>
        void SetFamilyName(FontLanguageEnu pLang, string pRawString);

		bool Corrupt { get; set; }
		int CollectionIndex { get; set; }
		string PostscriptName { get; set; }
		string AlternateName { get; set; }
		string FamilyName { get; set; }
        string GetFamilyName(FontLanguageEnu pLang);
        string SubFamilyName { get; set; }
		float AverageWidth { get; set; }
		float BBoxLowerLeftX { get; set; }
		float BBoxLowerLeftY { get; set; }
		float BBoxUpperRightX { get; set; }
		float BBoxUpperRightY { get; set; }
		int StemV { get; set; }
		bool Italic { get; set; }
		bool Bold { get; set; }
		bool ForceItalic { get; set; }
		bool ForceBold { get; set; }
		bool IsSymbol { get; set; }
		bool IsLatin { get; set; }
		SerifFamilyEnu SerifFamily { get; set; }
		float Ascent { get; set; }
		float Descent { get; set; }
		UnicodeCoverage Coverage { get; set; }

		void AnalyzeCJKCoverage();
	}
}
