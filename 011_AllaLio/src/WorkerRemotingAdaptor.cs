/*
 * Remoting front end that gives clients one shared converter factory, built on first use from the
 * BBService and OptionsReader stored by Setup, which must run first.
 */
using System;
using System.Runtime.Remoting;
using Mirilix.Converters;
using Mirilix.Utilities;
using System.Runtime.Remoting.Messaging;
using Mirilix.Utilities.Server;

namespace AllaLio {
    public class WorkerRemotingAdaptor : MarshalByRefObject, IWorkerRemotingAdaptor {
        internal static OptionsReader s_oOptionsReader;
        internal static BBService s_oBBS;

        static internal object s_oLock = new object();

        internal static void Setup(BBService pBBS, OptionsReader pOR) {
            s_oBBS = pBBS;
            s_oOptionsReader = pOR;
        }
        internal static IConverterFactory icf = null;
        /// <summary>
        /// Double-checked locking on s_oLock ensures that concurrent first calls build the factory
        /// only once.
        /// </summary>
        public IConverterFactory GetConverterFactory() {
            if (icf == null) {
                lock (s_oLock) {
                    if (icf == null)
                        icf = s_oBBS.GetConverterFactory(s_oOptionsReader);
                }
            }
            return icf;
        }

        public IVolatileEdge VolatileEdge() {
            if (icf == null) {
                lock (s_oLock) {
                    if (icf == null)
                        icf = s_oBBS.GetConverterFactory(s_oOptionsReader);
                }
            }
            // Returns null if the factory does not implement IVolatileEdge.
            return icf as IVolatileEdge;
        }

        /// <summary>
        /// Holds the same lock used for creation while it disposes the factory, if one was built,
        /// and stops the service.
        /// </summary>
        public void Shutdown() {
            lock (s_oLock) {
                if (icf!=null) 
                    icf.Dispose();
                s_oBBS.DoStop();
            }
        }
    }
}
