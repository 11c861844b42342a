namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// The template a tool chest entry is shown with: Header for a tool set, Content for one of
    /// its items.
    /// </summary>
    public enum ControlTemplateEnum
    {
        Header,
        Content,
    }
}
