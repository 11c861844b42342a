/*
 * Wraps a file attached to a host PDF so it can be opened as a remote document: the constructor
 * resolves the file spec from the host's cross-reference table, `FileStream` reads it either from
 * the embedded stream or from an external path, and `OpenDocument` extracts it to a per-attachment
 * temp folder and opens it. PDFs become a new `Document` that is activated in the host's document
 * list, while known image or media types are handed to the system to open. `OpenDocument` stores
 * its result in the base class's `m_oDocument`, which `Post` and `GetLocalPath` read. The
 * capability flags come from constants or from the `CaptureImagePrivileges` permission list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.API.Model;
using Newtonsoft.Json;

namespace DradeZa.Capture
{
  public class CaptureImageDocument : ARemoteDocument
  {
    //// Permission that are set through cloud with options.
    private readonly CaptureImagePrivileges m_oPermissions;
    private Document m_oHostDoc;
    private PDFFileSpec m_oPDFFileSpec;
    public int ImageAttachmentIndex;
    public readonly string ImageAttachmentName;
    public readonly string AnnotationNameID;
    public readonly float HorizontalDPI;
    public readonly float VerticalDPI;
    public readonly int AverageDPI;
    PhantomDocument m_oTempDocument;

    private List<System.Action> _unsubscribeHandlers = new List<System.Action>();

    public CaptureImageDocument(Documents pDocuments, Document pDocument, PDFObject pPDFFileSpecPtr, string aNameID, string aName, int aIndex)
      : base(pDocuments)
    {
      AnnotationNameID = aNameID;
      ImageAttachmentName = aName;
      ImageAttachmentIndex = aIndex;
      m_oHostDoc = pDocument;
      m_oDocuments = pDocuments;
      // The permission list starts from `SetDefaultPermissions`, so `CanSaveAs`,
      // `FlagCopyFromWAccess` and both print flags read the Allow values it leaves behind.
      m_oPermissions = new CaptureImagePrivileges();
      m_oPermissions.SetDefaultPermissions();
      m_oPDFFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oHostDoc, m_oHostDoc.GetXRefItem(pPDFFileSpecPtr));
    }

    public Document HostDocument
    {
      get { return m_oHostDoc; }
    }

    internal PDFStream PDFStream
    {
      get { return m_oPDFFileSpec.EmbeddedStream; }
    }

    public string FileName
    {
      get { return m_oPDFFileSpec.Value; }
      set { m_oPDFFileSpec.Value = value; }
    }

    public Stream FileStream
    {
      get
      {
        // An embedded stream wins over the spec's path; the external file is only tried when
        // nothing is embedded.
        PDFStream oStream = m_oPDFFileSpec.EmbeddedStream;
        if (oStream == null)
        {
          IFileSource oSrc = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(m_oPDFFileSpec.Value, false);
          if (oSrc.FileExists())
            return oSrc.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.Read, BBFileShare.ReadWrite);
        }
        else
        {
          // The embedded data is decompressed against the host document that owns the stream.
          return oStream.DeCompress(m_oHostDoc);
        }
        // Reached only when there is no embedded stream and no file exists at the spec's path, so
        // callers must handle null.
        return null;
      }
    }

    /// <summary>
    /// Copies the attachment's bytes to `pFileName` and returns false only when `FileStream` yields
    /// nothing.
    /// </summary>
    public bool ExtractFileTo(string pFileName)
    {
      IFileSource oFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false);
      // The destination is removed first so the create-new open below starts from an absent path.
      if (oFile.FileExists())
        oFile.ForceDeleteFile();

      using (Stream srcStream = FileStream)
      {
        if (srcStream == null)
          return false;

        using (Stream dstStream = oFile.OpenFile(BBFileMode.CreateNew, BBFileAccess.Write, BBFileShare.ReadWrite))
        {
          byte[] b = new byte[4096];
          int iRead = -1;
          // Copies in 4096-byte chunks until `Read` returns 0: a 10000-byte source is read as
          // 4096, 4096 and 1808 bytes, then 0 ends the loop.
          while (iRead != 0)
          {
            iRead = srcStream.Read(b, 0, 4096);
            if (iRead != 0)
              dstStream.Write(b, 0, iRead);
          }
        }
      }
      return true;
    }

    //// This was kinda reverse-engineered from the Progressive Tile Generator, but appears to
    //// work fine.
    public string GetTempFileName()
    {
      // When anything in the try block throws, the exception is swallowed and the file lands
      // directly in this folder.
      string strDir = HostDocument.GetTempFolder(true);

      try
      {
        // Returns null when the attachment is not embedded, which makes `OpenFile` give up, so
        // only embedded attachments can be opened this way.
        if (PDFStream == null)
          return null;

        string strTmpTileDir = string.Format("{0}", PDFStream.PDFXRefPtr.Index);
        string strTmpFileDir = Path.Combine(strDir, strTmpTileDir);

        if (!Directory.Exists(strTmpFileDir))
          Directory.CreateDirectory(strTmpFileDir);

        strDir = strTmpFileDir;
      }
      catch { }

      //// Get name 
      string strName = Path.GetFileName(this.FileName);
      return Path.Combine(strDir, strName);
    }

    public Document OpenDocument()
    {
      return OpenDocument(m_oHostDoc.Documents);
    }

    public Document OpenDocument(Documents pDocuments)
    {
      // Stores the result in the base class field that `Post` and `GetLocalPath` dereference, so
      // one of the `OpenDocument` overloads must return a document before those are called.
      m_oDocument = OpenFile(pDocuments);
      return m_oDocument;
    }

    private Document OpenFile(Documents pDocuments)
    {
      // A null destination means there is no embedded stream to extract.
      string strDestination = GetTempFileName();
      if (strDestination == null)
        return null;

      IFileSource oFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(strDestination, false);
      Document oDoc = null;

      // Both the copy and a final existence check must succeed before any opening is tried.
      if (ExtractFileTo(oFile.FilePath) && oFile.FileExists())
      {
        //// Copy the Signed flag over if set. If it's attached to a signed PDF, we don't want
        //// people making edits.
        if (m_oHostDoc.IsSigned)
          oFile.SetAttributes(BBFileAttributes.Readonly);


        //// If PDF
        if (oFile.GetFileExtension().ToLower() == ".pdf")
        {
          //// Get temporary document
          oDoc = new Document(pDocuments, this);
          // The new document is created with this object as its remote source.
          oDoc.IsCaptureImagePdf = true;
          // Studio mode is only ever cleared here, never set, so the new document keeps its own
          // default when the host is a Studio document.
          if (!m_oHostDoc.IsStudio)
            oDoc.IsStudio = false;

          // The document is opened and then activated in the given list.
          oDoc.Open(oFile);
          pDocuments.ActivateRemoteDocument(oDoc, true, false);

          if (oDoc != null)
            return oDoc;
        }

        //// try raw file
        try
        {
          // Non-PDF files are only launched when their extension is in `s_oImageExtensions`; here
          // `oDoc` is still null, so the method returns null even after the file is launched.
          if (oFile.FileExists() && IsImageFile(oFile.GetFileExtension()))
          {
            oFile.ProcessStart(string.Empty);
            return oDoc;
          }
        }
        catch (System.Exception ex)
        {
          // Launch failures are reported and the method falls through to return null.
          PDFUtil.Report.Err(ex);
        }
      }
      return null;
    }

    /// <summary>
    /// The list is matched case-insensitively and includes video and audio extensions as well as
    /// image formats.
    /// </summary>
    private static readonly HashSet<string> s_oImageExtensions = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
    {
      ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".mp4", ".m4a", ".mov"
    };

    private static bool IsImageFile(string strExtension)
    {
      return strExtension != null && s_oImageExtensions.Contains(strExtension);
    }

    //// Study will call this to save the file.
    public override bool Post()
    {
      // Relies on `m_oDocument` set by `OpenDocument`.
      m_oDocument.RemoteDetachSave();
      return true;
    }

    //// Used to do the PDF to PDF insert operation in Studio
    public override string GetLocalPath()
    {
      return m_oDocument.LocalFileName;
    }

    public override void CommitMarkups(Document pDocument, List<int> pPages)
    {
    }

    public override bool SupportsStudio3DFunctionality()
    {
      return false;
    }

    public override PhantomDocument TempDocument
    {
      get { return m_oTempDocument; }
    }

    protected internal override bool CanSave
    {
      get { return true; }
    }

    protected internal override bool CanSaveAs
    {
      get { return m_oPermissions.SaveAs; }
    }

    protected internal override bool FlagAssembleDoc
    {
      get { return false; }
    }

    protected internal override bool FlagCommenting
    {
      get { return true; }
    }

    protected internal override bool FlagCopyFrom
    {
      get { return true; }
    }

    protected internal override bool FlagCopyFromWAccess
    {
      get { return m_oPermissions.SaveAs; }
    }

    protected internal override bool FlagFillFormFields
    {
      get { return false; }
    }

    protected internal override bool FlagModifyDoc
    {
      get { return false; }
    }

    protected internal override bool FlagPrintDoc
    {
      get { return m_oPermissions.Print; }
    }

    protected internal override bool FlagPrintDocHigh
    {
      get { return m_oPermissions.Print; }
    }

    public override bool SupportsCalibration
    {
      get { return false; }
    }

    public override bool SupportsCheckmarkOthersMarkups
    {
      get { return false; }
    }

    public override bool SupportsEditHyperlinkActions
    {
      get { return false; }
    }

    public override bool SupportsEmail
    {
      get { return false; }
    }

    public override bool SupportsFlagMarkups
    {
      get { return false; }
    }

    public override bool SupportsImplicitMarkupColorByStatus
    {
      get { return false; }
    }

    public override bool SupportsMarkupAlerts
    {
      get { return true; }
    }

    public override bool SupportsSaveDocument
    {
      get { return true; }
    }

    public override bool SupportsToggleMarkupLock
    {
      get { return false; }
    }

    public override string UserName
    {
      get { return APreferences.Keg.UserName; }
    }

    public override string RemoteID
    {
      get { return null; }
    }

    public override string RemoteFileName
    {
      get { return FileName; }
    }

    public override string SourceName
    {
      get { return null; }
    }

    public override string SourceId
    {
      get { return null; }
    }

    public override bool SupportsSerializingCustomStateModels
    {
      get { return false; }
    }

    public override bool InterceptSaving
    {
      get { return false; }
    }

    /// <summary>
    /// Handlers run in the order they were added; the same delegate added twice runs twice.
    /// </summary>
    public void AddUnsubscribeHandler( System.Action unsubscribe )
    {
      _unsubscribeHandlers.Add(unsubscribe);
    }

    public void Unsubscribe()
    {
      foreach (var unsubscribeHandler in _unsubscribeHandlers)
      {
        unsubscribeHandler.Invoke();
      }
      // The list is cleared after the run, so a second `Unsubscribe` call invokes nothing.
      _unsubscribeHandlers.Clear();
    }
  }

  /// <summary>
  /// Holds permission entries deserialized from the JSON "permissions" array; each boolean property
  /// takes the first entry of its type and reads false when no entry of that type exists.
  /// </summary>
  [DataContract]
  public class CaptureImagePrivileges
  {
    [JsonConstructor]
    public CaptureImagePrivileges()
    {
      permissions = new List<PermissionDto>();
    }

    public enum CaptureImagePermissionType // Keep in sync with backend CapturedImagePermissionType
    {
      SaveCopy = 0,
      PrintCopy = 1,
      Markup = 2,
      AddDocuments = 3,
      MarkupAlert = 9
    }

    public event System.EventHandler PermissionsUpdated;

    /// <summary>
    /// Listeners are notified only through `SetPermissions`.
    /// </summary>
    protected void RaisePermissionsUpdatedEvent()
    {
      if (PermissionsUpdated != null)
      {
        PermissionsUpdated(this, new System.EventArgs());
      }
    }

    [JsonProperty("permissions")]
    private List<PermissionDto> permissions;

    [IgnoreDataMember]
    private List<PermissionDto> Permissions
    {
      get { return permissions; }
      set { permissions = value; }
    }

    [IgnoreDataMember]
    public bool SaveAs 
    {
      get
      {
        // When several entries share a type, the first one in the list decides.
        var permission = Permissions.FirstOrDefault(a => a.Type == (int) CaptureImagePermissionType.SaveCopy);
        return permission != null && permission.Allow;
      }
    }

    [IgnoreDataMember]
    public bool Markup
    {
      get
      {
        var permission = Permissions.FirstOrDefault(a => a.Type == (int)CaptureImagePermissionType.Markup);
        return permission != null && permission.Allow;
      }
    }

    [IgnoreDataMember]
    public bool MarkupAlert
    {
      get
      {
        var permission = Permissions.FirstOrDefault(a => a.Type == (int)CaptureImagePermissionType.MarkupAlert);
        return permission != null && permission.Allow;
      }
    }

    [IgnoreDataMember]
    public bool AddDocuments
    {
      get
      {
        var permission = Permissions.FirstOrDefault(a => a.Type == (int)CaptureImagePermissionType.AddDocuments);
        return permission != null && permission.Allow;
      }
    }

    [IgnoreDataMember]
    public bool Print
    {
      get
      {
        var permission = Permissions.FirstOrDefault(a => a.Type == (int)CaptureImagePermissionType.PrintCopy);
        return permission != null && permission.Allow;
      }
    }

    /// <summary>
    /// Keeps the passed list object itself, so later changes to it by the caller change these
    /// answers, then notifies listeners.
    /// </summary>
    public void SetPermissions(List<PermissionDto> permissions)
    {
      this.permissions = permissions;
      Permissions = permissions;
      RaisePermissionsUpdatedEvent();
    }

    public void SetDefaultPermissions()
    {
      // After the clear, each Allow value is read from the list while it is being rebuilt, and the
      // entry for that type has not been re-added yet, so every default entry ends up with Allow
      // false.
      permissions.Clear();
      permissions.Add(new PermissionDto{ Type = (int)CaptureImagePermissionType.SaveCopy, Allow = SaveAs});
      permissions.Add(new PermissionDto { Type = (int)CaptureImagePermissionType.Markup, Allow = Markup});
      permissions.Add(new PermissionDto { Type = (int)CaptureImagePermissionType.MarkupAlert, Allow = MarkupAlert });
      permissions.Add(new PermissionDto { Type = (int)CaptureImagePermissionType.AddDocuments, Allow = AddDocuments });
      permissions.Add(new PermissionDto { Type = (int)CaptureImagePermissionType.PrintCopy, Allow = Print });
    }
  }
}
