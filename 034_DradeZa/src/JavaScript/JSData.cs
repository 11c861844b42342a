/*
 * Wraps one FileAttachment as a script "Data" object with seven properties, all read-only except
 * description. Each getter reads the attachment or its PDFFileSpec on every access, turns a null
 * or empty string into an empty string, and returns dates as JavaScript Date objects built from
 * milliseconds since 1970. The description setter checks edit permission and then the value type.
 * It writes the new value inside a document transaction and then flags the document for refresh
 * and rebuild.
 */
using System;

using Mirilix.JavaScript;
using DradeZa.Dependencies;

namespace DradeZa.JavaScript
{
    public class JSData : JSObject
    {
        /// <summary>
        /// Used only to reach the Document, for the permission check and the transaction calls in
        /// SetDescription.
        /// </summary>
        private JSDoc            m_oJSDoc;
        private FileAttachment   m_oFileAttachment;
        /// <summary>
        /// Name supplied by the creator of this wrapper. GetName returns it rather than any name
        /// stored on the attachment.
        /// </summary>
        private string           m_sName;

        #region Constructors

        internal JSData(JSDoc pDoc, FileAttachment pFileAttachment, string pName)
        {
            m_oJSDoc = pDoc;
            m_oFileAttachment = pFileAttachment;
            m_sName = pName;
        }
        #endregion

        #region Properties

        public FileAttachment FileAttachment
        {
            get
            {
                return (m_oFileAttachment);
            }
        }

        #endregion

        #region JSObject overrides
        protected override string ClassName
        {
            get
            {
                return ("Data");
            }
        }

        protected override bool BuildProperties()
        {
            BuildProperty(GetCreationDate,  null,          "creationDate", GenericPropertyFlags.ReadOnly);
            BuildProperty(GetDescription,   SetDescription,"description");
            BuildProperty(GetMIMEType,      null,          "MIMEType",     GenericPropertyFlags.ReadOnly);
            BuildProperty(GetModDate,       null,          "modDate",      GenericPropertyFlags.ReadOnly);
            BuildProperty(GetName,          null,          "name",         GenericPropertyFlags.ReadOnly);
            BuildProperty(GetPath,          null,          "path",         GenericPropertyFlags.ReadOnly);
            BuildProperty(GetSize,          null,          "size",         GenericPropertyFlags.ReadOnly);

            BuildPropertiesFinalizer();
            return (true);
        }

        /// <summary>
        /// The creation date is converted to UTC and the epoch is subtracted. A UTC time one day
        /// after the epoch gives 86,400,000, which becomes the Date value.
        /// </summary>
        private bool GetCreationDate(IntPtr cx, IntPtr obj,IntPtr id,ref IntPtr vp)
        {
            DateTime origDate = new DateTime(1970, 1, 1);
            DateTime currDate = m_oFileAttachment.PDFFileSpec.CreateDate;

            TimeSpan diff = currDate.ToUniversalTime() - origDate;
            double milliSecondsSince1970 = diff.TotalMilliseconds;

            IntPtr date = JavaScriptEngine.JS_NewDateObjectMsec(cx, milliSecondsSince1970);
            JavaScriptEngine.SetObjectRVal(cx, date, ref vp);
            return (true);
        }

        private bool GetDescription(IntPtr cx, IntPtr obj,IntPtr id,ref IntPtr vp)
        {
            string description = m_oFileAttachment.Description;
            // Both null and empty become an empty string, so script never receives null for
            // description.
            if (String.IsNullOrEmpty(description))
                description = string.Empty;
            JavaScriptEngine.SetStringRVal(cx, description, ref vp);
            return (true);
        }

        /// <summary>
        /// Permission is checked before type, so a non-string assigned to a document without edit
        /// rights raises NotAllowedError, not TypeError.
        /// </summary>
        private bool SetDescription(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanEdit)
                return(ThrowError(cx, JSErrorEnum.NotAllowedError));
            
            
            if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
                return (ThrowError(cx, JSErrorEnum.TypeError));

            
            IntPtr strPtr = JavaScriptEngine.JS_ValueToString(cx, vp);
            string desc = JavaScriptEngine.JS_GetStringBytes(cx, strPtr);

            // The attachment change is bracketed by TransactionStart and TransactionEnd. The
            // refresh flag and the rebuild request are set only after the transaction has closed.
            m_oJSDoc.Document.TransactionStart("*");
            m_oFileAttachment.Description = desc;
            m_oJSDoc.Document.TransactionEnd();
            m_oJSDoc.Document.JavaScriptContext.RefreshDocument = true;
            m_oJSDoc.Document.TransactionSetRebuildDoc();

            return (true);
        }

        private bool GetMIMEType(IntPtr cx, IntPtr obj,IntPtr id,ref IntPtr vp)
        {
            string mimeType =  m_oFileAttachment.PDFFileSpec.GetMIMEType();
            if (String.IsNullOrEmpty(mimeType))
                mimeType = string.Empty;
            JavaScriptEngine.SetStringRVal(cx, mimeType, ref vp);
            return (true);
        }

        private bool GetName(IntPtr cx, IntPtr obj,IntPtr id,ref IntPtr vp)
        {
            string name = m_sName;
            if (String.IsNullOrEmpty(name))
                name = string.Empty;
            JavaScriptEngine.SetStringRVal(cx, name, ref vp);
            return (true);
        }

        /// <summary>
        /// This uses the same epoch-millisecond conversion as GetCreationDate, applied to the file
        /// spec's ModDate.
        /// </summary>
        private bool GetModDate(IntPtr cx, IntPtr obj,IntPtr id,ref IntPtr vp)
        {
            DateTime origDate = new DateTime(1970, 1, 1);
            DateTime currDate = m_oFileAttachment.PDFFileSpec.ModDate;

            TimeSpan diff = currDate.ToUniversalTime() - origDate;
            double milliSecondsSince1970 = diff.TotalMilliseconds;

            IntPtr date = JavaScriptEngine.JS_NewDateObjectMsec(cx, milliSecondsSince1970);
            JavaScriptEngine.SetObjectRVal(cx, date, ref vp);
            return (true);
        }

        /// <summary>
        /// The path is the file spec's Value, with null mapped to an empty string.
        /// </summary>
        private bool GetPath(IntPtr cx, IntPtr obj,IntPtr id,ref IntPtr vp)
        {
            string name = m_oFileAttachment.PDFFileSpec.Value;
            if (String.IsNullOrEmpty(name))
                name = string.Empty;
            JavaScriptEngine.SetStringRVal(cx, name, ref vp);
            return (true);
        }

        /// <summary>
        /// The attachment's FileSize is passed to script unchanged as an integer.
        /// </summary>
        private bool GetSize(IntPtr cx, IntPtr obj,IntPtr id,ref IntPtr vp)
        {
            int size = m_oFileAttachment.FileSize;;
            JavaScriptEngine.SetIntRVal(cx, size, ref vp);
            return (true);
        }
        #endregion

    }
}
