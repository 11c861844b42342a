/*
 * Exposes Modified as a .NET event. ComEventInterface routes add and remove to
 * IAcadObjectEvents_EventProvider, which links the event to the IAcadObjectEvents sink.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComEventInterface(typeof (IAcadObjectEvents), typeof (IAcadObjectEvents_EventProvider))]
    [ComVisible(false)]
    [TypeLibType((short) 16)]
    public interface IAcadObjectEvents_Event
    {
        event IAcadObjectEvents_ModifiedEventHandler Modified;
    }
}
