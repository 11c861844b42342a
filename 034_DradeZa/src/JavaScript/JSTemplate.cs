/*
 * Exposes one document template to scripts through a hidden property, a read-only name and a spawn
 * method. It keeps the owning document wrapper to reach the document for permission checks,
 * rebuild flags, optional-argument parsing and transactions. Setting hidden and calling spawn both
 * refuse with a not-allowed error when the document's security flags forbid editing.
 */
using System;
using Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
    public class JSTemplate : JSObject
    {
        private JSDoc m_oJSDoc;
        /// <summary>
        /// Built either from a template name or from an index, depending on which constructor is
        /// used.
        /// </summary>
        private Template m_oTemplate;

        internal JSTemplate(JSDoc pJSDoc, string pName)
        {
            m_oJSDoc = pJSDoc;
            m_oTemplate = new Template(pJSDoc.Document, pName);
        }

        internal JSTemplate(JSDoc pJSDoc, int pIndex)
        {
            m_oJSDoc = pJSDoc;
            m_oTemplate = new Template(pJSDoc.Document, pIndex);
        }

        protected override string ClassName => "Template";

        protected override bool BuildProperties()
        {
            BuildProperty(GetHidden, SetHidden, "hidden", (int)PropertyFlags.ReadWrite);
            // Registered without a setter, so name cannot be changed from script.
            BuildProperty(GetName, null, "name", (int)(PropertyFlags.ReadOnly | PropertyFlags.Permanent));

            BuildPropertiesFinalizer();
            return true;
        }

        private bool GetHidden(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, m_oTemplate.Hidden, ref vp);
            return true;
        }
        private bool SetHidden(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }
            // The incoming value is taken as a boolean only after the edit permission check
            // passes.
            m_oTemplate.Hidden = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }

        private bool GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string sName = m_oTemplate.Name;
            JavaScriptEngine.SetStringRVal(cx, sName, ref vp);

            return true;
        }

        protected override bool BuildMethods()
        {
            BuildMethod(Spawn, "spawn", 0);

            BuildMethodsFinalizer();
            return true;
        }

        private bool Spawn(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }
            // The document is flagged for rebuild and refresh before the arguments are read, so
            // both flags are set even if the spawn itself fails later.
            m_oJSDoc.Document.TransactionSetRebuildDoc();
            m_oJSDoc.Document.JavaScriptContext.RefreshDocument = true;

            // Parameters are picked up by name. Any key missing from the map keeps the default set
            // below.
            var oMap = m_oJSDoc.ProcessOptionalParameters(cx, argc, argv, "nPage", "bRename", "bOverlay", "oXObject");

            // By default the page number equals the document's current page count.
            int nPage = m_oJSDoc.Document.DocCatalog.Pages.Count;  //default value #300170
            bool bRename = true;
            bool bOverlay = false;
            object oXObject = null;

            if (oMap.ContainsKey("nPage"))
            {
                nPage = JavaScriptEngine.JSVAL_TO_INT(oMap["nPage"]);
            }
            if (oMap.ContainsKey("bRename"))
            {
                bRename = JavaScriptEngine.JSVAL_TO_BOOLEAN(oMap["bRename"]);
            }
            if (oMap.ContainsKey("bOverlay"))
            {
                bOverlay = JavaScriptEngine.JSVAL_TO_BOOLEAN(oMap["bOverlay"]);
            }
            if (oMap.ContainsKey("oXObject"))
            {
                oXObject = JavaScriptEngine.JSVAL_TO_OBJECT(oMap["oXObject"]);
            }

            // TransactionEnd sits in finally, so the transaction opened here is closed even if
            // Spawn throws. Spawn's result is passed back to the engine as the success flag.
            try
            {
                m_oJSDoc.Document.TransactionStart("*");
                return m_oTemplate.Spawn(nPage, bRename, bOverlay, oXObject);
            }
            finally
            {
                m_oJSDoc.Document.TransactionEnd();
            }
        }
    }
}
