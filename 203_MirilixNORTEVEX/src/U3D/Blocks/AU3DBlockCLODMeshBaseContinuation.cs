using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// Base class for compressed blocks that continue a CLOD mesh with arrays of data
    /// </summary>
    public abstract class AU3DBlockCLODMeshBaseContinuation : U3DBlockCompressed
    {
        #region Properties
        /// <summary>
        /// Obtains the list of positions
        /// </summary>
        public abstract BBVector3[] Positions { get; protected set; }

        /// <summary>
        /// Obtains the list of normals
        /// </summary>
        public abstract BBVector3[] Normals { get; protected set; }

        /// <summary>
        /// Obtains the list of diffuse colors
        /// </summary>
        public abstract BBColor4[] DiffuseColors { get; protected set; }

        /// <summary>
        /// Obtains the list of specular colors
        /// </summary>
        public abstract BBColor4[] SpecularColors { get; protected set; }

        /// <summary>
        /// Obtains the list of texture coordinates
        /// </summary>
        public abstract U3DTextureCoord[] TextureCoords { get; protected set; }

        /// <summary>
        /// Obtains the list of faces
        /// </summary>
        public abstract U3DBaseFace[] BaseFaces { get; protected set; }

        /// <summary>
        /// Obtains the MeshDescription that describes the arrays of data
        /// </summary>
        public abstract U3DBaseMeshDescription MeshDescription { get; protected set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Reading constructor, called by the block factory with the input stream.
        /// </summary>
        public AU3DBlockCLODMeshBaseContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
        }
        /// <summary>
        /// Creates an empty block of the given type for writing.
        /// </summary>
        public AU3DBlockCLODMeshBaseContinuation(uint pType) : base(pType)
        {
        }
        #endregion
    }
}
