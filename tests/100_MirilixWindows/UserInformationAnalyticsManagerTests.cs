extern alias revu100;
using System;
using Microsoft.Win32;
using Mirilix.Admin.Library;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using revu100::Mirilix.Windows.Support;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class UserInformationAnalyticsManagerTests
    {
        /// <summary>
        /// The user information dialog is offered while its per-user flag is on and analytics are
        /// enabled; turning the flag off, or analytics off, keeps it away.
        /// </summary>
        [Fact]
        public void DialogIsOfferedOnlyWhileItsFlagAndAnalyticsAreOn()
        {
            string testKey = @"Software\MirilixTests\" + Guid.NewGuid().ToString("N");
            string flagKey = @"HKEY_CURRENT_USER\" + AdminConst.REG_KEY_MIRILIX_BASE;
            object before = Registry.GetValue(flagKey, "ShowUserInformationDialog", null);
            var helper = new WinAnalyticsRegistryHelper(@"HKEY_CURRENT_USER\" + testKey + @"\Machine", @"HKEY_CURRENT_USER\" + testKey + @"\User", new BBRegistry());
            var manager = new UserInformationAnalyticsManager(helper);
            try
            {
                helper.AnalyticsEnabled = true;
                manager.SetShowDialog(true);
                Assert.True(manager.ShowDialog);

                manager.SetShowDialog(false);
                Assert.False(manager.ShowDialog);

                manager.SetShowDialog(true);
                helper.AnalyticsEnabled = false;
                Assert.False(manager.ShowDialog);
            }
            finally
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_MIRILIX_BASE, true))
                {
                    if (before != null)
                        key.SetValue("ShowUserInformationDialog", before, RegistryValueKind.DWord);
                    else
                        key?.DeleteValue("ShowUserInformationDialog", false);
                }
                Registry.CurrentUser.DeleteSubKeyTree(testKey, false);
            }
        }
    }
}
