namespace DradeZa.PDFTypes
{
    /// <summary>
    /// Byte-sized; NONE = 0 means no encoding set.
    /// </summary>
    public enum PDFStringEncodeEnum : byte
    {
        NONE=0, HEX, NORMAL
    }
}
