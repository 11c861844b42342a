using System;
using Mirilix.JavaScript;
using Microsoft.ClearScript;
#pragma warning disable IDE0060 // Remove unused parameter

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Script view of one file attachment. The name comes from the constructor, not from the file
    /// specification.
    /// </summary>
    public class JSData
    {
	    private JSDoc m_oJSDoc;

	    private FileAttachment m_oFileAttachment;

	    private string m_sName;
    
        internal JSData(JSDoc pDoc, FileAttachment pFileAttachment, string pName)
        {
            m_oJSDoc = pDoc;
            m_oFileAttachment = pFileAttachment;
            m_sName = pName;
        }
        
		/// <summary>
		/// Accessor for access from inside the pdf object model.
		/// </summary>
		[NoScriptAccess]
		public FileAttachment FileAttachment
		{
			get { return m_oFileAttachment; }
		}

		/// <summary>
		/// The UTC date/time of file creation. The description of the attached file is retrieved 
		/// from Doc.dataObjects[n].creationDate.
		/// </summary>
		public DateTime creationDate
		{
			// Stored date converted to UTC.
			get { return m_oFileAttachment.PDFFileSpec.CreateDate.ToUniversalTime(); }
		}
		
		/// <summary>
		/// A description of the attached file. This property will return empty string if the description of 
		/// the data object is unspecified.
		/// </summary>
		public string description
		{
			get 
			{
				return m_oFileAttachment.Description ?? string.Empty;
			}
			set 
			{
				// Needs edit permission, whereas bookmark edits need assemble permission.
				if (!m_oJSDoc.Document.DocSecurityFlags.CanEdit) {
					throw new JSError(JSErrorEnum.SecurityError);
				}
				
				m_oJSDoc.Document.TransactionStart("*");
				m_oFileAttachment.Description = value;
				m_oJSDoc.Document.TransactionEnd();
				m_oJSDoc.Document.JavaScriptContext.RefreshDocument = true;
				// Requests a full document rebuild after the transaction has closed.
				m_oJSDoc.Document.TransactionSetRebuildDoc();
			}
		}
		
		/// <summary>
		/// The MIME type of the attached file. This property will return empty string if the MIME type of the 
		/// data object is unspecified.
		/// </summary>
		public string MIMEType
		{
			get 
			{
				return m_oFileAttachment.PDFFileSpec.GetMIMEType() ?? string.Empty;
			}
		}
		
		/// <summary>
		/// The name of the attached file.This property will return empty string if the name of the data object 
		/// is unspecified. This property is read-only.
		/// </summary>
		public string name
		{
			get 
			{
				return m_sName ?? string.Empty;
			}
		}
	
		/// <summary>
		/// The path of the attached file. This property will return empty string if the path of the data object 
		/// is unspecified. This property is read-only.
		/// </summary>
		public string path
		{
			get 
			{
				return m_oFileAttachment.PDFFileSpec.Value ?? string.Empty;
			}
		}
		
		/// <summary>
		/// This property will return -1 if the size of the data object is unknown. This property is read-only.
		/// </summary>
		public int size
		{
			get 
			{
				// Passed through unchanged; the summary documents -1 as unknown size.
				return m_oFileAttachment.FileSize;
			}
		}
    };
};
#pragma warning restore IDE0060 // Remove unused parameter
