/*
 * Holds one update to a single face corner: face and corner indices, the attribute affected, two
 * unsigned values and an internal change type, as public fields with no logic of their own.
 */
using System;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DFaceUpdate
    {
        internal IndexTypeEnum ChangeType;     
        public uint FaceIndex;
        public uint CornerIndex;
        /// <summary>
        /// The empty constructor sets nothing, so a new instance starts with Attribute at Undefined
        /// (0) and every index and value at zero.
        /// </summary>
        public U3DFaceUpdateAttributeType Attribute;
        public UInt32 IncrValue;
        public UInt32 DecrValue;

        public enum U3DFaceUpdateAttributeType : uint
        {
            Undefined = 0,
            Position = 1,
            Normal = 2,
            Diffuse = 3,
            Specular = 4,
            Tex0 = 5,
        }

        #region CREATE

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DFaceUpdate"/> class.
        /// </summary>
        public U3DFaceUpdate()
        {

        }
        #endregion CREATE
    }
}
