using System;
using System.Threading;
using System.Windows.Forms;
using System.Web.Services.Protocols;

using PDFUtil = DradeZa.Util.PDFUtil;

namespace DradeZa.Remote
{
  /// <summary>
  /// Tracks the remote status and the byte-based progress for one remotely hosted document.
  /// </summary>
  public abstract class ARemoteDocument
  {
    public enum StatusEnum
    {
      // Uploading
      UploadRequired = 0,     // you need to upload
      Uploading = 1,          // currently uploading
      UploadCancelled = 2,    // cancelled while uploading
      UploadFailed = 3,       // an error occured while uploading

      // Downloading
      DownloadRequired = 4,   // the doc should be downaloded
      Downloading = 5,        // the app is currently downloading the document
      DownloadCancelled = 6,  // the user cancelled the download for the doc
      DownloadFailed = 7,     // the download for the document failed

      // Document is ready to be opened
      Ready = 8,              // both the doc and revision has been downloaded

      //Document is ready to be opened, but needs a password
      FailedPassword = 9,

      Open = 10,              // document already open
      Closed = 11,             // document isn't open

      Posting =  12,          // Posting for Pending Review
      PostingCancelled =  13, // Posting for Pending Review was cancelled
      PostingRejected = 14,
      Pending = 15
    }

    public ARemoteDocument(Documents pDocuments)
    {
      m_oDocuments = pDocuments;
      m_oDocument = null;
      m_eStatus = ARemoteDocument.StatusEnum.DownloadRequired;
      m_fProgress = 0.0f;
    }

    public bool Enable3DMarkupViews
    {
      get { return m_bEnable3DMarkupViews; }
      set { m_bEnable3DMarkupViews = value; }
    }

    /// <summary>
    /// The base class always reports that registration is required; subclasses override this.
    /// </summary>
    public virtual BFXRemoteDocumentPackage.RemotePermissionsEnum Permissions
    {
      get { return BFXRemoteDocumentPackage.RemotePermissionsEnum.RegistrationRequired; }

    }

    public Document Document
    {
      get { return m_oDocument; }
    }

    public void ClearDocument()
    {
      m_eStatus = StatusEnum.Closed;
      m_oDocument = null;
    }
    public StatusEnum Status
    {
      get { return m_eStatus; }
      set { m_eStatus = value; }
    }
    public float Progress
    {
      get { return m_fProgress; }
      set
      {
        // Values outside the range 0 to 1 are silently ignored rather than clamped.
        if (value >= 0.0f && value <= 1.0f)
          m_fProgress = value;
      }
    }
    public void ProgressReset()
    {
      this.ProgressReset(-1);
    }
    public int ProgressTotal
    {
      get { return m_iProgressTotal; }
    }
    public int ProgressBytes
    {
      get { return m_iProgressBytes; }
    }

    /// <summary>
    /// The total only grows. A smaller value leaves the counters alone, except -1, which clears
    /// both to zero.
    /// </summary>
    public void ProgressReset(int pTotalProgress)
    {
      if (pTotalProgress > m_iProgressTotal)
      {
        m_iProgressTotal = pTotalProgress;
        m_iProgressBytes = 0;
      }
      else if (pTotalProgress == -1)
      {
        m_iProgressTotal = 0;
        m_iProgressBytes = 0;
      }
    }
    /// <summary>
    /// With no known total, progress stays 0. With a positive total it is bytes divided by total,
    /// e.g. 250 of 1000 gives 0.25, capped at 1.
    /// </summary>
    public void ProgressAdd(int pAddValue)
    {
      m_iProgressBytes += pAddValue;
      if (m_iProgressTotal == 0)
        m_fProgress = 0.0f;
      else if (m_iProgressTotal > 0)
        m_fProgress = Math.Min(1.0f, (float)m_iProgressBytes / m_iProgressTotal);
      else if (m_iProgressBytes > m_iProgressTotal)
        m_fProgress = 1.0f;
      else
        m_fProgress = 0.0f;
    }

    /// <summary>
    /// While Posting or PostingRejected, this blocks and pumps UI messages until another party
    /// changes the status, then marks the document Closed. A download in progress leaves the status
    /// unchanged.
    /// </summary>
    public virtual void Close()
    {
      switch (m_eStatus)
      {
        case ARemoteDocument.StatusEnum.DownloadRequired:
        case ARemoteDocument.StatusEnum.Downloading:
          break;
        case ARemoteDocument.StatusEnum.Posting:
          while (m_eStatus == ARemoteDocument.StatusEnum.Posting)
          {
            Thread.Sleep(100);
            Application.DoEvents();
          }
          m_eStatus = StatusEnum.Closed;
          break;
        case ARemoteDocument.StatusEnum.PostingRejected:
          while (m_eStatus == ARemoteDocument.StatusEnum.PostingRejected)
          {
            Thread.Sleep(100);
            Application.DoEvents();
          }
          m_eStatus = StatusEnum.Closed;
          break;
        default:
          m_eStatus = StatusEnum.Closed;
          break;
      }
    }
    /// <summary>
    /// Calls Close first, so any wait on posting finishes before the document is handed back and
    /// released.
    /// </summary>
    public virtual void Detach()
    {
      Close();
      m_oDocuments.InternalDocumentClose(m_oDocument);
      m_oDocument = null;
    }

    internal abstract bool CanSave { get; }
    internal abstract bool CanSaveAs { get; }
    internal abstract bool FlagPrintDoc { get; }
    internal abstract bool FlagPrintDocHigh { get; }
    internal abstract bool FlagModifyDoc { get; }
    internal abstract bool FlagCopyFrom { get; }
    internal abstract bool FlagCommenting { get; }
    internal abstract bool FlagFillFormFields { get; }
    internal abstract bool FlagCopyFromWAccess { get; }
    internal abstract bool FlagAssembleDoc { get; }

    public abstract string UserID { get; }
    public abstract string UserName { get; }
    public abstract string RemoteID { get; }
    public abstract string RemoteFileName { get; }

    public abstract bool Post();

    protected Documents m_oDocuments;
    protected Document m_oDocument;
    protected StatusEnum m_eStatus;
    protected float m_fProgress;
    protected int m_iProgressBytes;
    protected int m_iProgressTotal;
    private bool m_bEnable3DMarkupViews;
  }
}
