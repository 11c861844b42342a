/*
 * Callback type that receives a Document and one int and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerDocumentInt(Document pDocument, int pInt);
