using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;
using Mirilix.Configuration;
using Mirilix.Hydra.LightProgrammaticInterface;
using Mirilix.Hydra.LightProgrammaticInterface.Implementation;
using Mirilix.Utilities.Stamp;
using Xunit;

namespace Mirilix.Tests.Hydra
{
    /// <summary>
    /// The programmatic interface's server side: the server's LPI acquirer publishes its task controller,
    /// and a client (010's interface) builds a stamp through it. The acquirer's own channel listens on
    /// every address; the test opens the channel of that name first, on loopback at a free port, so the
    /// acquirer's registration of the same name gives way and the controller is served on loopback only.
    /// The server runs in an application domain of its own: its controller's address stays registered
    /// for the domain's life, and 010's tests publish a controller of their own at that address.
    /// </summary>
    public class ProgrammaticInterfaceTests
    {
        [Fact]
        public void AClientBuildsAStampOnTheServerThroughThePublishedController()
        {
            string file = Path.Combine(Path.GetTempPath(), "lpi-" + Guid.NewGuid().ToString("N") + ".brx");
            AppDomain domain = AppDomain.CreateDomain("lpi-server", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var run = (ServerRun)domain.CreateInstanceAndUnwrap(typeof(ServerRun).Assembly.FullName, typeof(ServerRun).FullName);
                run.BuildStamp(file);

                TSAnnotation saved = TSAnnotation.LoadFromFile(file);
                Assert.NotNull(saved);
                // the annotation's own box, matrix and graphics state come first
                var objects = saved.TSObjects.Cast<object>().Skip(3).ToList();
                Assert.Equal(new[] { "TSRectangle", "TSText" }, objects.Select(o => o.GetType().Name));
                Assert.Equal("APPROVED", ((TSText)objects[1]).Text);
                Assert.Equal(Color.FromArgb(0, 0, 255), ((TSText)objects[1]).StampColor);
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(file);
            }
        }

        // The server's start when a channel of the acquirer's name is open already (a second server, or
        // the test's own): the acquirer cannot open its channel and says so.
        [Fact]
        public void TheAcquirerReportsAChannelItCouldNotOpen()
        {
            AppDomain domain = AppDomain.CreateDomain("lpi-server", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var run = (ServerRun)domain.CreateInstanceAndUnwrap(typeof(ServerRun).Assembly.FullName, typeof(ServerRun).FullName);

                Assert.NotNull(run.ConfigureAcquirer());
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public class ServerRun : MarshalByRefObject
        {
            // Opens the channel named "LPI" on loopback at a free port.
            private static HttpChannel OpenChannel(out int port)
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                var channel = new HttpChannel(new Hashtable { { "port", port }, { "name", "LPI" }, { "bindTo", IPAddress.Loopback.ToString() } },
                    new SoapClientFormatterSinkProvider(), new SoapServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
                ChannelServices.RegisterChannel(channel, false);
                return channel;
            }

            // The acquirer's LastError once its Configure has failed; null when Configure succeeds.
            public string ConfigureAcquirer()
            {
                HttpChannel channel = OpenChannel(out _);
                try
                {
                    IConfigurable acquirer = new LPIAcquirerFactory().Create();
                    return acquirer.Configure(null) ? null : acquirer.LastError ?? "";
                }
                finally
                {
                    ChannelServices.UnregisterChannel(channel);
                }
            }

            public void BuildStamp(string file)
            {
                HttpChannel channel = OpenChannel(out int port);
                try
                {
                    new LPIAcquirerFactory().Create();      // the server's start: publishes TaskController
                    var controller = (ITaskController)RemotingServices.Connect(typeof(ITaskController),
                        "http://" + IPAddress.Loopback + ":" + port + "/Acrobat/Controller.soap");

                    IBrxStamp stamp = controller.GetNewBrxStamp(200, 100);
                    stamp.AddRectangle(new RectangleF(10, 10, 180, 80), 2, Color.Red, Color.Yellow);
                    stamp.AddText(new PointF(20, 40), "Helvetica", 12, "APPROVED", Color.Blue);
                    stamp.SaveToFile(file);
                }
                finally
                {
                    ChannelServices.UnregisterChannel(channel);
                }
            }
        }
    }
}
