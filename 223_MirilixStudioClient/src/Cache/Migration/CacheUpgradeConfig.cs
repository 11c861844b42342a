using Mirilix.Studio.Client.Cache.Utilities;

namespace Mirilix.Studio.Client.Cache.Migration
{
    /// <summary>
    /// Describes an older cache found on the filesystem and the cache it moves into: the layout and user
    /// code of each side, and the account (hostname and e-mail) both belong to.
    /// </summary>
    public class CacheUpgradeConfig
    {
        private readonly IUserCodeProvider m_oUserCode;

        public CacheUpgradeConfig(IUserCodeProvider pUserCode, string pHostname, string pEmail,
                                  PathFactory pSourcePathFactory, int pSourceUserCode,
                                  PathFactory pDestinationPathFactory, int pDestinationUserCode,
                                  IPendingChangesCacheService pDestinationPendingChanges)
        {
            m_oUserCode = pUserCode;
            Hostname = pHostname;
            Email = pEmail;
            SourcePathFactory = pSourcePathFactory;
            SourceUserCode = pSourceUserCode;
            DestinationPathFactory = pDestinationPathFactory;
            DestinationUserCode = pDestinationUserCode;
            DestinationPendingChanges = pDestinationPendingChanges;
        }

        public string Hostname { get; private set; }

        public string Email { get; private set; }

        public PathFactory SourcePathFactory { get; private set; }

        public int SourceUserCode { get; private set; }

        public PathFactory DestinationPathFactory { get; private set; }

        public int DestinationUserCode { get; private set; }

        public IPendingChangesCacheService DestinationPendingChanges { get; private set; }

        /// <summary>
        /// True when the account has no stored user code for its hostname and e-mail, or either side's
        /// code is negative: the cache folders cannot then be tied to this account.
        /// </summary>
        public bool InvalidUserCodeCheck()
        {
            if (!m_oUserCode.HasUserCodeFor(Hostname, Email))
            {
                return true;
            }

            return SourceUserCode < 0 || DestinationUserCode < 0;
        }
    }
}
