/*
 * Callback type that receives a Document, then a string, then a bool, and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerDocumentStringBool(Document pDocument, string pString, bool pBool);
