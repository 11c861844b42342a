namespace Mirilix.Interop.Events.Broker1 {
    using Broker._DAcadApplicationEvents.SinkBase;

    /// <summary>
    /// Provides a way for the COM event source to invoke .NET event handlers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public class _DAcadApplicationEvents_SinkHelper :
          SinkHelperBase
        , _DAcadApplicationEvents
        , acad._DAcadApplicationEventsBroker
    {
    }
}
