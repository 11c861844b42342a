/*
 * Holds one replaceable handler per application event and forwards each incoming event call to it.
 * Every event has a public virtual delegate property that reads and writes a private field. It
 * also has a public virtual method with the event's parameters, which calls that field's delegate
 * only when it is non-null. The sink helper classes in Broker1, Broker5 and Broker6 derive from
 * this class and add no members, so all their event methods and handler storage come from here. A
 * handler must be assigned through its property before the matching event method is called, or
 * that call does nothing.
 */
namespace Mirilix.Interop.Events.Broker._DAcadApplicationEvents.SinkBase {
    using acad;

    /// <summary>
    /// Abstract, so only a derived class can be created; every member is virtual, so a derived sink
    /// can replace the storage or dispatch of a single event and keep the rest.
    /// </summary>
    public abstract class SinkHelperBase {
        /// <summary>
        /// Sets nothing: each delegate field starts as null and the cookie as 0, so every event
        /// method does nothing until its handler is assigned.
        /// </summary>
        public SinkHelperBase() {
        }

        /// <summary>
        /// Every delegate property below has the same shape: the getter returns the stored field
        /// and the setter overwrites it, so assigning a new handler discards the previous one
        /// rather than adding to it; to run several handlers, combine them into one multicast
        /// delegate before setting it, and assign null to stop dispatch for that event.
        /// </summary>
        public virtual _DAcadApplicationEvents_SysVarChangedEventHandler SysVarChangedDelegate {
            get { return m_SysVarChangedDelegate; }
            set { m_SysVarChangedDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_NewDrawingEventHandler NewDrawingDelegate {
            get { return m_NewDrawingDelegate; }
            set { m_NewDrawingDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_AppActivateEventHandler AppActivateDelegate {
            get { return m_AppActivateDelegate; }
            set { m_AppActivateDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_AppDeactivateEventHandler AppDeactivateDelegate {
            get { return m_AppDeactivateDelegate; }
            set { m_AppDeactivateDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_WindowMovedOrResizedEventHandler WindowMovedOrResizedDelegate {
            get { return m_WindowMovedOrResizedDelegate; }
            set { m_WindowMovedOrResizedDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_BeginModalEventHandler BeginModalDelegate {
            get { return m_BeginModalDelegate; }
            set { m_BeginModalDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_EndModalEventHandler EndModalDelegate {
            get { return m_EndModalDelegate; }
            set { m_EndModalDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_BeginQuitEventHandler BeginQuitDelegate {
            get { return m_BeginQuitDelegate; }
            set { m_BeginQuitDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_BeginFileDropEventHandler BeginFileDropDelegate {
            get { return m_BeginFileDropDelegate; }
            set { m_BeginFileDropDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_ARXLoadedEventHandler ARXLoadedDelegate {
            get { return m_ARXLoadedDelegate; }
            set { m_ARXLoadedDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_ARXUnloadedEventHandler ARXUnloadedDelegate {
            get { return m_ARXUnloadedDelegate; }
            set { m_ARXUnloadedDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_BeginPlotEventHandler BeginPlotDelegate {
            get { return m_BeginPlotDelegate; }
            set { m_BeginPlotDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_EndPlotEventHandler EndPlotDelegate {
            get { return m_EndPlotDelegate; }
            set { m_EndPlotDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_BeginSaveEventHandler BeginSaveDelegate {
            get { return m_BeginSaveDelegate; }
            set { m_BeginSaveDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_EndSaveEventHandler EndSaveDelegate {
            get { return m_EndSaveDelegate; }
            set { m_EndSaveDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_BeginOpenEventHandler BeginOpenDelegate {
            get { return m_BeginOpenDelegate; }
            set { m_BeginOpenDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_EndOpenEventHandler EndOpenDelegate {
            get { return m_EndOpenDelegate; }
            set { m_EndOpenDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_BeginCommandEventHandler BeginCommandDelegate {
            get { return m_BeginCommandDelegate; }
            set { m_BeginCommandDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_EndCommandEventHandler EndCommandDelegate {
            get { return m_EndCommandDelegate; }
            set { m_EndCommandDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_BeginLispEventHandler BeginLispDelegate {
            get { return m_BeginLispDelegate; }
            set { m_BeginLispDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_EndLispEventHandler EndLispDelegate {
            get { return m_EndLispDelegate; }
            set { m_EndLispDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_LispCancelledEventHandler LispCancelledDelegate {
            get { return m_LispCancelledDelegate; }
            set { m_LispCancelledDelegate = value; }
        }

        public virtual _DAcadApplicationEvents_WindowChangedEventHandler WindowChangedDelegate {
            get { return m_WindowChangedDelegate; }
            set { m_WindowChangedDelegate = value; }
        }

        /// <summary>
        /// Plain integer storage for whoever sets it; no event method in this class reads it, so
        /// its value has no effect on dispatch.
        /// </summary>
        public virtual int DwCookie {
            get { return m_dwCookie; }
            set { m_dwCookie = value; }
        }

        /// <summary>
        /// Every event method below has the same form: it checks its own delegate field for null
        /// and, if a handler is set, passes the arguments through unchanged; with no handler the
        /// event is dropped without error, while an exception thrown by a handler propagates to
        /// whoever called the method.
        /// </summary>
        public virtual void SysVarChanged(string param1, object param2) {
            if (m_SysVarChangedDelegate != null) m_SysVarChangedDelegate(param1, param2);
        }

        public virtual void NewDrawing() {
            if (m_NewDrawingDelegate != null) m_NewDrawingDelegate();
        }

        public virtual void AppActivate() {
            if (m_AppActivateDelegate != null) m_AppActivateDelegate();
        }

        public virtual void AppDeactivate() {
            if (m_AppDeactivateDelegate != null) m_AppDeactivateDelegate();
        }

        /// <summary>
        /// The int and bool arguments are forwarded in the order they arrive; nothing here checks
        /// or interprets them.
        /// </summary>
        public virtual void WindowMovedOrResized(int param1, bool param2) {
            if (m_WindowMovedOrResizedDelegate != null) m_WindowMovedOrResizedDelegate(param1, param2);
        }

        public virtual void BeginModal() {
            if (m_BeginModalDelegate != null) m_BeginModalDelegate();
        }

        public virtual void EndModal() {
            if (m_EndModalDelegate != null) m_EndModalDelegate();
        }

        /// <summary>
        /// param1 is passed by reference all the way to the handler, so a value the handler assigns
        /// is what the caller sees after this returns; with no handler the caller's value stays as
        /// it was. With a multicast delegate each handler sees the value left by the one before it,
        /// and the last assignment wins.
        /// </summary>
        public virtual void BeginQuit(ref bool param1) {
            if (m_BeginQuitDelegate != null) m_BeginQuitDelegate(ref param1);
        }

        /// <summary>
        /// Only param2 travels by reference: a handler can change the caller's bool but not its
        /// string. For example, if the caller passes false and the handler sets param2 to true, the
        /// caller reads true afterwards.
        /// </summary>
        public virtual void BeginFileDrop(string param1, ref bool param2) {
            if (m_BeginFileDropDelegate != null) m_BeginFileDropDelegate(param1, ref param2);
        }

        public virtual void ARXLoaded(string param1) {
            if (m_ARXLoadedDelegate != null) m_ARXLoadedDelegate(param1);
        }

        public virtual void ARXUnloaded(string param1) {
            if (m_ARXUnloadedDelegate != null) m_ARXUnloadedDelegate(param1);
        }

        public virtual void BeginPlot(string param1) {
            if (m_BeginPlotDelegate != null) m_BeginPlotDelegate(param1);
        }

        public virtual void EndPlot(string param1) {
            if (m_EndPlotDelegate != null) m_EndPlotDelegate(param1);
        }

        public virtual void BeginSave(string param1) {
            if (m_BeginSaveDelegate != null) m_BeginSaveDelegate(param1);
        }

        public virtual void EndSave(string param1) {
            if (m_EndSaveDelegate != null) m_EndSaveDelegate(param1);
        }

        /// <summary>
        /// The handler may replace the string in param1, and because it is a ref parameter the
        /// caller receives the new string reference; assigning null there passes null back.
        /// </summary>
        public virtual void BeginOpen(ref string param1) {
            if (m_BeginOpenDelegate != null) m_BeginOpenDelegate(ref param1);
        }

        public virtual void EndOpen(string param1) {
            if (m_EndOpenDelegate != null) m_EndOpenDelegate(param1);
        }

        public virtual void BeginCommand(string param1) {
            if (m_BeginCommandDelegate != null) m_BeginCommandDelegate(param1);
        }

        public virtual void EndCommand(string param1) {
            if (m_EndCommandDelegate != null) m_EndCommandDelegate(param1);
        }

        public virtual void BeginLisp(string param1) {
            if (m_BeginLispDelegate != null) m_BeginLispDelegate(param1);
        }

        public virtual void EndLisp() {
            if (m_EndLispDelegate != null) m_EndLispDelegate();
        }

        public virtual void LispCancelled() {
            if (m_LispCancelledDelegate != null) m_LispCancelledDelegate();
        }

        /// <summary>
        /// The AcWindowState value is forwarded as it is; what its members mean is left to the
        /// handler.
        /// </summary>
        public virtual void WindowChanged(AcWindowState param1) {
            if (m_WindowChangedDelegate != null) m_WindowChangedDelegate(param1);
        }

        /// <summary>
        /// Backing fields for the delegate properties, one per event; each is read only by its own
        /// property getter and its own event method, so a derived class that overrides both of
        /// those leaves the field unused.
        /// </summary>
        private _DAcadApplicationEvents_SysVarChangedEventHandler m_SysVarChangedDelegate;
        private _DAcadApplicationEvents_NewDrawingEventHandler m_NewDrawingDelegate;
        private _DAcadApplicationEvents_AppActivateEventHandler m_AppActivateDelegate;
        private _DAcadApplicationEvents_AppDeactivateEventHandler m_AppDeactivateDelegate;
        private _DAcadApplicationEvents_WindowMovedOrResizedEventHandler m_WindowMovedOrResizedDelegate;
        private _DAcadApplicationEvents_BeginModalEventHandler m_BeginModalDelegate;
        private _DAcadApplicationEvents_EndModalEventHandler m_EndModalDelegate;
        private _DAcadApplicationEvents_BeginQuitEventHandler m_BeginQuitDelegate;
        private _DAcadApplicationEvents_BeginFileDropEventHandler m_BeginFileDropDelegate;
        private _DAcadApplicationEvents_ARXLoadedEventHandler m_ARXLoadedDelegate;
        private _DAcadApplicationEvents_ARXUnloadedEventHandler m_ARXUnloadedDelegate;
        private _DAcadApplicationEvents_BeginPlotEventHandler m_BeginPlotDelegate;
        private _DAcadApplicationEvents_EndPlotEventHandler m_EndPlotDelegate;
        private _DAcadApplicationEvents_BeginSaveEventHandler m_BeginSaveDelegate;
        private _DAcadApplicationEvents_EndSaveEventHandler m_EndSaveDelegate;
        private _DAcadApplicationEvents_BeginOpenEventHandler m_BeginOpenDelegate;
        private _DAcadApplicationEvents_EndOpenEventHandler m_EndOpenDelegate;
        private _DAcadApplicationEvents_BeginCommandEventHandler m_BeginCommandDelegate;
        private _DAcadApplicationEvents_EndCommandEventHandler m_EndCommandDelegate;
        private _DAcadApplicationEvents_BeginLispEventHandler m_BeginLispDelegate;
        private _DAcadApplicationEvents_EndLispEventHandler m_EndLispDelegate;
        private _DAcadApplicationEvents_LispCancelledEventHandler m_LispCancelledDelegate;
        private _DAcadApplicationEvents_WindowChangedEventHandler m_WindowChangedDelegate;
        /// <summary>
        /// Backing field for DwCookie, 0 until set.
        /// </summary>
        private int m_dwCookie;
    }
}
