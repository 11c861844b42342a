using System;

using DradeZa;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.DMS.WinFile
{
    /// <summary>
    /// WinFiles DMS configuration implementation
    /// </summary>
    public class DMSWinFilesConfig : ADMSConfig
    {

        #region Constructor

        /// <summary>
        /// Process-wide single configuration, matching CanCreateMoreThanOne being false in the
        /// factory.
        /// </summary>
        private static DMSWinFilesConfig m_oInstance;
        /// <summary>
        /// Creates a DMSWinFilesConfig instance
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pDMSFactory"></param>
        /// <returns></returns>
        public static DMSWinFilesConfig Create(int pIndex, ADMSFactory pDMSFactory)
        {
            // Only the first call's pIndex and pDMSFactory take effect; later calls return that
            // first instance and ignore their arguments. The check has no lock.
            if (m_oInstance == null)
            {
                m_oInstance = new DMSWinFilesConfig(pIndex, pDMSFactory);
            }

            return m_oInstance;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pDMSFactory"></param>
        public DMSWinFilesConfig(int pIndex, ADMSFactory pDMSFactory)
            : base(pIndex, pDMSFactory, false)
        {
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Loads config data
        /// </summary>
        public override void LoadData()
        {
        }

        /// <summary>
        /// Saves the given configuration data
        /// </summary>
        public override void SaveData()
        {
        }

        /// <summary>
        /// Returns the display name
        /// </summary>
        public override String DisplayName
        {
            get
            {
                // Both display names come from the factory, so the tooltip text is the same as the
                // short name.
                return m_oDMSFactory.DisplayName;
            }
        }

        /// <summary>
        /// Returns the display name for display in tooltips
        /// </summary>
        public override string DisplayNameFull
        {
            get { return m_oDMSFactory.DisplayName; }
        }

        #endregion
    }
}
