namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Names of the e-mail templates the server queues for an account.
    /// </summary>
    internal static class StudioNotificationConstants
    {
        /// <summary>
        /// Asks the user to validate the account's e-mail address.
        /// </summary>
        internal const string EmailAccountValidation = "EmailValidation";

        /// <summary>
        /// Lets the user recover a closed account.
        /// </summary>
        internal const string EmailAccountRecovery = "RecoverAccount";
    }
}
