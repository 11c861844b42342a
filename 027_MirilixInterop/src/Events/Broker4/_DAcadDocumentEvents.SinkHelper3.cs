/*
 * Same shape as the document-event sink in Broker2 but in its own namespace: an empty class
 * inheriting everything from SinkHelperBase, reachable from COM only through the listed
 * interfaces.
 */
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;
using Mirilix.Interop.Events.Broker._DAcadDocumentEvents.SinkBase;

namespace Mirilix.Interop.Events.Broker4
{
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(true)]
    public class _DAcadDocumentEvents_SinkHelper: SinkHelperBase, _DAcadDocumentEvents, _DAcadDocumentEventsBroker
    {}
}
