/*
 * Defines the common base for factories that create DMS configurations and DMS instances. Each
 * factory holds its DMSManager, a sort order and a priority given at construction. Subclasses must
 * supply identity strings, capability flags, path helpers and the two creation methods. The
 * virtual members give fallback answers that subclasses can override. Comparison uses only the
 * sort order, so sorting a list of factories orders them by the pSortOrder passed to the
 * constructor, and priority plays no part.
 */
using Mirilix.Properties;
using System;

namespace Mirilix.Framework.DMS
{
    public abstract class ADMSFactory : IComparable<ADMSFactory>
    {

        public const float NO_PRIORITY = -1;
        public const float PRIORITY_1 = 1;
        public const float PRIORITY_2 = 2;
        public const float PRIORITY_3 = 2;

        protected DMSManager m_oDMSManager;

        /// <summary>
        /// Read only by CompareTo; no property exposes it.
        /// </summary>
        protected float m_fSortOrder;

        /// <summary>
        /// Exposed through Priority but ignored by CompareTo.
        /// </summary>
        protected float m_fPriority;

        /// <summary>
        /// Starts false in the constructor; being protected, only subclasses can change it after
        /// that.
        /// </summary>
        protected bool m_bCacheListsFlag;

        public ADMSFactory(DMSManager pDMSManager, float pSortOrder, float pPriority)
        {
            m_oDMSManager = pDMSManager;
            m_fSortOrder = pSortOrder;
            m_fPriority = pPriority;
            m_bCacheListsFlag = false;
        }

        public DMSManager DMSManager
        {
            get
            {
                return m_oDMSManager;
            }
        }

        public float Priority
        {
            get
            {
                return m_fPriority;
            }
        }

        public abstract string Prefix
        {
            get;
        }

        public abstract string RegKey
        {
            get;
        }


        public abstract string DisplayName
        {
            get;
        }

        /// <summary>
        /// List and combo box controls that hold factory objects show this text, so they display
        /// DisplayName.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        public abstract ADMSConfig CreateDMSConfig(int pIndex, bool pLoadFromPreferences);


        public abstract ADMS CreateDMS(ADMSConfig pDMSConfigItem);

        public abstract bool CanCreateMoreThanOne
        {
            get;
        }

        public abstract bool SelectionIntegration
        {
            get;
        }

        public abstract bool ToolbarIntegration
        {
            get;
        }

        public abstract string GetDisplayFilePath(string pFilePath);

        public abstract string GetFileName(string pFilePath);

        #region From DMSMonikerBuilder

        public virtual bool AllowSessionAdd
        {
            get
            {
                return true;
            }
        }


        public virtual string SiteLabel
        {
            get
            {
                return Mirilix.Properties.Resources.StrSite;
            }
        }

        /// <summary>
        /// The default gives null rather than an empty array, so callers must check for null before
        /// enumerating.
        /// </summary>
        public virtual string[] GetPossibleDataSources()
        {
            return null;
        }

        public virtual bool UsePosibleDataSources
        {
            get
            {
                return false;
            }
        }

        public virtual bool SupportSingleDialogForMultipleConfigs
        {
            get
            {
                return false;
            }
        }

        public virtual bool UseDocLibrary
        {
            get
            {
                return false;
            }
        }

        public virtual bool UseAlias
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The default reports no detection and leaves pPath as passed; overrides can rewrite it
        /// through the ref parameter.
        /// </summary>
        public virtual bool AutodetectSite(ref string pPath)
        {
            return false;
        }

        public virtual bool CacheListsFlag
        {
            get
            {
                return m_bCacheListsFlag;
            }
            set {}
        }
        #endregion


        #region IComparable<ADMSFactory> Members

        /// <summary>
        /// Orders ascending by sort order; for example 1.5 against 2 gives -1, so List.Sort puts
        /// the lower sort order first, and equal sort orders give 0 whatever the priorities.
        /// </summary>
        public int CompareTo(ADMSFactory other)
        {
            if (m_fSortOrder > other.m_fSortOrder)
            {
                return 1;
            }
            else if (m_fSortOrder < other.m_fSortOrder)
            {
                return -1;
            }
            return 0;
        }

        #endregion

        /// <summary>
        /// The default returns the input unchanged, with no trimming or validation.
        /// </summary>
        public virtual string CleanSiteName(string pNewSite)
        {
            return pNewSite;
        }

        public virtual string GetBlankSiteErrorMessage()
        {
            return "";
        }
    }
}
