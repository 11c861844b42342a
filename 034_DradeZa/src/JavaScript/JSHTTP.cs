/*
 * Gives scripts a request method that checks privileges first and then reads its named options.
 * These give a verb, a URL, optional header pairs and an optional request body. It passes them to
 * WinJSHTTPProviderBase.Request. The body comes from a script object whose read method is called
 * until it returns an empty string, and each result is read as pairs of hexadecimal digits. The
 * provider's completion delegate turns the response stream, the URL and any HTTPException into
 * script values. It then calls the handler object's response function with them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using DradeZa.Dependencies;
using DradeZa.Showroom;

namespace DradeZa.JavaScript
{
    public class JSHTTP : JSObject
    {
        /// <summary>
        /// Context given at construction and used only for the privilege check at the start of each
        /// request.
        /// </summary>
        private AJavaScriptContext m_oContext;

        internal JSHTTP(AJavaScriptContext pContext)
        {
            m_oContext = pContext;
        }
        #region Overrides

        protected override string ClassName
        {
            get { return "HTTP"; }
        }
        protected override bool BuildMethods()
        {
            BuildMethod(new JSObject.JSNativeOld(Request), "request", 2);
            BuildMethodsFinalizer();
            return true;
        }

        /// <summary>
        /// Each failure before the provider call goes through ThrowError and is returned as the
        /// result, so nothing is sent when any option is missing or of the wrong type.
        /// </summary>
        private bool Request(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            IntPtr val;
            // Arguments are matched to these six option names, and the code below reads them from
            // the dictionary by name. Only cVerb and cURL are required.
            var oOptions = ProcessOptionalParameters(cx, argc, argv, new[]{
                        "cVerb", "cURL", "aHeaders", "oRequest", "oHandler", "oAuthenticate"});

            // The check runs before any option is read, so a caller without privileges gets
            // NotAllowedError even when the arguments are also wrong.
            if (!m_oContext.HasPrivileges(false, false))
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
            }

            // Verb
            if (!oOptions.TryGetValue("cVerb", out val))
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
            }
            if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_STRING(val))
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
            }
            IntPtr pJSStr = Mirilix.JavaScript.JavaScriptEngine.JS_ValueToString(cx, val);
            string verb = Mirilix.JavaScript.JavaScriptEngine.JS_GetStringBytes(cx, pJSStr);
            // The comparison is exact and case-sensitive: "GET" is accepted, but "get" is rejected
            // with NotSupportedError.
            if (!verb.Equals("GET") && !verb.Equals("POST") && !verb.Equals("PUT") &&
                !verb.Equals("DELETE") && !verb.Equals("OPTIONS") && !verb.Equals("HEAD"))
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotSupportedError);
            }

            //  URL
            if (!oOptions.TryGetValue("cURL", out val))
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
            }
            if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_STRING(val))
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
            }
            pJSStr = Mirilix.JavaScript.JavaScriptEngine.JS_ValueToString(cx, val);
            // The URL is only checked to be a string here and is passed on as it is.
            string url = Mirilix.JavaScript.JavaScriptEngine.JS_GetStringBytes(cx, pJSStr);

            // Headers
            List<Tuple<string, string>> headers = null;
            // headers stays null when aHeaders is absent, and becomes an empty list for an empty
            // array. The provider can therefore tell these two cases apart.
            if (oOptions.TryGetValue("aHeaders", out val))
            {
                headers = new List<Tuple<string, string>>();
                if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_OBJECT(val))
                {
                    return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                }
                IntPtr pObj = Mirilix.JavaScript.JavaScriptEngine.JSVAL_TO_OBJECT(val);
                if (!Mirilix.JavaScript.JavaScriptEngine.JS_IsArrayObject(cx, pObj))
                {
                    return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                }
                uint length = 0;
                Mirilix.JavaScript.JavaScriptEngine.JS_GetArrayLength(cx, pObj, ref length);
                // Each element must be an object with string name and value properties, for
                // example {name: "Accept", value: "text/plain"}. A null, undefined or non-string
                // property raises TypeError.
                for (int i = 0; i < length; i++)
                {
                    val = IntPtr.Zero;
                    if (!Mirilix.JavaScript.JavaScriptEngine.JS_GetElement(cx, pObj, i, ref val))
                    {
                        // A failed element read returns false without a new error, leaving
                        // whatever the engine reported.
                        return false;
                    }
                    if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_OBJECT(val))
                    {
                        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                    }
                    IntPtr header = Mirilix.JavaScript.JavaScriptEngine.JSVAL_TO_OBJECT(val);
                    string name = null;
                    Mirilix.JavaScript.JavaScriptEngine.JS_LookupUCProperty(cx, header, "name", ref val);
                    if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_NULL(val) &&
                        !Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_VOID(val) &&
                        Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_STRING(val))
                    {
                        IntPtr sVal = Mirilix.JavaScript.JavaScriptEngine.JSVAL_TO_STRING(val);
                        name = Mirilix.JavaScript.JavaScriptEngine.JS_GetStringBytes(cx, sVal);
                    } else {
                        // The error is raised and the call fails, so no header with a null name
                        // is added.
                        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                    }
                    string host = null;
                    Mirilix.JavaScript.JavaScriptEngine.JS_LookupUCProperty(cx, header, "value", ref val);
                    if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_NULL(val) &&
                        !Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_VOID(val) &&
                        Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_STRING(val))
                    {
                        IntPtr sVal = Mirilix.JavaScript.JavaScriptEngine.JSVAL_TO_STRING(val);
                        host = Mirilix.JavaScript.JavaScriptEngine.JS_GetStringBytes(cx, sVal);
                    } else {
                        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                    }
                    // Pairs are kept in array order, and the variable host holds the header's
                    // value property.
                    headers.Add(new Tuple<string, string>(name, host));
                }
            }

            // request
            byte[] request = null;
            // oRequest must be an object with a read method. It is called again and again with the
            // argument 1024, and each return value is converted to a string.
            if (oOptions.TryGetValue("oRequest", out val))
            {               
                if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_OBJECT(val))
                {
                    return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                }
                IntPtr pObj = Mirilix.JavaScript.JavaScriptEngine.JSVAL_TO_OBJECT(val);
                MemoryStream str = new MemoryStream();
                while (true)
                {
                    // A fresh slot for the return value is allocated on each pass, and the finally
                    // block frees it on break and on the TypeError return too.
                    IntPtr valueRes = Marshal.AllocHGlobal(IntPtr.Size);
                    try
                    {
                        IntPtr aa = Mirilix.JavaScript.JavaScriptEngine.INT_TO_JSVAL(1024);
                        if (Mirilix.JavaScript.JavaScriptEngine.JS_CallFunctionName(cx, pObj, "read", 1, aa, valueRes))
                        {
                            string sVal = null;
                            IntPtr lString = Mirilix.JavaScript.JavaScriptEngine.JS_ValueToString(cx, valueRes);
                            sVal = Mirilix.JavaScript.JavaScriptEngine.JS_GetStringBytes(cx, lString);
                            // An empty or null string ends the loop. A read object that never
                            // returns an empty string keeps this loop running.
                            if (string.IsNullOrEmpty(sVal)) {
                                break;
                            }
                            // Two characters make one byte, for example "0aFF" gives the bytes
                            // 0x0A and 0xFF.
                            for (int i = 0; i < sVal.Length; i += 2) {
                                byte b = Convert.ToByte(sVal.Substring(i, 2), 16);
                                str.WriteByte(b);
                            }
                        } else {
                            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(valueRes);
                    }
                }
                // If the first read returns an empty string, request is an empty array. It stays
                // null only when oRequest is absent.
                request = str.ToArray();
            }

            // handler
            IntPtr handlerPtr = IntPtr.Zero;
            if (oOptions.TryGetValue("oHandler", out val))
            {               
                if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_OBJECT(val))
                {
                    return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                }
                // Only the object pointer is kept; its response property is looked up later,
                // inside the completion delegate.
                handlerPtr = Mirilix.JavaScript.JavaScriptEngine.JSVAL_TO_OBJECT(val);
            }

            // Captured by the delegate; if the delegate has not run when the method returns, the
            // result is true.
            bool retVal = true;
            // The delegate builds the handler's arguments in a fixed order: the response stream or
            // null, then the URL or null, then an exception object only when there is one. The
            // handler therefore gets two or three arguments.
            WinJSHTTPProviderBase.Request(verb, url, headers, request, delegate(Stream pRequest, string pURL, HTTPException pException, 
                List<Tuple<string, string>> pHeaders)
            {
                if (handlerPtr != IntPtr.Zero)
                {
                    // construct arguments
                    List<IntPtr> args = new List<IntPtr>();

                    // request: stream
                    IntPtr streamPtr;
                    if (pRequest != null)
                    {
                        // The response stream is wrapped in a new JSReadStream, so the handler
                        // reads the body through that script object.
                        JSReadStream stream = new JSReadStream(pRequest);
                        streamPtr = Mirilix.JavaScript.JavaScriptEngine.OBJECT_TO_JSVAL(stream.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero));
                    }
                    else
                    {
                        streamPtr = Mirilix.JavaScript.JavaScriptEngine.JSVAL_NULL;
                    }
                    args.Add(streamPtr);

                    // URL
                    IntPtr urlPtr;
                    if (pURL != null)
                    {
                        urlPtr = Mirilix.JavaScript.JavaScriptEngine.STRING_TO_JSVAL(Mirilix.JavaScript.JavaScriptEngine.JS_NewUCStringCopyZ(cx, pURL));
                    }
                    else
                    {
                        urlPtr = Mirilix.JavaScript.JavaScriptEngine.JSVAL_NULL;
                    }
                    args.Add(urlPtr);

                    // Exception
                    if (pException != null)
                    {
                        // A plain object with an error property holding pException.Error and a msg
                        // property holding the message.
                        IntPtr exceptionObject = Mirilix.JavaScript.JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                        IntPtr exceptionVal = Mirilix.JavaScript.JavaScriptEngine.OBJECT_TO_JSVAL(exceptionObject);
                        Mirilix.JavaScript.JavaScriptEngine.JS_SetUCProperty(cx, exceptionObject, "error", Mirilix.JavaScript.JavaScriptEngine.INT_TO_JSVAL(pException.Error));
                        IntPtr msgString = Mirilix.JavaScript.JavaScriptEngine.JS_NewUCStringCopyZ(cx, pException.Message);
                        Mirilix.JavaScript.JavaScriptEngine.JS_SetUCProperty(cx, exceptionObject, "msg", Mirilix.JavaScript.JavaScriptEngine.STRING_TO_JSVAL(msgString));
                        args.Add(exceptionVal);
                    }

                    // handler callback function "response" property
                    val = IntPtr.Zero;
                    Mirilix.JavaScript.JavaScriptEngine.JS_GetUCProperty(cx, handlerPtr, "response", ref val);
                    // The call is made only when response is an object. A missing or null response
                    // means the result goes unhandled, and retVal keeps its value.
                    if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_NULL(val) &&
                        !Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_VOID(val) && 
                        Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_OBJECT(val))
                    {
                        IntPtr arr = Mirilix.JavaScript.JavaScriptEngine.MarshalJSValArray(args.ToArray());
                        IntPtr ret = Marshal.AllocHGlobal(IntPtr.Size);
                        // The handler object is used as this, and the function's success becomes
                        // the value that Request returns. The return value and the argument array
                        // are freed straight after.
                        retVal = Mirilix.JavaScript.JavaScriptEngine.JS_CallFunctionValue(cx, handlerPtr, val, args.Count, arr, ret);
                        Marshal.FreeHGlobal(ret);
                        Marshal.FreeHGlobal(arr);
                    }
                }
            });
            return retVal;
        }
        #endregion Overrides
    }
}
