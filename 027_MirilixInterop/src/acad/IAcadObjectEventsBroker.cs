/*
 * Holds a Modified handler delegate together with an integer cookie, both of them settable.
 */
namespace Mirilix.Interop.acad {
    public interface IAcadObjectEventsBroker
    {
        IAcadObjectEvents_ModifiedEventHandler ModifiedDelegate { get; set; }

        int DwCookie { get; set; }
    }
}
