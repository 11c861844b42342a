/*
 * Markup link whose destination is a sheet identified by its number.
 */
namespace Mirilix.Studio.Services
{
  public class MutableSheetLink : MutableMarkupLink, ISheetLink
  {
    public string SheetNumber { get; set; }
  }
}
