using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DradeZa.Dependencies;
using DradeZa.JavaScript.Library;
using Microsoft.ClearScript;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// The per-document script context of the ClearScript generation (086's JSDoc, JSApp, JSField,
    /// JSEvent, JSNode... are ClearScript host objects and call these members), over 028's V8
    /// JavaScriptEngine: the script objects are registered on the engine's global (the document
    /// through RegisterDocument, the others through call-site logging proxies), one event object is
    /// on the global while a script runs, timers run their scripts as Doc_Exec events, and the trust
    /// walk reads the call stack that the proxies record before each host call.
    /// </summary>
    public abstract class AJavaScriptContext
    {
        #region Private Fields
        private static readonly object s_oSyncRoot = new object();

        private JavaScriptEngine m_oEngine;
        private readonly Document m_oDoc;
        private bool m_bPrepareToDie;
        private JSDoc m_oJSDoc;
        private JSUtil m_oJSUtil;
        private JSGlobal m_oJSGlobal;
        private JSIdentity m_oJSIdentity;
        private JSCollab m_oJSCollab;
        private JSApp m_oJSApp;
        private JSConsole m_oJSConsole;
        private JSNet m_oJSNet;
        private readonly Stack<JSEvent> m_oEventStack = new Stack<JSEvent>();
        private JSEvent m_oCurrentEvent;
        private bool m_oDisclosed;
        private JS_XFA_Manager jsMgr;
        private IEnumerable<ScriptObject> m_oDocMembers;
        private readonly Dictionary<JSTimeOut, Mirilix.Core.Utilities.ISynchronousTimer> m_oIntervals = new Dictionary<JSTimeOut, Mirilix.Core.Utilities.ISynchronousTimer>();
        private readonly HashSet<int> m_oTrustedFunctions = new HashSet<int>();
        private readonly HashSet<int> m_oTrustPropagatorFunctions = new HashSet<int>();
        private readonly Dictionary<int, bool> m_oPrivilegeTracker = new Dictionary<int, bool>();
        private readonly Dictionary<AJavaScriptContext, JavaScriptEvent> m_oDynamicContexts = new Dictionary<AJavaScriptContext, JavaScriptEvent>();
        #endregion Private Fields

        /// <summary>
        /// Engine setup runs through the thread monitor so it happens on the single script thread;
        /// a false result from Init turns into an exception here.
        /// </summary>
        protected AJavaScriptContext(Document pDoc, int pTimeOut = -1)
        {
            m_oDoc = pDoc;
            if (!JavaScriptContextThreadMonitor.CommandExec(Init, pTimeOut))
            {
                throw new Exception("Failed to construct JavaScript Engine");
            }
        }

        public static event HandlerString OnError;

        public JSDoc JSDoc => m_oJSDoc;

        public JSCollab JSCollab => m_oJSCollab;

        public JSConsole Console => m_oJSConsole;

        internal JSEvent CurrentEvent => m_oCurrentEvent;

        public bool Disclosed
        {
            get { return m_oDisclosed; }
            set { m_oDisclosed = value; }
        }

        /// <summary>
        /// Reads and writes the current event, so it must only be used while a script is running.
        /// </summary>
        public bool RefreshDisplay
        {
            get { return m_oCurrentEvent.RefreshDisplay; }
            set { m_oCurrentEvent.RefreshDisplay = value; }
        }

        public bool RefreshDocument
        {
            get { return m_oCurrentEvent.RefreshDocument; }
            set { m_oCurrentEvent.RefreshDocument = value; }
        }

        public JavaScriptEngine GetEngine() => m_oEngine;

        #region Privileges

        public bool HasPrivileges()
        {
            return m_oCurrentEvent.HasPrivileges();
        }

        public bool HasPrivileges(bool pAllowOpen, bool pAppBatchConsoleOnly = false)
        {
            return m_oCurrentEvent.HasPrivileges(pAllowOpen, pAppBatchConsoleOnly);
        }

        /// <summary>
        /// Trusted functions end the trust walk in IsTrusted with success.
        /// </summary>
        internal ScriptObject TrustFunction(ScriptObject pFunc)
        {
            int? hash = FunctionHash(pFunc);
            if (hash.HasValue) m_oTrustedFunctions.Add(hash.Value);
            return pFunc;
        }

        /// <summary>
        /// Propagator functions let the trust walk continue to the next caller instead of
        /// stopping with false.
        /// </summary>
        internal ScriptObject TrustPropagatorFunction(ScriptObject pFunc)
        {
            int? hash = FunctionHash(pFunc);
            if (hash.HasValue) m_oTrustPropagatorFunctions.Add(hash.Value);
            return pFunc;
        }

        internal void RaisePrivileges()
        {
            int? hash = FunctionHash(GetCallerFunction());
            if (hash.HasValue) m_oPrivilegeTracker[hash.Value] = true;
        }

        internal void LowerPrivileges()
        {
            int? hash = FunctionHash(GetCallerFunction());
            if (hash.HasValue) m_oPrivilegeTracker[hash.Value] = false;
        }

        /// <summary>
        /// The proxies record the call stack (innermost first) before each host call; element 0 is
        /// the proxy's own wrapper of the host method, so the script function that made the call is
        /// element 1.
        /// </summary>
        private object GetCallerFunction()
        {
            IList<object> stack = m_oEngine.StackTrace;
            return stack != null && stack.Count > 1 ? stack[1] : null;
        }

        private int? FunctionHash(object pFunc)
        {
            ScriptObject so = pFunc as ScriptObject;
            return so == null ? (int?)null : m_oEngine.ReadIdentityHash(so);
        }

        /// <summary>
        /// Walks up to ten script frames from the innermost outward. The innermost function must
        /// have raised its privileges. After that, the first trusted function gives true; any frame
        /// that is neither trusted nor a propagator gives false. Running out of frames gives false.
        /// </summary>
        internal bool IsTrusted()
        {
            IList<object> stack = m_oEngine.StackTrace;
            if (stack == null) return false;
            for (int i = 1; i < stack.Count && i <= 10; i++)
            {
                int? hash = FunctionHash(stack[i]);
                if (!hash.HasValue) return false;
                if (i == 1)
                {
                    bool privileged;
                    if (!m_oPrivilegeTracker.TryGetValue(hash.Value, out privileged) || !privileged)
                    {
                        return false;
                    }
                }
                if (m_oTrustedFunctions.Contains(hash.Value)) return true;
                if (!m_oTrustPropagatorFunctions.Contains(hash.Value)) return false;
            }
            return false;
        }

        #endregion Privileges

        #region Timers

        /// <summary>
        /// Keeps one timer per timeout object; calling this again for the same object changes the
        /// interval and restarts the timer. Returns the proxy that scripts hold as the handle.
        /// </summary>
        public ScriptObject SetInterval(JSTimeOut pObject)
        {
            Mirilix.Core.Utilities.ISynchronousTimer oTimer;
            if (!m_oIntervals.TryGetValue(pObject, out oTimer))
            {
                oTimer = new WinSynchronousTimer();
                m_oIntervals[pObject] = oTimer;
                oTimer.Tick += Interval_Tick;
            }
            if (pObject.Proxy == null)
            {
                pObject.Proxy = BuildProxy(pObject);
            }
            lock (s_oSyncRoot)
            {
                oTimer.Interval = pObject.Milliseconds;
                oTimer.Tag = pObject;
            }
            oTimer.Enabled = true;
            return pObject.Proxy;
        }

        public void ClearInterval(JSTimeOut pObject)
        {
            Mirilix.Core.Utilities.ISynchronousTimer oTimer;
            if (m_oIntervals.TryGetValue(pObject, out oTimer))
            {
                oTimer.Stop();
                m_oIntervals.Remove(pObject);
            }
        }

        /// <summary>
        /// Finds the timeout whose proxy is the given handle. If nothing matches, this does nothing.
        /// </summary>
        public void ClearInterval(ScriptObject pProxy)
        {
            if (pProxy == null) return;
            int hash = m_oEngine.ReadIdentityHash(pProxy);
            JSTimeOut oDelKey = null;
            foreach (JSTimeOut oTOut in m_oIntervals.Keys)
            {
                if (oTOut.Proxy != null && m_oEngine.ReadIdentityHash(oTOut.Proxy) == hash)
                {
                    oDelKey = oTOut;
                    break;
                }
            }
            if (oDelKey != null) ClearInterval(oDelKey);
        }

        /// <summary>
        /// Runs the timeout script as a document-exec event aimed at the timeout object. One-shot
        /// timers are disabled before the run; a failed run removes the timer.
        /// </summary>
        private void Interval_Tick(object sender, EventArgs e)
        {
            lock (s_oSyncRoot)
            {
                var oTimer = (Mirilix.Core.Utilities.ISynchronousTimer)sender;
                JSTimeOut oTOut = oTimer.Tag as JSTimeOut;
                if (oTOut == null) return;
                if (oTOut.FireOnce)
                {
                    oTimer.Enabled = false;
                }
                JavaScriptEvent oEvent = new JavaScriptEvent(this, EventTypeEnu.Doc_Exec);
                oEvent.Target = oTOut.Proxy;
                oEvent.Source = null;
                oEvent.RC = true;
                string sResult;
                if (!Run(oEvent, oTOut.Script, out sResult)) ClearInterval(oTOut);
            }
        }

        #endregion Timers

        #region Script values

        /// <summary>
        /// A proxy that records the call stack before each call of the object's methods (see
        /// IsTrusted), with the object's registered extender, if any.
        /// </summary>
        public ScriptObject BuildProxy(object pObject)
        {
            return m_oEngine.BuildCallsiteLoggingProxy(pObject, m_oEngine.Extend(pObject));
        }

        public ScriptObject BuildDocInfoEmptyStringProxy(object pDocInfo)
        {
            return m_oEngine.BuildDocInfoEmptyStringProxy(pDocInfo);
        }

        public int ReadIdentityHash(ScriptObject pItem)
        {
            return m_oEngine.ReadIdentityHash(pItem);
        }

        /// <summary>
        /// The document behind a doc proxy handed back by script; null for anything else.
        /// </summary>
        public Document GetDocFromProxy(ScriptObject pProxy)
        {
            if (pProxy == null) return null;
            if (m_oJSDoc != null && m_oJSDoc.Proxy != null && ReadIdentityHash(m_oJSDoc.Proxy) == ReadIdentityHash(pProxy))
            {
                return m_oJSDoc.Document;
            }
            return (m_oEngine.GetProxiedObject(ReadIdentityHash(pProxy)) as JSDoc)?.Document;
        }

        public JSNode GetNodeFromProxy(ScriptObject pProxy)
        {
            return pProxy == null ? null : m_oEngine.GetProxiedObject(ReadIdentityHash(pProxy)) as JSNode;
        }

        public JavaScriptEngine.JSArray CreateArrayWrapper(IEnumerable<object> pObjects = null)
        {
            JavaScriptEngine.JSArray array = m_oEngine.CreateNativeArray();
            if (pObjects != null)
            {
                foreach (object o in pObjects)
                {
                    array.Push(o);
                }
            }
            return array;
        }

        public ScriptObject CreateNativeObject()
        {
            return m_oEngine.CreateNativeObject().ScriptObject;
        }

        public object CreateNativeNumber(int pValue)
        {
            return m_oEngine.CreateNumber(pValue);
        }

        public object BuildDate(long pMilliseconds)
        {
            return m_oEngine.BuildDate(pMilliseconds);
        }

        public bool IsArray(object pValue)
        {
            ScriptObject so = pValue as ScriptObject;
            return so != null && m_oEngine.IsArray(so);
        }

        /// <summary>
        /// A colour as a script colour array: ["T"] for transparent (exact ARGB match only),
        /// otherwise ["RGB", r, g, b] with the channels scaled into 0-1; alpha is dropped.
        /// </summary>
        public JSColor CreateColor(BBColor pColor)
        {
            JavaScriptEngine.JSArray array = m_oEngine.CreateNativeArray();
            if (pColor.ToArgb() == BBColor.Transparent.ToArgb())
            {
                array.Push("T");
            }
            else
            {
                array.Push("RGB");
                array.Push(pColor.R / 255.0);
                array.Push(pColor.G / 255.0);
                array.Push(pColor.B / 255.0);
            }
            return new JSColor(array.ScriptObject);
        }

        /// <summary>
        /// Parses a script colour array: "T" (any further elements must be numbers), "G" with one
        /// component, "RGB" with three, "CMYK" with four. Anything else raises a TypeError.
        /// </summary>
        public static BBColor ParseColor(object pValue)
        {
            ScriptObject so = pValue as ScriptObject;
            if (so != null)
            {
                int length = Convert.ToInt32(so.GetProperty("length"), CultureInfo.InvariantCulture);
                string colorSpace = length > 0 ? so.GetProperty(0) as string : null;
                if (colorSpace != null)
                {
                    float[] components = new float[length - 1];
                    bool hasFailed = false;
                    for (int i = 0; i < components.Length; i++)
                    {
                        object value = so.GetProperty(i + 1);
                        if (value is double || value is int || value is float || value is long)
                        {
                            components[i] = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            hasFailed = true;
                            break;
                        }
                    }
                    if (!hasFailed)
                    {
                        PDFGraphics.ColorSpace.AColorSpace colorSpaceRef = null;
                        IColorspaceFactory colorspaceFactory = PDFFactory.Internal.GetColorSpaceFactory();
                        switch (colorSpace)
                        {
                            case "G":
                                if (components.Length == 1) colorSpaceRef = colorspaceFactory.CreateDeviceGray();
                                break;
                            case "RGB":
                                if (components.Length == 3) colorSpaceRef = colorspaceFactory.CreateDeviceRGB();
                                break;
                            case "CMYK":
                                if (components.Length == 4) colorSpaceRef = colorspaceFactory.CreateDeviceCMYK();
                                break;
                            case "T":
                                return BBColor.Transparent;
                        }
                        if (colorSpaceRef != null)
                        {
                            return colorSpaceRef.ParseColor(components);
                        }
                    }
                }
            }
            throw new JSError(JSErrorEnum.TypeError);
        }

        /// <summary>
        /// Form-field updates of the running event are grouped into one transaction that Run
        /// completes when the script ends.
        /// </summary>
        public void StartTransaction()
        {
            m_oCurrentEvent?.StartTransaction();
        }

        #endregion Script values

        /// <summary>
        /// The order matters: console first (the proxies report through it), then the document and
        /// the helper objects, then the built-in libraries and the user's scripts, which use them.
        /// The global scan runs last so every function defined so far is a trust propagator.
        /// </summary>
        private bool Init()
        {
            lock (s_oSyncRoot)
            {
                m_oEngine = new JavaScriptEngine();
                var extenders = PDFFactory.Worker?.GetJSAppProvider()?.JSExtenders;
                if (extenders != null)
                {
                    foreach (var extender in extenders)
                    {
                        m_oEngine.RegisterTypeExtension(extender);
                    }
                }

                m_oJSConsole = new JSConsole();
                m_oEngine.RegisterObject("console", m_oJSConsole);

                if (m_oDoc != null)
                {
                    m_oJSDoc = new JSDoc(this, m_oDoc);
                    m_oJSDoc.Proxy = BuildProxy(m_oJSDoc);
                    m_oDocMembers = m_oEngine.RegisterDocument(m_oJSDoc, m_oEngine.Extend(m_oJSDoc), m_oJSDoc.Proxy);
                }
                else
                {
                    // With no document, scripts run against the engine's plain global object.
                    m_oJSDoc = null;
                }

                m_oJSUtil = new JSUtil(this);
                m_oEngine.RegisterObject("util", BuildProxy(m_oJSUtil));
                m_oJSIdentity = new JSIdentity();
                m_oEngine.RegisterObject("identity", m_oJSIdentity);

                JavaScriptGlobalManager.Load();
                m_oJSGlobal = new JSGlobal(this);
                m_oEngine.RegisterObject("global", m_oEngine.BuildGlobalProxy(m_oJSGlobal));

                m_oJSCollab = new JSCollab(m_oDoc);
                m_oEngine.RegisterObject("collab", BuildProxy(m_oJSCollab));
                m_oJSApp = new JSApp(this);
                m_oEngine.RegisterObject("app", BuildProxy(m_oJSApp));
                m_oJSNet = new JSNet(this);
                m_oEngine.RegisterObject("Net", BuildProxy(m_oJSNet));

                jsMgr = new JS_XFA_Manager(this);
                JavaScriptLibrary.LoadScript(this, JavaScriptLibrary.JavaScriptLibraryEnu.Forms);
                JavaScriptLibrary.LoadScript(this, JavaScriptLibrary.JavaScriptLibraryEnu.Annots);

                // Every .js file in the user's roaming JavaScript folder runs as an app-init event.
                // Empty files are skipped.
                string jsFolder = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.ApplicationData), "JavaScript");
                if (Directory.Exists(jsFolder))
                {
                    IFileSourceFactory fileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
                    foreach (string jsFile in Directory.GetFiles(jsFolder, "*.js"))
                    {
                        IFileSource file = fileFactory.Create(jsFile, false);
                        string script;
                        using (Stream stream = file.OpenFile(BBFileMode.Open))
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            script = sr.ReadToEnd();
                        }
                        if (!string.IsNullOrEmpty(script))
                        {
                            string sRetVal;
                            Run(new JavaScriptEvent(this, EventTypeEnu.App_Init), script, out sRetVal);
                        }
                    }
                }

                // Every function that is a plain value on the global object now (those of the
                // libraries and the user's scripts) becomes a trust propagator. Accessors are not
                // read, so no getter runs.
                var functions = m_oEngine.Run(@"(function(g) { var r = []; Object.getOwnPropertyNames(g).forEach(function(n) {
    var d = Object.getOwnPropertyDescriptor(g, n); if (d && typeof d.value === 'function') r.push(d.value); }); return r; })(this)") as ScriptObject;
                if (functions != null)
                {
                    var array = new JavaScriptEngine.JSArray(functions);
                    for (int i = 0; i < array.Length; i++)
                    {
                        int? hash = FunctionHash(array[i]);
                        if (hash.HasValue) m_oTrustPropagatorFunctions.Add(hash.Value);
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Puts a fresh event on another context for the length of the current run. That context is
        /// popped and forgotten when this context pops its own event.
        /// </summary>
        public void PushAddedContext(AJavaScriptContext pContext)
        {
            JavaScriptEvent oEvent = new JavaScriptEvent(pContext, EventTypeEnu.Doc_Exec);
            pContext.PushEvent(oEvent);
            m_oDynamicContexts.Add(pContext, oEvent);
        }

        /// <summary>
        /// Only one event object is on the global at a time; the previous one is stacked (null is
        /// stacked too when no event was active).
        /// </summary>
        private void PushEvent(JavaScriptEvent pEvent)
        {
            m_oEventStack.Push(m_oCurrentEvent);
            m_oCurrentEvent = pEvent.JSEvent;
            if (m_oCurrentEvent != null)
            {
                m_oEngine.RegisterObject("event", m_oCurrentEvent);
            }
        }

        /// <summary>
        /// Hands the script-modified event back to the caller, records each dynamic context's
        /// document and refresh flags, then restores the previous event as a clone.
        /// </summary>
        private void PopEvent(JavaScriptEvent pEvent)
        {
            pEvent.JSEvent = m_oCurrentEvent;

            foreach (AJavaScriptContext oCntxt in m_oDynamicContexts.Keys)
            {
                pEvent.AddProcessedDocument(oCntxt.m_oDoc, oCntxt.RefreshDocument, oCntxt.RefreshDisplay);
            }

            m_oCurrentEvent = m_oEventStack.Pop();
            if (m_oCurrentEvent != null)
            {
                m_oCurrentEvent = m_oCurrentEvent.Clone();
                m_oEngine.RegisterObject("event", m_oCurrentEvent);
            }
            else
            {
                m_oEngine.DeleteObject("event");
            }

            foreach (AJavaScriptContext oCntxt in m_oDynamicContexts.Keys)
                oCntxt.PopEvent(m_oDynamicContexts[oCntxt]);
            m_oDynamicContexts.Clear();
        }

        /// <summary>
        /// Runs a script on the engine's global, where the document's members are defined.
        /// </summary>
        public bool Run(JavaScriptEvent pEvent, string pScript, out string pRetVal)
        {
            return RunCore(pEvent, () => m_oEngine.Run(pScript), out pRetVal);
        }

        /// <summary>
        /// Only for XFA node scripts. The node becomes the event target and the scope, and stays on
        /// the calling stack while the script runs so relative references resolve against it. With
        /// no node, or no manager, this returns false.
        /// </summary>
        public bool Run(JavaScriptEvent pEvent, IJSXFANode sourceElement, string pScript, bool isGlobal, out string pRetVal)
        {
            pRetVal = null;
            if (sourceElement != null && jsMgr != null)
            {
                JSNode node = jsMgr.GetNode(sourceElement, true, isGlobal);
                if (node != null)
                {
                    pEvent.Target = node.Proxy;
                    jsMgr.JSCallingPtrStack.Push(new Tuple<IJSXFANode, JSNode>(sourceElement, node));
                    try
                    {
                        return RunCore(pEvent, () => node.Run(pScript), out pRetVal);
                    }
                    finally
                    {
                        jsMgr.JSCallingPtrStack.Pop();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false without running once a close is pending. A script error is reported
        /// through OnError and gives false. The event's form-field transaction is completed when
        /// the script ends, and a close requested during the run happens after the event is popped.
        /// </summary>
        private bool RunCore(JavaScriptEvent pEvent, Func<object> pEvaluate, out string pRetVal)
        {
            lock (s_oSyncRoot)
            {
                bool bRC = true;
                pRetVal = null;
                if (m_bPrepareToDie)
                {
                    return false;
                }

                PushEvent(pEvent);
                try
                {
                    pRetVal = ScriptValueToString(pEvaluate());
                }
                catch (ScriptEngineException e)
                {
                    OnError?.Invoke(string.IsNullOrEmpty(e.ErrorDetails) ? e.Message : e.ErrorDetails);
                    bRC = false;
                }
                catch (Exception e)
                {
                    DradeZa.Util.PDFUtil.Report.Err(e);
                    bRC = false;
                }
                finally
                {
                    m_oCurrentEvent?.CompleteTransaction();
                }

                PopEvent(pEvent);

                if (m_bPrepareToDie)
                {
                    Close();
                }
                return bRC;
            }
        }

        /// <summary>
        /// The result as script's String() gives it: "undefined", "null", "true"/"false", numbers
        /// in round-trip form, objects through their own toString.
        /// </summary>
        private static string ScriptValueToString(object pValue)
        {
            if (pValue is Undefined) return "undefined";
            if (pValue == null) return "null";
            if (pValue is bool) return (bool)pValue ? "true" : "false";
            ScriptObject so = pValue as ScriptObject;
            if (so != null)
            {
                return Convert.ToString(so.InvokeMethod("toString"), CultureInfo.InvariantCulture);
            }
            return pValue.ToPreciseString();
        }

        public void Close()
        {
            JavaScriptContextThreadMonitor.CommandExec(ClosePrivate);
        }

        /// <summary>
        /// If any event is still stacked, a script is running on this context: tearing down is
        /// deferred by setting the flag, and Run closes the context when it finishes.
        /// </summary>
        private bool ClosePrivate()
        {
            try
            {
                if (m_oEventStack.Count > 0)
                {
                    m_bPrepareToDie = true;
                }
                else
                {
                    foreach (var oTim in m_oIntervals.Values)
                    {
                        oTim.Stop();
                    }
                    m_oIntervals.Clear();
                    m_oDocMembers = null;
                    m_oJSDoc = null;
                    if (m_oEngine != null && !m_oEngine.Disposed)
                    {
                        m_oEngine.Dispose();
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
