/*
 * Prepares one annotation markup and its attached resources for a Studio session and uploads them.
 * Either constructor fills a Markup data object with the zipped export blob, its CRC and size.
 * InitMarkupModel then decides whether an upload is needed and, if so, writes the blob to a local
 * cache file and registers it with the session document. DoUpload sends the markup first, which
 * yields the server ID, then each queued resource under that ID, and finally notifies the session.
 * ErrorCode is shared by all web calls: the first non-zero value stops the sequence.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.Models;
using Newtonsoft.Json;
using System.IO;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows.Properties;
using Newtonsoft.Json.Schema;
using System.Threading.Tasks;
using System.Linq;
using Mirilix.Studio.Client.Cache;
using MarkupNotifyTypeEnum = Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum;
using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;
using MarkupResource = Mirilix.Studio.Data.ResponseObjects.MarkupResource;


namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
	using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
	internal class MarkupUploadModel : AbstractSingleProgressTask
	{
		private readonly int m_documentID;
		private AnnotationMarkup m_markup;
		private readonly IStudioSession m_session;
		/// <summary>
		/// Resources that DoUpload still has to send, filled by BuildMarkupDataObject or taken from
		/// a pending markup's stored list.
		/// </summary>
		private readonly List<MarkupResource> m_newResources = new List<MarkupResource>();
		private string PartnerUrl;
		private Markup m_data;
		private string m_blob;
		private byte[] m_compressed;
		/// <summary>
		/// CRC of the compressed blob. Together with the compressed length it is compared against
		/// the server copy to skip unchanged uploads.
		/// </summary>
		private string m_markupCRC;
		private int m_pageNumber;
		public int? MarkupViewID;
		private IStudioSessionDocument m_docModel;
		private IStudioSessionMarkup m_remoteMarkup;
		private string PromptString;
		public bool UploadRequired;
		/// <summary>
		/// Set through the out parameter of each web service call. Any non-zero value makes
		/// DoUpload return false.
		/// </summary>
		public int ErrorCode;
		public MarkupNotifyTypeEnum notifyType;
		/// <summary>
		/// MarkupID as it was before UploadMarkupData replaced it with the server ID. It is used to
		/// find and remove local cache files named after the old ID.
		/// </summary>
		private int m_oldID;

		//////////////////////////////////////////////////////////////////////////
		// Nav
		//------------------------------------------------------------------------
		public Markup Markup
		{
			get { return m_data; }
		}

		//--------------------------------------------------------------------------


		//////////////////////////////////////////////////////////////////////////
		// Pending
		//------------------------------------------------------------------------
		public PendingMarkup BuildPendingMarkup()
		{
			// Wraps the current data so the session uploader can retry it later, with the prompt
			// text built by the constructor as its description.
			return new PendingMarkup(m_session.SessionUploader, m_data, m_documentID, MarkupViewID)
			{
				Name = Resources.StrUploadMarkup,
				Description = PromptString
			};
		}

		//--------------------------------------------------------------------------

		private string BuildPopupStatesString(AnnotationMarkup pMarkup)
		{
			// Joins the popup's open flag with its rectangle's X, Y, width and height using '|',
			// with the numbers formatted by PDFUtil.NFI.
			var sb = new System.Text.StringBuilder();
			sb.Append(pMarkup.Popup.Open.ToString());
			sb.Append('|');
			sb.Append(pMarkup.Popup.Rectangle.X.ToString(PDFUtil.NFI));
			sb.Append('|');
			sb.Append(pMarkup.Popup.Rectangle.Y.ToString(PDFUtil.NFI));
			sb.Append('|');
			sb.Append(pMarkup.Popup.Rectangle.Width.ToString(PDFUtil.NFI));
			sb.Append('|');
			sb.Append(pMarkup.Popup.Rectangle.Height.ToString(PDFUtil.NFI));
			return sb.ToString();
		}

		/// <summary>
		/// Field order matters: blob, compressed bytes, CRC, page number and m_docModel must all be
		/// set before BuildMarkupDataObject, which reads them.
		/// </summary>
		internal MarkupUploadModel(AnnotationMarkup pMarkup, int pDocumentID, IStudioSessionMarkup pSessionMarkup,
			IStudioSession pSession, bool isPending)
		{
			m_markup = pMarkup;
			m_remoteMarkup = pSessionMarkup;
			m_documentID = pDocumentID;
			m_session = pSession;

			//Init markup model
			m_blob = ((Annotation) pMarkup).GetDataForExport();
			m_compressed = PDFUtil.StringToZippedByteArray(m_blob);
			MemoryStream m = new MemoryStream(m_compressed);

			m_markupCRC = CRC32.CRCString(m);

			m_pageNumber = ((Annotation) pMarkup).Page.Index;
			MarkupViewID = pMarkup.Get3DViewID();
			m_docModel = m_session.SessionDocuments.FindSessionDocument(m_documentID);
			PartnerUrl = StudioContainer.Instance.ResolveServerProvider().URL;
			m_data = BuildMarkupDataObject(m_markup, m_documentID, m_remoteMarkup);
			// A markup with no session entry yet is announced as an add, and anything else as an
			// update.
			notifyType = pSessionMarkup == null
				? MarkupNotifyTypeEnum.Add
				: MarkupNotifyTypeEnum.Update;
			if (notifyType == MarkupNotifyTypeEnum.Add)
			{
				PromptString = Properties.Resources.StrAdd + ' ' + m_markup.DisplayText;
				if (m_markup != null && !string.IsNullOrEmpty(m_markup.Contents))
				{
					PromptString += " (" + m_markup.Contents + ")";
				}
			}
			else
			{
				// For updates, the prompt is the document's current transaction text rather than
				// the markup's own text.
				PromptString = m_docModel.Document.TransactionText;
			}
			InitMarkupModel(isPending);
		}

		/// <summary>
		/// Restores a markup from the pending queue. Zip, CRC and size are recomputed from the
		/// stored blob. m_markup and m_remoteMarkup start null, and isPending is true, so
		/// InitMarkupModel always uploads.
		/// </summary>
		internal MarkupUploadModel(PendingMarkup pPendingMarkup, int docID, IStudioSession pSession)
		{
			m_newResources = new List<MarkupResource>();
			m_session = pSession;
			m_documentID = docID;
			m_docModel = m_session.SessionDocuments.FindSessionDocumentWait(m_documentID);

			//Init markup model
			m_data = pPendingMarkup.Markup;
			m_data.IsPendingUpload = true;
			m_blob = m_data.Blob;
			m_compressed = PDFUtil.StringToZippedByteArray(m_blob);
			m_data.CRC = m_markupCRC = CRC32.CRCString(new MemoryStream(m_compressed));
			m_data.PageNumber = m_pageNumber = m_data.PageNumber;
			m_data.Size = m_compressed.Length;
			if (m_data.MarkupResources != null)
			{
				m_newResources = m_data.MarkupResources;
			}
			PartnerUrl = StudioContainer.Instance.ResolveServerProvider().URL;
			InitMarkupModel(true);
		}

		/// <summary>
		/// An upload is needed when the markup is pending, has no session entry, or its size and
		/// CRC differ from the remote copy. The early return writes no local file and leaves
		/// m_remoteMarkup as it was.
		/// </summary>
		private void InitMarkupModel(bool isPending)
		{
			//DETERMINE IF WE NEED TO UPLOAD THE MARKUP (if unchanged, DONT DO IT)
			UploadRequired = isPending || m_remoteMarkup == null ||
							 !m_remoteMarkup.RemoteMarkup.CheckResourceUpToDate(
								 m_compressed.Length,
								 m_markupCRC);
			if (!UploadRequired)
			{
				return;
			}

			// The old ID equals the current one here, so nothing is deleted and the blob is cached
			// under the current MarkupID.
			WriteMarkupFile(m_data, m_data.MarkupID);
			m_remoteMarkup = m_docModel.SessionMarkups.AddMyMarkupOrUpdate(m_data, m_data.MarkupID);
			// Links the live annotation and the session entry in whichever direction is missing.
			// This lets the pending path, where m_markup is null, pick up an annotation the
			// session already holds.
			if (m_remoteMarkup.RemoteMarkup.Markup == null)
			{
				m_remoteMarkup.RemoteMarkup.Markup = m_markup;
			}
			else
			{
				if (m_markup == null)
				{
					m_markup = m_remoteMarkup.RemoteMarkup.Markup;
				}
			}
		}
		public override string CancelTitle
		{
			get { return null; }
		}
		public override string CancelQuestion
		{
			get { return null; }
		}

		private int UserID
		{
			get { return StudioManager.Client.UserID; }
		}

		private IStudioWebService StudioWebService
		{
			get { return StudioManager.Client.StudioWebService; }
		}

		//////////////////////////////////////////////////////////////////////////
		// Task Implementation
		//------------------------------------------------------------------------
		protected override void Task(CancellationToken cancelToken)
		{
			// Cancellation is checked only here. DoUpload itself does not observe the token.
			cancelToken.ThrowIfCancellationRequested();
			DoUpload();
		}

		public Task<bool> BuildUploadTask(CancellationToken cancelToken)
		{
			// The task is created but not started, so the caller must start it. If the token is
			// cancelled before start, the task is cancelled and DoUpload never runs.
			return new Task<bool>(() => DoUpload(), cancelToken);
		}

		//--------------------------------------------------------------------------

		public bool DoUpload()
		{
			var result = UploadMarkupData(ref m_data);
			if (ErrorCode != 0)
			{
				return false;
			}
			foreach (MarkupResource mr in m_newResources)
			{
				UploadMarkupResource(mr, m_data);
				if (ErrorCode != 0)
				{
					return false;
				}
			}
			// The notification is sent only when a positive ID was assigned.
			if (m_data.MarkupID > 0)
			{
				StudioManager.Client.NotifyMarkup(notifyType, m_data.MarkupID, m_documentID, m_data.PageNumber,
					m_data.Size, m_data.CRC, m_data.Type, m_data.ResourceCount, m_data.SortKey,
					m_session.SessionID);
			}
			
			return result;
		}

		/// <summary>
		/// Deletes the cache file named by m_oldID and oldID, ignoring any failure, then writes the
		/// bytes under the resource's current markup and resource IDs. FileMode.Create overwrites
		/// an existing file.
		/// </summary>
		private void WriteResourceFile(MarkupResource pMarkupResource, int oldID, byte[] pCompressedData)
		{
			string pathToMD = StudioRemoteMarkupResource.GetLocalFileName(PartnerUrl, m_session.SessionID,
				UserID.ToString(), m_oldID, oldID);

			if (File.Exists(pathToMD))
			{
				try
				{
					File.Delete(pathToMD);
				}
				catch
				{
				}
			}

			string localFileName = StudioRemoteMarkupResource.GetLocalFileName(PartnerUrl, m_session.SessionID,
				UserID.ToString(), pMarkupResource.MarkupID,
				pMarkupResource.MarkupResourceID);
			using (FileStream fs = new FileStream(localFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				fs.Write(pCompressedData, 0, pCompressedData.Length);
			}
		}

		/// <summary>
		/// When the ID has changed, for example a pending ID replaced by a server ID, the file
		/// under the old ID is removed first. The bytes written are always m_compressed, whatever
		/// data holds.
		/// </summary>
		private void WriteMarkupFile(Markup data, int oldID)
		{
			if (data.MarkupID != oldID)
			{
				string pathToMD = StudioRemoteMarkup.GetLocalFileName(PartnerUrl, m_session.SessionID, UserID.ToString(),
					oldID);
				if (File.Exists(pathToMD))
				{
					try
					{
						File.Delete(pathToMD);
					}
					catch
					{
					}
				}
			}

			string localFileName = StudioRemoteMarkup.GetLocalFileName(PartnerUrl, m_session.SessionID,
				UserID.ToString(),
				data.MarkupID);
			using (FileStream fs = new FileStream(localFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				fs.Write(m_compressed, 0, m_compressed.Length);
			}
		}

		private int NewMarkupID()
		{
			return m_session.SessionUploader.GetNewPendingID();
		}

		/// <summary>
		/// The sort key is chosen in this order: the document's stored old key for this page and
		/// NameID, then the existing entry's key, then the highest session key plus one, and
		/// finally 1. For example, session keys 1, 2 and 5 give 6. A null key becomes -1, which
		/// UploadMarkupData sends as no key.
		/// </summary>
		private Markup BuildMarkupDataObject(AnnotationMarkup pAnnotationMarkup, int pDocumentID,
			IStudioSessionMarkup pRemoteMarkup)
		{
			Markup returnValue;
			double? sortKey = null;
			var doc = m_docModel.Document.RemoteDocument as StudioRemoteDocument;
			if (doc != null)
			{
				doc.TryGetOldSortkey(((Annotation) pAnnotationMarkup).Page.Index, ((Annotation) pAnnotationMarkup).NameID,
					out sortKey);
			}
			if (!sortKey.HasValue)
			{
				if (pRemoteMarkup != null)
				{
					sortKey = pRemoteMarkup.GetData().SortKey;
				}
				else if (m_docModel.SessionMarkups.Any())
				{
					sortKey = m_docModel.SessionMarkups.ToList().Max(a => a.GetData().SortKey) + 1;
				}
				else
				{
					sortKey = 1;
				}
			}
			int mID;
			// An update reuses the existing entry's data object. A new markup reuses an undo ID
			// for the same NameID, or else takes a new pending ID.
			if (pRemoteMarkup != null)
			{
				returnValue = pRemoteMarkup.GetData();
				returnValue.SortKey = sortKey ?? -1;
			}
			else
			{
				if (!m_docModel.SessionMarkups.TryGetUndoMarkupID(((Annotation) pAnnotationMarkup).NameID, out mID))
				{
					mID = NewMarkupID();
				}
				returnValue = SessionMarkups.BuildData(mID, m_pageNumber, m_compressed.Length, m_markupCRC, DateTime.UtcNow,
					UserID,
					((Annotation) pAnnotationMarkup).TYPE.ToString(), 0, sortKey ?? -1);
			}
			returnValue.IsPendingUpload = true;
			returnValue.Blob = m_blob;
			returnValue.Size = m_compressed.Length;
			returnValue.CRC = m_markupCRC;
			returnValue.IconType = GetMarkupIconTypeString(pAnnotationMarkup);

			if (pAnnotationMarkup.Popup != null)
			{
				returnValue.Popup = BuildPopupStatesString(pAnnotationMarkup);
			}

			List<string> resList = ((Annotation) pAnnotationMarkup).GlobalResList;
			returnValue.ResourceCount = resList != null ? resList.Count : 0;
			// Even with no resources in the annotation, processing continues when the document is
			// not temporary and the remote markup already has resources.
			bool localFileAvailable = pRemoteMarkup != null && !((DocObject) pAnnotationMarkup).Document.IsTemp &&
									  pRemoteMarkup.RemoteMarkup.ResourceCount > 0;
			if (returnValue.ResourceCount <= 0 && !localFileAvailable)
			{
				return returnValue;
			}
			if (returnValue.MarkupResources == null)
			{
				returnValue.MarkupResources = new List<MarkupResource>();
			}

			// If resList is null, there is nothing to iterate.
			foreach (string id in resList ?? new List<string>())
			{
				MarkupResource resource =
					returnValue.MarkupResources.FirstOrDefault(
						t => t.Name == id);
				// Known resources still count toward ResourceSize, and only those whose ID is
				// negative, not yet on the server, are queued.
				if (resource != null)
				{
					returnValue.ResourceSize += resource.Size;
					if (resource.MarkupResourceID < 0)
					{
						m_newResources.Add(resource);
					}
					continue;
				}

				//Make a new mr
				MarkupResource mr = BuildMarkupResourceObject(pDocumentID, pRemoteMarkup, pAnnotationMarkup,
					ref returnValue, id);
				// A null result means the resource was missing, already up to date on the server,
				// or failed to build.
				if (mr != null)
				{
					returnValue.MarkupResources.Add(mr);
					m_newResources.Add(mr);
					returnValue.ResourceSize += mr.Size;
				}
			}

			return returnValue;
		}

		private int NewMarkupResourceID()
		{
			return m_session.SessionUploader.GetNewPendingID();
		}

		/// <summary>
		/// Reads the resource text by name from the document's global PDF resources, then zips it
		/// and computes its CRC. It returns null if the resource is missing, if a remote copy with
		/// a positive ID matches in size and CRC, or if an exception occurs, which is reported. An
		/// existing remote ID and modified time are reused; otherwise it takes a new pending ID and
		/// the current UTC time.
		/// </summary>
		private MarkupResource BuildMarkupResourceObject(int pDocumentID, IStudioSessionMarkup pRemoteMarkup,
			AnnotationMarkup pMarkup, ref Markup mark, string id)
		{
			string data;

			if (!((DocObject) pMarkup).Document.Documents.GlobalPDFRes.Get(id, out data))
			{
				return null;
			}
			try
			{
				byte[] compressed = PDFUtil.StringToZippedByteArray(data);
				string crc = CRC32.CRCString(new MemoryStream(compressed));

				StudioRemoteMarkupResource rem = null;
				if (pRemoteMarkup != null)
				{
					rem = pRemoteMarkup.FindRemoteResource(id);
					if (rem != null && rem.ResourceID > 0 && rem.CheckResourceUpToDate(compressed.Length, crc))
					{
						return null;
					}
				}

				int resourceID;
				long modified;

				if (rem != null)
				{
					resourceID = rem.ResourceID;
					modified = rem.Modified.Ticks;
				}
				else
				{
					resourceID = NewMarkupResourceID();
					modified = DateTime.UtcNow.Ticks;
				}
				MarkupResource mr = new MarkupResource
				{
					CRC = crc,
					DocumentID = pDocumentID,
					MarkupID = mark.MarkupID,
					MarkupResourceID = resourceID,
					Modified = modified,
					Name = id,
					Size = compressed.Length,
					UserID = UserID
				};
				WriteResourceFile(mr, -1, compressed);
				return mr;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			return null;
		}

		private void UploadMarkupResource(MarkupResource pResource, Markup mark)
		{
			string data;
			// A live annotation supplies the resource text from its document. For a pending
			// markup, the text comes from the cache file written under m_oldID, which is the
			// pre-upload markup ID.
			if (m_markup != null)
			{
				if (!((DocObject) m_markup).Document.Documents.GlobalPDFRes.Get(pResource.Name, out data))
				{
					return;
				}
			}
			else
			{
				data = PDFUtil.ZippedFileToString(StudioRemoteMarkupResource.GetLocalFileName(PartnerUrl,
					m_session.SessionID, UserID.ToString(),
					m_oldID, pResource.MarkupResourceID));
					//Pending Markup, automatically load compressed.
				if (data == null)
				{
					return;
				}
			}
			byte[] compressed = PDFUtil.StringToZippedByteArray(data);
			string crc = CRC32.CRCString(new MemoryStream(compressed));

			// The ID before the server replaces it, so that WriteResourceFile can delete the cache
			// file named after it.
			int realID = pResource.MarkupResourceID;
			// An already-uploaded resource whose server copy has this size and CRC is skipped.
			StudioRemoteMarkupResource rem = m_remoteMarkup.FindRemoteResource(pResource.Name);
			if (pResource.MarkupResourceID > 0 && rem != null && rem.CheckResourceUpToDate(compressed.Length, crc))
			{
				return;
			}
			int id;
			try
			{
				// A negative, not-yet-uploaded resource ID is sent as -1.
				id = StudioWebService.UploadMarkupResource(m_session.SessionID, m_documentID, mark.MarkupID, compressed,
					compressed.Length, crc, pResource.Name,
					pResource.MarkupResourceID < 0 ? -1 : pResource.MarkupResourceID,
					out ErrorCode);
				if (ErrorCode != 0)
				{
					// Returning here still runs the finally block, so the cache file and session
					// entry are written under the unchanged ID.
					return;
				}
				pResource.MarkupResourceID = id;
			}
			finally
			{
				WriteResourceFile(pResource, realID, compressed);
				m_remoteMarkup.AddMarkupResource(pResource.MarkupResourceID, compressed.Length, crc, DateTime.UtcNow,
					pResource.Name);
			}
		}

		private bool UploadMarkupData(ref Markup m)
		{
			// notifyType is recomputed from the ID sign, replacing the value the constructor
			// chose.
			notifyType = m.MarkupID < 0 ? MarkupNotifyTypeEnum.Add : MarkupNotifyTypeEnum.Update;
			m_oldID = m.MarkupID;
			// A key of -1 is sent as null.
			double? oldSortKey = m.SortKey == -1.0 ? (double?) null : m.SortKey;
			double newSortKey;
			int id;
			// Locking SessionMarkups keeps the upload and the re-registration together, relative
			// to other code that locks the same collection.
			lock (m_docModel.SessionMarkups)
			{
				id = StudioWebService.UploadMarkup(m_session.SessionID, m_documentID, m_compressed, m.PageNumber, m.Size,
					m.CRC, m.Type, m.MarkupID < 0 ? -1 : m.MarkupID, oldSortKey,
					m.IconType, out newSortKey, out ErrorCode);

				if (ErrorCode != 0)
				{
					return false;
				}
				m.MarkupID = id;
				m.SortKey = newSortKey;
				if (m.MarkupResources != null && m.MarkupResources.Any())
				{
					foreach (MarkupResource mr in m.MarkupResources)
					{
						mr.MarkupID = id;
					}
				}
				// Registering under m_oldID lets the session replace the entry that was keyed by
				// the pending ID.
				m_remoteMarkup = m_docModel.SessionMarkups.AddMyMarkupOrUpdate(m_data, m_oldID);
			}
			WriteMarkupFile(m, m_oldID);
			return true;
		}

		/// <summary>
		/// Returns the annotation type's enum name, or null if the type is unknown. "Text" with a
		/// state model becomes "Status", and "Markup" with group children becomes "Group".
		/// </summary>
		private static string GetMarkupIconTypeString(AnnotationMarkup pMarkup)
		{
			AnnotationTypeEnu pAnnoType;
			string s = null;
			if (Annotation.TryGetType(pMarkup, out pAnnoType))
			{
				s = Enum.GetName(typeof (AnnotationTypeEnu), pAnnoType);
			}
			if (s == "Text" && (pMarkup as AnnotationText).StateModel != null)
			{
				s = "Status";
			}
			if (s == "Markup" && pMarkup.GetGroupChildren() != null && pMarkup.GetGroupChildren().Count != 0)
			{
				s = "Group";
			}
			return s;
		}
	}
}
