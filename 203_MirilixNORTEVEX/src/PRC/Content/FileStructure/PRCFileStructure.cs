/*
 * Reads and writes one file structure of a PRC file: a header followed by five zlib-compressed
 * blocks holding schema plus globals, tree, tessellation, geometry and extra geometry. Read takes
 * the six section start offsets from the file header's description. It decompresses each block
 * into its own PRCReader and hands that reader to the matching section type. Write does the
 * reverse and returns a fresh description whose offsets it computes from the compressed lengths.
 * The structure also keeps a map from unsigned ids to entities, filled through RegisterReference
 * and queried by GetEntity, and gives access to styles and to the internal version stored in the
 * globals.
 */
using System.Collections.Generic;
using System;
using System.IO;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types;
using Mirilix.NORTEVEX.PRC.Types.Graphics;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Types.Tree;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace Mirilix.NORTEVEX.PRC.Content.FileStructure
{
    /// <summary>
    /// e.g.
    /// Header, Schema, Globals
    /// Tree
    /// Tessellation
    /// Geometry
    /// Extra Geometry
    /// 
    /// </summary>

	public class PRCFileStructure
    {
        /// <summary>
        /// Owning file; the section constructors that take a file structure read its ParentFile to
        /// build their content base, so it must be set before they are called.
        /// </summary>
        public PRCFile ParentFile;

        /// <summary>
        /// Section objects. Read fills them in file order, and Write calls Write on every one of
        /// them, so all must be non-null before writing.
        /// </summary>
        private PRCFileStructureHeader _fileStructureHeader;
        private PRCFileStructureSchema _fileStructureSchema;
        private PRCFileStructureGlobals _fileStructureGlobals;
        private PRCFileStructureTree _fileStructureTree;
        private PRCFileStructureTessellation _fileStructureTessellation;
        private PRCFileStructureGeometry _fileStructureGeometry;
        private PRCFileStructureExtraGeometry _fileStructureExtraGeometry;

        /// <summary>
        /// Position of this structure in the file header's description list, recorded by Read.
        /// </summary>
        private int _fileStructureIndex;
        /// <summary>
        /// Entities keyed by unsigned id, created empty in the constructor and filled only through
        /// RegisterReference.
        /// </summary>
        private Dictionary<uint,PRCDataType> _dataTypes;

		public PRCFileStructureHeader FileStructureHeader
		{
            get { return _fileStructureHeader; }
            set { _fileStructureHeader = value; }
		}

        public PRCFileStructureSchema FileStructureSchema
        {
            get { return _fileStructureSchema; }
            set { _fileStructureSchema = value; }
        }

        public PRCFileStructureGlobals FileStructureGlobals
        {
            get { return _fileStructureGlobals; }
            set { _fileStructureGlobals = value; }
        }

        public PRCFileStructureTree FileStructureTree
        {
            get { return _fileStructureTree; }
            set { _fileStructureTree = value; }
        }

        public PRCFileStructureTessellation FileStructureTessellation
        {
            get { return _fileStructureTessellation; }
            set { _fileStructureTessellation = value; }
        }

        public PRCFileStructureGeometry FileStructureGeometry
        {
            get { return _fileStructureGeometry; }
            set { _fileStructureGeometry = value; }
        }

        public PRCFileStructureExtraGeometry FileStructureExtraGeometry
        {
            get { return _fileStructureExtraGeometry; }
            set { _fileStructureExtraGeometry = value; }
        }

        /// <summary>
        /// Reads the id from the header, so it works only once FileStructureHeader has been set.
        /// </summary>
        public PRCUniqueId UID
        {
            get { return this.FileStructureHeader.FileStructureID; }
        }

        public PRCFileStructure()
        {
            this._dataTypes = new Dictionary<uint, PRCDataType>();
        }

        /// <summary>
        /// Dictionary.Add throws if pUID is already present, so each id can be registered once
        /// only.
        /// </summary>
        public void RegisterReference(uint pUID, PRCDataType pEntity)
        {
            this._dataTypes.Add(pUID, pEntity);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an id never passed to RegisterReference;
        /// there is no null result.
        /// </summary>
        public PRCDataType GetEntity(uint pPRCUniqueID)
        {
            return this._dataTypes[pPRCUniqueID];
        }

        /// <summary>
        /// Deflates the whole buffer with SharpZipLib's DeflaterOutputStream and returns the
        /// compressed bytes as a new array.
        /// </summary>
        public static byte[] ZLibCompress(byte[] inputBuffer)
        {
            byte[] ret = null;
            MemoryStream strin = new MemoryStream(inputBuffer.Length);
            DeflaterOutputStream zOutput = new DeflaterOutputStream(strin);
            try
            {
                zOutput.Write(inputBuffer, 0, inputBuffer.Length);
                zOutput.Flush();
                // Finish writes the remaining deflate output and the stream trailer into strin;
                // ToArray has to come after it, or the result would be cut short.
                zOutput.Finish();
                ret = strin.ToArray();
            }
            finally
            {
                zOutput.Close();
                strin.Close();
            }
            return ret;
        }

        /// <summary>
        /// Inflates a whole compressed block into a new array, letting the output stream grow as
        /// needed.
        /// </summary>
        public static byte[] ZLibDecompress(byte[] zLibCompressedBuffer)
        {
            byte[] ret = null;
            MemoryStream compressed = new MemoryStream(zLibCompressedBuffer);
            MemoryStream decompressed = new MemoryStream(zLibCompressedBuffer.Length);
            InflaterInputStream zInput = new InflaterInputStream(compressed);
            compressed.Position = 0;

            try
            {
                // The scratch buffer is only as long as the input, so output larger than it is
                // read in several passes; for example, 100 compressed bytes inflating to 1000 take
                // at least ten reads.
                byte[] tmp = new byte[zLibCompressedBuffer.Length];
                int len;
                // Read returns 0 only once the inflated data is exhausted, which ends the loop.
                do
                {
                    len = zInput.Read(tmp, 0, tmp.Length);
                    if (len > 0)
                        decompressed.Write(tmp, 0, len);
                }
                while (len > 0);

                ret = decompressed.ToArray();
            }
            finally
            {
                zInput.Close();
                compressed.Close();
                decompressed.Close();
            }
            return ret;
        }

        /// <summary>
        /// Parses the file structure at pFileStructureIndex. pLoadCancelled is checked before each
        /// of the tree, tessellation, geometry and extra geometry blocks and is passed by reference
        /// into their readers, so a cancel stops further sections and leaves them null. Exceptions
        /// in those four blocks are caught and printed, the failed section stays null, and reading
        /// moves on to the next block.
        /// </summary>
        public static PRCFileStructure Read(PRCFileHeader pFileHeader, int pFileStructureIndex, PRCReader prcReader,
                                            ref bool pLoadCancelled)
        {
            // Set before any section is parsed, so code reading the sections can tell which
            // structure is current.
            prcReader.CurrentFileStructureIndex = pFileStructureIndex;

            PRCFileStructureDescription fileStructureDescription = pFileHeader.FileStructureDescriptions[
                pFileStructureIndex];

            // Offsets are cast to int, and each block's compressed length is the next section's
            // start minus its own start.
            int secStartOffsetStructure = (int) fileStructureDescription.SectionsStartOffset[0];
            int secStartOffsetCompSchema = (int) fileStructureDescription.SectionsStartOffset[1];
            int secStartOffsetCompTree = (int) fileStructureDescription.SectionsStartOffset[2];
            int secStartOffsetCompTessellation = (int) fileStructureDescription.SectionsStartOffset[3];
            int secStartOffsetCompGeometry = (int) fileStructureDescription.SectionsStartOffset[4];
            int secStartOffsetExtraGeometry = (int) fileStructureDescription.SectionsStartOffset[5];
            // The last block has no following section start, so it ends at the header's model file
            // data end offset.
            int secEndOffsetExtraGeometry = (int) pFileHeader.ModelFileDataEndOffset;

            prcReader.Position(secStartOffsetStructure);

            PRCFileStructure fileStructure = new PRCFileStructure();
            fileStructure._fileStructureIndex = pFileStructureIndex;
            // Made the reader's current structure before the header is read, so nested readers can
            // reach it.
            prcReader.CurrentFileStructure = fileStructure;
            fileStructure.FileStructureHeader = PRCFileStructureHeader.Read(prcReader);

            PRCReader secReader = null;

            prcReader.Position(secStartOffsetCompSchema);

            // Schema and globals share one compressed block running from offset[1] to offset[2];
            // for example, starts at 120 and 300 read 180 bytes. This block sits outside the
            // cancel check and the try, so an error here leaves Read.
            byte[] secComp = prcReader.ReadBytes(secStartOffsetCompTree - secStartOffsetCompSchema);
            byte[] dbuf = ZLibDecompress(secComp);

            secReader = prcReader.CreatePRCReader(dbuf);
            fileStructure.FileStructureSchema = PRCFileStructureSchema.Read(secReader);

            // Globals follow the schema in the same decompressed buffer, so they must be read
            // after the schema.
            fileStructure.FileStructureGlobals = PRCFileStructureGlobals.Read(secReader);
            secReader.Close();


            if (!pLoadCancelled)
            {
                try
                {
                    prcReader.Position(secStartOffsetCompTree);

                    secComp = prcReader.ReadBytes(secStartOffsetCompTessellation - secStartOffsetCompTree);
                    dbuf = ZLibDecompress(secComp);

                    secReader = prcReader.CreatePRCReader(dbuf);
                    fileStructure.FileStructureTree = PRCFileStructureTree.Read(secReader, fileStructure, ref pLoadCancelled);
                    secReader.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error reading FileStructureTree: " + e.Message);
                }
            }

            if (!pLoadCancelled)
            {
                try
                {
                    // The tessellation block spans offset[3] to offset[4].
                    prcReader.Position(secStartOffsetCompTessellation);

                    secComp = prcReader.ReadBytes(secStartOffsetCompGeometry - secStartOffsetCompTessellation);
                    dbuf = ZLibDecompress(secComp);

                    secReader = prcReader.CreatePRCReader(dbuf);
                    fileStructure.FileStructureTessellation = PRCFileStructureTessellation.Read(secReader,
                                                                                                ref pLoadCancelled);
                    secReader.Close();
                }
                catch (Exception ee)
                {
                    Console.WriteLine(ee.Message);
                }
            }

            if (!pLoadCancelled)
            {
                try
                {
                    // The geometry block spans offset[4] to offset[5].
                    prcReader.Position(secStartOffsetCompGeometry);

                    secComp = prcReader.ReadBytes(secStartOffsetExtraGeometry - secStartOffsetCompGeometry);
                    dbuf = ZLibDecompress(secComp);

                    secReader = prcReader.CreatePRCReader(dbuf);
                    fileStructure.FileStructureGeometry = PRCFileStructureGeometry.Read(secReader, ref pLoadCancelled);
                    secReader.Close();
                }
                catch (Exception eee)
                {
                    Console.WriteLine(eee.Message);
                }
            }

            if (!pLoadCancelled)
            {
                try
                {
                    prcReader.Position(secStartOffsetExtraGeometry);

                    secComp = prcReader.ReadBytes(secEndOffsetExtraGeometry - secStartOffsetExtraGeometry);
                    dbuf = ZLibDecompress(secComp);

                    secReader = prcReader.CreatePRCReader(dbuf);
                    fileStructure.FileStructureExtraGeometry = PRCFileStructureExtraGeometry.Read(secReader);
                    secReader.Close();
                }
                catch (Exception ee)
                {
                    Console.WriteLine(ee.Message);
                }
            }

            return fileStructure;
        }

        /// <summary>
        /// Returns null for an index outside the style list instead of throwing; with 3 styles,
        /// both -1 and 3 give null.
        /// </summary>
        public PRCStyle GetStyle(int pStyleIndex)
        {
            if (pStyleIndex >= 0 && pStyleIndex < this._fileStructureGlobals.GlobalData.Styles.Count)
            {
                return _fileStructureGlobals.GlobalData.Styles[pStyleIndex];
            }

            return null;
        }


        /// <summary>
        /// Looks up the reserved version attribute that the globals constructor adds. Negative
        /// results tell the failures apart: -1 means no such attribute, -2 means no value for the
        /// null key, and -3 means the value is not an integer.
        /// </summary>
        internal int GetPRCInternalVersion()
        {
            PRCAttribute tRes = this._fileStructureGlobals.ContentPRCBase.AttributeData.GetAttribute(
                "__PRC_RESERVED_ATTRIBUTE_PRCInternalVersion");
            if (tRes == null) return -1;
            PRCAttributeKeyValue value = tRes.GetValue(null);
            if (value == null) return -2;
            if (value.Type != (uint) ECKeyDataType.PRC_ATTRIBUTE_DATA_INT)
            {
                return -3;
            }
            return (int) value.IntValue;
        }

        /// <summary>
        /// Writes the header straight to pWriter, then writes each section into its own memory
        /// stream and compresses it. The five compressed blocks are written one after another only
        /// at the end. All offsets are known before those bytes go out: offset[0] and offset[1]
        /// come from the writer's byte count around the header, and each later offset adds the
        /// previous block's compressed length.
        /// </summary>
        internal PRCFileStructureDescription Write(PRCWriter pWriter)
        {
            PRCFileStructureDescription pFileStructureDescription = new PRCFileStructureDescription(
                this.FileStructureHeader.FileStructureID, 6);

            pFileStructureDescription.SectionsStartOffset.Add(pWriter.ByteCount);

            this.FileStructureHeader.Write(pWriter);

            // Taken right after the header, this is where the first compressed block will start,
            // since nothing else is written before the blocks.
            pFileStructureDescription.SectionsStartOffset.Add(pWriter.ByteCount);

            MemoryStream memory = new MemoryStream();
            PRCWriter memWriter = new PRCWriter(memory);

            this._fileStructureSchema.Write(memWriter);
            this._fileStructureGlobals.Write(memWriter);

            memWriter.Close();

            // For example, if offset[1] is 100 and this block compresses to 40 bytes, offset[2]
            // becomes 140.
            byte[] comp = ZLibCompress(memory.ToArray());
            pFileStructureDescription.SectionsStartOffset.Add(
                (uint) (pFileStructureDescription.SectionsStartOffset[1] + comp.Length));

            MemoryStream memory1 = new MemoryStream();
            PRCWriter memWriter1 = new PRCWriter(memory1);

            this._fileStructureTree.Write(memWriter1);

            memWriter1.Close();

            byte[] comp1 = ZLibCompress(memory1.ToArray());
            pFileStructureDescription.SectionsStartOffset.Add(
                (uint) (pFileStructureDescription.SectionsStartOffset[2] + comp1.Length));

            MemoryStream memory2 = new MemoryStream();
            PRCWriter memWriter2 = new PRCWriter(memory2);

            this._fileStructureTessellation.Write(memWriter2);

            memWriter2.Close();

            byte[] comp2 = ZLibCompress(memory2.ToArray());
            pFileStructureDescription.SectionsStartOffset.Add(
                (uint) (pFileStructureDescription.SectionsStartOffset[3] + comp2.Length));

            MemoryStream memory3 = new MemoryStream();
            PRCWriter memWriter3 = new PRCWriter(memory3);

            this._fileStructureGeometry.Write(memWriter3);

            memWriter3.Close();

            byte[] comp3 = ZLibCompress(memory3.ToArray());
            pFileStructureDescription.SectionsStartOffset.Add(
                (uint) (pFileStructureDescription.SectionsStartOffset[4] + comp3.Length));


            MemoryStream memory4 = new MemoryStream();
            PRCWriter memWriter4 = new PRCWriter(memory4);

            this._fileStructureExtraGeometry.Write(memWriter4);

            memWriter4.Close();

            // No offset is added for the end of extra geometry; Read takes that end from the file
            // header instead.
            byte[] comp4 = ZLibCompress(memory4.ToArray());

            // Blocks are written in the same order the offsets were added, so each one starts
            // where its offset says.
            pWriter.WriteBytes(comp);
            pWriter.WriteBytes(comp1);
            pWriter.WriteBytes(comp2);
            pWriter.WriteBytes(comp3);
            pWriter.WriteBytes(comp4);

            return pFileStructureDescription;
        }

        /// <summary>
        /// Delegates to the globals and returns the index of the appended pattern.
        /// </summary>
        private int AddLinePattern(PRCLinePattern pLinePattern)
        {
            return this.FileStructureGlobals.AddLinePattern(pLinePattern);
        }
    }
}
