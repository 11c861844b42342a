/*
 * Four display modes for tool chest items, the last named no.
 */
namespace Mirilix.Windows.Tabs.ToolChest {
  public enum ToolChestItemDisplayMode {
    drawing,
    properties,
    addInstance,
    no,
  }
}
