using Mirilix.Core.Framework.DocumentView;

namespace EventsCore
{
    public delegate void HandlerDocumentContextCore(IDocumentContextCore pDocumentContext);
    public delegate void HandlerDocumentContextCore2(IDocumentContextCore pOldDocumentContext, IDocumentContextCore pNewDocumentContext);
    public delegate void HandlerDocumentContextCoreBool(IDocumentContextCore pDocumentContext, bool pBool);

    /// <summary>
    /// The program-wide hub of the document context events: the main program forwards its own context events here,
    /// so parts that do not hold the main program (the view models here) can listen to them. Each Raise* runs the
    /// listeners of its event.
    /// </summary>
    public static class Dispatcher
    {
        public static event HandlerDocumentContextCore OnScaleUpdated;
        public static event HandlerDocumentContextCore2 OnBeforeDocumentContextSwitch;
        public static event HandlerDocumentContextCore OnDocumentContextSwitch;
        public static event HandlerDocumentContextCore OnBeforeDocumentContextPageSwitch;
        public static event HandlerDocumentContextCore OnDocumentContextPageSwitch;
        public static event HandlerDocumentContextCoreBool OnDocumentContextOpened;
        public static event HandlerDocumentContextCore OnBeforeDocumentContextClose;
        public static event HandlerDocumentContextCore OnDocumentContextClosed;
        public static event HandlerDocumentContextCore OnDocumentContextSettled;
        public static event HandlerDocumentContextCoreBool OnDocumentContextUpdate;

        public static void RaiseScaleUpdated(IDocumentContextCore pDocumentContext)
        {
            OnScaleUpdated?.Invoke(pDocumentContext);
        }

        public static void RaiseBeforeDocumentContextSwitch(IDocumentContextCore pOldDocumentContext, IDocumentContextCore pNewDocumentContext)
        {
            OnBeforeDocumentContextSwitch?.Invoke(pOldDocumentContext, pNewDocumentContext);
        }

        public static void RaiseDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            OnDocumentContextSwitch?.Invoke(pDocumentContext);
        }

        public static void RaiseBeforeDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            OnBeforeDocumentContextPageSwitch?.Invoke(pDocumentContext);
        }

        public static void RaiseDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            OnDocumentContextPageSwitch?.Invoke(pDocumentContext);
        }

        public static void RaiseDocumentContextOpened(IDocumentContextCore pDocumentContext, bool pBool)
        {
            OnDocumentContextOpened?.Invoke(pDocumentContext, pBool);
        }

        public static void RaiseBeforeDocumentContextClose(IDocumentContextCore pDocumentContext)
        {
            OnBeforeDocumentContextClose?.Invoke(pDocumentContext);
        }

        public static void RaiseDocumentContextClosed(IDocumentContextCore pDocumentContext)
        {
            OnDocumentContextClosed?.Invoke(pDocumentContext);
        }

        public static void RaiseDocumentContextSettled(IDocumentContextCore pDocumentContext)
        {
            OnDocumentContextSettled?.Invoke(pDocumentContext);
        }

        public static void RaiseDocumentContextUpdate(IDocumentContextCore pDocumentContext, bool pBool)
        {
            OnDocumentContextUpdate?.Invoke(pDocumentContext, pBool);
        }
    }
}
