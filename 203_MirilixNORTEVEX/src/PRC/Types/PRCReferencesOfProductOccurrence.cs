/*
 * Records what a product occurrence points to: its part, an optional prototype, optional external
 * data and the indexes of its child occurrences. On disk every index is stored one higher than in
 * memory, so a stored 0 becomes -1, meaning none; Read subtracts one and Write adds it back. A
 * prototype or external data reference carries a same-file flag only when present, and a unique id
 * only when that flag is false. Write mirrors Read field for field, so changing one without the
 * other breaks round trips.
 */
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content;
using Mirilix.NORTEVEX.PRC.Content.Data;

namespace Mirilix.NORTEVEX.PRC.Types
{
    public class PRCReferencesOfProductOccurrence
    {
        public int IndexPart { get; private set; }
        public int IndexPrototype { get; private set; }
        /// <summary>
        /// Filled only when a prototype is present and lies in another file structure; otherwise it
        /// stays null.
        /// </summary>
        public PRCUniqueId m_oPrototypeUUID;
        public bool PrototypeInSameFileStructure { get; private set; }
        public int IndexExternalData { get; private set; }
        /// <summary>
        /// Filled only when external data is present and lies in another file structure; otherwise
        /// it stays null.
        /// </summary>
        public PRCUniqueId m_oExternalDataUUID;
        public bool ExternalDataInSameFileStructure { get; private set; }
        public uint SonProductOccurrenceCount { get; private set; }
        public uint[] SonProductOccurrenceIndexes { get; private set; }


        /// <summary>
        /// IndexPrototype and IndexExternalData start at -1 (none), but IndexPart starts at 0,
        /// which Write stores as 1.
        /// </summary>
        public PRCReferencesOfProductOccurrence()
        {
            IndexPart = 0;
            IndexPrototype = -1;
            PrototypeInSameFileStructure = false;
            m_oPrototypeUUID = null;

            IndexExternalData = -1;
            ExternalDataInSameFileStructure = false;
            m_oExternalDataUUID = null;

            SonProductOccurrenceCount = 0;
            SonProductOccurrenceIndexes = null;
        }

        public static PRCReferencesOfProductOccurrence Read(PRCReader prcReader)
        {
            prcReader.Indent("ReferencesOfProductOccurrence");

            var result = new PRCReferencesOfProductOccurrence();

            // Reading with a null name and then writing the adjusted text makes the reader report
            // the zero-based index: stored 5 yields 4, and stored 0 yields -1.
            result.IndexPart = (int)prcReader.ReadUnsignedInteger(null) - 1;
            prcReader.WriteString("IndexPart: " + result.IndexPart);

            result.IndexPrototype = (int)prcReader.ReadUnsignedInteger(null) - 1;
            prcReader.WriteString("IndexPrototype: " + result.IndexPrototype);

            // The flag and id exist in the stream only for a real prototype. Skipping them when
            // the index is -1 keeps the following fields aligned.
            if (result.IndexPrototype != -1)
            {
                result.PrototypeInSameFileStructure = prcReader.ReadBoolean("PrototypeInSameFileStructure");
                if (!result.PrototypeInSameFileStructure)
                {
                    result.m_oPrototypeUUID = PRCUniqueId.Read(prcReader);
                }
            }

            result.IndexExternalData = (int)prcReader.ReadUnsignedInteger(null) - 1;
            prcReader.WriteString("IndexExternalData: " + result.IndexExternalData);

            if (result.IndexExternalData != -1)
            {
                result.ExternalDataInSameFileStructure = prcReader.ReadBoolean("ExternalDataInSameFileStructure");
                if (!result.ExternalDataInSameFileStructure)
                {
                    result.m_oExternalDataUUID = PRCUniqueId.Read(prcReader);
                }
            }

            result.SonProductOccurrenceCount = prcReader.ReadUnsignedInteger("SonProductOccurrenceCount");
            var sonProductOccurrenceIndexes = new List<uint>();
            for (uint i = 0; i < result.SonProductOccurrenceCount; i++)
            {
                sonProductOccurrenceIndexes.Add(prcReader.ReadUnsignedInteger("SonIndex[" + i + "]"));
            }
            // A count of 0 produces an empty array, not the null the constructor starts with.
            result.SonProductOccurrenceIndexes = sonProductOccurrenceIndexes.ToArray();

            prcReader.Dedent("ReferencesOfProductOccurence");
            return result;
        }

        internal void Write(PRCWriter pWriter)
        {
            // Adding one restores the stored form, so IndexPart 0 writes 1 and any -1 index writes
            // 0.
            pWriter.WriteUnsignedInteger((uint)(IndexPart + 1));

            pWriter.WriteUnsignedInteger((uint)(IndexPrototype + 1));
            if (IndexPrototype != -1)
            {
                pWriter.WriteBoolean(PrototypeInSameFileStructure);
                if (!PrototypeInSameFileStructure)
                {
                    m_oPrototypeUUID.Write(pWriter);
                }
            }

            pWriter.WriteUnsignedInteger((uint)(IndexExternalData + 1));
            if (IndexExternalData != -1)
            {
                pWriter.WriteBoolean(ExternalDataInSameFileStructure);
                if (!ExternalDataInSameFileStructure)
                {
                    m_oExternalDataUUID.Write(pWriter);
                }
            }

            pWriter.WriteUnsignedInteger(SonProductOccurrenceCount);
            // The loop goes by SonProductOccurrenceCount, so the array must hold at least that
            // many entries.
            for (int i = 0; i < SonProductOccurrenceCount; ++i)
            {
                pWriter.WriteUnsignedInteger(SonProductOccurrenceIndexes[i]);
            }
        }
    }
}
