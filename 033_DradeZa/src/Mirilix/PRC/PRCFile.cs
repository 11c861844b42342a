/*
 * Holds a PRC model in memory as a header, a list of file structures and a model file, either read
 * from a file or stream or built up for saving. Reading parses the header, then each file
 * structure it describes, then the zlib-compressed model file block located through the header's
 * offsets. Save writes the same three parts in the order header, structures, model block.
 * Per-instance counters feed CreateUniqueId and GetNextId, while ResetCounters clears static
 * counters on geometry classes before each read. BuildPart3D turns the root product occurrences
 * into one Part3DGroup for a Direct3D9 device.
 */
namespace Mirilix.PRC
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics3D;
    using Mirilix.PRC.Content;
    using Mirilix.PRC.Content.Data;
    using Mirilix.PRC.Content.FileStructure;
    using Mirilix.PRC.Types;
    using Mirilix.PRC.Types.ASM;
    using Mirilix.PRC.Types.RI;
    using Mirilix.PRC.Types.Tess;
    using Mirilix.PRC.Types.Topology;
    using Mirilix.PRC.Types.Topology.Faces;
    using Mirilix.Framework.Redline.Core;
    using SlimDX;
    using SlimDX.Direct3D9;

    /// <summary>
    /// Provides the class for reading and editing PRC Files
    /// </summary>
    public class PRCFile 
    {
        internal static uint MinimalVersionForRead = 8137;
        internal static uint AuthoringVersion = 8137;
        
        private PRCReader m_Reader;
        protected List<PRCFileStructure> m_FileStructures = new List<PRCFileStructure>();
        /// <summary>
        /// Maps each read structure's FileStructureID to that structure for GetFileStructure. Only
        /// Read fills this map.
        /// </summary>
        private Dictionary<PRCUniqueId, PRCFileStructure> m_FileStructureMap = new Dictionary<PRCUniqueId, PRCFileStructure>();
        internal static PRCUniqueId NullUniqueId = new PRCUniqueId(0, 0, 0, 0);
        /// <summary>
        /// Counters for CreateUniqueId and GetNextId. Both start at 0 and are pre-incremented, so
        /// the first value handed out is 1.
        /// </summary>
        private uint m_uUniqueIdCounter;
        private uint m_uIdCounter;
        private PRCFileHeader m_FileHeader;
        private PRCModelFile m_ModelFile;

        /// <summary>
        /// Gets the file header.
        /// </summary>
        /// <value>The file header.</value>
        public PRCFileHeader FileHeader
        {
            get
            {
                return this.m_FileHeader;
            }
            private set
            {
                this.m_FileHeader = value;
            }
        }

        /// <summary>
        /// Gets the file structures.
        /// </summary>
        /// <value>The file structures.</value>
        public List<PRCFileStructure> FileStructures
        {
            get
            {
                return this.m_FileStructures;
            }
        }

        /// <summary>
        /// Gets the model file.
        /// </summary>
        /// <value>The model file.</value>
        public PRCModelFile ModelFile
        {
            get
            {
                return this.m_ModelFile;
            }
            private set
            {
                this.m_ModelFile = value;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PRCFile"/> class.
        /// </summary>
        public PRCFile()
        {
            this.m_uUniqueIdCounter = 0;
            this.m_uIdCounter = 0;            

            // A new file has no header, and Save passes this null on to the header it builds.
            this.FileHeader = null;
            this.m_FileStructures = new List<PRCFileStructure>();
            this.m_FileStructureMap = new Dictionary<PRCUniqueId, PRCFileStructure>();
            this.ModelFile = new PRCModelFile(this);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PRCFile"/> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public PRCFile(string fileName, ref bool pLoadCanceled)
        {
            this.m_Reader = new PRCReader(fileName);
            // The reader is bound to this instance before Read starts. The field initializers have
            // already created the list and map, so both exist even when the load is canceled.
            this.m_Reader.CurrentFile = this;
            this.Read(ref pLoadCanceled);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PRCFile"/> class.
        /// </summary>
        /// <param name="pStream">The stream.</param>
        public PRCFile(Stream pStream, ref bool pLoadCanceled)
        {
            this.m_Reader = new PRCReader(pStream);
            this.m_Reader.CurrentFile = this;
            this.Read(ref pLoadCanceled);
        }

        /// <summary>
        /// Reads this instance.
        /// </summary>
        protected void Read(ref bool pLoadCanceled)
        {
            // If cancellation was already requested, nothing is read, the reader is closed and
            // FileHeader and ModelFile stay null.
            if (pLoadCanceled)
            {
                this.m_Reader.Close();
                return;
            }

            try
            {
                // The geometry counters are static, so they are cleared first to make each load
                // start from zero.
                ResetCounters();
                this.FileHeader = PRCFileHeader.Read(this.m_Reader);
                int count = this.FileHeader.FileStructureDescriptions.Count;
                if (count > 0)
                {
                    this.m_FileStructureMap = new Dictionary<PRCUniqueId, PRCFileStructure>();
                    this.m_FileStructures = new List<PRCFileStructure>();
                    for (int i = 0; i < count; i++)
                    {
                        // Canceling stops further structures from being read, but the model file
                        // below is still read.
                        if (pLoadCanceled)
                            break;

                        try
                        {
                            PRCFileStructure item = PRCFileStructure.Read(this.FileHeader, i, this.m_Reader, ref pLoadCanceled);
                            item.ParentFile = this;
                            // The item is added to the list before the map. A duplicate
                            // FileStructureID that makes Add throw therefore leaves the item in
                            // the list but not in the map. Any failure is swallowed and that
                            // structure is skipped.
                            this.m_FileStructures.Add(item);
                            this.m_FileStructureMap.Add(item.FileStructureHeader.FileStructureID, item);
                        }
                        catch 
                        {
                        }
                    }
                }
                // The model file block runs from the header's start offset to its end offset and
                // is zlib-compressed.
                this.m_Reader.Position((int) this.FileHeader.ModelFileDataStartOffset);
                byte[] src = this.m_Reader.ReadBytes((int) (this.FileHeader.ModelFileDataEndOffset - this.FileHeader.ModelFileDataStartOffset));
                byte[] data = PRCFileStructure.ZLibDecompress(src);
                PRCReader reader = this.m_Reader.CreatePRCReader(data);
                // Skips the leading bit that Save writes with WriteBit(0) before the model file.
                reader.ReadBoolean("bit");
                this.ModelFile = PRCModelFile.Read(reader, this);
                reader.Close();
            }
            finally
            {
                // The reader is closed whether reading succeeds or throws. Exceptions from the
                // header or model file still propagate to the constructor.
                if (this.m_Reader != null)
                {
                    this.m_Reader.Close();
                }
            }
        }

        private static void ResetCounters()
        {
            PRCAnaCone.m_iAnaConeCount = 0;
            PRCAnaCylinder.m_iAnaCylinderCount = 0;
            PRCAnaNurbs.nurbscount = 0;
            PRCAnaPlane.m_iAnaPlaneCount = 0;
            PRCAnaSphere.m_iAnaSphereCount = 0;
            PRCAnaTorus.m_iAnaTorusCount = 0;
            PRCIsoCone.m_iIsoConeCount = 0;
            PRCIsoCylinder.m_iIsoCylinderCount = 0;
            PRCIsoNurbs.isoNurbsCount = 0;
            PRCIsoPlane.m_iIsoPlaneCount = 0;
            PRCIsoSphere.m_iIsoSphereCount = 0;
            PRCIsoTorus.m_iIsoTorusCount = 0;
            PRCCyrariaModel.m_iCyrariaCount = 0;
            PRCContentCompressedIsoFace.m_iReadCount = 0;
            PRCTess3DCompressed.tess3DCount = 0;
        }

        /// <summary>
        /// Builds each root product occurrence with an identity transform and groups the results. A
        /// failure in one occurrence is logged and that occurrence is left out. Cancellation at any
        /// point returns null and drops the parts built so far.
        /// </summary>
        internal APart3D BuildPart3D(Device pDevice, Annotation3D pAnnotation, ref bool pCanceled)
        {
            if (pCanceled)
                return null;

            List<APart3D> content = new List<APart3D>();
            string name = "";
            for (int i = 0; i < this.ModelFile.RootProductOccurrences.Count; i++)
            {
                APart3D item;
                if (pCanceled)
                {
                    return null;
                }
                try
                {
                    PRCProductOccurrence occurrence = this.ModelFile.GetRootProductOccurrence(i);
                    item = occurrence.CreatePart3D(pDevice, pAnnotation, Matrix.Identity, null, ref pCanceled, null);
                }
                catch(Exception ex)
                {
                    Documents.WriteLog("failed to build filestructure " + i + ": " + ex.Message);
                    item = null;
                }
                
                if (item != null)
                {
                    content.Add(item);
                }
            }
            // The group is created even when every occurrence failed, and it always has an empty
            // name.
            Part3DGroup group = new Part3DGroup(pDevice, pAnnotation, name, content, Matrix.Identity);
            return group;
        }

        internal void Refresh()
        {

        }

        internal PRCFileStructure GetFileStructure(PRCUniqueId pId) 
        {
            PRCFileStructure structure;
            // When the ID is absent, TryGetValue leaves structure at its default value, which is
            // returned without an error.
            this.m_FileStructureMap.TryGetValue(pId, out structure);
            return structure;
        }

        internal PRCUniqueId CreateUniqueId()
        {
            PRCUniqueId id = new PRCUniqueId();
            // The first two words are fixed constants. The third is the pre-incremented
            // per-instance counter, and the fourth is the whole seconds from the epoch built below
            // to local now, so IDs made in the same second differ only by the counter.
            id.ID[0] = 0x249AF1AE;
            id.ID[1] = 0x32152464;
            id.ID[2] = this.m_uUniqueIdCounter = (uint)(this.m_uUniqueIdCounter + 1);
            id.ID[3] = (uint)(DateTime.Now - new DateTime(0x7b2, 1, 1)).TotalSeconds;
            return id;
        }

        internal uint GetNextId()
        {
            return (this.m_uIdCounter = (uint)(this.m_uIdCounter + 1));
        }

        /// <summary>
        /// Returns what the next GetNextId call will return, without changing the counter.
        /// </summary>
        internal uint PeekNextId()
        {
            return (uint)(this.m_uIdCounter + 1);
        }

        internal void Save(string pFileName)
        {
            // The model file is serialized first, after a leading 0 bit that Read skips, and is
            // then zlib-compressed.
            MemoryStream output = new MemoryStream();
            PRCWriter writer = new PRCWriter(output);
            writer.WriteBit(0);
            this.ModelFile.Write(writer);
            writer.Close();
            byte[] buff = output.ToArray();
            byte[] src = PRCFileStructure.ZLibCompress(buff);
            List<PRCFileStructureDescription> descriptions = new List<PRCFileStructureDescription>(this.FileStructures.Count);
            MemoryStream stream2 = new MemoryStream();
            PRCWriter pRCWriter = new PRCWriter(stream2);
            // All structures are written into one shared buffer, and each returns its description
            // for the header.
            foreach (PRCFileStructure structure in this.FileStructures)
            {
                descriptions.Add(structure.Write(pRCWriter));
            }
            pRCWriter.Close();
            byte[] dst = stream2.ToArray();
            // The header can only be built once both block lengths are known. The previous header,
            // null for a new file, is passed along too.
            this.FileHeader = new PRCFileHeader(this, descriptions, dst.Length, src.Length, this.FileHeader);
            // File.Create replaces any existing file. The layout on disk is header, then structure
            // block, then compressed model block.
            PRCWriter stream = new PRCWriter(System.IO.File.Create(pFileName));
            this.FileHeader.Write(stream);
            stream.WriteBytes(dst);
            stream.WriteBytes(src);
            stream.Close();
        }

        /// <summary>
        /// Adds the mesh to the prc file.
        /// </summary>
        /// <param name="pMesh">The mesh.</param>
        public void AddMeshCompressed(Part3DMesh pMesh)
        {
            // Adding a compressed mesh and an uncompressed mesh differs only in the constant
            // passed here. The structure goes into FileStructures but not into m_FileStructureMap,
            // so GetFileStructure does not find it.
            PRCFileStructure item = new PRCFileStructure(this, pMesh, (0x00AD));
            FileStructures.Add(item);
            ModelFile.AddRootProductOccurrance(new PRCProductOccurrenceReference(item.UID, 0, true));
        }
        /// <summary>
        /// Adds the mesh uncompressed.
        /// </summary>
        /// <param name="pMesh">The mesh.</param>
        public void AddMeshUncompressed(Part3DMesh pMesh)
        {
            PRCFileStructure item = new PRCFileStructure(this, pMesh, (0x00AC));
            FileStructures.Add(item);
            ModelFile.AddRootProductOccurrance(new PRCProductOccurrenceReference(item.UID, 0, true));
        }

        internal void AddLines(Part3DLines pLines)
        {
            // Works like the mesh methods but passes no constant. The new structure becomes a root
            // product occurrence through its UID.
            PRCFileStructure item = new PRCFileStructure(this, pLines);
            FileStructures.Add(item);
            ModelFile.AddRootProductOccurrance(new PRCProductOccurrenceReference(item.UID, 0, true));
        }
    }

}
