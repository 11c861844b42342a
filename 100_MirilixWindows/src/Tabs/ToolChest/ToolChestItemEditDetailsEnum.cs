/*
 * Byte-backed enum of tool chest item edit details, numbered explicitly with None at zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.Windows.Tabs.ToolChest {
  [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
  internal enum ToolChestItemEditDetailsEnum : byte {
    None = 0,
    Subject  = 1,
    Comment  = 2,
    Label    = 3,
  }
}
