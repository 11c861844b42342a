/*
 * Callback type that receives one Document and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerDocument(Document pDocument);
