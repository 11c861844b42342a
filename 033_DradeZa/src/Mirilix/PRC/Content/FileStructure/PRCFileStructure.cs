/*
 * Holds one PRC file structure, made of an uncompressed header plus five zlib-compressed blocks:
 * schema and globals together, then tree, tessellation, geometry and extra geometry. Read takes
 * the six start offsets from the file header's description of this structure, slices each block as
 * the bytes up to the next offset, inflates it and hands a reader over the result to that
 * section's own Read. Write runs the other way, deflating each section in memory so it can return
 * a description whose offsets match the bytes it then writes. The remaining methods serve scene
 * building: mapping IDs to registered entities, building the 3D part from the tree's root
 * occurrence, turning global styles into shaders and looking up indices.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SlimDX;

using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

using DradeZa.PDFGraphics3D;
using DradeZa.Annotations;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Graphics;
using Mirilix.PRC.Content.Data;

namespace Mirilix.PRC.Content.FileStructure
{
    public class PRCFileStructure
    {
        /// <summary>
        /// Index of this structure within the file header's descriptions, recorded by Read.
        /// </summary>
        private int m_FileStructureIndex;
        /// <summary>
        /// Entities keyed by their PRC unique ID, filled by RegisterReference and queried by
        /// GetEntity.
        /// </summary>
        private Dictionary<UInt32, PRCDataType> m_ReferencedEntities;
        public PRCFile ParentFile;
        public PRCFileStructureHeader FileStructureHeader { get; set; }
        public PRCFileStructureSchema FileStructureSchema { get; set; }
        public PRCFileStructureGlobals FileStructureGlobals { get; set; }
        public PRCFileStructureTree FileStructureTree { get; set; }
        public PRCFileStructureTessellation FileStructureTessellation { get; set; }
        public PRCFileStructureGeometry FileStructureGeometry { get; set; }
        public PRCFileStructureExtraGeometry FileStructureExtraGeometry { get; set; }

        /// <summary>
        /// Forwards the header's FileStructureID, so it throws if no header has been set or read
        /// yet.
        /// </summary>
        public PRCUniqueId UID
        {
            get
            {
                return this.FileStructureHeader.FileStructureID;
            }
        }

        public PRCFileStructure()
        {
            this.m_ReferencedEntities = new Dictionary<UInt32, PRCDataType>();
        }

        /// <summary>
        /// This constructor is for generating a PRCFileStructure out of a collection
        /// of PRCEntities (for example, out of tesselated mesh entities).
        /// </summary>
        public PRCFileStructure(PRCFile pFile, Part3DMesh pMesh, uint pMeshType)
        {
            this.ParentFile = pFile;
            // Each generated structure takes a fresh unique ID from the parent file for its
            // header.
            this.FileStructureHeader = new PRCFileStructureHeader(pFile.NewUniqueId());
            this.FileStructureSchema = new PRCFileStructureSchema();
            this.FileStructureGlobals = new PRCFileStructureGlobals(this);
            this.FileStructureExtraGeometry = new PRCFileStructureExtraGeometry(this);
            this.FileStructureGeometry = new PRCFileStructureGeometry(this);
            this.FileStructureTessellation = new PRCFileStructureTessellation(this);
            // The tree is created last, after every other section exists, and receives this
            // structure along with the mesh and its type code.
            this.FileStructureTree = new PRCFileStructureTree(this, pMesh, pMeshType);
        }

        /// <summary>
        /// This constructor is for generating a PRCFileStructure out of a collection
        /// of PRCEntities (for example, out of tesselated line objects).
        /// </summary>
        public PRCFileStructure(PRCFile pFile, Part3DLines pLines)
        {
            this.ParentFile = pFile;
            this.FileStructureHeader = new PRCFileStructureHeader(pFile.NewUniqueId());
            this.FileStructureSchema = new PRCFileStructureSchema();
            this.FileStructureGlobals = new PRCFileStructureGlobals(this);
            this.FileStructureExtraGeometry = new PRCFileStructureExtraGeometry(this);
            this.FileStructureGeometry = new PRCFileStructureGeometry(this);
            this.FileStructureTessellation = new PRCFileStructureTessellation(this);
            // Same order as the mesh constructor; only the tree differs, being built from the line
            // set.
            this.FileStructureTree = new PRCFileStructureTree(this, pLines);
        }

        public void RegisterReference(UInt32 pUID, PRCDataType pEntity)
        {
            // Dictionary.Add throws ArgumentException for an ID that is already registered, so
            // each ID can be registered only once.
            this.m_ReferencedEntities.Add(pUID, pEntity);
        }

        public PRCDataType GetEntity(UInt32 pPRCUniqueID)
        {
            // The indexer throws KeyNotFoundException for an ID that was never registered rather
            // than returning null.
            return this.m_ReferencedEntities[pPRCUniqueID];
        }

        public static byte[] ZLibCompress(byte[] inputBuffer)
        {
            byte[] result = null;

            // The input length is only the initial capacity; the stream grows if the deflated
            // output turns out larger.
            MemoryStream outputFileStream = new MemoryStream(inputBuffer.Length);

            // The default deflater writes zlib framing, header and checksum, which the
            // InflaterInputStream in ZLibDecompress expects.
            DeflaterOutputStream compressedStream = new DeflaterOutputStream(outputFileStream);
            try
            {
                compressedStream.Write(inputBuffer, 0, inputBuffer.Length);
                compressedStream.Flush();
                // Finish writes the last deflate block and the trailer; copying the buffer before
                // it would yield a truncated stream.
                compressedStream.Finish();

                // The bytes are copied out before the finally block closes both streams.
                result = outputFileStream.ToArray();
            }
            finally
            {
                compressedStream.Close();
                outputFileStream.Close();
            }

            return result;
        }

        public static byte[] ZLibDecompress(byte[] zLibCompressedBuffer)
        {
            byte[] result = null;

            MemoryStream inputBufferStream = new MemoryStream(zLibCompressedBuffer);
            MemoryStream outputBufStream = new MemoryStream(zLibCompressedBuffer.Length);
            InflaterInputStream decompressedStream = new InflaterInputStream(inputBufferStream);

            inputBufferStream.Position = 0;
            try
            {
                // The buffer size, equal to the compressed length, only sets the chunk size: 1,000
                // compressed bytes inflating to 4,000 take at least four reads.
                byte[] readBuffer = new byte[zLibCompressedBuffer.Length]; 

                int read = 0;
                // Reading continues until the inflater returns zero bytes, which marks the end of
                // the decompressed data.
                do
                {
                    read = decompressedStream.Read(readBuffer, 0, readBuffer.Length);
                    if (read > 0)
                        outputBufStream.Write(readBuffer, 0, read);
                } while (read > 0);

                // Corrupt input makes Read throw; the finally block still closes the streams and
                // the exception reaches the caller.
                result = outputBufStream.ToArray();
            }
            finally
            {
                decompressedStream.Close();
                inputBufferStream.Close();
                outputBufStream.Close();
            }
            return result;
        }

        /// <summary>
        /// Reads the file structure at pFileStructureIndex in the header's descriptions. The tree,
        /// tessellation, geometry and extra geometry are each read in their own try block, so a
        /// failing section only prints its message and leaves its property null while later
        /// sections are still attempted. pLoadCancelled is checked before each of those four
        /// sections and passed by reference so nested reads can set it; once it is set the
        /// remaining sections are skipped and the partly filled structure is still returned.
        /// </summary>
        public static PRCFileStructure Read(PRCFileHeader pFileHeader, Int32 pFileStructureIndex, PRCReader prcReader, ref bool pLoadCancelled)
        {
            // The reader holds the current index and, below, the current structure during all
            // nested section reads, so both are set before any section is read.
            prcReader.CurrentFileStructureIndex = pFileStructureIndex;

            PRCFileStructureDescription fileStructureDescription = pFileHeader.FileStructureDescriptions[pFileStructureIndex];

            // Offsets 0 to 5 are the section starts in file order; each block's length is the next
            // start minus its own.
            Int32 fileStructureHeaderIndex = (Int32)fileStructureDescription.SectionsStartOffset[0];
            Int32 schemaGlobalsIndex = (Int32)fileStructureDescription.SectionsStartOffset[1];
            Int32 treeIndex = (Int32)fileStructureDescription.SectionsStartOffset[2];
            Int32 tessellationIndex = (Int32)fileStructureDescription.SectionsStartOffset[3];
            Int32 geometryIndex = (Int32)fileStructureDescription.SectionsStartOffset[4];
            Int32 extraGeometryCoreIndex = (Int32)fileStructureDescription.SectionsStartOffset[5];
            Int32 dataEndIndex = (Int32)pFileHeader.ModelFileDataEndOffset;

            // Start reading at the file structure header index...
            prcReader.Position(fileStructureHeaderIndex);

            PRCFileStructure prcFileStructure = new PRCFileStructure();

            prcFileStructure.m_FileStructureIndex = pFileStructureIndex;
            prcReader.CurrentFileStructure = prcFileStructure;

            // The header is read in place from the file stream, without decompression.
            prcFileStructure.FileStructureHeader = PRCFileStructureHeader.Read(prcReader);

            PRCReader compressedReader = null;

            // Now read the compressed schema/globals
            prcReader.Position(schemaGlobalsIndex);
            // With schema/globals starting at 500 and the tree at 1200, 700 compressed bytes are
            // read and inflated.
            Byte[] compressedBuffer = prcReader.ReadBytes(treeIndex - schemaGlobalsIndex);
            Byte[] uncompressedBuffer = PRCFileStructure.ZLibDecompress(compressedBuffer);
            compressedReader = prcReader.CreatePRCReader(uncompressedBuffer);
            // Schema and globals share one block and must be read in this order from the same
            // reader.
            prcFileStructure.FileStructureSchema = PRCFileStructureSchema.Read(compressedReader);
            prcFileStructure.FileStructureGlobals = PRCFileStructureGlobals.Read(compressedReader);
            // This block is read outside any try block, so a failure here aborts the whole Read.
            compressedReader.Close();

            if (!pLoadCancelled)
            {
                try
                {
                    // Now the compressed tree
                    prcReader.Position(treeIndex);
                    compressedBuffer = prcReader.ReadBytes(tessellationIndex - treeIndex);
                    uncompressedBuffer = PRCFileStructure.ZLibDecompress(compressedBuffer);
                    compressedReader = prcReader.CreatePRCReader(uncompressedBuffer);
                    prcFileStructure.FileStructureTree = PRCFileStructureTree.Read(compressedReader, prcFileStructure, ref pLoadCancelled);
                    compressedReader.Close();
                }
                catch (Exception e)
                {
                    // On failure the tree stays null, and BuildPart then returns null.
                    Console.WriteLine("Error reading FileStructureTree: " + e.Message);
                }
            }

            if (!pLoadCancelled)
            {
                try
                {
                    // Now the compressed tessellation
                    prcReader.Position(tessellationIndex);
                    compressedBuffer = prcReader.ReadBytes(geometryIndex - tessellationIndex);
                    uncompressedBuffer = PRCFileStructure.ZLibDecompress(compressedBuffer);
                    compressedReader = prcReader.CreatePRCReader(uncompressedBuffer);
                    prcFileStructure.FileStructureTessellation = PRCFileStructureTessellation.Read(compressedReader, ref pLoadCancelled);
                    compressedReader.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            if (!pLoadCancelled)
            {
                try
                {   // read the geometry
                    prcReader.Position(geometryIndex);
                    compressedBuffer = prcReader.ReadBytes(extraGeometryCoreIndex - geometryIndex);
                    uncompressedBuffer = PRCFileStructure.ZLibDecompress(compressedBuffer);
                    compressedReader = prcReader.CreatePRCReader(uncompressedBuffer);

                    prcFileStructure.FileStructureGeometry = PRCFileStructureGeometry.Read(compressedReader, ref pLoadCancelled);
                    compressedReader.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            if (!pLoadCancelled)
            {
                try
                {   // read extra geometry core
                    prcReader.Position(extraGeometryCoreIndex);
                    // The last block has no following section start, so it ends at the model data
                    // end offset taken from the file header.
                    compressedBuffer = prcReader.ReadBytes(dataEndIndex - extraGeometryCoreIndex);
                    uncompressedBuffer = PRCFileStructure.ZLibDecompress(compressedBuffer);
                    compressedReader = prcReader.CreatePRCReader(uncompressedBuffer);

                    prcFileStructure.FileStructureExtraGeometry = PRCFileStructureExtraGeometry.Read(compressedReader);
                    compressedReader.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            return prcFileStructure;
        }

        /// <summary>
        /// Builds the part from the tree's root product occurrence, using the identity matrix as
        /// the starting transform, or returns null when the tree or its internal data is missing,
        /// for example after its read failed.
        /// </summary>
        internal APart3D BuildPart(SlimDX.Direct3D9.Device pDevice, Annotation3D pAnnotation, ref bool pCancelled)
        {
            if (this.FileStructureTree != null && this.FileStructureTree.FileStructureInternalData != null)
            {
                // RootProductOccurrenceIndex is one-based: a value of 1 selects
                // ProductOccurrences[0].
                PRCProductOccurrence rootOccurrence = this.FileStructureTree.ProductOccurrences[(int)this.FileStructureTree.FileStructureInternalData.RootProductOccurrenceIndex - 1];
                DradeZa.PDFGraphics3D.APart3D apart3d = rootOccurrence.BuildPart(pDevice, pAnnotation, SlimDX.Matrix.Identity, null, ref pCancelled, null);
                return apart3d;
            }
            System.Console.WriteLine("filestructure buildpart: null tree or tree.internaldata");
            return null;
        }

        internal Shader3D GetShader(int pStyleIndex, SlimDX.Direct3D9.Device pDevice)
        {
            // Any index outside the style list, including a negative one, returns null instead of
            // throwing.
            if (pStyleIndex >= 0 && pStyleIndex < this.FileStructureGlobals.GlobalData.Styles.Count)
                return this.FileStructureGlobals.GlobalData.Styles[pStyleIndex].BuildShader(pDevice);
            return null;
        }

        /// <summary>
        /// Returns the integer of the reserved internal-version attribute, or a negative code
        /// naming why none is available: -1 no attribute, -2 no value, -3 a value whose Type is not
        /// 1.
        /// </summary>
        internal int GetInternalVersion()
        {
            Types.Misc.PRCAttribute prcAttribute = this.FileStructureGlobals.ContentPRCBase.AttributeData.GetAttribute("__PRC_RESERVED_ATTRIBUTE_PRCInternalVersion");
            if (prcAttribute == null)
                return -1;

            Types.Misc.PRCAttributeKeyValue prcAttributeKeyValue = prcAttribute.GetValue(null);
            if (prcAttributeKeyValue == null)
                return -2;

            if (prcAttributeKeyValue.Type != 1)
                return -3;

            return prcAttributeKeyValue.IntValue;
        }

        #region Writing

        /// <summary>
        /// Writes the header directly to w, then compresses each remaining section in memory and
        /// writes the five blocks back to back, returning a description with six section start
        /// offsets. Offsets 2 to 5 cannot be taken from w because the blocks are only written at
        /// the end, so each one is the previous offset plus the previous block's compressed length.
        /// </summary>
        internal PRCFileStructureDescription Write(PRCWriter w)
        {
            // Generate the file structure description
            PRCFileStructureDescription d = new PRCFileStructureDescription(this.FileStructureHeader.FileStructureID, 6u);

            // The entry 0 is the start of the file structure header
            d.SectionsStartOffset.Add(w.ByteCount);

            // Actually write the file structure header itself.
            this.FileStructureHeader.Write(w);


            // The entry 1 is beginning of the compressed schema/globals
            d.SectionsStartOffset.Add(w.ByteCount);

            // Write the compressed stream for schema and globals
            MemoryStream schemaGlobalsMS = new MemoryStream();
            // Schema then globals go into one compressed block, the same order Read uses.
            PRCWriter schemaGlobalsWriter = new PRCWriter(schemaGlobalsMS);
            this.FileStructureSchema.Write(schemaGlobalsWriter);
            this.FileStructureGlobals.Write(schemaGlobalsWriter);
            // Each section writer is closed before ToArray copies its stream; the same close, copy
            // and compress steps repeat for every block below.
            schemaGlobalsWriter.Close();
            // With the header ending at byte 160 and this block compressing to 300 bytes, the tree
            // offset becomes 460.
            Byte[] schemaGlobalsCompressed = PRCFileStructure.ZLibCompress(schemaGlobalsMS.ToArray());


            // The entry 2 is beginning of tree
            d.SectionsStartOffset.Add((UInt32)(d.SectionsStartOffset[1] + schemaGlobalsCompressed.Length));

            // Construct the compressed tree
            MemoryStream treeMS = new MemoryStream();
            PRCWriter treeWriter = new PRCWriter(treeMS);
            this.FileStructureTree.Write(treeWriter);
            treeWriter.Close();
            Byte[] treeCompressed = PRCFileStructure.ZLibCompress(treeMS.ToArray());


            // The entry 3 is beginning of the compressed tessellation
            d.SectionsStartOffset.Add((UInt32)(d.SectionsStartOffset[2]) + (UInt32)treeCompressed.Length);

            // Construct the compressed tessellation
            MemoryStream tessMS = new MemoryStream();
            PRCWriter tessWriter = new PRCWriter(tessMS);
            this.FileStructureTessellation.Write(tessWriter);
            tessWriter.Close();
            Byte[] tessellationCompressed = PRCFileStructure.ZLibCompress(tessMS.ToArray());


            // The entry 4 is the start of the compressed geometry section
            d.SectionsStartOffset.Add((UInt32)(d.SectionsStartOffset[3]) + (UInt32)tessellationCompressed.Length);

            // Construct the compressed geometry
            MemoryStream geomMS = new MemoryStream();
            PRCWriter geomWriter = new PRCWriter(geomMS);
            this.FileStructureGeometry.Write(geomWriter);
            geomWriter.Close();
            Byte[] geometryCompressed = PRCFileStructure.ZLibCompress(geomMS.ToArray());


            // The entry 5 is the start of the compressed extra geometry section
            d.SectionsStartOffset.Add((UInt32)(d.SectionsStartOffset[4]) + (UInt32)geometryCompressed.Length);

            // Construct the compressed extra geometry
            MemoryStream extraGeomMS = new MemoryStream();
            PRCWriter extraGeomWriter = new PRCWriter(extraGeomMS);
            this.FileStructureExtraGeometry.Write(extraGeomWriter);
            extraGeomWriter.Close();
            Byte[] extraGeometryCompressed = PRCFileStructure.ZLibCompress(extraGeomMS.ToArray());

            // The blocks must be written in offset order; any other order would leave the
            // description's offsets pointing at the wrong data.
            w.WriteBytes(schemaGlobalsCompressed);
            w.WriteBytes(treeCompressed);
            w.WriteBytes(tessellationCompressed);
            w.WriteBytes(geometryCompressed);
            w.WriteBytes(extraGeometryCompressed);

            return d;
        }

        /// <summary>
        /// Delegates to the globals section, whose GlobalData also holds the style list used by
        /// GetShader.
        /// </summary>
        internal Int32 GetStyleIndex(Shader3D p)
        {
            return this.FileStructureGlobals.GetStyleIndex(p);
        }

        private Int32 GetLinePatternIndex(PRCLinePattern p)
        {
            return this.FileStructureGlobals.GetLinePatternIndex(p);
        }
        #endregion // Writing
    }
}
