/*
 * Declares the abstract shape of a compressed mesh continuation block, which a subclass fills with
 * vertex positions, normals, diffuse and specular colors, texture coordinates and faces, plus a
 * description of their counts. The setters are protected, so only the subclass assigns the arrays.
 * Both constructors pass straight through to the compressed-block base: one reads from a file and
 * one builds a block in memory.
 */
using SlimDX;
using System.Drawing.Drawing2D;

using Mirilix.U3D.Blocks.U3DExtTypes;
using Mirilix.U3D.Blocks.U3DExtTypes.Interfaces;

using Color4 = SlimDX.Color4;

namespace Mirilix.U3D.Blocks
{
    public abstract class AU3DBlockCLODMeshBaseContinuation 
        : U3DBlockCompressed
    {
        #region Constructors
        public AU3DBlockCLODMeshBaseContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : 
            base(pU3DFile, pType, pU3DReader)
        {
        }

        public AU3DBlockCLODMeshBaseContinuation(uint pType) : 
            base(pType)
        {
        }
        #endregion

        #region Base Mesh

        public abstract Vector3[] Positions { get; protected set; }
        public abstract Vector3[] Normals { get; protected set; }
        public abstract Color4[] DiffuseColors { get; protected set; }
        public abstract Color4[] SpecularColors { get; protected set; }
        public abstract U3DTextureCoord[] TextureCoords { get; protected set; }
        public abstract U3DBaseFace[] BaseFaces { get; protected set; }
        /// <summary>
        /// Base Mesh Description
        /// </summary>
        public abstract U3DBaseMeshDescription MeshDescription { get; protected set; }
        #endregion
    }
}
