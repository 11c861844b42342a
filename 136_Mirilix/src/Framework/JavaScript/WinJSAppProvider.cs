extern alias v8;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Mirilix;
using Mirilix.Properties;
using DradeZa.Dependencies;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;
using Mirilix.Framework.Printing;
using DradeZa;
using DradeZa.Util;
using DradeZa.Actions;
using System.Security.Cryptography.X509Certificates;

using Mirilix.JavaScript;
using DradeZa.JavaScript;
using Mirilix.Core.Graphics;
using Mirilix.Framework.JavaScript.ExecDialog;
using Mirilix.Framework.Tabs;
using Mirilix.Utilities;
using BBAnnots = DradeZa.Annotations;
using JSError = v8::Mirilix.JavaScript.JSError;
using JSErrorEnum = v8::Mirilix.JavaScript.JSErrorEnum;

namespace Mirilix.Framework.JavaScript
{
    /// <summary>
    /// Implements the WinForms functions for the WinJSAppProviderBase
    /// </summary>
    public class WinJSAppProvider : WinJSAppProviderBase
    {
        private class BBMenuItem: MenuItem
        {
            private string _RetVal;

            public BBMenuItem(string pText)
                : base(pText)
            {
                _RetVal = pText;
            }

            public BBMenuItem(string pText, string pRetVal)
                : base(pText)
            {
                _RetVal = pRetVal;
            }

            public string RetVal
            {
                get
                {
                    return _RetVal;
                }
            }

            public int GetID()
            {
                return this.MenuID;
            }
        }

        /// <summary>
        /// Get and set whether or now to show the focus rectangle
        /// </summary>
        public override bool DrawFocusRect
        {
            get
            {
                return DrawBuffer.ShowFocusRectangle;
            }
            set
            {
                DrawBuffer.ShowFocusRectangle = value;
                Redline.Core.DoViewRefresh();
            }
        }

        /// <summary>
        /// Gets the version of the running application.
        /// </summary>
        public override string VersionNumber
        {
            get
            {
                return Redline.Core.GetVersionNumberFormatted();
            }
        }

        /// <summary>
        /// Gets the application's default dialog box title
        /// </summary>
        public override string DefaultDialogTitle
        {
            get
            {
                return Redline.Core.Container.Title;
            }
        }

        /// <summary>
        /// Presents a dialog window with the user-defined data as viewable content.
        /// </summary>
        /// <param name="pData">The AlertData which defines the alert window to present.</param>
        public override int PresentAlert(AlertData pData)
        {
            Dialog.DialogBoxImageEnu dialogbox_image;
            switch (pData.ImageType)
            {
                case AlertImageTypeEnum.Error:
                    dialogbox_image = Dialog.DialogBoxImageEnu.Error;
                    break;
                case AlertImageTypeEnum.Warning:
                    dialogbox_image = Dialog.DialogBoxImageEnu.Warning;
                    break;
                case AlertImageTypeEnum.Message:
                    dialogbox_image = Dialog.DialogBoxImageEnu.Message;
                    break;
                case AlertImageTypeEnum.None:
                    dialogbox_image = Dialog.DialogBoxImageEnu.None;
                    break;
                default:
                    dialogbox_image = Dialog.DialogBoxImageEnu.Error;
                    break;
            }

            DialogQuestion.DialogQuestionEnum question_type;
            switch (pData.ButtonType)
            {
                case AlertButtonTypeEnum.OK:
                    question_type = DialogQuestion.DialogQuestionEnum.OK;
                    break;
                case AlertButtonTypeEnum.OK_Cancel:
                    question_type = DialogQuestion.DialogQuestionEnum.OK_Cancel;
                    break;
                case AlertButtonTypeEnum.Yes_No:
                    question_type = DialogQuestion.DialogQuestionEnum.Yes_No;
                    break;
                case AlertButtonTypeEnum.Yes_No_Cancel:
                    question_type = DialogQuestion.DialogQuestionEnum.Yes_No_Cancel;
                    break;
                default:
                    question_type = DialogQuestion.DialogQuestionEnum.OK;
                    break;
            }

            var dlg = new DialogQuestion();
            dlg.SetupQuestion(pData.Title, pData.Message, question_type);
            dlg.Image = dialogbox_image;

            if (pData.ShowCheckBox)
            {
                dlg.CheckBoxVisible = true;
                dlg.CheckBoxMessage = pData.CheckBoxMessage;
                dlg.CheckBoxValue = pData.CheckBoxValue;
            }

            int button_clicked = -1; 
            
            if (!Redline.Core.GetInvoker().InvokeRequired)
            {
                var result = dlg.ShowDialog(Redline.Core.ParentWindow);

                switch (result)
                {
                    case DialogResult.Cancel:
                        button_clicked = 2;
                        break;
                    case DialogResult.No:
                        button_clicked = 3;
                        break;
                    case DialogResult.Yes:
                        button_clicked = 4;
                        break;
                    case DialogResult.OK:
                    default:
                        button_clicked = 1;
                        break;
                }
            }

            if(pData.ShowCheckBox)
            {
                pData.CheckBoxValue = dlg.CheckBoxValue;
            }

            return button_clicked;
        }

#if REPEATED_DECLARATION // repeats ExecDialog of 100_MirilixWindows/src/JavaScript/WinJSAppProvider.cs, the newer ClearScript form over the built engine's ExecDialog(JSApp, ScriptObject, ...), which waits there; this one is the SpiderMonkey form (cx/argv/rval) over this part's SpiderMonkey ExecDialog folder
        /// <summary>
        /// Executes a dialog box as defined by the dialog box object.
        /// </summary>
        public override bool ExecDialog(JSApp pApp, IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 1)
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.JSObject_ParamMissingRequired);
            }
            else if (argc > 3)
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.JSObject_ParamTooMany);
            }

            var optional_params_mut_unsafe = pApp.ProcessOptionalParameters(cx, argc, argv, new string[] { "monitor", "inheritDialog", "parentDoc" });

            IntPtr val_mut_unsafe = IntPtr.Zero;

            if(!optional_params_mut_unsafe.TryGetValue("monitor", out val_mut_unsafe))
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.JSObject_ParamMissingRequired);
            }

            if(!JavaScriptEngine.JSVAL_IS_OBJECT(val_mut_unsafe))
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.JSObject_ParamIncorrectType);
            }

            var monitor_obj_ptr = JavaScriptEngine.JSVAL_TO_OBJECT(val_mut_unsafe);
            val_mut_unsafe = IntPtr.Zero;

            JavaScriptEngine.JS_LookupUCProperty(cx, monitor_obj_ptr, "description", ref val_mut_unsafe);

            if (!JavaScriptEngine.JSVAL_IS_OBJECT(val_mut_unsafe))
            {
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.JSObject_ParamIncorrectType);
            }

            var descript_obj_ptr = JavaScriptEngine.JSVAL_TO_OBJECT(val_mut_unsafe);

            var js_dlg = new JSDialog();

            var js_dlg_ptr = js_dlg.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);

            if (js_dlg_ptr == IntPtr.Zero)
            {
                return false;
            }

            JavaScriptEngine.JS_AddObjectRoot(cx, ref js_dlg_ptr);

            var dlg_root_elem = new DialogRootElement(cx, monitor_obj_ptr, js_dlg);

            js_dlg._SetRootElement(dlg_root_elem);

            if (!dlg_root_elem.Parse(descript_obj_ptr, null))
            {
                JavaScriptEngine.JS_RemoveObjectRoot(cx, ref js_dlg_ptr);
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.JSObject_Failure);
            }

            Control owner = null;

            if (Redline.Core != null && Redline.Core.ParentWindow is Control)
            {
                owner = Redline.Core.ParentWindow as Control;
            }

            string result;
            if(!dlg_root_elem.TryShowDialog(cx, monitor_obj_ptr, owner, out result))
            {
                JavaScriptEngine.JS_RemoveObjectRoot(cx, ref js_dlg_ptr);
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.JSObject_Failure);
            }

            JavaScriptEngine.JS_RemoveObjectRoot(cx, ref js_dlg_ptr);

            JavaScriptEngine.SetStringRVal(cx, result, ref rval);
            return true;
        }
#endif

        /// <summary>
        /// Executes a command defined in the application UI Resources
        /// </summary>
        public override bool ExecuteCommand(AJavaScriptContext pContext, string pCommand)
        {
            switch (pCommand)
            {
                case "SaveAs":
                    if (!pContext.JSDoc.Document.DocSecurityFlags.CanSave)
                    {
                        throw new JSError(JSErrorEnum.NotAllowedError);
                    }

                    Redline.Core.SaveAs();
                    return true;
                default:
                    PDFUtil.Report.MsgSilent("App.ExecMenuItem, unsupported command: " + pCommand);
                    return true;
            }
        }

        /// <summary>
        /// Send an email with or without a dialog box
        /// </summary>
        /// <param name="pUI"> UI display parameter </param>
        public override bool Mail(bool pUI, string pTo, string pCc, string pBcc, string pSubject, string pMsg)
        {
            try
            {
                List<string> to = null;
                if(!String.IsNullOrEmpty(pTo))
                {
                    to = EmailAttachment.NormalizeEmail(pTo);
                }
                List<string> cc = null;
                if(!String.IsNullOrEmpty(pCc))
                {
                    cc = EmailAttachment.NormalizeEmail(pCc);
                }
                List<string> bcc = null;
                if(!String.IsNullOrEmpty(pBcc))
                {
                    bcc = EmailAttachment.NormalizeEmail(pBcc);
                }
                EmailAttachment.Email(Redline.Core.ParentWindow.Handle, to, cc, bcc, pSubject, pMsg, null);
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Opens a PDF document with the given document's file path or uri
        /// </summary>
        public override JSDoc Open(AJavaScriptContext pContext, DradeZa.Document pRelativeDoc, string pPath, bool pHidden, string pDestination)
        {
            try
            {
                if (!Path.IsPathRooted(pPath) && pRelativeDoc != null)
                {
                    pPath = Win32Util.GetFullPath(System.IO.Path.GetDirectoryName(pRelativeDoc.LocalFileName), pPath);
                }
            }
            catch
            {
                throw new JSError(JSErrorEnum.GeneralError);
            }

            Documents.DocumentOpenResultEnu result;

            DradeZa.Document doc = Redline.Core.Documents.Open(pPath, pHidden, out result);
            JSDoc rval = null;

            if (doc != null && result == Documents.DocumentOpenResultEnu.Success)
            {
                doc.LoadJavaScriptContext();
                pContext.PushAddedContext(doc.JavaScriptContext);

                rval = doc.JavaScriptContext.JSDoc;

                if (!pHidden && !String.IsNullOrEmpty(pDestination))
                {
                    var act_doc_context = Redline.Core.ActiveDocumentContext;

                    if (act_doc_context.Document == doc)
                    {
                        var destination = doc.DocCatalog.GetNamedDestination(pDestination);

                        if (destination != null)
                        {
                            Redline.Core.DoDestination(destination, act_doc_context.Scale);
                        }
                    }
                }
            }
            return rval;
        }

        /// <summary>
        /// Display a Pop-up menu
        /// </summary>
        public override string PopUpMenu(object[] args)
        {
            using (ContextMenu ctx_menu = new ContextMenu())
            {
                Dictionary<int, MenuItem> dict = new Dictionary<int, MenuItem>();
                BuildMenu(dict, ctx_menu.Handle, ctx_menu.MenuItems, args);

                int cmd_id = Mirilix.Core.Utilities.Interop.User32.TrackPopupMenu(ctx_menu.Handle, Mirilix.Core.Utilities.Interop.User32.TPM_RETURNCMD,
                    Cursor.Position.X, Cursor.Position.Y, 0, Redline.Core.ParentWindow.Handle, IntPtr.Zero);

                if (cmd_id > 0)
                {
                    var menu_item = dict[cmd_id];
                    return menu_item.Text;
                }
                return null;
            }
        }

        /// <summary>
        /// Service for building the pop up menu.
        /// </summary>
        private void BuildMenu(Dictionary<int, MenuItem> dict, IntPtr hMenu, Menu.MenuItemCollection menuItems, object[] argv)
        {
            for (int i = 0; i < argv.Length; i++)
            {
                var arg = argv[i];
                if (arg is IList<object>)
                {
                    var arg_list = (IList<object>)arg;
                    int array_len = arg_list.Count;

                    if (array_len > 0)
                    {
                        var item_str = arg_list[0].ToString();

                        var new_menu_item = new BBMenuItem(item_str);
                        menuItems.Add(new_menu_item);
                        dict.Add(new_menu_item.GetID(), new_menu_item);

                        object[] args = new object[array_len - 1];
                        for (int c = 1; c < array_len; ++c)
                        {
                            args[c - 1] = arg_list[c];
                        }

                        BuildMenu(dict, new_menu_item.Handle, new_menu_item.MenuItems, args);
                    }
                }
                else
                {
                    var item_str = arg.ToString();

                    var new_menu_item = new BBMenuItem(item_str);
                    menuItems.Add(new_menu_item);
                    dict.Add(new_menu_item.GetID(), new_menu_item);
                }
            }
        }

        /// <summary>
        /// Display a Pop-up menu
        /// </summary>
        public override string PopupMenuEx(object[] argv)
        {
            if (argv.Length == 0)
            {
                throw new JSError(JSErrorEnum.MissingArgError);
            }

            using (ContextMenu ctx_menu = new ContextMenu())
            {
                Dictionary<int, MenuItem> dict = new Dictionary<int, MenuItem>();

                if(!this.BuildMenuEx(dict, ctx_menu.Handle, ctx_menu.MenuItems, argv))
                {
                    throw new JSError(JSErrorEnum.GeneralError);
                }

                int cmd_id = Mirilix.Core.Utilities.Interop.User32.TrackPopupMenu(ctx_menu.Handle, Mirilix.Core.Utilities.Interop.User32.TPM_RETURNCMD,
                    Cursor.Position.X, Cursor.Position.Y, 0, Redline.Core.ParentWindow.Handle, IntPtr.Zero);

                if (cmd_id > 0)
                {
                    var menu_item = dict[cmd_id] as BBMenuItem;
                    return menu_item.RetVal;
                }
                return null;
            }
        }

        /// <summary>
        /// Service for building the pop up menu.
        /// </summary>
        private bool BuildMenuEx(Dictionary<int, MenuItem> dict, IntPtr hMenu, Menu.MenuItemCollection menuItems, object[] argv)
        {
            for (int i = 0; i < argv.Length; i++)
            {
                var arg_obj = argv[i] as IDictionary<string, object>;
                if (arg_obj == null)
                {
                    return false;
                }

                object val;

                /*[cName] A required text string containing the icon name or menu item 
                 * label or label number, depending on the value of cReturn. To group 
                 * items together, make this an array of strings.*/
                if (!arg_obj.TryGetValue("cName", out val))
                {
                    return false;
                }

                if(!(val is string))
                {
                    return false;
                }

                var item_str = (string)val;

                bool check_mark_enabled = false;


                /*[bMarked] A boolean value that sets whether the menu item appears 
                 * with a check mark. To create a nonmarkable menu item, use a keyword 
                 * listed under Drawing letters and symbols using Zapf Dingbats with 
                 * Name*/
                if (arg_obj.TryGetValue("bMarked", out val))
                {
                    if (!(val is bool))
                    {
                        return false;
                    }

                    check_mark_enabled = (bool)val;
                }

                bool enabled = true;


                /*[bEnabled] A boolean value that specifies whether the menu item is enabled and 
                 * can be chosen by the user. If false, the menu item label is 
                 * greyed out.*/
                if (arg_obj.TryGetValue("bEnabled", out val))
                {
                    if (!(val is bool))
                    {
                        return false;
                    }

                    enabled = (bool)val;
                }

                /*[cReturn] The string to be returned from the popupMenu method. Can either 
                 * be a transient String object or a numeral representing the label 
                 * name.*/
                var ret_val = item_str;

                if (arg_obj.TryGetValue("cReturn", out val))
                {
                    if (!(val is string))
                    {
                        return false;
                    }

                    ret_val = (string)val;
                }

                var new_menu_item = new BBMenuItem(item_str, ret_val);
                new_menu_item.Checked = check_mark_enabled;                 
                new_menu_item.Enabled = enabled;                               

                menuItems.Add(new_menu_item);                               
                dict.Add(new_menu_item.GetID(), new_menu_item);             

                /*[oSubMenu] An object from Using an item's oSubMenu to specify submenus 
                 * into a single, multilevel menu.*/
                if(arg_obj.TryGetValue("oSubMenu", out val))
                {
                    if (val == null)
                    {
                        return false;
                    }

                    if (val is IList<object>)
                    {
                        var args = ((IList<object>)val).ToArray();
                        if (!this.BuildMenuEx(dict, hMenu, new_menu_item.MenuItems, args))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if(!this.BuildMenuEx(dict, hMenu, new_menu_item.MenuItems, new object[]{val}))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Presents a dialog window with the user-defined data as viewable content.
        /// </summary>
        public override string PresentResponse(ResponseData pResponse)
        {
            DialogInputBox dlg = new DialogInputBox(pResponse.Title, pResponse.Question, pResponse.Label, pResponse.Password);
            dlg.Image = Dialog.DialogBoxImageEnu.Message;
            dlg.Value = pResponse.Default;

            if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
            {
                return dlg.Value;
            }
            return null;
        }

        /// <summary>
        /// Goes to previous view, like the back arrow button in the view toolbar.
        /// </summary>
        public override void PreviousView()
        {
            Redline.Core.Container.PreviousView();
        }

        /// <summary>
        /// Goes to next view, like the forward arrow button in the view toolbar.
        /// </summary>
        public override void NextView()
        {
            Redline.Core.Container.NextView();
        }

        /// <summary>
        /// Loads the destination URL
        /// </summary>
        public override void LaunchURL(AJavaScriptContext pContext, string pURL)
        {
            if (!pContext.HasPrivileges())
            {
                var dlg = new DialogQuestion();
                dlg.SetupQuestion(Mirilix.Properties.Resources.StrSecurityWarning, String.Format(Mirilix.Properties.Resources.WarnStrLaunchURL, pURL), Framework.Dialogs.DialogQuestion.DialogQuestionEnum.Allow_Block);
                dlg.Image = Dialog.DialogBoxImageEnu.Warning;

                if (dlg.ShowDialog(Redline.Core.ParentWindow) != DialogResult.OK)
                {
                    throw new JSError(JSErrorEnum.NotAllowedError);
                }
            }

            var ux_url = pURL.ToLowerInvariant();
            if (ux_url.StartsWith("file") || ux_url.StartsWith("javascript"))
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            Redline.Core.Container.LaunchURL(pURL, null, false);
        }
    }
}
