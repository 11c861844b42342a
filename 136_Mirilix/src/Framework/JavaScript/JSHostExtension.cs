/*
 * Gives a document's scripts a print function. BuildMethods registers a native callback with the
 * host, so scripts only have print after it has run. When a script calls print, the callback
 * checks the document's print permission. It then reads the optional named arguments into print
 * settings and hands them to the core print routine. A script without privileges that asks to
 * print with no dialog must first be approved by the user through a warning prompt.
 */
namespace Mirilix.Framework.JavaScript
{
    using System;
    using Mirilix.JavaScript;
    using DradeZa.JavaScript;

    public class JSHostExtension : IJSExtender
    {
        /// <summary>
        /// The host that supplies the document, the argument parsing and the registration; set once
        /// by the constructor.
        /// </summary>
        private JSHost m_JSHost;
        public JSHostExtension(JSHost pJSHost)
        {
            this.m_JSHost = pJSHost;
        }
        public void BuildProperties()
        {
        }
        public void BuildMethods()
        {
            // Registers JSFun_print under the script name "print".
            this.m_JSHost.BuildMethod(new JSObject.JSNativeOld(this.JSFun_print), "print", 0);
        }
        /// <summary>
        /// Native callback for print. It returns the result of Redline.Core.Print, or the result of
        /// ThrowError when printing is refused.
        /// </summary>
        private Boolean JSFun_print(IntPtr pContext, IntPtr pUnused, UInt32 pNumParams, IntPtr[] pParams, ref IntPtr rval)
        {
            // When the document's security flags forbid printing, this fails with ExtensionPrivs
            // before any argument is read or any prompt is shown.
            if (this.m_JSHost.Document.DocSecurityFlags.CanPrint == false)
            {
                return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.ExtensionPrivs);
            }
            JSPrintParams PrintParams = null;
            if (PrintParams == null)
            {
                // Collects the named optional arguments into Dict; a name missing from Dict keeps
                // its default below.
                var Dict = this.m_JSHost.ProcessOptionalParameters(pContext, pNumParams, pParams, new string[] { "bUI", "nStart", "nEnd", "bSilent", "bShrinkToFit", "bPrintAsImage", "bReverse", "bAnnotations", "printParams" });

                // These are the defaults when the script passes nothing: the dialog is shown,
                // Start and End are -1, annotations are printed and the other flags are off.
                Boolean ShowUI = true;
                Int32 Start = -1;
                Int32 End = -1;
                Boolean Silent = false;
                Boolean ShrinkToFit = false;
                Boolean PrintAsImage = false;
                Boolean Reverse = false;
                Boolean Annotations = true;

                if (Dict.ContainsKey("bUI"))
                    ShowUI = JavaScriptEngine.JSVAL_TO_BOOLEAN(Dict["bUI"]);
                // Printing without the dialog from a context without privileges needs the user's
                // consent. This is settled before the remaining arguments are converted, so a
                // refusal ends the call early.
                if (ShowUI == false)
                {
                    if (this.m_JSHost.Document.JavaScriptContext.HasPrivileges() == false)
                    {
                        var DQ = new Dialogs.DialogQuestion();
                        DQ.SetupQuestion(Properties.Resources.StrSecurityWarning, Properties.Resources.WarnStrDocTryingToPrint, Dialogs.DialogQuestion.DialogQuestionEnum.Yes_No);
                        DQ.Image = Dialogs.Dialog.DialogBoxImageEnu.Warning;
                        // Any answer but Yes, including closing the dialog, refuses the print with
                        // ExtensionPrivs.
                        if (DQ.ShowDialog(Redline.Core.ParentWindow) != System.Windows.Forms.DialogResult.Yes)
                            return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.ExtensionPrivs);
                    }
                }
                if (Dict.ContainsKey("nStart"))
                    Start = JavaScriptEngine.JSVAL_TO_INT(Dict["nStart"]);
                if (Dict.ContainsKey("nEnd"))
                    End = JavaScriptEngine.JSVAL_TO_INT(Dict["nEnd"]);
                if (Dict.ContainsKey("bSilent"))
                    Silent = JavaScriptEngine.JSVAL_TO_BOOLEAN(Dict["bSilent"]);
                if (Dict.ContainsKey("bShrinkToFit"))
                    ShrinkToFit = JavaScriptEngine.JSVAL_TO_BOOLEAN(Dict["bShrinkToFit"]);
                if (Dict.ContainsKey("bPrintAsImage"))
                    PrintAsImage = JavaScriptEngine.JSVAL_TO_BOOLEAN(Dict["bPrintAsImage"]);
                if (Dict.ContainsKey("bReverse"))
                    Reverse = JavaScriptEngine.JSVAL_TO_BOOLEAN(Dict["bReverse"]);
                if (Dict.ContainsKey("bAnnotations"))
                    Annotations = JavaScriptEngine.JSVAL_TO_BOOLEAN(Dict["bAnnotations"]);

                // For example, a privileged script that passes only bUI false and nStart 2 gets
                // here with no prompt. It arrives with ShowUI false, Start 2, End -1, Annotations
                // true and every other flag false.
                return Redline.Core.Print(this.m_JSHost.Document,  ShowUI,
                    Start, End, Silent, ShrinkToFit, PrintAsImage, Reverse, Annotations);
            }
            else
            {
                if (PrintParams.Interactive == JSPrintParams.InteractionLevelEnum.automatic && this.m_JSHost.Document.JavaScriptContext.HasPrivileges() == false)
                {
                    var DQ = new Dialogs.DialogQuestion();
                    DQ.SetupQuestion(Properties.Resources.StrSecurityWarning, Properties.Resources.WarnStrDocTryingToPrint, Dialogs.DialogQuestion.DialogQuestionEnum.Yes_No);
                    DQ.Image = Dialogs.Dialog.DialogBoxImageEnu.Warning;
                    if (DQ.ShowDialog(Redline.Core.ParentWindow) != System.Windows.Forms.DialogResult.Yes)
                        return JSObject.ThrowError(pContext, JSObject.JSErrorEnum.ExtensionPrivs);
                }
                return Redline.Core.Print(this.m_JSHost.Document, PrintParams);
            }
        }
    }
}
