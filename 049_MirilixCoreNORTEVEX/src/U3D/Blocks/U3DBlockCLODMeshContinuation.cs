/*
 * Represents the base-mesh continuation block of a CLOD mesh resource: it reads, writes and
 * converts to and from JSON the positions, normals, colors, texture coordinates and faces, all
 * held in the owning CLOD mesh's MeshData rather than in this block. ParseData looks the resource
 * up by name, registers itself as that resource's continuation, sizes arrays from the resource's
 * declared counts, then reads each element list in a fixed order. SetContent replaces the geometry
 * and copies the new counts onto the resource's description, and WriteData emits the lists in the
 * same order ParseData reads them. CLODMesh must be set before any member touches MeshData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Mirilix.Core.SharedUtilities;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// Common base for continuation blocks: CLODMesh links the block to its mesh resource, and
    /// MeshData is only a pass-through to that resource, so reading it throws while CLODMesh is
    /// null.
    /// </summary>
    public abstract class AU3DBlockCLODMeshBaseContinuation : U3DBlockCompressed
    {
        public abstract U3DBaseMeshDescription MeshDescription { get; protected set; }

        public AU3DBlockCLODMeshBaseContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader) { }

        public AU3DBlockCLODMeshBaseContinuation(uint pType) : base(pType) { }

        /// <summary>
        /// This is the original model chain index
        /// </summary>
        public uint ChainIndex { get; protected set; }

        /// <summary>
        /// Owning mesh resource, set either by the constructors or when ParseData finds the named
        /// resource; every geometry array read or written here lives in its MeshData.
        /// </summary>
        public U3DBlockCLODMesh CLODMesh { get; protected set; }

        public MeshData MeshData { get { return CLODMesh.MeshData; } }
    }

    public class U3DBlockCLODMeshContinuation : AU3DBlockCLODMeshBaseContinuation
    {
        public override U3DBaseMeshDescription MeshDescription { get; protected set; }

        /// <summary>
        /// Loading File consructor
        /// </summary>
        /// <param name="pU3DFile"></param>
        /// <param name="pType"></param>
        /// <param name="pU3DReader"></param>
        public U3DBlockCLODMeshContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader) { }

        /// <summary>
        /// Sets the file and CLODMesh before calling SetContent, because SetContent does nothing at
        /// all while CLODMesh is null.
        /// </summary>
        public U3DBlockCLODMeshContinuation(U3DBlockCLODMesh clodMesh, string name, BBVector3[] positions, BBVector3[] normals,
            U3DBaseFace[] baseFaces, BBColor4[] diffuseColors, BBColor4[] specularColors, U3DTextureCoord[] textureCoords) : base(BLOCK_CLOD_Mesh_Generator2)
        {
            this.m_oU3DFile = clodMesh.File;
            this.CLODMesh = clodMesh;
            this.Name = name;
            this.SetContent(positions, normals, baseFaces, diffuseColors, specularColors, textureCoords);
        }

        /// <summary>
        /// CLODMesh must be assigned before ParseJson, which writes into the shared MeshData and
        /// parses faces against CLODMesh.MeshDescription.
        /// </summary>
        public U3DBlockCLODMeshContinuation(U3DBlockCLODMesh clodMesh, JObject obj) : base(BLOCK_CLOD_Mesh_Generator2)
        {
            m_oU3DFile = clodMesh.File;
            CLODMesh = clodMesh;
            ParseJson(obj);
        }

        public void SetContent(string name, BBVector3[] positions, BBVector3[] normals, U3DBaseFace[] baseFaces, BBColor4[] diffuseColors, BBColor4[] specularColors, U3DTextureCoord[] textureCoords)
        {
            Name = name;
            SetContent(positions, normals, baseFaces, diffuseColors, specularColors, textureCoords);
        }

        /// <summary>
        /// Stores the arrays on the shared MeshData and derives both descriptions from their
        /// lengths, counting a null array as zero. Without CLODMesh the call is silently ignored.
        /// After it runs, the resource and the continuation report the same counts, which WriteData
        /// then relies on when it loops over the arrays.
        /// </summary>
        public void SetContent(BBVector3[] positions, BBVector3[] normals, U3DBaseFace[] baseFaces, BBColor4[] diffuseColors, BBColor4[] specularColors, U3DTextureCoord[] textureCoords)
        {
            if (CLODMesh != null)
            {
                MeshData.Positions = positions;
                MeshData.Normals = normals;
                MeshData.DiffuseColors = diffuseColors;
                MeshData.SpecularColors = specularColors;
                MeshData.TextureCoords = textureCoords;
                MeshData.BaseFaces = baseFaces;
                int nPositionCount = MeshData.Positions == null ? 0 : MeshData.Positions.Length;
                int nNormalCount = MeshData.Normals == null ? 0 : MeshData.Normals.Length;
                int nDiffuseColorCount = MeshData.DiffuseColors == null ? 0 : MeshData.DiffuseColors.Length;
                int nSpecularColorCount = MeshData.SpecularColors == null ? 0 : MeshData.SpecularColors.Length;
                int nTextureCoordCount = MeshData.TextureCoords == null ? 0 : MeshData.TextureCoords.Length;
                int nFaceCount = MeshData.BaseFaces == null ? 0 : MeshData.BaseFaces.Length;

                MeshDescription = new U3DBaseMeshDescription(nFaceCount, nPositionCount, nNormalCount, nDiffuseColorCount, nSpecularColorCount, nTextureCoordCount);

                // Update the resource block information to match what will be written.
                CLODMesh.MeshDescription.PositionCount = (uint) nPositionCount;
                CLODMesh.MeshDescription.NormalCount = (uint) nNormalCount;
                CLODMesh.MeshDescription.DiffuseColorCount = (uint)nDiffuseColorCount;
                CLODMesh.MeshDescription.SpecularColorCount = (uint) nSpecularColorCount;
                CLODMesh.MeshDescription.TextureCoordCount = (uint)nTextureCoordCount;
                CLODMesh.MeshDescription.FaceCount = (uint)nFaceCount;
                // Attributes is only ever set here, never cleared, so a later call that supplies
                // normals keeps whatever value was stored before.
                if (nNormalCount == 0)
                {
                    CLODMesh.MeshDescription.Attributes = 1; //Normals not specified (default to 0, 0, 0).
                }
                // The maximum resolution equals the position count. When it exceeds
                // BLOCK_NEW_OBJECT_START the minimum becomes one eighth by integer division (for
                // example, 803 positions give 100); otherwise the minimum equals the maximum.
                CLODMesh.CLODDescription.FinalMaximumResolution = (uint)nPositionCount;
                if (CLODMesh.CLODDescription.FinalMaximumResolution > BLOCK_NEW_OBJECT_START)
                {
                    CLODMesh.CLODDescription.MinimumResolution = CLODMesh.CLODDescription.FinalMaximumResolution / 8;
                }
                else
                {
                    CLODMesh.CLODDescription.MinimumResolution = CLODMesh.CLODDescription.FinalMaximumResolution;
                }
                // Resets m_iDataSize to -1 after the content has changed.
                m_iDataSize = -1;
            }
        }

        /// <summary>
        /// Clears the colors in the shared MeshData and zeroes this block's color counts; the
        /// resource's own description counts are left as they were.
        /// </summary>
        public void RemoveVertexColors()
        {
            MeshData.DiffuseColors = null;
            MeshData.SpecularColors = null;
            MeshDescription.DiffuseColorCount = 0;
            MeshDescription.SpecularColorCount = 0;
        }

        /// <summary>
        /// Measures the block by serializing its whole payload, then adds 4 bytes; a null buffer
        /// gives 4, and a 96-byte payload gives 100.
        /// </summary>
        public int CalculateDataSize()
        {
            byte[] arrBuffer = SerializeBlockData();
            return arrBuffer == null ? 0x04 : arrBuffer.Length + 0x04;
        }

        /// <summary>
        /// Writes the name, chain index, description, positions, normals, diffuse colors, specular
        /// colors, texture coordinates and faces, in the same order ParseData reads them. Each loop
        /// runs to the count in MeshDescription, so the arrays must hold at least that many
        /// elements.
        /// </summary>
        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32(ChainIndex);
            // When the file has WriteExtraFace set, this flag is passed to the description writer
            // and also adds one extra face after the real ones.
            bool bUpgradeNormals = m_oU3DFile != null && m_oU3DFile.WriteExtraFace;
            MeshDescription.Write(this, bUpgradeNormals);
            uint nVectorCount = MeshDescription.PositionCount;
            for (int i = 0; i < nVectorCount; i++)
            {
                U3DVector.WriteU3DVector3(MeshData.Positions[i], this);
            }

            nVectorCount = MeshDescription.NormalCount;
            if (nVectorCount > 0)
            {
                // A missing normal array with a nonzero count is replaced by a new array of the
                // declared length, so the loop writes that array's default elements.
                if (MeshData.Normals == null)
                {
                    MeshData.Normals = new BBVector3[(int)nVectorCount];
                }
                for (int i = 0; i < nVectorCount; i++)
                {
                    U3DVector.WriteU3DVector3(MeshData.Normals[i], this);
                }
            }

            nVectorCount = MeshDescription.DiffuseColorCount;
            // Diffuse colors get the same treatment even when the count is zero, leaving an empty
            // array in MeshData.
            if (MeshData.DiffuseColors == null)
            {
                MeshData.DiffuseColors = new BBColor4[(int)nVectorCount];
            }
            for (int i = 0; i < nVectorCount; i++)
            {
                U3DColor.WriteRGBA(MeshData.DiffuseColors[i], this);
            }

            nVectorCount = MeshDescription.SpecularColorCount;
            for (int i = 0; i < nVectorCount; i++)
            {
                U3DColor.WriteRGBA(MeshData.SpecularColors[i], this);
            }

            nVectorCount = MeshDescription.TextureCoordCount;
            for (int i = 0; i < nVectorCount; i++)
            {
                MeshData.TextureCoords[i].Write(this);
            }

            nVectorCount = MeshDescription.FaceCount;
            for (int i = 0; i < nVectorCount; i++)
            {
                MeshData.BaseFaces[i].Write(this);
            }

            // Here nVectorCount holds the face count, so the extra face is written only when at
            // least one real face exists. It is a clone of the first face with all three corner
            // position indices set to 0.
            if ((nVectorCount != 0) && bUpgradeNormals)
            {
                U3DBaseFace oNewFace = MeshData.BaseFaces[0].Clone();
                oNewFace.CornerInfoArr[0].PositionIndex = 0;
                oNewFace.CornerInfoArr[1].PositionIndex = 0;
                oNewFace.CornerInfoArr[2].PositionIndex = 0;
                oNewFace.Write(this);
            }
        }

        /// <summary>
        /// Writes each element list as a single unindented line, then switches indentation back on.
        /// Null diffuse or specular arrays become empty JSON arrays, while positions, normals and
        /// texture coordinates are enumerated directly. Faces come from CurrentBaseFaces, not
        /// BaseFaces, and each one is serialized against the resource's description.
        /// </summary>
        public override void ToJSON(JsonTextWriter writer)
        {
            writer.WriteStartObject();
            writer.WritePropertyValue("Type", this.GetType().ToString());
            writer.WritePropertyValue("Name", Name);
            writer.WritePropertyValue("Chain Index", ChainIndex);
            writer.WritePropertyName("Mesh Description"); MeshDescription.ToJSON(writer);

            writer.WritePropertyName("Positions"); writer.Formatting = Formatting.None; writer.WriteStartArray();
            foreach (BBVector3 v in MeshData.Positions)
            {
                writer.WriteVectorValue(v);
            }
            writer.WriteEndArray(); writer.Formatting = Formatting.Indented;

            writer.WritePropertyName("Normals"); writer.Formatting = Formatting.None; writer.WriteStartArray();
            foreach (BBVector3 n in MeshData.Normals)
            {
                writer.WriteVectorValue(n);
            }
            writer.WriteEndArray(); writer.Formatting = Formatting.Indented;

            writer.WritePropertyName("Diffuse Colors"); writer.Formatting = Formatting.None; writer.WriteStartArray();
            foreach (BBColor4 c in MeshData.DiffuseColors ?? new BBColor4[0])
            {
                writer.WriteColorValue(c);
            }
            writer.WriteEndArray(); writer.Formatting = Formatting.Indented;

            writer.WritePropertyName("Specular Colors"); writer.Formatting = Formatting.None; writer.WriteStartArray();
            foreach (BBColor4 c in MeshData.SpecularColors ?? new BBColor4[0])
            {
                writer.WriteColorValue(c);
            }
            writer.WriteEndArray(); writer.Formatting = Formatting.Indented;

            writer.WritePropertyName("Texture Coords"); writer.Formatting = Formatting.None; writer.WriteStartArray();
            foreach (U3DTextureCoord tc in MeshData.TextureCoords)
            {
                writer.WriteTexCoordValue(tc);
            }
            writer.WriteEndArray(); writer.Formatting = Formatting.Indented;

            writer.WritePropertyName("Faces"); writer.Formatting = Formatting.None; writer.WriteStartArray();
            U3DBaseFace[] array = MeshData.CurrentBaseFaces.ToArray();;
            foreach (U3DBaseFace f in array)
            {
                f.ToJSON(writer, CLODMesh.MeshDescription);
            }
            writer.WriteEndArray(); writer.Formatting = Formatting.Indented;

            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads back the property names that ToJSON writes. Every array is sized by the length of
        /// its JSON array rather than by the description counts, and each texture coordinate takes
        /// four components.
        /// </summary>
        public override void ParseJson(JObject obj)
        {
            Name = (string)obj["Name"];
            ChainIndex = (uint)obj["Chain Index"];

            JObject meshDescObj = (JObject)(obj["Mesh Description"]);
            // Starts from an all-zero description and lets the JSON fill it in.
            this.MeshDescription = new U3DBaseMeshDescription(0, 0, 0, 0, 0, 0);
            MeshDescription.ParseJson(meshDescObj);

            JArray positions = (JArray)(obj["Positions"]);
            this.MeshData.Positions = new BBVector3[positions.Count];
            int i = 0;
            foreach (JToken t in positions)
            {
                this.MeshData.Positions[i++] = new BBVector3((float)t[0], (float)t[1], (float)t[2]);
            }

            JArray normals = (JArray)(obj["Normals"]);
            this.MeshData.Normals = new BBVector3[normals.Count];
            i = 0;
            foreach (JToken t in normals)
            {
                this.MeshData.Normals[i++] = new BBVector3((float)t[0], (float)t[1], (float)t[2]);
            }

            JArray diffColors = (JArray)(obj["Diffuse Colors"]);
            this.MeshData.DiffuseColors = new BBColor4[diffColors.Count];
            i = 0;
            foreach (JToken t in diffColors)
            {
                this.MeshData.DiffuseColors[i++] = new BBColor4((float)t[0], (float)t[1], (float)t[2], (float)t[3]);
            }

            JArray specColors = (JArray)(obj["Specular Colors"]);
            this.MeshData.SpecularColors = new BBColor4[specColors.Count];
            i = 0;
            foreach (JToken t in specColors)
            {
                this.MeshData.SpecularColors[i++] = new BBColor4((float)t[0], (float)t[1], (float)t[2], (float)t[3]);
            }

            JArray texCoords = (JArray)(obj["Texture Coords"]);
            this.MeshData.TextureCoords = new U3DTextureCoord[texCoords.Count];
            i = 0;
            foreach (JToken t in texCoords)
            {
                this.MeshData.TextureCoords[i++] = new U3DTextureCoord((float)t[0], (float)t[1], (float)t[2], (float)t[3]);
            }

            JArray faces = (JArray)(obj["Faces"]);
            this.MeshData.BaseFaces = new U3DBaseFace[faces.Count];
            i = 0;
            foreach (JToken t in faces)
            {
                // Faces are decoded against the resource's description, not this block's, so
                // CLODMesh must already be set.
                this.MeshData.BaseFaces[i++] = new U3DBaseFace((JObject)t, CLODMesh.MeshDescription);
            }
        }

        /// <summary>
        /// Reads the name and chain index first, because the name is needed to find the mesh
        /// resource whose counts size every array that follows.
        /// </summary>
        protected override void ParseData()
        {
            Name = ReadString();
            ChainIndex = ReadU32();
            // The mesh resource must already be loaded under this name among the model resources;
            // any other block type, or none, ends parsing with an exception.
            U3DBlock oBlock = m_oU3DFile.GetResource(U3DResourceType.ModelRes, Name);

            if (oBlock is U3DBlockCLODMesh)
            {
                CLODMesh = oBlock as U3DBlockCLODMesh;
                (oBlock as U3DBlockCLODMesh).AddContinuation(this);
            }
            else
            {
                Logging.DoMessageDebug("Invalid CLODMeshDeclaration");
                throw new InvalidDataException("Invalid CLODMeshDeclaration");
            }

            // Arrays are sized from the counts declared by the resource. The continuation's own
            // counts are read next, when the description is built from the stream.
            this.MeshData.Positions = new BBVector3[(int)CLODMesh.MeshDescription.PositionCount];
            this.MeshData.Normals = new BBVector3[(int)CLODMesh.MeshDescription.NormalCount];
            this.MeshData.DiffuseColors = new BBColor4[(int)CLODMesh.MeshDescription.DiffuseColorCount];
            this.MeshData.SpecularColors = new BBColor4[(int)CLODMesh.MeshDescription.SpecularColorCount];
            this.MeshData.TextureCoords = new U3DTextureCoord[(int)CLODMesh.MeshDescription.TextureCoordCount];
            this.MeshData.BaseFaces = new U3DBaseFace[(int)CLODMesh.MeshDescription.FaceCount];
            MeshDescription = new U3DBaseMeshDescription(this);
            // Each count read from the stream may not exceed the resource's count. For example, if
            // the resource declares 10 positions, a count of 12 throws, while a count of 8 reads 8
            // and leaves the last 2 slots at their defaults.
            uint nCount = CheckCount(MeshDescription.PositionCount, this.MeshData.Positions.Length);
            for (int i = 0; i < nCount; i++)
            {
                this.MeshData.Positions[i] = U3DVector.ReadU3DVector3(this);
            }
            nCount = CheckCount(MeshDescription.NormalCount, this.MeshData.Normals.Length);
            // With no normals in the stream, the array is replaced by a single BBVector3.Zero
            // entry instead of staying empty.
            if (nCount == 0)
            {
                this.MeshData.Normals = new BBVector3[1];
                this.MeshData.Normals[0] = BBVector3.Zero;
            }
            else
            {
                for (int i = 0; i < nCount; i++)
                {
                    this.MeshData.Normals[i] = U3DVector.ReadU3DVector3(this);
                }
            }
            nCount = CheckCount(MeshDescription.DiffuseColorCount, this.MeshData.DiffuseColors.Length);
            for (int i = 0; i < nCount; i++)
            {
                this.MeshData.DiffuseColors[i] = U3DColor.ReadRGBA(this);
            }
            nCount = CheckCount(MeshDescription.SpecularColorCount, this.MeshData.SpecularColors.Length);
            for (int i = 0; i < nCount; i++)
            {
                this.MeshData.SpecularColors[i] = U3DColor.ReadRGBA(this); ;
            }

            nCount = CheckCount(MeshDescription.TextureCoordCount, this.MeshData.TextureCoords.Length);
            for (int i = 0; i < nCount; i++)
            {
                this.MeshData.TextureCoords[i] = new U3DTextureCoord(this);
            }

            nCount = CheckCount(MeshDescription.FaceCount, this.MeshData.BaseFaces.Length);
            for (int i = 0; i < nCount; i++)
            {
                this.MeshData.BaseFaces[i] = new U3DBaseFace(this);
            }
        }

        /// <summary>
        /// Returns the count unchanged when it fits within capacity and throws InvalidDataException
        /// when it does not; a count equal to capacity is accepted.
        /// </summary>
        private static uint CheckCount(uint count, int capacity)
        {
            if (count > capacity)
            {
                throw new InvalidDataException("Base mesh element count exceeds the count declared by the mesh resource.");
            }
            return count;
        }

        public override String ToString()
        {
            return "Block CLODBaseMeshContinuation";
        }
    }

    /// <summary>
    /// Collects, for each index, a list of distinct uint values; FaceSet grows on demand as higher
    /// indices are added.
    /// </summary>
    public class ProgressiveParseState
    {
        public readonly List<List<uint>> FaceSet;

        public ProgressiveParseState(int faceCount)
        {
            // The face count only reserves capacity, so FaceSet starts with Count 0 and gains
            // entries through AddToFaceSet alone.
            this.FaceSet = new List<List<uint>>(faceCount);
        }

        /// <summary>
        /// Appends empty lists until the index exists, then adds the value unless that list already
        /// holds it. Starting empty, AddToFaceSet(2, 5) creates three lists with 5 in the last, and
        /// repeating the call changes nothing.
        /// </summary>
        public void AddToFaceSet(uint index, uint value)
        {
            while (this.FaceSet.Count <= index)
            {
                this.FaceSet.Add(new List<uint>());
            }
            if (!this.FaceSet[(int)index].Contains(value))
            {
                this.FaceSet[(int)index].Add(value);
            }
        }
    }
}
