using System;
using System.IO;

using Mirilix.Core.Localization;
using Mirilix.Framework.DMS;
using Mirilix.Script;

namespace Mirilix.Windows.Tabs.Studio.Projects.DMS
{
    /// <summary>
    /// Factory of the collaboration projects' connection entry in the document management list
    /// <remarks>To register this Factory, call the static Register method</remarks>
    /// </summary>
    public class DMSStudioProjectFactory : ADMSFactory
    {
        /// <summary>
        /// Registers the factory with the shared manager
        /// </summary>
        public static void Register()
        {
            DMSManager oDMSManager = DMSManager.Get();
            oDMSManager.RegisterFactory(new DMSStudioProjectFactory(oDMSManager));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDMSManager"></param>
        public DMSStudioProjectFactory(DMSManager pDMSManager)
            : base(pDMSManager, 4.0f, ADMSFactory.NO_PRIORITY)
        {
        }

        /// <summary>
        /// The prefix of a project file's path (studio://server/@project/path)
        /// </summary>
        public override string Prefix
        {
            get { return ScriptEngine.STUDIO_SERVER_PATH_PREFIX; }
        }

        /// <summary>
        /// The string by which this DMS is identified in a configuration file
        /// </summary>
        public override string RegKey
        {
            get { return DMSStudioProject.REG_STUDIOPROJECT; }
        }

        /// <summary>
        /// The display name of the DMS factory
        /// </summary>
        public override string DisplayName
        {
            get { return CoreLoc.Translated.StrStudioProject; }
        }

        /// <summary>
        /// The projects have one entry, made when the user signs in
        /// </summary>
        public override bool CanCreateMoreThanOne
        {
            get { return false; }
        }

        /// <summary>
        /// Project files are chosen in the collaboration tab, not through Select in DMS
        /// </summary>
        public override bool SelectionIntegration
        {
            get { return false; }
        }

        /// <summary>
        /// The projects' open and save entries sit in the File toolbar
        /// </summary>
        public override bool ToolbarIntegration
        {
            get { return true; }
        }

        /// <summary>
        /// A project path is shown as it is; any other path is not this DMS's
        /// </summary>
        public override string GetDisplayFilePath(string pFilePath)
        {
            if (StudioPathString.Validate(pFilePath))
            {
                return pFilePath;
            }
            return null;
        }

        /// <summary>
        /// The file name is the last part of the path inside the project
        /// </summary>
        public override string GetFileName(string pFilePath)
        {
            StudioPathString oPath = StudioPathString.FromString(pFilePath);
            if (oPath == null || string.IsNullOrEmpty(oPath.ProjectPartialPath))
            {
                return null;
            }
            return Path.GetFileName(oPath.ProjectPartialPath.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Creates the projects' configuration entry
        /// </summary>
        public override ADMSConfig CreateDMSConfig(int pIndex, bool pLoadFromPreferences)
        {
            return new DMSStudioProjectConfig(pIndex, this, pLoadFromPreferences);
        }

        /// <summary>
        /// Every projects' entry is served by the one DMSStudioProject, bound to that entry
        /// </summary>
        public override ADMS CreateDMS(ADMSConfig pDMSConfigItem)
        {
            if (pDMSConfigItem is DMSStudioProjectConfig)
            {
                ADMS oDMS = DMSStudioProject.Instance;
                oDMS.Initialize(pDMSConfigItem);
                return oDMS;
            }
            return null;
        }
    }
}
