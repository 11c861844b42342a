/*
 * Caches an account's storage figures and converts them to and from SDK.Data.AccountInfo.
 * CopyFrom, Translate and Equals touch only StorageUsed and StorageCapacity, so userID,
 * defaultName and alerts keep whatever was set on them elsewhere.
 */
using System;
using System.Xml.Serialization;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Studio.Client.Cache.Metadata
{
    [Serializable]
    public class AccountInfoMetadata : ITranslatable<SDK.Data.AccountInfo>, IEquatable<SDK.Data.AccountInfo>
    {
        public long StorageUsed { get; set; }
        public long? StorageCapacity { get; set; }

        /// <summary>
        /// XmlSerializer finds this method by its ShouldSerialize naming convention. A null
        /// capacity is therefore left out of the XML instead of being written as nil.
        /// </summary>
        public bool ShouldSerializeStorageCapacity()
        {
            return this.StorageCapacity.HasValue;
        }

        public int userID { get; set; }
        public string defaultName { get; set; }
        public AlertResponse[] alerts { get; set; }

        public void CopyFrom(SDK.Data.AccountInfo source)
        {
            StorageCapacity = source.StorageCapacity;
            StorageUsed = source.StorageUsed;
        }

        public SDK.Data.AccountInfo Translate()
        {
            return new SDK.Data.AccountInfo()
            {
                StorageCapacity = this.StorageCapacity,
                StorageUsed = this.StorageUsed
            };
        }

        public bool Equals(SDK.Data.AccountInfo source)
        {
            bool bResult = true;
            // Nullable comparison: null matches only null, so a capacity of 0 does not match a
            // missing one.
            bResult = bResult && this.StorageCapacity == source.StorageCapacity;
            bResult = bResult && (this.StorageUsed == source.StorageUsed);
            return bResult;
        }
    }
}
