/*
 * Represents one font to the rest of the code. It turns Unicode characters into the font's own
 * codes, and gives byte lengths and widths for them. It also checks whether a glyph exists, and
 * carries the font's descriptor metrics, style flags, names and writing mode. Loading for preview
 * is declared as its own pair of calls, next to Font, HasFontLoaded and UnloadFont.
 */
namespace Mirilix.Fonts {
	public interface IFontItem {
		void BuildKeywords();
		int EncodeUnicode(char pChar);
		/// <summary>
		/// Takes a value already produced by EncodeUnicode, while GetByteLengthFromUnicode takes
		/// the raw character instead.
		/// </summary>
		int GetByteLength(int pEncodedValue);
		int GetByteLengthFromUnicode(char pUnicodeChar);
		float GetHeight();
		string GetUnicode(int pCode);
		float GetWidth(int pCode);
		float GetWidthFromUnicode(char pUnicode);
		AFont LoadFontForPreview();
		void UnloadFont();
		void UnloadFontForPreview();

		bool HasGlyph(char unicode);

		string AlternateName { get; set; }
		float Ascent { get; set; }
		float AverageWidth { get; set; }
		float BBoxLowerLeftX { get; set; }
		float BBoxLowerLeftY { get; set; }
		float BBoxUpperRightX { get; set; }
		float BBoxUpperRightY { get; set; }
		bool Bold { get; set; }
		float Descent { get; set; }
		string FamilyName { get; set; }
		AFont Font { get; }
		bool ForceBold { get; set; }
		bool ForceItalic { get; set; }
		bool HasFontLoaded { get; }
		bool IsLatin { get; set; }
		bool IsSymbol { get; set; }
		bool Italic { get; set; }
		string PostscriptName { get; set; }
		SerifFamilyEnu SerifFamily { get; set; }
		int StemV { get; set; }
		string SubFamilyName { get; set; }
		WritingModeEnum WritingMode { get; }
        bool IsPDFFontItem { get; }
    }
}
