/*
 * Callback type that receives a Document and two bools and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerDocumentBoolBool(Document pDocument, bool pBool1, bool pBool2);
