using System;
using System.Linq;
using System.IO;

using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// Represents the CLODBaseMeshContinuation block (also known as the CLODMeshContinuation block)
    /// </summary>
    public class U3DBlockCLODMeshContinuation : AU3DBlockCLODMeshBaseContinuation
    {
        #region Variables
        /// <summary>
        /// ChainIndex
        /// </summary>
        private UInt32 m_u32ChainIndex;

        /// <summary>
        /// Associated CLODMesh (that we are a continuation for)
        /// </summary>
        private U3DBlockCLODMesh m_oCLODMesh;

        /// <summary>
        /// MeshDescription describing the arrays of data
        /// </summary>
        private U3DBaseMeshDescription m_oMeshDescription;

        /// <summary>
        /// Array of positions
        /// </summary>
        private BBVector3[] m_arrPositions;

        /// <summary>
        /// Array of normals
        /// </summary>
        private BBVector3[] m_arrNormals;

        /// <summary>
        /// Array of diffuse colors
        /// </summary>
        private BBColor4[] m_arrDiffuseColors;

        /// <summary>
        /// Array of specular colors
        /// </summary>
        private BBColor4[] m_arrSpecularColors;

        /// <summary>
        /// Array of texture coordinates
        /// </summary>
        private U3DTextureCoord[] m_arrTextureCoords;

        /// <summary>
        /// Array of faces
        /// </summary>
        private U3DBaseFace[] m_arrFaces;
        #endregion

        #region Properties
        /// <summary>
        /// Index of the minimum resolution that this CLODMeshContinuation block is adding
        /// </summary>
        public UInt32 ChainIndex
        {
            get { return m_u32ChainIndex; }
            private set { m_u32ChainIndex = value; } 
        }

        /// <summary>
        /// The CLODMesh that we are a continuation for
        /// </summary>
        public U3DBlockCLODMesh CLODMesh
        {
            get { return m_oCLODMesh; }
            private set { m_oCLODMesh = value; }
        }

        /// <summary>
        /// Obtains the MeshDescription that describes the arrays of data
        /// (An implementation of the CLODMeshContinuation must implement <see cref="AU3DBlockCLODMeshBaseContinuation.MeshDescription"/>)
        /// </summary>
        public override U3DBaseMeshDescription MeshDescription { get { return m_oMeshDescription; } protected set { m_oMeshDescription = value; } }

        /// <summary>
        /// Arrays of data for this CLODBaseMeshContinuation block
        /// Obtains the list of positions
        /// (An implementation of the CLODMeshContinuation must implement <see cref="AU3DBlockCLODMeshBaseContinuation.Positions"/>)
        /// </summary>
        public override BBVector3[] Positions { get { return m_arrPositions; } protected set { m_arrPositions = value; } }
        
        /// <summary>
        /// Obtains the list of normals
        /// (An implementation of the CLODMeshContinuation must implement <see cref="AU3DBlockCLODMeshBaseContinuation.Normals"/>)
        /// </summary>
        public override BBVector3[] Normals { get { return m_arrNormals; } protected set { m_arrNormals = value; } }
        
        /// <summary>
        /// Obtains the list of diffuse colors
        /// (An implementation of the CLODMeshContinuation must implement <see cref="AU3DBlockCLODMeshBaseContinuation.DiffuseColors"/>)
        /// </summary>
        public override BBColor4[] DiffuseColors { get { return m_arrDiffuseColors; } protected set { m_arrDiffuseColors = value; } }
        
        /// <summary>
        /// Obtains the list of specular colors
        /// (An implementation of the CLODMeshContinuation must implement <see cref="AU3DBlockCLODMeshBaseContinuation.SpecularColors"/>)
        /// </summary>
        public override BBColor4[] SpecularColors { get { return m_arrSpecularColors; } protected set { m_arrSpecularColors = value; } }
        
        /// <summary>
        /// Obtains the list of texture coordinates
        /// (An implementation of the CLODMeshContinuation must implement <see cref="AU3DBlockCLODMeshBaseContinuation.TextureCoords"/>)
        /// </summary>
        public override U3DTextureCoord[] TextureCoords { get { return m_arrTextureCoords; } protected set { m_arrTextureCoords = value; } }
        
        /// <summary>
        /// Obtains the list of faces
        /// (An implementation of the CLODMeshContinuation must implement <see cref="AU3DBlockCLODMeshBaseContinuation.BaseFaces"/>)
        /// </summary>
        public override U3DBaseFace[] BaseFaces { get { return m_arrFaces; } protected set { m_arrFaces = value; } }
        #endregion

        /// <summary>
        /// Create from U3D input stream (using factory)
        /// </summary>
        /// <param name="pType">Block Type</param>
        public U3DBlockCLODMeshContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }

        /// <summary>
        /// Construct a new mesh continuation block.
        /// </summary>
        /// <param name="clodMesh">The original CLODMesh block that we are creating a continuation for</param>
        /// <param name="name">Name string for this block</param>
        /// <param name="positions">Array of positions</param>
        /// <param name="normals">Array of normals</param>
        /// <param name="baseFaces">Array of faces</param>
        /// <param name="diffuseColors">Array of diffuse colors</param>
        /// <param name="specularColors">Array of specular colors</param>
        /// <param name="textureCoords">Array of texture coordinates</param>
        public U3DBlockCLODMeshContinuation(U3DBlockCLODMesh clodMesh,
                                            String name,
                                            BBVector3[] positions, 
                                            BBVector3[] normals,
                                            U3DBaseFace[] baseFaces,
                                            BBColor4[] diffuseColors, 
                                            BBColor4[] specularColors, 
                                            U3DTextureCoord[] textureCoords)
            : base(0xFFFFFF3B)
        {

            // Setup CLODMeshContinuation related variables
            m_oCLODMesh = clodMesh;
            // The name is what ParseData later uses to find the owning model resource, so it must
            // match the CLOD mesh's name.
            this.Name = name;

            // Assign the values,
            SetContent(positions, normals, baseFaces, diffuseColors, specularColors, textureCoords);
        }

        /// <summary>
        /// Set the content of this block from required array data
        /// </summary>
        /// <param name="name">Name string for this block</param>
        /// <param name="positions">Array of positions</param>
        /// <param name="normals">Array of normals</param>
        /// <param name="baseFaces">Array of faces</param>
        /// <param name="diffuseColors">Array of diffuse colors</param>
        /// <param name="specularColors">Array of specular colors</param>
        /// <param name="textureCoords">Array of texture coordinates</param>
        public void SetContent(String name,
                               BBVector3[] positions,
                               BBVector3[] normals,
                               U3DBaseFace[] baseFaces,
                               BBColor4[] diffuseColors,
                               BBColor4[] specularColors,
                               U3DTextureCoord[] textureCoords)
        {
            this.Name = name;
            SetContent(positions, normals, baseFaces, diffuseColors, specularColors, textureCoords);
        }

        /// <summary>
        /// Set the content of this block from required array data
        /// </summary>
        /// <param name="positions">Array of positions</param>
        /// <param name="normals">Array of normals</param>
        /// <param name="baseFaces">Array of faces</param>
        /// <param name="diffuseColors">Array of diffuse colors</param>
        /// <param name="specularColors">Array of specular colors</param>
        /// <param name="textureCoords">Array of texture coordinates</param>
        public void SetContent(BBVector3[] positions, 
                               BBVector3[] normals,
                               U3DBaseFace[] baseFaces,
                               BBColor4[] diffuseColors,
                               BBColor4[] specularColors, 
                               U3DTextureCoord[] textureCoords)
        {
            // Assign the position vertices
            this.Positions = positions;

            // Assign the extra channels (NORMALS)
            this.Normals = normals;

            // Assign the faces (IDTF calls these "Triangles" and we do not)
            this.BaseFaces = baseFaces;

            // Assign the face colors (IDTF calls this "Shading")
            this.DiffuseColors = diffuseColors;
            // Each array may be null; a null array is counted as zero entries below.
            this.SpecularColors = specularColors;

            // Assign the UV coordinates
            this.TextureCoords = textureCoords;

            // Determine the number of entries in each array
            int positionCount = this.Positions == null ? 0 : this.Positions.Length;
            // Each count falls back to zero for a null array, so a null and an empty array
            // describe the same mesh.
            int normalCount = this.Normals == null ? 0 : this.Normals.Length;
            int faceCount = this.BaseFaces == null ? 0 : this.BaseFaces.Length;
            int diffuseColorCount = this.DiffuseColors == null ? 0 : this.DiffuseColors.Length;
            int specularColorCount = this.SpecularColors == null ? 0 : this.SpecularColors.Length;
            int textureCoordCount = this.TextureCoords == null ? 0 : this.TextureCoords.Length;

            // Specify the attributes of the mesh
            // We need to setup the mesh description for this block from the data arrays
            this.MeshDescription = new U3DBaseMeshDescription(faceCount,
                                                              positionCount,
                                                              normalCount,
                                                              diffuseColorCount,
                                                              specularColorCount,
                                                              textureCoordCount);

            // Update the CLODMesh's MeshDescription to align with the data we are giving it
            this.CLODMesh.MeshDescription.NormalCount = (UInt32)normalCount;
            // The owning mesh description is overwritten, not merged, so counts from any earlier
            // content are lost; CLODMesh must be non-null here.
            this.CLODMesh.MeshDescription.PositionCount = (UInt32)positionCount;
            this.CLODMesh.MeshDescription.FaceCount = (UInt32)faceCount;
            this.CLODMesh.MeshDescription.DiffuseColorCount = (UInt32)diffuseColorCount;
            this.CLODMesh.MeshDescription.SpecularColorCount = (UInt32)specularColorCount;
            this.CLODMesh.MeshDescription.TextureCoordCount = (UInt32)textureCoordCount;

            // Invalidate the the data size value
            // This ensures we recalculate the correct size when <see cref="U3DBlock.SerializeBlockData"/> is called
            m_iDataSize = -1;
            
            // If we have no normals specified - we need to change the attributes of the model resource
            // to not have normals, otherwise adobe acrobat will not show the shape
            if (normalCount == 0) { this.CLODMesh.MeshDescription.Attributes = (UInt32)AU3DBlockCLODMeshBase.PositionAttribs.NotNormals; }

            // Specify things about the CLODDescription - since we are completely redefining the mesh we want to do this a bit differently
            // than the original CLODMesh declaration
            this.CLODMesh.CLODDescription.FinalMaximumResolution = (UInt32)positionCount;
            // With more positions than BLOCK_NEW_OBJECT_START, the minimum resolution is an eighth
            // of the total, e.g. 800 positions give 100; otherwise both limits equal the position
            // count.
            if (this.CLODMesh.CLODDescription.FinalMaximumResolution > BLOCK_NEW_OBJECT_START)
            {
                this.CLODMesh.CLODDescription.MinimumResolution = this.CLODMesh.CLODDescription.FinalMaximumResolution / 8;
            }
            else
            {
                this.CLODMesh.CLODDescription.MinimumResolution = this.CLODMesh.CLODDescription.FinalMaximumResolution;
            }
        }

        /// <summary>
        /// Calculate the size of this block's data
        /// </summary>
        public int CalculateDataSize()
        {
            // Serializes the whole block just to measure it, so this costs a full compression
            // pass.
            byte[] bBlock = SerializeBlockData();
            if (bBlock != null)
            {
                // The extra uint covers a 4-byte field outside the serialized data.
                return bBlock.Length + sizeof(uint);
            }
            return sizeof(uint);
        }
        #region ParseData and WriteData Functions

        /// <summary>
        /// Data needed for serialization
        /// </summary>
        protected override void WriteData()
        {
            // Name
            WriteString(Name);
            
            // ChainIndex
            WriteU32(m_u32ChainIndex);
            
            // Write MeshDescription (stores bit size of each value container)
            this.MeshDescription.Write(this);

            UInt32 arrayCount = 0;

            // Write the list of positions
            arrayCount = this.MeshDescription.PositionCount;
            // The loop uses the description's count, not the array length, so the arrays must hold
            // at least that many entries.
            for (int iter = 0; iter < arrayCount; iter++) { this.Positions[iter].WriteU3DVector3(this); }
            
            // Write the list of normals
            arrayCount = this.MeshDescription.NormalCount;
            // Normals are only written when counted, matching the normal-less attributes set when
            // there are none.
            if (arrayCount > 0)
            {
                // Make sure our reverence is not null - could have been tampered with
                if (this.Normals == null) { this.Normals = new BBVector3[arrayCount]; }

                // Write each normal in the array
                for (int iter = 0; iter < arrayCount; iter++) { this.Normals[iter].WriteU3DVector3(this); }
            }

            // Write the list of diffuse colors
            arrayCount = this.MeshDescription.DiffuseColorCount;
            // A missing array is replaced with default colours so the count from the description
            // is still written in full.
            if (this.DiffuseColors == null) { this.DiffuseColors = new BBColor4[arrayCount]; }
            for (int iter = 0; iter < arrayCount; iter++) { this.DiffuseColors[iter].WriteRGBA(this); }

            // Write the list of specular colors
            arrayCount = this.MeshDescription.SpecularColorCount;
            for (int iter = 0; iter < arrayCount; iter++) { this.SpecularColors[iter].WriteRGBA(this); }

            // Write the list of texture coords
            arrayCount = this.MeshDescription.TextureCoordCount;
            for (int iter = 0; iter < arrayCount; iter++) { this.TextureCoords[iter].Write(this); }

            // Write the list of faces
            arrayCount = this.MeshDescription.FaceCount;
            // Faces are written last so every index they contain refers to data already written
            // above.
            for (int iter = 0; iter < arrayCount; iter++) { this.BaseFaces[iter].Write(this); }

            // Write an extra terminator face
            // Length check should be first, so it skips the write if count was 0
            if(arrayCount > 0) {
                // The terminator copies the first face with all three corners pointed at position
                // 0, so the length check above must run before BaseFaces[0] is touched.
                U3DBaseFace zeroLengthFace = this.BaseFaces[0].Clone();
                zeroLengthFace.CornerInfoArr[0].PositionIndex = 0;
                zeroLengthFace.CornerInfoArr[1].PositionIndex = 0;
                zeroLengthFace.CornerInfoArr[2].PositionIndex = 0;
                zeroLengthFace.Write(this);
            }
        }

        /// <summary>
        /// Load data from block stream
        /// </summary>
        protected override void ParseData()
        {
            // Name of this block
            this.Name = ReadString();

            // Index Bit
            this.ChainIndex = ReadU32();

            // Obtain the CLODMesh from the U3D File and register this block as its continuation
            U3DBlock _resource = m_oU3DFile.GetResource(U3DResourceType.ModelRes, this.Name);
            // The owning mesh must already be parsed under the same name; otherwise CLODMesh stays
            // null and parsing carries on.
            if (_resource as U3DBlockCLODMesh != null)
            {
                this.CLODMesh = _resource as U3DBlockCLODMesh;
                (_resource as U3DBlockCLODMesh).AddContinuation(this);
            }
            else
            {
                // This is an invalid state - something went wrong with reading or the file is corrupted in some way
                Logging.DoMessageDebug("Invalid CLODMeshDeclaration");
            }

            // Read MeshDescription (stores bit size of each value container)
            this.MeshDescription = new U3DBaseMeshDescription(this);

            UInt32 arrayCount = 0;

            // Read the list of positions
            arrayCount = this.MeshDescription.PositionCount;
            // Each count read from the stream is checked against the block size before allocating,
            // so a corrupt count cannot request a huge array.
            CheckArrayCount(arrayCount);
            this.Positions = new BBVector3[arrayCount];
            for (int iter = 0; iter < arrayCount; iter++) { this.Positions[iter] = U3DVector.ReadU3DVector3(this); }
            
            // Read the list of normals
            arrayCount = this.MeshDescription.NormalCount;
            // If there are not normals, the attributes must not have had the Normal bit set.
            if (arrayCount == 0)
            {
                // With no normals a single zero normal is stored, so Normals is never empty after
                // parsing, while NormalCount stays zero.
                this.Normals = new BBVector3[1];
                this.Normals[0] = BBVector3.Zero;
            }
            else
            {
                CheckArrayCount(arrayCount);
                this.Normals = new BBVector3[arrayCount];
                for (int iter = 0; iter < arrayCount; iter++) { this.Normals[iter] = U3DVector.ReadU3DVector3(this); }
            }

            // Read the list of diffuse colors
            arrayCount = this.MeshDescription.DiffuseColorCount;
            CheckArrayCount(arrayCount);
            this.DiffuseColors = new BBColor4[arrayCount];
            for (int iter = 0; iter < arrayCount; iter++) { this.DiffuseColors[iter] = U3DColor.ReadRGBA(this); }

            // Read the list of specular colors
            arrayCount = this.MeshDescription.SpecularColorCount;
            CheckArrayCount(arrayCount);
            this.SpecularColors = new BBColor4[arrayCount];
            for (int iter = 0; iter < arrayCount; iter++) { this.SpecularColors[iter] = U3DColor.ReadRGBA(this); }

            // Read the list of texture coords
            arrayCount = this.MeshDescription.TextureCoordCount;
            CheckArrayCount(arrayCount);
            this.TextureCoords = new U3DTextureCoord[arrayCount];
            for (int iter = 0; iter < arrayCount; iter++) { this.TextureCoords[iter] = new U3DTextureCoord(this); }

            // Read the list of faces
            arrayCount = this.MeshDescription.FaceCount;
            CheckArrayCount(arrayCount);
            this.BaseFaces = new U3DBaseFace[arrayCount];
            for (int iter = 0; iter < arrayCount; iter++) { this.BaseFaces[iter] = new U3DBaseFace(this); }
        }

        /// <summary>
        /// Ensure an element count read from the block cannot exceed the size of the block data
        /// </summary>
        private void CheckArrayCount(UInt32 count)
        {
            // Each element takes at least one byte, so a count above the byte size of the data
            // cannot be valid; a negative size is treated as zero.
            if (count > (UInt32)Math.Max(m_iDataSize, 0))
            {
                throw new InvalidDataException("Array count exceeds block data size");
            }
        }
        #endregion /* ParseData and WriteData */

        /// <summary>
        /// Return a string representation of this block.
        /// </summary>
        public override String ToString()
        {
            return "Block CLODBaseMeshContinuation";
        }
    }
}
