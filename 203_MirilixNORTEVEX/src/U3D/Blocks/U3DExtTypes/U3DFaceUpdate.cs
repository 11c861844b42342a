using System;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// The update parameters define a change to the attribute of a given corner in a given face. A ‘0’ denotes no change, a ‘-’ sign denotes a decrement, and a ‘+’ sign denotes an increment. If more than one corner exists in a face with a given face linked to it, then all such corners are changed simultaneously
    /// </summary>
    public class U3DFaceUpdate
    {
        public uint FaceIndex;
        public uint CornerIndex;
        public U3DFaceUpdateAttributeType Attribute;
        public uint IncrValue;
        public uint DecrValue;

        public enum U3DFaceUpdateAttributeType : uint
        {
            Undefined = 0,
            Position = 1,
            Normal = 2,
            Diffuse = 3,
            Specular = 4,
            Tex0 = 5,
        }
    }
}
