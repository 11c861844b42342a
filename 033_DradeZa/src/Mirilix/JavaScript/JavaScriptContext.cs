/*
 * Hosts one JavaScript engine context for a document, or a bare global object when there is no
 * document, and runs scripts in it with the event object for each run exposed as a global.
 * InitializeContext creates the native context, the global object and the library objects once, in
 * a fixed order. Each Run locks, pushes its event, evaluates the script, converts the result to a
 * string, then pops the event and restores the previous one. Timers created by SetInterval
 * re-enter Run on the UI thread. Close tears down timers, roots and the native context, but waits
 * while any run is still on the stack.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using DradeZa.Util;
using DradeZa.XFA.StaticXFA;
using Mirilix.JavaScript.Library;

namespace Mirilix.JavaScript
{
    public class JavaScriptContext
    {
        /// <summary>
        /// Guards timer setup, timer ticks and Run; Monitor locks are re-entrant, so a tick can
        /// call Run while already holding this lock.
        /// </summary>
        object myLock = new object();

        /// <summary>
        /// Static, so every context on the process reports to the same handlers.
        /// </summary>
        public static event HandlerString OnError;

        JavaScriptEngine engine;
        private DradeZa.Document document;
        private bool closePending;
        private IntPtr context;
        private IntPtr globalObject;
        private JavaScriptEngine.JSClassPrivate globalClass;
        private JSDoc jsDoc;
        private JSUtil jsUtil;
        private JSGlobal jsGlobal;
        private JSIdentity jsIdentity;
        private JSCollab jsCollab;
        private JSXFA jsXfa;
        private JavaScriptEngine.JSErrorReporter errorReporter;
        /// <summary>
        /// Holds the events displaced by nested runs; the outermost run pushes the null that was
        /// current, so the count is non-zero whenever any Run is in progress.
        /// </summary>
        private Stack<JSEvent> eventStack;
        private JSEvent currentEvent;
        private bool disclosed;

        /// <summary>
        /// One Windows Forms timer per timeout object, so ticks arrive on the UI message loop.
        /// </summary>
        private Dictionary<JSTimeOut, System.Windows.Forms.Timer> timers;
        /// <summary>
        /// Keyed by the rooted pointer, with the owning context pointer as value, in the argument
        /// order JS_RemoveRoot needs in Close.
        /// </summary>
        private Dictionary<IntPtr, IntPtr> namedRoots;

        /// <summary>
        /// The value is the event pushed into that context, and PopEvent later pops that context
        /// with it.
        /// </summary>
        Dictionary<JavaScriptContext, JavaScriptEvent> addedContexts = new Dictionary<JavaScriptContext, JavaScriptEvent>();
        // The PDF JavaScript host is evaluating a script in the context of a different document as a result of code in the current event.

        public JavaScriptContext(Mirilix.JavaScript.JavaScriptEngine pEngine, DradeZa.Document pDoc)
        {
            // Fields are set before InitializeContext because it reads engine and document; a
            // failed init surfaces as an exception from the constructor.
            closePending = false;
            this.eventStack = new Stack<Mirilix.JavaScript.JSEvent>();
            this.currentEvent = null;
            this.engine = pEngine;
            this.document = pDoc;
            context = IntPtr.Zero;
            globalObject = IntPtr.Zero;
            this.disclosed = false;
            this.timers = new Dictionary<Mirilix.JavaScript.JSTimeOut, System.Windows.Forms.Timer>();
            this.namedRoots = new Dictionary<IntPtr, IntPtr>();
            if (!this.InitializeContext())
            {
                throw new Exception("Failed to construct JavaScript Engine");
            }
        }

        public JSDoc JSDoc
        {
            get
            {
                return this.jsDoc;
            }
        }

        public JSCollab JSCollab
        {
            get
            {
                return this.jsCollab;
            }
        }

        public JSXFA JSXFA
        {
            get
            {
                return this.jsXfa;
            }
        }

        public IntPtr Context
        {
            get
            {
                return this.context;
            }
        }

        internal JSEvent GetCurrentEvent()
        {
            return this.currentEvent;
        }

        public bool Disclosed
        {
            get
            {
                return this.disclosed;
            }
            set
            {
                this.disclosed = value;
            }
        }

        /// <summary>
        /// Reads and writes go to the current event, so they are only valid during a run; with no
        /// event current this throws NullReferenceException.
        /// </summary>
        public bool RefreshDisplay
        {
            get
            {
                return this.currentEvent.RefreshDisplay;
            }
            set
            {
                this.currentEvent.RefreshDisplay = value;
            }
        }

        public bool RefreshDocument
        {
            get
            {
                return this.currentEvent.RefreshDocument;
            }
            set
            {
                this.currentEvent.RefreshDocument = value;
            }
        }

        public bool HasPrivileges()
        {
            return this.currentEvent.HasPrivileges();
        }

        public bool HasPrivileges(bool pAllowOpen)
        {
            return this.currentEvent.HasPrivileges(pAllowOpen);
        }

        /// <summary>
        /// Calling again for the same timeout reuses its timer and only updates interval and tag,
        /// so a timeout never has two timers or two Tick handlers.
        /// </summary>
        public void SetInterval(JSTimeOut pObject)
        {
            System.Windows.Forms.Timer lTimer = null;

            if (!this.timers.TryGetValue(pObject, out lTimer))
            {
                lTimer = new System.Windows.Forms.Timer();
                this.timers[pObject] = lTimer;
                lTimer.Tick += OnTimerTick;
            }

            // Interval and Tag are set under the lock so a tick in progress never sees a
            // half-updated timer.
            lock (myLock)
            {
                lTimer.Interval = pObject.Milliseconds;
                lTimer.Tag = pObject;
            }
            lTimer.Enabled = true;
        }

        /// <summary>
        /// Unknown timeouts are ignored; a known one is stopped and forgotten, so a later
        /// SetInterval creates a fresh timer.
        /// </summary>
        public void ClearInterval(JSTimeOut pObject)
        {
            System.Windows.Forms.Timer lTimer = null;

            if (this.timers.TryGetValue(pObject, out lTimer))
            {
                lTimer.Stop();
                this.timers.Remove(pObject);
            }
        }

        /// <summary>
        /// Linear search by native pointer; only the first timeout whose Pointer matches is
        /// cleared.
        /// </summary>
        public void ClearInterval(IntPtr pObjPointer)
        {
            JSTimeOut lTimeOut = null;
            foreach (JSTimeOut lKey in this.timers.Keys)
            {
                if (lKey.Pointer == pObjPointer)
                {
                    lTimeOut = lKey;
                    break;
                }
            }

            if (lTimeOut != null)
            {
                this.ClearInterval(lTimeOut);
            }
        }

        /// <summary>
        /// A one-shot timeout only disables its timer, which stays in the dictionary until cleared
        /// or Close runs.
        /// </summary>
        private void OnTimerTick(object pSender, System.EventArgs pArgs)
        {
            lock (myLock)
            {
                System.Windows.Forms.Timer lTimer = pSender as System.Windows.Forms.Timer;
                JSTimeOut lTimeOut = lTimer.Tag as JSTimeOut;
                if (lTimeOut.FireOnce)
                {
                    lTimer.Enabled = false;
                }

                string lScript = lTimeOut.Script;
                // Each tick runs as a Doc_Exec event targeted at the timeout's own object, with RC
                // preset to true.
                JavaScriptEvent lEvent = new JavaScriptEvent(EventTypeEnu.Doc_Exec);
                lEvent.Target = lTimeOut.Pointer;
                lEvent.Source = System.IntPtr.Zero;
                lEvent.RC = true;
                string lDummyOut;
                // A failed script stops the timer so a broken interval does not keep erroring on
                // every tick.
                if (!this.Run(lEvent, lScript, out lDummyOut))
                {
                    this.ClearInterval(lTimeOut);
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same root pointer is registered twice.
        /// </summary>
        public void AddNamedRootReference(IntPtr cx, IntPtr rp)
        {
            this.namedRoots.Add(rp, cx);
        }


        // Be sure to cache this if you inted on constructing many javascript contexts. It takes a long time to load.
        // Creates scripting for the global state and globally defined obects
        private bool InitializeContext()
        {
            // A zero handle means the engine could not create the context, and initialization
            // reports failure.
            context = JavaScriptEngine.JS_NewContext(engine.ᐁ(), JavaScriptEngine.gStackChunkSize);
            if (context.Equals(IntPtr.Zero))
            {
                return false;
            }

            // Without a document the global object comes from a plain class built from the
            // engine's stub callbacks; with one, JSDoc supplies the global.
            if (document == null)
            {
                this.jsDoc = null;
                this.globalClass = new JavaScriptEngine.JSClassPrivate(
                    "global",
                    4u,
                    JavaScriptEngine.JS_GetPropertyStub(),
                    JavaScriptEngine.JS_GetPropertyStub(),
                    JavaScriptEngine.JS_GetPropertyStub(),
                    JavaScriptEngine.JS_GetPropertyStub(),
                    JavaScriptEngine.JS_GetEnumerateStub(),
                    JavaScriptEngine.JS_GetResolveStub(),
                    JavaScriptEngine.JS_GetConvertStub(),
                    JavaScriptEngine.JS_GetFinalizeStub());

                // The class struct is copied to unmanaged memory because the native engine keeps a
                // pointer to it rather than a managed reference.
                IntPtr pClassPrivate = Marshal.AllocHGlobal(Marshal.SizeOf(this.globalClass));
                Marshal.StructureToPtr(this.globalClass, pClassPrivate, false);
                this.globalObject = JavaScriptEngine.JS_NewObject(this.context, pClassPrivate, IntPtr.Zero, IntPtr.Zero);
            }
            else
            {
                this.jsDoc = new JSDoc(context, document);
                this.globalObject = jsDoc.JSInitGlobal(context);
            }

            // Storing the delegate in a field keeps it alive; the native side holds only a
            // function pointer, so a collected delegate would crash the next error report.
            errorReporter = ReportError;
            JavaScriptEngine.JS_SetErrorReporter(context, errorReporter);
            // Standard classes must exist on the global before the library objects are defined on
            // it.
            if (!JavaScriptEngine.JS_InitStandardClasses(context, globalObject))
            {
                return false;
            }

            jsUtil = new JSUtil();
            jsUtil.JSDefineObject(context, globalObject, IntPtr.Zero);

            jsIdentity = new JSIdentity();
            jsIdentity.JSDefineObject(context, globalObject, IntPtr.Zero);

            Mirilix.JavaScript.Library.JavaScriptGlobalManager.Load();

            // The JSGlobal object is constructed prior to any constant that will remove data from a persistant source
            jsGlobal = new JSGlobal();
            jsGlobal.JSDefineObject(context, globalObject, IntPtr.Zero);

            // Placing JSCollab after JS.Globals
            jsCollab = new JSCollab(this.document);
            jsCollab.JSDefineObject(context, globalObject, IntPtr.Zero);
            
            jsXfa = new JSXFA(context, document);
            jsXfa.JSDefineObject(context, globalObject, IntPtr.Zero);
            DradeZa.Documents.ᐁ(this, globalObject);

            // Library scripts load last because they run in this context and can use every object
            // defined above.
            Mirilix.JavaScript.Library.JavaScriptLibrary.LoadScript(this, JavaScriptLibrary.JavaScriptLibraryEnu.Forms);
            Mirilix.JavaScript.Library.JavaScriptLibrary.LoadScript(this, JavaScriptLibrary.JavaScriptLibraryEnu.Annots);


            return true;
        }

        // Error report will .... well ....  Report the context errors to a custom callback
        private void ReportError(IntPtr cx, string pMessage, System.IntPtr pReport)
        {
            // Copies the native report into a managed struct so its line number and source line
            // can be read.
            JavaScriptEngine.JSErrorReport report = (JavaScriptEngine.JSErrorReport)System.Runtime.InteropServices.Marshal.PtrToStructure(pReport, typeof(JavaScriptEngine.JSErrorReport));

            StringBuilder strBuilder = new StringBuilder();
            strBuilder.AppendLine(pMessage);
            // For message "x is not defined", LineNo 3 and LineBuf "x+1", the handlers receive "x
            // is not defined", a newline, "3:x+1" and a newline.
            if (report.LineBuf != null)
            {
                strBuilder.AppendLine(report.LineNo.ToString() + ":" + report.LineBuf);
            }

            if (OnError != null)
            {
                OnError(strBuilder.ToString());
            }
        }

        /// <summary>
        /// Cross-document scripts run in the same queue as events in the current document
        /// </summary>
        public void PushAddedContext(JavaScriptContext pContext)
        {
            // The other context gets its own Doc_Exec event now and is popped together with this
            // context's current event in PopEvent.
            JavaScriptEvent lNewEvent = new JavaScriptEvent(EventTypeEnu.Doc_Exec);
            pContext.PushEvent(lNewEvent);
            this.addedContexts.Add(pContext, lNewEvent);
        }

        public void PushEvent(JavaScriptEvent pEvent)
        {
            // Only one event object is defined on the global at a time, so the outgoing one is
            // removed first.
            if (this.currentEvent != null)
            {
                this.currentEvent.JSDeleteObject(this.context, this.globalObject, System.IntPtr.Zero);
            }

            // The previous event is pushed even when it is null, so PopEvent can always pop
            // exactly once per push.
            this.eventStack.Push(this.currentEvent);
            this.currentEvent = pEvent.ᐁ();
            if (this.currentEvent != null)
            {
                this.currentEvent.JSDefineObject(this.context, this.globalObject, System.IntPtr.Zero, false);
            }
        }

        public void PopEvent(JavaScriptEvent pEvent)
        {
            // Assumes a matching PushEvent; with no current event this throws
            // NullReferenceException.
            this.currentEvent.JSDeleteObject(this.context, this.globalObject, System.IntPtr.Zero);
            pEvent.ᐁ(this.currentEvent);

            //
            // update added contexts
            //
            foreach (JavaScriptContext lContext in this.addedContexts.Keys)
            {
                // Each added context's refresh flags are read here, while its pushed event is
                // still current there, which is why the added contexts are popped only after this
                // loop.
                pEvent.ᐁ(lContext.document, lContext.RefreshDocument, lContext.RefreshDisplay);
            }

            // The restored event is cloned before being defined again, so the stacked instance is
            // not the object scripts see.
            this.currentEvent = this.eventStack.Pop();
            if (this.currentEvent != null)
            {
                this.currentEvent = this.currentEvent.Clone();
                this.currentEvent.JSDefineObject(this.context, this.globalObject, System.IntPtr.Zero, false);
            }

            foreach (JavaScriptContext lContext in this.addedContexts.Keys)
            {
                lContext.PopEvent(this.addedContexts[lContext]);
            }
            this.addedContexts.Clear();
        }

        public bool Run(JavaScriptEvent pEvent, string pScript, out string pRetVal)
        {
            lock (myLock)
            {
                bool lRV = true;
                pRetVal = null;

                // Once a close is pending no further scripts run, and the caller gets false with a
                // null result.
                if (this.closePending)
                {
                    return false;
                }

                this.PushEvent(pEvent);
                // Eight unmanaged bytes receive the native result value; they are freed in the
                // finally block on every path.
                IntPtr lvRval = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(System.Int64)));
                try
                {
                    if (this.document != null)
                    {
                        // This call is paired with the one in the finally block, so it is always
                        // undone even when evaluation throws.
                        this.document.Documents.ᐁ(this.document, "JavaScript", pEvent != null && pEvent.EventType == EventTypeEnu.Doc_Exec);
                    }

                    if (!JavaScriptEngine.JS_EvaluateUCScript(this.context, this.globalObject, pScript, Convert.ToUInt32(pScript.Length), "", 0, lvRval))
                    {
                        lRV = false;
                    }

                    // After execution ret val can be assigned
                    if (lRV)
                    {
                        // Only a successful evaluation has a result to convert; on failure pRetVal
                        // stays null.
                        IntPtr str = JavaScriptEngine.JS_ValueToString(this.context, Marshal.ReadIntPtr(lvRval));
                        pRetVal = JavaScriptEngine.JS_GetStringBytes(str);
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    lRV = false;
                }
                finally
                {
                    if (this.document != null)
                    {
                        this.document.Documents.ᐌ(this.document);
                    }
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(lvRval);
                }

                this.PopEvent(pEvent);
                // A Close requested during the script was deferred because the stack was
                // non-empty; after the outermost pop the count is zero and Close completes, while
                // a nested run defers again.
                if (this.closePending)
                {
                    this.Close();
                }

                return lRV;
            }
        }

        /// <summary>
        /// Run a javascript from within a static xfa calculate script
        /// </summary>
        public bool Run(JavaScriptEvent pEvent, IStaticXFAFormField sourceElement, string pScript, string nodeExpression, out string pRetVal)
        {
            // The real global is saved so the finally block can restore it after the script runs
            // against the node.
            IntPtr targetPtr = this.globalObject;
            pRetVal = null;

            try
            {
                if (!string.IsNullOrWhiteSpace(nodeExpression))
                {
                    IntPtr target = this.jsXfa.GetNode(nodeExpression, sourceElement);
                    if (target != IntPtr.Zero)
                    {
                        pEvent.Target = target;
                        // The node becomes the global object for this run only, so unqualified
                        // names in the script resolve against it.
                        this.globalObject = target;
                        return this.Run(pEvent, pScript, out pRetVal);
                    }
                    PDFUtil.Report.Err($"Unable to GetNode {nodeExpression}");
                }

                return false;
            } finally
            {
                // Restoring in finally keeps the swap from leaking into later runs, even if Run
                // throws.
                if (targetPtr != this.globalObject)
                {
                    this.globalObject = targetPtr;
                }
            }
        }

        public void Close()
        {
            try
            {
                // Closing while scripts are on the stack would destroy a context in use, so only a
                // flag is set and Run finishes the close.
                if (eventStack.Count > 0)
                {
                    closePending = true;
                }
                else
                {
                    foreach (System.Windows.Forms.Timer lTimer in timers.Values)
                    {
                        lTimer.Stop();
                    }
                    timers.Clear();

                    // Roots are removed before the context is destroyed, using the context pointer
                    // recorded for each.
                    foreach (IntPtr lPtr in namedRoots.Keys)
                    {
                        JavaScriptEngine.JS_RemoveRoot(namedRoots[lPtr], lPtr);
                    }
                    namedRoots.Clear();

                    jsXfa.VariablePointers.Clear();

                    // The context is destroyed only while the engine handle is still valid; the
                    // field is cleared either way, so Close does not destroy it twice.
                    if ((context != IntPtr.Zero) && (engine != null) && !(engine.ᐁ().Equals(IntPtr.Zero)))
                    {
                        JavaScriptEngine.JS_DestroyContext(context);
                    }
                    context = IntPtr.Zero;

                    if (jsDoc != null)
                    {
                        this.jsDoc.Close();
                        this.jsDoc = null;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
