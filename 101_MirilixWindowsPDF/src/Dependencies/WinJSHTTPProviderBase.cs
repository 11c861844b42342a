/*
 * Performs a blocking HTTP request with HttpWebRequest and passes the outcome to one handler
 * callback: the body in a memory stream, the final response URI, an HTTPException for failures and
 * the response headers. Body-upload errors, transport errors and non-200 statuses each end in a
 * handler call that carries an error.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;

using DradeZa.Dependencies;
using DradeZa.Util;
using DradeZa.JavaScript;
using HTTPHandler = DradeZa.JavaScript.HTTPHandler;
using Mirilix.Utilities;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.PDF.Dependencies
{
	public class WinJSHTTPProviderBase : IJSHTTPProvider
	{
		public void Request(string pVerb, string pURL, List<Tuple<string, string>> pHeaders, byte[] pRequest, HTTPHandler pHandler)
		{
			var uri = new Uri(pURL);
			var request = HttpWebRequest.CreateHttp(uri);
			request.Method = pVerb;

			if (pHeaders != null)
			{
				foreach (var h in pHeaders)
					switch (h.Item1.ToLower())
					{
						case "content-type":
							// There is always a way to mess up even the Framework authors
							// Ignore the request for this since you must use the .Item and fulfull setter
							// https://msdn.microsoft.com/en-us/library/system.net.httpwebrequest.addrange(v=vs.110).aspx#Anchor_23
							request.ContentType = h.Item2;
							break;
						case "accept":
							request.Accept = h.Item2;
							break;
						case "user-agent":
							request.UserAgent = h.Item2;
							break;
						case "referer":
							request.Referer = h.Item2;
							break;
						case "expect":
							request.Expect = h.Item2;
							break;
						case "host":
							request.Host = h.Item2;
							break;
						default:
							request.Headers.Add(h.Item1, h.Item2);
							break;
					}
			}


			if (pRequest != null)
				try
				{
					var stream = request.GetRequestStream();
					try
					{
						stream.Write(pRequest, 0, pRequest.Length);
					}
					finally
					{
						stream.Close();
					}
				}
				catch (WebException we)
				{
					var status = (int)we.Status;
					switch (status)
					{
						// A name resolution failure is reported as status -6; other transport
						// statuses pass through as their WebExceptionStatus number.
						case (int)WebExceptionStatus.NameResolutionFailure:
							status = -6;
							break;
					}
					// A failed body upload ends the call here with an empty stream and no URI or
					// headers.
					pHandler(new MemoryStream(), null, new HTTPException(status, null), null);
					return;
				}

			MemoryStream ms = null;
			HTTPException ex = null;
			List<Tuple<string, string>> headers = null;
			HttpWebResponse resp = null;
			try
			{
				resp = request.GetResponse() as HttpWebResponse;
				var respStream = resp.GetResponseStream();
				int read = -1;
				byte[] buffer = new byte[4096];
				ms = new MemoryStream();
				// Copies the body in 4096-byte chunks until Read returns 0, then rewinds so that
				// the handler reads from the start.
				do
				{
					read = respStream.Read(buffer, 0, 4096);
					ms.Write(buffer, 0, read);
				}
				while (read != 0);
				ms.Position = 0;
			}
			catch (WebException webe)
			{
				// An HTTP error status arrives as a WebException that carries the response; its
				// status and headers are still reported below, while the body stream stays null.
				resp = webe.Response as HttpWebResponse;
				if (resp == null)
				{
					var status = (int)webe.Status;
					if (status == (int)WebExceptionStatus.NameResolutionFailure)
						status = -6;
					ex = new HTTPException(status, null);
				}
			}

			string uristr = null;
			if (resp != null)
			{
				uristr = resp.ResponseUri.ToString();

				// Any status other than 200, other 2xx codes included, becomes an HTTPException
				// with the server's code and description.
				if (resp.StatusCode != HttpStatusCode.OK)
					ex = new HTTPException((int)resp.StatusCode, resp.StatusDescription);

				headers = new List<Tuple<string, string>>();
				foreach (var key in resp.Headers.AllKeys)
					headers.Add(new Tuple<string, string>(key, resp.Headers[key]));
				resp.Close();
			}

			pHandler(ms, uristr, ex, headers);
		}
	}
}
