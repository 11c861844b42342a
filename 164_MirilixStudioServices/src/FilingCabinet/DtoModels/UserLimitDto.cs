using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    /// <summary>
    /// Declared order fixes the integer values, so reordering changes what a number means on the
    /// wire.
    /// </summary>
    public enum UploadLimitStatusDtoEnum
    {
        /// <summary> With the items being added the sheet limit count will be reached, but it should be ok. </summary>
        WillReachLimit,
        /// <summary> With the items being added the sheet limit count will be reached and should upload, but no more uploads should be allowed. </summary>
        WillReachAndDontUploadMore,
        /// <summary> Not enough sheets exist to add more. The count of items exceeds available. Don't upload. </summary>
        NotEnoughSheetsForItems,
        /// <summary> Don't allow uploads due to already going over the size limit</summary>
        DontAllowUploads,
        /// <summary> User's license not found.  Don't allow upload.</summary>
        NoUser,
        /// <summary> User does not have an unexpired Mirilix maintenance plan. Don't allow upload.</summary>
        NoMaintenancePlan,
    }

    /// <summary>
    /// Public fields with no JsonProperty, so they match JSON names through Json.NET's
    /// case-insensitive defaults.
    /// </summary>
    public class UserLimitsDto
    {
        public string LicenseId;
        public string SerialNumber;
        public string MaintenancePeriodId;
        public string NameIdentifier;
        public int MaxSheets;
        public int SheetsUsed;
        /// <summary>
        /// Sheets used by this user, as distinct from SheetsUsed.
        /// </summary>
        public int SheetsUsedbyUser;
        public UploadLimitStatusDtoEnum SheetLimitStatus;
    }
}
