/*
 * Callback type that receives a Document and one string and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerDocumentString(Document pDocument, string pString);
