/*
 * Connects .NET event handlers to the event source of a COM object through its connection points.
 * The constructor keeps the object as an IConnectionPointContainer, and the first handler added to
 * any event calls Init to look up the connection point for the interface GUID that
 * GetEventInterfaceGuid resolves. Each add builds its own broker sink through
 * _DAcadApplicationEventsFactory, advises it, and stores the returned cookie and the handler on
 * that sink. The sink then joins one list shared by every event. Each remove unadvises the first
 * sink holding an equal handler for that event; removing the last sink releases the connection
 * point, so the next add looks it up again. Finalize, also reached through Dispose, unadvises
 * whatever sinks remain, and every accessor and Finalize locks on the instance.
 */
#region Using directives

using System;

#endregion

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// Implements the event members declared by _DAcadApplicationEvents_Event; an instance holds at
    /// most one connection point at a time and can carry many subscriptions per event.
    /// </summary>
    public class _DAcadApplicationEvents_EventProvider : _DAcadApplicationEvents_Event,
        IDisposable
    {
        #region Constructors
        /// <summary>
        /// The cast is the only work done here. Casting a COM object queries it for
        /// IConnectionPointContainer and throws InvalidCastException when that interface is not
        /// supported. No connection point is requested until the first handler is added, so
        /// constructing an instance subscribes to nothing.
        /// </summary>
        public _DAcadApplicationEvents_EventProvider( object obj1 )
        {
           this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)obj1;
        }
        #endregion
        #region Event _DAcadApplicationEvents_SysVarChangedEventHandler SysVarChanged;
        /// <summary>
        /// Every event in this class follows the pattern explained here. Each differs only in which
        /// broker delegate property its accessors assign and compare.
        /// </summary>
        public event _DAcadApplicationEvents_SysVarChangedEventHandler SysVarChanged
        {
            // Runs once per += on this event, and each run creates and advises one new sink.
            add
            {
                // Locking on the instance serialises this accessor with every other add, remove
                // and Finalize, because they all read and replace the same two fields. Outside
                // code that locks on the same object also contends for this monitor.
                lock (this)
                {
                    // A null connection point means nothing has been added yet, or the last sink
                    // was removed, or Finalize tore everything down. Init then finds the
                    // connection point again and starts a new empty list.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    // Each subscription gets its own sink, created for the event interface GUID,
                    // which is resolved again on every add. Adding the same handler twice
                    // therefore advises two sinks and yields two cookies.
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // Advise registers the sink with the COM source and returns a cookie. If
                    // Advise throws, the sink is never stored, but a connection point that Init
                    // found just before is kept.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    // The cookie is stored on the sink because the Unadvise calls in remove and in
                    // Finalize need it to identify this exact registration.
                    oSink.DwCookie = nCookie;
                    // Only the SysVarChanged property is assigned. This is what lets the remove
                    // accessor below tell this sink apart from sinks added for other events.
                    oSink.SysVarChangedDelegate = value;
                    // The list keeps sinks of all events in add order, and it is the only place
                    // the cookies live afterwards.
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            // Undoes one earlier += by finding the first sink whose SysVarChanged handler equals
            // the one given.
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    // A null list means no connection is open. Removing a handler that was never
                    // added, or removing after teardown, therefore does nothing.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // The count is read once, before the loop. The loop stays in range because
                        // it ends with break right after the only RemoveAt.
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Delegate equality compares target and method, so a separate
                                // delegate instance wrapping the same method on the same object
                                // still matches. The null test skips sinks whose SysVarChanged
                                // property was never set. Only the first match is removed, so a
                                // handler added twice needs two removals.
                                if ((null != oSinkHelper.SysVarChangedDelegate) &&
                                    oSinkHelper.SysVarChangedDelegate.Equals(value))
                                {
                                    // The sink leaves the list before Unadvise runs. If Unadvise
                                    // throws, the sink is already out of the list and Finalize
                                    // will not see its cookie.
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // nCount is the size before RemoveAt, so this branch runs only
                                    // when the removed sink was the last one. Example: with
                                    // SysVarChanged and NewDrawing each subscribed once, the first
                                    // removal sees nCount 2 and releases nothing, and the second
                                    // sees 1 and releases the connection point.
                                    if (1 >= nCount)
                                    {
                                        // ReleaseComObject drops this wrapper's hold on the
                                        // connection point. Both fields are then cleared together,
                                        // so the next add goes through Init again.
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    // One call removes one subscription, so the scan stops at the
                                    // first match.
                                    break;
                                }
                                // When no sink matches, the index reaches nCount and the accessor
                                // returns with the list and the connection point unchanged.
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_NewDrawingEventHandler NewDrawing;
        /// <summary>
        /// Works like SysVarChanged but keys on NewDrawingDelegate. Its sinks share the one list
        /// and connection point with every other event.
        /// </summary>
        public event _DAcadApplicationEvents_NewDrawingEventHandler NewDrawing
        {
            add
            {
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    // A new sink is made even when sinks for other events already exist. The
                    // connection point is shared, but registrations are not.
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // If another event already opened the connection point, this Advise reuses it
                    // without calling Init.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // If the handler given is null, a sink is still advised and stored. A later
                    // remove with null never matches it, because of the null test below.
                    oSink.NewDrawingDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Example: with list [SysVarChanged sink, NewDrawing sink], index
                                // 0 fails the test because its NewDrawing property was not set
                                // here, and index 1 matches.
                                if ((null != oSinkHelper.NewDrawingDelegate) &&
                                    oSinkHelper.NewDrawingDelegate.Equals(value))
                                {
                                    // Removing at index 1 of two leaves one sink. Because nCount
                                    // was 2, the connection point stays open for the remaining
                                    // subscriber.
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // The test uses the pre-removal count. When it was 1, the list
                                    // is now empty, and keeping it would leave an empty list with
                                    // an open connection point.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_AppActivateEventHandler AppActivate;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on AppActivateDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_AppActivateEventHandler AppActivate
        {
            add
            {
                lock (this)
                {
                    // The connection point is looked up lazily. An application that never
                    // subscribes to any event never calls FindConnectionPoint.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // The cookie comes back through the out parameter. The zero it was initialised
                    // with is only replaced once Advise returns.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // The handler is attached only after Advise has returned and the cookie is
                    // stored.
                    oSink.AppActivateDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                // The cast assumes every list entry is a broker. That holds
                                // because only the add accessors append to this list.
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Comparison uses Equals on the stored delegate, not reference
                                // identity. Re-creating the handler with the same method and
                                // target is enough to remove it.
                                if ((null != oSinkHelper.AppActivateDelegate) &&
                                    oSinkHelper.AppActivateDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Example: three sinks for three different events, removing
                                    // the AppActivate one at index 2. nCount is 3, so the list
                                    // drops to two and nothing is released.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_AppDeactivateEventHandler AppDeactivate;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on AppDeactivateDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_AppDeactivateEventHandler AppDeactivate
        {
            add
            {
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // Each successful Advise adds one registration at the source, and the matching
                    // Unadvise in remove or Finalize takes it away again.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    oSink.AppDeactivateDelegate = value;
                    // The sink is appended only after Advise succeeded and the cookie and handler
                    // are set, so every listed sink carries a valid cookie.
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    // After the last removal or Finalize, the list is null rather than empty. This
                    // null check is what keeps those cases from throwing.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Only sinks whose AppDeactivate property was set can match. Sinks
                                // for other events stay in place whatever their position.
                                if ((null != oSinkHelper.AppDeactivateDelegate) &&
                                    oSinkHelper.AppDeactivateDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // The cookie read here is the one stored by add, so exactly
                                    // the registration made for this handler is withdrawn.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // When other sinks remain, the connection point stays
                                    // referenced so their callbacks keep arriving.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_WindowMovedOrResizedEventHandler WindowMovedOrResized;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on WindowMovedOrResizedDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_WindowMovedOrResizedEventHandler WindowMovedOrResized
        {
            add
            {
                lock (this)
                {
                    // If Init throws while looking up the connection point, the exception leaves
                    // this accessor, the field stays null and no sink is created.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // The sink object itself is handed to Advise. The COM source calls back into
                    // it, not into this class, when the event occurs.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // This property is the only link between the broker and the caller's handler.
                    oSink.WindowMovedOrResizedDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // Count and index are locals, so nested or concurrent removals of other
                        // events are separated only by the lock.
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // A sink added with a null handler for this event cannot be
                                // matched here, because the null test fails first.
                                if ((null != oSinkHelper.WindowMovedOrResizedDelegate) &&
                                    oSinkHelper.WindowMovedOrResizedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // Unadvise follows RemoveAt, so the list no longer shows the
                                    // sink while the source is being told to drop it.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Example: one WindowMovedOrResized sink and nothing else.
                                    // nCount is 1, so after this removal the connection point is
                                    // released and both fields become null.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_BeginModalEventHandler BeginModal;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on BeginModalDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_BeginModalEventHandler BeginModal
        {
            add
            {
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    // The factory receives the same GUID that Init used, resolved once more for
                    // this call.
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // Assigning after the cookie keeps the add order the same as in every other
                    // event accessor.
                    oSink.BeginModalDelegate = value;
                    // Growing the list here raises the count that decides, in any remove, whether
                    // the connection point is released.
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    // The scan below only runs when a connection exists and at least one sink is
                    // listed.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Handlers for BeginModal are matched by value equality, so the
                                // same handler subscribed to EndModal is never touched by this
                                // removal.
                                if ((null != oSinkHelper.BeginModalDelegate) &&
                                    oSinkHelper.BeginModalDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // The cookie identifies the registration at the source.
                                    // Passing the wrong sink's cookie would withdraw another
                                    // subscriber.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // The release decision depends on sinks from every event, not
                                    // just BeginModal.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_EndModalEventHandler EndModal;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on EndModalDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_EndModalEventHandler EndModal
        {
            add
            {
                lock (this)
                {
                    // Because all events share the connection point, subscribing here after
                    // BeginModal reuses the one already found.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // Example: BeginModal and EndModal each subscribed once give two sinks with
                    // two different cookies on one connection point.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // The handler sits on this sink alone; other EndModal subscriptions have their
                    // own sinks.
                    oSink.EndModalDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Removing the same handler twice after adding it once finds no
                                // match the second time and leaves everything unchanged.
                                if ((null != oSinkHelper.EndModalDelegate) &&
                                    oSinkHelper.EndModalDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // Unadvise is called at most once per remove call, since the
                                    // loop breaks right after.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // If this was the only sink left, the next line gives up the
                                    // connection point and the list is discarded.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_BeginQuitEventHandler BeginQuit;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on BeginQuitDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_BeginQuitEventHandler BeginQuit
        {
            add
            {
                lock (this)
                {
                    // A connection closed by an earlier full removal is reopened here, and the new
                    // list starts empty.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // Advise is called under the lock, so two threads adding at once each get
                    // their own cookie in turn.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    oSink.BeginQuitDelegate = value;
                    // The sink stays listed until a matching remove or Finalize takes it out.
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // nCount covers sinks of every event, so the loop may visit many
                        // non-matching entries before finding a BeginQuit sink.
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // The first BeginQuit sink whose handler is equal wins, in add
                                // order.
                                if ((null != oSinkHelper.BeginQuitDelegate) &&
                                    oSinkHelper.BeginQuitDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // This withdraws only this subscription; other BeginQuit
                                    // handlers keep their own registrations.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // The release happens inside the matching branch, so a removal
                                    // that finds nothing never releases the connection point.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_BeginFileDropEventHandler BeginFileDrop;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on BeginFileDropDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_BeginFileDropEventHandler BeginFileDrop
        {
            add
            {
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    // Creating the sink before Advise means a factory failure leaves the list and
                    // the source untouched.
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    // The stored cookie is what lets Finalize unadvise this sink even if no remove
                    // is ever called.
                    oSink.DwCookie = nCookie;
                    // Each sink carries at most one handler per += call. Combining handlers
                    // happens by listing several sinks, not by chaining delegates.
                    oSink.BeginFileDropDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // An empty, non-null list cannot arise from remove, since the last removal
                        // nulls the list. The count test still guards the do loop, which would
                        // otherwise index position 0 of an empty list.
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // The stored delegate is the one passed to add, so Equals compares
                                // it against the one passed here.
                                if ((null != oSinkHelper.BeginFileDropDelegate) &&
                                    oSinkHelper.BeginFileDropDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // After Unadvise, the source stops calling this sink, and the
                                    // sink is no longer referenced from this class.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Example: sinks for BeginFileDrop and ARXLoaded; removing the
                                    // BeginFileDrop handler sees nCount 2 and leaves the
                                    // connection open for ARXLoaded.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_ARXLoadedEventHandler ARXLoaded;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on ARXLoadedDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_ARXLoadedEventHandler ARXLoaded
        {
            add
            {
                lock (this)
                {
                    // Init replaces the list, which is correct only because this branch runs when
                    // no connection, and therefore no list of live sinks, exists.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // The returned cookie is unique per advised sink at this connection point,
                    // which is why each sink stores its own.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // The broker uses this property for ARXLoaded callbacks; the other delegate
                    // properties on this sink are not assigned here.
                    oSink.ARXLoadedDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // The list can hold sinks of all twenty-two events, which the loop walks
                        // in add order.
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // A sink whose ARXLoaded handler is equal matches even when it was
                                // added via a different delegate instance.
                                if ((null != oSinkHelper.ARXLoadedDelegate) &&
                                    oSinkHelper.ARXLoadedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // As in every accessor, removal from the list comes first and
                                    // Unadvise second.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // A release here also affects the other events: their next add
                                    // must look the connection point up again.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_ARXUnloadedEventHandler ARXUnloaded;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on ARXUnloadedDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_ARXUnloadedEventHandler ARXUnloaded
        {
            add
            {
                lock (this)
                {
                    // Any event's first add opens the connection, so ARXUnloaded subscribers share
                    // it with ARXLoaded ones.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // Passing the broker as the sink object is what routes ARXUnloaded
                    // notifications to it.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // Example: subscribing one handler to both ARXLoaded and ARXUnloaded creates
                    // two sinks, each holding the handler in a different property.
                    oSink.ARXUnloadedDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Only the ARXUnloaded property is checked, so removing the
                                // handler here leaves its ARXLoaded sink in place.
                                if ((null != oSinkHelper.ARXUnloadedDelegate) &&
                                    oSinkHelper.ARXUnloadedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // Unadvise uses the cookie saved when this sink was advised.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Release happens only when the count before removal was 1;
                                    // any other count leaves the connection shared.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_BeginPlotEventHandler BeginPlot;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on BeginPlotDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_BeginPlotEventHandler BeginPlot
        {
            add
            {
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    // Even a second BeginPlot handler gets a new sink and a separate registration
                    // at the source.
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // The delegate is set on the sink last, after registration and the cookie.
                    oSink.BeginPlotDelegate = value;
                    // The add ends with the sink in the list, and that is the state remove and
                    // Finalize rely on.
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // The snapshot of the count is also the figure used in the release test
                        // below.
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // The null check short-circuits, so Equals is only called on a set
                                // property.
                                if ((null != oSinkHelper.BeginPlotDelegate) &&
                                    oSinkHelper.BeginPlotDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // After this call the source no longer holds the sink for
                                    // BeginPlot callbacks.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Example: three BeginPlot subscriptions removed one by one
                                    // see nCount 3, then 2, then 1, and only the last removal
                                    // releases.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_EndPlotEventHandler EndPlot;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on EndPlotDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_EndPlotEventHandler EndPlot
        {
            add
            {
                lock (this)
                {
                    // The connection point field, not the list, decides whether Init runs.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // If Advise fails for EndPlot, sinks already listed for other events are
                    // unaffected.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // Setting only EndPlotDelegate keeps this sink invisible to every other
                    // event's remove.
                    oSink.EndPlotDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // The count includes sinks for BeginPlot and all other events sharing this
                        // list.
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Matching stops at the first equal EndPlot handler, even if later
                                // sinks hold equal ones too.
                                if ((null != oSinkHelper.EndPlotDelegate) &&
                                    oSinkHelper.EndPlotDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // Unadvise runs under the lock, so no add can advise a new
                                    // sink between the list change and this call.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Clearing both fields at once keeps them consistent: either a
                                    // live connection with its list, or neither.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_BeginSaveEventHandler BeginSave;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on BeginSaveDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_BeginSaveEventHandler BeginSave
        {
            add
            {
                lock (this)
                {
                    // After Finalize the connection point is null, so adding a BeginSave handler
                    // afterwards opens a fresh connection.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // Each registration made here must be matched by an Unadvise from remove or
                    // Finalize, using the cookie saved next.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // The handler passed to += ends up only on this new sink.
                    oSink.BeginSaveDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // With no sinks of any event, the list is null and this line is not
                        // reached.
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Equal handlers registered for BeginSave are told apart only by
                                // list position, and the earliest is removed.
                                if ((null != oSinkHelper.BeginSaveDelegate) &&
                                    oSinkHelper.BeginSaveDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // The stored cookie is the value Advise returned for this
                                    // sink.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Example: BeginSave and EndSave handlers only; removing
                                    // BeginSave sees nCount 2, so nothing is released.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_EndSaveEventHandler EndSave;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on EndSaveDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_EndSaveEventHandler EndSave
        {
            add
            {
                lock (this)
                {
                    // A connection opened for BeginSave is reused here without another lookup.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // The out cookie is the only way later code can refer to this registration.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // EndSave notifications reach the handler through this property on the broker.
                    oSink.EndSaveDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Sinks for BeginSave are skipped here even when they hold the
                                // same handler.
                                if ((null != oSinkHelper.EndSaveDelegate) &&
                                    oSinkHelper.EndSaveDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // The source is told to drop only this one sink.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Continuing the BeginSave and EndSave example, after the
                                    // BeginSave removal this one sees nCount 1 and releases the
                                    // connection.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_BeginOpenEventHandler BeginOpen;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on BeginOpenDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_BeginOpenEventHandler BeginOpen
        {
            add
            {
                lock (this)
                {
                    // Init only runs inside the lock, so two threads adding first handlers at once
                    // cannot both create a list.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // The sink is advised before it is listed, so a failed Advise leaves no entry
                    // without a cookie.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // BeginOpenDelegate holds the caller's handler for this subscription alone.
                    oSink.BeginOpenDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // A count of sinks across all events; removing BeginOpen handlers only
                        // ever takes one at a time.
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // A null handler passed to remove matches nothing here, because of
                                // the null test on the stored delegate.
                                if ((null != oSinkHelper.BeginOpenDelegate) &&
                                    oSinkHelper.BeginOpenDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // The cookie of the removed sink goes back to the same
                                    // connection point that issued it.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // The release test counts every event's sinks, so BeginOpen
                                    // handlers alone do not decide it.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_EndOpenEventHandler EndOpen;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on EndOpenDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_EndOpenEventHandler EndOpen
        {
            add
            {
                lock (this)
                {
                    // The field is tested before every add, so a connection released by any
                    // event's last removal is reopened here.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // Advise happens on the shared connection point even when only EndOpen is
                    // being subscribed.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // This sink reports EndOpen only; other properties on it are not assigned by
                    // this accessor.
                    oSink.EndOpenDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Matching relies on the EndOpen property alone, so position and
                                // event of the other sinks are irrelevant.
                                if ((null != oSinkHelper.EndOpenDelegate) &&
                                    oSinkHelper.EndOpenDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // Once this returns, no further EndOpen notifications reach
                                    // this sink.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Example: the list holds one EndOpen sink and two BeginOpen
                                    // sinks; removing EndOpen sees nCount 3 and keeps the
                                    // connection.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_BeginCommandEventHandler BeginCommand;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on BeginCommandDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_BeginCommandEventHandler BeginCommand
        {
            add
            {
                lock (this)
                {
                    // No GUID check happens here; whatever GetEventInterfaceGuid yields is used by
                    // Init and the factory.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // The sink is registered with the shared connection point, and the returned
                    // cookie is kept on it.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // The handler is stored on the sink that was just registered, not on a shared
                    // object.
                    oSink.BeginCommandDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // A handler added twice to BeginCommand has two sinks; this
                                // removes the earlier one only.
                                if ((null != oSinkHelper.BeginCommandDelegate) &&
                                    oSinkHelper.BeginCommandDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // Unadvise is paired with this sink's own cookie, leaving the
                                    // other BeginCommand sink registered.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Continuing that example, the first removal of the doubled
                                    // handler sees nCount 2 and releases nothing.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_EndCommandEventHandler EndCommand;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on EndCommandDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_EndCommandEventHandler EndCommand
        {
            add
            {
                lock (this)
                {
                    // Whether BeginCommand or EndCommand is subscribed first, only the first add
                    // calls Init.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // Each EndCommand subscription makes one more registration at the source.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // The handler is attached to this sink and travels with it until remove or
                    // Finalize.
                    oSink.EndCommandDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // An EndCommand handler removed without being added leaves the
                                // loop to run to nCount without change.
                                if ((null != oSinkHelper.EndCommandDelegate) &&
                                    oSinkHelper.EndCommandDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // The unadvised sink is not reused; a later add creates a new
                                    // one.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Release needs the count before removal to be 1, meaning no
                                    // sink of any event remains afterwards.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_BeginLispEventHandler BeginLisp;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on BeginLispDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_BeginLispEventHandler BeginLisp
        {
            add
            {
                lock (this)
                {
                    // Lazy setup here means a subscriber added after a full teardown gets a new
                    // connection point object.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // Any exception from Advise leaves the list as it was before this add.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // The broker keeps a separate property per event, and this accessor writes the
                    // BeginLisp one.
                    oSink.BeginLispDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // The comparison is per event, so the same method subscribed to
                                // BeginLisp and EndLisp is removed from each separately.
                                if ((null != oSinkHelper.BeginLispDelegate) &&
                                    oSinkHelper.BeginLispDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // Unadvise takes the sink's stored cookie, not its list index.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Example: BeginLisp, EndLisp and LispCancelled subscribed
                                    // once each; removing BeginLisp sees nCount 3 and keeps the
                                    // connection.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_EndLispEventHandler EndLisp;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on EndLispDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_EndLispEventHandler EndLisp
        {
            add
            {
                lock (this)
                {
                    // The same test appears in every add, keeping the connection open while any
                    // subscription exists.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // The registration count at the source rises by one per successful call here.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // The handler stays reachable from the list through this property until the
                    // sink is removed.
                    oSink.EndLispDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Only EndLisp sinks whose handler is set and equal can be removed
                                // by this accessor.
                                if ((null != oSinkHelper.EndLispDelegate) &&
                                    oSinkHelper.EndLispDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // This removes one registration; equal handlers added again
                                    // later need their own removal.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Continuing the Lisp example, removing EndLisp next sees
                                    // nCount 2 and still keeps the connection.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_LispCancelledEventHandler LispCancelled;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on LispCancelledDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_LispCancelledEventHandler LispCancelled
        {
            add
            {
                lock (this)
                {
                    // A released connection is never reused; Init always asks the container again.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // The sink is passed as the object the source will call on cancellation
                    // events.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // This is the last assignment before the sink joins the shared list.
                    oSink.LispCancelledDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // The first listed LispCancelled sink with an equal handler is the
                                // one chosen.
                                if ((null != oSinkHelper.LispCancelledDelegate) &&
                                    oSinkHelper.LispCancelledDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // The source stops notifying this sink once Unadvise returns.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Finishing the Lisp example, this removal sees nCount 1 and
                                    // releases the connection point.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event _DAcadApplicationEvents_WindowChangedEventHandler WindowChanged;
        /// <summary>
        /// Same pattern as SysVarChanged, keyed on WindowChangedDelegate.
        /// </summary>
        public event _DAcadApplicationEvents_WindowChangedEventHandler WindowChanged
        {
            add
            {
                lock (this)
                {
                    // The first WindowChanged handler may be the first subscriber of any event, in
                    // which case Init runs here.
                    if (this.m_ConnectionPoint == null)
                        this.Init();
                    _DAcadApplicationEventsBroker oSink = _DAcadApplicationEventsFactory.Create(this.GetEventInterfaceGuid());
                    int nCookie = 0;
                    // Like every add, this leaves one more cookie that Finalize will unadvise if
                    // no remove does.
                    this.m_ConnectionPoint.Advise(oSink, out nCookie);
                    oSink.DwCookie = nCookie;
                    // WindowChanged callbacks on the broker reach the handler through this
                    // property.
                    oSink.WindowChangedDelegate = value;
                    this.m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    _DAcadApplicationEventsBroker oSinkHelper;
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int nCount = this.m_aEventSinkHelpers.Count;
                        int nIndex = 0;
                        if (0 < nCount)
                        {
                            do
                            {
                                oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                // Sinks from WindowMovedOrResized are skipped here; the two events
                                // use different properties.
                                if ((null != oSinkHelper.WindowChangedDelegate) &&
                                    oSinkHelper.WindowChangedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(nIndex);
                                    // Unadvise runs on the same connection point whose Advise
                                    // issued the cookie, since the field only changes on release.
                                    this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                    // Example: if WindowChanged holds the only sink, nCount is 1,
                                    // so after removal the connection is released and later adds
                                    // reopen it.
                                    if (1 >= nCount)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                nIndex++;
                            } while (nIndex < nCount);
                        }
                    }
                }
            }
        }
        #endregion
        #region Event Helper Methods
        /// <summary>
        /// Looks up the event source type by name through AutocadUtilities.QueryType on every call
        /// and returns its GUID. When the lookup gives null, Guid.Empty is returned and passed on
        /// unchanged to Init and the factory.
        /// </summary>
        private System.Guid GetEventInterfaceGuid()
        {
            string strEventSourceName = "_DAcadApplicationEvents";
            Type typEventSourceType = AutocadUtilities.QueryType(strEventSourceName);
            if (null != typEventSourceType)
                return typEventSourceType.GUID;
            return System.Guid.Empty;
        }

        /// <summary>
        /// Only reached from the add accessors when the connection point is null, which is why
        /// replacing the list with a new empty one loses no sinks.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnection = null;
            System.Guid tGUID = this.GetEventInterfaceGuid();
            // The GUID goes by reference, as the ComTypes signature requires, and the result lands
            // in a local first. If FindConnectionPoint throws, neither field is changed.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tGUID, out pConnection);
            this.m_ConnectionPoint = pConnection;
            // The new list starts empty; the add accessor that called Init appends its sink
            // straight after.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Runs the teardown first and only then asks the garbage collector to skip finalisation. A
        /// second call finds no connection point and does nothing further.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Finalizer
        /// <summary>
        /// An ordinary public method that tears everything down. It unadvises every stored cookie,
        /// across all events, and then releases the connection point. It then clears
        /// m_ConnectionPoint and m_aEventSinkHelpers.
        /// </summary>
        public void Finalize()
        {
            // Takes the same lock as every accessor, so teardown cannot interleave with an add or
            // remove.
            lock ( this )
            {
                // Every exception is swallowed. If one arises partway through the loop, the later
                // cookies are not unadvised and both fields keep their values, so a later call
                // starts again from index 0.
                try
                {
                    // A null connection point means nothing is subscribed, so teardown is skipped
                    // entirely.
                    if(null != this.m_ConnectionPoint)
                    {
                        // Unlike the remove accessors, the list is not shrunk item by item; each
                        // cookie is unadvised in order and the whole list is dropped afterwards.
                        int nCount = this.m_aEventSinkHelpers.Count;
                        if(0 < nCount)
                        {
                            int nIndex = 0;
                            do
                            {
                                // Sinks of every event are handled alike here; their delegate
                                // properties are not examined.
                                _DAcadApplicationEventsBroker oSinkHelper = (_DAcadApplicationEventsBroker)this.m_aEventSinkHelpers[nIndex];
                                this.m_ConnectionPoint.Unadvise(oSinkHelper.DwCookie);
                                nIndex++;
                            }
                            while(nIndex < nCount);
                        }
                        // Released once, after all cookies have been unadvised, matching the
                        // release done by a last removal.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                    }
                }
                catch (System.Exception)
                {}
            }
        }
        #endregion

        #region private: Member Variables
        /// <summary>
        /// One broker per successful add, across all events, in add order. Init creates it, and the
        /// last removal or teardown sets it to null together with m_ConnectionPoint.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// The shared connection point every sink is advised on. Null until the first add and again
        /// after a full removal or teardown, which is the state add tests to decide on calling
        /// Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Set only by the constructor, and queried by Init each time the connection point has to
        /// be found again.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        #endregion
    }
}
