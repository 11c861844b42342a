/*
 * Decides whether the user-information dialog should appear, stores the user's choice, and sends
 * the dialog's answers as one analytics event. The show flag is a DWORD under the product's key in
 * HKEY_CURRENT_USER, and it is read only when analytics are enabled. Both registry paths log
 * exceptions and swallow them rather than throwing.
 */
using Mirilix.Admin.Library;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Support
{
    using AnalyticsCategory = Mirilix.Core.Analytics.AnalyticsCategory;

    public class UserInformationAnalyticsManager
    {
        private WinAnalyticsRegistryHelper _winAnalyticsRegistryHelper;

        public UserInformationAnalyticsManager(WinAnalyticsRegistryHelper winAnalyticsRegistryHelper)
        {
            _winAnalyticsRegistryHelper = winAnalyticsRegistryHelper;
        }

        public bool ShowDialog
        {
            get
            {
                try
                {
                    // With analytics off the dialog is never shown, whatever the registry holds.
                    if (!_winAnalyticsRegistryHelper.AnalyticsEnabled)
                    {
                        return false;
                    }
                    // GetValue returns the default 1 when the value is missing but null when the
                    // key is missing, hence the ?? 1, so a fresh profile shows the dialog; a
                    // non-int value makes the cast throw and lands in the catch.
                    return (int)(Registry.GetValue("HKEY_CURRENT_USER\\" + AdminConst.REG_KEY_MIRILIX_BASE, "ShowUserInformationDialog", (object)1) ?? 1) == 1;
                }
                catch (Exception e)
                {
                    AdminManager.log.Err("UserInformationDialog.ShowDialog", string.Empty, e);
                    // Any failure hides the dialog.
                    return false;
                }
            }
        }

        public void SetShowDialog(bool value)
        {
            try
            {
                // With RegistryValueKind.DWord the bool is stored as 1 or 0, which matches the ==
                // 1 test in ShowDialog.
                Registry.SetValue("HKEY_CURRENT_USER\\" + AdminConst.REG_KEY_MIRILIX_BASE, "ShowUserInformationDialog", value, RegistryValueKind.DWord);
            }
            catch (Exception e)
            {
                AdminManager.log.Err("UserInformationDialog.SetShowDialog", string.Empty, e);
            }
        }

        public void SendUserInformationAnalytics(DialogUserInformationAnalyticsViewModel viewModel)
        {
            // Unanswered fields are sent as empty strings, so every event carries all four keys.
            var analyticParameters = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("CompanyName", viewModel.Company ?? string.Empty),
                new KeyValuePair<string, string>("NumberOfEmployees", viewModel.SelectedNumberOfEmployees ?? string.Empty),
                new KeyValuePair<string, string>("Industry", viewModel.SelectedIndustry ?? string.Empty),
                new KeyValuePair<string, string>("Role", viewModel.SelectedRole ?? string.Empty)
            };
            UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.UserInformation, analyticParameters);
        }
    }
}
