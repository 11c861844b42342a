/*
 * Holds one continuation chunk of a progressive mesh, which is its geometry arrays plus a
 * description of their counts, linked to the owning CLOD mesh block. On load, ParseData reads the
 * owner's name and a chain index, finds the owner among the file's model resources, and hands
 * itself over with AddChain. It then reads the counts and each array in a fixed order, bounding
 * every count by the block size. On save, SetContent assigns the arrays, rebuilds the count
 * description, and copies the position, normal and face counts and the resolution limits into the
 * owner. WriteData then emits everything in the same order that ParseData reads it.
 */
using System;
using System.IO;
using SlimDX;
using System.Drawing.Drawing2D;

using Mirilix.U3D.Blocks.U3DExtTypes;
using Mirilix.U3D.Blocks.U3DExtTypes.Interfaces;

using U3DVector = Mirilix.U3D.Blocks.U3DExtTypes.U3DVector;
using Color4 = SlimDX.Color4;

namespace Mirilix.U3D.Blocks
{
    public class U3DBlockCLODMeshContinuation 
        : AU3DBlockCLODMeshBaseContinuation
    {
        #region Member Variables
        /// <summary>
        /// Only ParseData assigns this index, so a block built in memory writes 0.
        /// </summary>
        private uint m_iChainIndex;
        /// <summary>
        /// The owning mesh block. On load it is found by name; in memory it is passed to the
        /// constructor. SetContent writes counts into it, so it must be set first.
        /// </summary>
        private U3DBlockCLODMesh m_oCLODMesh = null;

        /// <summary>
        /// These counts drive every loop in WriteData. SetContent and ParseData each replace the
        /// description.
        /// </summary>
        private U3DBaseMeshDescription m_oMeshDescription = null;
        private Vector3[] m_pPositions = null;
        private Vector3[] m_pNormals = null;
        private Color4[] m_pDiffuseColors = null;
        private Color4[] m_pSpecularColors = null;
        private U3DTextureCoord[] m_pTextureCoords = null;
        private U3DBaseFace[] m_pBaseFaces = null;
        #endregion
        #region Properties
        public uint ChainIndex
        {
            get { return m_iChainIndex; }
            private set { m_iChainIndex = value; }
        }

        public U3DBlockCLODMesh CLODMesh
        {
            get { return m_oCLODMesh; }
            private set { m_oCLODMesh = value; }
        }

        #region Base Mesh

        public override U3DBaseMeshDescription MeshDescription
        {
            get
            {
                return m_oMeshDescription;
            }
            protected set{
                m_oMeshDescription = value;
            }
        }

        public override Vector3[] Positions
        {
            get
            {
                return m_pPositions;
            }
            protected set{
                m_pPositions = value;
            }
        }

        public override Vector3[] Normals
        {
            get
            {
                return m_pNormals;
            }
            protected set
            {
                m_pNormals = value;
            }
        }

        public override Color4[] DiffuseColors
        {
            get
            {
                return m_pDiffuseColors;
            }
            protected set
            {
                m_pDiffuseColors = value;
            }
        }

        public override Color4[] SpecularColors
        {
            get
            {
                return m_pSpecularColors;
            }
            protected set
            {
                m_pSpecularColors = value;
            }
        }

        public override U3DTextureCoord[] TextureCoords
        {
            get
            {
                return m_pTextureCoords;
            }
            protected set
            {
                m_pTextureCoords = value;
            }
        }

        public override U3DBaseFace[] BaseFaces
        {
            get
            {
                return m_pBaseFaces;
            }
            protected set
            {
                m_pBaseFaces = value;
            }
        }
        #endregion
        #endregion
        #region Constructors
        public U3DBlockCLODMeshContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader) { }

        /// <summary>
        /// CLODMesh is assigned before SetContent because SetContent writes into the owner's
        /// descriptions, so a null clodMesh makes that call throw. The type number is handed
        /// unchanged to the base.
        /// </summary>
        public U3DBlockCLODMeshContinuation(U3DBlockCLODMesh clodMesh, string name,
            Vector3[] positions, Vector3[] normals, U3DBaseFace[] baseFaces, Color4[] diffuseColors,
            Color4[] specularColors, U3DTextureCoord[] textureCoords) : base(0xFFFFFF3Bu)
        {
            CLODMesh = clodMesh;
            this.Name = name;
            SetContent(positions, normals, baseFaces, diffuseColors, specularColors, textureCoords);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Works like the six-array overload but also renames the block. WriteData writes this name
        /// first, and ParseData uses it to find the owning mesh.
        /// </summary>
        public void SetContent(String name, Vector3[] positions, Vector3[] normals, 
            U3DBaseFace[] baseFaces, Color4[] diffuseColors,
            Color4[] specularColors, U3DTextureCoord[] textureCoords)
        {
            this.Name = name;
            SetContent(positions, normals, baseFaces, diffuseColors, specularColors, textureCoords);
        }

        /// <summary>
        /// Stores the array references as given and derives every count from their lengths,
        /// counting a null array as zero. For example, 300 positions, null normals and 100 faces
        /// give a description with 100 faces, 300 positions and 0 normals. They also set the
        /// owner's Attributes to 1 and its FinalMaximumResolution to 300.
        /// </summary>
        public void SetContent(Vector3[] positions, Vector3[] normals, U3DBaseFace[] baseFaces, Color4[] diffuseColors, Color4[] specularColors, U3DTextureCoord[] textureCoords)
        {
            this.Positions = positions;
            this.Normals = normals;
            this.DiffuseColors = diffuseColors;
            this.SpecularColors = specularColors;
            this.TextureCoords = textureCoords;
            this.BaseFaces = baseFaces;

            int iCountPositions;
            int iCountNormals;
            int iCountFaces;
            int iCountDiffuseColors;
            int iCountSpecularColors;
            int iCountTexCoords;

            iCountPositions = this.Positions == null ? 0 : this.Positions.Length;
            iCountNormals = this.Normals == null ? 0 : this.Normals.Length;
            iCountFaces = this.BaseFaces == null ? 0 : this.BaseFaces.Length;
            iCountDiffuseColors = this.DiffuseColors == null ? 0 : this.DiffuseColors.Length;
            iCountSpecularColors = this.SpecularColors == null ? 0 : this.SpecularColors.Length;
            iCountTexCoords = this.TextureCoords == null ? 0 : this.TextureCoords.Length;

            MeshDescription = new U3DBaseMeshDescription(iCountFaces, iCountPositions, iCountNormals, iCountDiffuseColors, iCountSpecularColors, iCountTexCoords);

            CLODMesh.MeshDescription.NormalCount = (uint) iCountNormals;
            CLODMesh.MeshDescription.PositionCount = (uint) iCountPositions;
            CLODMesh.MeshDescription.FaceCount = (uint) iCountFaces;

            // Sets the recorded data size to -1. While the size is negative, CheckCount rejects
            // every count.
            m_iDataSize = -1;


            CLODMesh.MeshDescription.NormalCount = (uint)iCountNormals;
            CLODMesh.MeshDescription.FaceCount = (uint)iCountFaces;
            CLODMesh.MeshDescription.PositionCount = (uint)iCountPositions;

            // Attributes changes only when there are no normals. Otherwise the owner keeps its
            // existing value.
            if (iCountNormals == 0)
            {
                CLODMesh.MeshDescription.Attributes = (uint)1;
            }

            // The finest resolution equals the position count. Once that count is above
            // BLOCK_NEW_OBJECT_START, the coarsest resolution is an eighth of it, using integer
            // division: 801 positions above that limit give a minimum of 100. At or below the
            // limit, the two values are equal.
            CLODMesh.CLODDescription.FinalMaximumResolution = (uint)iCountPositions;

            if (CLODMesh.CLODDescription.FinalMaximumResolution > BLOCK_NEW_OBJECT_START)
            {
                CLODMesh.CLODDescription.MinimumResolution = CLODMesh.CLODDescription.FinalMaximumResolution / 8;
            }
            else
            {
                CLODMesh.CLODDescription.MinimumResolution = CLODMesh.CLODDescription.FinalMaximumResolution;
            }
        }

        /// <summary>
        /// Measures the size by fully serializing the block through WriteData and taking the
        /// length, then adds 4 bytes. For example, 120 serialized bytes give 124. A null result
        /// still counts as 4.
        /// </summary>
        public int CalculateDataSize()
        {
            byte[] dataBlock = SerializeBlockData();

            // 4 bytes for attributes in block header
            if (dataBlock == null)
                return 4;
            else
                return dataBlock.Length + 4;
        }

        /// <summary>
        /// The order is name, chain index, description, positions, normals, diffuse colors,
        /// specular colors, texture coordinates and faces, which is exactly the order ParseData
        /// reads. Each loop runs to the description's count, so each array must be at least that
        /// long or indexing throws.
        /// </summary>
        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32(ChainIndex);
            MeshDescription.Write(this);

            uint count;
            count = MeshDescription.PositionCount;
            for (int i = 0; i < count; ++i)
                U3DVector.WriteVector3(Positions[i], (IU3DWriter)this);

            // Normals are skipped when the count is zero. After a load with no normals, the single
            // placeholder normal is therefore not written back.
            count = MeshDescription.NormalCount;
            if(count > 0)
            {
                for (int i = 0; i < count; ++i)
                    U3DVector.WriteVector3(Normals[i], (IU3DWriter)this);
            }

            count = MeshDescription.DiffuseColorCount;
            for (int i = 0; i < count; ++i)
                U3DColor.WriteRGBA(DiffuseColors[i], (IU3DWriter)this);

            count = MeshDescription.SpecularColorCount;
            for (int i = 0; i < count; ++i)
                U3DColor.WriteRGBA(SpecularColors[i], (IU3DWriter)this);

            count = MeshDescription.TextureCoordCount;
            for (int i = 0; i < count; ++i)
                TextureCoords[i].Write(this);

            count = MeshDescription.FaceCount;
            for (int i = 0; i < count; ++i)
                BaseFaces[i].Write(this);
        }

        /// <summary>
        /// Each count passes through CheckCount before its array is allocated. If the named
        /// resource is not a U3DBlockCLODMesh, only a debug message is emitted, and parsing
        /// continues with CLODMesh still null.
        /// </summary>
        protected override void ParseData()
        {
            Name = ReadString();
            ChainIndex = ReadU32();
            
            // The owner is looked up among the model resources by the name just read.
            U3DBlock pCBlock = m_oU3DFile.GetResource(U3DResourceType.ModelRes, Name);
            
            if (pCBlock is U3DBlockCLODMesh)
            {
                CLODMesh = pCBlock as U3DBlockCLODMesh;
                (pCBlock as U3DBlockCLODMesh).AddChain(this);
            }
            else
            {
                Framework.Redline.DoMessageDebug("Invalid CLODMeshDeclaration");
            }

            MeshDescription = new U3DBaseMeshDescription(this);

            uint iCount;
            iCount = CheckCount(MeshDescription.PositionCount);
            Positions = new Vector3[iCount];
            for (int i = 0; i < iCount; ++i)
                Positions[i] = U3DVector.ReadVector3(this);
            
            iCount = CheckCount(MeshDescription.NormalCount);
            // When no normals are stored, a single zero vector is put in their place, so Normals
            // holds at least one element after a load.
            if(iCount == 0)
            {
                Normals = new Vector3[1];
                Normals[0] = Vector3.Zero;
            }
            else
            {
                Normals = new Vector3[iCount];
                for (int i = 0; i < iCount; ++i)
                    Normals[i] = U3DVector.ReadVector3(this);
            }
            iCount = CheckCount(MeshDescription.DiffuseColorCount);
            DiffuseColors = new Color4[iCount];
            for (int i = 0; i < iCount; ++i)
                DiffuseColors[i] = U3DColor.ReadRGBA(this);

            iCount = CheckCount(MeshDescription.SpecularColorCount);
            SpecularColors = new Color4[iCount];
            for (int i = 0; i < iCount; ++i)
                SpecularColors[i] = U3DColor.ReadRGBA(this);

            iCount = CheckCount(MeshDescription.TextureCoordCount);
            TextureCoords = new U3DTextureCoord[iCount];
            for (int i = 0; i < iCount; ++i)
                TextureCoords[i] = new U3DTextureCoord(this);

            iCount = CheckCount(MeshDescription.FaceCount);
            BaseFaces = new U3DBaseFace[iCount];
            for (int i = 0; i < iCount; ++i)
                BaseFaces[i] = new U3DBaseFace(this);

        }

        /// <summary>
        /// A count above the block's byte size is rejected before any array is allocated. With 100
        /// data bytes, a PositionCount of 5000 throws InvalidDataException instead of allocating
        /// 5000 vectors. A count equal to the size passes. A negative size rejects every count,
        /// even 0.
        /// </summary>
        private uint CheckCount(uint count)
        {
            // every element occupies at least one byte of the block data
            if (m_iDataSize < 0 || count > (uint)m_iDataSize)
                throw new InvalidDataException("Element count exceeds block data size");
            return count;
        }

        public override string ToString()
        {
            return "Block CLODBaseMeshContinuation";
        }
        #endregion
    }
}
