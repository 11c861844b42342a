/*
 * Reads and writes the links a product occurrence keeps: its part, an optional prototype, optional
 * external data and a list of child occurrence indexes. Part, prototype and external data indexes
 * are stored on disk shifted up by one, so a stored 0 means none and becomes -1 in memory.
 * Prototype and external data each carry a same-file flag only when present, and a compressed
 * unique id only when that flag is false. Write emits exactly the sequence Read consumes, so the
 * two must change together.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types
{
    public class PRCReferencesOfProductOccurrence
    {

        #region Properties

        public int IndexPart { get; private set; }
        public int IndexPrototype { get; private set; }
        public bool PrototypeInSameFileStructure { get; private set; }
        public PRCUniqueId m_oPrototypeUUID;
        public int IndexExternalData { get; private set; }
        public bool ExternalDataInSameFileStructure { get; private set; }
        public PRCUniqueId m_oExternalDataUUID;
        public uint SonProductOccurrenceCount { get; private set; }
        public uint[] SonProductOccurrenceIndexes { get; private set; }

        #endregion

        /// <summary>
        /// Defaults mark prototype and external data as absent (-1) and leave the child index array
        /// null; with SonProductOccurrenceCount at 0, Write never touches that null array.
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
            PRCReferencesOfProductOccurrence currentType = new PRCReferencesOfProductOccurrence();
            // Subtracts one from the stored value: a stored 3 gives IndexPart 2, and a stored 0
            // gives -1. The value is logged after the shift, so the log shows the in-memory index.
            currentType.IndexPart = (int)prcReader.ReadUnsignedInteger(null) - 1; prcReader.WriteString("IndexPart: " + currentType.IndexPart);
            currentType.IndexPrototype = (int)prcReader.ReadUnsignedInteger(null) - 1; prcReader.WriteString("IndexPrototype: " + currentType.IndexPrototype);
            // The flag and id exist on disk only for a present prototype, so this test must match
            // the one in Write.
            if (currentType.IndexPrototype != -1)
            {
                currentType.PrototypeInSameFileStructure = prcReader.ReadBoolean("PrototypeInSameFileStructure");
                if (!currentType.PrototypeInSameFileStructure)
                {
                    currentType.m_oPrototypeUUID = PRCUniqueId.ReadCompressed(prcReader);
                }
            }
            
            currentType.IndexExternalData = (int)prcReader.ReadUnsignedInteger(null) - 1; prcReader.WriteString("IndexExternalData: " + currentType.IndexExternalData);
            if (currentType.IndexExternalData != -1)
            {
                currentType.ExternalDataInSameFileStructure = prcReader.ReadBoolean("ExternalDataInSameFileStructure");
                if (!currentType.ExternalDataInSameFileStructure)
                {
                    currentType.m_oExternalDataUUID = PRCUniqueId.ReadCompressed(prcReader);
                }
            }

            // Child indexes are kept as stored, without the one-based shift applied to the fields
            // above.
            currentType.SonProductOccurrenceCount = prcReader.ReadUnsignedInteger("SonProductOccurrenceCount");
            int sonCount = (int)currentType.SonProductOccurrenceCount;
            List<uint> sonIndexes = new List<uint>();
            for (int i = 0; i < sonCount; i++)
            {
                sonIndexes.Add(prcReader.ReadUnsignedInteger("SonIndex[" + i + "]"));
            }
            currentType.SonProductOccurrenceIndexes = sonIndexes.ToArray();

            prcReader.Dedent("ReferencesOfProductOccurence");
            return currentType;
        }

        internal void Write(PRCWriter pWriter)
        {
            // Adds back the one removed in Read, so -1 is written as 0.
            pWriter.WriteUnsignedInteger((uint)(IndexPart + 1));
            pWriter.WriteUnsignedInteger((uint)(IndexPrototype + 1));

            if (IndexPrototype != -1)
            {
                pWriter.WriteBoolean(PrototypeInSameFileStructure);
                if (!PrototypeInSameFileStructure)
                {
                    // A prototype id is required whenever a present prototype is not in the same
                    // file structure, as Read leaves it after reading one.
                    m_oPrototypeUUID.WriteCompressed(pWriter);
                }
            }

            pWriter.WriteUnsignedInteger((uint)(IndexExternalData + 1));
            if (IndexExternalData != -1)
            {
                pWriter.WriteBoolean(ExternalDataInSameFileStructure);
                if (!ExternalDataInSameFileStructure)
                {
                    m_oExternalDataUUID.WriteCompressed(pWriter);
                }
            }

            pWriter.WriteUnsignedInteger(SonProductOccurrenceCount);
            // Writes SonProductOccurrenceCount entries, so the index array must hold at least that
            // many.
            for (int i = 0; i < SonProductOccurrenceCount; i++)
            {
                pWriter.WriteUnsignedInteger(SonProductOccurrenceIndexes[i]);
            }

        }
    }
}
