using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Graphics;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    /// <summary>
    /// Class for the PRC File Structure concept.
    /// </summary>
    /// <remarks> Holds all metadata information about the actual 3D model </remarks>
    public class PRCFileStructure
    {
        #region Members

        /// <summary>
        /// Backreference to the owning parent Prc File
        /// </summary>
        public PRCFile ParentFile;

        /// <summary>
        /// The index in the parent file collection
        /// </summary>
        private int m_iIndex;

        /// <summary>
        /// Dictionary from prc unique ids of referencable prc entities of this file structure
        /// to theirs object instances
        /// </summary>
        private Dictionary<uint, PRCDataType> m_oPRCEntityReferences;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the header of this file structure
        /// </summary>
        public PRCFileStructureHeader FileStructureHeader
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the schema of this file structure
        /// </summary>
        public PRCFileStructureSchema FileStructureSchema
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the globals of this file structure
        /// </summary>
        public PRCFileStructureGlobals FileStructureGlobals
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the tree of this file structure
        /// </summary>
        public PRCFileStructureTree FileStructureTree
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the tessellation data of this file structure
        /// </summary>
        public PRCFileStructureTessellation FileStructureTessellation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the geometry of this file structure
        /// </summary>
        public PRCFileStructureGeometry FileStructureGeometry
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the extra geometry of this file structure for
        /// more exotic stuff like PDF geometry or images
        /// </summary>
        public PRCFileStructureExtraGeometry FileStructureExtraGeometry
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the unique id of this file structure
        /// </summary>
        public PRCUniqueId UID
        {
            get
            {
                return FileStructureHeader.FileStructureID;
            }
        }

        #endregion

        /// <summary>
        /// Creates a new uninitialized file structure
        /// </summary>
        public PRCFileStructure()
        {
            m_oPRCEntityReferences = new Dictionary<uint, PRCDataType>();
        }

        /// <summary>
        /// Registers the reference with its prc unique id
        /// </summary>
        public void RegisterReference(uint pUID, PRCDataType pEntity)
        {
            m_oPRCEntityReferences.Add(pUID, pEntity);
        }

        /// <summary>
        /// Returns the prc entity with the given id
        /// </summary>
        public PRCDataType GetEntity(uint pPRCUniqueID)
        {
            return m_oPRCEntityReferences[pPRCUniqueID];
        }

        /// <summary>
        /// Compresses the input buffer with zlib compression and returns the result
        /// </summary>
        /// <param name="inputBuffer">The data to compress</param>
        /// <returns></returns>
        public static byte[] ZLibCompress(byte[] inputBuffer)
        {
            byte[] buffer = null;

            MemoryStream memoryStream = new MemoryStream(inputBuffer.Length);
            DeflaterOutputStream zLibDeflaterStream = new DeflaterOutputStream(memoryStream);

            try
            {
                zLibDeflaterStream.Write(inputBuffer, 0, inputBuffer.Length);
                zLibDeflaterStream.Flush();
                zLibDeflaterStream.Finish();

                buffer = memoryStream.ToArray();
            }
            finally
            {
                zLibDeflaterStream.Dispose();
                memoryStream.Dispose();
            }

            return buffer;
        }

        /// <summary>
        /// Decompresses a zLib compressed buffer
        /// </summary>
        /// <param name="zLibCompressedBuffer">The data to decompress</param>
        /// <returns></returns>
        public static byte[] ZLibDecompress(byte[] zLibCompressedBuffer)
        {
            byte[] buffer = null;

            MemoryStream memoryStream = new MemoryStream(zLibCompressedBuffer);
            MemoryStream outputStream = new MemoryStream(zLibCompressedBuffer.Length);
            InflaterInputStream zLibInflaterStream = new InflaterInputStream(memoryStream);

            memoryStream.Position = 0;

            try
            {
                byte[] data = new byte[zLibCompressedBuffer.Length];
                int length = 0;

                do
                {
                    length = zLibInflaterStream.Read(data, 0, data.Length);

                    if (length > 0)
                    {
                        outputStream.Write(data, 0, length);
                    }
                } while (length > 0);

                buffer = outputStream.ToArray();
            }
            finally
            {
                zLibInflaterStream.Dispose();
                memoryStream.Dispose();
                outputStream.Dispose();
            }

            return buffer;
        }

        /// <summary>
        /// Parses a new model file structure
        /// </summary>
        public static PRCFileStructure Read(PRCFileHeader pFileHeader, int pFileStructureIndex, PRCReader prcReader, ref bool pLoadCancelled)
        {
            prcReader.CurrentFileStructureIndex = pFileStructureIndex;

            PRCFileStructureDescription description = pFileHeader.FileStructureDescriptions[pFileStructureIndex];

            int headerDataStartOffset = (int)description.SectionsStartOffset[0];
            int schemaAndGlobalDataStartOffset = (int)description.SectionsStartOffset[1];
            int treeDataStartOffset = (int)description.SectionsStartOffset[2];
            int tessellationDataStartOffset = (int)description.SectionsStartOffset[3];
            int geometryDataStartOffset = (int)description.SectionsStartOffset[4];
            int extraGeometryDataStartOffset = (int)description.SectionsStartOffset[5];
            int extraGeometryDataEndOffset = (int)pFileHeader.ModelFileDataEndOffset;

            PRCFileStructure result = new PRCFileStructure();

#region Header Data

            prcReader.Position(headerDataStartOffset);
            {
                result.m_iIndex = pFileStructureIndex;
                prcReader.CurrentFileStructure = result;
                result.FileStructureHeader = PRCFileStructureHeader.Read(prcReader);
            }

#endregion

#region Global And Schema Data

            PRCReader contentPRCReader = null;
            prcReader.Position(schemaAndGlobalDataStartOffset);
            {
                byte[] zLibBuffer = ZLibDecompress(prcReader.ReadBytes(treeDataStartOffset - schemaAndGlobalDataStartOffset));
                contentPRCReader = prcReader.CreatePRCReader(zLibBuffer);
                result.FileStructureSchema = PRCFileStructureSchema.Read(contentPRCReader);
                result.FileStructureGlobals = PRCFileStructureGlobals.Read(contentPRCReader);

                contentPRCReader.Close();
            }

#endregion

#region Tree Data

            try
            {
                if (!pLoadCancelled)
                {
                    prcReader.Position(treeDataStartOffset);
                    {
                        byte[] zLibBuffer = ZLibDecompress(prcReader.ReadBytes(tessellationDataStartOffset - treeDataStartOffset));

                        contentPRCReader = prcReader.CreatePRCReader(zLibBuffer);
                        result.FileStructureTree = PRCFileStructureTree.Read(contentPRCReader, result, ref pLoadCancelled);
                        
                        contentPRCReader.Close();
                    }
                }
            }
            catch(Exception) { }

#endregion

#region Tessellation Data 

            try
            {
                if (!pLoadCancelled)
                {
                    prcReader.Position(tessellationDataStartOffset);
                    {
                        byte[] zLibBuffer = ZLibDecompress(prcReader.ReadBytes(geometryDataStartOffset - tessellationDataStartOffset));

                        contentPRCReader = prcReader.CreatePRCReader(zLibBuffer);
                        result.FileStructureTessellation = PRCFileStructureTessellation.Read(contentPRCReader, ref pLoadCancelled);

                        contentPRCReader.Close();
                    }
                }
            }
            catch(Exception) { }

#endregion

#region Geometry Data

            try
            {
                if(!pLoadCancelled)
                {
                    prcReader.Position(geometryDataStartOffset);
                    {
                        byte[] zLibBuffer = ZLibDecompress(prcReader.ReadBytes(extraGeometryDataStartOffset - geometryDataStartOffset));

                        contentPRCReader = prcReader.CreatePRCReader(zLibBuffer);
                        result.FileStructureGeometry = PRCFileStructureGeometry.Read(contentPRCReader, ref pLoadCancelled);

                        contentPRCReader.Close();
                    }
                }
            }
            catch(Exception) { }
            
#endregion

#region Extra Geometry

            try
            {
                if(!pLoadCancelled)
                {
                    prcReader.Position(extraGeometryDataStartOffset);
                    {
                        byte[] zLibBuffer = ZLibDecompress(prcReader.ReadBytes(extraGeometryDataEndOffset - extraGeometryDataStartOffset));

                        contentPRCReader = prcReader.CreatePRCReader(zLibBuffer);
                        result.FileStructureExtraGeometry = PRCFileStructureExtraGeometry.Read(contentPRCReader);

                        contentPRCReader.Close();
                    }
                }
            }
            catch(Exception) { }

#endregion

            return result;
        }

        #region Getters

        /// <summary>
        /// Gets the base style with zero-based index 
        /// </summary>
        public PRCStyle GetStyle(int pStyleIndex)
        {
            if(pStyleIndex >= 0 && pStyleIndex < FileStructureGlobals.GlobalData.Styles.Count)
            {
                return FileStructureGlobals.GlobalData.Styles[pStyleIndex];
            }

            return null;
        }

        /// <summary>
        /// Gets the version if the internally used prc api version
        /// </summary>
        internal int GetInternalVersion()
        {
            PRCAttribute attribute = FileStructureGlobals.ContentPRCBase.AttributeData.GetAttribute("__PRC_RESERVED_ATTRIBUTE_PRCInternalVersion");

            if(attribute == null)
            {
                return -1;
            }

            PRCAttributeKeyValue kwValue = attribute.GetValue(null);

            if(kwValue == null)
            {
                return -2;
            }

            // 1 is the integer value type
            if(kwValue.Type != 1)
            {
                return -3;
            }

            return kwValue.IntValue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Serializes this file structure and returns a file structure description
        /// </summary>
        /// <param name="pWriter">The writer to use</param>
        /// <returns></returns>
        internal PRCFileStructureDescription Write(PRCWriter pWriter)
        {
            // Create a new file structure description
            PRCFileStructureDescription description = new PRCFileStructureDescription(FileStructureHeader.FileStructureID, 6);

            // Serialize content into memory stream
            description.SectionsStartOffset.Add(pWriter.ByteCount);
            FileStructureHeader.Write(pWriter);

            description.SectionsStartOffset.Add(pWriter.ByteCount);
            MemoryStream memoryStream = new MemoryStream();
            PRCWriter memWriter = new PRCWriter(memoryStream);
            FileStructureSchema.Write(memWriter);
            FileStructureGlobals.Write(memWriter);
            memWriter.Close();
            byte[] bytes = ZLibCompress(memoryStream.ToArray());
            description.SectionsStartOffset.Add((uint)(description.SectionsStartOffset[1] + bytes.Length));

            memoryStream = new MemoryStream();
            memWriter = new PRCWriter(memoryStream);
            FileStructureTree.Write(memWriter);
            memWriter.Close();
            byte[] bytes2 = ZLibCompress(memoryStream.ToArray());
            description.SectionsStartOffset.Add((uint)(description.SectionsStartOffset[2] + bytes2.Length));

            memoryStream = new MemoryStream();
            memWriter = new PRCWriter(memoryStream);
            FileStructureTessellation.Write(memWriter);
            memWriter.Close();
            byte[] bytes3 = ZLibCompress(memoryStream.ToArray());
            description.SectionsStartOffset.Add((uint)(description.SectionsStartOffset[3] + bytes3.Length));

            memoryStream = new MemoryStream();
            memWriter = new PRCWriter(memoryStream);
            FileStructureGeometry.Write(memWriter);
            memWriter.Close();
            byte[] bytes4 = ZLibCompress(memoryStream.ToArray());
            description.SectionsStartOffset.Add((uint)(description.SectionsStartOffset[4] + bytes4.Length));

            memoryStream = new MemoryStream();
            memWriter = new PRCWriter(memoryStream);
            FileStructureExtraGeometry.Write(memWriter);
            memWriter.Close();
            byte[] bytes5 = ZLibCompress(memoryStream.ToArray());

            pWriter.WriteBytes(bytes);
            pWriter.WriteBytes(bytes2);
            pWriter.WriteBytes(bytes3);
            pWriter.WriteBytes(bytes4);
            pWriter.WriteBytes(bytes5);

            return description;
        }

        #endregion

        #region Helper Methods For Reading/Writing

        /// <summary>
        /// Adds the given line pattern
        /// </summary>
        /// <param name="pLinePattern"></param>
        /// <returns></returns>
        private int AddLinePatter(PRCLinePattern pLinePattern)
        {
            return FileStructureGlobals.AddLinePattern(pLinePattern);
        }

        #endregion
    }
}
