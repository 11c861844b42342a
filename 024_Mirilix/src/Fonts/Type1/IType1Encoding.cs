/*
 * Extends the encoding contract with a PostScript encoding array and with per-code width and glyph
 * maps.
 */
using Mirilix.Fonts;
using System.Collections.Generic;

namespace Mirilix.Fonts.Type1
{
    public interface IType1Encoding : IEncoding
    {
        Mirilix.PostScript.PSTypes.PSArray Encodings { get;}

        Dictionary<int, float> WidthHash { get;}

        Dictionary<int, IGlyph> GlyphHash { get;}
    }
}
