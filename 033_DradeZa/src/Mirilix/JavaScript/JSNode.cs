/*
 * Exposes one static-XFA form field to the script engine as a "node" object, with JSContainer as a
 * "container" variant that adds getDelta and getDeltas. BuildMethods and BuildProperties bind
 * script names to the handlers below, and each handler reads or changes m_oField. Node lookups go
 * through the shared JSXFA, which builds or reuses the script object for a path. JSXFA also holds
 * a name-to-object variable table, guarded by the static JSXFA.s_oSyncRoot lock, and properties
 * created by DefineProperty read and write that table. Because of this, every node sharing one
 * JSXFA sees the same variables.
 */
namespace Mirilix.JavaScript
{
    using System;
    using System.Collections.Generic;

    using DradeZa.Annotations;
    using DradeZa.Exceptions;
    using DradeZa.XFA.StaticXFA;
    using DradeZa.Forms;
    using DradeZa.Util;
    using Mirilix.Utilities;
    using Mirilix.XFA.SOM;

    /// <summary>
    /// This class provides the interface for the #PDL JavaScript object Node.
    /// </summary>
    public class JSNode : JSObject
    {
        // Fields
        /// <summary>
        /// The JSXFA that is associated with this node.
        /// </summary>
        protected JSXFA m_oJSXFA;

        /// <summary>
        /// The XFAFormField that this JSNode is associated with.
        /// </summary>
        protected IStaticXFAFormField m_oField;

        /// <summary>
        /// Context used when this class creates new script objects itself, in ResolveNodes and
        /// GethostContainer, instead of the cx passed to each handler.
        /// </summary>
        protected IntPtr m_iContext;
        protected String m_sName;
        protected JavaScriptEngine.JS_PropertyDelegate m_oDelegateGet;
        protected JavaScriptEngine.JS_PropertyDelegate m_oDelegateSet;
        /// <summary>
        /// Keys that DefineProperty has already bound on this instance, so each key is defined only
        /// once.
        /// </summary>
        protected HashSet<String> m_oDefinedProps = new HashSet<String>();

        // Constructors
        public JSNode(IntPtr pContext, JSXFA pJSXFA, IStaticXFAFormField pXFAField, String pNodeName)
        {
            this.m_iContext = pContext;
            this.m_oJSXFA = pJSXFA;
            this.m_oField = pXFAField;
            this.m_sName = pNodeName;
        }

        // Properties
        protected override string ClassName
        {
            get { return "node"; }
        }

        // Methods
        protected override bool BuildMethods()
        {
            // Each handler checks argc itself, so the count given here does not replace those
            // checks.
            BuildMethod(new JavaScriptEngine.JSNative(this.ResolveNode), "resolveNode", 1);
            BuildMethod(new JavaScriptEngine.JSNative(this.ResolveNodes), "resolveNodes", 1);
            BuildMethod(new JavaScriptEngine.JSNative(this.ExecEvent), "execEvent", 1);
            BuildMethod(new JavaScriptEngine.JSNative(this.ExecCalculate), "execCalculate", 0);
            BuildMethodsFinalizer();
            return true;
        }

        /// <summary>
        /// Returns the node at a path in two steps: first a script object JSXFA already holds for
        /// that path, otherwise one GetNode builds relative to this field. If neither exists, the
        /// result is script null, not an error.
        /// </summary>
        public bool ResolveNode(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 1)
            {
                // The script error is raised and false is returned, which stops the calling
                // script.
                JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            // Any value is accepted and converted to its string form, unlike resolveNodes, which
            // rejects non-strings.
            IntPtr lstrPointer = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string lNodePath = JavaScriptEngine.JS_GetStringBytes(lstrPointer);

            IntPtr ptr = this.m_oJSXFA.GetExistingNode(lNodePath);
            if (ptr != IntPtr.Zero)
            {
                // We have already created this node. Simply re-use it.
                rval = JavaScriptEngine.OBJECT_TO_JSVAL(ptr);
                return true;
            }

            ptr = this.m_oJSXFA.GetNode(lNodePath, this.m_oField);
            if (ptr != IntPtr.Zero)
            {
                rval = JavaScriptEngine.OBJECT_TO_JSVAL(ptr);
                return true;
            }

            rval = JavaScriptEngine.JSVAL_NULL;
            return true;
        }

        /// <summary>
        /// Takes one or two arguments but reads only the first. That argument is parsed as a SOM
        /// expression, and the fields matching it under this field are wrapped in a new JSNodeList.
        /// A list is returned even when nothing matches.
        /// </summary>
        public bool ResolveNodes(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 1)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);
            }
            if (argc > 2)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            IntPtr object1 = argv[0];
            // Only a real script string passes; a number or object raises TypeError rather than
            // being converted.
            if (!JavaScriptEngine.JSVAL_IS_STRING(object1))
            {
                return JSObject.ThrowError(cx, JSErrorEnum.TypeError);
            }

            IntPtr lValue = JavaScriptEngine.JS_ValueToString(cx, object1);
            string str = JavaScriptEngine.JS_GetStringBytes(lValue);

            JSNodeList lJsNodeList = null;
            SOMExpression expression = new SOMExpression(str);
            IEnumerable<IStaticXFAFormField> lFieldCollection = this.m_oField.GetFields(expression);

            lJsNodeList = new JSNodeList(this.m_iContext, this.m_oJSXFA, lFieldCollection);
            rval = lJsNodeList.JSNewObject(this.m_iContext, IntPtr.Zero, IntPtr.Zero);

            return true;
        }

        /// <summary>
        /// Fires a field event by name. The name is parsed case-insensitively into
        /// FieldEventActivity, and a name that doesn't parse raises NotSupportedError.
        /// Enum.TryParse also accepts numeric text and comma-separated names, so those reach
        /// ExecuteEvent too.
        /// </summary>
        public bool ExecEvent(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 1)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);
            }
            if (argc > 1)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            IntPtr lstrPointer = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string lEventName = JavaScriptEngine.JS_GetStringBytes(lstrPointer);

            Mirilix.XFA.FieldEventActivity eventType;
            if (Enum.TryParse(lEventName, true, out eventType))
            {
                this.m_oField.ExecuteEvent(eventType);
            }
            else
            {
                return JSObject.ThrowError(cx, JSErrorEnum.NotSupportedError);
            }

            return true;
        }

        /// <summary>
        /// Runs the field's calculation. It takes no arguments and leaves rval untouched.
        /// </summary>
        public bool ExecCalculate(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc > 0)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            this.m_oField.Calculate();

            return true;
        }

        protected override bool BuildProperties()
        {
            // hostContainer and parent get a null setter, so scripts can only read them; presence
            // and rawValue have both accessors.
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GethostContainer), null, "hostContainer", 0x1 | 0x2);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetParent), null, "parent", 0x1 | 0x2);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetPresence), new JavaScriptEngine.JS_PropertyDelegate(this.SetPresence), "presence", 0x1);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRawValue), new JavaScriptEngine.JS_PropertyDelegate(this.SetRawValue), "rawValue", 0x1);
            BuildPropertiesFinalizer();
            return true;
        }

        /// <summary>
        /// Hands out one JSHostContainer per JSXFA. The first call creates it and caches it on
        /// TextFieldAPIContainer, and later calls from any node sharing that JSXFA return the
        /// cached object's Pointer.
        /// </summary>
        private bool GethostContainer(IntPtr cx, IntPtr obj, IntPtr pKey, ref IntPtr vp)
        {
            if (this.m_oJSXFA.TextFieldAPIContainer != null)
            {
                vp = this.m_oJSXFA.TextFieldAPIContainer.Pointer;
            }
            else
            {
                JSHostContainer container = new JSHostContainer(this.m_oJSXFA);
                IntPtr ptr = container.JSNewObject(this.m_iContext, IntPtr.Zero, IntPtr.Zero);
                vp = JavaScriptEngine.OBJECT_TO_JSVAL(ptr);
                this.m_oJSXFA.TextFieldAPIContainer = container;
            }

            return true;
        }

        /// <summary>
        /// Only AcroFormField-backed nodes have a parent. Any other field throws a .NET
        /// InvalidOperationException rather than raising a script error. The parent is found by its
        /// full name through GetNode, and the result is script null when no node comes back.
        /// </summary>
        public bool GetParent(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            AcroFormField afield = this.m_oField as AcroFormField;
            if (afield == null)
            {
                throw new InvalidOperationException();
            }

            AcroFormField parent = afield.Parent;
            IntPtr ptr = this.m_oJSXFA.GetNode(parent.NameFull, this.m_oField);
            if (ptr == IntPtr.Zero)
            {
                vp = JavaScriptEngine.JSVAL_NULL;
                return true;
            }

            vp = JavaScriptEngine.OBJECT_TO_JSVAL(ptr);
            return true;
        }

        public bool GetPresence(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            return true;
        }

        public bool SetPresence(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            return true;
        }

        /// <summary>
        /// Returns the field text as the narrowest script type that parses, trying int, then
        /// double, then boolean, then falling back to string, all with PDFUtil.NFI. For example, "
        /// 7 " gives int 7 and "3000000000" overflows Int32 so it becomes a double. "1e3" fails the
        /// Integer style but passes Float (exponent allowed), giving 1000. "TRUE" gives true
        /// because Boolean.TryParse ignores case, and "abc" stays a string.
        /// </summary>
        public bool GetRawValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string rawValue = this.m_oField.Value;
            if (!String.IsNullOrEmpty(rawValue))
            {
                if (rawValue == null)
                {
                    rawValue = "";
                }

                Int32 num;
                if (Int32.TryParse(rawValue, System.Globalization.NumberStyles.Integer, DradeZa.Util.PDFUtil.NFI, out num))
                {
                    vp = JavaScriptEngine.INT_TO_JSVAL(num);
                }
                else
                {
                    Double dnum;
                    if (Double.TryParse(rawValue, System.Globalization.NumberStyles.Float, DradeZa.Util.PDFUtil.NFI, out dnum))
                    {
                        JavaScriptEngine.JS_NewNumberValue(cx, dnum, ref vp);
                    }
                    else
                    {
                        bool bytes;
                        if (Boolean.TryParse(rawValue, out bytes))
                        {
                            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(bytes);
                        }
                        else
                        {
                            IntPtr newValue = JavaScriptEngine.JS_NewUCStringCopyZ(cx, rawValue);
                            vp = JavaScriptEngine.STRING_TO_JSVAL(newValue);
                        }
                    }
                }
            }
            else
            {
                // Null and empty values both come back as an empty script string, never as null.
                IntPtr lValue = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "");
                vp = JavaScriptEngine.STRING_TO_JSVAL(lValue);
            }

            return true;
        }

        /// <summary>
        /// Writes a script value into the field as text, but only when the document's security
        /// flags allow form filling. Strings, ints, other numbers and booleans are converted; any
        /// other value, such as null, undefined or an object, is ignored and the field keeps its
        /// value. In every case except the permission failure the result is true.
        /// </summary>
        public bool SetRawValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (m_oJSXFA.Document.DocSecurityFlags.CanFillFormFields == false)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            String lValue = null;
            bool lValueGot = false;
            if (JavaScriptEngine.JSVAL_IS_STRING(vp))
            {
                lValueGot = true;
                IntPtr lValuePtr = JavaScriptEngine.JS_ValueToString(cx, vp);
                lValue = JavaScriptEngine.JS_GetStringBytes(lValuePtr);
            }
            else if (JavaScriptEngine.JSVAL_IS_INT(vp))
            {
                lValueGot = true;
                // Integers and doubles are formatted with PDFUtil.NFI, the same format GetRawValue
                // parses, so a number read back keeps its value.
                lValue = JavaScriptEngine.JSVAL_TO_INT(vp).ToString(PDFUtil.NFI);
            }
            else if (JavaScriptEngine.JSVAL_IS_NUMBER(vp))
            {
                lValueGot = true;
                double lValueDouble = 0.0d;
                JavaScriptEngine.JS_ValueToNumber(cx, vp, ref lValueDouble);
                lValue = lValueDouble.ToString(PDFUtil.NFI);
            }
            else if (JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            {
                lValueGot = true;
                bool localBool = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
                lValue = localBool ? "true" : "false";
            }

            // If we got a value, force the field to it.
            if (lValueGot)
            {
                // Covers a string conversion that returns null, so the field gets an empty string
                // instead.
                if (lValue == null)
                {
                    lValue = "";
                }

                // Line breaks become bare CR. "\r\n" must be replaced before "\n"; in the other
                // order "a\r\nb\nc" would turn into "a\r\rb\rc" instead of "a\rb\rc".
                lValue = lValue.Replace("\r\n", "\r");
                lValue = lValue.Replace("\n", "\r");

                m_oField.RawValue = lValue;
            }

            return true;
        }

        /// <summary>
        /// This method gets a variable stored in the root.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="pVarName"></param>
        /// <returns></returns>
        protected IntPtr GetItem(IntPtr cx, string pVarName)
        {
            // Looks up a shared variable by name under the static lock. A missing name gives
            // script null; a stored entry is an object pointer, so it is wrapped back into a
            // jsval.
            lock (JSXFA.s_oSyncRoot)
            {
                IntPtr ret = JavaScriptEngine.JSVAL_NULL;

                IntPtr ptr;
                if (this.m_oJSXFA.VariablePointers.TryGetValue(pVarName, out ptr))
                {
                    ret = JavaScriptEngine.OBJECT_TO_JSVAL(ptr);
                }

                return ret;
            }
        }

        /// <summary>
        /// This method sets a variable in the root.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="pVarName"></param>
        /// <param name="pJSVal"></param>
        /// <returns></returns>
        protected void SetItem(IntPtr cx, string pVarName, IntPtr pJSVal)
        {
            // Stores only object values. A primitive such as a number or string is dropped without
            // error, so a later GetItem returns null or the older object for that name.
            lock (JSXFA.s_oSyncRoot)
            {
                if (JavaScriptEngine.JSVAL_IS_OBJECT(pJSVal))
                {
                    this.m_oJSXFA.VariablePointers[pVarName] = JavaScriptEngine.JSVAL_TO_OBJECT(pJSVal);
                }

                return;
            }
        }

        /// <summary>
        /// This method deletes a variable from the root.
        /// </summary>
        protected void DeleteItem(string pVarName)
        {
            // Removes the name if present; an absent name is a no-op.
            lock (JSXFA.s_oSyncRoot)
            {
                IntPtr ptr;
                if (this.m_oJSXFA.VariablePointers.TryGetValue(pVarName, out ptr))
                {
                    this.m_oJSXFA.VariablePointers.Remove(pVarName);
                    return;
                }
            }
        }

        /// <summary>
        /// Binds a script property named pKey on obj whose getter and setter go through the shared
        /// variable table. A key already in m_oDefinedProps returns at once, so repeated calls add
        /// no duplicate delegates.
        /// </summary>
        protected void DefineProperty(IntPtr cx, IntPtr obj, string pKey)
        {
            if (this.m_oDefinedProps.Contains(pKey) == true)
            {
                return;
            }

            //Build the property with a getter and setter that go through the root variables.
            JavaScriptEngine.JS_PropertyDelegate lGet = new JavaScriptEngine.JS_PropertyDelegate(this.GetProperty);
            // The delegates are handed to native code, so a managed reference must be kept for
            // them or the garbage collector could reclaim them while the engine still calls them.
            this.m_oDelegates.Add(lGet);
            JavaScriptEngine.JS_PropertyDelegate lSet = new JavaScriptEngine.JS_PropertyDelegate(this.SetProperty);
            this.m_oDelegates.Add(lSet);

            // The length passed is the count of UTF-16 characters in pKey.
            JavaScriptEngine.JS_DefineUCProperty(cx, obj, pKey, (uint)pKey.Length, IntPtr.Zero, lGet, lSet, 0x1);
            // The key is recorded only after the property is defined.
            this.m_oDefinedProps.Add(pKey);
        }

        /// <summary>
        /// This method gets the variable from the root 'this' object based off of the parameters.
        /// </summary>
        /// <param name="cx">
        /// Javascript Context
        /// </param>
        /// <param name="obj">
        /// The JS Object with the property on it. (Whatever 'this' is. Typically this.this if we are being called from a custom script object.
        /// </param>
        /// <param name="id">
        /// The name of the variable we are trying to retrieve.
        /// </param>
        /// <param name="vp">
        /// The JS Value we will return back to the JS context.
        /// </param>
        protected virtual bool GetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The property id is converted to its name, so every node that defines the same name
            // reads the same shared entry.
            IntPtr lvar = JavaScriptEngine.JS_ValueToString(cx, id);
            string lMaxVarName = JavaScriptEngine.JS_GetStringBytes(lvar);

            vp = this.GetItem(cx, lMaxVarName);
            return true;
        }

        /// <summary>
        /// This method sets the variables when attempting to save new variables.
        /// </summary>
        /// <param name="cx">
        /// Javascript Context
        /// </param>
        /// <param name="obj">
        /// The JS Object with the property on it. (Whatever 'this' is. Typically this.this if we are being called from a custom script object.
        /// </param>
        /// <param name="id">
        /// The name of the variable that we are trying to save.
        /// </param>
        /// <param name="vp">
        /// The Value we are trying to save.
        /// </param>
        protected bool SetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Get the String value of the ID.
            IntPtr lvar = JavaScriptEngine.JS_ValueToString(cx, id);
            // Reports success even when SetItem drops a non-object value.
            string lImgField1VarName = JavaScriptEngine.JS_GetStringBytes(lvar);

            this.SetItem(cx, lImgField1VarName, vp);
            return true;
        }
    }

    /// <summary>
    /// This class provides an interface for the #PDL JavaScript interface Container.
    /// </summary>
    public partial class JSContainer : JSNode
    {
        // Constructors
        public JSContainer(IntPtr pContext, JSXFA pJSXFA, IStaticXFAFormField pXFAField, String pNodeName)
            : base(pContext, pJSXFA, pXFAField, pNodeName)
        {
        }

        // Properties
        protected override string ClassName
        {
            // Scripts see this class as "container" instead of "node".
            get { return "container"; }
        }

        // Methods
        protected override bool BuildMethods()
        {
            BuildMethod(new JavaScriptEngine.JSNative(this.GetDelta), "getDelta", 1);
            BuildMethod(new JavaScriptEngine.JSNative(this.GetDeltas), "getDeltas", 1);
            // The base call registers the node methods and then runs BuildMethodsFinalizer, so the
            // finalizer runs once, after all six registrations.
            base.BuildMethods();
            return true;
        }
    }
}
