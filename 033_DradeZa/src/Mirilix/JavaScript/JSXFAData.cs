/*
 * Provides the data script object, whose saveXML method returns the static XFA form's data XML as
 * a script string.
 */
using DradeZa.XFA.StaticXFA;
using JavaScriptEngine;
using System;

namespace Mirilix.JavaScript
{
    public class JSXFAData : JSObject
    {
        #region members
        private DradeZa.Document m_pDoc;
        #endregion

        #region constructors
        public JSXFAData(DradeZa.Document pDoc)
        {
            m_pDoc = pDoc;
        }
        #endregion

        #region methods
        protected override string ClassName
        {
            get { return "data"; }
        }

        protected override bool BuildMethods()
        {
            BuildMethod(this.saveXML, "saveXML", 0);
            // Finalize
            BuildMethodsFinalizer();
            return true;
        }

        private bool saveXML(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // saveXML takes no arguments, and any argument raises NumberOfArgsError.
            if (argc > 0)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            // A form that is not a static XFA form, or no form at all, raises GeneralError.
            var pForm = m_pDoc.DocCatalog.AcroForm as IStaticXFAForm;
            if (pForm == null)
                return ThrowError(cx, JSErrorEnum.GeneralError);

            // The XML text is copied into a new engine string on every call.
            var node = JavaScriptEngine.JS_NewUCStringCopyZ(cx, pForm.DataXML);
            rval = JavaScriptEngine.STRING_TO_JSVAL(node);
            return true;
        }
        #endregion
    }
}
