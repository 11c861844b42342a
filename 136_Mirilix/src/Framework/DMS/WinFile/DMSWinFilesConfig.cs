/*
 * Configuration for the file-system location, handed out as one shared instance by Create. It adds
 * nothing to load or save, and both display names are the factory's.
 */
namespace Mirilix.Framework.DMS.WinFile
{
    public class DMSWinFilesConfig : ADMSConfig
    {
        private static DMSWinFilesConfig m_Instance;

        public static DMSWinFilesConfig Create(int pIndex, ADMSFactory pDMSFactory)
        {
            if (m_Instance == null)
            {
                // Only the first call's index and factory are used; later calls get the same
                // instance whatever they pass.
                m_Instance = new DMSWinFilesConfig(pIndex, pDMSFactory);
            }

            return m_Instance;
        }

        public DMSWinFilesConfig(int pIndex, ADMSFactory pDMSFactory)
            : base(pIndex, pDMSFactory, false)
        {
        }

        public override void LoadData() { }

        public override void SaveData() { }

        public override string DisplayName
        {
            get { return m_oDMSFactory.DisplayName; }
        }

        public override string DisplayNameFull
        {
            get { return m_oDMSFactory.DisplayName; }
        }
    }
}
