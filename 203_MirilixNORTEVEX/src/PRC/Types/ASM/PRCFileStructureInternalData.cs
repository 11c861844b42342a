using System;
using Mirilix.NORTEVEX.PRC.Content.FileStructure;

namespace Mirilix.NORTEVEX.PRC.Types.ASM
{
    /// <summary>
    /// For each FileStructure a FileStructureInternalData needs to be generated
    /// and written to the PRC file.
    /// </summary>
    public class PRCFileStructureInternalData : PRCDataType
    {
        /// <summary>
        /// Content of the PRCBase data type.
        /// </summary>
        public PRCContentPRCBase ContentPRCBase { get; set; }
        /// <summary>
        /// In order to ease the import of complex PRC files, this value is
        /// written. It indicates the next available index (i.e. the sum of the
        /// sizes of the four arrays of entities in the file structure) in the
        /// FileStructure.
        /// </summary>
        public UInt32 NextAvailableIndex { get; set; }
        /// <summary>
        /// Root index of the hierarchy (index in the array of product
        /// occurrences in the file structure (0 based index)).
        /// </summary>
        public UInt32 RootProductOccurrenceIndex { get; set; }

        /// <summary>
        /// Instantiate a new PRCFileStructureInternalData instance.  Note that this
        /// type of object is never written or read by reflection.
        /// </summary>
        public PRCFileStructureInternalData()
            : base(302, false)
        { }

        /// <summary>
        /// Instantiate a new PRCFileStructureInternalData instance for the specified
        /// pFile and pRootIndex.
        /// </summary>
        /// <param name="pFile"></param>
        /// <param name="pRootIndex"></param>
        public PRCFileStructureInternalData(PRCFile pFile, uint pRootIndex)
        {
            // Builds the shared base fields for this file. It takes the reference flag from this
            // object, which this constructor leaves at its default.
            ContentPRCBase = new PRCContentPRCBase(pFile, IsReferenceable, null);
            // Taken when this record is built. Indices handed out by pFile afterwards are not
            // counted.
            NextAvailableIndex = pFile.GetCurrentIndex();
            RootProductOccurrenceIndex = pRootIndex;
        }

        /// <summary>
        /// Read a PRCFileStructureInternalData object
        /// </summary>
        /// <param name="prcReader"></param>
        /// <returns></returns>
        public static PRCFileStructureInternalData Read(PRCReader prcReader)
        {
            // Type tag 302 must come first. On a mismatch the tag has already been read and null
            // is returned, so the caller cannot try another type at that spot.
            if (prcReader.ReadUnsignedInteger("FileStructureInternalData(302)") != 302)
                return null;

            prcReader.Indent("FileStructureInternalData");
            PRCFileStructureInternalData fileStructureInternalData = new PRCFileStructureInternalData();
            fileStructureInternalData.ContentPRCBase =
                PRCContentPRCBase.Read(prcReader, fileStructureInternalData.IsReferenceable, fileStructureInternalData);
            fileStructureInternalData.NextAvailableIndex = prcReader.ReadUnsignedInteger("NextAvailableIndex");
            fileStructureInternalData.RootProductOccurrenceIndex = prcReader.ReadUnsignedInteger("RootProductOccurenceIndex");
            prcReader.Dedent("FileStructureInternalData");
            return fileStructureInternalData;
        }

        internal void Write(PRCWriter pWriter)
        {
            // The field order must match Read exactly: tag, base, next index, root index.
            pWriter.WriteUnsignedInteger(302);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger(NextAvailableIndex);
            pWriter.WriteUnsignedInteger(RootProductOccurrenceIndex);
        }
    }
}
