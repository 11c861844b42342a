// Stand-in for the licensing service, for tests only: it listens on 127.0.0.1, records every
// request and refuses every one of them (an HTTP error status, or, for the token route, a token
// reply that holds only an error). It never issues an access token, seat or licence.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Mirilix.Tests.LicensingClient
{
    public sealed class RecordedRequest
    {
        public string Method;
        public string Path;
        public string Authorization;
        public string Accept;
        public string Body;
    }

    public sealed class RefusingLicenceServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private volatile int _status;
        private volatile string _body;
        private volatile string _contentType;

        public ConcurrentQueue<RecordedRequest> Requests { get; } = new ConcurrentQueue<RecordedRequest>();
        public Uri BaseUri { get; }

        public RefusingLicenceServer(int status, string body, string contentType = "application/json")
        {
            Refuse(status, body, contentType);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUri = new Uri("http://127.0.0.1:" + port + "/");
            _listener.Prefixes.Add(BaseUri.ToString());
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public void Refuse(int status, string body, string contentType = "application/json")
        {
            if (body != null && body.Contains("access_token"))
                throw new ArgumentException("the stand-in never issues a token");
            if (status < 400 && (body == null || !body.Contains("\"error\"")))
                throw new ArgumentException("the stand-in only refuses");
            _status = status;
            _body = body;
            _contentType = contentType;
        }

        private void Serve()
        {
            // Bounded: at most 200 requests, then the stand-in stops answering.
            for (int i = 0; i < 200 && _listener.IsListening; i++)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch { return; }
                string body;
                using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                Requests.Enqueue(new RecordedRequest
                {
                    Method = ctx.Request.HttpMethod,
                    Path = ctx.Request.Url.AbsolutePath,
                    Authorization = ctx.Request.Headers["Authorization"],
                    Accept = ctx.Request.Headers["Accept"],
                    Body = body
                });
                ctx.Response.StatusCode = _status;
                ctx.Response.ContentType = _contentType;
                var bytes = Encoding.UTF8.GetBytes(_body ?? "");
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch { }
        }
    }
}
