/*
 * Exposes a document to scripts as the XFA host object by registering print and resetData methods
 * and a set of properties on the script prototype. Each method and property getter is a native
 * callback that reads argument values from the engine, works on the Document given to the
 * constructor, and writes a result back through rval or vp. Printing first checks the document's
 * permissions, may show a confirmation dialog, and parses named options before handing everything
 * to Core.PrintDoc.
 */
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Printing;
using Mirilix.Framework.Redline;
using DradeZa;
using Mirilix.Properties;
using JavaScriptEngine;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.JavaScript
{
    /// <summary>
    /// Host object for XFA
    /// </summary>
    public partial class JSHost : JSObject
    {
        #region members
        /// <summary>
        /// Document that every callback reads and acts on; it is set once by the constructor and
        /// never reassigned here.
        /// </summary>
        Document m_pDoc;
        #endregion

        #region constructors
        public JSHost(Document pDoc)
        {
            m_pDoc = pDoc;
        }
        #endregion 

        #region methods
        protected override string ClassName
        {
            get { return "host"; }
        }

        /// <summary>
        /// Keep BuildMethodsFinalizer after the last BuildMethod call, as every Build override in
        /// these classes does.
        /// </summary>
        protected override bool BuildMethods()
        {
            // PROTOTYPE
            BuildMethod(print, "print", 8);
            BuildMethod(resetData, "resetData", 1);
            BuildMethod(setFocus, "setFocus", 1);
            // Finalize
            BuildMethodsFinalizer();
            return true;
        }

        private bool print(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // When the document's security flags forbid printing, this raises NotAllowedError
            // before any option is read, so no dialog is shown.
            if (!m_pDoc.DocSecurityFlags.CanPrint)
                return ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

            // Options arrive as named parameters, and keys holds only the names the caller
            // supplied, so each option below keeps its default unless its key is present.
            Dictionary<string, IntPtr> keys = ProcessOptionalParameters(cx, argc, argv, new string[8] { 
                "bUI", "nStart", "nEnd", "bSilent", "bShrinkToFit", "bPrintAsImage", "bReverse", "bAnnotations"});

            // Defaults are: show the print UI, page range -1 to -1, not silent, no shrinking, no
            // image printing, normal order and annotations included.
            bool promptUser = true;
            int start = -1;
            int end = -1;
            bool silent = false;
            bool shrinkToFit = false;
            bool printAsImage = false;
            bool reverseOrder = false;
            bool annotations = true;
                            
            // bUI to false means you hide the UI
            if (keys.ContainsKey("bUI"))
            {
                // Only an integer value of exactly 1 keeps the UI on; any other value, such as 0,
                // hides it and leads to the privilege check below.
                promptUser = JavaScriptEngine.JSVAL_TO_INT(keys["bUI"]) == 1;
            }

            if (promptUser == false)
            {
                // A script without privileges may print without UI only after the user answers Yes
                // in a warning dialog; any other answer raises NotAllowedError and nothing is
                // printed, while privileged scripts skip the dialog.
                if (m_pDoc.JavaScriptContext.HasPrivileges() == false)
                {
                    DialogQuestion dialog = new DialogQuestion();
                    dialog.SetupQuestion(Mirilix.Properties.Resources.StrSecurityWarning, 
                        Mirilix.Properties.Resources.WarnStrDocTryingToPrint, 
                        DialogQuestion.DialogQuestionEnum.Yes_No);
                    dialog.Image = Dialog.DialogBoxImageEnu.Warning;

                    if (dialog.ShowDialog(Core.ParentControl) != DialogResult.Yes)
                        return ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
                }
            }

            if (keys.ContainsKey("nStart"))
            {
                string s = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JSVAL_TO_STRING(keys["nStart"]));
                // The page number is read from the value's string form; when parsing fails,
                // TryParse sets start to 0 rather than the -1 default, so a value of "abc" gives
                // 0.
                Int32.TryParse(s, out start);
            }

            if (keys.ContainsKey("nEnd"))
            {
                string e = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JSVAL_TO_STRING(keys["nEnd"]));
                // Uses the same string parsing as nStart, so an unparsable value leaves end at 0.
                Int32.TryParse(e, out end);
            }

            if (keys.ContainsKey("bSilent"))
                silent = JavaScriptEngine.JSVAL_TO_INT(keys["bSilent"]) == 1;

            if (keys.ContainsKey("bShrinkToFit"))
                shrinkToFit = JavaScriptEngine.JSVAL_TO_INT(keys["bShrinkToFit"]) == 1;

            if (keys.ContainsKey("bPrintAsImage"))
                printAsImage = JavaScriptEngine.JSVAL_TO_INT(keys["bPrintAsImage"]) == 1;

            if (keys.ContainsKey("bReverse"))
                reverseOrder = JavaScriptEngine.JSVAL_TO_INT(keys["bReverse"]) == 1;

            if (keys.ContainsKey("bAnnotations"))
                annotations = JavaScriptEngine.JSVAL_TO_INT(keys["bAnnotations"]) == 1;

            // The Boolean returned by Core.PrintDoc becomes the callback's result.
            return Core.PrintDoc(m_pDoc, promptUser, start, end, silent, shrinkToFit, printAsImage, reverseOrder, annotations);
        }

        private bool resetData(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // resetData takes no arguments, and any argument raises NumberOfArgsError.
            if (argc > 0)
                return ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

            // Only a form that implements the static XFA interface can be reset; any other form,
            // or no form, raises GeneralError.
            var pForm = m_pDoc.DocCatalog.AcroForm as DradeZa.XFA.StaticXFA.IStaticXFAForm;
            if (pForm == null)
                return ThrowError(cx, JSObject.JSErrorEnum.GeneralError);

            pForm.Reset();
            return true;
        }

        #endregion

        #region properties
        protected override bool BuildProperties()
        {
            // Registers the host properties; the entries with a null setter get only a getter
            // here.
            BuildProperty(this.appType, this.setAppType, "appType", 1);
            BuildProperty(this.numPages, null, "numPages", 3);
            BuildProperty(this.platform, null, "platform", 3);
            BuildProperty(this.title, this.setTitle, "title", 1);
            BuildProperty(this.version, null, "version", 3);
            // Finalize
            BuildPropertiesFinalizer();
            return true;
        }

        private bool appType(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Returns a fixed application name, copied into a new engine string on every read.
            string s = "Mirilix Revu";
            IntPtr pNewString = JavaScriptEngine.JS_NewUCStringCopyZ(cx, s);
            vp = JavaScriptEngine.STRING_TO_JSVAL(pNewString);

            return true;
        }

        private bool numPages(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The page count is read from the catalog on each access, so it reflects pages added
            // or removed since the previous read.
            int count = m_pDoc.DocCatalog.Pages.Count;
            vp = JavaScriptEngine.INT_TO_JSVAL(count);

            return true;
        }

        #endregion
    }
}
