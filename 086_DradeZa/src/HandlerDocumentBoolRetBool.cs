/*
 * Callback type that takes a Document and a bool and returns a bool.
 */
namespace DradeZa;

public delegate bool HandlerDocumentBoolRetBool(Document pDocument, bool pBool);
