/*
 * Turns an annotation, or a queued PendingMarkup, into a markup transaction record, caches its
 * zipped blob and resources as local files, and uploads both through the studio web service. The
 * constructors build the record (sort key, ID, resource list). InternalCheckUpToDate then compares
 * size and CRC with the session's remote copy and, when an upload is needed, writes the cache
 * files and registers the record with the session document. DoUpload sends the markup, which may
 * replace its ID with the server's and move the cache file. It then uploads the collected
 * resources and calls NotifyMarkup only while ErrorCode is still 0. ErrorCode is shared state: any
 * StudioException caught along the way sets it, and DoUpload stops at the next check.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.Sessions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client
{
	public class MarkupUploadModel
	{
		private int m_nDocumentID;

		private AnnotationMarkup m_markup;

		private IStudioSession m_Session;

		/// <summary>
		/// Resources that need uploading. BuildTransaction adds only those that are new or whose
		/// data changed; the pending constructor takes the stored list instead. UploadResources
		/// walks this list.
		/// </summary>
		private List<Mirilix.Studio.Data.ResponseObjects.MarkupResource> m_MarkupResources = new List<Mirilix.Studio.Data.ResponseObjects.MarkupResource>();

		private string m_localServerURL;

		private Mirilix.Studio.Data.ResponseObjects.Markup m_tGenericMarkup;

		/// <summary>
		/// m_blob is the exported annotation text, m_blobArray its zipped bytes, and m_CRC the CRC
		/// string of those bytes. Size and CRC are what the up-to-date checks compare against the
		/// server copy.
		/// </summary>
		private string m_blob;

		private byte[] m_blobArray;

		private string m_CRC;

		private int m_PageNumber;

		public bool UploadRequired;

		public int? MarkupViewID;

		/// <summary>
		/// 0 means no error. It is set from a caught StudioException and never reset, so one model
		/// instance reports the latest failure.
		/// </summary>
		public int ErrorCode;

		private IStudioSessionDocument m_SessionDoc;

		private IStudioSessionMarkup m_SessionMarkup;

		private string m_transactionText;

		/// <summary>
		/// Set by the first constructor from whether a session markup already existed.
		/// TransactMarkup sets it again from the sign of the markup ID before uploading.
		/// </summary>
		public CCommands.MarkupNotifyTypeEnum notifyType;

		/// <summary>
		/// Stays 0 until TransactMarkup stores the ID held before the server call. GetResourceBlob
		/// and commitMarkupResource use it to find resource cache files written under that earlier
		/// ID.
		/// </summary>
		private int m_oldMarkupID;

		public Mirilix.Studio.Data.ResponseObjects.Markup Markup => m_tGenericMarkup;

		private int UserID => StudioManager.Client.UserID;

		private IStudioWebService WebService => StudioManager.Client.StudioWebService;

		/// <summary>
		/// Wraps the current record for the session uploader's queue. The second constructor
		/// rebuilds a model from such an object.
		/// </summary>
		public PendingMarkup BuildPendingMarkup()
		{
			PendingMarkup result = new PendingMarkup(m_Session.SessionUploader, m_tGenericMarkup, m_nDocumentID, MarkupViewID);
			result.Name = StudioContainer.Instance.Strings.StrUploadMarkup;
			result.Description = m_transactionText;
			return result;
		}

		/// <summary>
		/// Encodes the popup as "Open|X|Y|Width|Height", for example "True|10|20|200|100", with the
		/// numbers formatted through PDFUtil.NFI.
		/// </summary>
		private string GetVerticalPopupString(AnnotationMarkup markup)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(markup.Popup.Open.ToString());
			stringBuilder.Append('|');
			stringBuilder.Append(markup.Popup.Rectangle.X.ToString(PDFUtil.NFI));
			stringBuilder.Append('|');
			stringBuilder.Append(markup.Popup.Rectangle.Y.ToString(PDFUtil.NFI));
			stringBuilder.Append('|');
			stringBuilder.Append(markup.Popup.Rectangle.Width.ToString(PDFUtil.NFI));
			stringBuilder.Append('|');
			stringBuilder.Append(markup.Popup.Rectangle.Height.ToString(PDFUtil.NFI));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The order of steps matters. The blob, CRC, page number and m_SessionDoc must be set
		/// before BuildTransaction, which copies them into the record and reads the document's
		/// existing markups for the sort key.
		/// </summary>
		public MarkupUploadModel(DradeZa.Annotations.AnnotationMarkup pMarkup, int pDocumentID, IStudioSessionMarkup pSessionMarkup, IStudioSession pSession, bool isPending)
		{
			m_markup = pMarkup;
			m_SessionMarkup = pSessionMarkup;
			m_nDocumentID = pDocumentID;
			m_Session = pSession;
			m_MarkupResources = new List<Mirilix.Studio.Data.ResponseObjects.MarkupResource>();
			m_blob = m_markup.GetDataForExport();
			m_blobArray = PDFUtil.StringToZippedByteArray(m_blob);
			MemoryStream stream = new MemoryStream(m_blobArray);
			m_CRC = Mirilix.Core.Utilities.IO.CRC32.CRCString(stream);
			m_PageNumber = pMarkup.Page.Index;
			MarkupViewID = pMarkup.Get3DViewID();
			m_SessionDoc = m_Session.SessionDocuments.FindSessionDocument(m_nDocumentID);
			m_localServerURL = StudioContainer.Instance.ResolveServerProvider().URL;
			m_tGenericMarkup = BuildTransaction(m_markup, m_nDocumentID, m_SessionMarkup);
			// With no existing session markup this is an Add; otherwise it is an Update of that
			// markup.
			notifyType = ((m_SessionMarkup == null) ? CCommands.MarkupNotifyTypeEnum.Add : CCommands.MarkupNotifyTypeEnum.Update);
			if (notifyType == CCommands.MarkupNotifyTypeEnum.Add)
			{
				m_transactionText = StudioContainer.Instance.Strings.StrAdd + ' ' + m_markup.DisplayText;
				if (m_markup != null && !string.IsNullOrEmpty(m_markup.Contents))
				{
					m_transactionText = m_transactionText + " (" + m_markup.Contents + ")";
				}
				if (pMarkup.Popup != null)
				{
					// The popup is uploaded here only for adds; updates carry it in the record's
					// Popup string.
					pSession.SessionUploader.UploadMarkupPopup(m_tGenericMarkup, m_nDocumentID, pMarkup.Popup.Open, pMarkup.Popup.Rect.X, pMarkup.Popup.Rect.Y, pMarkup.Popup.Rect.Width, pMarkup.Popup.Rect.Height);
				}
			}
			else
			{
				m_transactionText = m_SessionDoc.Document.TransactionText;
			}
			// isPending true forces the cache write and registration even when the server copy
			// matches.
			InternalCheckUpToDate(isPending);
		}

		/// <summary>
		/// Rebuilds a model from a queued PendingMarkup. Size and CRC are recomputed from the
		/// stored blob. m_markup and m_SessionMarkup start null here, so InternalCheckUpToDate
		/// always treats the markup as needing upload.
		/// </summary>
		public MarkupUploadModel(PendingMarkup pPendingMarkup, int docID, IStudioSession pSession)
		{
			m_Session = pSession;
			m_nDocumentID = docID;
			m_SessionDoc = m_Session.SessionDocuments.FindSessionDocumentWait(m_nDocumentID);
			m_tGenericMarkup = pPendingMarkup.Markup;
			m_tGenericMarkup.IsPendingUpload = true;
			m_blob = m_tGenericMarkup.Blob;
			m_blobArray = PDFUtil.StringToZippedByteArray(m_blob);
			MemoryStream stream = new MemoryStream(m_blobArray);
			m_tGenericMarkup.CRC = (m_CRC = Mirilix.Core.Utilities.IO.CRC32.CRCString(stream));
			// PageNumber keeps its value; the assignment only copies it into m_PageNumber.
			m_tGenericMarkup.PageNumber = (m_PageNumber = m_tGenericMarkup.PageNumber);
			m_tGenericMarkup.Size = m_blobArray.Length;
			if (m_tGenericMarkup.MarkupResources != null)
			{
				m_MarkupResources = m_tGenericMarkup.MarkupResources;
			}
			m_localServerURL = StudioContainer.Instance.ResolveServerProvider().URL;
			InternalCheckUpToDate(true);
		}

		/// <summary>
		/// Upload is needed when the markup is pending, has no session markup, or the remote copy's
		/// size or CRC differ. Otherwise nothing is written. When needed, it writes the markup
		/// cache file and each resource the annotation's document still holds, then registers the
		/// record under its current ID.
		/// </summary>
		private void InternalCheckUpToDate(bool pMarkupIsPending)
		{
			UploadRequired = (pMarkupIsPending || m_SessionMarkup == null || !m_SessionMarkup.RemoteMarkup.CheckResourceUpToDate(m_blobArray.Length, m_CRC));
			if (!UploadRequired)
			{
				return;
			}
			// Passing the record's own ID as the old ID means no earlier file is deleted; the
			// cache file is just overwritten.
			commitMarkup(m_tGenericMarkup, m_tGenericMarkup.MarkupID);
			if (m_tGenericMarkup.MarkupResources != null)
			{
				byte[] resourceData;
				foreach (Mirilix.Studio.Data.ResponseObjects.MarkupResource markupResource in m_tGenericMarkup.MarkupResources)
				{
					// Null when the model has no annotation or the document no longer holds that
					// resource name, so the resource is skipped.
					resourceData = GetMarkupResourceData(markupResource);
					if (resourceData != null)
					{
						commitMarkupResource(markupResource, markupResource.MarkupResourceID, resourceData);
					}
				}
			}
			m_SessionMarkup = m_SessionDoc.SessionMarkups.AddMyMarkupOrUpdate(m_tGenericMarkup, m_tGenericMarkup.MarkupID);
			// Links the annotation object and the remote markup in whichever direction is missing,
			// so the pending constructor gets an annotation when the session has one.
			if (m_SessionMarkup.RemoteMarkup.Markup == null)
			{
				m_SessionMarkup.RemoteMarkup.Markup = m_markup;
			}
			else if (m_markup == null)
			{
				m_markup = m_SessionMarkup.RemoteMarkup.Markup;
			}
		}

		public Task<bool> DoUpload(CancellationToken cancelToken)
		{
			// Task.Run starts the work at once. The token only stops it if it is cancelled before
			// the task begins; DoUpload itself never checks it.
			return Task.Run(() => DoUpload(), cancelToken);
		}

		public Task<bool> BuildUploadTask(CancellationToken cancelToken)
		{
			// Returns an unstarted task, so the caller must Start it.
			return new Task<bool>(() => DoUpload(), cancelToken);
		}

		public void UploadResources()
		{
			// Every resource is tried even after one fails. ErrorCode then holds the code of the
			// last failure.
			foreach (Mirilix.Studio.Data.ResponseObjects.MarkupResource pResource in m_MarkupResources)
			{
				UploadMarkupResource(pResource, m_tGenericMarkup);
			}
		}

		public bool DoUpload()
		{
			// TransactMarkup may replace the record's ID with the server's ID and repoints its
			// resources to it. Resources are uploaded only after this, so they go up under the new
			// markup ID.
			bool result = TransactMarkup(ref m_tGenericMarkup);
			if (ErrorCode != 0)
			{
				return false;
			}
			UploadResources();
			// A resource the server refused stops here as well, before others are notified.
			if (ErrorCode != 0)
			{
				return false;
			}
			// No notification goes out unless the markup ID is positive.
			if (m_tGenericMarkup.MarkupID > 0)
			{
				StudioManager.Client.NotifyMarkup(notifyType, m_tGenericMarkup.MarkupID, m_nDocumentID, m_tGenericMarkup.PageNumber, m_tGenericMarkup.Size, m_tGenericMarkup.CRC, m_tGenericMarkup.Type, m_tGenericMarkup.ResourceCount, m_tGenericMarkup.SortKey, m_Session.SessionID);
			}
			return result;
		}

		/// <summary>
		/// Deletes the cache file named by m_oldMarkupID and oldID, then writes the blob under the
		/// resource's current markup and resource IDs. A failed delete is ignored. Unlike
		/// commitMarkup, a failed write is not caught here and reaches the caller.
		/// </summary>
		private void commitMarkupResource(Mirilix.Studio.Data.ResponseObjects.MarkupResource resource, int oldID, byte[] blob)
		{
			string localFileName = StudioRemoteMarkupResource.GetLocalFileName(m_localServerURL, m_Session.SessionID, UserID.ToString(), m_oldMarkupID, oldID);
			if (File.Exists(localFileName))
			{
				try
				{
					File.Delete(localFileName);
				}
				catch
				{
				}
			}
			string newLocalFileName = StudioRemoteMarkupResource.GetLocalFileName(m_localServerURL, m_Session.SessionID, UserID.ToString(), resource.MarkupID, resource.MarkupResourceID);
			// FileMode.Create overwrites any existing file at that path.
			using (FileStream fileStream = new FileStream(newLocalFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				fileStream.Write(blob, 0, blob.Length);
			}
		}

		/// <summary>
		/// When the ID changed, for example from a pending ID to the server's ID, the file cached
		/// under the old ID is removed. m_blobArray is then written under the new ID. Every
		/// exception is swallowed, so a failed cache write never changes the upload result.
		/// </summary>
		private void commitMarkup(Mirilix.Studio.Data.ResponseObjects.Markup transaction, int oldID)
		{
			try
			{
				if (transaction.MarkupID != oldID)
				{
					string localFileName = StudioRemoteMarkup.GetLocalFileName(m_localServerURL, m_Session.SessionID, UserID.ToString(), oldID);
					if (File.Exists(localFileName))
					{
						try
						{
							File.Delete(localFileName);
						}
						catch
						{
						}
					}
				}
				string newLocalFileName = StudioRemoteMarkup.GetLocalFileName(m_localServerURL, m_Session.SessionID, UserID.ToString(), transaction.MarkupID);
				using (FileStream fileStream = new FileStream(newLocalFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
				{
					fileStream.Write(m_blobArray, 0, m_blobArray.Length);
				}
			}
			catch (Exception)
			{
			}
		}

		private int GetNewTransactionID()
		{
			return m_Session.SessionUploader.GetNewPendingID();
		}

		/// <summary>
		/// The sort key comes from the first source that has one: the remote document's old key for
		/// this page and name, then the existing session markup's key, then the largest key among
		/// the document's markups plus 1, then 1.0. For example, existing keys 2.0 and 5.5 give
		/// 6.5.
		/// </summary>
		private Mirilix.Studio.Data.ResponseObjects.Markup BuildTransaction(DradeZa.Annotations.AnnotationMarkup pMarkup, int pDocumentID, IStudioSessionMarkup pSessionMarkup)
		{
			Nullable<double> nullable = null;
			DradeZa.Remote.StudioRemoteDocument studioRemoteDocument = m_SessionDoc.Document.RemoteDocument as DradeZa.Remote.StudioRemoteDocument;
			if (studioRemoteDocument != null)
			{
				studioRemoteDocument.TryGetOldSortkey(pMarkup.Page.Index, pMarkup.NameID, out nullable);
			}
			if (!nullable.HasValue)
			{
				if (pSessionMarkup != null)
				{
					nullable = pSessionMarkup.GetData().SortKey;
				}
				else if (m_SessionDoc.SessionMarkups.Any())
				{
					nullable = m_SessionDoc.SessionMarkups.ToList().Max((IStudioSessionMarkup a) => a.GetData().SortKey) + 1.0;
				}
				else
				{
					nullable = 1.0;
				}
			}
			int markupID;
			Mirilix.Studio.Data.ResponseObjects.Markup markup;
			// An existing markup reuses its stored record and only gets the new sort key. A new
			// one reuses the undo ID kept for the same NameID, if any, or else takes a fresh
			// pending ID.
			if (pSessionMarkup != null)
			{
				markup = pSessionMarkup.GetData();
				markup.SortKey = nullable.HasValue ? nullable.Value : (-1.0);
			}
			else
			{
				if (!m_SessionDoc.SessionMarkups.TryGetUndoMarkupID(pMarkup.NameID, out markupID))
				{
					markupID = GetNewTransactionID();
				}
				markup = SessionMarkups.BuildData(markupID, m_PageNumber, m_blobArray.Length, m_CRC, DateTime.UtcNow, UserID, pMarkup.TYPE.ToString(), 0, nullable.HasValue ? nullable.Value : (-1.0));
			}
			markup.IsPendingUpload = true;
			markup.Blob = m_blob;
			markup.Size = m_blobArray.Length;
			markup.CRC = m_CRC;
			markup.IconType = GetIconType(pMarkup);
			if (pMarkup.Popup != null)
			{
				markup.Popup = GetVerticalPopupString(pMarkup);
			}
			List<string> globalResList = pMarkup.GlobalResList;
			// A null GlobalResList counts as zero resources.
			markup.ResourceCount = ((globalResList != null) ? globalResList.Count : 0);
			// An existing markup that had resources on the server still walks the resource list,
			// even if the annotation now lists none; a null list has nothing to walk.
			bool flag = pSessionMarkup != null && !pMarkup.Document.IsTemp && pSessionMarkup.RemoteMarkup.ResourceCount > 0;
			if (markup.ResourceCount <= 0 && !flag)
			{
				return markup;
			}
			if (markup.MarkupResources == null)
			{
				markup.MarkupResources = new List<Mirilix.Studio.Data.ResponseObjects.MarkupResource>();
			}
			foreach (string id in globalResList ?? new List<string>())
			{
				// Resources already on the record are matched by name. Their size is added to
				// ResourceSize, and they are queued for upload when their ID has no non-pending
				// mapping or the current global data's CRC differs.
				Mirilix.Studio.Data.ResponseObjects.MarkupResource markupResource = markup.MarkupResources.FirstOrDefault((Mirilix.Studio.Data.ResponseObjects.MarkupResource @as) => @as.Name == id);
				if (markupResource != null)
				{
					markup.ResourceSize += markupResource.Size;
					if (m_Session.SessionUploader.GetNonPendingID(markupResource.MarkupResourceID) < 0 || GetGlobalResourceOutOfDate(markupResource, pMarkup, id))
					{
						m_MarkupResources.Add(markupResource);
					}
					continue;
				}
				// Returns null when the name is missing from the global table, the remote copy is
				// up to date, or building failed. In that case nothing is added.
				Mirilix.Studio.Data.ResponseObjects.MarkupResource newMarkupResource = CreateMarkupResource(pDocumentID, pSessionMarkup, pMarkup, ref markup, id);
				if (newMarkupResource != null)
				{
					markup.MarkupResources.Add(newMarkupResource);
					m_MarkupResources.Add(newMarkupResource);
					markup.ResourceSize += newMarkupResource.Size;
				}
			}
			return markup;
		}

		private int GetNewResourceID()
		{
			return m_Session.SessionUploader.GetNewPendingID();
		}

		/// <summary>
		/// Returns false when there is no annotation or the document has no resource of that name.
		/// Otherwise it compares the CRC of the zipped current data with the recorded CRC.
		/// </summary>
		private bool GetGlobalResourceOutOfDate(Mirilix.Studio.Data.ResponseObjects.MarkupResource resource, DradeZa.Annotations.AnnotationMarkup markup, string resourceName)
		{
			string value;
			if (markup == null || !markup.Document.Documents.GlobalPDFRes.Get(resourceName, out value))
			{
				return false;
			}
			byte[] blob = PDFUtil.StringToZippedByteArray(value);
			MemoryStream stream = new MemoryStream(blob);
			string cRC = Mirilix.Core.Utilities.IO.CRC32.CRCString(stream);
			return resource.CRC != cRC;
		}

		/// <summary>
		/// When the session markup already has a remote resource of this name with a positive ID
		/// but different data, its ID and modified time are reused; otherwise a new pending ID and
		/// the current UTC time are used. The record takes the markup's current ID, which
		/// TransactMarkup later rewrites. The bytes are cached at once through commitMarkupResource
		/// with old ID -1.
		/// </summary>
		private Mirilix.Studio.Data.ResponseObjects.MarkupResource CreateMarkupResource(int pDocumentID, IStudioSessionMarkup pSessionMarkup, DradeZa.Annotations.AnnotationMarkup pMarkup, ref Mirilix.Studio.Data.ResponseObjects.Markup guiMarkup, string pName)
		{
			string value;
			if (!pMarkup.Document.Documents.GlobalPDFRes.Get(pName, out value))
			{
				return null;
			}
			try
			{
				byte[] resourceBytes = PDFUtil.StringToZippedByteArray(value);
				MemoryStream stream = new MemoryStream(resourceBytes);
				string cRC = Mirilix.Core.Utilities.IO.CRC32.CRCString(stream);
				StudioRemoteMarkupResource studioRemoteMarkupResource = null;
				if (pSessionMarkup != null)
				{
					studioRemoteMarkupResource = pSessionMarkup.FindRemoteResource(pName);
					if (studioRemoteMarkupResource != null && studioRemoteMarkupResource.ResourceID > 0 && studioRemoteMarkupResource.CheckResourceUpToDate(resourceBytes.Length, cRC))
					{
						return null;
					}
				}
				int markupResourceID;
				long modifiedTicks;
				if (studioRemoteMarkupResource != null)
				{
					markupResourceID = studioRemoteMarkupResource.ResourceID;
					modifiedTicks = studioRemoteMarkupResource.Modified.Ticks;
				}
				else
				{
					markupResourceID = GetNewResourceID();
					modifiedTicks = DateTime.UtcNow.Ticks;
				}
				Mirilix.Studio.Data.ResponseObjects.MarkupResource markupResource = new Mirilix.Studio.Data.ResponseObjects.MarkupResource();
				markupResource.CRC = cRC;
				markupResource.DocumentID = pDocumentID;
				markupResource.MarkupID = guiMarkup.MarkupID;
				markupResource.MarkupResourceID = markupResourceID;
				// Modified is stored as DateTime ticks.
				markupResource.Modified = modifiedTicks;
				markupResource.Name = pName;
				markupResource.Size = resourceBytes.Length;
				markupResource.UserID = UserID;
				commitMarkupResource(markupResource, -1, resourceBytes);
				return markupResource;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			return null;
		}

		private void UploadMarkupResource(Mirilix.Studio.Data.ResponseObjects.MarkupResource resource, Mirilix.Studio.Data.ResponseObjects.Markup transaction)
		{
			// Reads the cached file written under the pre-upload markup ID. A missing file skips
			// the resource silently.
			byte[] resourceBlob = GetResourceBlob(resource);
			if (resourceBlob == null)
			{
				return;
			}
			MemoryStream stream = new MemoryStream(resourceBlob);
			string crc = Mirilix.Core.Utilities.IO.CRC32.CRCString(stream);
			int oldID = resource.MarkupResourceID;
			// Uploads only for a resource with no server ID yet or whose server copy does not
			// have the cached data's size and checksum.
			StudioRemoteMarkupResource remoteResource = m_SessionMarkup.FindRemoteResource(resource.Name);
			if (resource.MarkupResourceID <= 0 || remoteResource == null || !remoteResource.CheckResourceUpToDate(resourceBlob.Length, crc))
			{
				try
				{
					// A negative resource ID is sent as -1; otherwise the existing ID is sent. The
					// call returns the ID the server assigned.
					resource.MarkupResourceID = WebService.UploadMarkupResource(m_Session.SessionID, m_nDocumentID, transaction.MarkupID, resourceBlob, resourceBlob.Length, crc, resource.Name, (resource.MarkupResourceID < 0) ? (-1) : resource.MarkupResourceID);
				}
				catch (StudioException ex)
				{
					ErrorCode = ex.ErrorCode;
				}
				finally
				{
					// This runs even when the upload threw. The cache file is moved to the current
					// IDs, and the resource is recorded on the session markup with the ID it holds
					// at that point.
					commitMarkupResource(resource, oldID, resourceBlob);
					m_SessionMarkup.AddMarkupResource(resource.MarkupResourceID, resourceBlob.Length, crc, DateTime.UtcNow, resource.Name);
				}
			}
		}

		/// <summary>
		/// Returns null for a model built from a PendingMarkup, which has no annotation.
		/// </summary>
		private byte[] GetMarkupResourceData(Mirilix.Studio.Data.ResponseObjects.MarkupResource resource)
		{
			if (m_markup != null)
			{
				string value;
				if (!m_markup.Document.Documents.GlobalPDFRes.Get(resource.Name, out value))
				{
					return null;
				}
				return PDFUtil.StringToZippedByteArray(value);
			}
			return null;
		}

		private byte[] GetResourceBlob(Mirilix.Studio.Data.ResponseObjects.MarkupResource resource)
		{
			return GetResourceBlob(resource, m_localServerURL, m_Session.SessionID, UserID, m_oldMarkupID);
		}

		/// <summary>
		/// Besides returning the cached bytes, this refreshes pResource.CRC, as eight lowercase hex
		/// digits, and pResource.Size from the file. It returns null when the file is absent or
		/// disappears before the read. Other IO errors reach the caller.
		/// </summary>
		public static byte[] GetResourceBlob(Mirilix.Studio.Data.ResponseObjects.MarkupResource pResource, string ServerURL, string SessionID, int UserID, int OldMarkupID)
		{
			string localFileName = StudioRemoteMarkupResource.GetLocalFileName(ServerURL, SessionID, UserID.ToString(), OldMarkupID, pResource.MarkupResourceID);
			if (!File.Exists(localFileName))
			{
				return null;
			}
			byte[] result;
			try
			{
				byte[] fileBytes = File.ReadAllBytes(localFileName);
				pResource.CRC = Mirilix.Core.Utilities.IO.CRC32.CalculateCRC(localFileName).ToString("x8");
				pResource.Size = fileBytes.Length;
				result = fileBytes;
			}
			catch (FileNotFoundException)
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// The old ID is kept for renaming cache files afterwards. The upload and the
		/// re-registration of the session markup, keyed by the old ID, happen while holding a lock
		/// on the document's markup collection. On a StudioException the record keeps its old ID
		/// and the method returns false.
		/// </summary>
		private bool TransactMarkup(ref Mirilix.Studio.Data.ResponseObjects.Markup markup)
		{
			notifyType = ((markup.MarkupID < 0) ? CCommands.MarkupNotifyTypeEnum.Add : CCommands.MarkupNotifyTypeEnum.Update);
			m_oldMarkupID = markup.MarkupID;
			lock (m_SessionDoc.SessionMarkups)
			{
				try
				{
					UploadMarkupParams uploadMarkupParams = BuildUploadParams(m_blobArray, m_nDocumentID, m_Session.SessionID, markup, null);
					double currentKey;
					int newMarkupID = WebService.UploadMarkup(uploadMarkupParams, out currentKey);
					markup.MarkupID = newMarkupID;
					markup.SortKey = currentKey;
					// Each resource is repointed to the server's markup ID, so its later upload
					// and cache file use it.
					if (markup.MarkupResources != null && markup.MarkupResources.Any())
					{
						foreach (Mirilix.Studio.Data.ResponseObjects.MarkupResource markupResource in markup.MarkupResources)
						{
							markupResource.MarkupID = newMarkupID;
						}
					}
					m_SessionMarkup = m_SessionDoc.SessionMarkups.AddMyMarkupOrUpdate(m_tGenericMarkup, m_oldMarkupID);
				}
				catch (StudioException ex)
				{
					ErrorCode = ex.ErrorCode;
					return false;
				}
			}
			// The cache file is moved outside the lock, once the server has accepted the markup.
			commitMarkup(markup, m_oldMarkupID);
			return true;
		}

		public static UploadMarkupParams BuildUploadParams(byte[] markupBlob, int pDocID, string pSessionID, Mirilix.Studio.Data.ResponseObjects.Markup markup, List<Tuple<Mirilix.Studio.Data.ResponseObjects.MarkupResource, byte[]>> pResources)
		{
			// A sort key of -1.0 is sent as no key (null).
			Nullable<double> markupSortKey = (markup.SortKey != -1.0) ? new Nullable<double>(markup.SortKey) : default(Nullable<double>);
			// With null resources, GetResourceList returns null and no resources go with the
			// markup; DoUpload passes null and uploads them separately.
			UploadMarkupParams uploadMarkupParams = new UploadMarkupParams(pSessionID, pDocID, MarkupConvertUtilities.fromMarkup(markup), markupSortKey, markupBlob, GetResourceList(pResources));
			return uploadMarkupParams;
		}

		private static List<Tuple<Mirilix.Studio.API.Client.Model.Sessions.MarkupResourceRestDto, byte[]>> GetResourceList(IEnumerable<Tuple<Mirilix.Studio.Data.ResponseObjects.MarkupResource, byte[]>> pResources)
		{
			if (pResources != null)
			{
				return (from a in pResources
					select new Tuple<Mirilix.Studio.API.Client.Model.Sessions.MarkupResourceRestDto, byte[]>(MarkupConvertUtilities.fromMarkupResource(a.Item1), a.Item2)).ToList();
			}
			return null;
		}

		/// <summary>
		/// Returns the annotation type's enum name, or null when the type is unknown. A Text with a
		/// state model becomes "Status", and a Markup with group children becomes "Group".
		/// </summary>
		private static string GetIconType(DradeZa.Annotations.AnnotationMarkup a)
		{
			AnnotationTypeEnu pType;
			string text = null;
			if (DradeZa.Annotations.Annotation.TryGetType(a, out pType))
			{
				text = Enum.GetName(typeof(AnnotationTypeEnu), pType);
			}
			if (text == "Text" && (a as AnnotationText).StateModel != null)
			{
				text = "Status";
			}
			if (text == "Markup" && a.GetGroupChildren() != null && a.GetGroupChildren().Count > 0)
			{
				text = "Group";
			}
			return text;
		}

		/// <summary>
		/// Works only for remote, non-temporary documents, and finds the session document by
		/// reference. Popups are uploaded directly and yield null, as do other non-markup
		/// annotations. A markup already known by name is passed in, so the model becomes an
		/// Update.
		/// </summary>
		public static MarkupUploadModel BuildAddModel(DradeZa.Annotations.Annotation pAnnotation, StudioSession pSession)
		{
			DradeZa.Document document = pAnnotation.Document;
			if (document.IsRemote && !document.IsTemp)
			{
				foreach (IStudioSessionDocument sessionDocument in pSession.SessionDocuments)
				{
					if (sessionDocument.Document == document)
					{
						if (pAnnotation is AnnotationPopup)
						{
							AnnotationPopup annotationPopup = pAnnotation as AnnotationPopup;
							pSession.UploadPopup(sessionDocument, annotationPopup);
							break;
						}
						if (pAnnotation as DradeZa.Annotations.AnnotationMarkup == null)
						{
							break;
						}
						DradeZa.Annotations.AnnotationMarkup pMarkup = pAnnotation as DradeZa.Annotations.AnnotationMarkup;
						IStudioSessionMarkup pSessionMarkup = sessionDocument.SessionMarkups.FindMarkupByName(pMarkup.NameID);
						return new MarkupUploadModel(pMarkup, sessionDocument.DocumentID, pSessionMarkup, pSession, false);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same lookup as BuildAddModel, but returns null unless the session already has a markup
		/// with this NameID.
		/// </summary>
		public static MarkupUploadModel BuildUpdateModel(DradeZa.Annotations.Annotation pAnnotation, StudioSession pSession)
		{
			DradeZa.Document document = pAnnotation.Document;
			if (document.IsRemote && !document.IsTemp)
			{
				foreach (IStudioSessionDocument sessionDocument in pSession.SessionDocuments)
				{
					if (sessionDocument.Document == document)
					{
						if (pAnnotation is AnnotationPopup)
						{
							AnnotationPopup annotationPopup = pAnnotation as AnnotationPopup;
							pSession.UploadPopup(sessionDocument, annotationPopup);
							break;
						}
						if (pAnnotation as DradeZa.Annotations.AnnotationMarkup == null)
						{
							break;
						}
						DradeZa.Annotations.AnnotationMarkup pMarkup = pAnnotation as DradeZa.Annotations.AnnotationMarkup;
						IStudioSessionMarkup sessionMarkup = sessionDocument.SessionMarkups.FindMarkupByName(pMarkup.NameID);
						if (sessionMarkup != null)
						{
							return new MarkupUploadModel(pMarkup, sessionDocument.DocumentID, sessionMarkup, pSession, false);
						}
					}
				}
			}
			return null;
		}
	}
}
