// Members of Module1 that Module1.cs calls. Module1.cs is a slice of the <Module> class of the C++/CLI
// Bim2glTF writer wrapper. Here: the C runtime calls (through the C runtime library, as the image calls
// them), operator new/delete, the standard library's aligned big allocation, node frees, float
// copy/push_back and string ordering, whose work Module1.cs itself spells out. The functions whose bodies
// are the rest of the image (the writer class, the glTF SDK and most standard-library instantiations) are
// declared below without a body (ForwardRef, as a C++/CLI image declares code defined elsewhere); reaching
// one fails at run time.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: InternalsVisibleTo("Mirilix.Tests")]

internal unsafe partial class Module1
{
    /// <summary>The process-wide writer GetSharedWriter creates once.</summary>
    internal static Bim2glTFWriter* clb;

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int fgetc(_iobuf* file);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int fputc(int character, _iobuf* file);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int ungetc(int character, _iobuf* file);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* memmove(void* destination, void* source, ulong count);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void* malloc(ulong size);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void free(void* block);

    /// <summary>operator new: malloc, a zero size taken as one byte, failure thrown (bad_alloc).</summary>
    internal static void* @new(ulong size)
    {
        void* block = malloc(size == 0ul ? 1ul : size);
        if (block == null)
        {
            throw new OutOfMemoryException();
        }
        return block;
    }

    /// <summary>Sized operator delete: the size is not needed to free the block.</summary>
    internal static void delete(void* block, ulong size)
    {
        free(block);
    }

    /// <summary>
    /// The standard library's allocation for blocks of 4096 bytes and more: 39 extra bytes, the
    /// result aligned to 32 and the block's own address kept in the word just before it.
    /// </summary>
    internal static void* hbo(ulong byteCount)
    {
        ulong blockSize = byteCount + 39ul;
        if (blockSize <= byteCount)
        {
            throw new OutOfMemoryException();
        }
        ulong container = (ulong)@new(blockSize);
        ulong* aligned = (ulong*)((container + 39ul) & ~31ul);
        aligned[-1] = container;
        return aligned;
    }

    /// <summary>Frees a float block allocated by AllocateFloatBuffer for count floats.</summary>
    private static void DeallocateFloatBuffer(float* block, ulong count)
    {
        ulong byteCount = count * 4ul;
        void* container = block;
        if (byteCount >= 4096ul)
        {
            container = (void*)((ulong*)block)[-1];
        }
        delete(container, byteCount);
    }

    /// <summary>Copies the floats first..last to destination and returns the end of the copy.</summary>
    internal static float* hmk(float* first, float* last, float* destination, std.ls* allocator)
    {
        ulong byteCount = (ulong)((byte*)last - (byte*)first);
        memmove(destination, first, byteCount);
        return (float*)((byte*)destination + byteCount);
    }

    /// <summary>
    /// push_back on a float vector (words: first, last, end of storage), growing it by half when
    /// full, as the standard library does.
    /// </summary>
    internal static void hwk(std.iq* values, float* value)
    {
        float** words = (float**)values;
        if (words[1] == words[2])
        {
            ulong size = (ulong)(words[1] - words[0]);
            ulong capacity = (ulong)(words[2] - words[0]);
            ulong grown = capacity + capacity / 2ul;
            if (grown < size + 1ul)
            {
                grown = size + 1ul;
            }
            float* block = AllocateFloatBuffer((std.ls*)values, grown);
            block[size] = *value;
            hmk(words[0], words[1], block, (std.ls*)values);
            if (words[0] != null)
            {
                DeallocateFloatBuffer(words[0], capacity);
            }
            words[0] = block;
            words[1] = block + size + 1;
            words[2] = block + grown;
            return;
        }
        *words[1] = *value;
        words[1]++;
    }

    /// <summary>
    /// Orders two std::string keys (32 bytes: 16-byte buffer or pointer, size, capacity) as
    /// string::compare does: bytes first, then length.
    /// </summary>
    internal static int hxa(std.NodeIteratorBase* left, std.NodeIteratorBase* right)
    {
        ulong leftSize = ((ulong*)left)[2];
        ulong rightSize = ((ulong*)right)[2];
        byte* leftChars = ((ulong*)left)[3] >= 16ul ? *(byte**)left : (byte*)left;
        byte* rightChars = ((ulong*)right)[3] >= 16ul ? *(byte**)right : (byte*)right;
        ulong common = leftSize < rightSize ? leftSize : rightSize;
        for (ulong i = 0; i < common; i++)
        {
            if (leftChars[i] != rightChars[i])
            {
                return leftChars[i] < rightChars[i] ? -1 : 1;
            }
        }
        return leftSize < rightSize ? -1 : (leftSize > rightSize ? 1 : 0);
    }

    /// <summary>Frees one list/tree node of the stated size (std::allocator keeps no state).</summary>
    internal static void DeallocateBlock88A(std.NodeListBase* allocator, std.NodeListElement* node)
    {
        delete((void*)node, 88ul);
    }

    internal static void DeallocateBlock88B(std.AccessorListCore* allocator, std.AccessorListElement* node)
    {
        delete((void*)node, 88ul);
    }

    internal static void DeallocateBlock96(std.BufferViewListCore* allocator, std.BufferViewListElement* node)
    {
        delete((void*)node, 96ul);
    }

    internal static void DeallocateBlock120(std.MeshListCore* allocator, std.MeshListElement* node)
    {
        delete((void*)node, 120ul);
    }

    // The rest of the image, declared without a body: the writer's constructor, the glTF SDK objects'
    // containers (destroy, add, find) and the filesystem path operations.
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern Bim2glTFWriter* hpf(Bim2glTFWriter* writer);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ghg(std.AllocatorSource* path);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern std.AllocatorSource* lsw(std.AllocatorSource* target, std.AllocatorSource* source);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern std.AllocatorSource* hwz(std.AllocatorSource* target, std.AllocatorSource* source);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern std.experimental.filesystem.v1.path* iwq(std.experimental.filesystem.v1.path* target, std.AllocatorSource* path);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern bool jji(std.AllocatorSource* left, std.AllocatorSource* right);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hks(std.fz* source, std.ep* target, std.ep list);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hlt(std.FloatBuffer* source, std.FacetHolder* target, std.FacetHolder list);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hmj(std.IteratorTagBase* first, std.IteratorTagBase* last);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hqi(Microsoft.glTF.ig* pointer);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hqk(Microsoft.glTF.ie* pointer);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hql(Microsoft.glTF.ic* pointer);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hrt(std.WideRangeBase* range, ushort* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hrv(std.WideRangeBase* range, ushort* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hyu(std.WideRangeBase* range);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hvt(std.StringRangeOwner* owner, std.NodeIteratorBase* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hvv(std.StringRangeOwner* owner, std.NodeIteratorBase* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ieg(std.StringRangeOwner* owner);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void hwa(std.MeshPrimitiveAllocatorBase* allocator, Microsoft.glTF.MeshPrimitive* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ien(std.MeshPrimitiveAllocatorBase* allocator);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ieq(std.MorphTargetAllocatorBase* allocator);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ibl(std.RawPointerSlot* slot);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ibp(std.ItemRangeBase* range);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void iby(std.ya* node);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ibz(std.yb* node);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ica(std.yc* node);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void icb(std.yd* node);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void icc(std.NodeRangeBase* node);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ici(std.MeshRangeBase* node);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ico(std.MaterialRangeBase* node);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void icu(std.yh* node);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void icv(std.yi* node);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void icy(std.BufferViewRangeBase* range);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void idg(std.BufferRangeBase* range);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ido(std.yj* node);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void idr(std.AccessorRangeBase* range);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ifc(std.PolyRangeBase* range);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void iju(std.xz* holder);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ipr(std.PolyElementSource* source);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ihp(std.NodeListSentinel* sentinel);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void iii(std.AccessorListBase* list);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void icg(std.NodeRangeBase* range, Microsoft.glTF.Node* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void icm(std.MeshRangeBase* range, Microsoft.glTF.Mesh* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void ics(std.MaterialRangeBase* range, Microsoft.glTF.Material* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void kph(std.BufferViewRangeBase* range, Microsoft.glTF.BufferView* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void idl(std.BufferRangeBase* range, Microsoft.glTF.Buffer* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern void idw(std.AccessorRangeBase* range, Microsoft.glTF.Accessor* value);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern std.AccessorListElement* jap(std.MapHeadSource* map, std.NodeIteratorBase* key);
    [MethodImpl(MethodImplOptions.ForwardRef)] internal static extern std.BufferViewListElement* jas(std.BufferViewHolderBase* map, std.NodeIteratorBase* key);
}
