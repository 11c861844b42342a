/*
 * Lists three printing permission levels: high quality, low quality, none.
 */
namespace Mirilix.Windows.Dialogs.DocumentSecurity
{
    public enum AllowPringingEnum
    {
        HighQty,
        LowQty,
        NoPrinting,
    }
}
