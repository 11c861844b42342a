using Mirilix.Core.Utilities.Collaboration;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Flat shape for a restricted user; Status is a raw int here, unlike UserAccessSetting which
    /// uses RestrictedUserStatus.
    /// </summary>
    public class RestrictedUser
    {
        public string Email { get; set; }
        public int Status { get; set; }
        public string Name { get; set; }
        public string StatusMessage { get; set; }
    }

    public class UserAccessSetting
    {
        public string UserEmail { get; set; }
        /// <summary>
        /// Typed as RestrictedUserStatus, so only values that enum can represent round-trip through
        /// serialization.
        /// </summary>
        public RestrictedUserStatus Status { get; set; }
    }
    /// <summary>
    /// Name/value pair; both are plain strings and no conversion is applied.
    /// </summary>
    public class Configuration
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
    /// <summary>
    /// Shape of a 3D view; every member keeps its own name when serialized.
    /// </summary>
    public class Annotation3DView
    {
        public int ID { get; set; }
        public int DocumentID { get; set; }
        public int AnnotationXRef { get; set; }
        public int PageIndex { get; set; }
        public string Name { get; set; }
        public int Size { get; set; }
    }

    /// <summary>
    /// Account Info for an account.
    /// </summary>
    public class AccountInfo
    {
        /// <summary>
        /// Gets or sets the storage used.
        /// </summary>
        /// <value>
        /// The storage used.
        /// </value>
        public long StorageUsed { get; set; }
        /// <summary>
        /// Gets or sets the storage capacity.
        /// </summary>
        /// <value>
        /// The storage capacity.
        /// </value>
        public long? StorageCapacity { get; set; }
        /// <summary>
        /// Used to determine whether or not the StorageCapacity property should be serialized.
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeStorageCapacity()
        {
            // Null capacity leaves the element out entirely instead of writing an empty value.
            return StorageCapacity.HasValue;
        }
    }
}
