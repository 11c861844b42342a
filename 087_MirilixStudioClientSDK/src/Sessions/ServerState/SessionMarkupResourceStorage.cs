/*
 * Keeps a local cache of markup resource contents, with one repository per session document, and
 * checks that cache against server-supplied resource info. Save and BatchSave decode Base64
 * contents from the transfer objects and write them as byte arrays keyed by resource id.
 * DownloadRequired, BatchDownloadRequired and GetCacheState hash the stored bytes with CRC32 as
 * lowercase 8-digit hex and compare the result with each info's CRC string. Every repository
 * access runs under the per-document lock from locker: shared for reads, exclusive for writes.
 */
namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Threading.Tasks;
	using Mirilix.Core.Utilities;
	using Mirilix.Core.Utilities.DB.Sqlite;
	using Mirilix.Core.Utilities.IO;
	using Mirilix.Core.Utilities.Studio.Log;
	using Mirilix.Studio.API.Model;
	using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
	using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
	using SessionMarkupResourceContentsDto = Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceContentsDto;

	public class SessionMarkupResourceStorage
	{
		/// <summary>
		/// Repositories are created lazily and kept for the life of this object, so each document's
		/// database path is opened at most once.
		/// </summary>
		private readonly Dictionary<StudioSessionDocumentId, DataModelRepo<long, MarkupResourceBlob>> _repos;
		private readonly Func<StudioSessionDocumentId, string> getDbPath;
		private readonly IStudioLogger logger;
		private readonly StorageLocker<StudioSessionDocumentId> locker = new StorageLocker<StudioSessionDocumentId>();

		public SessionMarkupResourceStorage(IStudioLogger parentLogger, Func<StudioSessionDocumentId, string> dbPath)
		{
			this.logger = parentLogger.GetSubsystemLogger("MarkupStorage");
			this.getDbPath = dbPath;
			this._repos = new Dictionary<StudioSessionDocumentId, DataModelRepo<long, MarkupResourceBlob>>();
		}

		/// <summary>
		/// The lock on the dictionary makes lookup and insert one step, so two callers asking for
		/// the same new document cannot both create and add a repository, which would make Add
		/// throw.
		/// </summary>
		private DataModelRepo<long, MarkupResourceBlob> GetRepo(StudioSessionDocumentId docID)
		{
			lock (this._repos)
			{
				if (!this._repos.TryGetValue(docID, out var repo))
				{
					repo = new DataModelRepo<long, MarkupResourceBlob>(getDbPath(docID), this.logger);
					this._repos.Add(docID, repo);
				}
				return repo;
			}
		}

		/// <summary>
		/// Returns the subset of resources whose cached bytes are missing or have a different CRC.
		/// Infos with MarkupResourceID -1 are dropped at the start and never returned.
		/// </summary>
		internal async Task<IEnumerable<SessionMarkupResourceInfo>> BatchDownloadRequired(StudioSessionDocumentId documentId, IEnumerable<SessionMarkupResourceInfo> resources)
		{
			HashSet<SessionMarkupResourceInfo> downloadRequired = new HashSet<SessionMarkupResourceInfo>(resources);
			downloadRequired.RemoveWhere((item) => (item.data.MarkupResourceID == -1));

			// A lookup is used because several infos may share an id; only the first info for an
			// id is compared and removed, so any other info with that id stays in the result.
			ILookup<long, SessionMarkupResourceInfo> idToResourceInfo = resources.ToLookup(resource => resource.data.MarkupResourceID);
			var theLock = await locker.GetLock(documentId);
			theLock.EnterReadLock();
			try
			{
				var repo = this.GetRepo(documentId);
				var resourceBlobs = repo.Where(resource => resource.Blob != null);
				// The CRC is computed once per group key rather than once per stored row.
				var groupedBlobs = resourceBlobs.GroupBy(item => item.Blob);

				foreach (var blobGroup in groupedBlobs)
				{
					// The "x8" format gives 8 lowercase hex digits, for example 0x1A2B becomes
					// "00001a2b". The comparison below is an exact string match, so the info's CRC
					// must use the same form.
					var crc = CRC32.Compute(blobGroup.Key).ToString("x8");
					foreach(var resourceBlob in blobGroup)
					{
						if (idToResourceInfo.Contains(resourceBlob.MarkupResourceId))
						{
							var matchingInfo = idToResourceInfo[resourceBlob.MarkupResourceId].First<SessionMarkupResourceInfo>();
							if (crc == matchingInfo.data.CRC)
							{
								downloadRequired.Remove(matchingInfo);
							}
						}
					}
				}
			}
			finally
			{
				theLock.ExitReadLock();
			}

			return downloadRequired;
		}

		/// <summary>
		/// True when nothing is stored under the resource id, or the stored bytes hash to a CRC
		/// other than info.data.CRC.
		/// </summary>
		internal async Task<bool> DownloadRequired(SessionMarkupResourceInfo info)
		{
			var theLock = await locker.GetLock(info.id.markup.document);
			theLock.EnterReadLock();
			try
			{
				var repo = this.GetRepo(info.id.markup.document);
				var savedMarkupResource = repo.Retrieve(info.id.value);

				if (savedMarkupResource == null)
				{
					return true;
				}

				byte[] fileData = savedMarkupResource.Blob;
				return CRC32.Compute(fileData).ToString("x8") != info.data.CRC;
			}
			finally
			{
				theLock.ExitReadLock();
			}
		}

		/// <summary>
		/// Writes every resource in one CreateOrReplace call. Storage errors are logged and
		/// reported as false.
		/// </summary>
		internal async Task<bool> BatchSave(StudioSessionDocumentId documentId,
			List<SessionMarkupResourceContentsDto> ResourceContents)
		{
			if (ResourceContents == null)
			{
				throw new ArgumentNullException("ResourceContents");
			}
			// Base64 decoding runs before the lock and outside the try, so malformed Blob text
			// throws to the caller instead of returning false.
			List<MarkupResourceBlob> asBlobs = ResourceContents
				.Select<SessionMarkupResourceContentsDto, MarkupResourceBlob>(resourceContents => new MarkupResourceBlob()
				{
					MarkupResourceId = resourceContents.MarkupResourceID,
					Blob = Convert.FromBase64String(resourceContents.Blob)
				})
				.ToList<MarkupResourceBlob>();
			var theLock = await locker.GetLock(documentId);
			theLock.EnterWriteLock();
			try
			{
				var repo = this.GetRepo(documentId);
				repo.CreateOrReplace(asBlobs);
				return true;
			}
			catch (Exception ex)
			{
				logger.ErrorException("Error saving markupResources batch", ex);
				return false;
			}
			finally
			{
				theLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Writes one resource, replacing any row with the same id. Null arguments throw. Decoding
		/// and storage errors are logged and return false.
		/// </summary>
		internal async Task<bool> Save(SessionMarkupResourceId markupResourceId, SessionMarkupResourceContentsDto result)
		{
			if (markupResourceId == null)
			{
				throw new ArgumentNullException("markupResourceId");
			}
			if (result == null)
			{
				throw new ArgumentNullException("result");
			}
			var theLock = await locker.GetLock(markupResourceId.markup.document);
			theLock.EnterWriteLock();
			try
			{
				var repo = this.GetRepo(markupResourceId.markup.document);
				repo.CreateOrReplace(new MarkupResourceBlob { MarkupResourceId = markupResourceId.value, Blob = Convert.FromBase64String(result.Blob) });
				return true;
			}
			catch (Exception ex)
			{
				logger.ErrorException("Error saving markupResource with resourceID " + markupResourceId.value, ex);
				return false;
			}
			finally
			{
				theLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Saves a generic set of uploaded/downloaded resources.
		/// Each tuple needs to be in the format: Tuple&lt;ResourceID, ResourceContents&gt;
		/// </summary>
		internal async Task<bool> Save(StudioSessionDocumentId pDocument, List<Tuple<SessionMarkupResourceId, SessionMarkupResourceContentsDto>> pData)
		{
			// All tuples are decoded before anything is written. One malformed entry aborts the
			// whole batch with false, and nothing is written for any tuple.
			var theLock = await locker.GetLock(pDocument);
			theLock.EnterWriteLock();
			try
			{
				var blobs = new List<MarkupResourceBlob>();

				foreach (Tuple<SessionMarkupResourceId, SessionMarkupResourceContentsDto> item in pData)
				{
					blobs.Add(new MarkupResourceBlob() { MarkupResourceId = item.Item1.value, Blob = Convert.FromBase64String(item.Item2.Blob) });
				}

				var repo = this.GetRepo(pDocument);
				repo.CreateOrReplace(blobs);
				return true;
			}
			catch (Exception ex)
			{
				logger.ErrorException("Error saving bulk markupResources in document " + pDocument.value, ex);
				return false;
			}
			finally
			{
				theLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Maps the DownloadRequired check onto the cache-state enum.
		/// </summary>
		public async Task<SessionDocumentStorage.DocumentCacheState> GetCacheState(SessionMarkupResourceInfo markupResourceInfo)
		{
			bool downloadRequired = await this.DownloadRequired(markupResourceInfo);
			if (downloadRequired)
			{
				return SessionDocumentStorage.DocumentCacheState.DownloadRequired;
			}
			else
			{
				return SessionDocumentStorage.DocumentCacheState.Ready;
			}
		}

		/// <summary>
		/// Ready only when every info, ignoring id -1, has stored bytes whose CRC matches. Stops at
		/// the first mismatch; the finally block still releases the lock.
		/// </summary>
		public async Task<SessionDocumentStorage.DocumentCacheState> GetCacheState(List<SessionMarkupResourceInfo> markupResourceInfos)
		{
			// An empty list returns Ready without taking any lock.
			if (!markupResourceInfos.Any<SessionMarkupResourceInfo>())
			{
				return SessionDocumentStorage.DocumentCacheState.Ready;
			}

			var downloadRequired = new HashSet<SessionMarkupResourceInfo>(markupResourceInfos);
			downloadRequired.RemoveWhere((item) => (item.data.MarkupResourceID == -1));

			// The document is taken from the first info, so every info in the list is checked
			// against that document's repository.
			var documentId = markupResourceInfos.First<SessionMarkupResourceInfo>().id.markup.document;
			ILookup<long, SessionMarkupResourceInfo> idToResourceInfo = markupResourceInfos.ToLookup(resource => resource.data.MarkupResourceID);
			var theLock = await locker.GetLock(documentId);
			theLock.EnterReadLock();
			try
			{
				var repo = this.GetRepo(documentId);
				var resourceBlobs = repo.Where(resource => resource.Blob != null);
				var groupedBlobs = resourceBlobs.GroupBy(item => item.Blob);

				foreach (var blobGroup in groupedBlobs)
				{
					var crc = CRC32.Compute(blobGroup.Key).ToString("x8");
					foreach (var resourceBlob in blobGroup)
					{
						if (idToResourceInfo.Contains(resourceBlob.MarkupResourceId))
						{
							var matchingInfo = idToResourceInfo[resourceBlob.MarkupResourceId].First<SessionMarkupResourceInfo>();
							if (crc != matchingInfo.data.CRC)
							{
								return SessionDocumentStorage.DocumentCacheState.DownloadRequired;
							}
							downloadRequired.Remove(matchingInfo);
						}
					}
				}
			}
			finally
			{
				theLock.ExitReadLock();
			}

			// Infos with no stored row remain in the set. Example: infos for ids 5 and 7 where
			// only 5 is stored and matches leaves 7 behind, giving DownloadRequired.
			return (downloadRequired.Any<SessionMarkupResourceInfo>() ? SessionDocumentStorage.DocumentCacheState.DownloadRequired : SessionDocumentStorage.DocumentCacheState.Ready);
		}

		/// <summary>
		/// Returns null both when no row exists and when reading fails, so callers cannot tell the
		/// two apart.
		/// </summary>
		public async Task<byte[]> GetBlob(SessionMarkupResourceId markupResourceId)
		{
			var theLock = await locker.GetLock(markupResourceId.markup.document);
			theLock.EnterReadLock();
			try
			{
				var repo = this.GetRepo(markupResourceId.markup.document);
				var resource = repo.Retrieve(markupResourceId.value);
				return (resource == null ? null : resource.Blob);
			}
			catch (Exception ex)
			{
				logger.ErrorException("Error reading markup resource data for a markupResource with ID " + markupResourceId.value, ex);
				return null;
			}
			finally
			{
				theLock.ExitReadLock();
			}
		}

		/// <summary>
		/// Returns every stored row as (resource id, bytes) pairs, or null if reading fails.
		/// </summary>
		public async Task<List<Tuple<long, byte[]>>> GetBlobs(StudioSessionDocumentId documentId)
		{
			// The repository is fetched before the document lock is taken. GetRepo only needs its
			// own dictionary lock.
			var storage = GetRepo(documentId);
			var theLock = await locker.GetLock(documentId);
			theLock.EnterReadLock();
			try
			{
				var blobs = storage.RetrieveAll();
				return blobs.Select(a => new Tuple<long, byte[]>(a.MarkupResourceId, a.Blob)).ToList();
			}
			catch (Exception ex)
			{
				this.logger.ErrorException("Error reading existing markup resources", ex);
				return null;
			}
			finally
			{
				theLock.ExitReadLock();
			}
		}

		/// <summary>
		/// The row type stored in each document's database. MarkupResourceId is the key used by
		/// Retrieve and by CreateOrReplace.
		/// </summary>
		private class MarkupResourceBlob
		{
			[PrimaryKey]
			public long MarkupResourceId { get; set; }

			[DataMember]
			public byte[] Blob { get; set; }
		}
	}
}
