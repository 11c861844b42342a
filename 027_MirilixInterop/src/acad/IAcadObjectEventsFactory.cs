/*
 * Maps an event-interface GUID to a function that builds the sink helper registered for it. The
 * table is filled once in the static constructor and only read afterwards. Create looks up the
 * GUID and calls the stored function, producing a new helper on every call.
 */
using System;
using System.Collections.Generic;
using Mirilix.Interop.acad;
using Mirilix.Interop.Events.Broker.IAcadObjectEvents.SinkBase;

namespace Mirilix.Interop.acad
{
    public class IAcadObjectEventsFactory
    {
        private static Dictionary<Guid, CreateBroker> m_oEventBrokers;

        static IAcadObjectEventsFactory()
        {
            m_oEventBrokers = new Dictionary<Guid, CreateBroker>();
            // Dictionary.Add throws on a repeated key, so each GUID may appear only once. This
            // first key is the GUID declared on the Broker0 IAcadObjectEvents interface.
            m_oEventBrokers.Add(new Guid("a0df146c-6a67-4497-b546-85af42b60244"), CreateIAcadObjectEventsBroker0);
            m_oEventBrokers.Add(new Guid("9f4e558b-6d02-401e-948b-cd25595659ac"), CreateIAcadObjectEventsBroker1);
            m_oEventBrokers.Add(new Guid("6b854981-d908-4086-8aa1-9183b102eca7"), CreateIAcadObjectEventsBroker2);
        }

        public delegate IAcadObjectEventsBroker CreateBroker();

        public static IAcadObjectEventsBroker Create(Guid g)
        {
            CreateBroker oCreate;
            // An unknown GUID yields null instead of an exception, so callers must check the
            // result before using it.
            if ((m_oEventBrokers.TryGetValue(g, out oCreate) == false))
            {
                return null;
            }
            return oCreate();
        }

        /// <summary>
        /// Each builder returns a fresh instance, so handlers assigned on one broker never affect
        /// another broker.
        /// </summary>
        public static IAcadObjectEventsBroker CreateIAcadObjectEventsBroker0()
        {
            return new Mirilix.Interop.Events.Broker0.IAcadObjectEvents_SinkHelper();
        }

        public static IAcadObjectEventsBroker CreateIAcadObjectEventsBroker1()
        {
            return new Mirilix.Interop.Events.Broker1.IAcadObjectEvents_SinkHelper();
        }

        public static IAcadObjectEventsBroker CreateIAcadObjectEventsBroker2()
        {
            return new Mirilix.Interop.Events.Broker2.IAcadObjectEvents_SinkHelper();
        }
    }
}
