/*
 * Groups everything one settings view works with: the domain connection form, the currently
 * selected and searched groups, auto-map flags and a list of authentication modes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.AdminPortal.Models
{
    public class SettingsModel
    {
        /// <summary>
        /// Every reference member is created here, so a new instance has empty lists and a default
        /// connection model rather than nulls.
        /// </summary>
        public SettingsModel()
        {
            ConnectionSettings = new DomainConnectionSettingsModel();
            AuthorizedGroups = new List<DomainGroupModel>();
            GroupSearchResults = new List<DomainGroupModel>();
            RestrictedAuthModes = new List<AuthenticationModeEnu>();
        }

        public DomainConnectionSettingsModel ConnectionSettings { get; set; }

        [DisplayName("Currently Selected Groups")]
        public List<DomainGroupModel> AuthorizedGroups { get; set; }

        public List<DomainGroupModel> GroupSearchResults { get; set; }

        public bool AutoMapUsers { get; set; }

        public bool ViewAutoMapReport { get; set; }

        public bool PreviousReportExists { get; set; }

        public List<AuthenticationModeEnu> RestrictedAuthModes { get; set; }
    }
}
