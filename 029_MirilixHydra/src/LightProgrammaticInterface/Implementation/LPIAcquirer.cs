/*
 * Acts as the single acquirer through which light-programmatic-interface tasks enter as jobs. Its
 * private constructor, run once for the static instance, opens a SOAP-over-HTTP channel and
 * publishes TaskController as a singleton well-known service. TaskController.Connect then passes
 * each job to OnNotifyOfJob, which raises NotifyOfJob only between StartAcquiring and Dispose.
 */
using System;
using System.Collections;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels.Http;

using Mirilix.Converters;
using Mirilix.Configuration;
using Mirilix.Registration;
using Mirilix.Hydra.Edge;
using Mirilix.Hydra.Acquisition;
using Mirilix.Hydra.LightProgrammaticInterface.Implementation;


namespace Mirilix.Hydra.LightProgrammaticInterface.Implementation
{
	public class LPIAcquirer : IAcquirer
    {
        bool started;
        string lastError;
        internal static readonly LPIAcquirer instance = new LPIAcquirer();
        LPIAcquirer()
        {
            System.Runtime.Remoting.Channels.IChannel chan;
            SoapClientFormatterSinkProvider clientProvider = new SoapClientFormatterSinkProvider();
            SoapServerFormatterSinkProvider serverProvider = new SoapServerFormatterSinkProvider();
            // The Full filter level lets the server deserialize object references and other types
            // that the Low default rejects.
            serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

           


            Hashtable properties = new Hashtable();
            properties.Add("port", 31425);
            properties.Add("name", "LPI");
            // Create an HTTP channel
            try
            {
                chan = new HttpChannel(properties, clientProvider, serverProvider);

               // Register the channel with ChannelServices
                ChannelServices.RegisterChannel(chan, false);

            }
            catch (Exception xc)
            {
                // A failure here is only recorded, and the service type is still registered below.
                // Configure then reports false, because lastError is no longer null.
                lastError = xc.Message;
            }
         
            // Register the service that is remotely activated.
            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(TaskController),
             LPIBridge.objectName, System.Runtime.Remoting.WellKnownObjectMode.Singleton);


        }
        public void Dispose()
        {
	        started = false;
        }
        public void StartAcquiring()
        {
            started = true;
            ITaskController lc;
            
            lc = (ITaskController)Activator.GetObject(typeof(ITaskController), LPIBridge.objectRemoteUri);
        }
        public event AcquisitionJobEventHandler NotifyOfJob;

        /// <summary>
        /// Jobs that arrive before StartAcquiring, after Dispose, or when nothing is subscribed are
        /// dropped without notice.
        /// </summary>
        public void OnNotifyOfJob(IJob job)
        {
            if (NotifyOfJob != null && started)
            {
                NotifyOfJob(job);
            }
        }

        public bool Configure(IConfiguration config)
        {
            return lastError == null;
        }

        public string LastError
        {
            get { return lastError; }
        }
    }
}
