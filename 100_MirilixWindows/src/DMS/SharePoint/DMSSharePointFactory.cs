/*
 * Plugs SharePoint into the DMSManager singleton as a factory that describes the back end, creates
 * its configuration objects and builds a connection object for each configuration. Register must
 * be called with the input manager that every connection and document later uses. The connection
 * class is chosen from the configuration's authentication mode. Path helpers recognise the "SP:"
 * prefix without regard to case, and CleanSiteName normalises user-entered site addresses.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.SharePoint;

namespace Mirilix.Windows.DMS.SharePoint
{
    public class DMSSharePointFactory : ADMSFactory
    {

        public static void Register(InputManager inputManager)
        {
            var c = DMSManager.Get();
            c.RegisterFactory(new DMSSharePointFactory(c, inputManager));
        }

        private readonly InputManager _inputManager;

        public DMSSharePointFactory(DMSManager pDMSManager, InputManager inputManager) : base(pDMSManager, 1f, 2f)
        {
            _inputManager = inputManager;
        }

        public override string Prefix
        {
            get
            {
                return "SP:";
            }
        }

        public override string RegKey
        {
            get
            {
                return "SharePoint2007";
            }
        }

        public override string DisplayName => CoreLoc.Regional.StrSharePoint;

        public override bool CanCreateMoreThanOne
        {
            get
            {
                return true;
            }
        }

        public override bool SelectionIntegration
        {
            get
            {
                return true;
            }
        }

        public override bool ToolbarIntegration
        {
            get
            {
                return APreferences.Keg.DMSToolbarIntegrationOnly;
            }
        }

        public override bool SupportSingleDialogForMultipleConfigs => true;

        public override bool UseDocLibrary
        {
            get
            {
                return true;
            }
        }

        public override bool UseAlias => true;

        public override bool CacheListsFlag
        {
            get
            {
                return m_bCacheListsFlag;
            }
            set
            {
                m_bCacheListsFlag = value;
            }
        }

        /// <summary>
        /// The index and load flag are passed unchanged to the configuration constructor.
        /// </summary>
        public override ADMSConfig CreateDMSConfig(int pIndex, bool pLoadFromPreferences)
        {
            return new DMSSharePointConfig(pIndex, this, pLoadFromPreferences);
        }

        public override ADMS CreateDMS(ADMSConfig pDMSConfigItem)
        {
            // Configurations of any other type give null, so callers must handle a missing
            // connection.
            if (pDMSConfigItem is DMSSharePointConfig)
            {

                var authMode = pDMSConfigItem is DMSSharePointConfig config
                            ? config.AuthMode
                            : (DMSSharePointConfig.SharePointAuthMode)
                            (APreferences.Keg.DMSSharePointUseLegacyAuthentication_Default
                            ? 0
                            : 1);

                DMSSharePoint dms;
                // Legacy and AzureAD each get their own connection class; CSOM and any unlisted
                // mode value fall through to the CSOM connection.
                switch (authMode)
                {
                    case DMSSharePointConfig.SharePointAuthMode.Legacy:
                        dms = new DMSSharePointLegacy(_inputManager, m_oDMSManager);
                        break;

                    case DMSSharePointConfig.SharePointAuthMode.CSOM:
                    default:
                        dms = new DMSSharePointCsom(_inputManager, m_oDMSManager);
                        break;

                    case DMSSharePointConfig.SharePointAuthMode.AzureAD:
                        dms = new DMSSharepointGraphAPI(_inputManager, m_oDMSManager);
                        break;
                }
                // The connection is initialised with its configuration before being returned, so
                // callers receive it ready to use.
                dms.Initialize(pDMSConfigItem);
                return dms;
            }
            return null;
        }



        public override string GetDisplayFilePath(string pFilePath)
        {
            // Only prefixed paths are displayed unchanged; any other path, including null or
            // empty, gives null.
            if (!string.IsNullOrEmpty(pFilePath) && pFilePath.StartsWith("SP:", StringComparison.OrdinalIgnoreCase))
            {
                return pFilePath;
            }
            return null;
        }

        public override string GetFileName(string pFilePath)
        {
            if (!string.IsNullOrEmpty(pFilePath))
            {
                if (pFilePath.StartsWith("SP:", StringComparison.OrdinalIgnoreCase))
                {
                    var lastIndex = pFilePath.LastIndexOfAny(new[] { '/', '\\' });
                    if ((lastIndex > -1))
                    {
                        return pFilePath.Substring(lastIndex + 1);
                    }
                }
            }
            return null;
        }

        public override string CleanSiteName(string pNewSite)
        {

            if (!string.IsNullOrEmpty(pNewSite))
            {

                if (pNewSite.Contains("\\\\"))
                {
                    pNewSite = pNewSite.Replace($"http:{@"\\"}", "http://");
                    pNewSite = pNewSite.Replace($"https:{@"\\"}", "https://");
                }
                if (pNewSite.Contains("%"))
                {
                    // Decoding runs before trimming, so decoded spaces at either end are also
                    // trimmed.
                    pNewSite = WebUtil.BBUrlDecode(pNewSite, true);
                }
                pNewSite = pNewSite.Trim();
                pNewSite = pNewSite.TrimEnd('/');
                pNewSite = pNewSite + "/";
            }

            return pNewSite;
        }

        public override string GetBlankSiteErrorMessage()
        {
            return CoreLoc.Translated.ErrMsgEnterSharePointSite;
        }

        public override string GetUri(string pFilePath)
        {
            // Drops the first three characters without checking them, so callers must pass a path
            // that starts with "SP:".
            return pFilePath.Substring(3);
        }
    }

}
