/*
 * Exposes a scriptable "Dialog" object to the JavaScript engine and hands its calls to a
 * DialogRootElement. Each registered method checks its argument count, turns JavaScript objects
 * into dictionaries of item name to value, and forwards them to the root: enable and load read a
 * passed object, store builds a new object from the root's values, and end closes the dialog. The
 * root must be set through SetRoot before enable, load or store is called, because those three use
 * it without a null check. The class also keeps radio elements grouped by group name and holds
 * bold and italic fonts derived from one base font.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using BB = Mirilix.JavaScript.JavaScriptEngine;
using JSO = Mirilix.JavaScript.JSObject;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    // An internal object to manage dialog invocation and item status
    internal class JSDialog  : JSO
    {
        /// <summary>
        /// Receives every enable, load, store and end call; stays null until SetRoot assigns it.
        /// </summary>
        DialogRootElement m_rtRoot;

        // Some of the dialog elements are children of a radio group. This Dictionary
        // maintains a list of the item addresses for elements within a radio group
        Dictionary<string, List<DialogRadioElement>> m_mapRadio;

        Font m_boldFont;
        Font m_italicFont;
        Font m_boldItalicFont;

        internal JSDialog()
        {
            m_rtRoot = null;

            m_mapRadio = new Dictionary<string, List<DialogRadioElement>>();

            // Fonts
            Font baseFont = null;
            // The base font comes from the parent control of Redline.Core when that exists,
            // otherwise from a fixed fallback, so the three styled fonts always share one family
            // and size.
            if(Redline.Core!=null)
                baseFont = Redline.Core.ParentControl.Font;
            else
                baseFont = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Regular);

            m_boldFont = new Font(baseFont, FontStyle.Bold);
            m_italicFont = new Font(baseFont, FontStyle.Italic);
            m_boldItalicFont = new Font(baseFont, FontStyle.Bold | FontStyle.Italic);
        }

        internal Font BoldFont
        {
            get { return m_boldFont; }
        }

        internal Font ItalicFont
        {
            get { return m_italicFont; }
        }

        internal Font BoldItalicFont
        {
            get { return m_boldItalicFont; }
        }

        internal void SetRoot(DialogRootElement rtRoot)
        {
            m_rtRoot = rtRoot;
        }

        /// <summary>
        /// Creates the group's list the first time a name is seen and then appends to it, so a
        /// later call with the same name adds to the existing list.
        /// </summary>
        internal void AddRadioElement(DialogRadioElement rtRadio, string sGroupName)
        {
            List<DialogRadioElement> children;
            if(!m_mapRadio.TryGetValue(sGroupName, out children))
            {
                children = new List<DialogRadioElement>();
                m_mapRadio.Add(sGroupName, children);
            }
            children.Add(rtRadio);
        }

        /// <summary>
        /// Yields false and a null list when no element was ever registered under that group id.
        /// </summary>
        internal bool TryGetChildren(string sGroupId, out List<DialogRadioElement> children)
        {
            return m_mapRadio.TryGetValue(sGroupId, out children);
        }

        // JSO
        protected override string ClassName { get { return "Dialog"; } }
        // Methods
        protected override bool BuildMethods()
        {

            // The number given here matches the argument count each method checks, except end,
            // which takes either no argument or one.
            BuildMethod(JSEnable, "enable", 1);             // enable( items )
            BuildMethod(JSEnd, "end", 0);                   // EndDialog
            BuildMethod(JSLoad, "load", 1);                 // load( items )
            BuildMethod(JSStore, "store", 0); 				// store( ) -> items

            BuildMethodsFinalizer();
            
            return true;
        }

        // Method implementations
        bool JSEnable(nint ctx, nint obj, uint argc, nint[] argv, ref nint rval)
        {
            // Exactly one argument is accepted, and a missing argument raises a different error
            // from too many.
            if (argc < 1)
            {
                return JSO.ThrowError(ctx, JSO.JSErrorEnum.MissingArgError);
            }
            if (argc > 1)
            {
                return JSO.ThrowError(ctx, JSO.JSErrorEnum.NumberOfArgsError);
            }

            nint itemsval = argv[0];
            // A non-object argument makes the call return false without raising a script error.
            if (!BB.JSVAL_IS_OBJECT(itemsval))
                return false;

            Dictionary<string, bool> items = new Dictionary<string, bool>();

            nint objItems = BB.JSVAL_TO_OBJECT(itemsval);

            nint ida = BB.JS_Enumerate(ctx, objItems);
            // The id array holds its count as an Int32 in the first slot and the ids after it, one
            // pointer-size slot each, hence the offset of i + 1 slots; on a 64-bit process id 0 is
            // read at offset 8 and id 2 at offset 24.
            int numberofids = Marshal.ReadInt32(ida);

            for (int i = 0; i < numberofids; i++)
            {
                nint lpid = IntPtr.Zero;
                nint idi = Marshal.ReadIntPtr(ida, IntPtr.Size * (i + 1));
                // An id that cannot be turned into a value is skipped, so that property is left
                // out of the dictionary.
                if (!BB.JS_IdToValue(ctx, idi, ref lpid))
                    continue;

                nint pj = BB.JSVAL_TO_STRING(lpid);
                string name = BB.JS_GetStringBytes(pj);

                // lpid is reused here to receive the property's value in place of its name.
                BB.JS_LookupUCProperty(ctx, objItems, name, ref lpid);

                // A single non-boolean value makes the whole call return false, and no item is
                // enabled or disabled.
                if (!BB.JSVAL_IS_BOOLEAN(lpid))
                {
                    BB.JS_DestroyIdArray(ctx, ida);
                    return false;
                }

                items.Add(name, BB.JSVAL_TO_BOOLEAN(lpid));
            }

            // The id array is freed on both exits once it has been enumerated: here, and on the
            // early return for a non-boolean value.
            BB.JS_DestroyIdArray(ctx, ida);

            return m_rtRoot.Enable(items);
        }

        bool JSEnd(nint ctx, nint obj, uint argc, nint[] argv, ref nint rval)
        {
            if (argc > 1)
            {
                return JSO.ThrowError(ctx, JSO.JSErrorEnum.NumberOfArgsError);
            }

            string sidx = null;

            // With no argument, sidx stays null and End is called with null; a non-string argument
            // returns false and the dialog is not ended.
            if (argc == 1)
            {
                nint idxval = argv[0];
                if (!BB.JSVAL_IS_STRING(idxval))
                    return false;

                nint pj = BB.JSVAL_TO_STRING(idxval);
                sidx = BB.JS_GetStringBytes(pj);
            }

            // When no root is set, the call does nothing and still reports success.
            if(m_rtRoot!=null)
                m_rtRoot.End(sidx);

            return true;
        }

        bool JSLoad(nint ctx, nint obj, uint argc, nint[] argv, ref nint rval)
        {
            if (argc < 1)
            {
                return JSO.ThrowError(ctx, JSO.JSErrorEnum.MissingArgError);
            }
            if (argc > 1)
            {
                return JSO.ThrowError(ctx, JSO.JSErrorEnum.NumberOfArgsError);
            }

            nint itemsval = argv[0];
            if (!BB.JSVAL_IS_OBJECT(itemsval))
                return false;

            Dictionary<string, nint> items = new Dictionary<string, nint>();

            nint objItems = BB.JSVAL_TO_OBJECT(itemsval);

            nint ida = BB.JS_Enumerate(ctx, objItems);
            int numberofids = Marshal.ReadInt32(ida);

            for (int i = 0; i < numberofids; i++)
            {
                nint lpid = IntPtr.Zero;
                nint idi = Marshal.ReadIntPtr(ida, IntPtr.Size * (i + 1));
                if (!BB.JS_IdToValue(ctx, idi, ref lpid))
                    continue;

                nint pj = BB.JSVAL_TO_STRING(lpid);
                string name = BB.JS_GetStringBytes(pj);

                BB.JS_LookupUCProperty(ctx, objItems, name, ref lpid);
                
                // Unlike enable, values are passed on as raw engine values with no type check, so
                // the root decides how to read each one.
                items.Add(name, lpid);
            }

            BB.JS_DestroyIdArray(ctx, ida);

            return m_rtRoot.Load(items);
        }


        bool JSStore(nint ctx, nint obj, uint argc, nint[] argv, ref nint rval)
        {
            if (argc > 0)
            {
                return JSO.ThrowError(ctx, JSO.JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, nint> items = new Dictionary<string, nint>();
            // The root fills the dictionary; if it reports failure, no JavaScript object is
            // created and rval is left unchanged.
            if (!m_rtRoot.Store(items))
                return false;

            // A new plain object with no class, prototype or parent is built to carry one property
            // per stored item.
            nint objList = BB.JS_NewObject(ctx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

            foreach (string sIndex in items.Keys)
            {
                nint vval = items[sIndex];
                BB.JS_SetUCProperty(ctx, objList, sIndex, ref vval);
            }

            // The script receives the new object only on the success path.
            rval = BB.OBJECT_TO_JSVAL(objList);
            return true;
        }
    }
}
