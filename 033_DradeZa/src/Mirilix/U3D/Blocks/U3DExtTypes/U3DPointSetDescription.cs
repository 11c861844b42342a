using System;
using System.Collections.Generic;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    class U3DPointSetDescription
    {
        private Dictionary<UInt32, Int32> _ShaderIDToIndex;

        /// <summary>
        /// Gets the point set reserved.
        /// </summary>
        /// <value>The point set reserved.</value>
        public UInt32 PointSetReserved { get; private set; }

        /// <summary>
        /// Gets the point count.
        /// </summary>
        /// <value>The point count.</value>
        public UInt32 PointCount { get; private set; }

        /// <summary>
        /// Gets the position count.
        /// </summary>
        /// <value>The position count.</value>
        public UInt32 PositionCount { get; private set; }

        /// <summary>
        /// Gets the normal count.
        /// </summary>
        /// <value>The normal count.</value>
        public UInt32 NormalCount { get; private set; }

        /// <summary>
        /// Gets the diffuse count.
        /// </summary>
        /// <value>The diffuse count.</value>
        public UInt32 DiffuseCount { get; private set; }

        /// <summary>
        /// Gets the specular count.
        /// </summary>
        /// <value>The specular count.</value>
        public UInt32 SpecularCount { get; private set; }

        /// <summary>
        /// Gets the tex coord count.
        /// </summary>
        /// <value>The tex coord count.</value>
        public UInt32 TexCoordCount { get; private set; }

        /// <summary>
        /// Gets the shader count.
        /// </summary>
        /// <value>The shader count.</value>
        public UInt32 ShaderCount { get; private set; }

        /// <summary>
        /// Gets the shading descriptions.
        /// </summary>
        /// <value>The shading descriptions.</value>
        public U3DShadingDescription[] ShadingDescriptions { get; private set; }

        public U3DPointSetDescription()
        {
            _ShaderIDToIndex = new Dictionary<UInt32, int>();
            this.PointSetReserved = 0;

            this.PointCount = 0;

            this.PositionCount = 0;

            this.NormalCount = 0;

            this.DiffuseCount = 0;

            this.SpecularCount = 0;

            this.TexCoordCount = 0;

            this.ShaderCount = 0;

            this.ShadingDescriptions = new U3DShadingDescription[this.ShaderCount];
        }

        public U3DPointSetDescription(U3DBlock pU3DBlock)
        {
            _ShaderIDToIndex = new Dictionary<UInt32, int>();
            this.PointSetReserved = pU3DBlock.ReadU32();

            this.PointCount = pU3DBlock.ReadU32();

            this.PositionCount = pU3DBlock.ReadU32();

            this.NormalCount = pU3DBlock.ReadU32();

            this.DiffuseCount = pU3DBlock.ReadU32();

            this.SpecularCount = pU3DBlock.ReadU32();

            this.TexCoordCount = pU3DBlock.ReadU32();

            this.ShaderCount = pU3DBlock.ReadU32();

            List<U3DShadingDescription> shadingDescriptions = new List<U3DShadingDescription>();

            for (long i = 0; i < this.ShaderCount; i++)
            {
                shadingDescriptions.Add(new U3DShadingDescription(pU3DBlock));
            }

            this.ShadingDescriptions = shadingDescriptions.ToArray();
        }


        internal U3DShadingDescription GetShadingDescription(uint shadingID)
        {
            if (this.ShadingDescriptions.Length == 1)
                return this.ShadingDescriptions[0];

            int index = 0;

            if(!_ShaderIDToIndex.TryGetValue(shadingID, out index))
            {
                index = _ShaderIDToIndex.Count;
                _ShaderIDToIndex.Add(shadingID, index);
            }

            if (index < this.ShadingDescriptions.Length)
                return this.ShadingDescriptions[index];

            return this.ShadingDescriptions[0];
        }
    }
}
