/*
 * Kind of pinned entry, numbered 0 to 2: folder, category or file.
 */
namespace Mirilix.Utilities.Redline.RecentFiles
{
  public enum PinnedItemType
  {
    Folder = 0,
    Category = 1,
    File = 2
  }
}
