/*
 * Callback type that receives a Document and an OCChangedModeEnum value from
 * DradeZa.OptionalContent.
 */
namespace DradeZa;

public delegate void HandlerDocumentOCGChangeMode(Document pDocument, DradeZa.OptionalContent.OCChangedModeEnum pChangeMode);
