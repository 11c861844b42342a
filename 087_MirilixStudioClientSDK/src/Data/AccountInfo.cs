namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// Account Information retrieved from the Studio Server
    /// </summary>
    public class AccountInfo
    {
        /// <summary>
        /// Amount of storage user cosumed
        /// </summary>
        public long StorageUsed { get; set; }

        /// <summary>
        /// User's storage (<see cref="Enumerations.AccountLevels"/>)
        /// </summary>
        public long? StorageCapacity { get; set; }

        /// <summary>
        ///     Determines whether this instance can serialize StorageCapacity.
        /// </summary>
        /// <returns><c>true</c> if this instance can serialize StorageCapacity; otherwise, <c>false</c>.</returns>
        public bool ShouldSerializeStorageCapacity()
        {
            // XmlSerializer calls this by naming convention, so StorageCapacity is left out of the
            // XML when it is null.
            return this.StorageCapacity.HasValue;
        }
    }
}
