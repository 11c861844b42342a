namespace Mirilix.Windows.Tabs.ToolChest {
  /// <summary>
  /// Selects which view a tool chest item is shown in.
  /// </summary>
  internal enum ToolChestItemDisplayMode {
    drawing,
    properties,
  }
}
