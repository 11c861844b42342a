extern alias smjs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities.Dependencies;
using smjs::Mirilix.JavaScript;
using static smjs::Mirilix.JavaScript.JavaScriptEngine;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using smjs::Mirilix.JavaScript.Interfaces;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// This object simplifies adding code that can be accessed via JavaScript.
    /// </summary>
    public abstract partial class JSObject
    {
        public System.IntPtr Pointer
        {
            get { return m_oPointer; }
        }
        /// <summary>
        /// Maps each engine object pointer to the managed wrapper that serves it. Every static
        /// Execute* callback finds its instance through this map. While an entry is present, the
        /// wrapper and the delegates it holds stay reachable for the garbage collector. Entries are
        /// removed only in ExecuteJSFinalizer.
        /// </summary>
        protected static Dictionary<System.IntPtr, JSObject> KEEP_ALIVE_LIST = new Dictionary<IntPtr, JSObject>();
        #region Errors

        public enum JSErrorEnum
        {
            RangeError = 0,		//The argument value is out of range
            TypeError,			//The argument value type is wrong
            ReferenceError,		//There is no value at that location (attempted to read a variable that does not exist)
            MissingArgError,	//A required argument is missing
            NumberOfArgsError,	//The number of arguments on a method is not valid
            InvalidGetError,	//A property get is not valid or possible
            InvalidSetError,	//A property set is not valid or possible
            OutOfMemoryError,	//An out of memory condition occurred
            NotSupportedError,	// Functionality not supported in this configuration
            NotSupportedHFTError, //Returned when HFT is not available
            NotAllowedError,    //Method or property is not allowed for security reasons.
            GeneralError,		//Unspecified cause of an error
            RaiseError,
            DeadObjectError,
            HelpError,

            // Other names the framework's script objects throw under, each read as one of the errors above.
            js_BadArgumentError = TypeError,
            js_NotAnArrayError = TypeError,
            kInvalidObjectError = TypeError,
            BadParameters = TypeError,
            WRONG_TYPE = TypeError,
            JSObject_ParamIncorrectType = TypeError,
            PageOutOfBounds = RangeError,
            js_RefDocDoesNotExistError = ReferenceError,
            MISSING_ARGUMENT = MissingArgError,
            JSObject_ParamMissingRequired = MissingArgError,
            js_WrongArgumentCountError = NumberOfArgsError,
            js_TooMuchArgumentsError = NumberOfArgsError,
            EXTENDED_ARGUMENT = NumberOfArgsError,
            JSObject_ParamTooMany = NumberOfArgsError,
            mErrReadOnlyProperty = InvalidSetError,
            AllocationFailed = OutOfMemoryError,
            NotPermitted = NotAllowedError,
            ExtensionPrivs = NotAllowedError,
            JSObject_Permissions = NotAllowedError,
            js_RestrictedSecurityError = NotAllowedError,
            js_GeneralError = GeneralError,
            js_CancelledByUserError = GeneralError,
            CouldNotGenerateFile = GeneralError,
            FileNotFound = GeneralError,
            JSObject_Failure = GeneralError
        }

        /// <summary>
        /// Attribute sets for BuildProperty: every property is enumerable; a read-only one ignores assignment.
        /// </summary>
        public static class PropertyFlagEnum
        {
            public const byte ReadWrite = JavaScriptEngine.JSPROP_ENUMERATE;
            public const byte ReadOnly = JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY;
        }

        #endregion Errros
        protected Dictionary<IntPtr, Method> jsFuncToNativeOld = new Dictionary<IntPtr, Method>();
        private Dictionary<IntPtr, JS_PropertyDelegate> jsidToGetter = new Dictionary<IntPtr, JS_PropertyDelegate>();
        private Dictionary<IntPtr, JS_PropertyDelegate> jsidToSetter = new Dictionary<IntPtr, JS_PropertyDelegate>();

        protected struct Method
        {
            public JSFunctionSpec jsFunctionSpec;
            public JSNativeOld jsNativeOld;
            public IntPtr OriginalObj;

            public Method(
                JSFunctionSpec jsFunctionSpec, 
                JSNativeOld jsNativeOld, 
                IntPtr OriginalObj)
            {
                this.jsFunctionSpec = jsFunctionSpec;
                this.jsNativeOld = jsNativeOld;
                this.OriginalObj = OriginalObj;
            }
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool JSNativeOld(System.IntPtr cx, System.IntPtr obj, uint argc, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] System.IntPtr[] argv, ref System.IntPtr rval);

        public struct Property
        {
            public string name;
            public IntPtr jsid;
            public uint attrs;
            public JS_PropertyDelegate originalJSPropertyOp;
            public JS_PropertyDelegate originalJSStrictPropertyOp;
        }

        protected JSClass m_oClass;
        private List<Method> m_oMethods;
        private List<Property> m_oProperties;
        protected List<JS_PropertyDelegate> m_oDelegates;
        protected IntPtr m_oPointer;
        protected IJSExtender m_oExtender;

        // Not using static for these because I can't pass a delegate reference into the unmanaged
        // code unless an instance is pointing to it or the delegate has been given to the GC.
        private JS_PropertyOp DispatchJSPropertyOpInstance;
        private JSStrictPropertyOp DispatchJSStrictPropertyOpInstance;
        private JSNative2 JSNative2Instance; 
        private JS_PropertyOp jsAddProperty;
        private JS_DeletePropertyDelegate jsDelProperty;
        private JS_PropertyOp jsGetProperty;
        private JSStrictPropertyOp jsSetProperty;
        private JS_EnumerateDelegate jsEnumerate;
        private JS_NewResolveDelegate jsNewResolve;
        private JS_ResolveDelegate jsResolveStub;
        private JS_ConvertDelegate jsConvertStub;
        private JS_FinalizeDelegate jsFinalizer;
        private class PropertyKey
        {
            public IntPtr obj;
            public IntPtr jsid;
            public PropertyKey(IntPtr obj, IntPtr jsid)
            {
                this.obj = obj;
                this.jsid = jsid;
            }
        }
        protected abstract string ClassName
        {
            get;
        }
        
        #region Base Methods
        /// <summary>
        /// Constructor
        /// </summary>
        protected JSObject()
        {
            this.m_oDelegates = new List<JS_PropertyDelegate>();
			this.m_oPointer = IntPtr.Zero;
            JSObjectHelperFactory factory = new JSObjectHelperFactory();

            this.m_oMethods = new List<Method>();
            this.m_oProperties = new List<Property>();
            this.DispatchJSPropertyOpInstance = factory.CreateJSPropertyOpDispatch();
            this.DispatchJSStrictPropertyOpInstance = factory.CreateJSStrictPropertyOpDispatch();
            this.JSNative2Instance = factory.CreateJSNative2();
            this.m_oExtender = Documents.DoConstructJSExtender(this);
            this.jsAddProperty = factory.CreateJSPropertyOpStatic();
            this.jsDelProperty = factory.CreateDeletePropertyDelegate();
            this.jsGetProperty = factory.CreateJSGetProperty();
            this.jsSetProperty = factory.CreateJSStrictPropertyOp();
            this.jsEnumerate = factory.CreateJSEnumerateDelegate();
            this.jsNewResolve = factory.CreateJSNewResolveDelegate();
            this.jsResolveStub = factory.CreateJSResolveDelegate();
            this.jsConvertStub = factory.CreateJSConvertDelegate();
            this.jsFinalizer = factory.CreateJSFinalizer();

        }

        /// <summary>
        /// Closes the object and releases all “managed-memory”.
        /// </summary>
        public virtual void Close()
        {
            m_oDelegates.Clear();

        }

        /// <summary>
        /// Given the instance of the JS Object, executes the JSConvertStub;
        /// </summary>
        public static bool ExecuteJSConvertStubStatic(System.IntPtr cx, System.IntPtr obj, JSType type, System.IntPtr vp)
        {
            IJSValue getValue = JavaScriptEngine.CreateJSValue(obj);
            // The engine hands over its own object pointer, which is unwrapped and used as the key
            // into KEEP_ALIVE_LIST. A pointer that was never registered, or was already removed by
            // the finalizer, throws KeyNotFoundException here and not in script.
            return KEEP_ALIVE_LIST[getValue.ToObject].JSConvertStub(cx, obj, type, vp);
        }

        /// <summary>
        /// Default method to convert this object to the passed in JSType.  This is only called when
        /// a JS_ConvertStub is assigned as the convert delegate.  If a custom convert delegate is
        /// assigned JS_ConvertStub is not called and this method is not referenced.
        /// 
        /// More details about JS_ConvertDelegate here:
        /// http://developer.mozilla.org/en/docs/JSClass
        /// </summary>
        /// <param name="cx">JSContext Pointer</param>
        /// <param name="obj">JSObject Pointer</param>
        /// <param name="type">The JSType to convert to.</param>
        /// <param name="vp">The stubbed conversion return value.</param>
        /// <returns>True if the value was successfully converted. False if a problem occurred.</returns>
        public virtual bool JSConvertStub(System.IntPtr cx, System.IntPtr obj, JSType type, System.IntPtr vp)
        {
            JS_ConvertDelegate del = (JS_ConvertDelegate)Marshal.GetDelegateForFunctionPointer(Runtime.JS_ConvertStub(), typeof(JS_ConvertDelegate));
            return del(cx, obj, type, vp);
        }

        /// <summary>
        /// This method should be called when an object is no longer needed on the JS side.  The call
        /// is generally invoked from the garbage collector.  The implementation should free up any
        /// memory maintained by the object.  This method should also free up any memory of object
        /// referenced by the object being finalized.
        /// 
        /// More details about JS_FinalizeDelegate here:
        /// http://developer.mozilla.org/en/docs/JSClass
        /// </summary>
        /// <param name="cx">JSContext Pointer</param>
        /// <param name="ptr">The JSObject Pointer to be finalized.</param>
        public static void ExecuteJSFinalizer(System.IntPtr cx, System.IntPtr ptr)
        {
            JSObject aValue;
            // The object is closed and removed only if it is registered. A second finalize call
            // for the same pointer does nothing.
            if (KEEP_ALIVE_LIST.TryGetValue(ptr, out aValue))
            {
                aValue.Close();
                KEEP_ALIVE_LIST.Remove(ptr);
            }
        }

        /// <summary>
        /// Given the instance of the JS Object, executes the JSGetProperty.
        /// </summary>
        public static bool ExecuteJSGetPropertyStatic(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, System.IntPtr vp)
        {
            IJSValue getValue = JavaScriptEngine.CreateJSValue(obj);
            return KEEP_ALIVE_LIST[getValue.ToObject].JSGetProperty(cx, obj, id, vp);
            
        }
        /// <summary>
        /// This function is called when JavaScript tries to read one of the properties assigned to this document. The property that it wants to read is passed in as a parameter.
        /// 
        /// Note: This method does not need to be implemented by JavaScript objects.
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="obj">JSObject pointer.</param>
        /// <param name="id">jsval property id.</param>
        /// <param name="vp">jsval value passed in/out.</param>
        /// <returns>True if successful. False otherwise.</returns>
        public virtual bool JSGetProperty(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, System.IntPtr vp)
        {
            return true;
        }


        /// <summary>
        /// Given the instance of the JS Object, executes the JSResolveStub.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="id"></param>
        public static bool ExecuteJSResolveStubStatic(System.IntPtr cx, System.IntPtr obj, System.IntPtr id)
        {
            IJSValue getValue = JavaScriptEngine.CreateJSValue(obj);
            return KEEP_ALIVE_LIST[getValue.ToObject].JSResolveStub(cx, obj, id);
        }
        /// <summary>
        /// Default resolve behaviour, delegating to the engine's resolve stub.
        /// </summary>
        public virtual bool JSResolveStub(System.IntPtr cx, System.IntPtr obj, System.IntPtr id)
        {
            JS_ResolveDelegate del = (JS_ResolveDelegate)Marshal.GetDelegateForFunctionPointer(Runtime.JS_ResolveStub(), typeof(JS_ResolveDelegate));
            return del(cx, obj, id);
        }

        /// <summary>
        /// Given the instance of the JS Object, executes the JSSetPropertyStatic.
        /// </summary>
        public static bool ExecuteJSSetPropertyStatic(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, bool strict, System.IntPtr vp)
        {
            IJSValue getValue = JavaScriptEngine.CreateJSValue(obj);
            return KEEP_ALIVE_LIST[getValue.ToObject].JSSetProperty(cx, obj, id, strict, vp);
        }
        /// <summary>
        /// This function is called when JavaScript tries to write one of the properties assigned to this document. The property that it wants to write is passed in as a parameter.
        /// 
        /// Note: This method does not need to be implemented by JavaScript objects.
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="obj">JSObject pointer.</param>
        /// <param name="id">jsval property id.</param>
        /// <param name="strict">True if the set is strict. False otherwise.</param>
        /// <param name="vp">jsval value passed in/out.</param>
        /// <returns>True if successful. False otherwise.</returns>
        public virtual bool JSSetProperty(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, bool strict, System.IntPtr vp)
        {
            return true;
        }

        /// <summary>
        /// Given the instance of the JS Object, executes the JSAddPropertyStatic.
        /// </summary>
        public static bool ExecuteJSAddPropertyStatic(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, System.IntPtr vp)
        {
            IJSValue getValue = JavaScriptEngine.CreateJSValue(obj);
            return KEEP_ALIVE_LIST[getValue.ToObject].JSAddProperty(cx, obj, id, vp);
        }
        /// <summary>
        /// This function is called when JavaScript tries to add a property to an object.  The method is passed the
        /// property ID and the value.  The return is a boolean specifying whether or not the property was actully
        /// added.
        /// 
        /// Note: This method does not need to be implemented by JavaScript objects.
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="obj">JSObject pointer.</param>
        /// <param name="id">jsval property ID.</param>
        /// <param name="vp">jsval value passed in/out.</param>
        /// <returns>True if successful. False otherwise.</returns>
        public virtual bool JSAddProperty(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, System.IntPtr vp)
        {
            return true;
        }

        /// <summary>
        /// Given the instance of the JS Object, executes the JSDelPropertyStatic.
        /// </summary>
        public static bool ExecuteJSDelPropertyStatic(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, bool succeeded)
        {
            IJSValue getValue = JavaScriptEngine.CreateJSValue(obj);
            return KEEP_ALIVE_LIST[getValue.ToObject].JSDelProperty(cx, obj, id, succeeded);
        }
        /// <summary>
        /// This function is called when JavaScript tries to delete a property from an object. The method is passed the
        /// property ID of the property. 
        /// 
        /// Note: This method does not need to be implemented by JavaScript objects.
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="obj">JSObject pointer.</param>
        /// <param name="id">jsval property id.</param>
        /// <param name="succeeded">True if the property removal will succeed. False if the property can not be deleted.</param>
        /// <returns>True if successful. False otherwise.</returns>
        public virtual bool JSDelProperty(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, bool succeeded)
        {
            return true;
        }

        /// <summary>
        /// Given the instance of the JS Object, executes the JSNewResolveStatic.
        /// </summary>
        public static bool ExecuteJSNewResolveStatic(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, uint flags, ref System.IntPtr vp)
        {
            IJSValue getValue = JavaScriptEngine.CreateJSValue(obj);
            return KEEP_ALIVE_LIST[getValue.ToObject].JSNewResolve(cx, obj, id, flags, ref vp);
        }
        /// <summary>
        /// This function checks for a property that may have not yet been defined on an object.  If something needs the property
        /// it can be defined here.
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="obj">JSObject pointer.</param>
        /// <param name="id">jsval property ID.</param>
        /// <param name="flags">uint32 flags</param>
        /// <param name="vp">ref jsval value passed in/out.</param>
        /// <returns>True if successful. False otherwise.</returns>
        public virtual bool JSNewResolve(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, uint flags, ref System.IntPtr vp)
        {
            return true;
        }

        /// <summary>
        /// Given the instance of the JS Object, executes the JSEnumerateStatic.
        /// </summary>
        public static bool ExecuteJSEnumerateStatic(System.IntPtr cx, System.IntPtr obj)
        {
            IJSValue getValue = JavaScriptEngine.CreateJSValue(obj);
			return KEEP_ALIVE_LIST[getValue.ToObject].JSEnumerate(cx, obj);
        }

        /// <summary>
        /// This function is called when JavaScript tries to loop through the properties of this JavaScript object.
        /// All properties of this JavaScript object created will be available to the JavaScript code.
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="obj">JSObject pointer.</param>
        /// <returns>True if successful. False otherwise.</returns>
        public virtual bool JSEnumerate(System.IntPtr cx, System.IntPtr obj)
        {
            return true;
        }

        /// <summary>
        /// Builds the child objects of this object. Called after its methods and properties are defined.
        /// </summary>
        public virtual void BuildChildren(System.IntPtr cx, System.IntPtr obj)
        {
        }

        public bool JSConstructor(System.IntPtr cx, System.IntPtr obj, uint argc, System.IntPtr[] argv, ref System.IntPtr rval)
        {
            return true;
        }
        #endregion

        #region Global Object

        /// <summary>
        /// This is used to initialize all the representative JS objects.
        /// All JSObjects define if they represent a global JS object of not.
        /// Once all the objects are created the global "mirilix" object is 
        /// initialized.
        /// </summary>
        /// <param name="cxPtr">The JSContext</param>
        public IntPtr JSInitGlobal(IntPtr cxPtr)
        {
            JSClass aClass = new JSClass(
                "global",
                JSCLASS_NEW_RESOLVE, Runtime.JS_PropertyStub(), Runtime.JS_DeletePropertyStub(), Runtime.JS_PropertyStub(),
                Runtime.JS_StrictPropertyStub(), Runtime.JS_EnumerateStub(), Runtime.JS_ResolveStub(), Runtime.JS_ConvertStub(), IntPtr.Zero);
            IntPtr aClassPtr = Marshal.AllocHGlobal(Marshal.SizeOf<JSClass>(aClass));
            Marshal.StructureToPtr(aClass, aClassPtr, false);
            // The global object is created before methods and properties are defined because
            // BuildMethodMap and BuildPropertyMap attach everything to m_oPointer. With a zero
            // pointer those definitions would have no target.
            m_oPointer = JS_NewObject(cxPtr, aClassPtr, IntPtr.Zero, IntPtr.Zero);
            bool hasMethods = BuildMethods();
            BuildMethodMap(cxPtr, hasMethods);
            bool hasProps = BuildProperties();
            BuildPropertyMap(cxPtr, hasProps);
            BuildChildren(cxPtr, m_oPointer);
            // Registration happens last here, so any engine callback that BuildChildren triggers
            // on the global object cannot yet find it in KEEP_ALIVE_LIST.
            KEEP_ALIVE_LIST[m_oPointer] = this;
            return m_oPointer;
        }
        
        #endregion

        #region Defines

        /// <summary>
        /// Called to define a JavaScript object to the provided root object / object context.
        /// Example.  This is called on the doc object with a Document root.
        /// 
        /// pPermanent = DontDelete
        /// http://dxr.mozilla.org/mozilla/source/js/src/jscntxt.h#609
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="obj">New objects will be attached to this object.</param>
        /// <param name="proto">The prototype that the object inherits from.</param>
        /// <returns>The JSObject pointer of the newly created object.</returns>
        public IntPtr JSDefineObject(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            return JSDefineObject(cxPtr, obj, proto, true);
        }
        
		/// <summary>
        /// Called to define a JavaScript object to the provided root object / object context.
        /// Example.  This is called on the doc object with a Document root.
        /// 
        /// pPermanent = DontDelete
        /// http://dxr.mozilla.org/mozilla/source/js/src/jscntxt.h#609
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="obj">New objects will be attached to this object.</param>
        /// <param name="proto">The prototype that the object inherits from.</param>
        /// <param name="pPermanent">If true the object can not be deleted.</param>
        /// <returns>The JSObject pointer of the newly created object.</returns>
        public IntPtr JSDefineObject(IntPtr cxPtr, IntPtr obj, IntPtr proto, bool pPermanent)
        {
            BuildClass();
            JSClass aClass = m_oClass;
            IntPtr aClassPtr = Marshal.AllocHGlobal(Marshal.SizeOf<JSClass>(aClass));
            Marshal.StructureToPtr(aClass, aClassPtr, false);
			bool hasMethods = BuildMethods();

            // These are the attribute flags passed to JS_DefineObject. Bit 4 is added only when
            // pPermanent is true, and the summary maps pPermanent to DontDelete. Example:
            // pPermanent true gives 2 | 4 = 6, false gives 2.
            uint aFlags = 2u;
            if( pPermanent ) aFlags |= 4u;

            // This logic is tailored to handle the case where JSDefineObject
            // will be called from a JSPropertyOp so that the jsval returned
            // contains a reference to the JSObject defined.  In particular,
            // for the Bookmark object in the mirilix.
            if (obj != IntPtr.Zero)
            {
                // With a parent object, the new object is attached to it under the class name.
                // With no parent, the object is only created and not attached anywhere, so a
                // caller such as a property op can return it as a value.
                m_oPointer = JS_DefineObject(cxPtr, obj, aClass.name, aClassPtr, proto, aFlags);
            }
            else
            {
                m_oPointer = JS_NewObject(cxPtr, aClassPtr, proto, IntPtr.Zero);
            }
            // The object is registered before its methods, properties and children are built, so
            // callbacks that fire during that setup can already resolve this instance. It is
            // registered again at the end with the same key and value, which does not change the
            // map.
            KEEP_ALIVE_LIST[m_oPointer] = this;
            BuildMethodMap(cxPtr, hasMethods);
            bool hasProps = BuildProperties();
            BuildPropertyMap(cxPtr, hasProps);
            BuildChildren(cxPtr, m_oPointer);
            KEEP_ALIVE_LIST[m_oPointer] = this;
            return m_oPointer;
        }

        
        /// <summary>
        /// This will create a C# delegate around this class's Property Op (getter) that is compatible
        /// as a JS_PropertyOp.
        /// m_oPointer must exist in order for this to function properly.
        /// </summary>
        private void BuildPropertyMap(System.IntPtr cxPtr, bool hasProps)
        {
            if (hasProps)
            {
                for (int i = 0; i < m_oProperties.Count; i++)
                {
                    var oProp = m_oProperties[i];
                    // The jsid is computed from the property name for each context. It is stored
                    // only into the local copy oProp, because the struct element in m_oProperties
                    // is copied out and is not written back.
                    IntPtr jsid = JavaScriptEngine.StringToJsidPtr(cxPtr, oProp.name);
                    oProp.jsid = jsid;
                    // The first delegate registered for a jsid wins. A later property that has the
                    // same name keeps the getter and setter that are already in the map, and the
                    // engine definition below still points at the shared dispatchers.
                    if (!this.jsidToGetter.ContainsKey(jsid) && oProp.originalJSPropertyOp != null)
                    {
                        jsidToGetter.Add(jsid, oProp.originalJSPropertyOp);
                    }
                    if (!this.jsidToSetter.ContainsKey(jsid) && oProp.originalJSStrictPropertyOp != null)
                    {
                        jsidToSetter.Add(jsid, oProp.originalJSStrictPropertyOp);
                    }
                    
                    // Every property is defined with the same pair of dispatch delegates. The real
                    // getter or setter is chosen afterwards by looking up the jsid in jsidToGetter
                    // and jsidToSetter. A zero return from the engine means the definition failed,
                    // and that failure is turned into a managed exception.
                    if (JS_DefinePropertyById(cxPtr, m_oPointer, jsid, JavaScriptEngine.CopyJSValue(IntPtr.Zero), this.DispatchJSPropertyOpInstance, this.DispatchJSStrictPropertyOpInstance, oProp.attrs) == 0)
                    {
                        throw (new System.Exception("Unable to define the property"));
                    }
                }
            }
        }
        
        /// <summary>
        /// This defines a single property immediately on an object that already exists. It follows
        /// the same rules as BuildPropertyMap, so m_oPointer must already be set.
        /// </summary>
        protected void DefineProperty(IntPtr cx, string pName, JS_PropertyDelegate pGetter, JS_PropertyDelegate pSetter, byte pFlags)
        {
            IntPtr jsid = JavaScriptEngine.StringToJsidPtr(cx, pName);
            // prop.Value throws if BuildProperty returned null, and BuildProperty returns null
            // whenever pGetter is null. Properties defined through this method therefore need a
            // getter.
            JSObject.Property? prop = this.BuildProperty(pGetter, pSetter, pName, pFlags);
            JSObject.Property oProp = prop.Value;
            oProp.jsid = jsid;
            if (!this.jsidToGetter.ContainsKey(jsid) && oProp.originalJSPropertyOp != null)
            {
                jsidToGetter.Add(jsid, oProp.originalJSPropertyOp);
            }
            if (!this.jsidToSetter.ContainsKey(jsid) && oProp.originalJSStrictPropertyOp != null)
            {
                jsidToSetter.Add(jsid, oProp.originalJSStrictPropertyOp);
            }

            if (JS_DefinePropertyById(cx, m_oPointer, jsid, JavaScriptEngine.CopyJSValue(IntPtr.Zero), this.DispatchJSPropertyOpInstance, this.DispatchJSStrictPropertyOpInstance, pFlags) == 0)
            {
                throw (new System.Exception("Unable to define the property"));
            }
        }
        /// <summary>
        /// This builds mappings between the JS Methods and our .NET methods and defines them.
        /// m_oPointer must exist in order for this to function properly.
        /// </summary>
        private void BuildMethodMap(System.IntPtr cxPtr, bool hasMethods)
        {
            if (hasMethods)
            {
                System.IntPtr funcPointer;
                foreach (Method oMethod in m_oMethods)
                {
                    Method method = oMethod;
                    // The entry added by BuildMethodsFinalizer has a null name. It is skipped
                    // here, so it marks the end of the list and is never defined as a function.
                    if (method.jsFunctionSpec.name != null)
                    {
                        // Every function is registered with the shared JSNative2Instance as its
                        // call target. The engine's function object pointer becomes the key that
                        // FunctionDispatcher later uses to find the real managed delegate.
                        funcPointer = JS_DefineFunction(cxPtr, m_oPointer, method.jsFunctionSpec.name, method.jsFunctionSpec.call, method.jsFunctionSpec.nargs, method.jsFunctionSpec.flags);
                        if (funcPointer == System.IntPtr.Zero)
                        {
                            throw (new System.Exception("Error"));
                        }
                        // Dictionary.Add throws if the same function pointer is registered twice.
                        // The object pointer saved here is the one that the method delegate
                        // receives as its obj argument.
                        this.jsFuncToNativeOld.Add(funcPointer, new Method(method.jsFunctionSpec, method.jsNativeOld, m_oPointer));
                    }
                }
            }
        }
        #endregion Defines
        #region Standard Property Op Dispatchers
        public static bool ExecuteStaticDispatchJSPropertyOp(System.IntPtr cx, System.IntPtr getObj, System.IntPtr getId, System.IntPtr vp)
        {
			IJSValue getValue = JavaScriptEngine.CreateJSValue(getObj);
            // The setter receives vp by ref here but gets a local copy, so replacing vp inside the
            // dispatcher does not reach the engine. Only writes through the memory that vp points
            // to have any effect.
            return KEEP_ALIVE_LIST[getValue.ToObject].DispatchJSPropertyOp(cx, getObj, getId, ref vp);
        }

        public static bool ExecuteStaticDispatchJSStrictPropertyOp(System.IntPtr cx, System.IntPtr setObj, System.IntPtr setId, [MarshalAs(UnmanagedType.Bool)] bool strict, System.IntPtr vp)
        {
            IJSValue getValue = JavaScriptEngine.CreateJSValue(setObj);
            return KEEP_ALIVE_LIST[getValue.ToObject].DispatchJSStrictPropertyOp(cx, setObj, setId, strict, ref vp);
        }

        /// <summary>
        /// Every property is defined with the same getter dispatcher: the getter registered for
        /// the jsid runs. A jsid with no getter on this instance is a no-op success, as in
        /// FunctionDispatcher.
        /// </summary>
        public virtual bool DispatchJSPropertyOp(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, ref System.IntPtr vp)
        {
            JS_PropertyDelegate getter;
            if (!jsidToGetter.TryGetValue(id, out getter)) return true;
            return getter(cx, obj, id, ref vp);
        }

        /// <summary>
        /// The setter counterpart of DispatchJSPropertyOp: the setter registered for the jsid runs
        /// (strict mode does not change it); a jsid with no setter is a no-op success.
        /// </summary>
        public virtual bool DispatchJSStrictPropertyOp(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, bool strict, ref System.IntPtr vp)
        {
            JS_PropertyDelegate setter;
            if (!jsidToSetter.TryGetValue(id, out setter)) return true;
            return setter(cx, obj, id, ref vp);
        }

        #endregion Standard Property Op Dispatchers

        #region New Object Management
        /// <summary>
        /// This creates a new Object instance without defining it on the JS context root.
        /// This is used for things like creating a new error object.
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="obj">New objects will be attached to this object.</param>
        /// <param name="proto">The prototype that the object inherits from.</param>
        /// <returns></returns>
        public IntPtr JSNewObject(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            BuildClass();
            JSClass aClass = m_oClass;
            
            IntPtr aClassPtr = Marshal.AllocHGlobal(Marshal.SizeOf<JSClass>(aClass));
            Marshal.StructureToPtr(aClass, aClassPtr, false);
            bool hasMethods = BuildMethods();
            
            // Unlike JSDefineObject, the object is not attached to any parent; obj is passed as
            // the engine's parent argument. The object is registered before building so that
            // callbacks made during setup can find it.
            m_oPointer = JS_NewObject(cxPtr, aClassPtr, proto, obj);
            KEEP_ALIVE_LIST[m_oPointer] = this;

            BuildMethodMap(cxPtr, hasMethods);
            bool hasProps = BuildProperties();
            BuildPropertyMap(cxPtr, hasProps);
            BuildChildren(cxPtr, m_oPointer);
            return m_oPointer;
        }

        /// <summary>
        /// Removes a JS Object from the interpreter, freeing up all memory
        /// associated with it.
        /// </summary>
        /// <param name="cxPtr">JSContext Pointer.</param>
        /// <param name="obj">JSObject Pointer.</param>
        /// <param name="proto"></param>
        public void JSDeleteObject(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            IntPtr result = IntPtr.Zero;
            // Only the property named by ClassName is deleted from obj. The KEEP_ALIVE_LIST entry
            // is left in place and is removed only by the finalizer.
            JS_DeleteProperty2(cxPtr, obj, this.ClassName, ref result);            
            if (m_oExtender != null)
            {
                m_oExtender = null;
            }
            m_oDelegates.Clear();
            m_oProperties.Clear();
            m_oMethods.Clear();
            m_oPointer = IntPtr.Zero;            
        }
        #endregion Necessary Methods

        #region Parameters
        /// <summary>
        /// Processes the optional parameters passed in on a method call.  
        /// 
        /// There are three possible data formats that can be passed in:
        /// 1) An single JSObject with key value pairs
        /// 2) Multiple arugments each mapped to a given parameter name
        /// 3) A single argument.  If more three arguments are available
        ///    the first arg will be used as the default, otherwise the
        ///    arguments do not matter.
        /// 
        /// This method does NOT do any legitemacy checks on the incoming arugments.
        /// All the data is available; it will be the responsibility of the caller to
        /// pull it out. 
        /// 
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="argc">Number of arguments.  0 for a method  call with out any parameters.</param>
        /// <param name="argv">Argument vector.</param>
        /// <param name="pArgumentNames">The ordered argument names.</param>
        /// <returns>A dictionary of all the argument names mapped to their passed in valued.  An empty dictionary if necessary.</returns>
        public Dictionary<String, IntPtr> ProcessOptionalParameters(System.IntPtr cx, uint argc, IntPtr[] argv, params string[] pArgumentNames)
        {
            Dictionary<String, IntPtr> aKeyValues = new Dictionary<string, IntPtr>();
            bool isSingleValue = true;
            // A lone object argument is read as named parameters only when more than one name is
            // expected. With a single expected name, the object is passed through positionally as
            // the value of that name.
            if (argc == 1 && pArgumentNames != null && pArgumentNames.Length > 1)
            {
                IntPtr aJSVal = argv[0];
                if (JavaScriptEngine.JSVAL_IS_OBJECT(argv[0]))
                {
                    isSingleValue = false;
                    IntPtr aArgs = JavaScriptEngine.JSVAL_TO_OBJECT(aJSVal);
                    bool hasAllProps = false;
                    foreach (String n in pArgumentNames)
                    {
                        IntPtr aProp = IntPtr.Zero;
                        // Names that the object lacks, or that hold undefined, are left out of the
                        // result, so callers must supply their own defaults for them.
                        if (JavaScriptEngine.JS_LookupUCProperty(cx, aArgs, n, ref aProp))
                        {
                            if (!JavaScriptEngine.JSVAL_IS_VOID(aProp))
                            {
                                // Despite its name, this flag becomes true as soon as any one of
                                // the expected names is found on the object.
                                hasAllProps = true;
                                aKeyValues[n] = aProp;
                            }
                        }
                    }
                    // When the object has none of the named keys, the whole object is taken as the
                    // value of the first parameter. Example: f({x:1}) with names ("a","b") yields
                    // a = that object.
                    if (!hasAllProps)
                    {
                        aKeyValues[pArgumentNames[0]] = aJSVal;
                    }
                }
            }
            if (isSingleValue && pArgumentNames != null)
            {
                // Extra arguments beyond the known names are ignored, and missing ones are simply
                // absent. Example: argc 3 with two names maps only argv[0] and argv[1].
                int length = Math.Min((int)argc, pArgumentNames.Length);
                for (int i = 0; i < length; i++)
                {
                    aKeyValues[pArgumentNames[i]] = argv[i];
                }
            }
            return aKeyValues;
        }
        #endregion

        #region Properties And Methods

        /// <summary>
        /// At this level there is no distinction between a getter and a setter.
        /// This should be called to create a new method callable in JavaScript.  Create a
        /// new method and add it as a places where jsatrpopdispatcher is called.
        /// </summary>
        /// <param name="pGetter"></param>
        /// <param name="pSetter"></param>
        /// <param name="pPropertyName"></param>
        /// <param name="pFlags"></param>
        public Nullable<Property> BuildProperty(JS_PropertyDelegate pGetter, JS_PropertyDelegate pSetter, string pPropertyName, byte pFlags)
        {
            // Delegates are kept in m_oDelegates so that the collector cannot free them while the
            // engine may still call them through the dispatchers.
            if (pGetter != null && !m_oDelegates.Contains(pGetter))
            {
                m_oDelegates.Add(pGetter);
            }
            if (pSetter != null && !m_oDelegates.Contains(pSetter))
            {
                m_oDelegates.Add(pSetter);
            }
            // A property without a getter is not recorded at all, so a setter-only property cannot
            // be created. The finalizer call that passes all nulls adds nothing.
            if (pGetter != null)
            {
                Property aProperty = new Property { attrs = pFlags, name = pPropertyName, originalJSPropertyOp = pGetter, originalJSStrictPropertyOp = pSetter };
                m_oProperties.Add(aProperty);
                return aProperty;
            }
            return null;
        }

        /// <summary>
        /// Creates a method that can be accessed and called by external JavaScript.
        /// </summary>
        /// <param name="pMethod">The method delegate. The method implementation.</param>
        /// <param name="pMethodName">The method name.</param>
        /// <param name="pNArgs">The number of arguments.</param>
        public void BuildMethod(JSNativeOld pMethod, string pMethodName, byte pNArgs)
        {
            Method method = new Method();
            method.jsNativeOld = pMethod;
            // Every method shares the same native entry point. The real delegate is stored
            // separately and is chosen later by FunctionDispatcher.
            method.jsFunctionSpec = new JSFunctionSpec(pMethodName, JSNative2Instance, pNArgs, 0, "");
            m_oMethods.Add(method);
        }

        public static bool ExecuteStaticFunctionDispatcher(System.IntPtr cx, uint argc, System.IntPtr vp)
        {
            // In the engine's call frame, vp[0] holds the callee function and vp[1] holds the this
            // object. The dispatcher instance is therefore looked up from vp + one value size.
            IJSValue value = JavaScriptEngine.CreateJSValue(IntPtr.Add(vp, JavaScriptEngine.JSValueSize));
            IJSValue objVal = value;
            return KEEP_ALIVE_LIST[objVal.ToObject].FunctionDispatcher(cx, argc, vp);
        }


        public virtual bool FunctionDispatcher(System.IntPtr cx, uint argc, System.IntPtr vp)
        {
            IJSValue value = JavaScriptEngine.CreateJSValue(vp);
            // If vp[0] is not a function object this is treated as a no-op success. It also
            // succeeds without doing anything when the function was not registered on this
            // instance.
            if (!value.IsObject) return true;
            
            if (!this.jsFuncToNativeOld.ContainsKey(value.ToObject)) return true;
            System.IntPtr oObj = jsFuncToNativeOld[value.ToObject].OriginalObj;
            JSNativeOld jsNative = jsFuncToNativeOld[value.ToObject].jsNativeOld;
            System.IntPtr[] args = new IntPtr[argc];
            for (int i = 0; i < (long)(argc); i++)
            {
                // Each argument is passed as the address of its slot, starting at vp[2] because
                // slots 0 and 1 hold the callee and this. Example: with an 8-byte value size,
                // argument 1 is at vp + 24.
                args[i] = IntPtr.Add(vp, (2 + i) * JavaScriptEngine.JSValueSize);
            }
            try
            {
                // Managed exceptions must not unwind into the native engine. Any exception is
                // reported, and false is returned so the script call fails.
                return jsNative(cx, oObj, argc, args, ref vp);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }            
        }

        /// <summary>
        /// This method is the main bulk of development for javascript object developing.
        /// This method is called automatically when the JSDefineObject() method is called.
        /// All properties for a specific object should be created in this method.
        /// </summary>
        protected virtual bool BuildProperties()
        {
            return false;
        }

        /// <summary>
        /// This method is the main bulk of development for javascript object developing.
        /// This method is called automatically when the JSDefineObject() method is called.
        /// All methods for a specific object should be created in this method.
        /// </summary>
        protected virtual bool BuildMethods()
        {
            return false;
        }

        /// <summary>
        /// This method finalizes the Methods map that will be used for the
        /// object in the interpreter's memory.
        /// </summary>
        protected void BuildMethodsFinalizer()
        {
            if (m_oExtender != null)
            {
                m_oExtender.BuildMethods();
            }
            // This adds a nameless entry; BuildMethodMap skips null names, so the entry only marks
            // the end of the list. Extender methods are added before it.
            BuildMethod(null, null, 0);
        }

        /// <summary>
        /// This method finalizes the PropertySpec map that will be used
        /// for the object in the interpreter's memory.
        /// </summary>
        protected void BuildPropertiesFinalizer()
        {
            if (m_oExtender != null)
            {
                m_oExtender.BuildProperties();
            }
            // All arguments are null, so BuildProperty adds nothing. The call only runs its
            // delegate bookkeeping.
            BuildProperty(null, null, null, 0);
        }
        #endregion Properties and Methods

        #region Class Building

		protected virtual uint ClassFlags
		{
			get { return 0; }
		}

        protected void BuildClass()
        {
			// The first argument is derived from ClassFlags, so a subclass turns on new-resolve
			// behaviour only by including JSCLASS_NEW_RESOLVE in its flags.
			// CreateJSClass takes the plain resolve hook when one is given, so it is left out for
			// a new-resolve class and the class gets jsNewResolve in its resolve slot.
			m_oClass = CreateJSClass(
				ClassName,
				ClassFlags,
				jsAddProperty,
				jsDelProperty,
				jsGetProperty,
				jsSetProperty,
				jsEnumerate,
				(ClassFlags & JSCLASS_NEW_RESOLVE) == JSCLASS_NEW_RESOLVE ? null : jsResolveStub,
				jsNewResolve,
				jsConvertStub,
				jsFinalizer);
        }

        #endregion Class Building

        /// <summary>
        /// Throws/defines a JS Object Error to the interpreter for a known error.
        /// </summary>
        /// <param name="cx">JSContext pointer.</param>
        /// <param name="pError">The known error.</param>
        /// <returns>False.</returns>
        public static bool ThrowError(System.IntPtr cx, JSErrorEnum pError)
        {
            IntPtr aJsObj = IntPtr.Zero;
            IntPtr aJsVal = IntPtr.Zero;
            string aError = null;
            string aErrString = null;
            // Only RangeError, TypeError and ReferenceError map to constructors the engine has
            // built in. Every other error is created with the generic Error constructor and then
            // renamed through its name property.
            bool isKnown = false;
            switch (pError)
            {
                case JSErrorEnum.RangeError:
                    isKnown = true;
                    aError = "RangeError";
                    aErrString = "Argument value is out of range.";
                    break;
                case JSErrorEnum.TypeError:
                    isKnown = true;
                    aError = "TypeError";
                    aErrString = "Wrong type of argument value.";
                    break;
                case JSErrorEnum.ReferenceError:
                    isKnown = true;
                    aError = "ReferenceError";
                    aErrString = "Reading a variable that does not exist.";
                    break;
                case JSErrorEnum.MissingArgError:
                    aError = "MissingArgError";
                    aErrString = "Missing required argument.";
                    break;
                case JSErrorEnum.NumberOfArgsError:
                    aError = "NumberOfArgsError";
                    aErrString = "Invalid number of arguments to a method.";
                    break;
                case JSErrorEnum.InvalidSetError:
                    aError = "InvalidSetError";
                    aErrString = "A property set is not valid or possible.";
                    break;
                case JSErrorEnum.InvalidGetError:
                    aError = "InvalidGetError";
                    aErrString = "A property get is not valid or possible.";
                    break;
                case JSErrorEnum.OutOfMemoryError:
                    aError = "OutOfMemoryError";
                    aErrString = "Out of memory condition occurred.";
                    break;
                case JSErrorEnum.NotSupportedError:
                    aError = "NotSupportedError";
                    aErrString = "Functionality not supported in this configuration";
                    break;
                case JSErrorEnum.NotSupportedHFTError:
                    aError = "NotSupportedHFTError";
                    aErrString = "HFT is not available.";
                    break;
                case JSErrorEnum.NotAllowedError:
                    aError = "NotAllowedError";
                    aErrString = "Method or property is not allowed for security reasons.";
                    break;
                case JSErrorEnum.GeneralError:
                    aError = "GeneralError";
                    aErrString = "Unspecified error cause.";
                    break;
                case JSErrorEnum.RaiseError:
                    aError = "RaiseError";
                    aErrString = "Mirilix internal error.";
                    break;
                case JSErrorEnum.DeadObjectError:
                    aError = "DeadObjectError";
                    aErrString = "Object is dead.";
                    break;

                case JSErrorEnum.HelpError:
                    aError = "HelpError";
                    aErrString = "User requested for help with a method.";
                    break;
            }

            // The error object is built by calling the named constructor on the global object with
            // the message as its only argument. If the message string cannot be created, no
            // exception is set, and the method still returns false.
            aJsVal = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, aErrString));
            if (aJsVal != IntPtr.Zero)
            {
                string errorFunction = isKnown ? aError : "Error";

                IntPtr global = JS_GetGlobalForScopeChain(cx);
                // This holds a single engine value for the constructor's result. It is freed after
                // the exception is set, in both the success and failure paths.
                IntPtr result = Marshal.AllocHGlobal(IntPtr.Size);
                bool status = JS_CallFunctionName(cx, global, errorFunction, 1, aJsVal, result);
                if (status)
                {
                    IJSValue returnValue = JavaScriptEngine.CreateJSValue(result);
                    aJsObj = returnValue.ToObject;
                    if (!isKnown)
                    {
                        IntPtr name = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, aError));
                        JavaScriptEngine.JS_SetUCProperty(cx, aJsObj, "name", name);
                    }
                    
                    JS_SetPendingException(cx, returnValue);
                }

                Marshal.FreeHGlobal(result);
            }
            // The method always returns false, so callbacks can end with return ThrowError(...) to
            // signal failure to the engine.
            return false;
        }

        protected static IntPtr CreateColor(System.IntPtr cx, BBColor pColor)
        {
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            // Transparency is detected by comparing ARGB values, so only an exact match gives
            // ["T"]. Any other colour, including a partly transparent one, becomes RGB and its
            // alpha is dropped.
            if (pColor.ToArgb() == BBColor.Transparent.ToArgb())
            {
                IntPtr val = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, "T"));
                JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref val);
            }
            else
            {
                IntPtr val = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, "RGB"));
                JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref val);
                // Channels are scaled from 0–255 into 0–1. Example: R=255, G=128, B=0 gives
                // ["RGB", 1, 0.502, 0].
                float[] colorNum = { pColor.R / 255f, pColor.G / 255f, pColor.B / 255f };
                for (int i = 0; i < colorNum.Length; i++)
                {
                    IntPtr value = IntPtr.Zero;
                    JavaScriptEngine.JS_NewNumberValue(cx, colorNum[i], ref value);
                    JavaScriptEngine.JS_SetElement(cx, arrayObj, i + 1, ref value);
                }
            }
            return JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);
        }
        protected static void CreateColor(System.IntPtr cx, BBColor pColor, ref IntPtr vp)
        {
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            if (pColor.ToArgb() == BBColor.Transparent.ToArgb())
            {
                IntPtr val = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, "T"));
                JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref val);
            }
            else
            {
                IntPtr val = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, "RGB"));
                JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref val);
                float[] colorNum = { pColor.R / 255f, pColor.G / 255f, pColor.B / 255f };
                for (int i = 0; i < colorNum.Length; i++)
                {
                    IntPtr value = IntPtr.Zero;
                    JavaScriptEngine.JS_NewNumberValue(cx, colorNum[i], ref value);
                    JavaScriptEngine.JS_SetElement(cx, arrayObj, i + 1, ref value);
                }
            }
            JavaScriptEngine.SetObjectRVal(cx, arrayObj, ref vp);
        }

        /// <summary>
        /// Parses the color array.  Returns true if a good conversion happened.  False otherwise
        /// </summary>
        /// <param name="cx">The cx.</param>
        /// <param name="pJSVal">The p JS val.</param>
        /// <param name="pColor">Color of the p.</param>
        /// <returns></returns>
        protected static bool TryParseColor(System.IntPtr cx, System.IntPtr pJSVal, out BBColor pColor)
        {
            pColor = BBColor.Transparent;
            if (JavaScriptEngine.JSVAL_IS_OBJECT(pJSVal))
            {
                System.IntPtr obj = JavaScriptEngine.JSVAL_TO_OBJECT(pJSVal);
                if (JavaScriptEngine.JS_IsArrayObject(cx, obj))
                {
                    uint length = 0;
                    if (JavaScriptEngine.JS_GetArrayLength(cx, obj, ref length))
                    {
                        IntPtr curItem = IntPtr.Zero;
                        if (length > 0 && JavaScriptEngine.JS_GetElement(cx, obj, 0, ref curItem) && JavaScriptEngine.JSVAL_IS_STRING(curItem))
                        {
                            IntPtr colorSpaceObj = JavaScriptEngine.JS_ValueToString(cx, curItem);
                            System.String colorSpace = JavaScriptEngine.JS_GetStringBytes(cx, colorSpaceObj);
                            bool hasFailed = false;
                            // The colour components are taken from every element after the
                            // colour-space name. A length of 1 gives an empty component array.
                            float[] components = new float[length - 1];
                            for (int i = 0; i < components.Length; i++)
                            {
                                System.IntPtr value = System.IntPtr.Zero;
                                if (JavaScriptEngine.JS_GetElement(cx, obj, i + 1, ref value))
                                {
                                    if (JavaScriptEngine.JSVAL_IS_NUMBER(value))
                                    {
                                        double componentValue = 0;
                                        if (JavaScriptEngine.JS_ValueToNumber(cx, value, ref componentValue))
                                        {
                                            components[i] = (float)componentValue;
                                        }
                                        else
                                        {
                                            hasFailed = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        hasFailed = true;
                                        break;
                                    }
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
                                IColorspaceFactory colorspaceFactory = DradeZa.Dependencies.PDFFactory.Internal.GetColorSpaceFactory();
                                // The component count must match the colour space: G takes 1, RGB
                                // takes 3 and CMYK takes 4. An unknown name or a wrong count
                                // returns false and leaves pColor as Transparent.
                                switch (colorSpace)
                                {
                                    case "G":
                                        if (components.Length == 1)
                                        {
                                            colorSpaceRef = colorspaceFactory.CreateDeviceGray();
                                        }
                                        break;
                                    case "RGB":
                                        if (components.Length == 3)
                                        {
                                            colorSpaceRef = colorspaceFactory.CreateDeviceRGB();
                                        }
                                        break;
                                    case "CMYK":
                                        if (components.Length == 4)
                                        {
                                            colorSpaceRef = colorspaceFactory.CreateDeviceCMYK();
                                        }
                                        break;
                                    case "T":
                                        // "T" is accepted with any number of extra elements, as
                                        // long as each of them is numeric.
                                        pColor = BBColor.Transparent;
                                        return true;
                                }
                                if (colorSpaceRef != null)
                                {
                                    pColor = colorSpaceRef.ParseColor(components);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        protected bool GetArg(Dictionary<String, IntPtr> pArgs, string pKey, bool pDefault)
        {
            IntPtr aObj;
            if (pArgs.TryGetValue(pKey, out aObj))
            {
                // The boolean and int getters read the raw value with no conversion or type check.
                // Only the string and double variants convert through the engine.
                return JavaScriptEngine.JSVAL_TO_BOOLEAN(aObj);
            }
            return pDefault;
        }
        protected int GetArg(Dictionary<String, IntPtr> pArgs, string pKey, int pDefault)
        {
            IntPtr aObj;
            if (pArgs.TryGetValue(pKey, out aObj))
            {
                return JavaScriptEngine.JSVAL_TO_INT(aObj);
            }
            return pDefault;
        }
        protected string GetArg(Dictionary<String, IntPtr> pArgs, string pKey, string pDefault, System.IntPtr cx)
        {
            IntPtr aObj;
            if (pArgs.TryGetValue(pKey, out aObj))
            {
                return JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, aObj));
            }
            return pDefault;
        }
        protected double GetArg(Dictionary<String, IntPtr> pArgs, string pKey, double pDefault, System.IntPtr cx)
        {
            IntPtr aObj;
            double aValue = pDefault;
            if (pArgs.TryGetValue(pKey, out aObj))
            {
                // If the conversion fails, aValue may be left as it is, and in that case the
                // default is returned.
                JavaScriptEngine.JS_ValueToNumber(cx, aObj, ref aValue);
            }
            return aValue;
        }

        protected bool GetFalse(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, ref System.IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, false, ref vp);
            return true;
        }

        protected bool GetTrue(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, ref System.IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, true, ref vp);
            return true;
        }

        /// <summary>
        /// Sets the nothing.  This is always a no op.
        /// </summary>
        /// <param name="cx">The cx.</param>
        /// <param name="obj">The obj.</param>
        /// <param name="id">The id.</param>
        /// <param name="vp">The vp.</param>
        /// <returns></returns>
        protected bool SetNothing(System.IntPtr cx, System.IntPtr obj, System.IntPtr id, ref System.IntPtr vp)
        {
            return true;
        }

        public static IntPtr RectangleToJSArray(System.IntPtr cx, BBRectangle pRect)
        {
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            IntPtr arrayVal = JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);
            IntPtr attrVal = JavaScriptEngine.INT_TO_JSVAL(pRect.Left);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref attrVal);
            attrVal = JavaScriptEngine.INT_TO_JSVAL(pRect.Top);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 1, ref attrVal);
            attrVal = JavaScriptEngine.INT_TO_JSVAL(pRect.Right);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 2, ref attrVal);
            attrVal = JavaScriptEngine.INT_TO_JSVAL(pRect.Bottom);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 3, ref attrVal);
            return arrayVal;
        }

        public static void RectangleToJSArray(System.IntPtr cx, BBRectangle pRect, ref IntPtr vp)
        {
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            JavaScriptEngine.SetObjectRVal(cx, arrayObj, ref vp);
            IntPtr attrVal = JavaScriptEngine.INT_TO_JSVAL(pRect.Left);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref attrVal);
            attrVal = JavaScriptEngine.INT_TO_JSVAL(pRect.Top);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 1, ref attrVal);
            attrVal = JavaScriptEngine.INT_TO_JSVAL(pRect.Right);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 2, ref attrVal);
            attrVal = JavaScriptEngine.INT_TO_JSVAL(pRect.Bottom);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 3, ref attrVal);
        }

        public static IntPtr RectangleToJSArray(System.IntPtr cx, BBRectangleF pRect)
        {
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            IntPtr arrayVal = JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);
            IntPtr attrVal = IntPtr.Zero;
            double edge = pRect.Left;
            JavaScriptEngine.JS_NewNumberValue(cx, edge, ref attrVal);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref attrVal);
            edge = pRect.Top;
            JavaScriptEngine.JS_NewNumberValue(cx, edge, ref attrVal);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 1, ref attrVal);
            edge = pRect.Right;
            JavaScriptEngine.JS_NewNumberValue(cx, edge, ref attrVal);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 2, ref attrVal);
            edge = pRect.Bottom;
            JavaScriptEngine.JS_NewNumberValue(cx, edge, ref attrVal);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 3, ref attrVal);
            return arrayVal;
        }

        public static void RectangleToJSArray(System.IntPtr cx, BBRectangleF pRect, ref IntPtr vp)
        {
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            JavaScriptEngine.SetObjectRVal(cx, arrayObj, ref vp);
            IntPtr attrVal = IntPtr.Zero;
            double edge = pRect.Left;
            JavaScriptEngine.JS_NewNumberValue(cx, edge, ref attrVal);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref attrVal);
            edge = pRect.Top;
            JavaScriptEngine.JS_NewNumberValue(cx, edge, ref attrVal);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 1, ref attrVal);
            edge = pRect.Right;
            JavaScriptEngine.JS_NewNumberValue(cx, edge, ref attrVal);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 2, ref attrVal);
            edge = pRect.Bottom;
            JavaScriptEngine.JS_NewNumberValue(cx, edge, ref attrVal);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 3, ref attrVal);
        }
        /// <summary>
        /// Converts a JSArray rectangle into an Avx Rectangle.  Returns true if a rectangle was converted, false otherwise.
        /// </summary>
        /// <param name="cx">The cx.</param>
        /// <param name="pJSRect">The p JS rect.</param>
        /// <param name="pRect">The p rect.</param>
        /// <returns></returns>
        public static bool JSArrayToRectangle(System.IntPtr cx, System.IntPtr pJSRect, out BBRectangleF pRect)
        {
            pRect = BBRectangleF.Empty;
            if (JavaScriptEngine.JSVAL_IS_OBJECT(pJSRect))
            {
                System.IntPtr obj = JavaScriptEngine.JSVAL_TO_OBJECT(pJSRect);
                if (JavaScriptEngine.JS_IsArrayObject(cx, obj))
                {
                    uint length = 0;
                    if (JavaScriptEngine.JS_GetArrayLength(cx, obj, ref length) && length >= 0)
                    {
                        // Exactly four elements are required. The unsigned length >= 0 test above
                        // is always true.
                        if (length != 4)
                        {
                            return false;
                        }
                        double l = 0, t = 0, r = 0, b = 0;
                        System.IntPtr value = System.IntPtr.Zero;
                        // A non-numeric or unreadable element leaves that coordinate at 0 and does
                        // not fail the conversion. Example: [1,"x",3,4] gives LTRB (1,0,3,4).
                        if (JavaScriptEngine.JS_GetElement(cx, obj, 0, ref value) && JavaScriptEngine.JSVAL_IS_NUMBER(value))
                        {
                            JavaScriptEngine.JS_ValueToNumber(cx, value, ref l);
                        }
                        if (JavaScriptEngine.JS_GetElement(cx, obj, 1, ref value) && JavaScriptEngine.JSVAL_IS_NUMBER(value))
                        {
                            JavaScriptEngine.JS_ValueToNumber(cx, value, ref t);
                        }
                        if (JavaScriptEngine.JS_GetElement(cx, obj, 2, ref value) && JavaScriptEngine.JSVAL_IS_NUMBER(value))
                        {
                            JavaScriptEngine.JS_ValueToNumber(cx, value, ref r);
                        }
                        if (JavaScriptEngine.JS_GetElement(cx, obj, 3, ref value) && JavaScriptEngine.JSVAL_IS_NUMBER(value))
                        {
                            JavaScriptEngine.JS_ValueToNumber(cx, value, ref b);
                        }
                        pRect = BBRectangleF.FromLTRB( (float) l, (float) t, (float) r, (float) b);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the name of the file from arguments.
        /// 
        /// The pTag will be used when no file path is provided, if it's null, blank will be used.
        /// </summary>
        /// <param name="cx">The cx.</param>
        /// <param name="pDoc">The p doc.</param>
        /// <param name="pArguments">The p arguments.</param>
        /// <param name="pPrompt">if set to <c>true</c> [p prompt].</param>
        /// <param name="pFileExtension">The file extension, including the '.' . Example ".txt"</param>
        /// <param name="pFilePath">The file path.</param>
        /// <returns>False is there was a issue</returns>
        public static bool GetFileNameFromArgs(
            System.IntPtr cx,           //      JSContext pointer.      
            Document pDoc,              //      JS Document element.    
            Dictionary<string, System.IntPtr> pArguments, // Argument vector. 
            string pArgKey,             // Method argument.                
            string pTag,                // Tag to be added to file name.   
            string pFileExtension,      // Extension of the file           
            bool pCheckPrivileges,      // Bool that will (if True) check JS privileges


            out bool pPrompt,           // if true, the 'Save As' dialog will be open.       
            out string pFilePath        // Path of the file   
            )
        {
            pPrompt = false;
            pFilePath = null;

            System.IntPtr aObj;

            if (pArguments.TryGetValue(pArgKey, out aObj))                                      // If the Key exits, theValue is the path of the file
            {
                if(pCheckPrivileges)
                {
                    // Check if we have privilige to write in the file path
                    if( ! pDoc.JavaScriptContext.HasPrivileges())
                    {
                        return ThrowError(cx, JSErrorEnum.NotAllowedError);
                    }
                }

                if (JavaScriptEngine.JSVAL_IS_STRING(aObj))
                {
                    System.IntPtr aValue = JavaScriptEngine.JS_ValueToString(cx, aObj);
                    pFilePath = JavaScriptEngine.JS_GetStringBytes(cx, aValue);

                }
                else
                {
                    // A non-string value for the key falls back to the document's own path with
                    // the requested extension, and it asks for the Save As prompt.
                    pPrompt = true;
                    pFilePath = pDoc.FileSource.GetFullPath();
                    pFilePath = Path.ChangeExtension(pFilePath, pFileExtension);
                }


                //Verify the extension
                if (Path.GetExtension(pFilePath).ToLower() != pFileExtension )
                {
                    return ThrowError(cx, JSErrorEnum.RangeError);
                }

                //Verify if a directory value was provided, otherwise intert the one from theDocument
                if (String.IsNullOrEmpty(Path.GetDirectoryName(pFilePath)))
                {
                    // A bare file name is placed in the document's directory. Example: "out.txt"
                    // next to C:\docs\a.pdf gives C:\docs\out.txt.
                    pFilePath = Path.GetDirectoryName(pDoc.FileSource.GetFullPath()) + @"\" + Path.GetFileNameWithoutExtension(pFilePath) + pFileExtension;

                    //Verify the directory, it should be vallid
                    if (String.IsNullOrEmpty(Path.GetDirectoryName(pFilePath)))
                    {
                        return ThrowError(cx, JSErrorEnum.RangeError);
                    }                    
                }

                else
                {
                    Mirilix.Core.Utilities.IO.IFileSource fsViewer =  Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFilePath, false);
                    // A path that already has a directory is resolved to its full form through the
                    // file source, and the file name is then rebuilt with the required extension.
                    pFilePath = Path.GetDirectoryName(fsViewer.GetFullPath()) + @"\" + Path.GetFileNameWithoutExtension(pFilePath) + pFileExtension ;
                }
            }
            else                                                                              // If there is no path, built a path using the current one              
            {
                if (pTag == null)
                {
                    pTag = "";
                }
                pPrompt = true;
                // Example: document C:\docs\a.pdf with pTag "_x" and ".txt" gives C:\docs\a_x.txt.
                pFilePath = Path.GetDirectoryName(pDoc.FileSource.GetFullPath()) + @"\" + Path.GetFileNameWithoutExtension(pDoc.FileSource.GetFullPath()) + pTag + pFileExtension ;
            }

            return true;
        }

        public static BBRectangleF ConvertToUserSpaceRect(Page pPage, BBRectangleF pPDFRect)
        {
            BBRectangleF cropBox = pPage.CropBox;
            BBRectangleF pdfRect = pPDFRect;

            // A rotation that is not one of 0, 90, 180 or 270, including a negative one, falls to
            // the default branch and is handled like 0.
            switch (pPage.Rotate % 360)
            {
                case 0:
                    // At rotation 0, the rectangle is shifted by the crop box origin and its top
                    // and bottom are swapped. Example: crop (0,0), rect L=10 T=20 H=5 gives top 25
                    // and bottom 20.
                    pdfRect = BBRectangleF.FromLTRB(pdfRect.Left - cropBox.Left,
                                                    pdfRect.Top - cropBox.Top + pdfRect.Height,
                                                    pdfRect.Right - cropBox.Left,
                                                    pdfRect.Top - cropBox.Top);
                    break;
                case 90:
                    pdfRect = BBRectangleF.FromLTRB(pdfRect.Bottom - cropBox.Top - pdfRect.Height,
                                                                    -pdfRect.Right + cropBox.Right + pdfRect.Width,
                                                                    pdfRect.Top - cropBox.Top + pdfRect.Height,
                                                                    -pdfRect.Right + cropBox.Right);
                    break;
                case 180:
                    pdfRect = BBRectangleF.FromLTRB(-pdfRect.Right + cropBox.Right,
                                                                    cropBox.Height + cropBox.Top - pdfRect.Top,
                                                                    -pdfRect.Right + cropBox.Right + pdfRect.Width,
                                                                    cropBox.Height + cropBox.Top - pdfRect.Bottom);
                    break;
                case 270:
                    pdfRect = BBRectangleF.FromLTRB(cropBox.Height + cropBox.Top - pdfRect.Bottom,
                                                            pdfRect.Right - cropBox.Right + cropBox.Width,
                                                            cropBox.Height + cropBox.Top - pdfRect.Top,
                                                            pdfRect.Left - cropBox.Left);
                    break;
                default:
                    pdfRect = BBRectangleF.FromLTRB(pdfRect.Left - cropBox.Left,
                                                    pdfRect.Top - cropBox.Top + pdfRect.Height,
                                                    pdfRect.Right - cropBox.Left,
                                                    pdfRect.Top - cropBox.Top);
                    break;
            }
            return pdfRect;
        }

        public static BBRectangleF ConvertFromUserSpaceRect(Page pPage, BBRectangleF pUserRect)
        {
            //LEFT = XTOP   TOP = YTOP

            BBRectangleF userRect = pUserRect;
            BBRectangleF cropBox = pPage.CropBox;

            switch (pPage.Rotate % 360)
            {
                case 0:
                    // This is the inverse of ConvertToUserSpaceRect. It is built from a negative
                    // height so that top and bottom swap back into PDF orientation.
                    userRect = new BBRectangleF(userRect.Left + cropBox.Left,
                                                userRect.Top + cropBox.Top + userRect.Height,
                                                userRect.Width, -userRect.Height);
                    break;
                case 90:
                    userRect = new BBRectangleF(cropBox.Right - userRect.Bottom + userRect.Height,
                                                            cropBox.Top + userRect.Left ,
                                                            -userRect.Height, userRect.Width);
                    break;
                case 180:
                    userRect = new BBRectangleF(cropBox.Right - userRect.Right,
                                                cropBox.Bottom - userRect.Top,
                                                userRect.Width, -userRect.Height);
                    break;
                case 270:
                    userRect = new BBRectangleF(cropBox.Left + userRect.Bottom,
                                                            cropBox.Bottom - userRect.Right,
                                                             -userRect.Height, userRect.Width);
                    break;
                default:
                    userRect = new BBRectangleF(userRect.Left + cropBox.Left,
                                                userRect.Top + cropBox.Top + userRect.Height,
                                                userRect.Width, -userRect.Height);
                    break;
            }
            return userRect;
        }
        
        /// <summary>
        /// Transforms the path to the DI path
        /// 
        /// 
        /// Change the backslash for two forward slash characters, convert the colon as part of the drive designator to a single forward slash character, 
        /// then preface the string with a single forward slash character. 
        /// 
        /// http://helpx.adobe.com/acrobat/using/reading-pdfs-javascript.html#fileuri
        /// 
        /// </summary>
        /// <param name="pPath">The p path.</param>
        /// <returns></returns>
        protected string PlatformToDIPath(string pPath)
        {
            // Example: "C:\dir\f.pdf" becomes "/C/dir/f.pdf". Every colon is removed, not only the
            // one after the drive letter.
            pPath = pPath.Replace('\\', '/');
            if (pPath.IndexOf(':') > -1)
            {
                pPath = "/" + pPath.Replace(":", "");
            }
            return pPath;
        }

        /// <summary>
        /// Transform the DI path into a platform style path.
        /// </summary>
        /// <param name="pPath">The p path.</param>
        /// <returns></returns>
        protected string DIPathToPlatform(string pPath)
        {
            if (pPath.Contains("/"))
            {
                pPath = pPath.Replace('/', '\\');
                // This restores a drive letter only when the path has the "\X\" form. Example:
                // "/C/dir/f.pdf" becomes "C:\dir\f.pdf". A path without a slash is returned
                // unchanged.
                if (pPath.Length > 3 && pPath[0] == '\\' && pPath[2] == '\\')
                {
                    pPath = pPath[1] + @":\" + pPath.Substring(3);
                }
            }
            return pPath;
        }
    }
}
