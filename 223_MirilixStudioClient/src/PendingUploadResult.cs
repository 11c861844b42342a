namespace Mirilix.Studio.Client
{
    public enum PendingUploadResult
    {
        /// <summary>
        /// Success ends the item; the other results decide whether it is retried or the user is
        /// asked.
        /// </summary>
        Success,
        /// <summary>
        /// Indicates in which the file transfer encountered an error which should be retied
        /// </summary>
        Retry,
        /// <summary>
        /// Indicates in which the file transfer encountered a fatal error, which user should be offered Retry option again.
        /// </summary>
        Failed_Offer_Retry,
        /// <summary>
        /// Indicates in which the file transfer encountered a fatal error, which user should be offered SaveAs option.
        /// </summary>
        Failed_Offer_SaveAs
    }
}
