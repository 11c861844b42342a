using System.Drawing;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// A tool set's settings as a profile lists them: whether it is numbered, hidden, collapsed,
    /// shown across all profiles (FromTopLevel) and shown as symbols, with the title and icon the
    /// profile gives it. A tool set applies them through ApplyConfig; My Tools and Recents keep
    /// their own title and icon.
    /// </summary>
    public class ToolSetProfileConfigItem
    {
        public bool IsNumbered { get; set; }

        public bool Hidden { get; set; }

        public bool Collapsed { get; set; }

        public bool FromTopLevel { get; set; }

        public bool ViewSymbol { get; set; }

        public string Title { get; set; }

        public Image CustomIcon { get; set; }
    }
}
