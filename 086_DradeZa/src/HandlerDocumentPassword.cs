/*
 * Callback type that receives a Document and PromptPasswordEventArgs and returns nothing.
 */
using static DradeZa.Documents;

namespace DradeZa;

public delegate void HandlerDocumentPassword(Document pDocument, PromptPasswordEventArgs e);
