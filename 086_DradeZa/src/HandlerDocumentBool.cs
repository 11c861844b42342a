/*
 * Callback type that receives a Document and one bool and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerDocumentBool(Document pDocument, bool pBool);
