/*
 * Runs a converter worker in one of three modes chosen by the command line: as a Windows service,
 * as a plain process with a message loop, or as an installer that re-creates a named service. On
 * start, options are parsed (subclass entries plus hostname and port), and a TCP remoting channel
 * is opened on a free port. The worker then connects to a remote ConverterListenerService,
 * publishes a singleton WorkerRemotingAdaptor, and registers its own channel URI with the
 * listener. DoStop reads processMode to decide between leaving the message loop and stopping the
 * service; subclasses supply Options, IsVolatile and the converter factory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Collections;
using ConverterListenerService = Mirilix.Hydra.Conversion.ConverterListenerService;
using System.Net;
using System.Net.Sockets;
using static Mirilix.Converters.Logger;
using System.Runtime.Serialization.Formatters;
using Mirilix.Converters;
using TcpChannel = System.Runtime.Remoting.Channels.Tcp.TcpChannel;

namespace AllaLio {
    public abstract class BBService : ServiceBase {
        private System.ComponentModel.IContainer components;
        public ConverterListenerService m_oRemotingObject;
        /// <summary>
        /// Set only when Run sees the single "process" argument; DoStop clears it, so a failed
        /// start makes Run skip Application.Run.
        /// </summary>
        private bool processMode;

        public BBService() {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing ) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// The handler unsubscribes itself first so it runs at most once, then unregisters every
        /// remoting channel and drops the proxy; errors are only logged.
        /// </summary>
        private void Application_ApplicationExit(object sender, EventArgs e) {
            try {
                Application.ApplicationExit -= Application_ApplicationExit;
                if (m_oRemotingObject != null) {
                    IChannel[] registeredChannels = ChannelServices.RegisteredChannels;
                    for (var i = registeredChannels.Length - 1; i >= 0; --i) {
                        ChannelServices.UnregisterChannel( registeredChannels[i] );
                    }
                    m_oRemotingObject = null;
                }
            } catch (Exception ex) {
                SysLog.Error( "BBService", "Application_ApplicationExit", ex );
            }
        }

        protected override void OnStart(string[] args) {
            List<string> options = new List<string>();
            options.AddRange( Options );
            // These entries give hostname a default of "localhost" and give port an int default of
            // 31426.
            options.AddRange( new string[] { "hostname", "multi", "default=localhost", "optional", "port", "int", "multi", "default=31426", "optional" } );
            OptionsReader or = new OptionsReader( args, options.ToArray() );
            // On invalid options the error goes to the event log and the host stops without Init
            // running.
            if (!or.Valid) {
                EventLog.WriteEvent( new System.Diagnostics.EventInstance( 0, 0 ), or.Error );
                DoStop();
                return;
            }

            Init( or );
        }

        protected override void OnStop() {
            ServiceMaintenance.Cleanup();
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            ServiceName = "Service1";
        }

        /// <summary>
        /// Subclass-specific option entries, placed ahead of the hostname and port entries.
        /// </summary>
        protected abstract string[] Options { get; }

        private void Init(OptionsReader or) {
            IChannel registeredChannel;
            const string CLIENT_NAME = "mirilixClientPort";
            BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider();
            BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();
            sinkProvider.TypeFilterLevel = TypeFilterLevel.Full;

            Hashtable sinkProperties = new Hashtable();
            // Port 0 lets the system pick a free port; the name lets the same channel be found
            // again with GetChannel below.
            sinkProperties.Add( "port", 0 );
            sinkProperties.Add( "name", CLIENT_NAME );

            // A failed registration is ignored here; the later GetChannel lookup still expects a
            // channel under CLIENT_NAME.
            try {
                registeredChannel = new TcpChannel( sinkProperties, clientSinkProvider, sinkProvider );
                ChannelServices.RegisterChannel( registeredChannel, false );
            } catch (Exception) {
            }

            // Connect only builds a proxy, so an unreachable listener shows up at the first call,
            // which the retry loop below handles.
            m_oRemotingObject = (ConverterListenerService)RemotingServices.Connect(
                typeof( ConverterListenerService ),
                "tcp://" + or["hostname"] + ":" + or["port"] + "/ConverterListenerService" );
            TcpChannel channel = (TcpChannel) ChannelServices.GetChannel( CLIENT_NAME );
            // The first URI of this worker's own channel is what the listener is given to call
            // back on.
            string object_uri = ((ChannelDataStore) channel.ChannelData).ChannelUris[0];

            // The adaptor receives this service and the options before its type is published as
            // the "WorkerProxy" singleton.
            WorkerRemotingAdaptor.Setup( this, or );
            RemotingConfiguration.RegisterWellKnownServiceType( typeof( WorkerRemotingAdaptor ), "WorkerProxy", WellKnownObjectMode.Singleton );

            DateTime start =  DateTime.Now;
            bool registered = false;
            // Retries every 3 seconds for up to one minute, roughly 20 attempts; only network and
            // remoting exceptions are retried, and any other exception leaves Init.
            while((( DateTime.Now - start).TotalMinutes <  1.0)) {
                try {
                    m_oRemotingObject.RegisterIpPort( object_uri, IsVolatile );
                    registered = true;
                    break;
                } catch( WebException ) {
                    Thread.Sleep( 3000 );
                } catch( SocketException ) {
                    Thread.Sleep( 3000 );
                } catch( RemotingException ) {
                    Thread.Sleep( 3000 );
                }
            }

            // Giving up after the minute stops the host through DoStop.
            if (!registered) {
                DoStop();
            }
        }//Init

        public void DoStop() {
            if (processMode) {
                processMode = false;
                Application.Exit();
            } else {
                Stop();
            }
        }

        void Start(string[] args) {
            OnStart( args );
        }

        /// <summary>
        /// Returns the file name of the entry assembly's first file and disposes every stream
        /// afterwards, even though only one name is read.
        /// </summary>
        private static string EntryAssemblyFileName() {
            FileStream[] files = Assembly.GetEntryAssembly().GetFiles();
            try {
                return files[ 0 ].Name;
            } finally {
                foreach (FileStream file in files) {
                    file.Dispose();
                }
            }
        }

        protected void Run( string[] args ) {
            // the service's log and paths come from the utilities factory
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create( true );
            try {
                if (args.Length > 0) {
                    // The match is a case-insensitive suffix test, so arguments such as "-process"
                    // or "/Process" both select process mode.
                    if (args.Length == 1 && args[0].EndsWith( "process", StringComparison.CurrentCultureIgnoreCase )) {
                        processMode = true;
                        Start( new string[0] );
                        if (processMode) {
                            Application.ApplicationExit += Application_ApplicationExit;
                            Application.Run();
                        }
                    } else {
                        // Install mode: any existing service with this name is removed, then
                        // reinstalled under the entry assembly's file name, with count parsed as
                        // an int.
                        OptionsReader or = new OptionsReader( args, "servicename", "displayname", "username", "password", "count", "int" );
                        if (or.Valid) {
                            string name = or["servicename"];
                            ServiceMaintenance.RemoveServiceN( name );
                            ServiceMaintenance.InstallServiceN( name, or["displayname"], EntryAssemblyFileName(), or[ "username" ], or[ "password" ], int.Parse( or[ "count" ] ) );
                        } else {
                            MessageBox.Show( or.Error );
                            Console.Out.Flush();
                        }
                    }
                } else {
                    // With no arguments, control passes to the service control manager.
                    ServiceBase[] ServicesToRun;
                    ServicesToRun = new ServiceBase[] {
                        this
                    };
                    ServiceBase.Run( ServicesToRun );
                }
            } catch (Exception ex) {
                // Any exception is logged, then a 500 ms pause runs before Run returns.
                SysLog.Error( "BBService", null, ex );

                Thread.Sleep(500);
            }
        }

        public abstract IConverterFactory GetConverterFactory(OptionsReader or);

        public abstract bool IsVolatile { get; }
    }
}
