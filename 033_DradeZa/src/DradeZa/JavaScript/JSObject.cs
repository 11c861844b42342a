#region Namespaces
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
#endregion
namespace DradeZa.JavaScript
{
    /// <summary>
    /// Notes for creation of new object:
    /// 1) Create the object
    ///     -JSGetProperty:      Cases used for getting properties. 
    ///     -JSSetProperty:      Cases for setting properties.
    ///     -JSNewResolve:       Cases for adding properties to the object lazilly.
    ///     -ClassName:          The name of the object, as used in Javascript code.
    ///     -ClassFlags:         All of the Javascript class flags desired for the JSClass.  This is where you would define whether or not an object uses resolve.
    /// 2) In the object that will own this new object:
    ///     a) Define a new member variable.
    ///     b) Define a new case in JSGetProperty (if the object can be accessed as a property of another object).
    ///     c) Define a new case in JSSetProperty.  This can be as simple as just returning without doing anything (in which case the object will be read only).
    /// </summary>
    public abstract class JSObject
    {
        protected JavaScriptEngine.JSClass m_oClass;
        /// <summary>
        /// Function specs collected by BuildMethods. They are kept so the define paths can register
        /// them after the native object exists.
        /// </summary>
        List<JavaScriptEngine.JSFunctionSpec> m_oFunctions;
        List<JavaScriptEngine.JSPropertySpec> m_oProperties;
        /// <summary>
        /// Holds getter and setter delegates so they stay referenced from managed code while the
        /// native property specs point at them. Close and JSDeleteObject clear this list, so no
        /// native callback may fire after either one runs.
        /// </summary>
        protected List<JavaScriptEngine.JS_PropertyDelegate> m_oDelegates;
        /// <summary>
        /// Holds the constructor delegate handed to JS_InitClass so it stays referenced.
        /// </summary>
        private JavaScriptEngine.JSNative m_oConstructor;
        protected IntPtr m_oPointer;
        protected IJSExtender m_oExtender;
        /// <summary>
        /// Static map from each native object pointer to the managed object that defined it.
        /// JSFinalize looks objects up here, and every define path adds an entry. A pointer that is
        /// used again simply overwrites its earlier entry.
        /// </summary>
        static Dictionary<IntPtr, JSObject> m_oJSInstanceMapping = new Dictionary<IntPtr, JSObject>();
        public enum JSErrorEnum
        {
            RangeError,                         // Parameter out of range.
            TypeError,                          // The type of a parameter was wrong.  In other words, an int was passed in but a string was needed.
            ReferenceError,                     // Something not existing was used.  In other words, an undefined object was used.
            MissingArgError,                    // Parameters needed for a method are missing.
            NumberOfArgsError,                  // Incorrect number of parameters passed in.
            InvalidGetError,                    // A getter was called in an illegal way.
            InvalidSetError,                    // A setter was called in an illegal way.
            OutOfMemoryError,                   // Out of memory condition occurred.
            NotSupportedError,                  // Functionality not supported in this configuration
            NotSupportedHFTError,               // HFT is not available
            NotAllowedError,                    // Method or property in not allowed for security reasons
            GeneralError,                       // Unspecified error cause
            RaiseError,                         // Generic error for internal Mirilix use
            DeadObjectError,                    // Dead object error
            HelpError                           // Need to print help
        };

        #region Constructors
        /// <summary>
        /// This is the base constructor, which sets up the basic operations of all JSObject types.
        /// </summary>
        protected JSObject()
        {
            m_oDelegates = new List<JavaScriptEngine.JS_PropertyDelegate>();
            m_oPointer = IntPtr.Zero;
            m_oFunctions = new List<JavaScriptEngine.JSFunctionSpec>();
            m_oProperties = new List<JavaScriptEngine.JSPropertySpec>();
            // Hook for user code that extends this object. It may be null. When it is set, the two
            // Build*Finalizer methods let it add methods and properties before the terminator
            // entry goes in.
            m_oExtender = Documents.CheckForExtension(this);  // Code created by user to extend JavaScript objects.
        }
        #endregion

        #region Properties
        protected abstract string ClassName
        {
            get;
        }
        public IntPtr Pointer { get { return m_oPointer; } }
        #endregion

        #region Workers
        /// <summary>
        /// Implements the Close method.
        /// </summary>
        public virtual void Close()
        {
            m_oDelegates.Clear();
        }

        /// <summary>
        /// Implements the Finalize method, which removes all references to this object.
        /// </summary>
        /// <param name="cx">A pointer to a JSContext structure.</param>
        /// <param name="obj">A pointer to a JSObject structure.</param>
        static private void JSFinalize(IntPtr cx, IntPtr obj)
        {
            JSObject oObject;

            if (m_oJSInstanceMapping.TryGetValue(obj, out oObject))
            {
                // Close runs before the map entry is removed, so the managed object is still
                // reachable while it releases its delegates.
                oObject.Close();
                m_oJSInstanceMapping.Remove(obj);
            }
        }

        /// <summary>
        /// Gets whatever property is associated with the above getter.  This is a cheater method!
        /// All real implementations should implement a getter having this pattern.
        /// </summary>
        /// <param name="cx">A pointer to a JSContext structure.</param>
        /// <param name="obj">A pointer to a JSObject structure.</param>
        /// <param name="id">The jsval associated with the property ID.  jsval type categories are: string, number, int, double, and boolean.</param>
        /// <param name="vp">A jsval.  The caller passes in an initialized but empty jsval which may be modified by the function with a new value.</param>
        /// <returns>true if successful, false otherwise (this will cause the JavaScript interpreter to report an error).</returns>
        virtual public bool JSGetProperty(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            return true;
        }

        /// <summary>
        /// Sets whatever property is associated with the above setter.  This is a cheater method!
        /// All real implementations should implement a setter having this pattern.
        /// </summary>
        /// <param name="cx">A pointer to a JSContext structure.</param>
        /// <param name="obj">A pointer to a JSObject structure.</param>
        /// <param name="id">The jsval associated with the property ID.  jsval type categories are: string, number, int, double, and boolean.</param>
        /// <param name="vp">A jsval.  The caller passes in an initialized jsval which may be used by outselves in the function for setting the specific property.</param>
        /// <returns>true if successful, false otherwise (this will cause the JavaScript interpreter to report an error).</returns>
        virtual public bool JSSetProperty(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            return true;
        }

        /// <summary>
        /// The part of the JSClass which declares a lazy resolver function.  Basically when an unrecognized object
        /// is found this function is called.  Properties and methods which will be created here repeated calls for
        /// the same method/property on the js object will nor be called because they will be created on the js object.
        /// This can greatly decrease load times.
        /// Only ever needs to be defined if object lazy function is actually defined in the ClassFlags for this object.
        /// </summary>
        /// <param name="cx">A pointer to a JSContext structure.</param>
        /// <param name="obj">A pointer to a JSObject structure.</param>
        /// <param name="id">The jsval associated with the property ID.  jsval type categories are: string, number, int, double, and boolean.</param>
        /// <param name="flags">The type of access being made for this property such as set, get, new, named, decide, etc.</param>
        /// <param name="vp">A jsval.  The caller passes in an initialized jsval which may be used by outselves in the function for setting the specific property.</param>
        /// <returns>true if successful, false otherwise.</returns>
        virtual public bool JSNewResolve(IntPtr cx, IntPtr obj, int id, uint flags, ref IntPtr vp)
        {
            return true;
        }

        /// <summary>
        /// By implementing this method your object will be able to immediately create any of its property and method
        /// children that it owns.  All objects that exist below your object get automatically built.
        /// </summary>
        /// <param name="cx">A pointer to the context structure.</param>
        /// <param name="obj">A pointer to a js object structure.</param>
        public virtual void BuildChildren(IntPtr cx, IntPtr obj)
        {
            return;
        }

        /// <summary>
        /// JS_ConstructObject calls this no-op implementation of JSConstructor when defined objects are constructed
        /// without an explicit constructor function callable as an entry in the Class.construct hook table from
        /// JS_InitClass.
        /// </summary>
        /// <param name="cx">A pointer to a JSContext structure.</param>
        /// <param name="obj">A pointer to a JSObject structure.</param>
        /// <param name="argc">The number of arguments passed in.</param>
        /// <param name="argv">The JavaScript values of the arguments passed in.</param>
        /// <param name="rval">A JavaScript value being returned.</param>
        /// <returns>True if successful, false if not.</returns>
        public bool JSConstructor(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            return true;
        }

        /// <summary>
        /// Defines the JavaScript object for the global space.  Note this object
        /// is permanent.  Only what is defined in this object may access it while
        /// other objects are available by default.
        /// </summary>
        /// <param name="cxPtr">See cxPtr in JSInitClass</param>
        /// <returns>See return value in JSInitClass</returns>
        public IntPtr JSInitGlobal(IntPtr cxPtr)
        {
            // The 0x00000004 flag is the same bit BuildClass tests to choose lazy resolution. Here
            // it is paired with engine stubs only, so this object's own JSGetProperty,
            // JSSetProperty and JSNewResolve are never wired in.
            JavaScriptEngine.JSClassNative oClass = new JavaScriptEngine.JSClassNative("global", 0x00000004, JavaScriptEngine.JS_GetPropertyStub(), JavaScriptEngine.JS_GetPropertyStub(), JavaScriptEngine.JS_GetPropertyStub(), JavaScriptEngine.JS_GetPropertyStub(),
                JavaScriptEngine.JS_GetEnumerateStub(), JavaScriptEngine.JS_GetResolveStub(), JavaScriptEngine.JS_GetConvertStub(), JavaScriptEngine.JS_GetFinalizeStub());

            // Allocate native memory for the class definition.
            IntPtr nativePtr = Marshal.AllocHGlobal(Marshal.SizeOf(oClass));

            // Copy the class definition into the native memory.
            Marshal.StructureToPtr(oClass, nativePtr, false);

            // JS_NewObject defines the global js object.
            m_oPointer = JavaScriptEngine.JS_NewObject(cxPtr, nativePtr, IntPtr.Zero, IntPtr.Zero);
            
            // Build the functions to call for the object itself.
            bool bMethods = BuildMethods();

            // Define methods and properties on the native object.
            if (bMethods)
            {
                // The spec list ends with a null-named terminator added by BuildMethodsFinalizer.
                // That entry is skipped here because functions are defined one by one, not passed
                // as an array.
                foreach (JavaScriptEngine.JSFunctionSpec oFunction in m_oFunctions)
                {
                    if (oFunction.name != null)
                    {
                        JavaScriptEngine.JS_DefineFunction(cxPtr, m_oPointer, oFunction.name, oFunction.call, oFunction.nargs, oFunction.flags);
                    }
                }
            }

            // Build the properties for the object itself.
            bool bProperties = BuildProperties();

            // Define the properties on the native object
            if (bProperties)
            {
                // Properties, unlike functions, go to the engine as one marshalled array. That
                // array relies on the null-named terminator added by BuildPropertiesFinalizer to
                // mark where it ends.
                JavaScriptEngine.JSPropertySpecArray oPSA = new JavaScriptEngine.JSPropertySpecArray(m_oProperties.ToArray());
                IntPtr pJSPS = JavaScriptEngine.MarshalJSPropertySpecArray(oPSA);
                JavaScriptEngine.JS_DefineProperties(cxPtr, m_oPointer, pJSPS);
            }

            // compile the object and all of its children.
            BuildChildren(cxPtr, m_oPointer);

            // Map the C# object and the JavaScript object.
            m_oJSInstanceMapping[m_oPointer] = this;

            // return the compiled object.
            return m_oPointer;
        }

        public IntPtr JSInitClass(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            // Stored in a field so the constructor delegate stays referenced while the native
            // class points at it.
            m_oConstructor = JSConstructor;
            JavaScriptEngine.JSNative oConstructor = m_oConstructor;

            // Build the actual methods of the class.
            BuildClass();
            // BuildClass has to run before this call, because m_oClass is only assigned inside
            // BuildClass.
            JavaScriptEngine.JSClassNative oClass = m_oClass.JSClass_();

            // Create a native pointer to this object definition.  
            IntPtr nativePtr = Marshal.AllocHGlobal(Marshal.SizeOf(oClass));

            // Copy the class definition into the native memory.
            Marshal.StructureToPtr(oClass, nativePtr, false);

            // Build the functions to call for this class
            bool bMethods = BuildMethods();

            // Stays IntPtr.Zero when BuildMethods reports nothing, and JS_InitClass then receives
            // no function table.
            IntPtr pFunctions = IntPtr.Zero;

            if (bMethods)
            {
                JavaScriptEngine.JSFunctionSpecArray oFSA = new JavaScriptEngine.JSFunctionSpecArray(m_oFunctions.ToArray());
                pFunctions = JavaScriptEngine.MarshalJSFunctionSpecArray(oFSA);
            }

            // Build the properties of this class
            bool bProperties = BuildProperties();

            IntPtr pProperties = IntPtr.Zero;

            if (bProperties)
            {
                JavaScriptEngine.JSPropertySpecArray oPSA = new JavaScriptEngine.JSPropertySpecArray(m_oProperties.ToArray());
                pProperties = JavaScriptEngine.MarshalJSPropertySpecArray(oPSA);
            }

            // Set the actual classes defined above as class related js variables.
            m_oPointer = JavaScriptEngine.JS_InitClass(cxPtr, obj, proto, nativePtr, oConstructor, 0, pProperties, pFunctions, IntPtr.Zero, IntPtr.Zero);

            if (bProperties)
            {
                // The same marshalled property array is applied a second time, directly on the
                // returned prototype.
                JavaScriptEngine.JS_DefineProperties(cxPtr, m_oPointer, pProperties);
            }

            // compile the object and all of its children.
            BuildChildren(cxPtr, m_oPointer);

            // Map the C# object and the JavaScript object.
            m_oJSInstanceMapping[m_oPointer] = this;

            return m_oPointer;
        }
        #endregion

        #region Object lifecycle methods.
        /// <summary>
        /// Defines a JavaScript object.
        /// </summary>
        /// <param name="cxPtr">The attached Document.JavaScriptContext.Context.</param>
        /// <param name="obj">The object passed from parent object into call, pass in our common obj instead.</param>
        /// <param name="proto">The proto object, pass in null.</param>
        /// <returns>A pointer to the defined JavaScript object.</returns>
        public IntPtr JSDefineObject(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            return JSDefineObject(cxPtr, obj, proto, true);
        }

        /// <summary>
        /// Defines a JavaScript object.
        /// </summary>
        /// <param name="cxPtr">The attached Document.JavaScriptContext.Context.</param>
        /// <param name="obj">The object passed from parent object into call, pass in our common obj instead.</param>
        /// <param name="proto">The proto object, pass in null.</param>
        /// <param name="pPermanent">Whether or not the property holding the object is permanent.</param>
        /// <returns>A pointer to the defined JavaScript object.</returns>
        public IntPtr JSDefineObject(IntPtr cxPtr, IntPtr obj, IntPtr proto, bool pPermanent)
        {
            // Build the actual methods of the class.
            BuildClass();
            JavaScriptEngine.JSClassNative oClass = m_oClass.JSClass_();

            // Create a native pointer to this object definition.  
            IntPtr nativePtr = Marshal.AllocHGlobal(Marshal.SizeOf(oClass));

            // Copy the class definition into the native memory.
            Marshal.StructureToPtr(oClass, nativePtr, false);

            // Build the function ptrs to be called for this class
            bool bMethods = BuildMethods();

            // 0x04 is added to the attributes only when pPermanent is true. The 0x02 bit is always
            // present.
            uint uAttrs = 0x02;

            if (pPermanent)
            {
                uAttrs |= 0x04;
            }

            // The object is attached to obj under the class name, so JSDeleteObject later removes
            // it by that same ClassName.
            m_oPointer = JavaScriptEngine.JS_DefineObject(cxPtr, obj, oClass.Name, nativePtr, proto, uAttrs);

            // Define methods and properties on the native object.
            if (bMethods)
            {
                foreach (JavaScriptEngine.JSFunctionSpec oFunction in m_oFunctions)
                {
                    if (oFunction.name != null)
                    {
                        JavaScriptEngine.JS_DefineFunction(cxPtr, m_oPointer, oFunction.name, oFunction.call, oFunction.nargs, oFunction.flags);
                    }
                }
            }

            // Build the properties for this class
            bool bProperties = BuildProperties();

            // Define the properties on the native object
            if (bProperties)
            {
                JavaScriptEngine.JSPropertySpecArray oPSA = new JavaScriptEngine.JSPropertySpecArray(m_oProperties.ToArray());
                IntPtr pJSPS = JavaScriptEngine.MarshalJSPropertySpecArray(oPSA);
                JavaScriptEngine.JS_DefineProperties(cxPtr, m_oPointer, pJSPS);
            }

            // compile the object and all of its children.
            BuildChildren(cxPtr, m_oPointer);

            // Map the C# object and the JavaScript object.
            m_oJSInstanceMapping[m_oPointer] = this;

            return m_oPointer;
        }

        /// <summary>
        /// Defines a JavaScript object.
        /// </summary>
        /// <param name="cxPtr">The attached Document.JavaScriptContext.Context.</param>
        /// <param name="obj">The object passed from parent object into call, pass in our common obj instead.</param>
        /// <param name="proto">The proto object, pass in null.</param>
        /// <returns>A pointer to the new JavaScript object.</returns>
        public IntPtr JSNewObject(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            // Build the actual methods of the class.
            BuildClass();
            JavaScriptEngine.JSClassNative oClass = m_oClass.JSClass_();

            // Create a native pointer to this object definition.  
            IntPtr nativePtr = Marshal.AllocHGlobal(Marshal.SizeOf(oClass));

            // Copy the class definition into the native memory.
            Marshal.StructureToPtr(oClass, nativePtr, false);

            // Build the function ptrs to be called for this class
            bool bMethods = BuildMethods();

            // Here proto and obj go to JS_NewObject as prototype and parent. Unlike
            // JSDefineObject, no property holding the new object is created on obj.
            m_oPointer = JavaScriptEngine.JS_NewObject(cxPtr, nativePtr, proto, obj);

            // Define methods and properties on the native object.
            if (bMethods)
            {
                foreach (JavaScriptEngine.JSFunctionSpec oFunction in m_oFunctions)
                {
                    if (oFunction.name != null)
                    {
                        JavaScriptEngine.JS_DefineFunction(cxPtr, m_oPointer, oFunction.name, oFunction.call, oFunction.nargs, oFunction.flags);
                    }
                }
            }

            // Build the properties for this class
            bool bProperties = BuildProperties();

            // Define the properties on the native object
            if (bProperties)
            {
                JavaScriptEngine.JSPropertySpecArray oPSA = new JavaScriptEngine.JSPropertySpecArray(m_oProperties.ToArray());
                IntPtr pJSPS = JavaScriptEngine.MarshalJSPropertySpecArray(oPSA);
                JavaScriptEngine.JS_DefineProperties(cxPtr, m_oPointer, pJSPS);
            }

            // compile the object and all of its children.
            BuildChildren(cxPtr, m_oPointer);

            // Map the C# object and the JavaScript object.
            m_oJSInstanceMapping[m_oPointer] = this;

            return m_oPointer;
        }
        
        /// <summary>
        /// Implements the JavaScript method delete destructor for js objects.
        /// </summary>
        /// <param name="cxPtr">A pointer to a JSContext structure.</param>
        /// <param name="obj">The object holding this object as a property.</param>
        /// <param name="proto">The proto object.</param>
        public void JSDeleteObject(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            int vp = 0;
            // Removes this object from the global object.
            JavaScriptEngine.JS_DeleteProperty2(cxPtr, obj, ClassName, ref vp);

            if (m_oExtender != null)
            {
                m_oExtender = null;
            }

            // Clear the methods and properties
            m_oDelegates.Clear();
            m_oProperties.Clear();
            m_oFunctions.Clear();

            // Setting the pointer to zero marks the object as undefined. The entry in the instance
            // map is not touched here; only JSFinalize removes map entries.
            m_oPointer = IntPtr.Zero;
        }
        #endregion

        #region Class and Object Definitions

        /// <summary>
        /// Combines the argument structure that is passed into a function into a named
        /// dictionary of argument values.
        /// </summary>
        /// <param name="cx">The context pointer of the calling object.</param>
        /// <param name="argc">The argument count of the function parameters.</param>
        /// <param name="argv">The arguments to the function.</param>
        /// <param name="pArgumentNames">The expected list of argument names.</param>
        /// <returns>The argument values keyed by argument name.</returns>
        public Dictionary<string, int> ProcessOptionalParameters(IntPtr cx, uint argc, int[] argv, params string[] pArgumentNames)
        {
            // Maps argument names to raw jsvals. A name missing from the result means the argument
            // was not supplied; callers read it with GetArg and fall back to their defaults.
            Dictionary<string, int> oArgs = new Dictionary<string, int>();

            bool bOrderedList = true;

            // If there's only one argument and its an object...special case!
            if (argc == 1 && pArgumentNames != null && pArgumentNames.Length > 1)
            {
                int iVal = argv[0];

                if (JavaScriptEngine.JSVAL_IS_OBJECT(argv[0]))
                {
                    // it's an object which means named optional parameters
                    bOrderedList = false;

                    IntPtr pObj = JavaScriptEngine.JSVAL_TO_OBJECT(iVal);
                    bool bFoundAny = false;

                    // Loop through the argument names and check each one in the JS object
                    // NOTE: missing and explicit "undefined" arguments are treated the same.
                    foreach (string pArgumentName in pArgumentNames)
                    {
                        int iArg = 0;

                        // Search the object for this property
                        if (JavaScriptEngine.JS_LookupProperty(cx, pObj, pArgumentName, ref iArg))
                        {
                            if (!JavaScriptEngine.JSVAL_IS_VOID(iArg))
                            {
                                bFoundAny = true;
                                // Store the found value in the arg dictionary
                                oArgs[pArgumentName] = iArg;
                            }
                        }
                    }

                    // If we did not find any property in the object,
                    // treat it as an explicit first argument
                    if (!bFoundAny)
                    {
                        oArgs[pArgumentNames[0]] = iVal;
                    }
                }
            }

            // Also runs when the single argument is not an object. In that case it is stored under
            // the first name.
            if (bOrderedList && pArgumentNames != null)
            {
                // Copy all of the values into an array indexed by the argument names.
                for (int i = 0, iCount = Math.Min((int)argc, pArgumentNames.Length); i < iCount; i++)
                {
                    oArgs[pArgumentNames[i]] = argv[i];
                }
            }

            return oArgs;
        }

        /// <summary>
        /// Builds a single JavaScript property of this object.
        /// </summary>
        /// <param name="pGetter">A delegate to be used as the property getter.</param>  
        /// <param name="pSetter">A delegate to be used as the property setter.</param>  
        /// <param name="pPropertyName">The name of the property as defined in JavaScript.</param>
        /// <param name="pFlags">The bit flags which identify how the property is used.</param>
        public void BuildProperty(JavaScriptEngine.JS_PropertyDelegate pGetter, JavaScriptEngine.JS_PropertyDelegate pSetter, string pPropertyName, byte pFlags)
        {
            BuildProperty(pGetter, pSetter, pPropertyName, pFlags, 0);
        }

        /// <summary>
        /// Builds a single JavaScript property of this object.
        /// </summary>
        /// <param name="pGetter">A delegate to be used as the property getter.</param>  
        /// <param name="pSetter">A delegate to be used as the property setter.</param>  
        /// <param name="pPropertyName">The name of the property as defined in JavaScript.</param>
        /// <param name="pTinyID">The int to identify which property this object will act on.</param>
        /// <param name="pFlags">The bit flags which identify how the property is used.</param>
        public void BuildProperty(JavaScriptEngine.JS_PropertyDelegate pGetter, JavaScriptEngine.JS_PropertyDelegate pSetter, string pPropertyName, byte pFlags, sbyte pTinyID)
        {
            // Checks Contains so that a getter shared by several properties is kept only once.
            if (pGetter != null && !m_oDelegates.Contains(pGetter))
            {
                m_oDelegates.Add(pGetter);
            }

            if (pSetter != null && !m_oDelegates.Contains(pSetter))
            {
                m_oDelegates.Add(pSetter);
            }

            // The spec is added even when both delegates are null. That is exactly how
            // BuildPropertiesFinalizer adds its terminator.
            m_oProperties.Add(new JavaScriptEngine.JSPropertySpec(pPropertyName, pTinyID, pFlags, pGetter, pSetter));
        }

        /// <summary>
        /// Builds a single JavaScript method of this object.
        /// </summary>
        /// <param name="pMethod">The delegate method to be executed by this JavaScirpt method call.</param>
        /// <param name="pMethodName">The name of the method as defined in JavaScript.</param>
        /// <param name="pNArgs">The number of arguments for this method.</param>
        public void BuildMethod(JavaScriptEngine.JSNative pMethod, string pMethodName, byte pNArgs)
        {
            // The flag and the extra field are always 0 here. A null method and a null name form
            // the terminator entry.
            m_oFunctions.Add(new JavaScriptEngine.JSFunctionSpec(pMethodName, pMethod, pNArgs, 0, 0));
        }

        /// <summary>
        /// Actually does the work of building the properties and methods that will be attached to
        /// a JavaScript defined object.
        /// </summary>
        /// <returns>true if any properties or methods were created, false if not.</returns>
        virtual protected bool BuildProperties()
        {
            return false;
        }

        /// <summary>
        /// Actually does the work of building the properties and methods that will be attached to
        /// a JavaScript defined object.
        /// </summary>
        /// <returns>true if any properties or methods were created, false if not.</returns>
        virtual protected bool BuildMethods()
        {
            return false;
        }

        /// <summary>
        /// Creates an object which identifies the end of the list of
        /// function specs.  This MUST appear AFTER any user defined functions
        /// are created.  Failure to call this function will result in other
        /// extensions failing.
        /// </summary>
        protected void BuildMethodsFinalizer()
        {
            // Check to see if extensions have been added.
            if (m_oExtender != null)
            {
                m_oExtender.BuildMethods();
            }

            BuildMethod(null, null, 0);
        }

        /// <summary>
        /// Creates an object which identifies the end of the list of
        /// property specs.  This MUST appear AFTER any user defined properties
        /// are created.  Failure to call this function will result in other
        /// extensions failing.
        /// </summary>
        protected void BuildPropertiesFinalizer()
        {
            // Check to see if extensions have been added.
            if (m_oExtender != null)
            {
                m_oExtender.BuildProperties();
            }

            BuildProperty(null, null, null, 0);
        }

        /// <summary>
        /// Returns the flags identifying how this object is going to be used
        /// by the JavaScript interpreter.
        /// </summary>
        virtual protected uint ClassFlags
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds the actual JavaScript class including the properties and methods defined
        /// in BuildProperties and BuildMethods.
        /// </summary>
        protected void BuildClass()
        {
            uint iClassFlags = ClassFlags;
            // Both branches pass the same getters, setters and finalizer. They differ only in the
            // resolve hook.
            if ((iClassFlags & 0x00000004) == 0x00000004)
            {
                // Lazy definition of all properties.
                m_oClass = new JavaScriptEngine.JSClass(ClassName, iClassFlags, JavaScriptEngine.JS_PropertyStub, JavaScriptEngine.JS_PropertyStub, JSGetProperty, JSSetProperty,
                    JavaScriptEngine.JS_EnumerateStub, JSNewResolve, JavaScriptEngine.JS_ConvertStub, JSFinalize);
            }
            else
            {
                // Not lazily defined so things get created immediately.
                m_oClass = new JavaScriptEngine.JSClass(ClassName, iClassFlags, JavaScriptEngine.JS_PropertyStub, JavaScriptEngine.JS_PropertyStub, JSGetProperty, JSSetProperty,
                    JavaScriptEngine.JS_EnumerateStub, JavaScriptEngine.JS_ResolveStub, JavaScriptEngine.JS_ConvertStub, JSFinalize);
            }
        }

        /// <summary>
        /// Raises a JavaScript exception of the specified type.
        /// </summary>
        /// <param name="cx">A pointer to a JSContext structure.</param>
        /// <param name="pError">The JSErrorEnum type of exception to throw.</param>
        /// <returns>False always, so the interpreter reports the pending exception.</returns>
        static public bool ThrowError(IntPtr cx, JSErrorEnum pError)
        {
            // Every path returns false, so a caller can write "return ThrowError(...)" and the
            // engine reports the error.
            IntPtr stackPtr = IntPtr.Zero;
            IntPtr argPtr = IntPtr.Zero;
            IntPtr exception = IntPtr.Zero;
            string name = null;
            string message = null;
            // RangeError, TypeError and ReferenceError have global constructors of the same name.
            // All other kinds are created with Error.
            bool custom = false;

            switch (pError)
            {
                case JSErrorEnum.RangeError:
                    custom = true;
                    name = "RangeError";
                    message = "Argument value is out of range.";
                    break;
                case JSErrorEnum.TypeError:
                    custom = true;
                    name = "TypeError";
                    message = "Wrong type of argument value.";
                    break;
                case JSErrorEnum.ReferenceError:
                    custom = true;
                    name = "ReferenceError";
                    message = "Reading a variable that does not exist.";
                    break;
                case JSErrorEnum.MissingArgError:
                    name = "MissingArgError";
                    message = "Missing required argument.";
                    break;
                case JSErrorEnum.NumberOfArgsError:
                    name = "NumberOfArgsError";
                    message = "Invalid number of arguments to a method.";
                    break;
                case JSErrorEnum.InvalidSetError:
                    name = "InvalidSetError";
                    message = "A property set is not valid or possible.";
                    break;
                case JSErrorEnum.InvalidGetError:
                    name = "InvalidGetError";
                    message = "A property get is not valid or possible.";
                    break;
                case JSErrorEnum.OutOfMemoryError:
                    name = "OutOfMemoryError";
                    message = "Out of memory condition occurred.";
                    break;
                case JSErrorEnum.NotSupportedError:
                    name = "NotSupportedError";
                    message = "Functionality not supported in this configuration";
                    break;
                case JSErrorEnum.NotSupportedHFTError:
                    name = "NotSupportedHFTError";
                    message = "HFT is not available.";
                    break;
                case JSErrorEnum.NotAllowedError:
                    name = "NotAllowedError";
                    message = "Method or property is not allowed for security reasons.";
                    break;
                case JSErrorEnum.GeneralError:
                    name = "GeneralError";
                    message = "Unspecified error cause.";
                    break;
                case JSErrorEnum.RaiseError:
                    name = "RaiseError";
                    message = "Mirilix internal error.";
                    break;
                case JSErrorEnum.DeadObjectError:
                    name = "DeadObjectError";
                    message = "Object is dead.";
                    break;
                case JSErrorEnum.HelpError:
                    name = "HelpError";
                    message = "User requested for help with a method.";
                    break;
            }

            // The message is pushed as a single string argument. If the push fails, no exception
            // is set, but the method still returns false.
            argPtr = JavaScriptEngine.JS_PushArguments(cx, ref stackPtr, "s", message);

            if (argPtr != IntPtr.Zero)
            {
                string sConstructor = custom ? name : "Error";

                // The constructor is looked up by name on the global object. If that call fails,
                // nothing is pending and the arguments are still popped.
                if (JavaScriptEngine.JS_CallFunctionName(cx, JavaScriptEngine.JS_GetGlobalObject(cx), sConstructor, 1, argPtr, ref exception))
                {
                    // Errors without a built-in constructor are created as Error objects
                    // and get their name set explicitly.
                    if (!custom)
                    {
                        // Sets "name" so that script can tell kinds apart. For example, a
                        // MissingArgError has the name "MissingArgError" even though it is an
                        // Error object.
                        IntPtr szName = JavaScriptEngine.JS_NewStringCopyZ(cx, name);
                        int sJName = JavaScriptEngine.STRING_TO_JSVAL(szName);
                        JavaScriptEngine.JS_SetProperty(cx, exception, "name", ref sJName);
                    }

                    JavaScriptEngine.JS_SetPendingException(cx, (int)exception);
                }

                // Pop only when the push succeeded, because stackPtr is only meaningful in that
                // case.
                JavaScriptEngine.JS_PopArguments(cx, stackPtr);
            }

            return false;
        }

        /// <summary>
        /// Converts a System.Drawing.Color object into a JavaScript array.  For example the array ["RGB", 1.0, 0.0, 0.0] represents red.
        /// </summary>
        /// <param name="cx">A pointer to a context to be used.</param>
        /// <param name="pColor">The color structure to be converted in to a JavaScript object.</param>
        /// <returns>A jsval that represents the color specified.</returns>
        protected static int CreateColor(IntPtr cx, Color pColor)
        {
            // Array layout: element 0 is the colour space string, followed by its components.
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);

            // The check compares ARGB values, so only a colour equal to Color.Transparent counts.
            // Any other colour with alpha 0 is written as RGB, and the alpha value is dropped.
            if (pColor.ToArgb() == Color.Transparent.ToArgb())
            {
                // Transparent is returned as an array with "T" in it.
                IntPtr type = JavaScriptEngine.JS_NewStringCopyZ(cx, "T");
                int color = JavaScriptEngine.STRING_TO_JSVAL(type);
                JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref color);
            }
            else
            {
                IntPtr type = JavaScriptEngine.JS_NewStringCopyZ(cx, "RGB");
                int color = JavaScriptEngine.STRING_TO_JSVAL(type);

                JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref color);

                // Channels are scaled to the range 0 to 1. Example: R=255 gives 1.0, and 128 gives
                // about 0.502.
                float[] components = { 
                    pColor.R / 255.0f, pColor.G / 255.0f, pColor.B / 255.0f
                };

                for (int i = 0; i < components.Length; ++i)
                {
                    int component = 0;
                    JavaScriptEngine.JS_NewNumberValue(cx, components[i], ref component);
                    JavaScriptEngine.JS_SetElement(cx, arrayObj, i + 1, ref component);
                }
            }

            return JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);
        }

        /// <summary>
        /// Parses a JavaScript color array in the format ["T"], ["G", g], ["RGB", r, g, b] or ["CMYK", c, m, y, k] into a
        /// System.Drawing.Color object.  The components must be in the range from 0 to 1.
        /// </summary>
        /// <param name="cx">A pointer to a context to be used.</param>
        /// <param name="pJSVal">The jsval of the color to be converted into a System.Drawing.Color object.</param>
        /// <param name="pColor">The return value. A color object which represents the jsval passed in.</param>
        /// <returns>True if the color was parsed, false otherwise.</returns>
        protected static bool TryParseColor(IntPtr cx, int pJSVal, out Color pColor)
        {
            // Stays Transparent on every failure path, so callers must check the return value and
            // not the colour.
            pColor = Color.Transparent;

            if (JavaScriptEngine.JSVAL_IS_OBJECT(pJSVal))
            {
                IntPtr pColorObj = JavaScriptEngine.JSVAL_TO_OBJECT(pJSVal);

                if (JavaScriptEngine.JS_IsArrayObject(cx, pColorObj))
                {
                    uint arrayLength = 0;
                    if (JavaScriptEngine.JS_GetArrayLength(cx, pColorObj, ref arrayLength))
                    {
                        int colorSpace = 0;
                        // Element 0 must be a string. A colour space given as a number or other
                        // value fails the parse.
                        if (arrayLength > 0 && JavaScriptEngine.JS_GetElement(cx, pColorObj, 0, ref colorSpace) && JavaScriptEngine.JSVAL_IS_STRING(colorSpace))
                        {
                            IntPtr colorSpaceStringPtr = JavaScriptEngine.JS_ValueToString(cx, colorSpace);
                            string colorSpaceString = JavaScriptEngine.JS_GetStringBytes(colorSpaceStringPtr);

                            bool bParseError = false;

                            // arrayLength is at least 1 here, so the array size cannot underflow.
                            // ["T"] gives zero components.
                            float[] components = new float[arrayLength - 1];

                            for (int i = 0; i < components.Length; ++i)
                            {
                                int component = 0;

                                if (JavaScriptEngine.JS_GetElement(cx, pColorObj, i + 1, ref component))
                                {
                                    // Each component must already be a number. A numeric string
                                    // such as "0.5" fails the whole parse.
                                    if (JavaScriptEngine.JSVAL_IS_NUMBER(component))
                                    {
                                        double componentDouble = 0;

                                        if (JavaScriptEngine.JS_ValueToNumber(cx, component, ref componentDouble))
                                        {
                                            components[i] = (float)componentDouble;
                                        }
                                        else
                                        {
                                            bParseError = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        bParseError = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    bParseError = true;
                                    break;
                                }
                            }

                            if (!bParseError)
                            {
                                PDFColorBase oColor = null;

                                // The component count must match the space exactly. For example,
                                // ["RGB", 1, 0] fails and ["G", 0.5] succeeds. Unknown space names
                                // fail as well.
                                switch (colorSpaceString)
                                {
                                    case "G":
                                        if (components.Length == 1)
                                        {
                                            oColor = new DeviceGray();
                                        }
                                        break;

                                    case "RGB":
                                        if (components.Length == 3)
                                        {
                                            oColor = new DeviceRGB();
                                        }
                                        break;

                                    case "CMYK":
                                        if (components.Length == 4)
                                        {
                                            oColor = new DeviceCMYK();
                                        }
                                        break;

                                    case "T":
                                        // "T" succeeds no matter how many extra elements follow
                                        // it.
                                        pColor = Color.Transparent;
                                        return true;
                                }

                                if (oColor != null)
                                {
                                    pColor = oColor.ParseColor(components);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Parses out a JavaScript boolean value.
        /// </summary>
        /// <param name="pArgs">The arguments keyed by name.</param>
        /// <param name="pKey">The name of the argument.</param>
        /// <param name="pDefault">The value returned when the argument is missing.</param>
        /// <returns>The argument value.</returns>
        protected bool GetArg(Dictionary<string, int> pArgs, string pKey, bool pDefault)
        {
            int iArg;

            // A missing key returns the default. A key that is present is converted as the
            // requested type without any type check.
            if (pArgs.TryGetValue(pKey, out iArg))
            {
                return JavaScriptEngine.JSVAL_TO_BOOLEAN(iArg);
            }

            return pDefault;
        }

        /// <summary>
        /// Parses out a JavaScript Number value as an integer.
        /// </summary>
        /// <param name="pArgs">The arguments keyed by name.</param>
        /// <param name="pKey">The name of the argument.</param>
        /// <param name="pDefault">The value returned when the argument is missing.</param>
        /// <returns>The argument value.</returns>
        protected int GetArg(Dictionary<string, int> pArgs, string pKey, int pDefault)
        {
            int iArg;

            if (pArgs.TryGetValue(pKey, out iArg))
            {
                return JavaScriptEngine.JSVAL_TO_INT(iArg);
            }

            return pDefault;
        }

        /// <summary>
        /// Parses out a JavaScript value as a string.
        /// </summary>
        /// <param name="pArgs">The arguments keyed by name.</param>
        /// <param name="pKey">The name of the argument.</param>
        /// <param name="pDefault">The value returned when the argument is missing.</param>
        /// <param name="cx">A pointer to a context to be used.</param>
        /// <returns>The argument value.</returns>
        protected string GetArg(Dictionary<string, int> pArgs, string pKey, string pDefault, IntPtr cx)
        {
            int iArg;

            // Any present value is converted to string form, so a number 5 comes back as "5".
            if (pArgs.TryGetValue(pKey, out iArg))
            {
                return JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, iArg));
            }

            return pDefault;
        }

        /// <summary>
        /// Parses out a JavaScript Number value as a double.
        /// </summary>
        /// <param name="pArgs">The arguments keyed by name.</param>
        /// <param name="pKey">The name of the argument.</param>
        /// <param name="pDefault">The value returned when the argument is missing.</param>
        /// <param name="cx">A pointer to a context to be used.</param>
        /// <returns>The argument value.</returns>
        protected double GetArg(Dictionary<string, int> pArgs, string pKey, double pDefault, IntPtr cx)
        {
            int iArg;
            double dRet = pDefault;

            // dRet begins at the default, so if conversion fails the result depends on what
            // JS_ValueToNumber leaves in dRet.
            if (pArgs.TryGetValue(pKey, out iArg))
            {
                JavaScriptEngine.JS_ValueToNumber(cx, iArg, ref dRet);
            }

            return dRet;
        }

        /// <summary>
        /// Returns false.
        /// 
        /// A getter which can be used for any property that is always false.
        /// </summary>
        /// <param name="cx">A pointer to a JSContext structure.</param>
        /// <param name="obj">A pointer to a JSObject structure.</param>
        /// <param name="id">The jsval associated with the property ID.  jsval type categories are: string, number, int, double, and boolean.</param>
        /// <param name="vp">A jsval.  The caller passes in an initialized but empty jsval which may be modified by the function with a new value.</param>
        /// <returns>true if successful, false otherwise (this will cause the JavaScript interpreter to report an error).</returns>
        protected bool GetFalse(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);
            return true;
        }

        /// <summary>
        /// Returns true.
        /// 
        /// A getter which can be used for any property that is always true.
        /// </summary>
        /// <param name="cx">A pointer to a JSContext structure.</param>
        /// <param name="obj">A pointer to a JSObject structure.</param>
        /// <param name="id">The jsval associated with the property ID.  jsval type categories are: string, number, int, double, and boolean.</param>
        /// <param name="vp">A jsval.  The caller passes in an initialized but empty jsval which may be modified by the function with a new value.</param>
        /// <returns>true if successful, false otherwise (this will cause the JavaScript interpreter to report an error).</returns>
        protected bool GetTrue(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
            return true;
        }

        /// <summary>
        /// A setter which ignores the value, for properties that are read only.
        /// </summary>
        /// <param name="cx">A pointer to a JSContext structure.</param>
        /// <param name="obj">A pointer to a JSObject structure.</param>
        /// <param name="id">The jsval associated with the property ID.  jsval type categories are: string, number, int, double, and boolean.</param>
        /// <param name="vp">A jsval.  The caller passes in the jsval to be set.</param>
        /// <returns>true if successful, false otherwise (this will cause the JavaScript interpreter to report an error).</returns>
        protected bool SetNothing(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            return true;
        }

        /// <summary>
        /// Converts a System.Drawing.Rectangle to an array.
        /// </summary>
        /// <param name="cx">A pointer to a context to be used.</param>
        /// <param name="pRect">A System.Drawing.Rectangle structure to convert to a jsval.</param>
        /// <returns>A jsval holding the array [left, top, right, bottom].</returns>
        public static int RectangleToJSArray(IntPtr cx, Rectangle pRect)
        {
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            // The jsval is made before the elements are filled in. It refers to the same array, so
            // the returned value shows every element set below.
            int jsRect = JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);

            // Output order is [left, top, right, bottom]. Example: Rectangle(10, 20, 30, 40) gives
            // [10, 20, 40, 60].
            int jsValue = JavaScriptEngine.INT_TO_JSVAL(pRect.Left);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref jsValue);

            jsValue = JavaScriptEngine.INT_TO_JSVAL(pRect.Top);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 1, ref jsValue);

            jsValue = JavaScriptEngine.INT_TO_JSVAL(pRect.Right);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 2, ref jsValue);

            jsValue = JavaScriptEngine.INT_TO_JSVAL(pRect.Bottom);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 3, ref jsValue);

            return jsRect;
        }

        /// <summary>
        /// Converts a System.Drawing.RectangleF to an array.
        /// </summary>
        /// <param name="cx">A pointer to a context to be used.</param>
        /// <param name="pRect">A System.Drawing.RectangleF structure to convert to a jsval.</param>
        /// <returns>A jsval holding the array [left, top, right, bottom].</returns>
        public static int RectangleToJSArray(IntPtr cx, RectangleF pRect)
        {
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            int jsRect = JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);

            int jsValue = 0;
            double dVal = pRect.Left;

            JavaScriptEngine.JS_NewNumberValue(cx, dVal, ref jsValue);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 0, ref jsValue);

            dVal = pRect.Top;
            JavaScriptEngine.JS_NewNumberValue(cx, dVal, ref jsValue);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 1, ref jsValue);

            dVal = pRect.Right;
            JavaScriptEngine.JS_NewNumberValue(cx, dVal, ref jsValue);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 2, ref jsValue);

            dVal = pRect.Bottom;
            JavaScriptEngine.JS_NewNumberValue(cx, dVal, ref jsValue);
            JavaScriptEngine.JS_SetElement(cx, arrayObj, 3, ref jsValue);

            return jsRect;
        }

        /// <summary>
        /// Gets the rectangle from the specified array.
        /// </summary>
        /// <param name="cx">Context pointer.</param>
        /// <param name="pJSRect">A js array.</param>
        /// <param name="pRect">To be filled with the rect expressed in the array.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public static bool JSArrayToRectangle(IntPtr cx, int pJSRect, out RectangleF pRect)
        {
            pRect = RectangleF.Empty;

            if (JavaScriptEngine.JSVAL_IS_OBJECT(pJSRect))
            {
                IntPtr jsArray = JavaScriptEngine.JSVAL_TO_OBJECT(pJSRect);

                if (JavaScriptEngine.JS_IsArrayObject(cx, jsArray))
                {
                    uint iLength = 0;

                    if (JavaScriptEngine.JS_GetArrayLength(cx, jsArray, ref iLength) && iLength >= 0)
                    {
                        // Exactly four elements are required. Any other length fails with pRect
                        // left empty.
                        if (iLength != 4)
                        {
                            return false;
                        }
                        else
                        {
                            double fLeft = 0.0, fTop = 0.0, fRight = 0.0, fBottom = 0.0;
                            int iElement = 0;

                            // An element that is missing or not a number is left at 0 without
                            // failing. For example, [10, "x", 30, 40] gives top 0 and still
                            // returns true.
                            if (JavaScriptEngine.JS_GetElement(cx, jsArray, 0, ref iElement) && JavaScriptEngine.JSVAL_IS_NUMBER(iElement))
                            {
                                JavaScriptEngine.JS_ValueToNumber(cx, iElement, ref fLeft);
                            }

                            if (JavaScriptEngine.JS_GetElement(cx, jsArray, 1, ref iElement) && JavaScriptEngine.JSVAL_IS_NUMBER(iElement))
                            {
                                JavaScriptEngine.JS_ValueToNumber(cx, iElement, ref fTop);
                            }

                            if (JavaScriptEngine.JS_GetElement(cx, jsArray, 2, ref iElement) && JavaScriptEngine.JSVAL_IS_NUMBER(iElement))
                            {
                                JavaScriptEngine.JS_ValueToNumber(cx, iElement, ref fRight);
                            }

                            if (JavaScriptEngine.JS_GetElement(cx, jsArray, 3, ref iElement) && JavaScriptEngine.JSVAL_IS_NUMBER(iElement))
                            {
                                JavaScriptEngine.JS_ValueToNumber(cx, iElement, ref fBottom);
                            }

                            // The values are read as left, top, right, bottom, which matches
                            // RectangleToJSArray. Example: [10, 20, 40, 60] gives X 10, Y 20,
                            // width 30, height 40.
                            pRect = RectangleF.FromLTRB((float)fLeft, (float)fTop, (float)fRight, (float)fBottom);

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a filename from the specified arguments.  If the argument is specified check to make
        /// sure that the JavaScript code is being executed by a trusted source, if it is not then
        /// throw an error.
        /// </summary>
        /// <param name="cx">The context value of this JavaScript object.</param>
        /// <param name="pDoc">The currently open document.</param>
        /// <param name="pArguments">The arguments that were passed in from the JavaScript method.</param>
        /// <param name="pArgKey">The key of the argument to get the value for.</param>
        /// <param name="pTag">Suggested postfix to the filename.</param>
        /// <param name="pFileExtension">The file extension associated with the type of file to be written.</param>
        /// <param name="pCheckPrivileges">Whether or not to check the JavaScript privileges.</param>
        /// <param name="pPrompt">Whether or not to prompt the user to choose a save-as filename.</param>
        /// <param name="pFilePath">The name of the file to be written relative to the currently open document.</param>
        /// <returns>True if successful, false if not.</returns>
        public static bool GetFileNameFromArgs(IntPtr cx, Document pDoc, Dictionary<string, int> pArguments,
            string pArgKey, string pTag, string pFileExtension, bool pCheckPrivileges, out bool pPrompt, out string pFilePath)
        {
            pPrompt = false;
            pFilePath = null;

            int iArg;
            if (pArguments.TryGetValue(pArgKey, out iArg))
            {
                // The privilege check applies only when the script supplied the argument. Default
                // names built from the document are not checked.
                if (pCheckPrivileges && !pDoc.JavaScriptContext.HasPrivileges())
                {
                    return ThrowError(cx, JSErrorEnum.NotAllowedError);
                }

                // Get the path of the file to be written.
                if (JavaScriptEngine.JSVAL_IS_STRING(iArg))
                {
                    IntPtr pString = JavaScriptEngine.JS_ValueToString(cx, iArg);
                    pFilePath = JavaScriptEngine.JS_GetStringBytes(pString);
                }
                else
                {
                    // A value that is not a string, such as null or a number, means the user is
                    // prompted with the document's path and the extension changed.
                    pPrompt = true;
                    pFilePath = Path.GetFullPath(pDoc.FileName);
                    pFilePath = Path.ChangeExtension(pFilePath, pFileExtension);
                }

                // Only the path's extension is lowercased before the comparison, so pFileExtension
                // must be given in lowercase with its dot, for example ".txt".
                if (Path.GetExtension(pFilePath).ToLower() != pFileExtension)
                {
                    return JSObject.ThrowError(cx, JSErrorEnum.RangeError);
                }

                // A bare file name is placed in the document's folder. Example: "out.txt" next to
                // C:\d\x.pdf becomes C:\d\out.txt.
                if (string.IsNullOrEmpty(Path.GetDirectoryName(pFilePath)))
                {
                    pFilePath = Path.GetDirectoryName(Path.GetFullPath(pDoc.FileName)) + "\\" +
                        Path.GetFileNameWithoutExtension(pFilePath) + pFileExtension;

                    if (string.IsNullOrEmpty(Path.GetDirectoryName(pFilePath)))
                    {
                        return JSObject.ThrowError(cx, JSErrorEnum.RangeError);
                    }
                }
                else
                {
                    // A relative directory is resolved with GetFullPath, which uses the process
                    // current directory, not the document's folder.
                    pFilePath = Path.GetDirectoryName(Path.GetFullPath(pFilePath)) + "\\" +
                        Path.GetFileNameWithoutExtension(pFilePath) + pFileExtension;
                }
            }
            else
            {
                if (pTag == null)
                {
                    pTag = "";
                }

                pPrompt = true;
                // Example: document C:\d\x.pdf with tag "_c" and extension ".txt" gives
                // C:\d\x_c.txt, with the user prompted.
                pFilePath = Path.GetDirectoryName(Path.GetFullPath(pDoc.FileName)) + "\\" +
                            Path.GetFileNameWithoutExtension(pDoc.FileName) + pTag + pFileExtension;
            }

            return true;
        }

        /// <summary>
        /// Converts PDF-space coordinates to user space coordinates.
        /// </summary>
        public static RectangleF ConvertToUserSpaceRect(Page pPage, RectangleF pPDFRect)
        {
            RectangleF rcCropBox = pPage.CropBox;
            RectangleF rcConvert = pPDFRect;

            // Negative rotations keep their sign under %. For example, -90 falls to default and is
            // handled as unrotated.
            switch (pPage.Rotate % 360)
            {
                case 0:
                default:
                    // Normal
                    rcConvert = RectangleF.FromLTRB(rcConvert.Left - rcCropBox.Left,
                        rcConvert.Top - rcCropBox.Top + rcConvert.Height,
                        rcConvert.Right - rcCropBox.Left,
                        rcConvert.Top - rcCropBox.Top);
                    break;

                case 90:
                    // CCW
                    rcConvert = RectangleF.FromLTRB(rcConvert.Bottom - rcCropBox.Top - rcConvert.Height,
                        -rcConvert.Right + rcCropBox.Right + rcConvert.Width,
                        rcConvert.Top - rcCropBox.Top + rcConvert.Height,
                        -rcConvert.Right + rcCropBox.Right);
                    break;

                case 180:
                    // 180
                    rcConvert = RectangleF.FromLTRB(
                        -rcConvert.Right + rcCropBox.Right,
                        rcCropBox.Height + rcCropBox.Top - rcConvert.Top,
                        -rcConvert.Right + rcCropBox.Right + rcConvert.Width,
                        rcCropBox.Height + rcCropBox.Top - rcConvert.Bottom);
                    break;

                case 270:
                    // CW
                    rcConvert = RectangleF.FromLTRB(
                        rcCropBox.Height + rcCropBox.Top - rcConvert.Bottom,
                        rcConvert.Right - rcCropBox.Right + rcCropBox.Width,
                        rcCropBox.Height + rcCropBox.Top - rcConvert.Top,
                        rcConvert.Left - rcCropBox.Left);
                    break;
            }

            return rcConvert;
        }

        /// <summary>
        /// Converts user-space rectangle into a rectangle in PDF space.
        /// </summary>
        /// <returns>Rectangle in PDF space.</returns>
        public static RectangleF ConvertFromUserSpaceRect(Page pPage, RectangleF pUserRect)
        {
            RectangleF rcRes = pUserRect;
            RectangleF rcCropBox = pPage.CropBox;
            switch (pPage.Rotate % 360)
            {
                case 0:
                default:
                    // Normal
                    rcRes = new RectangleF(rcRes.Left + rcCropBox.Left, rcRes.Top + rcCropBox.Top + rcRes.Height,
                        rcRes.Width, -rcRes.Height);
                    break;

                case 90:
                    // CCW
                    rcRes = new RectangleF(rcCropBox.Right - rcRes.Bottom + rcRes.Height, rcCropBox.Top + rcRes.Left,
                        -rcRes.Height, rcRes.Width);
                    break;

                case 180:
                    // 180
                    rcRes = new RectangleF(rcCropBox.Right - rcRes.Right, rcCropBox.Bottom - rcRes.Top,
                        rcRes.Width, -rcRes.Height);
                    break;

                case 270:
                    // CW
                    rcRes = new RectangleF(rcCropBox.Left + rcRes.Bottom, rcCropBox.Bottom - rcRes.Right,
                        -rcRes.Height, rcRes.Width);
                    break;
            }

            return rcRes;
        }
        #endregion
    }
}
