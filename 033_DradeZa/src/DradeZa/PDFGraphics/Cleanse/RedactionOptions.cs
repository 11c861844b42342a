/*
 * Holds the switches for a redaction pass. The constructor turns on redaction of text, images and
 * vector content and sets form-field deletion to Intersecting. Markup deletion is set to None, and
 * the bookmark, metadata, hyperlink and document-info flags are off.
 */
namespace DradeZa.PDFGraphics.Cleanse
{
    public class RedactionOptions
    {
        public enum DeleteModeEnum
        {
            None,
            Intersecting,
            All
        }

        public DeleteModeEnum DeleteMarkupMode;
        public DeleteModeEnum DeleteFormFieldMode;
        public bool DeleteBookmarks;
        public bool DeleteMetadata;
        public bool DeleteHyperlinks;
        public bool DeleteDocumentInfo;
        public bool RedactText;
        public bool RedactImage;
        public bool RedactVector;

        public RedactionOptions()
        {
            DeleteMarkupMode = DeleteModeEnum.None;
            DeleteFormFieldMode = DeleteModeEnum.Intersecting;
            DeleteBookmarks = false;
            DeleteMetadata = false;
            DeleteHyperlinks = false;
            DeleteDocumentInfo = false;
            RedactText = true;
            RedactImage = true;
            RedactVector = true;
        }
    }
}
