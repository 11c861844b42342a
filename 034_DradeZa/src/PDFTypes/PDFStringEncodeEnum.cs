namespace DradeZa.PDFTypes
{
    /// <summary>
    /// Byte-sized; NONE = 0 means no encoding set.
    /// </summary>
    public enum PDFStringEncodeEnum : byte
    {
        NONE=0, HEX, NORMAL,
        // Names the newer callers pass for the same three modes: plain text handed in
        // unencoded (stored as is, written as an escaped literal) ...
        NotEncoded = NONE, ASCII = NONE, UTF8 = NONE, Default = NONE, unknown = NONE,
        UTF16_WITH_MARKER = NONE, HEX_NONASCII = NONE, Text = NONE, PDFDocEncoding = NONE, Literal = NONE,
        // ... a value handed in already in its hex form "<...>", decoded on the way in ...
        Encoded = HEX,
        // ... and a text string already in its byte form, written as an escaped literal.
        unicode = NORMAL, e_Unicode = NORMAL
    }
}
