using System;
using System.Text;
using System.IO;
using System.Net;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Threading;
using System.Security.Cryptography.X509Certificates;


namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Static helper for web reads, posts, uploads and downloads, address validation, URL encoding
    /// and decoding, drive-to-network path mapping and user agent strings. Every member is static,
    /// and the two regex fields are built lazily on first use.
    /// </summary>
    public static partial class WebUtil
    {
        /// <summary>
        /// Forms Key
        /// 
        /// For forms based authentication this key has to me added to the header.
        /// </summary>
        public const string FORMS_HEADER_KEY = "X-FORMS_BASED_AUTH_ACCEPTED";

        /// <summary>
        /// Forms Value
        /// 
        /// For forms based authentication this value has to me added to the header.
        /// </summary>
        public const string FORMS_HEADER_VALUE = "f";

        /// <summary>
        /// URL Syntax Checker
        /// </summary>
        private static Regex _URLReg = null;

        /// <summary>
        /// Email Syntax Checker
        /// </summary>
        private static Regex _EmailReg = null;

#region Read URL

        /// <summary>
        /// Try to reads an URL that is supposed to be a web request.  This doesn't
        /// handle file URLs.
        /// </summary>
        /// <param name="pURL">URL</param>
        /// <param name="pTimeOut">Timeout in ms</param>
        /// <param name="pRetryCount">Retry Count</param>
        /// <param name="pWebResponse">Web Response</param>
        /// <param name="pStream">Response Stream</param>
        /// <returns>True for success</returns>
        public static bool TryReadURL(string pURL, int pTimeOut, int pRetryCount,
            out WebResponse pWebResponse, out Stream pStream)
        {
            // Uses the overload that takes a referer, with no referer, so default credentials are
            // sent and no cookies, client certificates or forms header are added.
            return TryReadURL(pURL, pTimeOut, pRetryCount, false, null, out pWebResponse, out pStream);
        }

        public static bool TryReadURL(string pURL, int pTimeOut, int pRetryCount,
            bool pThrowException, out WebResponse pWebResponse, out Stream pStream)
        {
            return TryReadURL(pURL, pTimeOut, pRetryCount, pThrowException, null, out pWebResponse, out pStream);
        }

        public static bool TryReadURL(string pURL, int pTimeOut, int pRetryCount, 
            bool pThrowException, string pReferer, out WebResponse pWebResponse, out Stream pStream)
        {
            return TryReadURL(pURL, pTimeOut, pRetryCount, pThrowException, pReferer, out pWebResponse, out pStream, CredentialCache.DefaultCredentials, null, null, false);
        }

        /// <summary>
        /// Makes up to pRetryCount attempts and returns true at the first one that yields a
        /// response. A count of zero or less makes no attempt and returns false with both out
        /// values null. With pThrowException set, the first failure is rethrown and no retry is
        /// made.
        /// </summary>
        public static bool TryReadURL(string pURL, int pTimeOut, int pRetryCount,
            bool pThrowException, string pReferer, out WebResponse pWebResponse, out Stream pStream, ICredentials pCredentials, CookieContainer pCookies, X509Certificate2Collection pCertCollection, bool pFormsHeader)
        {
            WebRequest webRequest = null;
            pWebResponse = null;
            pStream = null;

            // Every attempt builds a new request, because a WebRequest that has already sent
            // cannot be sent again.
            for (int i = 0; i < pRetryCount; i++)
            {
                try
                {
                    // An invalid pURL throws here, inside the try, so it counts as a failed
                    // attempt and is retried like a network error.
                    Uri uri = new Uri(pURL);
                    webRequest = HttpWebRequest.Create(uri);
                    // The registry is read again on every attempt, so a proxy setting changed
                    // between retries takes effect.
                    if (ProxyRequired)
                    {
                        IWebProxy proxy = WebRequest.GetSystemWebProxy();
                        proxy.Credentials = pCredentials;
                        webRequest.Proxy = proxy;
                    }
                    else
                    {
                        // Setting the proxy to null makes the request go direct instead of through
                        // the default proxy.
                        webRequest.Proxy = null;
                    }
                    // The cast is null for non-HTTP schemes such as ftp or file, so the HTTP-only
                    // settings below are skipped for those.
                    HttpWebRequest httpWebRequest = webRequest as HttpWebRequest;
                    if (httpWebRequest != null)
                    {
                        httpWebRequest.UserAgent = DotNetUserAgent;
                        if (!string.IsNullOrEmpty(pReferer))
                        {
                            httpWebRequest.Referer = pReferer;
                        }
                        if (pCookies != null)
                        {
                            httpWebRequest.CookieContainer = pCookies;
                        }
                        if (pCertCollection != null)
                        {
                            foreach (X509Certificate cert in pCertCollection)
                            {
                                httpWebRequest.ClientCertificates.Add(cert);
                            }
                        }
                    }
                    // The timeout is in milliseconds.
                    webRequest.Timeout = pTimeOut;

                    // FTP requests do not get the credentials.
                    FtpWebRequest ftpWebRequest = webRequest as FtpWebRequest;
                    if (ftpWebRequest == null)
                    {
                        // Credentials are set for every scheme except FTP.
                        webRequest.Credentials = pCredentials;
                    }

                    // Add form header, if requested, otherwise ignore it.
                    if (pFormsHeader)
                    {
                        webRequest.Headers.Add(FORMS_HEADER_KEY, FORMS_HEADER_VALUE);
                    }

                    // The caller owns the response and its stream and must close them.
                    // DownloadFile does this in its finally block.
                    pWebResponse = webRequest.GetResponse();
                    pStream = pWebResponse.GetResponseStream();
                }
                catch (Exception ex)
                {
                    if (pThrowException)
                    {
                        // Rethrowing with "throw ex" resets the stack trace to this line.
                        throw ex;
                    }
                    else
                    {
                        continue;
                    }
                }
                // Reached only when the response and stream were both obtained without an
                // exception.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating if the Windows operating system proxy settings indicate
        /// that the configured proxy should be used for global internet connectivity.  This 
        /// can be used to determine if a proxy is required for .NET to connect to the 
        /// internet.
        /// </summary>
        /// <returns>TRUE if a proxy is required</returns>
        public static bool ProxyRequired
        {
            // Reports true when ProxyEnable is non-zero, or when ProxyEnable is 0 but a
            // ProxyServer string is still set. A missing ProxyEnable value makes the int cast
            // throw, and any failure, including a missing key, gives false.
            get
            {
                if (OnProxyRequiredCheck != null && OnProxyRequiredCheck()) return true;
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
                    {
                        if (key != null)
                        {
                            bool bEnabled = false;

                            // The cast assumes the value is stored as a DWORD. Any other type
                            // throws and falls through to false.
                            Int32 iOverride = (Int32)key.GetValue("ProxyEnable");

                            if (iOverride == 0)
                            {
                                String sProxyServer = key.GetValue("ProxyServer") as String;

                                if (!String.IsNullOrEmpty(sProxyServer))
                                {
                                    bEnabled = true;
                                }
                            }

                            // Close is redundant inside the using block, but it does no harm.
                            key.Close();

                            return (iOverride != 0 || bEnabled);
                        }
                    }
                }
                catch
                { }

                return false;
            }
        }

#endregion

#region Post Url

        /// <summary>
        /// Attempts to post to a URL specified using the passes in request parameters.
        /// Use this function to talk to a web scripts on an HTTP server.
        /// </summary>
        /// <param name="pURL">URL</param>
        /// <param name="pTimeOut">Timeout in ms</param>
        /// <param name="pRetryCount">Retry Count</param>
        /// <param name="pThrowException">True: Throw exception on the first error</param>
        /// <param name="pWebResponse">Web Response</param>
        /// <param name="pStream">Response Stream</param>
        /// <param name="pParameters">Request Parameters</param>
        /// <returns>True for Success</returns>
        public static bool TryPostURL(string pURL, int pTimeOut, int pRetryCount, 
            bool pThrowException, out HttpWebResponse pWebResponse, out Stream pStream, 
            params string[] pParameters)
        {
            // Always POSTs form-urlencoded data with the default credentials. The retry and throw
            // rules match TryReadURL: the first success returns true, and pThrowException stops at
            // the first failure.
            HttpWebRequest webRequest = null;
            pWebResponse = null;
            pStream = null;

            // Combined pParameters into a string.
            String strPostData = "";

            // The parameters are joined as given, with no encoding. Each one must already be in
            // "name=value" form and escaped, for example with BBUrlEncode. For ("a=1","b=2") the
            // body is "a=1&b=2". Passing no parameters sends an empty body, and passing a null
            // array throws NullReferenceException.
            if (pParameters.Length > 0)
            {
                StringBuilder sb = new StringBuilder();

                // Separate with an ampersand.
                for (int i = 0; i < pParameters.Length - 1; i++)
                {
                    sb.Append(pParameters[i]);
                    sb.Append("&");
                }

                sb.Append(pParameters[pParameters.Length - 1]);

                strPostData = sb.ToString();
            }


            for (int i = 0; i < pRetryCount; i++)
            {
                try
                {
                    Uri uri = new Uri(pURL);
                    // A non-HTTP scheme makes this cast null, and the next member access throws.
                    // That counts as a failed attempt.
                    webRequest = WebRequest.Create(uri) as HttpWebRequest;
                    if (ProxyRequired)
                    {
                        IWebProxy proxy = WebRequest.GetSystemWebProxy();
                        proxy.Credentials = CredentialCache.DefaultCredentials;
                        webRequest.Proxy = proxy;
                    }
                    else
                    {
                        webRequest.Proxy = null;
                    }
                    webRequest.UserAgent = DotNetUserAgent;

                    webRequest.Timeout = pTimeOut;
                    webRequest.Credentials = CredentialCache.DefaultCredentials;

                    // The key to doing a post is doing a POST and sending the form content type.
                    webRequest.ContentType = "application/x-www-form-urlencoded";
                    webRequest.Method = "POST";

                    // Write the post data
                    Stream writer = null;
                    // ASCII encoding turns any non-ASCII character into '?', so the data must be
                    // escaped before it is passed in.
                    Byte[] bytepData = System.Text.Encoding.ASCII.GetBytes(strPostData);
                    try
                    {
                        // ContentLength has to be set before GetRequestStream is called. After the
                        // stream is opened it can no longer be changed.
                        webRequest.ContentLength = bytepData.Length;
                        writer = webRequest.GetRequestStream();
                        writer.Write(bytepData, 0, bytepData.Length);
                    }
                    finally
                    {
                        if (writer != null)
                        {
                            // The request stream must be closed before GetResponse is called, or
                            // the request is not complete.
                            writer.Close();
                        }
                    }

                    // The caller owns pWebResponse and pStream and must close them.
                    pWebResponse = webRequest.GetResponse() as HttpWebResponse;
                    pStream = pWebResponse.GetResponseStream();
                }
                catch (Exception ex)
                {
                    if (pThrowException)
                    {
                        throw ex;
                    }
                    else
                    {
                        continue;
                    }
                }
                return true;
            }

            return false;
        }

#endregion

#region User Agent Strings

        /// <summary>
        /// .NET default user agent format.
        /// </summary>
        public static String DotNetUserAgent
        {
            // Built from the runtime version on each read. On CLR 4.0 this gives "User-Agent: .NET
            // CLR 4.0".
            get
            {
                // .NET CLR <MAJ>.<MINOR>
                Version version = System.Environment.Version;
                String strNetHttp = "User-Agent: " + ".NET CLR " + version.Major.ToString() + "."
                    + version.Minor.ToString();
                return strNetHttp;
            }
        }

#endregion

#region Upload File

        /// <summary>
        /// Uploads a file to a URL using the HTTP PUT method.
        /// </summary>
        /// <param name="pFileURL">URL to upload to</param>
        /// <param name="pLocalFilePath">File path of original local file</param>
        /// <param name="pTimeOut">Timeout</param>
        /// <param name="pRetryCount">Retry Count</param>
        /// <param name="pThrowException">True to throw expeption on any error</param>
        /// <param name="pUserAgent">The user agent string to use.  Can be null to use default of .NET.</param>
        /// <returns>True for success</returns>
        public static bool UploadFile(String pFileURL, String pLocalFilePath, int pTimeOut, int pRetryCount,
            bool pThrowException, String pUserAgent)
        {
            // Sends no cookies, client certificates or forms header, and uses the 4096-byte
            // buffer.
            return UploadFile(pFileURL, pLocalFilePath, pTimeOut, pRetryCount,
                pThrowException, false, false, -1, CredentialCache.DefaultCredentials, null, null, false, pUserAgent);
        }

        /// <summary>
        /// Uploads a file to a URL using the HTTP PUT method.
        /// </summary>
        /// <param name="pFileURL">URL to upload to</param>
        /// <param name="pLocalFilePath">File path of original local file</param>
        /// <param name="pTimeOut">Timeout</param>
        /// <param name="pRetryCount">Retry Count</param>
        /// <param name="pThrowException">True to throw expeption on any error</param>
        /// <param name="pUseLargeBuffer">True to use large buffer</param>
        /// <param name="pUserAgent">The user agent string to use.  Can be null to use default of .NET.</param>        
        /// <returns>True for success</returns>
        public static bool UploadFile(String pFileURL, String pLocalFilePath, int pTimeOut, int pRetryCount,
            bool pThrowException, bool pUseLargeBuffer, bool pUseCustomBufferSize, int pCustomBufferSize, String pUserAgent)
        {
            return UploadFile(pFileURL, pLocalFilePath, pTimeOut, pRetryCount,
                pThrowException, pUseLargeBuffer, pUseCustomBufferSize, pCustomBufferSize, CredentialCache.DefaultCredentials, null, null, false, pUserAgent);
        }

        /// <summary>
        /// Uploads a file to a URL using the HTTP PUT method.
        /// </summary>
        /// <param name="pFileURL">URL to upload to</param>
        /// <param name="pLocalFilePath">File path of original local file</param>
        /// <param name="pTimeOut">Timeout</param>
        /// <param name="pRetryCount">Retry Count</param>
        /// <param name="pThrowException">True to throw exception on any error</param>
        /// <param name="pUserAgent">The user agent string to use.  Can be null to use default of .NET.</param>        
        /// <param name="pCredentials">Login credentials</param>
        /// <returns>True for success</returns>
        public static bool UploadFile(String pFileURL, String pLocalFilePath, int pTimeOut, int pRetryCount,
            bool pThrowException, bool pUseLargeBuffer, bool pUseCustomBufferSize, int pCustomBufferSize, ICredentials pCredentials, CookieContainer pCookies, X509Certificate2Collection pCertCollection, bool pFormsHeader, String pUserAgent)
        {
            // Sends the file with PUT. Unlike the read and post helpers, pThrowException rethrows
            // only on the last attempt, so earlier failures are always retried. A retry count of
            // zero or less uploads nothing and returns false.
            HttpWebRequest webRequest = null;
            Stream fileStream = null;
            Boolean bSuccess = false;

            for (int i = 0; i < pRetryCount; i++)
            {
                try
                {
#region Prepare the request stream
                    Uri uri = new Uri(pFileURL);

                    webRequest = WebRequest.Create(uri) as HttpWebRequest;
                    if (ProxyRequired)
                    {
                        IWebProxy proxy = WebRequest.GetSystemWebProxy();
                        proxy.Credentials = pCredentials;
                        webRequest.Proxy = proxy;
                    }
                    else
                    {
                        webRequest.Proxy = null;
                    }
                    webRequest.Credentials = pCredentials;

                    // With a null or empty agent, no agent is set on this request. DotNetUserAgent
                    // is not applied here.
                    if (!String.IsNullOrEmpty(pUserAgent))
                    {
                        webRequest.UserAgent = pUserAgent;
                    }

                    webRequest.Timeout = pTimeOut;
                    webRequest.Method = "PUT";

                    if (pCookies != null)
                    {
                        webRequest.CookieContainer = pCookies;
                    }

                    if (pCertCollection != null)
                    {
                        foreach (X509Certificate cert in pCertCollection)
                        {
                            webRequest.ClientCertificates.Add(cert);
                        }
                    }

                    // Add form header, if requested, otherwise ignore it.
                    if (pFormsHeader)
                    {
                        webRequest.Headers.Add(FORMS_HEADER_KEY, FORMS_HEADER_VALUE);
                    }
#endregion

#region Upload the file
                    // Write the file to the request.
                    fileStream = null;
                    Stream writer = null;

                    // Get size of data transfer buffer
                    int nBufferSize = 4096;
                    // The custom size wins only when it is positive. Otherwise the large buffer is
                    // 102400 bytes (100 KB), and the default is 4096.
                    if (pUseCustomBufferSize && pCustomBufferSize > 0)
                    {
                        nBufferSize = pCustomBufferSize;
                    }
                    else if (pUseLargeBuffer)
                    {
                        nBufferSize = 102400;
                    }
                    byte[] bufCopy = new byte[nBufferSize];

                    try
                    {
                        // FileShare.Read lets other readers open the file while it uploads but
                        // blocks writers.
                        fileStream = new FileStream(pLocalFilePath, FileMode.Open,
                            FileAccess.Read, FileShare.Read);

                        // The whole file is streamed in buffer-sized pieces, so memory use stays
                        // at one buffer whatever the file size.
                        writer = webRequest.GetRequestStream();

                        // Write the file in small chunks to prevent the hit to memory for large files
                        int nBytesRead = -1;
                        do
                        {
                            // Read returns 0 only at the end of the file, which ends the loop.
                            // Short reads are handled because only nBytesRead bytes are written.
                            nBytesRead = fileStream.Read(bufCopy, 0, nBufferSize);

                            if (nBytesRead > 0)
                            {
                                writer.Write(bufCopy, 0, nBytesRead);
                            }

                        } while (nBytesRead != 0);
                    }
                    finally
                    {
                        // Flushing and closing the writer completes the request body. It must
                        // happen before GetResponse.
                        if (writer != null)
                        {
                            writer.Flush();
                            writer.Close();
                        }

                        if (fileStream != null)
                        {
                            fileStream.Close();
                        }
                    }
#endregion

                    // The response body is not read. Reaching this line without an exception
                    // counts as success.
                    webRequest.GetResponse().Close();

                    bSuccess = true;
                }
                catch (Exception ex)
                {
                    if (pThrowException && i == pRetryCount - 1)
                    {
                        throw ex;
                    }
                    else
                    {
                        continue;
                    }
                }
                // Leaves the loop after the first attempt that reached the success flag.
                break;
            }

            return bSuccess;
        }

#endregion

#region Download File

        /// <summary>
        /// Function that is called periodically when the progress of a webrequest changes.
        /// </summary>
        /// <param name="pProgress">Progress of the webrequest.  A value of 1 means 100%.</param>
        /// <param name="pProgressID">Custom ID for that is preserved from the download call
        ///       as a way to differentiate progress events.</param>
        public delegate void DownloadFileProgress(float pProgress, int pProgressID);

        /// <summary>
        /// Download a URL and, depending on how it's configured, the URL is downloaded into the
        /// specified stream.  The data is read off the request in chunks and the progress is
        /// tracked here.
        /// </summary>
        /// <param name="pFileURL">URL of the file</param>
        /// <param name="pProgressCallback">
        /// A function that will be called periodically to download progress.
        /// </param>
        /// <param name="pProgressID">ID stored in the call to the progress callback if provided.</param>
        /// <param name="pStatusMessage">Status in a human readable format of what happened.</param>
        /// <param name="pContentType">Content type as reported by the protocol or adapter.</param>
        /// <param name="pOutStream">Output stream to write to.</param>
        /// <returns>True if the file was downloaded successfully otherwise false.</returns>
        public static bool DownloadFile(String pFileURL, DownloadFileProgress pProgressCallback,
            int pProgressID, out String pStatusMessage, out String pContentType, Stream pOutStream)
        {
            // Defaults to a 4096-byte buffer, a 3000 ms timeout and default credentials.
            return DownloadFile(pFileURL, pProgressCallback, pProgressID, out pStatusMessage, out pContentType, pOutStream, false, false, -1, 3000);
        }

        public static bool DownloadFile(String pFileURL, DownloadFileProgress pProgressCallback,
            int pProgressID, out String pStatusMessage, out String pContentType, Stream pOutStream, bool pUseLargeBuffer, bool pUseCustomBufferSize, int pCustomBufferSize, int pTimeout)
        {
            return DownloadFile(pFileURL, pProgressCallback, pProgressID, out pStatusMessage, out pContentType, pOutStream, pUseLargeBuffer, pUseCustomBufferSize, pCustomBufferSize, pTimeout, CredentialCache.DefaultCredentials, null, null, false);
        }

        public static bool DownloadFile(String pFileURL, DownloadFileProgress pProgressCallback,
            int pProgressID, out String pStatusMessage, out String pContentType, Stream pOutStream, bool pUseLargeBuffer, bool pUseCustomBufferSize, int pCustomBufferSize, int pTimeout, ICredentials pCredentials, CookieContainer pCookies, X509Certificate2Collection pCertCollection, bool pFormsHeader)
        {
            // pStatusMessage and pContentType are assigned first so they are always set, even on
            // the early false return for an empty URL, which leaves the message at
            // "DownloadSuccess".
            pContentType = "";

            float fLastReportMade = 0.0f;

            float fProgress = 0.0f;
            pStatusMessage = "DownloadSuccess";

            String fileURL = pFileURL;
            if (fileURL != null && fileURL.Length > 0)
            {
                WebResponse webResponse = null;
                Stream fileStream = null;

                // Seed the total content length with -1.  We'll use -1 to denote that no 
                //  total file size could be obtained.
                int totalContentLength = -1;

                try
                {
                    // TryReadURL sets the timeout, user agent, credentials and proxy.
                    if (false == TryReadURL(pFileURL, pTimeout, 3, false, null, out webResponse, out fileStream, pCredentials, pCookies, pCertCollection, pFormsHeader))
                    {

                        pStatusMessage = "Error Obtaining WebResponse and/or base Stream @ downloadFile().";
                        return false;
                    }

                    // ContentLength is -1 when the server gives no length. Lengths above
                    // int.MaxValue wrap when cast, which shows up as an unknown or wrong total.
                    totalContentLength = (int)webResponse.ContentLength;

                    // A response with no Content-Type is treated as a failure even when a body is
                    // present.
                    if (null == webResponse.ContentType)
                    {
                        pStatusMessage = "Error Obtaining ContentType Header @ downloadFile().";
                        return false;
                    }

                    pContentType = webResponse.ContentType;


#region Data Copy Loop

                    // Get size of data transfer buffer
                    int nBufferSize = 4096;
                    if (pUseCustomBufferSize && pCustomBufferSize > 0)
                    {
                        nBufferSize = pCustomBufferSize;
                    }
                    else if (pUseLargeBuffer)
                    {
                        nBufferSize = 102400;
                    }

                    // The counter starts at -1 so the first chunk is tick 0 and can be reported.
                    int iProgressReportTickCounter = -1;
                    int nBytesRead = -1;
                    int iBytesCopiedAsFloat = 0;

                    // data transfer buffer
                    byte[] bufCopy = new byte[nBufferSize];

                    // The final Read returns 0, so Write is called once with zero bytes, which
                    // writes nothing.
                    do
                    {
                        ++iProgressReportTickCounter;
                        nBytesRead = fileStream.Read(bufCopy, 0, nBufferSize);

                        // pOutStream belongs to the caller. It is flushed here but never closed.
                        pOutStream.Write(bufCopy, 0, nBytesRead);

                        // Despite the name, this is an int byte count. It overflows past 2 GB.
                        iBytesCopiedAsFloat += nBytesRead;

                        // progress event only every 8th iteration
                        if (0 == (iProgressReportTickCounter % 8))
                        {
                            // With no known length, fProgress stays at 0, so only the final 1.0
                            // report is made.
                            if (totalContentLength > 0)
                            {
                                // if we read more than originally expected, total becomes what we actually read
                                if (iBytesCopiedAsFloat > totalContentLength)
                                    totalContentLength = iBytesCopiedAsFloat;

                                // Calculate progress
                                fProgress = (float)iBytesCopiedAsFloat / (float)totalContentLength;
                            }

                            if (pProgressCallback != null)
                            {
                                // only report when the progress changed by at least one percent
                                float fDelta = (fProgress - fLastReportMade);

                                // A callback is made only after a rise of at least 0.01 (one
                                // percent) since the last report, so a fast download makes at most
                                // about 100 calls.
                                if (fDelta >= 0.01f)
                                {
                                    fLastReportMade = fProgress;
                                    pProgressCallback.Invoke(fProgress, pProgressID);
                                }
                            }
                        }

                    } while (nBytesRead != 0);


#endregion


                    // Report completion regardless of the reported content length.
                    if (pProgressCallback != null)
                    {
                        // The 1.0 report is always sent on success, even when the length was
                        // unknown or the last step was under one percent.
                        pProgressCallback.Invoke(1.0f, pProgressID);
                    }
                    pOutStream.Flush();

                    pStatusMessage = "Success";
                    return true;
                }
                catch (Exception ex)
                {
                    pStatusMessage = "Error Downloading File. @ downloadFile(). Exception: " + ex.Message;
                    return false;
                }
                finally
                {
                    // The response and stream from TryReadURL are closed here on every path,
                    // including the early returns.
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }

                    if (webResponse != null)
                    {
                        webResponse.Close();
                    }
                }
            }
            else
            {
                // A null or empty URL returns false with the success message still set.
                return false;
            }

        }

#endregion

#region URL/Email Utilities

        /// <summary>
        /// Determines if the passed in URL is in a valid format.  This does not check if the URL
        /// exists.  It just is checking for acceptable syntax for an URL.
        /// </summary>
        /// <param name="pUrl">URL to verify</param>
        /// <returns>True if the URL is valid</returns>
        public static bool IsUrl(string pUrl)
        {
            // Checks syntax only. A scheme is optional, so "example.com" matches, but only http
            // and https are accepted when one is given. Host labels allow a 2 to 6 letter TLD, and
            // a port may have 1 to 4 digits.
            if (string.IsNullOrEmpty(pUrl))
            {
                return false;
            }
            // Lazy creation without a lock. Concurrent first calls may each build a regex, and the
            // last one assigned is kept, which gives the same result.
            if (_URLReg == null)
            {
                _URLReg = new Regex(@"^(https?://)" //can start with http:// https://
                            + @"?(([0-9a-z_!~*'().&=+$%-]+: )?[0-9a-z_!~*'().&=+$%-]+@)?" //User name look for 0 or more patterns a of username:password@ to include
                            + @"(([0-9]{1,3}\.){3}[0-9]{1,3}" // IP addresses(IPv4) xxx.xxx.xxx.xxx allowed xxx has to be 1 - 3 digits in length and max of 255 or 999
                            + @"|" //matches either acceptable characters for an IP Address or a named IP Address
                            + @"([0-9a-z_!~*'()-]+\.)*" // domain name format for example www. that is at this point in the string
                            + @"([0-9a-z][0-9a-z-]{0,61})?[0-9a-z]\." //number of sub domains allowed is 1 or more (corp. | com. |co.uk(2 separate sub domains together) .. etc
                            + @"[a-z]{2,6})" //min of 2 and max of 6 for tlds' country codes 
                            + @"(:[0-9]{1,4})?" //ports :8080 etc.
                            + @"((/?)|" //indicates end of url
                            + @"(/[0-9a-zA-Z_!~*'().;?:@&=+$,%#-]+)+/?)$", RegexOptions.Compiled | RegexOptions.IgnoreCase); //rest of the url
            }



            // Check the url against the syntax of a url.
            return _URLReg.IsMatch(pUrl);
        }

        /// <summary>
        /// The scheme, host and port of an absolute address ("https://host:8080" of
        /// "https://host:8080/a/b?c"); an address that is not absolute is returned as it is.
        /// </summary>
        public static string GetBaseUrl(string pUrl)
        {
            Uri uri;
            if (Uri.TryCreate(pUrl, UriKind.Absolute, out uri))
            {
                return uri.GetLeftPart(UriPartial.Authority);
            }
            return pUrl;
        }

        /// <summary>       
        /// Determines whether [is an valid email] [the specified strIn].
        /// </summary>
        /// <param name="pEmail">The string email to check</param>
        /// <returns>
        /// TRUE if valid content of email
        /// FALSE if not
        /// </returns>
        public static bool IsEmail(string pEmail)
        {
            // The regex allows a trailing "?..." query after the domain. The length checks below
            // then apply to the local part (at most 64) and to the domain before any '?' (at most
            // 255).
            if (string.IsNullOrEmpty(pEmail))
            {
                return false;
            }

            if (_EmailReg == null)
            {
                _EmailReg = new Regex(@"^([0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*@(([0-9a-zA-Z][-\w]*)?[0-9a-zA-Z]\.)+[a-zA-Z]{2,9}?(\?.*)?)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }

            bool bMatchesRegex = _EmailReg.IsMatch(pEmail);

            if (bMatchesRegex)
            {
                // additional check due to SQL limitations in sub-recipients
                try
                {
                    // local part
                    string[] parts = pEmail.Split('@');
                    // Split gives at least two parts here because the regex required an '@'. The
                    // try still turns any surprise into false.
                    if (parts[0].Length > 64)
                    {
                        bMatchesRegex = false;
                    }
                    // domain part
                    string[] domain = parts[1].Split('?');
                    if (domain[0].Length > 255)
                    {
                        return false;
                    }
                }
                catch
                {
                    bMatchesRegex = false;
                }
            }

            return bMatchesRegex;
        }

        /// <summary>
        /// Url encodes a string.  Spaces are encoded as '+'.
        /// </summary>
        /// <param name="pUrl">Unescaped URL</param>
        /// <returns>Escaped URL</returns>
        public static string BBUrlEncode(string pUrl)
        {
            // In this mode only letters and digits pass through, a space becomes '+', and
            // everything else is percent-encoded as UTF-8. For example, "a b&c" becomes "a+b%26c".
            return BBUrlPathEncode(pUrl, false);
        }

        /// <summary>
        /// Escapes a URL so that the url does not have any reserved characters or 
        /// special characters that may not be supported.  Unicode characters are
        /// escaped as UTF-8.
        /// </summary>
        /// <param name="pUrl">Unencoded URL</param>
        /// <returns>URL Safe Encoded URL</returns>
        public static string BBUrlPathEncode(string pUrl)
        {
            // Path mode also keeps _-.!~*'(), and it encodes a space as %20.
            return BBUrlPathEncode(pUrl, true);
        }

        /// <summary>
        /// Escapes a URL so that the url does not have any reserved characters or 
        /// special characters that may not be supported.  Unicode characters are
        /// escaped as UTF-8.
        /// </summary>
        /// <param name="pUrl">Unencoded URL</param>
        /// <param name="pPathOnly">True to only encode the path of the url and not the request part</param>
        /// <returns>URL Safe Encoded URL</returns>
        private static string BBUrlPathEncode(string pUrl, bool pPathOnly)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(pUrl))
            {
                return pUrl;
            }

            string SafeCharacters = pPathOnly ?
              "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_-.!~*'()" :
              "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

            StringBuilder result = new StringBuilder();

            // loop over each character of the url.
            for (int charIndex = 0; charIndex < pUrl.Length; charIndex++)
            {
                char charToEncode = pUrl[charIndex];
                // if the character is a "safe" character then just add the character
                // to the end of the output without escaping it.
                if (SafeCharacters.IndexOf(charToEncode) > -1)
                {
                    result.Append(charToEncode);
                }
                // space is escaped as + but only in the request part of the URL
                else if (charToEncode == ' ' && !pPathOnly)
                {
                    result.Append('+');
                }
                // otherwise the character is one of the unsafe characters and so it
                // must be escaped.
                else
                {
                    // Works on UTF-16 code units. A surrogate pair is combined into one code
                    // point and uses the four-byte branch below. A lone surrogate half is encoded
                    // on its own as three bytes.
                    int encodeValue = (int)charToEncode;
                    if (char.IsSurrogatePair(pUrl, charIndex))
                    {
                        encodeValue = char.ConvertToUtf32(pUrl, charIndex);
                        charIndex++;
                    }
                    if (encodeValue < 0x80)
                    {
                        AppendHex(result, (byte)encodeValue);
                    }
                    else if ((encodeValue > 0x7f) && (encodeValue < 0x800))
                    {
                        // Two-byte UTF-8 form. For 'é' (0xE9): 0xE9>>6 = 3, ORed with 0xC0 gives
                        // 0xC3, and 0xE9&0x3F = 0x29, ORed with 0x80 gives 0xA9. The result is
                        // "%C3%A9".
                        AppendHex(result, (byte)((encodeValue >> 6) | 0xC0));
                        AppendHex(result, (byte)((encodeValue & 0x3F) | 0x80));
                    }
                    else if ((encodeValue > 0x7ff) && (encodeValue < 0x10000))
                    {
                        // Three-byte form. For '€' (0x20AC) the result is %E2%82%AC.
                        AppendHex(result, (byte)((encodeValue >> 12) | 0xE0));
                        AppendHex(result, (byte)(((encodeValue >> 6) & 0x3F) | 0x80));
                        AppendHex(result, (byte)((encodeValue & 0x3F) | 0x80));
                    }
                    else if (encodeValue > 0xffff)
                    {
                        AppendHex(result, (byte)((encodeValue >> 18) | 0xF0));
                        AppendHex(result, (byte)(((encodeValue >> 12) & 0x3F) | 0x80));
                        AppendHex(result, (byte)(((encodeValue >> 6) & 0x3F) | 0x80));
                        AppendHex(result, (byte)((encodeValue & 0x3F) | 0x80));
                    }
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Appends MIME UTF-8 encoded hex number to the end of the passed in StringBuilder
        /// with a leading %.
        /// </summary>
        /// <param name="pResult">StringBuilder to append to</param>
        /// <param name="pVal">Byte value to append</param>
        private static void AppendHex(StringBuilder pResult, byte pVal)
        {
            // Uppercase digits, so byte 0xA9 becomes "%A9".
            string HexRep = "0123456789ABCDEF";

            pResult.Append("%");
            pResult.Append(HexRep[pVal >> 4]);
            pResult.Append(HexRep[pVal & 0x0F]);
        }

        /// <summary>
        /// Unencodes a single escaped byte from a url that contains a % sequence.  This function
        /// should not need to be used externally.
        /// </summary>
        /// <param name="pUnEscapedUrl">Original url being decoded</param>
        /// <param name="pIndex">
        /// Index into the url, this index will be adjusted to the size of the % escape sequence 
        /// removed.  This means that a complete escape sequence has a length of 3.
        /// </param>
        /// <param name="pResult">
        /// The decoded byte value
        /// </param>
        /// <returns>True if a valid escape sequence was read</returns>
        private static bool TryUnEscapeChar(string pUnEscapedUrl, ref int pIndex, out int pResult)
        {
            // Needs three characters from pIndex: '%' and two hex digits, in either case. pIndex
            // advances as characters are read, even on failure, so callers reset it themselves.
            pResult = 0;

            // How many characters are left in the input string.
            int iLength = pUnEscapedUrl.Length;

            // Make sure that the character we're about to look at is candidate for having legit value.
            if (pIndex > (iLength - 3)) return false;

            // if the leading character is not a %, this is no escape sequence
            if (pUnEscapedUrl[pIndex++] != '%') return false;

            char[] cDecode = { char.ToLower(pUnEscapedUrl[pIndex++]), char.ToLower(pUnEscapedUrl[pIndex++]) };


            // Get offsets where the legit characters occur.
            int iLow = ("0123456789abcdef").IndexOf(cDecode[0]);
            if (iLow == -1) return false;

            // For "%4A", the first digit gives 4 and the second gives 10, so the result is
            // (4<<4)+10 = 74.
            int iHigh = ("0123456789abcdef").IndexOf(cDecode[1]);
            if (iHigh == -1) return false;



            // The first hex digit is the high nibble.
            pResult = (iLow << 4) + iHigh;

            return true;
        }

        /// <summary>
        /// Unescapes a url removing the %XX escape sequences and decodes any UTF-8 escapes in the string.
        /// </summary>
        /// <param name="pUrl">URL to unescape</param>
        /// <returns>Unescaped URL name</returns>
        public static String BBUrlDecode(this string pUrl)
        {
            return BBUrlDecode(pUrl, false);
        }

        /// <summary>
        /// With pPlusSignOk false, '+' becomes a space, matching BBUrlEncode. Pass true for path
        /// text, where '+' is literal.
        /// </summary>
        public static String BBUrlDecode(string pUrl, bool pPlusSignOk)
        {
            if (string.IsNullOrEmpty(pUrl))
            {
                return pUrl;
            }

            StringBuilder result = new StringBuilder();
            int i, len;
            // i is advanced either by TryUnEscapeChar or by hand in each branch. Every path moves
            // it forward, so the loop ends.
            for (i = 0, len = pUrl.Length; i < len; )
            {
                char cCurrent = pUrl[i];

                int iCurr = i;

                if (cCurrent == '%')
                {
                    int iTemp0;
                    if (!TryUnEscapeChar(pUrl, ref i, out iTemp0))
                    {
                        // A malformed escape keeps the '%' as plain text and rescans from the next
                        // character. For example, "%zz" stays "%zz".
                        i = iCurr + 1;
                        result.Append('%');
                        continue;
                    }

                    int nExpectedReplacementChars = 0;
                    if (iTemp0 < 128)
                    {
                        // Single-byte escapes under 0x80 map straight to that character. For
                        // example, "%26" gives '&'.
                        result.Append((Char)iTemp0);
                        continue;
                    }
                    else if (iTemp0 < 192)
                    {
                        // A lone continuation byte (0x80 to 0xBF) cannot start a sequence and
                        // gives one replacement character.
                        nExpectedReplacementChars = 1;
                    }
                    else
                    {
                        int iTemp1;
                        if (!TryUnEscapeChar(pUrl, ref i, out iTemp1))
                        {
                            i = iCurr + 1;
                            result.Append('%');
                            continue;
                        }

                        if ((iTemp0 > 191) && (iTemp0 < 224))
                        {
                            if ((iTemp1 > 127) && (iTemp1 < 192))
                            {
                                // For "%C3%A9": ((0xC3&0x1F)<<6)|(0xA9&0x3F) = (3<<6)|0x29 = 0xE9,
                                // which is 'é'.
                                result.Append((Char)(((iTemp0 & 0x1f) << 6) | (iTemp1 & 0x3f)));
                            }
                            else
                            {
                                nExpectedReplacementChars = 2;
                            }
                        }
                        else
                        {
                            int iTemp2;
                            if (!TryUnEscapeChar(pUrl, ref i, out iTemp2))
                            {
                                i = iCurr + 1;
                                result.Append('%');
                                continue;
                            }

                            if ((iTemp0 > 223) && (iTemp0 < 240))
                            {
                                if ((iTemp1 > 127) && (iTemp1 < 192))
                                {
                                    if ((iTemp2 > 127) && (iTemp2 < 192))
                                    {
                                        // Three-byte sequence. For example, "%E2%82%AC" gives
                                        // 0x20AC.
                                        result.Append((Char)((((iTemp0 & 0x0f) << 12) | ((iTemp1 & 0x3F) << 6)) | (iTemp2 & 0x3F)));
                                    }
                                    else
                                    {
                                        nExpectedReplacementChars = 3;
                                    }
                                }
                                else
                                {
                                    nExpectedReplacementChars = 3;
                                }
                            }
                            else
                            {
                                int iTemp3;
                                if (!TryUnEscapeChar(pUrl, ref i, out iTemp3))
                                {
                                    i = iCurr + 1;
                                    result.Append('%');
                                    continue;
                                }

                                if (iTemp0 > 239)
                                {
                                    if ((iTemp1 > 127) && (iTemp1 < 192))
                                    {
                                        if ((iTemp2 > 127) && (iTemp2 < 192))
                                        {
                                            if ((iTemp3 > 127) && (iTemp3 < 192))
                                            {
                                                // A value above 0xFFFF is appended as a surrogate pair. Values above
                                                // 0x10FFFF get replacement characters.
                                                int iCodePoint = (((((iTemp0 & 0x7) << 18) | ((iTemp1 & 0x3f) << 12)) | ((iTemp2 & 0x3f) << 6)) | (iTemp3 & 0x3f));
                                                if (iCodePoint <= 0xFFFF)
                                                {
                                                    result.Append((Char)iCodePoint);
                                                }
                                                else if (iCodePoint <= 0x10FFFF)
                                                {
                                                    result.Append(char.ConvertFromUtf32(iCodePoint));
                                                }
                                                else
                                                {
                                                    nExpectedReplacementChars = 4;
                                                }

                                            }
                                            else
                                            {
                                                nExpectedReplacementChars = 4;
                                            }

                                        }
                                        else
                                        {
                                            nExpectedReplacementChars = 4;
                                        }
                                    }
                                    else
                                    {
                                        nExpectedReplacementChars = 4;
                                    }

                                }
                                else
                                {
                                    nExpectedReplacementChars = 4;

                                }
                            }
                        }
                    }



                    // Each byte of an invalid sequence gets a replacement character.
                    for (int p = 0; p < nExpectedReplacementChars; ++p)
                    {
                        // U+FFFD is the Unicode replacement character. The bytes already consumed
                        // are not re-read.
                        result.Append('\uFFFD');
                    }

                }
                else if (cCurrent == '+' && !pPlusSignOk)
                {
                    result.Append(' ');
                    i++;
                }
                else
                {
                    result.Append(cCurrent);
                    i++;
                }
            }

            return result.ToString();
        }

#endregion

#region Get UNC Path

        /// <summary>
        /// Gets the UNC path of the original file name
        /// </summary>
        /// <param name="pOriginalPath">original path to resolve</param>
        /// <returns>path to file with UNC path if possible</returns>
        public static String GetUNCPath(String pOriginalPath)
        {
            // build string buffer to receive UNC path
            StringBuilder sb = new StringBuilder(512);
            int capacity = sb.Capacity;

            // Only paths such as "Z:\..." with a drive letter and colon are looked up. Anything
            // else, including UNC paths, is returned unchanged. A null path throws here.
            if ((pOriginalPath.Length > 2) && pOriginalPath[1] == ':')
            {
                char ch = pOriginalPath[0];

                // only attempt to resolve UNC path for local paths
                if (((ch >= 'a') && (ch <= 'z')) || ((ch >= 'A') && (ch <= 'Z')))
                {
                    // get UNC path for file
                    int result = Mirilix.Utilities.Interop.Mpr.WNetGetConnection(pOriginalPath.Substring(0, 2), sb, ref capacity);

                    // if file has UNC path, then build new file path
                    if (result == 0)
                    {
                        DirectoryInfo tempFileInfo = new DirectoryInfo(pOriginalPath);
                        // Removes the root. For "Z:\docs\a.pdf" mapped to "\\server\share", this
                        // leaves "docs\a.pdf", and the result is "\\server\share\docs\a.pdf".
                        String sTempRelPath = System.IO.Path.GetFullPath(pOriginalPath).Substring(System.IO.Path.GetPathRoot(pOriginalPath).Length);

                        // combine UNC path and file path
                        return System.IO.Path.Combine(sb.ToString().TrimEnd(), sTempRelPath);
                    }
                }
            }

            // otherwise, just return the original path
            return pOriginalPath;
        }

#endregion

#region User Agent Strings

        /// <summary>
        /// Gets the full .NET CLR user agent string needed to talk to the web servers.
        /// </summary>
        /// <param name="pForWebService">Set to TRUE if this is used in a web service request.</param>
        /// <returns>User Agent</returns>
        public static String GetUserAgentString(bool pForWebService)
        {
            // Reader mode is taken from the machine-wide registry Mode value being 98. A missing
            // key or value, or a read error, means not reader mode.
            bool bReader = false;
            // Check the registry to see if we are in reader mode.
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix\" +  Mirilix.Utilities.Brand.BrandManager.RegistryVendorNameScrubbed))
                {
                    if (key != null)
                    {
                        // The default of 0 covers a missing value. A value of a non-integer type
                        // throws and is swallowed below.
                        int nMod = (int)key.GetValue("Mode", 0);

                        bReader = (nMod == 98);

                        key.Close();
                    }
                }
            }
            catch { }

            return GetUserAgentString(bReader, pForWebService);
        }

        /// <summary>
        /// Gets the full .NET CLR user agent string needed to talk to the web servers.
        /// </summary>
        /// <param name="pReader">Set to TRUE if this is Reader</param>
        /// <param name="pForWebService">Set to TRUE if this is used in a web service request.</param>
        /// <returns>User Agent</returns>
        public static String GetUserAgentString(bool pReader, bool pForWebService)
        {
            StringBuilder userAgent = new StringBuilder();

            // First part of the user agent string (e.g.: Revu-PC/11.5)

            String prodName = (pReader ? Mirilix.Utilities.Brand.BrandManager.ProductNameShortReader : Mirilix.Utilities.Brand.BrandManager.ProductNameShort) as String;
            // Removes "for PC" and turns the remaining spaces into hyphens, so a product name
            // becomes a single token before the "/major.minor" version.
            prodName = prodName.Replace("for PC", String.Empty);
            prodName = prodName.Replace(' ', '-');

            userAgent.Append(prodName);

            userAgent.Append('/');
            userAgent.Append(Mirilix.Utilities.Brand.BrandManager.VersionConstantMajor);
            userAgent.Append('.');
            userAgent.Append(Mirilix.Utilities.Brand.BrandManager.VersionConstantMinor);

            // Web service requests append the runtime version, for example " (Compatible with .NET
            // CLR 4.0.30319.42000)".
            if (pForWebService)
            {
                userAgent.Append(" (Compatible with .NET CLR ");
                userAgent.Append(Environment.Version);
                userAgent.Append(")");
            }

            return userAgent.ToString();
        }

#endregion
    }
}
