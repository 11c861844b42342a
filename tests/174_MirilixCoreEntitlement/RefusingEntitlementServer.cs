// Stand-in for the entitlement (seat) service, for tests only: it listens on 127.0.0.1, records
// every request and answers each one with the refusal it was given (an HTTP error status and
// body). It never hands out a seat, token or key.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Mirilix.Tests.CoreEntitlement
{
    public sealed class SeatRequest
    {
        public string Method;
        public string Path;
        public string Authorization;
        public string Accept;
        public string AcceptLanguage;
        public string RevuLanguage;
        public string ContentType;
        public string Body;
    }

    public sealed class RefusingEntitlementServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly int _status;
        private readonly string _body;

        public ConcurrentQueue<SeatRequest> Requests { get; } = new ConcurrentQueue<SeatRequest>();
        public Uri BaseUri { get; }

        public RefusingEntitlementServer(int status, string body)
        {
            if (status < 400) throw new ArgumentOutOfRangeException(nameof(status), "this server only refuses");
            _status = status;
            _body = body;
            BaseUri = new Uri("http://127.0.0.1:" + FreePort() + "/");
            _listener.Prefixes.Add(BaseUri.ToString());
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch { return; }
                var req = ctx.Request;
                string body;
                using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                Requests.Enqueue(new SeatRequest
                {
                    Method = req.HttpMethod,
                    Path = req.Url.AbsolutePath,
                    Authorization = req.Headers["Authorization"],
                    Accept = req.Headers["Accept"],
                    AcceptLanguage = req.Headers["Accept-Language"],
                    RevuLanguage = req.Headers["Revu-Language"],
                    ContentType = req.ContentType,
                    Body = body,
                });
                var bytes = Encoding.UTF8.GetBytes(_body ?? "");
                ctx.Response.StatusCode = _status;
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch { }
        }
    }
}
