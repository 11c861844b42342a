using Mirilix.Framework.View;

namespace EventsCore
{
    /// <summary>
    /// The program-wide hub of the document context events: the main program forwards its own context events here,
    /// so parts that do not hold the main program can listen to them. Each Raise* runs the listeners of its event.
    /// </summary>
    public static class Dispatcher
    {
        public static event HandlerDocumentContext OnScaleUpdated;
        public static event HandlerDocumentContext2 OnBeforeDocumentContextSwitch;
        public static event HandlerDocumentContext OnDocumentContextSwitch;
        public static event HandlerDocumentContext OnBeforeDocumentContextPageSwitch;
        public static event HandlerDocumentContext OnDocumentContextPageSwitch;
        public static event HandlerDocumentContextBool OnDocumentContextOpened;
        public static event HandlerDocumentContext OnBeforeDocumentContextClose;
        public static event HandlerDocumentContext OnDocumentContextClosed;
        public static event HandlerDocumentContext OnDocumentContextSettled;
        public static event HandlerDocumentContextBool OnDocumentContextUpdate;

        public static void RaiseScaleUpdated(DocumentContext pDocumentContext)
        {
            OnScaleUpdated?.Invoke(pDocumentContext);
        }

        public static void RaiseBeforeDocumentContextSwitch(DocumentContext pOldDocumentContext, DocumentContext pNewDocumentContext)
        {
            OnBeforeDocumentContextSwitch?.Invoke(pOldDocumentContext, pNewDocumentContext);
        }

        public static void RaiseDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            OnDocumentContextSwitch?.Invoke(pDocumentContext);
        }

        public static void RaiseBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            OnBeforeDocumentContextPageSwitch?.Invoke(pDocumentContext);
        }

        public static void RaiseDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            OnDocumentContextPageSwitch?.Invoke(pDocumentContext);
        }

        public static void RaiseDocumentContextOpened(DocumentContext pDocumentContext, bool pBool)
        {
            OnDocumentContextOpened?.Invoke(pDocumentContext, pBool);
        }

        public static void RaiseBeforeDocumentContextClose(DocumentContext pDocumentContext)
        {
            OnBeforeDocumentContextClose?.Invoke(pDocumentContext);
        }

        public static void RaiseDocumentContextClosed(DocumentContext pDocumentContext)
        {
            OnDocumentContextClosed?.Invoke(pDocumentContext);
        }

        public static void RaiseDocumentContextSettled(DocumentContext pDocumentContext)
        {
            OnDocumentContextSettled?.Invoke(pDocumentContext);
        }

        public static void RaiseDocumentContextUpdate(DocumentContext pDocumentContext, bool pBool)
        {
            OnDocumentContextUpdate?.Invoke(pDocumentContext, pBool);
        }
    }
}
