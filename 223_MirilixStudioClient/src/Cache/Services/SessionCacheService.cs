/*
 * Keeps a disk cache of a session's attendees, documents, chat, permissions, pending upload items,
 * and each document's markups, 3D views and sequences, grouped under SessionCacheRoot, then the
 * host's display name, then the public session ID. The constructor pairs each kind of data with a
 * repository and a path provider, and the public methods build a key from the email, session and
 * document IDs and pass it to the matching repository. Pending work is mixed in as data is read: a
 * caller must first supply the pending markup and pending document-deletion sources through
 * SetPendingSource, or LoadDocuments and LoadDocumentMarkups fail when they call them. When an
 * item is confirmed by the server, the "IsNowUploaded" and "IsNowDeleted" methods move or drop its
 * cached state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Remote;

using System.IO;
using System.Xml.Serialization;
using Mirilix.Core.Utilities;
using DradeZa;
using Mirilix.Studio.Data.ResponseObjects;

using Mirilix.Studio.Client.Services;

namespace Mirilix.Studio.Client.Cache.Services
{
	using Chat = Mirilix.Studio.Data.ResponseObjects.Chat;
	using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
	using Sequence = Mirilix.Studio.Data.ResponseObjects.Sequence;

	/// <summary>
	/// Only two pieces of state are guarded by locks: the pending counter file in GetNextPendingID
	/// and the in-memory pendingDocumentDeletions list. Repository calls are not locked here.
	/// </summary>
	public class SessionCacheService : ISessionCacheService
	{
		/// <summary>
		/// Every path provider below reads this property each time it builds a path, so a change to
		/// StudioRemoteMarkup.SessionCacheRoot takes effect on the next call.
		/// </summary>
		public static string SessionCacheRoot
		{
			get { return StudioRemoteMarkup.SessionCacheRoot; }
		}

		/// <summary>
		/// Sets up the folder layout used by all the other members. For host "h" and session "s",
		/// per-session files such as Attendees.json go under Root/h/s, and per-document data goes
		/// under Root/h/s/Doc.&lt;documentID&gt;. The providers built on that document folder are
		/// for markups (a Markups folder), 3D views and sequences. The session-keyed providers use
		/// only publicSessionID, so the cache files for a session on a host are shared by every
		/// email.
		/// </summary>
		public SessionCacheService(IHostnameProvider hostnameProvider)
		{
			attendeesRepository = new JsonDotNetRepository<UserSessionKey, List<SessionAttendee>>(new AttendeesPathProvider(hostnameProvider));
			documentsRepository = new JsonDotNetRepository<UserSessionKey, List<FileProperty>>(new DocumentsPathProvider(hostnameProvider));
			chatRepository = new JsonDotNetRepository<UserSessionKey, List<Chat>>(new ChatPathProvider(hostnameProvider));
			pendingIDMapRepository = new IntIntRepository<UserSessionKey>(new PendingMapPathProvider(hostnameProvider));
			pendingCounterPathProvider = new PendingCounterPathProvider(hostnameProvider);
			documentMetadataPathProvider = new DocumentMetadataPathProvider(hostnameProvider);
			// Holds one file per markup in Doc.<id>/Markups, named by MarkupFilenameProvider. The
			// lambda gives the repository the MarkupKey of a markup it is given, so files written
			// from whole markups and those looked up by key resolve to the same name.
			markupsRepository = new FileRepositoryRepository<DocumentMarkupsKey, MarkupKey, Markup>(new DocumentMarkupsPathProvider(documentMetadataPathProvider), new MarkupFilenameProvider(), a => new MarkupKey { markupID = a.MarkupID, userID = a.UserID }, ".bmm");
			// Holds pending items as one ".spf" file each, named from the item's Guid, inside the
			// session's "Pending" folder.
			pendingItemsRepository = new FileRepositoryRepository<UserSessionKey, PendingItemKey, PendingItemToken>(new PendingPathProvider(hostnameProvider), new PendingItemPathProvider(), a => new PendingItemKey { ID = a.ID }, ".spf");
			privilegesRepository = new JsonDotNetRepository<UserSessionKey, string>(new SessionPermissionPathProvider(hostnameProvider));
			v1PermissionsRepository = new JsonDotNetRepository<UserSessionKey, intAsClass>(new SessionV1PermissionPathProvider(hostnameProvider));
			document3DViewsRepository = new JsonDotNetRepository<DocumentMarkupsKey, List<Annotation3DView>>(new Document3DViewsPathProvider(documentMetadataPathProvider));
			pending3DViewsRepository = new JsonDotNetRepository<DocumentMarkupsKey, List<Annotation3DView>>(new DocumentPending3DViewsPathProvider(documentMetadataPathProvider));
			sequencesRepository = new JsonDotNetRepository<DocumentMarkupsKey, List<Sequence>>(new DocumentSequencesPathProvider(documentMetadataPathProvider));
			sessionDirectoryPathProvider = new SessionDirectoryPathProvider(hostnameProvider);
		}

		/// <summary>
		/// Sets only the pending markup source. Any overload of SetPendingSource called later
		/// replaces what this one stored.
		/// </summary>
		public void SetPendingSource(Func<int, SessionPendingUploader.PendingMarkupState> pGetMarkupsFunc)
		{
			getPendingMarkups = pGetMarkupsFunc;
		}

		/// <summary>
		/// Sets only the pending document-deletion source that LoadDocuments uses to hide
		/// documents.
		/// </summary>
		public void SetPendingSource(Func<List<int>> pGetDocumentsFunc)
		{
			getPendingDocumentDeletions = pGetDocumentsFunc;
		}

		public IEnumerable<Chat> LoadSessionChatHistory(string userEmail, string publicSessionID)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = publicSessionID, userEmail = userEmail };
			// A missing chat file yields an empty list rather than null, so callers can enumerate
			// the result directly.
			return chatRepository.Retrieve(key) ?? new List<Chat>();
		}

		public void SaveSessionChatHistory(string userEmail, string publicSessionID, IEnumerable<Chat> sessionHistory)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = publicSessionID, userEmail = userEmail };
			chatRepository.Update(key, sessionHistory.ToList());
		}

		public void SaveAttendees(string userEmail, string publicSessionID, IEnumerable<SessionAttendee> sessionAttendees)
		{
			// The cast requires the caller to pass a List<SessionAttendee>. Any other IEnumerable
			// throws InvalidCastException rather than being copied.
			attendeesRepository.Update(new UserSessionKey { userEmail = userEmail, publicSessionID = publicSessionID }, (List<SessionAttendee>)sessionAttendees);
		}

		public void SaveDocuments(string userEmail, string publicSessionID, IEnumerable<FileProperty> xml)
		{
			// As in SaveAttendees, the argument must already be a List<FileProperty>, or the cast
			// throws.
			documentsRepository.Update(new UserSessionKey { publicSessionID = publicSessionID, userEmail = userEmail }, (List<FileProperty>)xml);
		}

		public void SaveDocumentMarkups(string userEmail, string sessionID, int documentID, IEnumerable<Markup> markups)
		{
			markupsRepository.Update(new DocumentMarkupsKey { documentID = documentID, publicSessionID = sessionID, userEmail = userEmail }, markups);
		}

		/// <summary>
		/// This is an explicit interface implementation, so it can be called only through an
		/// ISessionCacheService reference. The repository's result is returned without a null
		/// fallback.
		/// </summary>
		IEnumerable<PendingItemToken> ISessionCacheService.LoadPendingItems(string userEmail, string sessionID)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = sessionID, userEmail = userEmail };
			return pendingItemsRepository.Retrieve(key);
		}

		public void AddPendingItem(string userEmail, string sessionID, PendingItemToken item)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = sessionID, userEmail = userEmail};
			// The file name comes from item.ID, so adding two items with the same Guid targets the
			// same file.
			pendingItemsRepository.Add(key, new PendingItemKey { ID = item.ID }, item);
		}

		public void RemovePendingItem(string userEmail, string sessionID, PendingItemToken item)
		{
			UserSessionKey key = new UserSessionKey {publicSessionID = sessionID, userEmail = userEmail };
			pendingItemsRepository.Remove(key, new PendingItemKey { ID = item.ID });
		}

		/// <summary>
		/// Hands out decreasing negative IDs that persist across runs in the session's
		/// PendingCounter file. When the file is absent, the first call writes and returns -2.
		/// Later calls read the stored value, subtract one, store it again and return it, giving
		/// -3, then -4, and so on.
		/// </summary>
		public int GetNextPendingID(string userEmail, string sessionID)
		{
			// The lock covers only callers sharing this service instance. It keeps the read,
			// decrement and write steps from interleaving, which could otherwise hand out the same
			// ID twice.
			lock (pendingCounterPathProvider)
			{
				var path = pendingCounterPathProvider.GetPath(new UserSessionKey { publicSessionID = sessionID, userEmail = userEmail });
				if (!File.Exists(path))
				{
					// File.WriteAllText throws DirectoryNotFoundException if the session folder
					// does not exist yet.
					File.WriteAllText(path, "-2");
					return -2;
				}
				// The file must hold a plain integer, or int.Parse throws FormatException.
				var value = int.Parse(File.ReadAllText(path));
				value--;
				File.WriteAllText(path, value.ToString());
				return value;
			}
		}

		public Dictionary<int, int> LoadPendingIDMap(string userEmail, string sessionID)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = sessionID, userEmail = userEmail };
			// A missing map yields an empty dictionary, so callers can add to it and pass it back
			// to SavePendingIDMap.
			return pendingIDMapRepository.Retrieve(key) ?? new Dictionary<int, int>();
		}

		public void SavePendingIDMap(string userEmail, string sessionID, Dictionary<int, int> data)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = sessionID, userEmail = userEmail };
			pendingIDMapRepository.Update(key, data);
		}

		public void AddPendingIDEntry(string userEmail, string sessionID, Tuple<int, int> data)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = sessionID, userEmail = userEmail };
			pendingIDMapRepository.Add(key, data);
		}

		public void SavePrivileges(string userEmail, string sessionID, string serializedPrivileges)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = sessionID, userEmail = userEmail };
			privilegesRepository.Update(key, serializedPrivileges);
		}

		public string LoadPrivileges(string email, string sessionID)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = sessionID, userEmail = email };
			// The stored string is returned as the repository gives it back, with no default
			// applied.
			return privilegesRepository.Retrieve(key);
		}

		/// <summary>
		/// Merges the confirmed views with those still waiting to upload. Saved views come first
		/// and pending ones after. Union drops any pending view that Annotation3DView's equality
		/// treats as equal to one already listed.
		/// </summary>
		public List<Annotation3DView> LoadDocument3DViews(string email, string sessionID, int documentID)
		{
			DocumentMarkupsKey key = new DocumentMarkupsKey { documentID = documentID, publicSessionID = sessionID, userEmail = email };
			var savedViews = document3DViewsRepository.Retrieve(key) ?? new List<Annotation3DView>();
			var pendingViews = pending3DViewsRepository.Retrieve(key) ?? new List<Annotation3DView>();
			return savedViews.Union(pendingViews).ToList();
		}

		public void SaveDocument3DViews(string email, string sessionID, int documentID, List<Annotation3DView> annotation3DViews)
		{
			DocumentMarkupsKey key = new DocumentMarkupsKey { documentID = documentID, publicSessionID = sessionID, userEmail = email };
			document3DViewsRepository.Update(key, annotation3DViews);
		}

		public void AddPendingDocument3DView(string email, string sessionID, int documentID, Annotation3DView newView)
		{
			var key = new DocumentMarkupsKey { documentID = documentID, publicSessionID = sessionID, userEmail = email };
			var pendingViews = pending3DViewsRepository.Retrieve(key) ?? new List<Annotation3DView>();
			// Removing any entry with the same ID first means that re-adding an edited view
			// replaces it, instead of leaving two entries.
			pendingViews.RemoveAll(a => a.ID == newView.ID);
			pendingViews.Add(newView);
			pending3DViewsRepository.Update(key, pendingViews);
		}

		/// <summary>
		/// Drops every pending view whose ID is oldID. The file is rewritten only when something
		/// was removed, so an unknown ID leaves the disk untouched.
		/// </summary>
		public void PendingDocument3DViewIsNowUploaded(string email, string sessionID, int documentID, int oldID)
		{
			var key = new DocumentMarkupsKey { documentID = documentID, publicSessionID = sessionID, userEmail = email };
			var pendingViews = pending3DViewsRepository.Retrieve(key) ?? new List<Annotation3DView>();
			int count = pendingViews.RemoveAll(a => a.ID == oldID);
			if (count > 0)
				pending3DViewsRepository.Update(key, pendingViews);
		}

		public void SaveDocumentSequences(string email, string sessionID, int documentID, List<Sequence> sequences)
		{
			DocumentMarkupsKey key = new DocumentMarkupsKey { documentID = documentID, publicSessionID = sessionID, userEmail = email };
			sequencesRepository.Update(key, sequences);
		}

		public List<Sequence> LoadDocumentSequences(string email, string sessionID, int documentID)
		{
			DocumentMarkupsKey key = new DocumentMarkupsKey { documentID = documentID, publicSessionID = sessionID, userEmail = email };
			var savedSequences = sequencesRepository.Retrieve(key) ?? new List<Sequence>();
			// ToList returns a new list, so changes the caller makes to it do not touch the
			// instance the repository returned.
			return savedSequences.ToList();
		}

		/// <summary>
		/// Writes to the same Sequences.json that SaveDocumentSequences and LoadDocumentSequences
		/// use. Any sequence with the same SequenceID is replaced, and the new one is appended at
		/// the end.
		/// </summary>
		public void AddPendingDocumentSequence(string email, string sessionID, int documentID, Sequence sequence)
		{
			var key = new DocumentMarkupsKey { documentID = documentID, publicSessionID = sessionID, userEmail = email };
			var pendingSequences = sequencesRepository.Retrieve(key) ?? new List<Sequence>();
			pendingSequences.RemoveAll(a => a.SequenceID == sequence.SequenceID);
			pendingSequences.Add(sequence);
			sequencesRepository.Update(key, pendingSequences);
		}

		/// <summary>
		/// Gives the stored sequence oldSequenceID its new server ID in place and moves it to the
		/// end of the list. If no sequence has oldSequenceID, a message goes to the console and the
		/// file is left as it was.
		/// </summary>
		public void PendingDocumentSequenceIsNowUploaded(string email, string sessionID, int documentID, int oldSequenceID, int newSequenceID)
		{
			var key = new DocumentMarkupsKey { documentID = documentID, publicSessionID = sessionID, userEmail = email };
			var pendingSequences = sequencesRepository.Retrieve(key) ?? new List<Sequence>();
			var sequenceToMove = pendingSequences.FirstOrDefault(a => a.SequenceID == oldSequenceID);
			if (sequenceToMove == null)
			{
				System.Console.WriteLine("Couldn't find sequence with old id " + oldSequenceID + " on document with id " + documentID + " to move to id " + newSequenceID);
				return;
			}
			pendingSequences.Remove(sequenceToMove);
			sequenceToMove.SequenceID = newSequenceID;
			pendingSequences.Add(sequenceToMove);
			sequencesRepository.Update(key, pendingSequences);
		}

		public void SaveV1Permissions(string pSessionID, string pUserEmail, int value)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = pSessionID, userEmail = pUserEmail };
			// The int is wrapped in intAsClass before saving, so LoadV1Permissions can tell a
			// missing record apart from a stored value.
			v1PermissionsRepository.Update(key, new intAsClass { value = value });
		}

		public int? LoadV1Permissions(string pSessionId, string pUserEmail)
		{
			UserSessionKey key = new UserSessionKey { publicSessionID = pSessionId, userEmail = pUserEmail };
			intAsClass value = v1PermissionsRepository.Retrieve(key);
			// When no record exists, this returns null, which stays distinct from a stored 0.
			return value != null ? (int?) value.value : null;
		}

		/// <summary>
		/// Migrates the cache from the old working folder to the host-specific cache if the host-specific cache folder
		/// does not exist and the legacy cache folder does.
		/// </summary>
		public void MigrateCacheIfNecessary(string pSessionID)
		{
			// migration should not prevent continuation
			var key = new UserSessionKey() { publicSessionID = pSessionID };
			// The host-specific folder for the session. The key has no email because
			// SessionDirectoryPathProvider uses only publicSessionID.
			var path = sessionDirectoryPathProvider.GetPath(key);
			var markupPath = Path.Combine(path, "Markups");

			// The legacy folder sits directly under SessionCacheRoot, without the hostname level.
			var legacyPath = sessionDirectoryPathProvider.GetLegacyPath(key);
			// Migration runs only once per session folder: as soon as the host-specific folder
			// exists, later calls do nothing.
			if (!Directory.Exists(path) && Directory.Exists(legacyPath))
			{
				try
				{
					if(!Directory.Exists(path))
						Directory.CreateDirectory(path);
					if(!Directory.Exists(markupPath))
						Directory.CreateDirectory(markupPath);

					// copy the cached files from the legacy folder
					var files = Directory.EnumerateFiles(legacyPath);
					// Only ".btf" files go to the session folder and only ".btm" files go to its
					// Markups subfolder. Files with other extensions stay in the legacy folder
					// only.
					foreach (var file in files.ToList())
					{
						try
						{
							// File.Copy is called without overwrite, so a target that already
							// exists throws and that one file is skipped by the catch below.
							var filename = Path.GetFileName(file);
							if (filename != null && Path.GetExtension(file) == ".btf")
								File.Copy(file, Path.Combine(path, filename));
							else if (filename != null && Path.GetExtension(file) == ".btm")
								File.Copy(file, Path.Combine(markupPath, filename));
						}
						catch
						{
							// failure to copy a file is ignored
						}
					}
				}
				catch
				{
					// failure to migrate is ignored
				}
			}
		}

		public IEnumerable<SessionAttendee> LoadAttendees(string userEmail, string publicSessionID)
		{
			UserSessionKey key = new UserSessionKey { userEmail = userEmail, publicSessionID = publicSessionID };
			// Unlike the chat and document loaders, this passes on whatever the repository
			// returns, with no empty-list fallback.
			return attendeesRepository.Retrieve(key);
		}

		public IEnumerable<FileProperty> LoadDocuments(string userEmail, string publicSessionID)
		{
			// The default hides documents that have a pending deletion.
			return LoadDocuments(userEmail, publicSessionID, true);
		}

		public IEnumerable<FileProperty> LoadDocuments(string userEmail, string publicSessionID, bool hidePendingDeleted)
		{
			UserSessionKey key = new UserSessionKey { userEmail = userEmail, publicSessionID = publicSessionID };
			// A missing documents file yields an empty list, so the filtering below always has
			// something to enumerate.
			var savedDocuments = documentsRepository.Retrieve(key) ?? new List<FileProperty>();

			// getPendingDocumentDeletions must be supplied through SetPendingSource before this
			// runs. When hidePendingDeleted is set, documents awaiting deletion are filtered out.
			if (!hidePendingDeleted)
				return savedDocuments;
			// A snapshot of the pending IDs is taken once. The Where below is lazy and checks each
			// document against that snapshot whenever the result is enumerated. For example, with
			// saved IDs 5, 6 and 7 and pending deletions [6], enumeration yields 5 and 7.
			var pendingDeletions = getPendingDocumentDeletions.Invoke();
			return savedDocuments.Where(a => pendingDeletions.All(b => a.DocumentID != b));
		}

		public Markup GetMarkup(string userEmail, string publicSessionID, int documentID, int userID, int markupID)
		{
			// Looks up a single markup file, "<userID>.<markupID>.bmm", in the document's Markups
			// folder.
			return markupsRepository.Retrieve(new DocumentMarkupsKey { documentID = documentID, publicSessionID = publicSessionID, userEmail = userEmail }, new MarkupKey { markupID = markupID, userID = userID });
		}

		/// <summary>
		/// Builds the markup set a viewer should see, and sets IsPendingUpload on the objects it
		/// returns. For example, with saved IDs 1, 2 and 3, pending markups 2 and 4, and a pending
		/// deletion of 3, the saved list drops 2 (the pending copy wins), giving 1 and 3. The union
		/// gives 1, 3, 2 and 4, and removing the deletion leaves 1, 2 and 4. Matching is by
		/// MarkupID only, whatever the markup's UserID.
		/// </summary>
		public IEnumerable<Markup> LoadDocumentMarkups(string userEmail, string publicSessionID, int documentID)
		{
			var savedMarkups = markupsRepository.Retrieve(new DocumentMarkupsKey { userEmail = userEmail, documentID = documentID, publicSessionID = publicSessionID }).Select(a =>
				                                                                                                        {
					                                                                                                        a.IsPendingUpload = false;
					                                                                                                        return a;
				                                                                                                        }).ToList();

			// Calls the function set by SetPendingSource. If none was set, this throws
			// NullReferenceException.
			var pending = GetPendingMarkupState(userEmail, publicSessionID, documentID);
			var pendingDeletions = pending.Deletions.ToList();
			var pendingMarkups = pending.Markups.Select(a =>
			                                            {
															a.IsPendingUpload = true;
				                                            return a;
			                                            }).ToList();

			// Saved markups that also exist as pending ones are removed, so each MarkupID appears
			// once, as its pending copy.
			savedMarkups = savedMarkups.Where(a => pendingMarkups.All(b => b.MarkupID != a.MarkupID)).ToList();
			var finalSet = savedMarkups.Union(pendingMarkups).Where(a => pendingDeletions.All(b => b.MarkupID != a.MarkupID)).ToList();

			return finalSet;
		}

		public void AddMarkup(string userEmail, string publicSessionID, int documentID, Markup markup)
		{
			var key = new DocumentMarkupsKey { userEmail = userEmail, documentID = documentID, publicSessionID = publicSessionID };
			// The file name comes from the markup's UserID and MarkupID, so changing either one
			// targets a different file.
			var filenameKey = new MarkupKey { markupID = markup.MarkupID, userID = markup.UserID };
			markupsRepository.Add(key, filenameKey, markup);
		}

		public void UpdateMarkup(string userEmail, string publicSessionID, int documentID, Markup markup)
		{
			// Adding and updating go through the same call and the same MarkupKey, so both write
			// to the file named from UserID and MarkupID.
			AddMarkup(userEmail, publicSessionID, documentID, markup);
		}

		public void DeleteMarkup(string userEmail, string publicSessionID, int documentID, Markup markup)
		{
			var key = new DocumentMarkupsKey { userEmail = userEmail, documentID = documentID, publicSessionID = publicSessionID };
			var filenameKey = new MarkupKey { markupID = markup.MarkupID, userID = markup.UserID };
			markupsRepository.Remove(key, filenameKey);
		}
		
		/// <summary>
		/// Re-files a markup under its server ID. The file under oldMarkupID is removed first, then
		/// the markup is added again under markup.MarkupID. This requires markup.MarkupID to
		/// already hold the new ID. Both keys use markup.UserID.
		/// </summary>
		public void PendingMarkupIsNowUploaded(string userEmail, string sessionID, int docID, int oldMarkupID, Markup markup)
		{
			var docKey = new DocumentMarkupsKey { userEmail = userEmail, documentID = docID, publicSessionID = sessionID };
			var oldKey = new MarkupKey { markupID = oldMarkupID, userID = markup.UserID };
			var newKey = new MarkupKey { markupID = markup.MarkupID, userID = markup.UserID};
			markupsRepository.Remove(docKey, oldKey);
			markup.IsPendingUpload = false;
			markupsRepository.Add(docKey, newKey, markup);
		}

		/// <summary>
		/// Hides the document at once: its ID enters the list that LoadDocuments filters on, and
		/// its whole Doc.&lt;id&gt; folder (markups, 3D views, sequences) is deleted from disk. The
		/// entry in Documents.json stays until PendingDocumentDeletionIsNowDeleted runs.
		/// </summary>
		public void AddPendingDocumentDeletion(string userEmail, string publicSessionID, int docID)
		{
			// List.Remove takes out one occurrence at a time, so adding the same ID twice needs
			// two removals before the document shows again.
			lock (pendingDocumentDeletions)
				pendingDocumentDeletions.Add(docID);
			var key = new DocumentMarkupsKey { documentID = docID, publicSessionID = publicSessionID, userEmail = userEmail };
			var path = documentMetadataPathProvider.GetPath(key);
			if (Directory.Exists(path))
			{
				Directory.Delete(documentMetadataPathProvider.GetPath(key), true);
			}
		}

		/// <summary>
		/// Called once the server confirms the deletion. This clears the ID from the hidden list
		/// and removes every entry with that DocumentID from the cached documents file. If no
		/// documents file exists, nothing is written.
		/// </summary>
		public void PendingDocumentDeletionIsNowDeleted(string email, string sessionID, int docID)
		{
			lock (pendingDocumentDeletions)
				pendingDocumentDeletions.Remove(docID);
			UserSessionKey key = new UserSessionKey { publicSessionID = sessionID, userEmail = email };
			var savedDocuments = documentsRepository.Retrieve(key);
			if (savedDocuments != null)
			{
				savedDocuments.RemoveAll(a => a.DocumentID == docID);
				documentsRepository.Update(key, savedDocuments);
			}
		}

		/// <summary>
		/// Moves a document's cached data from its temporary ID to the server-assigned ID. The
		/// steps run in order: the markup collection is moved, pending 3D views and sequences are
		/// re-created under the new folder, and then the old Doc folder is deleted. Anything else
		/// left in that folder, including its 3DViews.json, is removed with it.
		/// </summary>
		public void PendingDocumentIsNowUploaded(string email, string sessionID, int cachedID, int newDocumentID)
		{
			try
			{
				var oldKey = new DocumentMarkupsKey { documentID = cachedID, publicSessionID = sessionID, userEmail = email };
				var newKey = new DocumentMarkupsKey { documentID = newDocumentID, publicSessionID = sessionID, userEmail = email };
				markupsRepository.MoveCollection(oldKey, newKey);

				var pendingViews = pending3DViewsRepository.Retrieve(oldKey) ?? new List<Annotation3DView>();
				pending3DViewsRepository.Delete(oldKey);
				pending3DViewsRepository.Create(newKey, pendingViews);

				var sequences = sequencesRepository.Retrieve(oldKey) ?? new List<Sequence>();
				sequencesRepository.Delete(oldKey);
				sequencesRepository.Create(newKey, sequences);

				var path = documentMetadataPathProvider.GetPath(oldKey);
				if (Directory.Exists(path))
				{
					Directory.Delete(documentMetadataPathProvider.GetPath(oldKey), true);
				}
			}
			catch (Exception ex)
			{
				// Any exception is written to the console and goes no further. A step that throws
				// skips the remaining steps, and the caller is not told.
				System.Console.WriteLine(ex.Message);
			}
		}
		
		/// <summary>
		/// Takes a userEmail and a sessionID but passes only documentID to the delegate.
		/// </summary>
		private SessionPendingUploader.PendingMarkupState GetPendingMarkupState(string userEmail, string sessionID, int documentID)
		{
			return getPendingMarkups(documentID);
		}
		 
		/// <summary>
		/// Describes XML with a "Sequences" root element holding repeated "Sequence" elements, for
		/// use with XmlSerializer.
		/// </summary>
		[XmlRoot("Sequences")]
		public class InnerSequences
		{
			[XmlElement("Sequence")]
			public List<InnerSequence> sequence;
		}

		/// <summary>
		/// XmlSerializer writes each public field of this class as a child element of the same
		/// name.
		/// </summary>
		[XmlRoot("Sequence")]
		public class InnerSequence
		{
			public string Style;
			public string ID;
			public string InstanceID;
			public string Prefix;
		}

		/// <summary>
		/// The only provider here that also gives the legacy location, which
		/// MigrateCacheIfNecessary compares against the host-specific one.
		/// </summary>
		public class SessionDirectoryPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public SessionDirectoryPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				// For example, host "h" and session "s" give Root/h/s. This is the parent folder
				// of every per-session file named by the other providers.
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID);
			}

			public string GetLegacyPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, key.publicSessionID);
			}
		}

		/// <summary>
		/// Like the other key structs below, this one gets field-by-field equality from
		/// ValueType.Equals by default.
		/// </summary>
		public struct DocumentKey
		{
			public int documentID;
		}

		/// <summary>
		/// Identifies one document within one session. All the Doc.&lt;id&gt; providers take this
		/// key.
		/// </summary>
		public struct DocumentMarkupsKey
		{
			public int documentID;
			public string publicSessionID;
			public string userEmail;
		}

		public struct MarkupKey
		{
			public int markupID;
			public int userID;
		}

		public struct PendingItemKey
		{
			public Guid ID;
		}

		public struct SessionKey
		{
			public string sessionID;
		}

		public struct UserKey
		{
			public string userEmail;
		}

		/// <summary>
		/// Key for all session-wide data. The path providers shown here read only publicSessionID
		/// from it.
		/// </summary>
		public struct UserSessionKey
		{
			public string publicSessionID;
			public string userEmail;
		}

		public class AttendeesPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public AttendeesPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				// For example, Root/h/s/Attendees.json.
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "Attendees.json");
			}
		}

		public class ChatPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public ChatPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "ChatHistory.json");
			}
		}

		/// <summary>
		/// Gives only a bare file name, not a full path. Document 42 becomes "42.bmf" whether it is
		/// given as a key or as a FileProperty.
		/// </summary>
		public class DocumentFilenameProvider : IPathProvider<FileProperty>, IPathProvider<DocumentKey>
		{
			public string GetPath(DocumentKey key)
			{
				return key.documentID + ".bmf";
			}

			public string GetPath(FileProperty key)
			{
				return key.DocumentID + ".bmf";
			}
		}

		public class DocumentSequencesPathProvider : IPathProvider<DocumentMarkupsKey>
		{
			private readonly IPathProvider<DocumentMarkupsKey> parentPathProvider;

			public DocumentSequencesPathProvider(IPathProvider<DocumentMarkupsKey> provider)
			{
				this.parentPathProvider = provider;
			}

			public string GetPath(DocumentMarkupsKey key)
			{
				// For example, Root/h/s/Doc.42/Sequences.json when built on
				// DocumentMetadataPathProvider, as the constructor does.
				return Path.Combine(this.parentPathProvider.GetPath(key), "Sequences.json");
			}
		}

		public class DocumentPending3DViewsPathProvider : IPathProvider<DocumentMarkupsKey>
		{
			private readonly IPathProvider<DocumentMarkupsKey> parentPathProvider;

			public DocumentPending3DViewsPathProvider(IPathProvider<DocumentMarkupsKey> provider)
			{
				this.parentPathProvider = provider;
			}

			public string GetPath(DocumentMarkupsKey key)
			{
				// Pending views are kept in a file separate from the confirmed 3DViews.json in the
				// same folder.
				return Path.Combine(this.parentPathProvider.GetPath(key), "Pending3DViews.json");
			}
		}

		public class Document3DViewsPathProvider : IPathProvider<DocumentMarkupsKey>
		{
			private readonly IPathProvider<DocumentMarkupsKey> parentPathProvider;

			public Document3DViewsPathProvider(IPathProvider<DocumentMarkupsKey> provider)
			{
				this.parentPathProvider = provider;
			}

			public string GetPath(DocumentMarkupsKey key)
			{
				return Path.Combine(this.parentPathProvider.GetPath(key), "3DViews.json");
			}
		}

		public class DocumentMarkupsPathProvider : IPathProvider<DocumentMarkupsKey>
		{
			private readonly IPathProvider<DocumentMarkupsKey> parentPathProvider;

			public DocumentMarkupsPathProvider(IPathProvider<DocumentMarkupsKey> provider)
			{
				this.parentPathProvider = provider;
			}

			public string GetPath(DocumentMarkupsKey key)
			{
				// The folder that holds each document's individual ".bmm" markup files.
				return Path.Combine(this.parentPathProvider.GetPath(key), "Markups");
			}
		}

		public class DocumentMetadataPathProvider : IPathProvider<DocumentMarkupsKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public DocumentMetadataPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			/// <summary>
			/// The per-document folder, for example Root/h/s/Doc.42. Deleting it clears every
			/// per-document file and folder built on it.
			/// </summary>
			public string GetPath(DocumentMarkupsKey key)
			{
				// "Doc." is joined directly to the integer, so document -3 gives the folder
				// "Doc.-3".
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "Doc." + key.documentID);
			}
		}

		public class DocumentPendingMarkupDeletionsPathProvider : IPathProvider<DocumentMarkupsKey>
		{
			private readonly IPathProvider<DocumentMarkupsKey> parentPathProvider;

			public DocumentPendingMarkupDeletionsPathProvider(IPathProvider<DocumentMarkupsKey> provider)
			{
				this.parentPathProvider = provider;
			}

			public string GetPath(DocumentMarkupsKey key)
			{
				return Path.Combine(this.parentPathProvider.GetPath(key), "Pending Deletions " + key.userEmail);
			}
		}

		public class DocumentPendingMarkupsPathProvider : IPathProvider<DocumentMarkupsKey>
		{
			private readonly IPathProvider<DocumentMarkupsKey> parentPathProvider;

			public DocumentPendingMarkupsPathProvider(IPathProvider<DocumentMarkupsKey> provider)
			{
				this.parentPathProvider = provider;
			}

			public string GetPath(DocumentMarkupsKey key)
			{
				// As with the deletions provider, the user's email is part of the folder name.
				return Path.Combine(this.parentPathProvider.GetPath(key), "Pending Markups " + key.userEmail);
			}
		}

		public class DocumentsPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public DocumentsPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "Documents.json");
			}
		}

		/// <summary>
		/// Both overloads give the same name, "&lt;userID&gt;.&lt;markupID&gt;.bmm". For example,
		/// user 7 and markup 15 give "7.15.bmm", so a markup object and its MarkupKey resolve to
		/// one file.
		/// </summary>
		public class MarkupFilenameProvider : IPathProvider<Markup>, IPathProvider<MarkupKey>
		{
			public string GetPath(Markup key)
			{
				return key.UserID.ToString() + '.' + key.MarkupID + ".bmm";
			}

			public string GetPath(MarkupKey key)
			{
				return key.userID.ToString() + '.' + key.markupID + ".bmm";
			}
		}

		public class PendingChatPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public PendingChatPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "PendingChats.json");
			}
		}

		public class PendingCounterPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public PendingCounterPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				// The counter file has no extension and holds one integer as text.
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "PendingCounter");
			}
		}

		public class PendingDocumentDeletionPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public PendingDocumentDeletionPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "Document Deletions.json");
			}
		}

		public class PendingDocumentsPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public PendingDocumentsPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "Pending Documents");
			}
		}

		public class PendingItemPathProvider : IPathProvider<PendingItemKey>
		{
			public string GetPath(PendingItemKey key)
			{
				// The Guid's default string form followed by ".spf" gives one file per pending
				// item.
				return key.ID + ".spf";
			}
		}

		public class PendingMapPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public PendingMapPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "PendingMap.json");
			}
		}

		public class PendingMarkupFilenameProvider : IPathProvider<Markup>
		{
			public string GetPath(Markup key)
			{
				// Uses the same naming pattern as MarkupFilenameProvider,
				// "<userID>.<markupID>.bmm".
				return key.UserID.ToString() + '.' + key.MarkupID + ".bmm";
			}
		}

		public class PendingPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public PendingPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "Pending");
			}
		}

		public class SessionPermissionPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public SessionPermissionPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "Permissions.json");
			}
		}

		public class SessionV1PermissionPathProvider : IPathProvider<UserSessionKey>
		{
			private readonly IHostnameProvider hostnameProvider;

			public SessionV1PermissionPathProvider(IHostnameProvider provider)
			{
				this.hostnameProvider = provider;
			}

			public string GetPath(UserSessionKey key)
			{
				return Path.Combine(SessionCacheRoot, this.hostnameProvider.DisplayHostname, key.publicSessionID, "V1Permissions.json");
			}
		}

		/// <summary>
		/// Null until one of the SetPendingSource overloads runs. LoadDocumentMarkups calls this
		/// without a null check.
		/// </summary>
		private Func<int, SessionPendingUploader.PendingMarkupState> getPendingMarkups;
		/// <summary>
		/// Null until set. LoadDocuments calls it whenever hidePendingDeleted is true.
		/// </summary>
		private Func<List<int>> getPendingDocumentDeletions;

		private readonly IRepositoryOfRepositories<DocumentMarkupsKey, MarkupKey, Markup> markupsRepository;
		private readonly IRepository<UserSessionKey, List<SessionAttendee>> attendeesRepository;
		private readonly IRepository<UserSessionKey, List<Chat>> chatRepository;
		private readonly IRepository<UserSessionKey, List<FileProperty>> documentsRepository;
		/// <summary>
		/// Also used as the lock object in GetNextPendingID.
		/// </summary>
		private readonly PendingCounterPathProvider pendingCounterPathProvider; // path of the counter for the next pending ID
		private readonly IntIntRepository<UserSessionKey> pendingIDMapRepository;
		private readonly IRepositoryOfRepositories<UserSessionKey, PendingItemKey, PendingItemToken> pendingItemsRepository;
		private readonly IRepository<UserSessionKey, string> privilegesRepository;
		private readonly IRepository<UserSessionKey, intAsClass> v1PermissionsRepository;
		private readonly IRepository<DocumentMarkupsKey, List<Annotation3DView>> document3DViewsRepository;
		private readonly IRepository<DocumentMarkupsKey, List<Annotation3DView>> pending3DViewsRepository;
		private readonly IRepository<DocumentMarkupsKey, List<Sequence>> sequencesRepository;
		private readonly DocumentMetadataPathProvider documentMetadataPathProvider;
		private readonly SessionDirectoryPathProvider sessionDirectoryPathProvider; // provides the path that contains the session cache

		/// <summary>
		/// Sets both pending sources in one call. Markup deletions and additions for a document are
		/// read from the two delegates and copied into lists. Document deletions come from this
		/// instance's own pendingDocumentDeletions list.
		/// </summary>
		public void SetPendingSource(Func<int, IEnumerable<Markup>> pGetMarkupDeletions, Func<int, IEnumerable<Markup>> pGetMarkups)
		{
			getPendingMarkups = documentID => new SessionPendingUploader.PendingMarkupState { Deletions = pGetMarkupDeletions(documentID).ToList(), Markups = pGetMarkups(documentID).ToList() };
			getPendingDocumentDeletions = () =>
			{
				// Returning a copy taken under the lock lets LoadDocuments enumerate it while
				// other threads add or remove IDs.
				lock (pendingDocumentDeletions)
					return pendingDocumentDeletions.ToList();
			};
		}

		public void AddDocument(string publicSessionID, FileProperty document)
		{
			// the documents file is kept per host and session, not per user
			UserSessionKey key = new UserSessionKey { publicSessionID = publicSessionID };
			var savedDocuments = documentsRepository.Retrieve(key) ?? new List<FileProperty>();
			// Any cached document with the same DocumentID is replaced, and the new one goes to
			// the end of the list.
			savedDocuments.RemoveAll(a => a.DocumentID == document.DocumentID);
			savedDocuments.Add(document);
			documentsRepository.Update(key, savedDocuments);
		}

		public void PendingDocumentDeletionFailed(string userEmail, string publicSessionID, int docID)
		{
			// the document shows again; its markups come from the server on the next download
			lock (pendingDocumentDeletions)
				pendingDocumentDeletions.Remove(docID);
		}

		public void DeleteMarkup(string userEmail, string publicSessionID, int documentID, Markup markup, bool pDontUpload)
		{
			DeleteMarkup(userEmail, publicSessionID, documentID, markup);
		}

		/// <summary>
		/// Also used as its own lock object by every method that reads or changes it.
		/// </summary>
		private readonly List<int> pendingDocumentDeletions = new List<int>(); // document IDs hidden by LoadDocuments until the server confirms or refuses the deletion
	}
}
