// The native C++ types that this C++/CLI image (the Bim2glTF writer wrapper) uses through pointers:
// the Microsoft C++ standard library's instantiations (std), the Microsoft glTF SDK's classes
// (Microsoft.glTF, a C++ library that no registry serves as .NET code), the C runtime's FILE
// (_iobuf), type_info, _Mbstatet and the wrapper's own native classes. A C++/CLI compiler emits
// each of them into the image as an opaque value type of the native size, marked NativeCppClass;
// the managed code only passes their addresses and reads whole words at fixed offsets. Sizes are
// the ones the code states (Bim2glTFWriter 168 bytes, path a 32-byte wide string); the others are
// given one pointer word (holders whose first word the code reads) or one byte (empty tag types).
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 168), NativeCppClass] internal struct Bim2glTFWriter { }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StreamWriter { }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _iobuf { }
[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass] internal struct type_info { }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Mbstatet { }

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AccessorListBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AccessorListCore { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AccessorListElement { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AccessorListHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AccessorListStorage { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AccessorRangeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AccessorVector { }
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass] internal struct AllocationTag { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AllocatorSource { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferListHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferRangeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferVector { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferViewHolderBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferViewListCore { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferViewListElement { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferViewListHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferViewListStorage { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferViewRangeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferViewVector { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ComparatorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ComparatorHandle { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DequeCursor { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ElementAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ElementSlot { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ExceptionStorage { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct FacetHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct FloatBuffer { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct FloatPointerHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GlbWriterArray { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GltfWriterArray { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GltfWriterSlot { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ItemCursor { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ItemNodeAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ItemNodeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ItemRangeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ItemRootPointer { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ItemRootSource { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct IteratorTagBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct IteratorWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ListHeadPointer { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ListIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ListNodeOffset { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ListRootPointer { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MapHeadPointer { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MapHeadSource { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MapNodeCursor { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MapNodeOffset { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MaterialRangeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MeshIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MeshListCore { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MeshListElement { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MeshPrimitiveAllocator2 { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MeshPrimitiveAllocatorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MeshPrimitiveArray { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MeshPrimitiveListHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MeshRangeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MorphTargetAllocatorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MorphTargetListHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeCompareFunctor { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListElement { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListHead { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListSentinel { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeRangeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PointerHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PolyElementSource { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PolyNodeVector { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PolyRangeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RawPointerSlot { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ResourceWriterHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct SetNodeCursor { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StreamWriterArray { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StringRangeOwner { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StringViewPointer { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TargetHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeHeadBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeNodeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WideCursor { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WideRangeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WideStringHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass] internal struct _Container_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass] internal struct _One_then_variadic_args_t { }
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass] internal struct _Really_trivial_ptr_iterator_tag { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Ref_count_base { }
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass] internal struct _Zero_then_variadic_args_t { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct cj { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct da { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ds { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ed { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ek { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct en { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ep { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct eq { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct fx { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct fz { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ha { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct iq { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct iw { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct iy { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct iz { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct jb { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct kv { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lm { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lo { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lq { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ls { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lv { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lw { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lz { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct me { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct mf { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct mg { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct nc { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct nd { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ng { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct nj { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct nt { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct nx { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct op { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ov { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ow { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct pa { }
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass] internal struct random_access_iterator_tag { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vw { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vy { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct xb { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct xg { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct xj { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct xk { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct xl { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct xw { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct xz { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ya { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct yb { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct yc { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct yd { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct yh { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct yi { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct yj { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct yl { }
}

namespace std.experimental.filesystem.v1
{
    [StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass] internal struct path { }
}

namespace Microsoft.glTF
{
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Accessor { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Buffer { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BufferView { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Extension { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GLBResourceWriter { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GLTFResourceWriter { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct IStreamWriter { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Material { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Mesh { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MeshPrimitive { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Node { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Orthographic { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Perspective { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ResourceWriter { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct hw { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct hy { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ia { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ic { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ie { }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ig { }
}
