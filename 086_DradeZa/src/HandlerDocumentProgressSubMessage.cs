/*
 * Callback type that receives a Document, a float progress value, a sub-message string and an int
 * progress ID.
 */
namespace DradeZa;

public delegate void HandlerDocumentProgressSubMessage(Document pDocument, float pProgress, string pSubMessage, int pProgressID);
