/*
 * Records where one block sits in a U3D file: its byte offset, size and name, the skeleton it
 * belongs to, and pointers to its continuation blocks. U3DNewBlockPointer wraps a block that has
 * not been written and uses -1 for both offset and size.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.U3D.Blocks;

namespace Mirilix.Core.NORTEVEX.U3D
{
    /// <summary>
    /// Holds position and block offset information that references a specific block in an U3D file.
    /// </summary>
    public class U3DBlockPointer
    {
        public long ByteOffset;
        public int Size;

        public readonly U3DFileSkeleton Skeleton;
        public string Name;
        public uint ReferenceCount;
        public List<U3DBlockPointer> ContinuationPointers = new List<U3DBlockPointer>();
        public U3DBlockPointer(U3DFileSkeleton skeleton, string name, long position, int size)
        {
            this.Skeleton = skeleton;
            this.Name = name;
            this.ByteOffset = position;
            this.Size = size;
        }

        /// <summary>
        /// Only offset, size and name are compared, so the skeleton, reference count and
        /// continuations can differ, and a null other throws.
        /// </summary>
        public bool AgreesWith(U3DBlockPointer other)
        {
            return ByteOffset == other.ByteOffset
                && Size == other.Size
                && Name == other.Name;
        }
    }

    public class U3DNewBlockPointer : U3DBlockPointer
    {
        public readonly U3DBlock NewBlock;
        
        /// <summary>
        /// Two new pointers for blocks with the same name agree under AgreesWith, since both have
        /// -1, -1 and that name.
        /// </summary>
        public U3DNewBlockPointer(U3DFileSkeleton skeleton, U3DBlock newBlock) : base(skeleton, newBlock.Name, -1, -1)
        {
            NewBlock = newBlock;
        }
    }
}
