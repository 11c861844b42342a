using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Localization;
using Mirilix.Framework.DMS.SharePoint;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.Preferences
{
    /// <summary>
    /// The SharePoint options of the file access panel. The panel hands in its staged values and
    /// reads them back only when the dialog ends with OK.
    /// </summary>
    public class DialogSharePointPreferencesViewModel : WindowViewModel
    {
        private DMSSharePointConfig.SharePointAuthMode _defaultAuthMode = DMSSharePointConfig.DefaultAuthMode;

        public DialogSharePointPreferencesViewModel()
        {
            AuthModes = DMSSharePointConfig.SupportedAuthModes
                .Select(mode => new DropDownItem<DMSSharePointConfig.SharePointAuthMode>(mode, DMSSharePointConfig.AuthModeToString(mode)))
                .ToList();
        }

        public override string Title => CoreLoc.Translated.StrSharePointOptions;

        public bool PromptCheckinComments { get; set; }

        public bool UseDefaultCredentials { get; set; }

        public bool PromptCheckoutIE { get; set; }

        public bool StoreLastAccessedFolder { get; set; }

        public bool TestIfSharePoint { get; set; }

        public bool AdvancedTestIfSharePoint { get; set; }

        public bool CacheSharePointFiles { get; set; }

        public bool UseExistingCookies { get; set; }

        public List<DropDownItem<DMSSharePointConfig.SharePointAuthMode>> AuthModes { get; }

        public DMSSharePointConfig.SharePointAuthMode DefaultAuthMode
        {
            get { return _defaultAuthMode; }
            set
            {
                if (_defaultAuthMode != value)
                {
                    _defaultAuthMode = value;
                    RaisePropertyChanged(nameof(DefaultAuthMode));
                    RaisePropertyChanged(nameof(SelectedAuthMode));
                }
            }
        }

        /// <summary>
        /// The entry of AuthModes that shows DefaultAuthMode.
        /// </summary>
        public DropDownItem<DMSSharePointConfig.SharePointAuthMode> SelectedAuthMode
        {
            get { return AuthModes.FirstOrDefault(item => item.Value == _defaultAuthMode); }
            set
            {
                if (value != null)
                {
                    DefaultAuthMode = value.Value;
                }
            }
        }
    }
}
