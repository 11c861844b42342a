/*
 * Represents an identifier made of four 32-bit parts, with value equality over all four. The same
 * four parts can be read and written in either the compressed or the uncompressed integer form,
 * and a reader must use the form the writer used. incrementData changes an identifier in place to
 * produce a different one.
 */
using System;

namespace Mirilix.NORTEVEX.PRC.Content.Data
{
    public class PRCUniqueId
    {
        public uint[] ID { get; private set; }

        public PRCUniqueId()
        {
            ID = new uint[4];
        }

        public PRCUniqueId(UInt32 pA, UInt32 pB, UInt32 pC, UInt32 pD)
        {
            ID = new uint[4];
            ID[0] = pA;
            ID[1] = pB;
            ID[2] = pC;
            ID[3] = pD;
        }

        /// <summary>
        /// Copies the four parts into a new array, so the copy and the source do not share storage.
        /// </summary>
        public PRCUniqueId(PRCUniqueId pUID)
        {
            ID = new uint[4];
            for (int i = 0; i < 4; i++)
            {
                ID[i] = pUID.ID[i];
            }
        }

        internal static PRCUniqueId readCompressed(PRCReader reader)
        {
            reader.Indent("CompressedUniqueId");
            PRCUniqueId result = new PRCUniqueId();
            result.ID[0] = reader.ReadUnsignedInteger("ID[0]");
            result.ID[1] = reader.ReadUnsignedInteger("ID[1]");
            result.ID[2] = reader.ReadUnsignedInteger("ID[2]");
            result.ID[3] = reader.ReadUnsignedInteger("ID[3]");
            reader.Dedent("CompressedUniqueId");
            return result;
        }

        internal static PRCUniqueId readUncompressed(PRCReader reader)
        {
            reader.Indent("UncompressedUniqueId");
            PRCUniqueId result = new PRCUniqueId();
            result.ID[0] = reader.ReadUncompressedUnsignedInteger("ID[0]");
            result.ID[1] = reader.ReadUncompressedUnsignedInteger("ID[1]");
            result.ID[2] = reader.ReadUncompressedUnsignedInteger("ID[2]");
            result.ID[3] = reader.ReadUncompressedUnsignedInteger("ID[3]");
            reader.Dedent("UncompressedUniqueId");
            return result;
        }

        /// <summary>
        /// A null argument or one of another type fails the is test and returns false; otherwise it
        /// defers to the == operator.
        /// </summary>
        public override bool Equals(object pOther)
        {
            if (!(pOther is PRCUniqueId))
            {
                return false;
            }
            return this == (PRCUniqueId)pOther;
        }

        /// <summary>
        /// Equal identifiers always give equal hashes, since the sum depends only on the parts;
        /// different orders collide, e.g. (1,2,3,4) and (4,3,2,1) both give 10.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)(ID[0] + ID[1] + ID[2] + ID[3]);
        }

        public static bool operator ==(PRCUniqueId left, PRCUniqueId right)
        {
            // Also covers both sides null, which count as equal.
            if (object.ReferenceEquals(left, right))
            {
                return true;
            }
            // The casts to object keep these null tests from calling this operator again.
            if ((object)left == null || (object)right == null)
            {
                return false;
            }
            // True only when all four parts match in order.
            return (left.ID[0] == right.ID[0])
                ? (left.ID[1] == right.ID[1])
                    ? (left.ID[2] == right.ID[2])
                        ? (left.ID[3] == right.ID[3])
                            ? true
                            : false
                        : false
                    : false
                : false;
        }

        public static bool operator !=(PRCUniqueId left, PRCUniqueId right)
        {
            return !(left == right);
        }

        internal void writeCompressed(PRCWriter writer)
        {
            writer.WriteUnsignedInteger(ID[0]);
            writer.WriteUnsignedInteger(ID[1]);
            writer.WriteUnsignedInteger(ID[2]);
            writer.WriteUnsignedInteger(ID[3]);
        }

        internal void writeUncompressed(PRCWriter writer)
        {
            writer.WriteUncompressedUnsignedInteger(ID[0]);
            writer.WriteUncompressedUnsignedInteger(ID[1]);
            writer.WriteUncompressedUnsignedInteger(ID[2]);
            writer.WriteUncompressedUnsignedInteger(ID[3]);
        }

        /// <summary>
        /// Increments the first part below uint.MaxValue and stops. Parts already at the maximum
        /// are left unchanged, not reset: (MaxValue, 5, 0, 0) becomes (MaxValue, 6, 0, 0), and an
        /// identifier with all four parts at the maximum stays the same.
        /// </summary>
        internal void incrementData()
        {
            for (int i = 0; i < 4; i++)
            {
                if (ID[i] != uint.MaxValue)
                {
                    ID[i]++;
                    break;
                }
            }
        }
    }
}
