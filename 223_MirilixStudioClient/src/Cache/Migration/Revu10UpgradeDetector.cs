using Mirilix.Studio.Client.Cache.Utilities;
using System.IO;
using System.Linq;

namespace Mirilix.Studio.Client.Cache.Migration
{
    /// <summary>
    /// Finds a Revu 10 cache: project folders under StudioProjects\&lt;user hash&gt; for the signed-in
    /// e-mail. Hands off to NextDetector when none is there.
    /// </summary>
    public class Revu10UpgradeDetector : ICacheUpgradeDetector
    {
        private readonly ICredentialsProvider m_oCredentials;
        private readonly IHostnameProvider m_oHostname;
        private readonly IUserCodeProvider m_oUserCode;
        private readonly IPendingChangesCacheService m_oPendingChanges;
        private readonly PathFactory m_oDestinationPathFactory;

        public Revu10UpgradeDetector(ICredentialsProvider pCredentials, IHostnameProvider pHostname, IUserCodeProvider pUserCode, IPendingChangesCacheService pPendingChanges, PathFactory pDestinationPathFactory)
        {
            m_oCredentials = pCredentials;
            m_oHostname = pHostname;
            m_oUserCode = pUserCode;
            m_oPendingChanges = pPendingChanges;
            m_oDestinationPathFactory = pDestinationPathFactory;
        }

        public ICacheUpgradeDetector NextDetector { get; set; }

        public CacheUpgradeConfig UpgradeCheck()
        {
            string sHostname = m_oHostname.DisplayHostname;
            string sEmail = m_oCredentials.Email;

            var oSourcePathFactory = new Revu10PathFactory(sEmail);
            string sUserFolder = Path.Combine(oSourcePathFactory.GetRootFolder(), oSourcePathFactory.GetUserHash(sEmail));

            if (Directory.Exists(sUserFolder) && Directory.EnumerateDirectories(sUserFolder).Any())
            {
                // This layout has no user code of its own; the files move into the account's code.
                int iUserCode = m_oUserCode.GetUserCodeFor(sHostname, sEmail);
                return new CacheUpgradeConfig(m_oUserCode, sHostname, sEmail, oSourcePathFactory, iUserCode,
                                              m_oDestinationPathFactory, iUserCode, m_oPendingChanges);
            }

            return NextDetector == null ? null : NextDetector.UpgradeCheck();
        }
    }
}
