/*
 * Lets remote workers announce themselves by URI and presents each one as a local converter
 * factory. A remote caller invokes RegisterIpPort on this MarshalByRefObject service. The URI is
 * wrapped in a RemoteConverterFactory, or in a RemoveVolitileConverterFactory for a volatile
 * worker, then in a wrapper factory, and handed to Sequencer. Those factories keep only the URI.
 * Every member reconnects to URI + "/WorkerProxy" and forwards to the factory or edge the worker
 * returns, so no remote object is held between calls.
 */
using System;
using System.Collections.Generic;

using Mirilix.Converters;

using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Lifetime;

namespace Mirilix.Hydra.Conversion
{
    public class ConverterListenerService : MarshalByRefObject
    {
        /// <summary>
        /// Registration errors are written to the system log and swallowed, so the remote caller
        /// gets no exception and cannot tell whether the converter was added.
        /// </summary>
        public void RegisterIpPort(string pURI, bool pVolatile)
        {
            try
            {
                if (pVolatile)
                    Sequencer.AddConverter(new WrappedVolitileConverterFactory(new RemoveVolitileConverterFactory(pURI)));
                else
                    Sequencer.AddConverter(new WrappedConverterFactory(new RemoteConverterFactory(pURI)));
            }
            catch (Exception xc)
            {
                Logger.SysLog.Error("Failed to add converter : ", "ConverterListenerService.RegisterIpPort", xc);
            }
        }

        /// <summary>
        /// A static pass-through to Sequencer, so no service instance is needed to remove a
        /// factory.
        /// </summary>
        public static void RemoveConverter(IConverterFactory cf)
        {
            Sequencer.RemoveConverter(cf);
        }
    }

    class RemoteConverterFactory : MarshalByRefObject, IConverterFactory
    {
        /// <summary>
        /// The worker's base URI. "/WorkerProxy" is appended on every connect, so a URI X is always
        /// reached as X/WorkerProxy.
        /// </summary>
        protected string m_sURI;
        public RemoteConverterFactory(string pURI)
        {
            m_sURI = pURI;

        #region implement IConverterFactory
        }
        public string Name
        {
            get { return icf.Name; }
        }
        public string ProductName
        {
            get { return icf.ProductName; }
        }
        public int Priority
        {
            get { return icf.Priority; }
        }
        public int ConvertTimeout
        {
            get { return icf.ConvertTimeout; }
            // The value goes to the factory returned by a fresh GetConverterFactory call, the same
            // way every other member here reaches the worker.
            set { icf.ConvertTimeout = value; }
        }
        public IConverter CreateConverter()
        {
            return icf.CreateConverter();
        }
        public bool SupportsOutputType(string type)
        {
            return icf.SupportsOutputType(type);
        }
        public bool SupportsInputType(string type)
        {
            return icf.SupportsInputType(type);
        }
        public List<string> InputTypes()
        {
            return icf.InputTypes();
        }
        public List<string> OutputTypes()
        {
            return icf.OutputTypes();
        }
        #endregion

        public bool Configure(Configuration.IConfiguration config)
        {
            return icf.Configure(config);
        }

        public string LastError
        {
            get { return icf.LastError; }
        }

        /// <summary>
        /// The remote factory is disposed while the worker is still running. Only afterwards does a
        /// separate proxy to the same endpoint tell the worker to shut down.
        /// </summary>
        public void Dispose()
        {
            icf.Dispose();

            Converters.IWorkerRemotingAdaptor workerProxy = (Converters.IWorkerRemotingAdaptor)
            System.Runtime.Remoting.RemotingServices.Connect(typeof(Converters.IWorkerRemotingAdaptor), m_sURI + "/WorkerProxy");

            workerProxy.Shutdown();
        }


        ///<summary>
        ///Getter that connects to the remote server (IConverterFactory[workerProxy.Get...() vs. this])
        ///</summary>
        protected IConverterFactory icf
        {
            get
            {
                // RemotingServices.Connect only builds a proxy. The round trip happens at
                // GetConverterFactory, and it is repeated on every access because nothing is
                // stored.
                IWorkerRemotingAdaptor workerProxy = (IWorkerRemotingAdaptor)
                System.Runtime.Remoting.RemotingServices.Connect(typeof(IWorkerRemotingAdaptor), m_sURI + "/WorkerProxy");

                return workerProxy.GetConverterFactory();
            }
        }
    }

    /// <summary>
    /// Adds the IVolatileEdge members using the same reconnect-per-call pattern, fetching the
    /// worker's edge through VolatileEdge instead of its factory.
    /// </summary>
    class RemoveVolitileConverterFactory : RemoteConverterFactory, IVolatileEdge
    {
        public RemoveVolitileConverterFactory(string pURI)
            : base(pURI)
        {
        }


        #region implement IVolatileEdge
        public int Weight
        {
            get { return ive.Weight; }
        }

        public bool IsStartNode(string name)
        {
            return ive.IsStartNode(name);
        }

        public bool IsEndNode(string name)
        {
            return ive.IsEndNode(name);
        }
        #endregion implement IVolatileEdge

        protected IVolatileEdge ive
        {
            get
            {
                IWorkerRemotingAdaptor workerProxy = (IWorkerRemotingAdaptor)
                System.Runtime.Remoting.RemotingServices.Connect(typeof(IWorkerRemotingAdaptor), m_sURI + "/WorkerProxy");

                return workerProxy.VolatileEdge();
            }
        }
    }
}
