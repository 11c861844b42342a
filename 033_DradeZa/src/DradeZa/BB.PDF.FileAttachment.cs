using System;
using System.IO;
using System.Text;
using System.Diagnostics;

using Mirilix.Framework;
using Mirilix.Framework.Annotations;
using Mirilix.Framework.Document;
using Mirilix.Framework.DataTable;
using Mirilix.Framework.Forms;
using Mirilix.Framework.PackageDE;
using Mirilix.Framework.View;
using Mirilix.Framework.Ink;
using Mirilix.Framework.MarkupList;
using BBPDF = DradeZa;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

using DradeZa.Util;
using DradeZa.Jobs;
using DradeZa.Forms;
using DradeZa.MarkupLists;
using DradeZa.Annotations;
using DradeZa.Properties;
using DradeZa.PackageDE;

namespace DradeZa
{
	/// <summary>
	/// FileAttachment 
	/// </summary>
	public class FileAttachment 
	{
		private Document mobjDocument;
		private string nameEntry;

		// For PDFXrefPtr attachments
		private PDFFileSpec attachmentFileSpec;
		private int mDescriptionId;

		//
		// Annotation Attachment
		//
		private AnnotationFileAttachment mobjAnnotationFileAttachment;

		private System.Drawing.Bitmap mobjPreview;

		/// <summary>
		/// Options when launching attachments
		/// </summary>
		public enum FileAttachmentLaunchMode
		{
			/// <summary>
			/// Save the File Attachment
			/// </summary>
			Save = 0,

			/// <summary>
			/// Save and Open
			/// </summary>
			SaveAndOpen = 1,

			/// <summary>
			/// Open without saving
			/// </summary>
			Open = 2			

		}

		/// <summary>
		/// new
		/// </summary>
		internal FileAttachment(Document pDocument, string pName, PDFObject pPDFFileSpecPtr, AnnotationFileAttachment pAnnotFileAttachment)
		{
			mobjDocument		 = pDocument;
			nameEntry = pName;
			
			mDescriptionId = 0;
			if (nameEntry != null)
			{
				//remove UTF16 and <ID>index from name
				PDFTextString tempName = new PDFTextString(new PDFString(nameEntry, PDFStringEncodeEnum.UTF16));
				string strRawName = tempName.Value;
				if (strRawName.StartsWith("<") && strRawName.IndexOf(">") > -1)
				{
					int.TryParse(strRawName.Substring(1, strRawName.IndexOf(">") - 1), out mDescriptionId);
				}
			}

			attachmentFileSpec				= new PDFFileSpec(mobjDocument, mobjDocument.GetObjFollowRef(pPDFFileSpecPtr));
			mobjAnnotationFileAttachment	= pAnnotFileAttachment;
			mobjPreview = null;
		}

		#region Properties

		/// <summary>
		/// Document
		/// </summary>
		public Document Document
		{
			get
			{
				return mobjDocument;
			}
		}

		/// <summary>
		/// AnnotationFileAttachment
		/// </summary>
		public AnnotationFileAttachment AnnotationFileAttactment
		{
			get
			{
				return mobjAnnotationFileAttachment;
			}
		}
		/// <summary>
		/// IsDocFileAttachment
		/// </summary>
		public bool IsDocFileAttachment
		{
			get
			{
				return mobjAnnotationFileAttachment == null;
			}
		}

		/// <summary>
		/// Name
		/// </summary>
		public string Name
		{
			get
			{
				return nameEntry;
			}
		}

		/// <summary>
		/// FileName
		/// </summary>
		public string FileName
		{
			get
			{
				return attachmentFileSpec.Value;
			}
			set
			{
				attachmentFileSpec.Value = value;
			}
		}

		public bool NeedsPreview
		{
			get { return mobjPreview == null; }
		}

		public System.Drawing.Bitmap Preview
		{
			get { return mobjPreview; }
			set { mobjPreview = value; }
		}
		#endregion

		#region Translation Methods

		internal PDFFileSpec objPDFFileSpec
		{
			get
			{
				return attachmentFileSpec;
			}
		}

		internal PDFDictionary objPDFDictionary
		{
			get
			{
				return attachmentFileSpec.Dict;
			}
		}

		internal PDFStream objUncomppressedStream
		{
			get
			{
				return attachmentFileSpec.EmbeddedStream;
			}		
		}

		/// <summary>
		/// Get File Content
		/// </summary>
		public Stream FileStream
		{
			get
			{
				//If embedded
				PDFStream attachmentStream = attachmentFileSpec.EmbeddedStream;
				if (attachmentStream == null)
				{
					//Not embedded, look for some external source
					if (File.Exists(attachmentFileSpec.Value))
					{
						return File.Open(attachmentFileSpec.Value, FileMode.Open, FileAccess.Read, FileShare.Read);
					}
				}
				else
				{
					return attachmentStream.DeCompress(mobjDocument);
				}
				return null;
			}
		}


		/// <summary>
		/// Extracts file to the specified file name
		/// </summary>
		/// <param name="pFileName"></param>
		/// <returns></returns>
		public bool ExtractFileTo(string pFileName)
		{
			Stream attachmentStream		= null;
			Stream outputStream			= null;
			try
			{
				if (File.Exists(pFileName))
				{
					File.Delete(pFileName);
				}
				attachmentStream		= FileStream;
				outputStream			= File.Open(pFileName, FileMode.Create, FileAccess.Write, FileShare.Read);
				byte[] buffer				= new byte[4096];
				int iBytesRead=-1;
				while (iBytesRead != 0)
				{
					iBytesRead = attachmentStream.Read(buffer, 0, 4096);
					if (iBytesRead != 0)
					{
						outputStream.Write(buffer, 0, iBytesRead);
					}
				}
				attachmentStream.Close();
				outputStream.Close();
				return true;
			}
			catch (Exception exc)
			{
				PDFUtil.Report.Err(exc);
				if (attachmentStream != null)
				{
					attachmentStream.Close();
				}
				if (outputStream != null)
				{
					outputStream.Close();
				}
				return false;
			}		
		}


		/// <summary>
		/// Get Document
		/// </summary>
		/// <returns></returns>
		public Document OpenDocument()
		{
			return OpenDocument(mobjDocument.Documents);
		}


		/// <summary>
		/// Get Document
		/// </summary>
		/// <returns></returns>
		public Document OpenDocument(Documents pDocuments)
		{
			if (OpenFile(pDocuments))
			{
				//Check for Pdfs
				string strFileName = GetTempFileName();

				if (strFileName != null && Path.GetExtension(strFileName).ToLower() == ".pdf")
				{
					return pDocuments[strFileName];
				}
			}
			return null;
		}



		/// <summary>
		/// Extracts file to a temp dir and opens the file 
		/// </summary>
		/// <returns></returns>
		public bool OpenFile()
		{
			return OpenFile(mobjDocument.Documents);
		}


		/// <summary>
		/// Extracts file to a temp dir and opens the file 
		/// </summary>
		/// <returns></returns>
		public bool OpenFile(Documents pDocuments)
		{
			string strFileName = GetTempFileName();

			if (strFileName == null)
			{
				return false;
			}

			//Check for Pdfs
			Document theDoc = null;
			if (Path.GetExtension(strFileName).ToLower() == ".pdf")
			{
				//Check if it is open
				theDoc = pDocuments[strFileName];
				if (theDoc != null)
				{
					return true;
				}

				if (mobjDocument.Documents != pDocuments)
				{
					//Check the files main attachment docs collection
					theDoc = mobjDocument.Documents[strFileName];
					if (theDoc != null)
					{
						return true;
					}
				}
			}
					

			//File not found
			if (ExtractFileTo(strFileName) && File.Exists(strFileName))
			{
				if (Path.GetExtension(strFileName).ToLower() == ".pdf")
				{
					Documents.DocumentOpenResultEnu theOpenResult;
					theDoc = pDocuments.Open(strFileName, out theOpenResult);
					PackageDocument pkg = mobjDocument.PackageDocument;
					if (pkg != null)
						pkg.AddAttachedDocument(this, theDoc);

					if (theDoc != null)
					{
						return true;
					}
				}

				try
				{
					if (File.Exists(strFileName))
					{
						System.Diagnostics.Process.Start(strFileName);
						return true;
					}
				}
				catch (Exception exc)
				{
					PDFUtil.Report.Err(exc);
				}
			}

			return false;
		}


		#endregion

		#region Internal Methods
		internal PDFXRefPtr objPDFXRefPtr
		{
			get
			{
				return attachmentFileSpec.PDFXrefPtr;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Description
		/// </summary>
		public string Description
		{
			get
			{
				return attachmentFileSpec.Description;
			}
			set
			{
				attachmentFileSpec.Description = value;
			}
		}


		/// <summary>
		/// FileSize
		/// </summary>
		public int FileSize
		{
			get
			{
				return attachmentFileSpec.FileSize;
			}
		}

		/// <summary>
		/// CompressedFileSize
		/// </summary>
		public int CompressedFileSize
		{
			get
			{
				return (Int32)(attachmentFileSpec.EmbeddedStream?.objPDFStream.Length ?? 0);
			}
		}

		/// <summary>
		/// Modification Date 
		/// </summary>
		public DateTime ModDate
		{
			get
			{
				return attachmentFileSpec.ModDate;
			}
		}
		#endregion

		#region FileAttachmentEx
		/// <summary>
		/// Release the stream if FileSpec has a hard link to the source file, for example if an annotation uses the attachemnt as an appearance stream.
		/// </summary>
		public void ReleaseStream()
		{
			attachmentFileSpec.ReleaseStream();
		}

		/// <summary>
		/// Computes the attachement Checksum
		/// </summary>
		/// <returns></returns>
		public String ComputeChecksum()
		{
			StringBuilder strData = new StringBuilder();

			string s = Description;
			if ( s != null )
				strData.Append(s);
			
			s = FileName;
			if ( s != null )
				strData.Append(s);

			strData.Append(FileSize);

			strData.Append(ModDate.ToBinary());

			strData.Append(attachmentFileSpec.EmbeddedStream.objPDFStream.ComputeChecksum());

			byte[] bufferUnicode = PDFUtil.StrToByte(strData.ToString());
			byte[] bufferChecksum = Mirilix.Utilities.Cryptography.BBMD5.ComputeHash(bufferUnicode);

			return Convert.ToBase64String(bufferChecksum);
		}

        /// <summary>
        /// Get the Temp file name that would be created on Open(...) or OpenFile(...) for this Attachment
        /// </summary>
        /// <returns>full pathname to Temp file</returns>
		public string GetTempFileName()
		{
            //
            // Each attachment is extracted into its own sub folder of the document temp folder,
            // named after the attachment object index.
            //
			string tmpPath = this.Document.GetTempFolder();
			String strFileName = null;

			try
			{
				if (objPDFXRefPtr == null)
				{
					return strFileName;
				}

			    tmpPath = Path.Combine(tmpPath, objPDFXRefPtr.GetXRefPtr().Index.ToString());
                if (!Directory.Exists(tmpPath))
                {
                    Directory.CreateDirectory(tmpPath);
                }
			}
			catch
			{
			}

			String pstrFileName = Path.GetFileName(FileName);
			if (!String.IsNullOrEmpty(tmpPath))
			{
                strFileName = Path.Combine(tmpPath, pstrFileName);
			}
			else
			{
                strFileName = Path.Combine(Path.GetTempPath(), pstrFileName);			
			}
			return strFileName;
		}
		#endregion


		#region Internal Attachment properties

		internal bool IsAnnotationId(int pId)
		{
			return (mDescriptionId == pId);
		}

		internal void UpdateAndSetIndex(string pName, int pDcId)
		{
			nameEntry = pName;
			mDescriptionId = pDcId;
		}
		#endregion
	}
}
