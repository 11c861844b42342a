/*
 * Performs one blocking HTTP exchange and always reports its outcome to the handler, never by
 * throwing a WebException. It applies the headers, writes the optional body, reads the whole
 * response into memory and then calls the handler with the data, the final URI, any error and the
 * response headers. Transport failures become HTTPException values carrying the WebExceptionStatus
 * code. Non-2xx answers become HTTPException values carrying the HTTP status code and description.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// A plain error record passed to the handler. It is not thrown.
    /// </summary>
    public class HTTPException
    {
        public HTTPException(int pError, string pMessage)
        {
            Error = pError;
            Message = pMessage;
        }

        public int Error { get; set; }
        public string Message { get; set; }
    }

    public static class WinJSHTTPProviderBase
    {
        public static void Request(string pVerb, string pURL, List<Tuple<string, string>> pHeaders, byte[] pRequest, HTTPHandler pHandler)
        {
            var httpRequest = HttpWebRequest.CreateHttp(new Uri(pURL));
            httpRequest.Method = pVerb;

            if (pHeaders != null)
            {
                foreach (var header in pHeaders)
                {
                    // Header names are matched without regard to case. Restricted headers are set
                    // through their HttpWebRequest properties, because that class refuses them in
                    // the Headers collection. Every other header is added as given.
                    if (header.Item1.ToLower() == "content-type")
                        httpRequest.ContentType = header.Item2;
                    else if (header.Item1.ToLower() == "accept")
                        httpRequest.Accept = header.Item2;
                    else if (header.Item1.ToLower() == "user-agent")
                        httpRequest.UserAgent = header.Item2;
                    else if (header.Item1.ToLower() == "referer")
                        httpRequest.Referer = header.Item2;
                    else if (header.Item1.ToLower() == "expect")
                        httpRequest.Expect = header.Item2;
                    else if (header.Item1.ToLower() == "host")
                        httpRequest.Host = header.Item2;
                    else
                        httpRequest.Headers.Add(header.Item1, header.Item2);
                }
            }

            // A body is sent only when one is given. The stream is closed even when the write
            // fails, which completes the request body.
            if (pRequest != null)
            {
                try
                {
                    var requestStream = httpRequest.GetRequestStream();
                    try
                    {
                        requestStream.Write(pRequest, 0, pRequest.Length);
                    }
                    finally
                    {
                        requestStream.Close();
                    }
                }
                catch (WebException e)
                {
                    var status = (int)e.Status;
                    // A name resolution failure is reported as -6. Every other status is passed on
                    // as its enum value.
                    if (status == (int)WebExceptionStatus.NameResolutionFailure) status = -6;

                    // A failed send ends the call here with empty data, no URI and no headers.
                    pHandler(new MemoryStream(), null, new HTTPException(status, null), null);
                    return;
                }
            }

            MemoryStream responseData = null;
            HTTPException error = null;
            List<Tuple<string, string>> headers = null;

            HttpWebResponse httpResponse = null;

            try
            {
                httpResponse = httpRequest.GetResponse() as HttpWebResponse;
                Stream oNetWorkStream = httpResponse.GetResponseStream();

                int bytesRead = -1;
                var buffer = new byte[4096];

                responseData = new MemoryStream();

                // Reads in 4 KB chunks until Read returns 0. The final zero-length write adds
                // nothing.
                do
                {
                    bytesRead = oNetWorkStream.Read(buffer, 0, 4096);
                    responseData.Write(buffer, 0, bytesRead);

                } while (bytesRead != 0);

                // The stream is rewound so the handler can read it from the start.
                responseData.Position = 0; //return from the beginning...
            }
            catch (WebException ex)
            {
                // HttpWebRequest throws for non-2xx answers. When the server did answer, its
                // response is taken from the exception, and the body is left unread, so
                // responseData stays null.
                httpResponse = ex.Response as HttpWebResponse;
                if (httpResponse == null)
                {
                    var status = (int)ex.Status;
                    if (status == (int)WebExceptionStatus.NameResolutionFailure) status = -6;
                    // No response at all: only a transport error is reported, with no URI or
                    // headers.
                    error = new HTTPException(status, null);
                }
            }

            string finalUri = null;

            if (httpResponse != null)
            {
                // ResponseUri reflects any redirects that were followed, so it can differ from
                // pURL.
                finalUri = httpResponse.ResponseUri.ToString();

                // Any status outside 200 to 299 is an error, for example 404 becomes
                // HTTPException(404, "Not Found").
                if ((int)httpResponse.StatusCode < 200 || (int)httpResponse.StatusCode > 299)
                    error = new HTTPException((int)httpResponse.StatusCode, httpResponse.StatusDescription);

                headers = new List<Tuple<string, string>>();

                // Each header is copied as a name and value pair, before the response is closed.
                foreach (var key in httpResponse.Headers.AllKeys)
                {
                    headers.Add(new Tuple<string, string>(key, httpResponse.Headers[key]));
                }

                httpResponse.Close();
            }

            pHandler(responseData, finalUri, error, headers);
        }
    }
}
