/*
 * Declares a COM-imported event interface with a single Modified call that takes an AcadObject.
 * Its GUID matches the first key that IAcadObjectEventsFactory registers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.Interop.Events.Broker0
{
    [ComImport()]
    [Guid("a0df146c-6a67-4497-b546-85af42b60244")]
    [InterfaceType(((short)(2)))]
    [TypeLibType(((short)(4096)))]
    public interface IAcadObjectEvents
    {
        
        [DispId(-1)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Modified(AcadObject param1);
    }
}
