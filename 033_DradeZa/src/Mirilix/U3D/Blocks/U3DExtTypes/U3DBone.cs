/*
 * Reads one bone from a block: its name and parent name, attribute bits, length, displacement and
 * orientation, then optional link data, optional joints and rotation constraints. The attribute
 * bits decide which optional groups are in the stream, so the read order here must follow the file
 * layout exactly. Every property has a private setter, so this reading constructor is the only way
 * a bone gets its values.
 */
using SlimDX;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DBone
    {
        // Attributes
        public const uint ATTRIB_BOTH_COUNT_AND_LINK = 0x1;
        /// <summary>
        /// The bits valued 0x1 and 0x2 select optional groups in the stream. The remaining
        /// constants name per-axis rotation flags, which this class stores but never tests.
        /// </summary>
        public const uint ATTRIB_BOTH_START_AND_END_JOIN = 0x2;

        public const uint ATTRIB_X_ROTATION_ACTIVE = 0x4;
        public const uint ATTRIB_X_ROTATION_LIMITED = 0x8;

        public const uint ATTRIB_Y_ROTATION_ACTIVE = 0x10;
        public const uint ATTRIB_Y_ROTATION_LIMITED = 0x20;

        public const uint ATTRIB_Z_ROTATION_ACTIVE = 0x40;
        public const uint ATTRIB_Z_ROTATION_LIMITED = 0x80;

        private string m_sName;
        public string Name 
        {
            get { return m_sName; }
            private set { m_sName = value; }
        }
        private string m_sParentBoneName;
        public string ParentBoneName
        {
            get{ return m_sParentBoneName; }
            private set { m_sParentBoneName = value; }
        }
        private uint m_iAttributes;
        public uint Attributes
        {
            get { return m_iAttributes; }
            private set { m_iAttributes = value; }
        }
        private float m_fBoneLength;
        public float BoneLength
        {
            get { return m_fBoneLength; }
            private set { m_fBoneLength = value; }
        }
        private SlimDX.Vector3 m_vBoneDisplacement;
        public SlimDX.Vector3 BoneDisplacement
        {
            get { return m_vBoneDisplacement; }
            private set { m_vBoneDisplacement = value; }
        }
        private SlimDX.Vector4 m_vBoneOrientation;
        public SlimDX.Vector4 BoneOrientation
        {
            get { return m_vBoneOrientation; }
            private set { m_vBoneOrientation = value; }
        }
        private uint m_iBoneLinkCount;
        public uint BoneLinkCount
        {
            get { return m_iBoneLinkCount; }
            private set { m_iBoneLinkCount = value; }
        }
        private float m_fBoneLinkLength;
        public float BoneLinkLength
        {
            get { return m_fBoneLinkLength; }
            private set { m_fBoneLinkLength = value; }
        }

        private U3DJoint m_oBoneStartJoint;
        public U3DJoint BoneStartJoint
        {
            get { return m_oBoneStartJoint; }
            private set { m_oBoneStartJoint = value; }
        }

        private U3DJoint m_oBoneEndJoint;
        public U3DJoint BoneEndJoint
        {
            get { return m_oBoneEndJoint; }
            private set { m_oBoneEndJoint = value; }
        }

        private U3DRotationConstraints m_oRotationConstraints;
        public U3DRotationConstraints RotationContraints
        {
            get { return m_oRotationConstraints; }
            private set { m_oRotationConstraints = value; }
        }

        public U3DBone(U3DBlock pU3DBlock)
        {
            Name = pU3DBlock.ReadString();
            ParentBoneName = pU3DBlock.ReadString();
            Attributes = pU3DBlock.ReadU32();
            BoneLength = pU3DBlock.ReadF32();
            BoneDisplacement = U3DVector.ReadVector3(pU3DBlock);
            BoneOrientation = U3DVector.ReadVector4(pU3DBlock);
            // Link count and link length are read only when bit 0x1 is set; otherwise both are set
            // to 0 without reading. Example: Attributes 0x3 reads the link data and both joints,
            // while 0x4 reads neither.
            if ((Attributes & ATTRIB_BOTH_COUNT_AND_LINK) 
                == ATTRIB_BOTH_COUNT_AND_LINK)
            {
                BoneLinkCount = pU3DBlock.ReadU32();
                BoneLinkLength = pU3DBlock.ReadF32();
            }
            else
            {
                BoneLinkCount = 0;
                BoneLinkLength = 0;
            }

            // Both joints are read together, start joint first, when bit 0x2 is set; without it
            // both stay null, so callers must check before using them.
            if ((Attributes & ATTRIB_BOTH_START_AND_END_JOIN) 
                == ATTRIB_BOTH_START_AND_END_JOIN)
            {
                BoneStartJoint = new U3DJoint(pU3DBlock);
                BoneEndJoint = new U3DJoint(pU3DBlock);
            }
            else
            {
                BoneStartJoint = null;
                BoneEndJoint = null;
            }
            // Rotation constraints are always read, after the optional groups, whatever the axis
            // bits say.
            RotationContraints = new U3DRotationConstraints(pU3DBlock);
        }
    }
}
