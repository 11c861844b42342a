namespace Mirilix.Windows.DocComponents
{
    /// <summary>
    /// Names of the document-management commands' images, given to their menu items by name.
    /// </summary>
    public enum DMSControlNames
    {
        DMSCheckIn,
        DMSCheckOut,
        DMSCheckOutUndo,
        DMSUpdateServerCopy
    }
}
