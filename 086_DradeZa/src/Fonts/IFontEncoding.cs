namespace DradeZa.Fonts
{
    /// <summary>
    /// Defines a method for building an encoding
    /// </summary>
    internal interface IFontEncoding
    {
        /// <summary>
        /// Takes both the document and the font, so an encoding is built for that pairing.
        /// </summary>
        AEncoding BuildEncoding(Document pDoc, PDFFont pFont);
    }
}
