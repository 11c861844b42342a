/*
 * Hosts the studio server as a Windows service, or in a console when the first argument matches a
 * fixed switch. OnStart reads cached settings, checks that a certificate hash is present and
 * passes the values to a background thread. That thread loads the certificate, sets up an MSMQ
 * queue and a bridge on port 7398, and runs a StudioServer. OnStop cancels the shared token, shuts
 * the server down under _serverLock, releases the notification queue and waits briefly for the
 * thread. _shuttingDown and _serverLock together keep a server created late from outliving
 * shutdown.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Net;
using System.Runtime;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using System.Reflection;

namespace Mirilix.Studio
{
    public partial class Service : ServiceBase
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Cancellation tokenthat will be passed along to various threads
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// If true application is run in console mode
        /// </summary>
        private static bool _consoleMode = false;

        /// <summary>
        /// Thread that hosts the transfer server
        /// </summary>
        private Thread _serviceThread = null;

        /// <summary>
        /// Server that receives all incoming connections.
        /// </summary>
        private StudioServer _transferServer = null;

        /// <summary>
        /// Guards creation and shutdown of the transfer server
        /// </summary>
        private readonly object _serverLock = new object();

        /// <summary>
        /// Set once shutdown has begun, so that it is not run twice
        /// </summary>
        private bool _shuttingDown = false;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Holds the values OnStart read from settings, so they reach the service thread as the
        /// single object a ParameterizedThreadStart accepts.
        /// </summary>
        private class StudioParms
        {
            public IPAddress IPAddress { get; set; }
            public string CertificateHash { get; set; }
            public string QueueConnectionString { get; set; }
            public string UdpEncryptionKey { get; set; }
        }

        public Service()
        {
            // Turns on profile-guided multicore JIT: methods used at startup are recorded in a
            // profile under the settings directory and compiled in the background on later starts.
            // SetProfileRoot must come before StartProfile.
            ProfileOptimization.SetProfileRoot(Settings.GetSettingsDirectoryPath());
            ProfileOptimization.StartProfile(Demeanor.StringEncryptor.Decrypt("ᒼᓎᓛᓟᓒᓌᓎᒗᒹᓛᓘᓏᓒᓕᓎ"));

            InitializeComponent();

            CanStop = true;

            _transferServer = null;
            _shuttingDown = false;
        }

        public static void Main(string[] args)
        {
            // args[0] is upper-cased and then compared ordinally ignoring case; no arguments, or
            // any other first argument, runs the process under the service control manager.
            if (args.Length > 0 &&
                String.Equals(args[0].ToUpper(), Demeanor.StringEncryptor.Decrypt("ᒘᒷᒸᒼᒮᒻᒿᒲᒬᒮ"), StringComparison.OrdinalIgnoreCase))
            {
                _consoleMode = true;

                var service = new Service();
                // OnStart only launches a background thread and returns, so the key wait below
                // keeps the process alive; OnStop runs after a key is pressed.
                service.OnStart(args);

                Console.WriteLine(Demeanor.StringEncryptor.Decrypt("ᒼᓎᓛᓟᓒᓌᓎᒉᓒᓜᒉᓛᓞᓗᓗᓒᓗᓐᒗᒉᒹᓛᓎᓜᓜᒉᓊᓗᓢᒉᓔᓎᓢᒉᓝᓘᒉᓎᓡᓒᓝᒗᒗᒗ"));
                Console.ReadKey();
                service.OnStop();
            }
            else
            {
                ServiceBase[] servicesToRun = new ServiceBase[] { new Service() };
                // Run blocks while the service control manager calls OnStart and OnStop.
                ServiceBase.Run(servicesToRun);
            }
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                if (!_consoleMode)
                {
                    // 10*60000 ms asks the control manager for ten more minutes before the start
                    // counts as hung; this is only done when running as a service.
                    this.RequestAdditionalTime(10*60000);
                }

                Settings settings = Settings.GetFromCache();

                string certificateHash = settings.StudioService.CertificateHash;
                string queueConnectionString = settings.QueueConnectionString;
                string udpEncryptionKey = settings.UdpEncryptionKey;

                // Either report partial settings load or else report no settings...
                if (String.IsNullOrEmpty(certificateHash))
                {
                    // Build and log the message
                    string sMessage = Demeanor.StringEncryptor.Decrypt("ᓄᒬᓎᓛᓝᓒᓏᓒᓌᓊᓝᓎᒱᓊᓜᓑᓆᒉᓒᓜᒉᓛᓎᓚᓞᓒᓛᓎᓍᒉᓝᓘᒉᓋᓎᒉᓍᓎᓏᓒᓗᓎᓍᒉᓒᓗᒉᓝᓑᓎᒉᓜᓎᓝᓝᓒᓗᓐᓜᒗᓡᓖᓕᒗ");
                    // A missing hash ends start-up here; the catch below logs the exception and
                    // stops the service.
                    throw new Exception(sMessage);
                }

                // IPAddress.Any makes the server listen on every local interface.
                StudioParms parms = new StudioParms()
                {
                    IPAddress = IPAddress.Any,
                    CertificateHash = certificateHash,
                    QueueConnectionString = queueConnectionString,
                    UdpEncryptionKey = udpEncryptionKey
                };

                // Start studio service thread
                _serviceThread = new Thread(new ParameterizedThreadStart(ServiceThread))
                {
                    IsBackground = true,
                    Name = Demeanor.StringEncryptor.Decrypt("ᒼᓎᓛᓟᓎᓛᒉᒽᓑᓛᓎᓊᓍ")
                };
                // OnStart returns as soon as the thread starts, before the certificate is loaded,
                // so failures after this point are logged by ServiceThread and not by OnStart.
                _serviceThread.Start(parms);
            }
            catch (Exception x)
            {
                _log.Error(Demeanor.StringEncryptor.Decrypt("ᒯᓊᓒᓕᓎᓍᒉᓝᓘᒉᓜᓝᓊᓛᓝᒉᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᓜᓎᓛᓟᓒᓌᓎ"), x);
                // In console mode Stop is still called, and execution then returns without the
                // "started" log line.
                Stop();
                return;
            }

            _log.Info(Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᓜᓎᓛᓟᓒᓌᓎᒉᓜᓝᓊᓛᓝᓎᓍ"));
        }

        /// <summary>
        /// Runs on the background thread: it builds the queue, the bridge and the server from
        /// parms, then runs the server. Any exception is logged and stops the service.
        /// </summary>
        private void ServiceThread(object parms)
        {
            try
            {
                StudioParms studioParms = parms as StudioParms;

                var certificate = Settings.GetCertificate(studioParms.CertificateHash);
                if (certificate == null)
                {
                    // The hash is appended so that the log shows which certificate could not be
                    // found.
                    throw new Exception(Demeanor.StringEncryptor.Decrypt("ᒬᓎᓛᓝᓒᓏᓒᓌᓊᓝᓎᒉᒮᓛᓛᓘᓛᒗᒉᒬᓘᓞᓕᓍᒉᓗᓘᓝᒉᓏᓒᓗᓍᒉᓝᓑᓎᒉᓌᓎᓛᓝᓒᓏᓒᓌᓊᓝᓎᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓑᓊᓜᓑᒉᓜᓝᓛᓒᓗᓐᒣᒉ") + studioParms.CertificateHash);
                }

                IStudioQueue queue = new MSMQ.MSMQStudioQueue();
                // The queue gets the shared cancellation token, so the Cancel call in OnStop
                // reaches it too.
                queue.Initialize(studioParms.QueueConnectionString, _cancellationTokenSource.Token);

                Collaboration.IServer bridge = new EnterpriseSignalRBridgeServer(queue, studioParms.IPAddress, 7398, certificate, studioParms.UdpEncryptionKey);

                // Create and run server
                StudioServer server;
                lock (_serverLock)
                {
                    // If OnStop has already begun, no server is created. Because the check is made
                    // under the lock, OnStop either finds the new server in _transferServer or
                    // this check sees _shuttingDown.
                    if (_shuttingDown)
                    {
                        return;
                    }
                    server = new StudioServer(bridge);
                    _transferServer = server;
                }
                // Run is called outside the lock, so OnStop can still take the lock and call
                // ShutDown on this server.
                server.Run();
            }
            catch (Exception x)
            {
                _log.Error(Demeanor.StringEncryptor.Decrypt("ᒯᓊᓒᓕᓎᓍᒉᓝᓘᒉᓜᓝᓊᓛᓝᒉᓜᓎᓛᓟᓎᓛᒉᓝᓑᓛᓎᓊᓍ"), x);
                // Stop goes through OnStop, which cancels the token and releases the queue.
                Stop();
            }
        }

        protected override void OnStop()
        {
            _log.Info(Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᓜᓎᓛᓟᓒᓌᓎᒉᓜᓝᓘᓙᓙᓒᓗᓐ"));

            // The flag means a second call, whether from the control manager, Main in console mode
            // or Stop after a failure, skips the cleanup.
            if (!_shuttingDown)
            {
                try
                {
                    _shuttingDown = true;

                    // The token is cancelled before the server is shut down, so the queue set up
                    // in ServiceThread is signalled first.
                    _cancellationTokenSource.Cancel();

                    // Stop studio processing
                    lock (_serverLock)
                    {
                        if (_transferServer != null)
                        {
                            _transferServer.ShutDown();
                            _transferServer = null;
                        }
                    }

                    // The notification queue is released only after the server has been shut down.
                    Mirilix.Studio.Data.StudioContainer.Instance.ReleaseNotificationQueue();

                    // The application should be finished by now, wait for it
                    if (_serviceThread != null)
                    {
                        // Waits at most 3000 ms; a thread still running after that is left behind,
                        // and as a background thread it does not keep the process alive.
                        _serviceThread.Join(3000);
                    }
                }
                catch (Exception x)
                {
                    // Errors are logged, and the final stopped message below is still written.
                    _log.Error(Demeanor.StringEncryptor.Decrypt("ᒮᓛᓛᓘᓛᒉᓍᓞᓛᓒᓗᓐᒉᓜᓑᓞᓝᓍᓘᓠᓗ"), x);
                }
            }

            _log.Info(Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᓜᓎᓛᓟᓒᓌᓎᒉᓜᓝᓘᓙᓙᓎᓍ"));
        }

        /// <summary>
        /// The designer container is disposed only when disposing is true; the base class then
        /// releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
