/*
 * Hooks the Navisworks idle event so that a pending restart, flagged in the shared plugin state,
 * re-runs the export command once the application is idle, and then clears the flag.
 */
namespace NavisworksExportBIM
{
    using Autodesk.Navisworks.Api;
    using Autodesk.Navisworks.Api.Interop;
    using global::NavisworksExportBIM.Utils;

    internal class ApplicationEventHandler
    {
        public void Register()
        {
            Application.Idle += this.Application_Idle;
        }

        public void UnRegister()
        {
            Application.Idle -= this.Application_Idle;
        }

        private void Application_Idle(object sender, System.EventArgs e)
        {
            if (PluginState.Instance.CurrentStatus == PluginStatus.ToBeRestarted)
            {
                LcRmFrameworkInterface.ExecuteCommand(
                    "NavisworksPlugin.Brirario.ID_EXPORT_BIM",
                    LcUCIPExecutionContext.lcucilcRunPluginOnIdle);
                // The flag is reset right after queuing so that later idle ticks don't run the
                // command again.
                PluginState.Instance.CurrentStatus = PluginStatus.Default;
            }
        }
    }
}
