/*
 * Exposes an "app" object to document JavaScript by mapping each script-visible property and
 * method to a native callback that converts values through JavaScriptEngine helpers.
 * BuildProperties and BuildMethods register those callbacks by name, and each ends with its
 * finalizer call. Getters fill vp, methods fill rval, and bad input is reported through
 * ThrowError. Some properties report fixed values, while others read or write static state such as
 * DrawBuffer.sFocusRect, PreferenceKeg.FormsHighlight and the AcroFormField highlight colors. The
 * dialog and menu methods block on modal UI owned by the Redline form, and timers are handed to
 * the JavaScriptContext given at construction.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Printing;
using System.Media;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.Util;

using Mirilix.Utilities;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.Interop;

using Mirilix.Redline.Dialogs;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.JavaScript
{
    /// <summary>
    /// Both collaborators are set once in the constructor and used by the UI, navigation and timer
    /// callbacks below.
    /// </summary>
    public class JSApp : JSObject
    {
        /// <summary>
        /// Owner window for dialogs and popup menus, and the source of navigation, web tabs and
        /// version numbers.
        /// </summary>
        private Redline _redline;
        /// <summary>
        /// Receives JSTimeOut objects from _setInterval and their script objects from
        /// ClearInterval, and is asked for privileges in launchURL.
        /// </summary>
        private JavaScriptContext _javascriptContext;

        public JSApp(Redline pRedline, JavaScriptContext pContext)
        {
            _redline = pRedline;
            _javascriptContext = pContext;
        }

        /// <summary>
        /// Name under which scripts reach this object.
        /// </summary>
        protected override string ClassName { get { return "app"; } }
        /// <summary>
        /// Registers each property with a getter and an optional setter; entries with a null setter
        /// also carry JSPROP_READONLY. GetViewer decodes id as a ViewerEnum, so the trailing
        /// integer on the four viewer entries is the only thing that tells them apart.
        /// </summary>
        protected override bool BuildProperties()
        {
            BuildProperty(getFocusRect, setFocusRect, "focusRect", JavaScriptEngine.JSPROP_ENUMERATE);
            BuildProperty(GetFormsVersion, null, "formsVersion", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
            BuildProperty(GetFullscreen, SetFullscreen, "fullscreen", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
            BuildProperty(GetLanguage, null, "language", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
            BuildProperty(GetNumPlugIns, null, "numPlugIns", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
            BuildProperty(GetFalse, SetNothing, "openInPlace", JavaScriptEngine.JSPROP_ENUMERATE);
            BuildProperty(GetPlatform, null, "platform", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
            BuildProperty(GetPlugIns, null, "plugIns", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
            BuildProperty(GetPrinterNames, null, "printerNames", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
            BuildProperty(GetRuntimeHighlight, SetRuntimeHighlight, "runtimeHighlight", JavaScriptEngine.JSPROP_ENUMERATE);
            BuildProperty(GetRuntimeHighlightColor, SetRuntimeHighlightColor, "runtimeHighlightColor", JavaScriptEngine.JSPROP_ENUMERATE);
            BuildProperty(GetTrue, SetNothing, "toolbar", JavaScriptEngine.JSPROP_ENUMERATE);
            BuildProperty(GetTrue, SetNothing, "toolbarHorizontal", JavaScriptEngine.JSPROP_ENUMERATE);
            BuildProperty(GetTrue, SetNothing, "toolbarVertical", JavaScriptEngine.JSPROP_ENUMERATE);
            BuildProperty(GetViewer, null, "viewerType", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY, (int)ViewerEnum.ViewerType);
            BuildProperty(GetViewer, null, "viewerVariation", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY, (int)ViewerEnum.ViewerVariation);
            BuildProperty(GetViewer, null, "viewerVersion", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY, (int)ViewerEnum.ViewerVersion);
            BuildProperty(GetViewer, null, "viewerVersionRevu", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY, (int)ViewerEnum.ViewerVersionRevu);
            BuildPropertiesFinalizer();

            return true;
        }
        private bool getCalculate(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(Documents.CALCULATE);
            return true;
        }
        private bool setCalculate(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            Documents.CALCULATE = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }
        /// <summary>
        /// The flag lives in a static field of DrawBuffer, so its value is not held by this object.
        /// </summary>
        private bool getFocusRect(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(DrawBuffer.sFocusRect);
            return true;
        }
        private bool setFocusRect(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            // A non-boolean value is rejected with a TypeError instead of being coerced, and the
            // flag keeps its old value.
            if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp)) { return ThrowError(cx, JSErrorEnum.TypeError); }
            DrawBuffer.sFocusRect = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            _redline.BlockRepaint();
            return true;
        }
        public bool GetFormsVersion(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            vp = JavaScriptEngine.INT_TO_JSVAL(9);
            return true;
        }
        public bool GetFullscreen(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);
            return true;
        }
        public bool SetFullscreen(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }
        public bool GetLanguage(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            IntPtr str = JavaScriptEngine.JS_NewStringCopyZ(cx, "ENU");
            vp = JavaScriptEngine.STRING_TO_JSVAL(str);
            return true;
        }
        public bool GetNumPlugIns(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            vp = JavaScriptEngine.INT_TO_JSVAL(0);
            return true;
        }
        public bool GetPlatform(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            IntPtr str = JavaScriptEngine.JS_NewStringCopyZ(cx, "WIN");
            vp = JavaScriptEngine.STRING_TO_JSVAL(str);
            return true;
        }
        public bool GetPlugIns(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            // A new empty array is built on each read, so a script that changes the returned array
            // does not affect later reads.
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            vp = JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);
            return true;
        }
        public bool GetRuntimeHighlight(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            // Backed by the FormsHighlight preference, so a script change is visible to any other
            // code that reads PreferenceKeg.
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(PreferenceKeg.FormsHighlight);
            return true;
        }
        public bool SetRuntimeHighlight(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp)) { return ThrowError(cx, JSErrorEnum.TypeError); }

            PreferenceKeg.FormsHighlight = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }
        public bool GetRuntimeHighlightColor(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            // Only the opaque field is read; CreateColor turns it into the script-side color
            // value.
            vp = CreateColor(cx, AcroFormField.HIGHLIGHT_COLOR_OPAQUE);
            return true;
        }
        public bool SetRuntimeHighlightColor(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            Color _color;
            // TryParseColor decides which script values count as colors; on failure neither
            // highlight field changes and a TypeError is raised.
            if (TryParseColor(cx, vp, out _color))
            {
                // Both the normal and the opaque fields get the same color, so the getter, which
                // reads the opaque one, returns what was just set.
                AcroFormField.HIGHLIGHT_COLOR = _color;
                AcroFormField.HIGHLIGHT_COLOR_OPAQUE = _color;
                return true;
            }
            return ThrowError(cx, JSErrorEnum.TypeError);
        }
        /// <summary>
        /// Builds a fresh array holding one string per installed printer, at the same index it has
        /// in InstalledPrinters; with no printers installed the array stays empty.
        /// </summary>
        public bool GetPrinterNames(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            PrinterSettings.StringCollection scInstalledPrinters = PrinterSettings.InstalledPrinters;
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            // vp already refers to the array before the loop, which then fills it in place through
            // arrayObj.
            vp = JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);

            for (int i = 0; i < scInstalledPrinters.Count; ++i)
            {
                IntPtr str = JavaScriptEngine.JS_NewStringCopyZ(cx, scInstalledPrinters[i]);
                int jObj = JavaScriptEngine.STRING_TO_JSVAL(str);
                JavaScriptEngine.JS_SetElement(cx, arrayObj, i, ref jObj);
            }
            return true;
        }
        /// <summary>
        /// Shared getter for the four viewer properties; id carries the integer given at
        /// registration. Example: viewerVariation was registered with ViewerEnum.ViewerVariation,
        /// which is 1, so it returns "Full".
        /// </summary>
        public bool GetViewer(IntPtr cx, IntPtr obj, int id, ref int vp)
        {
            ViewerEnum _viewer = (ViewerEnum)JavaScriptEngine.JSVAL_TO_INT(id);
            string retVal = null;
            switch (_viewer)
            {
                case ViewerEnum.ViewerType: retVal = "PDFRevu-Pro"; break;
                case ViewerEnum.ViewerVariation: retVal = "Full"; break;
                case ViewerEnum.ViewerVersion: retVal = "8"; break;
                // Only this case is computed at call time, from the registration object for the
                // first entry of PRODUCT_CODES; the other three are fixed strings.
                case ViewerEnum.ViewerVersionRevu: retVal = _redline.GetRegistration().GetVersionNumber(Redline.PRODUCT_CODES[0]); break;
            }
            IntPtr jStr = JavaScriptEngine.JS_NewStringCopyZ(cx, retVal);
            vp = JavaScriptEngine.STRING_TO_JSVAL(jStr);
            return true;
        }
        /// <summary>
        /// Registers each callable with its script name and declared argument count. clearTimeOut
        /// reuses ClearInterval because both timer kinds are built the same way by _setInterval and
        /// handed to the same context.
        /// </summary>
        protected override bool BuildMethods()
        {
            BuildMethod(Alert, "alert", 1);
            BuildMethod(Beep, "beep", 0);
            BuildMethod(ClearInterval, "clearInterval", 1);
            BuildMethod(ClearInterval, "clearTimeOut", 1);
            BuildMethod(GetNthPluginName, "getNthPlugInName", 1);
            BuildMethod(GetString, "getString", 2);
            BuildMethod(goBack, "goBack", 0);
            BuildMethod(goForward, "goForward", 0);
            BuildMethod(launchURL, "launchURL", 1);
            BuildMethod(mailMsg, "mailMsg", 1);
            BuildMethod(PopUpMenu, "popUpMenu", 0);
            BuildMethod(PopupMenuEx, "popUpMenuEx", 1);
            BuildMethod(Response, "response", 1);
            BuildMethod(SetInterval, "setInterval", 2);
            BuildMethod(SetTimeOut, "setTimeOut", 2);
            BuildMethodsFinalizer();
            return true;
        }
        /// <summary>
        /// Shows a modal question dialog and returns the button that closed it as 1 for OK, 2 for
        /// Cancel, 3 for No and 4 for Yes, with any other dialog result counted as 1.
        /// ProcessOptionalParameters gathers the listed names into a dictionary, and a name missing
        /// from it means the caller did not supply that value.
        /// </summary>
        public bool Alert(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            // Get Optional Paramters 
            Dictionary<string, int> pDictionary = ProcessOptionalParameters(cx, argc, argv,
                new string[] { "cMsg", "nIcon", "nType", "cTitle", "oDoc", "oCheckbox"});

            // Parse User Input
            string msg = null;
            int jMsg;
            // Without cMsg the call fails with NotEnoughArgumentsError before any dialog is built.
            if (pDictionary.TryGetValue("cMsg", out jMsg))
            {
                IntPtr jStr = JavaScriptEngine.JS_ValueToString(cx, jMsg);
                msg = JavaScriptEngine.JS_GetStringBytes(jStr);
                // normalize line breaks to \r\n
                if (!msg.Contains("\r\n"))
                {
                    // Text that already holds any \r\n is left unchanged; otherwise a bare \n
                    // takes priority over a bare \r. Example: "a\nb" and "a\rb" both become
                    // "a\r\nb", but "a\r\nb\nc" keeps its bare \n.
                    if (msg.Contains("\n"))
                    {
                        msg = msg.Replace("\n", "\r\n");
                    }
                    else if (msg.Contains("\r"))
                    {
                        msg = msg.Replace("\r", "\r\n");
                    }
                }
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.NotEnoughArgumentsError);
            }

            int icon = 0;
            int jIcon;
            if (pDictionary.TryGetValue("nIcon", out jIcon))
            {
                icon = JavaScriptEngine.JSVAL_TO_INT(jIcon);
            }

            int type = 0;
            int jType;
            if (pDictionary.TryGetValue("nType", out jType))
            {
                type = JavaScriptEngine.JSVAL_TO_INT(jType);
            }

            // Without cTitle the dialog uses BrandManager.ProductNameShort as its title.
            string title = BrandManager.ProductNameShort;
            int jTitle;
            if (pDictionary.TryGetValue("cTitle", out jTitle))
            {
                IntPtr jStr = JavaScriptEngine.JS_ValueToString(cx, jTitle);
                title = JavaScriptEngine.JS_GetStringBytes(jStr);
            }
            string checkBoxText = null;
            bool checkBoxValue = false;
            int jCheckbox;
            IntPtr checkbox = IntPtr.Zero;
            // oCheckbox is read as an object with optional cMsg and bInitialValue fields; a
            // missing cMsg gets the fixed English text below, and a missing bInitialValue leaves
            // the box unchecked.
            if (pDictionary.TryGetValue("oCheckbox", out jCheckbox))
            {
                checkbox = JavaScriptEngine.JSVAL_TO_OBJECT(jCheckbox);
                int jCheckboxMsg = 0;
                JavaScriptEngine.JS_LookupProperty(cx, checkbox, "cMsg", ref jCheckboxMsg);
                if (!JavaScriptEngine.JSVAL_IS_VOID(jCheckboxMsg))
                {
                    IntPtr jStr = JavaScriptEngine.JS_ValueToString(cx, jCheckboxMsg);
                    checkBoxText = JavaScriptEngine.JS_GetStringBytes(jStr);
                }
                else
                {
                    checkBoxText = "Do not show this message again";
                }
                int retVal2 = 0;
                JavaScriptEngine.JS_LookupProperty(cx, checkbox, "bInitialValue", ref retVal2);
                if (!JavaScriptEngine.JSVAL_IS_VOID(retVal2))
                {
                    checkBoxValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(retVal2);
                }
            }

            // nIcon values 0 to 3 pick Error, Warning, Message and None; any other value shows
            // Error, as does the default of 0.
            Dialog.DialogBoxImageEnu image;
            switch(icon)
            {
                case 0: image = Dialog.DialogBoxImageEnu.Error; break;
                case 1: image = Dialog.DialogBoxImageEnu.Warning; break;
                case 2: image = Dialog.DialogBoxImageEnu.Message; break;
                case 3: image = Dialog.DialogBoxImageEnu.None; break;
                default:image = Dialog.DialogBoxImageEnu.Error; break;
            }

            DialogQuestion.DialogQuestionEnum question;
            // nType values 0 to 3 pick OK, OK/Cancel, Yes/No and Yes/No/Cancel; any other value
            // falls back to a plain OK.
            switch(type)
            {
                case 0: question = DialogQuestion.DialogQuestionEnum.OK; break;
                case 1: question = DialogQuestion.DialogQuestionEnum.OK_Cancel; break;
                case 2: question = DialogQuestion.DialogQuestionEnum.Yes_No; break;
                case 3: question = DialogQuestion.DialogQuestionEnum.Yes_No_Cancel; break;
                default: question = DialogQuestion.DialogQuestionEnum.OK; break;
            }

            DialogQuestion _notice = new DialogQuestion();
            _notice.SetupQuestion(title, msg, question);
            _notice.Image = image;
            // checkbox stays IntPtr.Zero unless oCheckbox was supplied, so the box only appears on
            // request.
            if (checkbox != IntPtr.Zero)
            {
                _notice.CheckBoxVisible = true;
                _notice.CheckBoxMessage = checkBoxText;
                _notice.CheckBoxValue = checkBoxValue;
            }

            int retVal = -1;
            // The dialog is shown only from the form's own thread. When InvokeRequired is true, no
            // dialog appears, the script receives -1, and bAfterValue below carries the initial
            // checkbox value.
            if (!_redline.InvokeRequired)
            {
                DialogResult _result = _notice.ShowDialog(_redline);
                switch (_result)
                {
                    case DialogResult.OK: retVal = 1; break;
                    case DialogResult.Cancel: retVal = 2; break;
                    case DialogResult.No: retVal = 3; break;
                    case DialogResult.Yes: retVal = 4; break;
                    default: retVal = 1; break;
                }
            }
            // The final checkbox state is written back as bAfterValue on the object the caller
            // passed in, which is how the script learns whether the box was ticked.
            if (checkbox != IntPtr.Zero)
            {
                int CBRetVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(_notice.CheckBoxValue);
                JavaScriptEngine.JS_SetProperty(cx, checkbox, "bAfterValue", ref CBRetVal);
            }

            rval = JavaScriptEngine.INT_TO_JSVAL(retVal);
            return true;
        }
        /// <summary>
        /// Plays a system sound chosen by type. Without an argument, type 4 plays the plain beep.
        /// An argument is read only when argc is exactly 1, and values outside 0 to 4 play nothing.
        /// </summary>
        public bool Beep(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            int type = 4;
            if (argc == 1)
            {
                type = JavaScriptEngine.JSVAL_TO_INT(argv[0]);
            }

            switch (type)
            {
                case 0: SystemSounds.Hand.Play(); break;
                case 1: SystemSounds.Exclamation.Play(); break;
                case 2: SystemSounds.Question.Play(); break;
                case 3: SystemSounds.Asterisk.Play(); break;
                case 4: SystemSounds.Beep.Play(); break;
            }
            return true;
        }
        /// <summary>
        /// Takes exactly one argument, which must be an object: the object returned earlier by
        /// setInterval or setTimeOut. It is passed unchanged to JavaScriptContext.ClearInterval.
        /// </summary>
        public bool ClearInterval(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            if (argc < 1) { return ThrowError(cx, JSErrorEnum.NotEnoughArgumentsError); }
            if (argc > 1) { return ThrowError(cx, JSErrorEnum.TooManyArgumentsError); }

            int jInterval = argv[0];
            if (!JavaScriptEngine.JSVAL_IS_OBJECT(jInterval)) { return ThrowError(cx, JSErrorEnum.TypeError); }
            IntPtr interval = JavaScriptEngine.JSVAL_TO_OBJECT(jInterval);
            _javascriptContext.ClearInterval(interval);
            return true;
        }
        /// <summary>
        /// Looks up localized text from a group name and a string id; only the "EScript" group is
        /// recognised. An unknown id inside EScript returns the empty string without logging, while
        /// any other group is logged through MsgSilent and also returns the empty string.
        /// </summary>
        public bool GetString(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            IntPtr jStr1 = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string key = JavaScriptEngine.JS_GetStringBytes(jStr1);
            IntPtr jStr2 = JavaScriptEngine.JS_ValueToString(cx, argv[1]);
            string value = JavaScriptEngine.JS_GetStringBytes(jStr2);

            string retVal = "";
            if (key == "EScript")
            {
                switch (value)
                {
                    case "IDS_GREATER_THAN": retVal = Properties.Resources.IDS_GREATER_THAN(); break;
                    case "IDS_GT_AND_LT": retVal = Properties.Resources.IDS_GT_AND_LT(); break;
                    case "IDS_LESS_THAN": retVal = Properties.Resources.IDS_LESS_THAN(); break;
                    case "IDS_INVALID_MONTH": retVal = Properties.Resources.IDS_INVALID_MONTH(); break;
                    case "IDS_INVALID_DATE": retVal = Properties.Resources.IDS_INVALID_DATE(); break;
                    case "IDS_INVALID_DATE2": retVal = Properties.Resources.IDS_INVALID_DATE2(); break;
                    case "IDS_INVALID_VALUE": retVal = Properties.Resources.IDS_INVALID_VALUE(); break;
                    case "IDS_AM": retVal = Properties.Resources.IDS_AM(); break;
                    case "IDS_PM": retVal = Properties.Resources.IDS_PM(); break;
                    case "IDS_MONTH_INFO": retVal = Properties.Resources.IDS_MONTH_INFO(); break;
                    // The startup console message is a format string filled in with the running
                    // version number.
                    case "IDS_STARTUP_CONSOLE_MSG": retVal = string.Format(Properties.Resources.IDS_STARTUP_CONSOLE_MSG(), _redline.GetVersionNumber()); break;
                }
            }
            else
            {
                PDFUtil.Report.MsgSilent("JSApp.GetString() Unknown Parameters: " + key + ", " + value);
            }
            IntPtr jStr = JavaScriptEngine.JS_NewStringCopyZ(cx, retVal);
            rval = JavaScriptEngine.STRING_TO_JSVAL(jStr);
            return true;
        }
        /// <summary>
        /// Sends to, subject and body to EmailAttachment.Email with the main form's handle as
        /// owner, and rejects more than six arguments. An exception from sending is logged, and the
        /// callback returns false instead of going through ThrowError.
        /// </summary>
        private bool mailMsg(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            if (argc > 6) { return ThrowError(cx, JSErrorEnum.TooManyArgumentsError); }

            // Get Optional Paramters 
            Dictionary<string, int> pDictionary = ProcessOptionalParameters(cx, argc, argv,
                new string[] { "bUI", "cTo", "cCc", "cBcc", "cSubject", "cMsg"});

            // Parse User Input
            int jvalue;
            string to = null; string subject = null; string body = null;
            if (pDictionary.TryGetValue("bUI", out jvalue))
            {
                JavaScriptEngine.JSVAL_TO_BOOLEAN(jvalue);
            }
            if (pDictionary.TryGetValue("cTo", out jvalue))
            {
                to = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, jvalue));
            }
            if (pDictionary.TryGetValue("cCc", out jvalue))
            {
                JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, jvalue));
            }
            if (pDictionary.TryGetValue("cBcc", out jvalue))
            {
                JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, jvalue));
            }
            if (pDictionary.TryGetValue("cSubject", out jvalue))
            {
                subject = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, jvalue));
            }
            if (pDictionary.TryGetValue("cMsg", out jvalue))
            {
                body = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, jvalue));
            }

            try
            {
                EmailAttachment.Email(_redline.Handle, to, subject, body, null);
                return true;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }
        /// <summary>
        /// Builds a context menu from plain arguments, shows it at the mouse cursor and returns the
        /// text of the chosen item, or sets rval to 0 when nothing is chosen. itemDict maps each
        /// item's MenuID to the item, so the number returned by TrackPopupMenu can be turned back
        /// into a MenuItem.
        /// </summary>
        public bool PopUpMenu(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            ContextMenu _menu = new ContextMenu();
            Dictionary<int, MenuItem> itemDict = new Dictionary<int, MenuItem>();

            CreateSubMenu(itemDict, _menu.Handle, _menu.MenuItems, cx, argc, argv);

            // Shown with the Redline form as owner window; the result is read as the MenuID of the
            // chosen item.
            int retVal = User32.TrackPopupMenu(_menu.Handle, 0x0100,
                Cursor.Position.X, Cursor.Position.Y, 0, _redline.Handle, IntPtr.Zero);
            
            // zero means the user canceled
            if (retVal > 0)
            {
                // CreateSubMenu adds items at every depth to the same dictionary, so IDs of nested
                // items are found too.
                MenuItem menuitem = itemDict[retVal];
                string value = menuitem.Text;
                IntPtr jStr = JavaScriptEngine.JS_NewStringCopyZ(cx, value);
                rval = JavaScriptEngine.STRING_TO_JSVAL(jStr);
            }
            else
            {
                rval = 0;
            }
            // The menu is disposed on both paths, after the chosen text has been copied into a
            // script string.
            _menu.Dispose();
            return true;
        }
        /// <summary>
        /// Walks popUpMenu arguments recursively. A non-object becomes a leaf item, and an array
        /// becomes a submenu whose element 0 is its label and whose other elements are handled the
        /// same way. Example: ("A", ["B", "C", ["D", "E"]]) yields item A plus submenu B, which
        /// holds C and a submenu D that holds E.
        /// </summary>
        private void CreateSubMenu(Dictionary<int, MenuItem> itemDict, IntPtr handle, Menu.MenuItemCollection menuItemCollection, IntPtr cx, uint argc, int[] argv)
        {
            for (int i = 0; i < argc; i++)
            {
                int jObjArg = argv[i];
                if (JavaScriptEngine.JSVAL_IS_OBJECT(jObjArg)) // sub-menu
                {
                    IntPtr arrayObj = IntPtr.Zero;
                    JavaScriptEngine.JS_ValueToObject(cx, jObjArg, ref arrayObj);
                    uint tArgsProcessed = 0;
                    JavaScriptEngine.JS_GetArrayLength(cx, arrayObj, ref tArgsProcessed);

                    // An empty array adds nothing, not even a submenu header.
                    if (tArgsProcessed > 0)
                    {
                        int jName = 0;
                        JavaScriptEngine.JS_GetElement(cx, arrayObj, 0, ref jName);
                        IntPtr jStr = JavaScriptEngine.JS_ValueToString(cx, jName);
                        string name = JavaScriptEngine.JS_GetStringBytes(jStr);
                        BBMenuItem newItem = new BBMenuItem(name);
                        menuItemCollection.Add(newItem);
                        itemDict.Add(newItem.GetID(), newItem);

                        // Elements 1 to n-1 are copied into a new argv, so the recursive call
                        // treats them exactly like top-level arguments.
                        int[] argvSubMenu = new int[tArgsProcessed - 1]; // 0 is the name
                        for (var j = 1; j < tArgsProcessed; j++)
                        {
                            int arg = 0;
                            JavaScriptEngine.JS_GetElement(cx, arrayObj, j, ref arg);
                            argvSubMenu[j - 1] = arg;
                        }
                        CreateSubMenu(itemDict, newItem.Handle, newItem.MenuItems, cx, tArgsProcessed - 1, argvSubMenu);
                    }
                }
                else // normal list entry
                {
                    // Non-object values such as numbers are converted to their string form to make
                    // the label.
                    IntPtr jStr = JavaScriptEngine.JS_ValueToString(cx, jObjArg);
                    string name = JavaScriptEngine.JS_GetStringBytes(jStr);
                    BBMenuItem newItem = new BBMenuItem(name);
                    menuItemCollection.Add(newItem);
                    itemDict.Add(newItem.GetID(), newItem);
                }
            }
        }
        /// <summary>
        /// Works like popUpMenu but is built from item objects, and it returns the chosen item's
        /// cReturn, or its cName when cReturn is absent. If any item is invalid, the partly built
        /// menu is disposed and InvalidMenuItemError is raised instead.
        /// </summary>
        public bool PopupMenuEx(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            if (argc == 0) { return ThrowError(cx, JSErrorEnum.NotEnoughArgumentsError); }
            ContextMenu _menu = new ContextMenu();
            Dictionary<int, MenuItem> itemDict = new Dictionary<int, MenuItem>();

            if (!CreateSubMenuEx(itemDict, _menu.Handle, _menu.MenuItems, cx, argc, argv)) { _menu.Dispose(); return ThrowError(cx, JSErrorEnum.InvalidMenuItemError); }
            int retVal = User32.TrackPopupMenu(_menu.Handle, 0x0100,
                Cursor.Position.X, Cursor.Position.Y, 0, _redline.Handle, IntPtr.Zero);
            
            // zero means the user canceled
            if (retVal > 0)
            {
                // Every entry in itemDict here was created by CreateSubMenuEx as a BBMenuItem, so
                // the cast always succeeds.
                BBMenuItem menuitem = itemDict[retVal] as BBMenuItem;
                string value = menuitem.RetVal;
                IntPtr jStr = JavaScriptEngine.JS_NewStringCopyZ(cx, value);
                rval = JavaScriptEngine.STRING_TO_JSVAL(jStr);
            }
            else
            {
                rval = 0;
            }
            _menu.Dispose();
            return true;
        }
        /// <summary>
        /// Checks and adds each item object in order and returns false at the first invalid entry,
        /// leaving earlier items in the menu for the caller to dispose. cName must be a string.
        /// bMarked and bEnabled must be booleans when present and default to false and true.
        /// cReturn must be a string when present. oSubMenu is then recursed into under the new
        /// item.
        /// </summary>
        private bool CreateSubMenuEx(Dictionary<int, MenuItem> itemDict, IntPtr handle, Menu.MenuItemCollection menuItemCollection, IntPtr cx, uint argc, int[] argv)
        {
            for (int i = 0; i < argc; i++)
            {
                // Get the properties
                int jMenuItemObject = argv[i];
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(jMenuItemObject)) { return false; }
                IntPtr menuObj = JavaScriptEngine.JSVAL_TO_OBJECT(jMenuItemObject);

                int retVal = 0;
                JavaScriptEngine.JS_LookupProperty(cx, menuObj, "cName", ref retVal);
                // A missing cName and a non-string cName are both rejected; numbers are not
                // converted.
                if (JavaScriptEngine.JSVAL_IS_VOID(retVal)) { return false; }
                if (!JavaScriptEngine.JSVAL_IS_STRING(retVal)) { return false; }
                IntPtr jStr = JavaScriptEngine.JS_ValueToString(cx, retVal);
                string name = JavaScriptEngine.JS_GetStringBytes(jStr);

                bool isMarked = false;
                retVal = 0;
                JavaScriptEngine.JS_LookupProperty(cx, menuObj, "bMarked", ref retVal);
                if (!JavaScriptEngine.JSVAL_IS_VOID(retVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(retVal)) { return false; }
                    isMarked = JavaScriptEngine.JSVAL_TO_BOOLEAN(retVal);
                }

                bool isEnabled = true;
                retVal = 0;
                JavaScriptEngine.JS_LookupProperty(cx, menuObj, "bEnabled", ref retVal);
                if (!JavaScriptEngine.JSVAL_IS_VOID(retVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(retVal)) { return false; }
                    isEnabled = JavaScriptEngine.JSVAL_TO_BOOLEAN(retVal);
                }

                // The return value starts as the label, so an item without cReturn returns its
                // cName.
                string value = name;
                retVal = 0;
                JavaScriptEngine.JS_LookupProperty(cx, menuObj, "cReturn", ref retVal);
                if (!JavaScriptEngine.JSVAL_IS_VOID(retVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_STRING(retVal)) { return false; }
                    IntPtr jRetStr = JavaScriptEngine.JS_ValueToString(cx, retVal);
                    value = JavaScriptEngine.JS_GetStringBytes(jRetStr);
                }

                BBMenuItem newItem = new BBMenuItem(name, value);
                newItem.Checked = isMarked;
                newItem.Enabled = isEnabled;
                menuItemCollection.Add(newItem);
                itemDict.Add(newItem.GetID(), newItem);

                retVal = 0;
                JavaScriptEngine.JS_LookupProperty(cx, menuObj, "oSubMenu", ref retVal);

                if (!JavaScriptEngine.JSVAL_IS_VOID(retVal)) // sub-menu
                {
                    if (!JavaScriptEngine.JSVAL_IS_OBJECT(retVal)) { return false; }
                    IntPtr menuArray = JavaScriptEngine.JSVAL_TO_OBJECT(retVal);
                    // oSubMenu may be an array of item objects or a single item object; a single
                    // object is wrapped into a one-element argv so the same recursion handles
                    // both.
                    if (JavaScriptEngine.JS_IsArrayObject(cx, menuArray)) // array
                    {
                        uint tArgsProcessed = 0;
                        // A failed length or element read also counts as invalid input and ends
                        // the whole build.
                        bool result = JavaScriptEngine.JS_GetArrayLength(cx, menuArray, ref tArgsProcessed);
                        if (result == false) { return false; }
                        int[] argvSubMenu = new int[tArgsProcessed];
                        for (int ia = 0; ia < tArgsProcessed; ia++)
                        {
                            int arg = 0;
                            bool res = JavaScriptEngine.JS_GetElement(cx, menuArray, ia, ref arg);
                            if (res == false) { return false; }
                            argvSubMenu[ia] = arg;
                        }
                        if (!CreateSubMenuEx(itemDict, handle, newItem.MenuItems, cx, tArgsProcessed, argvSubMenu)) { return false; }
                    }
                    else // single menu item object
                    {
                        int[] argvSubMenu = new int[1];
                        argvSubMenu[0] = retVal;
                        if (!CreateSubMenuEx(itemDict, handle, newItem.MenuItems, cx, 1, argvSubMenu)) { return false; }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Shows an input box and returns the entered text when OK is pressed; otherwise rval is
        /// set to 0. Only cQuestion is required. The title falls back to the short product name,
        /// cDefault prefills the field, and bPassword and cLabel go to the DialogInputBox
        /// constructor.
        /// </summary>
        public bool Response(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            // Get Optional Paramters
            Dictionary<string, int> pDictionary = ProcessOptionalParameters(cx, argc, argv,
                new string[] { "cQuestion", "cTitle", "cDefault", "bPassword", "cLabel" });

            // Parse User Input
            string Qestion = null;
            int jQestion;
            if (pDictionary.TryGetValue("cQuestion", out jQestion))
            {
                IntPtr jStr = JavaScriptEngine.JS_ValueToString(cx, jQestion);
                Qestion = JavaScriptEngine.JS_GetStringBytes(jStr);
                // As in alert, a question that already holds "\r\n" is left as it is.
                if (!Qestion.Contains("\r\n"))
                    Qestion = Qestion.Replace("\n", "\r\n");
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.NotEnoughArgumentsError);
            }

            string title = BrandManager.ProductNameShort;
            int jTitle;
            if (pDictionary.TryGetValue("cTitle", out jTitle))
            {
                IntPtr jStr = JavaScriptEngine.JS_ValueToString(cx, jTitle);
                title = JavaScriptEngine.JS_GetStringBytes(jStr);
            }
            string _default = "";
            int jDefault;
            if (pDictionary.TryGetValue("cDefault", out jDefault))
            {
                IntPtr jStr = JavaScriptEngine.JS_ValueToString(cx, jDefault);
                _default = JavaScriptEngine.JS_GetStringBytes(jStr);
            }

            bool password = false;
            int jPassword;
            if (pDictionary.TryGetValue("bPassword", out jPassword))
            {
                password = JavaScriptEngine.JSVAL_TO_BOOLEAN(jPassword);
            }

            string label = "";
            int jLabel;
            if (pDictionary.TryGetValue("cLabel", out jLabel))
            {
                IntPtr jStr = JavaScriptEngine.JS_ValueToString(cx, jLabel);
                label = JavaScriptEngine.JS_GetStringBytes(jStr);
            }

            // Reply
            DialogInputBox _notice = new DialogInputBox(_redline, title, Qestion, label, password);
            _notice.Image = Dialog.DialogBoxImageEnu.Message;
            _notice.Value = _default;
            if (_notice.ShowDialog(_redline) == DialogResult.OK)
            {
                IntPtr jStr = JavaScriptEngine.JS_NewStringCopyZ(cx, _notice.Value);
                rval = JavaScriptEngine.STRING_TO_JSVAL(jStr);
            }
            else
            {
                rval = 0;
            }
            return true;
        }
        /// <summary>
        /// setInterval and setTimeOut differ only in the flag passed through _setInterval to
        /// JSTimeOut.
        /// </summary>
        public bool SetInterval(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            return _setInterval(cx, obj, argc, argv, ref rval, false);
        }
        public bool SetTimeOut(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            return _setInterval(cx, obj, argc, argv, ref rval, true);
        }
        /// <summary>
        /// The new JSTimeOut first gets its script object, then is registered with the context, and
        /// that object is returned so clearInterval can later identify the timer. Missing values
        /// fall back to an empty expression and 0 milliseconds.
        /// </summary>
        private bool _setInterval(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval, bool seSource)
        {
            // Either two arguments or one object argument is accepted. Example: setTimeOut("f()")
            // with a single string fails here, while setTimeOut({cExpr: "f()", nMilliseconds:
            // 500}) passes.
            if (argc < 2 && !(argc == 1 && JavaScriptEngine.JSVAL_IS_OBJECT(argv[0]))) { return ThrowError(cx, JSErrorEnum.NotEnoughArgumentsError); }
            if (argc > 2) { return ThrowError(cx, JSErrorEnum.TooManyArgumentsError); }

            // Get Optional Paramters 
            Dictionary<string, int> pDictionary = ProcessOptionalParameters(cx, argc, argv,
                new string[] { "cExpr", "nMilliseconds" });

            // Parse User Input
            string expr = GetArg(pDictionary, "cExpr", "", cx);
            int milli = GetArg(pDictionary, "nMilliseconds", 0);

            // Build the timeout object
            JSTimeOut interval = new JSTimeOut(_javascriptContext, expr, milli, seSource);
            IntPtr jsO = interval.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            _javascriptContext.SetInterval(interval);
            rval = JavaScriptEngine.OBJECT_TO_JSVAL(jsO);
            return true;
        }
        /// <summary>
        /// Always raises InvalidPathError, in line with numPlugIns reporting 0 and plugIns
        /// returning an empty array.
        /// </summary>
        public bool GetNthPluginName(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            return ThrowError(cx, JSErrorEnum.InvalidPathError);
        }
        private bool goBack(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            // Any argument is rejected with TooManyArgumentsError before navigation happens;
            // goForward follows the same rule.
            if (argc > 0) { return ThrowError(cx, JSErrorEnum.TooManyArgumentsError); }
            _redline.DockContainer.DocumentManager.PDFNavBar.Backward();
            return true;
        }
        private bool goForward(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            if (argc > 0) { return ThrowError(cx, JSErrorEnum.TooManyArgumentsError); }
            _redline.DockContainer.DocumentManager.PDFNavBar.Forward();
            return true;
        }
        /// <summary>
        /// Opens a URL in a web tab only after two checks: a script without privileges must get an
        /// Allow answer from a warning dialog, and the URL must then parse as an absolute http or
        /// https URI.
        /// </summary>
        private bool launchURL(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
        {
            if (argc < 1) { return ThrowError(cx, JSErrorEnum.NotEnoughArgumentsError); }
            if (argc > 2) { return ThrowError(cx, JSErrorEnum.TooManyArgumentsError); }

            // Get Optional Paramters
            Dictionary<string, int> pDictionary = ProcessOptionalParameters(cx, argc, argv, new string[] { "cURL", "bNewFrame" });

            // Parse User Input
            string url = GetArg(pDictionary, "cURL", "", cx);
            GetArg(pDictionary, "bNewFrame", false);

            // The prompt comes before the scheme check, so the user may be asked about a URL that
            // is refused afterwards.
            if (!_javascriptContext.HasPrivileges()) // ask for permisions
            {
                DialogQuestion _launchURLWarning = new DialogQuestion();
                _launchURLWarning.SetupQuestion(Properties.Resources.LAUNCHURL_WARNING_TITLE(),
                    string.Format(Properties.Resources.LAUNCHURL_WARNING_MSG(), url), DialogQuestion.DialogQuestionEnum.Allow_Block);
                _launchURLWarning.Image = Dialog.DialogBoxImageEnu.Warning;
                // Any result other than OK counts as Block, including closing the dialog.
                if (_launchURLWarning.ShowDialog(_redline) != DialogResult.OK) // allow or block
                {
                    return ThrowError(cx, JSErrorEnum.InvalidPermissionsError);
                }
            }

            // only http and https URLs are allowed
            Uri parsedUrl;
            if (!Uri.TryCreate(url.Trim(), UriKind.Absolute, out parsedUrl) ||
                (parsedUrl.Scheme != Uri.UriSchemeHttp && parsedUrl.Scheme != Uri.UriSchemeHttps))
            {
                return ThrowError(cx, JSErrorEnum.InvalidPermissionsError);
            }
            // AbsoluteUri passes the normalized form of the parsed URI to the tab rather than the
            // raw script string.
            _redline.ActiveViewManager.AddWebTab(parsedUrl.AbsoluteUri, true);
            return true;
        }

        /// <summary>
        /// Menu item that carries a return string next to its label; the one-argument constructor
        /// makes the label its own return value, and GetID exposes the MenuID used as the key in
        /// itemDict.
        /// </summary>
        private class BBMenuItem : MenuItem
        {
            string mRetVal;
            public BBMenuItem(string pText)
                : base(pText)
            {
                mRetVal = pText;
            }
            public BBMenuItem(string pText, string pRetVal)
                : base(pText)
            {
                mRetVal = pRetVal;
            }
            public string RetVal { get { return mRetVal; } }
            public int GetID()
            {
                return this.MenuID;
            }
        }

        /// <summary>
        /// The values run from 0 to 3; each is cast to int when a viewer property is registered and
        /// cast back to ViewerEnum in GetViewer.
        /// </summary>
        private enum ViewerEnum : int
        {
            ViewerType = 0,
            ViewerVariation,
            ViewerVersion,
            ViewerVersionRevu
        }
    }
}
