/*
 * A COM-imported class with no managed bodies: each extern InternalCall method is forwarded by the
 * runtime to the underlying COM object, matched by its DispId. Together the methods show, hide,
 * activate and orient an annotation view, move annotations, and read its rotation and annotations.
 * ClassInterfaceType.None means callers work through the implemented interfaces.
 */
namespace Mirilix.Interop.sldworks;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport]
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
[Guid("C7956DC8-0EC1-44D3-92DD-C0AEA9F9F5BA")]
[ClassInterface(ClassInterfaceType.None)]
public class AnnotationViewClass : IAnnotationView, AnnotationView
{
	/// <summary>
	/// The count goes in as an int, and the result is marshalled as one COM interface pointer.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(3)]
	[return: MarshalAs(UnmanagedType.Interface)]
	public virtual extern Annotation IGetAnnotations([In] int AnnotationCount);

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(5)]
	public virtual extern bool Activate();

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(6)]
	public virtual extern bool ActivateAndReorient();

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(7)]
	public virtual extern bool Show();

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(8)]
	public virtual extern bool Hide();

	/// <summary>
	/// The argument is marshalled as a VARIANT.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(9)]
	public virtual extern bool MoveAnnotations([In][MarshalAs(UnmanagedType.Struct)] object AnnotationsToMove);

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(10)]
	public virtual extern bool Orient();

	/// <summary>
	/// Returns a VARIANT, whereas IGetViewRotation returns a plain double.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(11)]
	[return: MarshalAs(UnmanagedType.Struct)]
	public virtual extern object GetViewRotation();

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(12)]
	public virtual extern double IGetViewRotation();

	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(15)]
	public virtual extern bool IsShown();

	/// <summary>
	/// Both flags pass as bools, and the result comes back as a VARIANT.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[DispId(16)]
	[return: MarshalAs(UnmanagedType.Struct)]
	public virtual extern object GetAnnotations2([In] bool DimXpertOnly, [In] bool UnassignedInPlane);
}
