using Mirilix.Studio.Client.Cache.Utilities;
using System.IO;

namespace Mirilix.Studio.Client.Cache.Migration
{
    /// <summary>
    /// Finds a Revu 11 cache: the project set file directly under the user code's folder (Revu 12 keeps
    /// it under .Metadata). Hands off to NextDetector when none is there.
    /// </summary>
    public class Revu11UpgradeDetector : ICacheUpgradeDetector
    {
        private readonly ICredentialsProvider m_oCredentials;
        private readonly IHostnameProvider m_oHostname;
        private readonly IUserCodeProvider m_oUserCode;
        private readonly IPendingChangesCacheService m_oPendingChanges;
        private readonly PathFactory m_oDestinationPathFactory;

        public Revu11UpgradeDetector(ICredentialsProvider pCredentials, IHostnameProvider pHostname, IUserCodeProvider pUserCode, IPendingChangesCacheService pPendingChanges, PathFactory pDestinationPathFactory)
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
            int iUserCode = m_oUserCode.GetUserCodeFor(sHostname, sEmail);

            var oSourcePathFactory = new Revu11PathFactory();
            // The path is put together here rather than through ProjectSetMetadata, which creates the folder.
            string sProjectSet = Path.Combine(oSourcePathFactory.GetRootFolder(), iUserCode.ToString("00"), "ProjectSet.xml");

            if (File.Exists(sProjectSet))
            {
                return new CacheUpgradeConfig(m_oUserCode, sHostname, sEmail, oSourcePathFactory, iUserCode,
                                              m_oDestinationPathFactory, iUserCode, m_oPendingChanges);
            }

            return NextDetector == null ? null : NextDetector.UpgradeCheck();
        }
    }
}
