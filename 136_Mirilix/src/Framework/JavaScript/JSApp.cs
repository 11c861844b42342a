/*
 * Implements the application object that scripts see: BuildProperties and BuildMethods register
 * callbacks with the JSObject base, and the script engine later calls them with a context pointer,
 * the target object and value slots for arguments and results. Property getters mostly return
 * fixed values or mirror application preferences. Methods turn script arguments into WinForms
 * dialogs, native popup menus, system sounds, e-mail, document opening, view navigation, timers
 * and URL launches. The stored JavaScriptContext is the shared state that timers, openDoc,
 * execMenuItem and launchURL use to reach the current document, the timer list and the privilege
 * check. Callbacks return true when they finish normally and report problems either through
 * ThrowError with an error code or by returning false directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.JavaScript.ExecDialog;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;
using Mirilix.JavaScript;
using Mirilix.Core.Localization;

namespace Mirilix.Framework.JavaScript
{
    /// <summary>
    /// This class represents the App class for the Acrobat JSE
    /// </summary>
    public class JSApp : JSObject
    {
        /// <summary>
        /// const values for viewer type
        /// </summary>
        enum ViewerEnum : int
        {
            /// <summary>
            /// Each value doubles as the tiny id passed as the last BuildProperty argument, and
            /// GetViewer reads it back from the id slot. The values must stay distinct and fit in
            /// an SByte, because that is how they are cast when registered.
            /// </summary>
            ViewerType = 0,
            ViewerVariation = 1,
            ViewerVersion = 2,
            ViewerVersionRevu = 3,
        }

        /// <summary>
        /// Script context that owns this object; the timer, document, added-context and privilege
        /// calls below all go through it.
        /// </summary>
        private JavaScriptContext pContext;

        /// <summary>
        /// Create a new JSApp object from javascript context
        /// </summary>
        public JSApp(JavaScriptContext pContext)
            : base()
        {
            // Only the context is kept; property and method tables are built later by the
            // overrides the base class calls.
            this.pContext = pContext;
        }

        /// <summary>
        /// Return the class name
        /// </summary>
        protected override String ClassName
        {
            get { return "App"; }
        }

        /// <summary>
        /// Build the object properties
        /// </summary>
        protected override Boolean BuildProperties()
        {
            // The script property dataObjects is backed by the useEDT getter and setter below, so
            // reading it yields the drawing-mode flag rather than a list of objects.
            base.BuildProperty(Temporarily_DISABLED, Temporarily_DISABLED_SetEDT, "dataObjects", PropertyFlagEnum.ReadWrite);
            base.BuildProperty(GetFormsVersion, null, "formsVersion", PropertyFlagEnum.ReadOnly);
            // fullscreen always reads as false; its setter converts the incoming value and then
            // discards it, so assignments from scripts leave the reported value unchanged.
            base.BuildProperty(GetFullscreen, SetFullscreen, "fullscreen", PropertyFlagEnum.ReadOnly);
            base.BuildProperty(GetLanguage, null, "language", PropertyFlagEnum.ReadOnly);
            base.BuildProperty(GetNumPlugIns, null, "numPlugIns", PropertyFlagEnum.ReadOnly);
            // These in-place properties accept writes through SetNothing, which drops the value,
            // while reads keep returning the fixed false or true from the base getters.
            base.BuildProperty(base.GetFalse, base.SetNothing, "openInPlace", PropertyFlagEnum.ReadWrite);
            base.BuildProperty(GetPlatform, null, "platform", PropertyFlagEnum.ReadOnly);
            base.BuildProperty(GetPlugIns, null, "plugIns", PropertyFlagEnum.ReadOnly);
            base.BuildProperty(GetPrinterNames, null, "printerNames", PropertyFlagEnum.ReadOnly);
            base.BuildProperty(GetRuntimeHighlight, SetRuntimeHighlight, "runtimeHighlight", PropertyFlagEnum.ReadWrite);
            base.BuildProperty(GetRuntimeHighlightColor, SetRuntimeHighlightColor, "runtimeHighlightColor", PropertyFlagEnum.ReadWrite);
            base.BuildProperty(base.GetTrue, base.SetNothing, "runtimeOpenInPlace", PropertyFlagEnum.ReadWrite);
            base.BuildProperty(base.GetTrue, base.SetNothing, "runtimeOpenInPlaceTranslucent", PropertyFlagEnum.ReadWrite);
            base.BuildProperty(base.GetTrue, base.SetNothing, "runtimeOpenInPlaceUseOLE", PropertyFlagEnum.ReadWrite);
            // The four viewer properties share one getter, which tells them apart by the trailing
            // SByte tiny id taken from ViewerEnum.
            base.BuildProperty(GetViewer, null, "viewerType", PropertyFlagEnum.ReadOnly, (SByte)ViewerEnum.ViewerType);
            base.BuildProperty(GetViewer, null, "viewerVariation", PropertyFlagEnum.ReadOnly, (SByte)ViewerEnum.ViewerVariation);
            base.BuildProperty(GetViewer, null, "viewerVersion", PropertyFlagEnum.ReadOnly, (SByte)ViewerEnum.ViewerVersion);
            base.BuildProperty(GetViewer, null, "viewerVersionRevu", PropertyFlagEnum.ReadOnly, (SByte)ViewerEnum.ViewerVersionRevu);
            // The finalizer is called after every BuildProperty call, so any new property must be
            // registered above this line.
            base.BuildPropertiesFinalizer();
            return true;
        }

        /// <summary>
        /// CALCULATE callback
        /// </summary>
        private Boolean CALCULATE(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(Documents.CALCULATE);
            return true;
        }

        /// <summary>
        /// CALCULATE set callback
        /// </summary>
        private Boolean SetCALCULATE(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            Documents.CALCULATE = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }

        /// <summary>
        /// Returns whether the EDT drawing mode is used
        /// </summary>
        private Boolean Temporarily_DISABLED(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Reports the global DrawBuffer.useEDT flag as a boolean; it is registered as the
            // getter of dataObjects.
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(DrawBuffer.useEDT);
            return true;
        }

        /// <summary>
        /// Sets whether the EDT drawing mode is used and refreshes the view
        /// </summary>
        private Boolean Temporarily_DISABLED_SetEDT(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Non-boolean assignments are rejected before any state changes, so a bad value never
            // reaches the drawing flag.
            if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
                return ThrowError(cx, JSErrorEnum.js_BadArgumentError);

            // The flag is global to DrawBuffer rather than per document, and the view is refreshed
            // right after so the current page is redrawn in the newly chosen mode.
            DrawBuffer.useEDT = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

            // repaint the current view
            Redline.Core.DoViewRefresh();
            return true;
        }

        /// <summary>
        /// Get forms version
        /// </summary>
        public Boolean GetFormsVersion(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // formsVersion is a fixed integer; nothing in the application is consulted.
            vp = JavaScriptEngine.INT_TO_JSVAL(9);
            return true;
        }

        /// <summary>
        /// Get the Fullscreen property
        /// </summary>
        public Boolean GetFullscreen(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);
            return true;
        }

        /// <summary>
        /// Set the Fullscreem property
        /// </summary>
        public Boolean SetFullscreen(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The value is converted only to read it; nothing is stored, which matches the getter
            // always returning false.
            JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }

        /// <summary>
        /// Call back for the language property
        /// </summary>
        public Boolean GetLanguage(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // A new engine string is created on every read, so scripts always see the same fixed
            // language code.
            IntPtr jsstr = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "ENU");
            vp = JavaScriptEngine.STRING_TO_JSVAL(jsstr);
            return true;
        }

        /// <summary>
        /// Callback for the numPlugIns property
        /// </summary>
        public Boolean GetNumPlugIns(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Zero here is consistent with plugIns returning an empty array.
            vp = JavaScriptEngine.INT_TO_JSVAL(0);
            return true;
        }

        /// <summary>
        /// Callback for the platform property
        /// </summary>
        public Boolean GetPlatform(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr jsstr = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "WIN");
            vp = JavaScriptEngine.STRING_TO_JSVAL(jsstr);
            return true;
        }

        /// <summary>
        /// Callback for the plugins property
        /// </summary>
        public Boolean GetPlugIns(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // A zero-length array with no initial elements, so plugIns.length is always 0.
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            vp = JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);
            return true;
        }

        /// <summary>
        /// Callback for the printerNames property
        /// </summary>
        public Boolean GetPrinterNames(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The installed printers are queried on every read, so the list reflects printers
            // added or removed since the last access.
            PrinterSettings.StringCollection printers = PrinterSettings.InstalledPrinters;
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            // vp already points to the array before it is filled; the elements are added to the
            // same object, so the script sees the full list.
            vp = JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);

            // Array index i matches the collection index, so the order follows InstalledPrinters;
            // with no printers the script gets an empty array.
            for (Int32 i = 0; i < printers.Count; i++)
            {
                IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, printers[i]);
                IntPtr val = JavaScriptEngine.STRING_TO_JSVAL(str);
                JavaScriptEngine.JS_SetElement(cx, arrayObj, i, ref val);
            }

            return true;
        }

        /// <summary>
        /// Returns a boolean representing if runtime highlights should be show or not
        /// </summary>
        public Boolean GetRuntimeHighlight(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Mirrors the FormsHighlight preference directly, so a change made by a script through
            // the setter is visible application-wide.
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(APreferences.Keg.FormsHighlight);
            return true;
        }

        /// <summary>
        /// Set runtimeHighlight
        /// </summary>
        public Boolean SetRuntimeHighlight(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Only true booleans are accepted; numbers or strings that would be truthy still raise
            // a bad-argument error.
            if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            {
                return ThrowError(cx, JSErrorEnum.js_BadArgumentError);
            }
            APreferences.Keg.FormsHighlight = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }

        /// <summary>
        /// Callback for get color
        /// </summary>
        public Boolean GetRuntimeHighlightColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Wraps the current field highlight color as a script color value on every read.
            vp = JSObject.CreateColor(cx, AcroFormField.GetHighlightColor());
            return true;
        }

        /// <summary>
        /// Callback for Set color
        /// </summary>
        public Boolean SetRuntimeHighlightColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            BBColor color = default(BBColor);

            // When TryParseColor fails, the highlight color is left unchanged and the script gets
            // a bad-argument error.
            if (TryParseColor(cx, vp, out color))
            {
                AcroFormField.SetHighlightColor(color);
                return true;
            }

            return ThrowError(cx, JSErrorEnum.js_BadArgumentError);
        }

        /// <summary>
        /// Callback for the javascript viewer property
        /// </summary>
        public Boolean GetViewer(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // For these properties the id slot carries the tiny id given in BuildProperties; for
            // example, viewerVariation arrives as 1 and maps to "Full".
            ViewerEnum e = (ViewerEnum)JavaScriptEngine.JSVAL_TO_INT(id);
            String str = null;

            switch (e)
            {
                case ViewerEnum.ViewerType:
                    str = "Reader";
                    break;
                case ViewerEnum.ViewerVariation:
                    str = "Full";
                    break;
                case ViewerEnum.ViewerVersion:
                    str = "11";
                    break;
                case ViewerEnum.ViewerVersionRevu:
                    // The only viewer value that is not fixed: it comes from the running
                    // application's formatted version number.
                    str = Redline.Core.GetVersionNumberFormatted();
                    break;
            }
            IntPtr jsstr = JavaScriptEngine.JS_NewUCStringCopyZ(cx, str);
            vp = JavaScriptEngine.STRING_TO_JSVAL(jsstr);
            return true;
        }

        /// <summary>
        /// Creates methods for the JSApp object
        /// </summary>
        protected override Boolean BuildMethods()
        {
            // The trailing number is the declared argument count passed to the base for each
            // method. clearTimeOut is bound to ClearInterval too, because both kinds of timer are
            // returned as objects that pContext.ClearInterval accepts.
            base.BuildMethod(Alert, "alert", 1);
            base.BuildMethod(Beep, "beep", 0);
            base.BuildMethod(ClearInterval, "clearInterval", 1);
            base.BuildMethod(ClearInterval, "clearTimeOut", 1);
            // execDialog is bound to the instance method explicitly; it is the one entry that
            // builds a separate JSDialog object.
            base.BuildMethod(this.ExecDialog, "execDialog", 1);
            base.BuildMethod(ExecMenuItem, "execMenuItem", 1);
            base.BuildMethod(GetNthPluginName, "getNthPluginName", 1);
            base.BuildMethod(GetString, "getString", 2);
            base.BuildMethod(GoBack, "goBack", 0);
            base.BuildMethod(GoForward, "goForward", 0);
            base.BuildMethod(LaunchURL, "launchURL", 1);
            base.BuildMethod(mailMsg, "mailMsg", 1);
            base.BuildMethod(openDoc, "openDoc", 1);
            base.BuildMethod(PopUpMenu, "popUpMenu", 0);
            base.BuildMethod(PopupMenuEx, "popupMenuEx", 1);
            base.BuildMethod(Response, "response", 1);
            base.BuildMethod(SetInterval, "setInterval", 2);
            // setInterval and setTimeOut both route to setOrTimeout and differ only in the boolean
            // they pass.
            base.BuildMethod(SetTimeOut, "setTimeOut", 2);
            base.BuildMethodsFinalizer();
            return true;
        }

        /// <summary>
        /// Shows a popup dialog box with an alert
        /// </summary>
        public Boolean Alert(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Arguments may come positionally or as one object of named values; the returned
            // dictionary is probed with TryGetValue, so each name may be absent.
            Dictionary<String, IntPtr> optionals = ProcessOptionalParameters(cx, argc, argv, new String[] {
                                                                             "cMsg", "nIcon", "nType",
                                                                             "cTitle", "oDoc", "oCheckbox" });
            String msg = null;
            IntPtr valPtr;

            if (optionals.TryGetValue("cMsg", out valPtr))
            {
                IntPtr st = JavaScriptEngine.JS_ValueToString(cx, valPtr);
                msg = JavaScriptEngine.JS_GetStringBytes(cx, st);

                // The text is normalised around the two-character pair: if the pair is already
                // present nothing changes; otherwise every lone first character, or else every
                // lone second character, is expanded into the pair. For example "a¨b" becomes
                // "a¶¨b".
                if (!msg.Contains("¶¨"))
                {
                    if (msg.Contains("¶"))
                    {
                        msg = msg.Replace("¶", "¶¨");
                    }
                    else if (msg.Contains("¨"))
                    {
                        msg = msg.Replace("¨", "¶¨");
                    }
                }
            }
            else
            {
                // cMsg is the only required parameter; without it the call fails with a
                // wrong-argument-count error and no dialog is shown.
                return ThrowError(cx, JSErrorEnum.js_WrongArgumentCountError);
            }

            // nIcon and nType are converted without a type check; values outside the documented
            // ranges fall back to the defaults chosen in the switches below.
            Int32 nIcon = 0;
            if (optionals.TryGetValue("nIcon", out valPtr))
                nIcon = JavaScriptEngine.JSVAL_TO_INT(valPtr);

            Int32 nType = 0;
            if (optionals.TryGetValue("nType", out valPtr))
                nType = JavaScriptEngine.JSVAL_TO_INT(valPtr);

            // The title defaults to the main container's title when the script gives none.
            String title = Redline.Core.Container.Title;
            if (optionals.TryGetValue("cTitle", out valPtr))
            {
                IntPtr st = JavaScriptEngine.JS_ValueToString(cx, valPtr);
                title = JavaScriptEngine.JS_GetStringBytes(cx, st);
            }

            String cboxmsg = null;
            Boolean cboxvalue = false;
            IntPtr obj_arg = IntPtr.Zero;
            // The checkbox object is kept in obj_arg so that its final state can be written back
            // onto the same script object after the dialog closes.
            if (optionals.TryGetValue("oCheckbox", out valPtr))
            {
                obj_arg = JavaScriptEngine.JSVAL_TO_OBJECT(valPtr);
                IntPtr strPtr = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, obj_arg, "cMsg", ref strPtr);
                if (!JavaScriptEngine.JSVAL_IS_VOID(strPtr))
                {
                    IntPtr str = JavaScriptEngine.JS_ValueToString(cx, strPtr);
                    cboxmsg = JavaScriptEngine.JS_GetStringBytes(cx, str);
                }
                else
                {
                    // A fixed fallback label is used when the checkbox object has no cMsg
                    // property.
                    cboxmsg = "This message should not be shown to the user";
                }

                IntPtr valuePtr = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, obj_arg, "bInitialValue", ref valuePtr);
                if (!JavaScriptEngine.JSVAL_IS_VOID(valuePtr))
                {
                    cboxvalue = JavaScriptEngine.JSVAL_TO_BOOLEAN(valuePtr);
                }
            }

            // NOTE:
            // nIcon should be one of:
            //	0: Error (default)
            //	1: Warning
            //	2: Info (Question mark)
            //	3: Status (No Icon)
            Dialog.DialogBoxImageEnu icon = Dialog.DialogBoxImageEnu.Error;

            // Any value outside 0 to 3, such as 7, keeps the Error icon set just above.
            switch (nIcon)
            {
                case 0:
                    icon = Dialog.DialogBoxImageEnu.Error;
                    break;
                case 1:
                    icon = Dialog.DialogBoxImageEnu.Warning;
                    break;
                case 2:
                    icon = Dialog.DialogBoxImageEnu.Message;
                    break;
                case 3:
                    icon = Dialog.DialogBoxImageEnu.None;
                    break;
            }

            // NOTE:
           //	nType should be one of:
            //	0: OK (Default)
            //	1: OK, Cancel
            //	2: Yes, No
            //	3: Yes, No, Cancel

            DialogQuestion.DialogQuestionEnum buttons = DialogQuestion.DialogQuestionEnum.OK;
            // Any value outside 0 to 3 keeps the single OK button.
            switch (nType)
            {
                case 0:
                    buttons = DialogQuestion.DialogQuestionEnum.OK;
                    break;
                case 1:
                    buttons = DialogQuestion.DialogQuestionEnum.OK_Cancel;
                    break;
                case 2:
                    buttons = DialogQuestion.DialogQuestionEnum.Yes_No;
                    break;
                case 3:
                    buttons = DialogQuestion.DialogQuestionEnum.Yes_No_Cancel;
                    break;
            }

            DialogQuestion dialog = new DialogQuestion();
            dialog.SetupQuestion(title, msg, buttons);
            dialog.Image = icon;

            // The checkbox is shown only when the script passed an oCheckbox object.
            if (obj_arg != IntPtr.Zero)
            {
                dialog.CheckBoxVisible = true;
                dialog.CheckBoxMessage = cboxmsg;
                dialog.CheckBoxValue = cboxvalue;
            }

            Int32 intVal = -1;
            // The dialog is shown only on the thread that owns the UI; on any other thread nothing
            // is displayed, the result stays -1, and the checkbox write-back reports the initial
            // value.
            if (Redline.Core.GetInvoker().InvokeRequired == false)
            {
                DialogResult result = dialog.ShowDialog(Redline.Core.ParentWindow);

                // Dialog results map to script codes: OK gives 1, Cancel 2, No 3, Yes 4, and any
                // other result counts as OK, giving 1.
                switch (result)
                {
                    case DialogResult.OK:
                        intVal = 1;
                        break;

                    case DialogResult.Cancel:
                        intVal = 2;
                        break;

                    case DialogResult.No:
                        intVal = 3;
                        break;

                    case DialogResult.Yes:
                        intVal = 4;
                        break;
                    default:
                        intVal = 1;
                        break;
                }
            }

            // The user's checkbox choice is stored as bCheckboxChecked on the object the script
            // passed, which is how the script reads it back.
            if (obj_arg != IntPtr.Zero)
            {
                IntPtr boolval = JavaScriptEngine.BOOLEAN_TO_JSVAL(dialog.CheckBoxValue);
                JavaScriptEngine.JS_SetUCProperty(cx, obj_arg, "bCheckboxChecked", boolval);
            }

            rval = JavaScriptEngine.INT_TO_JSVAL(intVal);
            return true;
        }

        /// <summary>
        /// This just plays a system sound
        /// </summary>
        public Boolean Beep(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // With no argument, or with more than one, type 4 is used and the default system beep
            // plays.
            Int32 nType = 4;
            if (argc == 1)
                nType = JavaScriptEngine.JSVAL_TO_INT(argv[0]);

            // Types 0 to 4 map onto the standard Windows system sounds; any other number plays
            // nothing and still succeeds.
            switch (nType)
            {
                case 0:
                    System.Media.SystemSounds.Hand.Play();
                    break;
                case 1:
                    System.Media.SystemSounds.Exclamation.Play();
                    break;
                case 2:
                    System.Media.SystemSounds.Question.Play();
                    break;
                case 3:
                    System.Media.SystemSounds.Asterisk.Play();
                    break;
                case 4:
                    System.Media.SystemSounds.Beep.Play();
                    break;
            }
            return true;
        }

        /// <summary>
        /// Clear an interval (Timer) in the app
        /// </summary>
        public Boolean ClearInterval(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Exactly one argument is required, and it must be an object, namely the one returned
            // by setInterval or setTimeOut.
            if (argc < 1)
                return ThrowError(cx, JSErrorEnum.js_WrongArgumentCountError);

            if (argc > 1)
                return ThrowError(cx, JSErrorEnum.js_TooMuchArgumentsError);

            IntPtr arg = argv[0];

            if (!JavaScriptEngine.JSVAL_IS_OBJECT(arg))
                return ThrowError(cx, JSErrorEnum.js_BadArgumentError);

            IntPtr intervalObj = JavaScriptEngine.JSVAL_TO_OBJECT(arg);

            // The context matches the object against its own registered timers; the method itself
            // keeps no timer state.
            pContext.ClearInterval(intervalObj);

            return true;
        }

        /// <summary>
        /// Launches a dialog
        /// </summary>
        public Boolean ExecDialog(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Between one and three arguments are accepted, but only oDlg is actually read; the
            // others are parsed and ignored.
            if (argc < 1)
                return ThrowError(cx, JSErrorEnum.js_WrongArgumentCountError);

            if (argc > 3)
                return ThrowError(cx, JSErrorEnum.js_TooMuchArgumentsError);

            Dictionary<String, IntPtr> optionals = ProcessOptionalParameters(cx, argc, argv, new String[] {
                                                                             "oDlg", "cNameEvtHdlr", "oExtra" });

            IntPtr val = IntPtr.Zero;

            // oDlg must be an object that has an object-valued oControlBar property; that property
            // describes the dialog layout and is parsed below.
            if (optionals.TryGetValue("oDlg", out val))
            {
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(val))
                    return ThrowError(cx, JSErrorEnum.js_BadArgumentError);

                IntPtr dialogobj = JavaScriptEngine.JSVAL_TO_OBJECT(val);

                val = IntPtr.Zero;

                // val is reset before the lookup so that a missing property cannot leave the
                // earlier oDlg value in the slot.
                JavaScriptEngine.JS_LookupUCProperty(cx, dialogobj, "oControlBar", ref val);

                if (!JavaScriptEngine.JSVAL_IS_OBJECT(val))
                    return ThrowError(cx, JSErrorEnum.js_BadArgumentError);

                IntPtr dialogbarobj = JavaScriptEngine.JSVAL_TO_OBJECT(val);

                JSDialog jsdialog = new JSDialog();

                // A new script object wraps the dialog; if creation fails, false goes back to the
                // engine without a specific error.
                IntPtr dialog = jsdialog.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);

                if (dialog == IntPtr.Zero)
                    return false;

                // The wrapper is locked against garbage collection while the dialog is parsed and
                // shown, and every exit after this point unlocks it.
                JavaScriptEngine.JS_LockGCThing(cx, dialog);

                DialogRootElement root = new DialogRootElement(cx, dialogobj, jsdialog);
                jsdialog._SetRootElement(root);

                // On a parse failure the lock is released before returning false, so a bad layout
                // does not leave a locked object behind.
                if (!root.Parse(dialogbarobj, null))
                {
                    JavaScriptEngine.JS_UnlockGCThing(cx, dialog);
                    return false;
                }


                Control cntrl = null;
                // The parent window is passed only when it really is a WinForms Control; otherwise
                // the dialog is shown without an owner.
                if (Redline.Core != null && Redline.Core.ParentWindow is Control)
                    cntrl = Redline.Core.ParentWindow as Control;

                String clickedButton;
                // TryShowDialog reports which button closed the dialog; that string becomes the
                // script's return value.
                if (!root.TryShowDialog(cx, dialogobj, cntrl, out clickedButton))
                {
                    JavaScriptEngine.JS_UnlockGCThing(cx, dialog);
                    return false;
                }

                JavaScriptEngine.JS_UnlockGCThing(cx, dialog);

                // A new engine string is created from the button identifier, so the script
                // receives an ordinary string.
                IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, clickedButton);
                rval = JavaScriptEngine.STRING_TO_JSVAL(str);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.js_WrongArgumentCountError);
            }
            return true;
        }

        /// <summary>
        /// Saves the file
        /// </summary>
        public Boolean ExecMenuItem(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Any count other than one, including zero, is reported as too many arguments.
            if ((argc != 1))
                return ThrowError(cx, JSErrorEnum.js_TooMuchArgumentsError);

            IntPtr str = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            String strValue = JavaScriptEngine.JS_GetStringBytes(cx, str);

            // Only the "SaveAs" item is acted on; any other menu name is silently accepted and
            // does nothing.
            if (strValue == "SaveAs")
            {
                // The document's security flags are checked first, and a document that forbids
                // saving makes the call fail as cancelled by the user.
                if (!this.pContext.JSDoc.Document.DocSecurityFlags.CanSave)
                {
                    return ThrowError(cx, JSErrorEnum.js_CancelledByUserError);
                }
                Redline.Core.SaveAs();
            }
            return true;
        }

        /// <summary>
        /// Returns the localized string for the given category and key
        /// </summary>
        public Boolean GetString(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Both arguments are read from argv[0] and argv[1] and converted to strings.
            IntPtr cat_str = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            String cat = JavaScriptEngine.JS_GetStringBytes(cx, cat_str);
            IntPtr key_str = JavaScriptEngine.JS_ValueToString(cx, argv[1]);
            String key = JavaScriptEngine.JS_GetStringBytes(cx, key_str);

            String result = "";

            // Only the "src" category has entries; an unknown key inside it returns an empty
            // string without logging.
            switch (cat)
            {
                case "src":
                    switch (key)
                    {
                        case "Doc.respectfullyRefusesToObtainAndScriptCopyright":
                            result = CoreLoc.Translated.JScript_IDS_GREATER_THAN;
                            break;

                        case "Doc.cannotScriptSnark":
                            result = CoreLoc.Translated.JScript_IDS_GT_AND_LT;
                            break;

                        case "Doc.glibGlom":
                            result = CoreLoc.Translated.JScript_IDS_LESS_THAN;
                            break;

                        case "Util.printf.badMonth":
                            result = CoreLoc.Translated.JScript_IDS_INVALID_MONTH;
                            break;

                        case "Util.printf.badDate":
                            result = CoreLoc.Translated.JScript_IDS_INVALID_DATE;
                            break;

                        case "Util.printf.badDate2":
                            result = CoreLoc.Translated.JScript_IDS_INVALID_DATE2;
                            break;

                        case "Util.printf.badVal":
                            result = CoreLoc.Translated.JScript_IDS_INVALID_VALUE;
                            break;

                        case "Util.printd.AM":
                            result = CoreLoc.Regional.JScript_IDS_AM;
                            break;

                        case "Util.printd.PM":
                            result = CoreLoc.Regional.JScript_IDS_PM;
                            break;

                        case "Util.printd.monthInfo":
                            result = CoreLoc.Translated.JScript_IDS_MONTH_INFO;
                            break;

                        case "Alert.OverrideMessage":
                            result = String.Format(CoreLoc.Translated.JScript_IDS_STARTUP_CONSOLE_MSG, Redline.Core.GetVersionNumberFormatted());
                            break;

                    }
                    break;

                // An unknown category is logged silently with its category and key, and the script
                // receives an empty string.
                default:
                    PDFUtil.Report.MsgSilent(String.Concat("cannot find string: ", cat, ":", key));
                    break;
            }

            // The result is always a string, possibly empty, so callers never get undefined back.
            IntPtr jsstr = JavaScriptEngine.JS_NewUCStringCopyZ(cx, result);
            rval = JavaScriptEngine.STRING_TO_JSVAL(jsstr);
            return true;
        }

        /// <summary>
        /// Sends an email to the recipients
        /// </summary>
        private Boolean mailMsg(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Up to six arguments are accepted, positionally or by name.
            if (argc > 6)
                return ThrowError(cx, JSErrorEnum.js_TooMuchArgumentsError);

            Dictionary<string, IntPtr> optionals = ProcessOptionalParameters(cx, argc, argv, new String[] {
                                                                "bUI", "cTo", "cCc",
                                                                "cBcc", "cSubject", "cMsg" });

            IntPtr val;

            if (optionals.TryGetValue("bUI", out val))
                JavaScriptEngine.JSVAL_TO_BOOLEAN(val);

            String cTo = null;
            if (optionals.TryGetValue("cTo", out val))
            {
                cTo = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, val));
            }

            String cCc = null;
            if (optionals.TryGetValue("cCc", out val))
            {
                cCc = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, val));
            }
            String cBcc = null;
            if (optionals.TryGetValue("cBcc", out val))
            {
                cBcc = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, val));
            }
            String cSubject = null;
            if (optionals.TryGetValue("cSubject", out val))
            {
                cSubject = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, val));
            }
            String cMsg = null;
            if (optionals.TryGetValue("cMsg", out val))
            {
                cMsg = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, val));
            }

            // Each address string is normalised into a list only when it is non-empty, so a
            // missing or empty field stays null instead of becoming an empty list.
            try
            {
                List<String> toMail = null;
                if (!String.IsNullOrEmpty(cTo))
                    toMail = EmailAttachment.NormalizeEmail(cTo);

                List<String> ccMail = null;
                if (!String.IsNullOrEmpty(cCc))
                    ccMail = EmailAttachment.NormalizeEmail(cCc);

                List<String> bccMail = null;
                if (!String.IsNullOrEmpty(cBcc))
                    bccMail = EmailAttachment.NormalizeEmail(cBcc);

                // The message is handed to EmailAttachment with the main window as parent and no
                // attachment.
                EmailAttachment.Email(Redline.Core.ParentWindow.Handle, // Parent window handle
                                      toMail,                       // List of addresses
                                      ccMail,                       // List of cc addresses
                                      bccMail,                      // List of bcc addresses
                                      cSubject,                       // Message subject
                                      cMsg,                           // Message body
                                      null);                        // No attachment

                return true;
            }
            catch (Exception ex)
            {
                // Any exception while building or sending is logged, and false goes back to the
                // engine without a specific script error.
                PDFUtil.Report.Err(ex);
                return false;
            }
        }

        /// <summary>
        /// Opens an existing PDF
        /// </summary>
        private Boolean openDoc(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Any count outside 1 to 6 is reported as too many arguments, including the
            // zero-argument case.
            if (argc < 1 || argc > 6)
                return ThrowError(cx, JSErrorEnum.js_TooMuchArgumentsError);

            Dictionary<String, IntPtr> optionals = ProcessOptionalParameters(cx, argc, argv, new String[] {
                                                                            "cPath", "oDoc", "cNewDocPath",
                                                                             "bHidden", "bUseConv", "cDest" });

            IntPtr val;
            // cPath is required; without it the call fails with a wrong-argument-count error
            // before anything is opened.
            if (!optionals.TryGetValue("cPath", out val))
            {
                return ThrowError(cx, JSErrorEnum.js_WrongArgumentCountError);
            }
            String path = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, val));

            Document referenceDoc = null;

            // A given oDoc must be the script document object of one of the open documents; it is
            // found by comparing the wrapper pointers of each document's script context.
            if (optionals.TryGetValue("oDoc", out val))
            {
                IntPtr jsobj = IntPtr.Zero;
                if (!JavaScriptEngine.JS_ValueToObject(cx, JavaScriptEngine.CreateJSValue(val), ref jsobj))
                {
                    return ThrowError(cx, JSErrorEnum.js_BadArgumentError);
                }

                Documents docs = pContext.JSDoc.Document.Documents;
                foreach (Document d in docs)
                {
                    if (d.HasJavaScriptContext && ((JSObject)d.JavaScriptContext.JSDoc).Pointer == jsobj)
                    {
                        referenceDoc = d;
                        break;
                    }
                }

                // A reference document that matches no open document fails with a dedicated error
                // instead of being ignored.
                if (referenceDoc == null)
                    return ThrowError(cx, JSErrorEnum.js_RefDocDoesNotExistError);
            }

            String newDocPath = String.Empty;
            if (optionals.TryGetValue("cNewDocPath", out val))
            {
                newDocPath = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, val));
                // Only an empty cNewDocPath is allowed; the exact text "warning" yields a
                // restricted-security error, and any other text a bad-argument error.
                if (newDocPath != "")
                {
                    if (newDocPath == "warning")
                        return ThrowError(cx, JSErrorEnum.js_RestrictedSecurityError);

                    return ThrowError(cx, JSErrorEnum.js_BadArgumentError);
                }
            }

            Boolean hidden = false;
            if (optionals.TryGetValue("bHidden", out val))
            {
                hidden = JavaScriptEngine.JSVAL_TO_BOOLEAN(val);
            }

            Boolean bUseConv = false;
            if (optionals.TryGetValue("bUseConv", out val))
            {
                bUseConv = JavaScriptEngine.JSVAL_TO_BOOLEAN(val);
            }

            // A true bUseConv is rejected with a restricted-security error; false, or no value at
            // all, lets the open go ahead.
            if (bUseConv)
            {
                return ThrowError(cx, JSErrorEnum.js_RestrictedSecurityError);
            }

            String dest = null;
            if (optionals.TryGetValue("cDest", out val))
            {
                dest = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, val));
            }

            try
            {
                // A relative path is resolved against the folder of the reference document; with
                // no reference document it is passed to Open unchanged. For example, "b.pdf" with
                // a reference file in C:\docs becomes C:\docs\b.pdf.
                if (!Path.IsPathRooted(path) && referenceDoc != null)
                {
                    path = Win32Util.GetFullPath(Path.GetDirectoryName(referenceDoc.LocalFileName), path);

                }
            }
            catch
            {
                return ThrowError(cx, JSErrorEnum.js_NotAnArrayError);
            }

            // rval is cleared first, so a failed open still returns true but yields no document
            // object.
            rval = IntPtr.Zero;

            Documents.DocumentOpenResultEnu result = default(Documents.DocumentOpenResultEnu);

            // Documents.Open reports its outcome through result, and both a non-null document and
            // Success are needed before the new document is used.
            Document doc = Redline.Core.Documents.Open(path, hidden, out result);

            if (doc != null && result == Documents.DocumentOpenResultEnu.Success)
            {
                // The new document's script context is loaded and registered with the calling
                // context before its document object is returned to the script.
                doc.LoadJavaScriptContext();
                pContext.PushAddedContext(doc.JavaScriptContext);

                rval = JavaScriptEngine.OBJECT_TO_JSVAL(((JSObject)doc.JavaScriptContext.JSDoc).Pointer);

                // The named destination is applied only when the document is visible and has
                // become the active document; a name that does not resolve is skipped.
                if (!hidden && !String.IsNullOrEmpty(dest))
                {
                    DocumentContext context = Redline.Core.ActiveDocumentContext;
                    if (context.Document == doc)
                    {
                        Destination destination = doc.DocCatalog.GetNamedDestination(dest);
                        if (destination != null)
                        {
                            Redline.Core.DoDestination(destination, context.Scale);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// PopUpMenu
        /// </summary>
        public Boolean PopUpMenu(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            using ContextMenu cm = new ContextMenu();
            // Maps native menu command ids to items so that the id returned by the popup can be
            // turned back into the chosen item.
            Dictionary<Int32, MenuItem> maps = new Dictionary<Int32, MenuItem>();
            SetupPopupMenu(maps, cm.Handle, cm.MenuItems, cx, argc, argv);
            // With TPM_RETURNCMD the call returns the chosen item's command id, or 0 when the menu
            // is dismissed; it opens at the current cursor position.
            Int32 result = User32.TrackPopupMenu(cm.Handle, User32.TPM_RETURNCMD, Cursor.Position.X, Cursor.Position.Y, 0, Redline.Core.ParentWindow.Handle, IntPtr.Zero);

            if (result > 0)
            {
                // The chosen item's visible text is returned; a dismissed menu gives null.
                MenuItem mit = maps[result];
                String menuVal = mit.Text;
                IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, menuVal);
                rval = JavaScriptEngine.STRING_TO_JSVAL(str);
            }
            else
            {
                rval = JavaScriptEngine.JSVAL_NULL;
            }

            return true;
        }

        /// <summary>
        /// SetupMenu "PopUpMenu"
        /// </summary>
        private void SetupPopupMenu(Dictionary<int, MenuItem> maps, IntPtr parentHandle, Menu.MenuItemCollection menu, IntPtr cx, UInt32 argc, IntPtr[] argv)
        {
            // Plain values become leaf items, while an array becomes an item named by its first
            // element with the remaining elements as its submenu, recursively. For example ("a",
            // ["b", "c", "d"]) yields item a and item b with children c and d.
            for (Int32 i = 0; i < argc; i++)
            {
                IntPtr arg = argv[i];
                if (JavaScriptEngine.JSVAL_IS_OBJECT(arg))
                {
                    IntPtr arrayPtr = IntPtr.Zero;
                    JavaScriptEngine.JS_ValueToObject(cx, JavaScriptEngine.CreateJSValue(arg), ref arrayPtr);
                    UInt32 length = 0;
                    JavaScriptEngine.JS_GetArrayLength(cx, arrayPtr, ref length);
                    // An empty array adds nothing at all, not even a parent item.
                    if (length > 0)
                    {
                        IntPtr firstVal = IntPtr.Zero;
                        JavaScriptEngine.JS_GetElement(cx, arrayPtr, 0, ref firstVal);
                        IntPtr nameStr = JavaScriptEngine.JS_ValueToString(cx, firstVal);
                        String name = JavaScriptEngine.JS_GetStringBytes(cx, nameStr);
                        BBMenuItem mit = new BBMenuItem(name);
                        menu.Add(mit);
                        maps.Add(mit.GetID(), mit);

                        // Elements after the first are copied into a new argument array so that
                        // the same routine can build the submenu.
                        IntPtr[] ptrs = new IntPtr[length - 1];
                        for (Int32 f = 1; f < length; f++)
                        {
                            IntPtr elementVal = IntPtr.Zero;
                            JavaScriptEngine.JS_GetElement(cx, arrayPtr, f, ref elementVal);
                            ptrs[f - 1] = elementVal;
                        }
                        SetupPopupMenu(maps, mit.Handle, mit.MenuItems, cx, length - 1, ptrs);
                    }
                }
                else
                {
                    IntPtr jsStr = JavaScriptEngine.JS_ValueToString(cx, arg);
                    String str = JavaScriptEngine.JS_GetStringBytes(cx, jsStr);
                    BBMenuItem bbm = new BBMenuItem(str);
                    menu.Add(bbm);
                    maps.Add(bbm.GetID(), bbm);
                }
            }
        }

        /// <summary>
        /// PopupMenuEx
        /// </summary>
        public Boolean PopupMenuEx(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // At least one menu description is required.
            if (argc == 0)
                return ThrowError(cx, JSErrorEnum.js_WrongArgumentCountError);

            using ContextMenu cm = new ContextMenu();
            Dictionary<Int32, MenuItem> maps = new Dictionary<Int32, MenuItem>();

            // Any validation failure anywhere in the tree, including a wrong property type, is
            // reported to the script as a not-an-array error.
            if (!SetupPopupMenuEx(maps, cm.Handle, cm.MenuItems, cx, argc, argv))
                return ThrowError(cx, JSErrorEnum.js_NotAnArrayError);

            Int32 result = User32.TrackPopupMenu(cm.Handle, User32.TPM_RETURNCMD, Cursor.Position.X, Cursor.Position.Y, 0, Redline.Core.ParentWindow.Handle, IntPtr.Zero);

            if (result > 0)
            {
                // The id lookup returns the BBMenuItem built below, and its RetVal, the second
                // constructor argument, is what the script receives.
                BBMenuItem mit = maps[result] as BBMenuItem;
                String menuVal = mit.RetVal;
                IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, menuVal);
                rval = JavaScriptEngine.STRING_TO_JSVAL(str);
            }
            else
            {
                rval = JavaScriptEngine.JSVAL_NULL;
            }

            return true;
        }

        /// <summary>
        /// SetupMenu "PopUpMenuEx"
        /// </summary>
        private Boolean SetupPopupMenuEx(Dictionary<int, MenuItem> maps, IntPtr parentHwnd, Menu.MenuItemCollection menu, IntPtr cx, UInt32 argc, IntPtr[] argv)
        {
            for (Int32 i = 0; i < argc; i++)
            {
                IntPtr arg = argv[i];
                // Every entry must be an object with a string cUserValue; the first bad entry ends
                // the build with false, leaving the items added so far in the menu.
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(arg))
                {
                    return false;
                }

                IntPtr obj_arg = JavaScriptEngine.JSVAL_TO_OBJECT(arg);
                IntPtr propVal = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, obj_arg, "cUserValue", ref propVal);
                if (JavaScriptEngine.JSVAL_IS_VOID(propVal))
                {
                    return false;
                }

                if (!JavaScriptEngine.JSVAL_IS_STRING(propVal))
                {
                    return false;
                }

                IntPtr jsStr = JavaScriptEngine.JS_ValueToString(cx, propVal);
                String cUserValue = JavaScriptEngine.JS_GetStringBytes(cx, jsStr);

                // bMarked and bEnabled are optional, but when present they must be real booleans;
                // they default to unchecked and enabled.
                Boolean bMarked = false;
                propVal = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, obj_arg, "bMarked", ref propVal);
                if (!JavaScriptEngine.JSVAL_IS_VOID(propVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(propVal))
                    {
                        return false;
                    }
                    bMarked = JavaScriptEngine.JSVAL_TO_BOOLEAN(propVal);
                }

                Boolean bEnabled = true;
                propVal = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, obj_arg, "bEnabled", ref propVal);
                if (!JavaScriptEngine.JSVAL_IS_VOID(propVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(propVal))
                    {
                        return false;
                    }
                    bEnabled = JavaScriptEngine.JSVAL_TO_BOOLEAN(propVal);
                }

                // cLabel defaults to cUserValue, and when present it must be a string.
                String cLabel = cUserValue;
                propVal = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, obj_arg, "cLabel", ref propVal);
                if (!JavaScriptEngine.JSVAL_IS_VOID(propVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_STRING(propVal))
                    {
                        return false;
                    }

                    IntPtr labelStr = JavaScriptEngine.JS_ValueToString(cx, propVal);
                    cLabel = JavaScriptEngine.JS_GetStringBytes(cx, labelStr);
                }

                // BBMenuItem uses its first argument as the menu text and its second as RetVal, so
                // the item shows cUserValue and returns cLabel.
                BBMenuItem bbmiParent = new BBMenuItem(cUserValue, cLabel);
                bbmiParent.Checked = bMarked;
                bbmiParent.Enabled = bEnabled;
                menu.Add(bbmiParent);
                maps.Add(bbmiParent.GetID(), bbmiParent);

                // Find the sub-menus
                propVal = IntPtr.Zero;
                JavaScriptEngine.JS_LookupUCProperty(cx, obj_arg, "oChildren", ref propVal);
                // oChildren may be an array of entries or a single entry object; either form is
                // built recursively into this item's submenu.
                if (!JavaScriptEngine.JSVAL_IS_VOID(propVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_OBJECT(propVal))
                    {
                        return false;
                    }
                    IntPtr arrayPtr = JavaScriptEngine.JSVAL_TO_OBJECT(propVal);
                    // For an array, every element is fetched first, and any failed fetch or failed
                    // length query fails the whole menu.
                    if (JavaScriptEngine.JS_IsArrayObject(cx, arrayPtr))
                    {
                        UInt32 length = 0;
                        if (JavaScriptEngine.JS_GetArrayLength(cx, arrayPtr, ref length))
                        {
                            IntPtr[] ptrs = new IntPtr[length];
                            for (Int32 f = 0; f < length; f++)
                            {
                                IntPtr elementVal = IntPtr.Zero;
                                if (!JavaScriptEngine.JS_GetElement(cx, arrayPtr, f, ref elementVal))
                                {
                                    return false;
                                }
                                ptrs[f] = elementVal;
                            }

                            if (!SetupPopupMenuEx(maps, parentHwnd, bbmiParent.MenuItems, cx, length, ptrs))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A single child object is wrapped in a one-element argument array so that
                        // the same recursive routine can handle it.
                        IntPtr[] ptrs = new IntPtr[1];
                        ptrs[0] = propVal;
                        if (!SetupPopupMenuEx(maps, parentHwnd, bbmiParent.MenuItems, cx, 1, ptrs))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Ask a simple string value
        /// </summary>
        public Boolean Response(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Arguments may be positional or named; cQuestion is the only required one.
            Dictionary<String, IntPtr> optionals = ProcessOptionalParameters(cx, argc, argv, new String[] {
                                                                             "cQuestion", "cTitle", "cDefault",
                                                                             "bPassword", "cLabel" });
            String question = null;
            IntPtr valPtr;

            if (optionals.TryGetValue("cQuestion", out valPtr))
            {
                IntPtr st = JavaScriptEngine.JS_ValueToString(cx, valPtr);
                question = JavaScriptEngine.JS_GetStringBytes(cx, st);
                // Unlike alert, the replacement here runs unconditionally, so text that already
                // contains the pair gets an extra first character added before each second one.
                question = question.Replace("¨", "¶¨");
            }
            else
                return ThrowError(cx, JSErrorEnum.js_WrongArgumentCountError);

            // The title defaults to the main container's title.
            String title = Redline.Core.Container.Title;
            if (optionals.TryGetValue("cTitle", out valPtr))
            {
                IntPtr st = JavaScriptEngine.JS_ValueToString(cx, valPtr);
                title = JavaScriptEngine.JS_GetStringBytes(cx, st);
            }

            // The default answer starts empty and is placed in the input box before it is shown.
            String def = "";
            if (optionals.TryGetValue("cDefault", out valPtr))
            {
                IntPtr st = JavaScriptEngine.JS_ValueToString(cx, valPtr);
                def = JavaScriptEngine.JS_GetStringBytes(cx, st);
            }
            Boolean passwd = false;
            if (optionals.TryGetValue("bPassword", out valPtr))
            {
                passwd = JavaScriptEngine.JSVAL_TO_BOOLEAN(valPtr);
            }
            String label = "";
            if (optionals.TryGetValue("cLabel", out valPtr))
            {
                IntPtr st = JavaScriptEngine.JS_ValueToString(cx, valPtr);
                label = JavaScriptEngine.JS_GetStringBytes(cx, st);
            }

            DialogInputBox inputBox = new DialogInputBox(title, question, label, passwd);
            inputBox.Image = Dialog.DialogBoxImageEnu.Message;
            inputBox.Value = def;

            // OK returns the edited text as a string; any other close returns null.
            if (inputBox.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
            {
                IntPtr strPtr = JavaScriptEngine.JS_NewUCStringCopyZ(cx, inputBox.Value);
                rval = JavaScriptEngine.STRING_TO_JSVAL(strPtr);
            }
            else
            {
                rval = JavaScriptEngine.JSVAL_NULL;
            }

            return true;
        }


        /// <summary>
        /// popup menu item class for popupMenuEx
        /// </summary>
        private class BBMenuItem : MenuItem
        {
            /// <summary>
            /// The value handed back to scripts by popupMenuEx; with the one-argument constructor
            /// it equals the menu text.
            /// </summary>
            private String retVal;

            public BBMenuItem(String pText)
                : base(pText)
            {
                retVal = pText;
            }

            public BBMenuItem(String pText, String pRetVal)
                : base(pText)
            {
                retVal = pRetVal;
            }

            public String RetVal
            {
                get { return this.retVal; }
            }

            public Int32 GetID()
            {
                // MenuID is the WinForms menu item identifier, which TrackPopupMenu returns as the
                // command id and which keys the maps dictionary.
                return MenuID;
            }
        }


        /// <summary>
        /// SetInterval and SetTimeOut
        /// </summary>
        private Boolean setOrTimeout(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval, Boolean bStart)
        {
            // Exactly two arguments are required: the expression text and the delay in
            // milliseconds.
            if (argc < 2)
                return ThrowError(cx, JSErrorEnum.js_WrongArgumentCountError);

            if (argc > 2)
                return ThrowError(cx, JSErrorEnum.js_TooMuchArgumentsError);

            Dictionary<String, IntPtr> optionals = ProcessOptionalParameters(cx, argc, argv, new String[] {
                                                                             "cExpr", "nMilliSecs" });

            // A missing expression defaults to an empty string and a missing delay to 0.
            String cExpr = GetArg(optionals, "cExpr", "", cx);
            Int32 nMilliSecs = GetArg(optionals, "nMilliSecs", 0);

            // The boolean is passed on to JSTimeOut unchanged; setTimeOut passes true and
            // setInterval false.
            JSTimeOut timeout = new JSTimeOut(pContext, cExpr, nMilliSecs, bStart);
            IntPtr returnObj = ((JSObject)timeout).JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);

            // The timer is registered with the context, and its script wrapper is returned so that
            // clearInterval or clearTimeOut can later cancel it.
            pContext.SetInterval(timeout);
            rval = JavaScriptEngine.OBJECT_TO_JSVAL(returnObj);

            return true;
        }

        /// <summary>
        /// SetInterval
        /// </summary>
        public Boolean SetInterval(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            return setOrTimeout(cx, obj, argc, argv, ref rval, false);
        }

        /// <summary>
        /// SetTimeOut
        /// </summary>
        public Boolean SetTimeOut(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            return setOrTimeout(cx, obj, argc, argv, ref rval, true);
        }

        /// <summary>
        /// Get the Nth plugin's name
        /// </summary>
        public Boolean GetNthPluginName(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Always raises a general error, whatever the arguments, which matches numPlugIns
            // reporting 0.
            return ThrowError(cx, JSErrorEnum.js_GeneralError);
        }


        /// <summary>
        /// Goes back to the previous view
        /// </summary>
        private Boolean GoBack(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Any argument is rejected before navigation.
            if (argc > 0)
                return ThrowError(cx, JSErrorEnum.js_TooMuchArgumentsError);

            Redline.Core.Container.PreviousView();

            return true;
        }

        /// <summary>
        /// Goes forward to the next view
        /// </summary>
        private Boolean GoForward(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Any argument is rejected before navigation.
            if (argc > 0)
                return ThrowError(cx, JSErrorEnum.js_TooMuchArgumentsError);

            Redline.Core.Container.NextView();

            return true;
        }


        /// <summary>
        /// Launches an URL using the default browser
        /// </summary>
        private Boolean LaunchURL(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            // One or two arguments are allowed: the URL and the new-window flag.
            if (argc < 1)
                return ThrowError(cx, JSErrorEnum.js_WrongArgumentCountError);

            if (argc > 2)
                return ThrowError(cx, JSErrorEnum.js_TooMuchArgumentsError);

            Dictionary<string, IntPtr> optionals = ProcessOptionalParameters(cx, argc, argv, new String[] {
                                                                        "cUrl", "bForceNewWindow" });

            String cUrl = GetArg(optionals, "cUrl", "", cx);
            Boolean bForceNewWindow = GetArg(optionals, "bForceNewWindow", false);


            // Without privileges the user must allow the launch in a warning dialog that shows the
            // URL; any answer other than OK cancels the call.
            if (!pContext.HasPrivileges())
            {
                DialogQuestion dialog = new DialogQuestion();
                dialog.SetupQuestion(Resources.StrSecurityWarning, string.Format(Resources.WarnStrLaunchURL, cUrl), DialogQuestion.DialogQuestionEnum.Allow_Block);
                dialog.Image = Dialog.DialogBoxImageEnu.Warning;

                if (dialog.ShowDialog(Redline.Core.ParentWindow) != DialogResult.OK)
                    return ThrowError(cx, JSErrorEnum.js_CancelledByUserError);
            }

            // The check is case-insensitive and prefix-based, so any URL starting with "file",
            // such as "FILE:" or "fileserver", or with "javascript:", is refused even after the
            // user allowed it.
            String urlCheck = cUrl.ToLowerInvariant();

            if (urlCheck.StartsWith("file") ||
                urlCheck.StartsWith("javascript:"))
            {
                return ThrowError(cx, JSErrorEnum.js_CancelledByUserError);
            }

            // Only the URL is passed to the container, and the bForceNewWindow value read above
            // plays no part in the launch.
            Redline.Core.Container.LaunchURL(cUrl, null, false);

            return true;
        }
    }
}
