/*
 * Represents one attached file of a document, either document-level or tied to a file attachment
 * annotation, and wraps its PDF file specification for metadata, content access and launching. The
 * constructor parses an optional folder number from the name and resolves the file specification.
 * Content is read from the decompressed embedded stream when there is one, otherwise from a file
 * on disk at the path held in the specification. ExtractFileTo copies that content to a path.
 * OpenFile extracts into a per-stream temporary folder, opens PDFs through a Documents collection
 * (reusing one already open), and hands other files to the system.
 */
using Mirilix.Utilities.Cryptography;
using System; 
using System.IO;
using System.Linq;
using System.Drawing.Imaging;
using System.Text;
using System.Threading;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Dependencies;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
namespace DradeZa
{
	/// <summary> Enables the ability to manipulate document attachments.
    /// </summary>	
	public class FileAttachment
	{
    internal FileAttachment(Document pDocument, string pName, PDFObject pPDFFileSpecPtr, AnnotationFileAttachment pAnnotFileAttachment)
		{
      m_oDoc = pDocument;
			m_sName = pName;
      m_iFolderID = 0;
      // Derive the Folder.ID from the Name.
      if (m_sName != null)
      {
        PDFTextString oText = new PDFTextString(new PDFString(m_sName, PDFStringEncodeEnum.PDFDocEncoding));
        string sText = oText.Value;
        // A folder number is taken from a leading angle-bracket prefix, e.g. "<12>plan.pdf" gives
        // IndexOf(">") = 3 and Substring(1, 2) = "12", so the folder is 12; an unparsable prefix
        // such as "<>" makes TryParse leave 0.
        if (sText.StartsWith("<") && sText.IndexOf(">") > -1)
        {
          int.TryParse(sText.Substring(1, sText.IndexOf(">") - 1), out m_iFolderID);
        }
      }
      m_oPDFFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, pDocument.GetXRefItem(pPDFFileSpecPtr));
      m_oAnnotFileAttactment = pAnnotFileAttachment;
      m_oPreviewBmp = null;

		}

    public Document Document { get { return m_oDoc; } }

    public AnnotationFileAttachment AnnotationFileAttactment { get { return m_oAnnotFileAttactment; } }

    /// <summary>
    /// True when the attachment came without an annotation, i.e. it is listed at document level
    /// rather than placed on a page.
    /// </summary>
    public bool IsDocFileAttachment { get { return m_oAnnotFileAttactment == null; } }

    public string Name { get { return m_sName; } }

    public string FileName { get { return m_oPDFFileSpec.Value; } set { m_oPDFFileSpec.Value = value; } }

    /// <summary>The file name without any folder part and without characters a file name may not hold (safe for Path calls).</summary>
    public string FileNameValidated { get { string s = FileName; return s == null ? null : Mirilix.Core.Utilities.Extensions.StringExtensions.CleanFilenameIllegalChars(s.Substring(s.LastIndexOfAny(new[] { '/', '\\' }) + 1)); } }

    /// <summary>
    /// Stays true until a caller assigns Preview; nothing here builds the bitmap.
    /// </summary>
    public bool NeedsPreview { get { return m_oPreviewBmp == null; } }

    public INativeBitmap Preview { get { return m_oPreviewBmp; } set { m_oPreviewBmp = value; } }

    internal PDFFileSpec PDFFileSpec { get { return m_oPDFFileSpec; } }

    internal PDFDictionary PDFFileSpecDict { get { return m_oPDFFileSpec.Dict; } }

    internal PDFStream PDFStream { get { return m_oPDFFileSpec.EmbeddedStream; } }

    public Stream FileStream
    {
      get
      {
        // An embedded stream wins; only without one is the specification value treated as a path
        // on disk. Returns null when neither exists, and the caller owns and must dispose the
        // returned stream.
        PDFStream oStream = m_oPDFFileSpec.EmbeddedStream;
        if (oStream == null)
        {
          IFileSource oSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(m_oPDFFileSpec.Value, false);
          if (oSource.FileExists())
          {
            return oSource.OpenFile(Mirilix.Core.Utilities.IO.BBFileMode.Open, Mirilix.Core.Utilities.IO.BBFileAccess.Read, Mirilix.Core.Utilities.IO.BBFileShare.Read);
          }
        }
        else
        {
          return oStream.DeCompress(m_oDoc);
        }
        return null;
      }
    }

    /// <summary>
    /// Any existing target is deleted first, then the content is copied; every exception is
    /// reported and turned into a false result, so callers only see the bool.
    /// </summary>
    public bool ExtractFileTo(string pFileName)
    {
      try
      {
        IFileSource oSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false);
        if (oSource.FileExists())
        {
          oSource.ForceDeleteFile();
        }
        using (Stream oFileAttachmentStream = this.FileStream)
        {
          using (Stream oTempStream = oSource.OpenFile(Mirilix.Core.Utilities.IO.BBFileMode.Create, Mirilix.Core.Utilities.IO.BBFileAccess.Write, Mirilix.Core.Utilities.IO.BBFileShare.Read))
          {
              byte[] pBuf = new byte[4096];
              int iRead = -1;
              // Read returning 0 marks the end of the source; partial reads are written with their
              // actual length.
              while (iRead != 0)
              {
                  iRead = oFileAttachmentStream.Read(pBuf, 0, 4096);
                  if (iRead != 0)
                  {
                      oTempStream.Write(pBuf, 0, iRead);
                  }
              }
          }
        }
        return true;
      }
      catch (Exception oException)
      {
        PDFUtil.Report.Err(oException);
        return false;
      }
    }

    public Document OpenDocument()
    {
      return OpenDocument(m_oDoc.Documents);
    }

    public Document OpenDocument(Documents pDocuments)
    {
      // A document is returned only when OpenFile succeeded and the temporary path ends in ".pdf";
      // it is then looked up by that path in pDocuments.
      if (OpenFile(pDocuments))
      {
        string sFileName = GetTempFileName();
				if (Path.GetExtension(sFileName)?.ToLower() == ".pdf")
				{
          return pDocuments[sFileName];
        }
      }
      return null;
    }

    public bool OpenFile()
    {
      return OpenFile(m_oDoc.Documents);
    }

    public bool OpenFile(Documents pDocuments)
    {
      // The temporary path is null when the attachment has no embedded stream, so non-embedded
      // attachments cannot be opened here.
      string sFileName = GetTempFileName();
      if (sFileName == null)
      {
        return false;
      }
      IFileSource oTempFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sFileName, false);
			Document pTargetDocument = null;

			// Before extracting, a PDF already open under the same temporary path is reused, first
			// in the given collection and then in the owner's collection, so the file is not
			// overwritten while open.
			if (oTempFile.GetFileExtension().ToLower() == ".pdf")
			{
        pTargetDocument = pDocuments[oTempFile.FilePath];
        if (pTargetDocument != null)
        {
          return true;
        }
        if (m_oDoc.Documents != pDocuments)
        {
          pTargetDocument = m_oDoc.Documents[oTempFile.FilePath];
          if (pTargetDocument != null)
          {
            return true;
          }
        }
			}

			//extract file and launch
      if (ExtractFileTo(oTempFile.FilePath) && oTempFile.FileExists())
      {
        // Extracted copies of a signed document's attachments are made read-only.
        if (m_oDoc.IsSigned)
				{
					oTempFile.SetAttributes(Mirilix.Core.Utilities.IO.BBFileAttributes.Readonly);
        }
				if (oTempFile.GetFileExtension().ToLower() == ".pdf")
				{
					Documents.DocumentOpenResultEnu eOpenResult;
					// The public Password field is passed so encrypted attached PDFs can open.
					pTargetDocument = pDocuments.Open(oTempFile.FilePath, false, out eOpenResult, Password, CancellationToken.None, true, false);
	        PackageDocument oPSD = m_oDoc.PackageDocument;
					if (oPSD != null)
					{
						oPSD.AddAttachedDocument(this, pTargetDocument);
					}
					if (pTargetDocument != null)
					{
						return true;
					}
				}

				// Reached for non-PDF files and for PDFs that failed to open; the file is launched
				// through the system and any launch error is reported, giving false.
				try
				{
          if (oTempFile.FileExists())
          {
            oTempFile.ProcessStart(string.Empty);
						return true;
          }
				}
				catch (Exception oException)
				{
            PDFUtil.Report.Err(oException);
				}
			}
			return false;
    }

    internal PDFXRefPtr PDFXRefPtr
    {
      get { return m_oPDFFileSpec.PDFXrefPtr; }
    }

    public string Description { get { return m_oPDFFileSpec.Description; } set { m_oPDFFileSpec.Description = value; } }

    public int FileSize { get { return m_oPDFFileSpec.FileSize; } }

    /// <summary>
    /// Length of the stored (compressed) data, or 0 when nothing is embedded.
    /// </summary>
    public int CompressedFileSize { get { return (int)(m_oPDFFileSpec.EmbeddedStream?.DataBlock.Length ?? 0); } }

    public DateTime ModDate { get { return m_oPDFFileSpec.ModDate; } }

    public DateTime CreateDate { get { return m_oPDFFileSpec.CreateDate; } }

    public void ReleaseStream()
    {
      m_oPDFFileSpec.ReleaseStream();
    }

    /// <summary>
    /// Hashes description, file name, size, binary modification date and the data block's own
    /// checksum with MD5 and returns Base64. It reads EmbeddedStream without a null check, so it
    /// assumes an embedded attachment.
    /// </summary>
    public string ComputeChecksum()
    {
  		StringBuilder sb = new StringBuilder();
  		string desc = Description;
  		if (desc != null)
  			sb.Append(desc);
  		string filename = FileName;
  		if (filename != null)
  			sb.Append(filename);
  		sb.Append(FileSize);
  		sb.Append(ModDate.ToBinary());
  		sb.Append(m_oPDFFileSpec.EmbeddedStream.DataBlock.ComputeChecksum());
	    return Convert.ToBase64String(BBMD5.ComputeHash(PDFUtil.StrToByte(sb.ToString())));
    }

    public string GetTempFileName()
    {
			string sTmp = Document.GetTempFolder(true);

      try
      {
        PDFStream oStream = PDFStream;
        if (oStream == null)
        {
          return null;
        }
        // A subfolder named after the stream's cross-reference index keeps same-named attachments
        // apart, e.g. index 17 and file name "b.pdf" give "<temp>/17/b.pdf". If creating it fails,
        // the plain temporary folder is used.
        string sUnique = Path.Combine(sTmp, oStream.PDFXRefPtr.Index.ToString());
        if (!Directory.Exists(sUnique))
        {
          Directory.CreateDirectory(sUnique);
        }
        sTmp = sUnique;
      }
      catch
      {
        //ignore;
      }

      string sFileName = Path.GetFileName(FileName);
      return Path.Combine(sTmp, sFileName);
    }

    internal bool InFolder(int pFolderID)
    {
      // Matches the folder number parsed in the constructor or set by Rename.
      return (m_iFolderID == pFolderID);
    }

    internal void Rename(string pNewName, int pFolderID)
    {
      m_sName = pNewName;
      m_iFolderID = pFolderID;
    }

		public enum FileAttachmentLaunchMode
		{
			Save,
			SaveAndOpen,
			Open
		}

		public string Password;

		private Document m_oDoc;
		private string m_sName;
		private PDFFileSpec m_oPDFFileSpec;
    private AnnotationFileAttachment m_oAnnotFileAttactment;
    private INativeBitmap m_oPreviewBmp;
    private int m_iFolderID;
	}
}
