using System;
using Mirilix.JavaScript;
using DradeZa.Dependencies;
using DradeZa.Forms;
using DradeZa.Util;
using Microsoft.ClearScript;
using DradeZa;
using DradeZa.Properties;

namespace DradeZa.JavaScript
{
    public partial class JSApp
    {
        private AJavaScriptContext m_oContext;

        public JSApp(AJavaScriptContext pContext)
        {
            m_oContext = pContext;
        }

        #region Properties

#if REPEATED_DECLARATION // repeats P focusRect kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public bool focusRect => PDFFactory.Worker.GetJSAppProvider().DrawFocusRect;
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P formsVersion kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public int formsVersion => 9;
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P fullscreen kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public bool fullscreen { get => false; set { } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P language kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public string language => "ENU";
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P numPlugIns kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public int numPlugIns => 0;
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P openInPlace kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public bool openInPlace { get => false; set { } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P platform kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public string platform => PDFFactory.Worker.GetJSAppProvider().Platform;
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P plugIns kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public object[] plugIns => new object[0];
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P printerNames kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public string[] printerNames => PDFFactory.Worker.GetJSAppProvider().PrinterNames;
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P runtimeHighlight kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public bool runtimeHighlight => APreferences.Keg.FormsHighlight;
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P runtimeHighlightColor kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public ScriptObject runtimeHighlightColor
        {
            get => m_oContext.CreateColor(AcroFormField.GetHighlightColor()).ScriptObject;
            set => AcroFormField.SetHighlightColor(AJavaScriptContext.ParseColor(value));
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P toolbar kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public bool toolbar { get => true; set { } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P toolbarHorizontal kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public bool toolbarHorizontal { get => true; set { } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P toolbarVertical kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public bool toolbarVertical { get => true; set { } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P viewerType kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public string viewerType => "Exchange-Pro";
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P viewerVariation kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public string viewerVariation => "Full";
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P viewerVersion kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public string viewerVersion => "8";
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P viewerVersionRevu kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public string viewerVersionRevu => PDFFactory.Worker.GetJSAppProvider().VersionNumber;
#endif // REPEATED_DECLARATION

        #endregion
        #region Methods

#if REPEATED_DECLARATION // repeats M alert(object) kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public int alert(object o)
        {
            switch (o)
            {
                case ScriptObject a:
                    return alert(a);
                case string s:
                    return alert(s, 0, 0);
                default:
                    return alert(Convert.ToString(o), 0, 0);
            }
        }
#endif // REPEATED_DECLARATION

        public class Checkbox
        {
            public string cMsg;
            public bool bInitialValue;
            public bool bAfterValue;
        }

        /// <summary>
        /// Displays an alert whose arguments are given as properties of a script object.
        /// </summary>
#if REPEATED_DECLARATION // repeats M alert(ScriptObject) kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public int alert(ScriptObject alertObject)
        {
            var checkboxValue = alertObject.GetOptional<object>("oCheckbox");
            var oCheckbox = checkboxValue as Checkbox;
            var checkboxObject = checkboxValue as ScriptObject;
            if (checkboxObject != null)
            {
                oCheckbox = new Checkbox
                {
                    cMsg = checkboxObject.GetOptional<string>("cMsg"),
                    bInitialValue = checkboxObject.GetOptional("bInitialValue", false)
                };
            }

            var result = alert(
                (string)alertObject.GetProperty("cMsg"), 
                alertObject.GetOptional("nIcon", 0), 
                alertObject.GetOptional("nType", 0), 
                alertObject.GetOptional<string>("cTitle"),
                alertObject.GetOptional<object>("oDoc"), 
                oCheckbox);

            if (checkboxObject != null)
            {
                checkboxObject.SetProperty("bAfterValue", oCheckbox.bAfterValue);
            }

            return result;
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Displays an alert, optionally with a check box, and returns the button pressed.
        /// </summary>
#if REPEATED_DECLARATION // repeats M alert(string,int,int,string,object,ScriptObject) kept in 086_DradeZa/src/JavaScript/JSApp.cs (the alert overloads kept there call it)
        public int alert(string cMsg, int nIcon = 0, int nType = 0, string cTitle = null, object oDoc = null, Checkbox oCheckbox = null)
        {
            if (cTitle == null)
            {
                cTitle = PDFFactory.Worker.GetJSAppProvider().DefaultDialogTitle;
            }

            var cbmessage = oCheckbox?.cMsg ?? "Do not show this message again";
            var selected = oCheckbox?.bInitialValue ?? false;
            var checkbox = oCheckbox != null;

            var alertdata = new AlertData()
            {
                Title             = cTitle, 
                Message           = cMsg, 
                ButtonType        = (AlertButtonTypeEnum)nType, 
                ImageType         = (AlertImageTypeEnum)nIcon, 
                ShowCheckBox      = checkbox,
                CheckBoxMessage   = cbmessage,
                CheckBoxValue     = selected
            };

            var result = PDFFactory.Worker.GetJSAppProvider().PresentAlert(alertdata);

            if (oCheckbox != null)
            {
                oCheckbox.bAfterValue = alertdata.CheckBoxValue;
            }
 
            return result;
        }
#endif // REPEATED_DECLARATION

        /// Beeps the desktop speaker
        /// <param name="nType"></param>
        /// 0 Error
        /// 1 Warning
        /// 2 Question
        /// 3 Status
        /// 4 Default
        public void beep(int nType = 4)
        {
            PDFFactory.Worker.GetJSAppProvider().Beep(nType);
        }

        /// Cancels a timeout that was set with setInterval. 
        /// <param name="timeout">The timeout, as returned by setInterval, to cancel.</param>
        public void clearInterval(JSTimeOut timeout)
        {
            m_oContext.ClearInterval(timeout);
        }

        /// <summary>
        ///     Cancels a timeout that was set with setTimeOut. 
        /// </summary>
        /// <param name="timeout">The timeout, as returned by setTimeOut, to cancel</param>
        public void clearTimeOut(JSTimeOut timeout)
        {
            m_oContext.ClearInterval(timeout);
        }

        /// Executes a dialog described by the monitor object. The arguments may also be given
        /// as properties of a single object.
#if REPEATED_DECLARATION // repeats M execDialog(ScriptObject,ScriptObject,ScriptObject) kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public string execDialog(ScriptObject monitor, ScriptObject inheritDialog = null, ScriptObject parentDoc = null)
        {
            if (!(monitor.GetProperty("monitor") is Undefined))
            {
                var monitor2  = monitor["monitor"]     as ScriptObject;
                var inherit   = monitor["inheritDialog"] as ScriptObject;
                var parentDoc2 = monitor["parentDoc"]    as ScriptObject;
                return execDialog(monitor2, inherit, parentDoc2);
            }
            return PDFFactory.Worker.GetJSAppProvider().ExecDialog(this, monitor, inheritDialog, parentDoc);
        }
#endif // REPEATED_DECLARATION

        /// Executes the named menu item or command.
        public bool execMenuItem(string command)
        {
            return PDFFactory.Worker.GetJSAppProvider().ExecuteCommand(m_oContext, command);
        }

        /// Plugins are not supported; always raises an error.
        public object getNthPluginName(params object[] a)
        {
            throw new JSError(JSErrorEnum.InvalidEnum);
        }

        /// Returns the platform-independent path, with forward slashes, of the specified folder.
        /// <param name="category">The category of the folder, "app" or "user"</param>
        /// <param name="folder">The folder within the category</param>
        /// <returns>The path of the folder</returns>
#if REPEATED_DECLARATION // repeats M getPath(string,string) kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public string getPath(string category = "app", string folder = "root")
        {
            if (!m_oContext.HasPrivileges(false, false))
            {
                throw new JSError(JSErrorEnum.PermissionDenied);
            }

            if (!PDFFactory.Worker.GetJSAppProvider().TryGetPath(category, folder, out var value))
            {
                throw new JSError(JSErrorEnum.InvalidValue);
            }

            value = value.Replace('\\', '/');

            if (value.IndexOf(':') > -1)
            {
                value = "/" + value.Replace(":", "");
            }

            return value;
        }
#endif // REPEATED_DECLARATION

        /// Returns the localized string for the given pair of keys, such as
        /// "EScript"/"IDS_STARTUP_CONSOLE_MSG", or an empty string if the keys are unknown.
        public string getString(string key1, string key2)
        {
            string mess = "";

            if (key1 == "EScript")
            {
                switch (key2)
                {
                    case "IDS_GREATER_THAN":
                        mess = Resources.JScript_IDS_GREATER_THAN;
                        break;
                    case "IDS_GT_AND_LT":
                        mess = Resources.JScript_IDS_GT_AND_LT;
                        break;
                    case "IDS_LESS_THAN":
                        mess = Resources.JScript_IDS_LESS_THAN;
                        break;
                    case "IDS_INVALID_MONTH":
                        mess = Resources.JScript_IDS_INVALID_MONTH;
                        break;
                    case "IDS_INVALID_DATE":
                        mess = Resources.JScript_IDS_INVALID_DATE;
                        break;
                    case "IDS_INVALID_DATE2":
                        mess = Resources.JScript_IDS_INVALID_DATE2;
                        break;
                    case "IDS_INVALID_VALUE":
                        mess = Resources.JScript_IDS_INVALID_VALUE;
                        break;
                    case "IDS_AM":
                        mess = Resources.JScript_IDS_AM;
                        break;
                    case "IDS_PM":
                        mess = Resources.JScript_IDS_PM;
                        break;
                    case "IDS_MONTH_INFO":
                        mess = Resources.JScript_IDS_MONTH_INFO;
                        break;
                    case "IDS_STARTUP_CONSOLE_MSG":
                        mess = String.Format(Resources.JScript_IDS_STARTUP_CONSOLE_MSG, PDFFactory.Worker.GetJSAppProvider().VersionNumber);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                PDFUtil.Report.Msg("JSApp.GetString() Unknown Parameters: " + key1 + ", " + key2);
            }

            return mess;
        }

        /// Navigates to the previous view, if one exists. 
        public void goBack()
        {
            PDFFactory.Worker.GetJSAppProvider().PreviousView();
        }

        /// Navigates to the next view, if one exists. 
        public void goForward()
        {
            PDFFactory.Worker.GetJSAppProvider().NextView();
        }

        /// Opens the given URL.
        /// <param name="url">The URL to browse to.</param>
        /// <param name="newFrame">Not used.</param>
        public void launchURL(string url, bool newFrame = false)
        {
            PDFFactory.Worker.GetJSAppProvider().LaunchURL(m_oContext, url);
        }

        /// Sends a mail message whose arguments are given as properties of a script object.
#if REPEATED_DECLARATION // repeats M mailMsg(ScriptObject) kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public bool mailMsg(ScriptObject alertObject)
        {
            return mailMsg(
                (bool)alertObject.GetProperty("bUI"), 
                alertObject.GetOptional<string>("cTo"), 
                alertObject.GetOptional<string>("cCc"), 
                alertObject.GetOptional<string>("cBcc"), 
                alertObject.GetOptional<string>("cSubject"), 
                alertObject.GetOptional<string>("cMsg"));
        }
#endif // REPEATED_DECLARATION

        /// Sends a mail message, optionally showing the compose window.
        /// <param name="bUI">Is the compose window is to be displayed</param>
        /// <param name="cTo">The TO address in the mail message.</param>
        /// <param name="cCc">The CC address in the mail message.</param>
        /// <param name="cBcc">The BCC address in the mail message.</param>
        /// <param name="cSubject">The subject of the message.</param>
        /// <param name="cMsg">The content of the message.</param>
        public bool mailMsg(bool bUI, string cTo = null, string cCc = null, string cBcc = null, string cSubject = null, string cMsg = null)
        {
            return PDFFactory.Worker.GetJSAppProvider().Mail(bUI, cTo, cCc, cBcc, cSubject, cMsg);
        }

        /// Opens a document whose arguments are given as properties of a script object.
#if REPEATED_DECLARATION // repeats M openDoc(ScriptObject) kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public object openDoc(ScriptObject alertObject)
        {
            return openDoc(
                (string)alertObject.GetProperty("cPath"), 
                alertObject.GetOptional<ScriptObject>("oDoc"), 
                alertObject.GetOptional("cFS", ""), 
                alertObject.GetOptional("bHidden",false), 
                alertObject.GetOptional("bUseConv", false), 
                alertObject.GetOptional<string>("cDest"));
        }
#endif // REPEATED_DECLARATION

        /// <param name="cPath">The path of the file to open.</param>
        /// <param name="oDoc">The Doc object of the document doing the open.</param>
        /// <param name="cFS">The file system from which the file is opened; only the empty string is supported.</param>
        /// <param name="bHidden">Whether the document is hidden from the user.</param>
        /// <param name="bUseConv">Not used.</param>
        /// <param name="cDest">The destination to go to in the opened document.</param>
        /// <returns>The Doc object of the newly-opened document</returns>
#if REPEATED_DECLARATION // repeats M openDoc(string,ScriptObject,string,bool,bool,string) kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public object openDoc(string cPath, ScriptObject oDoc = null, string cFS = "", bool bHidden = false,
            bool bUseConv = false, string cDest = null)
        {
            Document doc = null;
            if (oDoc != null)
            {
                doc = m_oContext.GetDocFromProxy(oDoc);
                if (doc == null)
                {
                    throw new JSError(JSErrorEnum.BadParameter);
                }
            }

            switch (cFS)
            {
                case "CHTTP":
                    throw new JSError(JSErrorEnum.ServerError);
                case null:
                case "":
                    break;
                default:
                    throw new JSError(JSErrorEnum.InvalidValue);
            }

            var docOut = PDFFactory.Worker.GetJSAppProvider().Open(m_oContext, doc, cPath, bHidden, cDest);

            return docOut?.Proxy;
        }
#endif // REPEATED_DECLARATION

        /// Shows a pop-up menu and returns the item that was selected.
        public string popUpMenu(params object[] args)
        {
            return PDFFactory.Worker.GetJSAppProvider().PopUpMenu(args);
        }

        /// Shows an extended pop-up menu and returns the item that was selected.
        public string popUpMenuEx(params object[] args)
        {
            return PDFFactory.Worker.GetJSAppProvider().PopupMenuEx(args);
        }

        /// Displays a dialog box containing a question and an entry field for the user's response.
        /// The arguments are given as properties of a script object.
        public string response(ScriptObject alertObject)
        {
            return response(
                (string)alertObject.GetProperty("cQuestion"), 
                alertObject.GetOptional<string>("cTitle"), 
                alertObject.GetOptional("cDefault", ""), 
                alertObject.GetOptional("bPassword", false), 
                alertObject.GetOptional("cLabel", ""));
        }

        /// Displays a dialog box containing a question and an entry field for the user's response.
        /// 
        /// <returns>null if user presses cancel or the users response.</returns>
        public string response(string cQuestion, string cTitle = null, string cDefault = "", bool bPassword = false, string cLabel = "")
        {
            cQuestion = cQuestion.Replace("\r\n", "\n").Replace("\n", "\r\n");

            if (cTitle == null)
            {
                cTitle = PDFFactory.Worker.GetJSAppProvider().DefaultDialogTitle;
            }

            var data = new ResponseData()
            {
                Title = cTitle,
                Question = cQuestion,
                Default = cDefault,
                Password = bPassword,
                Label = cLabel
            };

            return PDFFactory.Worker.GetJSAppProvider().PresentResponse(data);
        }

        /// Evaluates the script repeatedly, every given number of milliseconds.
        /// <param name="script">The script to be executed</param> 
        /// <param name="milliseconds">The interval in milliseconds</param>
        public ScriptObject setInterval(string script, int milliseconds)
        {
            return ProcessSetInterval(script, milliseconds, false);
        }

        /// Evaluates the script once, after the given number of milliseconds.
        /// <param name="script">The code to run</param>
        /// <param name="milliseconds">The amount of time in milliseconds to wait before the script is executed</param>
        public ScriptObject setTimeOut(string script, int milliseconds)
        {
            return ProcessSetInterval(script, milliseconds, true);
        }

#if REPEATED_DECLARATION // repeats M ProcessSetInterval(string,int,bool) kept in 086_DradeZa/src/JavaScript/JSApp.cs
        private JSTimeOut ProcessSetInterval(string script, int milliseconds, bool pFireOnce)
        {
            JSTimeOut oTimeOut = new JSTimeOut(m_oContext, script, milliseconds, pFireOnce);
            m_oContext.SetInterval(oTimeOut);
            return oTimeOut;
        }
#endif // REPEATED_DECLARATION

        /// Raises the privileges of the current script. Must be matched by a call to endPriv.
        public void beginPriv()
        {
            m_oContext.RaisePrivileges();
        }

        /// Lowers the privileges raised by beginPriv.
        public void endPriv()
        {
            m_oContext.LowerPrivileges();
        }

        /// Makes a trusted version of a given function.
#if REPEATED_DECLARATION // repeats M trustedFunction(ScriptObject) kept in 086_DradeZa/src/JavaScript/JSApp.cs
        public ScriptObject trustedFunction(ScriptObject func)
        {
            if (!m_oContext.HasPrivileges(false, true))
            {
                throw new JSError(JSErrorEnum.PermissionDenied);
            }
            return m_oContext.TrustFunction(func);
        }
#endif // REPEATED_DECLARATION

        /// Makes a trusted propagator version of a given function.
        /// <param name="func">The script function to be trusted.</param>
        public ScriptObject trustPropagatorFunction(ScriptObject func)
        {
            if (!m_oContext.HasPrivileges(false, true))
            {
                throw new JSError(JSErrorEnum.PermissionDenied);
            }
            return m_oContext.TrustPropagatorFunction(func);
        }

        #endregion
    }
}
