using System;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Core.Localization;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.DMS.WinFile
{
    /// <summary>
    /// WinFiles DMS factory implementation
    /// <remarks>To register this Factory, call the static Register method</remarks>
    /// </summary>
    public class DMSWinFilesFactory : ADMSFactory
    {
        /// <summary>
        /// Registers the manager
        /// </summary>
        public static void Register()
        {
            // The factory is attached to the shared manager obtained from DMSManager.Get().
            // Calling Register again builds and registers another factory object.
            Mirilix.Windows.DMS.DMSManager oDMSManager = Mirilix.Windows.DMS.DMSManager.Get();
            DMSWinFilesFactory oDMSFactory = new DMSWinFilesFactory(oDMSManager);
            oDMSManager.RegisterFactory(oDMSFactory);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDMSManager"></param>
        public DMSWinFilesFactory(Mirilix.Windows.DMS.DMSManager pDMSManager)
            : base(pDMSManager, 100.0f, -1.0f)
        {
        }

        /// <summary>
        /// The unique prefix of the url for the DMS
        /// </summary>
        public override string Prefix
        {
            // An empty prefix means this source claims no URL prefix of its own.
            get { return string.Empty; }
        }

        /// <summary>
        /// The string by which this DMS is to be identified in a configuration file
        /// </summary>
        public override string RegKey
        {
            get { return DMSWinFiles.REG_KEY; }
        }

        /// <summary>
        /// The display name of the DMS factory
        /// </summary>
        public override String DisplayName
        {
            // The display name is the localized "My Computer" string, which the configuration also
            // reuses.
            get { return CoreLoc.Translated.STR_MyComputer; }
        }

        /// <summary>
        /// Whether more than one instance can be created
        /// </summary>
        public override bool CanCreateMoreThanOne
        {
            // Only one configuration is allowed. DMSWinFilesConfig.Create and CreateDMS both
            // return shared instances regardless of their arguments.
            get { return false; }
        }

        /// <summary>
        /// Returns if Select in DMS is available
        /// </summary>
        public override bool SelectionIntegration
        {
            get { return true; }
        }

        /// <summary>
        /// Returns if the DMS UI integrates into the File toolbar
        /// </summary>
        public override bool ToolbarIntegration
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the display file path for the document
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <returns></returns>
        public override string GetDisplayFilePath(string pFilePath)
        {
            // Returning null here and in GetFileName leaves these results to the caller to handle.
            return null;
        }

        /// <summary>
        /// Returns the file name for the document
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <returns></returns>
        public override string GetFileName(string pFilePath)
        {
            return null;
        }

        /// <summary>
        /// Creates a DMS configuration instance
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pLoadFromPreferences"></param>
        /// <returns></returns>
        public override ADMSConfig CreateDMSConfig(int pIndex, bool pLoadFromPreferences)
        {
            return DMSWinFilesConfig.Create(pIndex, this);
        }

        /// <summary>
        /// Creates a DMS instance
        /// </summary>
        /// <param name="pDMSConfigItem"></param>
        /// <returns></returns>
        public override ADMS CreateDMS(ADMSConfig pDMSConfigItem)
        {
            // pDMSConfigItem is ignored; every configuration maps to the same DMSWinFiles
            // singleton.
            return DMSWinFiles.Instance;
        }
    }
}
