internal unsafe partial class Module1
{
    /// <summary>
    /// Reads the base address held in the first eight bytes of slots and adds position times eight,
    /// so each slot is pointer-sized; position 3 gives base + 24. No bounds check is made, so
    /// position must lie inside the storage the base points to. The result stays valid only while
    /// that storage is not replaced.
    /// </summary>
    internal static std.en* GetSlotAddress(std.iz* slots, ulong position)
    {
        return (std.en*)(*(long*)slots + (long)(position * 8ul));
    }

    /// <summary>
    /// Returns a fixed constant whatever owner is; owner is never read, so any size check built on
    /// this compares against the constant alone.
    /// </summary>
    internal static ulong GetMaxCapacity(std.ow* owner)
    {
        return 329406144173384850ul;
    }

    /// <summary>
    /// Cast helpers like this one reinterpret the same address as another type. Nothing is read,
    /// copied or allocated, so the result aliases the argument and lives exactly as long as it
    /// does.
    /// </summary>
    internal static std.ow* CastToValuePointer(std.mf* value)
    {
        return (std.ow*)value;
    }

    internal static float* CastToFloatPointer(std.fz* value)
    {
        return (float*)value;
    }

    internal static std.ow* CastToOwPointer(std.ov* value)
    {
        return (std.ow*)value;
    }

    /// <summary>
    /// The second argument only selects this overload and is never read; the iterator comes back
    /// unchanged. ForwardLqSentinel below follows the same pattern.
    /// </summary>
    internal static std.lq* ForwardLqIterator(std.lq* iterator, std.lo* tag)
    {
        return iterator;
    }

    internal static std.lq* ForwardLqSentinel(std.lq* iterator, std.lm* sentinel)
    {
        return iterator;
    }

    /// <summary>
    /// Identity forwarders like this one return their argument untouched, so a write through the
    /// result lands on the caller's original object.
    /// </summary>
    internal static std.ds* ForwardDsPointer(std.ds* pointer)
    {
        return pointer;
    }

    internal static std.eq* ForwardEqPointer(std.eq* pointer)
    {
        return pointer;
    }

    internal static std.en* ForwardEnPointer(std.en* pointer)
    {
        return pointer;
    }

    internal static std.ek* ForwardEkPointer(std.ek* argument)
    {
        return argument;
    }

    internal static bool* ForwardBoolPointer(bool* argument)
    {
        return argument;
    }

    /// <summary>
    /// Copies the eight-byte pointer held at source into the first field of target; the tag only
    /// picks the overload. No Orthographic object is copied, so afterwards both locations hold the
    /// same address.
    /// </summary>
    internal static std.nd* ConstructOrthographicRef(std.nd* target, std._Zero_then_variadic_args_t tag, Microsoft.glTF.Orthographic** source)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal static Microsoft.glTF.Orthographic** ForwardOrthographicRef(Microsoft.glTF.Orthographic** argument)
    {
        return argument;
    }

    /// <summary>
    /// Copies the Perspective pointer at source into target's first field, in the same way as
    /// ConstructOrthographicRef; both then refer to one object.
    /// </summary>
    internal static std.nc* ConstructPerspectiveRef(std.nc* target, std._Zero_then_variadic_args_t tag, Microsoft.glTF.Perspective** source)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal static Microsoft.glTF.Perspective** ForwardPerspectiveRef(Microsoft.glTF.Perspective** argument)
    {
        return argument;
    }

    /// <summary>
    /// Does nothing with left, right or tag, so an assignment routed here leaves both objects
    /// exactly as they were.
    /// </summary>
    internal static void EmptyAssignCj(std.cj* left, std.cj* right, std.AllocationTag tag)
    {
    }

    internal static std.fx* ForwardFxPointer(std.fx* argument)
    {
        return argument;
    }

    /// <summary>
    /// Copies list by value into a local and passes that copy, with source and target, to hks. It
    /// then returns target so the call can be chained.
    /// </summary>
    internal static std.ep* CopyEpList(std.fz* source, std.ep* target, std.ep list)
    {
        std.ep copy = list;
        hks(source, target, copy);
        return target;
    }

    /// <summary>
    /// Returns pointer unchanged; the tag argument exists only to select this overload.
    /// </summary>
    internal static std.op* ForwardOpPointer(std.op* pointer, std.lz* tag)
    {
        return pointer;
    }

    internal static std.FloatPointerHolder* ForwardMbPointer(std.FloatPointerHolder* pointer, std.me* tag)
    {
        return pointer;
    }

    internal static std.ow* ForwardOwPointer(std.ow* pointer, std.mg* tag)
    {
        return pointer;
    }

    internal static std.ds* ForwardDsAlias(std.ds* argument)
    {
        return argument;
    }

    internal static std.eq* ForwardEqAlias(std.eq* argument)
    {
        return argument;
    }

    internal static std.en* ForwardEnAlias(std.en* argument)
    {
        return argument;
    }

    internal static std.ds* ForwardDsCopy(std.ds* argument)
    {
        return argument;
    }

    internal static std.eq* ForwardEqCopy(std.eq* argument)
    {
        return argument;
    }

    internal static std.en* ForwardEnCopy(std.en* argument)
    {
        return argument;
    }

    /// <summary>
    /// Like EmptyAssignCj, this ignores all three arguments and changes nothing.
    /// </summary>
    internal static void EmptyAssignEd(std.ed* left, std.ed* right, std.AllocationTag tag)
    {
    }

    /// <summary>
    /// Returns the same IteratorTagBase address it is given, with no read or write.
    /// </summary>
    internal static std.IteratorTagBase* ForwardIxPointer(std.IteratorTagBase* argument)
    {
        return argument;
    }

    internal static std.nx** ForwardNxRef(std.nx** argument)
    {
        return argument;
    }

    internal static std.nt* ForwardNtPointer(std.nt* value)
    {
        return value;
    }

    /// <summary>
    /// Dereferences pointer to get a stored address and offsets it by 16 bytes, yielding the
    /// address of a field inside that block, not the field's value. If the stored address is zero,
    /// the result is just 16 and must not be dereferenced.
    /// </summary>
    internal static std.IteratorTagBase* GetSentinelPlus16(std.eq* pointer)
    {
        return (std.IteratorTagBase*)(*(long*)pointer + 16L);
    }

    /// <summary>
    /// Writes zero over the held pointer without freeing what it pointed to, then returns the same
    /// holder so the call can be chained. ZeroDaPointer below does the same for da.
    /// </summary>
    internal static std.eq* ZeroEqPointer(std.eq* pointer)
    {
        *(long*)pointer = 0L;
        return pointer;
    }

    internal static std.da* ZeroDaPointer(std.da* pointer)
    {
        *(long*)pointer = 0L;
        return pointer;
    }

    /// <summary>
    /// Returns a fixed constant; owner is not read. GetMaxCountMb below returns the same value for
    /// its own holder type.
    /// </summary>
    internal static ulong GetMaxCountIy(std.iy* owner)
    {
        return 230584300921369395ul;
    }

    /// <summary>
    /// Reinterprets the first four bytes of buffer as a float and returns that value; nothing is
    /// checked or converted.
    /// </summary>
    internal static float ReadFloatValue(std.FloatBuffer* buffer)
    {
        return *(float*)buffer;
    }

    /// <summary>
    /// Works like GetSlotAddress: base address from nodes' first field plus position × 8, so
    /// position 2 gives base + 16. There is no bounds check.
    /// </summary>
    internal static std.eq* GetNodeAtIndex(std.iw* nodes, ulong position)
    {
        return (std.eq*)(*(long*)nodes + (long)(position * 8ul));
    }

    internal static ulong GetMaxCountMb(std.FloatPointerHolder* owner)
    {
        return 230584300921369395ul;
    }

    internal static float* CastToFloatSlot(std.FloatBuffer* buffer)
    {
        return (float*)buffer;
    }

    /// <summary>
    /// Copies the pointer-sized first field of source into target, so both hold the same address;
    /// no pointed-to data is duplicated.
    /// </summary>
    internal static std.en* CopyEpToEn(std.ep* source, std.en* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal static std.ep* ForwardEpPointer(std.ep* argument)
    {
        return argument;
    }

    internal static std.IteratorTagBase* ForwardIxAlias(std.IteratorTagBase* argument)
    {
        return argument;
    }

    /// <summary>
    /// Same shape as CopyEpList: list is copied into a local, handed to hlt with source and target,
    /// and target is returned for chaining.
    /// </summary>
    internal static std.FacetHolder* CopyEtList(std.FloatBuffer* source, std.FacetHolder* target, std.FacetHolder list)
    {
        std.FacetHolder copy = list;
        hlt(source, target, copy);
        return target;
    }

    /// <summary>
    /// Reads the Extension pointer out of source, clears source, then writes the pointer into
    /// target, so exactly one holder keeps it. Because target is written last, moving a holder onto
    /// itself leaves the original pointer in place instead of zero. Whatever target held before is
    /// overwritten without being released.
    /// </summary>
    internal static std.jb* MoveExtensionOwnership(std.jb* target, std.jb* source)
    {
        Microsoft.glTF.Extension* extension = (Microsoft.glTF.Extension*)*(long*)source;
        *(long*)source = 0L;
        *(long*)target = (long)extension;
        return target;
    }

    internal static std.ls* ForwardLsAllocator(std.ls* allocator, std.ls* other)
    {
        return allocator;
    }

    internal static std.ls* CastToLsPointer(std.TargetHolder* holder)
    {
        return (std.ls*)holder;
    }

    /// <summary>
    /// Hands the held Extension pointer back to the caller and zeroes the holder, so the holder no
    /// longer refers to it. On an empty holder it returns null and leaves zero in place.
    /// </summary>
    internal static Microsoft.glTF.Extension* ReleaseExtensionPointer(std.jb* holder)
    {
        long extension = *(long*)holder;
        *(long*)holder = 0L;
        return (Microsoft.glTF.Extension*)extension;
    }

    internal static std.ls* CastToLsFromNg(std.ng* holder)
    {
        return (std.ls*)holder;
    }

    /// <summary>
    /// Returns the same constant that AllocateFloatBuffer uses as its overflow bound; owner is not
    /// read.
    /// </summary>
    internal static ulong GetMaxCountIq(std.iq* owner)
    {
        return 4611686018427387903ul;
    }

    /// <summary>
    /// Converts a float count into a byte count, then picks an allocation path by size; the
    /// allocator argument is never used. Above the constant, count × 4 would no longer fit in a
    /// ulong: the first such count times four equals 2^64, which wraps to 0. To prevent that,
    /// byteCount is saturated to ulong.MaxValue, which then takes the large-block path.
    /// </summary>
    internal static float* AllocateFloatBuffer(std.ls* allocator, ulong count)
    {
        ulong byteCount = count * 4ul;
        if (4611686018427387903ul < count)
        {
            byteCount = ulong.MaxValue;
        }
        void* block;
        // Blocks of 4096 bytes or more go to hbo, and smaller non-empty ones go to @new. For
        // example, count 1024 gives exactly 4096 bytes and uses hbo, while count 10 gives 40 bytes
        // and uses @new.
        if (byteCount >= 4096ul)
        {
            block = hbo(byteCount);
        }
        else if (byteCount != 0ul)
        {
            block = @new(byteCount);
        }
        else
        {
            // A zero count allocates nothing and returns null, so an empty range produces a null
            // buffer.
            block = null;
        }
        return (float*)block;
    }

    internal static Microsoft.glTF.Extension** CastToExtensionArray(std.lv* holder)
    {
        return (Microsoft.glTF.Extension**)holder;
    }

    internal static std.eq* CopyEtToEq(std.FacetHolder* source, std.eq* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Returns the same fixed constant as GetMaxCountIq, without reading the allocator.
    /// </summary>
    internal static ulong GetMaxCountLs(std.ls* allocator)
    {
        return 4611686018427387903ul;
    }

    internal static Microsoft.glTF.Extension** CastToExtensionArrayNj(std.nj* holder)
    {
        return (Microsoft.glTF.Extension**)holder;
    }

    /// <summary>
    /// Passes only first and last to hmj; the allocator argument is ignored.
    /// </summary>
    internal static void DeallocateIxNode(std.FloatPointerHolder* allocator, std.IteratorTagBase* first, std.IteratorTagBase* last)
    {
        hmj(first, last);
    }

    internal static std.FacetHolder* ForwardEtPointer(std.FacetHolder* argument)
    {
        return argument;
    }

    /// <summary>
    /// Forwards the source range and destination to hmk, reinterpreting the allocator as ls*. The
    /// returned pointer is whatever hmk produces.
    /// </summary>
    internal static float* CopyFloatRange(std.iq* allocator, float* first, float* last, float* destination)
    {
        return hmk(first, last, destination, (std.ls*)allocator);
    }

    internal static std.lw* ForwardLwPointer(std.lw* argument)
    {
        return argument;
    }

    /// <summary>
    /// Stores extension in the holder's first field and returns the holder. deleter is not kept, so
    /// nothing about it survives in holder.
    /// </summary>
    internal static std.lv* StoreExtensionPointer(std.lv* holder, Microsoft.glTF.Extension* extension, std.lw* deleter)
    {
        *(long*)holder = (long)extension;
        return holder;
    }

    /// <summary>
    /// Subtracts the two stored addresses to get a byte distance, then shifts right by 2 to divide
    /// by the four-byte float size. First at 0x1000 and last at 0x1010 give 16 bytes, which is 4
    /// floats. Since the shift is on a signed long, a last that precedes first yields a negative
    /// count.
    /// </summary>
    internal static long CountFloatRange(float** first, float** last)
    {
        return *(long*)last - *(long*)first >> 2;
    }

    /// <summary>
    /// Copies the Extension pointer from source into target's first field; both tag and deleter are
    /// ignored.
    /// </summary>
    internal static std.nj* ConstructExtensionRef(std.nj* target, std._One_then_variadic_args_t tag, std.lw* deleter, Microsoft.glTF.Extension** source)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    internal static float* ForwardFloatPointer(float* pointer)
    {
        return pointer;
    }

    /// <summary>
    /// Same arithmetic as CountFloatRange; the random-access tag only selects the overload.
    /// </summary>
    internal static long CountRandomAccessRange(float** first, float** last, std.random_access_iterator_tag tag)
    {
        return *(long*)last - *(long*)first >> 2;
    }

    /// <summary>
    /// Returns source unchanged; count is not read.
    /// </summary>
    internal static float* ForwardFloatSource(float* source, long count)
    {
        return source;
    }

    /// <summary>
    /// Returns the tag pointer; first and last are not examined.
    /// </summary>
    internal static std._Really_trivial_ptr_iterator_tag* ForwardTrivialIteratorTag(std._Really_trivial_ptr_iterator_tag* tag, float** first, float** last)
    {
        return tag;
    }

    /// <summary>
    /// Overwrites the address stored in iterator with value; nothing is read or freed.
    /// </summary>
    internal static void AssignFloatIterator(float** iterator, float* value)
    {
        *(long*)iterator = (long)value;
    }

    internal static Microsoft.glTF.Extension** ForwardExtensionRef(Microsoft.glTF.Extension** argument)
    {
        return argument;
    }

    /// <summary>
    /// Doubles count to turn UTF-16 code units into bytes before calling memmove, which allows
    /// overlapping ranges; count 5 moves 10 bytes. It returns destination, as memmove does.
    /// </summary>
    internal static char* wmemmove(char* destination, char* source, ulong count)
    {
        return (char*)memmove((void*)destination, (void*)source, count * 2ul);
    }

    internal static float GetFloatMaxValue()
    {
        return float.MaxValue;
    }

    /// <summary>
    /// float.MinValue is the most negative finite float, not the smallest positive one.
    /// </summary>
    internal static float GetFloatMinValue()
    {
        return float.MinValue;
    }

    /// <summary>
    /// Compares only the single byte at each address, not whole strings.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreCharsEqual(sbyte* left, sbyte* right)
    {
        return *left == *right;
    }

    /// <summary>
    /// Keeps only the low byte of the int; values outside -128..127 lose their upper bits, so 300
    /// becomes 44.
    /// </summary>
    internal static sbyte ReadMetaAsSByte(int* meta)
    {
        return (sbyte)(*meta);
    }

    /// <summary>
    /// Goes through byte so the result is always 0..255. An sbyte of -1 becomes 255, which keeps
    /// real characters distinct from the -1 returned by GetEofValue.
    /// </summary>
    internal static int ReadCharAsByte(sbyte* character)
    {
        return (byte)(*character);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreIntsEqual(int* left, int* right)
    {
        return *left == *right;
    }

    /// <summary>
    /// Maps the -1 end-of-file value to 0 and passes every other value through unchanged, so 65
    /// stays 65.
    /// </summary>
    internal static int ReadMetaOrZero(int* meta)
    {
        int value = *meta;
        int result;
        if (value == -1)
        {
            result = 0;
        }
        else
        {
            result = value;
        }
        return result;
    }

    /// <summary>
    /// -1 matches the end-of-file result of fgetc, fputc and ungetc that the byte helpers below
    /// test for.
    /// </summary>
    internal static int GetEofValue()
    {
        return -1;
    }

    /// <summary>
    /// Does nothing; copying container bookkeeping through here has no effect on either side.
    /// </summary>
    internal static void EmptyContainerBaseAssign(std._Container_base0* left, std._Container_base0* right)
    {
    }

    /// <summary>
    /// Does nothing, so no count is decremented and nothing is freed when this is called.
    /// </summary>
    internal static void NoOpRefCountRelease(std._Ref_count_base* counter)
    {
    }

    /// <summary>
    /// Returns null whatever type is asked for; neither argument is examined.
    /// </summary>
    internal static void* GetNullRefCountInfo(std._Ref_count_base* counter, type_info* type)
    {
        return null;
    }

    internal static std.IteratorWrapper* ForwardFwPointer(std.IteratorWrapper* pointer)
    {
        return pointer;
    }

    /// <summary>
    /// Reinterprets the path as its AllocatorSource view and passes it to ghg, then returns the
    /// same path for chaining.
    /// </summary>
    internal static std.experimental.filesystem.v1.path* ClearPath(std.experimental.filesystem.v1.path* path)
    {
        ghg((std.AllocatorSource*)path);
        return path;
    }

    /// <summary>
    /// Delegates to lsw with both paths reinterpreted as AllocatorSource and returns target.
    /// CopyPathInPlace below does the same through hwz.
    /// </summary>
    internal static std.experimental.filesystem.v1.path* AssignPath(std.experimental.filesystem.v1.path* target, std.experimental.filesystem.v1.path* source)
    {
        lsw((std.AllocatorSource*)target, (std.AllocatorSource*)source);
        return target;
    }

    internal static std.experimental.filesystem.v1.path* CopyPathInPlace(std.experimental.filesystem.v1.path* target, std.experimental.filesystem.v1.path* source)
    {
        hwz((std.AllocatorSource*)target, (std.AllocatorSource*)source);
        return target;
    }

    /// <summary>
    /// Returns iwq's own result directly, rather than target, so the two need not be the same
    /// pointer.
    /// </summary>
    internal static std.experimental.filesystem.v1.path* AppendPathReturning(std.experimental.filesystem.v1.path* target, std.experimental.filesystem.v1.path* path)
    {
        return iwq(target, (std.AllocatorSource*)path);
    }

    internal static std.AllocatorSource* CastToPathBase(std.experimental.filesystem.v1.path* path)
    {
        return (std.AllocatorSource*)path;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ArePathsEqual(std.experimental.filesystem.v1.path* left, std.experimental.filesystem.v1.path* right)
    {
        return jji((std.AllocatorSource*)left, (std.AllocatorSource*)right);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ReadByteFromFile(sbyte* value, _iobuf* file)
    {
        int character = fgetc(file);
        if (character == -1)
        {
            return false;
        }
        *value = (sbyte)character;
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool WriteByteToFile(sbyte value, _iobuf* file)
    {
        return fputc(value, file) != -1;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool UngetByteFromFile(sbyte* value, _iobuf* file)
    {
        return ungetc((byte)(*value), file) != -1;
    }

    /// <summary>
    /// Neither releases nor touches the writer.
    /// </summary>
    internal static void DisposeStreamWriter(Microsoft.glTF.IStreamWriter* writer)
    {
    }

    /// <summary>
    /// Creates one Bim2glTFWriter on first use, keeps it in clb, and returns that same instance on
    /// every later call while clb is non-null.
    /// </summary>
    internal static Bim2glTFWriter* GetSharedWriter()
    {
        if (clb == null)
        {
            // Allocates 168 raw bytes, then constructs the writer in them through hpf.
            Bim2glTFWriter* memory = (Bim2glTFWriter*)@new(168ul);
            bool constructed = false;
            Bim2glTFWriter* instance;
            try
            {
                if (memory != null)
                {
                    instance = hpf(memory);
                }
                else
                {
                    // A null from @new leaves instance null, so clb stays null and the next call
                    // tries the allocation again.
                    instance = null;
                }
                constructed = true;
            }
            finally
            {
                // If hpf throws, constructed is still false, so the raw bytes are freed with the
                // same 168-byte size before the exception propagates. In that case clb is never
                // assigned.
                if (!constructed)
                {
                    delete((void*)memory, 168ul);
                }
            }
            // clb is assigned only after construction has finished, so it never holds a half-built
            // writer.
            clb = instance;
        }
        return clb;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEmitColoredPoints(Bim2glTFWriter* t, sbyte* repguid, uint tuplesize, float* points_input, float r, float g, float b, float a)
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEmitColoredPointsAlt(Bim2glTFWriter* t, sbyte* repguid, uint tuplesize, float* points_input, float r, float g, float b, float a)
    {
        return true;
    }

    /// <summary>
    /// Reinterprets the pointer as ie* and passes it to hqk. The next two methods follow the same
    /// pattern with hql and hqi.
    /// </summary>
    internal static void ReleaseIaPointer(Microsoft.glTF.ia* pointer)
    {
        hqk((Microsoft.glTF.ie*)pointer);
    }

    internal static void ReleaseHyPointer(Microsoft.glTF.hy* pointer)
    {
        hql((Microsoft.glTF.ic*)pointer);
    }

    internal static void ReleaseHwPointer(Microsoft.glTF.hw* pointer)
    {
        hqi((Microsoft.glTF.ig*)pointer);
    }

    /// <summary>
    /// Reinterprets the pointer as a RawPointerSlot and passes it to ibl, the same helper
    /// ReleaseXvNode uses.
    /// </summary>
    internal static void ReleaseXbPointer(std.xb* pointer)
    {
        ibl((std.RawPointerSlot*)pointer);
    }

    /// <summary>
    /// Delegates to hrt. SetXhValueAlt uses hrv with the same arguments, and ResetXh passes only
    /// the range to hyu.
    /// </summary>
    internal static void SetXhValue(std.WideRangeBase* range, ushort* value)
    {
        hrt(range, value);
    }

    internal static void SetXhValueAlt(std.WideRangeBase* range, ushort* value)
    {
        hrv(range, value);
    }

    internal static void ResetXh(std.WideRangeBase* range)
    {
        hyu(range);
    }

    internal static std.StringViewPointer* ForwardXiPointer(std.StringViewPointer* pointer)
    {
        return pointer;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreWaDifferent(std.ListRootPointer* left, std.ListRootPointer* right)
    {
        return *(long*)left != *(long*)right;
    }

    /// <summary>
    /// Passes the storage, reinterpreted as a NodeListSentinel, to ihp, then returns it for
    /// chaining; ReleaseWaNode uses the same call.
    /// </summary>
    internal static std.ExceptionStorage* ReleaseXmNode(std.ExceptionStorage* storage)
    {
        ihp((std.NodeListSentinel*)storage);
        return storage;
    }

    /// <summary>
    /// Like GetSentinelPlus16 but offsets 32 bytes into the block whose address is stored. A zero
    /// stored address gives 32, which must not be dereferenced.
    /// </summary>
    internal static std.ListNodeOffset* GetXmEndPlus32(std.ExceptionStorage* storage)
    {
        return (std.ListNodeOffset*)(*(long*)storage + 32L);
    }

    /// <summary>
    /// Copies the stored address from source to target so both refer to the same node.
    /// </summary>
    internal static std.ExceptionStorage* CopyXoToXm(std.NodeCompareFunctor* source, std.ExceptionStorage* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreWcDifferent(std.AccessorListStorage* left, std.AccessorListStorage* right)
    {
        return *(long*)left != *(long*)right;
    }

    internal static std.MeshPrimitiveListHolder* ReleaseXqNode(std.MeshPrimitiveListHolder* holder)
    {
        iii((std.AccessorListBase*)holder);
        return holder;
    }

    /// <summary>
    /// Offsets 32 bytes into the block whose address holder stores; GetXqEndPlus32Alt below is
    /// identical.
    /// </summary>
    internal static std.MapNodeOffset* GetXqEndPlus32(std.MeshPrimitiveListHolder* holder)
    {
        return (std.MapNodeOffset*)(*(long*)holder + 32L);
    }

    internal static std.MeshPrimitiveListHolder* CopyXsToXq(std.MapHeadSource* source, std.MeshPrimitiveListHolder* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreWdDifferent(std.BufferViewListStorage* left, std.BufferViewListStorage* right)
    {
        return *(long*)left != *(long*)right;
    }

    internal static std.BufferListHolder* CopyXtToXu(std.BufferViewHolderBase* source, std.BufferListHolder* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasGpValue(std.ComparatorBase* comparator)
    {
        return *(long*)comparator != 0L;
    }

    /// <summary>
    /// Returns a fixed 0 without reading converter; ReturnSixState likewise returns a fixed 6.
    /// </summary>
    internal static int ReturnZeroState(std.ha* converter)
    {
        return 0;
    }

    internal static int ReturnSixState(std.ha* converter)
    {
        return 6;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsHaIncomplete(std.ha* converter)
    {
        return false;
    }

    /// <summary>
    /// Sets *next to first and returns 0 without reading the range or the state, so no input is
    /// consumed.
    /// </summary>
    internal static int StubMbConvertFirst(std.ha* converter, _Mbstatet* state, sbyte* first, sbyte* last, sbyte** next)
    {
        *(long*)next = (long)first;
        return 0;
    }

    internal static void ReleaseXvNode(std.RawPointerSlot* slot)
    {
        ibl(slot);
    }

    /// <summary>
    /// Reinterprets the same address as another range type; CastToHzPointer and CastToIbPointer
    /// below do likewise.
    /// </summary>
    internal static std.AccessorRangeBase* CastToHxPointer(Microsoft.glTF.hw* pointer)
    {
        return (std.AccessorRangeBase*)pointer;
    }

    internal static std.BufferViewRangeBase* CastToHzPointer(Microsoft.glTF.hy* pointer)
    {
        return (std.BufferViewRangeBase*)pointer;
    }

    internal static std.BufferRangeBase* CastToIbPointer(Microsoft.glTF.ia* pointer)
    {
        return (std.BufferRangeBase*)pointer;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasXwValue(std.xw* holder)
    {
        return *(long*)holder != 0L;
    }

    internal static void ReleaseXxNode(std.ItemRangeBase* range)
    {
        ibp(range);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreXyDifferent(std.ItemRootSource* left, std.ItemRootSource* right)
    {
        return *(long*)left != *(long*)right;
    }

    internal static std.vw* CopyXzToVw(std.xz* source, std.vw* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Each Release wrapper from here on passes its argument to a single helper and adds no logic
    /// of its own.
    /// </summary>
    internal static void ReleaseYaNode(std.ya* node)
    {
        iby(node);
    }

    internal static void ReleaseYbNode(std.yb* node)
    {
        ibz(node);
    }

    internal static void ReleaseYcNode(std.yc* node)
    {
        ica(node);
    }

    internal static void ReleaseYdNode(std.yd* node)
    {
        icb(node);
    }

    internal static void ReleaseYeNode(std.NodeRangeBase* node)
    {
        icc(node);
    }

    internal static void ReleaseYfNode(std.MeshRangeBase* node)
    {
        ici(node);
    }

    internal static void ReleaseYgNode(std.MaterialRangeBase* node)
    {
        ico(node);
    }

    internal static void ReleaseYhNode(std.yh* node)
    {
        icu(node);
    }

    internal static void ReleaseYiNode(std.yi* node)
    {
        icv(node);
    }

    /// <summary>
    /// Reads the BufferView address stored in the range's first field. GetBufferPointer and
    /// GetAccessorPointer do the same for their element types.
    /// </summary>
    internal static Microsoft.glTF.BufferView* GetBufferViewPointer(std.BufferViewRangeBase* range)
    {
        return (Microsoft.glTF.BufferView*)*(long*)range;
    }

    internal static void ReleaseBufferViewNode(std.BufferViewRangeBase* range)
    {
        icy(range);
    }

    internal static Microsoft.glTF.Buffer* GetBufferPointer(std.BufferRangeBase* range)
    {
        return (Microsoft.glTF.Buffer*)*(long*)range;
    }

    internal static void ReleaseBufferNode(std.BufferRangeBase* range)
    {
        idg(range);
    }

    internal static void ReleaseYjNode(std.yj* node)
    {
        ido(node);
    }

    internal static Microsoft.glTF.Accessor* GetAccessorPointer(std.AccessorRangeBase* range)
    {
        return (Microsoft.glTF.Accessor*)*(long*)range;
    }

    internal static void ReleaseAccessorNode(std.AccessorRangeBase* range)
    {
        idr(range);
    }

    /// <summary>
    /// Uses a 32-byte stride over the base address held by owner, so position 2 gives base + 64;
    /// there is no bounds check.
    /// </summary>
    internal static std.NodeIteratorBase* GetIjAtIndex(std.StringRangeOwner* owner, ulong position)
    {
        return (std.NodeIteratorBase*)(*(long*)owner + (long)(position * 32ul));
    }

    /// <summary>
    /// Delegates to hvt; SetIjValueAlt uses hvv with the same arguments.
    /// </summary>
    internal static void SetIjValue(std.StringRangeOwner* owner, std.NodeIteratorBase* value)
    {
        hvt(owner, value);
    }

    internal static void SetIjValueAlt(std.StringRangeOwner* owner, std.NodeIteratorBase* value)
    {
        hvv(owner, value);
    }

    internal static void ReleaseIjNodes(std.StringRangeOwner* owner)
    {
        ieg(owner);
    }

    internal static void SetPwPrimitive(std.MeshPrimitiveAllocatorBase* allocator, Microsoft.glTF.MeshPrimitive* value)
    {
        hwa(allocator, value);
    }

    internal static void ReleasePwNodes(std.MeshPrimitiveAllocatorBase* allocator)
    {
        ien(allocator);
    }

    internal static void ReleasePvNodes(std.MorphTargetAllocatorBase* allocator)
    {
        ieq(allocator);
    }

    /// <summary>
    /// Uses a four-byte float stride, so position 5 gives base + 20. GetFloatAtIndexAlt below
    /// computes the identical address, and neither checks bounds.
    /// </summary>
    internal static float* GetFloatAtIndex(std.iq* values, ulong position)
    {
        return (float*)(*(long*)values + (long)(position * 4ul));
    }

    internal static float* GetFloatAtIndexAlt(std.iq* values, ulong position)
    {
        return (float*)(*(long*)values + (long)(position * 4ul));
    }

    internal static void SetFloatValue(std.iq* values, float* value)
    {
        hwk(values, value);
    }

    internal static std.ls* ForwardLsPointer(std.ls* allocator)
    {
        return allocator;
    }

    internal static void ReleaseOxNodes(std.PolyRangeBase* range)
    {
        ifc(range);
    }

    /// <summary>
    /// Reinterprets the node as an ItemNodeAllocator and defers to ReleaseZpNode, which frees a
    /// 48-byte block.
    /// </summary>
    internal static void ReleaseYlNode(std.yl* node)
    {
        ReleaseZpNode((std.ItemNodeAllocator*)node);
    }

    /// <summary>
    /// Defers to ReleaseOyNode, which frees the 56-byte block whose address the vector stores.
    /// </summary>
    internal static void ReleasePaNode(std.pa* node)
    {
        ReleaseOyNode((std.PolyNodeVector*)node);
    }

    internal static std.MapNodeOffset* ForwardXrPointer(std.MapNodeOffset* value)
    {
        return value;
    }

    internal static std.ListNodeOffset* ForwardXnPointer(std.ListNodeOffset* value)
    {
        return value;
    }

    internal static sbyte* ForwardSBytePointer(sbyte* value)
    {
        return value;
    }

    /// <summary>
    /// Reads the stored address and returns it as a ushort pointer; no characters are read.
    /// </summary>
    internal static ushort* GetUshortPointer(std.xg* holder)
    {
        return (ushort*)*(long*)holder;
    }

    internal static std.StringViewPointer* CastToXiPointer(std.WideStringHolder* holder)
    {
        return (std.StringViewPointer*)holder;
    }

    /// <summary>
    /// Ignores the range and both bounds.
    /// </summary>
    internal static void NoOpXhRange(std.WideRangeBase* range, ushort* first, ushort* last)
    {
    }

    internal static std.MapHeadPointer* CastToYrPointer(std.GlbWriterArray* writers)
    {
        return (std.MapHeadPointer*)writers;
    }

    /// <summary>
    /// Returns the address in the holder's first field as a GLBResourceWriter pointer. The GLTF and
    /// stream writer getters below work the same way.
    /// </summary>
    internal static Microsoft.glTF.GLBResourceWriter* GetGlbResourceWriter(std.xj* holder)
    {
        return (Microsoft.glTF.GLBResourceWriter*)*(long*)holder;
    }

    internal static std.GltfWriterSlot* CastToYtPointer(std.GltfWriterArray* writers)
    {
        return (std.GltfWriterSlot*)writers;
    }

    internal static Microsoft.glTF.GLTFResourceWriter* GetGltfResourceWriter(std.xk* holder)
    {
        return (Microsoft.glTF.GLTFResourceWriter*)*(long*)holder;
    }

    internal static std.PointerHolder* CastToWfPointer(std.StreamWriterArray* writers)
    {
        return (std.PointerHolder*)writers;
    }

    internal static StreamWriter* GetStreamWriter(std.xl* holder)
    {
        return (StreamWriter*)*(long*)holder;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreWaEqual(std.ListRootPointer* left, std.ListRootPointer* right)
    {
        return *(long*)left == *(long*)right;
    }

    internal static std.ListRootPointer* ReleaseWaNode(std.ListRootPointer* root)
    {
        ihp((std.NodeListSentinel*)root);
        return root;
    }

    internal static std.ListNodeOffset* GetXmEndPlus32Alt(std.ExceptionStorage* storage)
    {
        return (std.ListNodeOffset*)(*(long*)storage + 32L);
    }

    /// <summary>
    /// Stores node's address in storage; list is not used.
    /// </summary>
    internal static std.ExceptionStorage* InitXmFromNode(std.ExceptionStorage* storage, std.NodeListElement* node, std.ListHeadPointer* list)
    {
        *(long*)storage = (long)node;
        return storage;
    }

    /// <summary>
    /// GetYwHead, GetYwPlus8 and GetYwPlus16 read the address held by head and return it unchanged
    /// or 8 or 16 bytes further. These are the addresses of the first three pointer-sized fields of
    /// that block.
    /// </summary>
    internal static std.NodeListElement** GetYwPlus16(std.ListHeadPointer* head)
    {
        return (std.NodeListElement**)(*(long*)head + 16L);
    }

    internal static std.NodeListElement** GetYwHead(std.ListHeadPointer* head)
    {
        return (std.NodeListElement**)*(long*)head;
    }

    internal static std.NodeListElement** GetYwPlus8(std.ListHeadPointer* head)
    {
        return (std.NodeListElement**)(*(long*)head + 8L);
    }

    internal static std.ListHeadPointer* CastToYwPointer(std.NodeListHead* head)
    {
        return (std.ListHeadPointer*)head;
    }

    /// <summary>
    /// Passes head, and the element address stored in its first field, to DeallocateBlock88A.
    /// </summary>
    internal static void ReleaseYxNodes(std.NodeListHead* head)
    {
        DeallocateBlock88A((std.NodeListBase*)head, (std.NodeListElement*)*(long*)head);
    }

    internal static std.MeshIteratorBase* GetYzPlus32(std.MorphTargetListHolder* holder)
    {
        return (std.MeshIteratorBase*)(*(long*)holder + 32L);
    }

    /// <summary>
    /// Same three-offset pattern as GetYw*, here over the block a TreeNodeBase refers to.
    /// </summary>
    internal static std.MeshListElement** GetZbPlus16(std.TreeNodeBase* node)
    {
        return (std.MeshListElement**)(*(long*)node + 16L);
    }

    internal static std.MeshListElement** GetZbHead(std.TreeNodeBase* node)
    {
        return (std.MeshListElement**)*(long*)node;
    }

    internal static std.MeshListElement** GetZbPlus8(std.TreeNodeBase* node)
    {
        return (std.MeshListElement**)(*(long*)node + 8L);
    }

    internal static std.TreeNodeBase* CastToZbPointer(std.TreeHeadBase* head)
    {
        return (std.TreeNodeBase*)head;
    }

    /// <summary>
    /// Frees through DeallocateBlock120, using the element address held in head's first field.
    /// </summary>
    internal static void ReleaseZdNodes(std.TreeHeadBase* head)
    {
        DeallocateBlock120((std.MeshListCore*)head, (std.MeshListElement*)*(long*)head);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreWcEqual(std.AccessorListStorage* left, std.AccessorListStorage* right)
    {
        return *(long*)left == *(long*)right;
    }

    internal static std.AccessorListStorage* ReleaseWcNode(std.AccessorListStorage* storage)
    {
        iii((std.AccessorListBase*)storage);
        return storage;
    }

    internal static std.MapNodeOffset* GetXqEndPlus32Alt(std.MeshPrimitiveListHolder* holder)
    {
        return (std.MapNodeOffset*)(*(long*)holder + 32L);
    }

    /// <summary>
    /// Stores node in holder's first field; list is ignored.
    /// </summary>
    internal static std.MeshPrimitiveListHolder* InitXqFromNode(std.MeshPrimitiveListHolder* holder, std.AccessorListElement* node, std.MapNodeCursor* list)
    {
        *(long*)holder = (long)node;
        return holder;
    }

    /// <summary>
    /// GetZgHead, GetZgPlus8 and GetZgPlus16 return addresses 0, 8 and 16 bytes into the block the
    /// cursor refers to.
    /// </summary>
    internal static std.AccessorListElement** GetZgPlus16(std.MapNodeCursor* cursor)
    {
        return (std.AccessorListElement**)(*(long*)cursor + 16L);
    }

    internal static std.AccessorListElement** GetZgHead(std.MapNodeCursor* cursor)
    {
        return (std.AccessorListElement**)*(long*)cursor;
    }

    internal static std.AccessorListElement** GetZgPlus8(std.MapNodeCursor* cursor)
    {
        return (std.AccessorListElement**)(*(long*)cursor + 8L);
    }

    internal static std.MapNodeCursor* CastToZgPointer(std.AccessorListHolder* holder)
    {
        return (std.MapNodeCursor*)holder;
    }

    internal static std.ListIteratorBase* CastToYyPointer(std.AccessorListHolder* holder)
    {
        return (std.ListIteratorBase*)holder;
    }

    /// <summary>
    /// Passes holder and its stored first element to DeallocateBlock88B.
    /// </summary>
    internal static void ReleaseZhNodes(std.AccessorListHolder* holder)
    {
        DeallocateBlock88B((std.AccessorListCore*)holder, (std.AccessorListElement*)*(long*)holder);
    }

    /// <summary>
    /// Writes jap's result into result's first field and returns result, so the caller receives the
    /// iterator in storage it supplies.
    /// </summary>
    internal static std.MeshPrimitiveListHolder* InsertXsKeyValue(std.MapHeadSource* source, std.MeshPrimitiveListHolder* result, std.NodeIteratorBase* key)
    {
        *(long*)result = (long)jap(source, key);
        return result;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreWdEqual(std.BufferViewListStorage* left, std.BufferViewListStorage* right)
    {
        return *(long*)left == *(long*)right;
    }

    internal static std.IteratorTagBase* GetXuEndPlus32(std.BufferListHolder* holder)
    {
        return (std.IteratorTagBase*)(*(long*)holder + 32L);
    }

    internal static std.BufferListHolder* InitXuFromNode(std.BufferListHolder* holder, std.BufferViewListElement* node, std.SetNodeCursor* list)
    {
        *(long*)holder = (long)node;
        return holder;
    }

    /// <summary>
    /// Same 0, 8 and 16-byte offset accessors, applied to the set cursor's block.
    /// </summary>
    internal static std.BufferViewListElement** GetZjPlus16(std.SetNodeCursor* cursor)
    {
        return (std.BufferViewListElement**)(*(long*)cursor + 16L);
    }

    internal static std.BufferViewListElement** GetZjHead(std.SetNodeCursor* cursor)
    {
        return (std.BufferViewListElement**)*(long*)cursor;
    }

    internal static std.BufferViewListElement** GetZjPlus8(std.SetNodeCursor* cursor)
    {
        return (std.BufferViewListElement**)(*(long*)cursor + 8L);
    }

    internal static std.SetNodeCursor* CastToZjPointer(std.BufferViewListHolder* holder)
    {
        return (std.SetNodeCursor*)holder;
    }

    internal static std.ListIteratorBase* CastToYyPointerAlt(std.BufferViewListHolder* holder)
    {
        return (std.ListIteratorBase*)holder;
    }

    /// <summary>
    /// Frees through DeallocateBlock96, using the element held in holder's first field.
    /// </summary>
    internal static void ReleaseZkNodes(std.BufferViewListHolder* holder)
    {
        DeallocateBlock96((std.BufferViewListCore*)holder, (std.BufferViewListElement*)*(long*)holder);
    }

    /// <summary>
    /// Like InsertXsKeyValue but through jas: the returned element address goes into result.
    /// </summary>
    internal static std.BufferListHolder* InsertXtKeyValue(std.BufferViewHolderBase* source, std.BufferListHolder* result, std.NodeIteratorBase* key)
    {
        *(long*)result = (long)jas(source, key);
        return result;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLessKeyValue(std.ListIteratorBase* comparer, std.NodeIteratorBase* left, std.NodeIteratorBase* right)
    {
        return hxa(left, right) < 0;
    }

    internal static std.ComparatorHandle* GetJsPointer(std.kv* holder)
    {
        return (std.ComparatorHandle*)*(long*)holder;
    }

    internal static std.DequeCursor* CastToZmPointer(std.ResourceWriterHolder* holder)
    {
        return (std.DequeCursor*)holder;
    }

    internal static Microsoft.glTF.ResourceWriter* GetResourceWriter(std.xw* holder)
    {
        return (Microsoft.glTF.ResourceWriter*)*(long*)holder;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AreXyEqual(std.ItemRootSource* left, std.ItemRootSource* right)
    {
        return *(long*)left == *(long*)right;
    }

    /// <summary>
    /// Stores node's address in target; list is not used.
    /// </summary>
    internal static std.vw* InitVwFromNode(std.vw* target, std.ItemNodeBase* node, std.ItemCursor* list)
    {
        *(long*)target = (long)node;
        return target;
    }

    internal static std.ItemNodeBase** CastToZnPointerRef(std.ItemNodeAllocator* allocator)
    {
        return (std.ItemNodeBase**)allocator;
    }

    internal static std.ItemCursor* CastToZoPointer(std.ItemNodeAllocator* allocator)
    {
        return (std.ItemCursor*)allocator;
    }

    /// <summary>
    /// Frees the block whose address is stored in allocator, passing size 48 to delete. The stored
    /// address is left as it was, so it must not be used again after this call.
    /// </summary>
    internal static void ReleaseZpNode(std.ItemNodeAllocator* allocator)
    {
        delete((void*)*(long*)allocator, 48ul);
    }

    internal static void ReleaseXzNodes(std.xz* holder)
    {
        iju(holder);
    }

    internal static std.ItemRootPointer* CopyXzToWe(std.xz* source, std.ItemRootPointer* target)
    {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// Delegates to icg. SetYfMesh and SetYgMaterial follow with icm and ics.
    /// </summary>
    internal static void SetYeNode(std.NodeRangeBase* range, Microsoft.glTF.Node* value)
    {
        icg(range, value);
    }

    internal static void SetYfMesh(std.MeshRangeBase* range, Microsoft.glTF.Mesh* value)
    {
        icm(range, value);
    }

    internal static void SetYgMaterial(std.MaterialRangeBase* range, Microsoft.glTF.Material* value)
    {
        ics(range, value);
    }

    internal static Microsoft.glTF.BufferView** CastToBufferViewRef(std.BufferViewVector* vector)
    {
        return (Microsoft.glTF.BufferView**)vector;
    }

    /// <summary>
    /// Delegates to kph; SetBufferValue and SetAccessorValue use idl and idw.
    /// </summary>
    internal static void SetBufferViewValue(std.BufferViewRangeBase* range, Microsoft.glTF.BufferView* value)
    {
        kph(range, value);
    }

    internal static std.BufferViewRangeBase* CastToHzPointerAlt(Microsoft.glTF.ic* pointer)
    {
        return (std.BufferViewRangeBase*)pointer;
    }

    internal static Microsoft.glTF.Buffer** CastToBufferRef(std.BufferVector* vector)
    {
        return (Microsoft.glTF.Buffer**)vector;
    }

    internal static void SetBufferValue(std.BufferRangeBase* range, Microsoft.glTF.Buffer* value)
    {
        idl(range, value);
    }

    internal static std.BufferRangeBase* CastToIbPointerAlt(Microsoft.glTF.ie* pointer)
    {
        return (std.BufferRangeBase*)pointer;
    }

    internal static Microsoft.glTF.Accessor** CastToAccessorRef(std.AccessorVector* vector)
    {
        return (Microsoft.glTF.Accessor**)vector;
    }

    internal static void SetAccessorValue(std.AccessorRangeBase* range, Microsoft.glTF.Accessor* value)
    {
        idw(range, value);
    }

    internal static std.AccessorRangeBase* CastToHxPointerAlt(Microsoft.glTF.ig* pointer)
    {
        return (std.AccessorRangeBase*)pointer;
    }

    /// <summary>
    /// Returns the first allocator; other is not read.
    /// </summary>
    internal static std.ElementAllocator* ForwardZrAllocator(std.ElementAllocator* allocator, std.ElementAllocator* other)
    {
        return allocator;
    }

    internal static std.NodeIteratorBase** CastToFnRef(std.ElementSlot* slot)
    {
        return (std.NodeIteratorBase**)slot;
    }

    internal static std.NodeIteratorBase** CastToFnRefAlt(std.ElementSlot* slot)
    {
        return (std.NodeIteratorBase**)slot;
    }

    internal static std.ElementAllocator* CastToZrPointer(std.ElementSlot* slot)
    {
        return (std.ElementAllocator*)slot;
    }

    internal static std.ElementAllocator* CastToZrPointerAlt(std.ElementSlot* slot)
    {
        return (std.ElementAllocator*)slot;
    }

    /// <summary>
    /// Performs no work; neither slot nor allocator is touched.
    /// </summary>
    internal static void NoOpLkAllocate(std.ElementSlot* slot, std.ElementAllocator* allocator)
    {
    }

    internal static void NoOpIjRange(std.StringRangeOwner* owner, std.NodeIteratorBase* first, std.NodeIteratorBase* last)
    {
    }

    internal static std.MeshPrimitiveAllocator2* CastToZsPointer(std.MeshPrimitiveArray* primitives)
    {
        return (std.MeshPrimitiveAllocator2*)primitives;
    }

    internal static void NoOpPwRange(std.MeshPrimitiveAllocatorBase* allocator, Microsoft.glTF.MeshPrimitive* first, Microsoft.glTF.MeshPrimitive* last)
    {
    }

    /// <summary>
    /// Reads the address in the holder's first field as a float pointer.
    /// </summary>
    internal static float* GetVyValuePointer(std.vy* holder)
    {
        return (float*)*(long*)holder;
    }

    internal static void NoOpLrAllocate(std.TargetHolder* holder, std.ls* allocator)
    {
    }

    internal static void NoOpIqRange(std.iq* values, float* first, float* last)
    {
    }

    /// <summary>
    /// Offsets 16 bytes into the block whose address holder stores; a zero stored address gives 16.
    /// </summary>
    internal static std.IteratorTagBase* GetEtPlus16(std.FacetHolder* holder)
    {
        return (std.IteratorTagBase*)(*(long*)holder + 16L);
    }

    internal static std.me* ForwardMePointer(std.me* pointer)
    {
        return pointer;
    }

    /// <summary>
    /// Frees the block the vector's first field points to, passing size 56. The field itself is not
    /// cleared.
    /// </summary>
    internal static void ReleaseOyNode(std.PolyNodeVector* vector)
    {
        delete((void*)*(long*)vector, 56ul);
    }

    /// <summary>
    /// Passes source to ipr and returns nothing.
    /// </summary>
    internal static void ReleaseOaNodes(std.PolyElementSource* source)
    {
        ipr(source);
    }

    /// <summary>
    /// Reads the address in the cursor's first field as a char pointer; no character is read.
    /// </summary>
    internal static char* GetBtCharPointer(std.WideCursor* cursor)
    {
        return (char*)*(long*)cursor;
    }
}
