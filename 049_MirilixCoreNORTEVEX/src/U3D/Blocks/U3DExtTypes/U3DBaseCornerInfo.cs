/*
 * Holds one triangle corner's indices into the position, normal, diffuse colour, specular colour
 * and texture coordinate arrays of a base mesh. The reading constructor and Write step through the
 * same fields in the same order against a CLOD mesh continuation block. The position index is
 * always present, and each other index only when the CLOD mesh description and the face's shading
 * description call for it, so reader and writer must see the same mesh and shading ID for the
 * stream to line up. ToJSON and ParseJson give the same per-corner layout as a flat JSON array.
 * The parameterless constructor and Clone build corners in memory.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DBaseCornerInfo
    {
        // Read in the data using the correct context.
        public uint PositionIndex { get; set; }
        public uint NormalIndex { get; set; }
        public uint DiffuseColorIndex { get; set; }
        public uint SpecularColorIndex { get; set; }
        public uint[] TextureCoordIndex { get; set; }

        /// <summary>
        /// All indices start at zero and the texture array is empty rather than null. Write indexes
        /// TextureCoordIndex once per texture layer of the face's shading, so a corner built here
        /// must be given an array of that length before it is written with a shading that has
        /// layers.
        /// </summary>
        public U3DBaseCornerInfo()
        {
            PositionIndex = 0;
            NormalIndex = 0;
            DiffuseColorIndex = 0;
            SpecularColorIndex = 0;
            TextureCoordIndex = new uint[0];
        }

        /// <summary>
        /// Copies the texture index array so the clone does not share it with the original.
        /// </summary>
        internal U3DBaseCornerInfo Clone()
        {
            U3DBaseCornerInfo rNew = new U3DBaseCornerInfo();
            rNew.PositionIndex = PositionIndex;
            rNew.NormalIndex = NormalIndex;
            rNew.DiffuseColorIndex = DiffuseColorIndex;
            rNew.SpecularColorIndex = SpecularColorIndex;
            // A null texture index array stays null in the copy.
            rNew.TextureCoordIndex = (uint[])TextureCoordIndex?.Clone();
            return rNew;
        }

        /// <summary>
        /// Reads the corner in stream order, passing the matching count from the base mesh
        /// description to each ReadCompressedStaticU32 call. pShadingID must be a valid index into
        /// the CLOD mesh's ShadingDescriptions. With no CLOD mesh only the position index is read:
        /// the other indices stay zero and TextureCoordIndex is left null, because this constructor
        /// does not run the parameterless one.
        /// </summary>
        public U3DBaseCornerInfo(uint pShadingID, U3DBlockCLODMeshContinuation pU3DBlockCLODBaseMeshContinuation)
        {
            U3DBaseMeshDescription baseMeshDescription1 = pU3DBlockCLODBaseMeshContinuation.MeshDescription;
            PositionIndex = pU3DBlockCLODBaseMeshContinuation.ReadCompressedStaticU32(baseMeshDescription1.PositionCount);
            U3DBlockCLODMesh cLODMesh1 = pU3DBlockCLODBaseMeshContinuation.CLODMesh;
            if (cLODMesh1 != null)
            {
                // A mesh description attribute value of 0 is the only case in which a normal index
                // follows the position index.
                if (cLODMesh1.MeshDescription.Attributes == 0)
                {
                    NormalIndex = pU3DBlockCLODBaseMeshContinuation.ReadCompressedStaticU32(baseMeshDescription1.NormalCount);
                }
                U3DShadingDescription shadingDescription1 = cLODMesh1.MeshDescription.ShadingDescriptions[(int)pShadingID];
                // Diffuse is read before specular, so a shading of Both reads two colour indices
                // in that order, while Diffuse alone reads one and Specular alone reads only the
                // specular index.
                bool hasDiffuse = ((shadingDescription1.Attributes == U3DShadingDescription.ShadingFlags.Diffuse) || (shadingDescription1.Attributes == U3DShadingDescription.ShadingFlags.Both));
                if (hasDiffuse)
                {
                    DiffuseColorIndex = pU3DBlockCLODBaseMeshContinuation.ReadCompressedStaticU32(baseMeshDescription1.DiffuseColorCount);
                }
                bool hasSpecular = ((shadingDescription1.Attributes == U3DShadingDescription.ShadingFlags.Specular) || (shadingDescription1.Attributes == U3DShadingDescription.ShadingFlags.Both));
                if (hasSpecular)
                {
                    SpecularColorIndex = pU3DBlockCLODBaseMeshContinuation.ReadCompressedStaticU32(baseMeshDescription1.SpecularColorCount);
                }
                // One texture coordinate index per texture layer of the shading, so a shading with
                // two layers reads two indices, each passed the same TextureCoordCount.
                int tempInt5 = shadingDescription1.TextureCoordDimensions.Count;
                TextureCoordIndex = new uint[tempInt5];
                for (int i = 0; i < tempInt5; i++)
                {
                    TextureCoordIndex[i] = pU3DBlockCLODBaseMeshContinuation.ReadCompressedStaticU32(baseMeshDescription1.TextureCoordCount);
                }
            }
        }

        /// <summary>
        /// Mirrors the reading constructor step for step. It must be called with the shading ID the
        /// face was read or built with, or the fields written will not match what a reader expects.
        /// </summary>
        public void Write(U3DBlockCLODMeshContinuation pU3DBlockCLODBaseMeshContinuation, uint pShadingID)
        {
            U3DBaseMeshDescription baseMesh = pU3DBlockCLODBaseMeshContinuation.MeshDescription;
            pU3DBlockCLODBaseMeshContinuation.WriteCompressedStaticU32(baseMesh.PositionCount, PositionIndex);
            // Without a CLOD mesh only the position index is written, matching the reader.
            if (pU3DBlockCLODBaseMeshContinuation.CLODMesh == null)
            {
                return;
            }
            if (pU3DBlockCLODBaseMeshContinuation.CLODMesh.MeshDescription.Attributes == 0)
            {
                pU3DBlockCLODBaseMeshContinuation.WriteCompressedStaticU32(baseMesh.NormalCount, NormalIndex);
            }
            // The shading description is looked up only after the null check above, since it comes
            // from the CLOD mesh.
            U3DShadingDescription shading = pU3DBlockCLODBaseMeshContinuation.CLODMesh.MeshDescription.ShadingDescriptions[(int)pShadingID];
            bool writeDiffuse = ((shading.Attributes == U3DShadingDescription.ShadingFlags.Diffuse) || (shading.Attributes == U3DShadingDescription.ShadingFlags.Both));
            if (writeDiffuse)
            {
                pU3DBlockCLODBaseMeshContinuation.WriteCompressedStaticU32(baseMesh.DiffuseColorCount, DiffuseColorIndex);
            }

            bool writeSpecular = ((shading.Attributes == U3DShadingDescription.ShadingFlags.Specular) || (shading.Attributes == U3DShadingDescription.ShadingFlags.Both));
            if (writeSpecular)
            {
                pU3DBlockCLODBaseMeshContinuation.WriteCompressedStaticU32(baseMesh.SpecularColorCount, SpecularColorIndex);
            }

            // The loop count comes from the shading description, not from TextureCoordIndex, so
            // the array must hold at least that many entries.
            int tempInt5 = shading.TextureCoordDimensions.Count;
            for (int i = 0; i < tempInt5; i++)
            {
                pU3DBlockCLODBaseMeshContinuation.WriteCompressedStaticU32(baseMesh.TextureCoordCount, TextureCoordIndex[i]);
            }
        }

    
        /// <summary>
        /// One corner as a JSON array, in the order Write uses: position, then the normal when the
        /// mesh has normals, the diffuse and specular colour indices when the face's shading uses
        /// them, then the texture coordinate indices. ParseJson reads the same order back.
        /// </summary>
        public void ToJSON(JsonTextWriter writer, U3DMeshDescription meshDescription, uint pShadingID)
        {
            U3DShadingDescription shading = meshDescription.ShadingDescriptions[(int)pShadingID];
            writer.WriteStartArray();
            writer.WriteValue(PositionIndex);
            // For example, a mesh description with attributes 0, a Diffuse-only shading and one
            // texture layer gives [position, normal, diffuse, texture0].
            if (meshDescription.Attributes == 0)
                writer.WriteValue(NormalIndex);
            if ((shading.Attributes & U3DShadingDescription.ShadingFlags.Diffuse) != 0)
                writer.WriteValue(DiffuseColorIndex);
            if ((shading.Attributes & U3DShadingDescription.ShadingFlags.Specular) != 0)
                writer.WriteValue(SpecularColorIndex);
            foreach (uint index in TextureCoordIndex)
                writer.WriteValue(index);
            writer.WriteEndArray();
        }

        /// <summary>
        /// Reads values in the same order ToJSON writes them, so it must be given the same mesh
        /// description and shading ID. Whatever follows the leading fields is taken as texture
        /// indices: with five elements after position, normal and diffuse (i = 3), two texture
        /// indices result. An array shorter than the leading fields makes the indexer throw.
        /// </summary>
        public void ParseJson(JArray arr, U3DMeshDescription meshDescription, uint pShadingID)
        {
            U3DShadingDescription shading = meshDescription.ShadingDescriptions[(int)pShadingID];
            int i = 0;
            PositionIndex = (uint)arr[i++];
            if (meshDescription.Attributes == 0)
                NormalIndex = (uint)arr[i++];
            if ((shading.Attributes & U3DShadingDescription.ShadingFlags.Diffuse) != 0)
                DiffuseColorIndex = (uint)arr[i++];
            if ((shading.Attributes & U3DShadingDescription.ShadingFlags.Specular) != 0)
                SpecularColorIndex = (uint)arr[i++];
            TextureCoordIndex = new uint[arr.Count - i];
            for (int t = 0; t < TextureCoordIndex.Length; t++)
                TextureCoordIndex[t] = (uint)arr[i++];
        }
    }
}
