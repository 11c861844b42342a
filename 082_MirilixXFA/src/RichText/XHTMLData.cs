/*
 * Holds raw rich-text stream text exactly as given; the getter substitutes an empty string for
 * null.
 */
namespace Mirilix.XFA.RichText
{
    class XHTMLData
    {
        private string _rawRichTextStream;

        public string RawRichTextStream
        {
            get
            {
                // Callers never see null: a null passed to the constructor reads back as an empty
                // string.
                if (_rawRichTextStream == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _rawRichTextStream;
                }
            }
        }
        
        public XHTMLData(string rawRichTextStream)
        {
            this._rawRichTextStream = rawRichTextStream;
        }
    }
}
