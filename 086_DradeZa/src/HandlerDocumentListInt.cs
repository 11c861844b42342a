/*
 * Callback type that receives a Document and a list of ints and returns nothing.
 */
using System.Collections.Generic;

namespace DradeZa;

public delegate void HandlerDocumentListInt(Document pDocument, List<int> pListInt);
