/*
 * Builds a document-events broker chosen by GUID. The static constructor fills a table that pairs
 * six fixed GUIDs with the Create_DAcadDocumentEventsBrokerN methods. Create looks the GUID up and
 * calls the paired method, which returns a new _DAcadDocumentEvents_SinkHelper from its own
 * Broker0 to Broker5 namespace.
 */
namespace Mirilix.Interop.acad {
    using System;
    using System.Collections.Generic;

    public class _DAcadDocumentEventsFactory {
        public delegate _DAcadDocumentEventsBroker CreateBroker();

        static private Dictionary<Guid, CreateBroker> m_oEventBrokers;

        /// <summary>
        /// Runs once, before the first use of the class; Dictionary.Add throws on a repeated key,
        /// so a duplicated GUID would make the type initializer fail and every later use of the
        /// class throw.
        /// </summary>
        static _DAcadDocumentEventsFactory() {
            m_oEventBrokers = new Dictionary<Guid, CreateBroker>();
            m_oEventBrokers.Add(new Guid("94228fb1-c8a5-4294-9a7b-3c4e8e23cbfd"), new CreateBroker(Create_DAcadDocumentEventsBroker0));
            m_oEventBrokers.Add(new Guid("59fd00e9-bad5-41da-a72b-fcb09b579f05"), new CreateBroker(Create_DAcadDocumentEventsBroker1));
            m_oEventBrokers.Add(new Guid("6dd95e15-2448-48b0-871f-a4afdcef439c"), new CreateBroker(Create_DAcadDocumentEventsBroker2));
            m_oEventBrokers.Add(new Guid("e701e4a8-5e93-49a3-8a5b-6927dd322bd6"), new CreateBroker(Create_DAcadDocumentEventsBroker3));
            m_oEventBrokers.Add(new Guid("3d24d37f-06b1-4917-ac33-0e8b26868032"), new CreateBroker(Create_DAcadDocumentEventsBroker4));
            m_oEventBrokers.Add(new Guid("1c5f04bb-9e50-489e-a879-65225e27a6cd"), new CreateBroker(Create_DAcadDocumentEventsBroker5));
        }

        /// <summary>
        /// An unregistered GUID returns null rather than throwing, so callers must check the
        /// result; a registered one builds a new instance on every call.
        /// </summary>
        static public _DAcadDocumentEventsBroker Create(Guid g) {
            CreateBroker createBroker;
            if (!m_oEventBrokers.TryGetValue(g, out createBroker))
                return null;

            return createBroker();
        }

        /// <summary>
        /// Public, so a caller can also build a specific broker directly and skip the GUID lookup.
        /// </summary>
        static public _DAcadDocumentEventsBroker Create_DAcadDocumentEventsBroker0() {
            return new Events.Broker0._DAcadDocumentEvents_SinkHelper();
        }

        static public _DAcadDocumentEventsBroker Create_DAcadDocumentEventsBroker1() {
            return new Events.Broker1._DAcadDocumentEvents_SinkHelper();
        }

        static public _DAcadDocumentEventsBroker Create_DAcadDocumentEventsBroker2() {
            return new Events.Broker2._DAcadDocumentEvents_SinkHelper();
        }

        static public _DAcadDocumentEventsBroker Create_DAcadDocumentEventsBroker3() {
            return new Events.Broker3._DAcadDocumentEvents_SinkHelper();
        }

        static public _DAcadDocumentEventsBroker Create_DAcadDocumentEventsBroker4() {
            return new Events.Broker4._DAcadDocumentEvents_SinkHelper();
        }

        static public _DAcadDocumentEventsBroker Create_DAcadDocumentEventsBroker5() {
            return new Events.Broker5._DAcadDocumentEvents_SinkHelper();
        }
    }
}
