namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    ///     <para>The ## UniqueId  class represents the unique identifier for each PRC object.
    ///     </para>
    /// </summary>
    public class PRCUniqueId
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="PRCUniqueId" /> class.
        /// </summary>
        public PRCUniqueId()
        {
            ID = new uint[4];
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="PRCUniqueId" /> class.
        /// </summary>
        /// <param name="pA">The Item 1. </param>
        /// <param name="pB">The Item 2. </param>
        /// <param name="pC">The Item 3.</param>
        /// <param name="pD">The Item 4.</param>
        public PRCUniqueId(uint pA, uint pB, uint pC, uint pD)
        {
            ID = new uint[4];
            ID[0] = pA;
            ID[1] = pB;
            ID[2] = pC;
            ID[3] = pD;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="PRCUniqueId" /> class.
        /// </summary>
        /// <param name="pUID">The PRC unique identifier. </param>
        public PRCUniqueId(PRCUniqueId pUID)
        {
            ID = new uint[4];
            for (int i = 0; i < 4; i++)
                ID[i] = pUID.ID[i];
        }

        public uint[] ID { get; private set; }

        /// <summary>
        ///     Read the UniqueId from a BitStream
        /// </summary>
        /// <param name="prcReader"> The PRCReader</param>
        /// <returns> A new UniqueId</returns>
        internal static PRCUniqueId ReadCompressed(PRCReader prcReader)
        {
            prcReader.Indent("CompressedUniqueId");
            PRCUniqueId id = new PRCUniqueId();

            id.ID[0] = prcReader.ReadUnsignedInteger("ID[0]");
            id.ID[1] = prcReader.ReadUnsignedInteger("ID[1]");
            id.ID[2] = prcReader.ReadUnsignedInteger("ID[2]");
            id.ID[3] = prcReader.ReadUnsignedInteger("ID[3]");
            prcReader.Dedent("CompressedUniqueId");
            return id;
        }

        /// <summary>
        ///     Read the UncompressedUniqueId from a BitStream
        /// </summary>
        /// <param name="prcReader"> The PRCReader</param>
        /// <returns> A new UniqueId</returns>
        internal static PRCUniqueId ReadUncompressed(PRCReader prcReader)
        {
            prcReader.Indent("UncompressedUniqueId");
            PRCUniqueId id = new PRCUniqueId();

            id.ID[0] = prcReader.ReadUncompressedUnsignedInteger("ID[0]");
            id.ID[1] = prcReader.ReadUncompressedUnsignedInteger("ID[1]");
            id.ID[2] = prcReader.ReadUncompressedUnsignedInteger("ID[2]");
            id.ID[3] = prcReader.ReadUncompressedUnsignedInteger("ID[3]");
            prcReader.Dedent("UncompressedUniqueId");

            return id;
        }

        /// <summary>
        ///     Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="pOther">The other PRCUniqueId.</param>
        /// <returns>
        ///     <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object pOther)
        {
            return (pOther is PRCUniqueId) && (this == (PRCUniqueId) pOther);
        }

        /// <summary>
        ///     Gets the hash code.
        /// </summary>
        /// <returns>A hash value for this object.</returns>
        public override int GetHashCode()
        {
            return (int) (ID[0] + ID[1] + ID[2] + ID[3]);
        }

        /// <summary>
        ///     Implements the operator ==.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        ///     The result of the operator
        /// </returns>
        public static bool operator ==(PRCUniqueId a, PRCUniqueId b)
        {
            if ((object) a == (object) b)
                return true;

            if ((object) a == null || (object) b == null)
                return false;

            return a.ID[0] == b.ID[0] && a.ID[1] == b.ID[1] && a.ID[2] == b.ID[2] && a.ID[3] == b.ID[3];
        }

        /// <summary>
        ///     Implements the operator !=.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        ///     The result of the operator.
        /// </returns>
        public static bool operator !=(PRCUniqueId a, PRCUniqueId b)
        {
            return !(a == b);
        }

        /// <summary>
        ///     Write the compressed UniqueId to a BitStream
        /// </summary>
        /// <param name="writer">The PRCWriter. </param>
        internal void WriteCompressed(PRCWriter writer)
        {
            writer.WriteUnsignedInteger(ID[0]);
            writer.WriteUnsignedInteger(ID[1]);
            writer.WriteUnsignedInteger(ID[2]);
            writer.WriteUnsignedInteger(ID[3]);
        }

        /// <summary>
        ///     Write the uncompressed UniqueId to a BitStream
        /// </summary>
        /// <param name="writer">The writer.</param>
        internal void WriteUncompressed(PRCWriter writer)
        {
            writer.WriteUncompressedUnsignedInteger(ID[0]);
            writer.WriteUncompressedUnsignedInteger(ID[1]);
            writer.WriteUncompressedUnsignedInteger(ID[2]);
            writer.WriteUncompressedUnsignedInteger(ID[3]);
        }

        /// <summary>
        ///     Increments this instance.
        /// </summary>
        internal void Increment()
        {
            for (int i = 0; i < 4; i++)
                if (ID[i] != (uint.MaxValue))
                {
                    ID[i]++;
                    break; // exit loop
                }
        }
    }
}
