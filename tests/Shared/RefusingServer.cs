// Stand-in for the product's web services (licensing, entitlement), for tests only: it listens on
// 127.0.0.1, records every request and refuses every one of them (an HTTP error status, or, for a
// token route, a reply that holds only an error). It never issues a token, seat, key or licence.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Mirilix.Tests
{
    public sealed class RecordedRequest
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

    public sealed class RefusingServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private volatile int _status;
        private volatile string _body;
        private volatile string _contentType;

        public ConcurrentQueue<RecordedRequest> Requests { get; } = new ConcurrentQueue<RecordedRequest>();
        public Uri BaseUri { get; }

        public RefusingServer(int status, string body, string contentType = "application/json")
        {
            if (status < 400) throw new ArgumentOutOfRangeException(nameof(status), "this server only refuses");
            Refuse(status, body, contentType);
            BaseUri = new Uri("http://127.0.0.1:" + Loopback.FreePort() + "/");
            _listener.Prefixes.Add(BaseUri.ToString());
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>Changes the refusal; a success status is taken only with an error body.</summary>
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
                var req = ctx.Request;
                string body;
                using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                Requests.Enqueue(new RecordedRequest
                {
                    Method = req.HttpMethod,
                    Path = req.Url.AbsolutePath,
                    Authorization = req.Headers["Authorization"],
                    Accept = req.Headers["Accept"],
                    AcceptLanguage = req.Headers["Accept-Language"],
                    RevuLanguage = req.Headers["Revu-Language"],
                    ContentType = req.ContentType,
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
