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
    public partial class WinJSAppProvider
    {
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
    }
}
