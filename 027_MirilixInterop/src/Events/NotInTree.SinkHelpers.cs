// The per-version sinks that the factories name. Each is built like the other sinks (Broker1/5/6
// application sinks, Broker2/4 document and object sinks): the shared base does the forwarding, the
// class only names the version's event interface.
namespace Mirilix.Interop.Events.Broker0
{
    public class IAcadObjectEvents_SinkHelper : global::Mirilix.Interop.Events.Broker.IAcadObjectEvents.SinkBase.SinkHelperBase, IAcadObjectEvents, global::Mirilix.Interop.acad.IAcadObjectEventsBroker { }
    public class _DAcadDocumentEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadDocumentEvents.SinkBase.SinkHelperBase, _DAcadDocumentEvents, global::Mirilix.Interop.acad._DAcadDocumentEventsBroker { }
    public class _DAcadApplicationEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadApplicationEvents.SinkBase.SinkHelperBase, _DAcadApplicationEvents, global::Mirilix.Interop.acad._DAcadApplicationEventsBroker { }
}
namespace Mirilix.Interop.Events.Broker1
{
    public class IAcadObjectEvents_SinkHelper : global::Mirilix.Interop.Events.Broker.IAcadObjectEvents.SinkBase.SinkHelperBase, IAcadObjectEvents, global::Mirilix.Interop.acad.IAcadObjectEventsBroker { }
    public class _DAcadDocumentEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadDocumentEvents.SinkBase.SinkHelperBase, _DAcadDocumentEvents, global::Mirilix.Interop.acad._DAcadDocumentEventsBroker { }
}
namespace Mirilix.Interop.Events.Broker2
{
    public class _DAcadApplicationEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadApplicationEvents.SinkBase.SinkHelperBase, _DAcadApplicationEvents, global::Mirilix.Interop.acad._DAcadApplicationEventsBroker { }
}
namespace Mirilix.Interop.Events.Broker3
{
    public class _DAcadDocumentEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadDocumentEvents.SinkBase.SinkHelperBase, _DAcadDocumentEvents, global::Mirilix.Interop.acad._DAcadDocumentEventsBroker { }
    public class _DAcadApplicationEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadApplicationEvents.SinkBase.SinkHelperBase, _DAcadApplicationEvents, global::Mirilix.Interop.acad._DAcadApplicationEventsBroker { }
}
namespace Mirilix.Interop.Events.Broker4
{
    public class _DAcadApplicationEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadApplicationEvents.SinkBase.SinkHelperBase, _DAcadApplicationEvents, global::Mirilix.Interop.acad._DAcadApplicationEventsBroker { }
}
namespace Mirilix.Interop.Events.Broker5
{
    public class _DAcadDocumentEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadDocumentEvents.SinkBase.SinkHelperBase, _DAcadDocumentEvents, global::Mirilix.Interop.acad._DAcadDocumentEventsBroker { }
}
namespace Mirilix.Interop.Events.Broker7
{
    public class _DAcadApplicationEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadApplicationEvents.SinkBase.SinkHelperBase, _DAcadApplicationEvents, global::Mirilix.Interop.acad._DAcadApplicationEventsBroker { }
}
namespace Mirilix.Interop.Events.Broker8
{
    public class _DAcadApplicationEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadApplicationEvents.SinkBase.SinkHelperBase, _DAcadApplicationEvents, global::Mirilix.Interop.acad._DAcadApplicationEventsBroker { }
}
namespace Mirilix.Interop.Events.Broker9
{
    public class _DAcadApplicationEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadApplicationEvents.SinkBase.SinkHelperBase, _DAcadApplicationEvents, global::Mirilix.Interop.acad._DAcadApplicationEventsBroker { }
}
namespace Mirilix.Interop.Events.Broker10
{
    public class _DAcadApplicationEvents_SinkHelper : global::Mirilix.Interop.Events.Broker._DAcadApplicationEvents.SinkBase.SinkHelperBase, _DAcadApplicationEvents, global::Mirilix.Interop.acad._DAcadApplicationEventsBroker { }
}
