/*
 * Exposes the script object Dialog with four methods, enable, end, load and store, that script
 * callbacks use to drive an open dialog. It also holds state that the dialog elements share. Each
 * method checks its argument count. enable and load walk a script object's properties into a
 * dictionary keyed by property name and hand it to the root element registered through
 * _SetRootElement. store fills such a dictionary from the root element and copies it onto a new
 * script object, and end passes an optional result name to the root to close the dialog. enable,
 * load and store use _root_element without a null check, so the root must be registered before
 * script calls them. Elements also get their fonts here and register radio buttons by group name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;

using Mirilix.JavaScript;
using Mirilix.JavaScript.Interfaces;

using JSContext = System.IntPtr;
using JSObject = System.IntPtr;
using JSVal = System.IntPtr;
using jsint = System.Int32;
using uintN = System.UInt32;
using jsval = System.IntPtr;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    internal class JSDialog : DradeZa.JavaScript.JSObject
    {
        /// <summary>
        /// Fonts derive from the host's parent window font when that window is a WinForms control,
        /// and otherwise from a fixed 7.8-point regular font. The bold, italic and bold-italic
        /// variants are created once here.
        /// </summary>
        internal JSDialog()
        {
            _root_element = null;
            _radio_elements = new Dictionary<string, List<DialogRadioElement>>();

            Font sysFont;
            if( Redline.Core != null && Redline.Core.ParentWindow is System.Windows.Forms.Control )
            {
                sysFont = ((System.Windows.Forms.Control)Redline.Core.ParentWindow).Font;
            }
            else
            {
                sysFont = new Font( "Microsoft Sans Serif", 7.8F, FontStyle.Regular );
            }
            _bold = new Font( sysFont, FontStyle.Bold );
            _italic = new Font( sysFont, FontStyle.Italic );
            _boldAndItalic = new Font( sysFont, FontStyle.Bold | FontStyle.Italic );
        }

        protected override string ClassName
        {
            get { return "Dialog"; }
        }

        protected override bool BuildMethods()
        {
            BuildMethod(new DradeZa.JavaScript.JSObject.JSNativeOld(_Enable), "enable", 1);
            BuildMethod(new DradeZa.JavaScript.JSObject.JSNativeOld(_End), "end", 0);
            BuildMethod(new DradeZa.JavaScript.JSObject.JSNativeOld(_Load), "load", 1);
            BuildMethod(new DradeZa.JavaScript.JSObject.JSNativeOld(_Store), "store", 0);
            BuildMethodsFinalizer();
            return true;
        }

        #region Private Members
        private DialogRootElement _root_element;
        /// <summary>
        /// Radio buttons listed per group name in registration order; a group's list is created on
        /// its first registration.
        /// </summary>
        private Dictionary<string, List<DialogRadioElement>> _radio_elements;

        private Font _bold;
        private Font _italic;
        private Font _boldAndItalic;

        #endregion

        #region JS Methods

        /// <summary>
        /// Takes one object whose properties each map an element name to a boolean. Too few or too
        /// many arguments raise a script error, while a non-object argument just returns false.
        /// </summary>
        private bool _Enable(JSContext cx, JSObject pMonObject, uintN argc, jsval[] argv, ref jsval rval)
        {
            if (argc < 1)
                return DradeZa.JavaScript.JSObject.ThrowError(cx, DradeZa.JavaScript.JSObject.JSErrorEnum.MISSING_ARGUMENT);

            if (argc > 1)
                return DradeZa.JavaScript.JSObject.ThrowError(cx, DradeZa.JavaScript.JSObject.JSErrorEnum.EXTENDED_ARGUMENT);


            var val = argv[0];

            if (!JavaScriptEngine.JSVAL_IS_OBJECT(val))
                return false;

            Dictionary<string, bool> active_log = new Dictionary<string, bool>();

            var obj = JavaScriptEngine.JSVAL_TO_OBJECT(val);

            IntPtr enum_info = JavaScriptEngine.JS_Enumerate(cx, obj);

            // The enumeration block begins with a 32-bit count, and the ids follow in
            // pointer-sized slots starting at offset IntPtr.Size, so item i is read at (i + 1) *
            // IntPtr.Size.
            int count_items = Marshal.ReadInt32(enum_info);

            for (int i = 0; i < count_items; ++i) {
                IntPtr id = Marshal.ReadIntPtr(enum_info, IntPtr.Size * (i+1));

                // Scratch memory for the converted id, freed in finally on every iteration,
                // including the early return.
                IntPtr id_val = Marshal.AllocHGlobal(IntPtr.Size);
                try
                {
                    if (JavaScriptEngine.JS_IdToValue(cx, id, id_val))
                    {
                        var id_str = JavaScriptEngine.JSVAL_TO_STRING(id_val);
                        var js_str = JavaScriptEngine.JS_GetStringBytes(cx, id_str);

                        IntPtr pvp = IntPtr.Zero;
                        JavaScriptEngine.JS_LookupUCProperty(cx, obj, js_str, ref pvp);
                        // A single non-boolean property ends the whole call with false after the
                        // id array is released, so no enables are applied at all.
                        if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(pvp))
                        {
                            JavaScriptEngine.JS_DestroyIdArray(cx, enum_info);
                            return false;
                        }

                        var pVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(pvp);

                        active_log.Add(js_str, pVal);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(id_val);
                }
            }

            JavaScriptEngine.JS_DestroyIdArray(cx, enum_info);


            return _root_element.ApplyDialogEnables(active_log);
        }

        /// <summary>
        /// Closes the dialog with an optional result name. No argument cancels, a string is passed
        /// through as the name, and a non-string returns false. When no root is registered, it just
        /// returns true.
        /// </summary>
        private bool _End(JSContext cx, JSObject pMonObject, uintN argc, jsval[] argv, ref jsval rval)
        {
            if (argc > 1)
                return DradeZa.JavaScript.JSObject.ThrowError(cx, DradeZa.JavaScript.JSObject.JSErrorEnum.EXTENDED_ARGUMENT);

            string arg = null;
            if (argc == 1)
            {
                var val_pointer = argv[0];

                if (!JavaScriptEngine.JSVAL_IS_STRING(val_pointer))
                    return false;

                var str = JavaScriptEngine.JSVAL_TO_STRING(val_pointer);
                
                arg = JavaScriptEngine.JS_GetStringBytes(cx, str);
            }

            if (_root_element != null)
                _root_element._OnCloseButtonPressed(arg);

            return true;
        }

        private bool _Load(JSContext cx, JSObject pMonObject, uintN argc, jsval[] argv, ref jsval rval)
        {
            if (argc < 1)
                return DradeZa.JavaScript.JSObject.ThrowError(cx, DradeZa.JavaScript.JSObject.JSErrorEnum.MISSING_ARGUMENT);

            if (argc > 1)
                return DradeZa.JavaScript.JSObject.ThrowError(cx, DradeZa.JavaScript.JSObject.JSErrorEnum.EXTENDED_ARGUMENT);

            var val = argv[0];

            // undefined is accepted as a no-op; any other non-object returns false.
            if (JavaScriptEngine.JSVAL_IS_VOID(val))
                return true;

            if (!JavaScriptEngine.JSVAL_IS_OBJECT(val))
                return false;

            // Unlike enable, the values are collected without a type check, and the root element
            // interprets each one by name.
            Dictionary<string, jsval> test = new Dictionary<string, jsval>();

            var obj = JavaScriptEngine.JSVAL_TO_OBJECT(val);

            IntPtr enum_info = JavaScriptEngine.JS_Enumerate(cx, obj);

            int count_items = Marshal.ReadInt32(enum_info);

            for (int i = 0; i < count_items; ++i)
            {
                IntPtr id = Marshal.ReadIntPtr(enum_info, IntPtr.Size * (i + 1));

                IntPtr id_val = Marshal.AllocHGlobal(IntPtr.Size);
                try
                {
                    if (JavaScriptEngine.JS_IdToValue(cx, id, id_val))
                    {
                        var id_str = JavaScriptEngine.JSVAL_TO_STRING(id_val);
                        var js_str = JavaScriptEngine.JS_GetStringBytes(cx, id_str);

                        IntPtr pvp = IntPtr.Zero;
                        JavaScriptEngine.JS_LookupUCProperty(cx, obj, js_str, ref pvp);
                        test.Add(js_str, pvp);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(id_val);
                }
            }

            JavaScriptEngine.JS_DestroyIdArray(cx, enum_info);

            return _root_element.SetFromResults(test);
        }

        /// <summary>
        /// Takes no arguments. It collects each element's value from the root and copies them onto
        /// a new object returned to the script, keyed by name in the same shape that load reads.
        /// </summary>
        private bool _Store(JSContext cx, JSObject pMonObject, uintN argc, jsval[] argv, ref jsval rval)
        {
            if (argc > 0)
                return DradeZa.JavaScript.JSObject.ThrowError(cx, DradeZa.JavaScript.JSObject.JSErrorEnum.EXTENDED_ARGUMENT);

            Dictionary<string, jsval> test = new Dictionary<string, jsval>();
            if (!_root_element.PopulateResults(test))
                return false;

            var content = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

            foreach (var key in test.Keys)
            {
                var value = test[key];
                JavaScriptEngine.JS_SetUCProperty(cx, content, key, value);
            }

            JavaScriptEngine.SetObjectRVal(cx, content, ref rval);
            return true;
        }
        #endregion

        #region Methods

        #region Font Stuff
        /// <summary>
        /// The same Font instances are handed to every caller and stay owned by this object.
        /// </summary>
        internal Font _GetHeaderFont()
        {
            return _bold;
        }

        internal Font _GetItalicFont()
        {
            return _italic;
        }

        internal Font _GetBoldItalicFont()
        {
            return _boldAndItalic;
        }
        #endregion

        #region Element Stateful Elements
        internal void _SetRootElement(DialogRootElement pRoot)
        {
            _root_element = pRoot;
        }

        /// <summary>
        /// Groups are keyed by exact name, and a radio registered twice appears twice in its
        /// group's list.
        /// </summary>
        internal void _RegisterRadioElement(DialogRadioElement pRadio, string pGroupName)
        {
            List<DialogRadioElement> list;
            if (!_radio_elements.TryGetValue(pGroupName, out list))
            {
                list = new List<DialogRadioElement>();
                _radio_elements.Add(pGroupName, list);
            }

            list.Add(pRadio);
        }
        /// <summary>
        /// Returns false when no radio has registered under that name, in which case pRadios is
        /// null.
        /// </summary>
        internal bool _TryFindRadioElements(string pGroupName, out List<DialogRadioElement> pRadios)
        {
            return _radio_elements.TryGetValue(pGroupName, out pRadios);
        }
        #endregion
        #endregion
    }
}
