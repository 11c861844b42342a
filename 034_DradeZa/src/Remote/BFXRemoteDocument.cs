/*
 * Represents one document from a remote provider, built from the provider's project XML and shared
 * by one or more projects, whose first project's package supplies the provider name, user, local
 * path and progress ID. Load reads the file and response URLs, size, load flag, security flags and
 * comment sets. Download fetches the file, following an XML reply to the real URL, streams it to a
 * temp file, opens it and then downloads comments. Post starts a thread that uploads each postable
 * comment set through TryPostURL. Cancellation and closing work by changing m_eStatus, which the
 * download and upload loops check after every chunk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using DradeZa.Annotations;
using DradeZa.Util;
using System.Threading.Tasks;
using System.Xml.Linq;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Threading;



namespace DradeZa.Remote
{
	public class BFXRemoteDocument : ARemoteDocument
	{
		/// <summary>
		/// Used for both the first URL and any redirected URL that Download reads.
		/// </summary>
		internal const int DEFAULT_WEB_TIMEOUT = 20000;
		internal const int DEFAULT_WEB_RETRY_COUNT = 3;

		// URL Xml Keys
		internal const string KEY_FILE_URL = "FileURL";
		private const string KEY_READONLY = "Read-only";
		private const string KEY_COMMENT = "Comment";
		internal const string KEY_RESPONSE_URL = "ResponseURL";
		private const string KEY_SIZE = "Size";
		private const string KEY_LOAD = "Load";
		private const string KEY_SECURITY = "Security";
		private const string KEY_PRINTDOC = "PrintDoc";
		private const string KEY_COPYFROM = "CopyFrom";
		private const string KEY_COMMENTING = "Commenting";
		private const string KEY_FILLFORMFIELDS = "FillFormFields";
		private const string KEY_COPYFROMWACCESS = "CopyFromWAccess";
		private const string KEY_PRINTDOCHIGH = "PrintDocHigh";
		private const string KEY_SAVEAS = "SaveAs";

		// Variables
		private List<BFXRemoteDocumentProject> m_oProjects;
		/// <summary>
		/// Comment sets matched by ID, so reloading the XML merges into existing sets instead of
		/// adding duplicates.
		/// </summary>
		private List<BFXRemoteDocumentComments> m_oComments;
		private string m_sID; // ID given by provider
		private string m_sFileURL;
		private string m_sRemoteFileName;
		private string m_sResponseURL;
		private bool m_bPrintDoc;
		private bool m_bCopyFrom;
		private bool m_bCommenting;
		private bool m_bFillFormFields;
		private bool m_bCopyFromWAccess;
		private bool m_bPrintDocHigh;
		private bool m_bSaveAs;
		/// <summary>
		/// Taken from the response ContentLength, or from m_iBytesTotalFallback when the length is
		/// unknown (-1).
		/// </summary>
		private long m_iBytesTotal;
		private long m_iBytesDownloaded;
		/// <summary>
		/// Starts as the Size element (-1 when absent); after each download it is set to the byte
		/// count actually received, for use by the next download.
		/// </summary>
		private long m_iBytesTotalFallback;
		/// <summary>
		/// Set by a merging Load and cleared when DownloadComments finishes.
		/// </summary>
		private bool m_bDownloadCommentsRequired;

		// Use the relevant method
		private Func<BFXRemoteDocumentPackage.RemotePermissionsEnum> m_oCheckPermissions;

		/// <summary>
		/// Starts with a single project and no comment sets; m_eStatus and the URLs stay unset
		/// until Load runs.
		/// </summary>
		internal BFXRemoteDocument(Documents pDocuments, BFXRemoteDocumentProject pProject, Func<BFXRemoteDocumentPackage.RemotePermissionsEnum> pCheckPermissions, bool pReader, string pID)
			: base(pDocuments)
		{
			m_oProjects = new List<BFXRemoteDocumentProject>();
			m_oProjects.Add(pProject);

			m_oComments = new List<BFXRemoteDocumentComments>();

			m_oCheckPermissions = pCheckPermissions;

			m_sID = pID;

			m_bDownloadCommentsRequired = false;
		}

		/// <summary>
		/// On a first load, or a merge while no Document exists yet, every field is read from pXel;
		/// when merging into an open document only the comment sets are reloaded. Example: merging
		/// while the document is clean sets bReadyToSave, so ResetDirty at the end undoes any
		/// dirtiness caused by loading comments.
		/// </summary>
		internal void Load(XElement pXel, bool pMerging)
		{
			XAttribute oXatt;
			XElement oXel;
			bool bReadyToSave = false;

			if (pMerging && m_oDocument != null)
				bReadyToSave = !m_oDocument.IsDirty;
			else
			{
				oXatt = pXel.Attribute("Name");
				// The name is prefixed with the provider, giving "provider:name"; a missing Name
				// attribute leaves just "provider:".
				this.m_sRemoteFileName = m_oProjects[0].Package.Provider + ":" + (oXatt != null ? oXatt.Value : "");

				oXel = pXel.Element(KEY_FILE_URL);
				this.m_sFileURL = oXel != null ? oXel.Value : null;
				// A value that is neither an absolute URI nor a rooted path is tried relative to
				// the package's PathRoot, and replaced only if that file exists; otherwise it
				// stays as written.
				if (this.m_sFileURL != null && !Uri.IsWellFormedUriString(this.m_sFileURL, System.UriKind.Absolute) && !Path.IsPathRooted(this.m_sFileURL))
				{
					string sFullFilePath = Path.Combine(GetLocalPath(), this.m_sFileURL);

					if (File.Exists(sFullFilePath))
					{
						this.m_sFileURL = sFullFilePath;
					}
				}

				oXel = pXel.Element(KEY_RESPONSE_URL);
				this.m_sResponseURL = oXel != null ? oXel.Value : null;

				oXel = pXel.Element(KEY_SIZE);
				// long.Parse throws on a non-numeric Size; -1 marks the size as unknown.
				this.m_iBytesTotalFallback = oXel != null ? long.Parse(oXel.Value) : -1;

				oXel = pXel.Element(KEY_LOAD);
				// A missing Load element means true, giving DownloadRequired; an explicit false
				// gives Downloadable.
				bool bLoad = oXel != null ? bool.Parse(oXel.Value) : true;
				this.m_eStatus = bLoad ? StatusEnum.DownloadRequired : StatusEnum.Downloadable;

				// Security Defaults
				m_bPrintDoc = true;
				m_bCopyFrom = true;
				m_bCommenting = true;
				m_bFillFormFields = true;
				m_bCopyFromWAccess = true;
				m_bPrintDocHigh = true;
				m_bSaveAs = true;

				// Security
				oXel = pXel.Element(KEY_SECURITY);
				if (oXel != null)
				{
					XElement oXelInternal = oXel.Element(KEY_PRINTDOC);
					m_bPrintDoc = oXelInternal != null ? bool.Parse(oXelInternal.Value) : m_bPrintDoc;
					oXelInternal = oXel.Element(KEY_COPYFROM);
					m_bCopyFrom = oXelInternal != null ? bool.Parse(oXelInternal.Value) : m_bCopyFrom;
					oXelInternal = oXel.Element(KEY_COMMENTING);
					m_bCommenting = oXelInternal != null ? bool.Parse(oXelInternal.Value) : m_bCommenting;
					oXelInternal = oXel.Element(KEY_FILLFORMFIELDS);
					m_bFillFormFields = oXelInternal != null ? bool.Parse(oXelInternal.Value) : m_bFillFormFields;
					oXelInternal = oXel.Element(KEY_COPYFROMWACCESS);
					m_bCopyFromWAccess = oXelInternal != null ? bool.Parse(oXelInternal.Value) : m_bCopyFromWAccess;
					oXelInternal = oXel.Element(KEY_PRINTDOCHIGH);
					m_bPrintDocHigh = oXelInternal != null ? bool.Parse(oXelInternal.Value) : m_bPrintDocHigh;
					oXelInternal = oXel.Element(KEY_SAVEAS);
					m_bSaveAs = oXelInternal != null ? bool.Parse(oXelInternal.Value) : m_bSaveAs;
				}

				// Ignore fillform fields for now
				m_bFillFormFields = false;
			}

			this.m_bDownloadCommentsRequired = pMerging;

			// Comments
			IEnumerable<XElement> oXelComments = pXel.Elements(KEY_COMMENT);
			if (oXelComments != null)
			{
				foreach (XElement oXelComment in oXelComments)
				{
					bool bMerge = false;
					BFXRemoteDocumentComments oRemComment = null;

					// A comment set with the same ID is reused and loaded in merge mode; otherwise
					// a new set is created and added before loading.
					string sCommentID = BFXRemoteDocumentComments.LoadID(oXelComment);
					foreach (BFXRemoteDocumentComments oC in m_oComments)
					{
						if (oC.ID == sCommentID)
						{
							bMerge = true;
							oRemComment = oC;
							break;
						}
					}
					if (oRemComment == null)
					{
						oRemComment = new BFXRemoteDocumentComments(this);
						m_oComments.Add(oRemComment);
					}
					oRemComment.Load(oXelComment, bMerge);
				}
			}

			// Commenting is turned off when no comment set can post, even if Security allowed it.
			// Example: two sets, neither with CanPost, leaves m_bCommenting false.
			bool bPostable = false;
			foreach (BFXRemoteDocumentComments oC in m_oComments)
			{
				if (oC.CanPost)
				{
					bPostable = true;
					break;
				}
			}
			if (!bPostable)
				this.m_bCommenting = false;

			// 3D markup views follow the final commenting flag.
			Enable3DMarkupViews = this.m_bCommenting;

			if (bReadyToSave)
				m_oDocument.ResetDirty();
		}

		#region Public Properties

		public long BytesTotal
		{
			get { return this.m_iBytesTotal; }
		}

		public long BytesDownloaded
		{
			get { return this.m_iBytesDownloaded; }
		}

		public override string UserName
		{
			get { return m_oProjects[0].Package.UserName; }
		}

		public string UserID
		{
			get { return m_oProjects[0].Package.UserID; }
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Adding a project that is already listed has no effect.
		/// </summary>
		public void AddProject(BFXRemoteDocumentProject pProject)
		{
			if (!m_oProjects.Contains(pProject))
				m_oProjects.Add(pProject);
		}

		#endregion

		#region ARemoteDocument Overrides

		public override string RemoteFileName
		{
			get { return m_sRemoteFileName; }
		}

		public override string SourceName
		{
			get { return RemoteFileName; }
		}

		public override string SourceId
		{
			get { return RemoteID; }
		}

		protected internal override bool FlagPrintDoc
		{
			get { return this.m_bPrintDoc; }
		}
		protected internal override bool FlagCopyFrom
		{
			get { return this.m_bCopyFrom; }
		}

		/// <summary>
		/// RegistrationRequired always disables commenting, whatever the Security element said.
		/// </summary>
		protected internal override bool FlagCommenting
		{
			get
			{
				if (this.m_oCheckPermissions() == BFXRemoteDocumentPackage.RemotePermissionsEnum.RegistrationRequired)
				{
					return false;
				}
				else
				{
					return this.m_bCommenting;
				}
			}
		}
		protected internal override bool FlagFillFormFields
		{
			get { return this.m_bFillFormFields; }
		}
		protected internal override bool FlagCopyFromWAccess
		{
			get { return this.m_bCopyFromWAccess; }
		}

		protected internal override bool FlagPrintDocHigh
		{
			get { return this.m_bPrintDocHigh; }
		}

		/// <summary>
		/// View mode disables Save As regardless of the SaveAs flag.
		/// </summary>
		protected internal override bool CanSaveAs
		{
			get
			{
				if (DradeZa.Security.DocSecurityFlags.IsInViewMode)
					return false;
				else
					return this.m_bSaveAs;
			}
		}

		/// <summary>
		/// True whenever a ResponseURL element was present, including an empty one, since only null
		/// counts as absent.
		/// </summary>
		protected internal override bool CanSave
		{
			get { return this.m_sResponseURL != null; }
		}

		/// <summary>
		/// False only when view mode and RegistrationRequired hold together; otherwise the same as
		/// CanSave. FlagAssembleDoc below uses the same rule.
		/// </summary>
		protected internal override bool FlagModifyDoc
		{
			get
			{
				if (DradeZa.Security.DocSecurityFlags.IsInViewMode
					&& this.m_oCheckPermissions() == BFXRemoteDocumentPackage.RemotePermissionsEnum.RegistrationRequired)
				{
					return false;
				}
				return this.CanSave;
			}
		}

		protected internal override bool FlagAssembleDoc
		{
			get
			{
				if (DradeZa.Security.DocSecurityFlags.IsInViewMode
					&& this.m_oCheckPermissions() == BFXRemoteDocumentPackage.RemotePermissionsEnum.RegistrationRequired)
				{
					return false;
				}
				return this.CanSave;
			}
		}

		public override BFXRemoteDocumentPackage.RemotePermissionsEnum Permissions
		{
			get { return m_oCheckPermissions(); }
		}

		#endregion

		#region Internal Additions

		internal string ID
		{
			get { return m_sID; }
		}

		/// <summary>
		/// Combines the provider and the provider's ID via BuildID; example: provider "P" and ID
		/// "42" give "P:42".
		/// </summary>
		public override string RemoteID
		{
			get { return BFXRemoteDocument.BuildID(m_oProjects[0].Package, m_sID); }
		}

		public bool DownloadCommentsRequired
		{
			get { return m_bDownloadCommentsRequired; }
		}

		#endregion

		#region BFXRemoteDocument Methods

		internal static string BuildID(BFXRemoteDocumentPackage pPackage, string pID)
		{
			return pPackage.Provider + ":" + pID;
		}

		/// <summary>
		/// Returns null when the element has no ID attribute.
		/// </summary>
		internal static string LoadID(XElement pXel)
		{
			XAttribute xa = pXel.Attribute("ID");
			if (xa == null)
			{
				return null;
			}
			return xa.Value;
		}

		/// <summary>
		/// When the last project is removed, a pending or running download is marked Closed so the
		/// download loop stops and deletes its temp file, and the document is then closed.
		/// </summary>
		internal void PackageClose(BFXRemoteDocumentProject pProject)
		{
			if (m_oProjects.Contains(pProject))
				m_oProjects.Remove(pProject);

			if (m_oProjects.Count == 0)
			{
				if (m_eStatus == StatusEnum.DownloadRequired || m_eStatus == StatusEnum.Downloading)
				{
					m_eStatus = StatusEnum.Closed;
				}
				m_oDocuments.Close(m_oDocument, false, false, false);
			}
		}

		/// <summary>
		/// Has effect only while downloading; the download loop sees the new status after its
		/// current chunk.
		/// </summary>
		public void CancelDownload()
		{
			if (this.m_eStatus == StatusEnum.Downloading)
				this.m_eStatus = StatusEnum.DownloadCancelled;
		}

		/// <summary>
		/// Has effect only while posting; PostThread and TryPostURL check the status between sets
		/// and between chunks.
		/// </summary>
		public void CancelPost()
		{
			if (this.m_eStatus == StatusEnum.Posting)
				this.m_eStatus = StatusEnum.PostingCancelled;
		}

		/// <summary>
		/// Returns true only when the status ends as Open. A call made while another download is
		/// running returns false at once, yet the finally block still fires
		/// DoRemoteDocumentDownloadFinish. An empty file URL or ID also returns false.
		/// </summary>
		public bool Download(IMainThreadInvoker pInvokeControl, int pProgressID)
		{
			try
			{
				if (m_eStatus == StatusEnum.Downloading)
					return false;
				m_eStatus = StatusEnum.Downloading;
				m_fProgress = 0f;
				if (!String.IsNullOrEmpty(m_sFileURL) && !String.IsNullOrEmpty(m_sID))
				{
					WebUtil.Response oWebResponse = null;
					try
					{
						// On failure the status becomes DownloadFailed and nothing is opened.
						if (!WebUtil.TryReadURL(m_sFileURL, BFXRemoteDocument.DEFAULT_WEB_TIMEOUT, BFXRemoteDocument.DEFAULT_WEB_RETRY_COUNT, out oWebResponse))
						{
							m_eStatus = StatusEnum.DownloadFailed;
							PDFUtil.Report.Err("FailedURL: " + m_sFileURL);
							return false;
						}

						string sContentType = null;
						// FTP replies carry no media type, so they are treated as PDF with unknown
						// length, which makes the Size fallback apply.
						if (oWebResponse.IsFTP)
						{
							sContentType = "application/pdf";
							m_iBytesTotal = -1;
						}
						else
						{
							// Support loading local files this way
							Uri uri = new Uri(m_sFileURL);
							// A file URI is opened in place from its decoded local path, skipping
							// the temp file and progress reporting.
							if (uri.IsFile)
							{
								m_oDocument = new Document(m_oDocuments, this);
								m_oDocument.Open(WebUtil.BBUrlDecode(uri.LocalPath));
								Documents.DocumentOpenResultEnu eOpenResult = m_oDocuments.ActivateRemoteDocument(this, true, true);
								SetDownloadStatus(pInvokeControl, pProgressID, eOpenResult);
								return m_eStatus == StatusEnum.Open;
							}

							// A reply without a media type fails; otherwise the type is lowercased
							// so the comparisons below are exact string matches.
							m_iBytesTotal = oWebResponse.ContentLength;
							sContentType = oWebResponse.MediaType;
							if (sContentType == null)
							{
								m_eStatus = StatusEnum.DownloadFailed;
								PDFUtil.Report.Err("FailedURL: Empty Response");
								return false;
							}
							else
								sContentType = sContentType.ToLower();
						}

						int bufferSize = -1;
						// This 4096-byte buffer is shared by the redirect read and the file copy
						// loop.
						byte[] buffer = new byte[4096];

						// An XML reply is a redirect. It is read completely, parsed as a
						// MirilixFileResponse, and the real file is then fetched from the URL it
						// contains.
						if (String.Equals(sContentType, "application/bfx")
							|| String.Equals(sContentType, "application/xml")
							|| String.Equals(sContentType, "text/xml"))
						{
							// Load BFX Request //
							MemoryStream stream = new MemoryStream();
							// Reads the whole XML reply into memory until Read returns 0, then
							// rewinds it for parsing.
							do
							{
								bufferSize = oWebResponse.Content.Read(buffer, 0, 4096);
								stream.Write(buffer, 0, bufferSize);
							} while (bufferSize != 0);

							stream.Position = 0;
							FileResponse fileResponse = ParseResponseXML(stream);

							// Error reports the reply's message on the main thread and fails.
							// Success disposes the first response before reassigning oWebResponse,
							// so the finally block disposes the redirected one.
							switch (fileResponse.Status)
							{
								case FileResponse.FileResponseStatusEnum.Error:
									m_eStatus = StatusEnum.DownloadFailed;
									PDFUtil.Report.Err("FailedURL: Invalid File Response");
									if (fileResponse.Error != null)
									{
										if (pInvokeControl.InvokeRequired)
											pInvokeControl.Invoke(new HandlerString(m_oDocuments.DoError), new object[] { fileResponse.Error });
										else
											m_oDocuments.DoError(fileResponse.Error);
									}
									return false;
								case FileResponse.FileResponseStatusEnum.Success:
									oWebResponse.Dispose();

									if(fileResponse.Warning != null)
									{
										if (pInvokeControl.InvokeRequired)
											pInvokeControl.Invoke(new HandlerString(m_oDocuments.DoWarning), new object[] {fileResponse.Warning});
										else
											m_oDocuments.DoWarning(fileResponse.Warning);
									}
									if (!WebUtil.TryReadURL(fileResponse.FileURL, BFXRemoteDocument.DEFAULT_WEB_TIMEOUT, BFXRemoteDocument.DEFAULT_WEB_RETRY_COUNT, out oWebResponse))
									{
										m_eStatus = StatusEnum.DownloadFailed;
										PDFUtil.Report.Err("FailedURL: File Response: " + fileResponse.FileURL);
										return false;
									}
									m_iBytesTotal = oWebResponse.ContentLength;
									break;
							}

							stream = new MemoryStream();
						}
						else if (String.Equals(sContentType, "application/force-download")
							|| String.Equals(sContentType, "application/octet-stream")
							|| String.Equals(sContentType, "application/pdf"))
						{
							// Load PDF directly, no action required. We will write here, beginning the steam.
						}
						else
						{
							m_eStatus = StatusEnum.DownloadFailed;
							PDFUtil.Report.Err("FailedURL: Strange Content Type: " + sContentType);
							return false;
						}

						// Setup fallback bytes total
						if (m_iBytesTotal == -1)
							m_iBytesTotal = m_iBytesTotalFallback;

						// The temp file name is derived from the remote file name with a .pdf
						// extension.
						string sTempFile = AFileSource.GetTempFile(this.m_sRemoteFileName, ".pdf");

						#region Write the file to a temp source
						using (Stream sourceStream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sTempFile, false).OpenFile(BBFileMode.Open, BBFileAccess.ReadWrite, BBFileShare.ReadWrite))
						{
							bufferSize = -1;
							int chunkCount = 0;
							m_iBytesDownloaded = 0;
							float lastProgress = 0;
							do
							{
								++chunkCount;
								bufferSize = oWebResponse.Content.Read(buffer, 0, 4096);
								sourceStream.Write(buffer, 0, bufferSize);
								m_iBytesDownloaded += bufferSize;
								// Progress is computed every 8th chunk (32 KB with this buffer)
								// when the total is known. A total smaller than the bytes received
								// is raised to match, so progress never exceeds 1, and the UI is
								// told only when progress has grown by at least 0.01. Example:
								// total 1000000, after 8 chunks 32768 bytes gives 0.0328.
								if (chunkCount % 8 == 0 && m_iBytesTotal > 0)
								{
									if (m_iBytesDownloaded > m_iBytesTotal)
										m_iBytesTotal = m_iBytesDownloaded;
									m_fProgress = (float)m_iBytesDownloaded / (float)m_iBytesTotal;
									if (m_fProgress - lastProgress >= 0.01f)
									{
										lastProgress = m_fProgress;
										if (pInvokeControl.InvokeRequired)
											pInvokeControl.Invoke(new HandlerRemoteDocumentProgress(m_oDocuments.DoProgressDownload), new object[] { this, m_fProgress, pProgressID });
										else
											m_oDocuments.DoProgressDownload(this, m_fProgress, pProgressID);
									}
								}
								else if (chunkCount == 1)
								{
									// The first chunk always reports, so the UI shows the download
									// started even when the total is unknown.
									if (pInvokeControl.InvokeRequired)
										pInvokeControl.Invoke(new HandlerRemoteDocumentProgress(m_oDocuments.DoProgressDownload), new object[] { this, m_fProgress, pProgressID });
									else
										m_oDocuments.DoProgressDownload(this, m_fProgress, pProgressID);
								}
							} while (bufferSize != 0 && m_eStatus != StatusEnum.DownloadCancelled && m_eStatus != StatusEnum.Closed);
							// Execute final flush
							sourceStream.Flush();
						}
						#endregion

						// Fix bytes total if incorrect
						m_iBytesTotalFallback = m_iBytesDownloaded;
						m_iBytesDownloaded = 0;

						m_fProgress = 1;
						if (pInvokeControl.InvokeRequired)
							pInvokeControl.Invoke(new HandlerRemoteDocumentProgress(m_oDocuments.DoProgressDownloadReset), new object[] { this, 0f, pProgressID });
						else
							m_oDocuments.DoProgressDownloadReset(this, 0, pProgressID);
						
						// An existing Document is reused; the temp file is opened through a
						// TempFileStream under RemoteID. A cancelled or closed download deletes
						// the temp file instead, ignoring any error.
						if (m_eStatus != StatusEnum.DownloadCancelled && m_eStatus != StatusEnum.Closed)
						{
							if (m_oDocument == null)
								m_oDocument = new Document(m_oDocuments, this);

							TempFileStream oTempFileStream = new TempFileStream(sTempFile, false, true);
							m_oDocument.Open(oTempFileStream, this.RemoteID);
							Documents.DocumentOpenResultEnu eOpenResult = m_oDocuments.ActivateRemoteDocument(this, true, true);
							this.SetDownloadStatus(pInvokeControl, pProgressID, eOpenResult);
						}
						else
						{
							try
							{
								UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sTempFile, false).DeleteFile();
							}
							catch { }
						}
						return m_eStatus == StatusEnum.Open;
					}
					catch (Exception oEx)
					{
						PDFUtil.Report.Err(oEx);
						m_eStatus = StatusEnum.DownloadFailed;
						PDFUtil.Report.Err("FailedURL: Exception");
					}
					finally
					{
						if (oWebResponse != null)
						{
							oWebResponse.Dispose();
						}
					}
				}
				return false;
			}
			finally
			{
				if (pInvokeControl.InvokeRequired)
					pInvokeControl.Invoke(new HandlerRemoteDocument(m_oDocuments.DoRemoteDocumentDownloadFinish), new object[] { this });
				else
					m_oDocuments.DoRemoteDocumentDownloadFinish(this);
			}
		}

		/// <summary>
		/// PasswordFailure sets FailedPassword and FileNotFound sets DownloadFailed. Success
		/// downloads comments before setting Open, then clears the dirty flag through Invoke so the
		/// comment loading does not leave the document marked as changed.
		/// </summary>
		private void SetDownloadStatus(IMainThreadInvoker pInvokeControl, int pProgressID, Documents.DocumentOpenResultEnu pOpenStatus)
		{
			switch (pOpenStatus)
			{
				case Documents.DocumentOpenResultEnu.PasswordFailure:
					this.m_eStatus = ARemoteDocument.StatusEnum.FailedPassword;
					return;
				case Documents.DocumentOpenResultEnu.FileNotFound:
					this.m_eStatus = ARemoteDocument.StatusEnum.DownloadFailed;
					PDFUtil.Report.Err("FailedURL: File Not Found");
					break;
				case Documents.DocumentOpenResultEnu.Success:
					DownloadComments(pInvokeControl, pProgressID, false);

					this.m_eStatus = ARemoteDocument.StatusEnum.Open;
					pInvokeControl.Invoke(new Handler(m_oDocument.ResetDirty));
					break;
			}
		}

		/// <summary>
		/// Runs inside a batch annotation begin/end pair. When merging, a set that can post is
		/// skipped while the document is dirty, so unsaved local markups are kept. For each user
		/// whose sets returned a whitelist, markup annotations with that RemoteID and a NameID not
		/// in the list are deleted. The finally block ends the batch and clears
		/// DownloadCommentsRequired even on an exception.
		/// </summary>
		public void DownloadComments(IMainThreadInvoker pInvokeControl, int pProgressID, bool pMerging)
		{
			try
			{
				m_oDocuments.DoBatchAnnotationBegin(m_oDocument, "*DownloadComments");

				Dictionary<string, List<string>> oCommentNameIDs = new Dictionary<string, List<string>>();
				foreach (BFXRemoteDocumentComments oRemState in m_oComments)
				{
					if (!pMerging || !oRemState.CanPost || !m_oDocument.IsDirty)
					{
						List<string> oCommentNameWhitelist;
						if (oRemState.Download(pInvokeControl, out oCommentNameWhitelist))
						{
							if (oCommentNameWhitelist != null)
							{
								// Sets sharing a UserID pool their whitelists, so an annotation
								// survives if any of those sets lists it.
								if (!oCommentNameIDs.ContainsKey(oRemState.UserID))
									oCommentNameIDs[oRemState.UserID] = new List<string>();
								oCommentNameIDs[oRemState.UserID].AddRange(oCommentNameWhitelist);
							}
						}
					}
				}

				foreach (string sUserID in oCommentNameIDs.Keys)
				{
					var oCommentNameWhitelist = oCommentNameIDs[sUserID];
					foreach (Page page in m_oDocument.DocCatalog.Pages)
					{
						// Copied with ToList because annotations are deleted while iterating.
						foreach (var oAnnot in page.Annotations.OfType<AnnotationMarkup>().ToList())
						{
							if (oAnnot.RemoteID == sUserID && !oCommentNameWhitelist.Contains(oAnnot.NameID))
							{
								page.Annotations.Delete(oAnnot, false);
							}
						}
					}

				}
			}
			finally
			{
				m_oDocuments.DoBatchAnnotationEnd(m_oDocument);
				this.m_bDownloadCommentsRequired = false;
			}
		}

		/// <summary>
		/// BeginPost is called on every set, since &amp;= does not short-circuit; the post thread
		/// starts only if all of them succeed. The foreground thread keeps the process alive until
		/// posting ends. Returns whether posting started.
		/// </summary>
		public override bool Post()
		{
			bool bResult = true;
			foreach (BFXRemoteDocumentComments oRemState in m_oComments)
			{
				bResult &= oRemState.BeginPost();
			}

			if(bResult)
			{
				this.m_eStatus = ARemoteDocument.StatusEnum.Posting;
				Thread thread = new Thread(this.PostThread);
				thread.Priority = ThreadPriority.BelowNormal;
				thread.IsBackground = false;
				thread.Name = "Post Comments Thread";
				thread.Start();
			}
			return bResult;
		}

		/// <summary>
		/// A ReportPost failure with error code 100 or above shows an error and stops; lower codes
		/// are only logged and posting continues. Exceptions are logged and not rethrown.
		/// </summary>
		private async void PostThread()
		{
			try
			{
				var oRemPkg = m_oProjects[0].Package;
				// If we fail in reporting, then the session ain't there anymore
				if (oRemPkg.ReportPost() == BFXRemoteDocumentPackage.ReportReturnEnum.Failure)
				{
					if (oRemPkg.LastErrorCode >= 100)
					{
						if (oRemPkg.LastErrorMessage != null)
							m_oDocuments.DoError(DradeZa.Properties.Resources.StrError + " " + oRemPkg.LastErrorCode.ToString() + " " + oRemPkg.LastErrorMessage);
						else
							m_oDocuments.DoError(DradeZa.Properties.Resources.StrErrCannotPostComments);
						return;
					}
					else
					{
						PDFUtil.Report.Err(DradeZa.Properties.Resources.StrError + " " + oRemPkg.LastErrorCode.ToString() + " " + oRemPkg.LastErrorMessage);
					}
				}

				bool bSuccess = true;
				int nPosts = 0;
				foreach (BFXRemoteDocumentComments oRemState in m_oComments)
				{
					if (oRemState.CanPost)
						nPosts++;
				}
				// Each postable set gets an equal share of the progress bar. Example: four
				// postable sets get 0 to 0.25, 0.25 to 0.5, and so on.
				float fRangeSize = 1f / nPosts;
				int index = 0;
				foreach (BFXRemoteDocumentComments oRemState in m_oComments)
				{
					if (oRemState.CanPost)
					{
						// Cancellation or closing is checked before each set and counts as a
						// failure.
						if (m_eStatus == StatusEnum.PostingCancelled || m_eStatus == StatusEnum.Closed)
						{
							bSuccess = false;
							break;
						}
						var rangeStart = index * fRangeSize;
						var rangeEnd = rangeStart + fRangeSize;

						bSuccess &= await oRemState.Post(rangeStart, rangeEnd);
						index++;
					}
				}
				// ReDirty keeps the document marked as changed, and the message depends on whether
				// the user cancelled, the file closed, or a set failed while still Posting.
				if (!bSuccess)
				{
					m_oDocument.ReDirty();
					switch (m_eStatus)
					{
						case StatusEnum.PostingCancelled:
							m_oDocuments.DoError(DradeZa.Properties.Resources.StrRemoteDocumentSaveFailedUserCancelled);
							break;
						case StatusEnum.Closed:
							m_oDocuments.DoError(DradeZa.Properties.Resources.StrRemoteDocumentSaveFailedFileClosed);
							break;
						case StatusEnum.Posting:
							m_oDocuments.DoError(DradeZa.Properties.Resources.StrRemoteDocumentSaveFailedWebError);
							break;
					}
				}
				// Only Posting and PostingRejected return to Open with the post progress reset;
				// cancelled and closed statuses are left as they are.
				switch (m_eStatus)
				{
					case StatusEnum.Posting:
					case StatusEnum.PostingRejected:
						this.m_eStatus = ARemoteDocument.StatusEnum.Open;
						m_oDocuments.DoProgressPostReset(this, 0, m_oProjects[0].Package.ProgressID);
						break;
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Tries up to pRetryCount times, rewinding pData before each attempt, with a
		/// ".NET/major.minor" user agent and default credentials. Data is written in 4096-byte
		/// chunks, and progress is mapped into the given range every 4th chunk. Example: range 0.5
		/// to 0.75 with half the data written gives 0.625. Exceptions are logged and retried; null
		/// is returned when cancelled, closed or out of tries, and a retry count of 0 makes no
		/// attempt.
		/// </summary>
		public async Task<WebResponse> TryPostURL(string pURL, string pMimeType, MemoryStream pData, int pTimeOut, int pRetryCount, float pProgressRangeStart, float pProgressRangeEnd)
		{
			int progressID = m_oProjects[0].Package.ProgressID;
			int tryCount = 0;

			while (tryCount < pRetryCount)
			{
				++tryCount;
				try
				{

					pData.Position = 0;
					var uri = new Uri(pURL);
					Version version = Environment.Version;
					string userAgentString = ".NET/" + version.Major.ToString() + "." + version.Minor.ToString();
					var request = UtilitiesFactory.Worker.CreateWebRequest(uri, userAgentString, pTimeOut, pData.Length);
					request.Credentials = System.Net.CredentialCache.DefaultCredentials;
					request.ContentType = pMimeType;

					request.Method = "POST";
					using (var stream = await request.GetRequestStreamAsync())
					{
						int dataLength = (int)pData.Length;
						int dataLengthPotS = 0;

						int bufferLength = -1;
						byte[] buffer = new byte[4096];
						// Tell the method we start at the beginning of the original data
						int dataIndex = 0;
						m_fProgress = pProgressRangeStart;
						float lastProgress = m_fProgress;
						// Using range with 1 means that adjustments in progress will be less likely to work.
						var progressRange = (pProgressRangeEnd - pProgressRangeStart) / 1;
						do
						{
							++dataIndex;
							bufferLength = pData.Read(buffer, 0, 4096);
							stream.Write(buffer, 0, bufferLength);
							dataLengthPotS += bufferLength;
							if (dataIndex % 4 == 0)
							{
								m_fProgress = (float)dataLengthPotS / (float)dataLength * progressRange + pProgressRangeStart;
								if (m_fProgress - lastProgress >= 0.01f)
								{
									lastProgress = m_fProgress;
									m_oDocuments.DoProgressPost(this, m_fProgress, progressID);
								}
							}
							else if (dataIndex == 1)
							{
								m_oDocuments.DoProgressPost(this, m_fProgress, progressID);
							}
						} while (bufferLength != 0 && m_eStatus != StatusEnum.PostingCancelled && m_eStatus != StatusEnum.Closed);
						// Cancellation aborts the request and returns null at once without
						// retrying.
						if (m_eStatus == StatusEnum.PostingCancelled || m_eStatus == StatusEnum.Closed)
						{
							request.Abort();
							return null;
						}
					}
					// The caller receives the response and is responsible for disposing it.
					return await request.GetResponseAsync();
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e, "Post URL: " + pURL + " Try: " + tryCount);
				}
			}
			return null;
		}

				private FileResponse ParseResponseXML(MemoryStream pStream)
				{
					FileResponse oFileResponse = new FileResponse(pStream);
					return oFileResponse;
				}

				/// <summary>
				/// Does nothing for this document type.
				/// </summary>
				public override void CommitMarkups(Document pDocument, List<int> pPages)
				{ }

				public override bool SupportsStudio3DFunctionality()
				{
					return false;
				}

				/// <summary>
				/// Load uses this root to resolve relative file URLs.
				/// </summary>
				public override string GetLocalPath()
				{
					return this.m_oProjects[0].Package.PathRoot;
				}

				public override PhantomDocument TempDocument
				{
					get
					{
						return null;
					}
				}

				/// <summary>
				/// Fixed capability answers for this document type.
				/// </summary>
				public override bool SupportsEditHyperlinkActions { get {return true; } }
				public override bool SupportsCheckmarkOthersMarkups { get { return true; } }
				public override bool SupportsCalibration { get { return true; } }
				public override bool SupportsSaveDocument { get { return true; } }
				public override bool SupportsFlagMarkups { get { return true; } }
				public override bool SupportsToggleMarkupLock { get { return true; } }
				public override bool SupportsMarkupAlerts { get { return false; } }
				public override bool SupportsEmail { get { return true; } }
				public override bool SupportsSerializingCustomStateModels { get { return true; } }
				public override bool SupportsImplicitMarkupColorByStatus { get { return false; } }
				#endregion

				/// <summary>
				/// Parses the XML reply that redirects a download. The root element and a Version
				/// attribute no greater than 1.0 are required. An Error child fails with its code,
				/// message and help URL, while a Warning child is recorded and parsing continues.
				/// The status is Success only when a FileURL element is present. Malformed XML
				/// makes XDocument.Parse throw, which Download catches and reports as a failed
				/// download.
				/// </summary>
				private class FileResponse
				{
					private const double VERSION = 1.0;
					private const string KEY_MIRILIX_FILE_RESPONSE = "MirilixFileResponse";
					private const string KEY_VERSION = "Version";
					private const string KEY_FILE_URL = "FileURL";
					private const string KEY_ERROR = "Error";
					private const string KEY_WARNING = "Warning";
					private const string KEY_CODE = "Code";
					private const string KEY_MESSAGE = "Message";
					private const string KEY_HELPURL = "HelpURL";

					private string m_sError;
					private string m_sWarning;
					private int m_iCode;
					private string m_sFileURL;
					private string m_sHelpURL;
					private FileResponseStatusEnum m_eStatus;

					public FileResponse(MemoryStream pStream)
					{
						string sXML = PDFUtil.StreamToString(pStream);

						Load(sXML);
					}

					public string Error
					{
						get { return m_sError; }
					}

					public string Warning
					{
						get { return m_sWarning; }
					}

					public int Code
					{
						get { return m_iCode; }
					}

					public string FileURL
					{
						get { return m_sFileURL; }
					}

					public string HelpURL
					{
						get { return m_sHelpURL; }
					}

					public FileResponseStatusEnum Status
					{
						get { return m_eStatus; }
					}

					public enum FileResponseStatusEnum
					{
						Error = 0,
						Success = 1,
					}

					private void Load(string pXmlString)
					{
						XElement oXel = XDocument.Parse(pXmlString).Element(KEY_MIRILIX_FILE_RESPONSE);
						if (oXel == null)
						{
							m_sError = DradeZa.Properties.Resources.StrRemoteDocumentInvalidFileResponse;
							m_eStatus = FileResponseStatusEnum.Error;
							return;
						}
						XAttribute oXatt = oXel.Attribute(KEY_VERSION);
						if (oXatt == null)
						{
							m_sError = DradeZa.Properties.Resources.StrRemoteDocumentInvalidFileResponse;
							m_eStatus = FileResponseStatusEnum.Error;
							return;
						}

						else if (double.Parse(oXatt.Value, PDFUtil.NFI) > VERSION)
						{
							m_sError = DradeZa.Properties.Resources.StrRemoteDocumentInvalidFileResponseVersion;
							m_eStatus = FileResponseStatusEnum.Error;
							return;
						}

						XElement childElement = oXel.Element(KEY_ERROR);
						if (childElement != null)
						{
							oXatt = childElement.Attribute(KEY_CODE);
							// A missing Code attribute gives -1.
							m_iCode = oXatt != null ? int.Parse(oXatt.Value) : -1;
							XElement oXelInternal = childElement.Element(KEY_MESSAGE);
							m_sError = oXelInternal != null ? oXelInternal.Value : null;
							oXelInternal = childElement.Element(KEY_HELPURL);
							m_sHelpURL = oXelInternal != null ? oXelInternal.Value : null;
							m_eStatus = FileResponseStatusEnum.Error;
							return;
						}

						childElement = oXel.Element(KEY_WARNING);
						if (childElement != null)
						{
							// A warning fills Warning but not Error, so a successful reply can
							// still carry a message that Download shows.
							oXatt = childElement.Attribute(KEY_CODE);
							m_iCode = oXatt != null ? int.Parse(oXatt.Value) : -1;
							XElement oXelInternal = childElement.Element(KEY_MESSAGE);
							m_sWarning = oXelInternal != null ? oXelInternal.Value : null;
							oXelInternal = childElement.Element(KEY_HELPURL);
							m_sHelpURL = oXelInternal != null ? oXelInternal.Value : null;
						}

						childElement = oXel.Element(KEY_FILE_URL);
						m_sFileURL = childElement != null ? childElement.Value : null;
						if (m_sFileURL != null)
						{
							m_eStatus = FileResponseStatusEnum.Success;
							return;
						}
						
						// A reply with no Error child and no FileURL still fails, with the
						// invalid-URL message.
						m_eStatus = FileResponseStatusEnum.Error;

						// If the file URL is null, then we didn't get the URL back as we were hoping
						m_sError = DradeZa.Properties.Resources.StrRemoteDocumentInvalidFileUrl;
					}
				}


	}
}
