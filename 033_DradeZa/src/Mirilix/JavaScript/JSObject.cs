using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using DradeZa;

using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using Mirilix.XFA.Javascript;

namespace Mirilix.JavaScript
{
    public abstract class JSObject
    {
        #region Member Variables

        //The class definition used when this object is built in JS.
        protected JavaScriptEngine.JSClass m_oClass;

        //Function List
        List<JavaScriptEngine.JSFunctionSpec> m_FunctionList = new List<JavaScriptEngine.JSFunctionSpec>();

        //Property List
        List<JavaScriptEngine.JSPropertySpec> m_PropertyList = new List<JavaScriptEngine.JSPropertySpec>();

        //A store of all managed delegates, to preventing them from being garbage collected.
        protected List<JavaScriptEngine.JS_PropertyDelegate> m_oDelegates;

        //The constructor delegate handed to JS_InitClass, kept to prevent it from being garbage collected.
        JavaScriptEngine.JSNative m_oConstructor;

        //Pointer this object is represented by in unmanaged space.
        protected IntPtr m_oPointer;

        //Private dictionary used for quick lookup of JSObjects in static methods.
        static Dictionary<IntPtr, JSObject> m_Objects = new Dictionary<IntPtr, JSObject>();

        //This object's extender
        protected IJSExtender m_oExtender;

        #endregion

        #region Constructors/Destructors

        protected JSObject()
        {
            m_oDelegates = new List<JavaScriptEngine.JS_PropertyDelegate>();
            m_oPointer = IntPtr.Zero;

            m_FunctionList = new List<JavaScriptEngine.JSFunctionSpec>();
            m_PropertyList = new List<JavaScriptEngine.JSPropertySpec>();

            //Create extender
            m_oExtender = Documents.ExtendObject(this);
        }

        #endregion

        #region Properties

        //The pointer this object is represented by in unmanaged space.
        public IntPtr Pointer
        {
            get { return m_oPointer; }
        }

        //The name of this class.
        protected abstract string ClassName { get; }

        #endregion

        #region Methods

        //Close down everything this object represents.
        public virtual void Close()
        {
            m_oDelegates.Clear();
        }

        #region JS Property Defintions

        //Default method definitions for the standard object and property has no strict checks
        #pragma warning disable 1591
        public virtual bool JSGetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp) { return true; }

        public virtual bool JSSetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp) { return true; }
        public virtual bool JSAddProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp) { return true; }
        public virtual bool JSDelProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp) { return true; }
        public virtual bool JSNewResolve(IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp) { return true; }

        public virtual bool JSEnumerate(IntPtr cx, IntPtr obj) { return true; }
        #pragma warning restore 1591

        //Finalizer that notifies static objects when they are no longer needed.
        static private void StaticFinalize(IntPtr cx, IntPtr obj)
        {
            JSObject oObject;
            if (m_Objects.TryGetValue(obj, out oObject))
            {
                oObject.Close();
                m_Objects.Remove(obj);
            }
        }

        //Virtual function used to build children of dynamic objects on the fly.
        public virtual void BuildChildren(IntPtr cx, IntPtr obj) { }

        #endregion

        #region JS Resource Construction
        //Default constructor callback for classes built in JS.
        public bool JSConstructor(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            return true;
        }

        //Build our Global object that represents the Mirilix name space.
        public IntPtr JSInitGlobal(IntPtr cxPtr)
        {
            JavaScriptEngine.JSClassPrivate rPrivateClass = new JavaScriptEngine.JSClassPrivate("global",
                4,
                JavaScriptEngine.JS_GetPropertyStub(),
                JavaScriptEngine.JS_GetPropertyStub(),
                JavaScriptEngine.JS_GetPropertyStub(),
                JavaScriptEngine.JS_GetPropertyStub(),
                JavaScriptEngine.JS_GetEnumerateStub(),
                JavaScriptEngine.JS_GetResolveStub(),
                JavaScriptEngine.JS_GetConvertStub(),
                JavaScriptEngine.JS_GetFinalizeStub());

            IntPtr rClass = Marshal.AllocHGlobal(Marshal.SizeOf(rPrivateClass));
            Marshal.StructureToPtr(rPrivateClass, rClass, false);

            m_oPointer = JavaScriptEngine.JS_NewObject(cxPtr, rClass, IntPtr.Zero, IntPtr.Zero);

            bool bMethod = BuildMethods();
            if (bMethod)
            {
                foreach (JavaScriptEngine.JSFunctionSpec oSpec in m_FunctionList)
                {
                    if (oSpec.name != null)
                    {
                        JavaScriptEngine.JS_DefineFunction(cxPtr, m_oPointer, oSpec.name, oSpec.call, oSpec.nargs, oSpec.flags);
                    }
                }
            }

            bool bProperty = BuildProperties();
            if (bProperty)
            {
                JavaScriptEngine.JSPropertySpecArray rProperties = new JavaScriptEngine.JSPropertySpecArray(m_PropertyList.ToArray());
                IntPtr ptrArr = JavaScriptEngine.MarshalJSPropertySpecArray(rProperties);
                JavaScriptEngine.JS_DefineProperties(cxPtr, m_oPointer, ptrArr);
            }

            BuildChildren(cxPtr, m_oPointer);
            m_Objects[m_oPointer] = this;
            return m_oPointer;
        }

        //Build a new class
        public IntPtr JSInitClass(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            m_oConstructor = new JavaScriptEngine.JSNative(this.JSConstructor);
            JavaScriptEngine.JSNative rConstructor = m_oConstructor;
            BuildClass();

            JavaScriptEngine.JSClassPrivate rPrivateClass = m_oClass.Clone();

            IntPtr rClass = Marshal.AllocHGlobal(Marshal.SizeOf(rPrivateClass));
            Marshal.StructureToPtr(rPrivateClass, rClass, false);

            bool bMethod = BuildMethods();
            IntPtr pMethods = IntPtr.Zero;
            if (bMethod)
            {
                JavaScriptEngine.JSFunctionSpecArray rMethods = new JavaScriptEngine.JSFunctionSpecArray(m_FunctionList.ToArray());
                pMethods = JavaScriptEngine.MarshalJSFunctionSpecArray(rMethods);
            }

            bool bProperty = BuildProperties();
            IntPtr ptrArr = IntPtr.Zero;
            if (bProperty)
            {
                JavaScriptEngine.JSPropertySpecArray rProperties = new JavaScriptEngine.JSPropertySpecArray(m_PropertyList.ToArray());
                ptrArr = JavaScriptEngine.MarshalJSPropertySpecArray(rProperties);
            }

            m_oPointer = JavaScriptEngine.JS_InitClass(cxPtr,
                obj,
                proto,
                rClass,
                rConstructor,
                0,
                ptrArr,
                pMethods,
                IntPtr.Zero, // Static properties not supported
                IntPtr.Zero);// Static methods not supported

            if (bProperty)
            {
                JavaScriptEngine.JS_DefineProperties(cxPtr, m_oPointer, ptrArr);
            }

            BuildChildren(cxPtr, m_oPointer);
            m_Objects[m_oPointer] = this;
            return m_oPointer;
        }

        //Build a new object
        public IntPtr JSDefineObject(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            return JSDefineObject(cxPtr, obj, proto, true);
        }

        public IntPtr JSDefineObject(IntPtr cxPtr, IntPtr obj, IntPtr proto, Boolean pPermanent)
        {
            BuildClass();

            JavaScriptEngine.JSClassPrivate rPrivateClass = m_oClass.Clone();
            IntPtr rClass = Marshal.AllocHGlobal(Marshal.SizeOf(rPrivateClass));
            Marshal.StructureToPtr(rPrivateClass, rClass, false);

            bool bMethod = BuildMethods();
            uint nFlags = 2;

            if (pPermanent == true)
            {
                nFlags |= 4;
            }

            m_oPointer = JavaScriptEngine.JS_DefineObject(cxPtr, obj, rPrivateClass.name, rClass, proto, nFlags);

            if (bMethod)
            {
                foreach (JavaScriptEngine.JSFunctionSpec oSpec in m_FunctionList)
                {
                    if (oSpec.name != null)
                    {
                        JavaScriptEngine.JS_DefineFunction(cxPtr, m_oPointer, oSpec.name, oSpec.call, oSpec.nargs, oSpec.flags);
                    }
                }
            }


            bool bProperty = BuildProperties();
            if (bProperty)
            {
                JavaScriptEngine.JSPropertySpecArray rProperties = new JavaScriptEngine.JSPropertySpecArray(m_PropertyList.ToArray());
                IntPtr ptrArr = JavaScriptEngine.MarshalJSPropertySpecArray(rProperties);

                JavaScriptEngine.JS_DefineProperties(cxPtr, m_oPointer, ptrArr);
            }

            BuildChildren(cxPtr, m_oPointer);
            m_Objects[m_oPointer] = this;

            return m_oPointer;
        }

        //Build a new object
        public IntPtr JSNewObject(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            BuildClass();

            JavaScriptEngine.JSClassPrivate rPrivateClass = m_oClass.Clone();
            IntPtr rClass = Marshal.AllocHGlobal(Marshal.SizeOf(rPrivateClass));
            Marshal.StructureToPtr(rPrivateClass, rClass, false);

            bool bMethod = BuildMethods();

            m_oPointer = JavaScriptEngine.JS_NewObject(cxPtr, rClass, proto, obj);

            if (bMethod)
            {
                foreach (JavaScriptEngine.JSFunctionSpec oSpec in m_FunctionList)
                {
                    if (oSpec.name != null)
                    {
                        JavaScriptEngine.JS_DefineFunction(cxPtr, m_oPointer, oSpec.name, oSpec.call, oSpec.nargs, oSpec.flags);
                    }
                }
            }

            bool bProperty = BuildProperties();
            if (bProperty)
            {
                JavaScriptEngine.JSPropertySpecArray rProperties = new JavaScriptEngine.JSPropertySpecArray(m_PropertyList.ToArray());
                IntPtr ptrArr = JavaScriptEngine.MarshalJSPropertySpecArray(rProperties);

                JavaScriptEngine.JS_DefineProperties(cxPtr, m_oPointer, ptrArr);
            }

            BuildChildren(cxPtr, m_oPointer);
            m_Objects[m_oPointer] = this;

            return m_oPointer;
        }

        public void JSDeleteObject(IntPtr cxPtr, IntPtr obj, IntPtr proto)
        {
            IntPtr rval = IntPtr.Zero;
            JavaScriptEngine.JS_DeleteProperty2(cxPtr, obj, ClassName, ref rval);

            if (m_oExtender != null)
            {
                m_oExtender = null;
            }

            m_oDelegates.Clear();
            m_PropertyList.Clear();
            m_FunctionList.Clear();
            m_oPointer = IntPtr.Zero;
        }

        #endregion

        #region Argument Processing

        //Processes optional parameters for JS method calls according to the spec in Adobe's Javascript API.
        //If the last argument given is a Javascript object and it contains any members whose names match those given in the
        //string array then the arguments are assumed to be given as properties of an object.  Otherwise the arguments are
        //assigned to the names in order.  If less arguments than names are given then the missing arguments are assigned values of undefined.
        //Arguments are passed back to the caller as a Dictionary with the string argument name as the key, and IntPtr to the argument value.
        //When using real arguments arguments are assigned to names in order.
        public Dictionary<string, IntPtr> ProcessOptionalParameters(IntPtr cx, uint argc, IntPtr[] argv, params string[] pArgumentNames)
        {
            //Build final argument dictionary as name hash, value IntPtr
            Dictionary<string, IntPtr> vArgs = new Dictionary<string, IntPtr>();

            bool bAsArgs = true;
            if (argc == 1 && pArgumentNames != null && pArgumentNames.Length > 1)
            {
                IntPtr vLast = argv[0];
                if (JavaScriptEngine.JSVAL_IS_OBJECT(argv[0]))
                {
                    bAsArgs = false;
                    IntPtr pLastArg = JavaScriptEngine.JSVAL_TO_OBJECT(vLast);

                    bool bProperties = false;
                    for (int index = 0; index < pArgumentNames.Length; index++)
                    {
                        IntPtr vArg = IntPtr.Zero;
                        if (JavaScriptEngine.JS_LookupUCProperty(cx, pLastArg, pArgumentNames[index], ref vArg) && !JavaScriptEngine.JSVAL_IS_VOID(vArg))
                        {
                            bProperties = true;
                            vArgs[pArgumentNames[index]] = vArg;
                        }
                    }

                    if (!bProperties)
                    {
                        vArgs[pArgumentNames[0]] = vLast;
                    }
                }
            }

            if (bAsArgs && pArgumentNames != null)
            {
                int min = Math.Min((int)argc, pArgumentNames.Length);
                for (int index = 0; index < min; index++)
                {
                    vArgs[pArgumentNames[index]] = argv[index];
                }
            }

            return vArgs;
        }

        #endregion

        #region BuildProperty
        //Build a property that will have a getter function and/or setter function to access it in JS.
        public void BuildProperty(JavaScriptEngine.JS_PropertyDelegate pGetter, JavaScriptEngine.JS_PropertyDelegate pSetter, string pPropertyName, byte pFlags)
        {
            BuildProperty(pGetter, pSetter, pPropertyName, pFlags, 0);
        }
        public void BuildProperty(JavaScriptEngine.JS_PropertyDelegate pGetter, JavaScriptEngine.JS_PropertyDelegate pSetter, string pPropertyName, byte pFlags, sbyte pTinyID)
        {
            if (pGetter != null && !m_oDelegates.Contains(pGetter))
            {
                m_oDelegates.Add(pGetter);
            }
            if (pSetter != null && !m_oDelegates.Contains(pSetter))
            {
                m_oDelegates.Add(pSetter);
            }

            m_PropertyList.Add(new JavaScriptEngine.JSPropertySpec(pPropertyName, pTinyID, pFlags, pGetter, pSetter));
        }
        #endregion

        #region BuildMethod
        //Build a method that will be callable with a given number of arguments with its name in JS.
        public void BuildMethod(JavaScriptEngine.JSNative pMethod, string pMethodName, byte pNArgs)
        {
            m_FunctionList.Add(new JavaScriptEngine.JSFunctionSpec(pMethodName, pMethod, pNArgs, 0, 0));
        }
        #endregion

        #region Build Pure Virtual

        //When building an object a derived class should override this to call BuildProperty(s) for itself and all
        //object it contains.
        //Return true if the object container properties.
        protected virtual bool BuildProperties() { return false; }

        //When building an object a derived class should override this to call BuildMethod(s) for itself and all
        //object it contains.
        //Return true if the object container methods.
        protected virtual bool BuildMethods() { return false; }

        #endregion

        #region Build Prefix/Sufix

        protected void BuildMethodsFinalizer()
        {
            if (m_oExtender != null)
                m_oExtender.BuildMethods();

            BuildMethod(null, null, 0);
        }

        protected void BuildPropertiesFinalizer()
        {
            if (m_oExtender != null)
            {
                m_oExtender.BuildProperties();
            }

            BuildProperty(null, null, null, 0);
        }

        #endregion

        #region Build Class Information

        protected virtual uint ClassFlags { get { return 0; } }


        protected void BuildClass()
        {
            /*
             *  Description from Mozilla JSClass flags:
                *  Make xpconnect,DOM objects marked JSCLASS_NEW_RESOLVE
                *  non-enumerable so that a for (var x in window) loop at
                *  top level doesn't enumerate all builtins and classes.
                *
                *  For other objects marked JSCLASS_NEW_RESOLVE,
                *  for (var x in obj) { ... } loops will only enumerate
                *  properties defined by JS code, not by the class
                *  runtime.
                *
                *  Also, expandos on DOM objects that are enumerable will
                *  be enumerated. Expandos are properties added to native
                *  objects from JS code.
                */

            uint rClassFlags = ClassFlags;

            //JSCLASS_NEW_RESOLVE
            if ((rClassFlags & 4) == 4)
            {
                m_oClass = new JavaScriptEngine.JSClass(ClassName,
                   rClassFlags,
                   JSAddProperty,
                   JSDelProperty,
                   JSGetProperty,
                   JSSetProperty,
                   JSEnumerate,
                   JSNewResolve,
                   JavaScriptEngine.JS_ConvertStub,
                   StaticFinalize);
            }
            else
            {
                m_oClass = new JavaScriptEngine.JSClass(ClassName,
                    rClassFlags,
                    JSAddProperty,
                    JSDelProperty,
                    JSGetProperty,
                    JSSetProperty,
                    JSEnumerate,
                    JavaScriptEngine.JS_ResolveStub,
                    JavaScriptEngine.JS_ConvertStub,
                    StaticFinalize);
            }
        }

        #endregion

        #region Error Handling

        public enum JSErrorEnum : int
        {
            /// <summary>
            /// The argument type is correct, but the actual value is out of range.  This error always takes a string argument, 
            /// where a verbose description of the problem is given to the method implementer when the error is thrown.  
            /// Example: app.alert() called with a value for cButton that is outside the range supported by this method.
            /// </summary>
            RangeError = 0,

            /// <summary>
            /// The type of an argument that is supplied to a method or property is incorrect, or an attempt was made to set a 
            /// property to an incorrect value.  This error always takes a string argument, where a verbose description of the
            /// problem is given to the method implementer when the error is thrown. 
            /// Example: doc.selectNextField() called with an argument that is not a string.
            /// </summary>
            TypeError,

            /// <summary>
            /// The reading of a variable that does not exist, i.e., one that has not been declared. 
            /// This is typically triggered if a variable name is misspelled. 
            /// Example: this.getField(buton) where the variable buton is actually misspelled somewhere in the script.
            /// </summary>
            ReferenceError,

            /// <summary>
            /// Not all required arguments are supplied to a method, for example a method might accept either an optional argument, 
            /// or a required argument followed by an optional argument.
            /// </summary>
            MissingArgError,

            /// <summary>
            /// An invalid number of arguments are supplied to a method, for example, either too many functions supplied, 
            /// or no function at all.
            /// </summary>
            NumberOfArgsError,

            /// <summary>
            /// A property get attempt is made but the property itself does not support being gotten for a given object state.
            /// </summary>
            InvalidGetError,

            /// <summary>
            /// A property set attempt is made but the property itself does not support being set for a given object state.
            /// </summary>
            InvalidSetError,

            /// <summary>
            /// Unable to allocate more memory.
            /// </summary>
            OutOfMemoryError,

            /// <summary>
            /// Method or property is not supported for a certain build (for example, a non-windows version of Acrobat 
            /// that doesn't support DDE), etc.
            /// </summary>
            NotSupportedError,

            /// <summary>
            /// HFT for this XFA form not available.  Given the way this error is thrown, it is impossible to tell 
            /// if any HFT is installed.
            /// </summary>
            NotSupportedHFTError,

            /// <summary>
            /// Method is disallowed for security reasons.  (For example, setting document titles may not be permitted.
            /// Session management of sensitive data such as the certificate stores is also possible.)  
            /// Depending on user’s preferences this might allow the user to be prompted.
            /// </summary>
            NotAllowedError,

            /// <summary>
            /// An exception has been thrown and the cause is not known or is too difficult to determine, 
            /// and no other error is sufficient to summarize the reason that an exception has been thrown. 
            /// Example: The return value of a GetMessageBox method is an unexpected kind of an object.
            /// </summary>
            GeneralError,

            /// <summary>
            /// No JavaScript cause is available, but for some reason we need to cause JavaScript to report an error. 
            /// Example: A developer forces a JavaScript exception as a debugging measure.
            /// </summary>
            RaiseError,

            /// <summary>
            /// An error has been thrown when an object has become invalid.
            /// </summary>
            DeadObjectError,

            /// <summary>
            /// This is raised when the help system is invoked.
            /// </summary>
            HelpError

        }

        public static bool ThrowError(IntPtr cx, JSErrorEnum pError)
        {
            string sName = null;
            string sMessage = null;
            bool bCustomerError = false;

            switch (pError)
            {
                case JSErrorEnum.RangeError:
                    bCustomerError = true;
                    sName = "RangeError";
                    sMessage = "Argument value is out of range.";
                    break;
                case JSErrorEnum.TypeError:
                    bCustomerError = true;
                    sName = "TypeError";
                    sMessage = "Wrong type of argument value.";
                    break;
                case JSErrorEnum.ReferenceError:
                    bCustomerError = true;
                    sName = "ReferenceError";
                    sMessage = "Reading a variable that does not exist.";
                    break;
                case JSErrorEnum.MissingArgError:
                    sName = "MissingArgError";
                    sMessage = "Missing required argument.";
                    break;
                case JSErrorEnum.NumberOfArgsError:
                    sName = "NumberOfArgsError";
                    sMessage = "Invalid number of arguments to a method.";
                    break;
                case JSErrorEnum.InvalidSetError:
                    sName = "InvalidSetError";
                    sMessage = "A property set is not valid or possible.";
                    break;
                case JSErrorEnum.InvalidGetError:
                    sName = "InvalidGetError";
                    sMessage = "A property get is not valid or possible.";
                    break;
                case JSErrorEnum.OutOfMemoryError:
                    sName = "OutOfMemoryError";
                    sMessage = "Out of memory condition occurred.";
                    break;
                case JSErrorEnum.NotSupportedError:
                    sName = "NotSupportedError";
                    sMessage = "Functionality not supported in this configuration";
                    break;
                case JSErrorEnum.NotSupportedHFTError:
                    sName = "NotSupportedHFTError";
                    sMessage = "HFT is not available.";
                    break;
                case JSErrorEnum.NotAllowedError:
                    sName = "NotAllowedError";
                    sMessage = "Method or property is not allowed for security reasons.";
                    break;
                case JSErrorEnum.GeneralError:
                    sName = "GeneralError";
                    sMessage = "Unspecified error cause.";
                    break;
                case JSErrorEnum.RaiseError:
                    sName = "RaiseError";
                    sMessage = "Mirilix internal error.";
                    break;
                case JSErrorEnum.DeadObjectError:
                    sName = "DeadObjectError";
                    sMessage = "Object is dead.";
                    break;
                case JSErrorEnum.HelpError:
                    sName = "HelpError";
                    sMessage = "User requested for help with a method.";
                    break;
            }

            IntPtr rVal = IntPtr.Zero;
            IntPtr rArgs = JavaScriptEngine.JS_PushArguments(cx, ref rVal, "s", sMessage);

            if (rArgs != IntPtr.Zero)
            {
                //If we have a good JS error then we should also create the error object that has all the information in JS as well.
                string sClass = bCustomerError ? sName : "Error";

                IntPtr p = IntPtr.Zero;
                if (JavaScriptEngine.JS_CallFunctionName(cx, JavaScriptEngine.JS_GetGlobalObject(cx), sClass, 1, rArgs, ref p))
                {
                    if (!bCustomerError)
                    {
                        IntPtr pName = JavaScriptEngine.JS_NewUCStringCopyZ(cx, sName);
                        IntPtr rName = JavaScriptEngine.STRING_TO_JSVAL(pName);
                        JavaScriptEngine.JS_SetUCProperty(cx, p, "name", ref rName);
                    }
                    JavaScriptEngine.JS_SetPendingException(cx, p);
                }
                JavaScriptEngine.JS_PopArguments(cx, rVal);
            }

            return false;
        }
        #endregion

        #region Type Conversion

        protected static IntPtr CreateColor(IntPtr cx, Color pColor)
        {
            IntPtr pArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);

            if (pColor.ToArgb() == System.Drawing.Color.Transparent.ToArgb())
            {
                IntPtr pType = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "T");
                IntPtr rType = JavaScriptEngine.STRING_TO_JSVAL(pType);
                JavaScriptEngine.JS_SetElement(cx, pArray, 0, ref rType);
            }
            else
            {
                IntPtr pType = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "RGB");
                IntPtr rType = JavaScriptEngine.STRING_TO_JSVAL(pType);
                JavaScriptEngine.JS_SetElement(cx, pArray, 0, ref rType);

                float[] c = new float[] { pColor.R / 255.0f, pColor.G / 255.0f, pColor.B / 255.0f };
                for (int index = 0; index < c.Length; index++)
                {
                    IntPtr rNum = IntPtr.Zero;
                    JavaScriptEngine.JS_NewNumberValue(cx, c[index], ref rNum);
                    JavaScriptEngine.JS_SetElement(cx, pArray, index + 1, ref rNum);
                }
            }

            return JavaScriptEngine.OBJECT_TO_JSVAL(pArray);
        }

        protected static bool TryParseColor(IntPtr cx, IntPtr pJSVal, out Color pColor)
        {
            pColor = Color.Transparent;
            if (JavaScriptEngine.JSVAL_IS_OBJECT(pJSVal))
            {
                IntPtr pArray = JavaScriptEngine.JSVAL_TO_OBJECT(pJSVal);
                if (JavaScriptEngine.JS_IsArrayObject(cx, pArray))
                {
                    UInt32 nArrayLength = 0;
                    if (JavaScriptEngine.JS_GetArrayLength(cx, pArray, ref nArrayLength))
                    {
                        IntPtr rVal = IntPtr.Zero;
                        if (nArrayLength > 0 && JavaScriptEngine.JS_GetElement(cx, pArray, 0, ref rVal) && JavaScriptEngine.JSVAL_IS_STRING(rVal))
                        {
                            IntPtr pType = JavaScriptEngine.JS_ValueToString(cx, rVal);
                            string sType = JavaScriptEngine.JS_GetStringBytes(pType);
                            bool bFailed = false;

                            float[] c = new float[nArrayLength - 1];
                            for (int index = 0; index < c.Length; index++)
                            {
                                IntPtr rNum = IntPtr.Zero;
                                if (JavaScriptEngine.JS_GetElement(cx, pArray, index + 1, ref rNum))
                                {
                                    if (JavaScriptEngine.JSVAL_IS_NUMBER(rNum))
                                    {
                                        double nColor = 0;
                                        if (JavaScriptEngine.JS_ValueToNumber(cx, rNum, ref nColor))
                                        {
                                            c[index] = (float)nColor;
                                        }
                                        else
                                        {
                                            bFailed = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        bFailed = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    bFailed = true;
                                    break;
                                }
                            }

                            if (!bFailed)
                            {
                                AColorSpace cs = null;
                                switch (sType)
                                {
                                    case "G":
                                        if (c.Length == 1)
                                        {
                                            cs = new DeviceGray(8);
                                        }
                                        break;
                                    case "RGB":
                                        if (c.Length == 3)
                                        {
                                            cs = new DeviceRGB();
                                        }
                                        break;
                                    case "CMYK":
                                        if (c.Length == 4)
                                        {
                                            cs = new DeviceCMYK();
                                        }
                                        break;
                                    case "T":
                                        pColor = Color.Transparent;
                                        return true;
                                }

                                if (cs != null)
                                {
                                    pColor = cs.ParseColor(c);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region Generic Property Functions

        protected bool GetArg(Dictionary<string, IntPtr> pArgs, string pKey, bool pDefault)
        {
            IntPtr rArg = IntPtr.Zero;
            if (pArgs.TryGetValue(pKey, out rArg))
            {
                return JavaScriptEngine.JSVAL_TO_BOOLEAN(rArg);
            }
            return pDefault;
        }

        protected int GetArg(Dictionary<string, IntPtr> pArgs, string pKey, int pDefault)
        {
            IntPtr rArg = IntPtr.Zero;
            if (pArgs.TryGetValue(pKey, out rArg))
            {
                return JavaScriptEngine.JSVAL_TO_INT(rArg);
            }
            return pDefault;
        }

        protected string GetArg(Dictionary<string, IntPtr> pArgs, string pKey, string pDefault, IntPtr cx)
        {
            IntPtr rArg = IntPtr.Zero;
            if (pArgs.TryGetValue(pKey, out rArg))
            {
                return JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, rArg));
            }
            return pDefault;
        }

        protected double GetArg(Dictionary<string, IntPtr> pArgs, string pKey, double pDefault, IntPtr cx)
        {
            IntPtr rArg = IntPtr.Zero;

            double rRtnValue = pDefault;

            if (pArgs.TryGetValue(pKey, out rArg))
            {
                JavaScriptEngine.JS_ValueToNumber(cx, rArg, ref rRtnValue);
                return rRtnValue;
            }
            return rRtnValue;
        }

        protected bool GetFalse(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);
            return true;
        }

        protected bool GetTrue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
            return true;
        }

        protected bool SetNothing(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            return true;
        }

        #endregion

        #region Rectangle To JS Array

        public static IntPtr RectangleToJSArray(IntPtr cx, Rectangle pRect)
        {
            IntPtr rArrayPtr = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            IntPtr rArray = JavaScriptEngine.OBJECT_TO_JSVAL(rArrayPtr);

            //Build out rectangle, left top right bottom
            IntPtr el = JavaScriptEngine.INT_TO_JSVAL(pRect.Left);
            JavaScriptEngine.JS_SetElement(cx, rArrayPtr, 0, ref el);

            el = JavaScriptEngine.INT_TO_JSVAL(pRect.Top);
            JavaScriptEngine.JS_SetElement(cx, rArrayPtr, 1, ref el);

            el = JavaScriptEngine.INT_TO_JSVAL(pRect.Right);
            JavaScriptEngine.JS_SetElement(cx, rArrayPtr, 2, ref el);

            el = JavaScriptEngine.INT_TO_JSVAL(pRect.Bottom);
            JavaScriptEngine.JS_SetElement(cx, rArrayPtr, 3, ref el);

            return rArray;
        }

        public static IntPtr RectangleToJSArray(IntPtr cx, RectangleF pRect)
        {
            IntPtr rArrayPtr = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            IntPtr rArray = JavaScriptEngine.OBJECT_TO_JSVAL(rArrayPtr);

            //Build out rectangle, left top right bottom
            IntPtr el = IntPtr.Zero;
            double v = pRect.Left;

            JavaScriptEngine.JS_NewNumberValue(cx, v, ref el);
            JavaScriptEngine.JS_SetElement(cx, rArrayPtr, 0, ref el);

            v = pRect.Top;
            JavaScriptEngine.JS_NewNumberValue(cx, v, ref el);
            JavaScriptEngine.JS_SetElement(cx, rArrayPtr, 1, ref el);

            v = pRect.Right;
            JavaScriptEngine.JS_NewNumberValue(cx, v, ref el);
            JavaScriptEngine.JS_SetElement(cx, rArrayPtr, 2, ref el);

            v = pRect.Bottom;
            JavaScriptEngine.JS_NewNumberValue(cx, v, ref el);
            JavaScriptEngine.JS_SetElement(cx, rArrayPtr, 3, ref el);

            return rArray;
        }

        public static bool JSArrayToRectangle(IntPtr cx, IntPtr pJSRect, out RectangleF pRect)
        {
            pRect = RectangleF.Empty;
            if (JavaScriptEngine.JSVAL_IS_OBJECT(pJSRect))
            {
                IntPtr pArray = JavaScriptEngine.JSVAL_TO_OBJECT(pJSRect);
                if (JavaScriptEngine.JS_IsArrayObject(cx, pArray))
                {
                    uint l = 0;
                    if (JavaScriptEngine.JS_GetArrayLength(cx, pArray, ref l) && l >= 0)
                    {
                        if (l != 4)
                        {
                            return false;
                        }

                        double L = 0, T = 0, R = 0, B = 0;
                        IntPtr rCoord = IntPtr.Zero;

                        if (JavaScriptEngine.JS_GetElement(cx, pArray, 0, ref rCoord) && JavaScriptEngine.JSVAL_IS_NUMBER(rCoord))
                        {
                            JavaScriptEngine.JS_ValueToNumber(cx, rCoord, ref L);
                        }
                        if (JavaScriptEngine.JS_GetElement(cx, pArray, 1, ref rCoord) && JavaScriptEngine.JSVAL_IS_NUMBER(rCoord))
                        {
                            JavaScriptEngine.JS_ValueToNumber(cx, rCoord, ref T);
                        }
                        if (JavaScriptEngine.JS_GetElement(cx, pArray, 2, ref rCoord) && JavaScriptEngine.JSVAL_IS_NUMBER(rCoord))
                        {
                            JavaScriptEngine.JS_ValueToNumber(cx, rCoord, ref R);
                        }
                        if (JavaScriptEngine.JS_GetElement(cx, pArray, 3, ref rCoord) && JavaScriptEngine.JSVAL_IS_NUMBER(rCoord))
                        {
                            JavaScriptEngine.JS_ValueToNumber(cx, rCoord, ref B);
                        }

                        pRect = RectangleF.FromLTRB((float)L, (float)T, (float)R, (float)B);
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region PDF File Paths

        /// <summary>
        /// This function is a helper function that pulls out a filePath from the JS arguments and performs the required security checks.
        /// This function will also check the file name to make sure that it has an extension and is saved to a valid directory.
        /// 
        /// This function will return FALSE if a throwing of error was performed, else it returns TRUE.
        /// 
        /// This function will return a promptUser = TRUE if the user needs to be prompted for a name and or location
        /// </summary>        
        public static bool GetFileNameFromArgs(
            IntPtr cx, 
            Document pDoc, 
            Dictionary<string, IntPtr> pArguments, 
            string pArgKey, 
            string pTag,
            string pFileExtension, // Including '.'
            bool pCheckPrivileges,
            out bool pPrompt,
            out string pFilePath)
        {
            pPrompt = false;
            pFilePath = null;

            IntPtr cPath;
            if (pArguments.TryGetValue(pArgKey, out cPath))
            {
                if (pCheckPrivileges)
                {
                    bool cHasPriv = pDoc.JavaScriptContext.HasPrivileges();
                    if (!cHasPriv)
                    {
                        return ThrowError(cx, JSErrorEnum.NotAllowedError);
                    }
                }

                // if the val at the key is NOT a string
                if (!JavaScriptEngine.JSVAL_IS_STRING(cPath))
                {
                    // then prompt user for file.
                    // resolve the default in this scenario to be the name of the doc with the given extension.
                    pPrompt = true;
                    pFilePath = Path.GetFullPath(pDoc.FileName);
                    pFilePath = Path.ChangeExtension(pFilePath, pFileExtension);
                }
                else
                {
                    IntPtr sPath = JavaScriptEngine.JS_ValueToString(cx, cPath);
                    pFilePath = JavaScriptEngine.JS_GetStringBytes(sPath);
                }

                // make sure we have the correct file extension
                if (Path.GetExtension(pFilePath).ToLower() != pFileExtension)
                {
                    return ThrowError(cx, JSErrorEnum.RangeError);
                }

                // resolve the file path given
                if (String.IsNullOrEmpty(Path.GetDirectoryName(pFilePath)))
                {
                    // file path passed in is only the file name

                    // append the directory of our doc to the current file, the user canNOT save outside of the document's folder
                    pFilePath = Path.GetDirectoryName(Path.GetFullPath(pDoc.FileName))
                        + "\\" + Path.GetFileNameWithoutExtension(pFilePath) + pFileExtension;

                    if (String.IsNullOrEmpty(Path.GetDirectoryName(pFilePath)))
                    {
                        return ThrowError(cx, JSErrorEnum.RangeError);
                    }
                }
                else
                {
                    // We have been given both the filename and absolute path. 
                    // rewrite the filename using the absolute path but make
                    // sure the file name has the correct extension.

                    pFilePath = Path.GetDirectoryName(Path.GetFullPath(pFilePath))
                        + "\\" + Path.GetFileNameWithoutExtension(pFilePath) + pFileExtension;

                    // without privileges the file has to stay within the document's folder
                    if (!pCheckPrivileges && !pDoc.JavaScriptContext.HasPrivileges())
                    {
                        string rDocFolder = Path.GetDirectoryName(Path.GetFullPath(pDoc.FileName));
                        if (String.IsNullOrEmpty(rDocFolder) || !IsInsideFolder(pFilePath, rDocFolder))
                        {
                            return ThrowError(cx, JSErrorEnum.NotAllowedError);
                        }
                    }
                }
            }
            else
            {
                if (pTag == null)
                {
                    pTag = "";
                }

                // this property, key, was not passed, show dialog box.
                pPrompt = true;
                // default behavior for prompt is <docname> + pTag.
                pFilePath = System.IO.Path.GetDirectoryName(Path.GetFullPath(pDoc.FileName)) 
                    + "\\" + Path.GetFileNameWithoutExtension(pDoc.FileName) + pTag + pFileExtension;
            }

            return true;
        }

        private static bool IsInsideFolder(string pPath, string pFolder)
        {
            string rFolder = Path.GetFullPath(pFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            string rPath = Path.GetFullPath(pPath);
            return rPath.StartsWith(rFolder, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region PDF/User Space Conversions

        public static System.Drawing.RectangleF ConvertToUserSpaceRect(Page pPage, System.Drawing.RectangleF pPDFRect)
        {
            RectangleF rCropBox = pPage.CropBox;
            System.Drawing.RectangleF rTranslatedRect = pPDFRect;

            int rRotate = pPage.Rotate % 360;
            switch (rRotate) {
                case 90:
                rTranslatedRect = System.Drawing.RectangleF.FromLTRB(
                    rTranslatedRect.Bottom - rCropBox.Top - rTranslatedRect.Height,
                    - rTranslatedRect.Right + rCropBox.Right + rTranslatedRect.Width,
                    rTranslatedRect.Top - rCropBox.Top + rTranslatedRect.Height,
                    - rTranslatedRect.Right + rCropBox.Right);
                break;
                case 180:
                rTranslatedRect = System.Drawing.RectangleF.FromLTRB(
                    -rTranslatedRect.Right + rCropBox.Right,
                    rCropBox.Height + rCropBox.Top - rTranslatedRect.Top,
                    -rTranslatedRect.Right + rCropBox.Right + rTranslatedRect.Width,
                    rCropBox.Height + rCropBox.Top - rTranslatedRect.Bottom);
                break;
                case 270:
                rTranslatedRect = System.Drawing.RectangleF.FromLTRB(
                    rCropBox.Height + rCropBox.Top - rTranslatedRect.Bottom,
                    rTranslatedRect.Right - rCropBox.Right + rCropBox.Width,
                    rCropBox.Height + rCropBox.Top - rTranslatedRect.Top,
                    rTranslatedRect.Left - rCropBox.Left);
                break;
                default:
                rTranslatedRect = System.Drawing.RectangleF.FromLTRB(
                    rTranslatedRect.Left - rCropBox.Left,
                    rTranslatedRect.Top - rCropBox.Top + rTranslatedRect.Height,
                    rTranslatedRect.Right - rCropBox.Left,
                    rTranslatedRect.Top - rCropBox.Top);
                break;
            }

            return rTranslatedRect;
        }

        public static System.Drawing.RectangleF ConvertFromUserSpaceRect(Page pPage, System.Drawing.RectangleF pUserRect)
        {
            RectangleF rTranslatedRect = pUserRect;
            RectangleF rCropBox = pPage.CropBox;

            int rRotate = pPage.Rotate % 360;
            switch (rRotate) {
                case 90:
                    rTranslatedRect = new System.Drawing.RectangleF(
                        rCropBox.Right - rTranslatedRect.Bottom + rTranslatedRect.Height,
                        rCropBox.Top + rTranslatedRect.Left,
                        -rTranslatedRect.Height,
                        rTranslatedRect.Width);
                break;
                case 180:
                rTranslatedRect = new System.Drawing.RectangleF(
                    rCropBox.Right - rTranslatedRect.Right,
                    rCropBox.Bottom - rTranslatedRect.Top,
                    rTranslatedRect.Width,
                    -rTranslatedRect.Height);
                break;
                case 270:
                rTranslatedRect = new System.Drawing.RectangleF(
                    rCropBox.Left + rTranslatedRect.Bottom,
                    rCropBox.Bottom - rTranslatedRect.Right,
                    -rTranslatedRect.Height,
                    rTranslatedRect.Width);
                break;
                default:            
                rTranslatedRect = new System.Drawing.RectangleF(
                    rTranslatedRect.Left + rCropBox.Left,
                    rTranslatedRect.Top + rCropBox.Top + rTranslatedRect.Height,
                    rTranslatedRect.Width,
                    -rTranslatedRect.Height);
                break;
            }
            return rTranslatedRect;
        }

        #endregion

        #endregion
    }
}
