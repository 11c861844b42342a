/*
 * Stores one optional handler per document event and passes each incoming event call to the
 * handler stored for it. Outside code assigns handlers through the paired properties. Each event
 * method checks only its own slot and returns without effect while that slot is null, so events
 * nobody subscribed to are silently ignored. Methods with out parameters first assign default
 * values, so the caller always gets a defined result, and then let the handler overwrite them. The
 * class is abstract; the empty sink helper classes that derive from it add the event and broker
 * interfaces and inherit all of this behaviour unchanged.
 */
using System;
using Mirilix.Interop.acad;
namespace Mirilix.Interop.Events.Broker._DAcadDocumentEvents.SinkBase
{
    public abstract class SinkHelperBase
    {
        /// <summary>
        /// Each event has exactly one delegate slot, and every slot starts null. A slot holds a
        /// single delegate reference, so assigning it replaces any earlier handler rather than
        /// adding to it. To run several handlers for one event, assign a combined multicast
        /// delegate (for example a + b); it then invokes each of them in order.
        /// </summary>
        private _DAcadDocumentEvents_BeginSaveEventHandler m_BeginSaveDelegate;
        private _DAcadDocumentEvents_EndSaveEventHandler m_EndSaveDelegate;
        private _DAcadDocumentEvents_BeginCommandEventHandler m_BeginCommandDelegate;
        private _DAcadDocumentEvents_EndCommandEventHandler m_EndCommandDelegate;
        private _DAcadDocumentEvents_BeginLispEventHandler m_BeginLispDelegate;
        private _DAcadDocumentEvents_EndLispEventHandler m_EndLispDelegate;
        private _DAcadDocumentEvents_LispCancelledEventHandler m_LispCancelledDelegate;
        private _DAcadDocumentEvents_SelectionChangedEventHandler m_SelectionChangedDelegate;
        private _DAcadDocumentEvents_ActivateEventHandler m_ActivateDelegate;
        private _DAcadDocumentEvents_DeactivateEventHandler m_DeactivateDelegate;
        private _DAcadDocumentEvents_BeginRightClickEventHandler m_BeginRightClickDelegate;
        private _DAcadDocumentEvents_BeginShortcutMenuDefaultEventHandler m_BeginShortcutMenuDefaultDelegate;
        private _DAcadDocumentEvents_BeginShortcutMenuEditEventHandler m_BeginShortcutMenuEditDelegate;
        private _DAcadDocumentEvents_BeginShortcutMenuCommandEventHandler m_BeginShortcutMenuCommandDelegate;
        private _DAcadDocumentEvents_BeginShortcutMenuGripEventHandler m_BeginShortcutMenuGripDelegate;
        private _DAcadDocumentEvents_BeginShortcutMenuOsnapEventHandler m_BeginShortcutMenuOsnapDelegate;
        private _DAcadDocumentEvents_EndShortcutMenuEventHandler m_EndShortcutMenuDelegate;
        private _DAcadDocumentEvents_BeginDoubleClickEventHandler m_BeginDoubleClickDelegate;
        private _DAcadDocumentEvents_ObjectAddedEventHandler m_ObjectAddedDelegate;
        private _DAcadDocumentEvents_ObjectErasedEventHandler m_ObjectErasedDelegate;
        private _DAcadDocumentEvents_ObjectModifiedEventHandler m_ObjectModifiedDelegate;
        private _DAcadDocumentEvents_BeginPlotEventHandler m_BeginPlotDelegate;
        private _DAcadDocumentEvents_EndPlotEventHandler m_EndPlotDelegate;
        private _DAcadDocumentEvents_WindowMovedOrResizedEventHandler m_WindowMovedOrResizedDelegate;
        private _DAcadDocumentEvents_LayoutSwitchedEventHandler m_LayoutSwitchedDelegate;
        private _DAcadDocumentEvents_WindowChangedEventHandler m_WindowChangedDelegate;
        private _DAcadDocumentEvents_BeginCloseEventHandler m_BeginCloseDelegate;
        private _DAcadDocumentEvents_BeginDocCloseEventHandler m_BeginDocCloseDelegate;
        /// <summary>
        /// Opaque integer kept with the handlers. Nothing in the class interprets it, and it stays
        /// 0 until DwCookie is set.
        /// </summary>
        private int m_dwCookie;

        /// <summary>
        /// Like every handler property in this class, this is a virtual, plain read/write of its
        /// field. The getter returns exactly the delegate last assigned, and assigning null
        /// detaches the handler so the matching event method becomes a no-op.
        /// </summary>
        public virtual _DAcadDocumentEvents_BeginSaveEventHandler BeginSaveDelegate
        {
            get
            {
                return m_BeginSaveDelegate;
            }
            set
            {
                m_BeginSaveDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_EndSaveEventHandler EndSaveDelegate
        {
            get
            {
                return m_EndSaveDelegate;
            }
            set
            {
                m_EndSaveDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_BeginCommandEventHandler BeginCommandDelegate
        {
            get
            {
                return m_BeginCommandDelegate;
            }
            set
            {
                m_BeginCommandDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_EndCommandEventHandler EndCommandDelegate
        {
            get
            {
                return m_EndCommandDelegate;
            }
            set
            {
                m_EndCommandDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_BeginLispEventHandler BeginLispDelegate
        {
            get
            {
                return m_BeginLispDelegate;
            }
            set
            {
                m_BeginLispDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_EndLispEventHandler EndLispDelegate
        {
            get
            {
                return m_EndLispDelegate;
            }
            set
            {
                m_EndLispDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_LispCancelledEventHandler LispCancelledDelegate
        {
            get
            {
                return m_LispCancelledDelegate;
            }
            set
            {
                m_LispCancelledDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_SelectionChangedEventHandler SelectionChangedDelegate
        {
            get
            {
                return m_SelectionChangedDelegate;
            }
            set
            {
                m_SelectionChangedDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_ActivateEventHandler ActivateDelegate
        {
            get
            {
                return m_ActivateDelegate;
            }
            set
            {
                m_ActivateDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_DeactivateEventHandler DeactivateDelegate
        {
            get
            {
                return m_DeactivateDelegate;
            }
            set
            {
                m_DeactivateDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_BeginRightClickEventHandler BeginRightClickDelegate
        {
            get
            {
                return m_BeginRightClickDelegate;
            }
            set
            {
                m_BeginRightClickDelegate = value;
            }
        }
        /// <summary>
        /// The handler types for the BeginShortcutMenu events and EndShortcutMenu take their menu
        /// argument as an out parameter. A handler stored in one of these slots must therefore
        /// assign that argument, and whatever it assigns is what the event method hands back to its
        /// caller.
        /// </summary>
        public virtual _DAcadDocumentEvents_BeginShortcutMenuDefaultEventHandler BeginShortcutMenuDefaultDelegate
        {
            get
            {
                return m_BeginShortcutMenuDefaultDelegate;
            }
            set
            {
                m_BeginShortcutMenuDefaultDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_BeginShortcutMenuEditEventHandler BeginShortcutMenuEditDelegate
        {
            get
            {
                return m_BeginShortcutMenuEditDelegate;
            }
            set
            {
                m_BeginShortcutMenuEditDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_BeginShortcutMenuCommandEventHandler BeginShortcutMenuCommandDelegate
        {
            get
            {
                return m_BeginShortcutMenuCommandDelegate;
            }
            set
            {
                m_BeginShortcutMenuCommandDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_BeginShortcutMenuGripEventHandler BeginShortcutMenuGripDelegate
        {
            get
            {
                return m_BeginShortcutMenuGripDelegate;
            }
            set
            {
                m_BeginShortcutMenuGripDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_BeginShortcutMenuOsnapEventHandler BeginShortcutMenuOsnapDelegate
        {
            get
            {
                return m_BeginShortcutMenuOsnapDelegate;
            }
            set
            {
                m_BeginShortcutMenuOsnapDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_EndShortcutMenuEventHandler EndShortcutMenuDelegate
        {
            get
            {
                return m_EndShortcutMenuDelegate;
            }
            set
            {
                m_EndShortcutMenuDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_BeginDoubleClickEventHandler BeginDoubleClickDelegate
        {
            get
            {
                return m_BeginDoubleClickDelegate;
            }
            set
            {
                m_BeginDoubleClickDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_ObjectAddedEventHandler ObjectAddedDelegate
        {
            get
            {
                return m_ObjectAddedDelegate;
            }
            set
            {
                m_ObjectAddedDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_ObjectErasedEventHandler ObjectErasedDelegate
        {
            get
            {
                return m_ObjectErasedDelegate;
            }
            set
            {
                m_ObjectErasedDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_ObjectModifiedEventHandler ObjectModifiedDelegate
        {
            get
            {
                return m_ObjectModifiedDelegate;
            }
            set
            {
                m_ObjectModifiedDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_BeginPlotEventHandler BeginPlotDelegate
        {
            get
            {
                return m_BeginPlotDelegate;
            }
            set
            {
                m_BeginPlotDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_EndPlotEventHandler EndPlotDelegate
        {
            get
            {
                return m_EndPlotDelegate;
            }
            set
            {
                m_EndPlotDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_WindowMovedOrResizedEventHandler WindowMovedOrResizedDelegate
        {
            get
            {
                return m_WindowMovedOrResizedDelegate;
            }
            set
            {
                m_WindowMovedOrResizedDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_LayoutSwitchedEventHandler LayoutSwitchedDelegate
        {
            get
            {
                return m_LayoutSwitchedDelegate;
            }
            set
            {
                m_LayoutSwitchedDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_WindowChangedEventHandler WindowChangedDelegate
        {
            get
            {
                return m_WindowChangedDelegate;
            }
            set
            {
                m_WindowChangedDelegate = value;
            }
        }
        public virtual _DAcadDocumentEvents_BeginCloseEventHandler BeginCloseDelegate
        {
            get
            {
                return m_BeginCloseDelegate;
            }
            set
            {
                m_BeginCloseDelegate = value;
            }
        }
        /// <summary>
        /// This handler receives its bool by ref. It sees the caller's current value, and any
        /// change it makes flows back through BeginDocClose.
        /// </summary>
        public virtual _DAcadDocumentEvents_BeginDocCloseEventHandler BeginDocCloseDelegate
        {
            get
            {
                return m_BeginDocCloseDelegate;
            }
            set
            {
                m_BeginDocCloseDelegate = value;
            }
        }
        /// <summary>
        /// Exposes the stored cookie. Setting it has no other effect inside this class, and because
        /// the property is virtual a derived sink can replace the storage.
        /// </summary>
        public virtual int DwCookie
        {
            get
            {
                return m_dwCookie;
            }
            set
            {
                m_dwCookie = value;
            }
        }
        /// <summary>
        /// Passes the string unchanged to the BeginSave handler. Every event method below follows
        /// the same pattern: test its own slot, call the handler if one is set, otherwise return.
        /// Exceptions thrown by a handler are not caught and propagate to whoever raised the event.
        /// </summary>
        public virtual void BeginSave(String param1)
        {
            if ((m_BeginSaveDelegate != null))
            {
                m_BeginSaveDelegate(param1);
            }
        }
        public virtual void EndSave(String param1)
        {
            if ((m_EndSaveDelegate != null))
            {
                m_EndSaveDelegate(param1);
            }
        }
        public virtual void BeginCommand(String param1)
        {
            if ((m_BeginCommandDelegate != null))
            {
                m_BeginCommandDelegate(param1);
            }
        }
        public virtual void EndCommand(String param1)
        {
            if ((m_EndCommandDelegate != null))
            {
                m_EndCommandDelegate(param1);
            }
        }
        public virtual void BeginLisp(String param1)
        {
            if ((m_BeginLispDelegate != null))
            {
                m_BeginLispDelegate(param1);
            }
        }
        /// <summary>
        /// EndLisp, LispCancelled, SelectionChanged, Activate, Deactivate and BeginClose carry no
        /// data, so calling the handler is their whole effect.
        /// </summary>
        public virtual void EndLisp()
        {
            if ((m_EndLispDelegate != null))
            {
                m_EndLispDelegate();
            }
        }
        public virtual void LispCancelled()
        {
            if ((m_LispCancelledDelegate != null))
            {
                m_LispCancelledDelegate();
            }
        }
        public virtual void SelectionChanged()
        {
            if ((m_SelectionChangedDelegate != null))
            {
                m_SelectionChangedDelegate();
            }
        }
        public virtual void Activate()
        {
            if ((m_ActivateDelegate != null))
            {
                m_ActivateDelegate();
            }
        }
        public virtual void Deactivate()
        {
            if ((m_DeactivateDelegate != null))
            {
                m_DeactivateDelegate();
            }
        }
        /// <summary>
        /// The argument is typed Object and passed on without inspection or casting. The handler
        /// has to cast it to whatever type it expects.
        /// </summary>
        public virtual void BeginRightClick(Object param1)
        {
            if ((m_BeginRightClickDelegate != null))
            {
                m_BeginRightClickDelegate(param1);
            }
        }
        /// <summary>
        /// C# requires an out parameter to be assigned on every path, so param1 gets its default
        /// before the null check. Trace: with no handler, the caller receives
        /// default(AcadPopupMenu). With a handler that assigns menu M, that assignment overwrites
        /// the default and the caller receives M.
        /// </summary>
        public virtual void BeginShortcutMenuDefault(out AcadPopupMenu param1)
        {
            param1 = default(AcadPopupMenu);
            if ((m_BeginShortcutMenuDefaultDelegate != null))
            {
                m_BeginShortcutMenuDefaultDelegate(out param1);
            }
        }
        /// <summary>
        /// Both out values are defaulted first. With no handler, the caller gets
        /// default(AcadPopupMenu) and default(AcadSelectionSet). A handler receives both as out
        /// parameters and must assign each one, and its values replace the defaults.
        /// </summary>
        public virtual void BeginShortcutMenuEdit(out AcadPopupMenu param1, out AcadSelectionSet param2)
        {
            param1 = default(AcadPopupMenu);
            param2 = default(AcadSelectionSet);
            if ((m_BeginShortcutMenuEditDelegate != null))
            {
                m_BeginShortcutMenuEditDelegate(out param1, out param2);
            }
        }
        /// <summary>
        /// Only param1 is an out value. param2 is an input string passed to the handler unchanged,
        /// while param1 is defaulted first and then left for the handler to set.
        /// </summary>
        public virtual void BeginShortcutMenuCommand(out AcadPopupMenu param1, String param2)
        {
            param1 = default(AcadPopupMenu);
            if ((m_BeginShortcutMenuCommandDelegate != null))
            {
                m_BeginShortcutMenuCommandDelegate(out param1, param2);
            }
        }
        /// <summary>
        /// Uses the same defaulting pattern as BeginShortcutMenuDefault, so without a handler the
        /// caller still receives a defined default menu value.
        /// </summary>
        public virtual void BeginShortcutMenuGrip(out AcadPopupMenu param1)
        {
            param1 = default(AcadPopupMenu);
            if ((m_BeginShortcutMenuGripDelegate != null))
            {
                m_BeginShortcutMenuGripDelegate(out param1);
            }
        }
        public virtual void BeginShortcutMenuOsnap(out AcadPopupMenu param1)
        {
            param1 = default(AcadPopupMenu);
            if ((m_BeginShortcutMenuOsnapDelegate != null))
            {
                m_BeginShortcutMenuOsnapDelegate(out param1);
            }
        }
        /// <summary>
        /// Even this closing event returns its menu through an out parameter, so the default is
        /// assigned first. With no handler set, the caller gets default(AcadPopupMenu).
        /// </summary>
        public virtual void EndShortcutMenu(out AcadPopupMenu param1)
        {
            param1 = default(AcadPopupMenu);
            if ((m_EndShortcutMenuDelegate != null))
            {
                m_EndShortcutMenuDelegate(out param1);
            }
        }
        public virtual void BeginDoubleClick(Object param1)
        {
            if ((m_BeginDoubleClickDelegate != null))
            {
                m_BeginDoubleClickDelegate(param1);
            }
        }
        /// <summary>
        /// ObjectAdded and ObjectModified, like BeginDoubleClick, pass on an untyped Object exactly
        /// as received.
        /// </summary>
        public virtual void ObjectAdded(Object param1)
        {
            if ((m_ObjectAddedDelegate != null))
            {
                m_ObjectAddedDelegate(param1);
            }
        }
        /// <summary>
        /// Unlike the neighbouring object events, this one receives a long rather than an object.
        /// It is passed on as is, with no lookup or range check, so any value, including 0 or a
        /// negative number, reaches the handler.
        /// </summary>
        public virtual void ObjectErased(long param1)
        {
            if ((m_ObjectErasedDelegate != null))
            {
                m_ObjectErasedDelegate(param1);
            }
        }
        public virtual void ObjectModified(Object param1)
        {
            if ((m_ObjectModifiedDelegate != null))
            {
                m_ObjectModifiedDelegate(param1);
            }
        }
        public virtual void BeginPlot(String param1)
        {
            if ((m_BeginPlotDelegate != null))
            {
                m_BeginPlotDelegate(param1);
            }
        }
        public virtual void EndPlot(String param1)
        {
            if ((m_EndPlotDelegate != null))
            {
                m_EndPlotDelegate(param1);
            }
        }
        /// <summary>
        /// Both arguments pass straight through in their original order. Neither the long nor the
        /// flag is validated here.
        /// </summary>
        public virtual void WindowMovedOrResized(long param1, bool param2)
        {
            if ((m_WindowMovedOrResizedDelegate != null))
            {
                m_WindowMovedOrResizedDelegate(param1, param2);
            }
        }
        public virtual void LayoutSwitched(String param1)
        {
            if ((m_LayoutSwitchedDelegate != null))
            {
                m_LayoutSwitchedDelegate(param1);
            }
        }
        /// <summary>
        /// The enum value is passed on unchanged even if it matches none of the named AcWindowState
        /// members, since no range check is done.
        /// </summary>
        public virtual void WindowChanged(AcWindowState param1)
        {
            if ((m_WindowChangedDelegate != null))
            {
                m_WindowChangedDelegate(param1);
            }
        }
        public virtual void BeginClose()
        {
            if ((m_BeginCloseDelegate != null))
            {
                m_BeginCloseDelegate();
            }
        }
        /// <summary>
        /// The flag goes to the handler by ref, so the handler's assignment is written back into
        /// the caller's variable. Trace: the caller passes true and the handler sets false, so the
        /// caller sees false. With no handler set, the caller's value comes back untouched.
        /// </summary>
        public virtual void BeginDocClose(ref bool param1)
        {
            if ((m_BeginDocCloseDelegate != null))
            {
                m_BeginDocCloseDelegate(ref param1);
            }
        }
    }
}
