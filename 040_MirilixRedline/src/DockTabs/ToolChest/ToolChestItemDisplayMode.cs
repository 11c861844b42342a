/*
 * Chooses whether a tool chest item shows its drawing or its properties.
 */
namespace Mirilix.Redline.DockTabs.ToolChest
{
    internal enum ToolChestItemDisplayMode
    {
        drawing,
        properties
    }
}
