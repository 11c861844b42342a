// The plug-in's shared state that ApplicationEventHandler reads and resets: one instance, a status,
// and the two statuses.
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
