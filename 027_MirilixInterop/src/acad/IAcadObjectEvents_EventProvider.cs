/*
 * Forwards COM connection-point events from a wrapped object to .NET subscribers of the Modified
 * event. The constructor keeps the object as a connection-point container. The first subscription
 * looks up the connection point for the event interface, whose GUID comes from a type resolved by
 * name. Each subscriber gets its own broker sink, advised separately and tracked with its cookie
 * in a shared list. Removing the last subscriber, or disposing, unadvises the sinks and releases
 * the connection point under the instance lock.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.IO;

namespace Mirilix.Interop.acad
{
    public class IAcadObjectEvents_EventProvider : IAcadObjectEvents_Event, IDisposable
    {
        /// <summary>
        /// Holds one broker per subscription; it is created in Init and set to null together with
        /// the connection point, so both are null or both are set.
        /// </summary>
        private ArrayList m_aEventSinkHelpers; //List of registered delegates
        private IConnectionPoint m_ConnectionPoint; //Connection point for client connections
        IConnectionPointContainer m_ConnectionPointContainer; //Connection container
        
        /// <summary>
        /// The cast throws InvalidCastException here if the object does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public IAcadObjectEvents_EventProvider(object obj1)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)obj1;
        }
        
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                lock (this)
                {
                    // The connection point is looked up only once something subscribes, and again
                    // after the last subscriber has left.
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    
                    IAcadObjectEventsBroker helper = IAcadObjectEventsFactory.Create(GetEventInterfaceGuid());
                    int nCookie = 0;
                    
                    // Advise returns a cookie identifying this sink; it is stored so remove and
                    // Dispose can Unadvise exactly this connection.
                    m_ConnectionPoint.Advise(helper, out nCookie);
                    helper.DwCookie = nCookie;
                    helper.ModifiedDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }

            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        // This count is taken before removal, so a length of 1 means the list is
                        // now empty. For example, with one subscriber the length is 1, and
                        // removing it releases the connection point.
                        int length = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < length; index++)
                        {
                            IAcadObjectEventsBroker helper = (IAcadObjectEventsBroker)m_aEventSinkHelpers[index];
                            if (((bool)(((IAcadObjectEventsBroker)helper).ModifiedDelegate.Equals(value))) && (((IAcadObjectEventsBroker)helper).ModifiedDelegate != null))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.DwCookie);
                                
                                if (length <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // Only the first matching broker is removed, so a delegate added
                                // twice needs two removals.
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        private Guid GetEventInterfaceGuid()
        {
            string EventProviderName = "IAcadObjectEvents";
            Type type = AutocadUtilities.QueryType(EventProviderName);
            
            if(type != null)
            {
                return type.GUID;
            }
            
            return Guid.Empty;
        }
        
        private void Init()
        {
            IConnectionPoint ppCP = null ;
            Guid h = GetEventInterfaceGuid();
            
            // The list is created alongside the connection point so the add accessor can append to
            // it.
            m_ConnectionPointContainer.FindConnectionPoint(ref h , out ppCP);
            
            m_ConnectionPoint = ppCP;
            m_aEventSinkHelpers = new ArrayList();
        }

        public void Dispose()
        {
            // Runs the same cleanup as Finalize, then tells the runtime not to finalize this
            // instance.
            Finalize();
            GC.SuppressFinalize(this);
        }

        public void Finalize()
        {
            // Locks the same instance as the event accessors, so cleanup cannot interleave with
            // add or remove.
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    // Each remaining broker is unadvised by its cookie before the connection point
                    // itself is released.
                    int length = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < length; index++)
                    {
                        IAcadObjectEventsBroker helper = (IAcadObjectEventsBroker)m_aEventSinkHelpers[index];
                        // Sinks are unadvised, and the list and connection point field are
                        // cleared after release.
                        m_ConnectionPoint.Unadvise(helper.DwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            catch (Exception ex)
            {
                // ignore all exceptions in Finalizer!
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}
