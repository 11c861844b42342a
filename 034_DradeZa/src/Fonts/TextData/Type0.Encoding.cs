namespace DradeZa.Fonts.TextData
{
    /// <summary>
    /// Structure that can be used to lookup various types of encodings set up from
    /// a string
    /// </summary>
    public struct CharCodeInfo
	{
        /// <summary>
        /// Readonly readable member to get the unicode char
        /// </summary>
        public readonly char UnicodeChar;

        /// <summary>
        /// Readonly readable member to get the original encoded value
        /// </summary>
        public readonly int? OriginalEncodedValue;

        /// <summary>
        /// Default ctor to insert the int version of the lookup.  This
        /// ctor can be used when you are only interested in a code value
        /// </summary>
        /// <param name="pUnicodeValue">the unicode value to wrap</param>
        public CharCodeInfo(char pUnicodeValue) : this()
        {
            UnicodeChar = pUnicodeValue;
        }

        /// <summary>
        /// Default ctor to insert the int version of the lookup.  If this is a custom encoded
        /// value like some fonts deal with the BBPdf.PDFFont.FontEncodeingEnum.Custom pass in
        /// the original encoded value.
        /// </summary>
        /// <param name="pUnicodeValue">the unicode value to wrap</param>
        /// <param name="pOriginalEncodedValue">the original non cmapped encoded value</param>
        public CharCodeInfo(char pUnicodeValue, int pOriginalEncodedValue) : this()
        {
            // Set when the font's encoded code differs from the Unicode character, so both values
            // can be kept.
            OriginalEncodedValue = pOriginalEncodedValue;
            UnicodeChar = pUnicodeValue;
        }
	}
}
