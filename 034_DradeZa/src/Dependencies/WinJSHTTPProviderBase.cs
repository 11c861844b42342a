namespace DradeZa.Dependencies {
    using System;
    using System.IO;
    using System.Net;
    using System.Collections.Generic;

    /// <summary>
    /// Represets an error encountered when trying to perform an HTTP request.
    /// <para>These are the default implementations for Windows and MacOS. Errors have different behaviour on these platforms.
    /// <list type="table">
    /// <listheader><term>Platform</term><description>Error</description></listheader>
    /// <item><term>Win</term><description>Error &gt; 200 and &lt; 1000 (not sure on what these error really mean.)</description></item>
    /// <item><term>Mac</term><description>Error is negative and is usualy one of the CF* network error codes. In addition, for the API call to indicate success, <see cref="Status"/>
    /// must be 200.</description></item>
    /// </list>
    /// </para>
    /// </summary>
    public class HTTPException {
        /// <summary>
        /// Create an HTTPException.
        /// </summary>
        /// <param name="pError">The error code</param>
        /// <param name="pMessage">The error message</param>
        public HTTPException(int pError, string pMessage) {
            // This is a plain error record passed to the handler, not a thrown exception.
            Error = pError;
            Message = pMessage;
        }
        /// <summary>
        /// Gets the error code of the error.
        /// </summary>
        public int Error { get; set; }
        /// <summary>
        /// Gets the error message of this error.
        /// </summary>
        public string Message { get; set; }
    }
    /// <summary>
    /// Sends a web request and always reports the outcome through the handler instead of throwing
    /// for web errors.
    /// </summary>
    public static class WinJSHTTPProviderBase {
        /// <summary>
        /// Performs an HTTP request
        /// </summary>
        /// <param name="pVerb">The HTTP verb to use. Case insensitive. Literally any string can be passed.</param>
        /// <param name="pURL">The URL</param>
        /// <param name="pHeaders">The headers</param>
        /// <param name="pRequest">The request to send</param>
        /// <param name="pHandler">The callback handler for processing the response</param>
        public static void Request(string pVerb, string pURL, List<Tuple<string, string>> pHeaders, byte[] pRequest, HTTPHandler pHandler) {
            // The explicit cast holds because CreateHttp only creates HTTP requests; a malformed
            // URL throws from Uri before any request is made.
            HttpWebRequest rq = (HttpWebRequest)WebRequest.CreateHttp(new Uri(pURL));
            // The verb is passed through unchanged, so the request library decides whether it is
            // accepted.
            rq.Method = pVerb;

            if (pHeaders != null) {
                foreach (var item in pHeaders) {
                    // Content-Type cannot be added through the header collection of an
                    // HttpWebRequest and must go through the ContentType property.
                    if (item.Item1.ToLower() == "content-type") {
                        rq.ContentType = item.Item2;
                    } else if (item.Item1.ToLower() == "accept") {
                        rq.Accept = item.Item2;
                    } else if (item.Item1.ToLower() == "user-agent") {
                        rq.UserAgent = item.Item2;
                    } else if (item.Item1.ToLower() == "referer") {
                        rq.Referer = item.Item2;
                    } else if (item.Item1.ToLower() == "expect") {
                        rq.Expect = item.Item2;
                    } else if (item.Item1.ToLower() == "host") {
                        rq.Host = item.Item2;
                    } else {
                        rq.Headers.Add(item.Item1, item.Item2);
                    }
                }
            }

            if (pRequest != null) {
                try {
                    // The request body is written only when given, so requests without a body
                    // never open a request stream.
                    Stream rqStream = rq.GetRequestStream();
                    try {
                        rqStream.Write(pRequest, 0, pRequest.Length);
                    } finally {
                        rqStream.Close();
                    }
                } catch (WebException wE) {
                    var wStatus = (int)wE.Status;
                    // WebExceptionStatus value 1 means the name could not be resolved; it is
                    // remapped to -6 so scripts see the same code as on macOS.
                    if (wStatus == 1) { //no internet access
                        wStatus = -6; //code matches macOS
                    }
                    // The handler gets an empty stream rather than null when sending fails.
                    pHandler(new MemoryStream(), null,
                        new HTTPException(wStatus, null), null);
                    return;
                }
            }

            MemoryStream msResponse = null;
            HTTPException oEx = null;
            List<Tuple<string, string>> Headers = null;

            HttpWebResponse rsp = null;
            try {
                rsp = rq.GetResponse() as HttpWebResponse;

                Stream rsStream = rsp.GetResponseStream();
                int rsLength = -1;
                byte[] buff = new byte[4096];
                msResponse = new MemoryStream();
                // Reads in 4096-byte chunks until Read returns 0; writing zero bytes on the final
                // pass is harmless.
                do {
                    rsLength = rsStream.Read(buff, 0, 4096);
                    msResponse.Write(buff, 0, rsLength);
                } while (rsLength != 0);
                // Rewound so the handler reads the body from the start.
                msResponse.Position = 0;

            } catch (WebException wE) {
                // Error responses such as 404 come through the exception, so their status and
                // headers are still reported; msResponse then stays null.
                rsp = wE.Response as HttpWebResponse;
                if (rsp == null) {
                    var wStatus = (int)wE.Status;
                    if (wStatus == 1) {
                        wStatus = -6;
                    }
                    oEx = new HTTPException(wStatus, null);
                }
            }

            string uri = null;
            if (rsp != null) {
                uri = rsp.ResponseUri.ToString();
                // Any status other than 200, redirects included, is reported as an HTTPException.
                if (rsp.StatusCode != HttpStatusCode.OK) {
                    oEx = new HTTPException((int)rsp.StatusCode, rsp.StatusDescription);
                }
                Headers = new List<Tuple<string, string>>();
                foreach (string item in rsp.Headers.AllKeys) {
                    Headers.Add(new Tuple<string, string>(item, rsp.Headers[item]));
                }
                rsp.Close();
            }
            // When no response arrived at all, the handler gets null for body, URI and headers.
            pHandler(msResponse, uri, oEx, Headers);
        }
    }
}
