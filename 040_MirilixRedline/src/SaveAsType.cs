/*
 * Lists save formats: PDF as value 0, plain text, image types, and form or FDF exports.
 */
namespace Mirilix.Redline
{
    public enum SaveAsType
    {
        PDF = 0,
        TXT,
        JPEG,
        GIF,
        BMP,
        PNG,
        TIFF,
        FORMS,
        FDF_FORMS,
        FDF_ANNOTS,
        FDF_FORMS_AND_ANNOTS,
    }
}
