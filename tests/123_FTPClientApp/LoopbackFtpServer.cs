using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using FubarDev.FtpServer;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;

namespace Mirilix.Tests.Part123
{
    /// <summary>An FTP server (FubarDev.FtpServer) on 127.0.0.1 serving a fresh temp folder to anonymous users.</summary>
    internal sealed class LoopbackFtpServer : IDisposable
    {
        public const string AnonymousPassword = "test@example.com";

        private readonly ServiceProvider _services;
        private readonly IFtpServerHost _host;

        public LoopbackFtpServer()
        {
            Root = Path.Combine(Path.GetTempPath(), "g15-ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            Port = Loopback.FreePort();
            var services = new ServiceCollection();
            services.Configure<DotNetFileSystemOptions>(o => o.RootPath = Root);
            services.Configure<FtpServerOptions>(o => { o.ServerAddress = "127.0.0.1"; o.Port = Port; });
            services.AddFtpServer(b => b.UseDotNetFileSystem().EnableAnonymousAuthentication());
            _services = services.BuildServiceProvider();
            _host = _services.GetRequiredService<IFtpServerHost>();
            _host.StartAsync(CancellationToken.None).Wait();
            // The server binds its listener on its own task: wait until it takes connections.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port)) break;
                }
                catch (SocketException)
                {
                    if (tries == 100) throw;
                    Thread.Sleep(50);
                }
            }
        }

        public string Root { get; }

        public int Port { get; }

        public void Dispose()
        {
            _host.StopAsync(CancellationToken.None).Wait();
            try
            {
                _services.Dispose();
            }
            catch (InvalidOperationException)
            {
                // A connection still closing (after a stopped transfer) may be torn down while the server lists it.
            }
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
