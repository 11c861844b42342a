extern alias revu100;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelMipConfigTests
    {
        /// <summary>
        /// The administrator's rights-management panel: on OK the client settings are stored, and
        /// the next panel opens on them.
        /// </summary>
        [Fact]
        public void OKStoresTheClientSettingsAndTheNextPanelShowsThem()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var panel = new PreferencePanelMipConfigViewModel();
            string[] before = { panel.ApplicationName, panel.ClientId, panel.TenantId };
            try
            {
                panel.ApplicationName = "Reviewer";
                panel.ClientId = "client-7";
                panel.TenantId = "tenant-3";
                panel.UpdateSettings();

                var next = new PreferencePanelMipConfigViewModel();
                Assert.Equal("Reviewer", next.ApplicationName);
                Assert.Equal("client-7", next.ClientId);
                Assert.Equal("tenant-3", next.TenantId);
            }
            finally
            {
                panel.ApplicationName = before[0];
                panel.ClientId = before[1];
                panel.TenantId = before[2];
                panel.UpdateSettings();
            }
        }
    }
}
