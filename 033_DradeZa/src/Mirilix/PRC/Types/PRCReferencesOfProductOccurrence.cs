/*
 * Records where a product occurrence gets its part, prototype and external data, and which child
 * occurrences it has, and converts that record to and from the PRC stream. All three indices are
 * zero-based in memory, with -1 meaning none, and are stored as value plus one. When a prototype
 * or external-data index is present, a same-file-structure flag follows it, and a unique id
 * follows the flag only when the flag is false. An absent index writes neither. The record ends
 * with the child count and that many child indices, which are stored as they are, without an
 * offset.
 */
using System;
using Mirilix.Utilities;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Content.Data;
using DradeZa.PDFGraphics3D;

namespace Mirilix.PRC.Types
{
    /// <summary>
    /// The references to other product occurrences.
    /// </summary>
    public class PRCReferencesOfProductOccurrence
    {
        #region fields
        /// <summary>
        /// The index of the part.
        /// </summary>
        private Int32 m_iIndexPart;

        /// <summary>
        /// The index of the prototype.
        /// </summary>
        private Int32 m_iIndexPrototype;

        /// <summary>
        /// Prototype in that same file structure.
        /// </summary>
        private bool m_bPrototypeInSameFileStructure;

        /// <summary>
        /// The prototype UUID.
        /// </summary>
        public PRCUniqueId m_oPrototypeUUID;
        #endregion fields

        #region properties
        /// <summary>
        /// The index of the part.
        /// </summary>
        public Int32 IndexPart
        {
            get
            {
                return this.m_iIndexPart;
            }
            private set
            {
                this.m_iIndexPart = value;
            }
        }

        /// <summary>
        /// The index of the prototype.
        /// </summary>
        public Int32 IndexPrototype
        {
            get
            {
                return this.m_iIndexPrototype;
            }
            private set
            {
                this.m_iIndexPrototype = value;
            }
        }

        /// <summary>
        /// Prototype in that same file structure.
        /// </summary>
        public bool PrototypeInSameFileStructure
        {
            get
            {
                return this.m_bPrototypeInSameFileStructure;
            }
            private set
            {
                this.m_bPrototypeInSameFileStructure = value;
            }
        }



        /// <summary>
        /// The index of the external data.
        /// </summary>
        private Int32 m_iIndexExternalData;

        /// <summary>
        /// External data in same file structure.
        /// </summary>
        private bool m_bExternalDataInSameFileStructure;

        /// <summary>
        /// The external data UUID.
        /// </summary>
        public PRCUniqueId m_oExternalDataUUID;

        /// <summary>
        /// The count of sons.
        /// </summary>
        private uint m_uiSonProductOccurrenceCount;

        /// <summary>
        /// The indexes of sons.
        /// </summary>
        private uint[] m_auiSonProductOccurrenceIndexes;

        /// <summary>
        /// The index of the external data.
        /// </summary>
        public Int32 IndexExternalData
        {
            get
            {
                return this.m_iIndexExternalData;
            }
            private set
            {
                this.m_iIndexExternalData = value;
            }
        }

        /// <summary>
        /// External data in same file structure.
        /// </summary>
        public bool ExternalDataInSameFileStructure
        {
            get
            {
                return this.m_bExternalDataInSameFileStructure;
            }
            private set
            {
                this.m_bExternalDataInSameFileStructure = value;
            }
        }

        /// <summary>
        /// The count of sons.
        /// </summary>
        public uint SonProductOccurrenceCount
        {
            get
            {
                return this.m_uiSonProductOccurrenceCount;
            }
            private set
            {
                this.m_uiSonProductOccurrenceCount = value;
            }
        }

        /// <summary>
        /// The indexes of sons.
        /// </summary>
        public uint[] SonProductOccurrenceIndexes
        {
            // After Read this array holds exactly SonProductOccurrenceCount entries and is empty
            // when the count is 0. Write relies on the count and the array agreeing. With the
            // constructors' count of 0 and null array, Write's loop never touches the array.
            get
            {
                return this.m_auiSonProductOccurrenceIndexes;
            }
            private set
            {
                this.m_auiSonProductOccurrenceIndexes = value;
            }
        }
        #endregion

        #region constructors
        /// <summary>
        /// Here IndexPart defaults to 0 but IndexPrototype and IndexExternalData to -1; after an
        /// add-one write these become 1, 0 and 0.
        /// </summary>
        public PRCReferencesOfProductOccurrence()
        {
            this.IndexPart = 0;
            this.IndexPrototype = -1;
            this.PrototypeInSameFileStructure = false;
            this.m_oPrototypeUUID = null;
            this.IndexExternalData = -1;
            this.ExternalDataInSameFileStructure = false;
            this.m_oExternalDataUUID = null;
            this.SonProductOccurrenceCount = 0;
            this.SonProductOccurrenceIndexes = null;
        }

        public PRCReferencesOfProductOccurrence(PRCFileStructureTree pFileStructureTree, Part3DMesh pMesh, uint pMeshType)
        {
            // The part index comes from the file-structure tree's lookup for this mesh and mesh
            // type. Prototype and external data are marked absent, so Write emits the part index
            // plus one, followed by 0, 0 and a child count of 0.
            this.IndexPart = pFileStructureTree.GetIndexFor(pMesh, pMeshType);
            this.IndexPrototype = -1; //No prototype
            this.PrototypeInSameFileStructure = false;
            this.m_oPrototypeUUID = null;
            this.IndexExternalData = -1; // No Index
            this.ExternalDataInSameFileStructure = false;
            this.m_oExternalDataUUID = null;
            this.SonProductOccurrenceCount = 0;
            this.SonProductOccurrenceIndexes = null;
        }

        public PRCReferencesOfProductOccurrence(PRCFileStructureTree pFileStructureTree, Part3DLines pLines)
        {
            // Works the same way as the mesh constructor, except that the part index is looked up
            // for a set of lines.
            this.IndexPart = pFileStructureTree.GetIndexFor(pLines);
            this.IndexPrototype = -1; //No prototype
            this.PrototypeInSameFileStructure = false;
            this.m_oPrototypeUUID = null;
            this.IndexExternalData = -1; // No Index
            this.ExternalDataInSameFileStructure = false;
            this.m_oExternalDataUUID = null;
            this.SonProductOccurrenceCount = 0;
            this.SonProductOccurrenceIndexes = null;
        }
        #endregion

        #region operations

        #region static operations
        public static PRCReferencesOfProductOccurrence Read(PRCReader prcReader)
        {
            prcReader.Indent("ReferencesOfProductOccurrence");

            PRCReferencesOfProductOccurrence oRCRfProductOccurrence = new PRCReferencesOfProductOccurrence();

            // set IndexPart
            oRCRfProductOccurrence.IndexPart = (Int32)prcReader.ReadUnsignedInteger() - 1;
            // At this point a stored 0 has become -1, and a stored 5 has become part index 4.
            prcReader.WriteString("IndexPart: " + oRCRfProductOccurrence.IndexPart);

            // set IndexPrototype
            oRCRfProductOccurrence.IndexPrototype = (Int32)prcReader.ReadUnsignedInteger() - 1;
            prcReader.WriteString("IndexPrototype: " + oRCRfProductOccurrence.IndexPrototype);

            // The flag and id appear in the stream only when there is a prototype. With -1,
            // nothing follows, and the next value is the external-data index.
            if (oRCRfProductOccurrence.IndexPrototype != -1)
            {
                // set m_bPrototypeInSameFileStructure
                oRCRfProductOccurrence.PrototypeInSameFileStructure = prcReader.ReadBoolean("PrototypeInSameFileStructure");
                // A prototype in another file structure is identified by its unique id, so the id
                // is read only when the flag is false.
                if (!oRCRfProductOccurrence.PrototypeInSameFileStructure)
                {
                    // m_oPrototypeUUID
                    oRCRfProductOccurrence.m_oPrototypeUUID = PRCUniqueId.Read(prcReader);
                }
            }

            // set IndexExternalData
            oRCRfProductOccurrence.IndexExternalData = (Int32)prcReader.ReadUnsignedInteger() - 1;
            prcReader.WriteString("IndexExternalData: " + oRCRfProductOccurrence.IndexExternalData);

            // External data uses the same optional layout as the prototype: the flag, then the id
            // only when the data lies in another file structure.
            if (oRCRfProductOccurrence.IndexExternalData != -1)
            {
                // set ExternalDataInSameFileStructure
                oRCRfProductOccurrence.ExternalDataInSameFileStructure = prcReader.ReadBoolean("ExternalDataInSameFileStructure");
                if (!oRCRfProductOccurrence.ExternalDataInSameFileStructure)
                {
                    // set m_oExternalDataUUID
                    oRCRfProductOccurrence.m_oExternalDataUUID = PRCUniqueId.Read(prcReader);
                }
            }

            // set SonProductOccurrenceCount
            oRCRfProductOccurrence.SonProductOccurrenceCount = prcReader.ReadUnsignedInteger("SonProductOccurrenceCount");

            // set SonProductOccurrenceIndexes
            uint uiSonProductOccurrenceCount = oRCRfProductOccurrence.SonProductOccurrenceCount;

            // Child indices are read as stored, without the minus-one applied to the other
            // indices. A count of 0 produces an empty array rather than null.
            System.Collections.Generic.List<uint> lSonIndexes = new System.Collections.Generic.List<uint>();
            for (uint i = 0; i < uiSonProductOccurrenceCount; i++)
            {
                lSonIndexes.Add(prcReader.ReadUnsignedInteger("SonIndex[" + i + "]"));
            }
            oRCRfProductOccurrence.SonProductOccurrenceIndexes = lSonIndexes.ToArray();

            prcReader.Dedent("ReferencesOfProductOccurence");

            return oRCRfProductOccurrence;
        }
        #endregion

        #region non-static operations
        internal void Write(PRCWriter prcWriter)
        {
            // Adding one before the cast writes -1 as 0, which matches Read's subtraction.
            prcWriter.WriteUnsignedInteger((uint)(this.IndexPart + 1));
            prcWriter.WriteUnsignedInteger((uint)(this.IndexPrototype + 1));

            // These branches test the same -1 value that Read tests, so the optional flag and id
            // appear in exactly the cases where Read expects them.
            if (this.IndexPrototype != -1)
            {
                prcWriter.WriteBoolean(this.PrototypeInSameFileStructure);

                if (!this.PrototypeInSameFileStructure)
                {
                    // The prototype id must be set whenever a prototype is present and lies
                    // outside this file structure, which is how Read leaves it.
                    this.m_oPrototypeUUID.Write(prcWriter);
                }
            }

            prcWriter.WriteUnsignedInteger((uint)(this.IndexExternalData + 1));

            if (this.IndexExternalData != -1)
            {
                prcWriter.WriteBoolean(this.ExternalDataInSameFileStructure);

                if (!this.ExternalDataInSameFileStructure)
                {
                    this.m_oExternalDataUUID.Write(prcWriter);
                }
            }

            // The loop runs to the count, not to the array's length, so the array must hold at
            // least that many entries.
            prcWriter.WriteUnsignedInteger(this.SonProductOccurrenceCount);

            for (uint i = 0; i < this.SonProductOccurrenceCount; i++)
            {
                prcWriter.WriteUnsignedInteger(this.SonProductOccurrenceIndexes[i]);
            }
        }
        #endregion
        #endregion
    }
}
