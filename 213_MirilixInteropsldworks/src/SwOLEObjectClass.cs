/*
 * Forwards calls to a creatable COM class covering an object's buffer, its boundaries, selection,
 * refresh and activation. Each member is an extern stub that the runtime routes to the COM object.
 * Values come back through out and ref parameters or through return values, and no managed state
 * is kept.
 */
namespace Mirilix.Interop.sldworks
{
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("71702538-317C-4AF9-B5DE-01E8FD3D2676")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class SwOLEObjectClass : ISwOLEObject, SwOLEObject
    {

        /// <summary>
        /// OleBufferSize goes in by value, and the data comes back through a single out byte, whose
        /// address is what the marshaller hands to COM.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(6)]
        public virtual extern void IGetBuffer([System.Runtime.InteropServices.InAttribute()] int OleBufferSize, out byte BOleData);

        /// <summary>
        /// Boundary is an out double, so COM writes through the address of that one managed double.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(9)]
        public virtual extern void IGetBoundaries(out double Boundary);

        /// <summary>
        /// Boundary is passed by ref and marked In, so COM receives the address of the caller's
        /// double.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(10)]
        public virtual extern void ISetBoundaries([System.Runtime.InteropServices.InAttribute()] ref double Boundary);

        /// <summary>
        /// Append is passed to COM as is, and the bool result is returned unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(11)]
        public virtual extern bool Select([System.Runtime.InteropServices.InAttribute()] bool Append);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(12)]
        public virtual extern void Refresh();

        /// <summary>
        /// Active goes in, and the result is an object marshaled from IDispatch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(13)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object SetActive([System.Runtime.InteropServices.InAttribute()] bool Active);
    }
}
