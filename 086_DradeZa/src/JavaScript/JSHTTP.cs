/*
 * Lets scripts issue HTTP requests. The ScriptObject overload unpacks a request descriptor into
 * the typed overload. That overload checks privileges, turns the headers and body into plain .NET
 * values and hands them to WinJSHTTPProviderBase.Request. When the provider calls back, the
 * response stream, URL, error and response headers become script values for the handler's response
 * function.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mirilix.JavaScript;
using DradeZa.Dependencies;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    public class JSHTTP
    {
        private AJavaScriptContext m_oContext;

        internal JSHTTP(AJavaScriptContext pContext)
        {
            m_oContext = pContext;
        }

        public void request(ScriptObject requestObject)
        {
            // cVerb and cURL are cast straight to string, while the other four properties are
            // optional and come through as null when absent, matching the typed overload's
            // defaults.
            this.request((string)requestObject.GetProperty("cVerb"), (string)requestObject.GetProperty("cURL"), 
                    requestObject.GetOptional<IList<object>>("aHeaders"),
                    requestObject.GetOptional<JSReadStream>("oRequest"),
                    requestObject.GetOptional<ScriptObject>("oHandler"),
                    requestObject.GetOptional<object>("oAuthenticate"));
        }

        public void request(string verb, string url, IList<object> headers = null, JSReadStream requestBody = null, ScriptObject handler = null, object Authenticate = null)
        {
            // The check runs before anything is read or sent, so an unprivileged caller gets
            // notPrivileged and no request is made.
            if (!m_oContext.HasPrivileges(false, false))
            {
                throw new JSError(JSErrorEnum.notPrivileged);
            }

            List<Tuple<string, string>> headerlist = null;
            // The whole request body is read into memory up front; without a stream the body stays
            // null.
            byte[] body = requestBody?.GetBytes();

            if (headers != null)
            {
                // Entries that are not script objects are dropped, and each kept entry supplies
                // its name and value properties, cast to string.
                headerlist = headers.OfType<ScriptObject>().Select(header => new Tuple<string, string>((string)header["name"], (string)header["value"])).ToList();
            }

            WinJSHTTPProviderBase.Request(verb, url, headerlist, body, (Stream pResponse, string pURL, HTTPException pException, List<Tuple<string, string>> pHeaders) =>
            {
                // Without a handler, or without a response function on it, the response is not
                // delivered to the script.
                if (handler != null)
                {
                    var onResponse = handler["response"] as ScriptObject;
                    if (onResponse != null)
                    {
                        ScriptObject headerList = null;
                        if (pHeaders != null)
                        {
                            var scriptEngine = onResponse.Engine;
                            // Headers are rebuilt as a script array of {name, value} objects in
                            // the handler's own engine; if the provider gives no headers, the
                            // argument stays null.
                            headerList = scriptEngine.Evaluate("([])") as ScriptObject;

                            var push = headerList.GetProperty("push") as ScriptObject;
                            foreach (var header in pHeaders)
                            {
                                var jsHeader = scriptEngine.Evaluate("({})") as ScriptObject;
                                jsHeader["name"] = header.Item1;
                                jsHeader["value"] = header.Item2;
                                push.InvokeAsFunction(jsHeader);
                            }
                        }

                        onResponse.InvokeAsFunction(new JSReadStream(pResponse), pURL, pException == null ? null : CreateErrorObject(onResponse.Engine, pException), headerList);
                    }
                }
            });
        }

        private static object CreateErrorObject(ScriptEngine scriptEngine, HTTPException pException)
        {
            // Produces {error: <code>, msg: <message>}, where the code is the exception's Error
            // value rendered by ToString.
            var jsError = scriptEngine.Evaluate("({error: " + pException.Error.ToString() + "})") as ScriptObject;
            jsError["msg"] = pException.Message;
            return jsError;
        }
    }
}
