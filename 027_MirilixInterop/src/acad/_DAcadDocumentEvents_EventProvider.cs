/*
 * Bridges a COM document-events source to .NET events. The constructor keeps the source as an
 * IConnectionPointContainer, and the first handler added to any event calls Init, which finds one
 * shared connection point and starts a helper list. Every add builds a broker through
 * _DAcadDocumentEventsFactory, registers it with Advise, stores the returned cookie and the
 * handler on it, and appends it to the list. Every remove finds the first broker holding an equal
 * handler, unadvises its cookie and drops it; when the last broker goes, the connection point is
 * released and both fields are reset, so a later add starts over with Init. Finalize, reached
 * through Dispose or the nested guard's finalizer, unadvises the remaining brokers and releases
 * the connection point, and after construction the shared fields are changed only under
 * lock(this).
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// Implements _DAcadDocumentEvents_Event with explicit add and remove accessors for every
    /// event. No handler sits in a .NET delegate field here: each handler lives on its own broker,
    /// and that broker is the sink registered with the COM source. IDisposable gives callers a way
    /// to detach all brokers at a known point instead of waiting for the guard's finalizer.
    /// </summary>
    public class _DAcadDocumentEvents_EventProvider : _DAcadDocumentEvents_Event, IDisposable
    {
        /// <summary>
        /// Holds one broker per successful add across all events, in subscription order. It is null
        /// until the first add calls Init and is set back to null when the last broker is removed.
        /// Its total count, not a per-event count, decides when the connection point is released.
        /// </summary>
        ArrayList m_aEventSinkHelpers = null;
        /// <summary>
        /// The single connection point shared by every event in the class. Null means no
        /// subscription is active, and each add uses that null test to decide whether Init must run
        /// first.
        /// </summary>
        IConnectionPoint m_ConnectionPoint = null;
        /// <summary>
        /// Set once from the constructor argument and kept for the object's lifetime. Init asks it
        /// for the connection point again whenever a fresh subscription cycle starts.
        /// </summary>
        IConnectionPointContainer m_ConnectionPointContainer = null;

        /// <summary>
        /// Takes the COM event source but makes no connection yet. Init is deferred until a handler
        /// is added, so a provider that never gets a handler never calls FindConnectionPoint.
        /// </summary>
        public _DAcadDocumentEvents_EventProvider(Object obj1)
        {
            // The cast throws InvalidCastException when obj1 does not implement
            // IConnectionPointContainer, so a bad source fails at construction rather than on the
            // first add.
            m_ConnectionPointContainer = (IConnectionPointContainer)obj1;
            // The provider declares no destructor of its own. The guard's finalizer is what calls
            // Finalize once both objects become unreachable.
            m_FinalizeGuard = new FinalizeGuard();
            // The back-reference lets the guard reach the provider. Because the provider also
            // references the guard, the two form a cycle that the GC collects together.
            m_FinalizeGuard.m_Owner = this;
        }

        /// <summary>
        /// Becomes unreachable together with the provider, and its finalizer then runs the
        /// provider's teardown.
        /// </summary>
        private sealed class FinalizeGuard
        {
            /// <summary>
            /// Set by the provider's constructor right after the guard is created. A null owner
            /// makes the finalizer do nothing.
            /// </summary>
            internal _DAcadDocumentEvents_EventProvider m_Owner;

            /// <summary>
            /// Runs on the finalizer thread unless Dispose has suppressed it. It hands off to the
            /// provider's Finalize, which takes the provider's lock and unadvises any brokers still
            /// in the list.
            /// </summary>
            ~FinalizeGuard()
            {
                if (m_Owner != null)
                {
                    m_Owner.Finalize();
                }
            }
        }

        /// <summary>
        /// Kept only so the guard lives exactly as long as the provider. Dispose also uses it to
        /// suppress the guard's finalizer.
        /// </summary>
        private FinalizeGuard m_FinalizeGuard = null;


        /// <summary>
        /// Each subscription gets its own broker and cookie, even when the same handler is added
        /// twice. Every other event below follows exactly this add and remove pattern and differs
        /// only in which broker property holds the handler.
        /// </summary>
        public event _DAcadDocumentEvents_BeginSaveEventHandler BeginSave
        {
            add
            {
                // lock(this) serializes adds, removes and Finalize. Init therefore cannot run
                // twice at once, and the list is not changed while another accessor of this class
                // walks it.
                lock (this)
                {
                    // The connection point is null either before the first add or after the last
                    // remove released it. In both cases Init fetches it again and starts an empty
                    // list.
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    // The GUID is looked up again on each add and handed to the factory to build
                    // the broker.
                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    // Advise registers the broker as a sink on the COM source and returns the
                    // cookie needed to unregister it. If Advise throws, the broker never reaches
                    // the list, so nothing is left behind to unadvise.
                    m_ConnectionPoint.Advise(helper, out cookie);
                    // The cookie is kept on the broker because remove and Finalize have only the
                    // list to work from.
                    helper.DwCookie = cookie;
                    // Only this event's property is set, so the broker carries exactly one
                    // handler. A remove on a different event checks a different property, which is
                    // null here, and cannot match this broker.
                    helper.BeginSaveDelegate = value;
                    // Appending keeps subscription order. Because remove scans from index 0, it
                    // detaches the earliest matching broker first.
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            // Removes at most one broker per call: the first whose BeginSaveDelegate equals value.
            // A handler that was never added, or a call made while no subscription is active,
            // changes nothing.
            remove
            {
                lock (this)
                {
                    // A null list means no subscription is active, so there is nothing to search
                    // and no connection point to touch.
                    if (null != m_aEventSinkHelpers)
                    {
                        // cnt is read before RemoveAt, so it still counts the broker about to go.
                        // That is why the release test below compares with 1 rather than 0.
                        int cnt = m_aEventSinkHelpers.Count;
                        // After RemoveAt the indices past i shift down, but the loop breaks right
                        // there, so the shift never affects the scan.
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            // Delegate.Equals compares target, method and delegate type, so a new
                            // delegate built from the same instance method still matches. Brokers
                            // subscribed through other events have a null BeginSaveDelegate and
                            // are skipped by the null check.
                            if (helper.BeginSaveDelegate != null && helper.BeginSaveDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                // Unadvise with the stored cookie detaches just this broker from
                                // the COM source. Other brokers stay advised on the same
                                // connection point.
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                // Example: with brokers for BeginSave and EndSave in the list,
                                // removing the BeginSave handler sees cnt 2, so the connection
                                // point stays. Removing the EndSave handler next sees cnt 1 and
                                // takes this branch.
                                if (1 >= cnt)
                                {
                                    // ReleaseComObject drops the runtime wrapper's reference to
                                    // the connection point. Once no broker is advised, there is
                                    // nothing left that needs it.
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // Resetting both fields restores the state before the first
                                    // add, so the next add on any event goes through Init.
                                    m_aEventSinkHelpers = null;
                                }
                                // Stopping after the first match makes one remove undo one add. If
                                // the handler was added twice, a second remove finds the second
                                // broker.
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on EndSaveDelegate. Example: adding h to BeginSave and then to EndSave
        /// makes two brokers with two cookies on the one connection point. Removing h from EndSave
        /// matches only the second broker, because the first has a null EndSaveDelegate.
        /// </summary>
        public event _DAcadDocumentEvents_EndSaveEventHandler EndSave
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.EndSaveDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        // The same pre-removal count rule applies as in BeginSave. With only this
                        // EndSave broker present, cnt is 1, so the broker is removed and the
                        // connection point released in the same call.
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.EndSaveDelegate != null && helper.EndSaveDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginCommandDelegate. Adding the same handler twice gives two brokers,
        /// each advised with its own cookie. The first remove detaches the earlier broker and the
        /// second remove the later one.
        /// </summary>
        public event _DAcadDocumentEvents_BeginCommandEventHandler BeginCommand
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginCommandDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginCommandDelegate != null && helper.BeginCommandDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on EndCommandDelegate. Only the null check and Equals decide a match, so
        /// removing a handler that was added to BeginCommand finds nothing here and leaves that
        /// subscription in place.
        /// </summary>
        public event _DAcadDocumentEvents_EndCommandEventHandler EndCommand
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.EndCommandDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.EndCommandDelegate != null && helper.EndCommandDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginLispDelegate. If this is the first add since construction or since
        /// the last remove, Init runs first and the new broker becomes element 0 of a fresh list.
        /// </summary>
        public event _DAcadDocumentEvents_BeginLispEventHandler BeginLisp
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginLispDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginLispDelegate != null && helper.BeginLispDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on EndLispDelegate. Like every event here it shares the list with the
        /// others, so its remove releases the connection point only when its broker is the sole one
        /// left across all events.
        /// </summary>
        public event _DAcadDocumentEvents_EndLispEventHandler EndLisp
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.EndLispDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.EndLispDelegate != null && helper.EndLispDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on LispCancelledDelegate. The add holds the lock while Advise calls into
        /// the COM source, so another thread's add or remove on any event waits until Advise
        /// returns.
        /// </summary>
        public event _DAcadDocumentEvents_LispCancelledEventHandler LispCancelled
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.LispCancelledDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.LispCancelledDelegate != null && helper.LispCancelledDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on SelectionChangedDelegate. Example remove with brokers [A, B, C], where B
        /// holds this handler: cnt is 3, i 0 skips A, and i 1 matches B. B's cookie is unadvised, 1
        /// &gt;= 3 is false, and the list becomes [A, C].
        /// </summary>
        public event _DAcadDocumentEvents_SelectionChangedEventHandler SelectionChanged
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.SelectionChangedDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.SelectionChangedDelegate != null && helper.SelectionChangedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on ActivateDelegate. The cookie from Advise is the only handle to this
        /// subscription, and it lives on the broker rather than in a separate table.
        /// </summary>
        public event _DAcadDocumentEvents_ActivateEventHandler Activate
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.ActivateDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.ActivateDelegate != null && helper.ActivateDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on DeactivateDelegate. A remove after the connection point was released
        /// finds m_aEventSinkHelpers null and returns without calling into COM.
        /// </summary>
        public event _DAcadDocumentEvents_DeactivateEventHandler Deactivate
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.DeactivateDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.DeactivateDelegate != null && helper.DeactivateDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginRightClickDelegate. An exception from Init or Advise releases the
        /// lock as the lock statement exits, and then propagates to the code doing the +=.
        /// </summary>
        public event _DAcadDocumentEvents_BeginRightClickEventHandler BeginRightClick
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginRightClickDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginRightClickDelegate != null && helper.BeginRightClickDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginShortcutMenuDefaultDelegate. Whatever the event, each add costs one
        /// GUID lookup, one factory call and one Advise.
        /// </summary>
        public event _DAcadDocumentEvents_BeginShortcutMenuDefaultEventHandler BeginShortcutMenuDefault
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginShortcutMenuDefaultDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginShortcutMenuDefaultDelegate != null && helper.BeginShortcutMenuDefaultDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginShortcutMenuEditDelegate. The search in remove is linear in the
        /// total number of brokers across all events, not just those of this event.
        /// </summary>
        public event _DAcadDocumentEvents_BeginShortcutMenuEditEventHandler BeginShortcutMenuEdit
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginShortcutMenuEditDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginShortcutMenuEditDelegate != null && helper.BeginShortcutMenuEditDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginShortcutMenuCommandDelegate. Example with list [X for Edit, Y for
        /// Command]: removing the Command handler skips X by its null property and matches Y at i
        /// 1. It sees cnt 2 and keeps the connection point for X.
        /// </summary>
        public event _DAcadDocumentEvents_BeginShortcutMenuCommandEventHandler BeginShortcutMenuCommand
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginShortcutMenuCommandDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginShortcutMenuCommandDelegate != null && helper.BeginShortcutMenuCommandDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginShortcutMenuGripDelegate. Brokers are matched by equality, so
        /// removing a lambda needs that same delegate or one equal to it. A second lambda with the
        /// same body is a different method and does not match.
        /// </summary>
        public event _DAcadDocumentEvents_BeginShortcutMenuGripEventHandler BeginShortcutMenuGrip
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginShortcutMenuGripDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginShortcutMenuGripDelegate != null && helper.BeginShortcutMenuGripDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginShortcutMenuOsnapDelegate. After a remove that emptied the list,
        /// adding here calls Init again, which asks the container for the connection point anew.
        /// </summary>
        public event _DAcadDocumentEvents_BeginShortcutMenuOsnapEventHandler BeginShortcutMenuOsnap
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginShortcutMenuOsnapDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginShortcutMenuOsnapDelegate != null && helper.BeginShortcutMenuOsnapDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on EndShortcutMenuDelegate. The release branch depends on the total count,
        /// so removing the last EndShortcutMenu handler keeps the connection point while any other
        /// event still has a broker.
        /// </summary>
        public event _DAcadDocumentEvents_EndShortcutMenuEventHandler EndShortcutMenu
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.EndShortcutMenuDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.EndShortcutMenuDelegate != null && helper.EndShortcutMenuDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginDoubleClickDelegate. Its broker stays advised until a matching
        /// remove, Dispose, or the guard's finalizer unadvises it.
        /// </summary>
        public event _DAcadDocumentEvents_BeginDoubleClickEventHandler BeginDoubleClick
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginDoubleClickDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginDoubleClickDelegate != null && helper.BeginDoubleClickDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on ObjectAddedDelegate. The handler is stored only after Advise returns, so
        /// the broker is registered with the source briefly before its property is set.
        /// </summary>
        public event _DAcadDocumentEvents_ObjectAddedEventHandler ObjectAdded
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.ObjectAddedDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.ObjectAddedDelegate != null && helper.ObjectAddedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on ObjectErasedDelegate. A multicast delegate passed to remove matches only
        /// a broker holding an equal multicast delegate, since equality compares the whole
        /// invocation list.
        /// </summary>
        public event _DAcadDocumentEvents_ObjectErasedEventHandler ObjectErased
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.ObjectErasedDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.ObjectErasedDelegate != null && helper.ObjectErasedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on ObjectModifiedDelegate. Example: two handlers here and one on
        /// ObjectAdded give three brokers. Removing both ObjectModified handlers sees cnt 3 and
        /// then 2, so the connection point stays for ObjectAdded.
        /// </summary>
        public event _DAcadDocumentEvents_ObjectModifiedEventHandler ObjectModified
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.ObjectModifiedDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.ObjectModifiedDelegate != null && helper.ObjectModifiedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginPlotDelegate. As with every add, the broker is appended only after
        /// Advise succeeds, so every broker in the list has a cookie.
        /// </summary>
        public event _DAcadDocumentEvents_BeginPlotEventHandler BeginPlot
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginPlotDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginPlotDelegate != null && helper.BeginPlotDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on EndPlotDelegate. Remove unadvises with the cookie stored at add time.
        /// Brokers do not outlive the connection point that issued their cookies, because the list
        /// is discarded together with it.
        /// </summary>
        public event _DAcadDocumentEvents_EndPlotEventHandler EndPlot
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.EndPlotDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.EndPlotDelegate != null && helper.EndPlotDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on WindowMovedOrResizedDelegate. Nothing in this class raises the event on
        /// the .NET side; calls reach the handler from the COM source through the advised broker.
        /// </summary>
        public event _DAcadDocumentEvents_WindowMovedOrResizedEventHandler WindowMovedOrResized
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.WindowMovedOrResizedDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.WindowMovedOrResizedDelegate != null && helper.WindowMovedOrResizedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on LayoutSwitchedDelegate. When no subscription is active, remove does
        /// nothing rather than throwing, so a second remove of a handler added once detaches
        /// nothing more.
        /// </summary>
        public event _DAcadDocumentEvents_LayoutSwitchedEventHandler LayoutSwitched
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.LayoutSwitchedDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.LayoutSwitchedDelegate != null && helper.LayoutSwitchedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on WindowChangedDelegate. The list holds the broker and the broker holds
        /// the delegate, so the handler's target stays reachable while the broker is in the list.
        /// </summary>
        public event _DAcadDocumentEvents_WindowChangedEventHandler WindowChanged
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.WindowChangedDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.WindowChangedDelegate != null && helper.WindowChangedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginCloseDelegate, which is separate from BeginDocCloseDelegate below.
        /// Adding to one of these events and removing from the other never matches.
        /// </summary>
        public event _DAcadDocumentEvents_BeginCloseEventHandler BeginClose
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginCloseDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginCloseDelegate != null && helper.BeginCloseDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handler kept on BeginDocCloseDelegate. Any broker from this or any other event still in
        /// the list when Dispose runs is unadvised by Finalize, in list order.
        /// </summary>
        public event _DAcadDocumentEvents_BeginDocCloseEventHandler BeginDocClose
        {
            add
            {
                lock (this)
                {
                    if (null == m_ConnectionPoint)
                    {
                        Init();
                    }

                    _DAcadDocumentEventsBroker helper = _DAcadDocumentEventsFactory.Create(GetEventInterfaceGuid());
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.DwCookie = cookie;
                    helper.BeginDocCloseDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (null != m_aEventSinkHelpers)
                    {
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];

                            if (helper.BeginDocCloseDelegate != null && helper.BeginDocCloseDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                if (1 >= cnt)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Resolves the event interface GUID by name on every call. Init and every add both go
        /// through it, so the connection point lookup and the factory receive the same value.
        /// </summary>
        private System.Guid GetEventInterfaceGuid()
        {
            string cs = "_DAcadDocumentEvents";
            // AutocadUtilities.QueryType is asked for the type named in cs, and only its GUID is
            // used.
            Type et = AutocadUtilities.QueryType(cs);

            if (et != null)
            {
                // Type.GUID gives the GUID attached to the type, which for a COM interop interface
                // is its interface ID.
                return et.GUID;
            }
            // When the lookup yields null, the method returns Guid.Empty instead of throwing, and
            // callers pass that value on unchanged.
            return System.Guid.Empty;
        }

        /// <summary>
        /// Called only from an add, only while holding the lock, and only when m_ConnectionPoint is
        /// null. It sets the connection point and a new empty list together, starting a
        /// subscription cycle.
        /// </summary>
        private void Init()
        {
            IConnectionPoint cp = null;
            // The GUID goes into a local because FindConnectionPoint takes it by ref.
            Guid guid = GetEventInterfaceGuid();
            // FindConnectionPoint asks the container for the connection point that matches the
            // interface GUID. If it throws, neither field is assigned and the add that called Init
            // fails before Advise.
            m_ConnectionPointContainer.FindConnectionPoint(ref guid, out cp);
            m_ConnectionPoint = cp;
            // A new list is created on every Init, so brokers from an earlier cycle are never
            // mixed with the new connection point.
            m_aEventSinkHelpers = new ArrayList();
        }


        /// <summary>
        /// Runs the same teardown as Finalize, then asks the GC not to finalize this object or its
        /// guard.
        /// </summary>
        public void Dispose()
        {
            // Finalize unadvises every broker and releases the connection point under the lock. It
            // swallows exceptions, so Dispose does not throw from this step.
            Finalize();
            System.GC.SuppressFinalize(this);
            // Suppressing the guard keeps its finalizer from calling Finalize again after Dispose
            // already has.
            if (m_FinalizeGuard != null)
            {
                System.GC.SuppressFinalize(m_FinalizeGuard);
            }
        }

        /// <summary>
        /// Holds the teardown shared by Dispose and the guard's finalizer: it detaches every
        /// remaining broker from the COM source, then releases the connection point. Being public,
        /// it can also be called directly.
        /// </summary>
        public void Finalize()
        {
            // Takes the same lock as the event accessors, so it waits for any add or remove
            // already in progress.
            lock (this)
            {
                // Any exception inside is caught and dropped, so neither Dispose nor the guard's
                // finalizer can throw from here.
                try
                {
                    // A null connection point means no subscription is active, and then the list
                    // is null too, so this one test covers both fields.
                    if (null != m_ConnectionPoint)
                    {
                        // Example: with three brokers, the loop unadvises the cookies at indices
                        // 0, 1 and 2 in subscription order. The list itself is not modified.
                        int cnt = m_aEventSinkHelpers.Count;
                        for (int i = 0, n = cnt; i < n; i++)
                        {
                            _DAcadDocumentEventsBroker helper = (_DAcadDocumentEventsBroker)m_aEventSinkHelpers[i];
                            m_ConnectionPoint.Unadvise(helper.DwCookie);
                        }
                        // The connection point is released once, after all brokers are unadvised,
                        // matching the release in remove when the last broker goes.
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
    }
}
