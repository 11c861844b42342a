/*
 * Callback type that receives a Document and one float and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerDocumentFloat(Document pDocument, float pFloat);
