// The engine's remote documents and form actions read web answers through WebUtil.Response /
// TryReadURL(url, timeout, retries, out response), post form data through WebUtil.PostString (a
// WebUtil.StringResponse), test links with IsTransferProtocol and split mailto links with
// TryParseMailtoLink. They work on the WebRequest read above (TryReadURL).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities
{
    public static partial class WebUtil
    {
        /// <summary>
        /// A web answer: the response, its open content stream and the facts read from its headers.
        /// The caller disposes it, which closes the stream and the response.
        /// </summary>
        public class Response : IDisposable
        {
            public WebResponse WebResponse { get; set; }
            public Stream Content { get; set; }
            public bool Success { get; set; }
            public HttpStatusCode Code { get; set; }
            public string ErrorMessage { get; set; }
            public Uri ResponseUri => WebResponse?.ResponseUri;
            public long ContentLength => WebResponse != null ? WebResponse.ContentLength : -1;
            public string ContentType => WebResponse?.ContentType;
            /// <summary>FTP answers carry no media type or length.</summary>
            public bool IsFTP => WebResponse is FtpWebResponse;

            /// <summary>
            /// The headers the server answered with, by name (case-insensitive); empty without a response.
            /// </summary>
            public Dictionary<string, string> RequestedHeaders
            {
                get
                {
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    if (WebResponse != null)
                    {
                        foreach (string key in WebResponse.Headers.AllKeys)
                        {
                            if (RequestedHeaderNames == null || RequestedHeaderNames.Contains(key, StringComparer.OrdinalIgnoreCase))
                            {
                                headers[key] = WebResponse.Headers[key];
                            }
                        }
                    }
                    return headers;
                }
            }

            /// <summary>
            /// The header names the caller asked for; RequestedHeaders holds only these when set.
            /// </summary>
            public IEnumerable<string> RequestedHeaderNames { get; set; }

            /// <summary>The content type without its parameters (e.g. "; charset=..."), or null.</summary>
            public string MediaType
            {
                get
                {
                    string sType = ContentType;
                    if (string.IsNullOrEmpty(sType))
                        return null;
                    int i = sType.IndexOf(';');
                    return (i >= 0 ? sType.Substring(0, i) : sType).Trim();
                }
            }

            public void Dispose()
            {
                Content?.Dispose();
                Content = null;
                WebResponse?.Close();
                WebResponse = null;
            }
        }

        /// <summary>
        /// A posted request's answer read whole as text.
        /// </summary>
        public class StringResponse
        {
            public bool Success { get; set; }
            public HttpStatusCode Code { get; set; }
            public string ErrorMessage { get; set; }
            public string Content { get; set; }
            public string ContentType { get; set; }
            /// <summary>The last segment of the answering address's path (a file name, if any).</summary>
            public string LastRouteSegment { get; set; }
        }

        /// <summary>
        /// Reads pURL with up to pRetryCount attempts (see the overload with the stream); on success
        /// pResponse holds the response and its open stream.
        /// </summary>
        public static bool TryReadURL(string pURL, int pTimeOut, int pRetryCount, out Response pResponse)
        {
            return TryReadURL(pURL, pTimeOut, pRetryCount, false, null, out pResponse);
        }

        /// <summary>
        /// As above; pThrowException makes a failed read throw instead of returning false.
        /// </summary>
        public static bool TryReadURL(string pURL, int pTimeOut, int pRetryCount, bool pThrowException, out Response pResponse)
        {
            return TryReadURL(pURL, pTimeOut, pRetryCount, pThrowException, null, out pResponse);
        }

        /// <summary>
        /// As above, sending pReferer as the request's referer.
        /// </summary>
        public static bool TryReadURL(string pURL, int pTimeOut, int pRetryCount, bool pThrowException, string pReferer, out Response pResponse)
        {
            WebResponse oWebResponse;
            Stream oStream;
            bool bSuccess = TryReadURL(pURL, pTimeOut, pRetryCount, pThrowException, pReferer, out oWebResponse, out oStream);
            HttpWebResponse oHttp = oWebResponse as HttpWebResponse;
            pResponse = new Response
            {
                WebResponse = oWebResponse,
                Content = oStream,
                Success = bSuccess,
                Code = oHttp != null ? oHttp.StatusCode : (bSuccess ? HttpStatusCode.OK : 0)
            };
            return bSuccess;
        }

        /// <summary>
        /// As above; the response's RequestedHeaders holds only the headers named in pRequestedHeaders.
        /// </summary>
        public static bool TryReadURL(string pURL, int pTimeOut, int pRetryCount, bool pThrowException, string pReferer, IEnumerable<string> pRequestedHeaders, out Response pResponse)
        {
            bool bSuccess = TryReadURL(pURL, pTimeOut, pRetryCount, pThrowException, pReferer, out pResponse);
            pResponse.RequestedHeaderNames = pRequestedHeaders;
            return bSuccess;
        }

        /// <summary>
        /// Posts pContent (an FDF export or url-encoded form data) to pUri and reads the answer as text. A failed
        /// request gives a response with Success false, its status code and the error message.
        /// </summary>
        public static async Task<StringResponse> PostString(Uri pUri, string pContent)
        {
            StringResponse oResult = new StringResponse();
            try
            {
                HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(pUri);
                oRequest.Method = "POST";
                // FDF exports go out as FDF, anything else as url-encoded form fields.
                oRequest.ContentType = (pContent ?? string.Empty).StartsWith("%FDF", StringComparison.Ordinal)
                    ? "application/vnd.fdf" : "application/x-www-form-urlencoded";
                oRequest.UserAgent = DotNetUserAgent;
                oRequest.Credentials = CredentialCache.DefaultCredentials;
                if (!ProxyRequired)
                {
                    oRequest.Proxy = null;
                }
                // The callers turn their bytes into the string with Encoding.Default; this turns them back.
                byte[] aData = Encoding.Default.GetBytes(pContent ?? string.Empty);
                oRequest.ContentLength = aData.Length;
                using (Stream oOut = await oRequest.GetRequestStreamAsync().ConfigureAwait(false))
                {
                    await oOut.WriteAsync(aData, 0, aData.Length).ConfigureAwait(false);
                }
                using (HttpWebResponse oResp = (HttpWebResponse)await oRequest.GetResponseAsync().ConfigureAwait(false))
                using (StreamReader oReader = new StreamReader(oResp.GetResponseStream()))
                {
                    oResult.Code = oResp.StatusCode;
                    oResult.ContentType = oResp.ContentType;
                    string[] aSegments = oResp.ResponseUri.Segments;
                    oResult.LastRouteSegment = aSegments.Length > 0 ? Uri.UnescapeDataString(aSegments[aSegments.Length - 1].TrimEnd('/')) : null;
                    oResult.Content = await oReader.ReadToEndAsync().ConfigureAwait(false);
                    oResult.Success = (int)oResp.StatusCode >= 200 && (int)oResp.StatusCode < 300;
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse oResp = ex.Response as HttpWebResponse;
                if (oResp != null)
                {
                    oResult.Code = oResp.StatusCode;
                    oResp.Close();
                }
                oResult.ErrorMessage = ex.Message;
                oResult.Success = false;
            }
            catch (Exception ex)
            {
                oResult.ErrorMessage = ex.Message;
                oResult.Success = false;
            }
            return oResult;
        }

        /// <summary>
        /// True for an address whose scheme is a transfer protocol (http, https, ftp, ftps).
        /// </summary>
        public static bool IsTransferProtocol(string pUrl)
        {
            if (string.IsNullOrWhiteSpace(pUrl))
                return false;
            string s = pUrl.TrimStart();
            return s.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || s.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                || s.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase)
                || s.StartsWith("ftps://", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Splits "mailto:a@b.c,d@e.f?subject=...&amp;body=..." into the addresses (pDestination) and
        /// the decoded header fields keyed by their lower-case names (subject, body, cc, bcc...).
        /// False when the link is not a mailto link.
        /// </summary>
        public static bool TryParseMailtoLink(string pLink, out string pDestination, out Dictionary<string, string> pArgs)
        {
            pDestination = null;
            pArgs = null;
            const string MAILTO = "mailto:";
            if (string.IsNullOrWhiteSpace(pLink))
                return false;
            string sLink = pLink.Trim();
            if (!sLink.StartsWith(MAILTO, StringComparison.OrdinalIgnoreCase))
                return false;
            sLink = sLink.Substring(MAILTO.Length);

            pArgs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int iQuery = sLink.IndexOf('?');
            pDestination = Uri.UnescapeDataString(iQuery >= 0 ? sLink.Substring(0, iQuery) : sLink);
            if (iQuery >= 0)
            {
                foreach (string sPair in sLink.Substring(iQuery + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int iEq = sPair.IndexOf('=');
                    string sKey = Uri.UnescapeDataString(iEq >= 0 ? sPair.Substring(0, iEq) : sPair).ToLowerInvariant();
                    string sValue = iEq >= 0 ? Uri.UnescapeDataString(sPair.Substring(iEq + 1)) : string.Empty;
                    // "to" fields add to the addresses; a repeated field keeps its first value.
                    if (sKey == "to")
                        pDestination = string.IsNullOrEmpty(pDestination) ? sValue : pDestination + "," + sValue;
                    else if (!pArgs.ContainsKey(sKey))
                        pArgs[sKey] = sValue;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the whole answer of pURL into memory (see TryReadURL for the time-out and the attempts); null
        /// when the request fails.
        /// </summary>
        public static byte[] ReadURLToBytes(string pURL, int pTimeOut, int pRetryCount)
        {
            Response oResponse;
            if (!TryReadURL(pURL, pTimeOut, pRetryCount, out oResponse))
            {
                oResponse.Dispose();
                return null;
            }

            using (oResponse)
            using (MemoryStream oMemoryStream = new MemoryStream())
            {
                oResponse.Content.CopyTo(oMemoryStream);
                return oMemoryStream.ToArray();
            }
        }
    }
}
