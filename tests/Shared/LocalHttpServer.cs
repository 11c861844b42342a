using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

namespace Mirilix.Tests
{
    /// <summary>
    /// A loopback HTTP server of the test's own: each request is recorded as "METHOD path?query" and
    /// answered with the status and JSON body the handler gives.
    /// </summary>
    internal sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Url;
        public readonly List<string> Seen = new List<string>();

        public LocalHttpServer(Func<HttpListenerRequest, Tuple<int, string>> handler)
        {
            Url = "http://127.0.0.1:" + Loopback.FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    lock (Seen) Seen.Add(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
                    Tuple<int, string> reply = handler(ctx.Request);
                    ctx.Response.StatusCode = reply.Item1;
                    ctx.Response.ContentType = "application/json";
                    byte[] bytes = Encoding.UTF8.GetBytes(reply.Item2 ?? "");
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { listener.Close(); }
    }
}
