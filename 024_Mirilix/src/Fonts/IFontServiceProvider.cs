/*
 * Gives fonts outside resources: CMap streams (handed back through CloseStream), a glyph builder,
 * DPI and font names.
 */
using System.IO;

namespace Mirilix.Fonts {

	public interface IFontServiceProvider {
		Stream LoadCMap(string pName);
		void CloseStream(Stream pStream);
		IGlyphBuilder GetGlyphBuilder();

		float DPI { get; }
		SymbolFlagEnum SourceSymbolFlag { get; }
		string FontCacheFileName { get; }
        IFontNameProvider FontNameProvider { get; }
    }
}
