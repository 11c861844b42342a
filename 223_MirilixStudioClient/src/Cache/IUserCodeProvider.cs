namespace Mirilix.Studio.Client.Cache
{
    /// <summary>
    /// Stores a user code for each server hostname and user email pair. Call HasUserCodeFor before
    /// GetUserCodeFor, because the getter does not check that the pair exists.
    /// </summary>
    public interface IUserCodeProvider
    {
        /// <summary>
        ///     Describe if a user code has been stored for a particular Hostname,UserEmail combination
        /// </summary>
        /// <param name="pServerHostname"></param>
        /// <param name="pUserEmail"></param>
        /// <returns></returns>
        bool HasUserCodeFor(string pServerHostname, string pUserEmail);

        /// <summary>
        ///     This returns the user code for the supplied hostname and useremail pair.  There is no check that the pair actually exists.
        /// </summary>
        /// <param name="pServerHostname"></param>
        /// <param name="pUserEmail"></param>
        /// <returns></returns>
        int GetUserCodeFor(string pServerHostname, string pUserEmail);
    }
}
