/*
 * Names property kinds with single-bit values above EMPTY, so e.g. CUSTOM_SHEET_PROP | IS_CHILD
 * equals 10.
 */
namespace Mirilix.MilaVan.Interfaces231
{
  public enum PropertyFlags
  {
    EMPTY = 0,
    CUSTOM_SHEETSET_PROP = 1,
    CUSTOM_SHEET_PROP = 2,
    CUSTOM_SUBSET_PROP = 4,
    IS_CHILD = 8,
  }
}
