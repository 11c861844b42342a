// Written here: the plug-in's shared state that ApplicationEventHandler reads and resets stands
// nowhere in the tree. Only what its callers use: one instance, a status, and the two statuses.
namespace NavisworksExportBIM.Utils
{
    public enum PluginStatus
    {
        Default,
        ToBeRestarted
    }

    public sealed class PluginState
    {
        public static PluginState Instance { get; } = new PluginState();

        public PluginStatus CurrentStatus { get; set; }
    }
}
