/*
 * This is the sink interface the server calls through its vtable rather than IDispatch, passing
 * the changed object as an interface pointer.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [TypeLibType((short)256)]
    [InterfaceType((short)1)]
    [Guid("6B854981-D908-4086-8AA1-9183B102ECA7")]
    public interface IAcadObjectEvents
    {
        void Modified([In] [MarshalAs(UnmanagedType.Interface)] AcadObject pObject);
    }
}
