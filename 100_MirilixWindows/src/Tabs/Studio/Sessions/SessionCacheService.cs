using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DradeZa.Remote;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Data.ResponseObjects;
using Newtonsoft.Json;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
	using SessionAttendee = Mirilix.Studio.Data.ResponseObjects.SessionAttendee;

	/// <summary>
	/// The session cache on disk: &lt;SessionCacheRoot&gt;/&lt;host&gt;/&lt;session&gt; holds the
	/// session's JSON files (its pending items in Pending.json) and one Doc.&lt;documentID&gt; folder per document
	/// (markups, 3D views, sequences). The JSON files are read and written through the studio
	/// client's cache repositories; the markups are kept one file each in the document's Markups
	/// folder.
	/// </summary>
	public class SessionCacheService : ISessionCacheService
	{
		public static string SessionCacheRoot
		{
			get { return StudioRemoteMarkup.SessionCacheRoot; }
		}

		public SessionCacheService(IHostnameProvider hostnameProvider)
		{
			sessionDirectoryPathProvider = new SessionDirectoryPathProvider(hostnameProvider);
			documentMetadataPathProvider = new DocumentMetadataPathProvider(sessionDirectoryPathProvider);
			attendeesRepository = new JsonDotNetRepository<UserSessionKey, List<SessionAttendee>>(new SessionFilePathProvider(sessionDirectoryPathProvider, "Attendees.json"));
			documentsRepository = new JsonDotNetRepository<UserSessionKey, List<FileProperty>>(new SessionFilePathProvider(sessionDirectoryPathProvider, "Documents.json"));
			documentDeletionsRepository = new JsonDotNetRepository<UserSessionKey, List<int>>(new SessionFilePathProvider(sessionDirectoryPathProvider, "Document Deletions.json"));
			chatRepository = new JsonDotNetRepository<UserSessionKey, List<Chat>>(new SessionFilePathProvider(sessionDirectoryPathProvider, "ChatHistory.json"));
			pendingIDMapRepository = new IntIntRepository<UserSessionKey>(new SessionFilePathProvider(sessionDirectoryPathProvider, "PendingMap.json"));
			pendingCounterPathProvider = new SessionFilePathProvider(sessionDirectoryPathProvider, "PendingCounter");
			privilegesRepository = new JsonDotNetRepository<UserSessionKey, string>(new SessionFilePathProvider(sessionDirectoryPathProvider, "Permissions.json"));
			v1PermissionsRepository = new JsonDotNetRepository<UserSessionKey, V1Permissions>(new SessionFilePathProvider(sessionDirectoryPathProvider, "V1Permissions.json"));
			markupsPathProvider = new DocumentFilePathProvider(documentMetadataPathProvider, "Markups");
			pendingItemsRepository = new JsonDotNetRepository<UserSessionKey, List<PendingItemToken>>(new SessionFilePathProvider(sessionDirectoryPathProvider, "Pending.json"));
			document3DViewsRepository = new JsonDotNetRepository<DocumentMarkupsKey, List<Annotation3DView>>(new DocumentFilePathProvider(documentMetadataPathProvider, "3DViews.json"));
			pending3DViewsRepository = new JsonDotNetRepository<DocumentMarkupsKey, List<Annotation3DView>>(new DocumentFilePathProvider(documentMetadataPathProvider, "Pending3DViews.json"));
			sequencesRepository = new JsonDotNetRepository<DocumentMarkupsKey, List<Sequence>>(new DocumentFilePathProvider(documentMetadataPathProvider, "Sequences.json"));
		}

		public void SetPendingSource(Func<int, IEnumerable<Markup>> pGetMarkupDeletions, Func<int, IEnumerable<Markup>> pGetMarkups)
		{
			getPendingMarkupDeletions = pGetMarkupDeletions;
			getPendingMarkups = pGetMarkups;
		}

		public void SaveAttendees(string userEmail, string publicSessionID, IEnumerable<SessionAttendee> sessionAttendees)
		{
			attendeesRepository.Update(SessionKey(userEmail, publicSessionID), sessionAttendees.ToList());
		}

		public IEnumerable<SessionAttendee> LoadAttendees(string userEmail, string publicSessionID)
		{
			// null when nothing has been cached yet
			return attendeesRepository.Retrieve(SessionKey(userEmail, publicSessionID));
		}

		public void SaveSessionChatHistory(string userEmail, string publicSessionID, IEnumerable<Chat> sessionHistory)
		{
			chatRepository.Update(SessionKey(userEmail, publicSessionID), sessionHistory.ToList());
		}

		public IEnumerable<Chat> LoadSessionChatHistory(string userEmail, string publicSessionID)
		{
			return chatRepository.Retrieve(SessionKey(userEmail, publicSessionID)) ?? new List<Chat>();
		}

		public void SaveDocuments(string userEmail, string publicSessionID, IEnumerable<FileProperty> sessionDocuments)
		{
			documentsRepository.Update(SessionKey(userEmail, publicSessionID), sessionDocuments.ToList());
		}

		public IEnumerable<FileProperty> LoadDocuments(string userEmail, string publicSessionID)
		{
			UserSessionKey key = SessionKey(userEmail, publicSessionID);
			var savedDocuments = documentsRepository.Retrieve(key) ?? new List<FileProperty>();
			var pendingDeletions = documentDeletionsRepository.Retrieve(key) ?? new List<int>();
			return savedDocuments.Where(a => !pendingDeletions.Contains(a.DocumentID)).ToList();
		}

		public void AddDocument(string publicSessionID, FileProperty document)
		{
			// the session's files are kept per host and session, not per user
			UserSessionKey key = SessionKey(null, publicSessionID);
			var savedDocuments = documentsRepository.Retrieve(key) ?? new List<FileProperty>();
			savedDocuments.RemoveAll(a => a.DocumentID == document.DocumentID);
			savedDocuments.Add(document);
			documentsRepository.Update(key, savedDocuments);
		}

		public void PendingDocumentIsNowUploaded(string userEmail, string publicSessionID, int cachedID, int newDocumentID)
		{
			var oldKey = DocumentKey(userEmail, publicSessionID, cachedID);
			var newKey = DocumentKey(userEmail, publicSessionID, newDocumentID);
			// markups, pending views and sequences move first; the old Doc folder goes last
			lock (markupsPathProvider)
			{
				var oldPath = markupsPathProvider.GetPath(oldKey);
				var newPath = markupsPathProvider.GetPath(newKey);
				if (Directory.Exists(oldPath) && !Directory.Exists(newPath))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(newPath));
					Directory.Move(oldPath, newPath);
				}
			}

			var pendingViews = pending3DViewsRepository.Retrieve(oldKey) ?? new List<Annotation3DView>();
			pending3DViewsRepository.Delete(oldKey);
			pending3DViewsRepository.Create(newKey, pendingViews);

			var sequences = sequencesRepository.Retrieve(oldKey) ?? new List<Sequence>();
			sequencesRepository.Delete(oldKey);
			sequencesRepository.Create(newKey, sequences);

			DeleteDocumentFolder(oldKey);
		}

		public void AddPendingDocumentDeletion(string userEmail, string publicSessionID, int documentID)
		{
			UserSessionKey key = SessionKey(userEmail, publicSessionID);
			var pendingDeletions = documentDeletionsRepository.Retrieve(key) ?? new List<int>();
			if (!pendingDeletions.Contains(documentID))
			{
				pendingDeletions.Add(documentID);
				documentDeletionsRepository.Update(key, pendingDeletions);
			}
			DeleteDocumentFolder(DocumentKey(userEmail, publicSessionID, documentID));
		}

		public void PendingDocumentDeletionIsNowDeleted(string userEmail, string publicSessionID, int documentID)
		{
			UserSessionKey key = SessionKey(userEmail, publicSessionID);
			var savedDocuments = documentsRepository.Retrieve(key);
			if (savedDocuments != null)
			{
				savedDocuments.RemoveAll(a => a.DocumentID == documentID);
				documentsRepository.Update(key, savedDocuments);
			}
			RemovePendingDocumentDeletion(key, documentID);
		}

		public void PendingDocumentDeletionFailed(string userEmail, string publicSessionID, int documentID)
		{
			// the document shows again; its markups come from the server on the next download
			RemovePendingDocumentDeletion(SessionKey(userEmail, publicSessionID), documentID);
		}

		public void SaveDocumentMarkups(string userEmail, string publicSessionID, int documentID, IEnumerable<Markup> markups)
		{
			var path = markupsPathProvider.GetPath(DocumentKey(userEmail, publicSessionID, documentID));
			lock (markupsPathProvider)
			{
				if (Directory.Exists(path))
				{
					foreach (var file in Directory.GetFiles(path, "*" + MarkupExtension))
					{
						File.Delete(file);
					}
				}
				foreach (Markup markup in markups)
				{
					WriteMarkup(path, markup);
				}
			}
		}

		public IEnumerable<Markup> LoadDocumentMarkups(string userEmail, string publicSessionID, int documentID)
		{
			var savedMarkups = ReadMarkups(markupsPathProvider.GetPath(DocumentKey(userEmail, publicSessionID, documentID))).Select(a =>
			{
				a.IsPendingUpload = false;
				return a;
			}).ToList();

			var pendingDeletions = getPendingMarkupDeletions != null ? getPendingMarkupDeletions(documentID).ToList() : new List<Markup>();
			var pendingMarkups = (getPendingMarkups != null ? getPendingMarkups(documentID) : Enumerable.Empty<Markup>()).Select(a =>
			{
				a.IsPendingUpload = true;
				return a;
			}).ToList();

			// a pending markup replaces the saved one with its ID; pending deletions hide both
			savedMarkups = savedMarkups.Where(a => pendingMarkups.All(b => b.MarkupID != a.MarkupID)).ToList();
			return savedMarkups.Union(pendingMarkups).Where(a => pendingDeletions.All(b => b.MarkupID != a.MarkupID)).ToList();
		}

		public void DeleteMarkup(string userEmail, string publicSessionID, int documentID, Markup markup, bool pDontUpload)
		{
			var path = markupsPathProvider.GetPath(DocumentKey(userEmail, publicSessionID, documentID));
			lock (markupsPathProvider)
			{
				File.Delete(Path.Combine(path, MarkupFileName(markup.UserID, markup.MarkupID)));
			}
		}

		public void PendingMarkupIsNowUploaded(string userEmail, string publicSessionID, int documentID, int oldMarkupID, Markup markup)
		{
			var path = markupsPathProvider.GetPath(DocumentKey(userEmail, publicSessionID, documentID));
			markup.IsPendingUpload = false;
			lock (markupsPathProvider)
			{
				File.Delete(Path.Combine(path, MarkupFileName(markup.UserID, oldMarkupID)));
				WriteMarkup(path, markup);
			}
		}

		public IEnumerable<PendingItemToken> LoadPendingItems(string userEmail, string publicSessionID)
		{
			lock (pendingItemsRepository)
			{
				return pendingItemsRepository.Retrieve(SessionKey(userEmail, publicSessionID)) ?? new List<PendingItemToken>();
			}
		}

		/// <summary>
		/// An item saved again (same ID) replaces its earlier token.
		/// </summary>
		public void AddPendingItem(string userEmail, string publicSessionID, PendingItemToken item)
		{
			UserSessionKey key = SessionKey(userEmail, publicSessionID);
			lock (pendingItemsRepository)
			{
				var items = pendingItemsRepository.Retrieve(key) ?? new List<PendingItemToken>();
				items.RemoveAll(a => a.ID == item.ID);
				items.Add(item);
				pendingItemsRepository.Update(key, items);
			}
		}

		public void RemovePendingItem(string userEmail, string publicSessionID, PendingItemToken item)
		{
			UserSessionKey key = SessionKey(userEmail, publicSessionID);
			lock (pendingItemsRepository)
			{
				var items = pendingItemsRepository.Retrieve(key);
				if (items != null && items.RemoveAll(a => a.ID == item.ID) > 0)
				{
					pendingItemsRepository.Update(key, items);
				}
			}
		}

		public int GetNextPendingID(string userEmail, string publicSessionID)
		{
			lock (pendingCounterPathProvider)
			{
				var path = pendingCounterPathProvider.GetPath(SessionKey(userEmail, publicSessionID));
				int value = File.Exists(path) ? int.Parse(File.ReadAllText(path)) - 1 : -2;
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, value.ToString());
				return value;
			}
		}

		public Dictionary<int, int> LoadPendingIDMap(string userEmail, string publicSessionID)
		{
			return pendingIDMapRepository.Retrieve(SessionKey(userEmail, publicSessionID)) ?? new Dictionary<int, int>();
		}

		public void SavePendingIDMap(string userEmail, string publicSessionID, Dictionary<int, int> data)
		{
			pendingIDMapRepository.Update(SessionKey(userEmail, publicSessionID), data);
		}

		public void AddPendingIDEntry(string userEmail, string publicSessionID, Tuple<int, int> data)
		{
			pendingIDMapRepository.Add(SessionKey(userEmail, publicSessionID), data);
		}

		public void SavePrivileges(string userEmail, string publicSessionID, string serializedPrivileges)
		{
			privilegesRepository.Update(SessionKey(userEmail, publicSessionID), serializedPrivileges);
		}

		public string LoadPrivileges(string userEmail, string publicSessionID)
		{
			return privilegesRepository.Retrieve(SessionKey(userEmail, publicSessionID));
		}

		public void SaveV1Permissions(string publicSessionID, string userEmail, int value)
		{
			v1PermissionsRepository.Update(SessionKey(userEmail, publicSessionID), new V1Permissions { value = value });
		}

		public int? LoadV1Permissions(string publicSessionID, string userEmail)
		{
			V1Permissions saved = v1PermissionsRepository.Retrieve(SessionKey(userEmail, publicSessionID));
			return saved != null ? (int?)saved.value : null;
		}

		public List<Annotation3DView> LoadDocument3DViews(string userEmail, string publicSessionID, int documentID)
		{
			var key = DocumentKey(userEmail, publicSessionID, documentID);
			var savedViews = document3DViewsRepository.Retrieve(key) ?? new List<Annotation3DView>();
			var pendingViews = pending3DViewsRepository.Retrieve(key) ?? new List<Annotation3DView>();
			return savedViews.Union(pendingViews).ToList();
		}

		public void SaveDocument3DViews(string userEmail, string publicSessionID, int documentID, List<Annotation3DView> annotation3DViews)
		{
			document3DViewsRepository.Update(DocumentKey(userEmail, publicSessionID, documentID), annotation3DViews);
		}

		public void AddPendingDocument3DView(string userEmail, string publicSessionID, int documentID, Annotation3DView newView)
		{
			var key = DocumentKey(userEmail, publicSessionID, documentID);
			var pendingViews = pending3DViewsRepository.Retrieve(key) ?? new List<Annotation3DView>();
			pendingViews.RemoveAll(a => a.ID == newView.ID);
			pendingViews.Add(newView);
			pending3DViewsRepository.Update(key, pendingViews);
		}

		public void PendingDocument3DViewIsNowUploaded(string userEmail, string publicSessionID, int documentID, int oldID)
		{
			var key = DocumentKey(userEmail, publicSessionID, documentID);
			var pendingViews = pending3DViewsRepository.Retrieve(key) ?? new List<Annotation3DView>();
			if (pendingViews.RemoveAll(a => a.ID == oldID) > 0)
			{
				pending3DViewsRepository.Update(key, pendingViews);
			}
		}

		public void SaveDocumentSequences(string userEmail, string publicSessionID, int documentID, List<Sequence> sequences)
		{
			sequencesRepository.Update(DocumentKey(userEmail, publicSessionID, documentID), sequences);
		}

		public List<Sequence> LoadDocumentSequences(string userEmail, string publicSessionID, int documentID)
		{
			return (sequencesRepository.Retrieve(DocumentKey(userEmail, publicSessionID, documentID)) ?? new List<Sequence>()).ToList();
		}

		public void AddPendingDocumentSequence(string userEmail, string publicSessionID, int documentID, Sequence sequence)
		{
			// pending sequences go straight into the document's sequence file
			var key = DocumentKey(userEmail, publicSessionID, documentID);
			var sequences = sequencesRepository.Retrieve(key) ?? new List<Sequence>();
			sequences.RemoveAll(a => a.SequenceID == sequence.SequenceID);
			sequences.Add(sequence);
			sequencesRepository.Update(key, sequences);
		}

		public void PendingDocumentSequenceIsNowUploaded(string userEmail, string publicSessionID, int documentID, int pendingSequenceID, int newSequenceID)
		{
			var key = DocumentKey(userEmail, publicSessionID, documentID);
			var sequences = sequencesRepository.Retrieve(key) ?? new List<Sequence>();
			Sequence sequence = sequences.FirstOrDefault(a => a.SequenceID == pendingSequenceID);
			if (sequence == null)
			{
				return;
			}
			sequence.SequenceID = newSequenceID;
			sequencesRepository.Update(key, sequences);
		}

		/// <summary>
		/// Copies the session's document (.btf) and markup (.btm) files from the older folder
		/// &lt;SessionCacheRoot&gt;/&lt;session&gt; when the host's folder for the session does not
		/// exist yet. A file that cannot be copied is left behind; the migration never stops the
		/// session.
		/// </summary>
		public void MigrateCacheIfNecessary(string publicSessionID)
		{
			var key = SessionKey(null, publicSessionID);
			var path = sessionDirectoryPathProvider.GetPath(key);
			var legacyPath = Path.Combine(SessionCacheRoot, publicSessionID);
			if (Directory.Exists(path) || !Directory.Exists(legacyPath))
			{
				return;
			}
			try
			{
				var markupPath = Path.Combine(path, "Markups");
				Directory.CreateDirectory(markupPath);
				foreach (var file in Directory.EnumerateFiles(legacyPath).ToList())
				{
					try
					{
						var filename = Path.GetFileName(file);
						if (Path.GetExtension(file) == ".btf")
							File.Copy(file, Path.Combine(path, filename));
						else if (Path.GetExtension(file) == ".btm")
							File.Copy(file, Path.Combine(markupPath, filename));
					}
					catch (IOException)
					{
					}
					catch (UnauthorizedAccessException)
					{
					}
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		private void RemovePendingDocumentDeletion(UserSessionKey key, int documentID)
		{
			var pendingDeletions = documentDeletionsRepository.Retrieve(key);
			if (pendingDeletions != null && pendingDeletions.Remove(documentID))
			{
				documentDeletionsRepository.Update(key, pendingDeletions);
			}
		}

		private void DeleteDocumentFolder(DocumentMarkupsKey key)
		{
			var path = documentMetadataPathProvider.GetPath(key);
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}
		}

		/// <summary>
		/// &lt;userID&gt;.&lt;markupID&gt;.bmm: a markup renumbered from its pending ID gets a new
		/// file.
		/// </summary>
		private static string MarkupFileName(int userID, int markupID)
		{
			return userID.ToString() + '.' + markupID + MarkupExtension;
		}

		private static void WriteMarkup(string path, Markup markup)
		{
			Directory.CreateDirectory(path);
			File.WriteAllText(Path.Combine(path, MarkupFileName(markup.UserID, markup.MarkupID)), JsonConvert.SerializeObject(markup));
		}

		private List<Markup> ReadMarkups(string path)
		{
			var markups = new List<Markup>();
			lock (markupsPathProvider)
			{
				if (!Directory.Exists(path))
				{
					return markups;
				}
				foreach (var file in Directory.GetFiles(path, "*" + MarkupExtension))
				{
					markups.Add(JsonConvert.DeserializeObject<Markup>(File.ReadAllText(file)));
				}
			}
			return markups;
		}

		private static UserSessionKey SessionKey(string userEmail, string publicSessionID)
		{
			return new UserSessionKey { publicSessionID = publicSessionID, userEmail = userEmail };
		}

		private static DocumentMarkupsKey DocumentKey(string userEmail, string publicSessionID, int documentID)
		{
			return new DocumentMarkupsKey { documentID = documentID, publicSessionID = publicSessionID, userEmail = userEmail };
		}

		/// <summary>
		/// The XML form of a sequence's data (Sequence.Data), read when local and server
		/// sequences are merged.
		/// </summary>
		[XmlRoot("Sequences")]
		public class InnerSequences
		{
			[XmlElement("Sequence")]
			public List<InnerSequence> sequence;
		}

		[XmlRoot("Sequence")]
		public class InnerSequence
		{
			public string Style;
			public string ID;
			public string InstanceID;
			public string Prefix;
		}

		public struct UserSessionKey
		{
			public string publicSessionID;
			public string userEmail;
		}

		public struct DocumentMarkupsKey
		{
			public int documentID;
			public string publicSessionID;
			public string userEmail;
		}

		private class V1Permissions
		{
			public int value;
		}

		/// <summary>
		/// &lt;SessionCacheRoot&gt;/&lt;host&gt;/&lt;session&gt;
		/// </summary>
		private class SessionDirectoryPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public SessionDirectoryPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID);
			}
		}

		/// <summary>
		/// A file or folder in the session's folder.
		/// </summary>
		private class SessionFilePathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IPathProvider<UserSessionKey> sessionPathProvider;
			private readonly string name;

			public SessionFilePathProvider(IPathProvider<UserSessionKey> provider, string pName)
			{
				this.sessionPathProvider = provider;
				this.name = pName;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(this.sessionPathProvider.GetPath(key), this.name);
			}
		}

		/// <summary>
		/// The document's folder Doc.&lt;documentID&gt; in the session's folder.
		/// </summary>
		private class DocumentMetadataPathProvider : IPathProvider<DocumentMarkupsKey>
		{
			private readonly IPathProvider<UserSessionKey> sessionPathProvider;

			public DocumentMetadataPathProvider(IPathProvider<UserSessionKey> provider)
			{
				this.sessionPathProvider = provider;
			}

			public string GetPath(DocumentMarkupsKey key)
			{
				var sessionKey = new UserSessionKey { publicSessionID = key.publicSessionID, userEmail = key.userEmail };
				return Path.Combine(this.sessionPathProvider.GetPath(sessionKey), "Doc." + key.documentID);
			}
		}

		/// <summary>
		/// A file or folder in the document's folder.
		/// </summary>
		private class DocumentFilePathProvider : IPathProvider<DocumentMarkupsKey>
		{
			private readonly IPathProvider<DocumentMarkupsKey> documentPathProvider;
			private readonly string name;

			public DocumentFilePathProvider(IPathProvider<DocumentMarkupsKey> provider, string pName)
			{
				this.documentPathProvider = provider;
				this.name = pName;
			}

			public string GetPath(DocumentMarkupsKey key)
			{
				return Path.Combine(this.documentPathProvider.GetPath(key), this.name);
			}
		}

		private const string MarkupExtension = ".bmm";

		private Func<int, IEnumerable<Markup>> getPendingMarkupDeletions;
		private Func<int, IEnumerable<Markup>> getPendingMarkups;

		private readonly SessionDirectoryPathProvider sessionDirectoryPathProvider;
		private readonly DocumentMetadataPathProvider documentMetadataPathProvider;
		/// <summary>
		/// The document's Markups folder, one file a markup; also the lock of those files.
		/// </summary>
		private readonly DocumentFilePathProvider markupsPathProvider;
		/// <summary>
		/// Also the lock of the pending ID counter file.
		/// </summary>
		private readonly SessionFilePathProvider pendingCounterPathProvider;
		private readonly IRepository<UserSessionKey, List<SessionAttendee>> attendeesRepository;
		private readonly IRepository<UserSessionKey, List<FileProperty>> documentsRepository;
		private readonly IRepository<UserSessionKey, List<int>> documentDeletionsRepository;
		private readonly IRepository<UserSessionKey, List<Chat>> chatRepository;
		private readonly IntIntRepository<UserSessionKey> pendingIDMapRepository;
		private readonly IRepository<UserSessionKey, string> privilegesRepository;
		private readonly IRepository<UserSessionKey, V1Permissions> v1PermissionsRepository;
		/// <summary>
		/// Also the lock of the pending items file.
		/// </summary>
		private readonly IRepository<UserSessionKey, List<PendingItemToken>> pendingItemsRepository;
		private readonly IRepository<DocumentMarkupsKey, List<Annotation3DView>> document3DViewsRepository;
		private readonly IRepository<DocumentMarkupsKey, List<Annotation3DView>> pending3DViewsRepository;
		private readonly IRepository<DocumentMarkupsKey, List<Sequence>> sequencesRepository;
	}
}
