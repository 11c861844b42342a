/*
 * Exposes one PDF Document to an embedded JavaScript engine as the script-side Doc object.
 * Property reads and writes and method calls are mapped onto the catalog, pages, form fields,
 * appearance-stream icons, file attachments and page settings. BuildProperties and BuildMethods
 * register native callbacks by script name. Each callback gets the engine context, reads its
 * arguments (often through ProcessOptionalParameters), and writes its result into vp or rval; on
 * failure it returns false or the result of ThrowError. Script wrappers for fields, icons, data
 * objects, print params and per-context Collab objects are created on first use and cached in
 * dictionaries, so repeated lookups return the same engine object, and the Drop, Clear and Reload
 * methods let other code invalidate those caches. Document edits are wrapped in
 * TransactionStart/TransactionEnd, usually followed by TransactionSetRebuildDoc and, for
 * structural edits, RefreshDocument on the JavaScript context.
 */
namespace DradeZa.JavaScript
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using Mirilix.Core.Graphics;
    using Mirilix.JavaScript;
    using DradeZa.Actions;
    using DradeZa.Annotations;
    using DradeZa.Forms;
    using DradeZa.OptionalContent;
    using DradeZa.PDFGraphics;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFTypes;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Util;
    using Mirilix.Plugin.Core.Interop;
    using Mirilix.Types.Core;

    /// <summary>
    /// Script class reported to the engine as "Doc"; one instance is bound to one Document and owns
    /// the wrapper caches for that document.
    /// </summary>
    public class JSDoc : JSObject
    {
        /// <summary>
        /// Engine context given at construction; GetField(string), GetIcon(string) and GetOCGs
        /// create their wrapper objects in this context rather than in the cx of the calling
        /// script.
        /// </summary>
        private IntPtr m_iContext;
        private Document m_oDoc;
        /// <summary>
        /// Set only in BuildChildren, so the named file properties (author, title and the rest)
        /// need BuildChildren to have run before they are read or written.
        /// </summary>
        private JSDocInfo m_oInfo;

        /// <summary>
        /// One Collab per engine context other than the document's own, keyed by context pointer
        /// and created on first read of the Collab property from that context.
        /// </summary>
        private Dictionary<IntPtr, JSCollab> m_oAlternateCollabs;
        /// <summary>
        /// Field wrappers keyed by the exact name passed to getField; entries are evicted by
        /// DropField, ClearFields and ReloadFields so the next lookup rebuilds from the AcroForm.
        /// </summary>
        private Dictionary<string, JSField> m_oFields;
        /// <summary>
        /// Print-params wrappers keyed by the engine object pointer returned to script, so
        /// GetPrintParams(IntPtr) can map a script object back to its managed wrapper.
        /// </summary>
        private Dictionary<IntPtr, JSPrintParams> m_oPrintParams;

        /// <summary>
        /// Icons from the catalog's named appearance streams, keyed by icon name; filled by
        /// GetIcon(string) and AddIcon.
        /// </summary>
        private Dictionary<string, JSIcon> m_oDocIcons;
        /// <summary>
        /// Icons registered by pointer through StoreFieldIcon; GetIcon(IntPtr) searches these
        /// before the named document icons.
        /// </summary>
        private Dictionary<IntPtr, JSIcon> m_oFieldIcons;

        /// <summary>
        /// Data-object wrappers keyed by the attachment name after any Unicode text-string
        /// decoding, so lookups by script name and by attachment agree.
        /// </summary>
        private Dictionary<string, JSData> m_oData;

        /// <summary>
        /// Only stores the context and document and creates the empty caches; no engine objects are
        /// made until properties or methods are used.
        /// </summary>
        public JSDoc(IntPtr pContext, Document pDoc)
        {
            m_iContext = pContext;
            m_oDoc = pDoc;

            m_oAlternateCollabs = new Dictionary<IntPtr, JSCollab>();
            m_oFields = new Dictionary<string, JSField>();
            m_oPrintParams = new Dictionary<IntPtr, JSPrintParams>();

            m_oDocIcons = new Dictionary<string, JSIcon>();
            m_oFieldIcons = new Dictionary<IntPtr, JSIcon>();

            m_oData = new Dictionary<string, JSData>();
        }

        public Document Document
        {
            get { return m_oDoc; }
        }

        protected override string ClassName
        {
            get { return "Doc"; }
        }

        #region Construction

        #region Fields

        /// <summary>
        /// Drop a field referece so it'll be recreated next time getField is called.
        /// </summary>
        /// <param name="pName">the field name</param>
        internal void DropField(string pName)
        {
            // Dictionary.Remove returns false for an absent key, so dropping a name that was never
            // fetched does nothing.
            m_oFields.Remove(pName);
        }

        internal void ClearFields()
        {
            // Forgets every cached field wrapper; later getField calls recreate them from the
            // current AcroForm.
            m_oFields.Clear();
        }

        /// <summary>
        /// Rebinds each cached field wrapper to a replacement AcroForm, evicting those whose Reload
        /// reports failure so getField falls back to a fresh lookup for them.
        /// </summary>
        internal void ReloadFields(AcroForm pNewAcroForm)
        {
            // The keys are copied into a list first because removing entries while enumerating the
            // dictionary's own Keys collection would throw.
            List<string> oNames = new List<string>(m_oFields.Keys);
            foreach (string sName in oNames)
            {
                if (!m_oFields[sName].Reload(pNewAcroForm))
                {
                    m_oFields.Remove(sName);
                }
            }
        }

        /// <summary>
        /// Returns the cached wrapper's pointer when present; otherwise looks the name up in the
        /// catalog's AcroForm and returns IntPtr.Zero when there is no form or no field of that
        /// name. A new wrapper is created in m_iContext and cached, so a second getField("a")
        /// returns the same engine object as the first.
        /// </summary>
        public IntPtr GetField(string pName)
        {
            JSField oField = null;
            if (m_oFields.TryGetValue(pName, out oField))
            {
                return oField.Pointer;
            }

            AcroForm oAcroForm = m_oDoc.DocCatalog.AcroForm;
            if (oAcroForm == null)
            {
                return IntPtr.Zero;
            }

            AcroFormField oFormField = oAcroForm[pName];
            if (oFormField == null)
            {
                return IntPtr.Zero;
            }

            oField = new JSField(this, oFormField, pName);
            IntPtr oJSField = oField.JSNewObject(m_iContext, IntPtr.Zero, IntPtr.Zero);
            // Add cannot collide here because TryGetValue above already found no entry for this
            // name.
            m_oFields.Add(pName, oField);

            return oJSField;
        }

        #endregion

        #region Info

        /// <summary>
        /// Creates the document-info helper and defines it as a child object of obj;
        /// GetNamedFileProperty and SetNamedFileProperty rely on the instance made here.
        /// </summary>
        public override void BuildChildren(IntPtr cx, IntPtr obj)
        {
            m_oInfo = new JSDocInfo(m_oDoc);
            m_oInfo.JSDefineObject(cx, obj, IntPtr.Zero);
        }

        #endregion

        #region Icons

        /// <summary>
        /// Drop a icon referece so it'll be recreated next time getIcon is called.
        /// </summary>
        /// <param name="pPointer">the icon pointer</param>
        /// <param name="pName">the icon name</param>
        internal void DropIcon(IntPtr pPointer, string pName)
        {
            // Both caches are cleared independently, since an icon may be known by pointer, by
            // name, both or neither.
            m_oFieldIcons.Remove(pPointer);
            m_oDocIcons.Remove(pName);
        }

        /// <summary>
        /// Checks the name cache first, then the catalog's AppearanceStreams dictionary; a match is
        /// wrapped in a new JSIcon created in m_iContext and cached under the name. A null
        /// dictionary or unknown name yields IntPtr.Zero.
        /// </summary>
        public IntPtr GetIcon(string pName)
        {
            JSIcon oJSIcon = null;
            if (m_oDocIcons.TryGetValue(pName, out oJSIcon))
            {
                return oJSIcon.Pointer;
            }

            Dictionary<string, FormObject> oIcons = m_oDoc.DocCatalog.AppearanceStreams;
            FormObject oXObject;
            if (oIcons != null && oIcons.TryGetValue(pName, out oXObject))
            {
                oJSIcon = new JSIcon(this, oXObject, pName);
                IntPtr oJSIconObj = oJSIcon.JSNewObject(m_iContext, IntPtr.Zero, IntPtr.Zero);
                m_oDocIcons.Add(pName, oJSIcon);
                return oJSIconObj;
            }


            return IntPtr.Zero;
        }

        /// <summary>
        /// Maps an engine object pointer back to its managed icon: the pointer-keyed field icons
        /// are tried first, then each named document icon is compared by Pointer. Returns null when
        /// neither matches, which AddIcon turns into a GeneralError.
        /// </summary>
        public JSIcon GetIcon(IntPtr pPointer)
        {
            JSIcon oIcon;
            if (m_oFieldIcons.TryGetValue(pPointer, out oIcon))
            {
                return oIcon;
            }

            foreach (string sIconName in m_oDocIcons.Keys)
            {
                JSIcon oAlternateDocIcon = m_oDocIcons[sIconName];
                if (oAlternateDocIcon.Pointer == pPointer)
                    return oAlternateDocIcon;
            }

            return null;
        }

        public void StoreFieldIcon(IntPtr pPointer, JSIcon pIcon)
        {
            // Indexer assignment replaces any icon already stored for the same pointer instead of
            // throwing.
            m_oFieldIcons[pPointer] = pIcon;
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Each registration gives a getter, an optional setter, the script name and a numeric
        /// flag; in this list every property with a null setter uses 3 and every one with a setter
        /// uses 1. Several names share GetNamedFileProperty, which decides the info key from the
        /// property id at call time.
        /// </summary>
        protected override bool BuildProperties()
        {
            BuildProperty(GetBaseURL, SetBaseURL, "baseURL", 1);
            BuildProperty(GetNamedFileProperty, SetNamedFileProperty, "author", 1);
            BuildProperty(GetCalculate, SetCalculate, "calculate", 1);
            BuildProperty(GetCollab, null, "Collab", 3);
            BuildProperty(GetNamedFileProperty, null, "creator", 3);
            BuildProperty(GetNamedFileProperty, null, "creationDate", 3);
            BuildProperty(GetFalse, SetNothing, "delay", 1);
            BuildProperty(GetDirty, SetDirty, "dirty", 1);
            BuildProperty(GetFalse, SetDisclose, "disclosed", 1);
            BuildProperty(GetFalse, null, "dynamicXFAForm", 3);
            BuildProperty(GetDataObjects, null, "dataObjects", 3);
            BuildProperty(GetDocID, null, "docID", 3);
            BuildProperty(GetDocumentFileName, null, "documentFileName", 3);
            BuildProperty(GetFileSize, null, "filesize", 3);
            BuildProperty(GetExternal, null, "external", 3);
            BuildProperty(GetIcons, null, "icons", 3);
            BuildProperty(GetNamedFileProperty, SetNamedFileProperty, "keywords", 1);
            BuildProperty(GetNamedFileProperty, null, "modDate", 3);
            BuildProperty(GetFalse, SetNothing, "nocache", 1);
            BuildProperty(GetNumFields, null, "numFields", 3);
            BuildProperty(GetNumTemplates, null, "numTemplates", 3);
            BuildProperty(GetNumPages, null, "numPages", 3);
            BuildProperty(GetPath, null, "path", 3);
            BuildProperty(GetTrue, null, "permStatusReady", 3);
            BuildProperty(GetNamedFileProperty, null, "producer", 3);
            BuildProperty(GetRequiresFullSave, null, "requiresFullSave", 3);
            BuildProperty(GetSecurityHandler, null, "securityHandler", 3);
            BuildProperty(GetNamedFileProperty, SetNamedFileProperty, "subject", 1);
            BuildProperty(GetTemplates, null, "templates", 3);
            BuildProperty(GetNamedFileProperty, SetNamedFileProperty, "title", 1);
            BuildProperty(GetURL, null, "URL", 3);

            BuildPropertiesFinalizer();
            return true;
        }

        private bool GetBaseURL(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The catalog's BaseURI is handed to the engine unchanged.
            string sBaseURL = m_oDoc.DocCatalog.BaseURI;
            JavaScriptEngine.SetStringRVal(cx, sBaseURL, ref vp);
            return true;
        }

        private bool SetBaseURL(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The edit permission is checked before the value is converted, so a refused write has
            // no side effect.
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            // JS_ValueToString coerces non-string values, so assigning a number stores its string
            // form as the base URI.
            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, vp);
            string sUri = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

            // The catalog change sits inside a transaction, and the rebuild request is made after
            // it closes.
            m_oDoc.TransactionStart("*");
            m_oDoc.DocCatalog.BaseURI = sUri;
            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();

            return true;
        }

        private bool GetCalculate(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Reports the document's Calculate flag as a script boolean.
            JavaScriptEngine.SetBoolRVal(cx, m_oDoc.Calculate, ref vp);
            return true;
        }

        /// <summary>
        /// Returns the document's shared Collab only when the caller runs in the document's own
        /// context and that Collab is bound to this document. Any other context gets its own
        /// Collab, created once per context pointer and reused on later reads, so scripts in
        /// different contexts never share one Collab object.
        /// </summary>
        private bool GetCollab(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            /// It doesn't look like you can have a property on a per instance basis
            /// so if this script doesnt belong to the doc's context, create a new Collab and attach it to this Doc object.
            JSCollab oCollab = null;

            // is this the context the doc was created under
            if (cx == m_oDoc.JavaScriptContext.Context && m_oDoc.JavaScriptContext.JSCollab.Doc == m_oDoc)
            {
                oCollab = m_oDoc.JavaScriptContext.JSCollab;
            }
            // if not use the alt collab
            else if (!m_oAlternateCollabs.TryGetValue(cx, out oCollab))
            {
                // Created in the caller's context cx, not in m_iContext, because the object is
                // returned to a script running there.
                oCollab = new JSCollab(m_oDoc);
                oCollab.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
                m_oAlternateCollabs[cx] = oCollab;
            }

            JavaScriptEngine.SetObjectRVal(cx, oCollab.Pointer, ref vp);

            return true;
        }

        private bool SetCalculate(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The raw value is read with JSVAL_TO_BOOLEAN without a type check, and the setter
            // runs only when the value actually changes.
            bool bCalculate = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            if (bCalculate != m_oDoc.Calculate)
            {
                m_oDoc.Calculate = bCalculate;
            }

            return true;
        }

        private bool GetNamedFileProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Translates the script property id, such as "modDate", into the info-dictionary key,
            // then lets m_oInfo read it.
            string sID = GetStandardFileProperty(cx, id);

            return m_oInfo.GetFileProperty(cx, sID, ref vp);
        }

        private bool SetNamedFileProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // One edit check covers all four writable names routed here: author, keywords, subject
            // and title.
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            string sID = GetStandardFileProperty(cx, id);

            return m_oInfo.SetFileProperty(cx, sID, ref vp);
        }

        /// <summary>
        /// Converts the engine property id to a string through an unmanaged buffer of JSValueSize
        /// bytes, then maps the script name to the capitalised info key; for example "creationDate"
        /// becomes "CreationDate".
        /// </summary>
        private string GetStandardFileProperty(IntPtr cx, IntPtr pID)
        {
            IntPtr localIDVal = Marshal.AllocHGlobal(JavaScriptEngine.JSValueSize);
            JavaScriptEngine.JS_IdToValue(cx, pID, localIDVal);
            // The string is extracted before the buffer is freed on the next step, so nothing
            // reads the buffer after FreeHGlobal.
            string localID = JavaScriptEngine.CreateJSValue(localIDVal).ToString(cx);
            Marshal.FreeHGlobal(localIDVal);


            switch (localID)
            {
                case "author":
                    return "Author";
                case "creator":
                    return "Creator";
                case "creationDate":
                    return "CreationDate";
                case "modDate":
                    return "ModDate";
                case "keywords":
                    return "Keywords";
                case "producer":
                    return "Producer";
                case "subject":
                    return "Subject";
                case "title":
                    return "Title";
            }

            // An id outside the eight handled names asserts in debug builds and falls back to the
            // "Author" key in release builds.
            Debug.Assert(false);
            return "Author";
        }

        private bool GetDirty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Mirrors the document's IsDirty flag.
            bool bDirty = m_oDoc.IsDirty;
            JavaScriptEngine.SetBoolRVal(cx, bDirty, ref vp);
            return true;
        }

        private bool SetDirty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Any script can set or clear the dirty flag; the value is read raw with
            // JSVAL_TO_BOOLEAN and no permission is checked.
            m_oDoc.IsDirty = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            return true;
        }

        private bool SetDisclose(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The privilege check runs before the type check, so an unprivileged caller gets
            // NotAllowedError even for a non-boolean value.
            if (!m_oDoc.JavaScriptContext.HasPrivileges(true, false))
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            // Unlike the calculate and dirty setters, a non-boolean value is rejected with
            // TypeError instead of being read as a boolean.
            if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            {
                return ThrowError(cx, JSErrorEnum.TypeError);
            }

            bool bDisclose = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            m_oDoc.JavaScriptContext.Disclosed = bDisclose;

            return true;
        }

        /// <summary>
        /// Builds a script array with one data object per file attachment, in catalog order. The
        /// array is stored in vp before it is filled, so a null attachment list still yields an
        /// empty array rather than no value.
        /// </summary>
        private bool GetDataObjects(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            List<FileAttachment> oAttachments = m_oDoc.DocCatalog.FileAttachments;

            IntPtr oArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            JavaScriptEngine.SetObjectRVal(cx, oArray, ref vp);

            if (oAttachments != null)
            {
                for (int i = 0; i < oAttachments.Count; ++i)
                {
                    FileAttachment oFileAttachment = oAttachments[i];
                    // GetJSDataObject returns the cached wrapper when one exists, so element i is
                    // the same object that getDataObject returns for that name.
                    IntPtr oVal = JavaScriptEngine.OBJECT_TO_JSVAL(GetJSDataObject(cx, oFileAttachment).Pointer);
                    JavaScriptEngine.JS_SetElement(cx, oArray, i, ref oVal);
                }
            }

            return true;
        }

        /// <summary>
        /// Linear search over the attachments by decoded name; returns null when no attachment
        /// matches or the list is null.
        /// </summary>
        private JSData GetJSDataObject(IntPtr cx, string pName)
        {
            List<FileAttachment> oAttachments = m_oDoc.DocCatalog.FileAttachments;

            if (oAttachments != null)
            {
                foreach (FileAttachment oFileAttachment in oAttachments)
                {
                    string sName = oFileAttachment.Name;
                    // Attachment names may be stored as encoded Unicode PDF text strings; they are
                    // decoded so the comparison uses the same readable name that scripts pass in.
                    if (PDFTextString.IsEncodedUnicode(sName))
                    {
                        sName = new PDFTextString(PDFUtil.StrToByte(sName)).Value;
                    }

                    if (sName == pName)
                    {
                        return GetJSDataObject(cx, oFileAttachment);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Decodes the attachment name the same way as the lookup overload and uses it as the cache
        /// key; the first call creates the engine object in cx and later calls reuse it. If two
        /// attachments decode to the same name, both map to the wrapper made first.
        /// </summary>
        private JSData GetJSDataObject(IntPtr cx, FileAttachment pFileAttachment)
        {
            JSData oData = null;

            string sName = pFileAttachment.Name;
            if (PDFTextString.IsEncodedUnicode(sName))
            {
                sName = new PDFTextString(PDFUtil.StrToByte(sName)).Value;
            }

            if (!m_oData.TryGetValue(sName, out oData))
            {
                oData = new JSData(this, pFileAttachment, sName);
                oData.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
                m_oData[sName] = oData;
            }

            return oData;
        }

        /// <summary>
        /// Reads the trailer ID array; with no array or fewer than two entries it returns without
        /// setting vp. Otherwise each entry is hex-encoded, its angle brackets stripped and
        /// uppercased, so "&lt;a1b2&gt;" becomes "A1B2", and both strings go into a two-element
        /// array.
        /// </summary>
        private bool GetDocID(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            PDFArray oDocID = m_oDoc.Trailer.ID;
            if (oDocID == null || oDocID.Length < 2)
            {
                return true;
            }

            IntPtr oArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            string soID1 = (oDocID[0] as PDFString).EncodeHexValue.Trim('<', '>').ToUpper();
            string soID2 = (oDocID[1] as PDFString).EncodeHexValue.Trim('<', '>').ToUpper();

            IntPtr oVal = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, soID1));
            JavaScriptEngine.JS_SetElement(cx, oArray, 0, ref oVal);

            oVal = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, soID2));
            JavaScriptEngine.JS_SetElement(cx, oArray, 1, ref oVal);

            JavaScriptEngine.SetObjectRVal(cx, oArray, ref vp);

            return true;
        }

        private bool GetDocumentFileName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Path.GetFileName drops the directories, so "C:\docs\a.pdf" is reported as "a.pdf".
            string sDocFileName = Path.GetFileName(m_oDoc.FileName);
            JavaScriptEngine.SetStringRVal(cx, sDocFileName, ref vp);

            return true;
        }

        private bool GetExternal(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // you should never see a doc with external links
            JavaScriptEngine.SetBoolRVal(cx, false, ref vp);
            return true;
        }

        /// <summary>
        /// Returns null when there are no named icons; otherwise returns an array of icon objects,
        /// one per appearance-stream name, in sorted name order.
        /// </summary>
        private bool GetIcons(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            Dictionary<string, FormObject> oIcons = m_oDoc.DocCatalog.AppearanceStreams;

            if (oIcons == null || oIcons.Count == 0)
            {
                JavaScriptEngine.SetNullRVal(cx, ref vp);
                return true;
            }

            // sort the names asc
            List<string> oIconNames = new List<string>(oIcons.Keys);
            // List<string>.Sort with no comparer uses the default culture-sensitive string
            // comparison.
            oIconNames.Sort();

            // create an array of names
            IntPtr oIconsArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            JavaScriptEngine.SetObjectRVal(cx, oIconsArray, ref vp);

            for (int i = 0; i < oIconNames.Count; ++i)
            {
                // GetIcon(string) also fills m_oDocIcons, so listing the icons caches a wrapper
                // for each one.
                IntPtr oVal = JavaScriptEngine.OBJECT_TO_JSVAL(GetIcon(oIconNames[i]));
                JavaScriptEngine.JS_SetElement(cx, oIconsArray, i, ref oVal);
            }

            return true;
        }

        /// <summary>
        /// The size is asked from FileSource only when LocalFileName has a directory part. A bare
        /// name such as "a.pdf" gives an empty directory and a null name gives null; both report 0.
        /// </summary>
        private bool GetFileSize(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            Int32 iFileSize = 0;
            string sDirectory = Path.GetDirectoryName(m_oDoc.LocalFileName);
            if (sDirectory != null && sDirectory.Length > 0)
            {
                iFileSize = (Int32)m_oDoc.FileSource.GetFileSize();
            }

            JavaScriptEngine.SetIntRVal(cx, iFileSize, ref vp);
            return true;
        }

        private bool GetNumFields(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            int iTerminalFields = 0;
            // Each link of the chain is null-checked, so a document without a form reports 0
            // fields.
            if (m_oDoc != null && m_oDoc.DocCatalog != null && m_oDoc.DocCatalog.AcroForm != null)
            {
                // Only terminal fields are counted, which matches GetNthFieldName's indexing.
                iTerminalFields = m_oDoc.DocCatalog.AcroForm.CountTerminal;
            }

            JavaScriptEngine.SetIntRVal(cx, iTerminalFields, ref vp);

            return true;
        }

        private bool GetNumTemplates(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Delegates the count to the catalog.
            int iTemplateCount = m_oDoc.DocCatalog.GetNumTemplates();
            JavaScriptEngine.SetIntRVal(cx, iTemplateCount, ref vp);

            return true;
        }

        /// <summary>
        /// Builds an array with one JSTemplate wrapper per template index. The array is set into vp
        /// first; if creating one wrapper yields no object, the method returns with only the
        /// elements made before it.
        /// </summary>
        private bool GetTemplates(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr oArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            JavaScriptEngine.SetObjectRVal(cx, oArray, ref vp);

            int iTemplateCount = m_oDoc.DocCatalog.GetNumTemplates();
            for (int i = 0; i < iTemplateCount; ++i)
            {
                IntPtr oVal = JavaScriptEngine.JSVAL_NULL;

                JSTemplate oJSTemplate = new JSTemplate(this, i);

                IntPtr oJSTemplateObj = oJSTemplate.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
                if (oJSTemplateObj == IntPtr.Zero)
                {
                    oVal = JavaScriptEngine.JSVAL_NULL;
                    return true;
                }

                oVal = JavaScriptEngine.OBJECT_TO_JSVAL(oJSTemplateObj);
                JavaScriptEngine.JS_SetElement(cx, oArray, i, ref oVal);
            }

            return true;
        }

        private bool GetNumPages(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The page count comes straight from the catalog's Pages collection.
            int iNumPages = m_oDoc.DocCatalog.Pages.Count;
            JavaScriptEngine.SetIntRVal(cx, iNumPages, ref vp);

            return true;
        }

        private bool GetPath(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The local path is converted to the device-independent form by PlatformToDIPath
            // before it is returned.
            string sPath = m_oDoc.LocalFileName;
            sPath = PlatformToDIPath(sPath);
            JavaScriptEngine.SetStringRVal(cx, sPath, ref vp);

            return true;
        }

        private bool GetRequiresFullSave(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // True when the document is new or temporary; the non-short-circuit | evaluates both
            // properties.
            bool bOn = m_oDoc.IsNew | m_oDoc.IsTemp;
            JavaScriptEngine.SetBoolRVal(cx, bOn, ref vp);

            return true;
        }

        private bool GetSecurityHandler(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Any enabled security is reported as the "Standard" handler name; otherwise the
            // property is null.
            if (m_oDoc.SecurityEnabled)
            {
                JavaScriptEngine.SetStringRVal(cx, "Standard", ref vp);
            }
            else
            {
                JavaScriptEngine.SetNullRVal(cx, ref vp);
            }

            return true;
        }

        private bool GetURL(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string sFullURL = "";
            if (m_oDoc.DMSDocument != null)
            {
                sFullURL = Dependencies.PDFFactory.Worker.GetPDFPathResolver().GetURIForStamp(m_oDoc, m_oDoc.DMSDocument.RemoteFilePath);
            }
            else
            {
                sFullURL = m_oDoc.LocalFileName;
                sFullURL = sFullURL.TrimStart('/');
                sFullURL = sFullURL.Replace('\\', '/');
                if (sFullURL.IndexOf(':') > -1)
                {
                    // The colon is replaced after escaping, so every colon in the escaped path,
                    // not only the drive letter's, becomes '|'.
                    sFullURL = "file:///" + Uri.EscapeUriString(sFullURL).Replace(':', '|');
                }
                else
                {
                    sFullURL = "file:///" + Uri.EscapeUriString(sFullURL);
                }
            }
            JavaScriptEngine.SetStringRVal(cx, sFullURL, ref vp);
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each script method is registered with its name and a declared argument count. The
        /// GetField and GetIcon entries bind to the callback overloads, because only those
        /// signatures match the method delegate.
        /// </summary>
        protected override bool BuildMethods()
        {
            BuildMethod(AddIcon, "addIcon", 2);
            BuildMethod(AddField, "addField", 4);
            BuildMethod(CalculateNow, "calculateNow", 0);
            BuildMethod(CreateDataObject, "createDataObject", 2);
            BuildMethod(ExportDataObject, "exportDataObject", 1);
            BuildMethod(GetDataObject, "getDataObject", 1);
            BuildMethod(GetDataObjectContents, "getDataObjectContents", 1);
            BuildMethod(GetField, "getField", 1);
            BuildMethod(GetIcon, "getIcon", 1);
            BuildMethod(GetNthFieldName, "getNthFieldName", 1);
            BuildMethod(GetNthTemplate, "getNthTemplate", 1);
            BuildMethod(GetOCGs, "getOCGs", 0);
            BuildMethod(GetPageBox, "getPageBox", 0);
            BuildMethod(GetPageLabel, "getPageLabel", 0);
            BuildMethod(GetPageRotation, "getPageRotation", 0);
            BuildMethod(GetTemplate, "getTemplate", 1);
            BuildMethod(GotoNamedDest, "gotoNamedDest", 1);
            BuildMethod(ImportDataObject, "importDataObject", 1);
            BuildMethod(ImportIcon, "importIcon", 1);
            BuildMethod(ResetForm, "resetForm", 0);
            BuildMethod(GetPrintParams, "getPrintParams", 0);

            BuildMethod(MovePage, "movePage", 0);
            BuildMethod(NewPage, "newPage", 0);
            BuildMethod(OpenDataObject, "openDataObject", 1);
            BuildMethod(RemoveDataObject, "removeDataObject", 1);
            BuildMethod(RemoveIcon, "removeIcon", 1);
            BuildMethod(SetDataObjectContents, "setDataObjectContents", 2);
            BuildMethod(SetPageBoxes, "setPageBoxes", 0);
            BuildMethod(SetPageLabels, "setPageLabels", 0);
            BuildMethod(SetPageRotations, "setPageRotations", 0);
            BuildMethod(SpawnPageFromTemplate, "spawnPageFromTemplate", 1);
            BuildMethod(SubmitForm, "submitForm", 0);
            BuildMethod(SyncAnnotScan, "syncAnnotScan", 0);

            BuildMethodsFinalizer();
            return true;
        }

        /// <summary>
        /// Needs edit permission and two arguments: cName must be a string and icon must be an
        /// object that GetIcon(IntPtr) recognises. The icon's form object is stored as a named
        /// appearance stream, the wrapper is renamed and cached under the new name, and any cache
        /// entry under its old name is left in place.
        /// </summary>
        private bool AddIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            // The arguments are collected into a dictionary keyed by the listed parameter names;
            // an argument that was not supplied is simply absent, which the TryGetValue checks
            // below turn into MissingArgError.
            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cName", "icon" });

            string sName = null;
            IntPtr oNameVal;
            if (oOptionalParameters.TryGetValue("cName", out oNameVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(oNameVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oNameVal);
                sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            JSIcon oIcon = null;
            IntPtr oIconVal;
            if (oOptionalParameters.TryGetValue("icon", out oIconVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(oIconVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                IntPtr oIconObj = JavaScriptEngine.JSVAL_TO_OBJECT(oIconVal);
                // Only icons already known to this Doc, by pointer or as a named document icon,
                // are accepted.
                oIcon = GetIcon(oIconObj);
                if (oIcon == null)
                {
                    return ThrowError(cx, JSErrorEnum.GeneralError);
                }
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            // The catalog change and the cache update happen inside one transaction, and the
            // rebuild is requested after it closes.
            m_oDoc.TransactionStart("*");
            m_oDoc.DocCatalog.AddAppearanceStream(oIcon.FormObject, sName);
            oIcon.Name = sName;
            m_oDocIcons[sName] = oIcon;
            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();

            return true;
        }

        /// <summary>
        /// Adds a form field of a given type on a page and returns its script wrapper. Each of
        /// cName, cFieldType, nPage and oCoords must be present and of the right type, the page
        /// must exist, and the type must be one of the seven supported names.
        /// </summary>
        private bool AddField(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanAddFormFields)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            // All four arguments are required according to the spec and newer Adobe doc
            // say that more than four arguments cause an error
            if (argc < 1)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (argc > 4)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cName", "cFieldType", "nPageNum", "oCoords" });

            IntPtr oJSVal;
            IntPtr jsString;
            string sName = null;
            if (oOptionalParameters.TryGetValue("cName", out oJSVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            string sFieldType = null;
            if (oOptionalParameters.TryGetValue("cFieldType", out oJSVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                sFieldType = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            int iPageNum = 0;
            if (oOptionalParameters.TryGetValue("nPageNum", out oJSVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_INT(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
                // JSVAL_IS_INT accepts only values the engine holds as integers; anything else,
                // such as a string, raises TypeError.
                iPageNum = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            BBRectangleF oCoords = BBRectangleF.Empty;
            if (oOptionalParameters.TryGetValue("oCoords", out oJSVal))
            {
                // An oCoords value that cannot be read as a rectangle is reported as TypeError.
                if (!JSArrayToRectangle(cx, oJSVal, out oCoords))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            // Check page number range
            if (iPageNum < 0 || iPageNum >= m_oDoc.DocCatalog.Pages.Count)
            {
                // This check runs only after all four arguments passed their type checks, so a
                // mistyped argument reports TypeError even when the page number is also out of
                // range.
                return ThrowError(cx, JSErrorEnum.RangeError);
            }
            Page oPage = m_oDoc.DocCatalog.Pages[iPageNum];
            AcroForm oForm = m_oDoc.DocCatalog.CreateAcroForm();

            FormFieldTypeEnu oFormType = FormFieldTypeEnu.Text;
            // The type names are case-sensitive; "button" maps to a push button, and any other
            // name, for example "Text", returns NotSupportedError.
            switch (sFieldType)
            {
                // valid
                case "text":
                    oFormType = FormFieldTypeEnu.Text;
                    break;
                case "button":
                    oFormType = FormFieldTypeEnu.Pushbutton;
                    break;
                case "combobox":
                    oFormType = FormFieldTypeEnu.Combobox;
                    break;
                case "listbox":
                    oFormType = FormFieldTypeEnu.Listbox;
                    break;
                case "checkbox":
                    oFormType = FormFieldTypeEnu.Checkbox;
                    break;
                case "radiobutton":
                    oFormType = FormFieldTypeEnu.Radiobutton;
                    break;
                case "signature":
                    oFormType = FormFieldTypeEnu.Signature;
                    break;
                default:
                    return ThrowError(cx, JSErrorEnum.NotSupportedError);
            }

            AcroFormField oField = oForm.AddField(oFormType, oPage);
            AnnotationWidget oWidget = oField.Widget;
            // The widget is put into edit mode before its rectangle changes; the script
            // coordinates are converted from the page's user space to page space first.
            oWidget.Edit();
            oWidget.RectangleF = ConvertFromUserSpaceRect(oPage, oCoords);

            int MatchedFields = 0;
            // The new field is grouped under the requested name; the name is applied here, after
            // the field was created on the page.
            oField.MoveFieldToGroup(oForm, sName, out MatchedFields);

            // The appearance is rebuilt after grouping, so it reflects the field's final name and
            // rectangle.
            oWidget.Rebuild();

            // When grouping put the field under a parent, any cached wrapper for that name is
            // dropped so the GetField below builds one against the current field tree.
            if (oField.Parent != null)
            {
                DropField(sName);
            }

            IntPtr ptr = GetField(sName);
            JavaScriptEngine.SetObjectRVal(cx, ptr, ref rval);

            return true;
        }

        private bool CalculateNow(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Any argument raises NumberOfArgsError; this path returns false itself instead of
            // returning ThrowError's result.
            if (argc != 0)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            AcroForm oAcroForm = m_oDoc.DocCatalog.AcroForm;
            if (oAcroForm != null)
            {
                // Runs the form's calculation with a null argument; a document without a form does
                // nothing and still returns true.
                oAcroForm.ProcessCalculate(null);
            }

            return true;
        }

        /// <summary>
        /// Needs edit permission and two to four arguments; cName and cValue must be strings and
        /// cMIMEType defaults to "text/plain". An attachment with the same name is deleted and its
        /// wrapper uncached before the new attachment is added from the value's bytes. The MIME
        /// type is set, and the refresh and rebuild requested, only when the add succeeds.
        /// </summary>
        private bool CreateDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc < 2)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (argc > 4)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cName", "cValue", "cMIMEType", "cCryptFilter" });

            IntPtr oJSVal;
            IntPtr jsString;

            string sName = null;
            if (oOptionalParameters.TryGetValue("cName", out oJSVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            string sValue = null;
            if (oOptionalParameters.TryGetValue("cValue", out oJSVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                sValue = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            string sMIMEType = "text/plain";
            if (oOptionalParameters.TryGetValue("cMIMEType", out oJSVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                sMIMEType = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }

            // The lookup uses the decoded attachment name, so a Unicode-encoded attachment with
            // the same readable name is replaced as well.
            JSData oData = GetJSDataObject(cx, sName);

            // if object exists, remove it.
            if (oData != null)
            {
                // The old attachment is deleted outside the transaction that adds the new one.
                m_oDoc.DocCatalog.DeleteFileAttachment(oData.FileAttachment);
                m_oData.Remove(sName);
            }

            // The value string is turned into bytes by PDFUtil.StrToByte and wrapped in a
            // MemoryStream for AddFileAttachment.
            MemoryStream oFileStream = new MemoryStream(PDFUtil.StrToByte(sValue));

            m_oDoc.TransactionStart("*");
            // The name is passed both as the attachment name and as its file name.
            FileAttachment oFileAttachment = m_oDoc.DocCatalog.AddFileAttachment(sName, sName, oFileStream, -1);
            if (oFileAttachment != null)
            {
                oFileAttachment.PDFFileSpec.SetMIMEType(sMIMEType);
                m_oDoc.JavaScriptContext.RefreshDocument = true;
                m_oDoc.TransactionSetRebuildDoc();
            }
            m_oDoc.TransactionEnd();

            return true;
        }

        /// <summary>
        /// Saves or opens an embedded attachment through the Documents host. A cDIPath argument is
        /// allowed only when it is null, so scripts cannot choose the target path; an unknown name
        /// does nothing and returns true.
        /// </summary>
        private bool ExportDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // name can either be a FileAttachment name or index into the file attachments
            if (argc < 1)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cName", "cDIPath", "bAllowAuth", "nLaunch" });

            IntPtr oJSVal;
            IntPtr jsString;

            string sName = null;
            if (oOptionalParameters.TryGetValue("cName", out oJSVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (oOptionalParameters.TryGetValue("cDIPath", out oJSVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_NULL(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.NotAllowedError);
                }
            }

            JSData oData = GetJSDataObject(cx, sName);
            if (oData != null)
            {
                int iLaunch = 0;
                if (oOptionalParameters.TryGetValue("nLaunch", out oJSVal))
                {
                    if (!JavaScriptEngine.JSVAL_IS_INT(oJSVal))
                    {
                        return ThrowError(cx, JSErrorEnum.TypeError);
                    }

                    iLaunch = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
                }

                FileAttachment.FileAttachmentLaunchMode oLaunchMode = FileAttachment.FileAttachmentLaunchMode.Save;
                // nLaunch 0, 1 and 2 select Save, SaveAndOpen and Open; any other integer, such as
                // 5, keeps the Save default.
                switch (iLaunch)
                {
                    case 0:
                        oLaunchMode = FileAttachment.FileAttachmentLaunchMode.Save;
                        break;
                    case 1:
                        oLaunchMode = FileAttachment.FileAttachmentLaunchMode.SaveAndOpen;
                        break;
                    case 2:
                        oLaunchMode = FileAttachment.FileAttachmentLaunchMode.Open;
                        break;
                }

                m_oDoc.Documents.DoFileAttachmentLaunch(oData.FileAttachment, oLaunchMode);
            }

            return true;
        }

        /// <summary>
        /// Takes exactly one argument, coerced to a string, and returns the cached data object or
        /// null when no attachment decodes to that name.
        /// </summary>
        private bool GetDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // name can either be a FileAttachment name
            if (argc != 1)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

            JSData oData = GetJSDataObject(cx, sName);
            if (oData == null)
            {
                JavaScriptEngine.SetNullRVal(cx, ref rval);
                return true;
            }

            JavaScriptEngine.SetObjectRVal(cx, oData.Pointer, ref rval);

            return true;
        }

        /// <summary>
        /// Returns a new read-stream object over the attachment's FileStream on every call; stream
        /// objects are not cached, unlike the data object. A missing name yields null.
        /// </summary>
        private bool GetDataObjectContents(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // name can either be a File Attachment name
            if (argc < 1)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            // Only cName is read; bAllowAuth is accepted but has no effect here.
            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cName", "bAllowAuth" });

            IntPtr oJSVal;

            if (!oOptionalParameters.TryGetValue("cName", out oJSVal))
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
            string sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

            JSData oData = GetJSDataObject(cx, sName);
            if (oData == null)
            {
                JavaScriptEngine.SetNullRVal(cx, ref rval);
                return true;
            }

            JSReadStream oStream = new JSReadStream(oData.FileAttachment.FileStream);

            IntPtr ptr = oStream.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            JavaScriptEngine.SetObjectRVal(cx, ptr, ref rval);

            return true;
        }

        /// <summary>
        /// Script getField: exactly one argument, coerced to a string, resolved through
        /// GetField(string); an unknown field or missing form gives null.
        /// </summary>
        private bool GetField(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 1)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

            IntPtr ptr = GetField(sName);
            if (ptr == IntPtr.Zero)
            {
                JavaScriptEngine.SetNullRVal(cx, ref rval);
                return true;
            }

            JavaScriptEngine.SetObjectRVal(cx, ptr, ref rval);
            return true;
        }

        /// <summary>
        /// Script getIcon: exactly one argument, coerced to a string, resolved through
        /// GetIcon(string); an unknown name gives null.
        /// </summary>
        private bool GetIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 1)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

            IntPtr ptr = GetIcon(sName);
            if (ptr == IntPtr.Zero)
            {
                JavaScriptEngine.SetNullRVal(cx, ref rval);
                return true;
            }

            JavaScriptEngine.SetObjectRVal(cx, ptr, ref rval);
            return true;
        }

        /// <summary>
        /// Returns the optional-content groups as script objects, or null when the document has no
        /// OCProperties. Without nPage every group in the document is returned; with a valid page
        /// only the groups that page uses; an out-of-range page raises RangeError. Each group gets
        /// a new JSOCG wrapper on every call.
        /// </summary>
        private bool GetOCGs(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "nPage" });

            int iPageNum = -1;
            IntPtr oJSVal;

            if (oOptionalParameters.TryGetValue("nPage", out oJSVal))
            {
                // nPage is read with JSVAL_TO_INT without a type check; a negative value takes the
                // all-groups branch.
                iPageNum = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
            }

            OCProperties oProps = m_oDoc.DocCatalog.OCProperties;
            if (oProps != null)
            {
                List<OCGroup> oGroups = null;
                if (iPageNum < 0)
                {
                    // The -1 default from an absent nPage lands here.
                    oGroups = oProps.GetOCGroups();
                }
                // We're checking to see if the group is used on the page, not just on the document.  This should ensure we only get the groups that are used on the page.
                else if (0 <= iPageNum && iPageNum < m_oDoc.DocCatalog.Pages.Count)
                {
                    Page iPage = m_oDoc.DocCatalog.Pages[iPageNum];
                    oGroups = new List<OCGroup>();

                    // The page is loaded and its content stream parsed into a throwaway PDFContent
                    // so that page.GetOCGroups can report the groups the content uses.
                    iPage.LoadPage(-1);
                    PDFContentParse oParser = new PDFContentParse(iPage.PageContentStream);
                    PDFContent oContent = new PDFContent((IImageCache)null, (ILargeImageTracker)null);
                    // Parsing covers the crop box divided by the page's UserUnit; with UserUnit 2,
                    // a 0,0,1224,1584 crop box is parsed as 0,0,612,792.
                    oParser.ParsePage(oContent, (IBBCompletable<float>)null, BBRectangleF.Scale(iPage.CropBox, 1.0f / iPage.UserUnit), System.Threading.CancellationToken.None);

                    oGroups.AddRange(iPage.GetOCGroups());
                }
                else
                {
                    return ThrowError(cx, JSErrorEnum.RangeError);
                }

                IntPtr oOCGs = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
                if (oGroups != null)
                {
                    for (int i = 0; i < oGroups.Count; ++i)
                    {
                        JSOCG oJSOCG = new JSOCG(m_oDoc, oGroups[i]);
                        // The wrapper is created in m_iContext but initialised with the caller's
                        // cx.
                        IntPtr oVal = JavaScriptEngine.OBJECT_TO_JSVAL(oJSOCG.JSNewObject(m_iContext, IntPtr.Zero, IntPtr.Zero));
                        oJSOCG.Initialize(cx);
                        JavaScriptEngine.JS_SetElement(cx, oOCGs, i, ref oVal);
                    }
                }

                JavaScriptEngine.SetObjectRVal(cx, oOCGs, ref rval);
            }
            else
            {
                JavaScriptEngine.SetNullRVal(cx, ref rval);
            }

            return true;
        }

        /// <summary>
        /// Returns one page box as a script array in user-space coordinates. cBox defaults to
        /// "Crop" and nPage to 0; "BBox" returns the crop box as "Crop" does, an unknown name
        /// raises RangeError, and so does a page outside 0..Count-1.
        /// </summary>
        private bool GetPageBox(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc > 2)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cBox", "nPage" });

            int iPageNum = 0;
            string sBox = "Crop";
            IntPtr oJSVal;
            if (oOptionalParameters.TryGetValue("cBox", out oJSVal))
            {
                IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                sBox = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }
            if (oOptionalParameters.TryGetValue("nPage", out oJSVal))
            {
                iPageNum = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
            }

            if (0 <= iPageNum && iPageNum < m_oDoc.DocCatalog.Pages.Count)
            {
                Page oJSPage = m_oDoc.DocCatalog.Pages[iPageNum];

                BBRectangleF oBox = BBRectangleF.Empty;
                switch (sBox)
                {
                    case "Art":
                        oBox = oJSPage.ArtBox;
                        break;
                    case "Bleed":
                        oBox = oJSPage.BleedBox;
                        break;
                    case "BBox":
                        oBox = oJSPage.CropBox;
                        break;
                    case "Crop":
                        oBox = oJSPage.CropBox;
                        break;
                    case "Media":
                        oBox = oJSPage.MediaBox;
                        break;
                    case "Trim":
                        oBox = oJSPage.TrimBox;
                        break;
                    default:
                        return ThrowError(cx, JSErrorEnum.RangeError);
                }
                // The box is converted from page space to the page's user space before it is
                // returned, the reverse of the conversion done in setPageBoxes.
                oBox = ConvertToUserSpaceRect(oJSPage, oBox);

                Mirilix.JavaScript.Interfaces.IJSValue oJSbox = JavaScriptEngine.CreateJSValue(RectangleToJSArray(cx, oBox));
                JavaScriptEngine.SetObjectRVal(cx, oJSbox.ToObject, ref rval);
                return true;
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.RangeError);
            }
        }

        /// <summary>
        /// At most one argument; nPage defaults to 0 and must name an existing page, otherwise
        /// RangeError. The label text comes from the page's PageLabel(true).
        /// </summary>
        private bool GetPageLabel(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc > 1)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "nPage" });

            IntPtr oJSVal;
            int iPageNum = 0;

            if (oOptionalParameters.TryGetValue("nPage", out oJSVal))
            {
                iPageNum = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
            }

            if (0 <= iPageNum && iPageNum < m_oDoc.DocCatalog.Pages.Count)
            {
                string sPageLabel = m_oDoc.DocCatalog.Pages[iPageNum].PageLabel(true);
                JavaScriptEngine.SetStringRVal(cx, sPageLabel, ref rval);

                return true;
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.RangeError);
            }
        }

        /// <summary>
        /// Returns the page's stored Rotate value for nPage (default 0), raising RangeError for a
        /// page outside the document.
        /// </summary>
        private bool GetPageRotation(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc > 1)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "nPage" });

            IntPtr oJSVal;
            int iPageNum = 0;

            if (oOptionalParameters.TryGetValue("nPage", out oJSVal))
            {
                iPageNum = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
            }

            if (0 <= iPageNum && iPageNum < m_oDoc.DocCatalog.Pages.Count)
            {
                JavaScriptEngine.SetIntRVal(cx, m_oDoc.DocCatalog.Pages[iPageNum].Rotate, ref rval);

                return true;
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.RangeError);
            }
        }

        /// <summary>
        /// Attaches a file under cName: needs edit permission, one to three arguments and a string
        /// name. With no cDIPath the user picks a file and cancelling returns false; a supplied
        /// path is converted to a platform path and also needs script privileges. An existing
        /// attachment of the same name is removed first, and the result is whether the add
        /// succeeded.
        /// </summary>
        private bool ImportDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc < 1)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (argc > 3)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalArgs = ProcessOptionalParameters(cx, argc, argv, new[] { "cName", "cDIPath", "cCryptFilter" });

            string sAttachmentName = null;

            IntPtr oJSVal;
            if (oOptionalArgs.TryGetValue("cName", out oJSVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                sAttachmentName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            string sFilePath = null;

            if (oOptionalArgs.TryGetValue("cDIPath", out oJSVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                sFilePath = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

                // The script passes a device-independent path, which is converted to a platform
                // path before use.
                sFilePath = DIPathToPlatform(sFilePath);
            }

            // prompt the user if no path given
            if (sFilePath == null)
            {
                // An empty or null dialog result is treated as cancel.
                string sSelectFilePath = m_oDoc.Documents.DoSelectFile(DradeZa.Documents.SelectFileFilter.AllFiles);

                if (!string.IsNullOrEmpty(sSelectFilePath))
                {
                    sFilePath = sSelectFilePath;
                }
                else
                {
                    JavaScriptEngine.SetBoolRVal(cx, false, ref rval);
                    return true;
                }
            }
            else
            {
                // user supplied a path check privilege

                if (!m_oDoc.JavaScriptContext.HasPrivileges())
                {
                    // A script-chosen path needs privileges, while a path picked in the dialog
                    // does not.
                    return ThrowError(cx, JSErrorEnum.NotAllowedError);
                }
            }

            JSData oData = GetJSDataObject(cx, sAttachmentName);

            // if object exists, remove it.
            if (oData != null)
            {
                // The old attachment is deleted before the add is tried, so when the add fails the
                // document ends up with no attachment of that name.
                m_oDoc.DocCatalog.DeleteFileAttachment(oData.FileAttachment);
                m_oData.Remove(sAttachmentName);
            }

            m_oDoc.TransactionStart("*");
            // Success is judged only by AddFileAttachment returning a non-null attachment.
            bool bSuccess = (m_oDoc.DocCatalog.AddFileAttachment(sAttachmentName, sFilePath) != null);
            m_oDoc.TransactionEnd();

            if (bSuccess)
            {
                m_oDoc.JavaScriptContext.RefreshDocument = true;
                m_oDoc.TransactionSetRebuildDoc();
            }

            JavaScriptEngine.SetBoolRVal(cx, bSuccess, ref rval);

            return true;
        }

        /// <summary>
        /// Imports an image or page from a file as a named icon. cName is a required string;
        /// cDIPath and nPage are optional and type-checked, with nPage defaulting to 0. No path
        /// opens a graphics-file dialog, while a supplied path needs script privileges. The result
        /// is a status number for script.
        /// </summary>
        private bool ImportIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cName", "cDIPath", "nPage" });

            IntPtr oJSVal;
            IntPtr jsString;

            string sName = null;
            if (oOptionalParameters.TryGetValue("cName", out oJSVal))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(oJSVal))
                {
                    jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                    sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
                }
                else
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            string sIconPath = null;
            if (oOptionalParameters.TryGetValue("cDIPath", out oJSVal))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(oJSVal))
                {
                    jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                    sIconPath = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

                    // Convert from DI path to platform-specific path.
                    sIconPath = DIPathToPlatform(sIconPath);
                }
                else
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
            }

            int iPageNum = 0;
            if (oOptionalParameters.TryGetValue("nPage", out oJSVal))
            {
                if (JavaScriptEngine.JSVAL_IS_INT(oJSVal))
                {
                    iPageNum = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
                }
                else
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
            }

            // prompt the user if no path given
            if (sIconPath == null)
            {
                string sSelectFilePath = m_oDoc.Documents.DoSelectFile(DradeZa.Documents.SelectFileFilter.GraphicFiles);

                if (!string.IsNullOrEmpty(sSelectFilePath))
                {
                    sIconPath = sSelectFilePath;
                }
                else
                {
                    // A cancelled dialog returns 1 without changing the document.
                    JavaScriptEngine.SetIntRVal(cx, 1, ref rval);
                    return true;
                }
            }
            else
            {
                // user supplied a path check privilege
                if (!m_oDoc.JavaScriptContext.HasPrivileges())
                {
                    return ThrowError(cx, JSErrorEnum.NotAllowedError);
                }
            }

            FormObject oIconXObject;
            DradeZa.Annotations.AnnotationWidget.SetIconReturnEnu eIconReturnCode = DradeZa.Annotations.AnnotationWidget.SetIconReturnEnu.Success;

            // The import and the appearance-stream registration happen in one transaction; the
            // stream is added only when the import succeeds.
            m_oDoc.TransactionStart("*");

            eIconReturnCode = AnnotationWidget.ImportIcon(m_oDoc, sIconPath, iPageNum, out oIconXObject);

            // add the object to from xobjects
            if (eIconReturnCode == AnnotationWidget.SetIconReturnEnu.Success)
            {
                m_oDoc.DocCatalog.AddAppearanceStream(oIconXObject, sName);
            }
            m_oDoc.TransactionEnd();

            // Success returns the enum value as an integer, CouldNotOpenFile returns -1 and
            // InvalidPage returns -2; any other code leaves rval unchanged.
            switch (eIconReturnCode)
            {
                case DradeZa.Annotations.AnnotationWidget.SetIconReturnEnu.Success:
                    m_oDoc.TransactionSetRebuildDoc();
                    JavaScriptEngine.SetIntRVal(cx, (int)DradeZa.Annotations.AnnotationWidget.SetIconReturnEnu.Success, ref rval);
                    break;
                case DradeZa.Annotations.AnnotationWidget.SetIconReturnEnu.CouldNotOpenFile:
                    rval = JavaScriptEngine.INT_TO_JSVAL(-1);
                    break;
                case DradeZa.Annotations.AnnotationWidget.SetIconReturnEnu.InvalidPage:
                    rval = JavaScriptEngine.INT_TO_JSVAL(-2);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Exactly one argument, coerced to a template name; a new wrapper is made on every call
        /// and null is returned when creating its engine object yields no pointer.
        /// </summary>
        private bool GetTemplate(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc == 0)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (argc > 1)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

            JSTemplate oJSTemplate = new JSTemplate(this, sName);

            IntPtr oTemplateObject = oJSTemplate.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            if (oTemplateObject == IntPtr.Zero)
            {
                JavaScriptEngine.SetNullRVal(cx, ref rval);
                return true;
            }

            JavaScriptEngine.SetObjectRVal(cx, oTemplateObject, ref rval);

            return true;
        }

        /// <summary>
        /// Exactly one argument, read as an integer index into the form's terminal fields, the same
        /// set numFields counts; the field's full name is returned.
        /// </summary>
        private bool GetNthFieldName(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc == 0)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (argc > 1)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            int iIndex = JavaScriptEngine.JSVAL_TO_INT(argv[0]);

            // No form means no nth field, as with numFields.
            AcroFormField oNthField = m_oDoc.DocCatalog.AcroForm == null ? null : m_oDoc.DocCatalog.AcroForm.GetNthTerminalField(iIndex);

            if (oNthField == null)
            {
                // A missing form or an index with no field returns undefined, not null, unlike the
                // lookup methods above.
                rval = JavaScriptEngine.JSVAL_VOID;
            }
            else
            {
                JavaScriptEngine.SetStringRVal(cx, oNthField.NameFull, ref rval);
            }

            return true;
        }

        /// <summary>
        /// Like getTemplate but selects the template by integer index; a fresh wrapper is created
        /// on every call.
        /// </summary>
        private bool GetNthTemplate(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc == 0)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (argc > 1)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            int iIndex = JavaScriptEngine.JSVAL_TO_INT(argv[0]);

            JSTemplate oJSTemplate = new JSTemplate(this, iIndex);

            IntPtr oTemplateObject = oJSTemplate.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            if (oTemplateObject == IntPtr.Zero)
            {
                JavaScriptEngine.SetNullRVal(cx, ref rval);
                return true;
            }

            JavaScriptEngine.SetObjectRVal(cx, oTemplateObject, ref rval);

            return true;
        }

        /// <summary>
        /// Jumps to a named destination: the name is looked up in the Dests name tree, the entry
        /// must be a dictionary whose D entry resolves to an array, and that array becomes the
        /// destination passed to the Documents host. Any lookup that fails along the way returns
        /// true with no navigation.
        /// </summary>
        private bool GotoNamedDest(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 1)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cName" });

            IntPtr oJSVal;
            if (oOptionalParameters.TryGetValue("cName", out oJSVal))
            {
                string sDestName;
                IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oJSVal);
                sDestName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);


                // lookup destination
                PDFDictionary oDests = m_oDoc.DocCatalog.NameDictionaryLookup("Dests", sDestName) as PDFDictionary;
                if (oDests != null)
                {
                    // GetXRefItem resolves the D entry in case it is an indirect reference.
                    PDFArray oDest = m_oDoc.GetXRefItem(oDests["D"]) as PDFArray;
                    if (oDest != null)
                    {
                        DradeZa.Actions.Destination oTarget = new DradeZa.Actions.Destination(m_oDoc, oDest);
                        m_oDoc.Documents.DoDestination(oTarget);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Resets form fields to their defaults; needs fill-form permission and at most one
        /// argument. With no argument every field is reset; with an array of names only fields
        /// whose full name appears in it, so an empty array resets nothing. A non-object argument
        /// raises TypeError.
        /// </summary>
        private bool ResetForm(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanFillFormFields)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc > 1)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            List<string> oFieldNames = null;
            if (argc == 1)
            {
                oFieldNames = new List<string>();
                IntPtr oFields = argv[0];
                if (JavaScriptEngine.JSVAL_IS_OBJECT(oFields))
                {
                    IntPtr oFieldArray = IntPtr.Zero;
                    Mirilix.JavaScript.Interfaces.IJSValue oFieldsJSVal = JavaScriptEngine.CreateJSValue(oFields);
                    JavaScriptEngine.JS_ValueToObject(cx, oFieldsJSVal, ref oFieldArray);

                    uint iLength = 0;
                    JavaScriptEngine.JS_GetArrayLength(cx, oFieldArray, ref iLength);

                    // Each element is coerced to a string; an element that cannot be read is
                    // skipped after a debug assertion.
                    for (int i = 0; i < iLength; ++i)
                    {
                        IntPtr oNameVal = IntPtr.Zero;
                        if (JavaScriptEngine.JS_GetElement(cx, oFieldArray, i, ref oNameVal))
                        {
                            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oNameVal);
                            string sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
                            oFieldNames.Add(sName);
                        }
                        else
                        {
                            Debug.Assert(false, "Minor Error: There was a problem resetting one of the fields.  Open a support case for debugging if needed.");
                        }
                    }
                }
                else
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
            }

            List<string> oResetNames = new List<string>();

            // A document without a form returns true once the arguments have been validated.
            if (m_oDoc.DocCatalog.AcroForm == null)
            {
                return true;
            }
            foreach (AcroFormField oField in m_oDoc.DocCatalog.AcroForm)
            {
                // Names are matched exactly against NameFull; a partial name such as a parent name
                // does not match its children.
                if (oFieldNames == null || oFieldNames.Contains(oField.NameFull))
                {
                    // Don't reset duplicate terminal fields
                    if (!oResetNames.Contains(oField.NameFull))
                    {
                        // A full name shared by several terminal entries is reset once: for two
                        // widgets both named "a.b", only the first one found is reset.
                        oField.ResetData();
                        oResetNames.Add(oField.NameFull);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// return a new JSPrintParams object.
        /// </summary>
        public bool GetPrintParams(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 0)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            JSPrintParams oJSPrintParams = new JSPrintParams(this);

            IntPtr oJSPrintParamsObj = oJSPrintParams.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            if (oJSPrintParamsObj == IntPtr.Zero)
            {
                JavaScriptEngine.SetNullRVal(cx, ref rval);
                return true;
            }

            JavaScriptEngine.SetObjectRVal(cx, oJSPrintParamsObj, ref rval);

            oJSPrintParams.Intitialize(cx);

            // store the reference to the object
            m_oPrintParams[oJSPrintParamsObj] = oJSPrintParams;

            return true;
        }

        /// <summary>
        /// Get a JSPrintParams object from the current context.
        /// </summary>
        public JSPrintParams GetPrintParams(IntPtr val)
        {
            if (m_oPrintParams.ContainsKey(val))
            {
                return m_oPrintParams[val];
            }
            return null;
        }

        /// <summary>
        /// Moves one page to a new position; needs assemble permission and at most two arguments,
        /// nPage and nAfter, both defaulting to 0. nAfter may be -1 to move the page to the front;
        /// any value outside the page range raises GeneralError rather than RangeError.
        /// </summary>
        private bool MovePage(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanAssembleDocument)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc > 2)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            // Check the arguments
            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "nPage", "nAfter" });

            IntPtr oJSVal;
            int iPageNum = 0; // "The 0-based index of the source page in the document"
            int iAfter = 0;   // "The 0-based index of the new location to which to copy the page"
            if (oOptionalParameters.TryGetValue("nPage", out oJSVal))
            {
                iPageNum = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
            }
            if (oOptionalParameters.TryGetValue("nAfter", out oJSVal))
            {
                iAfter = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
            }

            if (iPageNum >= 0 && iPageNum < m_oDoc.DocCatalog.Pages.Count &&
                iAfter >= -1 && iAfter < m_oDoc.DocCatalog.Pages.Count)
            {
                // Move source page to new location & Catalog's page tree will remain wholely intact...
                List<int> oPageNums = new List<int>();
                oPageNums.Add(iPageNum);
                m_oDoc.TransactionStart("*");
                // The target index is nAfter + 1: nPage 3 with nAfter -1 calls Move(0, [3]) and
                // puts page 3 first, while nAfter 0 places it after page 0.
                m_oDoc.DocCatalog.Pages.Move(iAfter + 1, oPageNums, false);
                m_oDoc.TransactionEnd();
                m_oDoc.TransactionSetRebuildDoc();
                m_oDoc.JavaScriptContext.RefreshDocument = true;

                return true;
            }

            return ThrowError(cx, JSErrorEnum.GeneralError);
        }

        /// <summary>
        /// Inserts a blank page; needs script privileges and assemble permission, and takes at most
        /// three arguments: nPage (default 0) and nWidth and nHeight in points (defaults 612 and
        /// 792). nPage may equal the page count, which appends the page.
        /// </summary>
        private bool NewPage(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Check JS security privilege...
            if (!m_oDoc.JavaScriptContext.HasPrivileges())
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (!m_oDoc.DocSecurityFlags.CanAssembleDocument)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc > 3)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "nPage", "nWidth", "nHeight" });

            // Defaults...
            IntPtr oJSVal;
            int iPageNum = 0;
            double dWidth = 612.0; // " width = The width of the page, by default 8.5 inches "
            double dHeight = 792.0; // " height = The height of the page, by default 11 inches "
            if (oOptionalParameters.TryGetValue("nPage", out oJSVal))
            {
                iPageNum = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
            }
            if (oOptionalParameters.TryGetValue("nWidth", out oJSVal))
            {
                // JS_ValueToNumber accepts fractional sizes, unlike the integer-only page index.
                JavaScriptEngine.JS_ValueToNumber(cx, oJSVal, ref dWidth);
            }
            if (oOptionalParameters.TryGetValue("nHeight", out oJSVal))
            {
                JavaScriptEngine.JS_ValueToNumber(cx, oJSVal, ref dHeight);
            }

            if (iPageNum >= 0 && iPageNum <= m_oDoc.DocCatalog.Pages.Count)
            {
                List<int> oPageNums = new List<int>();
                oPageNums.Add(iPageNum);

                m_oDoc.TransactionStart("*");
                // Points are divided by 72 to give inches, so the defaults insert an 8.5 by 11
                // page.
                m_oDoc.DocCatalog.Pages.Insert(iPageNum, (float)dWidth / 72.0f, (float)dHeight / 72.0f,  1, Page.PageStyleEnum.Blank);
                m_oDoc.TransactionEnd();
                m_oDoc.TransactionSetRebuildDoc();
                m_oDoc.JavaScriptContext.RefreshDocument = true;

                return true;
            }

            return ThrowError(cx, JSErrorEnum.GeneralError);
        }

        /// <summary>
        /// Opens a PDF file attachment as a document and returns a new Doc object for it, or null
        /// when the name is unknown or the host opens no document. Exactly one argument, coerced to
        /// a string, is accepted.
        /// </summary>
        private bool OpenDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // name can either be a File Attachment name
            if (argc == 0)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (argc > 1)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

            JSData oData = GetJSDataObject(cx, sName);
            if (oData != null)
            {
                Document oChildDoc = m_oDoc.Documents.DoFileAttachmentPDFOpen(oData.FileAttachment);
                if (oChildDoc != null)
                {
                    // The child Doc is bound to the caller's context cx, so its own wrappers are
                    // created there; a new child Doc is made on every call.
                    JSDoc oJSChildDoc = new JSDoc(cx, oChildDoc);
                    IntPtr oChildJSDoc = oJSChildDoc.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
                    JavaScriptEngine.SetObjectRVal(cx, oChildJSDoc, ref rval);
                }
                else
                {
                    JavaScriptEngine.SetNullRVal(cx, ref rval);
                }
            }
            else
            {
                JavaScriptEngine.SetNullRVal(cx, ref rval);
            }

            return true;
        }

        /// <summary>
        /// Deletes the named attachment and forgets its wrapper; needs edit permission and exactly
        /// one argument. An unknown name returns true without changes.
        /// </summary>
        private bool RemoveDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc == 0)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (argc > 1)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

            JSData oData = GetJSDataObject(cx, sName);

            if (oData != null)
            {
                m_oDoc.TransactionStart("*");
                m_oDoc.DocCatalog.DeleteFileAttachment(oData.FileAttachment);
                m_oData.Remove(sName);
                m_oDoc.TransactionEnd();

                m_oDoc.JavaScriptContext.RefreshDocument = true;
                m_oDoc.TransactionSetRebuildDoc();
            }

            return true;
        }

        /// <summary>
        /// Deletes the named appearance stream and requests a rebuild; needs edit permission and
        /// exactly one string argument, with non-strings raising TypeError. A cached icon wrapper
        /// under that name is closed afterwards.
        /// </summary>
        public bool RemoveIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc < 1)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (argc > 1)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            IntPtr oNameVal = argv[0];

            if (JavaScriptEngine.JSVAL_IS_STRING(oNameVal))
            {
                IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oNameVal);
                string sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);

                m_oDoc.TransactionStart("*");
                m_oDoc.DocCatalog.DeleteAppearanceStream(sName);
                m_oDoc.TransactionEnd();
                m_oDoc.TransactionSetRebuildDoc();
                if (m_oDocIcons.ContainsKey(sName))
                {
                    m_oDocIcons[sName].Close();
                }

                return true;
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.TypeError);
            }
        }

        /// <summary>
        /// Replaces an attachment's embedded data with what a script stream object yields. Needs
        /// edit permission and two or three arguments; cName and oStream are required. The stream
        /// is read to its end before the attachment is looked up, and an unknown name returns true
        /// without changes.
        /// </summary>
        private bool SetDataObjectContents(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc < 2)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            if (argc > 3)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cName", "oStream", "cCryptFilter" });

            IntPtr oJSVal, jsString;
            string sName = null;
            if (oOptionalParameters.TryGetValue("cName", out oJSVal))
            {
                // cName is read with JSVAL_TO_STRING and not coerced, unlike the other methods, so
                // it is expected to hold a string already.
                jsString = JavaScriptEngine.JSVAL_TO_STRING(oJSVal);
                sName = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            Stream oAttachmentStream = null;
            if (oOptionalParameters.TryGetValue("oStream", out oJSVal))
            {
                IntPtr oStreamObj = IntPtr.Zero;
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(oJSVal))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }

                oStreamObj = JavaScriptEngine.JSVAL_TO_OBJECT(oJSVal);

                oAttachmentStream = new MemoryStream();

                while (true)
                {
                    IntPtr jsVal;
                    // A slot for the read call's return value is allocated on each pass and freed
                    // in the finally block, including when the loop breaks or a TypeError is
                    // returned.
                    IntPtr readParam = Marshal.AllocHGlobal(IntPtr.Size);
                    try
                    {
                        jsVal = JavaScriptEngine.INT_TO_JSVAL(1024);
                        // The script object's read method is called with 1024 as its argument; an
                        // empty or null result ends the loop, and a failed call raises TypeError.
                        if (JavaScriptEngine.JS_CallFunctionName(cx, oStreamObj, "read", 1, jsVal, readParam))
                        {
                            jsString = JavaScriptEngine.JS_ValueToString(cx, readParam);
                            string ret = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
                            if (string.IsNullOrEmpty(ret))
                                break;

                            // Each result is parsed as hex digit pairs, so "48656c" appends the
                            // bytes 0x48, 0x65 and 0x6C.
                            for (int i = 0; i < ret.Length; i += 2)
                            {
                                byte increment = Convert.ToByte(ret.Substring(i, 2), 16);
                                oAttachmentStream.WriteByte(increment);
                            }
                        }
                        else
                        {
                            return ThrowError(cx, JSErrorEnum.TypeError);
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(readParam);
                    }
                }

                // The stream is rewound so UpdateEmbeddedStream reads it from the first byte.
                oAttachmentStream.Position = 0;
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            JSData oData = GetJSDataObject(cx, sName);

            if (oData != null)
            {
                m_oDoc.TransactionStart("*");
                oData.FileAttachment.PDFFileSpec.UpdateEmbeddedStream(oAttachmentStream);
                m_oDoc.TransactionEnd();

                m_oDoc.JavaScriptContext.RefreshDocument = true;
                m_oDoc.TransactionSetRebuildDoc();
            }

            return true;
        }

        /// <summary>
        /// Sets one box type on a range of pages from a user-space rectangle; needs edit permission
        /// and at most four arguments. cBox defaults to "Crop", and without rBox the empty
        /// rectangle is applied.
        /// </summary>
        private bool SetPageBoxes(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc > 4)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cBox", "nStart", "nEnd", "rBox" });

            int iPageCount = m_oDoc.DocCatalog.Pages.Count;

            string sBox = GetArg(oOptionalParameters, "cBox", "Crop", cx);

            int iEndPage = iPageCount - 1;

            // Page range rules: without nStart every page is covered; nStart alone covers just
            // that page; nEnd then replaces the end. With 10 pages, no arguments give 0..9, nStart
            // 2 gives 2..2, and nStart 2 with nEnd 5 gives 2..5.
            int iStartPage = GetArg(oOptionalParameters, "nStart", -1);
            if (iStartPage != -1)
            {
                iEndPage = iStartPage;
            }
            else
            {
                iStartPage = 0;
            }

            iEndPage = GetArg(oOptionalParameters, "nEnd", iEndPage);

            IntPtr oBoxPtr;
            BBRectangleF oBox = BBRectangleF.Empty;
            if (oOptionalParameters.TryGetValue("rBox", out oBoxPtr))
            {
                // A value that cannot be read as a rectangle raises RangeError here, whereas
                // addField raises TypeError for the same failure.
                if (!JSArrayToRectangle(cx, oBoxPtr, out oBox))
                {
                    return ThrowError(cx, JSErrorEnum.RangeError);
                }
            }

            // Both ends must be real pages; a start after the end passes this check and changes no
            // page.
            if (iStartPage < 0 || iStartPage >= iPageCount || iEndPage < 0 || iEndPage >= iPageCount)
            {
                return ThrowError(cx, JSErrorEnum.RangeError);
            }

            m_oDoc.TransactionStart("*");
            for (int i = iStartPage; i <= iEndPage; ++i)
            {
                Page oJSPage = m_oDoc.DocCatalog.Pages[i];
                // The rectangle is converted per page because each page has its own user space.
                BBRectangleF oPageBox = ConvertFromUserSpaceRect(oJSPage, oBox);

                // "BBox", accepted by getPageBox, is not a valid name here.
                switch (sBox)
                {
                    case "Art":
                        oJSPage.SetBox("ArtBox", oPageBox);
                        break;
                    case "Bleed":
                        oJSPage.SetBox("BleedBox", oPageBox);
                        break;
                    case "Crop":
                        oJSPage.SetBox("CropBox", oPageBox);
                        break;
                    case "Media":
                        oJSPage.SetBox("MediaBox", oPageBox);
                        break;
                    case "Trim":
                        oJSPage.SetBox("TrimBox", oPageBox);
                        break;
                    default:
                        // The box name is the same on every pass, so an unknown name fails on the
                        // first page before any SetBox; the transaction is closed before the error
                        // is raised.
                        m_oDoc.TransactionEnd();
                        return ThrowError(cx, JSErrorEnum.RangeError);
                }
            }

            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;

            return true;
        }

        /// <summary>
        /// Sets or clears the page-label range that starts at nPage (default 0); needs edit
        /// permission and at most two arguments. aLabel is read as [style, prefix, start]. A
        /// missing or null aLabel, or one whose style is not a string, clears the labels on that
        /// page instead.
        /// </summary>
        private bool SetPageLabels(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc > 2)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "nPage", "aLabel" });

            int iNumPages = m_oDoc.DocCatalog.Pages.Count;
            int iPage = GetArg(oOptionalParameters, "nPage", 0);

            IntPtr oArrayPtr;
            string sStyle = null;
            string sPrefix = null;
            int iStart = 0;
            if (oOptionalParameters.TryGetValue("aLabel", out oArrayPtr))
            {
                if (!JavaScriptEngine.JSVAL_IS_NULL(oArrayPtr) && JavaScriptEngine.JSVAL_IS_OBJECT(oArrayPtr))
                {
                    IntPtr oLabelArray = JavaScriptEngine.JSVAL_TO_OBJECT(oArrayPtr);

                    if (JavaScriptEngine.JS_IsArrayObject(cx, oLabelArray))
                    {
                        uint arrayLength = 0;
                        if (JavaScriptEngine.JS_GetArrayLength(cx, oLabelArray, ref arrayLength))
                        {
                            // An array of any length other than three raises RangeError; a
                            // non-array object is ignored and falls through to clearing.
                            if (arrayLength != 3)
                            {
                                return ThrowError(cx, JSErrorEnum.RangeError);
                            }

                            // Collect the values
                            IntPtr val = IntPtr.Zero;

                            // Collect the style
                            if (JavaScriptEngine.JS_GetElement(cx, oLabelArray, 0, ref val))
                            {
                                if (JavaScriptEngine.JSVAL_IS_STRING(val))
                                {
                                    IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, val);
                                    sStyle = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
                                }
                            }

                            // Collect the prefix
                            if (JavaScriptEngine.JS_GetElement(cx, oLabelArray, 1, ref val))
                            {
                                if (JavaScriptEngine.JSVAL_IS_STRING(val))
                                {
                                    IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, val);
                                    sPrefix = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
                                }
                            }

                            // Collect the start number
                            if (JavaScriptEngine.JS_GetElement(cx, oLabelArray, 2, ref val))
                            {
                                if (JavaScriptEngine.JSVAL_IS_INT(val))
                                {
                                    iStart = JavaScriptEngine.JSVAL_TO_INT(val);
                                }
                            }
                        }
                    }
                }
            }

            // The page is checked only after aLabel has been parsed, so a bad array length reports
            // RangeError before the page is looked at.
            if (iPage < 0 || iPage >= iNumPages)
            {
                return ThrowError(cx, JSErrorEnum.RangeError);
            }

            List<int> oPages = new List<int>();
            oPages.Add(iPage);

            // An empty prefix is passed as null, so "" and a missing prefix behave the same.
            if (string.IsNullOrEmpty(sPrefix))
            {
                sPrefix = null;
            }

            m_oDoc.TransactionStart("*");
            if (sStyle != null)
            {
                // Style codes are case-sensitive: "" means no numbering, "D" decimal, "A" and "a"
                // letters, "R" and "r" Roman numerals. For example ["r", "A-", 1] gives lowercase
                // Roman numbers with prefix "A-" starting at 1.
                switch (sStyle)
                {
                    case "":
                        m_oDoc.DocCatalog.SetPageLabels(oPages, SequenceStyle.None, sPrefix, iStart, true);
                        break;
                    case "D":
                        m_oDoc.DocCatalog.SetPageLabels(oPages, SequenceStyle.Decimal, sPrefix, iStart, true);
                        break;
                    case "A":
                        m_oDoc.DocCatalog.SetPageLabels(oPages, SequenceStyle.UpperAlphaSequence, sPrefix, iStart, true);
                        break;
                    case "a":
                        m_oDoc.DocCatalog.SetPageLabels(oPages, SequenceStyle.LowerAlphaSequence, sPrefix, iStart, true);
                        break;
                    case "R":
                        m_oDoc.DocCatalog.SetPageLabels(oPages, SequenceStyle.UpperRomanNumerals, sPrefix, iStart, true);
                        break;
                    case "r":
                        m_oDoc.DocCatalog.SetPageLabels(oPages, SequenceStyle.LowerRomanNumerals, sPrefix, iStart, true);
                        break;
                    default:
                        // An unknown style asserts in debug builds and, in every build, closes the
                        // transaction before raising RangeError.
                        Debug.Assert(false, "Unknown Page label setting");
                        m_oDoc.TransactionEnd();
                        return ThrowError(cx, JSErrorEnum.RangeError);
                }
            }
            else
            {
                // No label specified: clear.
                m_oDoc.DocCatalog.ClearPageLabels(oPages);
            }
            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;

            return true;
        }

        /// <summary>
        /// Sets an absolute rotation on a range of pages; needs edit permission and at most three
        /// arguments. The page range follows the same nStart and nEnd rules as setPageBoxes, and
        /// nRotate defaults to 0.
        /// </summary>
        private bool SetPageRotations(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc > 3)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "nStart", "nEnd", "nRotate" });

            IntPtr oJSVal;
            int iNumPages = m_oDoc.DocCatalog.Pages.Count;
            int iStartPage = 0;
            int iEndPage = iNumPages - 1;
            int iRotate = 0;

            if (oOptionalParameters.TryGetValue("nStart", out oJSVal))
            {
                iStartPage = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
                iEndPage = iStartPage;
            }
            if (oOptionalParameters.TryGetValue("nEnd", out oJSVal))
            {
                iEndPage = JavaScriptEngine.JSVAL_TO_INT(oJSVal);
            }
            if (oOptionalParameters.TryGetValue("nRotate", out oJSVal))
            {
                // The angle is reduced modulo 360, so 450 becomes 90; C# keeps the sign, so -90
                // stays -90.
                iRotate = JavaScriptEngine.JSVAL_TO_INT(oJSVal) % 360;
            }

            // Check parameter bounds
            if (iStartPage < 0 || iStartPage >= iNumPages)
            {
                return ThrowError(cx, JSErrorEnum.RangeError);
            }

            if (iEndPage < 0 || iEndPage >= iNumPages)
            {
                return ThrowError(cx, JSErrorEnum.RangeError);
            }

            // Negative results and angles that are not multiples of 90, such as -90 or 45, raise
            // RangeError.
            if (iRotate < 0 || iRotate % 90 != 0)
            {
                return ThrowError(cx, JSErrorEnum.RangeError);
            }

            // Execute
            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;

            // The rebuild and refresh flags above are set before the transaction opens and before
            // any page changes.
            Pages oPages = m_oDoc.DocCatalog.Pages;
            m_oDoc.TransactionStart("*");
            for (int i = iStartPage; i <= iEndPage; ++i)
            {
                // RotateBy receives the difference from the current value, so a page at 270 with
                // nRotate 90 is rotated by -180 and ends at 90.
                oPages[i].RotateBy(iRotate - oPages[i].Rotate);
            }
            m_oDoc.TransactionEnd();

            return true;
        }

        /// <summary>
        /// Spawns a page from a named template; needs edit permission and at least one argument.
        /// nPage defaults to 0, and bRename and bOverlay default to true. Without cTemplate the
        /// method returns false; otherwise the result of Template.Spawn becomes the callback's
        /// return value.
        /// </summary>
        public bool SpawnPageFromTemplate(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            if (argc < 1)
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cTemplate", "nPage", "bRename", "bOverlay", "oXObject" });

            // Collect default values
            string template = null;
            int page = 0;
            bool bRename = true;
            bool bOverlay = true;
            object xobject = null;

            if (oOptionalParameters.ContainsKey("cTemplate"))
            {
                IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oOptionalParameters["cTemplate"]);
                template = JavaScriptEngine.JS_GetStringBytes(cx, jsString);
            }

            if (oOptionalParameters.ContainsKey("nPage"))
            {
                page = JavaScriptEngine.JSVAL_TO_INT(oOptionalParameters["nPage"]);
            }

            if (oOptionalParameters.ContainsKey("bRename"))
            {
                bRename = JavaScriptEngine.JSVAL_TO_BOOLEAN(oOptionalParameters["bRename"]);
            }

            if (oOptionalParameters.ContainsKey("bOverlay"))
            {
                bOverlay = JavaScriptEngine.JSVAL_TO_BOOLEAN(oOptionalParameters["bOverlay"]);
            }

            if (oOptionalParameters.ContainsKey("oXObject"))
            {
                // The script object pointer is boxed into an object before it is passed to Spawn.
                xobject = JavaScriptEngine.JSVAL_TO_OBJECT(oOptionalParameters["oXObject"]);
            }

            // exec
            bool ret;
            if (template != null)
            {
                m_oDoc.TransactionSetRebuildDoc();
                m_oDoc.JavaScriptContext.RefreshDocument = true;

                // The transaction is ended in finally, so it closes even if constructing the
                // template or spawning throws.
                try
                {
                    m_oDoc.TransactionStart("*");
                    Template oTemplate = new Template(m_oDoc, template);
                    ret = oTemplate.Spawn(page, bRename, bOverlay, xobject);
                }
                finally
                {
                    m_oDoc.TransactionEnd();
                }
            }
            else
            {
                return false;
            }

            return ret;
        }

        /// <summary>
        /// Submits the form through an ActionSubmitForm built from up to 23 named arguments. cURL
        /// is required; options such as oJavaScript, aPackets, oXML, incremental changes,
        /// passwords, cPermID and cInstID raise NotSupportedError, and cSubmitAs must be FDF, HTML
        /// or PDF.
        /// </summary>
        private bool SubmitForm(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 1 || argc > 23)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            Dictionary<string, IntPtr> oOptionalParameters = ProcessOptionalParameters(cx, argc, argv, new[] { "cURL", "bFDF", "bEmpty", "aFields", "bGet", "bAnnotations", "bXML", "bIncrChanges", "bPDF", "bCanonical", "bExclNonUserAnnots", "bExclFKey", "cPassword", "bEmbedForm", "oJavaScript", "cSubmitAs", "bInclNMKey", "aPackets", "cCharset", "oXML", "cPermID", "cInstID", "cUsageRights" });

            int iNumPages = m_oDoc.DocCatalog.Pages.Count;

            IntPtr oOptionalParameterValue;
            string sURL = GetArg(oOptionalParameters, "cURL", "", cx);
            // Defaults: bFDF true, cSubmitAs "FDF" and cCharset "utf-8"; the other flags default
            // to false and the other strings to null.
            bool bFormData = GetArg(oOptionalParameters, "bFDF", true);
            bool bEmpty = GetArg(oOptionalParameters, "bEmpty", false);
            bool bGet = GetArg(oOptionalParameters, "bGet", false);
            bool bAnnEnu = GetArg(oOptionalParameters, "bAnnotations", false);
            bool bXML = GetArg(oOptionalParameters, "bXML", false);
            bool bIncrChanges = GetArg(oOptionalParameters, "bIncrChanges", false);
            bool bPDF = GetArg(oOptionalParameters, "bPDF", false);
            bool bC14N = GetArg(oOptionalParameters, "bCanonical", false);
            bool bNonUserAnnots = GetArg(oOptionalParameters, "bExclNonUserAnnots", false);
            bool bLockFields = GetArg(oOptionalParameters, "bExclFKey", false);
            string sPassword = GetArg(oOptionalParameters, "cPassword", (string)null, cx);
            bool bEmbed = GetArg(oOptionalParameters, "bEmbedForm", false);
            string sFormat = GetArg(oOptionalParameters, "cSubmitAs", "FDF", cx);
            bool bNME = GetArg(oOptionalParameters, "bInclNMKey", false);
            string sCharset = GetArg(oOptionalParameters, "cCharset", "utf-8", cx);
            string sPermID = GetArg(oOptionalParameters, "cPermID", (string)null, cx);
            string sInstID = GetArg(oOptionalParameters, "cInstID", (string)null, cx);
            string sUsage = GetArg(oOptionalParameters, "cUsageRights", (string)null, cx);

            // URL is mandatory, according to Acrobat JavaScript Scripting Reference
            if (string.IsNullOrEmpty(sURL))
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            // Get the array of field names
            List<string> oFields = null;
            
            // aFields may be one field name or an array of names; when it is absent or null, the
            // field list passed on is null.
            if (oOptionalParameters.TryGetValue("aFields", out oOptionalParameterValue) && !JavaScriptEngine.JSVAL_IS_NULL(oOptionalParameterValue))
            {
                // Check if the arg is a single field name.
                if (JavaScriptEngine.JSVAL_IS_STRING(oOptionalParameterValue))
                {
                    oFields = new List<string>();
                    IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oOptionalParameterValue);
                    oFields.Add(JavaScriptEngine.JS_GetStringBytes(cx, jsString));
                }
                // Otherwise check if the arg is a list of field names.
                else if (JavaScriptEngine.JSVAL_IS_OBJECT(oOptionalParameterValue))
                {
                    IntPtr oArrayPtr = JavaScriptEngine.JSVAL_TO_OBJECT(oOptionalParameterValue);

                    if (JavaScriptEngine.JS_IsArrayObject(cx, oArrayPtr))
                    {
                        uint iArrayLength = 0;
                        if (JavaScriptEngine.JS_GetArrayLength(cx, oArrayPtr, ref iArrayLength))
                        {
                            oFields = new List<string>();

                            for (int i = 0; i < iArrayLength; ++i)
                            {
                                IntPtr oFieldNamePtr = IntPtr.Zero;

                                // Array elements that cannot be read or are not strings are
                                // skipped, so [ "a", 5 ] submits only "a".
                                if (JavaScriptEngine.JS_GetElement(cx, oArrayPtr, i, ref oFieldNamePtr) && JavaScriptEngine.JSVAL_IS_STRING(oFieldNamePtr))
                                {
                                    IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, oFieldNamePtr);
                                    oFields.Add(JavaScriptEngine.JS_GetStringBytes(cx, jsString));
                                }
                            }
                        }
                    }
                }
            }

            // These three options are rejected whenever they are present, whatever their value.
            if (oOptionalParameters.ContainsKey("oJavaScript"))
            {
                return ThrowError(cx, JSErrorEnum.NotSupportedError);
            }

            if (oOptionalParameters.ContainsKey("aPackets"))
            {
                return ThrowError(cx, JSErrorEnum.NotSupportedError);
            }

            if (oOptionalParameters.ContainsKey("oXML"))
            {
                return ThrowError(cx, JSErrorEnum.NotSupportedError);
            }

            // Features not yet supported
            if (bIncrChanges)
            {
                return ThrowError(cx, JSErrorEnum.NotSupportedError);
            }

            if (!string.IsNullOrEmpty(sPassword))
            {
                // Password protected FDF
                return ThrowError(cx, JSErrorEnum.NotSupportedError);
            }

            if (!string.IsNullOrEmpty(sPermID))
            {
                // From the FDF Partial user rights
                return ThrowError(cx, JSErrorEnum.NotSupportedError);
            }

            if (!string.IsNullOrEmpty(sInstID))
            {
                // From the FDF Partial user rights
                return ThrowError(cx, JSErrorEnum.NotSupportedError);
            }

            // The format check is case-sensitive, so "fdf" is rejected.
            if (sFormat != "FDF" && sFormat != "HTML" && sFormat != "PDF")
            {
                return ThrowError(cx, JSErrorEnum.NotSupportedError);
            }

            // By this point bIncrChanges is false and the permission and instance ids are null or
            // empty, because non-empty values were rejected above; the result of Execute is
            // returned as the callback's success value.
            return DradeZa.Actions.ActionSubmitForm.CreateAction(m_oDoc, sURL, oFields, sFormat, bFormData, bEmpty, bGet, bAnnEnu, bXML, bIncrChanges, bPDF, bC14N, bNonUserAnnots, bLockFields, bEmbed, bNME, sCharset, sPermID, sInstID).Execute(null, false);
        }

        /// <summary>
        /// Any argument raises NumberOfArgsError; with none it returns true and leaves rval
        /// untouched.
        /// </summary>
        private bool SyncAnnotScan(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 0)
            {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            return true;
        }

        #endregion
    }
}
