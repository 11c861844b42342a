/*
 * COM-visible document-event sink with an empty body, so all its behaviour is inherited from the
 * document SinkHelperBase. ClassInterfaceType.None means COM reaches it only through the listed
 * interfaces.
 */
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;
using Mirilix.Interop.Events.Broker._DAcadDocumentEvents.SinkBase;

namespace Mirilix.Interop.Events.Broker2
{
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(true)]
    public class _DAcadDocumentEvents_SinkHelper: SinkHelperBase, _DAcadDocumentEvents, _DAcadDocumentEventsBroker
    {}
}
