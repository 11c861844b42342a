/*
 * JSXFAField backs a form field container in scripts. It resolves unknown names through the XFA
 * wrapper's node lookup and adds clearItems and addItem methods for choice lists. JSNewResolve
 * handles the first lookup of a name: a name found as a node relative to this field is recorded as
 * a global property on the JSXFA object, so a later resolve of it takes the earlier branch.
 * GetProperty maps the name through the form's variables and returns the node found. Both list
 * methods reach the underlying choice field through GetRealField.
 */
namespace Mirilix.JavaScript
{
    using System;
    using System.Collections.Generic;

    using DradeZa;
    using DradeZa.XFA.StaticXFA;
    using DradeZa.Forms;
    using Mirilix.XFA;
    using Mirilix.XFA.SOM;
    using Mirilix.XFA.Resolvers;

    public class JSXFAField : JSContainer
    {
        public JSXFAField(IntPtr pContext, JSXFA pJSXFA, IStaticXFAFormField pXFAField, string pNodeName) 
            : base (pContext, pJSXFA, pXFAField, pNodeName)
        {
            m_oDefinedProps = new HashSet<string>();
            // Holding the delegate instances in fields keeps them alive for as long as this object
            // lives.
            m_oDelegateGet = new JavaScriptEngine.JS_PropertyDelegate(GetProperty);
            m_oDelegateSet = new JavaScriptEngine.JS_PropertyDelegate(SetProperty);
        }
        #region JSContainer Implementation

        protected override string ClassName
        {
            get { return "field"; }
        }

        protected override uint ClassFlags
        {
            get { return 4u; }
        }

        #region JSObject Implementation

        public override bool JSNewResolve(IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp)
        {
            // Key of the property we wanna get
            IntPtr resKey = JavaScriptEngine.JS_ValueToString(cx, id);
            var tmp = JavaScriptEngine.JS_GetStringBytes(resKey);

            // Properties that we don't want to be Resolved. 
            if ("xfa" == tmp)
            {
                // "xfa" and already-registered names skip the node lookup entirely, and both
                // branches yield the JSXFA object's pointer.
                vp = m_oJSXFA.Pointer;
                return true;
            }

            // Properties already defined globally
            if (m_oJSXFA.DefinedProperties.Contains(tmp))
            {
                vp = m_oJSXFA.Pointer;
                return true;
            }

            // Try to resolve their Nodes
            IntPtr value = m_oJSXFA.GetNode(tmp, m_oField);
            // A name that resolves is registered globally, so the next resolve of it returns at
            // the DefinedProperties check. A name that does not resolve leaves vp as it came in,
            // and the method still returns true.
            if (value != IntPtr.Zero)
            {
                vp = m_oJSXFA.Pointer;
                m_oJSXFA.DefineGlobalProperty(tmp);
            }
            return true;
        }

        protected override bool GetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr resKey = JavaScriptEngine.JS_ValueToString(cx, id);
            var tmp = JavaScriptEngine.JS_GetStringBytes(resKey);

            try
            {
                // If the name is a form variable holding a SOM expression, the expression text is
                // resolved instead of the name. Any exception from the lookup is ignored, and the
                // original name is used.
                SOMExpression jv = m_oField.ParentForm.GetVariable(tmp) as SOMExpression;
                if(jv != null)
                    tmp = jv.RawExpressionText;
            }
            catch { /* swallow the error */}

            IntPtr value = m_oJSXFA.GetNode(tmp,
                m_oField);
            // The lookup result goes out as is, including IntPtr.Zero when no node matches.
            vp = value;

            return true;
        }

        #endregion
        #region Methods

        protected override Boolean BuildMethods()
        {
            BuildMethod(new JavaScriptEngine.JSNative(ClearItems), "clearItems", 0);
            BuildMethod(new JavaScriptEngine.JSNative(AddItem), "addItem", 1);

            base.BuildMethods();
            return (true);
        }

        private bool AddItem(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Accepts one or two arguments. Only the first is read, as the item text.
            if (argc < 1 || argc > 2)
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
            IntPtr val1 = argv[0];
            string itemText = string.Empty;
            // Strings are taken as they are, and integers are converted to decimal text, so 42
            // becomes "42". Any other type raises a TypeError.
            if (JavaScriptEngine.JSVAL_IS_STRING(val1))
            {
                IntPtr str1 = JavaScriptEngine.JS_ValueToString(cx, val1);
                itemText = JavaScriptEngine.JS_GetStringBytes(str1);
            }
            else if (JavaScriptEngine.JSVAL_IS_INT(val1))
            {
                int val = JavaScriptEngine.JSVAL_TO_INT(val1);
                itemText = val.ToString();
            }
            else
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
            }

            var afield = GetRealField(m_oField) as AcroFormFieldChoice;
            if (null != afield)
            {
                // The new option goes at the end. With 3 existing options it is added at index 3
                // and then selected, between Widget.Edit and Widget.Rebuild. Fields that are not
                // choice fields are left untouched, and the call still returns true.
                int OptionCount = afield.Options.Count;
                if (afield.AddOption(itemText, null, OptionCount))
                {
                    afield.Widget.Edit();
                    afield.SelectedIndex = OptionCount;
                    afield.Widget.Rebuild();
                }
            }

            return true;
        }

        private bool ClearItems(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Takes no arguments, and clears the options only when at least one exists.
            if (argc != 0)
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

            var afield = GetRealField(m_oField) as AcroFormFieldChoice;
            if (null != afield)
            {                
                if (afield.Options.Count > 0)
                    afield.ClearOptions();
            }

            return true;
        }

        /// <summary>
        /// N.B. A FormField that is inherited from an inheritance hierarchy with more
        /// than one member will create a faux field. The vanilla PDFAcroForm doesn't
        /// seem to understand this situation but we want to be able to get back to 
        /// the actual xfa form field.   
        /// </summary>
        /// <param name="xfaField"></param>
        /// <returns></returns>
        private AcroFormField GetRealField(IStaticXFAFormField xfaField)
        {
            var field_att = xfaField as AcroFormField;

            // Steps into the child only when there is exactly one and it has no partial name;
            // otherwise the field itself is returned.
            if (1 == field_att.Kids.Count)
            {
                var subfield = field_att.Kids[0];
                if (String.IsNullOrEmpty(subfield.NamePartial))
                    return subfield;
            }

            return field_att;
        }
        #endregion
    }
        #endregion
}
