/*
 * Wraps one file attachment of a document as a script data object. Reads go straight to the
 * attachment and its file specification, with null strings returned as empty. The description
 * setter is the only write.
 */
namespace DradeZa.JavaScript
{
	using Mirilix.JavaScript;
	using System;

	public class JSData
	{
		internal JSData(JSDoc pDoc, FileAttachment pFileAttachment, string pName)
		{
			m_oJSDoc = pDoc;
			m_oFileAttachment = pFileAttachment;
			m_sName = pName;
		}

		/// <summary>
		/// Hidden from scripts, so only host code can reach the underlying attachment.
		/// </summary>
		[Microsoft.ClearScript.NoScriptAccess]
		public FileAttachment FileAttachment { get { return m_oFileAttachment; } }

		// Acrobat extensions and methods

		public DateTime creationDate
		{
			// Returned in UTC rather than local time.
			get { return m_oFileAttachment.PDFFileSpec.CreateDate.ToUniversalTime(); }
		}

		public string description
		{
			get { return m_oFileAttachment.Description ?? string.Empty; }
			set
			{
				// Permission is checked before the transaction opens, so a refused edit leaves no
				// transaction pending.
				if (!m_oJSDoc.Document.DocSecurityFlags.CanEdit)
				{
					throw new JSError(JSErrorEnum.NotAllowed);
				}

				m_oJSDoc.Document.TransactionStart("*");

				m_oFileAttachment.Description = value;

				// After the transaction closes, the script context is flagged to refresh the
				// document and the document is marked for a rebuild.
				m_oJSDoc.Document.TransactionEnd();
				m_oJSDoc.Document.JavaScriptContext.RefreshDocument = true;

				m_oJSDoc.Document.TransactionSetRebuildDoc();
			}
		}

		public string MIMEType { get { return m_oFileAttachment.PDFFileSpec.GetMIMEType() ?? string.Empty; } }

		public string name { get { return m_sName ?? string.Empty; } }

		public string path { get { return m_oFileAttachment.PDFFileSpec.Value ?? string.Empty; } }

		public int size { get { return m_oFileAttachment.FileSize; } }

		private JSDoc m_oJSDoc;
		private FileAttachment m_oFileAttachment;
		private string m_sName;
	}
}
