/*
 * Tracks local edits to project files that are not yet synchronized, as a
 * DataContract/JSON-serializable list of PendingChangeItem records. The repository keys items by
 * their integer ID and keeps at most one per ID through AddOrUpdate. Items is an
 * ObservableCollection, so bound observers see every add and remove.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Projects.Cache
{
    [DataContract]
    public class PendingChangeItem
    {
        /// <summary>
        /// Parameterless constructor used by JSON deserialization, which then fills the properties.
        /// </summary>
        [JsonConstructor]
        public PendingChangeItem()
        {
        }

        /// <summary>
        /// CurrentPath starts equal to OriginalPath, and EditTimestamp records the creation time in
        /// UTC.
        /// </summary>
        public PendingChangeItem(IStudioProjectFile pProjectFile, PendingChangeState pPendingChangeState, int pOriginalCRC, string pOriginalPath)
        {
            this.ID = pProjectFile.Info.Id.Value;
            this.Name = pProjectFile.Info.Name;
            this.CurrentPath = pOriginalPath;
            this.OriginalPath = pOriginalPath;
            this.OriginalCRC = pOriginalCRC;
            this.EditTimestamp = DateTime.UtcNow;
            this.State = pPendingChangeState;
        }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string CurrentPath { get; set; }

        [DataMember]
        public string OriginalPath { get; set; }

        [DataMember]
        public int OriginalCRC { get; set; }

        [DataMember]
        public DateTime EditTimestamp { get; set; }

        [DataMember]
        public PendingChangeState State { get; set; }
    }

    [DataContract]
    public class PendingChangesRepository
    {
        [JsonConstructor]
        public PendingChangesRepository()
        {
            Items = new ObservableCollection<PendingChangeItem>();
        }

        [DataMember]
        public ObservableCollection<PendingChangeItem> Items { get; set; }

        /// <summary>
        /// Replacement is remove-then-append, so an updated item moves to the end of Items rather
        /// than keeping its position.
        /// </summary>
        public void AddOrUpdate(PendingChangeItem pItem)
        {
            PendingChangeItem lExisting = GetById(pItem.ID);
            if (lExisting != null)
            {
                //don't know what to do
                //have an existing item with the same ID
                Items.Remove(lExisting);
            }

            Items.Add(pItem);
        }

        /// <summary>
        /// Removes only the first match; the break is required because changing the collection and
        /// then continuing the foreach would throw on the next iteration.
        /// </summary>
        public void RemoveById(int id)
        {
            foreach (var Item in Items)
            {
                if (Item.ID == id)
                {
                    Items.Remove(Item);
                    break;
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first item with the ID, or null when none matches.
        /// </summary>
        public PendingChangeItem GetById(int id)
        {
            foreach (var Item in Items)
            {
                if (Item.ID == id)
                {
                    return Item;
                }
            }

            return null;
        }

        public int Count()
        {
            return Items.Count;
        }

        /// <summary>
        /// Yields lazily over the live collection, so adding or removing items while a caller is
        /// still enumerating the result throws.
        /// </summary>
        public IEnumerable<PendingChangeItem> GetItems()
        {
            foreach (var Item in Items)
            {

                yield return Item;
            }
        }

    }
}
