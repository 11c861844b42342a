/*
 * Callback type that receives a Document, a float progress value and an int progress ID.
 */
namespace DradeZa;

public delegate void HandlerDocumentProgress(Document pDocument, float pProgress, int pProgressID);
