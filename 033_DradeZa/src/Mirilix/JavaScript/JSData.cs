using System;
using DradeZa;

namespace Mirilix.JavaScript
{
   /// <summary>
   /// This is a JavaScript wrapper around a C# FileAttachment.  It is used for the JavaScript doc.dataObjects array.
   /// </summary>
   public class JSData : JSObject
   {
      #region Constructor

      internal JSData(JSDoc pDoc, FileAttachment pFileAttachment, string pName)
      {
         m_doc = pDoc;
         m_fileAttachment = pFileAttachment;
         m_name = pName;
      }

      #endregion

      #region Public Properties

      public FileAttachment FileAttachment { get { return m_fileAttachment; } }

      protected override string ClassName
      {
         get { return "Data"; }
      }

      #endregion

      #region Public Members

      /// <summary>
      /// Build all the properties for this object
      /// </summary>
      /// <returns>true on success, false on failure</returns>
      protected override bool BuildProperties()
      {
         BuildProperty(GetPropertyCreationDate, null, "creationDate", 3);
         BuildProperty(GetPropertyDescription, SetPropertyDescription, "description", 1);
         BuildProperty(GetPropertyMimeType, null, "MIMEType", 3);
         BuildProperty(GetPropertyModDate, null, "modDate", 3);
         BuildProperty(GetPropertyName, null, "name", 3);
         BuildProperty(GetPropertyPath, null, "path", 3);
         BuildProperty(GetPropertySize, null, "size", 3);

         //finalize the properties
         BuildPropertiesFinalizer();

         return true;
      }

      #endregion

      #region Private Members

      /// <summary>
      /// Get the creation date of the attachment
      /// </summary>
      /// <param name="cx"></param>
      /// <param name="obj"></param>
      /// <param name="id"></param>
      /// <param name="vp"></param>
      /// <returns></returns>
      private bool GetPropertyCreationDate(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         //get the attachment's creation date
         DateTime pCreateDate = m_fileAttachment.FileSpec.CreateDate;
         // JavaScript dates are milliseconds since 1970-01-01 UTC, so the local time is converted
         // to UTC first; for example 1970-01-02 00:00 UTC gives 86400000.
         DateTime universalPCreateDate = TimeZone.CurrentTimeZone.ToUniversalTime(pCreateDate);
         TimeSpan timeSpan = (universalPCreateDate - new DateTime(1970, 01, 01));
         double timeValue = timeSpan.TotalMilliseconds;

         //create a new date
         IntPtr date = JavaScriptEngine.JS_NewDateObjectMsec(cx, timeValue);

         //return it
         vp = JavaScriptEngine.OBJECT_TO_JSVAL(date);

         return true;
      }

      /// <summary>
      /// Get the attachment description
      /// </summary>
      /// <param name="cx"></param>
      /// <param name="obj"></param>
      /// <param name="id"></param>
      /// <param name="vp"></param>
      /// <returns></returns>
      private bool GetPropertyDescription(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         string desc = m_fileAttachment.Description;
         if (string.IsNullOrEmpty(desc))
            desc = String.Empty;

         IntPtr jsString = JavaScriptEngine.JS_NewUCStringCopyZ(cx, desc);
         vp = JavaScriptEngine.STRING_TO_JSVAL(jsString);

         return true;
      }

      /// <summary>
      /// Set the attachment description
      /// </summary>
      /// <param name="cx"></param>
      /// <param name="obj"></param>
      /// <param name="id"></param>
      /// <param name="vp"></param>
      /// <returns></returns>
      private bool SetPropertyDescription(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         // Editing is refused on documents whose security flags forbid changes, before the value
         // is even type-checked.
         if (!m_doc.Document.DocSecurityFlags.CanEdit)
            return ThrowError(cx, JSErrorEnum.NotAllowedError);
      
         if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
            return ThrowError(cx, JSErrorEnum.TypeError);

         //get the new description
         IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, vp);
         string newDesc = JavaScriptEngine.JS_GetStringBytes(jsString);

         //set it
         m_doc.Document.TransactionStart("*");
         m_fileAttachment.Description = newDesc;
         m_doc.Document.TransactionEnd();

         // Repaint the document
         m_doc.Document.JavaScriptContext.RefreshDocument = true;

         // Rebuild m_doc since the pdf has reloaded.
         m_doc.Document.TransactionSetRebuildDoc();

         return true;
      }

      /// <summary>
      /// Get the attachment MIME type
      /// </summary>
      /// <param name="cx"></param>
      /// <param name="obj"></param>
      /// <param name="id"></param>
      /// <param name="vp"></param>
      /// <returns></returns>
      private bool GetPropertyMimeType(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         string mimeType = m_fileAttachment.FileStream.GetMIMEType();
         if (string.IsNullOrEmpty(mimeType))
            mimeType = String.Empty;

         IntPtr jsString = JavaScriptEngine.JS_NewUCStringCopyZ(cx, mimeType);
         vp = JavaScriptEngine.STRING_TO_JSVAL(jsString);

         return true;
      }

      /// <summary>
      /// Get the attachment modification date
      /// </summary>
      /// <param name="cx"></param>
      /// <param name="obj"></param>
      /// <param name="id"></param>
      /// <param name="vp"></param>
      /// <returns></returns>
      private bool GetPropertyModDate(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         //get the attachment's modification date
         DateTime pModDate = m_fileAttachment.FileSpec.ModDate;
         // Same conversion as the creation date: local time to UTC, then milliseconds since the
         // JavaScript epoch.
         DateTime universalModDate = TimeZone.CurrentTimeZone.ToUniversalTime(pModDate);
         TimeSpan timeSpan = (universalModDate - new DateTime(1970, 01, 01));
         double timeValue = timeSpan.TotalMilliseconds;

         //create a new date
         IntPtr date = JavaScriptEngine.JS_NewDateObjectMsec(cx, timeValue);

         //return it
         vp = JavaScriptEngine.OBJECT_TO_JSVAL(date);

         return true;
      }

      /// <summary>
      /// Get the attachment name
      /// </summary>
      /// <param name="cx"></param>
      /// <param name="obj"></param>
      /// <param name="id"></param>
      /// <param name="vp"></param>
      /// <returns></returns>
      private bool GetPropertyName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         string name = m_name;
         if (string.IsNullOrEmpty(name))
            name = String.Empty;

         IntPtr jsString = JavaScriptEngine.JS_NewUCStringCopyZ(cx, name);
         vp = JavaScriptEngine.STRING_TO_JSVAL(jsString);

         return true;
      }

      /// <summary>
      /// Get the attachment path
      /// </summary>
      /// <param name="cx"></param>
      /// <param name="obj"></param>
      /// <param name="id"></param>
      /// <param name="vp"></param>
      /// <returns></returns>
      private bool GetPropertyPath(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         string path = m_fileAttachment.FileSpec.Value;
         if (string.IsNullOrEmpty(path))
            path = String.Empty;

         IntPtr jsString = JavaScriptEngine.JS_NewUCStringCopyZ(cx, path);
         vp = JavaScriptEngine.STRING_TO_JSVAL(jsString);

         return true;
      }

      /// <summary>
      /// Get the size of the attachment
      /// </summary>
      /// <param name="cx"></param>
      /// <param name="obj"></param>
      /// <param name="id"></param>
      /// <param name="vp"></param>
      /// <returns></returns>
      private bool GetPropertySize(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         int size = m_fileAttachment.FileSize;

         // Size is passed as an int jsval, so it must fit the engine's integer range.
         vp = JavaScriptEngine.INT_TO_JSVAL(size);

         return true;
      }

      #endregion

      #region Private Data

      private JSDoc m_doc;
      private FileAttachment m_fileAttachment;
      private string m_name;

      #endregion
   }
}
