/*
 * Callback type that receives a Document, the source object and collection-change arguments.
 */
using System.Collections.Specialized;

namespace DradeZa;

public delegate void HandlerDocumentCollectionChanged(Document pDocument, object pSourceObject, NotifyCollectionChangedEventArgs pArgs);
