/*
 * Wraps one native JavaScript engine context, tied to an optional document, and manages its global
 * objects, trust bookkeeping, event stack and timers. The constructor hands Init to
 * JavaScriptContextThreadMonitor, so the context is built on that monitor's worker thread. Init
 * creates the context and defines the doc, util, identity, global, collab, app, console and net
 * objects on the scope. It then loads the bundled libraries and the user's .js files, and marks
 * each global function found afterwards as a trust propagator. Each Run takes the runtime's
 * SyncRoot lock, pushes the caller's event as the script-visible event object, evaluates the
 * script and pops the event; the pop also pops any contexts added during the run. Interval timers
 * rerun scripts through Run, and Close waits while an event is on the stack.
 */
extern alias smjs;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using smjs::Mirilix.JavaScript.Interfaces;
using smjs::Mirilix.JavaScript;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Subclasses supply CreateErrorHandler, which Init calls once to get the reporter installed on
    /// the native context.
    /// </summary>
    public abstract class AJavaScriptContext
    {
        #region Private Fields
        private JavaScriptEngine m_oEngine;
        private Document m_oDoc;
        private bool m_bPrepareToDie;
        /// <summary>
        /// Native context pointer; it is zero until Init succeeds and again after ClosePrivate
        /// destroys the context.
        /// </summary>
        private IntPtr m_iContext;
        /// <summary>
        /// Scope object for scripts: the global built by JSDoc when there is a document, otherwise
        /// the context's own global object.
        /// </summary>
        private IntPtr m_iGlobal;
        private JSDoc m_oJSDoc;
        private JSUtil m_oJSUtil;
        private JSGlobal m_oJSGlobal;
        private JSIdentity m_oJSIdentity;
        private JSCollab m_oJSCollab;
        private JSApp m_oJSApp;
        private JSConsole m_oJSConsole;
        private JSNet m_oJSNet;
        private JavaScriptEngine.JSErrorReporter m_oErrorReporter;
        /// <summary>
        /// Saved outer events; PushEvent pushes the previous current event, null for a top-level
        /// run, so a non-empty stack means a script is running, which ClosePrivate checks before
        /// destroying anything.
        /// </summary>
        private Stack<JSEvent> m_oEventStack;
        /// <summary>
        /// Event exposed to scripts during a run; the privilege and refresh members forward to it,
        /// so they need a run in progress.
        /// </summary>
        private JSEvent m_oCurrentEvent;
        private bool m_oDisclosed;
        private IJavaScriptContext m_oJavascriptContext;
        private JS_XFA_Manager jsMgr;
        private ILibraryLoader m_oLibraryLoader;
        /// <summary>
        /// One timer per timeout object; SetInterval reuses an existing entry and ClearInterval
        /// stops and removes it.
        /// </summary>
        private Dictionary<JSTimeOut, ISynchronousTimer> m_oIntervals;
        /// <summary>
        /// Maps a root pointer to the context pointer given with it; Dictionary.Add throws if the
        /// same root is registered twice.
        /// </summary>
        private Dictionary<IntPtr, IntPtr> m_oNamedRoots;
        /// <summary>
        /// Functions that grant trust: IsTrusted returns true as soon as a walked stack frame
        /// belongs to this set.
        /// </summary>
        private HashSet<IntPtr> m_oTrustedFunctions;
        /// <summary>
        /// Functions that pass trust through; a walked frame in neither set ends IsTrusted with
        /// false.
        /// </summary>
        private HashSet<IntPtr> m_oTrustPropagatorFunctions;
        /// <summary>
        /// Per-function flag set by RaisePrivileges and LowerPrivileges and reset to false by the
        /// watch callback; IsTrusted requires the innermost frame to map to true.
        /// </summary>
        private Dictionary<IntPtr, bool> m_oPrivilegeTracker;
        /// <summary>
        /// Contexts added with PushAddedContext during the current run, each with the event pushed
        /// onto it; PopEvent pops them and clears the map.
        /// </summary>
        private Dictionary<AJavaScriptContext, JavaScriptEvent> m_oDynamicContexts = new Dictionary<AJavaScriptContext, JavaScriptEvent>();
        #endregion Private Fields

        #region Public Methods
        /// <summary>
        /// All collections are created before Init runs, because Init fills the trust sets and runs
        /// scripts through Run, which uses the event stack. pTimeOut only reaches the thread
        /// monitor, which uses it only in the call that creates the monitor.
        /// </summary>
        public AJavaScriptContext(JavaScriptEngine pEngine, ILibraryLoader pLibraryLoader, Document pDoc, int pTimeOut = -1)
        {
            m_bPrepareToDie = false;

            m_oEventStack = new Stack<JSEvent>();
            m_oCurrentEvent = null;
            m_oEngine = pEngine;
            m_oDoc = pDoc;
            m_iContext = IntPtr.Zero;
            m_iGlobal = IntPtr.Zero;
            m_oDisclosed = false;
            m_oIntervals = new Dictionary<JSTimeOut, ISynchronousTimer>();
            m_oNamedRoots = new Dictionary<IntPtr, IntPtr>();
            m_oTrustedFunctions = new HashSet<IntPtr>();
            m_oTrustPropagatorFunctions = new HashSet<IntPtr>();
            m_oPrivilegeTracker = new Dictionary<IntPtr, bool>();
            m_oLibraryLoader = pLibraryLoader;
            // CommandExec also gives false when Init throws, because the worker catches and logs
            // the exception, so any failure ends in this exception.
            if (!JavaScriptContextThreadMonitor.CommandExec(Init, pTimeOut))
            {
                throw new Exception("Failed to construct JavaScript Engine");
            }
        }
        #region Public Classes

        public JSDoc JSDoc
        {
            get { return m_oJSDoc; }
        }

        public JSCollab JSCollab
        {
            get { return m_oJSCollab; }
        }

        public IntPtr Context
        {
            get { return m_iContext; }
        }

        #endregion Public Classes

        #region Public Delegates

        /// <summary>
        /// Static, so the error reports of every context go to the same subscribers;
        /// ExecuteErrorHandler raises it.
        /// </summary>
        public static event HandlerString OnError;

        #endregion Public Delegates

        internal JSEvent CurrentEvent
        {
            get { return m_oCurrentEvent; }
        }

        #region Public Properties
        public Boolean Disclosed
        {
            get { return m_oDisclosed; }
            set { m_oDisclosed = value; }
        }
        #endregion Public Properties

        #region Internal Properties

        internal IntPtr Global
        {
            get { return m_iGlobal; }
        }

        #endregion Internal Properties

        #region Public Properties

        #region BB_Extensions

        /// <summary>
        /// Forwards to the current event. PopEvent reads these flags from each added context while
        /// that context's event is still current.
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

        #endregion BB_Extensions

        #endregion Public Properties

        #region Public Methods

        #region BB_Extensions

        /// <summary>
        /// Privilege checks are answered by the event of the run in progress.
        /// </summary>
        public bool HasPrivileges()
        {
            return m_oCurrentEvent.HasPrivileges();
        }

        public bool HasPrivileges(Boolean pAllowOpen, Boolean pAppBatchConsoleOnly = false)
        {
            return m_oCurrentEvent.HasPrivileges(pAllowOpen, pAppBatchConsoleOnly);
        }       

        /// <summary>
        /// Adds the function to the trusted set and registers TrustedFunctionWatcher for it with
        /// the engine, so its privilege flag is cleared whenever the engine invokes the watcher.
        /// </summary>
        internal void TrustFunction(IntPtr pFuncPtr)
        {
            m_oTrustedFunctions.Add(pFuncPtr);
            m_oJavascriptContext.WatchFunction(pFuncPtr, TrustedFunctionWatcher);
        }

        internal void TrustPropagatorFunction(IntPtr pFuncPtr)
        {
            m_oTrustPropagatorFunctions.Add(pFuncPtr);
            m_oJavascriptContext.WatchFunction(pFuncPtr, TrustedFunctionWatcher);
        }

        /// <summary>
        /// Clears the function's privilege flag on every callback, whichever value pBefore has;
        /// only RaisePrivileges sets it back to true.
        /// </summary>
        private void TrustedFunctionWatcher(IntPtr fun, bool pBefore)
        {
            m_oPrivilegeTracker[fun] = false;
        }

        /// <summary>
        /// Marks the function that is running now, as found by GetCurrentFunction, as privileged.
        /// </summary>
        internal void RaisePrivileges()
        {
            m_oPrivilegeTracker[GetCurrentFunction()] = true;
        }

        internal void LowerPrivileges()
        {
            m_oPrivilegeTracker[GetCurrentFunction()] = false;
        }

        /// <summary>
        /// Asks the engine to describe one stack frame and maps that frame's function to its
        /// function object, the key used by the trust sets and the privilege tracker. The
        /// description is freed even if marshalling throws.
        /// </summary>
        internal IntPtr GetCurrentFunction()
        {
            var ptr = JavaScriptEngine.DescribeStack(m_iContext, 1);
            var jsstack = (JavaScriptEngine.StackDescription)Marshal.PtrToStructure(ptr, typeof(JavaScriptEngine.StackDescription));
            try
            {
                var frame = (JavaScriptEngine.FrameDescription)Marshal.PtrToStructure(jsstack.frames, typeof(JavaScriptEngine.FrameDescription));
                return JavaScriptEngine.JS_GetFunctionObject(frame.fun);
            }
            finally
            {
                JavaScriptEngine.FreeStackDescription(m_iContext, ptr);
            }
        }

        /// <summary>
        /// Walks up to ten frames, from the innermost outward. The innermost frame must have a true
        /// privilege flag. Then, for each frame in turn, a trusted function ends the walk with true
        /// and a function that is not a propagator ends it with false. Example: a raised
        /// propagator, then a propagator, then a trusted function gives true. A raised propagator,
        /// then an unknown function, then a trusted function gives false at the second frame.
        /// Running out of frames also gives false.
        /// </summary>
        internal bool IsTrusted()
        {
            var ptr = JavaScriptEngine.DescribeStack(m_iContext, 10);
            var jsstack = (JavaScriptEngine.StackDescription)Marshal.PtrToStructure(ptr, typeof(JavaScriptEngine.StackDescription));
            try
            {
                var frames = new List<JavaScriptEngine.FrameDescription>((int)jsstack.nframes);
                for (int i = 0; i < jsstack.nframes; i++)
                {
                    // Frame descriptions lie next to each other, so frame i starts at frames plus
                    // i times the marshalled struct size; with a 32-byte struct, frame 2 starts 64
                    // bytes in.
                    var frameptr = new IntPtr(jsstack.frames.ToInt64() + i * Marshal.SizeOf(typeof(JavaScriptEngine.FrameDescription)));
                    var fd = (JavaScriptEngine.FrameDescription)Marshal.PtrToStructure(frameptr, typeof(JavaScriptEngine.FrameDescription));
                    frames.Add(fd);
                }
                for (int i = 0; i < frames.Count; i++)
                {
                    var frame = JavaScriptEngine.JS_GetFunctionObject(frames[i].fun);
                    if (i == 0)
                    {
                        bool privileged;
                        if (!m_oPrivilegeTracker.TryGetValue(frame, out privileged) || !privileged)
                        {
                            return false;
                        }
                    }
                    if (m_oTrustedFunctions.Contains(frame)) return true;
                    if (!m_oTrustPropagatorFunctions.Contains(frame)) return false;
                }
                return false;
            }
            finally
            {
                JavaScriptEngine.FreeStackDescription(m_iContext, ptr);
            }
        }

        /// <summary>
        /// A timer is created and subscribed only the first time a timeout object is seen. Later
        /// calls reuse it, update its interval and tag under the runtime lock and enable it again.
        /// </summary>
        public void SetInterval(JSTimeOut pObject)
        {
            ISynchronousTimer oTimer = null;
            if (!m_oIntervals.TryGetValue(pObject, out oTimer))
            {
                oTimer = new WinSynchronousTimer();
                m_oIntervals[pObject] = oTimer;
                oTimer.Tick += new EventHandler(Interval_Tick);
            }
            lock (JavaScriptEngine.Runtime.SyncRoot)
            {
                oTimer.Interval = pObject.Milliseconds;
                oTimer.Tag = pObject;
            }
            oTimer.Enabled = true;
        }

        /// <summary>
        /// Stops the timer and drops its entry; a timeout that was never set is ignored.
        /// </summary>
        public void ClearInterval(JSTimeOut pObject)
        {
            ISynchronousTimer oTimer = null;
            if (m_oIntervals.TryGetValue(pObject, out oTimer))
            {
                oTimer.Stop();
                m_oIntervals.Remove(pObject);
            }
        }

        /// <summary>
        /// A linear search finds the first timeout whose native pointer matches. The loop breaks
        /// before ClearInterval removes the key, so the dictionary is not changed while it is being
        /// enumerated.
        /// </summary>
        public void ClearInterval(IntPtr pObjPointer)
        {
            JSTimeOut oDelKey = null;
            foreach (JSTimeOut oTOut in m_oIntervals.Keys)
            {
                if (oTOut.Pointer == pObjPointer)
                {
                    oDelKey = oTOut;
                    break;
                }
            }
            if (oDelKey != null) ClearInterval(oDelKey);
        }

        #endregion Public Methods

        #endregion BB_Extensions

        #endregion Public Methods

        #region Protected Methods
        protected abstract JavaScriptEngine.JSErrorReporter CreateErrorHandler();
        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Runs under the runtime lock. A one-shot timeout disables its timer before its script
        /// runs, so it does not fire again. The script runs as a Doc_Exec event aimed at the
        /// timeout's object, with RC preset to true. A failed run removes the timer, so a repeating
        /// script stops after its first failure.
        /// </summary>
        private void Interval_Tick(Object sender, EventArgs e)
        {
            lock (JavaScriptEngine.Runtime.SyncRoot)
            {
                ISynchronousTimer oTimer = sender as ISynchronousTimer;
                JSTimeOut oTOut = oTimer.Tag as JSTimeOut;
                if (oTOut.FireOnce)
                {
                    oTimer.Enabled = false;
                }
                String sCommand = oTOut.Script;
                JavaScriptEvent oEvent = new JavaScriptEvent(this, EventTypeEnu.Doc_Exec);
                oEvent.Target = oTOut.Pointer;
                oEvent.Source = IntPtr.Zero;
                oEvent.RC = true;
                String sResult;
                if (!this.Run(oEvent, sCommand, out sResult)) ClearInterval(oTOut);
            }
        }

        public void AddNamedRootReference(IntPtr cx, IntPtr rp)
        {
            m_oNamedRoots.Add(rp, cx);
        }

        /// <summary>
        /// Runs on the thread monitor's worker while holding the runtime lock. The global object is
        /// chosen before any object is defined on it. The bundled libraries and user scripts run
        /// before the global properties are enumerated, so the functions they define become trust
        /// propagators.
        /// </summary>
        private bool Init()
        {
            lock (JavaScriptEngine.Runtime.SyncRoot)
            {
                JavaScriptEngine.Runtime.SetLibraryLoader(m_oLibraryLoader);
                m_oJavascriptContext = JavaScriptEngine.Runtime.CreateContext();
                m_iContext = m_oJavascriptContext.Ptr;
                // A zero pointer means creation failed; the false result makes the constructor
                // throw.
                if (m_iContext.Equals(IntPtr.Zero))
                {
                    return false;
                }

                // With a document, JSDoc builds its own global object. Without one, scripts use
                // the context's default global and JSDoc stays null, which makes Run always pick
                // m_iGlobal.
                if (m_oDoc != null)
                {
                    m_oJSDoc = new JSDoc(m_iContext, m_oDoc);
                    m_iGlobal = m_oJSDoc.JSInitGlobal(m_iContext);
                }
                else
                {
                    m_iGlobal = m_oJavascriptContext.GlobalObject.Ptr;
                    m_oJSDoc = null;
                }

                m_oErrorReporter = CreateErrorHandler();

                JavaScriptEngine.JS_SetErrorReporter(m_iContext, m_oErrorReporter);

                m_oJSUtil = new JSUtil(this);
                m_oJSUtil.JSDefineObject(m_iContext, m_iGlobal, IntPtr.Zero);
                m_oJSIdentity = new JSIdentity();
                m_oJSIdentity.JSDefineObject(m_iContext, m_iGlobal, IntPtr.Zero);

                JavaScriptGlobalManager.Load();
                m_oJSGlobal = new JSGlobal();
                m_oJSGlobal.JSDefineObject(m_iContext, m_iGlobal, IntPtr.Zero);

                m_oJSCollab = new JSCollab(m_oDoc);
                m_oJSCollab.JSDefineObject(m_iContext, m_iGlobal, IntPtr.Zero);
                m_oJSApp = new JSApp(this);
                m_oJSApp.JSDefineObject(m_iContext, m_iGlobal, IntPtr.Zero);
                m_oJSConsole = new JSConsole();
                m_oJSConsole.JSDefineObject(m_iContext, m_iGlobal, IntPtr.Zero);
                m_oJSNet = new JSNet(this);
                m_oJSNet.JSDefineObject(m_iContext, m_iGlobal, IntPtr.Zero);
                
                // Created before the libraries load. The XFA overload of Run needs this manager
                // and returns false while it is null.
                jsMgr = new JS_XFA_Manager(m_iContext);
                DradeZa.JavaScript.Library.JavaScriptLibrary.LoadScript(this, DradeZa.JavaScript.Library.JavaScriptLibrary.JavaScriptLibraryEnu.Forms);
                DradeZa.JavaScript.Library.JavaScriptLibrary.LoadScript(this, DradeZa.JavaScript.Library.JavaScriptLibrary.JavaScriptLibraryEnu.Annots);

                // Each non-empty .js file in the user's roaming JavaScript folder runs as an
                // App_Init event, which Run sends to the global scope rather than the document
                // object. A failing script does not stop the next file from running.
                string jsFolder = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.User_Appdata_Roaming),"JavaScript");
                if (Directory.Exists(jsFolder)){
                    IFileSourceFactory fileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
                    string[] jsFiles = Directory.GetFiles(jsFolder, "*.js");
                    foreach (string jsFile in jsFiles)
                    {
                        IFileSource file = fileFactory.Create(jsFile, false);
                        string script = null;
                        using (Stream stream = file.OpenFile(BBFileMode.Open_Existing))
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            script = sr.ReadToEnd();
                        }
                        if (!string.IsNullOrEmpty(script))
                        {
                            string sRetVal;
                            JavaScriptEvent oEvent = new JavaScriptEvent(this, EventTypeEnu.App_Init);
                            Run(oEvent, script, out sRetVal);
                        }
                    }
                }

                // The id array starts with its element count as a 32-bit integer, followed by one
                // pointer per property from offset IntPtr.Size on. For three properties in a
                // 64-bit process, the ids sit at offsets 8, 16 and 24.
                IntPtr enum_ptr = JavaScriptEngine.JS_Enumerate(m_iContext, m_iGlobal);
                int num_props = Marshal.ReadInt32(enum_ptr);

                for (int i = 0; i < num_props; i++)
                {
                    IntPtr prop_id = Marshal.ReadIntPtr(enum_ptr, IntPtr.Size * (i + 1));
                    // Scratch slot for the value written by JS_IdToValue, freed after each
                    // property.
                    IntPtr val = Marshal.AllocHGlobal(IntPtr.Size);
                    try
                    {
                        if (JavaScriptEngine.JS_IdToValue(m_iContext, prop_id, val))
                        {
                            IntPtr str = JavaScriptEngine.JSVAL_TO_STRING(val);
                            string ident = JavaScriptEngine.JS_GetStringBytes(m_iContext, str);
                            IntPtr prop = IntPtr.Zero;
                            JavaScriptEngine.JS_LookupUCProperty(m_iContext, m_iGlobal, ident, ref prop);
                            // Only global properties that hold function objects join the
                            // propagator set; functions created later join only through
                            // TrustPropagatorFunction.
                            if (JavaScriptEngine.JSVAL_IS_OBJECT(prop))
                            {
                                IntPtr obj = JavaScriptEngine.JSVAL_TO_OBJECT(prop);
                                if (JavaScriptEngine.JS_ObjectIsFunction(m_iContext, obj))
                                {
                                    m_oTrustPropagatorFunctions.Add(obj);
                                }
                            }
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(val);
                    }
                }
                JavaScriptEngine.JS_DestroyIdArray(m_iContext, enum_ptr);

                // Wakes one waiter on the runtime's SyncRoot before the lock is released at the
                // end of the block.
                System.Threading.Monitor.Pulse(JavaScriptEngine.Runtime.SyncRoot);

                return true;
            }
        }

        /// <summary>
        /// Converts the native report and appends a "lineNo:lineBuf" line when the report carries
        /// source text, so a report with LineNo 12 and source "x(;" yields the message followed by
        /// "12:x(;". Nothing is raised when no handler is subscribed.
        /// </summary>
        protected static void ExecuteErrorHandler(IntPtr cx, String pMessage,IntPtr pReport)
        {
            var jsreport = (JavaScriptEngine.JSErrorReport)Marshal.PtrToStructure(pReport, typeof(JavaScriptEngine.JSErrorReport));
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(pMessage);
            if (jsreport.LineBuf != null) sb.AppendLine(jsreport.LineNo + ":" + jsreport.LineBuf);
            if (OnError != null) OnError(sb.ToString());
        }

        /// <summary>
        /// Pushes a new Doc_Exec event onto the other context and records it, so that context is
        /// popped together with this one when the current run's PopEvent runs. Adding the same
        /// context twice during one run throws from Dictionary.Add.
        /// </summary>
        public void PushAddedContext(AJavaScriptContext pContext)
        {
            JavaScriptEvent oEvent = new JavaScriptEvent(pContext, EventTypeEnu.Doc_Exec);
            pContext.PushEvent(oEvent);
            m_oDynamicContexts.Add(pContext, oEvent);
        }

        /// <summary>
        /// Removes the previous event object from the global scope before saving it, so only one
        /// event object is defined at a time. A null previous event is pushed as well, which keeps
        /// pushes and pops paired.
        /// </summary>
        private void PushEvent(JavaScriptEvent pEvent)
        {
            if (m_oCurrentEvent != null)
            {
                m_oCurrentEvent.JSDeleteObject(m_iContext, m_iGlobal, IntPtr.Zero);
            }
            m_oEventStack.Push(m_oCurrentEvent);
            m_oCurrentEvent = pEvent.JSEvent;
            if (m_oCurrentEvent != null)
                m_oCurrentEvent.JSDefineObject(m_iContext, m_iGlobal, IntPtr.Zero, false);
        }

        /// <summary>
        /// Reverses PushEvent. The script's event object is stored back into pEvent.JSEvent, so the
        /// caller gets the state the script left behind. Each added context reports its document
        /// and refresh flags before it is popped, because popping replaces the event those flags
        /// come from. The previous event is restored as a clone and defined on the global again.
        /// </summary>
        private void PopEvent(JavaScriptEvent pEvent)
        {
            m_oCurrentEvent.JSDeleteObject(m_iContext, m_iGlobal, IntPtr.Zero);
            pEvent.JSEvent = m_oCurrentEvent;

            foreach (AJavaScriptContext oCntxt in m_oDynamicContexts.Keys)
            {
                pEvent.AddProcessedDocument(oCntxt.m_oDoc, oCntxt.RefreshDocument, oCntxt.RefreshDisplay);
            }

            m_oCurrentEvent = m_oEventStack.Pop();
            if(m_oCurrentEvent != null)
            {
                m_oCurrentEvent = m_oCurrentEvent.Clone();
                m_oCurrentEvent.JSDefineObject(m_iContext, m_iGlobal, IntPtr.Zero, false);
            }

            foreach (AJavaScriptContext oCntxt in m_oDynamicContexts.Keys)
                oCntxt.PopEvent(m_oDynamicContexts[oCntxt]);
            m_oDynamicContexts.Clear();
        }

        /// <summary>
        /// Chooses the scope. With a document, scripts run against the document object, except
        /// App_Init events, which run in the global scope; without a document they always use the
        /// global object.
        /// </summary>
        public Boolean Run(JavaScriptEvent pEvent, String pScript, out String pRetVal)
        {
            IntPtr pGlobal;
            if (m_oJSDoc != null && pEvent.EventType != EventTypeEnu.App_Init)
            {
                pGlobal = m_oJSDoc.Pointer;
            }
            else
            {
                pGlobal = m_iGlobal;
            }
            return this.Run(pEvent, pScript, pGlobal, out pRetVal);
        }

        /// <summary>
        /// Holds the runtime lock for the whole run, so timer ticks and other runs wait. Once a
        /// close is pending it returns false without touching the event stack.
        /// </summary>
        public Boolean Run(JavaScriptEvent pEvent, String pScript, IntPtr pGlobal, out String pRetVal)
        {
            lock (JavaScriptEngine.Runtime.SyncRoot)
            {
                Boolean bRC = true;
                pRetVal = null;
                if (m_bPrepareToDie)
                {
                    return false;
                }

                IntPtr rval = IntPtr.Zero;
                this.PushEvent(pEvent);

                // Eight-byte slot for the engine to write the result into; rvalBuffer keeps the
                // original address so that slot is freed whatever rval points to afterwards.
                rval = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Int64)));
                IntPtr rvalBuffer = rval;
                try
                {
                    if (m_oDoc != null)
                        m_oDoc.Documents.DoFormFieldBeforeUpdate(m_oDoc, "JavaScript", pEvent != null && pEvent.EventType == EventTypeEnu.Doc_Exec);
                    if (!JavaScriptEngine.JS_EvaluateUCScript(m_iContext, pGlobal, pScript, Convert.ToUInt32(pScript.Length), "", 0, ref rval))
                    {
                        // Every pending exception is cleared so that none is left on the context
                        // for the next evaluation.
                        while (JavaScriptEngine.JS_IsExceptionPending(m_iContext))
                        {
                            JavaScriptEngine.JS_ClearPendingException(m_iContext);
                        }
                        bRC = false;
                    }

                    if (bRC)
                    {
                        // Only a successful run converts the result to a string; on failure
                        // pRetVal stays null.
                        IntPtr strVal = JavaScriptEngine.JS_ValueToString(m_iContext, rval);
                        pRetVal = JavaScriptEngine.JS_GetStringBytes(m_iContext, strVal);
                    }
                }
                catch (Exception e)
                {
                    DradeZa.Util.PDFUtil.Report.Err(e);
                    bRC = false;
                }
                finally
                {
                    if (m_oDoc != null)
                        m_oDoc.Documents.DoFormFieldUpdate(m_oDoc);

                    Marshal.FreeHGlobal(rvalBuffer);
                    // A successful run hands the result back in a new slot of its own.
                    if (rval != rvalBuffer)
                        Marshal.FreeHGlobal(rval);
                }

                // The pop runs after the catch, so it also happens when an exception was caught. A
                // Close requested while the script ran was deferred and is carried out here. For a
                // nested run the stack still holds the outer entry, so ClosePrivate defers again
                // and the outermost run completes the close.
                this.PopEvent(pEvent);

                if (m_bPrepareToDie)
                {
                    Close();
                }
                return bRC;
            }
        }

        /// <summary>
        /// Runs an XFA script with the node for sourceElement as both its scope and the event
        /// target, creating the node pointer if needed. While it runs, the element and pointer stay
        /// on the manager's calling stack. Returns false with pRetVal null when there is no
        /// element, no XFA manager or no node pointer.
        /// </summary>
        public Boolean Run(JavaScriptEvent pEvent, IJSXFANode sourceElement, String pScript, bool isGlobal, out String pRetVal)
        {
            pRetVal = null;
            if(sourceElement != null && jsMgr != null)
            {
                // We are dealing with XFA based Javascripts if these conditions are met.                    
                var ptr = jsMgr.GetNode(sourceElement, autoCreate: true, isGlobalScope: isGlobal);
                if(ptr != IntPtr.Zero)
                {
                    pEvent.Target = ptr; // Target is the SourceElement, to replace the Doc.                        
                        
                    // Push the sourceElement so that the script can resolve references relative to it.
                    jsMgr.JSCallingPtrStack.Push(new Tuple<IJSXFANode, IntPtr>(sourceElement, ptr));

                    // Run Script
                    bool success = this.Run(pEvent, pScript, ptr, out pRetVal);
                    jsMgr.JSCallingPtrStack.Pop();
                    return success;
                }
            }                
            return false;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Runs ClosePrivate on the thread monitor's worker thread.
        /// </summary>
        public void Close()
        {
            JavaScriptContextThreadMonitor.CommandExec(ClosePrivate);
        }

        /// <summary>
        /// While any event is on the stack, a script is running, so only the flag is set and Run
        /// calls Close after its pop. Otherwise the timers are stopped before the native context is
        /// destroyed, so no tick runs a script on it, and the document wrapper is then closed. Any
        /// exception gives false instead of propagating.
        /// </summary>
        private Boolean ClosePrivate()
        {
            try
            {
                if (m_oEventStack.Count > 0)
                {
                    m_bPrepareToDie = true;
                }
                else
                {
                    foreach (ISynchronousTimer oTim in m_oIntervals.Values)
                    {
                        oTim.Stop();
                    }
                    m_oIntervals.Clear();
                    JavaScriptEngine.Runtime.DestroyContext(m_oJavascriptContext);

                    m_iContext = IntPtr.Zero;

                    if (m_oJSDoc != null)
                    {
                        m_oJSDoc.Close();
                        m_oJSDoc = null;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
       #endregion Public Methods
    }
}
