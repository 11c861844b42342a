namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// The settings a tool set model is created with: whether it is numbered, hidden, collapsed,
    /// shown across all profiles (FromTopLevel) and shown as symbols. A copy of a tool set takes
    /// them from the set it copies.
    /// </summary>
    public class ToolSetParams
    {
        public ToolSetParams()
        {
        }

        public ToolSetParams(AToolSetModel pToolSet)
        {
            IsNumbered = pToolSet.IsNumbered;
            Hidden = !pToolSet.ShowToolSet;
            Collapsed = !pToolSet.IsExpanded;
            FromTopLevel = pToolSet.FromTopLevel;
            ViewSymbol = pToolSet.ViewSymbol;
        }

        public bool IsNumbered { get; set; }

        public bool Hidden { get; set; }

        public bool Collapsed { get; set; }

        public bool FromTopLevel { get; set; }

        public bool ViewSymbol { get; set; }
    }
}
