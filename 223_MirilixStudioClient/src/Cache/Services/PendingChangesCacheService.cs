/*
 * Keeps a per-project collection of pending change items, keyed by a ProjectKey built from the
 * hostname provider, user email and public project ID. Each operation retrieves the collection,
 * changes it in memory and writes it back with Update. A missing collection reads as empty, and
 * add and update create one. Stored items are new PendingChangeItemMetadata instances built from
 * the caller's item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Data;


namespace Mirilix.Studio.Client.Cache.Services 
{
	public class PendingChangesCacheService : IPendingChangesCacheService
	{
		private readonly IHostnameProvider hostnameProvider;
		private readonly IRepository<ProjectKey, PendingChangesMetadata> pendingChangesRepository;

		public PendingChangesCacheService(
			IHostnameProvider hostnameProvider,
			IRepository<ProjectKey, PendingChangesMetadata> pendingChangesRepository)
		{
			this.hostnameProvider = hostnameProvider;
			this.pendingChangesRepository = pendingChangesRepository;
		}


		/// <summary>
		/// Returns a new list from ToList, so changing the result does not alter the retrieved
		/// metadata. With no stored entry it returns an empty list.
		/// </summary>
		public IEnumerable<PendingChangeItemMetadata> GetAllPendingChanges(string userEmail, string publicProjectID)
		{
			var metadata = this.pendingChangesRepository.Retrieve(new ProjectKey(hostnameProvider, userEmail, publicProjectID));

			if (metadata == null)
			{
				return new List<PendingChangeItemMetadata>();
			}

			return metadata.ToList();
		}

		/// <summary>
		/// Returns false and writes nothing when metadata.Add rejects the item. Otherwise it saves
		/// the collection and returns true.
		/// </summary>
		public bool AddPendingChange(string userEmail, string publicProjectID, PendingChangeItemMetadata pendingChangeItem)
		{
			var metadata = this.pendingChangesRepository.Retrieve(new ProjectKey(hostnameProvider, userEmail, publicProjectID));
			if (metadata == null)
			{
				metadata = new PendingChangesMetadata();
			}

			var copiedItem = new PendingChangeItemMetadata(pendingChangeItem);
			if (metadata.Add(copiedItem) == false)
			{
				return false;
			}
			this.pendingChangesRepository.Update(new ProjectKey(hostnameProvider, userEmail, publicProjectID), metadata);

			return true;
		}

		/// <summary>
		/// Does nothing when no collection is stored or when Contains does not find the item.
		/// </summary>
		public void RemovePendingChange(string userEmail, string publicProjectID, PendingChangeItemMetadata pendingChangeItem)
		{
			var metadata = this.pendingChangesRepository.Retrieve(new ProjectKey(hostnameProvider, userEmail, publicProjectID));
			if (metadata == null)
			{
				return;
			}

			if (metadata.Contains(pendingChangeItem))
			{
				var copiedItem = new PendingChangeItemMetadata(pendingChangeItem);
				metadata.Remove(pendingChangeItem);
				this.pendingChangesRepository.Update(new ProjectKey(hostnameProvider, userEmail, publicProjectID), metadata);
			}
		}

		/// <summary>
		/// Works as an upsert by ID: RemoveWhere drops every item whose ID matches, then the new
		/// copy is added. An ID not yet stored simply ends up added.
		/// </summary>
		public void UpdatePendingChange(string userEmail, string publicProjectID, PendingChangeItemMetadata pendingChangeItem)
		{
			var metadata = this.pendingChangesRepository.Retrieve(new ProjectKey(hostnameProvider, userEmail, publicProjectID));
			if (metadata == null)
			{
				metadata = new PendingChangesMetadata();
			}

			var copiedItem = new PendingChangeItemMetadata(pendingChangeItem);
			metadata.RemoveWhere(
				(PendingChangeItemMetadata p) =>
				{
					return p.ID == pendingChangeItem.ID;
				}
				);
			metadata.Add(copiedItem);
			this.pendingChangesRepository.Update(new ProjectKey(hostnameProvider, userEmail, publicProjectID), metadata);
		}
	}
}
