/*
 * Extends the encoding contract with code-to-code and code-to-glyph-name maps.
 */
using System.Collections.Generic;

namespace Mirilix.Fonts.TrueType
{
    public interface ITrueTypeEncoding : IEncoding
    {
        Dictionary<int, int> EncodeCodeToCode { get; }
        Dictionary<int, string> CodeToName { get; }
    }
}
