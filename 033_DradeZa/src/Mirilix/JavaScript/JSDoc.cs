/*
 * Exposes a PDF Document to the embedded JavaScript engine as the script-side "Doc" object. Script
 * property reads and writes and method calls become operations on the document's catalog, pages,
 * form fields, icons, attachments and templates. BuildProperties and BuildMethods bind each script
 * name to a handler that receives the engine context cx, reads its input from argv or rval, and
 * reports failure through ThrowError. BuildChildren must run before the metadata properties are
 * used, because it creates the JSDocInfo their handlers delegate to. Wrappers for fields, icons,
 * data objects and print parameters are cached in dictionaries so repeated lookups return the same
 * engine object, and edits run between TransactionStart and TransactionEnd, usually followed by
 * the rebuild flag and, for page and attachment changes, the context's RefreshDocument flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.JavaScript;
using DradeZa.OptionalContent;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities;

using System.IO;
namespace Mirilix.JavaScript
{
    /// <summary>
    /// Each instance wraps exactly one Document. The engine reaches it only through the handlers
    /// registered in BuildProperties and BuildMethods, and every handler returns a bool to the
    /// engine: true means success, and the failure paths return whatever ThrowError yields.
    /// </summary>
    public class JSDoc: JSObject
    {
#region Private Members

        // Used for properties dealing with the document's metadata
        private enum FilePropertyIDEnu
        {
            /// <summary>
            /// Values run from 0 to 7 in declaration order, with Title as 7. BuildProperties passes
            /// them as the trailing property id, and FilePropertyIDToString maps the id that
            /// arrives back into the metadata key name.
            /// </summary>
            Author = 0,
	        Creator,
	        CreationDate,
	        ModDate,
	        Keywords,
	        Producer,
	        Subject,
	        Title
        }

        /// <summary>
        /// Engine context given at construction. GetField, GetIcon(string) and JSGetOCGs create
        /// their wrappers in this context, while the other handlers use the cx they are called
        /// with.
        /// </summary>
        private IntPtr mContext;
        /// <summary>
        /// The document every handler reads or edits. It is set once in the constructor and never
        /// replaced, so one JSDoc always serves one Document.
        /// </summary>
        private Document mDocument;
        /// <summary>
        /// Stays null until BuildChildren runs. JSGetFileProperty and JSSetFileProperty dereference
        /// it, so any metadata read or write before BuildChildren would fail.
        /// </summary>
        private JSDocInfo mDocInfo;
        /// <summary>
        /// Filled only by JSGetCollab, and only when it has to create a Collab wrapper of its own
        /// because the context's shared one belongs to another document.
        /// </summary>
        private JSCollab mCollab;
        // Dictionary for storing created fields.
        private Dictionary<string, JSField> _mCachedFields;
        // Dictionary for caching created print parameter objects.
        private Dictionary<IntPtr, JSPrintParams> mPrintParams;
        // Dictionary for caching created icons, key is icon name.
        private Dictionary<string, JSIcon> mIcons;
        // Dictionary for caching created icons, key is icon object pointer.
        private Dictionary<IntPtr, JSIcon> mFieldIcons;
        // Dictionary for caching created data, key is data name.
        private Dictionary<string, JSData> mData;

#endregion //Private Members

#region Construction

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pDoc"></param>
        public JSDoc(IntPtr pContext, Document pDoc)
        {
            // The constructor only stores the context and the document and creates empty caches.
            // The script object itself comes later from JSNewObject, as JSOpenDataObject does
            // right after constructing a JSDoc.
            mContext = pContext;
            mDocument = pDoc;
            // No Collab wrapper exists yet. On the first read, JSGetCollab decides whether to
            // share the context's wrapper or create one.
            mCollab = null;
            _mCachedFields = new Dictionary<string, JSField>();
            mPrintParams = new Dictionary<IntPtr, JSPrintParams>();
            mIcons = new Dictionary<string, JSIcon>();
            mFieldIcons = new Dictionary<IntPtr, JSIcon>();
            mData = new Dictionary<string, JSData>();
        }

#endregion //Construction

#region Public Properties
        /// <summary>
        /// 
        /// </summary>
        public Document Document
        {
            // The wrapped document, exposed for the helper wrappers that receive this JSDoc, such
            // as JSField, JSIcon, JSData and JSTemplate.
            get { return mDocument; }
        }

        /// <summary>
        /// 
        /// </summary>
        protected override string ClassName
        {
            // Class name reported to the JSObject base for this wrapper.
            get { return "Doc"; }
        }
#endregion //Public Properties

#region Public Methods
        /// <summary>
        /// Removes the field with the given <c>pName</c> from the cached fields.
        /// </summary>
        /// <param name="pName"></param>
        internal void RemoveCachedField(string pName)
        {
	        // Dropping the entry makes the next GetField for this name build a fresh JSField from
	        // the AcroForm. JSAddField relies on this after it moves a new field into a group.
	        // Removing a name that is not cached is a no-op, since Dictionary.Remove then returns
	        // false.
	        _mCachedFields.Remove(pName);
        }

        /// <summary>
        /// Removes all fields from the cached fields.
        /// </summary>
        internal void RemoveAllCachedFields()
        {
	        // Clears the whole field cache, so every later GetField resolves its name through the
	        // AcroForm again and creates new wrappers.
	        _mCachedFields.Clear();
        }

        /// <summary>
        /// Gets a reference to the field in the document for the specified fully 
        /// qualified field name.
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        public IntPtr GetField(string pName)
        {
	        // A cache hit returns the stored wrapper's Pointer without touching the form. On a
	        // miss the name is resolved through the catalog's AcroForm. A document without an
	        // AcroForm, or without that field, yields IntPtr.Zero, which JSGetField returns to the
	        // script as null.
	        JSField jsf = null;
	        if(_mCachedFields.TryGetValue(pName, out jsf))
	        {
                // This is the path taken by every call after the first for the same name, for
                // example a second getField("a.b").
                return jsf.Pointer;
	        }
	        else
	        {
		        // AcroForm is only read here, not created, so a plain document without a form
		        // makes every lookup return zero.
		        AcroForm af = mDocument.DocCatalog.AcroForm;
		        if (af == null)
                    return IntPtr.Zero;
		        AcroFormField aff = af.GetFieldName(pName);
		        if (aff == null)
                    return IntPtr.Zero;
		        // The wrapper keeps a reference to this JSDoc, the form field and the name it was
		        // requested under. Its engine object is created in mContext, not in a caller's cx.
		        jsf = new JSField(this, aff, pName);
		        IntPtr retObj = jsf.JSNewObject(mContext, IntPtr.Zero, IntPtr.Zero);
                // Add cannot meet a duplicate key here, because this branch is reached only when
                // TryGetValue found no entry for the name.
                _mCachedFields.Add(pName, jsf);
		        return retObj;
	        }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        public override void BuildChildren(IntPtr cx, IntPtr obj)
        {
	        // Creates the JSDocInfo child over the same document and defines it on obj. It also
	        // fills mDocInfo, which the author, title and other metadata handlers need, so this
	        // call must come before any of them runs.
	        mDocInfo = new JSDocInfo(mDocument);
	        mDocInfo.JSDefineObject(cx, obj, IntPtr.Zero);
        }

        /// <summary>
        /// Removes the cached icon for the given <c>pIconPtr</c>.
        /// </summary>
        /// <param name="pIconPtr"></param>
        /// <param name="pIconName"></param>
        internal void RemoveCachedIcon(IntPtr pIconPtr, string pIconName)
        {
	        // Clears both icon caches in one call. Either key may already be absent, which
	        // Dictionary.Remove tolerates. RemoveIcon passes the Pointer and name of the wrapper
	        // it found in mIcons.
	        mFieldIcons.Remove(pIconPtr);
	        mIcons.Remove(pIconName);
        }

        /// <summary>
        /// Gets an icon object using the given icon name from the document's annotations appearance dictionary.
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        public IntPtr GetIcon(string pName)
        {
            // A cache hit returns the stored pointer. Otherwise the name is looked up in the
            // catalog's IconDictionary, and a found form object gets a JSIcon created in mContext,
            // cached by name, with its new pointer returned. An unknown name or a missing
            // dictionary falls through to IntPtr.Zero, which JSGetIcon turns into null.
            JSIcon iicon = null;
            // Return cached icon pointer if it exists.
            if (mIcons.TryGetValue(pName, out iicon) == true)
            {
                return iicon.Pointer;
            }
            else
            {
                // The catalog's icon dictionary maps icon names to form objects. It is the same
                // dictionary that JSAddIcon and JSImportIcon add entries to.
                Dictionary<string, FormObject> iconDict = mDocument.DocCatalog.IconDictionary;
                // Find Icon in document's annotation appearance dictionary.
                if (iconDict != null)
                {
                    FormObject fo = null;
                    if (iconDict.TryGetValue(pName, out fo))
                    {
                        iicon = new JSIcon(this, fo, pName);
                        IntPtr retObj = iicon.JSNewObject(mContext, IntPtr.Zero, IntPtr.Zero);
                        // Add cannot collide, because this code runs only after TryGetValue missed
                        // for pName.
                        mIcons.Add(pName, iicon);
                        return retObj;
                    }
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Gets a reference to the JSIcon object that was created with the given icon reference.
        /// </summary>
        /// <param name="pPointer"></param>
        /// <returns></returns>
        public JSIcon GetIcon(IntPtr pPointer)
        {
            // Maps a script object pointer back to its JSIcon. It tries the pointer-keyed cache
            // filled by StoreFieldIcon first, then scans the name-keyed cache comparing each
            // wrapper's Pointer. When neither holds the pointer it returns null, which JSAddIcon
            // reports as GeneralError.
            JSIcon iicon;
            if (mFieldIcons.TryGetValue(pPointer, out iicon))
            {
                return iicon;
            }
            else
            {
                // The scan is linear in the number of cached icons and stops at the first wrapper
                // whose Pointer matches.
                foreach (string key in mIcons.Keys)
                {
                    JSIcon cachedIcon = mIcons[key];
                    if (cachedIcon.Pointer == pPointer)
                        return cachedIcon;
                }
            }
            return null;
        }

        /// <summary>
        /// Stores an icon reference and its corresponding <c>JSIcon</c> in a dictionary.
        /// </summary>
        /// <param name="pPointer"></param>
        /// <param name="pIcon"></param>
        public void StoreFieldIcon(IntPtr pPointer, JSIcon pIcon)
        {
            // The indexer overwrites any icon stored earlier for the same pointer instead of
            // throwing, so storing twice keeps the latest.
            mFieldIcons[pPointer] = pIcon;
        }
        
#endregion //Public Methods

#region Protected Methods

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override bool BuildProperties()
        {
	        // Each call binds one script property name to a getter and an optional setter, and a
	        // null setter always comes with JSPROP_READONLY. The eight metadata properties share
	        // JSGetFileProperty and JSSetFileProperty and differ only in the trailing
	        // FilePropertyIDEnu value, which the handler later receives as pvr.
	        BuildProperty(this.JSGetBaseURI, this.JSSetBaseURI, "baseURL", JavaScriptEngine.JSPROP_ENUMERATE);
	        // Of the metadata properties, only author, keywords, subject and title get the setter.
	        // Creator, creationDate, modDate and producer are registered read-only.
	        BuildProperty(this.JSGetFileProperty, this.JSSetFileProperty, "author", JavaScriptEngine.JSPROP_ENUMERATE, (int)FilePropertyIDEnu.Author);
	        BuildProperty(this.JSGetCalculate, this.JSSetCalculate, "calculate", JavaScriptEngine.JSPROP_ENUMERATE);
	        // Collab is read-only, and its wrapper is chosen lazily in JSGetCollab on first read.
	        BuildProperty(this.JSGetCollab, null, "Collab", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetFileProperty, null, "creator", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY, (int)FilePropertyIDEnu.Creator);
	        BuildProperty(this.JSGetFileProperty, null, "creationDate", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY, (int)FilePropertyIDEnu.CreationDate);
	        BuildProperty(this.GetFalse, this.SetNothing, "delay", JavaScriptEngine.JSPROP_ENUMERATE);
	        BuildProperty(this.JSGetDirty, this.JSSetDirty, "dirty", JavaScriptEngine.JSPROP_ENUMERATE);
	        BuildProperty(this.GetFalse, this.JSSetDisclosed, "disclosed", JavaScriptEngine.JSPROP_ENUMERATE);
	        BuildProperty(this.GetFalse, null, "dynamicXFAForm", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetDataObjects, null, "dataObjects", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetDocID, null, "docID", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetDocFileName, null, "documentFileName", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetFilesize, null, "filesize", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        // external is backed by this class's JSGetFalse, which always yields false.
	        BuildProperty(this.JSGetFalse, null, "external", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetIcons, null, "icons", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetFileProperty, this.JSSetFileProperty, "keywords", JavaScriptEngine.JSPROP_ENUMERATE, (int)FilePropertyIDEnu.Keywords);
	        BuildProperty(this.JSGetFileProperty, null, "modDate", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY, (int)FilePropertyIDEnu.ModDate);
	        BuildProperty(this.GetFalse, this.SetNothing, "nocache", JavaScriptEngine.JSPROP_ENUMERATE);
	        BuildProperty(this.JSGetNumFields, null, "numFields", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetNumTemplates, null, "numTemplates", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetNumPages, null, "numPages", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetPath, null, "path", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.GetTrue, null, "permStatusReady", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetFileProperty, null, "producer", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY, (int)FilePropertyIDEnu.Producer);
	        BuildProperty(this.JSGetRequiresFullSave, null, "requiresFullSave", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetSecurityHandler, null, "securityHandler", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetFileProperty, this.JSSetFileProperty, "subject", JavaScriptEngine.JSPROP_ENUMERATE, (int)FilePropertyIDEnu.Subject);
	        BuildProperty(this.JSGetTemplates, null, "templates", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
	        BuildProperty(this.JSGetFileProperty, this.JSSetFileProperty, "title", JavaScriptEngine.JSPROP_ENUMERATE, (int)FilePropertyIDEnu.Title);
	        BuildProperty(this.JSGetURL, null, "URL", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);

	        // Called once, after the last BuildProperty registration.
	        BuildPropertiesFinalizer();
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetBaseURI(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
            // Copies the catalog's BaseURI into a new engine string and returns it as a string
            // value.
            string uri = mDocument.DocCatalog.BaseURI;
            IntPtr jsUri = JavaScriptEngine.JS_NewUCStringCopyZ(cx, uri);
            rval = JavaScriptEngine.STRING_TO_JSVAL(jsUri);
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvi"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSSetBaseURI(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
            // Edit permission is checked before rval is read, so a read-only document raises
            // NotAllowedError without converting anything.
            if (!mDocument.DocSecurityFlags.CanEdit)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);

            // Any value is converted to text, so assigning the number 5 stores the string "5" as
            // the base URI.
            IntPtr jsStr = JavaScriptEngine.JS_ValueToString(cx, rval);
            string str = JavaScriptEngine.JS_GetStringBytes(jsStr);
            // The catalog is changed inside a transaction, and the rebuild flag is set after the
            // transaction has closed.
            mDocument.TransactionStart("*");
            mDocument.DocCatalog.BaseURI = str;
            mDocument.TransactionEnd();
            mDocument.TransactionSetRebuildDoc();
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetCalculate(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // Reports the document's Calculate flag as a boolean value.
	        rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(mDocument.Calculate);
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvi"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetCollab(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
            // The order of preference is the wrapper cached in mCollab, then the context's shared
            // JSCollab when its Document is this one, and only otherwise a newly created JSCollab.
            // Only a newly created wrapper is stored in mCollab, so the shared one is checked
            // again on every read.
            JSCollab collab = mCollab;
            if (collab == null)
            {
                if (mDocument.JavaScriptContext.JSCollab.Document == mDocument)
                    collab = mDocument.JavaScriptContext.JSCollab;
                else
                {
                    collab = new JSCollab(mDocument);
                    collab.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
                    mCollab = collab;
                }
            }
	        // The result is an object value built from whichever wrapper was chosen.
	        rval = JavaScriptEngine.OBJECT_TO_JSVAL(collab.Pointer);
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvi"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSSetCalculate(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // The value is read with JSVAL_TO_BOOLEAN. Document.Calculate is assigned only when
	        // the value differs, so writing true while it is already true never reaches the
	        // setter.
	        bool value = JavaScriptEngine.JSVAL_TO_BOOLEAN(rval);

	        if( value != mDocument.Calculate)
	        {
		        mDocument.Calculate = value;
	        }

	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvi"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSSetFileProperty(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // Writable metadata requires edit permission. The property id in pvr becomes a key
	        // name such as "Title", and JSDocInfo performs the write, with its result returned to
	        // the engine.
	        if(!mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError(cx, JSErrorEnum.NotAllowedError);
        	
            string strName = FilePropertyIDToString(pvr);
	        return mDocInfo.SetFileProperty(cx, strName, ref rval);
        }

        /// <summary>
        /// Converts the specified property ID to a string value relevant to the document
        /// </summary>
        /// <param name="pvr">The property ID as a <seealso cref="IntPtr"/></param>
        string FilePropertyIDToString(IntPtr pvr)
        {
	        // pvr is read as an integer and cast to the enum, so 7 gives "Title" and 0 gives
	        // "Author". The cast itself never fails, and any id outside 0 to 7 matches no case.
	        FilePropertyIDEnu idEnu = (FilePropertyIDEnu)JavaScriptEngine.JSVAL_TO_INT(pvr);
	        switch(idEnu){
	        case FilePropertyIDEnu.Author:
		        return "Author";
	        case FilePropertyIDEnu.Creator:
		        return "Creator";
	        case FilePropertyIDEnu.CreationDate:
		        return "CreationDate";
	        case FilePropertyIDEnu.ModDate:
		        return "ModDate";
	        case FilePropertyIDEnu.Keywords:
		        return "Keywords";
	        case FilePropertyIDEnu.Producer:
		        return "Producer";
	        case FilePropertyIDEnu.Subject:
		        return "Subject";
	        case FilePropertyIDEnu.Title:
		        return "Title";
	        }
            // Fallback for ids that match no case, giving the same key as id 0.
            return "Author";
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private	bool JSGetDirty(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
            // Reports the document's IsDirty flag.
            bool value = mDocument.IsDirty;
            rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(value);
	        return true;
        }
	
        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvi"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSSetDirty(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // Writes the flag directly, with no permission check and no transaction.
	        mDocument.IsDirty = JavaScriptEngine.JSVAL_TO_BOOLEAN(rval);
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSSetDisclosed(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // The handler first requires the context's HasPrivileges(true), then a value that is
	        // really a boolean. A number such as 1 is rejected with TypeError instead of being
	        // converted. The flag is stored on the JavaScriptContext, not on the document.
	        if (!mDocument.JavaScriptContext.HasPrivileges(true)) 
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
        		
	        if(!JavaScriptEngine.JSVAL_IS_BOOLEAN(rval))
            {
                return ThrowError(cx, JSErrorEnum.TypeError);
            }
	        mDocument.JavaScriptContext.Disclosed = JavaScriptEngine.JSVAL_TO_BOOLEAN(rval);
	        return true;          
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private	bool JSGetDataObjects(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // The array is built from the catalog's attachment list, and element i wraps
	        // attachment i.
	        List<FileAttachment> faList = mDocument.DocCatalog.FileAttachments;
	        
	        // rval holds the new array before any filling, so a document with no attachment list,
	        // or an empty one, returns an empty array.
	        IntPtr dataArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
	        rval = JavaScriptEngine.OBJECT_TO_JSVAL(dataArray);
            if (faList != null)
            {

                for (int i = 0; i < faList.Count; i++)
                {
                    FileAttachment fa = faList[i];

                    // Each attachment goes through CreateData, so reading dataObjects twice
                    // returns the cached JSData for every decoded name.
                    JSData data = CreateData(cx, fa);
                    IntPtr dataPtr = data.Pointer;

                    IntPtr value = JavaScriptEngine.OBJECT_TO_JSVAL(dataPtr);
                    JavaScriptEngine.JS_SetElement(cx, dataArray, i, ref value);
                }
            }
	        return true;
        }

        /// <summary>
        /// Returns the corresponding <c>JSData</c> for the name.
        /// </summary>
        /// <param name="pCx"></param>
        /// <returns></returns>
        JSData CreateDataByName(IntPtr pCx, string pDataName)
        {
	        // Scans the attachments in order, comparing each decoded name with pDataName. The
	        // first match is wrapped through CreateData and returned. No match, or no attachment
	        // list, returns null, which every caller treats as "no such data object".
	        List<FileAttachment> faList = mDocument.DocCatalog.FileAttachments;

	        if (faList != null)
            {

                foreach (FileAttachment fa in faList)
                {
                    string name = fa.Name;
                    // Names flagged by IsEncodedUnicode are converted to bytes and decoded through
                    // PDFTextString. This lets a script compare against readable text instead of
                    // the stored encoded form.
                    if (PDFTextString.IsEncodedUnicode(name))
                    {
                        byte[] nameBytes = PDFUtil.StrToByte(name);
                        name = new PDFTextString(nameBytes).Value;
                    }
                    if (name == pDataName)
                    {
                        JSData jsData = CreateData(pCx, fa);
                        return jsData;
                    }
                }
            }
	        return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        JSData CreateData(IntPtr cx, FileAttachment file)
        {
	        // Produces the cached wrapper for one attachment, creating it on first use.
	        JSData ret = null;

            string fileName = file.Name;
            // The name is decoded exactly as in CreateDataByName, so both paths agree on the cache
            // key.
            if (PDFTextString.IsEncodedUnicode(fileName))
            {
                byte[] nameBytes = PDFUtil.StrToByte(fileName);
                fileName = new PDFTextString(nameBytes).Value;
            }

	        // On a miss a JSData is created, its engine object made in cx, and stored under the
	        // decoded name. Two attachments with the same decoded name therefore share the wrapper
	        // of whichever was looked up first.
	        if( !mData.TryGetValue( fileName, out ret ))
	        {
		        ret = new JSData( this, file, fileName );
                ret.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
		        mData[fileName] = ret;
	        }
	        return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetDocID(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
            // The trailer's ID array supplies the two identifiers.
            PDFArray IDArray = mDocument.Trailer.ID;

            // Fewer than two entries, or no ID array, returns true with rval left as the engine
            // supplied it.
            if (IDArray == null || IDArray.Length < 2 )
                return true;

	        // Builds a two-element array. The first and second ID strings are rendered with
	        // EncodeHexValue and stored at index 0 and index 1.
	        IntPtr idArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            rval = JavaScriptEngine.OBJECT_TO_JSVAL(idArray);

            IntPtr jsIDStr = JavaScriptEngine.JS_NewUCStringCopyZ(cx, (IDArray[0] as PDFString).EncodeHexValue);
	        IntPtr jsElement = JavaScriptEngine.STRING_TO_JSVAL(jsIDStr);
	        JavaScriptEngine.JS_SetElement(cx, idArray, 0, ref jsElement);
        	
	        jsIDStr = JavaScriptEngine.JS_NewUCStringCopyZ( cx, (IDArray[1] as PDFString).EncodeHexValue );
	        jsElement = JavaScriptEngine.STRING_TO_JSVAL( jsIDStr );
	        JavaScriptEngine.JS_SetElement( cx, idArray, 1, ref jsElement );

	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetDocFileName(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
            // Path.GetFileName keeps only the last segment, so a FileName of C:\docs\a.pdf is
            // reported as a.pdf.
            string sFilePath = Path.GetFileName(mDocument.FileName);
	        IntPtr jsFilePath = JavaScriptEngine.JS_NewUCStringCopyZ( cx, sFilePath );
	        rval = JavaScriptEngine.STRING_TO_JSVAL( jsFilePath );
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetFalse(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // Constant getter that always yields false, and has no side effects.
	        rval = JavaScriptEngine.BOOLEAN_TO_JSVAL( false );
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetIcons(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
            // A missing or empty IconDictionary returns null, not an empty array.
            Dictionary<string, FormObject> dictIcons = mDocument.DocCatalog.IconDictionary;
	        if( dictIcons == null || dictIcons.Count == 0 )
	        {
	            rval = JavaScriptEngine.JSVAL_NULL;
		        return true;
	        }

	        // The names are copied and sorted with the default string comparer, so the array order
	        // follows the sorted names rather than dictionary order.
	        List<string> iconNames = new List<string>( dictIcons.Keys );
	        iconNames.Sort();

	        IntPtr iconArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
	        rval = JavaScriptEngine.OBJECT_TO_JSVAL(iconArray);

	        for( int i = 0; i < iconNames.Count; i++ )
	        {
                // GetIcon(string) creates and caches a wrapper for any name not seen before, so
                // reading icons also fills mIcons.
                IntPtr iconObj = GetIcon(iconNames[i]);
		        IntPtr value = JavaScriptEngine.OBJECT_TO_JSVAL( iconObj );
		        JavaScriptEngine.JS_SetElement(cx, iconArray, i, ref value);
	        }

	        return true;
        }
	
        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvi"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetFileProperty(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
            // Shared getter for all eight metadata properties, with no permission check. The pvr
            // id picks the key, and JSDocInfo produces the value and the return code.
            string strName = FilePropertyIDToString(pvr);
	        return mDocInfo.GetFileProperty(cx, strName, ref rval);           
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetFilesize(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        { 
	        // The size stays 0 when LocalFileName has no directory part, for example a bare file
	        // name. Otherwise the length from FileInfo is cast to int.
	        int size = 0;

	        string dir = Path.GetDirectoryName(mDocument.LocalFileName);
	        if(dir != null && dir.Length > 0){
		        FileInfo fileInfo = new FileInfo( mDocument.LocalFileName );
		        size = (int)fileInfo.Length;
	        }

	        rval = JavaScriptEngine.INT_TO_JSVAL( size );
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetNumFields(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // Counts terminal fields through CountTerminal, and reports 0 when the document has no
	        // AcroForm.
	        int count = mDocument.DocCatalog.AcroForm != null ? mDocument.DocCatalog.AcroForm.CountTerminal : 0;
	        rval = JavaScriptEngine.INT_TO_JSVAL(count);
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetNumTemplates(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
            // Template count as reported by the catalog.
            int templatesCount = mDocument.DocCatalog.GetTemplateCount();
	        rval = JavaScriptEngine.INT_TO_JSVAL(templatesCount);
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetTemplates(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // rval holds the array before the loop, so leaving early still hands back the elements
	        // set so far.
	        IntPtr tempArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
	        rval = JavaScriptEngine.OBJECT_TO_JSVAL(tempArray);

            // One JSTemplate is created per index from 0 to GetTemplateCount()-1, and element i
            // wraps template i.
            for (int i = 0, count = mDocument.DocCatalog.GetTemplateCount(); i < count; i++)
            {
                IntPtr temp = JavaScriptEngine.JSVAL_NULL;
                JSTemplate template = new JSTemplate(this, i);
                IntPtr templateObj = template.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
		        // A zero object pointer ends both the loop and the method at that index, and true
		        // is still returned.
		        if (templateObj == IntPtr.Zero)
		        {
			        temp = JavaScriptEngine.JSVAL_NULL;
			        return true;
		        }
		        temp = JavaScriptEngine.OBJECT_TO_JSVAL( templateObj );
		        JavaScriptEngine.JS_SetElement( cx, tempArray, i, ref temp );
	        }
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetNumPages(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // Number of entries in the catalog's page list.
	        int pageCount = mDocument.DocCatalog.Pages.Count;
	        rval = JavaScriptEngine.INT_TO_JSVAL( pageCount );
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetPath(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // Turns the local file name into a slash-separated path.
	        string path = mDocument.LocalFileName;
	        
	        // Backslashes become slashes first. If a colon is present, it is removed and a leading
	        // slash added, so C:\docs\a.pdf becomes C:/docs/a.pdf and then /C/docs/a.pdf. Replace
	        // removes every colon, not only the first.
	        path = path.Replace( '\\', '/' );
	        
	        if( path.IndexOf( ':' ) > -1 ){
                path = "/" + path.Replace( ":", "" );
	        }
	
	        IntPtr jsPath = JavaScriptEngine.JS_NewUCStringCopyZ(cx, path);
	        rval = JavaScriptEngine.STRING_TO_JSVAL( jsPath );
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetRequiresFullSave(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // True when the document is new or temporary. The non-short-circuit | reads both
	        // properties.
	        bool value = mDocument.IsNew | mDocument.IsTemp;
	        rval = JavaScriptEngine.BOOLEAN_TO_JSVAL( value );
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetSecurityHandler(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // Reports the fixed name "Standard" whenever SecurityEnabled is true, and null
	        // otherwise.
	        if( mDocument.SecurityEnabled ){
                IntPtr jsHandlerName = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "Standard");
		        rval = JavaScriptEngine.STRING_TO_JSVAL( jsHandlerName );
	        }
	        else{
		        rval = JavaScriptEngine.JSVAL_NULL;
	        }

	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="pvr"></param>
        /// <returns></returns>
        private bool JSGetURL(IntPtr cx, IntPtr obj, IntPtr pvr, ref IntPtr rval)
        {
	        // Builds a file URL from the local file name.
	        string uri = mDocument.LocalFileName;
	        
	        uri = uri.Replace( '\\', '/' );
	        
	        if( uri.IndexOf( ':' ) > -1 ){
		        uri = "file:///" + System.Uri.EscapeUriString(uri).Replace(':', '|');
	        }
	        else{
		        uri = "file:///" + System.Uri.EscapeUriString(uri);
	        }
	
	        IntPtr jsUri = JavaScriptEngine.JS_NewUCStringCopyZ(cx, uri );
	        rval = JavaScriptEngine.STRING_TO_JSVAL( jsUri );
	        return true;
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override bool BuildMethods()
        {
	        // Binds each script method name to its handler together with a count. The handlers
	        // check argc themselves and do not refer to that count: getPageBox is registered with
	        // 0 yet reads up to two arguments. BuildMethodsFinalizer follows the last
	        // registration.
	        BuildMethod(this.JSAddIcon, "addIcon", 2);
	        BuildMethod(this.JSAddField, "addField", 4);
	        BuildMethod(this.JSCalculateNow, "calculateNow", 0);
	        BuildMethod(this.JSCreateDataObject, "createDataObject", 2);
	        BuildMethod(this.JSExportDataObject, "exportDataObject", 1);
	        BuildMethod(this.JSGetDataObject, "getDataObject", 1);
	        BuildMethod(this.JSGetDataObjectContents, "getDataObjectContents", 1);
	        BuildMethod(this.JSGetField, "getField", 1);
	        BuildMethod(this.JSGetIcon, "getIcon", 1);
	        BuildMethod(this.JSGetNthFieldName, "getNthFieldName", 1);
	        BuildMethod(this.JSGetNthTemplate, "getNthTemplate", 1);
	        BuildMethod(this.JSGetOCGs, "getOCGs", 0);
	        BuildMethod(this.JSGetPageBox, "getPageBox", 0);
	        BuildMethod(this.JSGetPageLabel, "getPageLabel", 0);
	        BuildMethod(this.JSGetPageRotation, "getPageRotation", 0);
	        BuildMethod(this.JSGetTemplate, "getTemplate", 1);
	        BuildMethod(this.JSGotoNamedDest, "gotoNamedDest", 1);
	        BuildMethod(this.JSImportDataObject, "importDataObject", 1);
	        BuildMethod(this.JSImportIcon, "importIcon", 1);
	        BuildMethod(this.JSResetForm, "resetForm", 0);
	        // getPrintParams, removeIcon and spawnPageFromTemplate are bound to public methods,
	        // while the rest use private handlers.
	        BuildMethod(this.GetPrintParams, "getPrintParams", 0);
	        BuildMethod(this.JSMovePage, "movePage", 0);
	        BuildMethod(this.JSNewPage, "newPage", 0);
	        BuildMethod(this.JSOpenDataObject, "openDataObject", 1);
	        BuildMethod(this.JSRemoveDataObject, "removeDataObject", 1);
	        BuildMethod(this.RemoveIcon, "removeIcon", 1);
	        BuildMethod(this.JSSetDataObjectContents, "setDataObjectContents", 2);
	        BuildMethod(this.JSSetPageBoxes, "setPageBoxes", 0);
	        BuildMethod(this.JSSetPageLabels, "setPageLabels", 0);
	        BuildMethod(this.JSSetPageRotations, "setPageRotations", 0);
	        BuildMethod(this.SpawnPageFromTemplate, "spawnPageFromTemplate", 1);
	        BuildMethod(this.JSSubmitForm, "submitForm", 0);
            BuildMethod(this.JSSyncAnnotScan, "syncAnnotScan", 0);
	        BuildMethodsFinalizer();
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSAddIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
	        // Requires edit permission before any argument is looked at.
	        if(!mDocument.DocSecurityFlags.CanEdit)
	        {
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        }
	        // Arguments are mapped to the names cName and icon, and a name missing from the result
	        // counts as not supplied.
	        Dictionary<string, IntPtr> args = ProcessOptionalParameters(cx, argc, argv, new string[]{"cName", "icon"});

            string cName = null;
            IntPtr val;
            // cName must be present and be a string. A missing value raises MissingArgError and a
            // number raises TypeError.
            if (args.TryGetValue("cName", out val))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(val))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
                IntPtr cStr = JavaScriptEngine.JS_ValueToString(cx, val);
                cName = JavaScriptEngine.JS_GetStringBytes(cStr);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            JSIcon icon = null;
            IntPtr iconPtr;
            if (args.TryGetValue("icon", out iconPtr))
            {
                // icon must be an object value, and the wrapper behind it must be found by
                // GetIcon(IntPtr) in one of the two icon caches. Otherwise the call ends with
                // TypeError or GeneralError.
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(iconPtr))
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
                IntPtr obj2 = JavaScriptEngine.JSVAL_TO_OBJECT(iconPtr);
		        icon = GetIcon(obj2);
		        if (icon == null)
                {
                    return ThrowError(cx, JSErrorEnum.GeneralError);
                }
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }
	        // Inside a transaction, the icon's form object is added to the catalog under cName,
	        // the wrapper is renamed, and it is cached under cName. A later getIcon(cName)
	        // therefore returns this same wrapper.
	        mDocument.TransactionStart("*");
	        mDocument.DocCatalog.AddIconDictionary(icon.GetFormObject(), cName);
	        icon.SetIconName(cName);
	        mIcons[cName] = icon;  // Added the icon in the cached.
	        mDocument.TransactionEnd();
	        mDocument.TransactionSetRebuildDoc();
	        return true;
        }
	
        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSAddField(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Needs CanAddFormFields, and at this stage accepts 1 to 4 arguments.
	        if(!mDocument.DocSecurityFlags.CanAddFormFields)
	        {
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
	        }
	        if(argc < 1)
	        {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
	        }
	        if(argc > 4)
	        {
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
	        }

	        // After mapping, all four names are required. Each missing one raises MissingArgError,
	        // and each wrong type raises TypeError.
	        Dictionary<string, IntPtr> args = ProcessOptionalParameters(cx, argc, argv, new string[]{"cName", "cFieldType", "nPageNum", "oCoords"});
	        
            IntPtr val;
	        string cName = null;
	        if (args.TryGetValue("cName", out val))
            {
		        if( !JavaScriptEngine.JSVAL_IS_STRING(val))
		        {
                    return ThrowError(cx, JSErrorEnum.TypeError);
		        }
		        IntPtr cStr = JavaScriptEngine.JS_ValueToString(cx, val);
		        cName = JavaScriptEngine.JS_GetStringBytes(cStr);
	        }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }
        	
	        string cFieldType = null;
            if (args.TryGetValue("cFieldType", out val))
	        {
		        if( !JavaScriptEngine.JSVAL_IS_STRING(val))
		        {
                    return ThrowError(cx, JSErrorEnum.TypeError);
		        }
		        IntPtr cStr = JavaScriptEngine.JS_ValueToString(cx, val);
		        cFieldType = JavaScriptEngine.JS_GetStringBytes(cStr);
	        }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }
        	
	        int nPageNum = 0;
            if (args.TryGetValue("nPageNum", out val))
	        {
		        // nPageNum must already be an integer value, so 1.5 is rejected with TypeError
		        // instead of being truncated.
		        if( !JavaScriptEngine.JSVAL_IS_INT(val))
		        {
                    return ThrowError(cx, JSErrorEnum.TypeError);
		        }
		        nPageNum = JavaScriptEngine.JSVAL_TO_INT(val);
	        }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }
        	
	        RectangleF recF = RectangleF.Empty;
            if (args.TryGetValue("oCoords", out val))
	        {
		        // oCoords must convert through JSArrayToRectangle, otherwise TypeError.
		        if( !JSArrayToRectangle( cx, val, out recF))
		        {
                    return ThrowError(cx, JSErrorEnum.TypeError);
		        }
	        }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            // The page is checked only after all parsing. With 3 pages, 0 to 2 are accepted and 3
            // or -1 raise RangeError.
            if (nPageNum < 0 || nPageNum >= mDocument.DocCatalog.Pages.Count)
            {
                return ThrowError(cx, JSErrorEnum.RangeError);
            }

            Page page = mDocument.DocCatalog.Pages[nPageNum];
	        // The form comes from CreateAcroForm here, while the read-only paths elsewhere stop
	        // when AcroForm is null.
	        AcroForm af = mDocument.DocCatalog.CreateAcroForm();
	        FormFieldTypeEnu type = FormFieldTypeEnu.Text;
            // Script type names map to form field types by exact, case-sensitive match. Any other
            // string, such as "Text" or "slider", raises NotSupportedError before a field is
            // added.
            switch (cFieldType)
            {
                case "text": type = FormFieldTypeEnu.Text; break;
                case "button": type = FormFieldTypeEnu.Pushbutton; break;
                case "combobox": type = FormFieldTypeEnu.Combobox; break;
                case "listbox": type = FormFieldTypeEnu.Listbox; break;
                case "checkbox": type = FormFieldTypeEnu.Checkbox; break;
                case "radiobutton": type = FormFieldTypeEnu.Radiobutton; break;
                case "signature": type = FormFieldTypeEnu.Signature; break;
                default:
                    {
                        return ThrowError(cx, JSErrorEnum.NotSupportedError);
                    }
            }
	        // The new field and its widget are created on the chosen page.
	        AcroFormField aff = af.AddField( type, page );
            AnnotationWidget annot = aff.Widget;

            // The widget's rectangle is set from oCoords converted out of the page's user space.
            // This happens between Edit and Rebuild, which then regenerates the widget.
            annot.Edit();

            annot.RectangleF = ConvertFromUserSpaceRect(page, recF);

            int unused = 0;
	        // MoveFieldToGroup places the field under the full name cName, and its out count is
	        // not used.
	        aff.MoveFieldToGroup( af, cName, out unused );

            annot.Rebuild();

            // When the move gave the field a parent, the cached wrapper for cName is dropped.
            // GetField then builds a wrapper for the field now stored under that name instead of
            // returning an earlier one.
            if (aff.Parent != null)
            {
                RemoveCachedField(cName);
            }

            // The returned object comes through GetField, so it is also cached for later getField
            // calls.
            IntPtr fieldPtr = GetField(cName);
	        rval = JavaScriptEngine.OBJECT_TO_JSVAL(fieldPtr);
	        return true;
        }

        /// <summary>
        /// Calculate all of the fields in the document.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSCalculateNow(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // Takes no arguments. An extra one raises NumberOfArgsError, and the handler returns
            // false.
            if (argc != 0)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

	        AcroForm af = mDocument.DocCatalog.AcroForm;
	        if(af != null)
	        {
		        // CalcFields(null) runs over the whole form. Without an AcroForm nothing is
		        // calculated and true is returned.
		        af.CalcFields(null);
	        }

	        return true;
        }

        /// <summary>
        /// Create a new document data object.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSCreateDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
	        // Needs edit permission and 2 to 4 arguments.
	        if(!mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        if(argc < 2)
		        return ThrowError( cx, JSErrorEnum.MissingArgError );
	        if(argc > 4)
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        // cName and cValue are required strings. cMIMEType is an optional string that defaults
	        // to text/plain.
	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, 
	            new string[]{"cName", "cValue", "cMIMEType", "cCryptFilter"} );

            IntPtr val;
	        string cName = null;
	        if (args.TryGetValue("cName", out val))
            {
		        if( !JavaScriptEngine.JSVAL_IS_STRING(val))
			        return ThrowError( cx, JSErrorEnum.TypeError );
		        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
		        cName = JavaScriptEngine.JS_GetStringBytes(str);
	        }
	        else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            string cValue = null;
            if (args.TryGetValue("cValue", out val))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(val))
                    return ThrowError(cx, JSErrorEnum.TypeError);
                IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
                cValue = JavaScriptEngine.JS_GetStringBytes(str);
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            string cMIMEType = "text/plain";
            if (args.TryGetValue("cMIMEType", out val))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(val))
                    return ThrowError(cx, JSErrorEnum.TypeError);
                IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
                cMIMEType = JavaScriptEngine.JS_GetStringBytes(str);
            }

            // An attachment that already has the decoded name cName is deleted and its cached
            // wrapper dropped, so the call replaces it rather than adding a second one. This
            // deletion runs before the transaction opens.
            JSData data = CreateDataByName(cx, cName);
            if (data != null)
            {
                mDocument.DocCatalog.DeleteFileAttachment(data.FileAttachment);
                mData.Remove(cName);
            }

            // The string is turned into bytes by PDFUtil.StrToByte and wrapped in a MemoryStream,
            // which AddFileAttachment receives as the content.
            byte[] bValue = PDFUtil.StrToByte(cValue);
	        MemoryStream stream = new MemoryStream(bValue);

            mDocument.TransactionStart("*");

	        FileAttachment fa = mDocument.DocCatalog.AddFileAttachment(cName, cName, stream, -1);
            // The MIME type and the refresh and rebuild flags are set only when an attachment was
            // actually created. The transaction is closed either way, and true is returned in both
            // cases.
            if (fa != null)
            {
                fa.GetEmbeddedFile().SetMIMEType(cMIMEType);
                mDocument.JavaScriptContext.RefreshDocument = true;
                mDocument.TransactionSetRebuildDoc();
            }

            mDocument.TransactionEnd();
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSExportDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
	        // Needs at least one argument, and cName must be a string.
	        if(argc < 1)
		        return ThrowError( cx, JSErrorEnum.MissingArgError );

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters(cx, argc, argv, 
                                                new string[]{"cName", "cDIPath", "bAllowAuth", "nLaunch"});

            IntPtr val;
	        string cName = null;
	        if( args.TryGetValue("cName", out val))
            {
		        if( !JavaScriptEngine.JSVAL_IS_STRING(val))
			        return ThrowError( cx, JSErrorEnum.TypeError );
		        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
		        cName = JavaScriptEngine.JS_GetStringBytes(str);
	        }
            else
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            // Any cDIPath other than null raises NotAllowedError, so the script cannot supply the
            // export location. An omitted or null cDIPath is accepted.
            var result = args.TryGetValue("cDIPath", out val);
	        if( result  && !JavaScriptEngine.JSVAL_IS_NULL(val))
                return ThrowError(cx, JSErrorEnum.NotAllowedError);

            // An unknown name returns true with nothing exported.
            JSData data = CreateDataByName(cx, cName);
	        if(data != null){
		        int nLaunch = 0;
                result = args.TryGetValue("nLaunch", out val);
                if (result)
		        {
                    // A nLaunch that is not an integer raises TypeError, and an omitted one means
                    // 0.
                    if (!JavaScriptEngine.JSVAL_IS_INT(val))
				        return ThrowError( cx, JSErrorEnum.TypeError );
			        nLaunch = JavaScriptEngine.JSVAL_TO_INT( val );
		        }

		        FileAttachment.FileAttachmentLaunchMode mode;
		        // 0 maps to Save, 1 to SaveAndOpen and 2 to Open. Any other integer, such as 5 or
		        // -1, falls back to Save.
		        switch( nLaunch )
		        {
		            case 0:
			            mode = FileAttachment.FileAttachmentLaunchMode.Save;
			            break;
		            case 1:
			            mode = FileAttachment.FileAttachmentLaunchMode.SaveAndOpen;
			            break;
		            case 2:
			            mode = FileAttachment.FileAttachmentLaunchMode.Open;
			            break;
		            default:
			            mode = FileAttachment.FileAttachmentLaunchMode.Save;
			            break;
		        }

		        // The plain Save mode needs no privileges, while SaveAndOpen and Open require
		        // HasPrivileges().
		        if( mode != FileAttachment.FileAttachmentLaunchMode.Save && !mDocument.JavaScriptContext.HasPrivileges() )
			        return ThrowError( cx, JSErrorEnum.NotAllowedError );

		        // The collection of open documents performs the export with the chosen mode.
		        mDocument.Documents.LoadFileAttachment(data.FileAttachment, mode);
	        }

	        return true;
        }
	
        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
	        // Takes exactly one argument, converted to a string whatever its type, so
	        // getDataObject(3) looks for a data object named "3".
	        if( argc != 1 )
	        {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
	        }
	        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
	        String cName = JavaScriptEngine.JS_GetStringBytes(str);

	        // An unknown name is not an error and gives null.
	        JSData data = CreateDataByName(cx, cName);
	        if(data == null)
	        {
		        rval = JavaScriptEngine.JSVAL_NULL;
		        return true;
	        }
	        rval = JavaScriptEngine.OBJECT_TO_JSVAL(data.Pointer);
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetDataObjectContents(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
	        // Needs at least one argument. A call with none raises NumberOfArgsError and returns
	        // false.
	        if( argc < 1 )
	        {
                JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
	        }
	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, new string[] {"cName", "bAllowAuth"} );

            IntPtr val;
            // cName is required, but it is converted to text without a type check, so any value
            // becomes a name.
            if (!args.TryGetValue("cName", out val))
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }
	        IntPtr str = JavaScriptEngine.JS_ValueToString( cx, val );
	        string cName = JavaScriptEngine.JS_GetStringBytes( str );

	        JSData data = CreateDataByName(cx, cName);
	        if(data == null)
	        {
		        rval = JavaScriptEngine.JSVAL_NULL;
		        return true;
	        }
	        // The result is a JSReadStream over the attachment's FileStream, created in cx. An
	        // unknown name gives null instead.
	        System.IO.Stream stream = data.FileAttachment.FileStream;
	        JSReadStream rs = new JSReadStream(stream);
	        IntPtr rsObj = rs.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
	        rval = JavaScriptEngine.OBJECT_TO_JSVAL(rsObj);
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetField(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
	        // Takes exactly one argument, the fully qualified field name, converted to a string.
	        if( argc != 1 )
	        {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
	        }
	        
	        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
	        string fullyQualifiedName = JavaScriptEngine.JS_GetStringBytes(str);
	        IntPtr retVal = GetField(fullyQualifiedName);
	        // GetField returns IntPtr.Zero for an unknown name or a document without a form, and
	        // this is passed back as null.
	        if (retVal == IntPtr.Zero)
	        {
		        rval = JavaScriptEngine.JSVAL_NULL;
		        return true;
	        }
	        rval = JavaScriptEngine.OBJECT_TO_JSVAL(retVal);
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Takes exactly one argument, the icon name. GetIcon(string) creates and caches the
	        // wrapper if needed, and IntPtr.Zero for an unknown name becomes null.
	        if( argc != 1 )
	        {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
	        }
	        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
	        string iconName = JavaScriptEngine.JS_GetStringBytes(str);
	        IntPtr retVal = GetIcon(iconName);
	        if (retVal == IntPtr.Zero)
	        {
		        rval = JavaScriptEngine.JSVAL_NULL;
		        return true;
	        }
	        rval = JavaScriptEngine.OBJECT_TO_JSVAL(retVal);
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetOCGs(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // nPage is optional and defaults to -1.
            Dictionary<string, IntPtr> args = ProcessOptionalParameters(cx, argc, argv, new string[] { "nPage" });

            IntPtr val;
            int nPage = -1;
            if (args.TryGetValue("nPage", out val))
    	    {
                nPage = JavaScriptEngine.JSVAL_TO_INT(val);
    	    }
	        // A document without OCProperties returns null whatever nPage is.
	        OCProperties ocProps = mDocument.DocCatalog.OCProperties;
	        if (ocProps != null)
	        {
	            List<OCGroup> ocgs = null;
		        // Any negative nPage selects every group in the catalog's OCProperties. An index
		        // from 0 to Pages.Count-1 selects that page's groups after FetchOCGroups, and a
		        // larger index raises RangeError.
		        if(nPage < 0)
		        {
					ocgs = ocProps.GetOCGroups();
		        }
		        else if (nPage >= 0 && nPage < mDocument.DocCatalog.Pages.Count)
		        {
                    Page page = mDocument.DocCatalog.Pages[nPage];
			        page.FetchOCGroups();
                    // The page's groups are copied into a new list before they are wrapped.
                    ocgs = new List<OCGroup>();
                    ocgs.AddRange(page.GetOCGroups());

		        }
		        else
		        {
			        return ThrowError( cx, JSErrorEnum.RangeError );
		        }

	    		// The array starts empty, so a selection with no groups returns an empty array.
	    		IntPtr ocgArray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);

		        if (ocgs != null)
                {
                    for (int i = 0; i < ocgs.Count; i++)
                    {
                        // Each group gets a new JSOCG created in mContext and rooted in cx, then
                        // stored at index i. Repeated calls therefore create new wrappers each
                        // time.
                        JSOCG jsOCG = new JSOCG(this.mDocument, ocgs[i]);
                        IntPtr ocgPtr = jsOCG.JSNewObject(mContext, IntPtr.Zero, IntPtr.Zero);
                        IntPtr jsElement = JavaScriptEngine.OBJECT_TO_JSVAL(ocgPtr);
                        jsOCG.RootOCGObject(cx);
                        JavaScriptEngine.JS_SetElement(cx, ocgArray, i, ref jsElement);
                    }
                }
	            rval = JavaScriptEngine.OBJECT_TO_JSVAL(ocgArray);
	        }
            else
	        {
                rval = JavaScriptEngine.JSVAL_NULL;
            }

	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetPageBox(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Accepts up to two arguments. cBox defaults to "Crop" and nPage to 0.
	        if( argc > 2 )
	        {
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	        }

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, new string[] {"cBox", "nPage"} );

	        int pageIndex = 0;
	        string box = "Crop";
            IntPtr val;
            if (args.TryGetValue("cBox", out val))
            {
                IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
                box = JavaScriptEngine.JS_GetStringBytes(str);
            }
            if (args.TryGetValue("nPage", out val))
	        {
		        pageIndex = JavaScriptEngine.JSVAL_TO_INT( val );
	        }
	        
	        // With 4 pages, nPage 0 to 3 is read, while -1 or 4 raise RangeError.
	        if( pageIndex >= 0 && pageIndex < mDocument.DocCatalog.Pages.Count )
	        {

		        Page page = mDocument.DocCatalog.Pages[pageIndex];

		        RectangleF bbox = RectangleF.Empty;
		        // Box names match case-sensitively. "BBox" is answered with the crop box, the same
		        // as "Crop", and any other name raises RangeError.
		        switch( box )
		        {
		            case "Art":
			            bbox = page.ArtBox;
			            break;
		            case "Bleed":
			            bbox = page.BleedBox;
			            break;
		            case "BBox":
			            bbox = page.CropBox;
			            break;
		            case "Crop":
			            bbox = page.CropBox;
			            break;
		            case "Media":
			            bbox = page.MediaBox;
			            break;
		            case "Trim":
			            bbox = page.TrimBox;
			            break;
		            default:
                            return ThrowError(cx, JSErrorEnum.RangeError);
		        }
		        
		        // The PDF rectangle is converted into the page's user space before it is returned
		        // as a script array.
		        bbox = ConvertToUserSpaceRect(page, bbox);

		        rval = RectangleToJSArray(cx, bbox);
		        return true;
	        }
	        else
	        {
		        return ThrowError( cx, JSErrorEnum.RangeError );
	        }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetPageLabel(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
	        // Accepts at most one argument, nPage, which defaults to 0 and must be a valid page
	        // index.
	        if( argc > 1 )
	        {
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	        }

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, new string[]{"nPage"} );

            IntPtr val;
	        int pageIndex = 0;
	        if (args.TryGetValue("nPage", out val))
            {
		        pageIndex = JavaScriptEngine.JSVAL_TO_INT( val );
	        }

	        if( pageIndex >= 0 && pageIndex < mDocument.DocCatalog.Pages.Count )
	        {
		        // The label text comes from the page's PageLabel(true) and is returned as a
		        // string.
		        string label = mDocument.DocCatalog.Pages[pageIndex].PageLabel(true);
		        IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, label);
		        rval = JavaScriptEngine.STRING_TO_JSVAL( str );
		        return true;
	        }
	        else
	        {
		        return ThrowError( cx, JSErrorEnum.RangeError );
	        }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetPageRotation(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Accepts at most one argument, nPage, which defaults to 0. An out-of-range index
	        // raises RangeError.
	        if( argc > 1 )
	        {
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	        }

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, new string[]{"nPage"} );

            IntPtr val;
	        int pageIndex = 0;
	        if (args.TryGetValue("nPage", out val))
	        {
		        pageIndex = JavaScriptEngine.JSVAL_TO_INT( val );
	        }

	        if( pageIndex >= 0 && pageIndex < mDocument.DocCatalog.Pages.Count )
	        {
                // The page's Rotate value is returned as an integer.
                rval = JavaScriptEngine.INT_TO_JSVAL(mDocument.DocCatalog.Pages[pageIndex].Rotate);
		        return true;
	        }
	        else
	        {
		        return ThrowError( cx, JSErrorEnum.RangeError );
	        }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSImportDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Needs edit permission and 1 to 3 arguments.
	        if(!mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        if(argc < 1)
		        return ThrowError( cx, JSErrorEnum.MissingArgError );
	        if(argc > 3)
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, 
                new string[]{"cName", "cDIPath", "cCryptFilter"} );

            IntPtr val;
	        string cName = null;
	        // cName is a required string. cDIPath, when given, must also be a string, otherwise
	        // TypeError.
	        if (args.TryGetValue("cName", out val))
	        {
		        if( JavaScriptEngine.JSVAL_IS_STRING(val))
		        {
			        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
			        cName = JavaScriptEngine.JS_GetStringBytes(str);
		        }
		        else
			        return ThrowError( cx, JSErrorEnum.TypeError );
	        }
	        else
                return ThrowError(cx, JSErrorEnum.MissingArgError);

	        string cDIPath = null;
            if (args.TryGetValue("cDIPath", out val))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(val))
                {
                    IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
                    cDIPath = JavaScriptEngine.JS_GetStringBytes(str);
                }
                else
                    return ThrowError(cx, JSErrorEnum.TypeError);
            }

	        // Without cDIPath the user picks a file in an open dialog, and no privilege check is
	        // made. Cancelling returns false.
	        if( cDIPath == null )
	        {
		        OpenFileDialog openDialog= new OpenFileDialog();
                openDialog.Filter = "All Files|*.*";

		        if(openDialog.ShowDialog() == DialogResult.OK)
		        {
			        cDIPath = openDialog.FileName;
		        }
                else
                {
                    rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);
                    return true;
                }
	        }
	        else if(!mDocument.JavaScriptContext.HasPrivileges())
	        {
	 	        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        }

	        // As in createDataObject, an attachment with the same decoded name is deleted and its
	        // cached wrapper dropped before the new one is added.
	        JSData data = CreateDataByName(cx, cName);
	        if(data != null)
	        {
		        mDocument.DocCatalog.DeleteFileAttachment(data.FileAttachment);
                mData.Remove(cName);
	        }

	        mDocument.TransactionStart("*");

		    // Success means AddFileAttachment returned an attachment. Only then are the refresh
		    // and rebuild flags set, and the same bool is returned to the script.
		    bool ret = (mDocument.DocCatalog.AddFileAttachment( cName, cDIPath ) != null);
		    mDocument.TransactionEnd();
        	
		    if( ret )
		    {
			    mDocument.JavaScriptContext.RefreshDocument = true;
			    mDocument.TransactionSetRebuildDoc();
		    }

            rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(ret);
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSImportIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Needs edit permission.
	        if(!mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, 
	            new string[] {"cName", "cDIPath", "nPage"} );

            IntPtr val;
	        string cName = null;
	        // cName is a required string, cDIPath an optional string, and nPage an optional
	        // integer that defaults to 0.
	        if (args.TryGetValue("cName", out val))
            {
		        if( JavaScriptEngine.JSVAL_IS_STRING(val))
		        {
			        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
			        cName = JavaScriptEngine.JS_GetStringBytes(str);
		        }
		        else
			        return ThrowError( cx, JSErrorEnum.TypeError );
	        }
	        else
                return ThrowError(cx, JSErrorEnum.MissingArgError);
	        
	        string cDIPath = null;
            if (args.TryGetValue("cDIPath", out val))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(val))
                {
                    IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
                    cDIPath = JavaScriptEngine.JS_GetStringBytes(str);
                }
                else
                    return ThrowError(cx, JSErrorEnum.TypeError);
            }

	        int nPage = 0;
	        if (args.TryGetValue("nPage", out val))
            {
		        if( JavaScriptEngine.JSVAL_IS_INT(val))
			        nPage = JavaScriptEngine.JSVAL_TO_INT( val );
		        else
			        return ThrowError( cx, JSErrorEnum.TypeError );
	        }

	        // Without cDIPath a file dialog filtered by a resource string is shown, and cancelling
	        // returns 1. A path given by the script needs HasPrivileges().
	        if( cDIPath == null )
	        {
		        OpenFileDialog openDialog= new OpenFileDialog();
                openDialog.Filter = Mirilix.Properties.Resources.StrFilterJSIconGraphic;

		        if(openDialog.ShowDialog() == DialogResult.OK)
		        {
			        cDIPath = openDialog.FileName;
		        }
                else
                {
                    rval = JavaScriptEngine.INT_TO_JSVAL(1);
                    return true;
                }
	        }
	        else if( !mDocument.JavaScriptContext.HasPrivileges() )
	        {
 		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        }

	        if( cDIPath != null )
	        {
		        mDocument.TransactionStart("*");

                FormObject fo;
                // ImportIcon builds a form object from page nPage of the chosen file. Only on
                // Success is that object added to the catalog's icon dictionary under cName.
                var ret = AnnotationWidget.ImportIcon(mDocument, cDIPath, nPage, out fo);
                if (ret == AnnotationWidget.SetIconReturnEnu.Success)
                {
                    mDocument.DocCatalog.AddIconDictionary(fo, cName);
                }

		        // The transaction is closed before the result is translated, whatever ImportIcon
		        // returned.
		        mDocument.TransactionEnd();

		        // The result becomes 0 for success, -1 when the file cannot be opened and -2 for
		        // an invalid page. Any other enum value leaves rval unchanged. Only success sets
		        // the rebuild flag.
		        switch( ret )
		        {
		            case AnnotationWidget.SetIconReturnEnu.Success:
			            mDocument.TransactionSetRebuildDoc();
			            rval = JavaScriptEngine.INT_TO_JSVAL( 0 );
			            break;
		            case AnnotationWidget.SetIconReturnEnu.CouldNotOpenFile:
			            rval = JavaScriptEngine.INT_TO_JSVAL( -1 );
			            break;
		            case AnnotationWidget.SetIconReturnEnu.InvalidPage:
			            rval = JavaScriptEngine.INT_TO_JSVAL( -2 );
			            break;
		        }
	        }
	        else
	        {
		        rval = JavaScriptEngine.INT_TO_JSVAL( -1 );
	        }
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetNthTemplate(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Takes exactly one argument, read with JSVAL_TO_INT and used as the template index.
	        if( argc == 0 ){
		        return ThrowError( cx, JSErrorEnum.MissingArgError );
	        }
	        if( argc > 1 ){
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	        }

	        int nTemplate = JavaScriptEngine.JSVAL_TO_INT( argv[0] );

	        JSTemplate template = new JSTemplate(this, nTemplate);
	        IntPtr templateObj = template.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
	        // If JSNewObject yields a zero pointer, the result is null.
	        if (templateObj == IntPtr.Zero)
	        {
		        rval = JavaScriptEngine.JSVAL_NULL;
		        return true;
	        }

	        rval = JavaScriptEngine.OBJECT_TO_JSVAL( templateObj );
	        return true;                
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetNthFieldName(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Takes exactly one argument, read as an integer position among the terminal fields.
	        if( argc == 0 ){
		        return ThrowError( cx, JSErrorEnum.MissingArgError );
	        }
	        if( argc > 1 ){
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	        }

	        int pos = JavaScriptEngine.JSVAL_TO_INT( argv[0] );
	        AcroFormField field = mDocument.DocCatalog.AcroForm == null ? null : mDocument.DocCatalog.AcroForm.GetNthTerminalField( pos );

	        // No AcroForm, or no field at that position, returns undefined (JSVAL_VOID), unlike
	        // the lookups that return null. Otherwise the field's full name is returned.
	        if( field == null ){
		        rval = JavaScriptEngine.JSVAL_VOID;
	        }else{
		        IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, field.NameFull);
		        rval = JavaScriptEngine.STRING_TO_JSVAL( str );
	        }

	        return true;                
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGetTemplate(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Takes exactly one argument, the template name converted to a string.
	        if( argc == 0 ){
		        return ThrowError( cx, JSErrorEnum.MissingArgError );
	        }
	        if( argc > 1 ){
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	        }

	        IntPtr str = JavaScriptEngine.JS_ValueToString( cx, argv[0] );
	        String cName = JavaScriptEngine.JS_GetStringBytes(str);

	        JSTemplate template = new JSTemplate( this, cName );
            IntPtr templateObj = template.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            // A zero object pointer for the named template gives null.
            if (templateObj == IntPtr.Zero)
	        {
		        rval = JavaScriptEngine.JSVAL_NULL;
		        return true;
	        }

	        rval = JavaScriptEngine.OBJECT_TO_JSVAL( templateObj );
	        return true;                
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSGotoNamedDest(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Takes exactly one argument, the destination name.
	        if( argc != 1 )
	        {
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	        }

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, new string[] {"cName"} );

	        IntPtr cName;
            if (args.TryGetValue("cName", out cName))
	        {
		        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, cName);
		        string cCName =  JavaScriptEngine.JS_GetStringBytes(str);

		        // The name is looked up in the catalog's "Dests". Navigation happens only for a
		        // dictionary entry whose "D" value dereferences to an array, which becomes a
		        // Destination handed to GotoTab.
		        PDFDictionary dest = mDocument.DocCatalog.GetDest( "Dests", cCName ) as PDFDictionary;
                if (dest != null)
                {
                    PDFArray array = mDocument.DerefObject(dest["D"]) as PDFArray;
                    if (array != null)
                    {
                        Destination view = new Destination(mDocument, array);
                        mDocument.Documents.GotoTab(view);
                    }
                }
	        }

	        // Unknown names and other destination shapes still return true, without navigating.
	        return true;                
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSResetForm(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Needs fill permission and at most one argument.
	        if(!mDocument.DocSecurityFlags.CanFillFormFields)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        if(argc > 1)
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        List<string> FieldsList = null;

	        // With no argument FieldsList stays null and every field is reset. With one argument
	        // it must be an object, so a single name string raises TypeError.
	        if( argc ==  1 )
	        {
		        FieldsList = new List<string>();
                IntPtr obj2 = argv[0];

		        if( JavaScriptEngine.JSVAL_IS_OBJECT(obj2) )
		        {

			        IntPtr JSArray = IntPtr.Zero;
			        JavaScriptEngine.JS_ValueToObject(cx, obj2, ref JSArray);

			        uint tArrayLength = 0;
			        JavaScriptEngine.JS_GetArrayLength(cx, JSArray, ref tArrayLength);

			        // Elements for which JS_GetElement fails are skipped. The others are converted
			        // with JS_ValueToString, so a number element becomes its text.
			        for (int i = 0; i < tArrayLength; i++)
			        {
				        IntPtr rval2 = IntPtr.Zero;
				        bool rlength = JavaScriptEngine.JS_GetElement( cx, JSArray, i, ref rval2 );

				        if ( rlength ){
					        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, rval2);
					        string cFldName = JavaScriptEngine.JS_GetStringBytes(str);
					        FieldsList.Add( cFldName );
				        }
			        }
		        }
		        else
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
	        }

	        List<string> reset = new List<string>();
	        AcroForm af = mDocument.DocCatalog.AcroForm;
            // Without an AcroForm there is nothing to reset.
            if (af == null)
                return true;
            // Fields are matched by full name, and the reset list stops a full name from being
            // reset twice when the form enumeration yields it again. Argument checks run before
            // the AcroForm check, so a bad argument raises TypeError even in a document without a
            // form.
            foreach (AcroFormField field in af)
            {
                if (FieldsList == null || FieldsList.Contains(field.NameFull))
                {
                    if (!reset.Contains(field.NameFull))
                    {
                        field.ResetData();
                        reset.Add(field.NameFull);
                    }
                }
            }
	        return true;                
        }

        /// <summary>
        /// Constructs a builder for an object that collects print dialog parameter
        /// settings.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool GetPrintParams(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Takes no arguments.
	        if( argc != 0 ){
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	        }

	        JSPrintParams jpp = new JSPrintParams(this);
	        IntPtr jpObj = jpp.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
	        // A zero object pointer returns null, and nothing is rooted or cached.
	        if (jpObj == IntPtr.Zero)
	        {
		        rval = JavaScriptEngine.JSVAL_NULL;
		        return true;
	        }
	        rval = JavaScriptEngine.OBJECT_TO_JSVAL( jpObj );

	        // The new object is rooted in cx.
	        jpp.RootPrintObject( cx );

	        // The wrapper is stored under the returned value rval, which is the key
	        // GetPrintParams(IntPtr) looks up.
	        mPrintParams[rval] = jpp;

	        return true;
        }

        /// <summary>
        /// Gets the corresponding <c>mPrintParams</c> for the val
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public JSPrintParams GetPrintParams(IntPtr val)
        {
	        // Returns the wrapper registered by the script method for the same value, or null for
	        // any unknown key.
	        if( mPrintParams.ContainsKey(val) )
	        {
		        return mPrintParams[val];
	        }
	        else
	        {
		        return null;
	        }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSMovePage(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Needs CanAssembleDocument and at most two arguments. nPage and nAfter both default
	        // to 0.
	        if(!mDocument.DocSecurityFlags.CanAssembleDocument)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        if(argc > 2)
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv,  new string[] { "nPage", "nAfter" } );

            IntPtr val;
            int nPage = 0, nAfter = 0;
            if (args.TryGetValue("nPage", out val))
            {
                nPage = JavaScriptEngine.JSVAL_TO_INT(val);
            }
            if (args.TryGetValue("nAfter", out val))
	        {
		        nAfter = JavaScriptEngine.JSVAL_TO_INT( val );
	        }

	        // nAfter may be -1, meaning before the first page, up to the last page index. nPage
	        // must name an existing page.
	        if( nPage >= 0 && nPage < mDocument.DocCatalog.Pages.Count && nAfter>= -1 && nAfter < mDocument.DocCatalog.Pages.Count)
	        {
		        List<int> pages = new List<int>();
		        pages.Add(nPage);
		        mDocument.TransactionStart("*");

		        // PageMove receives nAfter+1, so nAfter -1 passes 0 and nAfter 2 passes 3. The
		        // single-element list carries the page being moved.
		        mDocument.DocCatalog.PageMove( (nAfter+1), pages, false );

		        mDocument.TransactionEnd();

		        // The rebuild and refresh flags are set only after the transaction has closed.
		        mDocument.TransactionSetRebuildDoc();

		        mDocument.JavaScriptContext.RefreshDocument = true;
		        return true;
	        }
	        else
	        {
		        // Out-of-range values raise GeneralError, not RangeError.
		        return ThrowError( cx, JSErrorEnum.GeneralError );
	        }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSNewPage(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Requires both the context's privileges and CanAssembleDocument, and accepts at most
	        // three arguments.
	        if(!mDocument.JavaScriptContext.HasPrivileges())
	        {
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        }
	        if(!mDocument.DocSecurityFlags.CanAssembleDocument)
	        {
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        }
	        if(argc > 3)
	        {
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	        }

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv,  new string[] { "nPage", "nWidth", "nHeight" } );

            IntPtr val;
	        int nPage = 0;
	        // The default size is 612 by 792. nWidth and nHeight go through JS_ValueToNumber, so
	        // fractional values such as 595.5 are kept.
	        double nWidth = 8.5*72;
	        double nHeight = 11*72;
            if (args.TryGetValue("nPage", out val))
	        {
		        nPage = JavaScriptEngine.JSVAL_TO_INT( val );
	        }
            if (args.TryGetValue("nWidth", out val))
            {
                JavaScriptEngine.JS_ValueToNumber(cx, val, ref nWidth);
            }
            if (args.TryGetValue("nHeight", out val))
	        {
		        JavaScriptEngine.JS_ValueToNumber(cx, val, ref nHeight);
	        }

	        // nPage may also equal Pages.Count. With 5 pages, 0 to 5 pass, and 6 or -1 raise
	        // GeneralError.
	        if( nPage >= 0 && nPage <= mDocument.DocCatalog.Pages.Count){
		        List<int> pages = new List<int>();
		        pages.Add( nPage );
		        mDocument.TransactionStart("*");

		        // Width and height are divided by 72 before PageInsert, so the defaults arrive as
		        // 8.5 and 11. The 1 and the Blank style are passed exactly as written.
		        mDocument.DocCatalog.PageInsert( nPage, 
                    (float)nWidth / 72f, 
			        (float)nHeight / 72f, 
			        1, 
			        Page.PageStyleEnum.Blank );

		        mDocument.TransactionEnd();

		        mDocument.TransactionSetRebuildDoc();

		        mDocument.JavaScriptContext.RefreshDocument = true;
		        return true;
	        }else{
		        return ThrowError( cx, JSErrorEnum.GeneralError );
	        }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSOpenDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {  
	        // Takes exactly one argument, converted to a string name.
	        if( argc == 0 ){
		        return ThrowError( cx, JSErrorEnum.MissingArgError );
	        }
	        if( argc > 1 ){
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	        }

	        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
	        String cName = JavaScriptEngine.JS_GetStringBytes(str);          

	        JSData data = CreateDataByName(cx, cName);
	        // An unknown name gives null.
	        if (data == null)
	        {
		        rval = JavaScriptEngine.JSVAL_NULL;
		        return true;
	        }	
        	
	        // The attachment is loaded as a Document through LoadFileAttachment.
	        Document doc = mDocument.Documents.LoadFileAttachment(data.FileAttachment);

	        // A loaded document is wrapped in a new JSDoc whose context is cx, and its engine
	        // object is the result. A failed load gives null.
	        if (doc != null)
            {
                JSDoc jsDoc = new JSDoc(cx, doc);
                rval = jsDoc.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            }
            else
            {
                rval = JavaScriptEngine.JSVAL_NULL;
            }

	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSRemoveDataObject(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {  
	        // Needs edit permission and exactly one argument, converted to a string.
	        if(!mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        if(argc == 0)
		        return ThrowError( cx, JSErrorEnum.MissingArgError );
	        if(argc > 1)
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
	        string cName = JavaScriptEngine.JS_GetStringBytes(str);          

	        JSData data = CreateDataByName(cx, cName);
            // An unknown name is ignored and true is returned. Otherwise the attachment is deleted
            // inside a transaction, the cached wrapper for that name is dropped, and the refresh
            // and rebuild flags are set.
            if (data != null)
            {
                mDocument.TransactionStart("*");
                mDocument.DocCatalog.DeleteFileAttachment(data.FileAttachment);
                mData.Remove(cName);
                mDocument.TransactionEnd();
                mDocument.JavaScriptContext.RefreshDocument = true;
                mDocument.TransactionSetRebuildDoc();
            }
	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        public bool RemoveIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Needs edit permission and exactly one argument.
	        if(!mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        if(argc < 1)
		        return ThrowError( cx, JSErrorEnum.MissingArgError );
	        if(argc >= 2)
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );
	
	        IntPtr icon = argv[0];
	        // Only a name string is accepted. The appearance stream is deleted by name, and any
	        // cached wrapper for that name is dropped.
	        if(JavaScriptEngine.JSVAL_IS_STRING(icon))
	        {
		        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, icon);
		        String iconName = JavaScriptEngine.JS_GetStringBytes(str);

		        // The appearance stream is deleted inside a transaction.
		        mDocument.TransactionStart("*");
		        mDocument.DocCatalog.DeleteAppearanceStream(iconName);
		        mDocument.TransactionEnd();
		        JSIcon cachedIcon;
		        // A cached wrapper under that name is then removed from both icon caches, using
		        // its Pointer and its name.
		        if (mIcons.TryGetValue(iconName, out cachedIcon))
			        RemoveCachedIcon(cachedIcon.Pointer, iconName);

		        mDocument.TransactionSetRebuildDoc();

		        return true;
	        }
	        else
	        {
                return ThrowError(cx, JSErrorEnum.TypeError);
	        }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSSetDataObjectContents(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	
	        // Needs edit permission and 2 or 3 arguments.
	        if(!mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        if(argc < 2)
		        return ThrowError( cx, JSErrorEnum.MissingArgError );
	        if(argc > 3)
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, 
	            new string[]{"cName", "oStream", "cCryptFilter"} );

            IntPtr val;
	        string cName = null;
	        // cName is required, and it is taken with JSVAL_TO_STRING directly rather than through
	        // JS_ValueToString.
	        if (args.TryGetValue("cName", out val))
	        {
		        IntPtr str = JavaScriptEngine.JSVAL_TO_STRING(val);
                cName = JavaScriptEngine.JS_GetStringBytes(str);
	        }
	        else
                return ThrowError(cx, JSErrorEnum.MissingArgError);

	        System.IO.Stream inStream= null;
            if (args.TryGetValue("oStream", out val))
            {
                IntPtr objPtr = IntPtr.Zero;
		        // oStream is required and must convert to an object, whose "read" method is then
		        // called repeatedly.
		        if(!JavaScriptEngine.JS_ValueToObject(cx, val, ref objPtr))
                {
			        return ThrowError( cx, JSErrorEnum.TypeError );
                }
		        inStream = new MemoryStream();
		        bool doneReading = false;

                // Each round pushes the integer 1024 as the only argument to read and expects a
                // hex string back. An empty or null result ends the loop.
                while (!doneReading)
                {
                    IntPtr rsVal = IntPtr.Zero;

                    IntPtr argPtr = IntPtr.Zero;

                    try
                    {
                        var nArgs = JavaScriptEngine.JS_PushArguments(cx, ref argPtr, "i", 1024);

                        if (JavaScriptEngine.JS_CallFunctionName(cx, objPtr, "read", 1, nArgs, ref rsVal))
                        {
                            IntPtr resStr = JavaScriptEngine.JS_ValueToString(cx, rsVal);
                            string str = JavaScriptEngine.JS_GetStringBytes(resStr);

                            if (String.IsNullOrEmpty(str))
                            {
                                doneReading = true;
                                break;
                            }
                            // Each pair of hex digits becomes one byte, so "0AFF" writes 10 and
                            // then 255.
                            for (int i = 0; i < str.Length; i += 2)
                            {
                                byte b = Convert.ToByte(str.Substring(i, 2), 16);
                                inStream.WriteByte(b);
                            }
                        }
                        else
                        {
                            // A failed call to read raises TypeError and returns out of the loop.
                            return ThrowError(cx, JSErrorEnum.TypeError);
                        }
                    }
                    finally
                    {
                        // The finally block pops the pushed arguments on every path, including the
                        // TypeError return when read fails.
                        JavaScriptEngine.JS_PopArguments(cx, argPtr);
                    }
                }

                // The stream is rewound so SetData reads from the first byte.
                inStream.Position = 0;

            }
	        else
		        return ThrowError( cx, JSErrorEnum.MissingArgError );

	        // When no data object has that name, the collected bytes are discarded and true is
	        // still returned.
	        JSData data = CreateDataByName( cx, cName );
	        if(data != null)
	        {
		        // The embedded file's data is replaced inside a transaction, after which the
		        // refresh and rebuild flags are set.
		        mDocument.TransactionStart("*");
		        data.FileAttachment.GetEmbeddedFile().SetData(inStream);
		        mDocument.TransactionEnd();
		        mDocument.JavaScriptContext.RefreshDocument = true;
		        mDocument.TransactionSetRebuildDoc();
	        }

	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSSetPageBoxes(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Needs edit permission and at most four arguments. cBox defaults to "Crop".
	        if( !mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );

	        if( argc > 4 )
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, new string[]{"cBox", "nStart", "nEnd", "rBox"} );

	        int numPages = mDocument.DocCatalog.Pages.Count;

	        string cBox = GetArg( args, "cBox", "Crop", cx );

            // When nStart is absent, or given as -1, the range is the whole document, 0 to
            // numPages-1. When nStart is given, nEnd defaults to the same page, so nStart 2 alone
            // touches only page 2.
            int nEnd = numPages - 1;
            int nStart = GetArg(args, "nStart", -1);
            if (nStart != -1)
            {
                nEnd = nStart;
            }
            else
            {
                nStart = 0;
            }

            // An explicit nEnd overrides either default.
            nEnd = GetArg(args, "nEnd", nEnd);

	        // rBox stays RectangleF.Empty when omitted. A value that does not convert raises
	        // RangeError.
	        RectangleF rBox = RectangleF.Empty;
            IntPtr val;
            if(args.TryGetValue("rBox", out val))
	        {
		        if( !JSArrayToRectangle( cx, val, out rBox ))
                {
			        return ThrowError( cx, JSErrorEnum.RangeError );
                }
	        }

	        // Both ends must be valid page indices. An nEnd below nStart passes this check and
	        // leaves the loop empty, while the flags below are still set.
	        if( nStart < 0 || nStart >= numPages || nEnd < 0 || nEnd >= numPages ){
		        return ThrowError( cx, JSErrorEnum.RangeError );
	        }

	        mDocument.TransactionStart("*");

	        for( int i = nStart; i <= nEnd; i++ ){
		        Page p = mDocument.DocCatalog.Pages[i];

		        // The conversion is done separately for each page, with that page passed in.
		        RectangleF pageBox = ConvertFromUserSpaceRect( p, rBox );
		        // Unlike getPageBox, "BBox" is not accepted here. An unknown name closes the
		        // transaction before the error is raised.
		        switch( cBox )
		        {
		            case "Art":
			            p.SetPageBox( "ArtBox", pageBox );
			            break;
		            case "Bleed":
			            p.SetPageBox( "BleedBox", pageBox );
			            break;
		            case "Crop":
			            p.SetPageBox( "CropBox", pageBox );
			            break;
		            case "Media":
			            p.SetPageBox( "MediaBox", pageBox );
			            break;
		            case "Trim":
			            p.SetPageBox( "TrimBox", pageBox );
			            break;
		            default:
			            // An unknown box name raises RangeError inside the loop, after the
			            // transaction is closed.
			            mDocument.TransactionEnd();
			            return ThrowError( cx, JSErrorEnum.RangeError );
		        }
	        }

	        // After every page in range has been set, the transaction closes, and then the rebuild
	        // and refresh flags are set.
	        mDocument.TransactionEnd();

	        mDocument.TransactionSetRebuildDoc();

	        mDocument.JavaScriptContext.RefreshDocument = true;

	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSSetPageLabels(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Needs edit permission and at most two arguments. nPage defaults to 0.
	        if( !mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );

	        if( argc > 2 )
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, new string[]{"nPage", "aLabel"} );
            IntPtr val;

            int nPage = GetArg(args, "nPage", 0);

            int numPages = mDocument.DocCatalog.Pages.Count;
	        string style = null;
	        string prefix = null;
	        int firstPageNumber = 0;
            // aLabel is used only when it is a non-null array, and then it must have exactly three
            // elements, otherwise RangeError. Element 0 is the style string, 1 the prefix string
            // and 2 the integer first page number. An element of another type keeps its default of
            // null, null or 0.
            if (args.TryGetValue("aLabel", out val) && !JavaScriptEngine.JSVAL_IS_NULL(val) && JavaScriptEngine.JSVAL_IS_OBJECT(val))
	        {
		        IntPtr array = JavaScriptEngine.JSVAL_TO_OBJECT(val);
		        if (JavaScriptEngine.JS_IsArrayObject(cx, array))
                {
                    uint len = 0;
			        if (JavaScriptEngine.JS_GetArrayLength(cx, array, ref len) && (len >= 0) )
			        {
				        if (len != 3)
				        {
					        return ThrowError( cx, JSErrorEnum.RangeError );
				        }

                        IntPtr element = IntPtr.Zero;
				        if ( JavaScriptEngine.JS_GetElement(cx, array, 0, ref element) && JavaScriptEngine.JSVAL_IS_STRING(element) )
				        {
					        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, element);
					        style = JavaScriptEngine.JS_GetStringBytes(str);
				        }
				        if ( JavaScriptEngine.JS_GetElement(cx, array, 1, ref element) && JavaScriptEngine.JSVAL_IS_STRING(element) )
				        {
					        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, element);
					        prefix = JavaScriptEngine.JS_GetStringBytes(str);
				        }
				        if ( JavaScriptEngine.JS_GetElement(cx, array, 2, ref element) && JavaScriptEngine.JSVAL_IS_INT(element) )
				        {
					        firstPageNumber = JavaScriptEngine.JSVAL_TO_INT(element);
				        }
			        }
		        }
	        }

	        // The range is checked only after aLabel has been parsed, and before the transaction
	        // opens.
	        if( nPage < 0 || nPage >= numPages )
	        {
		        return ThrowError( cx, JSErrorEnum.RangeError );
	        }

	        List<int> pages = new List<int>();
	        pages.Add( nPage );

	        // An empty prefix is passed on as null.
	        if( string.IsNullOrEmpty(prefix) )
		        prefix = null;

	        mDocument.TransactionStart("*");

	        // Any style, even an empty one, sets labels for nPage. No style, whether from an
	        // omitted aLabel or a non-string first element, clears the labels instead.
	        if( style != null )
	        {
		        // "D" maps to Number, "A" and "a" to upper and lower letters, "R" and "r" to upper
		        // and lower Roman numerals, and "" to None. Any other style closes the transaction
		        // and raises RangeError.
		        switch( style )
		        {
		            case "":
                        mDocument.DocCatalog.SetPageLabels(pages, SequenceBuilder.SequenceStyle.None, prefix, firstPageNumber, true);
                        break;
		            case "D":
			            mDocument.DocCatalog.SetPageLabels( pages, SequenceBuilder.SequenceStyle.Number, prefix, firstPageNumber, true );
			            break;
		            case "A":
			            mDocument.DocCatalog.SetPageLabels( pages, SequenceBuilder.SequenceStyle.LetterBig, prefix, firstPageNumber, true );
			            break;
		            case "a":
			            mDocument.DocCatalog.SetPageLabels( pages, SequenceBuilder.SequenceStyle.LetterSmall, prefix, firstPageNumber, true );
			            break;
		            case "R":
			            mDocument.DocCatalog.SetPageLabels( pages, SequenceBuilder.SequenceStyle.RomanBig, prefix, firstPageNumber, true );
			            break;
		            case "r":
			            mDocument.DocCatalog.SetPageLabels( pages, SequenceBuilder.SequenceStyle.RomanSmall, prefix, firstPageNumber, true );
			            break;
		            default:
                        {
                            mDocument.TransactionEnd();
                            return ThrowError(cx, JSErrorEnum.RangeError);
                        }
		        }
	        }
            else
	        {
		        mDocument.DocCatalog.ClearPageLabels(pages);
	        }

	        mDocument.TransactionEnd();

	        mDocument.TransactionSetRebuildDoc();

	        mDocument.JavaScriptContext.RefreshDocument = true;

	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSSetPageRotations(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Needs edit permission and at most three arguments.
	        if(!mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );

	        if( argc > 3 )
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv, new string[] {"nStart", "nEnd", "nRotate"} );

	        int numPages = mDocument.DocCatalog.Pages.Count;
            // Without arguments the range is every page and nRotate is 0. nStart alone sets nEnd
            // to the same page, and an explicit nEnd overrides that.
            int nStart = 0;
            int nEnd = numPages - 1;
	        int nRotate = 0;
            IntPtr val;
            if (args.TryGetValue("nStart", out val))
            {
                nStart = JavaScriptEngine.JSVAL_TO_INT(val);
                nEnd = nStart;
            }
            if (args.TryGetValue("nEnd", out val))
	        {
		        nEnd = JavaScriptEngine.JSVAL_TO_INT( val );
	        }
            if (args.TryGetValue("nRotate", out val))
            {
                nRotate = JavaScriptEngine.JSVAL_TO_INT(val);
                // nRotate is reduced with the C# remainder, so 450 becomes 90 while -90 stays -90
                // and is rejected below. 45 survives the modulo and fails the multiple-of-90 test.
                nRotate = nRotate % 360;
            }

	        if( nStart < 0 || nStart >= numPages )
	        {
		        return ThrowError( cx, JSErrorEnum.RangeError );
	        }
	        if( nEnd < 0 || nEnd >= numPages )
	        {
		        return ThrowError( cx, JSErrorEnum.RangeError );
	        }
	        if( nRotate < 0 || (nRotate % 90) != 0 )
	        {
		        return ThrowError( cx, JSErrorEnum.RangeError );
	        }

	        // The rebuild and refresh flags are set before the transaction opens, and only after
	        // validation has passed.
	        mDocument.TransactionSetRebuildDoc();
	        mDocument.JavaScriptContext.RefreshDocument = true;

	        Pages pages = mDocument.DocCatalog.Pages;
	        mDocument.TransactionStart("*");
	        for( int i = nStart; i <= nEnd; i++ )
	        {
		        // RotateBy receives the difference from the current angle, so the result is
		        // absolute. A page at 90 asked for 270 is rotated by 180, and a page at 270 asked
		        // for 0 is rotated by -270.
		        pages[i].RotateBy(nRotate - pages[i].Rotate);
	        }
	        mDocument.TransactionEnd();

	        return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        public bool SpawnPageFromTemplate(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
	        // Needs edit permission and at least one argument.
	        if(!mDocument.DocSecurityFlags.CanEdit)
		        return ThrowError( cx, JSErrorEnum.NotAllowedError );
	        if( argc < 1 )
		        return ThrowError( cx, JSErrorEnum.MissingArgError );

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv,
	            new string[]{ "cTemplate", "nPage", "bRename", "bOverlay", "oXObject"} );

            IntPtr val;

	        string cTemplate = null;
            // cTemplate is converted to a string whatever its type. nPage defaults to 0, bRename
            // and bOverlay to true, and oXObject to null.
            if (args.TryGetValue("cTemplate", out val))
            {
                IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
                cTemplate = JavaScriptEngine.JS_GetStringBytes(str);
            }

	        int nPage = 0;
	        if (args.TryGetValue("nPage", out val))
            {
                nPage = JavaScriptEngine.JSVAL_TO_INT(val);
	        }

	        bool bRename = true;
            if (args.TryGetValue("bRename", out val))
	        {
                bRename = JavaScriptEngine.JSVAL_TO_BOOLEAN(val);
	        }

	        bool bOverlay = true;
            if (args.TryGetValue("bOverlay", out val))
	        {
                bOverlay = JavaScriptEngine.JSVAL_TO_BOOLEAN(val);
	        }
        	
	        object xsource = null;
            if (args.TryGetValue("oXObject", out val))
            {
		        // When given, the object pointer is kept as a boxed value and passed through to
		        // Spawn unchanged.
		        xsource = JavaScriptEngine.JSVAL_TO_OBJECT(val);
            }

	        // Without cTemplate the method returns false and raises no error.
	        if( cTemplate != null )
	        {
		        mDocument.TransactionSetRebuildDoc();
		        mDocument.JavaScriptContext.RefreshDocument = true;

		        // The finally block closes the transaction even when Spawn throws, and the script
		        // receives Spawn's own result.
		        try{
			        mDocument.TransactionStart("*");
			        Template t = new Template(mDocument, cTemplate);
			        return t.Spawn( nPage, bRename, bOverlay, xsource );
		        }finally{
			        mDocument.TransactionEnd();
		        }
	        }

	        return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSSubmitForm(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        { 
	        // Accepts 1 to 23 arguments, which is the number of names mapped below.
	        if(argc <1 || argc > 23)
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        Dictionary<string, IntPtr> args = ProcessOptionalParameters( cx, argc, argv,
	            new string[]{	"cURL",				//string
			                "bFDF",				//bool
			                "bEmpty",			//bool
			                "aFields",			//array or string
			                "bGet",				//bool
			                "bAnnotations",		//bool
			                "bXML",				//bool
			                "bIncrChanges",		//bool
                            "bPDF",				//bool
			                "bCanonical",		//bool
			                "bExclNonUserAnnots",	//bool
			                "bExclFKey",		//bool
			                "cPassword",		//string
			                "bEmbedForm",		//bool
			                "oJavaScript",		//obj
			                "cSubmitAs",		//string
			                "bInclNMKey",		//bool
			                "aPackets",			//array or string
			                "cCharset",			//string
			                "oXML",				//obj
			                "cPermID",			//string
			                "cInstID",			//string
			                "cUsageRights"		//string
	            } );

	        int numPages = mDocument.DocCatalog.Pages.Count;

	        // Defaults are bFDF true, cCharset "utf-8" and cSubmitAs "FDF". The remaining flags
	        // default to false, cURL to empty, and the other strings to null.
	        string cURL = GetArg( args, "cURL", "", cx );
	        bool bFDF = GetArg( args, "bFDF", true );
	        bool bEmpty = GetArg( args, "bEmpty", false );
	        bool bGet = GetArg( args, "bGet", false );
	        bool bAnnotations = GetArg( args, "bAnnotations", false );
	        bool bXML = GetArg( args, "bXML", false );
	        bool bIncrementalChanges = GetArg( args, "bIncrChanges", false );
	        bool bPDF = GetArg( args, "bPDF", false );
	        bool bCanonical = GetArg( args, "bCanonical", false );
	        bool bNonUserAnnotations = GetArg(args, "bExclNonUserAnnots", false);
	        bool bExclFKey = GetArg( args, "bExclFKey", false );
	        string password = GetArg( args, "cPassword", (string)null, cx );
	        bool bEmbedForm = GetArg( args, "bEmbedForm", false );
	        string charset = GetArg( args, "cCharset", "utf-8", cx );
	        bool bInclNMKey = GetArg( args, "bInclNMKey", false );
	        string permid = GetArg( args, "cPermID", (string)null, cx );
	        string instid = GetArg( args, "cInstID", (string)null, cx );
	        string usageRights = GetArg( args, "cUsageRights", (string)null, cx );
        	
	        string submitAs = GetArg( args, "cSubmitAs", "FDF", cx );

	        // cURL is required and must be non-empty, otherwise MissingArgError.
	        if( string.IsNullOrEmpty(cURL) ){
		        return ThrowError( cx, JSErrorEnum.MissingArgError );
	        }

	        List<string> fields = null;
            IntPtr val;
            // aFields may be one string or an array, and non-string array elements are skipped.
            // Omitted or null leaves fields null, which is passed on as such.
            if (args.TryGetValue("aFields", out val) && !JavaScriptEngine.JSVAL_IS_NULL(val))
	        {
		        if( JavaScriptEngine.JSVAL_IS_STRING(val))
		        {
			        fields = new List<string>();
			        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, val);
			        fields.Add( JavaScriptEngine.JS_GetStringBytes(str) );
		        }
		        else if( JavaScriptEngine.JSVAL_IS_OBJECT(val) ){
                    IntPtr obj2 = JavaScriptEngine.JSVAL_TO_OBJECT(val);
			        if( JavaScriptEngine.JS_IsArrayObject(cx, obj2) )
                    {
                        uint len = 0;
				        if( JavaScriptEngine.JS_GetArrayLength(cx, obj2, ref len) && len >=0 )
				        {
					        fields = new List<string>();
					        for( int i = 0; i < len; i++){
						        IntPtr temp = IntPtr.Zero;
						        if( JavaScriptEngine.JS_GetElement(cx, obj2, i, ref temp) && JavaScriptEngine.JSVAL_IS_STRING(temp) )
						        {
							        IntPtr str = JavaScriptEngine.JS_ValueToString(cx, temp);
							        fields.Add( JavaScriptEngine.JS_GetStringBytes(str));
						        }
					        }
				        }
			        }
		        }
	        }

	        // Some options are refused with NotSupportedError. oJavaScript, aPackets and oXML are
	        // refused whenever present, even as null, and bIncrChanges when true, along with any
	        // non-empty cPassword, cPermID or cInstID.
	        if( args.ContainsKey("oJavaScript") )
	        {
		        return ThrowError( cx, JSErrorEnum.NotSupportedError );
	        }

	        if( args.ContainsKey("aPackets") )
	        {
		        return ThrowError( cx, JSErrorEnum.NotSupportedError );
	        }

	        if( args.ContainsKey("oXML") )
	        {
		        return ThrowError( cx, JSErrorEnum.NotSupportedError );
	        }

	        if( bIncrementalChanges )
	        {
		        return ThrowError( cx, JSErrorEnum.NotSupportedError );
	        }

	        if( !string.IsNullOrEmpty(password) )
	        {
		        return ThrowError( cx, JSErrorEnum.NotSupportedError );
	        }

	        if( !string.IsNullOrEmpty(permid) )
	        {
		        return ThrowError( cx, JSErrorEnum.NotSupportedError );
	        }

	        if( !string.IsNullOrEmpty(instid) )
	        {
		        return ThrowError( cx, JSErrorEnum.NotSupportedError );
	        }
        	
	        ActionSubmitForm action;
	        // Only "FDF", "HTML" and "PDF" reach CreateAction, which receives the string as given.
	        // Other values, including a lower-case "fdf", raise NotSupportedError.
	        switch( submitAs )
	        {
	        case "FDF":
	        case "HTML":
	        case "PDF":
               {
                   action = ActionSubmitForm.CreateAction(mDocument,
				        cURL,
				        fields,
				        submitAs,
				        bFDF,
				        bEmpty,
				        bGet,
				        bAnnotations,
				        bXML,
				        bIncrementalChanges,
				        bPDF,
				        bCanonical,
				        bNonUserAnnotations,
				        bExclFKey,
				        bEmbedForm,
				        bInclNMKey,
				        charset,
				        permid,
				        instid);

			        // The script receives the result of Execute.
			        return action.Execute(null, false);
			        
               }
	        default:
		        return ThrowError( cx, JSErrorEnum.NotSupportedError );
	        }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="argc"></param>
        /// <param name="srgv"></param>
        /// <param name="rval"></param>
        /// <returns></returns>
        private bool JSSyncAnnotScan(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
	        // Accepts no arguments, and does nothing beyond returning true.
	        if(argc > 0)
		        return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

	        return true;
        }
#endregion //Protected Methods
    }
}
