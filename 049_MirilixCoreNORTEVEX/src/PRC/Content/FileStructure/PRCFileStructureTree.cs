/*
 * Represents the tree section of a file structure, tagged with type 304, and converts it to and
 * from the PRC stream. The tree holds part definitions, product occurrences, internal data and
 * user data. Read links the new tree to its file structure before reading content, then passes
 * that structure to each part definition and the tree itself to each product occurrence. Read
 * returns null as soon as the caller's cancellation flag is set. Write emits the tag, base
 * content, both counted lists, internal data and user data in the order Read expects.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.ASM;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    public class PRCFileStructureTree : PRCDataType
    {
        #region private variables

        private PRCContentPRCBase myContentPRCBase;

        private List<PRCPartDefinition> myPartDefinitions;

        private List<PRCProductOccurrence> myProductOccurrences;

        private PRCFileStructureInternalData myFileStructureInternalData;

        private PRCUserData myUserData;
        #endregion

        #region properties

        public PRCContentPRCBase ContentPRCBase
        {
            get { return myContentPRCBase; }
            private set { myContentPRCBase = value; }
        }

        public uint PartDefinitionCount
        {
            // Both count properties are derived from their lists on each call, so they need the
            // lists to be set, as they are after Read.
            get { return (uint) PartDefinitions.Count; }
        }

        public List<PRCPartDefinition> PartDefinitions
        {
            get { return myPartDefinitions; }
            private set { myPartDefinitions = value; }
        }

        public uint ProductOccurrenceCount
        {
            get { return (uint) ProductOccurrences.Count; }
        }

        public List<PRCProductOccurrence> ProductOccurrences
        {
            get { return myProductOccurrences; }
            private set { myProductOccurrences = value; }
        }

        public PRCFileStructureInternalData FileStructureInternalData
        {
            get { return myFileStructureInternalData; }
            private set { myFileStructureInternalData = value; }
        }

        public PRCUserData UserData
        {
            get { return myUserData; }
            private set { myUserData = value; }
        }
        #endregion

        /// <summary>
        /// Every part starts null and only Read fills them, so an instance built this way must pass
        /// through Read before Write.
        /// </summary>
        public PRCFileStructureTree() : base(304u, false)
        {
            this.ContentPRCBase = null;
            this.PartDefinitions = null;
            this.ProductOccurrences = null;
            this.FileStructureInternalData = null;
            this.UserData = null;
        }

        /// <summary>
        /// Reads a block from the passed file.
        /// </summary>
        /// <returns>The block read from the file.</returns>
        public static PRCFileStructureTree Read(PRCReader prcReader, PRCFileStructure pFileStructure,
            ref bool pLoadCancelled)
        {
            // The tag is consumed before the comparison, so a null result leaves the stream past
            // the tag with nothing else read.
            uint classType = prcReader.ReadUnsignedInteger(null);

            if (classType != 304u)
            {
                return null;
            }

            prcReader.WriteString("");

            prcReader.Indent("FileStructureTree");
            PRCFileStructureTree tempObject = new PRCFileStructureTree();
            // The structure is set before any content is read, so the tree handed to
            // ContentPRCBase.Read and to each product occurrence already carries it.
            tempObject.FileStructure = pFileStructure;
            tempObject.ContentPRCBase = PRCContentPRCBase.Read(prcReader, tempObject.IsReferenceable, tempObject);

            uint partDefinitionCount = prcReader.ReadUnsignedInteger("PartDefinitionCount");
            tempObject.PartDefinitions = new List<PRCPartDefinition>();
            for (int i = 0; i < partDefinitionCount; i++)
            {
                // Cancellation is checked before each part definition; returning null discards the
                // partial tree and leaves the stream in the middle of the section.
                if (pLoadCancelled)
                    return null;

                prcReader.WriteString("PartDefinition " + i);
                tempObject.PartDefinitions.Add(PRCPartDefinition.Read(prcReader, pFileStructure));
            }

            uint productOccurrenceCount = prcReader.ReadUnsignedInteger("ProductOccurrenceCount");
            tempObject.ProductOccurrences = new List<PRCProductOccurrence>();
            for (int i = 0; i < productOccurrenceCount; i++)
            {
                if (pLoadCancelled)
                    return null;

                // A product occurrence that fails to read is logged. End of stream stops the
                // loop; any other failure is passed on to the caller, because the stream position
                // is no longer known.
                try
                {
                    prcReader.WriteString("ProductOccurrence " + i);
                    // Each occurrence receives the tree itself, whereas part definitions receive
                    // the file structure.
                    tempObject.ProductOccurrences.Add(PRCProductOccurrence.Read(prcReader, tempObject));
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("failed to read product occurrence " + i + ": " + e.Message);
                    if (e is System.IO.EndOfStreamException)
                        break;
                    throw;
                }
            }

            // Internal data and user data are read even when an end of stream stopped the
            // occurrences; these reads then meet the same end.
            tempObject.FileStructureInternalData = PRCFileStructureInternalData.Read(prcReader);
            tempObject.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("FileStructureTree");
            return tempObject;
        }

        /// <summary>
        /// Writes the same sequence Read consumes, with counts taken from the list sizes, so both
        /// lists, the internal data and the user data must all be set.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(304u);
            this.ContentPRCBase.Write(pWriter, this.IsReferenceable);

            pWriter.WriteUnsignedInteger(this.PartDefinitionCount);
            foreach (PRCPartDefinition partDefinition in this.PartDefinitions)
            {
                partDefinition.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger(this.ProductOccurrenceCount);
            foreach (PRCProductOccurrence productOccurrence in this.ProductOccurrences)
            {
                productOccurrence.Write(pWriter);
            }

            this.FileStructureInternalData.Write(pWriter);

            this.UserData.Write(pWriter);
        }
    }
}
