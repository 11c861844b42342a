using System.Text;

using Mirilix.Core.Localization;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.DMS
{
    /// <summary>
    /// The connection entry of the collaboration projects in the document management list; the
    /// preference panels find it by its type to carry the projects' checkout-on-open choice.
    /// </summary>
    public class DMSStudioProjectConfig : ADMSConfig
    {
        public DMSStudioProjectConfig(int pIndex, ADMSFactory pDMSFactory, bool pLoadFromPreferences)
            : base(pIndex, pDMSFactory, pLoadFromPreferences)
        {
        }

        public override string DisplayName
        {
            get
            {
                return !string.IsNullOrEmpty(m_sSiteAlias) ? m_sSiteAlias : CoreLoc.Translated.StrStudioProject;
            }
        }

        public override string DisplayNameFull
        {
            get
            {
                StringBuilder sbFullName = new StringBuilder();
                sbFullName.Append(CoreLoc.Translated.StrStudioProject);
                if (!string.IsNullOrEmpty(m_sSite))
                {
                    sbFullName.Append(" - ");
                    sbFullName.Append(!string.IsNullOrEmpty(m_sSiteAlias) ? m_sSiteAlias : m_sSite);
                }

                return sbFullName.ToString();
            }
        }
    }
}
