/*
 * Callback type that receives a Document, a bool and a string and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerDocumentBoolString(Document pDocument, bool pBool, string pString);
