using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Media;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.JavaScript.ExecDialog;
using Mirilix.Framework.View;
using Mirilix.JavaScript;
using DradeZa;
using DradeZa.Actions;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.Interop;
using DradeZa.Forms;
using DradeZa.Util;

namespace Mirilix.Framework.JavaScript
{
    public class JSApp : JSObject
    {
        private const byte PropertyEnumerate = 1;
        private const byte PropertyReadOnly = 2;

        private JavaScriptContext _pContext;
        public JSApp(JavaScriptContext pContext)
        {
            this._pContext = pContext;
        }

        protected override string ClassName
        {
            get
            {
                return "app";
            }
        }

        protected override bool BuildProperties()
        {
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFocusRect), new JavaScriptEngine.JS_PropertyDelegate(SetFocusRect), 
                "focusRect", PropertyEnumerate);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFormsVersion), null, 
                "formsVersion", PropertyEnumerate | PropertyReadOnly);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFullscreen), new JavaScriptEngine.JS_PropertyDelegate(SetFullscreen), 
                "fullscreen", PropertyEnumerate | PropertyReadOnly);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetLanguage), null, 
                "language", PropertyEnumerate | PropertyReadOnly);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetNumPlugIns), null, 
                "numPlugIns", PropertyEnumerate | PropertyReadOnly);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFalse), new JavaScriptEngine.JS_PropertyDelegate(SetNothing),
                "openInPlace", PropertyEnumerate);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetPlatform), null, 
                "platform", PropertyEnumerate | PropertyReadOnly);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetPlugIns), null, 
                "plugIns", PropertyEnumerate | PropertyReadOnly);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetPrinterNames), null, 
                "printerNames", PropertyEnumerate | PropertyReadOnly);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetRuntimeHighlight), new JavaScriptEngine.JS_PropertyDelegate(SetRuntimeHighlight), 
                "runtimeHighlight", PropertyEnumerate);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetRuntimeHighlightColor), new JavaScriptEngine.JS_PropertyDelegate(SetRuntimeHighlightColor), 
                "runtimeHighlightColor", PropertyEnumerate);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetTrue), new JavaScriptEngine.JS_PropertyDelegate(SetNothing), 
                "toolbar", PropertyEnumerate);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetTrue), new JavaScriptEngine.JS_PropertyDelegate(SetNothing), 
                "toolbarHorizontal", PropertyEnumerate);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetTrue), new JavaScriptEngine.JS_PropertyDelegate(SetNothing), 
                "toolbarVertical", PropertyEnumerate);
            #if !MAC
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetViewer), null, 
                "viewerType", PropertyEnumerate | PropertyReadOnly, (int)ViewerEnum.ViewerType);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetViewer), null, 
                "viewerVariation", PropertyEnumerate | PropertyReadOnly, (int)ViewerEnum.ViewerVariation);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetViewer), null, 
                "viewerVersion", PropertyEnumerate | PropertyReadOnly, (int)ViewerEnum.ViewerVersion);
            BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetViewer), null, 
                "viewerVersionRevu", PropertyEnumerate | PropertyReadOnly, (int)ViewerEnum.ViewerVersionRevu);
            #endif

            BuildPropertiesFinalizer();

            return true;
        }
		
        bool GetFocusRect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(DrawBuffer.lwg);
            return true;
        }

        bool SetFocusRect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
                return JSObject.ThrowError(cx, JSErrorEnum.TypeError);

            DrawBuffer.lwg = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            Redline.Core.DoViewRefresh();

            return true;
        }
		
        public bool GetFormsVersion(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.INT_TO_JSVAL(9);
            return true;
        }

        /// <summary>
        /// We always return false, as we do not want to imply that we're ever 
        /// actually in full screen mode.
        /// </summary>
        public bool GetFullscreen(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);
            return true;
        }

        /// <summary>
        /// We just ignore any requests to switch to/from full screen mode.
        /// </summary>
        public bool SetFullscreen(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }

        public bool GetLanguage(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr s = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "ENU");
            vp = JavaScriptEngine.STRING_TO_JSVAL(s);
            return true;
        }

        public bool GetNumPlugIns(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.INT_TO_JSVAL(0);
            return true;
        }

        public bool GetPlatform(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr s = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "WIN");
            vp = JavaScriptEngine.STRING_TO_JSVAL(s);
            return true;
        }

        /// <summary>
        /// Note that we will always return an empty collection, as we do not 
        /// support plugins. Any code mimicking the normal Acrobat pattern of 
        /// iterating this collection will just get an empty array.
        /// </summary>
        public bool GetPlugIns(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr arr = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            vp = JavaScriptEngine.OBJECT_TO_JSVAL(arr);
            return true;
        }

        public bool GetRuntimeHighlight(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(PreferenceKeg.FormsHighlight);
            return true;
        }

        public bool SetRuntimeHighlight(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
                return JSObject.ThrowError(cx, JSErrorEnum.TypeError);

            PreferenceKeg.FormsHighlight = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }

        public bool GetRuntimeHighlightColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JSObject.CreateColor(cx, AcroFormField.FormFieldColor);
            return true;
        }

        public bool SetRuntimeHighlightColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            System.Drawing.Color result;
            if (!JSObject.TryParseColor(cx, vp, out result))
                return JSObject.ThrowError(cx, JSErrorEnum.TypeError);

            AcroFormField.FormFieldColor = result;
            return true;
        }

        public bool GetPrinterNames(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            PrinterSettings.StringCollection installedPrinters = PrinterSettings.InstalledPrinters;
            IntPtr arr = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            vp = JavaScriptEngine.OBJECT_TO_JSVAL(arr);
            for (int i = 0; i < installedPrinters.Count; i++)
            {
                IntPtr s = JavaScriptEngine.JS_NewUCStringCopyZ(cx, installedPrinters[i]);
                IntPtr val = JavaScriptEngine.STRING_TO_JSVAL(s);
                JavaScriptEngine.JS_SetElement(cx, arr, i, ref val);
            }
            return true;
        }

        enum ViewerEnum
        {
            ViewerType,
            ViewerVariation,
            ViewerVersion,
            ViewerVersionRevu
        }

        public bool GetViewer(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            ViewerEnum viewerEnum = (ViewerEnum)JavaScriptEngine.JSVAL_TO_INT(id);
            string ret = null;
            switch (viewerEnum)
            {
                case ViewerEnum.ViewerType:
                default:
                {
                    ret = "Exchange-Pro";
                    break;
                }
                case ViewerEnum.ViewerVariation:
                {
                    ret = "Full";
                    break;
                }
                case ViewerEnum.ViewerVersion:
                {
                    ret = "8";
                    break;
                }
                case ViewerEnum.ViewerVersionRevu:
                {
                    ret = Redline.Core.GetVersionNumber();
                    break;
                }
            }
            IntPtr s = JavaScriptEngine.JS_NewUCStringCopyZ(cx, ret);
            vp = JavaScriptEngine.STRING_TO_JSVAL(s);
            return true;
        }
		
        protected override bool BuildMethods()
        {
            BuildMethod(Alert, 
                "alert", 1);
            BuildMethod(Beep, 
                "beep");
            BuildMethod(ClearInterval, 
                "clearInterval", 1);
            BuildMethod(ClearInterval, 
                "clearTimeOut", 1);
            BuildMethod(ExecDialog, 
                "execDialog", 1);
            BuildMethod(ExecMenuItem, 
                "execMenuItem", 1);
            BuildMethod(GetNthPluginName, 
                "getNthPlugInName", 1);
            BuildMethod(GetString, 
                "getString", 2);
            BuildMethod(GoBack, 
                "goBack");
            BuildMethod(GoForward, 
                "goForward");
            BuildMethod(LaunchURL, 
                "launchURL", 1);
            BuildMethod(MailMsg, 
                "mailMsg", 1);
            BuildMethod(OpenDoc, 
                "openDoc", 1);
            BuildMethod(PopUpMenu, 
                "popUpMenu");
            BuildMethod(PopupMenuEx, 
                "popUpMenuEx", 1);
            BuildMethod(Response, 
                "response", 1);
            BuildMethod(SetInterval, 
                "setInterval", 2);
            BuildMethod(SetTimeOut, 
                "setTimeOut", 2);

            BuildMethodsFinalizer();

            return true;
        }

        public bool Alert(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            //Get our Arguments
            Dictionary<string, IntPtr> vals = ProcessOptionalParameters(cx, argc, argv, "cMsg", "nIcon", "nType", "cTitle", "oDoc", "oCheckbox");

            // if is done this way to check which parameters have been set. i.e, check which parameters have been explicitly to the function, if
            // not set in js then a default value is assigned.
            // (from adobe site) The values of this method’s parameters can be passed in as a single object. This way, you only have to worry about 
            // setting the parameters you wish to use and omit the parameters you don’t wish to specify

            // Mandatory Values
            string cMsg = null;
            IntPtr valJS;
            if (vals.TryGetValue("cMsg", out valJS))
            {
                IntPtr JSString = JavaScriptEngine.JS_ValueToString(cx, valJS);
                cMsg = JavaScriptEngine.JS_GetStringBytes(JSString);
                if (!cMsg.Contains("\r\n"))
                {
                    // C#.NET requires \r\n for proper newlines in a string,
                    // so let's correct the string for them.
                    if (cMsg.Contains("\n"))
                        cMsg = cMsg.Replace("\n", "\r\n");
                    else if (cMsg.Contains("\r"))
                        cMsg = cMsg.Replace("\r", "\r\n");
                }
            }
            else
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);

            // Optionals Values
            // nIcon
            Dialog.DialogBoxImageEnu img = Dialog.DialogBoxImageEnu.None;
            int nIcon = 0;
            if (vals.TryGetValue("nIcon", out valJS))
                nIcon = JavaScriptEngine.JSVAL_TO_INT(valJS);

            switch (nIcon)
            {
                case 0:
                default:
                    img = Dialog.DialogBoxImageEnu.Error;
                    break;
                case 1:
                    img = Dialog.DialogBoxImageEnu.Warning;
                    break;
                case 2:
                    img = Dialog.DialogBoxImageEnu.Message;
                    break;
                case 3:
                    img = Dialog.DialogBoxImageEnu.None;
                    break;
            }
            // nType
            DialogQuestion.DialogQuestionEnum btnType = DialogQuestion.DialogQuestionEnum.OK;
            int nType = 0;
            if (vals.TryGetValue("nType", out valJS))
                nType = JavaScriptEngine.JSVAL_TO_INT(valJS);

            switch (nType)
            {
                case 0:
                    btnType = DialogQuestion.DialogQuestionEnum.OK;
                    break;
                case 1:
                    btnType = DialogQuestion.DialogQuestionEnum.OK_Cancel;
                    break;
                case 2:
                    btnType = DialogQuestion.DialogQuestionEnum.Yes_No;
                    break;
                case 3:
                    btnType = DialogQuestion.DialogQuestionEnum.Yes_No_Cancel;
                    break;
            }

            //cTitle
            string cTitle = Redline.Core.Container.Title; // A default value.
            if (vals.TryGetValue("cTitle", out valJS))
            {
                IntPtr JSString = JavaScriptEngine.JS_ValueToString(cx, valJS);
                cTitle = JavaScriptEngine.JS_GetStringBytes(JSString);
            }
            // oDoc is unsupported because it specifies the parent document for the alert.

            //oCheckbox
            string checkboxCMsg = null;
            bool initialValue = false;
            IntPtr checkboxObj = IntPtr.Zero;
            IntPtr checkboxMsgValue = IntPtr.Zero, initValue = IntPtr.Zero;
            if (vals.TryGetValue("oCheckbox", out valJS))
            {
                checkboxObj = JavaScriptEngine.JSVAL_TO_OBJECT(valJS);
                JavaScriptEngine.JS_LookupUCProperty(cx, checkboxObj, "cMsg", ref checkboxMsgValue);
                if (!JavaScriptEngine.JSVAL_IS_VOID(checkboxMsgValue))
                {
                    IntPtr JSString = JavaScriptEngine.JS_ValueToString(cx, checkboxMsgValue);
                    checkboxCMsg = JavaScriptEngine.JS_GetStringBytes(JSString);
                }
                else
                    checkboxCMsg = "Do not show this message again";

                JavaScriptEngine.JS_LookupUCProperty(cx, checkboxObj, "bInitialValue", ref initValue);
                if (!JavaScriptEngine.JSVAL_IS_VOID(initValue))
                    initialValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(initValue);
            }


            DialogQuestion dlg = new DialogQuestion();
            dlg.SetupQuestion(cTitle, cMsg, btnType);
            dlg.Image = img;
            if (checkboxObj != IntPtr.Zero)  // If it's null, we don't want it visible.
            {
                dlg.CheckBoxVisible = true;
                dlg.CheckBoxMessage = checkboxCMsg;
                dlg.CheckBoxValue = initialValue;
            }

            int result = -1;

            if (!Redline.Core.ParentControl.InvokeRequired)
            {
                switch (dlg.ShowDialog(Redline.Core.ParentControl))
                {
                    case DialogResult.OK:
                    case DialogResult.Abort:
                    case DialogResult.Retry:
                    case DialogResult.Ignore:
                    default:
                        result = 1;
                        break;
                    case DialogResult.Cancel:
                        result = 2;
                        break;
                    case DialogResult.No:
                        result = 3;
                        break;
                    case DialogResult.Yes:
                        result = 4;
                        break;
                }
            }


            // if a check box exists place its return value in its bAfterValue property.
            if (checkboxObj != IntPtr.Zero)
            {
                IntPtr valueAfter = JavaScriptEngine.BOOLEAN_TO_JSVAL(dlg.CheckBoxValue);
                JavaScriptEngine.JS_SetUCProperty(cx, checkboxObj, "bAfterValue", ref valueAfter);
            }
            // return the value to javascript
            rval = JavaScriptEngine.INT_TO_JSVAL(result);
            return true;
        }
        public bool Beep(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            int type = 4;
            // if no parameters to the function is given set type to 4 (default value) else set it to whatever the parameter to the function is
            if (argc == 1)
                type = JavaScriptEngine.JSVAL_TO_INT(argv[0]);
            // play sound depending on the value of the type parameters
            switch (type)
            {
                case 0:
                    SystemSounds.Hand.Play();
                    break;
                case 1:
                    SystemSounds.Exclamation.Play();
                    break;
                case 2:
                    SystemSounds.Question.Play();
                    break;
                case 3:
                    SystemSounds.Asterisk.Play();
                    break;
                case 4:
                    SystemSounds.Beep.Play();
                    break;
            }
            return true;
        }

        public bool ClearInterval(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Check to see if there are any parameters to the function
            if (argc < 1)
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);

            // Check to see if there are more than 1 to the function
            if (argc > 1)
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            IntPtr arg = argv[0];

            if (!JavaScriptEngine.JSVAL_IS_OBJECT(arg))
                return JSObject.ThrowError(cx, JSErrorEnum.TypeError);

            IntPtr intervalobj = JavaScriptEngine.JSVAL_TO_OBJECT(arg);

            _pContext.ClearInterval(intervalobj);
            return true;
        }

        public bool ExecDialog(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 1)
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);

            if (argc > 3)
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            Dictionary<string, IntPtr> namedArgs = ProcessOptionalParameters(cx, argc, argv, "monitor", "inheritDialog", "parentDoc");

            IntPtr value = IntPtr.Zero;
            if (namedArgs.TryGetValue("monitor", out value))
            {
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(value))
                    return JSObject.ThrowError(cx, JSErrorEnum.TypeError);

                IntPtr monitor = JavaScriptEngine.JSVAL_TO_OBJECT(value);
                value = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, monitor, "description", ref value);

                if (!JavaScriptEngine.JSVAL_IS_OBJECT(value))
                    return JSObject.ThrowError(cx, JSErrorEnum.TypeError);

                IntPtr elementsVal = JavaScriptEngine.JSVAL_TO_OBJECT(value);

                JSDialog jsDialog = new JSDialog();
                IntPtr globalObj = jsDialog.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
                if (globalObj == IntPtr.Zero)
                    return false;

                JavaScriptEngine.JS_LockGCThing(cx, globalObj);
                DialogRootElement rootElement = new DialogRootElement(cx, monitor, jsDialog);
                jsDialog.SetRootElement(rootElement);

                // Start parsing.
                if (!rootElement.Parse(elementsVal, null))
                {
                    JavaScriptEngine.JS_UnlockGCThing(cx, globalObj);
                    return false;
                }

                Control parent = null;
                if (Redline.Core != null)
                    parent = Redline.Core.ParentControl;

                string retVal;
                if (!rootElement.TryShowDialog(cx, monitor, parent, out retVal))
                {
                    JavaScriptEngine.JS_UnlockGCThing(cx, globalObj);
                    return false;
                }

                JavaScriptEngine.JS_UnlockGCThing(cx, globalObj);
                IntPtr JSString = JavaScriptEngine.JS_NewUCStringCopyZ(cx, retVal);
                rval = JavaScriptEngine.STRING_TO_JSVAL(JSString);
            }
            else
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);

            return true;
        }

        public bool ExecMenuItem(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 1)
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            IntPtr stringVal = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string command = JavaScriptEngine.JS_GetStringBytes(stringVal);
            if (command == ("SaveAs"))
            {
                if (!_pContext.JSDoc.Document.DocSecurityFlags.CanSave)
                    return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);

                Redline.Core.SaveAs();
            }

            return true;
        }

        public bool GetString(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            IntPtr stringVal = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string cName = JavaScriptEngine.JS_GetStringBytes(stringVal);

            IntPtr stringVal2 = JavaScriptEngine.JS_ValueToString(cx, argv[1]);
            string cKey = JavaScriptEngine.JS_GetStringBytes(stringVal2);

            string ret = "";
            switch (cName)
            {
                case "EScript":
                {
                    switch (cKey)
                    {
                        case "IDS_GREATER_THAN":
                            ret = Resources.JScript_IDS_GREATER_THAN;
                            break;
                        case "IDS_GT_AND_LT":
                            ret = Resources.JScript_IDS_GT_AND_LT;
                            break;
                        case "IDS_LESS_THAN":
                            ret = Resources.JScript_IDS_LESS_THAN;
                            break;
                        case "IDS_INVALID_MONTH":
                            ret = Resources.JScript_IDS_INVALID_MONTH;
                            break;
                        case "IDS_INVALID_DATE":
                            ret = Resources.JScript_IDS_INVALID_DATE;
                            break;
                        case "IDS_INVALID_DATE2":
                            ret = Resources.JScript_IDS_INVALID_DATE2;
                            break;
                        case "IDS_INVALID_VALUE":
                            ret = Resources.JScript_IDS_INVALID_VALUE;
                            break;
                        case "IDS_AM":
                            ret = Resources.JScript_IDS_AM;
                            break;
                        case "IDS_PM":
                            ret = Resources.JScript_IDS_PM;
                            break;
                        case "IDS_MONTH_INFO":
                            ret = Resources.JScript_IDS_MONTH_INFO;
                            break;
                        case "IDS_STARTUP_CONSOLE_MSG":
                            ret = string.Format(Resources.JScript_IDS_STARTUP_CONSOLE_MSG, Redline.Core.GetVersionNumber());
                            break;
                    }
                    break;
                }
                default:
                {
                    PDFUtil.Report.MsgSilent("JSApp.GetString() Unknown Parameters: " + cName + ", " + cKey);
                    break;
                }
            }
			
            IntPtr s = JavaScriptEngine.JS_NewUCStringCopyZ(cx, ret);
            rval = JavaScriptEngine.STRING_TO_JSVAL(s);
            return true;
        }

        bool MailMsg(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc > 6u)
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            var vals = ProcessOptionalParameters(cx, argc, argv, "bUI", "cTo", "cCc", "cBcc", "cSubject", "cMsg");
            IntPtr valJS;
            string cTo = null, cCc = null, cBcc = null, cSubject = null, cMsg = null;

            if (vals.TryGetValue("bUI", out valJS))
                JavaScriptEngine.JSVAL_TO_BOOLEAN(valJS);

            if (vals.TryGetValue("cTo", out valJS))
                cTo = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, valJS));

            if (vals.TryGetValue("cCc", out valJS))
                cCc = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, valJS));

            if (vals.TryGetValue("cBcc", out valJS))
                cBcc = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, valJS));

            if (vals.TryGetValue("cSubject", out valJS))
                cSubject = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, valJS));

            if (vals.TryGetValue("cMsg", out valJS))
                cMsg = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, valJS));

            try
            {
                List<string> to = null, cc = null, bcc = null;
                if (!string.IsNullOrEmpty(cTo))
                    to = EmailAttachment.NormalizeEmail(cTo);

                if (!string.IsNullOrEmpty(cCc))
                    cc = EmailAttachment.NormalizeEmail(cCc);

                if (!string.IsNullOrEmpty(cBcc))
                    bcc = EmailAttachment.NormalizeEmail(cBcc);

                EmailAttachment.Email(Redline.Core.ParentControl.Handle, to, cc, bcc, cSubject, cMsg, null);
                return true;
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
                return false;
            }  
        }
        bool OpenDoc(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 1 || argc > 6)
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            Dictionary<string, IntPtr> vals =
                ProcessOptionalParameters(cx, argc, argv, "cPath", "oDoc", "cFS", "bHidden", "bUseConv", "cDest");

            IntPtr valJS;
            if (!vals.TryGetValue("cPath", out valJS))
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);

            string cPath = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, valJS));
            Document doc = null;
            if (vals.TryGetValue("oDoc", out valJS))
            {
                IntPtr source = IntPtr.Zero;
                if (!JavaScriptEngine.JS_ValueToObject(cx, valJS, ref source))
                    return JSObject.ThrowError(cx, JSErrorEnum.TypeError);

                Documents docs = _pContext.JSDoc.Document.Documents;
                foreach (Document d in docs)
                {
                    if (d.HasJavaScriptContext && d.JavaScriptContext.JSDoc.Pointer == source)
                    {
                        doc = d;
                        break;
                    }
                }

                if (doc == null)
                    return JSObject.ThrowError(cx, JSErrorEnum.ReferenceError);
            }

            string cFS = string.Empty;
            if (vals.TryGetValue("cFS", out valJS))
            {
                cFS = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, valJS));
                switch (cFS)
                {
                    case "":
                        break;

                    case "CHTTP":
                        {
                            return JSObject.ThrowError(cx, JSErrorEnum.NotSupportedError);
                        }

                    default:
                        {
                            return JSObject.ThrowError(cx, JSErrorEnum.TypeError);
                        }
                }
            }

            bool bHidden = false;
            if (vals.TryGetValue("bHidden", out valJS))
                bHidden = JavaScriptEngine.JSVAL_TO_BOOLEAN(valJS);

            bool bUseConv = false;
            if (vals.TryGetValue("bUseConv", out valJS))
                bUseConv = JavaScriptEngine.JSVAL_TO_BOOLEAN(valJS);

            if (bUseConv)
                return JSObject.ThrowError(cx, JSErrorEnum.NotSupportedError);

            string cDest = null;
            if (vals.TryGetValue("cDest", out valJS))
                cDest = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, valJS));

            try
            {
                if (!Path.IsPathRooted(cPath) && doc != null)
                    cPath = Win32Util.GetFullPath(Path.GetDirectoryName(doc.LocalFileName), cPath);
            }
            catch
            {
                return JSObject.ThrowError(cx, JSErrorEnum.GeneralError);
            }

            rval = IntPtr.Zero;
            Documents.DocumentOpenResultEnu openStatus;
            Document openedDoc = Redline.Core.Documents.Open(cPath, bHidden, out openStatus);
            if (openedDoc != null && openStatus == Documents.DocumentOpenResultEnu.SUCCESS)
            {
                openedDoc.SetJavaScriptContext();
                _pContext.PushAddedContext(openedDoc.JavaScriptContext);
                rval = JavaScriptEngine.OBJECT_TO_JSVAL(openedDoc.JavaScriptContext.JSDoc.Pointer);
                if (!bHidden && !string.IsNullOrEmpty(cDest))
                {
                    DocumentContext ctx = Redline.Core.ActiveDocumentContext;
                    if (ctx.Document == openedDoc)
                    {
                        Destination destination = openedDoc.DocCatalog.GetNamedDestination(cDest);
                        if (destination != null)
                            Redline.Core.DoDestination(destination, ctx.Scale);
                    }
                }
            }
            return true;
        }

        /// <summary>
        ///<para>Display a pop-up menu and return that choice.</para>
        ///<para>Overload 1: app.popUpMenu(menu1 [, ...menun]) : string</para>
        ///<para>Overload 2: app.popUpMenu(menuItem1 [,...menuItemn]) : string</para>
        ///</summary>
        public bool PopUpMenu(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            using ContextMenu ctxMenu = new ContextMenu();
            Dictionary<int, MenuItem> clickedItems = new Dictionary<int, MenuItem>();
            AddPopUpMenuItems(clickedItems, ctxMenu.Handle, ctxMenu.MenuItems, cx, argc, argv);
            int cmdID = User32.TrackPopupMenu(ctxMenu.Handle, PInvoke.TPM_LEFTALIGN_OR_TPM_RETURNCMD,
                Cursor.Position.X, Cursor.Position.Y, 0, Redline.Core.ParentControl.Handle,
                IntPtr.Zero);
            if (cmdID > 0)
            {
                var clicked = clickedItems[cmdID];
                var ret = clicked.Text;
                IntPtr retVal = JavaScriptEngine.JS_NewUCStringCopyZ(cx, ret);
                rval = JavaScriptEngine.STRING_TO_JSVAL(retVal);
            }
            else
                rval = JavaScriptEngine.JSVAL_NULL;

            return true;
        }

        // Internal utility function to turn a MenuItem into a .NET Object
        void AddPopUpMenuItems(Dictionary<int, MenuItem> clickedItems, IntPtr hWnd, Menu.MenuItemCollection coll, 
            IntPtr cx, uint argc, IntPtr[] dataObjects)
        {
            for (int i = 0; i < argc; i++)
            {
                IntPtr dataObjVal = dataObjects[i];
                // The param is a string.
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(dataObjVal))
                {
                    IntPtr stringObjValue = JavaScriptEngine.JS_ValueToString(cx, dataObjVal);
                    string itemText = JavaScriptEngine.JS_GetStringBytes(stringObjValue);
                    BBMenuItem mnu = new BBMenuItem(itemText);
                    coll.Add(mnu);
                    clickedItems.Add(mnu.GetID(), mnu);
                }
                    // The param is an object. Therefore, we have a submenu to add.
                else
                {
                    IntPtr objValue = IntPtr.Zero;
                    JavaScriptEngine.JS_ValueToObject(cx, dataObjVal, ref objValue);
                    // Retrieve the length of the array.
                    uint arrayLength = 0;
                    JavaScriptEngine.JS_GetArrayLength(cx, objValue, ref arrayLength);
                    if (arrayLength > 0)
                    {
                        // Retrive the first element (name of label).
                        IntPtr nameArg = IntPtr.Zero;
                        JavaScriptEngine.JS_GetElement(cx, objValue, 0, ref nameArg);
                        IntPtr stringObjValue = JavaScriptEngine.JS_ValueToString(cx, nameArg);
                        string label = JavaScriptEngine.JS_GetStringBytes(stringObjValue);

                        BBMenuItem mnu = new BBMenuItem(label);
                        coll.Add(mnu);
                        clickedItems.Add(mnu.GetID(), mnu);

                        // Construct the array that contains all the submenus.
                        IntPtr[] submenus = new IntPtr[arrayLength - 1];
                        for (int j = 1; j < arrayLength; j++)
                        {
                            IntPtr element = IntPtr.Zero;
                            JavaScriptEngine.JS_GetElement(cx, objValue, j, ref element);
                            submenus[j - 1] = element;
                        }

                        // Send the submenus in recursively.
                        AddPopUpMenuItems(clickedItems, mnu.Handle, mnu.MenuItems, cx, arrayLength - 1, submenus);
                    }
                }
            }
        }

        /// <summary>
        /// Display a pop-up menu and return that choice. 
        /// Version 7.0 users are advised to use this method 
        /// instead of the app.popUpMenu method.
        /// </summary>
        public bool PopupMenuEx(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc == 0)
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);

            using ContextMenu ctxMenu = new ContextMenu();
            Dictionary<int, MenuItem> clickedItems = new Dictionary<int, MenuItem>();

            if (!AddPopUpMenuItemsEx(clickedItems, ctxMenu.Handle, ctxMenu.MenuItems, cx, argc, argv))
                return JSObject.ThrowError(cx, JSErrorEnum.GeneralError);
            // inputs
            // IntPtr handle, uint flags, int x, int y, int nReserved, IntPtr handleOwner, IntPtr PRECT            
            int cmdID = User32.TrackPopupMenu(ctxMenu.Handle, PInvoke.TPM_LEFTALIGN_OR_TPM_RETURNCMD,
                Cursor.Position.X, Cursor.Position.Y, 0, Redline.Core.ParentControl.Handle,
                IntPtr.Zero);
            if (cmdID > 0)
            {
                // Find the BBMenuItem in the dictionary.
                var clicked = (clickedItems[cmdID] as BBMenuItem);
                var ret = clicked.RetVal;
                IntPtr retVal = JavaScriptEngine.JS_NewUCStringCopyZ(cx, ret);
                rval = JavaScriptEngine.STRING_TO_JSVAL(retVal);
            }
            else
                rval = JavaScriptEngine.JSVAL_NULL;

            return true;
        }
        /// <summary>
        /// Internal utilities to parse an Acrobat array of objects
        /// into a .NET ContextMenu. 
        /// </summary>
        bool AddPopUpMenuItemsEx(Dictionary<int, MenuItem> clickedItems, IntPtr hWnd, Menu.MenuItemCollection coll,
            IntPtr cx, uint argc, IntPtr[] dataObjects)
        {
            for (int i = 0; i < argc; i++)
            {
                IntPtr dataObjVal = dataObjects[i];
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(dataObjVal))
                    return false;

                IntPtr dataObj = JavaScriptEngine.JSVAL_TO_OBJECT(dataObjVal);
                IntPtr nameVal = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, dataObj, "cName", ref nameVal);
                if (JavaScriptEngine.JSVAL_IS_VOID(nameVal))
                    return false;

                if (!JavaScriptEngine.JSVAL_IS_STRING(nameVal))
                    return false;

                IntPtr stringObjValue = JavaScriptEngine.JS_ValueToString(cx, nameVal);
                string itemText = JavaScriptEngine.JS_GetStringBytes(stringObjValue);

                bool bMarked = false;
                nameVal = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, dataObj, "bMarked", ref nameVal);
                if (!JavaScriptEngine.JSVAL_IS_VOID(nameVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(nameVal))
                        return false;

                    bMarked = JavaScriptEngine.JSVAL_TO_BOOLEAN(nameVal);
                }

                bool bEnabled = true;
                nameVal = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, dataObj, "bEnabled", ref nameVal);
                if (!JavaScriptEngine.JSVAL_IS_VOID(nameVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(nameVal))
                        return false;

                    bEnabled = JavaScriptEngine.JSVAL_TO_BOOLEAN(nameVal);
                }

                string cReturn = itemText;
                nameVal = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, dataObj, "cReturn", ref nameVal);
                if (!JavaScriptEngine.JSVAL_IS_VOID(nameVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_STRING(nameVal))
                        return false;

                    stringObjValue = JavaScriptEngine.JS_ValueToString(cx, nameVal);
                    cReturn = JavaScriptEngine.JS_GetStringBytes(stringObjValue);
                }

                BBMenuItem mnu = new BBMenuItem(itemText, cReturn);
                mnu.Checked = bMarked;
                mnu.Enabled = bEnabled;
                coll.Add(mnu);
                clickedItems.Add(mnu.GetID(), mnu);

                nameVal = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, dataObj, "oSubMenu", ref nameVal);
                if (!JavaScriptEngine.JSVAL_IS_VOID(nameVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_OBJECT(nameVal))
                        return false;

                    IntPtr subObj = JavaScriptEngine.JSVAL_TO_OBJECT(nameVal);
                    if (JavaScriptEngine.JS_IsArrayObject(cx, subObj))
                    {
                        uint len = 0;
                        if (JavaScriptEngine.JS_GetArrayLength(cx, subObj, ref len))
                        {
                            IntPtr[] items = new IntPtr[len];
                            for (int j = 0; j < len; j++)
                            {
                                IntPtr element = IntPtr.Zero;
                                if (!JavaScriptEngine.JS_GetElement(cx, subObj, j, ref element))
                                    return false;

                                items[j] = element;
                            }

                            // Send the submenus in recursively.
                            if (!AddPopUpMenuItemsEx(clickedItems, hWnd, mnu.MenuItems, cx, len, items))
                                return false;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        // Send the submenu in recursively.
                        IntPtr[] items = new IntPtr[1];
                        items[0] = nameVal;
                        if (!AddPopUpMenuItemsEx(clickedItems, hWnd, mnu.MenuItems, cx, 1, items))
                            return false;
                    }
                }
            }
            return true;
        }
        public bool Response(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Get our Arguments
            Dictionary<string, IntPtr> vals = ProcessOptionalParameters(cx, argc, argv,
                "cQuestion", "cTitle", "cDefault", "bPassword", "cLabel");

            string cQuestion = null;
            IntPtr valJS;
            if (vals.TryGetValue("cQuestion", out valJS))
            {
                IntPtr JSString = JavaScriptEngine.JS_ValueToString(cx, valJS);
                cQuestion = JavaScriptEngine.JS_GetStringBytes(JSString);
                if (!cQuestion.Contains("\r\n"))
                    cQuestion = cQuestion.Replace("\n", "\r\n");
            }
            else
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);

            string cTitle = Redline.Core.Container.Title;
            if (vals.TryGetValue("cTitle", out valJS))
            {
                IntPtr JSString = JavaScriptEngine.JS_ValueToString(cx, valJS);
                cTitle = JavaScriptEngine.JS_GetStringBytes(JSString);
            }

            string cDefault = "";
            if (vals.TryGetValue("cDefault", out valJS))
            {
                IntPtr JSString = JavaScriptEngine.JS_ValueToString(cx, valJS);
                cDefault = JavaScriptEngine.JS_GetStringBytes(JSString);
            }

            bool bPassword = false;
            if (vals.TryGetValue("bPassword", out valJS))
            {
                bPassword = JavaScriptEngine.JSVAL_TO_BOOLEAN(valJS);
            }

            string cLabel = "";
            if (vals.TryGetValue("cLabel", out valJS))
            {
                IntPtr JSString = JavaScriptEngine.JS_ValueToString(cx, valJS);
                cLabel = JavaScriptEngine.JS_GetStringBytes(JSString);
            }

            DialogInputBox dlg = new DialogInputBox(cTitle, cQuestion, cLabel, bPassword);
            dlg.Image = Dialog.DialogBoxImageEnu.Message;
            dlg.Value = cDefault;
            if (dlg.ShowDialog(Redline.Core.ParentControl) == DialogResult.OK)
            {
                IntPtr retVal = JavaScriptEngine.JS_NewUCStringCopyZ(cx, dlg.Value);
                rval = JavaScriptEngine.STRING_TO_JSVAL(retVal);
            }
            else
                rval = JavaScriptEngine.JSVAL_NULL;

            return true;

        }

        /// <summary>
        ///     Evaluates a string containing an expression and sets a
        ///     timeout to repeatedly reevaluate the expression.
        /// </summary>
        public bool SetInterval(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            return DoSetInterval(cx, obj, argc, argv, ref rval, false);
        }

        /// <summary>
        ///     Evaluates a string containing an expression once after a timeout.
        /// </summary>
        public bool SetTimeOut(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            return DoSetInterval(cx, obj, argc, argv, ref rval, true);
        }

        bool DoSetInterval(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval, bool isTimeOut)
        {
            if (argc < 2)
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);

            if (argc > 2)
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            Dictionary<string, IntPtr> additionalArgs = ProcessOptionalParameters(cx, argc, argv, "cExpr",
                "nMilliseconds");

            string expression = GetArg(additionalArgs, "cExpr", "", cx);
            int milliseconds = GetArg(additionalArgs, "nMilliseconds", 0);

            JSTimeOut timeOut = new JSTimeOut(_pContext, expression, milliseconds, isTimeOut);
            IntPtr jsTimeOut = timeOut.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            _pContext.SetInterval(timeOut);
            rval = JavaScriptEngine.OBJECT_TO_JSVAL(jsTimeOut);
            return true;
        }

        /// <summary>
        /// Internal utility class to add an item and its return value to the 
        /// ContextMenu System.Windows.Forms.MenuItem.
        /// </summary>
        private class BBMenuItem : MenuItem
        {
            private string _retVal;

            public BBMenuItem(string pText)
                : base(pText)
            {
                _retVal = pText;
            }

            public BBMenuItem(string pText, string pRetVal)
                : base(pText)
            {
                _retVal = pRetVal;
            }

            public string RetVal
            {
                get
                {
                    return _retVal;
                }
            }

            public int GetID()
            {
                return MenuID;
            }
        }

        /// <summary>
        /// getNthPlugInName(nIndex) -> [string]
        /// Always throws a range error, as no plug-ins are available.
        /// </summary>
        public bool GetNthPluginName(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            return JSObject.ThrowError(cx, JSErrorEnum.RangeError);
        }

        bool GoBack(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc > 0)
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            Redline.Core.Container.PreviousView();
            return true;
        }

        bool GoForward(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc > 0)
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            Redline.Core.Container.NextView();
            return true;
        }
        bool LaunchURL(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 1)
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);

            if (argc > 2)
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            Dictionary<string, IntPtr> vals = ProcessOptionalParameters(cx, argc, argv, "cURL", "bNewFrame");
            string cURL = GetArg(vals, "cURL", "", cx);
            GetArg(vals, "bNewFrame", false);
            if (!_pContext.HasPrivileges())
            {
                DialogQuestion warning = new DialogQuestion();
                warning.SetupQuestion(Resources.StrSecurityWarning, string.Format(Resources.WarnStrLaunchURL, cURL), DialogQuestion.DialogQuestionEnum.Allow_Block);
                warning.Image = Dialog.DialogBoxImageEnu.Warning;
                if (warning.ShowDialog(Redline.Core.ParentControl) != DialogResult.OK)
                    return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            string urlLower = cURL.ToLowerInvariant();
            if (urlLower.StartsWith("file") || urlLower.StartsWith("javascript"))
                return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);

            Redline.Core.Container.LaunchURL(cURL);

            return true;
        }
    }
}
