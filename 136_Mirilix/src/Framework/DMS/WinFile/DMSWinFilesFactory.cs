/*
 * Registers the local-files store. It has an empty prefix and allows only one connection.
 * CreateDMS returns DMSWinFiles.Instance whatever config is passed, and both path helpers return
 * null.
 */
using System;

using Mirilix;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.WinFile
{
    public class DMSWinFilesFactory : ADMSFactory
    {
        static public void Register()
        {
            DMSManager dms = DMSManager.Get();
            DMSWinFilesFactory dmsWinFilesFactory = new DMSWinFilesFactory(dms);
            dms.RegisterFactory(dmsWinFilesFactory);
        }

        public DMSWinFilesFactory(DMSManager pDMSManager)
            : base(pDMSManager, 100.0f, -1.0f)
        {
        }
        public override string Prefix { get { return (String.Empty); } }
        public override string RegKey { get { return ("WinFiles"); } }
        public override string DisplayName { get { return (Properties.Resources.StrMyComputer); } }
        public override bool CanCreateMoreThanOne { get { return (false); } }
        public override bool SelectionIntegration { get { return (true); } }
        public override bool ToolbarIntegration { get { return (true); } }

        public override string GetDisplayFilePath(string pFilePath)
        {
            return (null);
        }

        public override string GetFileName(string pFilePath)
        {
            return (null);
        }

        public override ADMSConfig CreateDMSConfig(int pIndex, bool pLoadFromPreferences)
        {
            // Config creation goes through DMSWinFilesConfig.Create and does not use
            // pLoadFromPreferences.
            return (DMSWinFilesConfig.Create(pIndex, this));
        }

        public override ADMS CreateDMS(ADMSConfig pDMSConfigItem)
        {
            return (DMSWinFiles.Instance);
        }
    }
}
