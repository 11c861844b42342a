/*
 * Exposes one PDF document to the embedded JavaScript engine as the script object named "Doc".
 * BuildProperties and BuildMethods register delegates that the engine calls back with a context,
 * the target object and a jsval passed as Int32. Those handlers read or change the Document
 * through its catalog, form and page collections. Field, icon and print-parameter wrappers are
 * cached in this instance so that later lookups reuse the objects already made. Edits call
 * TransactionSetRebuildDoc, and page-level edits also set RefreshDocument on the JavaScript
 * context.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using JS = DradeZa.JavaScript;

namespace DradeZa.JavaScript
{
    public partial class JSDoc : JSObject
    {
        /// <summary>
        /// Engine context saved at construction; GetField(string) and GetIcon(string) create their
        /// wrappers in this context instead of one passed in by a callback.
        /// </summary>
        IntPtr                              m_jsContext;
        /// <summary>
        /// The document all handlers read and change; it is set only in the constructor.
        /// </summary>
        Document                            m_doc;
        /// <summary>
        /// Holds the metadata wrapper used by the author, title, subject, keywords, creator,
        /// producer and date accessors; it stays null until BuildChildren runs.
        /// </summary>
        JSDocInfo                           m_docInfo;
        /// <summary>
        /// Field wrappers cached by the name passed to GetField, so repeated getField calls for one
        /// name reuse a single wrapper until RemoveField or RemoveAllFields drops it.
        /// </summary>
        Dictionary<string, JSField>         m_docFields;
        /// <summary>
        /// Print-parameter wrappers keyed by the jsval of their script object, so
        /// GetPrintParams(int) can find the managed wrapper from a value that comes back from
        /// script.
        /// </summary>
        Dictionary<int, JSPrintParams>      m_docPrintingParams;
        /// <summary>
        /// Icon wrappers keyed by icon name; GetIcon(string) fills it and AddIcon adds to it under
        /// a new name.
        /// </summary>
        Dictionary<string, JSIcon>          m_iconByName;
        /// <summary>
        /// Icon wrappers keyed by script-object pointer; it is filled only through StoreFieldIcon
        /// and checked first by GetIcon(IntPtr).
        /// </summary>
        Dictionary<IntPtr, JSIcon>          m_iconByPointer;

        /// <summary>
        /// Only stores the context and document and creates the four empty caches; the metadata
        /// wrapper is built later in BuildChildren.
        /// </summary>
        public JSDoc(IntPtr pContext, Document pDoc)
        {
            m_jsContext = pContext;
            m_doc = pDoc;
            m_docFields = new Dictionary<string, JSField>();
            m_docPrintingParams = new Dictionary<int, JSPrintParams>();
            m_iconByName = new Dictionary<string, JSIcon>();
            m_iconByPointer = new Dictionary<IntPtr, JSIcon>();
        }

        public Document Doc
        {
            get { return m_doc; }
        }

        protected override string ClassName
        {
            get { return "Doc"; }
        }

        /// <summary>
        /// Drops the cached wrapper so the next GetField for this name builds a new one from the
        /// form; a name that isn't cached is ignored.
        /// </summary>
        internal void RemoveField(String name)
        {
            m_docFields.Remove(name);
            return;
        }

        /// <summary>
        /// Empties the field cache, so every later GetField call goes back to the form and builds
        /// new wrappers.
        /// </summary>
        internal void RemoveAllFields()
        {
            m_docFields.Clear();
            return;
        }

        /// <summary>
        /// Looks in the cache first and returns the stored wrapper's Pointer. On a miss it asks the
        /// AcroForm for the field, wraps it, creates its script object in the saved context and
        /// caches it. It returns IntPtr.Zero when the form has no such field, and the script-facing
        /// getField turns that into null.
        /// </summary>
        public IntPtr GetField(String pName)
        {
            JSField jfield = null;
            if (m_docFields.TryGetValue(pName, out jfield))
                return jfield.Pointer;

            Forms.AcroFormField field = m_doc.DocCatalog.AcroForm.GetField(pName);
            if (field == null)
                return IntPtr.Zero;

            jfield = new JSField(this, field, pName);
            IntPtr jsfield = jfield.JSNewObject(m_jsContext, IntPtr.Zero, IntPtr.Zero);
            m_docFields.Add(pName, jfield);

            return jsfield;
        }

        /// <summary>
        /// Builds the metadata wrapper and defines it as a child of the script object. Because
        /// m_docInfo is assigned only here, this must run before any file-property getter or setter
        /// is used.
        /// </summary>
        public override void BuildChildren(IntPtr cx, IntPtr obj)
        {
            m_docInfo = new JSDocInfo(m_doc);
            m_docInfo.JSDefineObject(cx, obj, IntPtr.Zero);

            return;
        }

        /// <summary>
        /// Removes the wrapper from both icon maps; a missing key in either map is ignored.
        /// </summary>
        internal void RemoveIcon(IntPtr pointer, string pName)
        {
            m_iconByPointer.Remove(pointer);
            m_iconByName.Remove(pName);
            return;
        }

        /// <summary>
        /// Lookup by name: the cache is checked first, then the catalog's Icons map, which may be
        /// null. A found stream is wrapped, given a script object and cached by name. It returns
        /// IntPtr.Zero when neither map has the name.
        /// </summary>
        public IntPtr GetIcon(String pName)
        {
            JSIcon jsIcon = null;
            if (m_iconByName.TryGetValue(pName, out jsIcon))
                return jsIcon.Pointer;

            // The catalog keeps icons as raw streams by name; only the ones that scripts ask for
            // get wrappers.
            Dictionary<string, Stream> icons = m_doc.DocCatalog.Icons;
            Stream icon;
            if (icons != null && icons.TryGetValue(pName, out icon))
            {
                jsIcon = new JSIcon(this, icon, pName);
                IntPtr jsFieldIcon = jsIcon.JSNewObject(m_jsContext, IntPtr.Zero, IntPtr.Zero);
                m_iconByName.Add(pName, jsIcon);
                return jsFieldIcon;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Maps a script object back to its wrapper. The pointer map is tried first, then a linear
        /// scan of the name map compares each wrapper's Pointer. It returns null when neither has a
        /// match.
        /// </summary>
        public JSIcon GetIcon(IntPtr pPointer)
        {
            JSIcon jsIcon;
            if (m_iconByPointer.TryGetValue(pPointer, out jsIcon))
                return jsIcon;

            // Covers wrappers made by GetIcon(string), which go into the name map only and never
            // into the pointer map.
            foreach(String key in m_iconByName.Keys)
            {
                JSIcon temp = m_iconByName[key];
                if (temp.Pointer == pPointer)
                    return temp;
            }

            return null;
        }

        /// <summary>
        /// Registers or replaces the wrapper for a pointer, so GetIcon(IntPtr) finds it without
        /// scanning the name map.
        /// </summary>
        public void StoreFieldIcon(IntPtr pPointer, JSIcon pIcon)
        {
            m_iconByPointer[pPointer] = pIcon;
            return;
        }

        /// <summary>
        /// Registers each script property with a getter, an optional setter and flags; properties
        /// with a null setter are also marked read-only. BuildPropertiesFinalizer is called after
        /// every property has been registered.
        /// </summary>
        protected override Boolean BuildProperties()
        {
            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetBaseURL),
                               new JavaScriptEngine.JS_PropertyDelegate(SetBaseURL),
                               "baseURL", JSPROP_ENUMERATE);

            // The trailing JSDocInfo.Property value reaches the shared GetJSFileProperty or
            // SetJSFileProperty handler as its id. That lets one pair of handlers serve author,
            // title, subject, keywords, creator, producer and the date properties.
            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetJSFileProperty),
                               new JavaScriptEngine.JS_PropertyDelegate(SetJSFileProperty),
                               "author", JSPROP_ENUMERATE, JSDocInfo.Property.Author);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetCalculate),
                               new JavaScriptEngine.JS_PropertyDelegate(SetCalculate),
                               "calculate", JSPROP_ENUMERATE);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetJSFileProperty),
                               null,
                               "creator", JSPROP_ENUMERATE | JSPROP_READONLY, JSDocInfo.Property.Creator);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetJSFileProperty),
                               null,
                               "creationDate", JSPROP_ENUMERATE | JSPROP_READONLY, JSDocInfo.Property.CreationDate);
                        
            // delay and nocache always read false, and writes to them go to SetNothing.
            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFalse),
                               new JavaScriptEngine.JS_PropertyDelegate(SetNothing),
                               "delay", JSPROP_ENUMERATE);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetDirty),
                               new JavaScriptEngine.JS_PropertyDelegate(SetDirty),
                               "dirty", JSPROP_ENUMERATE);

            // disclosed always reads false; its setter only checks privileges and the value's
            // type.
            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFalse),
                               new JavaScriptEngine.JS_PropertyDelegate(SetDisclosed),
                               "disclosed", JSPROP_ENUMERATE);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFalse),
                               null,
                               "dynamicXFAForm", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetDocID),
                               null,
                               "docID", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetDocumentFileName),
                               null,
                               "documentFileName", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFileSize),
                               null,
                               "filesize", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetExternal),
                               null,
                               "external", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFieldListIcon),
                               null,
                               "icons", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetJSFileProperty),
                               new JavaScriptEngine.JS_PropertyDelegate(SetJSFileProperty),
                               "keywords", JSPROP_ENUMERATE, JSDocInfo.Property.KeyWords);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetJSFileProperty),
                               null,
                               "modDate", JSPROP_ENUMERATE | JSPROP_READONLY, JSDocInfo.Property.CreationDate);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFalse),
                               new JavaScriptEngine.JS_PropertyDelegate(SetNothing),
                               "nocache", JSPROP_ENUMERATE);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetNumFields),
                               null,
                               "numFields", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetNumTemplates),
                               null,
                               "numTemplates", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetNumPages),
                               null,
                               "numPages", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetDocPath),
                               null,
                               "path", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetTrue),
                               null,
                               "permStatusReady", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetJSFileProperty),
                               null,
                               "producer", JSPROP_ENUMERATE | JSPROP_READONLY, JSDocInfo.Property.Producer);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetRequiresFullSave),
                               null,
                               "requiresFullSave", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetSecurityHandler),
                               null,
                               "securityHandler", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetJSFileProperty),
                               new JavaScriptEngine.JS_PropertyDelegate(SetJSFileProperty),
                               "subject", JSPROP_ENUMERATE, JSDocInfo.Property.Subject);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetNamedTemplates),
                                null,
                               "templates", JSPROP_ENUMERATE | JSPROP_READONLY);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetJSFileProperty),
                               new JavaScriptEngine.JS_PropertyDelegate(SetJSFileProperty),
                               "title", JSPROP_ENUMERATE, JSDocInfo.Property.Title);

            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetURL),
                               null,
                               "URL", JSPROP_ENUMERATE | JSPROP_READONLY);

            // Runs after the last BuildProperty call so that it sees the complete list.
            base.BuildPropertiesFinalizer();

            return true;
        }

        /// <summary>
        /// Copies the catalog's BaseURI into a new engine string and returns it as a string jsval.
        /// </summary>
        private Boolean GetBaseURL(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            String strBaseURL = m_doc.DocCatalog.BaseURI;

            IntPtr jsStr = JavaScriptEngine.JS_NewStringCopyZ(cx, strBaseURL);
            rval = JavaScriptEngine.STRING_TO_JSVAL(jsStr);

            return true;
        }


        /// <summary>
        /// Requires edit permission. Any value is turned into a string by JS_ValueToString, so
        /// assigning a number stores its text form. The document is then marked for rebuild.
        /// </summary>
        private Boolean SetBaseURL(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            if (m_doc.DocSecurityFlags.CanEdit == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);

            IntPtr js_str = JavaScriptEngine.JS_ValueToString(cx, rval);
            String strJSVal = JavaScriptEngine.JS_GetStringBytes(js_str);

            m_doc.DocCatalog.BaseURI = strJSVal;
            m_doc.TransactionSetRebuildDoc();

            return true;
        }

        /// <summary>
        /// Returns the document's Calculate flag as a boolean jsval.
        /// </summary>
        private Boolean GetCalculate(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_doc.Calculate);
            return true;
        }

        private Boolean SetCalculate(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            // Writes to the document only when the value differs, so assigning the current value
            // leaves the document untouched.
            Boolean bCalculate = JavaScriptEngine.JSVAL_TO_BOOLEAN(rval);
            if (bCalculate != m_doc.Calculate)
                m_doc.Calculate = bCalculate;
            return true;
        }

        /// <summary>
        /// Turns the id registered with the property into a property name, then lets the metadata
        /// wrapper fill rval; that wrapper's result is passed back to the engine.
        /// </summary>
        private Boolean GetJSFileProperty(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            String prop = GetJSDocInfoProperty(id);
            return (m_docInfo.GetFileProperty(cx, prop, ref rval));
        }

        /// <summary>
        /// Same id-to-name mapping as the getter, but edit permission is checked first; with it
        /// denied, no metadata changes.
        /// </summary>
        private Boolean SetJSFileProperty(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            if (m_doc.DocSecurityFlags.CanEdit == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);

            String prop = GetJSDocInfoProperty(id);
            return (m_docInfo.SetFileProperty(cx, prop, ref rval));
        }

        /// <summary>
        /// Reports the document's IsDirty flag as a boolean jsval.
        /// </summary>
        private Boolean GetDirty(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            bool bDirty = m_doc.IsDirty;
            rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(bDirty);

            return true;
        }

        /// <summary>
        /// The value is read as a boolean with no type check, and scripts can set or clear the
        /// dirty state freely.
        /// </summary>
        private Boolean SetDirty(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            m_doc.IsDirty = JavaScriptEngine.JSVAL_TO_BOOLEAN(rval);

            return true;
        }

        /// <summary>
        /// HasPrivileges(true) is checked before the type, so an unprivileged script gets
        /// NotAllowedError even for a bad value. A non-boolean value then gets TypeError.
        /// </summary>
        private Boolean SetDisclosed(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            if (!m_doc.JavaScriptContext.HasPrivileges(true))
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            if (JavaScriptEngine.JSVAL_IS_BOOLEAN(rval) == false)
                return ThrowError(cx, JSErrorEnum.TypeError);

            bool bDisclosed = JavaScriptEngine.JSVAL_TO_BOOLEAN(rval);

            return true;
        }

        /// <summary>
        /// Returns a two-element string array built from the first two entries of the document ID.
        /// With no ID or fewer than two entries, it returns true without touching rval.
        /// </summary>
        private Boolean GetDocID(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            Crypt.ID docID = m_doc.ID;
            if (docID == null || docID.Count < 2)
                return true;

            // The array is stored in rval before its elements are set, so both strings go into the
            // object that is returned.
            IntPtr array = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            rval = JavaScriptEngine.OBJECT_TO_JSVAL(array);

            Forms.CosString idOrig = docID[0] as Forms.CosString;
            IntPtr temp = JavaScriptEngine.JS_NewStringCopyZ(cx, idOrig.Value);
			int jsTemp = JavaScriptEngine.STRING_TO_JSVAL(temp);
            JavaScriptEngine.JS_SetElement(cx, array, 0, ref jsTemp);

            Forms.CosString idVer = docID[1] as Forms.CosString;
            temp = JavaScriptEngine.JS_NewStringCopyZ(cx, idVer.Value);
			jsTemp = JavaScriptEngine.STRING_TO_JSVAL(temp);
            JavaScriptEngine.JS_SetElement(cx, array, 1, ref jsTemp);

            return true;
        }

        /// <summary>
        /// Only the file-name part of FileName is returned; Path.GetFileName drops any directory.
        /// </summary>
        private Boolean GetDocumentFileName(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            IntPtr jsFileName = JavaScriptEngine.JS_NewStringCopyZ(cx, Path.GetFileName(m_doc.FileName));
            rval = JavaScriptEngine.STRING_TO_JSVAL(jsFileName);
            return true;
        }

        /// <summary>
        /// The size is read from disk only when FullFileName has a directory part; a bare name
        /// gives 0.
        /// </summary>
        private Boolean GetFileSize(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            Int32 filesize = 0;

            String strDir = Path.GetDirectoryName(m_doc.FullFileName);
            if (strDir != null && strDir.Length > 0)
            {
                FileInfo fi = new FileInfo(m_doc.FullFileName);
                filesize = (Int32)fi.Length;
            }

            rval = JavaScriptEngine.INT_TO_JSVAL(filesize);

            return true;
        }

        private Boolean GetExternal(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);

            return true;
        }

        /// <summary>
        /// Returns an array of icon wrappers with names in sorted order, or the null value 0 when
        /// the catalog has no icons. Each element comes from GetIcon(string), so this property and
        /// getIcon share the same cached wrappers.
        /// </summary>
        private Boolean GetFieldListIcon(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            Dictionary<string, Stream> icons = m_doc.DocCatalog.Icons;

            // Return NULL if there are no names
            if (icons == null || icons.Count == 0)
            {
                rval = 0;
                return true;
            }

            // Sorting the copied keys gives a stable order; for example names "b", "a" come back
            // as [icon a, icon b].
            List<String> iconNames = new List<string>(icons.Keys);
            iconNames.Sort();

            IntPtr iconArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            rval = JavaScriptEngine.OBJECT_TO_JSVAL(iconArray);

            for (int i = 0; i < iconNames.Count; i++)
            {
                IntPtr iconPointer = this.GetIcon(iconNames[i]);
                int val = JavaScriptEngine.OBJECT_TO_JSVAL(iconPointer);
                JavaScriptEngine.JS_SetElement(cx, iconArray, i, ref val);
            }

            return true;
        }

        /// <summary>
        /// Counts terminal fields, or gives 0 when the document has no AcroForm.
        /// </summary>
        private Boolean GetNumFields(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            int sz = m_doc.DocCatalog.AcroForm != null ? m_doc.DocCatalog.AcroForm.CountTerminal : 0;
            rval = JavaScriptEngine.INT_TO_JSVAL(sz);

            return true;
        }

        /// <summary>
        /// Returns the catalog's page-template count as an int jsval.
        /// </summary>
        private Boolean GetNumTemplates(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            int nNumPages = m_doc.DocCatalog.GetPageTemplateCount();
            rval = JavaScriptEngine.INT_TO_JSVAL(nNumPages);

            return true;
        }

        /// <summary>
        /// Builds an array with one template wrapper for each index from 0 to GetPageTemplateCount
        /// minus 1. Each wrapper is created by index and stored at that index.
        /// </summary>
        private Boolean GetNamedTemplates(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            IntPtr arr = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            rval = JavaScriptEngine.OBJECT_TO_JSVAL(arr);

            int count = m_doc.DocCatalog.GetPageTemplateCount();
            for (int i = 0; i < count; i++)
            {
                Int32 val = 0;
                JSTemplate template = new JSTemplate(this, i);
                IntPtr jsTemplate = template.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
                // If a template object can't be created, the method returns at once, and the array
                // already placed in rval keeps only the elements set so far.
                if (jsTemplate == IntPtr.Zero)
                {
                    val = 0;
                    return true;
                }

                val = JavaScriptEngine.OBJECT_TO_JSVAL(jsTemplate);

                JavaScriptEngine.JS_SetElement(cx, arr, i, ref val);
            }

            return true;
        }
        /// <summary>
        /// Returns the number of pages in the catalog as an int jsval.
        /// </summary>
        private Boolean GetNumPages(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            int nNumPages = m_doc.DocCatalog.Pages.Count;
            rval = JavaScriptEngine.INT_TO_JSVAL(nNumPages);

            return true;
        }

        /// <summary>
        /// Turns the Windows path into a slash path in the form scripts expect. The drive colon is
        /// dropped and a leading slash is added.
        /// </summary>
        private Boolean GetDocPath(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            String path = m_doc.FullFileName;
            path = path.Replace('\\', (char)'/');
            // Example: C:\Docs\a.pdf becomes C:/Docs/a.pdf on the line above, and then
            // /C/Docs/a.pdf here. A path with no colon keeps only the slash change.
            if (path.IndexOf(':') > -1)
                path = "/" + path.Replace(":", "");

            IntPtr jsPath = JavaScriptEngine.JS_NewStringCopyZ(cx, path);
            rval = JavaScriptEngine.STRING_TO_JSVAL(jsPath);

            return true;
        }

        /// <summary>
        /// True when the document is new or temporary; the non-short-circuit | evaluates both
        /// flags.
        /// </summary>
        private Boolean GetRequiresFullSave(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            bool b = m_doc.IsNew | m_doc.IsTemp;
            rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(b);

            return true;
        }

        private Boolean GetSecurityHandler(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            // If the document is encrypted return "Standard"
            if (m_doc.SecurityEnabled)
            {
                // Mirilix only supports the "Standard" security handler
                IntPtr security = JavaScriptEngine.JS_NewStringCopyZ(cx, "Standard");
                rval = JavaScriptEngine.STRING_TO_JSVAL(security);
            }
            else //No encryption, return null as per the Acrobat JS Reference
                rval = 0;

            return true;
        }

        /// <summary>
        /// Builds a file URL from FullFileName, with backslashes turned into slashes and characters
        /// escaped by Uri.EscapeUriString.
        /// </summary>
        private Boolean GetURL(IntPtr cx, IntPtr obj, Int32 id, ref Int32 rval)
        {
            String path = m_doc.FullFileName;
            path = path.Replace('\\', (char)'/');
            if (path.IndexOf(':') > -1)
                path = "file:///" + Uri.EscapeUriString(path).Replace(':', '|');
            else
                path = "file:///" + Uri.EscapeUriString(path);

            IntPtr jsPath = JavaScriptEngine.JS_NewStringCopyZ(cx, path);
            rval = JavaScriptEngine.STRING_TO_JSVAL(jsPath);

            return true;
        }

        /// <summary>
        /// The number given with each method is the arity declared to the engine; handlers still
        /// check argc themselves and accept fewer or more where their parameters allow.
        /// </summary>
        protected override Boolean BuildMethods()
        {
            BuildMethod(new JavaScriptEngine.JSNative(AddIcon), "addIcon", 2);
            BuildMethod(new JavaScriptEngine.JSNative(CalculateNow), "calculateNow", 0);
            BuildMethod(new JavaScriptEngine.JSNative(GetField), "getField", 1);
            BuildMethod(new JavaScriptEngine.JSNative(GetIcon), "getIcon", 1);
            BuildMethod(new JavaScriptEngine.JSNative(GetNthFieldName), "getNthFieldName", 1);
            BuildMethod(new JavaScriptEngine.JSNative(GetNthTemplate), "getNthTemplate", 1);
            BuildMethod(new JavaScriptEngine.JSNative(GetPageBox), "getPageBox", 0);
            BuildMethod(new JavaScriptEngine.JSNative(GetPageLabel), "getPageLabel", 0);
            BuildMethod(new JavaScriptEngine.JSNative(GetPageRotation), "getPageRotation", 0);
            BuildMethod(new JavaScriptEngine.JSNative(GetTemplate), "getTemplate", 1);
            BuildMethod(new JavaScriptEngine.JSNative(GotoNamedDest), "gotoNamedDest", 1);
            BuildMethod(new JavaScriptEngine.JSNative(ImportIcon), "importIcon", 1);
            BuildMethod(new JavaScriptEngine.JSNative(ResetForm), "resetForm", 0);
            BuildMethod(new JavaScriptEngine.JSNative(GetPrintParams), "getPrintParams", 0);
            BuildMethod(new JavaScriptEngine.JSNative(MovePage), "movePage", 0);
            BuildMethod(new JavaScriptEngine.JSNative(NewPage), "newPage", 0);
            BuildMethod(new JavaScriptEngine.JSNative(RemoveIcon), "removeIcon", 1);
            BuildMethod(new JavaScriptEngine.JSNative(SetPageBoxes), "setPageBoxes", 0);
            BuildMethod(new JavaScriptEngine.JSNative(SetPageLabels), "setPageLabels", 0);
            BuildMethod(new JavaScriptEngine.JSNative(SetPageRotation), "setPageRotation", 0);
            BuildMethod(new JavaScriptEngine.JSNative(SpawnPageFromTemplate), "spawnPageFromTemplate", 1);
            BuildMethod(new JavaScriptEngine.JSNative(SubmitForm), "submitForm", 0);
            BuildMethod(new JavaScriptEngine.JSNative(SyncAnnotScan), "syncAnnotScan", 0);

            // Runs after the last BuildMethod call so that every method above is included.
            base.BuildMethodsFinalizer();

            return true;
        }

        /// <summary>
        /// Files an existing icon object under a new name. Both cName and icon are required, must
        /// be a string and an object, and the object must map back to a wrapper through
        /// GetIcon(IntPtr).
        /// </summary>
        private Boolean AddIcon(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            // Make sure the document can be edited
            if (m_doc.DocSecurityFlags.CanEdit == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);

            // ProcessOptionalParameters collects the arguments into a map keyed by the names
            // listed; handlers then look each name up.
            var options = ProcessOptionalParameters(cx, argc, argv, new String[] { "cName", "icon" });

            // Check for cName
            String strName = null;
            if (options.ContainsKey("cName"))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(options["cName"]) == false)
                    return ThrowError(cx, JSErrorEnum.TypeError);

                IntPtr js_str = JavaScriptEngine.JS_ValueToString(cx, options["cName"]);
                strName = JavaScriptEngine.JS_GetStringBytes(js_str);
            }
            else
                return ThrowError(cx, JSErrorEnum.MissingArgError);

            // Check for icon
            JSIcon jsIcon = null;
            if (options.ContainsKey("icon"))
            {
                if (JavaScriptEngine.JSVAL_IS_OBJECT(options["icon"]) == false)
                    return ThrowError(cx, JSErrorEnum.TypeError);

                IntPtr icon = JavaScriptEngine.JSVAL_TO_OBJECT(options["icon"]);

                // This will typically be entered as a second step after buliding the document.  Retrieve
                // the icon from the document itslef but don't remove it when exiting.
                jsIcon = GetIcon(icon);
                if (jsIcon == null)
                    return ThrowError(cx, JSErrorEnum.GeneralError);
            }
            else
                return ThrowError(cx, JSErrorEnum.MissingArgError);

            // The icon's stream and the new name go to the catalog's RemoveIcon, and the document
            // is marked for rebuild.
            m_doc.DocCatalog.RemoveIcon(jsIcon.Stream, strName);
            jsIcon.Key = strName;
            // The same wrapper is renamed and stored under the new name, so a later getIcon with
            // that name returns this object and not a new one.
            m_iconByName[strName] = jsIcon;
            m_doc.TransactionSetRebuildDoc();

            return true;
        }

        /// <summary>
        /// Takes no arguments. It asks the AcroForm to run its calculations with a null argument,
        /// and does nothing when the document has no form.
        /// </summary>
        private Boolean CalculateNow(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc != 0)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            Forms.AcroForm form = m_doc.DocCatalog.AcroForm;
            if(form != null)
                form.Calculate(null);

            return true;
        }

        /// <summary>
        /// Script entry for getField. Exactly one argument is required; it is turned into a string,
        /// so getField(5) looks for a field named "5".
        /// </summary>
        private Boolean GetField(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc != 1)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            IntPtr js_fieldName = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            String strFieldName = JavaScriptEngine.JS_GetStringBytes(js_fieldName);

            IntPtr jsField = this.GetField(strFieldName);
            // An unknown field gives the null value 0 instead of an error.
            if (jsField == IntPtr.Zero)
            {
                rval = 0;
                return true;
            }

            rval = JavaScriptEngine.OBJECT_TO_JSVAL(jsField);

            return true;
        }

        /// <summary>
        /// Script entry for getIcon. The single argument is stringified and resolved through the
        /// name cache, then the catalog; an unknown name gives the null value 0.
        /// </summary>
        private Boolean GetIcon(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc != 1)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            IntPtr js_iconName = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            String strIconName = JavaScriptEngine.JS_GetStringBytes(js_iconName);

            IntPtr jsIcon = this.GetIcon(strIconName);
            if (jsIcon == IntPtr.Zero)
            {
                rval = 0;
                return true;
            }

            rval = JavaScriptEngine.OBJECT_TO_JSVAL(jsIcon);
            return true;
        }

        /// <summary>
        /// Returns the chosen box of one page as a script rectangle array in user space. cBox
        /// defaults to Crop and nPage defaults to 0.
        /// </summary>
        private Boolean GetPageBox(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc > 2)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            var options = ProcessOptionalParameters(cx, argc, argv, new String[] { "cBox", "nPage" });

            // Both defaults apply when the argument is absent, so getPageBox() reports page 0's
            // crop box.
            Int32 nPage = 0;
            String strBox = "Crop";
            int val;
            if (options.TryGetValue("cBox", out val))
            {
                IntPtr js_boxType = JavaScriptEngine.JS_ValueToString(cx, val);
                strBox = JavaScriptEngine.JS_GetStringBytes(js_boxType);
            }
            if (options.TryGetValue("nPage", out val))
                nPage = JavaScriptEngine.JSVAL_TO_INT(val);

            // Verify page number
            if (nPage >= 0 && nPage < m_doc.DocCatalog.Pages.Count)
            {
                // The page index is checked before the box name, so a bad page throws RangeError
                // even when the name is also bad.
                Page page = m_doc.DocCatalog.Pages[nPage];
                RectangleF pageBox = RectangleF.Empty;
                switch (strBox)
                {
                    case "Art":
                        pageBox = page.ArtBox;
                        break;
                    case "Bleed":
                        pageBox = page.BleedBox;
                        break;
                    // BBox is answered with the crop box, the same as Crop.
                    case "BBox":
                        pageBox = page.CropBox;
                        break;
                    case "Crop":
                        pageBox = page.CropBox;
                        break;
                    case "Media":
                        pageBox = page.MediaBox;
                        break;
                    case "Trim":
                        pageBox = page.TrimBox;
                        break;
                    default:
                        // Acrobat throws an exception for an invalid box type
                        return (ThrowError(cx, JSErrorEnum.RangeError));
                }

                // The stored box is converted to user space for this page, then turned into a
                // script array.
                pageBox = ConvertToUserSpaceRect(page, pageBox);
                rval = RectangleToJSArray(cx, pageBox);

                return true;
            }

            // Invalid nPage
            return (ThrowError(cx, JSErrorEnum.RangeError));
        }

        /// <summary>
        /// Returns the label of page nPage (default 0) as a string. An index outside 0 to page
        /// count minus 1 throws RangeError.
        /// </summary>
        private Boolean GetPageLabel(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc > 1)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            var options = ProcessOptionalParameters(cx, argc, argv, new String[] { "nPage" });

            Int32 nPage = 0;
            int val;
            if (options.TryGetValue("nPage", out val))
                nPage = JavaScriptEngine.JSVAL_TO_INT(val);

            if (nPage >= 0 && nPage < m_doc.DocCatalog.Pages.Count)
            {
                // PageLabel is called with true; the string it returns is passed to the script
                // unchanged.
                String label = m_doc.DocCatalog.Pages[nPage].PageLabel(true);
                IntPtr jsLabel = JavaScriptEngine.JS_NewStringCopyZ(cx, label);
                rval = JavaScriptEngine.STRING_TO_JSVAL(jsLabel);
                return true;
            }

            // Invalid nPage
            return (ThrowError(cx, JSErrorEnum.RangeError));
        }

        /// <summary>
        /// Returns the Rotate value of page nPage (default 0). An index outside the page range
        /// throws RangeError.
        /// </summary>
        private Boolean GetPageRotation(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc > 1)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            var options = ProcessOptionalParameters(cx, argc, argv, new String[] { "nPage" });

            Int32 nPage = 0;
            int val;
            if (options.TryGetValue("nPage", out val))
                nPage = JavaScriptEngine.JSVAL_TO_INT(val);

            if (nPage >= 0 && nPage < m_doc.DocCatalog.Pages.Count)
            {
                rval = JavaScriptEngine.INT_TO_JSVAL(m_doc.DocCatalog.Pages[nPage].Rotate);
                return true;
            }

            // Invalid nPage
            return (ThrowError(cx, JSErrorEnum.RangeError));
        }

        /// <summary>
        /// Imports an icon from a file into the catalog under cName and returns a status number. 0
        /// means success, -1 a file that couldn't be opened, -2 a bad page, and 1 a cancelled
        /// dialog.
        /// </summary>
        private Boolean ImportIcon(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            // Make sure the document can be edited
            if (m_doc.DocSecurityFlags.CanEdit == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);

            // cName is required, and each of the three parameters is type-checked, so a wrong type
            // throws TypeError before any file is touched.
            var options = ProcessOptionalParameters(cx, argc, argv, new string[] { "cName", "cDIPath", "nPage" });

            // Check for cName
            string strName = null;
            if (options.ContainsKey("cName"))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(options["cName"]))
                {
                    IntPtr js_fileName = JavaScriptEngine.JS_ValueToString(cx, options["cName"]);
                    strName = JavaScriptEngine.JS_GetStringBytes(js_fileName);
                }
                else
                    return ThrowError(cx, JSErrorEnum.TypeError);
            }
            else
                return ThrowError(cx, JSErrorEnum.MissingArgError);

            string strFile = null;
            if (options.ContainsKey("cDIPath"))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(options["cDIPath"]))
                {
                    IntPtr js_fileName = JavaScriptEngine.JS_ValueToString(cx, options["cDIPath"]);
                    strFile = JavaScriptEngine.JS_GetStringBytes(js_fileName);
                }
                else
                    return ThrowError(cx, JSErrorEnum.TypeError);
            }

            // nPage picks the page when the source file has several, and defaults to the first
            // page.
            Int32 nPage = 0;
            if (options.ContainsKey("nPage"))
            {
                if (JavaScriptEngine.JSVAL_IS_INT(options["nPage"]))
                    nPage = JavaScriptEngine.JSVAL_TO_INT(options["nPage"]);
                else
                    return ThrowError(cx, JSErrorEnum.TypeError);
            }

            // Get file path
            if(strFile == null)
            {
                // With no path given, the user picks the file in a dialog, and no privilege check
                // is made on this route.
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Filter = Properties.Resources.FilterPDFJPEG;
                if (fileDialog.ShowDialog() == DialogResult.OK)
                    strFile = fileDialog.FileName;
                else
                {
                    // Dialog was cancelled
                    rval = JavaScriptEngine.INT_TO_JSVAL(1);
                    // Cancelling is not an error: the method returns 1 and leaves the catalog
                    // unchanged.
                    return true;
                }
            }
            else
            {
                // Only permitted to import from the file system if user is privileged
                if (m_doc.JavaScriptContext.HasPrivileges() == false)
                    return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            // AnnotationWidget.GetIcon loads the stream from the file and page and reports the
            // outcome as an enum.
            if (strFile != null)
            {
                Stream icon;
                Annotations.AnnotationWidget.SetIconReturnEnu result =
                    Annotations.AnnotationWidget.GetIcon(m_doc, strFile, nPage, out icon);

                // Only a successful load stores the stream under cName and marks the document for
                // rebuild; the other results only set the status number.
                if (result == Annotations.AnnotationWidget.SetIconReturnEnu.Success)
                    m_doc.DocCatalog.RemoveIcon(icon, strName);

                if (result == Annotations.AnnotationWidget.SetIconReturnEnu.Success)
                {
                    m_doc.TransactionSetRebuildDoc();
                    rval = JavaScriptEngine.INT_TO_JSVAL(0);
                }
                else if (result == Annotations.AnnotationWidget.SetIconReturnEnu.CouldNotOpenFile)
                    rval = JavaScriptEngine.INT_TO_JSVAL(-1);
                else if (result == Annotations.AnnotationWidget.SetIconReturnEnu.InvalidPage)
                    rval = JavaScriptEngine.INT_TO_JSVAL(-2);
            }
            else
                rval = JavaScriptEngine.INT_TO_JSVAL(-1);
            
            return true;
        }

        /// <summary>
        /// Needs exactly one argument, which is stringified as the template name. A wrapper is made
        /// by name, and the null value 0 is returned if its script object can't be created.
        /// </summary>
        private Boolean GetTemplate(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc == 0)
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            if (argc > 1)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            IntPtr js_templateName = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            String strTemplateName = JavaScriptEngine.JS_GetStringBytes(js_templateName);

            JSTemplate template = new JSTemplate(this, strTemplateName);
            IntPtr jsTemplate = template.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            if (jsTemplate == IntPtr.Zero)
            {
                rval = 0;
                return true;
            }

            rval = JavaScriptEngine.OBJECT_TO_JSVAL(jsTemplate);

            return true;
        }

        /// <summary>
        /// Returns the full name of the terminal field at the given index. The argument is read as
        /// an int with no type check.
        /// </summary>
        private Boolean GetNthFieldName(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc == 0)
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            if (argc > 1)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            int nIndex = JavaScriptEngine.JSVAL_TO_INT(argv[0]);

            // A document with no AcroForm is treated like an index that is out of range.
            Forms.AcroFormField field = m_doc.DocCatalog.AcroForm == null ? null : m_doc.DocCatalog.AcroForm.GetNthTerminalField(nIndex);
            if (field == null)
            {
                // When there is no field at the index, this fixed value is returned instead of a
                // string, and no error is thrown.
                rval = Int32.MinValue + 1;
                return true;
            }

            // Return the name of the field
            IntPtr name = JavaScriptEngine.JS_NewStringCopyZ(cx, field.NameFull);
            rval = JavaScriptEngine.STRING_TO_JSVAL(name);

            return true;
        }

        /// <summary>
        /// Builds a template wrapper by index; if no script object can be created for it, the null
        /// value 0 is returned instead of an error.
        /// </summary>
        private Boolean GetNthTemplate(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc == 0)
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            if (argc > 1)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            Int32 index = JavaScriptEngine.JSVAL_TO_INT(argv[0]);

            JSTemplate template = new JSTemplate(this, index);
            IntPtr jsTemplate = template.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            if (jsTemplate == IntPtr.Zero)
            {
                rval = 0;
                return true;
            }

            rval = JavaScriptEngine.OBJECT_TO_JSVAL(jsTemplate);

            return true;
        }

        /// <summary>
        /// Moves the view to a named destination. Exactly one argument is required; it is read
        /// under the name cName and stringified.
        /// </summary>
        private Boolean GotoNamedDest(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc != 1)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            var options = ProcessOptionalParameters(cx, argc, argv, new String[] { "cName" });

            int val;
            if (options.TryGetValue("cName", out val))
            {
                IntPtr js_destName = JavaScriptEngine.JS_ValueToString(cx, val);
                String strDestName = JavaScriptEngine.JS_GetStringBytes(js_destName);

                // Find the named destination
                Forms.CosDictionary dest = m_doc.DocCatalog.GetNamedObject("Dests", strDestName) as Forms.CosDictionary;

                // Get the destination
                Forms.CosArrayList destination = null;
                // The name is looked up in the catalog's Dests tree, and its D entry is resolved
                // to an array. If any step fails, the method falls through to RangeError.
                if (dest != null)
                    destination = m_doc.ResolveObject(dest.GetDictionaryObject("D")) as Forms.CosArrayList;

                if (destination != null)
                {
                    // The resolved array becomes a Destination, and navigation goes through the
                    // document collection's Goto.
                    Actions.Destination actionDest = new Actions.Destination(m_doc, destination);
                    m_doc.Documents.Goto(actionDest);
                    return true;
                }
            }

            return (ThrowError(cx, JSErrorEnum.RangeError));
        }

        /// <summary>
        /// Resets all form fields, or only those whose full names are in the array argument. The
        /// fill-form permission is checked before argc.
        /// </summary>
        private Boolean ResetForm(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (m_doc.DocSecurityFlags.CanFillFormFields == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            if (argc > 1)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            // Create a list if we are going to use it
            List<String> fieldsToReset = null;
            // A missing argument leaves fieldsToReset null, which means every field; an empty
            // array means none.
            if (argc == 1)
            {
                fieldsToReset = new List<string>();

                // A non-object argument, such as a single name string, throws TypeError.
                Int32 fields = argv[0];
                if (JavaScriptEngine.JSVAL_IS_OBJECT(fields))
                {
                    IntPtr fieldArray = IntPtr.Zero;
                    JavaScriptEngine.JS_ValueToObject(cx, fields, ref fieldArray);

                    uint length = 0;
                    JavaScriptEngine.JS_GetArrayLength(cx, fieldArray, ref length);

                    // Elements are stringified, and elements that can't be read are skipped
                    // without error.
                    for (int i = 0; i < length; i++)
                    {
                        Int32 temp = 0;
                        if (JavaScriptEngine.JS_GetElement(cx, fieldArray, i, ref temp) == true)
                        {
                            // Get the name
                            IntPtr jsName = JavaScriptEngine.JS_ValueToString(cx, temp);
                            String strName = JavaScriptEngine.JS_GetStringBytes(jsName);

                            fieldsToReset.Add(strName);
                        }
                    }
                }
                else
                    return ThrowError(cx, JSErrorEnum.TypeError);
            }

            // Reset each of the fields in the document
            List<String> fieldsReset = new List<string>();

            // A document without an AcroForm has nothing to reset and succeeds.
            Forms.AcroForm form = m_doc.DocCatalog.AcroForm;
            if (form == null)
                return true;
            foreach (Forms.AcroFormField field in form)
            {
                // Names are matched by NameFull, so a listed name must be the full dotted name of
                // the field.
                if (fieldsToReset == null || fieldsToReset.Contains(field.NameFull))
                {
                    // Check to make sure we haven't already reset this field - some documents have multiple fields with the same name
                    if (!fieldsReset.Contains(field.NameFull))
                    {
                        // Each name is reset once: fieldsReset records the names done, so a second
                        // widget with the same full name is skipped.
                        field.ResetData();
                        fieldsReset.Add(field.NameFull);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a new print-parameter wrapper for each call. Exactly zero arguments are allowed,
        /// and the null value 0 is returned if the script object can't be made.
        /// </summary>
        public Boolean GetPrintParams(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc != 0)
                return (ThrowError(cx, JSErrorEnum.NumberOfArgsError));

            JSPrintParams printParams = new JSPrintParams(this);
            IntPtr prParams = printParams.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            if (prParams == IntPtr.Zero)
            {
                rval = 0;
                return true;
            }
            // rval is set first because it is also the key under which the wrapper is stored right
            // after Init, for later lookup by GetPrintParams(int).
            rval = JavaScriptEngine.OBJECT_TO_JSVAL(prParams);
            printParams.Init(cx);
            //***
            // Store the printing parameters in a global variable
            //***
            m_docPrintingParams[rval] = printParams;

            return true;
        }

        /// <summary>
        /// Finds the wrapper stored under a script value from an earlier getPrintParams call; it
        /// returns null for any other value.
        /// </summary>
        public JSPrintParams GetPrintParams(int val)
        {
            //***
            // Get the printing parameters from a global variable
            //***
            if (m_docPrintingParams.ContainsKey(val))
                return m_docPrintingParams[val];
            return null;
        }

        /// <summary>
        /// Moves one page so that it follows page nAfter. It requires the assemble permission and
        /// at most two arguments.
        /// </summary>
        private Boolean MovePage(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (m_doc.DocSecurityFlags.CanAssembleDocument == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            if (argc > 2)
                return (ThrowError(cx, JSErrorEnum.NumberOfArgsError));

            var options = ProcessOptionalParameters(cx, argc, argv, new String[] { "nPage", "nAfter" });

            // Both indexes default to 0, so movePage() moves page 0 to follow page 0.
            int val;
            Int32 nPage = 0;
            if (options.TryGetValue("nPage", out val))
                nPage = JavaScriptEngine.JSVAL_TO_INT(val);

            Int32 nAfter = 0;
            if (options.TryGetValue("nAfter", out val))
                nAfter = JavaScriptEngine.JSVAL_TO_INT(val);

            // Check the parameters
            if (nPage >= 0 && nPage < m_doc.DocCatalog.Pages.Count &&
                nAfter >= -1 && nAfter < m_doc.DocCatalog.Pages.Count)
            {
                // nAfter can be -1, meaning before the first page. PageMove gets nAfter + 1, so -1
                // becomes insertion position 0 and 2 becomes position 3.
                List<Int32> pageNums = new List<Int32>();
                pageNums.Add(nPage);
                m_doc.DocCatalog.PageMove(nAfter + 1, pageNums);

                m_doc.TransactionSetRebuildDoc();
                // Page order has changed, so besides the rebuild the script context is asked to
                // refresh the document.
                m_doc.JavaScriptContext.RefreshDocument = true;

                return true;
            }
            // Out-of-range indexes give GeneralError here, not RangeError.
            return (ThrowError(cx, JSErrorEnum.GeneralError));
        }

        /// <summary>
        /// Inserts a blank page of nWidth by nHeight points at index nPage. It needs script
        /// privileges, the assemble permission and at most three arguments.
        /// </summary>
        Boolean NewPage(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (m_doc.JavaScriptContext.HasPrivileges() == false)
                return (ThrowError(cx, JSErrorEnum.NotAllowedError));
            if (m_doc.DocSecurityFlags.CanAssembleDocument == false)
                return (ThrowError(cx, JSErrorEnum.NotAllowedError));
            if (argc > 3)
                return (ThrowError(cx, JSErrorEnum.NumberOfArgsError));

            int valInt;
            var options = ProcessOptionalParameters(cx, argc, argv, new String[] { "nPage", "nWidth", "nHeight" });

            Int32 nPage = 0;
            if (options.TryGetValue("nPage", out valInt))
                nPage = JavaScriptEngine.JSVAL_TO_INT(valInt);

            // Override default values.  Per the docs, values are in points (1/72 inch)
            double nWidth = 612.0;
            // Width and height are read as doubles through JS_ValueToNumber, so fractional values
            // are kept.
            if(options.TryGetValue("nWidth", out valInt))
                JavaScriptEngine.JS_ValueToNumber(cx, valInt, ref nWidth);
            
            double nHeight = 792.0;
            if(options.TryGetValue("nHeight", out valInt))
                JavaScriptEngine.JS_ValueToNumber(cx, valInt, ref nHeight);

            // nPage may equal the page count, which appends after the last page; for a 3-page
            // document, valid values are 0 to 3.
            if (nPage >= 0 && nPage <= m_doc.DocCatalog.Pages.Count)
            {
                // Sizes are divided by 72 before insertion, so the defaults 612 and 792 points
                // reach PageInsert as 8.5 and 11.
                m_doc.DocCatalog.PageInsert(nPage, (Single)nWidth / 72.0f, (Single)nHeight / 72.0f, 1, Page.PageStyleEnum.Blank);
                m_doc.TransactionSetRebuildDoc();
                m_doc.JavaScriptContext.RefreshDocument = true;

                return true;
            }
            return (ThrowError(cx, JSErrorEnum.GeneralError));
        }

        /// <summary>
        /// Takes exactly one string argument and deletes the catalog appearance stream with that
        /// name; any other type throws TypeError. The icon wrapper caches are not changed here.
        /// </summary>
        public Boolean RemoveIcon(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            // Make sure the document can be edited
            if (m_doc.DocSecurityFlags.CanEdit == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);

            if (argc < 1)
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            if (argc > 1)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            Int32 name = argv[0];
            if (JavaScriptEngine.JSVAL_IS_STRING(name))
            {
                IntPtr js_str = JavaScriptEngine.JS_ValueToString(cx, name);
                String strName = JavaScriptEngine.JS_GetStringBytes(js_str);

                m_doc.DocCatalog.DeleteAppearanceStream(strName);
                m_doc.TransactionSetRebuildDoc();

                return true;
            }
            return ThrowError(cx, JSErrorEnum.TypeError);
        }

        /// <summary>
        /// Sets one page box on a range of pages from a script rectangle in user space. It requires
        /// edit permission and at most four arguments.
        /// </summary>
        private Boolean SetPageBoxes(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (m_doc.DocSecurityFlags.CanEdit == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            if (argc > 4)
                return (ThrowError(cx, JSErrorEnum.NumberOfArgsError));

            var options = ProcessOptionalParameters(cx, argc, argv, new String[] { "cBox", "nStart", "nEnd", "rBox" });

            int nPages = m_doc.DocCatalog.Pages.Count;
            // The box name defaults to Crop.
            String strBox = GetArg(options, "cBox", "Crop", cx);

            // Set default start and end pages
            Int32 nEnd = nPages - 1;
            Int32 nStart = GetArg(options, "nStart", -1);
            if (nStart != -1)
            {
                nEnd = nStart;
            }
            else
                nStart = 0;

            nEnd = GetArg(options, "nEnd", nEnd);

            // Read the box
            int val;
            RectangleF boxValue = RectangleF.Empty;
            // Without rBox the rectangle stays RectangleF.Empty; an rBox that doesn't convert to a
            // rectangle throws RangeError.
            if (options.TryGetValue("rBox", out val) == true)
            {
                if (JSObject.JSArrayToRectangle(cx, val, out boxValue) == false)
                    return ThrowError(cx, JSErrorEnum.RangeError);
            }

            // Verify parameters - Acrobat silently ignores out of range values
            if (nStart < 0 || nStart >= nPages || nEnd < 0 || nEnd >= nPages)
                return ThrowError(cx, JSErrorEnum.RangeError);

            // Add the box for the specified pages
            for (int i = nStart; i <= nEnd; i++)
            {
                Page page = m_doc.DocCatalog.Pages[i];
                RectangleF pageBoxValue = JSObject.ConvertFromUserSpaceRect(page, boxValue);
                // The box name is checked inside the loop, but an unknown name throws on the first
                // page before any page is changed. BBox is not accepted here.
                switch (strBox)
                {
                    case "Art":
                        page.SetCropOrBox("ArtBox", pageBoxValue);
                        break;
                    case "Bleed":
                        page.SetCropOrBox("BleedBox", pageBoxValue);
                        break;
                    case "Crop":
                        page.SetCropOrBox("CropBox", pageBoxValue);
                        break;
                    case "Media":
                        page.SetCropOrBox("MediaBox", pageBoxValue);
                        break;
                    case "Trim":
                        page.SetCropOrBox("TrimBox", pageBoxValue);
                        break;
                    default:
                        return ThrowError(cx, JSErrorEnum.RangeError);
                }
            }

            m_doc.TransactionSetRebuildDoc();
            m_doc.JavaScriptContext.RefreshDocument = true;

            return true;
        }

        /// <summary>
        /// Sets or clears the label style that starts at page nPage. aLabel is an array of style,
        /// prefix and start number, and the method allows at most two arguments.
        /// </summary>
        Boolean SetPageLabels(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (m_doc.DocSecurityFlags.CanEdit == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            if (argc > 2)
                return (ThrowError(cx, JSErrorEnum.NumberOfArgsError));

            var options = ProcessOptionalParameters(cx, argc, argv, new String[] { "nPage", "aLabel" });

            int nCount = m_doc.DocCatalog.Pages.Count;
            // nPage defaults to 0.
            int page = GetArg(options, "nPage", 0);

            int val;
            List<Int32> argList;
            string style = null;
            string prefix = null;
            Int32 start = 0;
            // A missing, null or non-array aLabel leaves style null, and the labels at the page
            // are then cleared instead of set.
            if (options.TryGetValue("aLabel", out val) &&
                !JavaScriptEngine.JSVAL_IS_NULL(val) &&
                JavaScriptEngine.JSVAL_IS_OBJECT(val))
            {
                // This is a three element array
                IntPtr obj2 = JavaScriptEngine.JSVAL_TO_OBJECT(val);

                // Only handle arrays
                if (JavaScriptEngine.JS_IsArrayObject(cx, obj2))
                {
                    // Get length
                    uint length = 0;
                    if (JavaScriptEngine.JS_GetArrayLength(cx, obj2, ref length) && length >= 0)
                    {
                        // Only a three-element array is accepted. An element of the wrong type is
                        // skipped and keeps its default: null style, null prefix or start 0.
                        if (length != 3)
                            return (ThrowError(cx, JSErrorEnum.RangeError));

                        Int32 element = 0;
                        if (JavaScriptEngine.JS_GetElement(cx, obj2, 0, ref element) &&
                            JavaScriptEngine.JSVAL_IS_STRING(element))
                        {
                            IntPtr strTemp = JavaScriptEngine.JS_ValueToString(cx, element);
                            style = JavaScriptEngine.JS_GetStringBytes(strTemp);
                        }

                        if (JavaScriptEngine.JS_GetElement(cx, obj2, 1, ref element) &&
                            JavaScriptEngine.JSVAL_IS_STRING(element))
                        {
                            IntPtr strTemp = JavaScriptEngine.JS_ValueToString(cx, element);
                            prefix = JavaScriptEngine.JS_GetStringBytes(strTemp);
                        }

                        if (JavaScriptEngine.JS_GetElement(cx, obj2, 2, ref element) &&
                            JavaScriptEngine.JSVAL_IS_INT(element))
                        {
                            start = JavaScriptEngine.JSVAL_TO_INT(element);
                        }
                    }
                }
            }

            // Verify parameters - Acrobat silently ignores out of range values
            if (page < 0 || page >= nCount)
                return ThrowError(cx, JSErrorEnum.RangeError);

            argList = new List<Int32>();
            argList.Add(page);

            // An empty prefix is treated the same as no prefix.
            if (String.IsNullOrEmpty(prefix))
                prefix = null;

            // Style letters map to label styles: "" none, D decimal, A and a letters, R and r
            // roman numerals; any other string throws RangeError. For example, ["r", "", 1] sets
            // lower-case roman with no prefix, starting at 1.
            if (style != null)
            {
                switch (style)
                {
                    case "":
                        m_doc.DocCatalog.SetPageLabels(argList, Util.PageLabelBuilder.PageLabelStyle.None, prefix, start, true);
                        break;
                    case "D":
                        m_doc.DocCatalog.SetPageLabels(argList, Util.PageLabelBuilder.PageLabelStyle.Number, prefix, start, true);
                        break;
                    case "A":
                        m_doc.DocCatalog.SetPageLabels(argList, Util.PageLabelBuilder.PageLabelStyle.LetterBig, prefix, start, true);
                        break;
                    case "a":
                        m_doc.DocCatalog.SetPageLabels(argList, Util.PageLabelBuilder.PageLabelStyle.LetterSmall, prefix, start, true);
                        break;
                    case "R":
                        m_doc.DocCatalog.SetPageLabels(argList, Util.PageLabelBuilder.PageLabelStyle.RomanBig, prefix, start, true);
                        break;
                    case "r":
                        m_doc.DocCatalog.SetPageLabels(argList, Util.PageLabelBuilder.PageLabelStyle.RomanSmall, prefix, start, true);
                        break;
                    default:
                        return ThrowError(cx, JSErrorEnum.RangeError);
                }
            }
            else
            {
                // With no usable style, the labels for that page are cleared.
                m_doc.DocCatalog.ClearPageLabels(argList);
            }

            m_doc.TransactionSetRebuildDoc();
            m_doc.JavaScriptContext.RefreshDocument = true;

            return true;
        }
        /// <summary>
        /// Sets an absolute rotation on a range of pages. nStart and nEnd follow the same default
        /// rules as setPageBoxes, and nRotate defaults to 0.
        /// </summary>
        Boolean SetPageRotation(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (m_doc.DocSecurityFlags.CanEdit == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            if (argc > 3)
                return (ThrowError(cx, JSErrorEnum.NumberOfArgsError));

            var options = ProcessOptionalParameters(cx, argc, argv, new String[] { "nStart", "nEnd", "nRotate" });

            int nPages = m_doc.DocCatalog.Pages.Count;
            int val;

            Int32 nStart = 0;
            Int32 nEnd = nPages - 1;
            Int32 nRotate = 0;

            // nStart alone covers only that page; with no nStart the range is the whole document.
            if (options.TryGetValue("nStart", out val))
            {
                nStart = JavaScriptEngine.JSVAL_TO_INT(val);
                nEnd = nStart;
            }
            if (options.TryGetValue("nEnd", out val))
                nEnd = JavaScriptEngine.JSVAL_TO_INT(val);
            // The angle is reduced modulo 360 and must then be a non-negative multiple of 90. For
            // example 450 becomes 90, while -90 stays -90 and throws RangeError.
            if (options.TryGetValue("nRotate", out val))
                nRotate = JavaScriptEngine.JSVAL_TO_INT(val) % 360;

            if (nStart < 0 || nStart >= nPages)
                return ThrowError(cx, JSErrorEnum.RangeError);

            if (nEnd < 0 || nEnd >= nPages)
                return ThrowError(cx, JSErrorEnum.RangeError);

            if (nRotate < 0 || nRotate % 90 != 0)
                return ThrowError(cx, JSErrorEnum.RangeError);

            m_doc.TransactionSetRebuildDoc();
            m_doc.JavaScriptContext.RefreshDocument = true;

            // Each page rotates by the difference from its current Rotate, so the result is
            // absolute; a page at 90 with nRotate 270 is rotated by 180.
            Pages pages = m_doc.DocCatalog.Pages;
            for (int i = nStart; i <= nEnd; i++)
                pages[i].RotateBy(nRotate - pages[i].Rotate);

            return true;
        }

        /// <summary>
        /// Succeeds with no effect when called with no arguments; any argument throws
        /// NumberOfArgsError.
        /// </summary>
        Boolean SyncAnnotScan(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            //***
            //  There's nothing for us to do, so complete successfully
            //***
            if (argc != 0)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            return true;
        }

        /// <summary>
        /// Creates a page from a named template through SpawnPageTemplate. It requires edit
        /// permission and at least one argument.
        /// </summary>
        public Boolean SpawnPageFromTemplate(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (m_doc.DocSecurityFlags.CanEdit == false)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            if (argc < 1)
                return (ThrowError(cx, JSErrorEnum.MissingArgError));

            // Defaults: page 0, fields renamed, overlay on, and no XObject.
            var options = ProcessOptionalParameters(cx, argc, argv, new String[] 
                { "cTemplate", "nPage", "bRename", "bOverlay", "oXObject" });

            String templateName = null;
            Int32 nPage = 0;
            Boolean renameFields = true;
            Boolean overlay = true;
            Object formXObject = null;

            if (options.ContainsKey("cTemplate"))
            {
                IntPtr js_fieldName = JavaScriptEngine.JS_ValueToString(cx, options["cTemplate"]);
                templateName = JavaScriptEngine.JS_GetStringBytes(js_fieldName);
            }
            if (options.ContainsKey("nPage"))
                nPage = JavaScriptEngine.JSVAL_TO_INT(options["nPage"]);
            if (options.ContainsKey("bRename"))
                renameFields = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bRename"]);
            if (options.ContainsKey("bOverlay"))
                overlay = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bOverlay"]);
            if (options.ContainsKey("oXObject"))
                formXObject = JavaScriptEngine.JSVAL_TO_OBJECT(options["oXObject"]);

            // Without a template name, the method returns false without raising a script error.
            if(templateName != null)
            {
                m_doc.TransactionSetRebuildDoc();
                m_doc.JavaScriptContext.RefreshDocument = true;

                // The rebuild and refresh flags are set before Spawn runs, and Spawn's result
                // becomes the method's result.
                SpawnPageTemplate template = new SpawnPageTemplate(m_doc, templateName);
                return template.Spawn(nPage, renameFields, overlay, formXObject);
            }
            return false;
        }

        /// <summary>
        /// Builds and runs a submit-form action. The upper limit of 23 arguments matches the 23
        /// option names below.
        /// </summary>
        private Boolean SubmitForm(IntPtr cx, IntPtr obj, UInt32 argc, Int32[] argv, ref Int32 rval)
        {
            if (argc < 1 || argc > 23)
                return (ThrowError(cx, JSErrorEnum.NumberOfArgsError));

            var options = ProcessOptionalParameters(cx, argc, argv, new String[] 
                { 
                    "cURL", 
                    "bFDF", 
                    "bEmpty", 
                    "aFields", 
                    "bGet", 
                    "bAnnotations", 
                    "bXML", 
                    "bIncrChanges", 
                    "bPDF",
                    "bCanonical",
                    "bExclNonUserAnnots",
                    "bExclFKey",
                    "cPassword",
                    "bEmbedForm",
                    "oJavaScript",
                    "cSubmitAs",
					"bInclNMKey",
                    "aPackets",
                    "cCharset",
                    "oXML",
                    "cPermID",
                    "cInstID",
                    "cUsageRights"
                });

            int val;
            // Each option falls back to its default when absent: bFDF true, cSubmitAs FDF,
            // cCharset utf-8, and the others false or null.
            String strURL = GetArg(options, "cURL", "", cx);
            Boolean bFDF = GetArg(options, "bFDF", true);
            Boolean bEmpty = GetArg(options, "bEmpty", false);
            Boolean bGet = GetArg(options, "bGet", false);
            Boolean bAnnotations = GetArg(options, "bAnnotations", false);
            Boolean bXML = GetArg(options, "bXML", false);
            Boolean bIncrChanges = GetArg(options, "bIncrChanges", false);
            Boolean bPDF = GetArg(options, "bPDF", false);
            Boolean bCanonical = GetArg(options, "bCanonical", false);
            Boolean bExclNonUserAnnots = GetArg(options, "bExclNonUserAnnots", false);
            Boolean bExclFKey = GetArg(options, "bExclFKey", false);
            String strPassword = GetArg(options, "cPassword", (string)null, cx);
            Boolean bEmbedForm = GetArg(options, "bEmbedForm", false);
            String strSubmitAs = GetArg(options, "cSubmitAs", "FDF", cx);
            Boolean bInclNMKey = GetArg(options, "bInclNMKey", false);
            String strCharset = GetArg(options, "cCharset", "utf-8", cx);
            String strPermID = GetArg(options, "cPermID", (string)null, cx);
            String strInstID = GetArg(options, "cInstID", (string)null, cx);

            // cURL is the only required value; an empty URL counts as missing.
            if (String.IsNullOrEmpty(strURL))
                return (ThrowError(cx, JSErrorEnum.MissingArgError));

            List<String> fields = null;
            // aFields may be null, a single name or an array; non-string array elements are
            // skipped. fields stays null when aFields is absent or null, or when its value is
            // neither a string nor an array.
            if(options.TryGetValue("aFields", out val) &&
                !JavaScriptEngine.JSVAL_IS_NULL(val))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(val))
                {
                    fields = new List<string>();
                    IntPtr strField = JavaScriptEngine.JS_ValueToString(cx, val);
                    fields.Add(JavaScriptEngine.JS_GetStringBytes(strField));
                }
                else if(JavaScriptEngine.JSVAL_IS_OBJECT(val))
                {
                    IntPtr jsArray = JavaScriptEngine.JSVAL_TO_OBJECT(val);
                    if(JavaScriptEngine.JS_IsArrayObject(cx, jsArray))
                    {
                        uint length = 0;
                        if(JavaScriptEngine.JS_GetArrayLength(cx, jsArray, ref length) && length >= 0)
                        {
                            fields = new List<string>();
                            for(int i = 0; i < length; i++)
                            {
                                int el = 0;
                                if(JavaScriptEngine.JS_GetElement(cx, jsArray, i, ref el))
                                {
                                    if(JavaScriptEngine.JSVAL_IS_STRING(el))
                                    {
                                        IntPtr strField = JavaScriptEngine.JS_ValueToString(cx, el);
                                        fields.Add(JavaScriptEngine.JS_GetStringBytes(strField));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // These option names are refused just for being present, whatever their value.
            if (options.ContainsKey("oJavaScript"))
                return (ThrowError(cx, JSErrorEnum.NotSupportedError));
            if (options.ContainsKey("aPackets"))
                return (ThrowError(cx, JSErrorEnum.NotSupportedError));
            if (options.ContainsKey("oXML"))
                return (ThrowError(cx, JSErrorEnum.NotSupportedError));

            // No support for incremental changes
            if (bIncrChanges)
                return (ThrowError(cx, JSErrorEnum.NotSupportedError));

            // No support for encrypted FDF files
            if (!String.IsNullOrEmpty(strPassword))
                return (ThrowError(cx, JSErrorEnum.NotSupportedError));

            // No support for document ID or usage rights embedding
            if (!String.IsNullOrEmpty(strPermID))
                return (ThrowError(cx, JSErrorEnum.NotSupportedError));
            if (!String.IsNullOrEmpty(strInstID))
                return (ThrowError(cx, JSErrorEnum.NotSupportedError));

            // Only FDF, HTML and PDF are accepted submit formats; any other value for cSubmitAs
            // throws NotSupportedError.
            switch (strSubmitAs)
            {
                case "FDF":
                    break;
                case "HTML":
                    break;
                case "PDF":
                    break;
                default:
                    return (ThrowError(cx, JSErrorEnum.NotSupportedError));
            }

            // All checked options are handed to the action factory in one call.
            Actions.ActionSubmitForm formAction =
                Actions.ActionSubmitForm.Create(m_doc, strURL, fields, strSubmitAs, 
                                                bFDF, bEmpty, bGet, bAnnotations, 
                                                bXML, bIncrChanges, bPDF, bCanonical, 
                                                bExclNonUserAnnots, bExclFKey, bEmbedForm,
                                                bInclNMKey, strCharset, strPermID, 
                                                strInstID);

            // The action's Execute result becomes the method's result.
            return formAction.Execute(null, false);
        }
    }
}
