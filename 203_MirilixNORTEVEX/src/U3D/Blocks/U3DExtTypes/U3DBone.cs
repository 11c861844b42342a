/*
 * Reads one bone definition for a skeleton from a block's data. The fields come in a fixed order:
 * name, parent bone name, attributes, length, displacement vector, orientation vector, an optional
 * link count and length, an optional start and end joint, and the rotation constraints. The
 * attribute bits decide which optional parts are present. The fields are only set by this reader,
 * and this type has no write path.
 */
using Mirilix.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /**
     * This data type of defines the properties of a bone to be used in the creation of a skeleton.
     */
    public class U3DBone
    {
        /// <summary>
        /// Attribute bits. Only the first two are tested here: bit value 1 gates the link fields
        /// and bit value 2 gates the joints. The rotation bits are kept in Attributes for other
        /// code to interpret.
        /// </summary>
        public const uint ATTRIB_BOTH_COUNT_AND_LINK = 1;

        public const uint ATTRIB_BOTH_START_AND_END_JOIN = 2;

        public const uint ATTRIB_X_ROTATION_ACTIVE = 4;

        public const uint ATTRIB_X_ROTATION_LIMITED = 8;

        public const uint ATTRIB_Y_ROTATION_ACTIVE = 16;

        public const uint ATTRIB_Y_ROTATION_LIMITED = 32;

        public const uint ATTRIB_Z_ROTATION_ACTIVE = 64;

        public const uint ATTRIB_Z_ROTATION_LIMITED = 128;

        public string Name { get; private set; }
        public string ParentBoneName { get; private set; }
        public uint Attributes { get; private set; }
        public float BoneLength { get; private set; }
        public BBVector3 BoneDisplacement { get; private set; }
        public BBVector4 BoneOrientation { get; private set; }
        public uint BoneLinkCount { get; private set; }
        public float BoneLinkLength { get; private set; }
        public U3DJoint BoneStartJoint { get; private set; }
        public U3DJoint BoneEndJoint { get; private set; }
        public U3DRotationConstraints RotationContraints { get; private set; }

        /**
         * Constructor for bone.
         *
         * @param pU3DReader
         *            Data read from the U3D file.
         */
        public U3DBone(U3DBlock pU3DBlock)
        {
            Name = pU3DBlock.ReadString();
            ParentBoneName = pU3DBlock.ReadString();
            Attributes = pU3DBlock.ReadU32();
            BoneLength = pU3DBlock.ReadF32();
            BoneDisplacement = (BBVector3)U3DVector.ReadU3DVector3(pU3DBlock);
            BoneOrientation = U3DVector.ReadVector4(pU3DBlock);
            // For example, Attributes = 3 reads both link fields and both joints. Attributes = 0
            // reads neither, leaving the link values at zero and both joints null.
            if ((Attributes & ATTRIB_BOTH_COUNT_AND_LINK) == ATTRIB_BOTH_COUNT_AND_LINK)
            {
                BoneLinkCount = pU3DBlock.ReadU32();

                BoneLinkLength = pU3DBlock.ReadF32();
            }
            else
            {
                BoneLinkCount = 0;
                BoneLinkLength = 0.0f;
            }

            if ((Attributes & ATTRIB_BOTH_START_AND_END_JOIN) == ATTRIB_BOTH_START_AND_END_JOIN)
            {
                BoneStartJoint = new U3DJoint(pU3DBlock);
                BoneEndJoint = new U3DJoint(pU3DBlock);
            }
            else
            {
                BoneStartJoint = null;
                BoneEndJoint = null;
            }
            // Rotation constraints are always read last, whatever the attributes, so this call
            // must stay after the optional parts to keep the stream aligned.
            RotationContraints = new U3DRotationConstraints(pU3DBlock);
        }
    }
}
