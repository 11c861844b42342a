/*
 * Decides whether an older cache needs upgrading. It first looks for a migration log for the
 * current user's code. If none exists, it hands the check to a detector chain that starts with
 * Revu11UpgradeDetector, whose NextDetector is Revu10UpgradeDetector.
 */
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Studio.Client.SDK;
using System.IO;

namespace Mirilix.Studio.Client.Cache.Migration
{
    public class Revu12CacheUpgradeInvestigator : ICacheUpgradeInvestigator
    {
        private readonly ICredentialsProvider m_oCredentials;
        private readonly IHostnameProvider m_oHostname;
        private readonly IUserCodeProvider m_oUserCode;
        private readonly IPendingChangesCacheService m_oPendingChanges;
        private readonly PathFactory m_oPathFactory;
        private readonly ICacheUpgradeDetector m_oDetectorChain;

        public Revu12CacheUpgradeInvestigator(ICredentialsProvider pCredentials, IHostnameProvider pHostname, IUserCodeProvider pUserCode, IPendingChangesCacheService pPendingChanges)
        {
            m_oCredentials = pCredentials;
            m_oHostname = pHostname;
            m_oUserCode = pUserCode;
            m_oPendingChanges = pPendingChanges;
            // One path factory serves both detectors and the migration log lookup, so they all
            // resolve paths the same way.
            m_oPathFactory = new Revu12PathFactory();

            m_oDetectorChain = new Revu11UpgradeDetector(m_oCredentials, m_oHostname, m_oUserCode, m_oPendingChanges, m_oPathFactory);
            m_oDetectorChain.NextDetector = new Revu10UpgradeDetector(m_oCredentials, m_oHostname, m_oUserCode, m_oPendingChanges, m_oPathFactory);
        }

        public CacheUpgradeConfig UpgradeCheck()
        {
            // The user code comes from the display hostname and the credential email, so the log
            // path depends on both.
            int iUserCode = m_oUserCode.GetUserCodeFor(m_oHostname.DisplayHostname, m_oCredentials.Email);

            // If we find a migration log, we know for a fact the upgrade cache can be removed. There are no further checks.
            if (File.Exists(m_oPathFactory.MigrationLogPath(iUserCode)))
            {
                // Null means no upgrade config, and the detector chain is never consulted.
                return null;
            }

            return m_oDetectorChain.UpgradeCheck();
        }
    }
}
