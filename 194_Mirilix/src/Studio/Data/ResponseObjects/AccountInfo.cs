/*
 * Account storage usage, plus a storage capacity that may be absent.
 */
namespace Mirilix.Studio.Data.ResponseObjects
{
    public class AccountInfo
    {
        public long StorageUsed { get; set; }
        public long? StorageCapacity { get; set; }

        /// <summary>
        /// StorageCapacity is serialized only when it holds a value.
        /// </summary>
        public bool ShouldSerializeStorageCapacity()
        {
            return StorageCapacity != null ? true : false;
        }
    }
}
