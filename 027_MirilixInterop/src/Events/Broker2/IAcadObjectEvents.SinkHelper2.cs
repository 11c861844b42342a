/*
 * COM-visible Modified-event sink that adds no members. Handler storage and call forwarding come
 * entirely from SinkHelperBase and are exposed through the declared interfaces.
 */
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;
using Mirilix.Interop.Events.Broker.IAcadObjectEvents.SinkBase;

namespace Mirilix.Interop.Events.Broker2
{
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(true)]
    public class IAcadObjectEvents_SinkHelper: SinkHelperBase, IAcadObjectEvents, IAcadObjectEventsBroker
    {}
}
